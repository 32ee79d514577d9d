// Stand-in for the maker's SoldeNiaTools.Communicators: a TCP client link; each line received is
// a message.
using System;
using System.IO;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using SoldeNiaTools.Communicators.DataTypes;
using SoldeNiaTools.Communicators.Interfaces;

namespace SoldeNiaTools.Communicators
{
    public class NamedTCPCommunicator : ICommunicator
    {
        private TcpClient client;

        public event EventHandler<CommunicationData> DataReceived;

        public string Name { get; set; }

        public string Address { get; set; }

        public int Port { get; set; }

        public async Task ConnectAsync()
        {
            client = new TcpClient();
            await client.ConnectAsync(Address, Port);
            _ = ReceiveAsync(new StreamReader(client.GetStream()));
        }

        public Task SendAsync(CommunicationData data)
            => client.GetStream().WriteAsync(Encoding.UTF8.GetBytes(data.Message)).AsTask();

        private async Task ReceiveAsync(StreamReader reader)
        {
            string line;
            while ((line = await reader.ReadLineAsync()) != null)
                DataReceived?.Invoke(this, new CommunicationData(line));
        }
    }
}
