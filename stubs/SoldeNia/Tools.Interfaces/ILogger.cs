// Stand-in for the maker's SoldeNiaTools.Interfaces: a logger handed to the program's parts.
namespace SoldeNiaTools.Interfaces
{
    public interface ILogger
    {
    }
}
