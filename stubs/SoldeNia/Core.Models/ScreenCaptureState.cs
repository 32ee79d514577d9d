// Stand-in for the maker's SoldeNia.Core.Models: a channel profile's screen capture input.
namespace SoldeNia.Core.Models
{
    public record ScreenCaptureState
    {
        public bool IsInitialized { get; set; }

        public string Monitor { get; set; }
    }
}
