/*
 * Holds one channel's camera controls. Every change follows one pattern: a Set...Async method
 * sends a keyed value with RestHelper.SetCameraAsync and writes the property only when that
 * returns true, so shown values follow what the camera accepted. Step commands work from the
 * current shown value. Exposure and stops are clamped, focus is clamped and rounded, zoom stays
 * between 1 and MaxZoom, and ISO and shutter move along fixed tables through Step. The field
 * defaults hold until a command succeeds.
 */
using System;
using System.Threading.Tasks;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using SoldeNia.Core.Desktop.Messaging.Interfaces;
using SoldeNia.Standard.Interfaces;
using SoldeNiaTools.Attributes;
using SoldeNiaTools.Interfaces;

namespace DravaFen.Features.Rayfin
{
    /// <summary>
    /// The camera's zoom, focus and exposure. Each step or value is sent to the camera, and a value
    /// the camera takes becomes the shown one.
    /// </summary>
    public class RayfinControlVM : ObservableObject, ISetting, IId
    {
        /// <summary>The ISO steps, 50 to 3200.</summary>
        private static readonly int[] IsoSteps = { 50, 100, 200, 400, 800, 1600, 3200 };

        /// <summary>The shutter steps in nanoseconds, from 1/65000 s to 1/30 s.</summary>
        private static readonly int[] ShutterSteps = { 15385, 31250, 62500, 125000, 250000, 500000, 1000000, 2000000, 4000000, 8000000, 16666667, 33333333 };

        private readonly RestHelper restHelper;
        private int exposureStops;
        private float exposureValue;
        /// <summary>
        /// Starts at the far end of the focus range.
        /// </summary>
        private float focusValue = 0.1f;
        private int iso = 200;
        private bool isManualExposure;
        private bool isManualFocus;
        /// <summary>
        /// Limit and shutter both start at the last step, 33333333 ns, the slowest shutter.
        /// </summary>
        private int shutterLimit = ShutterSteps[^1];
        private int shutterSpeed = ShutterSteps[^1];
        /// <summary>
        /// Zoom starts at 1, the lowest value ZoomOutCmd allows.
        /// </summary>
        private int zoomValue = 1;
        private RelayCommand exposureDownCmd, exposureStopsDownCmd, exposureStopsUpCmd, exposureUpCmd;
        private RelayCommand focusFarCmd, focusFarFasterCmd, focusNearCmd, focusNearFasterCmd;
        private RelayCommand isoDownCmd, isoUpCmd, shutterDownCmd, shutterUpCmd, zoomInCmd, zoomOutCmd;
        private RelayCommand resetShutterLimitCmd, setShutterLimitCmd, shutterLimitDownCmd, shutterLimitUpCmd;
        private RelayCommand<bool> setExposureCmd, setFocusCmd;
        private RelayCommand<int> setExposureValueCmd;

        public RayfinControlVM(IDispatcher dispatcher, IDialogService dialog, RestHelper restHelper, int id)
        {
            this.restHelper = restHelper;
            Id = id;
        }

        [PrimaryKey]
        public int Id { get; set; }

        /// <summary>
        /// Upper bound used by SetFocusValueAsync when clamping.
        /// </summary>
        public float MaxFocus { get; } = 10f;

        /// <summary>
        /// Upper bound used by ZoomInCmd.
        /// </summary>
        public int MaxZoom { get; } = 12;

        /// <summary>The exposure compensation, -12 to 12.</summary>
        public float ExposureValue { get => exposureValue; private set => Set(ref exposureValue, value); }

        /// <summary>The automatic exposure's range in stops, 0 to 15.</summary>
        public int ExposureStops { get => exposureStops; private set => Set(ref exposureStops, value); }

        /// <summary>The focus distance, 0.1 (far) to MaxFocus (near).</summary>
        public float FocusValue { get => focusValue; private set => Set(ref focusValue, value); }

        public int ISO { get => iso; private set => Set(ref iso, value); }

        public bool IsManualExposure { get => isManualExposure; private set => Set(ref isManualExposure, value); }

        public bool IsManualFocus { get => isManualFocus; private set => Set(ref isManualFocus, value); }

