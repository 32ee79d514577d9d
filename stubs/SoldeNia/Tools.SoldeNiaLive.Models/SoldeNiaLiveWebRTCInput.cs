// Stand-in for the maker's SoldeNiaTools.SoldeNiaLive.Models: a channel's WebRTC stream input of the
// media engine, a network source of it. It keeps the address it plays, its started state and its
// locked resolution; it receives nothing.
namespace SoldeNiaTools.SoldeNiaLive.Models
{
    public class SoldeNiaLiveWebRTCInput : SoldeNiaFileClass
    {
        public SoldeNiaLiveWebRTCInput(int index)
        {
        }

        public string LockedResolution { get; private set; }

        public void LockResolution(string resolution) => LockedResolution = resolution;
    }
}
