// Stand-in for the hub's peer service: the other clients of a hub connection, reached through the
// cloud. Nothing in the program calls it.
using Microsoft.AspNetCore.SignalR.Client;

namespace DravaFen.Features
{
    public class PeerService
    {
        public PeerService(HubConnection hubConnection)
        {
        }
    }
}