        /// <summary>The longest shutter the automatic exposure may use, in nanoseconds.</summary>
        public int ShutterLimit { get => shutterLimit; private set => Set(ref shutterLimit, value); }

        /// <summary>The shutter in nanoseconds; up is faster, a smaller value.</summary>
        public int ShutterSpeed { get => shutterSpeed; private set => Set(ref shutterSpeed, value); }

        public int ZoomValue { get => zoomValue; private set => Set(ref zoomValue, value); }

        /// <summary>
        /// ExposureValue only ever receives whole numbers, so the cast drops nothing. At -12 the
        /// down command sends -12 again.
        /// </summary>
        public RelayCommand ExposureDownCmd => exposureDownCmd ??= new RelayCommand(async () => await SetExposureValueAsync((int)Math.Max(ExposureValue - 1, -12)));

        public RelayCommand ExposureUpCmd => exposureUpCmd ??= new RelayCommand(async () => await SetExposureValueAsync((int)Math.Min(ExposureValue + 1, 12)));

        /// <summary>
        /// Held between 0 and 15. At either end the same value is sent again.
        /// </summary>
        public RelayCommand ExposureStopsDownCmd => exposureStopsDownCmd ??= new RelayCommand(async () => await SetExposureStopsAsync(Math.Max(ExposureStops - 1, 0)));

        public RelayCommand ExposureStopsUpCmd => exposureStopsUpCmd ??= new RelayCommand(async () => await SetExposureStopsAsync(Math.Min(ExposureStops + 1, 15)));

        /// <summary>
        /// Far steps are 0.1 and 1. Clamping happens in SetFocusValueAsync, so FocusFarFaster at
        /// 0.5 sends 0.1, not -0.5.
        /// </summary>
        public RelayCommand FocusFarCmd => focusFarCmd ??= new RelayCommand(async () => await SetFocusValueAsync(FocusValue - 0.1f));

        public RelayCommand FocusFarFasterCmd => focusFarFasterCmd ??= new RelayCommand(async () => await SetFocusValueAsync(FocusValue - 1f));

        public RelayCommand FocusNearCmd => focusNearCmd ??= new RelayCommand(async () => await SetFocusValueAsync(FocusValue + 0.1f));

        public RelayCommand FocusNearFasterCmd => focusNearFasterCmd ??= new RelayCommand(async () => await SetFocusValueAsync(FocusValue + 1f));

        /// <summary>
        /// At 3200 Step returns 3200, and that value is still sent.
        /// </summary>
        public RelayCommand ISODownCmd => isoDownCmd ??= new RelayCommand(async () => await SetISOAsync(Step(IsoSteps, ISO, -1)));

        public RelayCommand ISOUpCmd => isoUpCmd ??= new RelayCommand(async () => await SetISOAsync(Step(IsoSteps, ISO, 1)));

        /// <summary>
        /// Down means a longer exposure, the next larger nanosecond value: 250000 gives 500000 down
        /// and 125000 up.
        /// </summary>
        public RelayCommand ShutterDownCmd => shutterDownCmd ??= new RelayCommand(async () => await SetShutterAsync(Step(ShutterSteps, ShutterSpeed, 1)));

        public RelayCommand ShutterUpCmd => shutterUpCmd ??= new RelayCommand(async () => await SetShutterAsync(Step(ShutterSteps, ShutterSpeed, -1)));

        /// <summary>
        /// Puts the limit back at the slowest step, 33333333 ns.
        /// </summary>
        public RelayCommand ResetShutterLimitCmd => resetShutterLimitCmd ??= new RelayCommand(async () => await SetShutterLimitAsync(ShutterSteps[^1]));

        /// <summary>
        /// Takes the current shutter speed as the new limit.
        /// </summary>
        public RelayCommand SetShutterLimitCmd => setShutterLimitCmd ??= new RelayCommand(async () => await SetShutterLimitAsync(ShutterSpeed));

        /// <summary>
        /// As with the shutter, down lengthens the limit and up shortens it.
        /// </summary>
        public RelayCommand ShutterLimitDownCmd => shutterLimitDownCmd ??= new RelayCommand(async () => await SetShutterLimitAsync(Step(ShutterSteps, ShutterLimit, 1)));

