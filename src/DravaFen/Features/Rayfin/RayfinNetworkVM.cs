using SoldeNia.Core.Desktop.Messaging.Interfaces;

namespace DravaFen.Features.Rayfin
{
    /// <summary>
    /// The camera's network settings.
    /// </summary>
    public class RayfinNetworkVM
    {
        public RayfinNetworkVM(RestHelper restHelper, IDialogService dialog)
        {
        }
    }
}
