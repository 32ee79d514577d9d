using DravaFen.Features.Data;
using SoldeNia.Core.Interfaces;
using SoldeNiaTools.Messaging.Interfaces;
using System.IO;

namespace DravaFen.Features.Blackbox
{
    /// <summary>
    /// Logs the data beside each part the blackbox records, under the part's name.
    /// </summary>
    public class BlackboxDataLoggingService
    {
        public BlackboxDataLoggingService(BlackboxService blackbox, INotifier notifier, ITimeSourceService timeSource)
        {
            DataLoggingService log = new(notifier, timeSource);
            blackbox.FileStarted += (_, file) => log.Start(Path.ChangeExtension(file, "csv"));
            blackbox.FileCompleted += (_, _) => log.Stop();
        }
    }
}
