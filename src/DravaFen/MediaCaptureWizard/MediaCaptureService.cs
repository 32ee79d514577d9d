/*
 * Groups a channel's recording, stills, RDI and related services for its media capture panel. With
 * opt-in serialization, only Id and SlideIndex are saved. The page index is kept in a field and
 * also pushed to the transitioner once one is assigned. Reads prefer the transitioner's active
 * index, so the saved value follows the page the user is on. The transitioner, audio, blackbox,
 * dialog and path source come later through their setters.
 */
using DravaFen.Features.Blackbox;
using DravaFen.Features.Rayfin;
using DravaFen.Features.RDI;
using DravaFen.Features.Recording;
using DravaFen.Features.Stills;
using DravaFen.Services;
using DravaFen.ViewModels;
using Newtonsoft.Json;
using SoldeNia.Core.Desktop.Messaging.Interfaces;
using SoldeNia.Core.Desktop.Services;
using SoldeNia.Standard.Interfaces;
using SoldeNiaTools.Attributes;
using SoldeNiaTools.Interfaces;
using SoldeNiaTools.SoldeNiaLive.Services;
using System;
using System.Threading.Tasks;

namespace DravaFen.MediaCaptureWizard
{
    /// <summary>
    /// A channel's media capture: its recording, stills, RDI, blackbox, audio recording and media
    /// path, as its panel shows them; the panel's page is saved with the settings.
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public class MediaCaptureService : ISetting, IId
    {
        /// <summary>
        /// This field is read only while no transitioner is assigned. For example, after SlideIndex
        /// = 2 with no transitioner, the getter returns 2. Once a transitioner is set, the getter
        /// returns its ActiveSlideIndex instead.
        /// </summary>
        private int slideIndex;

        /// <summary>
        /// Fills only Id. The other members stay null, as an instance built only to carry saved
        /// settings.
        /// </summary>
        [JsonConstructor]
        public MediaCaptureService(int id)
        {
            Id = id;
        }

        public MediaCaptureService(RayfinControlVM rayfinControl, SoldeNiaRecorderVM recordingVM, IDispatcher dispatcher, ForegroundWindowService foregroundWindowService,
                                   int numberOfChannels, PictureSavingService pictureSavingService, PictureTakingVM pictureTakingVM, PictureSourceSelectionService pictureSourceSelectionService,
                                   PicturePathVM picturePathVM, RDIVM rdiVM, HotKeyService hotKeyService, Func<GlobalSettingsVM> globalSettings, int id) : this(id)
        {
            RecordingVM = recordingVM;
            PictureTakingVM = pictureTakingVM;
            PicturePathVM = picturePathVM;
            RDIVM = rdiVM;
        }

        public AudioRecordingService AudioRecordingService { get; set; }

        public BlackboxService BlackboxService { get; set; }

        public IDialogService Dialog { get; set; }

        [PrimaryKey]
        [JsonProperty]
        public int Id { get; set; }

        public TransitionerService MediaCaptureTransitionerService { get; set; }

        public SCIPathSourceVM PathSourceVM { get; set; }

        public PicturePathVM PicturePathVM { get; }

        public PictureTakingVM PictureTakingVM { get; }

        public RDIVM RDIVM { get; }

        public SoldeNiaRecorderVM RecordingVM { get; }

        /// <summary>The page of the panel shown.</summary>
        [JsonProperty]
        public int SlideIndex
        {
            get => MediaCaptureTransitionerService?.ActiveSlideIndex ?? slideIndex;
            set
            {
                // The field is written every time, so the value is kept whether or not a
                // transitioner exists yet.
                slideIndex = value;
                if (MediaCaptureTransitionerService != null)
                    MediaCaptureTransitionerService.ActiveSlideIndex = value;
            }
        }

        public Task ApplySettingsAsync(object clone)
        {
            // The value goes through the setter, so applying settings also moves the panel to that
            // page when a transitioner is assigned.
            SlideIndex = ((MediaCaptureService)clone).SlideIndex;
            return Task.CompletedTask;
        }
    }
}
