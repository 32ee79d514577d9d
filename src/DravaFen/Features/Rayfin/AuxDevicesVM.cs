using GalaSoft.MvvmLight;

namespace DravaFen.Features.Rayfin
{
    /// <summary>
    /// The device chosen on one of the camera's auxiliary ports, for example "LED" or "Laser".
    /// </summary>
    public class AuxDevicesVM : ObservableObject
    {
        private AuxDevice selectedDevice = new("None");

        public AuxDevicesVM(RestHelper restHelper, int port, LaserSettingsVM laserSettings)
        {
        }

        public AuxDevice SelectedDevice { get => selectedDevice; set => Set(ref selectedDevice, value); }
    }
}
