/*
 * Wraps one channel's recorder for the views and the saved settings. Its encoding and splitting
 * values are change-notifying properties, and ApplySettingsAsync copies them from a clone. The
 * recorder's recording state and elapsed time come back through events and are set on the
 * dispatcher, and its errors are shown in a message box. The start and stop commands pass straight
 * to the recorder, and the live state and the commands are kept out of JSON.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using Newtonsoft.Json;
using SoldeNia.Core.Desktop.Messaging.Interfaces;
using SoldeNia.Standard.Interfaces;
using SoldeNiaTools.Attributes;
using SoldeNiaTools.DVR.Services;
using SoldeNiaTools.Interfaces;
using System;
using System.Threading.Tasks;
using System.Windows;

namespace DravaFen.Features.Recording
{
    /// <summary>
    /// A channel recorder's encoding and splitting settings, its start and stop, and its state;
    /// the recorder's errors are shown to the user.
    /// </summary>
    public class SoldeNiaRecorderVM : ObservableObject, ISetting, IId
    {
        private readonly SoldeNiaRecorder recorder;
        private int bitrate;
        private string encoder;
        private double frameRate;
        private bool isRecording;
        private bool isSmartEncoding;
        private TimeSpan recordingDuration;
        private bool reevaluateTagsOnSplit;
        private string resolution;
        private int splitTimeMinutes;
        private RelayCommand startCmd;
        private RelayCommand stopCmd;

        /// <summary>
        /// Makes an instance with no recorder, which holds the settings values only. The commands
        /// need the recorder that the other constructor supplies.
        /// </summary>
        public SoldeNiaRecorderVM()
        {
        }

        public SoldeNiaRecorderVM(int id, SoldeNiaRecorder recorder, IDispatcher dispatcher, IDialogService dialogService, RecordingStatsService stats)
        {
            Id = id;
            this.recorder = recorder;
            // The recorder's events are passed through the dispatcher, so the private setters
            // raise their change notifications on the UI thread.
            recorder.IsRecordingChanged += (_, e) => dispatcher.Invoke(() => IsRecording = e);
            recorder.RecordingDurationChanged += (_, e) => dispatcher.Invoke(() => RecordingDuration = e);
            // Each error text is shown as it arrives, in a message box with only an OK button.
            recorder.Error += (_, e) => dialogService.Show(e, "SoldeNia", MessageBoxButton.OK);
        }

        /// <summary>
        /// ObservableObject.Set raises PropertyChanged only when the new value differs, and the
        /// same holds for every settings property below.
        /// </summary>
        public int Bitrate { get => bitrate; set => Set(ref bitrate, value); }

        public string Encoder { get => encoder; set => Set(ref encoder, value); }

        public double FrameRate { get => frameRate; set => Set(ref frameRate, value); }

        [PrimaryKey]
        public int Id { get; set; }

        /// <summary>
        /// This is live state and is not saved. Its private setter means that only the recorder's
        /// event changes it.
        /// </summary>
        [JsonIgnore]
        public bool IsRecording { get => isRecording; private set => Set(ref isRecording, value); }

        /// <summary>Whether the encoder chooses its own settings; the others then do not apply.</summary>
        public bool IsSmartEncoding { get => isSmartEncoding; set => Set(ref isSmartEncoding, value); }

        [JsonIgnore]
        public TimeSpan RecordingDuration { get => recordingDuration; private set => Set(ref recordingDuration, value); }

        public bool ReevaluateTagsOnSplit { get => reevaluateTagsOnSplit; set => Set(ref reevaluateTagsOnSplit, value); }

        public string Resolution { get => resolution; set => Set(ref resolution, value); }

        public int SplitTimeMinutes { get => splitTimeMinutes; set => Set(ref splitTimeMinutes, value); }

        /// <summary>Records to the recorder's folder and file name template.</summary>
        [JsonIgnore]
        public RelayCommand StartCmd => startCmd ??= new RelayCommand(async () => await recorder.StartAsync());

        /// <summary>
        /// Each command is built on first use and then cached in its field. The command does not
        /// wait for the recorder's call to finish.
        /// </summary>
        [JsonIgnore]
        public RelayCommand StopCmd => stopCmd ??= new RelayCommand(async () => await recorder.StopAsync());

        /// <summary>
        /// The cast throws if the clone is not this type. Seven saved values are copied through
        /// their setters, so bound views update. Id, the live state and the commands are left as
        /// they are.
        /// </summary>
        public Task ApplySettingsAsync(object clone)
        {
            var settings = (SoldeNiaRecorderVM)clone;
            Bitrate = settings.Bitrate;
            Encoder = settings.Encoder;
            FrameRate = settings.FrameRate;
            IsSmartEncoding = settings.IsSmartEncoding;
            ReevaluateTagsOnSplit = settings.ReevaluateTagsOnSplit;
            Resolution = settings.Resolution;
            SplitTimeMinutes = settings.SplitTimeMinutes;
            return Task.CompletedTask;
        }
    }
}
