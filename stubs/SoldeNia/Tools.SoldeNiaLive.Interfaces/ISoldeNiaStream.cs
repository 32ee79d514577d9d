// Stand-in for the maker's SoldeNiaTools.SoldeNiaLive.Interfaces: a stream a channel sends out.
namespace SoldeNiaTools.SoldeNiaLive.Interfaces
{
    public interface ISoldeNiaStream
    {
    }
}
