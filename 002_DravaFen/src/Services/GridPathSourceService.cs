using System;
using System.IO;

namespace DravaFen.Services
{
    /// <summary>
    /// Where the grid's media go: the base folder, the folder template and the file name
    /// template. Each change is told to the listeners.
    /// </summary>
    public class GridPathSourceService
    {
        public event EventHandler<DirectoryInfo> BaseDirectoryChanged;
        public event EventHandler<string> DirectoryTemplateChanged;
        public event EventHandler<string> FilenameTemplateChanged;

        public void SetBaseDirectory(DirectoryInfo directory) => BaseDirectoryChanged?.Invoke(this, directory);

        public void SetDirectoryTemplate(string template) => DirectoryTemplateChanged?.Invoke(this, template);

        public void SetMediaFilenameTemplate(string template) => FilenameTemplateChanged?.Invoke(this, template);
    }
}
