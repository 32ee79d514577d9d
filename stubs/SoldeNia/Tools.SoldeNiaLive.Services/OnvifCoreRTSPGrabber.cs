// Stand-in for the maker's SoldeNiaTools.SoldeNiaLive.Services: asks an IP camera, a device, for
// its stream's address over ONVIF; no camera is asked here, so there is no address, as from a
// camera that does not answer.
using System;
using System.Threading.Tasks;
using SoldeNiaTools.SoldeNiaLive.Interfaces;

namespace SoldeNiaTools.SoldeNiaLive.Services
{
    public class OnvifCoreRTSPGrabber : IRTSPGrabber
    {
        public Task<Uri> GetRTSPUriAsync(string username, string password, string ipAddress) => Task.FromResult<Uri>(null);
    }
}
