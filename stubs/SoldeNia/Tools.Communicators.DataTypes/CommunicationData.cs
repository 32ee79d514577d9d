// Stand-in for the maker's SoldeNiaTools.Communicators.DataTypes: one message received or sent.
namespace SoldeNiaTools.Communicators.DataTypes
{
    public class CommunicationData
    {
        public CommunicationData(string message)
        {
            Message = message;
        }

        public string Message { get; }
    }
}
