// Stand-in for the maker's SoldeNiaTools.Communicators: sends its messages as UDP broadcasts to the
// remote port.
using System.Net;

namespace SoldeNiaTools.Communicators
{
    public class NamedObservableUDPBroadcaster : NamedUDPCommunicator
    {
        public NamedObservableUDPBroadcaster()
        {
            RemoteAddress = IPAddress.Broadcast.ToString();
        }
    }
}
