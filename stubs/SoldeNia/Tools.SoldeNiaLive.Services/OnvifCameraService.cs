// Stand-in for the maker's SoldeNiaTools.SoldeNiaLive.Services: the IP cameras found on the network
// by ONVIF discovery, a multicast that is not sent here; it finds none.
using System.Collections.ObjectModel;
using SoldeNiaTools.SoldeNiaLive.Interfaces;
using SoldeNiaTools.SoldeNiaLive.ViewModels;

namespace SoldeNiaTools.SoldeNiaLive.Services
{
    public class OnvifCameraService
    {
        public OnvifCameraService()
        {
        }

        public OnvifCameraService(IOnvifCameraFinder cameraFinder, bool showRayfin)
        {
        }

        public ObservableCollection<OnvifCameraControlVM> Cameras { get; } = new();
    }
}
