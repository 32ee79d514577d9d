/*
 * Presents several recorders as one IRecorder: one file name template is parsed per recorder,
 * starts and stops are sent to each recorder, and each recorder's file events are passed on
 * through OnFileEvent tagged with its 1-based position in the collection. RecordingState drives
 * IsRecording, and a precision timer feeds RecordingDuration while recording. SetFilename must be
 * called before StartAsync or Split. A recorder that stops while the group is Started, or that
 * reports an error, makes the whole group stop.
 */
using GalaSoft.MvvmLight.Command;
using DravaFen.API.Interfaces;
using DravaFen.Features.Recording;
using SoldeNiaTools;
using SoldeNiaTools.Enums;
using SoldeNiaTools.SoldeNiaLive.Interfaces;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace DravaFen.Features.Grid {
    public class CompositeRecorder : IRecorder {
        private readonly IEnumerable<SoldeNiaRecorder> recorders;
        private readonly PrecisionTimer timer = new PrecisionTimer();
        private string? filename;

        private bool isRecording;
        private TimeSpan recordingDuration;
        private RecordingStates recordingState;

        public CompositeRecorder(IEnumerable<SoldeNiaRecorder> recorders) {
            this.recorders = recorders;

            // Register callbacks
            this.timer.Tick += Timer_Tick;
            foreach (SoldeNiaRecorder recorder in this.recorders) {
                recorder.IsRecordingChanged += Recorder_IsRecordingChanged;
                recorder.FileSplit += Recorder_FileSplit;
                recorder.FileCompleted += Recorder_FileCompleted;
                recorder.FileStarted += Recorder_FileStarted;
                recorder.Error += Recorder_Error;
            }
        }

        public event EventHandler<bool>? IsRecordingChanged;
        public event EventHandler<string>? OnFileEvent;
        public event EventHandler<TimeSpan>? RecordingDurationChanged;
        public event EventHandler<RecordingStates>? RecordingStateChanged;

        public bool IsRecording {
            get => isRecording;
            private set {
                if (isRecording == value) {
                    return;
                }
                isRecording = value;
                IsRecordingChanged?.Invoke(this, value);
            }
        }
        public TimeSpan RecordingDuration {
            get => recordingDuration;
            private set {
                if (recordingDuration == value) {
                    return;
                }
                recordingDuration = value;
                RecordingDurationChanged?.Invoke(this, value);
            }
        }
        public RecordingStates RecordingState {
            get => recordingState;
            private set {
                if (recordingState == value) {
                    return;
                }
                recordingState = value;
                // IsRecording follows the state, so it is true only in Started; Starting and
                // Stopped both read as not recording.
                IsRecording = value == RecordingStates.Started;
                RecordingStateChanged?.Invoke(this, value);
            }
        }

        public string GetFilename() => filename!;

        /// <summary>
        /// Keys are 0-based positions in the recorder collection, while the channel numbers in
        /// OnFileEvent messages are 1-based, so key 0 corresponds to Channel,1.
        /// </summary>
        public Dictionary<int, RecordingStates> GetRecordingStates() => recorders.ToDictionary(r => Array.IndexOf(recorders.ToArray(), r), r => r.RecordingState);

        public string GetStatus() {
            throw new NotSupportedException();
        }

        public void SetFilename(string filename) {
            this.filename = filename;
        }

        public void Split() {
            // Only recorders that are already recording are split; each gets the template parsed
            // for its own channel, and the target directory is created first if it does not exist.
            foreach (SoldeNiaRecorder recorder in this.recorders.Where(r => r.IsRecording)) {
                string parsedFilename = recorder.PathParsingService.Parse(filename!);
                string channelBasedDirectory = Path.GetDirectoryName(parsedFilename)!;
                if (!Directory.Exists(channelBasedDirectory)) {
                    Directory.CreateDirectory(channelBasedDirectory);
                }
                recorder.Split(parsedFilename);
            }
        }

        public async Task StartAsync() {
            RecordingState = RecordingStates.Starting;
            // If the template has no ${channel placeholder, the recorders are started one after
            // another with each start awaited; otherwise the starts overlap and are only staggered
            // by 10 ms.
            bool sameFilename = !this.filename!.Contains("${channel");
            // Start each recorder based on its own filename information
            foreach (SoldeNiaRecorder recorder in this.recorders.Where(r => r.Inputs.Any(i => i.IsStarted == true))) {
                // Splitting and templating stay off for the whole recording and are switched back
                // on only in StopAsync.
                recorder.DisableSplitting();
                recorder.DisableTemplating();
                string parsedFilename = recorder.PathParsingService.Parse(this.filename!);

                if (sameFilename) {
                    // Start the first task taking the raw filename so the time source is initialized
                    await recorder.StartAsync(parsedFilename);
                    await Task.Delay(TimeSpan.FromMilliseconds(100));
                }
                else {
                    _ = recorder.StartAsync(parsedFilename);
                    await Task.Delay(TimeSpan.FromMilliseconds(10));
                }
            }
            // The timer starts after the loop, so in the overlapping case RecordingDuration counts
            // from when the last start was issued.
            this.timer.Start();

            RecordingState = RecordingStates.Started;
        }

        public async Task StopAsync() {
            // The timer stops first so the reported duration freezes at the moment stop was
            // requested.
            this.timer.Stop();
            // Leaving Started before any recorder stops matters: Recorder_IsRecordingChanged only
            // reacts while the state is Started, so recorders going idle here do not trigger
            // further StopAsync calls.
            RecordingState = RecordingStates.Starting;

            // Each stop is awaited, so Stopped is reported once the recorders have finished. A
            // recorder that stopped on its own gets its splitting and templating back too.
            foreach (SoldeNiaRecorder recorder in this.recorders) {
                await recorder.StopAsync();
                recorder.EnableSplitting();
                recorder.EnableTemplating();
            }

            RecordingState = RecordingStates.Stopped;
        }

        private void Recorder_Error(object? sender, string e) {
            // The stop is not awaited, so the error message is raised while the recorders are
            // still stopping; a sender not found in the collection gets channel 0.
            _ = StopAsync();
            SoldeNiaRecorder recorder = (SoldeNiaRecorder)sender!;
            int id = Array.IndexOf(this.recorders.ToArray(), recorder) + 1;
            this.OnFileEvent?.Invoke(this, $"Channel,{id},Error,{e}");
        }

        private void Recorder_FileCompleted(object? sender, string e) {
            int id = Array.IndexOf(this.recorders.ToArray(), (SoldeNiaRecorder)sender!) + 1;
            this.OnFileEvent?.Invoke(this, $"Channel,{id},File Completed,{e}");
        }

        private void Recorder_FileSplit(object? sender, string e) {
            int id = Array.IndexOf(this.recorders.ToArray(), (SoldeNiaRecorder)sender!) + 1;
            this.OnFileEvent?.Invoke(this, $"Channel,{id},File Split,{e}");
        }

        private void Recorder_FileStarted(object? sender, string e) {
            SoldeNiaRecorder recorder = (SoldeNiaRecorder)sender!;
            int id = Array.IndexOf(this.recorders.ToArray(), recorder) + 1;
            this.OnFileEvent?.Invoke(this, $"Channel,{id},File Started,{e}");
        }

        private void Recorder_IsRecordingChanged(object? sender, bool e) {
            // Only a drop to not-recording while the group is Started counts, so a recorder ending
            // by itself takes the rest down with it.
            if (!e && RecordingState == RecordingStates.Started) {
                _ = StopAsync();
            }
        }

        /// <summary>
        /// RecordingDuration raises its event only when the value differs, so ticks with an
        /// unchanged duration raise nothing.
        /// </summary>
        private void Timer_Tick(object? sender, EventArgs e) => RecordingDuration = timer.Duration;
    }
}
