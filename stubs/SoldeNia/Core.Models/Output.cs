// Stand-in for the maker's SoldeNia.Core.Models: a channel profile's stream to the cloud.
using System.Drawing;
using SoldeNia.Core.Enums;
using SoldeNia.Standard.Models;

namespace SoldeNia.Core.Models
{
    public record Output
    {
        public int Bitrate { get; set; }

        public int EmbeddedDataFrequency { get; set; }

        public string Encoder { get; set; }

        public double Framerate { get; set; }

        public bool IsDataEmbedded { get; set; }

        public bool? IsStreaming { get; set; }

        public int Latency { get; set; }

        public Size Resolution { get; set; }

        public string Room { get; set; }

        public Server Server { get; set; }

        public double ServerPacketLoss { get; set; }

        public double ServerPingTime { get; set; }

        public Size SourceResolution { get; set; }

        public string SourceResolutionString { get; set; }

        public string StreamKey { get; set; }

        public TransmissionTypes TransmissionType { get; set; }
    }
}
