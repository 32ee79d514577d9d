using DravaFen.Features.Channels;
using SoldeNiaTools.SoldeNiaLive.ViewModels;

namespace DravaFen.Features.Inspector
{
    /// <summary>
    /// The inspection's streams, each channel's SRT output beside its name; the inspector service
    /// is handed it and calls nothing on it.
    /// </summary>
    public class InspectorStreamingService
    {
        public InspectorStreamingService((PreviewVM PreviewVM, InspectorSRTOutput SRTOutput)[] srtOutputs, ChannelNameVM[] channelNameVMs)
        {
        }
    }
}
