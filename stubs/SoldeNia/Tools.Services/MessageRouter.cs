// Stand-in for the maker's SoldeNiaTools.Services: the program's one message router; a router added
// to it is handed each message it routes.
using System;
using SoldeNiaTools.Communicators.DataTypes;
using SoldeNiaTools.Messaging.Interfaces;

namespace SoldeNiaTools.Services
{
    public class MessageRouter : IMessageRouter
    {
        public static MessageRouter Instance { get; } = new();

        public event EventHandler<CommunicationData> Routed;

        public void Add(IMessageRouter router) => Routed += router.Route;

        public void Route(object sender, CommunicationData data) => Routed?.Invoke(sender, data);
    }
}
