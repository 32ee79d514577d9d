/*
 * Holds the two sync recording services the inspector API works through: one for the synchronised
 * recording of all channels and one for clips.
 */
using System.Collections.Generic;
using DravaFen.Features.Grid;
using DravaFen.Services;
using DravaFen.ViewModels;
using SoldeNia.Core.Features.DefinedData;
using SoldeNia.Core.Interfaces;
using SoldeNia.Standard.Inspections.Services;
using SoldeNiaTools.Interfaces;
using SoldeNiaTools.SoldeNiaLive.ViewModels;

namespace DravaFen.Features.Inspector
{
    /// <summary>
    /// The inspection the inspector API works on: it keeps the synchronised recording of all
    /// channels and the clip recording.
    /// </summary>
    public class InspectorService
    {
        /// <summary>
        /// Both recording parameters have the same type, so only their order decides the roles: the
        /// sixth argument becomes RecordingService and the seventh ClipRecordingService.
        /// </summary>
        public InspectorService(InspectorAudioService audioService, DefinedDataRepo definedDataRepo, IEnumerable<PreviewVM> previewVMs, RecentInspectionService recentInspectionService,
                                GridPathSourceService gridPathSourceService, SyncRecordingService recordingService, SyncRecordingService clipRecordingService,
                                InspectorStreamingService streamingService, EventsService eventsService, ITimeSourceService timeSourceService, IDispatcher dispatcher,
                                GlobalSettingsVM globalSettingsVM, SKUVM skuVM)
        {
            RecordingService = recordingService;
            ClipRecordingService = clipRecordingService;
        }

        public SyncRecordingService RecordingService { get; }

        public SyncRecordingService ClipRecordingService { get; }
    }
}
