// Stand-in for the client hub's controller of the cloud client's input and output. The hub's
// calls to it are not known, so it answers none.
using Microsoft.AspNetCore.SignalR.Client;

namespace DravaFen.Features.ClientIO
{
    public class ClientIOController
    {
        public ClientIOController(HubConnection hubConnection, ClientIOService clientIOService)
        {
        }
    }
}
