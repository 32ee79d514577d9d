namespace DravaFen.Features.VideoOutput
{
    /// <summary>
    /// A channel's preview shown on a video output.
    /// </summary>
    public class VideoOutputVM
    {
    }
}
