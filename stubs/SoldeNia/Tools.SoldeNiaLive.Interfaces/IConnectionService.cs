// Stand-in for the maker's SoldeNiaTools.SoldeNiaLive.Interfaces: a connection that is started
// and tells when it is up.
using System;
using System.Threading.Tasks;

namespace SoldeNiaTools.SoldeNiaLive.Interfaces
{
    public interface IConnectionService
    {
        event EventHandler<bool> IsConnectedChanged;

        bool IsConnected { get; }

        Task StartAsync();
    }
}
