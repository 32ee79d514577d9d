using DravaFen.Services;
using SoldeNia.Core.Interfaces;
using System.IO;

namespace DravaFen.Features.Grid
{
    /// <summary>
    /// Logs each file the grid recording starts, splits and completes, after its time, to
    /// VideoLog.csv in the grid's base folder.
    /// </summary>
    public class VideoLogger
    {
        public VideoLogger(CompositeRecorder recorder, FileLoggingService log, GridPathSourceService gridPathSourceService, ITimeSourceService timeSource)
        {
            recorder.OnFileEvent += (_, e) =>
            {
                if (gridPathSourceService.BaseDirectory is null)
                    return;
                log.File = new FileInfo(Path.Combine(gridPathSourceService.BaseDirectory.FullName, "VideoLog.csv"));
                log.Log($"{timeSource.Now():O},{e}");
            };
        }
    }
}
