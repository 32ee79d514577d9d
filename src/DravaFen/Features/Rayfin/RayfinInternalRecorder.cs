using GalaSoft.MvvmLight;
using SoldeNiaTools;
using SoldeNiaTools.Enums;
using SoldeNiaTools.Interfaces;
using SoldeNiaTools.SoldeNiaLive.Interfaces;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using System.Timers;

namespace DravaFen.Features.Rayfin
{
    /// <summary>
    /// Records in the camera's own storage. While its polling timer runs, it asks the camera
    /// whether it records, and measures how long it has.
    /// </summary>
    public class RayfinInternalRecorder : ObservableObject, IRecordingTimer
    {
        private readonly RestHelper restHelper;
        private readonly Timer isRecordingTimer = new(1000);
        private readonly PrecisionTimer durationTimer = new();
        private RecordingStates recordingState = RecordingStates.Stopped;

        public RayfinInternalRecorder(RestHelper restHelper)
        {
            this.restHelper = restHelper;
            isRecordingTimer.Elapsed += async (_, _) => await PollAsync();
            durationTimer.Tick += (_, _) => RecordingDurationChanged?.Invoke(this, durationTimer.Duration);
        }

        /// <summary>The camera records its own picture: it needs neither the channel's inputs nor the dispatcher.</summary>
        public RayfinInternalRecorder(RestHelper restHelper, IEnumerable<IPreviewInput> inputs, IDispatcher dispatcher) : this(restHelper)
        {
        }

        public event EventHandler<TimeSpan>? RecordingDurationChanged;

        public event EventHandler<RecordingStates>? RecordingStateChanged;

        public RecordingStates RecordingState
        {
            get => recordingState;
            private set
            {
                if (!Set(ref recordingState, value))
                {
                    return;
                }

                if (value == RecordingStates.Recording)
                {
                    durationTimer.Start();
                }
                else
                {
                    durationTimer.Stop();
                }

                RecordingStateChanged?.Invoke(this, value);
            }
        }

        /// <summary>
        /// Gives the camera's reply, which tells why it refused; empty when it did not answer.
        /// </summary>
        public async Task<string> StartAsync()
        {
            HttpResponseMessage response = await restHelper.RestPostAsync("/recording/start", null, 5000);
            string reply = response is null ? string.Empty : await response.Content.ReadAsStringAsync();
            await PollAsync();
            return reply;
        }

        public async Task StopAsync()
        {
            await restHelper.RestPostAsync("/recording/stop", null, 5000);
            await PollAsync();
        }

        public void StartIsRecordingTimer() => isRecordingTimer.Start();

        public void StopIsRecordingTimer() => isRecordingTimer.Stop();

        private async Task PollAsync()
        {
            bool isRecording = await restHelper.RestGetAsync<bool>("/recording/isrecording", 2000);
            RecordingState = isRecording ? RecordingStates.Recording : RecordingStates.Stopped;
        }
    }
}
