namespace DravaFen.Features.Blackbox
{
    /// <summary>
    /// A channel's blackbox recording.
    /// </summary>
    public class BlackboxService
    {
    }
}
