using Microsoft.AspNetCore.SignalR.Client;
using SoldeNia.Core.Communicators;
using SoldeNiaTools.Communicators.DataTypes;
using System;

namespace DravaFen.Features.DataRouting
{
    /// <summary>
    /// The data the data-routing hub hands this machine ("ReceiveData"), as a data input.
    /// </summary>
    public class SignalRReceivingService : ISenderReceiver<CommunicationData>
    {
        public SignalRReceivingService(HubConnection hubConnection)
        {
            hubConnection.On<string>("ReceiveData", message => DataReceived?.Invoke(this, new CommunicationData(message)));
        }

        public event EventHandler<CommunicationData> DataReceived;
    }
}
