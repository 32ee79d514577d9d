// Stand-in for the maker's SoldeNiaTools.SoldeNiaLive.Interfaces: a stream a channel sends out,
// with its bit rate (kbit/s), encoder and the way it is sent.
using SoldeNia.Core.Enums;
using System;

namespace SoldeNiaTools.SoldeNiaLive.Interfaces
{
    public interface ISoldeNiaStream
    {
        int BitRate { get; set; }

        string Encoder { get; set; }

        TransmissionTypes TransmissionType { get; }

        event EventHandler<string> Warning;
    }
}
