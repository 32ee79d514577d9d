using SoldeNiaTools.Interfaces;

namespace DravaFen.Features.Rayfin
{
    /// <summary>
    /// The settings of the camera's MultiSense sensors.
    /// </summary>
    public class MultiSenseSettingsVM
    {
        public MultiSenseSettingsVM(RestHelper restHelper, IDispatcher dispatcher)
        {
        }
    }
}
