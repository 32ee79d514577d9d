// Stand-in for the maker's SoldeNiaTools: the program's one logger.
using SoldeNiaTools.Interfaces;

namespace SoldeNiaTools
{
    public class SoldeNiaLogger : ILogger
    {
        public static SoldeNiaLogger Instance { get; } = new();
    }
}
