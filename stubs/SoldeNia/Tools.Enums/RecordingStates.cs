// Stand-in for the maker's SoldeNiaTools.Enums: the states of a recorder. Idle, Waiting and
// Recording keep the numbers a server reports; a stopped recorder is idle.
namespace SoldeNiaTools.Enums
{
    public enum RecordingStates
    {
        Idle,
        Waiting,
        Recording,
        Starting,
        Started,
        RecordingStalled,
        Stopped = Idle,
    }
}
