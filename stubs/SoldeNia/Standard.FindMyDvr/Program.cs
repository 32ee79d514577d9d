// Plain stand-in for the maker's separate program that looks for recorders on the local network.
// It is not rebuilt here: it sends nothing and finds nothing.
using System.Threading.Tasks;

namespace SoldeNia.Standard.FindMyDvr
{
    public static class Program
    {
        public static Task MainWithArgs() => Task.CompletedTask;
    }
}
