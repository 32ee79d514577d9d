using System.IO;
using System.Linq;

namespace DravaFen.Features.Blackbox
{
    /// <summary>
    /// Keeps a folder within a size: as files are made in it, the oldest are deleted, never the
    /// newest.
    /// </summary>
    public class FolderWatcherService
    {
        private FileSystemWatcher watcher;

        public void Watch(DirectoryInfo directory, long maxBytes)
        {
            watcher?.Dispose();
            directory.Create();
            watcher = new FileSystemWatcher(directory.FullName) { EnableRaisingEvents = true };
            watcher.Created += (_, _) => Trim(directory, maxBytes);
            Trim(directory, maxBytes);
        }

        private static void Trim(DirectoryInfo directory, long maxBytes)
        {
            var files = directory.GetFiles().OrderBy(f => f.CreationTimeUtc).ToList();
            long total = files.Sum(f => f.Length);
            for (int i = 0; i < files.Count - 1 && total > maxBytes; i++)
            {
                total -= files[i].Length;
                files[i].Delete();
            }
        }
    }
}
