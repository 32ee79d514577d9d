using SoldeNia.Core.Features.DefinedData;

namespace DravaFen.Features.Rayfin
{
    /// <summary>
    /// The defined data the camera's network settings give.
    /// </summary>
    public class RayfinDefinedDataVM
    {
        public RayfinDefinedDataVM(DefinedDataRepo definedDataRepo, RayfinNetworkVM networkVM)
        {
        }
    }
}
