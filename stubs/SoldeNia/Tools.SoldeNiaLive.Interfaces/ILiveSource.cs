// Stand-in for the maker's SoldeNiaTools.SoldeNiaLive.Interfaces: a live device source (capture
// card, screen or audio device) a channel can show and record.
namespace SoldeNiaTools.SoldeNiaLive.Interfaces
{
    public interface ILiveSource : IPreviewInput
    {
    }
}
