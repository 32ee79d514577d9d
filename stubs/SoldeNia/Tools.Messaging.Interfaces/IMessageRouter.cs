// Stand-in for the maker's SoldeNiaTools.Messaging.Interfaces: passes the messages one part
// receives on to the parts that listen.
using System;
using SoldeNiaTools.Communicators.DataTypes;

namespace SoldeNiaTools.Messaging.Interfaces
{
    public interface IMessageRouter
    {
        event EventHandler<CommunicationData> Routed;

        void Route(object sender, CommunicationData data);
    }
}
