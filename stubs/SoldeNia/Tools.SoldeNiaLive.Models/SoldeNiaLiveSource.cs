// Stand-in for the maker's SoldeNiaTools.SoldeNiaLive.Models: the media engine's live device
// source. It keeps its devices, properties and started state; it captures nothing.
using MPLATFORMLib;
using SoldeNiaTools.SoldeNiaLive.Interfaces;

namespace SoldeNiaTools.SoldeNiaLive.Models
{
    public class SoldeNiaLiveSource : MLiveClass, ILiveSource
    {
        public new bool? IsStarted => base.IsStarted;
    }
}
