using DravaFen.Features.DataRouting;

namespace DravaFen.Features.DataSync
{
    /// <summary>
    /// Would hold the data the hub hands on until the video's embedded timecode reaches it; the
    /// engine reads no timecode from a picture here, so it keeps nothing.
    /// </summary>
    public class VideoDataSyncService
    {
        public VideoDataSyncService(EmbeddedDataInput timecodeInput, SignalRReceivingService receiver)
        {
        }
    }
}
