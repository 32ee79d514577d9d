using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.AspNetCore.SignalR.Client;

namespace DravaFen.Features.Channels
{
    /// <summary>
    /// Answers a peer's "ChannelNames" with the names of the channels this machine publishes.
    /// </summary>
    public class EdgeChannelNameController
    {
        public EdgeChannelNameController(HubConnection hubConnection, IEnumerable<Func<string>> channelNames)
        {
            hubConnection.On("ChannelNames", () => channelNames.Select(name => name()).ToList());
        }
    }
}
