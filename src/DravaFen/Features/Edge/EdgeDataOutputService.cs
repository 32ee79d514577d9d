using Microsoft.AspNetCore.SignalR.Client;
using SoldeNiaTools.Communicators;
using System;

namespace DravaFen.Features.Edge
{
    /// <summary>
    /// The data that goes out with a channel's edge stream, on while the stream is published: each
    /// message the relay receives is sent over the edge hub ("SendData") while it is connected.
    /// </summary>
    public class EdgeDataOutputService
    {
        public EdgeDataOutputService(DataRelayService dataRelay, Func<HubConnection> getHubConnection)
        {
            dataRelay.DataReceived += (_, data) =>
            {
                HubConnection hubConnection = getHubConnection();
                if (IsStarted && hubConnection?.State == HubConnectionState.Connected)
                    _ = hubConnection.InvokeAsync("SendData", data.Message);
            };
        }

        public bool IsStarted { get; private set; }

        public void Start() => IsStarted = true;

        public void Stop() => IsStarted = false;
    }
}
