// Stand-in for the maker's SoldeNiaTools.Communicators: a UDP link; each datagram received on the
// local port is a message, and messages are sent to the remote address and port.
using System;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using SoldeNiaTools.Communicators.DataTypes;
using SoldeNiaTools.Communicators.Interfaces;

namespace SoldeNiaTools.Communicators
{
    public class NamedUDPCommunicator : ICommunicator
    {
        private UdpClient client;

        public event EventHandler<CommunicationData> DataReceived;

        public string Name { get; set; }

        /// <summary>The port listened on; 0 takes a free one.</summary>
        public int LocalPort { get; set; }

        public string RemoteAddress { get; set; }

        public int RemotePort { get; set; }

        public Task ConnectAsync()
        {
            client = new UdpClient(LocalPort) { EnableBroadcast = true };
            _ = ReceiveAsync(client);
            return Task.CompletedTask;
        }

        public Task SendAsync(CommunicationData data)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(data.Message);
            return client.SendAsync(bytes, bytes.Length, RemoteAddress, RemotePort);
        }

        private async Task ReceiveAsync(UdpClient udp)
        {
            while (true)
            {
                var result = await udp.ReceiveAsync();
                DataReceived?.Invoke(this, new CommunicationData(Encoding.UTF8.GetString(result.Buffer)));
            }
        }
    }
}
