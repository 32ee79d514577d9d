using DravaFen.API.Interfaces;
using DravaFen.Features.Data;
using DravaFen.Features.Recording;
using DravaFen.Features.Stills;
using DravaFen.Services;
using SoldeNia.Core.Interfaces;
using SoldeNiaTools.Enums;
using System;
using System.IO;
using System.Threading.Tasks;
using System.Timers;

namespace DravaFen.Features.Grid
{
    /// <summary>
    /// Sync mode: records every channel at once into one dated folder, splitting into new files at
    /// the split time, and takes the channels' stills and timed stills into that folder.
    /// </summary>
    public class SyncRecordingService
    {
        private readonly IRecorder recorder;
        private readonly PathService pathService;
        private readonly GridPathSourceService pathSourceService;
        private readonly ITimeSourceService timeSource;
        private readonly CompositeFramegrabber? compositeFramegrabber;
        private readonly Timer splitTimer = new();
        private string? sessionDirectory;
        private int splitTimeMinutes = 15;

        /// <summary>
        /// The channels' own recordings keep their data log and stills with each file (the
        /// directory syncs), so this service needs neither of them.
        /// </summary>
        public SyncRecordingService(IRecorder recorder, PathService pathService, GridPathSourceService pathSourceService, ITimeSourceService timeSource, DataLoggingService? dataLoggingService, CompositeFramegrabber? compositeFramegrabber, RecordingDirectorySyncService[]? syncServices)
        {
            this.recorder = recorder;
            this.pathService = pathService;
            this.pathSourceService = pathSourceService;
            this.timeSource = timeSource;
            this.compositeFramegrabber = compositeFramegrabber;

            recorder.RecordingDurationChanged += (_, e) => RecordingDurationChanged?.Invoke(this, e);
            recorder.IsRecordingChanged += (_, e) =>
            {
                if (!e)
                {
                    splitTimer.Stop();
                    sessionDirectory = null;
                }

                RecordingStateChanged?.Invoke(this, e ? RecordingStates.Recording : RecordingStates.Stopped);
            };
            splitTimer.Elapsed += (_, _) => Split();
        }

        public event EventHandler<TimeSpan>? RecordingDurationChanged;

        public event EventHandler<RecordingStates>? RecordingStateChanged;

        public event EventHandler<int>? SplitTimeMinutesChanged;

        /// <summary>
        /// Minutes between two splits of a recording; none below one.
        /// </summary>
        public int SplitTimeMinutes
        {
            get => splitTimeMinutes;
            set
            {
                if (splitTimeMinutes == value)
                {
                    return;
                }

                splitTimeMinutes = value;
                SplitTimeMinutesChanged?.Invoke(this, value);
            }
        }

        public bool IsPathValid() => pathService.IsPathValid(out _);

        public async Task StartRecordingAsync()
        {
            DateTime now = timeSource.Now();
            sessionDirectory = ParseDirectory(now);
            recorder.SetFilename(Path.Combine(sessionDirectory, ParseFilename(now)));
            await recorder.StartAsync();

            if (SplitTimeMinutes > 0)
            {
                splitTimer.Interval = TimeSpan.FromMinutes(SplitTimeMinutes).TotalMilliseconds;
                splitTimer.Start();
            }
        }

        public Task StopRecordingAsync()
        {
            splitTimer.Stop();
            return recorder.StopAsync();
        }

        /// <summary>
        /// Continues the recording in new files named at this time, in the same folder.
        /// </summary>
        public void Split()
        {
            if (sessionDirectory is null)
            {
                return;
            }

            recorder.SetFilename(Path.Combine(sessionDirectory, ParseFilename(timeSource.Now())));
            recorder.Split();
        }

        public Task StartRDI()
        {
            compositeFramegrabber!.PathTemplate = StillTemplate();
            return compositeFramegrabber.StartRDI();
        }

        public Task StopRDIAsync() => compositeFramegrabber!.StopRDIAsync();

        public void TakeFramegrab()
        {
            compositeFramegrabber!.PathTemplate = StillTemplate();
            compositeFramegrabber.TakeFramegrab();
        }

        /// <summary>
        /// Stills go to the recording's folder while recording, else to a folder dated now; their
        /// names keep the template's time fields, filled when each is taken.
        /// </summary>
        private string StillTemplate() => Path.Combine(sessionDirectory ?? ParseDirectory(timeSource.Now()), pathSourceService.MediaFilenameTemplate ?? string.Empty);

        private string ParseDirectory(DateTime time) => PathParsingService.Parse(Path.Combine(pathSourceService.BaseDirectory?.FullName ?? string.Empty, pathSourceService.DirectoryTemplate ?? string.Empty), time, "${type}");

        private string ParseFilename(DateTime time) => PathParsingService.Parse(pathSourceService.MediaFilenameTemplate ?? string.Empty, time, "${type}");
    }
}
