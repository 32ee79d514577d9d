using System;
using System.Collections.Generic;
using Microsoft.AspNetCore.SignalR.Client;

namespace DravaFen.Features.Edge
{
    /// <summary>
    /// Answers the edge hub's "GetIdentity" with this machine's connection and name, through
    /// "RegisterIdentity".
    /// </summary>
    public class EdgeIdentityController
    {
        public EdgeIdentityController(HubConnection hubConnection)
        {
            hubConnection.On("GetIdentity", () => hubConnection.InvokeAsync("RegisterIdentity", new Dictionary<string, string>
            {
                { "ConnectionId", hubConnection.ConnectionId },
                { "ComputerName", Environment.MachineName },
            }));
        }
    }
}
