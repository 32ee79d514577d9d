using DravaFen.Services;
using SoldeNia.Core.Interfaces;
using System.IO;

namespace DravaFen.Features.Grid
{
    /// <summary>
    /// Logs each still the grid's framegrabber saves, after its time, to PhotoLog.csv in the grid's
    /// base folder.
    /// </summary>
    public class PhotoLogger
    {
        public PhotoLogger(CompositeFramegrabber framegrabber, FileLoggingService log, GridPathSourceService gridPathSourceService, ITimeSourceService timeSource)
        {
            framegrabber.OnFileEvent += (_, e) =>
            {
                if (gridPathSourceService.BaseDirectory is null)
                    return;
                log.File = new FileInfo(Path.Combine(gridPathSourceService.BaseDirectory.FullName, "PhotoLog.csv"));
                log.Log($"{timeSource.Now():O},{e}");
            };
        }
    }
}
