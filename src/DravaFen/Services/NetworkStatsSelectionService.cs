using DravaFen.ViewModels;
using SoldeNiaTools.SoldeNiaLive.Services;

namespace DravaFen.Services
{
    /// <summary>
    /// Would point a channel's network statistics at the stream its streaming uses; the engine
    /// measures the statistics of its own streams, and measures none here, so it keeps nothing.
    /// </summary>
    public class NetworkStatsSelectionService
    {
        public NetworkStatsSelectionService(NetworkStatsService networkStats, SoldeNiaMultiStreamingVM streaming)
        {
        }
    }
}
