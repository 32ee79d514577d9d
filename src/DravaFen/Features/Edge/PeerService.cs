using System;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.AspNetCore.SignalR;
using Microsoft.AspNetCore.SignalR.Client;

namespace DravaFen.Features.Edge
{
    /// <summary>
    /// Asks another machine on the edge hub for a value by name: the hub's "GetFromPeer" passes the
    /// question on to that machine and its answer back.
    /// </summary>
    public class PeerService
    {
        private readonly HubConnection hubConnection;

        public PeerService(HubConnection hubConnection)
        {
            this.hubConnection = hubConnection;
        }

        /// <summary>The peer's value, or the default when it does not answer within the timeout in milliseconds.</summary>
        public async Task<T> GetAsync<T>(string connectionId, string name, int timeout)
        {
            using var cancel = new CancellationTokenSource(timeout);
            try
            {
                return await hubConnection.InvokeAsync<T>("GetFromPeer", connectionId, name, cancel.Token);
            }
            catch (Exception e) when (e is OperationCanceledException or HubException or InvalidOperationException)
            {
                return default;
            }
        }
    }
}
