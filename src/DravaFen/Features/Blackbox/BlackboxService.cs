/*
 * A blackbox recorder driven by its IsEnabled flag and a timer. Turning the flag on starts the
 * writer on the first started input, makes the folder watcher keep the folder within MaxSizeGB,
 * and runs a timer that splits the recording every PartMinutes. Turning it off stops the timer and
 * the writer. Each split raises FileCompleted for the closing part and then FileStarted for the
 * new one. The JSON constructor sets only Id, so an instance built that way has no writer, and its
 * flag is stored but acted on by nothing.
 */
using GalaSoft.MvvmLight;
using Newtonsoft.Json;
using SoldeNia.Core.Interfaces;
using SoldeNia.Standard.Interfaces;
using SoldeNiaTools.Attributes;
using SoldeNiaTools.DVR.Features.Encoding;
using SoldeNiaTools.SoldeNiaLive.Interfaces;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Timers;

namespace DravaFen.Features.Blackbox
{
    /// <summary>
    /// A channel's blackbox: while enabled, it records the started input into its folder in parts
    /// of a set length, and the folder keeps the newest parts within its size.
    /// </summary>
    public class BlackboxService : ObservableObject, ISetting, IId
    {
        private readonly IEnumerable<IPreviewInput> inputs;
        private readonly ITimeSourceService timeSource;
        private readonly SoldeNiaWriter writer;
        private readonly FolderWatcherService folderWatcher;
        /// <summary>
        /// It ticks every PartMinutes once Start has run, and each tick calls NextPart. Elapsed is
        /// raised on a thread-pool thread.
        /// </summary>
        private readonly Timer partTimer = new();
        private bool isEnabled;
        private bool isRecording;

        [JsonConstructor]
        public BlackboxService(int id)
        {
            Id = id;
        }

        public BlackboxService(IEnumerable<IPreviewInput> inputs, ITimeSourceService timeSource, SoldeNiaWriter writer, int id, FolderWatcherService folderWatcher) : this(id)
        {
            this.inputs = inputs;
            this.timeSource = timeSource;
            this.writer = writer;
            this.folderWatcher = folderWatcher;
            partTimer.Elapsed += (_, _) => NextPart();
        }

        public event EventHandler<string> FileCompleted;

        public event EventHandler<string> FileStarted;

        public DirectoryInfo Directory { get; set; }

        [PrimaryKey]
        public int Id { get; set; }

        /// <summary>Starts recording when set, if a folder is chosen and an input is started; stops when cleared.</summary>
        public bool IsEnabled
        {
            get => isEnabled;
            set
            {
                // Nothing is done when the value is unchanged or when there is no writer.
                if (!Set(ref isEnabled, value) || writer is null)
                    return;
                if (value)
                    Start();
                else
                    Stop();
            }
        }

        [JsonIgnore]
        public bool IsRecording { get => isRecording; private set => Set(ref isRecording, value); }

        public double MaxSizeGB { get; set; } = 10;

        public int PartMinutes { get; set; } = 10;

        public Task ApplySettingsAsync(object clone)
        {
            var settings = (BlackboxService)clone;
            // Directory, size and part length are copied before IsEnabled, so a start triggered by
            // the flag uses the new values. If the blackbox is already enabled, the new values
            // wait for the next start.
            Directory = settings.Directory;
            MaxSizeGB = settings.MaxSizeGB;
            PartMinutes = settings.PartMinutes;
            IsEnabled = settings.IsEnabled;
            return Task.CompletedTask;
        }

        private void Start()
        {
            // Only an IsStarted of true counts. If no input is started or no folder is set, the
            // method returns with IsEnabled still true and IsRecording false.
            IPreviewInput input = inputs.FirstOrDefault(i => i.IsStarted == true);
            if (Directory is null || input is null)
                return;

            // Converts the size to bytes: the default 10 GB gives 10 × 1024³ = 10,737,418,240.
            folderWatcher.Watch(Directory, (long)(MaxSizeGB * 1024 * 1024 * 1024));
            FileStarted?.Invoke(this, writer.Start(input, PartPath()));
            IsRecording = true;
            // Converts the part length to milliseconds: the default 10 minutes gives 600,000.
            partTimer.Interval = TimeSpan.FromMinutes(PartMinutes).TotalMilliseconds;
            partTimer.Start();
        }

        private void NextPart()
        {
            // The name is taken before Split, so FileCompleted names the part being closed.
            string completed = writer.Filename;
            string started = writer.Split(PartPath());
            FileCompleted?.Invoke(this, completed);
            FileStarted?.Invoke(this, started);
        }

        private void Stop()
        {
            // A disable that follows a start which found no folder or input does nothing here.
            if (!IsRecording)
                return;
            partTimer.Stop();
            writer.Stop();
            IsRecording = false;
            FileCompleted?.Invoke(this, writer.Filename);
        }

        /// <summary>
        /// The part name is Blackbox, the Id, an underscore and the time-source time as
        /// yyyyMMdd_HHmmss, inside Directory and with no extension. For example, Id 2 gives
        /// Blackbox2_ followed by the 15-character stamp.
        /// </summary>
        private string PartPath() => Path.Combine(Directory.FullName, $"Blackbox{Id}_{timeSource.Now():yyyyMMdd_HHmmss}");
    }
}
