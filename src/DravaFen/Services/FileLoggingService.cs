using SoldeNiaTools.Interfaces;
using System;
using System.IO;

namespace DravaFen.Services
{
    /// <summary>
    /// A log kept in a file.
    /// </summary>
    public class FileLoggingService : ILogger
    {
        private readonly object gate = new();

        public FileLoggingService()
        {
        }

        public FileLoggingService(FileInfo file, bool isEnabled)
        {
            File = file;
            IsEnabled = isEnabled;
        }

        public FileInfo File { get; set; }

        public bool IsEnabled { get; } = true;

        /// <summary>Adds the line to the file, whose folder is made when missing; nothing while disabled or with no file.</summary>
        public void Log(string line)
        {
            if (!IsEnabled || File is null)
                return;
            lock (gate)
            {
                File.Directory.Create();
                System.IO.File.AppendAllText(File.FullName, line + Environment.NewLine);
            }
        }
    }
}
