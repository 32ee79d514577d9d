// Stand-in for the maker's SoldeNiaTools.SoldeNiaLive.Services: the latency (ms) and packet loss
// (%) of a channel's stream to its server, which the media engine measures; none is measured here.
namespace SoldeNiaTools.SoldeNiaLive.Services
{
    public class NetworkStatsService
    {
        public double Latency { get; private set; }

        public double PacketLoss { get; private set; }
    }
}
