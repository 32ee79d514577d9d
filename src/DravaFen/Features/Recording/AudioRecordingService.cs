/*
 * Hooks the recorder's file events to an MWriterClass that records the audio input: a started file
 * opens a WAV of the same name, and a completed file closes the writer.
 */
using GalaSoft.MvvmLight;
using MPLATFORMLib;
using SoldeNia.Core.Interfaces;
using SoldeNia.Standard.Interfaces;
using SoldeNiaTools.Attributes;
using System.IO;
using System.Threading.Tasks;

namespace DravaFen.Features.Recording
{
    /// <summary>
    /// When enabled, records the channel's audio input to a file of its own beside each file the
    /// channel's recorder records, under the same name.
    /// </summary>
    public class AudioRecordingService : ObservableObject, ISetting, IId
    {
        private readonly MWriterClass writer = new();
        private bool isEnabled;

        public AudioRecordingService(int id)
        {
            Id = id;
        }

        public AudioRecordingService(MLiveClass audioInput, SoldeNiaRecorder recorder, ITimeSourceService timeSource, int id) : this(id)
        {
            recorder.FileStarted += (_, file) =>
            {
                // IsEnabled is checked only as a file starts, so turning it on or off mid-file
                // takes effect with the next file; with no audio input nothing is written.
                if (!IsEnabled || audioInput is null)
                    return;
                // Only the extension changes, so clip.mp4 gives clip.wav in the same folder.
                writer.WriterNameSet(Path.ChangeExtension(file, "wav"), "format='wav'");
                writer.ObjectStart(audioInput);
            };
            recorder.FileCompleted += (_, _) => writer.ObjectClose();
        }

        [PrimaryKey]
        public int Id { get; set; }

        public bool IsEnabled { get => isEnabled; set => Set(ref isEnabled, value); }

        public Task ApplySettingsAsync(object clone)
        {
            IsEnabled = ((AudioRecordingService)clone).IsEnabled;
            return Task.CompletedTask;
        }
    }
}
