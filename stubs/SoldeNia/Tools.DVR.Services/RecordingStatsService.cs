// Stand-in for the maker's SoldeNiaTools.DVR.Services: the statistics of what an engine writer
// writes, which the engine measures; the engine here writes and measures nothing.
using MPLATFORMLib;

namespace SoldeNiaTools.DVR.Services
{
    public class RecordingStatsService
    {
        public RecordingStatsService(MWriterClass writer)
        {
        }
    }
}
