// Stand-in for the maker's SoldeNiaTools.SoldeNiaLive.Models: a channel's SRT stream, sent through
// the engine's writer, with its latency in milliseconds; the engine sends nothing.
using System;
using MPLATFORMLib;
using SoldeNia.Core.Enums;
using SoldeNiaTools.SoldeNiaLive.Interfaces;

namespace SoldeNiaTools.SoldeNiaLive.Models
{
    public class SRTStreamer : ISoldeNiaStream
    {
        public SRTStreamer(MWriterClass writer)
        {
            Writer = writer;
        }

        public int BitRate { get; set; }

        public string Encoder { get; set; }

        public int Latency { get; set; }

        public TransmissionTypes TransmissionType => TransmissionTypes.SRT;

        public MWriterClass Writer { get; }

#pragma warning disable CS0067 // Never raised: the engine sends nothing.
        public event EventHandler<string> Warning;
#pragma warning restore CS0067
    }
}
