using DravaFen.Features.Grid;
using DravaFen.Services;
using System.IO;

namespace DravaFen.Features.Data
{
    /// <summary>
    /// Logs the data into the grid recording's folder while it records, in a file named after the
    /// folder.
    /// </summary>
    public class DataLogger
    {
        public DataLogger(CompositeRecorder recorder, GridPathSourceService gridPathSourceService, DataLoggingService dataLoggingService)
        {
            recorder.IsRecordingChanged += (_, isRecording) =>
            {
                if (!isRecording)
                {
                    dataLoggingService.Stop();
                    return;
                }

                string folder = Path.GetDirectoryName(recorder.GetFilename());
                dataLoggingService.Start(Path.Combine(folder, Path.GetFileName(folder) + ".csv"));
            };
        }
    }
}
