// Stand-in for the maker's SoldeNiaTools.Communicators: gathers what its communicators receive
// and hands it on, to the message router too when it has one; sends data out through all of them.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using SoldeNiaTools.Communicators.DataTypes;
using SoldeNiaTools.Communicators.Interfaces;
using SoldeNiaTools.Messaging.Interfaces;

namespace SoldeNiaTools.Communicators
{
    public class DataRelayService : INotifier
    {
        private readonly IMessageRouter router;
        private readonly List<ICommunicator> communicators = new();

        public DataRelayService()
        {
        }

        public DataRelayService(IMessageRouter router)
        {
            this.router = router;
        }

        /// <summary>The sender is the communicator that received the data.</summary>
        public event EventHandler<CommunicationData> DataReceived;

        public Task AddAsync(ICommunicator communicator)
        {
            communicator.DataReceived += OnDataReceived;
            lock (communicators)
                communicators.Add(communicator);
            return communicator.ConnectAsync();
        }

        public Task Add(ICommunicator communicator) => AddAsync(communicator);

        public Task SendAsync(CommunicationData data)
        {
            ICommunicator[] all;
            lock (communicators)
                all = communicators.ToArray();
            return Task.WhenAll(all.Select(c => c.SendAsync(data)));
        }

        private void OnDataReceived(object sender, CommunicationData data)
        {
            DataReceived?.Invoke(sender, data);
            router?.Route(sender, data);
        }
    }
}
