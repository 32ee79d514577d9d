// Stand-in for the maker's SoldeNiaTools.Communicators: receives the datagrams sent to a local port.
namespace SoldeNiaTools.Communicators
{
    public class SubCUDPListener : NamedUDPCommunicator
    {
        public SubCUDPListener(int port)
        {
            LocalPort = port;
        }
    }
}
