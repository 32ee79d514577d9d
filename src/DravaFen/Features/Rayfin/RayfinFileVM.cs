using SoldeNia.Core.Desktop.Messaging.Interfaces;

namespace DravaFen.Features.Rayfin
{
    /// <summary>
    /// The files the camera keeps inside.
    /// </summary>
    public class RayfinFileVM
    {
        public RayfinFileVM(RayfinFileService rayfinFileService, IDialogService dialog)
        {
            RayfinFileService = rayfinFileService;
        }

        public RayfinFileService RayfinFileService { get; }
    }
}
