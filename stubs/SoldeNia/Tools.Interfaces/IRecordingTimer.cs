// Stand-in for the maker's SoldeNiaTools.Interfaces: tells how long the current recording runs.
using System;

namespace SoldeNiaTools.Interfaces
{
    public interface IRecordingTimer
    {
        event EventHandler<TimeSpan> RecordingDurationChanged;
    }
}
