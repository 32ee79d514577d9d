// Stand-in for the maker's SoldeNia.Core.Desktop.IOC: the program's parts that handle each kind of
// message, with the type they are handled as.
using System;
using System.Collections.Generic;
using SoldeNiaTools.Messaging.Models;

namespace SoldeNia.Core.Desktop.IOC
{
    public class MessageIOC
    {
        private readonly Dictionary<MessageTypes, List<(object Handler, Type Type)>> handlers = new();

        public static MessageIOC Instance { get; } = new();

        public void Add(MessageTypes messageType, object handler, Type type)
        {
            lock (handlers)
            {
                if (!handlers.TryGetValue(messageType, out var list))
                    handlers[messageType] = list = new();
                list.Add((handler, type));
            }
        }
    }
}
