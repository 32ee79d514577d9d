namespace DravaFen.Services
{
    /// <summary>
    /// The program's build configuration: its name, manual, update container, channel floor and
    /// the features it ships with. Licences are checked through CodeMeter.
    /// </summary>
    public static class SKUService
    {
        public static readonly string ApplicationAbbrev = "DVR+O";
        public static readonly string ApplicationTitle = "SoldeNia DVR+O";
        public static readonly string Container = "dvro";
        /// <summary>Empty, so the layout follows the channel count.</summary>
        public static readonly string Layout = string.Empty;
        public static readonly string ManualFilename = "DVR+O Manual.pdf";
        /// <summary>The fewest channels; the selected licence sets the count above it.</summary>
        public static readonly int NumberOfInputs = 1;

        public static readonly bool UseCodeMeter = true;
        public static readonly bool AllowOnlyRentalAssets = true;
        public static readonly bool ShowRayfinOnly = false;

        public static readonly bool HasGPU_h264 = true;
        public static readonly bool IsAudioEnabled = true;
        public static readonly bool IsTimecodeEnabled = true;
        public static readonly bool ShowBlackbox = true;
        public static readonly bool ShowDataOutput = true;
        public static readonly bool ShowEdgeDefault = true;
        public static readonly bool ShowInspection = true;
        public static readonly bool ShowLocalMediaCapture = true;
        public static readonly bool ShowOrphie = true;
        public static readonly bool ShowOverlay = true;
        public static readonly bool ShowRayfin = true;
        public static readonly bool ShowRTSPOutput = true;
        public static readonly bool ShowScreenCapture = true;
        public static readonly bool ShowSeaView = true;
        public static readonly bool ShowStreaming = true;
        public static readonly bool ShowVideoOutput = true;
        public static readonly bool UseProfiles = true;
    }
}
