using DravaFen.API.Interfaces;
using System.Threading.Tasks;

namespace DravaFen.Features.Nexus
{
    /// <summary>
    /// Starts and stops a channel's recorder for Nexus.
    /// </summary>
    public class NexusRecordingService
    {
        private readonly IRecorder recorder;

        public NexusRecordingService(IRecorder recorder)
        {
            this.recorder = recorder;
        }

        public Task StartAsync() => recorder.StartAsync();

        public Task StopAsync() => recorder.StopAsync();
    }
}
