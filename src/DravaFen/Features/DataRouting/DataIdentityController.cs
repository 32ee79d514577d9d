using Microsoft.AspNetCore.SignalR.Client;
using System;
using System.Collections.Generic;

namespace DravaFen.Features.DataRouting
{
    /// <summary>
    /// Answers the data-routing hub's "GetIdentity" with this connection and the presentation its
    /// data belongs to (empty when none), through "RegisterIdentity".
    /// </summary>
    public class DataIdentityController
    {
        public DataIdentityController(HubConnection hubConnection, Func<string> presentationId)
        {
            hubConnection.On("GetIdentity", async () => await hubConnection.InvokeAsync("RegisterIdentity", new Dictionary<string, string>
            {
                [nameof(hubConnection.ConnectionId)] = hubConnection.ConnectionId,
                ["PresentationId"] = presentationId(),
            }));
        }
    }
}
