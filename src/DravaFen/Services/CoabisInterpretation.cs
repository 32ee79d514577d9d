using System.IO;
using DravaFen.Features.Recording;
using DravaFen.Features.Stills;
using SoldeNiaTools.Communicators;

namespace DravaFen.Services
{
    /// <summary>
    /// Takes the commands a survey program sends over UDP: START and STOP the recording, ANOMALY
    /// START and ANOMALY STOP the anomaly recording (in the folder of the file being recorded, or
    /// in the recorder's folder when none is), and STILL; and
    /// tells it each VIDEO, ANOMALY and STILL file started or saved, with its path.
    /// </summary>
    public class CoabisInterpretation
    {
        public CoabisInterpretation(SoldeNiaRecorder recorder, SoldeNiaRecorder anomaly, PictureTakingVM pictureTakingVM, SubCUDP commands, SubCUDP replies)
        {
            string recording = null;
            recorder.FileStarted += (_, file) =>
            {
                recording = file;
                _ = replies.SendAsync("VIDEO," + file);
            };
            recorder.FileSplit += (_, file) => recording = file;
            anomaly.FileStarted += (_, file) => _ = replies.SendAsync("ANOMALY," + file);
            pictureTakingVM.FramegrabTaken += (_, file) => _ = replies.SendAsync("STILL," + file);
            commands.DataReceived += async (_, message) =>
            {
                switch (message.Trim().ToUpperInvariant())
                {
                    case "START":
                        await recorder.StartAsync();
                        break;
                    case "STOP":
                        await recorder.StopAsync();
                        break;
                    case "ANOMALY START":
                        anomaly.Directory = recorder.IsRecording ? new FileInfo(recording).Directory : recorder.Directory;
                        await anomaly.StartAsync();
                        break;
                    case "ANOMALY STOP":
                        await anomaly.StopAsync();
                        break;
                    case "STILL":
                        await pictureTakingVM.TakePictureAsync();
                        break;
                }
            };
            commands.Listen();
        }
    }
}
