using SoldeNiaTools.SoldeNiaLive.Models;

namespace DravaFen.Features.DataSync
{
    /// <summary>
    /// Counts the times a stream input disconnected.
    /// </summary>
    public class DropoutCounter
    {
        public DropoutCounter(SoldeNiaFileClass input)
        {
            input.Disconnected += (_, _) => Count++;
        }

        public int Count { get; private set; }
    }
}
