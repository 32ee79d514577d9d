// Stand-in for the maker's SoldeNiaTools.DVR.Models: a channel's input with the audio input mixed
// in, which the engine records and streams as one source; it is started when the input is.
using MPLATFORMLib;
using SoldeNiaTools.SoldeNiaLive.Interfaces;

namespace SoldeNiaTools.DVR.Models
{
    public class MixedInput : IPreviewInput
    {
        public MixedInput(MLiveClass audio, IPreviewInput video)
        {
            Audio = audio;
            Video = video;
        }

        public MLiveClass Audio { get; }

        public IPreviewInput Video { get; }

        public bool? IsStarted => Video.IsStarted;
    }
}
