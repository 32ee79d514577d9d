using DravaFen.Features.Data;
using DravaFen.Features.Recording;
using DravaFen.Features.Stills;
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
        public SCIPathSourceService()
        {
        }

        /// <summary>
        /// The channel's recorder records to the base folder, under both templates; its stills
        /// take the same folder and templates, and the data log the same base folder.
        /// </summary>
        public SCIPathSourceService(SoldeNiaRecorder recorder, PicturePathVM picturePathVM, DataLoggingVM dataLoggingVM)
        {
            BaseDirectoryChanged += (_, e) =>
            {
                recorder.Directory = e;
                picturePathVM.BaseDirectory = e;
                if (dataLoggingVM != null)
                    dataLoggingVM.BaseDirectory = e;
            };
            DirectoryTemplateChanged += (_, e) =>
            {
                recorder.SetFilename(Path.Combine(e ?? string.Empty, MediaFilenameTemplate ?? string.Empty));
                picturePathVM.DirectoryTemplate = e;
            };
            FilenameTemplateChanged += (_, e) =>
            {
                recorder.SetFilename(Path.Combine(DirectoryTemplate ?? string.Empty, e ?? string.Empty));
                picturePathVM.FilenameTemplate = e;
            };
        }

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
