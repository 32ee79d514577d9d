using SoldeNiaTools.Interfaces;
using SoldeNiaTools.SoldeNiaLive.Interfaces;
using SoldeNiaTools.SoldeNiaLive.Services;

namespace DravaFen.Features.Onvif
{
    /// <summary>
    /// The IP cameras found on the network whose name holds the filter, for example "TCAM".
    /// </summary>
    public class FilteredOnvifCameraService : OnvifCameraService
    {
        public FilteredOnvifCameraService(IOnvifCameraFinder cameraFinder, IRTSPGrabber rtspGrabber, IDispatcher dispatcher, string filter)
        {
        }
    }
}
