using DravaFen.ViewModels;
using Microsoft.AspNetCore.SignalR.Client;
using SoldeNiaTools.Communicators;

namespace DravaFen.Features.DataRouting
{
    /// <summary>
    /// Sends the data the inputs receive to the data-routing hub ("SendData"), with the key of the
    /// stream it goes along with, while the hub is connected.
    /// </summary>
    public class SignalRSendingService
    {
        public SignalRSendingService(HubConnection hubConnection, SoldeNiaMultiStreamingVM streaming, DataRelayService relay)
        {
            relay.DataReceived += (_, data) =>
            {
                if (hubConnection.State == HubConnectionState.Connected)
                    _ = hubConnection.InvokeAsync("SendData", streaming.GetStreamKey(), data.Message);
            };
        }
    }
}
