using SoldeNiaTools.SoldeNiaLive.Models;

namespace DravaFen.Features.EthernetInput
{
    /// <summary>
    /// The connection of a channel's RTSP input.
    /// </summary>
    public class RTSPConnectionService
    {
        public RTSPConnectionService(EthernetInputVM ethernetInput, SoldeNiaFileClass fileClass)
        {
        }
    }
}
