// Stand-in for the maker's SoldeNia.Core.Models: a channel profile's window capture input.
namespace SoldeNia.Core.Models
{
    public record WindowCaptureState
    {
        public bool IsInitialized { get; set; }

        public string Pointer { get; set; }

        public string WindowName { get; set; }
    }
}
