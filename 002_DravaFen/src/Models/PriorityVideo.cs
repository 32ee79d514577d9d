using DravaFen.Features.Channels;
using DravaFen.Features.Edge;
using DravaFen.Features.Rayfin;
using DravaFen.Features.Recording;
using DravaFen.MediaCaptureWizard;
using SoldeNiaTools.SoldeNiaLive.Services;
using SoldeNiaTools.SoldeNiaLive.ViewModels;

namespace DravaFen.Models
{
    /// <summary>
    /// One channel's parts, as the views and the multi-channel services reach them.
    /// </summary>
    public class PriorityVideo
    {
        public int ID { get; set; }

        public ChannelNameVM ChannelNameVM { get; set; }

        public EdgeWebRTCOutputVM EdgeOutputVM { get; set; }

        public InputMonitorService InputMonitorService { get; set; }

        public MediaCaptureService MediaCaptureService { get; set; }

        public PreviewVM PreviewVM { get; set; }

        public RayfinService RayfinService { get; set; }

        public RayfinStorageService RayfinStorageService { get; set; }

        public RecordingSelectionService RecordingSelectionService { get; set; }
    }
}
