// Stand-in for the maker's SoldeNiaTools.Communicators.Interfaces: a named link (UDP, TCP, serial)
// that receives data and sends it.
using System;
using System.Threading.Tasks;
using SoldeNiaTools.Communicators.DataTypes;

namespace SoldeNiaTools.Communicators.Interfaces
{
    public interface ICommunicator
    {
        string Name { get; set; }

        event EventHandler<CommunicationData> DataReceived;

        Task ConnectAsync();

        Task SendAsync(CommunicationData data);
    }
}