        public RelayCommand ShutterLimitUpCmd => shutterLimitUpCmd ??= new RelayCommand(async () => await SetShutterLimitAsync(Step(ShutterSteps, ShutterLimit, -1)));

        /// <summary>
        /// Moves one whole step, held between 1 and MaxZoom.
        /// </summary>
        public RelayCommand ZoomInCmd => zoomInCmd ??= new RelayCommand(async () => await ZoomToAsync(Math.Min(ZoomValue + 1, MaxZoom)));

        public RelayCommand ZoomOutCmd => zoomOutCmd ??= new RelayCommand(async () => await ZoomToAsync(Math.Max(ZoomValue - 1, 1)));

        /// <summary>True for manual exposure, false for automatic.</summary>
        public RelayCommand<bool> SetExposureCmd => setExposureCmd ??= new RelayCommand<bool>(async manual => await SetExposureAsync(manual));

        public RelayCommand<int> SetExposureValueCmd => setExposureValueCmd ??= new RelayCommand<int>(async value => await SetExposureValueAsync(value));

        /// <summary>True for manual focus, false for automatic.</summary>
        public RelayCommand<bool> SetFocusCmd => setFocusCmd ??= new RelayCommand<bool>(async manual => await SetFocusAsync(manual));

        public async Task SetExposureAsync(bool manual)
        {
            // Sent under the key "ManualExposure", not the property name.
            if (await restHelper.SetCameraAsync("ManualExposure", manual)) IsManualExposure = manual;
        }

        public async Task SetExposureValueAsync(int value)
        {
            // nameof sends the property name as the camera's key, so renaming a property passed to
            // nameof changes the key that is sent.
            if (await restHelper.SetCameraAsync(nameof(ExposureValue), value)) ExposureValue = value;
        }

        public async Task SetFocusAsync(bool manual)
        {
            if (await restHelper.SetCameraAsync("ManualFocus", manual)) IsManualFocus = manual;
        }

        public async Task SetFocusValueAsync(float value)
        {
            // Clamps to 0.1..MaxFocus, then rounds to one decimal. A sum such as 0.1 + 0.1 comes
            // out as 0.2 despite float drift, and 10.4 becomes 10.
            value = (float)Math.Round(Math.Clamp(value, 0.1f, MaxFocus), 1);
            if (await restHelper.SetCameraAsync(nameof(FocusValue), value)) FocusValue = value;
        }

        public async Task SetISOAsync(int value)
        {
            // A value set here need not be in IsoSteps. Step still finds its neighbours: 300 goes
            // up to 400 and down to 200.
            if (await restHelper.SetCameraAsync(nameof(ISO), value)) ISO = value;
        }

        /// <summary>The camera keeps its own exposure, focus and zoom: none is sent back to it.</summary>
        public Task ApplySettingsAsync(object clone) => Task.CompletedTask;

        public async Task SetShutterAsync(int value)
        {
            if (await restHelper.SetCameraAsync(nameof(ShutterSpeed), value)) ShutterSpeed = value;
        }

        public async Task ZoomToAsync(int value)
        {
            // Sent under the key "Zoom", not the property name.
            if (await restHelper.SetCameraAsync("Zoom", value)) ZoomValue = value;
        }

        /// <summary>The next step from the current value in the given direction, kept within the steps.</summary>
        private static int Step(int[] steps, int current, int direction)
        {
            // The tables are ascending, so these are the neighbours of current. For example,
            // current 200 with direction -1 finds 100.
            var index = direction > 0 ? Array.FindIndex(steps, s => s > current) : Array.FindLastIndex(steps, s => s < current);
            // When there is no step beyond current, current is returned and the command sends the
            // same value again.
            return index < 0 ? current : steps[index];
        }

        private async Task SetExposureStopsAsync(int value)
        {
            if (await restHelper.SetCameraAsync(nameof(ExposureStops), value)) ExposureStops = value;
        }

        private async Task SetShutterLimitAsync(int value)
        {
            if (await restHelper.SetCameraAsync(nameof(ShutterLimit), value)) ShutterLimit = value;
        }
    }
}
