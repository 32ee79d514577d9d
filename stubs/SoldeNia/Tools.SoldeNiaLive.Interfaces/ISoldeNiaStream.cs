// Stand-in for the maker's SoldeNiaTools.SoldeNiaLive.Interfaces: a stream a channel sends out.
using System;

namespace SoldeNiaTools.SoldeNiaLive.Interfaces
{
    public interface ISoldeNiaStream
    {
        event EventHandler<string> Warning;
    }
}
