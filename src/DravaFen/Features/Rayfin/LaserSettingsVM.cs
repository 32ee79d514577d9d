/*
 * Holds the laser's shown state. ToggleLaserCmd sends the state it is given, not the opposite of
 * the current one. LaserIsOn changes only when the camera accepts it.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using SoldeNiaTools.Interfaces;

namespace DravaFen.Features.Rayfin
{
    /// <summary>
    /// The laser on the camera's auxiliary port.
    /// </summary>
    public class LaserSettingsVM : ObservableObject
    {
        private readonly RestHelper restHelper;
        private bool laserIsOn;
        private RelayCommand<bool> toggleLaserCmd;

        public LaserSettingsVM(RestHelper restHelper, IDispatcher dispatcher)
        {
            this.restHelper = restHelper;
        }

        public bool LaserIsOn { get => laserIsOn; set => Set(ref laserIsOn, value); }

        /// <summary>
        /// Running this twice with true sends true twice.
        /// </summary>
        public RelayCommand<bool> ToggleLaserCmd => toggleLaserCmd ??= new RelayCommand<bool>(async on =>
        {
            if (await restHelper.SetCameraAsync("Laser", on)) LaserIsOn = on;
        });
    }
}
