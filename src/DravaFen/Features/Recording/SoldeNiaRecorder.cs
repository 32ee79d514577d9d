using GalaSoft.MvvmLight;
using DravaFen.API.Interfaces;
using SoldeNia.Core.Interfaces;
using SoldeNiaTools.DVR.Features.Encoding;
using SoldeNiaTools.Enums;
using SoldeNiaTools.Interfaces;
using SoldeNiaTools.SoldeNiaLive.Interfaces;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace DravaFen.Features.Recording
{
    /// <summary>
    /// A channel's recorder: records the channel's started input through its writer, to a file
    /// named from a template, and tells when files start, split and complete.
    /// </summary>
    public class SoldeNiaRecorder : ObservableObject, IRecorder, IRecordingTimer
    {
        private readonly SoldeNiaWriter writer;
        private string filename = "${yyyy}${MM}${dd}${HH}${mm}${ss}";
        private bool isRecording;
        private bool isTemplatingEnabled = true;
        private TimeSpan recordingDuration;
        private RecordingStates recordingState = RecordingStates.Stopped;
        private bool restartOnFailure;

        public SoldeNiaRecorder()
        {
        }

        /// <summary>
        /// The file name template is filled by the path parser; a folder that holds fields is filled
        /// by the directory parser.
        /// </summary>
        public SoldeNiaRecorder(IEnumerable<IPreviewInput> inputs, IEnumerable<string> codecs, SoldeNiaWriter writer, IPathParsingService pathParsingService, IPathParsingService directoryParsingService)
        {
            Inputs = inputs;
            Codecs = codecs;
            this.writer = writer;
            PathParsingService = pathParsingService;
            DirectoryParsingService = directoryParsingService;
            writer.RecordingDurationChanged += (_, e) => RecordingDuration = e;
        }

        public event EventHandler<string>? Error;
        public event EventHandler<string>? FileCompleted;
        public event EventHandler<string>? FileSplit;
        public event EventHandler<string>? FileStarted;
        public event EventHandler<bool>? IsRecordingChanged;
        public event EventHandler<TimeSpan>? RecordingDurationChanged;
        public event EventHandler<RecordingStates>? RecordingStateChanged;

        public IEnumerable<string> Codecs { get; }

        /// <summary>
        /// The folder a recording started without a full path goes to.
        /// </summary>
        public DirectoryInfo? Directory { get; set; }

        public IPathParsingService DirectoryParsingService { get; }

        public IEnumerable<IPreviewInput> Inputs { get; } = Array.Empty<IPreviewInput>();

        public bool IsRecording
        {
            get => isRecording;
            private set
            {
                if (Set(ref isRecording, value))
                {
                    IsRecordingChanged?.Invoke(this, value);
                }
            }
        }

        public IPathParsingService PathParsingService { get; }

        public TimeSpan RecordingDuration
        {
            get => recordingDuration;
            private set
            {
                if (Set(ref recordingDuration, value))
                {
                    RecordingDurationChanged?.Invoke(this, value);
                }
            }
        }

        public RecordingStates RecordingState
        {
            get => recordingState;
            private set
            {
                if (Set(ref recordingState, value))
                {
                    RecordingStateChanged?.Invoke(this, value);
                }
            }
        }

        /// <summary>
        /// Whether a recording that fails is started again.
        /// </summary>
        public bool RestartOnFailure
        {
            get => restartOnFailure;
            set => Set(nameof(RestartOnFailure), ref restartOnFailure, value);
        }

        public void DisableSplitting() => writer.IsSplittingEnabled = false;

        public void EnableSplitting() => writer.IsSplittingEnabled = true;

        /// <summary>
        /// While templating is off, the names given are used as they are.
        /// </summary>
        public void DisableTemplating() => isTemplatingEnabled = false;

        public void EnableTemplating() => isTemplatingEnabled = true;

        public void SetFilename(string filename) => this.filename = filename;

        /// <summary>
        /// Records to the file name template in the recorder's folder.
        /// </summary>
        public Task StartAsync()
        {
            if (Directory is null)
            {
                Error?.Invoke(this, "No folder is selected for recording.");
                return Task.CompletedTask;
            }

            return StartAsync(Path.Combine(DirectoryParsingService.Parse(Directory.FullName), filename));
        }

        /// <summary>
        /// Records the first started input to the given path, whose folder is created when missing.
        /// </summary>
        public Task StartAsync(string filename)
        {
            if (IsRecording)
            {
                return Task.CompletedTask;
            }

            IPreviewInput? input = Inputs.FirstOrDefault(i => i.IsStarted == true);
            if (input is null)
            {
                Error?.Invoke(this, "No input is started.");
                return Task.CompletedTask;
            }

            string path = Name(filename);
            System.IO.Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(path))!);
            RecordingState = RecordingStates.Starting;
            string file = writer.Start(input, path);
            IsRecording = true;
            RecordingState = RecordingStates.Recording;
            FileStarted?.Invoke(this, file);
            return Task.CompletedTask;
        }

        public Task StopAsync()
        {
            if (!IsRecording)
            {
                return Task.CompletedTask;
            }

            writer.Stop();
            IsRecording = false;
            RecordingState = RecordingStates.Stopped;
            RecordingDuration = TimeSpan.Zero;
            FileCompleted?.Invoke(this, writer.Filename);
            return Task.CompletedTask;
        }

        /// <summary>
        /// Goes on recording in a new file from the file name template, in the recorder's folder.
        /// </summary>
        public void Split() => Split(Path.Combine(DirectoryParsingService.Parse(Directory!.FullName), filename));

        public void Split(string filename)
        {
            if (!IsRecording)
            {
                return;
            }

            string completed = writer.Filename;
            string file = writer.Split(Name(filename));
            FileCompleted?.Invoke(this, completed);
            FileSplit?.Invoke(this, file);
        }

        private string Name(string filename) => isTemplatingEnabled ? PathParsingService.Parse(filename) : filename;
    }
}
