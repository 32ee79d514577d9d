// Stand-in for the client hub's channel controller. The hub's calls to it are not known, so it
// answers none; the channels' profiles are served by ProfileController.
using Microsoft.AspNetCore.SignalR.Client;

namespace DravaFen.Features.Channels
{
    public class ChannelController
    {
        public ChannelController(HubConnection hubConnection)
        {
        }
    }
}
