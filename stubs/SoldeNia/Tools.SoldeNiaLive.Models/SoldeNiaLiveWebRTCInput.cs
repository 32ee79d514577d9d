// Stand-in for the maker's SoldeNiaTools.SoldeNiaLive.Models: a channel's WebRTC stream input of the
// media engine. It keeps the address it plays, its started state and its locked resolution; it
// receives nothing.
using System.Threading.Tasks;

namespace SoldeNiaTools.SoldeNiaLive.Models
{
    public class SoldeNiaLiveWebRTCInput
    {
        public SoldeNiaLiveWebRTCInput(int index)
        {
        }

        public string Address { get; private set; }

        public bool IsStarted { get; private set; }

        public string LockedResolution { get; private set; }

        public void LockResolution(string resolution) => LockedResolution = resolution;

        public Task StartAsync(string address)
        {
            Address = address;
            IsStarted = true;
            return Task.CompletedTask;
        }

        public Task StopAsync()
        {
            IsStarted = false;
            return Task.CompletedTask;
        }
    }
}
