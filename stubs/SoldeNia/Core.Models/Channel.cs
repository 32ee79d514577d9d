// Stand-in for the maker's SoldeNia.Core.Models: one channel of a channel profile, the input it
// starts (with the state of each kind of input) and its stream; equal when all of that is equal.
using SoldeNia.Core.Enums;

namespace SoldeNia.Core.Models
{
    public record Channel(int Index)
    {
        public IPCameraState IPCameraState { get; set; }

        public LivesourceState LivesourceState { get; set; }

        public string Name { get; set; }

        public Output Output { get; set; }

        public int PresentationId { get; set; }

        public PresentationInputState PresentationInputState { get; set; }

        public RayfinInputState RayfinInputState { get; set; }

        public RTSPAddressState RTSPAddressState { get; set; }

        public ScreenCaptureState ScreenCaptureState { get; set; }

        public InputTypes SelectedType { get; set; }

        public WindowCaptureState WindowCaptureState { get; set; }
    }
}
