using Microsoft.AspNetCore.SignalR.Client;
using SoldeNiaTools.Communicators;
using System;

namespace DravaFen.Features.Edge
{
    /// <summary>
    /// The data that goes out with a channel's edge stream, on while the stream is published.
    /// </summary>
    public class EdgeDataOutputService
    {
        public EdgeDataOutputService(DataRelayService dataRelay, Func<HubConnection> getHubConnection)
        {
        }

        public bool IsStarted { get; private set; }

        public void Start() => IsStarted = true;

        public void Stop() => IsStarted = false;
    }
}
