// Stand-in for the maker's SoldeNiaTools.DVR.ViewModels: a channel's preview sent by the engine's
// writer to a UDP (SRT) address with the writer's properties; it is only held with the channel's
// parts, and nothing starts it.
using MPLATFORMLib;
using SoldeNiaTools.SoldeNiaLive.Models;

namespace SoldeNiaTools.DVR.ViewModels
{
    public class UDPOutputVM
    {
        public UDPOutputVM(SoldeNiaPreview preview, MWriterClass writer, string address, string props)
        {
        }
    }
}
