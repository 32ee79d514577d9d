// Stand-in for the maker's SoldeNiaTools.SoldeNiaLive.Interfaces: a channel input that can be
// previewed and tells when it starts or stops (null while it is starting or stopping).
using System;

namespace SoldeNiaTools.SoldeNiaLive.Interfaces
{
    public interface IPreviewInputVM
    {
        event EventHandler<bool?> IsStartedChanged;

        bool? IsStarted { get; }
    }
}
