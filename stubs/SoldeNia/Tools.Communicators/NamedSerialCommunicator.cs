// Stand-in for the maker's SoldeNiaTools.Communicators: a serial port link.
using System;
using System.IO.Ports;
using System.Threading.Tasks;
using SoldeNiaTools.Communicators.DataTypes;
using SoldeNiaTools.Communicators.Interfaces;

namespace SoldeNiaTools.Communicators
{
    public class NamedSerialCommunicator : ICommunicator
    {
        private SerialPort port;

        public event EventHandler<CommunicationData> DataReceived;

        public string Name { get; set; }

        public string PortName { get; set; }

        public int BaudRate { get; set; } = 9600;

        public Task ConnectAsync()
        {
            port = new SerialPort(PortName, BaudRate);
            port.DataReceived += (_, _) => DataReceived?.Invoke(this, new CommunicationData(port.ReadExisting()));
            port.Open();
            return Task.CompletedTask;
        }

        public Task SendAsync(CommunicationData data)
        {
            port.Write(data.Message);
            return Task.CompletedTask;
        }
    }
}
