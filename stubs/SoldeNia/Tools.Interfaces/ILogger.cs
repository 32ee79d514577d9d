// Stand-in for the maker's SoldeNiaTools.Interfaces: a log that a service writes to.
namespace SoldeNiaTools.Interfaces
{
    public interface ILogger
    {
    }
}
