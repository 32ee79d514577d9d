// Stand-in for the maker's SoldeNiaTools.Messaging.Interfaces: tells of the data received.
using System;
using SoldeNiaTools.Communicators.DataTypes;

namespace SoldeNiaTools.Messaging.Interfaces
{
    public interface INotifier
    {
        event EventHandler<CommunicationData> DataReceived;
    }
}
