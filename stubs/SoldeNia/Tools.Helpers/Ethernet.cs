// Stand-in for the maker's SoldeNiaTools.Helpers: finds a UDP port in a range that no socket of
// this machine holds.
using System.Linq;
using System.Net.NetworkInformation;
using System.Threading.Tasks;

namespace SoldeNiaTools.Helpers
{
    public static class Ethernet
    {
        public static Task<int> GetOpenUDPPortAsync(int from, int to)
        {
            return Task.Run(() =>
            {
                var used = IPGlobalProperties.GetIPGlobalProperties().GetActiveUdpListeners()
                    .Select(endpoint => endpoint.Port).ToHashSet();
                for (int port = from; port <= to; port++)
                {
                    if (!used.Contains(port)) return port;
                }
                return -1;
            });
        }
    }
}
