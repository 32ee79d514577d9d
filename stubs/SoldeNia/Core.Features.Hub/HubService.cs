// Stand-in for the maker's SoldeNia.Core.Features.Hub: the cloud client hub's calls over a hub
// connection. Nothing in the program calls it.
using Microsoft.AspNetCore.SignalR.Client;

namespace SoldeNia.Core.Features.Hub
{
    public class HubService
    {
        public HubService(HubConnection hubConnection)
        {
        }
    }
}
