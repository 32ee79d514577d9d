using GalaSoft.MvvmLight;

namespace DravaFen.Features.Recording
{
    /// <summary>
    /// A channel recorder's encoding and splitting settings.
    /// </summary>
    public class SoldeNiaRecorderVM : ObservableObject
    {
        private int bitrate;
        private string encoder;
        private double frameRate;
        private bool isSmartEncoding;
        private bool reevaluateTagsOnSplit;
        private string resolution;
        private int splitTimeMinutes;

        public int Bitrate { get => bitrate; set => Set(ref bitrate, value); }

        public string Encoder { get => encoder; set => Set(ref encoder, value); }

        public double FrameRate { get => frameRate; set => Set(ref frameRate, value); }

        /// <summary>Whether the encoder chooses its own settings; the others then do not apply.</summary>
        public bool IsSmartEncoding { get => isSmartEncoding; set => Set(ref isSmartEncoding, value); }

        public bool ReevaluateTagsOnSplit { get => reevaluateTagsOnSplit; set => Set(ref reevaluateTagsOnSplit, value); }

        public string Resolution { get => resolution; set => Set(ref resolution, value); }

        public int SplitTimeMinutes { get => splitTimeMinutes; set => Set(ref splitTimeMinutes, value); }
    }
}
