using System.Threading.Tasks;
using SoldeNiaTools.SoldeNiaLive.Models;

namespace DravaFen.Features.DataSync
{
    /// <summary>
    /// A WebRTC stream input whose data comes embedded in the stream.
    /// </summary>
    public class EmbeddedDataInput : IDataStreamInput
    {
        private readonly SoldeNiaLiveWebRTCInput input;

        public EmbeddedDataInput(SoldeNiaLiveWebRTCInput input)
        {
            this.input = input;
        }

        public string GetAddress() => input.Address;

        public void LockResolution(string resolution) => input.LockResolution(resolution);

        public Task StartAsync(string address) => input.StartAsync(address);

        public Task StopAsync() => input.StopAsync();
    }
}
