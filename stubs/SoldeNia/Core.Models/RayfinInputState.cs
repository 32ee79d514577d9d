// Stand-in for the maker's SoldeNia.Core.Models: a channel profile's camera input.
namespace SoldeNia.Core.Models
{
    public record RayfinInputState
    {
        public string IP { get; set; }

        public bool? IsInitialized { get; set; }

        public string Name { get; set; }
    }
}
