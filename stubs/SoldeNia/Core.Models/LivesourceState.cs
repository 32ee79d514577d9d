// Stand-in for the maker's SoldeNia.Core.Models: a channel profile's capture card input.
namespace SoldeNia.Core.Models
{
    public record LivesourceState
    {
        public string DeviceName { get; set; }

        public string Format { get; set; }

        public string Input { get; set; }

        public bool? IsInitialized { get; set; }
    }
}
