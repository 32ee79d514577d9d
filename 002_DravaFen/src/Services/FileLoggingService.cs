using SoldeNiaTools.Interfaces;
using System.IO;

namespace DravaFen.Services
{
    /// <summary>
    /// A log kept in a file.
    /// </summary>
    public class FileLoggingService : ILogger
    {
        public FileLoggingService()
        {
        }

        public FileLoggingService(FileInfo file, bool isEnabled)
        {
            File = file;
            IsEnabled = isEnabled;
        }

        public FileInfo File { get; }

        public bool IsEnabled { get; }
    }
}
