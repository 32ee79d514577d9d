using System;
using System.IO;

namespace DravaFen.Services
{
    /// <summary>
    /// Where a channel's media go: the base folder, the folder template and the file name
    /// template. Each change is told to the listeners.
    /// </summary>
    public class SCIPathSourceService
    {
        public event EventHandler<DirectoryInfo> BaseDirectoryChanged;
        public event EventHandler<string> DirectoryTemplateChanged;
        public event EventHandler<string> FilenameTemplateChanged;

        public DirectoryInfo BaseDirectory { get; private set; }

        public string DirectoryTemplate { get; private set; }

        public string MediaFilenameTemplate { get; private set; }

        public void SetBaseDirectory(DirectoryInfo directory)
        {
            if (BaseDirectory?.FullName != directory?.FullName)
            {
                BaseDirectory = directory;
                BaseDirectoryChanged?.Invoke(this, directory);
            }
        }

        public void SetDirectoryTemplate(string template)
        {
            if (DirectoryTemplate != template)
            {
                DirectoryTemplate = template;
                DirectoryTemplateChanged?.Invoke(this, template);
            }
        }

        public void SetMediaFilenameTemplate(string template)
        {
            if (MediaFilenameTemplate != template)
            {
                MediaFilenameTemplate = template;
                FilenameTemplateChanged?.Invoke(this, template);
            }
        }
    }
}
