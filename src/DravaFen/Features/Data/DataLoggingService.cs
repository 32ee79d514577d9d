using SoldeNia.Core.Interfaces;
using SoldeNiaTools.Messaging.Interfaces;
using System.IO;

namespace DravaFen.Features.Data
{
    /// <summary>
    /// Logs the data the inputs receive to a file, a line a message after its time-source time,
    /// from a start until the stop.
    /// </summary>
    public class DataLoggingService
    {
        private readonly object gate = new();
        private readonly ITimeSourceService timeSource;
        private StreamWriter writer;

        public DataLoggingService(INotifier notifier, ITimeSourceService timeSource)
        {
            this.timeSource = timeSource;
            notifier.DataReceived += (_, data) =>
            {
                lock (gate)
                    writer?.WriteLine($"{timeSource.Now():O},{data.Message}");
            };
        }

        /// <summary>The file logged to, null when stopped.</summary>
        public FileInfo File { get; private set; }

        public bool IsLogging => File != null;

        /// <summary>Logs to the file from now on, in place of the one before; its folder is made when missing.</summary>
        public void Start(string path)
        {
            lock (gate)
            {
                writer?.Dispose();
                Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(path)));
                writer = new StreamWriter(path, true) { AutoFlush = true };
                File = new FileInfo(path);
            }
        }

        public void Stop()
        {
            lock (gate)
            {
                writer?.Dispose();
                writer = null;
                File = null;
            }
        }
    }
}
