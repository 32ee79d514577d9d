// Stand-in for the maker's SoldeNiaTools.SoldeNiaLive.Services: ONVIF discovery repeated at an
// interval, a multicast that is not sent here; it finds no camera.
using System;
using SoldeNiaTools.SoldeNiaLive.Interfaces;

namespace SoldeNiaTools.SoldeNiaLive.Services
{
    public class SoldeNiaOnvifCameraFinder : IOnvifCameraFinder
    {
        public SoldeNiaOnvifCameraFinder(TimeSpan interval)
        {
        }

        public void Start()
        {
        }
    }
}
