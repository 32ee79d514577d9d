// Stand-in for the maker's SoldeNiaTools.Enums: the states of a recorder.
namespace SoldeNiaTools.Enums
{
    public enum RecordingStates
    {
        Idle,
        Waiting,
        Recording,
    }
}
