// Stand-in for the maker's SoldeNiaTools.Messaging.Models: the kinds of message the program's
// parts are sent.
namespace SoldeNiaTools.Messaging.Models
{
    public enum MessageTypes
    {
        ToggleSlider,
    }
}
