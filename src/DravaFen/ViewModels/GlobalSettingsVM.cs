/*
 * Holds application-wide view and behaviour flags as an observable object that can be saved to
 * JSON and stored under an integer key. Several setters act only when the value really changes,
 * and then push the new value out to live objects handed in by the preferred constructor:
 * presentation inputs, streaming view models, SRT writers, previews and recorders.
 * ApplySettingsAsync copies values from another instance onto this one, such as one built by the
 * JSON constructor, so those same setters carry the loaded values out. The grid and priority
 * commands route layout changes through the dispatcher.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using GalaSoft.MvvmLight.Ioc;
using Newtonsoft.Json;
using SoldeNia.Standard.Interfaces;
using DravaFen.Features.Recording;
using DravaFen.Services;
using SoldeNiaTools.Attributes;
using SoldeNiaTools.DVR.Features.Encoding;
using SoldeNiaTools.Interfaces;
using SoldeNiaTools.SoldeNiaLive.ViewModels;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;

namespace DravaFen.ViewModels
{
    [Obfuscation(Exclude = true)]
    public class GlobalSettingsVM : ObservableObject, ISetting, IId
    {
        /// <summary>
        /// Decides whether ApplySettingsAsync restores the layout; it stays zero on an instance
        /// made by the parameterless constructor.
        /// </summary>
        private readonly int numberOfChannels;
        private readonly IDispatcher dispatcher;

        private bool ignoreAccessCode;
        private bool isGridLayout;
        private bool isSoftwareFallbackEnabled;
        private bool restartOnFailure;
        private bool showDataOutput;
        private bool showRtspParameters;
        private bool streamOnOpen;
        private bool? rayfinBrowseContentsWeb;

        private RelayCommand toGridModeCmd;
        private RelayCommand toPriorityModeCmd;

        /// <summary>
        /// These collections start empty so that the setters' loops run over nothing on a
        /// deserialized instance; the preferred constructor replaces them with the live objects.
        /// </summary>
        private readonly SoldeNiaWriter[] inspectorSRTOutputs = new SoldeNiaWriter[0];
        private readonly IEnumerable<PresentationInputVM> presentationInputs = Enumerable.Empty<PresentationInputVM>();
        private readonly PreviewVM[] previewVMs = Array.Empty<PreviewVM>();
        private readonly SoldeNiaRecorder[] recorders = Array.Empty<SoldeNiaRecorder>();
        private readonly IEnumerable<SoldeNiaMultiStreamingVM> streamingVMs = Enumerable.Empty<SoldeNiaMultiStreamingVM>();

        /// <summary>
        /// Newtonsoft keeps an initializer's value when the JSON lacks that property, so a missing
        /// button flag loads as true.
        /// </summary>
        private bool downscaleInspectorOutput = true;
        private bool showBlackboxButton = true;
        private bool showEdgeButton = true;
        private bool showFullscreenButton = true;
        private bool showImageEnhanceButton = true;
        /// <summary>
        /// Read from the SKU flags once, when the instance is created; a later change to those
        /// flags does not reach an existing instance.
        /// </summary>
        private bool showRayfinControls = SKUService.ShowRayfin || SKUService.ShowRayfinOnly;
        private bool showRecordingButton = true;
        private bool showStillsButton = true;
        private bool showStreamButton = true;

        public bool DownscaleInspectorOutput
        {
            get => downscaleInspectorOutput;
            set
            {
                // Set returns true only on a real change, so the writers are not touched
                // otherwise; for example, setting true while the value is already true leaves
                // ForceScaling as it was.
                if (Set(nameof(DownscaleInspectorOutput), ref downscaleInspectorOutput, value))
                {
                    foreach (var item in inspectorSRTOutputs)
                    {
                        item.ForceScaling = value;
                    }
                }
            }
        }

        /// <summary>
        /// Kept out of the JSON; it serves only as the storage key.
        /// </summary>
        [PrimaryKey]
        [JsonIgnore]
        public int Id { get; set; }

        public bool IgnoreAccessCode
        {
            get => ignoreAccessCode;
            set
            {
                if (Set(nameof(IgnoreAccessCode), ref ignoreAccessCode, value))
                {
                    foreach (var item in presentationInputs)
                    {
                        // Presentation inputs get the same flag, so access-code checks follow this
                        // setting everywhere at once.
                        item.IgnoreAccessCode = value;
                    }
                }
            }
        }

        public bool IsGridLayout
        {
            get => isGridLayout;
            set => Set(nameof(IsGridLayout), ref isGridLayout, value);
        }

        public bool IsSoftwareFallbackEnabled
        {
            get => isSoftwareFallbackEnabled;
            set
            {
                if (Set(nameof(IsSoftwareFallbackEnabled), ref isSoftwareFallbackEnabled, value))
                {
                    foreach (var item in previewVMs)
                    {
                        // Previews take the new value immediately, not at their next start.
                        item.IsSoftwareFallbackEnabled = value;
                    }
                }
            }
        }

        public bool RestartOnFailure
        {
            get => restartOnFailure;
            set
            {
                if (Set(nameof(RestartOnFailure), ref restartOnFailure, value))
                {
                    foreach (var item in recorders)
                    {
                        // Each recorder gets the flag directly, so one change covers every
                        // recorder.
                        item.RestartOnFailure = value;
                    }
                }
            }
        }

        public bool ShowBlackboxButton { get => showBlackboxButton; set => Set(nameof(ShowBlackboxButton), ref showBlackboxButton, value); }
        public bool ShowDataOutput { get => showDataOutput; set => Set(nameof(ShowDataOutput), ref showDataOutput, value); }
        public bool ShowEdgeButton { get => showEdgeButton; set => Set(nameof(ShowEdgeButton), ref showEdgeButton, value); }
        public bool ShowFullscreenButton { get => showFullscreenButton; set => Set(nameof(ShowFullscreenButton), ref showFullscreenButton, value); }
        public bool ShowImageEnhanceButton { get => showImageEnhanceButton; set => Set(nameof(ShowImageEnhanceButton), ref showImageEnhanceButton, value); }

        public bool ShowRayfinControls
        {
            get => showRayfinControls;
            set => Set(nameof(ShowRayfinControls), ref showRayfinControls, value);
        }

        public bool ShowRecordingButton { get => showRecordingButton; set => Set(nameof(ShowRecordingButton), ref showRecordingButton, value); }
        /// <summary>
        /// Not saved to JSON and not copied by ApplySettingsAsync, so its value exists only for
        /// this instance's lifetime.
        /// </summary>
        [JsonIgnore]
        public bool ShowRtspParameters { get => showRtspParameters; set => Set(nameof(ShowRtspParameters), ref showRtspParameters, value); }
        public bool ShowStillsButton { get => showStillsButton; set => Set(nameof(ShowStillsButton), ref showStillsButton, value); }

        /// <summary>
        /// Nullable, so it can also mean "not set"; ApplySettingsAsync does not copy it.
        /// </summary>
        public bool? RayfinBrowseContentsWeb
        {
            get => rayfinBrowseContentsWeb;
            set => Set(nameof(RayfinBrowseContentsWeb), ref rayfinBrowseContentsWeb, value);
        }

        public bool ShowStreamButton { get => showStreamButton; set => Set(nameof(ShowStreamButton), ref showStreamButton, value); }

        public bool StreamOnOpen
        {
            get => streamOnOpen;
            set
            {
                if (Set(nameof(StreamOnOpen), ref streamOnOpen, value))
                {
                    foreach (var item in streamingVMs)
                    {
                        // On the streaming view models the same value goes to a property named
                        // StreamOnStart.
                        item.StreamOnStart = value;
                    }
                }
            }
        }
        /// <summary>
        /// Created once on first access through ??= and then reused, so bindings see the same
        /// command instance each time.
        /// </summary>
        [JsonIgnore]
        public RelayCommand ToGridModeCmd => toGridModeCmd ??= new RelayCommand(() => SetIsGridLayout(true));
        [JsonIgnore]
        public RelayCommand ToPriorityModeCmd => toPriorityModeCmd ??= new RelayCommand(() => SetIsGridLayout(false));

        /// <summary>
        /// Used by the deserializer; it leaves dispatcher null and numberOfChannels zero, so this
        /// instance serves only as a source of values.
        /// </summary>
        [JsonConstructor]
        public GlobalSettingsVM() { }

        [PreferredConstructor]
        public GlobalSettingsVM(
            PresentationInputVM[] presentationInputs,
            SoldeNiaMultiStreamingVM[] streamingVMs,
            SoldeNiaWriter[] inspectorSRTOutputs,
            PreviewVM[] previewVMs,
            SoldeNiaRecorder[] recorders,
            IDispatcher dispatcher,
            int numberOfChannels)
        {
            this.presentationInputs = presentationInputs;
            this.streamingVMs = streamingVMs;
            this.inspectorSRTOutputs = inspectorSRTOutputs;
            this.previewVMs = previewVMs;
            this.recorders = recorders;
            this.dispatcher = dispatcher;
            this.numberOfChannels = numberOfChannels;
        }

        /// <summary>
        /// Assigns through the public setters, not the fields, so PropertyChanged is raised and the
        /// fan-out to live objects runs synchronously for each value that differs.
        /// </summary>
        private Task ApplySettingsAsync(GlobalSettingsVM clone)
        {
            StreamOnOpen = clone.StreamOnOpen;
            IgnoreAccessCode = clone.IgnoreAccessCode;
            ShowBlackboxButton = clone.ShowBlackboxButton;
            ShowRecordingButton = clone.ShowRecordingButton;
            ShowStillsButton = clone.ShowStillsButton;
            ShowStreamButton = clone.ShowStreamButton;
            ShowEdgeButton = clone.ShowEdgeButton;
            ShowDataOutput = clone.ShowDataOutput;
            ShowFullscreenButton = clone.ShowFullscreenButton;
            ShowImageEnhanceButton = clone.ShowImageEnhanceButton;
            ShowRayfinControls = clone.ShowRayfinControls;
            DownscaleInspectorOutput = clone.DownscaleInspectorOutput;

            IsSoftwareFallbackEnabled = clone.IsSoftwareFallbackEnabled;
            RestartOnFailure = clone.RestartOnFailure;

            // The layout is copied only when there is more than one channel; with one channel,
            // IsGridLayout keeps its current value whatever was saved.
            if (numberOfChannels > 1)
            {
                IsGridLayout = clone.IsGridLayout;
            }

            // All work is already done at this point; the Task exists only to match the
            // asynchronous signature.
            return Task.CompletedTask;
        }

        /// <summary>
        /// Entry point for the ISetting interface, which passes an object; an as-cast forwards it
        /// to the typed overload.
        /// </summary>
        public Task ApplySettingsAsync(object clone) => ApplySettingsAsync(clone as GlobalSettingsVM);

        private void SetIsGridLayout(bool value)
        {
            // The command returns at once without waiting; the discard drops the Task, so any
            // exception from the background work is not seen here.
            _ = Task.Run(() =>
            {
                // The background task hands the assignment to the dispatcher, so IsGridLayout and
                // its PropertyChanged are raised on the dispatcher's thread.
                dispatcher.Invoke(() => IsGridLayout = value);
            });
        }
    }
}
