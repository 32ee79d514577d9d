using System.Threading.Tasks;
using MPLATFORMLib;
using SoldeNiaTools.SoldeNiaLive.Interfaces;
using SoldeNiaTools.SoldeNiaLive.Models;

namespace DravaFen.Features.DataSync
{
    /// <summary>
    /// A network stream input (WebRTC or a file source) whose data comes embedded in the stream.
    /// </summary>
    public class EmbeddedDataInput : IDataStreamInput, IMPlugins, IPreviewInput
    {
        private readonly SoldeNiaFileClass input;

        public EmbeddedDataInput(SoldeNiaFileClass input)
        {
            this.input = input;
        }

        public bool? IsStarted => input.IsStarted;

        public string GetAddress() => input.Address;

        /// <summary>A WebRTC stream keeps the resolution; a file source plays its own.</summary>
        public void LockResolution(string resolution) => (input as SoldeNiaLiveWebRTCInput)?.LockResolution(resolution);

        public Task StartAsync(string address) => input.StartAsync(address);

        public Task StopAsync() => input.StopAsync();
    }
}
