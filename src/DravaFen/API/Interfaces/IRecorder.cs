using SoldeNiaTools.Enums;
using System;
using System.Threading.Tasks;

namespace DravaFen.API.Interfaces
{
    /// <summary>
    /// Records to a file named from a template, which it can split into a new file while recording.
    /// </summary>
    public interface IRecorder
    {
        event EventHandler<bool>? IsRecordingChanged;

        event EventHandler<TimeSpan>? RecordingDurationChanged;

        event EventHandler<RecordingStates>? RecordingStateChanged;

        bool IsRecording { get; }

        void SetFilename(string filename);

        void Split();

        Task StartAsync();

        Task StopAsync();
    }
}
