// Stand-in for the maker's SoldeNiaTools.DVR.ViewModels: a UDP (SRT) stream played by the engine's
// file object into a channel's preview; it is only held with the channel's parts, and nothing
// starts it.
using MPLATFORMLib;
using SoldeNiaTools.SoldeNiaLive.Models;

namespace SoldeNiaTools.DVR.ViewModels
{
    public class UDPInputVM
    {
        public UDPInputVM(SoldeNiaPreview preview, MFileClass file, string address)
        {
        }
    }
}
