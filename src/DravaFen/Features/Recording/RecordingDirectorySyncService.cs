using DravaFen.Features.Data;
using DravaFen.Features.Stills;
using SoldeNia.Core.Interfaces;
using System.IO;

namespace DravaFen.Features.Recording
{
    /// <summary>
    /// Keeps a channel's stills, and the data log while it logs, in the folder of the file its
    /// recorder records; when the recording stops, the stills go back to their own path.
    /// </summary>
    public class RecordingDirectorySyncService
    {
        public RecordingDirectorySyncService(SoldeNiaRecorder recorder, PicturePathVM picturePathVM, PathService picturePathService, IPathParsingService picturePathParsingService)
            : this(recorder, picturePathVM, picturePathService, picturePathParsingService, null, null)
        {
        }

        /// <summary>The data log, moved to a recording's folder, takes the video's name with its parser's fields filled.</summary>
        public RecordingDirectorySyncService(SoldeNiaRecorder recorder, PicturePathVM picturePathVM, PathService picturePathService, IPathParsingService picturePathParsingService, DataLoggingService dataLoggingService, IPathParsingService dataPathParsingService)
        {
            recorder.FileStarted += (_, file) =>
            {
                string folder = Path.GetDirectoryName(file);
                picturePathService.PathTemplate = Path.Combine(folder, (picturePathVM.FilenameTemplate ?? string.Empty).Trim('/', '\\'));
                if (dataLoggingService?.IsLogging == true)
                    dataLoggingService.Start(Path.Combine(folder, dataPathParsingService.Parse(Path.GetFileNameWithoutExtension(file) + "_${type}") + ".csv"));
            };
            recorder.IsRecordingChanged += (_, isRecording) =>
            {
                if (!isRecording)
                    picturePathService.PathTemplate = picturePathVM.GetFullPathTemplate();
            };
        }
    }
}
