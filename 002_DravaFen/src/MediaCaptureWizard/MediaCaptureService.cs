namespace DravaFen.MediaCaptureWizard
{
    /// <summary>
    /// A channel's media capture.
    /// </summary>
    public class MediaCaptureService
    {
    }
}
