// Stand-in for the maker's SoldeNiaTools.Communicators: a UDP link on one port; once listening,
// each datagram received there is a message, and a message sent goes to that port of every machine
// on the local network (a broadcast).
using System;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

namespace SoldeNiaTools.Communicators
{
    public class SubCUDP
    {
        private readonly int port;

        public SubCUDP(int port)
        {
            this.port = port;
        }

        public event EventHandler<string> DataReceived;

        public void Listen() => _ = ReceiveAsync(new UdpClient(port));

        public async Task SendAsync(string message)
        {
            using UdpClient client = new() { EnableBroadcast = true };
            byte[] bytes = Encoding.UTF8.GetBytes(message);
            await client.SendAsync(bytes, bytes.Length, new IPEndPoint(IPAddress.Broadcast, port));
        }

        private async Task ReceiveAsync(UdpClient client)
        {
            while (true)
            {
                var result = await client.ReceiveAsync();
                DataReceived?.Invoke(this, Encoding.UTF8.GetString(result.Buffer));
            }
        }
    }
}
