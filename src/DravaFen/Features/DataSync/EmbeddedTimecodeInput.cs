using SoldeNia.Core.Interfaces;
using SoldeNiaTools.SoldeNiaLive.Models;

namespace DravaFen.Features.DataSync
{
    /// <summary>
    /// A WebRTC stream input whose embedded data carries the timecode of the sender's time source.
    /// </summary>
    public class EmbeddedTimecodeInput : EmbeddedDataInput
    {
        public EmbeddedTimecodeInput(SoldeNiaLiveWebRTCInput input, ITimeSourceService timeSource) : base(input)
        {
        }
    }
}
