namespace DravaFen.Features.RTSPOutput
{
    /// <summary>
    /// A channel's preview served as an RTSP stream.
    /// </summary>
    public class RTSPOutputVM
    {
    }
}
