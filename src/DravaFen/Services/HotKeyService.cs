using DravaFen.Features.Rayfin;
using DravaFen.Features.Stills;

namespace DravaFen.Services
{
    /// <summary>
    /// The keys that pan, tilt and take a still on a channel's camera; it is only handed to the
    /// channel's media capture, which presses none.
    /// </summary>
    public class HotKeyService
    {
        public HotKeyService(RestHelper restHelper, PanAndTiltVM panAndTilt, PictureTakingVM pictureTakingVM)
        {
        }
    }
}
