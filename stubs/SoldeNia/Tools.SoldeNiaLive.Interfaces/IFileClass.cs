// Stand-in for the maker's SoldeNiaTools.SoldeNiaLive.Interfaces: a media file source that can be
// stopped and tells when its started state changes.
using System;
using System.Threading.Tasks;

namespace SoldeNiaTools.SoldeNiaLive.Interfaces
{
    public interface IFileClass
    {
        event EventHandler<bool?> IsStartedChanged;

        bool? IsStarted { get; }

        Task StopAsync();
    }
}
