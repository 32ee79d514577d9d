using DravaFen.Services.Rayfin;

namespace DravaFen.Features.Rayfin
{
    /// <summary>
    /// Finds the cameras on the network, with their ROM and rental state.
    /// </summary>
    public class RayfinDetectionService
    {
        public RayfinDetectionService(int id, RayfinRomService romService, RayfinZeroConfDetectionService zeroConfDetectionService, RayfinRentalAssets rentalAssets)
        {
        }
    }
}
