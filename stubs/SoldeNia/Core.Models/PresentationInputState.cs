// Stand-in for the maker's SoldeNia.Core.Models: a channel profile's input from a cloud
// presentation's channel.
using SoldeNia.Standard.Models;

namespace SoldeNia.Core.Models
{
    public record PresentationInputState
    {
        public Channel Channel { get; set; }

        public Presentation Presentation { get; set; }
    }
}
