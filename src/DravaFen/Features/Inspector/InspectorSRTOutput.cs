using SoldeNiaTools.DVR.Features.Encoding;

namespace DravaFen.Features.Inspector
{
    /// <summary>
    /// A channel's SRT output for the inspection's streams, written by its encoder.
    /// </summary>
    public class InspectorSRTOutput
    {
        public InspectorSRTOutput(IEncoder encoder)
        {
        }
    }
}
