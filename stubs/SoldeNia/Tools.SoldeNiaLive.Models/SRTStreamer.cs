// Stand-in for the maker's SoldeNiaTools.SoldeNiaLive.Models: a stream sent over SRT, with its
// latency in milliseconds; it sends nothing.
using SoldeNia.Core.Enums;
using SoldeNiaTools.SoldeNiaLive.Interfaces;

namespace SoldeNiaTools.SoldeNiaLive.Models
{
    public class SRTStreamer : ISoldeNiaStream
    {
        public int BitRate { get; set; }

        public string Encoder { get; set; }

        public int Latency { get; set; }

        public TransmissionTypes TransmissionType => TransmissionTypes.SRT;
    }
}
