// Stand-in for the maker's SoldeNia.Core.Desktop.Communicators: one data input made of several
// receivers; what any of them receives, it receives. It sends nothing.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using SoldeNia.Core.Communicators;
using SoldeNiaTools.Communicators.DataTypes;
using SoldeNiaTools.Communicators.Interfaces;

namespace SoldeNia.Core.Desktop.Communicators
{
    public class CompositeDataReceiver : ISenderReceiver<CommunicationData>, ICommunicator
    {
        public CompositeDataReceiver(IEnumerable<ISenderReceiver<CommunicationData>> receivers)
        {
            foreach (var receiver in receivers)
                Add(receiver);
        }

        public event EventHandler<CommunicationData> DataReceived;

        public string Name { get; set; }

        public void Add(ISenderReceiver<CommunicationData> receiver) => receiver.DataReceived += (sender, data) => DataReceived?.Invoke(sender, data);

        /// <summary>Each receiver connects itself.</summary>
        public Task ConnectAsync() => Task.CompletedTask;

        public Task SendAsync(CommunicationData data) => Task.CompletedTask;
    }
}
