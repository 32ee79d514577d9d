/*
 * A plain bag of one channel's services and view models, which lets views and multi-channel code
 * reach a channel's parts through one object. It has no logic of its own. Each member holds
 * whatever the code that builds the channel assigns, and it is null until then.
 */
using DravaFen.Features.Blackbox;
using DravaFen.Features.Channels;
using DravaFen.Features.DataSync;
using DravaFen.Features.Edge;
using DravaFen.Features.EthernetInput;
using DravaFen.Features.Orphie;
using DravaFen.Features.Rayfin;
using DravaFen.Features.RDI;
using DravaFen.Features.Recording;
using DravaFen.Features.RTSPOutput;
using DravaFen.Features.VideoOutput;
using DravaFen.MediaCaptureWizard;
using DravaFen.ViewModels;
using SoldeNia.Core.Desktop.Services;
using SoldeNiaTools.DVR.ViewModels;
using SoldeNiaTools.Overlay.ViewModels;
using SoldeNiaTools.SoldeNiaLive.Services;
using SoldeNiaTools.SoldeNiaLive.ViewModels;

namespace DravaFen.Models
{
    /// <summary>
    /// One channel's parts, as the views and the multi-channel services reach them.
    /// </summary>
    public class PriorityVideo
    {
        /// <summary>
        /// The channel number, matching the Id that the channel's saved settings objects carry.
        /// </summary>
        public int ID { get; set; }

        public BlackboxService BlackboxService { get; set; }

        public ChannelNameVM ChannelNameVM { get; set; }

        public DropoutCounter DropoutCounter { get; set; }

        public EdgeWebRTCInputVM EdgeInputVM { get; set; }

        public EdgeWebRTCOutputVM EdgeOutputVM { get; set; }

        public EthernetInputConfigurationService EthernetInputConfigurationService { get; set; }

        public EthernetInputVM EthernetInputVM { get; set; }

        public TransitionerService InputTransitionerService { get; set; }

        public InputMonitorService InputMonitorService { get; set; }

        /// <summary>
        /// This object holds the channel's recorder, stills and RDI view models, and its saved
        /// panel page.
        /// </summary>
        public MediaCaptureService MediaCaptureService { get; set; }

        public NetworkStatsService NetworkStatsService { get; set; }

        public OrphieInputVM OrphieInputVM { get; set; }

        public PreviewVM PreviewVM { get; set; }

        public RayfinConnectionVM RayfinConnectionVM { get; set; }

        public RayfinService RayfinService { get; set; }

        public RayfinStorageService RayfinStorageService { get; set; }

        /// <summary>
        /// This is a property of its own and is set separately from the RDIVM that
        /// MediaCaptureService holds.
        /// </summary>
        public RDIVM RDIVM { get; set; }

        public RecordingSelectionService RecordingSelectionService { get; set; }

        public CompositeRecordingTimer RecordingTimer { get; set; }

        public RTSPConnectionService RTSPConnectionService { get; set; }

        public RTSPOutputVM RTSPOutputVM { get; set; }

        public SoldeNiaMultiStreamingVM SoldeNiaStreamingVM { get; set; }

        /// <summary>
        /// This holds the VideoOutputVM that sends this channel's preview to the chosen output
        /// device.
        /// </summary>
        public VideoOutputVM SoldeNiaOutputVM { get; set; }

        public SoldeNiaOverlayVM SoldeNiaOverlayVM { get; set; }

        public UDPInputVM SRTInputVM { get; set; }

        public UDPOutputVM SRTOutputVM { get; set; }
    }
}
