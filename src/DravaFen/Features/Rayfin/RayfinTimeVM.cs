/*
 * Holds no state and does no work; its constructor keeps neither service it is given.
 */
using SoldeNia.Core.Desktop.Messaging.Interfaces;
using DravaFen.Services.Rayfin;

namespace DravaFen.Features.Rayfin
{
    /// <summary>
    /// Setting the camera's clock.
    /// </summary>
    public class RayfinTimeVM
    {
        /// <summary>
        /// Both arguments are discarded, so building this sends nothing to the camera.
        /// </summary>
        public RayfinTimeVM(RayfinTimeService timeService, IDialogService dialog)
        {
        }
    }
}
