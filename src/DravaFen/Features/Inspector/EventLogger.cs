using DravaFen.Services;
using SoldeNia.Core.Interfaces;

namespace DravaFen.Features.Inspector
{
    /// <summary>
    /// The inspection's event log; it is only handed on, and nothing is logged through it.
    /// </summary>
    public class EventLogger
    {
        public EventLogger(FileLoggingService fileLoggingService, IPathParsingService pathParsingService, ITimeSourceService timeSourceService)
        {
        }
    }
}
