// Stand-in for the maker's SoldeNia.Core.Models: a channel profile's RTSP or SRT address input,
// with its transport and further options.
using SoldeNia.Core.Enums;

namespace SoldeNia.Core.Models
{
    public record RTSPAddressState
    {
        public string Advanced { get; set; }

        public bool IsInitialized { get; set; }

        public CommunicationProtocols Protocol { get; set; }

        public string RTSPAddress { get; set; }
    }
}
