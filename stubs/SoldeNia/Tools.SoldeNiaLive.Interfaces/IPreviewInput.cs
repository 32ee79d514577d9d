// Stand-in for the maker's SoldeNiaTools.SoldeNiaLive.Interfaces: a media source a channel can
// show and record.
namespace SoldeNiaTools.SoldeNiaLive.Interfaces
{
    public interface IPreviewInput
    {
        bool? IsStarted { get; }
    }
}
