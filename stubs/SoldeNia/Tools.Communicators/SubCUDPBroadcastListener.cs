// Stand-in for the maker's SoldeNiaTools.Communicators: receives the datagrams broadcast to its
// local port.
namespace SoldeNiaTools.Communicators
{
    public class SubCUDPBroadcastListener : NamedUDPCommunicator
    {
    }
}
