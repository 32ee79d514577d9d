// Stand-in for the maker's SoldeNiaTools.SoldeNiaLive.Interfaces: asks an IP camera for the address
// of its RTSP stream.
using System;
using System.Threading.Tasks;

namespace SoldeNiaTools.SoldeNiaLive.Interfaces
{
    public interface IRTSPGrabber
    {
        Task<Uri> GetRTSPUriAsync(string username, string password, string ipAddress);
    }
}
