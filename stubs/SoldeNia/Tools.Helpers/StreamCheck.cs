// Stand-in for the maker's SoldeNiaTools.Helpers: the MAC address of this machine's first working
// network interface.
using System.Linq;
using System.Net.NetworkInformation;

namespace SoldeNiaTools.Helpers
{
    public static class StreamCheck
    {
        public static string GetMACAddress => NetworkInterface.GetAllNetworkInterfaces()
            .Where(n => n.OperationalStatus == OperationalStatus.Up && n.NetworkInterfaceType != NetworkInterfaceType.Loopback)
            .Select(n => n.GetPhysicalAddress().ToString())
            .FirstOrDefault(a => a.Length > 0) ?? string.Empty;
    }
}
