using DravaFen.Features.Rayfin;
using DravaFen.Features.Stills;
using SoldeNiaTools.SoldeNiaLive.Services;

namespace DravaFen.Services.Rayfin
{
    /// <summary>
    /// The camera's strobe fires with the camera's own stills: when a channel's stills come from
    /// another source, the strobe is turned off.
    /// </summary>
    public class StrobeDisableService
    {
        public StrobeDisableService(PictureSourceSelectionService pictureSource, LEDSettingsVM ledSettings, InputMonitorService inputMonitor)
        {
            pictureSource.SelectedPictureTakerChanged += (_, taker) =>
            {
                if (ledSettings.IsStrobeEnabled && taker is not RayfinStillService and not RayfinInternalStillService)
                {
                    ledSettings.SetStrobeCmd.Execute(false);
                }
            };
        }
    }
}
