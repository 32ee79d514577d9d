/*
 * Holds one channel's choice of internal or local storage and pushes each change into the
 * recording selection service; saved values come back in through ApplySettingsAsync.
 */
using DravaFen.Features.Recording;
using DravaFen.Features.Stills;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using Newtonsoft.Json;
using SoldeNia.Standard.Interfaces;
using SoldeNiaTools.Attributes;
using SoldeNiaTools.Overlay.ViewModels;
using SoldeNiaTools.SoldeNiaLive.Services;
using System.Threading.Tasks;

namespace DravaFen.Features.Rayfin
{
    /// <summary>
    /// Whether a channel's recordings and stills are kept inside the camera (internal) or on this
    /// computer; the channel's recording records where it says. Saved with the settings.
    /// </summary>
    public class RayfinStorageService : ObservableObject, ISetting, IId
    {
        private readonly RecordingSelectionService recordingSelectionService;
        private bool isInternal;
        private RelayCommand<bool> setStorageCmd;

        /// <summary>
        /// Used when settings are read back from JSON: it sets only the id and leaves the selection
        /// service null.
        /// </summary>
        [JsonConstructor]
        public RayfinStorageService(int id)
        {
            Id = id;
        }

        public RayfinStorageService(RestHelper restHelper, PictureSourceSelectionService pictureSource, RecordingSelectionService recordingSelectionService,
                                    SoldeNiaOverlayVM overlay, InputMonitorService inputMonitorService, RayfinFileService rayfinFileService, int id) : this(id)
        {
            this.recordingSelectionService = recordingSelectionService;
        }

        [PrimaryKey]
        public int Id { get; set; }

        public bool IsInternal
        {
            get => isInternal;
            set
            {
                // Set returns false for an unchanged value, so UseRayfin is written only on a real
                // change, and never on an instance built from JSON.
                if (Set(ref isInternal, value) && recordingSelectionService != null)
                    recordingSelectionService.UseRayfin = value;
            }
        }

        /// <summary>
        /// Created on first use and left out of the saved JSON; its parameter becomes the new
        /// IsInternal.
        /// </summary>
        [JsonIgnore]
        public RelayCommand<bool> SetStorageCmd => setStorageCmd ??= new RelayCommand<bool>(isInternal => IsInternal = isInternal);

        public Task ApplySettingsAsync(object clone)
        {
            // Going through the property lets a loaded setting reach the recording selection; a
            // clone of another type throws InvalidCastException.
            IsInternal = ((RayfinStorageService)clone).IsInternal;
            return Task.CompletedTask;
        }
    }
}
