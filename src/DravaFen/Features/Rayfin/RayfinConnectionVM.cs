using SoldeNia.Core.Desktop.Messaging.Interfaces;

namespace DravaFen.Features.Rayfin
{
    /// <summary>
    /// Connecting a channel's camera input.
    /// </summary>
    public class RayfinConnectionVM
    {
        public RayfinConnectionVM(RayfinRTSPInputVM rayfinInput, RayfinRentalAssets rentalAssets, IDialogService dialog)
        {
        }
    }
}
