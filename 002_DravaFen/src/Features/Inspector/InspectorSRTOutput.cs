namespace DravaFen.Features.Inspector
{
    /// <summary>
    /// A channel's SRT output for the inspection's streams.
    /// </summary>
    public class InspectorSRTOutput
    {
    }
}
