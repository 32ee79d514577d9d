/*
 * Holds the lamp and strobe states shown for the LED. Each command sends the requested state to
 * the camera through RestHelper. The shown property changes only when the camera accepts the
 * value, so a refused request leaves the previous state.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;

namespace DravaFen.Features.Rayfin
{
    /// <summary>
    /// The lamp and strobe of the camera's LED.
    /// </summary>
    public class LEDSettingsVM : ObservableObject
    {
        private readonly RestHelper restHelper;
        private bool isStrobeEnabled;
        private bool lampIsOn;
        /// <summary>
        /// The commands are built on first access and then reused.
        /// </summary>
        private RelayCommand<bool> setLampCmd;
        private RelayCommand<bool> setStrobeCmd;

        public LEDSettingsVM(RestHelper restHelper)
        {
            this.restHelper = restHelper;
        }

        public bool IsStrobeEnabled { get => isStrobeEnabled; set => Set(ref isStrobeEnabled, value); }

        public bool LampIsOn { get => lampIsOn; set => Set(ref lampIsOn, value); }

        public RelayCommand<bool> SetLampCmd => setLampCmd ??= new RelayCommand<bool>(async on =>
        {
            if (await restHelper.SetCameraAsync("Lamp", on)) LampIsOn = on;
        });

        public RelayCommand<bool> SetStrobeCmd => setStrobeCmd ??= new RelayCommand<bool>(async on =>
        {
            if (await restHelper.SetCameraAsync("Strobe", on)) IsStrobeEnabled = on;
        });
    }
}
