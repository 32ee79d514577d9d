/*
 * Drives several rayfins as one group by fanning each group command out to the per-rayfin view
 * models of every rayfin whose input is started. For stepped settings it waits 200 ms, takes the
 * first rayfin whose value actually moved as the reference, and pushes that value to the rest so
 * the group ends on one setting. The started set is found by filtering the injected RayfinService
 * instances on their input's IsStarted flag, and the query runs again each time it is enumerated.
 * When IsActive turns true, ResetAsync puts every rayfin into one fixed state and recorder
 * settings are then mirrored from the first recorder to the others; while IsActive stays true,
 * later recorder changes keep being mirrored. IsAllRayfins is recomputed whenever an input starts
 * or stops, and IsAllRayfinsChanged announces it.
 */
using GalaSoft.MvvmLight.CommandWpf;
using GalaSoft.MvvmLight.Ioc;
using Newtonsoft.Json;
using SoldeNia.Standard.Interfaces;
using SoldeNiaTools.Attributes;
using SoldeNiaTools.SoldeNiaLive.Services;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using GalaSoft.MvvmLight;
using SoldeNia.Standard.Helpers;
using DravaFen.Features.Grid;
using DravaFen.Features.Recording;
using DravaFen.Services;

namespace DravaFen.Features.Rayfin
{
    [Obfuscation(Exclude = true)]
    public class MultiRayfinControlVM : ObservableObject, ISetting, IId
    {

        /// <summary>
        /// These collections stay null in an instance built by the JSON constructor, so only
        /// instances built through the preferred constructor can drive rayfins.
        /// </summary>
        private readonly IEnumerable<InputMonitorService> inputs;
        private readonly IEnumerable<RayfinService> rayfinControlServices;
        private readonly IEnumerable<SoldeNiaRecorderVM> recordingVMs;
        private readonly IEnumerable<RayfinStorageService> storageServices;
        private readonly GridPathSourceVM gridPathSourceVM;

        private RelayCommand exposureDownCmd;
        private RelayCommand exposureStopsDownCmd;

        private RelayCommand exposureStopsUpCmd;

        private RelayCommand exposureUpCmd;
        private RelayCommand focusFarCmd;
        private RelayCommand focusFarFasterCmd;
        private RelayCommand focusNearCmd;
        private RelayCommand focusNearFasterCmd;
        private bool isActive;
        private RelayCommand isoDownCmd;
        private RelayCommand isoUpCmd;
        private RelayCommand resetShutterLimitCmd;
        private RelayCommand<bool> setExposureCmd;
        private RelayCommand<int> setExposureValueCmd;
        private RelayCommand<bool> setFocusCmd;
        private RelayCommand<bool> setLampCmd;
        private RelayCommand setShutterLimitCmd;
        private RelayCommand<bool> setStrobeCmd;
        private RelayCommand shutterDownCmd;
        private RelayCommand shutterLimitDownCmd;
        private RelayCommand shutterLimitUpCmd;
        private RelayCommand shutterUpCmd;
        private RelayCommand zoomInCmd;
        private RelayCommand zoomOutCmd;
        private RelayCommand<bool> setIsActiveCmd;
        private RelayCommand<bool> setMultiStorageCmd;
        private bool isMultiInternal;
        private bool isAllRayfins;
        private bool isMultiLampOn;
        private bool isMultiStrobeEnabled;
        private RelayCommand<bool> toggleLaserCmd;
        private bool isMultiLaserOn;
        private bool isMultiLED;
        private bool isMultiLaser;
        /// <summary>
        /// Starts at 1, the same lower bound ZoomOutCmd enforces and the level ResetAsync zooms
        /// every rayfin to.
        /// </summary>
        private int zoomValue = 1;

        /// <summary>
        /// Json.NET uses this constructor when restoring saved settings. Only Id is set, so the
        /// resulting instance holds stored values and has no services or subscriptions.
        /// </summary>
        [JsonConstructor]
        public MultiRayfinControlVM(int id)
        {
            Id = id;
        }

        /// <summary>
        /// The MvvmLight IoC container picks this constructor. Every subscription this class relies
        /// on is made here.
        /// </summary>
        [PreferredConstructor]
        public MultiRayfinControlVM(IEnumerable<InputMonitorService> inputs, IEnumerable<RayfinService> rayfinServices, IEnumerable<SoldeNiaRecorderVM> recordingVMs,
            IEnumerable<RayfinStorageService> storageServices, GridPathSourceVM gridPathSourceVM)
        {
            this.inputs = inputs;
            this.rayfinControlServices = rayfinServices;
            this.recordingVMs = recordingVMs;
            this.storageServices = storageServices;
            this.gridPathSourceVM = gridPathSourceVM;

            // Both handlers are attached only when at least one recorder exists. With no
            // recorders, turning IsActive on never runs ResetAsync, because that call lives in
            // MultiRayfinControlVM_PropertyChanged.
            if (recordingVMs.Any())
            {
                recordingVMs.First().PropertyChanged += SoldeNiaRecordingVM_PropertyChanged;
                PropertyChanged += MultiRayfinControlVM_PropertyChanged;
            }

            // ToList walks the injected sequence once so each input gets its handler. Every later
            // start or stop then recomputes IsAllRayfins.
            inputs.ToList().ForEach(r =>
            {
                r.IsStartedChanged += Input_IsStartedChanged;
            });
        }


        /// <summary>
        /// Raised on every assignment to IsAllRayfins, even an unchanged one. IsMultiInternal also
        /// raises it, passing the current IsAllRayfins value.
        /// </summary>
        public event EventHandler<bool> IsAllRayfinsChanged;

        private void Input_IsStartedChanged(object sender, bool? e)
        {
            // True unless some started input has a selected input that is not a RayfinRTSPInputVM.
            // With no started inputs the Any finds nothing, so the result is true. Example: two
            // started rayfin inputs plus one stopped input of another kind give true; starting
            // that other input gives false.
            IsAllRayfins = !inputs.Where(r => r?.SelectedInput?.IsStarted == true).Any(r => !(r?.SelectedInput is RayfinRTSPInputVM));
        }

        [PrimaryKey]
        public int Id { get; set; }

        /// <summary>
        /// Copies only IsActive from the settings object, except that a single-input SKU always
        /// forces it to false. If this switches IsActive to true, the PropertyChanged handler runs
        /// the reset. The method finishes synchronously.
        /// </summary>
        public Task ApplySettingsAsync(object clone)
        {
            var i = clone as MultiRayfinControlVM;

            if (SKUService.NumberOfInputs == 1)
            {
                IsActive = false;
            }
            else
            {
                IsActive = i.IsActive;
            }
            return Task.CompletedTask;
        }

        /// <summary>
        /// Plain fan-out with no read-back or syncing. The command is enabled while any started
        /// rayfin has ExposureStops above 0.
        /// </summary>
        [JsonIgnore]
        public RelayCommand ExposureStopsDownCmd
        {
            get
            {
                return exposureStopsDownCmd ??= new RelayCommand(async() =>
                    {
                        Parallel.ForEach(GetStartedRayfins(), r => r.ExposureStopsDownCmd.Execute(null));
                    },
                    () => GetStartedRayfins().Any(r => r.ExposureStops > 0));
            }
        }

        /// <summary>
        /// Same as ExposureStopsDownCmd in the other direction, enabled while any started rayfin is
        /// below 15 stops.
        /// </summary>
        [JsonIgnore]
        public RelayCommand ExposureStopsUpCmd
        {
            get
            {
                return exposureStopsUpCmd ??= new RelayCommand(async () =>
                    {
                        Parallel.ForEach(GetStartedRayfins(), r => r.ExposureStopsUpCmd.Execute(null));
                    },
                    () => GetStartedRayfins().Any(r => r.ExposureStops < 15));
            }
        }

        /// <summary>
        /// Enabled while any started rayfin has ExposureValue above -12. The body follows the
        /// step-and-sync pattern that most stepped commands below repeat.
        /// </summary>
        [JsonIgnore]
        public RelayCommand ExposureDownCmd
        {
            get
            {
                return exposureDownCmd ??= new RelayCommand(async () =>
                    {
                        var rayfins = GetStartedRayfins().ToList();
                        // Snapshots each rayfin's value before stepping, so a later read can tell
                        // which rayfins actually moved.
                        var originalValue = rayfins.ToDictionary(r => r, r => r.ExposureValue);
                        // GetStartedRayfins is queried again here, so the step goes to whichever
                        // rayfins are started at this moment, while the comparison that follows
                        // uses the snapshot list.
                        Parallel.ForEach(GetStartedRayfins(), r => r.ExposureDownCmd.Execute(null));
                        // Gives the rayfins time to report their new values. Any rayfin that has
                        // not dropped by then is not chosen as the reference.
                        await Task.Delay(200);
                        var testRayfin = rayfins.FirstOrDefault(r => r.ExposureValue < originalValue[r]);
                        // If no rayfin moved down within the delay, nothing is synced and values
                        // stay as each rayfin left them.
                        if (testRayfin == null)
                        {
                            return;                            
                        }
                        var expectedValue = testRayfin.ExposureValue;
                        // Every rayfin that differs from the reference is set to it. The value is
                        // cast to int, which truncates toward zero. Example: rayfins at 0, 0, 0
                        // step and one reads -1 while the others still read 0, so the other two
                        // get SetExposureValueAsync(-1); a reference of -0.5 would be sent as 0.
                        await Task.WhenAll(rayfins.Where(r => r.ExposureValue != expectedValue)
                                .Select(r => r.SetExposureValueAsync((int)expectedValue)));
                    },
                    () => GetStartedRayfins().Any(r => r.ExposureValue > -12f));
            }
        }

        /// <summary>
        /// Mirror of ExposureDownCmd: the reference is the first rayfin whose ExposureValue rose.
        /// The command is enabled while any started rayfin is below 12.
        /// </summary>
        [JsonIgnore]
        public RelayCommand ExposureUpCmd
        {
            get
            {
                return exposureUpCmd ??= new RelayCommand(async () =>
                    {
                        var rayfins = GetStartedRayfins().ToList();
                        var originalValue = rayfins.ToDictionary(r => r, r => r.ExposureValue);
                        Parallel.ForEach(GetStartedRayfins(), r => r.ExposureUpCmd.Execute(null));
                        await Task.Delay(200);
                        var testRayfin = rayfins.FirstOrDefault(r => r.ExposureValue > originalValue[r]);
                        if (testRayfin == null)
                        {
                            return;
                        }
                        var expectedValue = testRayfin.ExposureValue;
                        await Task.WhenAll(rayfins.Where(r => r.ExposureValue != expectedValue)
                                .Select(r => r.SetExposureValueAsync((int)expectedValue)));
                    },
                    () => GetStartedRayfins().Any(r => r.ExposureValue < 12f));
            }
        }

        /// <summary>
        /// Here far counts as a drop in FocusValue, so the reference is the first rayfin whose
        /// FocusValue fell. Matching values are sent unrounded, and the command is enabled while
        /// any started rayfin is above 0.1.
        /// </summary>
        [JsonIgnore]
        public RelayCommand FocusFarFasterCmd
        {
            get
            {
                return focusFarFasterCmd ??= new RelayCommand(async () =>
                    {
                        var rayfins = GetStartedRayfins().ToList();
                        var originalValue = rayfins.ToDictionary(r => r, r => r.FocusValue);
                        Parallel.ForEach(GetStartedRayfins(), r => r.FocusFarFasterCmd.Execute(null));
                        await Task.Delay(200);
                        var testRayfin = rayfins.FirstOrDefault(r => r.FocusValue < originalValue[r]);
                        if (testRayfin == null)
                        {
                            return;                            
                        }
                        var expectedValue = testRayfin.FocusValue;
                        await Task.WhenAll(rayfins.Where(r => r.FocusValue != expectedValue)
                                .Select(r => r.SetFocusValueAsync(expectedValue)));
                    },
                    () => GetStartedRayfins().Any(r => r.FocusValue > 0.1f));
            }
        }

        /// <summary>
        /// Near counts as a rise in FocusValue. Enablement checks each rayfin against its own
        /// MaxFocus rather than one fixed limit.
        /// </summary>
        [JsonIgnore]
        public RelayCommand FocusNearFasterCmd
        {
            get
            {
                return focusNearFasterCmd ??= new RelayCommand(async () =>
                    {
                        var rayfins = GetStartedRayfins().ToList();
                        var originalValue = rayfins.ToDictionary(r => r, r => r.FocusValue);
                        Parallel.ForEach(GetStartedRayfins(), r => r.FocusNearFasterCmd.Execute(null));
                        await Task.Delay(200);
                        var testRayfin = rayfins.FirstOrDefault(r => r.FocusValue > originalValue[r]);
                        if (testRayfin == null)
                        {
                            return;                            
                        }
                        var expectedValue = testRayfin.FocusValue;
                        await Task.WhenAll(rayfins.Where(r => r.FocusValue != expectedValue)
                                .Select(r => r.SetFocusValueAsync(expectedValue)));
                    },
                    () => GetStartedRayfins().Any(r => r.FocusValue < r.MaxFocus));
            }
        }

        /// <summary>
        /// Same sync as FocusNearFasterCmd but fans out each rayfin's normal-speed FocusNearCmd.
        /// </summary>
        [JsonIgnore]
        public RelayCommand FocusNearCmd
        {
            get
            {
                return focusNearCmd ??= new RelayCommand(async () =>
                    {
                        var rayfins = GetStartedRayfins().ToList();
                        var originalValue = rayfins.ToDictionary(r => r, r => r.FocusValue);
                        Parallel.ForEach(GetStartedRayfins(), r => r.FocusNearCmd.Execute(null));
                        await Task.Delay(200);
                        var testRayfin = rayfins.FirstOrDefault(r => r.FocusValue > originalValue[r]);
                        if (testRayfin == null)
                        {
                            return;                            
                        }
                        var expectedValue = testRayfin.FocusValue;
                        await Task.WhenAll(rayfins.Where(r => r.FocusValue != expectedValue)
                                .Select(r => r.SetFocusValueAsync(expectedValue)));
                    },
                    () => GetStartedRayfins().Any(r => r.FocusValue < r.MaxFocus));
            }
        }

        /// <summary>
        /// Same sync as FocusFarFasterCmd but fans out each rayfin's normal-speed FocusFarCmd.
        /// </summary>
        [JsonIgnore]
        public RelayCommand FocusFarCmd
        {
            get
            {
                return focusFarCmd ??= new RelayCommand(async () =>
                    {
                        var rayfins = GetStartedRayfins().ToList();
                        var originalValue = rayfins.ToDictionary(r => r, r => r.FocusValue);
                        Parallel.ForEach(GetStartedRayfins(), r => r.FocusFarCmd.Execute(null));
                        await Task.Delay(200);
                        var testRayfin = rayfins.FirstOrDefault(r => r.FocusValue < originalValue[r]);
                        if (testRayfin == null)
                        {
                            return;                            
                        }
                        var expectedValue = testRayfin.FocusValue;
                        await Task.WhenAll(rayfins.Where(r => r.FocusValue != expectedValue)
                                .Select(r => r.SetFocusValueAsync(expectedValue)));


                    }, () => GetStartedRayfins().Any(r => r.FocusValue > 0.1f));
            }
        }

        /// <summary>
        /// Persisted. MvvmLight's Set raises PropertyChanged only on a real change, so assigning
        /// true while already true does not reset the group again.
        /// </summary>
        public bool IsActive
        {
            get => isActive;
            set => Set(ref isActive, value);
        }

        /// <summary>
        /// Assigned only by ResetAsync, from whether any started rayfin has one of the LED device
        /// names selected in either aux slot.
        /// </summary>
        [JsonIgnore]
        public bool IsMultiLED
        {
            get => isMultiLED;
            set
            {
                Set(ref isMultiLED, value);
                if (isMultiLED != value)
                {
                    isMultiLED = value;
                }
            }
        }
        /// <summary>
        /// Assigned only by ResetAsync, from whether any started rayfin has one of the
        /// laser-related device names selected in either aux slot.
        /// </summary>
        [JsonIgnore]
        public bool IsMultiLaser
        {
            get => isMultiLaser;
            set
            {
                Set(ref isMultiLaser, value);
                if (isMultiLaser != value)
                {
                    isMultiLaser = value;
                }
            }
        }

        /// <summary>
        /// Fans out on every assignment, even when the value is unchanged, since Set's result is
        /// not checked. Each started rayfin's LED view model runs SetLampCmd, and then LampIsOn is
        /// also assigned directly.
        /// </summary>
        [JsonIgnore]
        public bool IsMultiLampOn
        {
            get => isMultiLampOn;
            set
            {
                Set(ref isMultiLampOn, value);
                Parallel.ForEach(GetLEDVms(), r => r.SetLampCmd.Execute(value));
                Parallel.ForEach(GetLEDVms(), r => r.LampIsOn = value);

            }
        }

        /// <summary>
        /// Same fan-out as IsMultiLampOn, using each LED view model's SetStrobeCmd and
        /// IsStrobeEnabled.
        /// </summary>
        [JsonIgnore]
        public bool IsMultiStrobeEnabled
        {
            get => isMultiStrobeEnabled;
            set
            {
                Set(ref isMultiStrobeEnabled, value);
                Parallel.ForEach(GetLEDVms(), r => r.SetStrobeCmd.Execute(value));
                Parallel.ForEach(GetLEDVms(), r => r.IsStrobeEnabled = value);
            }
        }

        /// <summary>
        /// Same fan-out as IsMultiLampOn, using each laser view model's ToggleLaserCmd and
        /// LaserIsOn.
        /// </summary>
        [JsonIgnore]
        public bool IsMultiLaserOn
        {
            get => isMultiLaserOn;
            set
            {
                Set(ref isMultiLaserOn, value);
                Parallel.ForEach(GetLaserVms(), r => r.ToggleLaserCmd.Execute(value));
                Parallel.ForEach(GetLaserVms(), r => r.LaserIsOn = value);
            }
        }
        /// <summary>
        /// Sets IsInternal on every storage service, whether its rayfin is started or not. It then
        /// raises IsAllRayfinsChanged with the current IsAllRayfins, which this setter does not
        /// change.
        /// </summary>
        [JsonIgnore]
        public bool IsMultiInternal
        {
            get => isMultiInternal;
            set
            {
                Set(ref isMultiInternal, value);
                Parallel.ForEach(storageServices, r => r.IsInternal = value);
                IsAllRayfinsChanged?.Invoke(this, IsAllRayfins);
            }
        }

        /// <summary>
        /// Step-and-sync on ISO: the reference is the first rayfin whose ISO fell. The command is
        /// enabled while any started rayfin is above 50.
        /// </summary>
        [JsonIgnore]
        public RelayCommand ISODownCmd
        {
            get
            {
                return isoDownCmd ??= new RelayCommand(async () =>
                    {
                        var rayfins = GetStartedRayfins().ToList();
                        var originalValue = rayfins.ToDictionary(r => r, r => r.ISO);
                        Parallel.ForEach(GetStartedRayfins(), r => r.ISODownCmd.Execute(null));
                        await Task.Delay(200);
                        var testRayfin = rayfins.FirstOrDefault(r => r.ISO < originalValue[r]);
                        if (testRayfin == null)
                        {
                            return;
                        }
                        var expectedValue = testRayfin.ISO;
                        await Task.WhenAll(rayfins.Where(r => r.ISO != expectedValue)
                                .Select(r => r.SetISOAsync(expectedValue)));
                    },
                    () => GetStartedRayfins().Any(r => r.ISO > 50));
            }
        }

        /// <summary>
        /// The reference is the first rayfin whose ISO rose. The command is enabled while any
        /// started rayfin is below 3200.
        /// </summary>
        [JsonIgnore]
        public RelayCommand ISOUpCmd
        {
            get
            {
                return isoUpCmd ??= new RelayCommand(async () =>
                    {
                        var rayfins = GetStartedRayfins().ToList();
                        var originalValue = rayfins.ToDictionary(r => r, r => r.ISO);

                        Parallel.ForEach(GetStartedRayfins(), r => r.ISOUpCmd.Execute(null));
                        await Task.Delay(200);
                        var testRayfin = rayfins.FirstOrDefault(r => r.ISO > originalValue[r]);
                        if (testRayfin == null)
                        {
                            return;
                        }
                        var expectedValue = testRayfin.ISO;
                        await Task.WhenAll(rayfins.Where(r => r.ISO != expectedValue)
                                .Select(r => r.SetISOAsync(expectedValue)));
                    },
                    () => GetStartedRayfins().Any(r => r.ISO < 3200));
            }
        }

        /// <summary>
        /// Plain fan-out with no CanExecute, so it is always enabled.
        /// </summary>
        [JsonIgnore]
        public RelayCommand ResetShutterLimitCmd
        {
            get
            {
                return resetShutterLimitCmd ??= new RelayCommand(() => Parallel.ForEach(GetStartedRayfins(), r => r.ResetShutterLimitCmd.Execute(null)));
            }
        }

        /// <summary>
        /// Both branches simply assign the argument to IsMultiInternal, which in turn pushes it to
        /// every storage service.
        /// </summary>
        [JsonIgnore]
        public RelayCommand<bool> SetMultiStorageCmd
        {
            get
            {
                return setMultiStorageCmd ??= new RelayCommand<bool>(async f =>
                {
                    if (f)
                    {
                        IsMultiInternal = true;
                    }
                    else
                    {
                        IsMultiInternal = false;
                    }
                }
                , false);
            }
        }



        /// <summary>
        /// Lets a bound control set IsActive. Switching it to true runs the reset and recorder
        /// sync.
        /// </summary>
        [JsonIgnore]
        public RelayCommand<bool> SetIsActiveCmd
        {
            get
            {
                return setIsActiveCmd ??= new RelayCommand<bool>(e => IsActive = e, false);
            }
        }


        /// <summary>
        /// The argument is passed to each rayfin's SetExposureCmd. Judging by the read-back of
        /// IsManualExposure, true means manual exposure.
        /// </summary>
        [JsonIgnore]
        public RelayCommand<bool> SetExposureCmd
        {
            get
            {
                return setExposureCmd ??= new RelayCommand<bool>(async e =>
                {
                    var rayfins = GetStartedRayfins().ToList();
                    var originalShutterValues = rayfins.ToDictionary(r => r, r => r.ShutterSpeed);
                    var originalISOValues = rayfins.ToDictionary(r => r, r => r.ISO);
                    // Shutter and ISO are snapshotted with the mode, but only the mode snapshot is
                    // compared below.
                    var originalExposureModeValues = rayfins.ToDictionary(r => r, r => r.IsManualExposure);

                    Parallel.ForEach(GetStartedRayfins(), r => r.SetExposureCmd.Execute(e));
                    await Task.Delay(200);
                    // The reference is the first rayfin whose exposure mode flipped within 200 ms.
                    // If none flipped, nothing more happens.
                    var testRayfin = rayfins.FirstOrDefault(r => r.IsManualExposure != originalExposureModeValues[r]);
                    if (testRayfin == null)
                    {
                        return;                        
                    }
                    var expectedExposureModeValue = testRayfin.IsManualExposure;
                    // Rayfins that have not taken the reference's mode are told to switch to it.
                    // This is a fire-and-forget Execute, not an awaited call.
                    rayfins.Where(r => r.IsManualExposure != expectedExposureModeValue).ToList().ForEach(r => r.SetExposureCmd.Execute(expectedExposureModeValue));
                    // Keyed on the requested argument, not the reference's mode. When true, the
                    // reference's shutter and then its ISO are applied to every rayfin, including
                    // the reference. Example: the reference reads shutter S and ISO 400, so all
                    // get S, then after 200 ms all get ISO 400.
                    if (e)
                    {
                        var expectedShutterValue = testRayfin.ShutterSpeed;
                        var expectedISOValue = testRayfin.ISO;
                        await Task.WhenAll(rayfins.Select(r => r.SetShutterAsync(expectedShutterValue)));
                        await Task.Delay(200);
                        await Task.WhenAll(rayfins.Select(r => r.SetISOAsync(expectedISOValue)));
                    }
                }, false);
            }
        }

        /// <summary>
        /// Step-and-sync where any change counts, since the target is absolute rather than a
        /// direction. The int cast truncates a fractional reference toward zero.
        /// </summary>
        [JsonIgnore]
        public RelayCommand<int> SetExposureValueCmd
        {
            get
            {
                return setExposureValueCmd ??= new RelayCommand<int>(async i =>
                {
                    var rayfins = GetStartedRayfins().ToList();
                    var originalValue = rayfins.ToDictionary(r => r, r => r.ExposureValue);
                    Parallel.ForEach(GetStartedRayfins(), r => r.SetExposureValueCmd.Execute(i));
                    await Task.Delay(200);
                    var testRayfin = rayfins.FirstOrDefault(r => r.ExposureValue != originalValue[r]);
                    if (testRayfin == null)
                    {
                        return;
                    }

                    var expectedValue = testRayfin.ExposureValue;
                    await Task.WhenAll(rayfins.Where(r => r.ExposureValue != expectedValue).Select(r => r.SetExposureValueAsync((int)expectedValue)));
                }

                , false);
            }
        }

        /// <summary>
        /// The reference is the first rayfin whose IsManualFocus flipped. The laggards are re-sent
        /// that mode by Execute and are not awaited.
        /// </summary>
        [JsonIgnore]
        public RelayCommand<bool> SetFocusCmd
        {
            get
            {
                return setFocusCmd ??= new RelayCommand<bool>(async e =>
                    {

                        var rayfins = GetStartedRayfins().ToList();
                        var originalValue = rayfins.ToDictionary(r => r, r => r.IsManualFocus);
                        Parallel.ForEach(GetStartedRayfins(), r => r.SetFocusCmd.Execute(e));
                        await Task.Delay(200);
                        var testRayfin = rayfins.FirstOrDefault(r => r.IsManualFocus != originalValue[r]);
                        if (testRayfin == null)
                        {
                            return;
                        }

                        var expectedValue = testRayfin.IsManualFocus;
                        rayfins.Where(r => r.IsManualFocus != expectedValue).ToList().ForEach(r => r.SetFocusCmd.Execute(expectedValue));



                    }
                    , false);
            }
        }
        /// <summary>
        /// Works on the LED view models of started rayfins. Unlike most commands here, the fan-out
        /// reuses the snapshot list instead of querying again. The command does not update
        /// IsMultiLampOn.
        /// </summary>
        [JsonIgnore]
        public RelayCommand<bool> SetLampCmd
        {
            get
            {
                return setLampCmd ??= new RelayCommand<bool>(async e =>
                {
                    var rayfins = GetLEDVms().ToList();
                    var originalValue = rayfins.ToDictionary(r => r, r => r.LampIsOn);
                    Parallel.ForEach(rayfins, r => r.SetLampCmd.Execute(e));
                    await Task.Delay(200);
                    var testRayfin = rayfins.FirstOrDefault(r => r.LampIsOn != originalValue[r]);
                    if (testRayfin == null)
                    {
                        return;
                    }

                    var expectedValue = testRayfin.LampIsOn;
                    rayfins.Where(r => r.LampIsOn != expectedValue).ToList().ForEach(r => r.SetLampCmd.Execute(expectedValue));

                }

                , false);
            }
        }

        /// <summary>
        /// Same flip-and-resend pattern as SetLampCmd, on LaserIsOn of the laser view models.
        /// </summary>
        [JsonIgnore]
        public RelayCommand<bool> ToggleLaserCmd
        {
            get
            {
                return toggleLaserCmd ??= new RelayCommand<bool>(async e =>
                    {
                        var rayfins = GetLaserVms().ToList();
                        var originalValue = rayfins.ToDictionary(r => r, r => r.LaserIsOn);
                        Parallel.ForEach(GetLaserVms(), r => r.ToggleLaserCmd.Execute(e));
                        await Task.Delay(200);
                        var testRayfin = rayfins.FirstOrDefault(r => r.LaserIsOn != originalValue[r]);
                        if (testRayfin == null)
                        {
                            return;                            
                        }

                        var expectedValue = testRayfin.LaserIsOn;
                        rayfins.Where(r => r.LaserIsOn != expectedValue).ToList().ForEach(r => r.ToggleLaserCmd.Execute(expectedValue));

                    }

                    , false);
            }
        }

        /// <summary>
        /// Plain fan-out with no read-back, always enabled.
        /// </summary>
        [JsonIgnore]
        public RelayCommand SetShutterLimitCmd
        {
            get
            {
                return setShutterLimitCmd ??= new RelayCommand(() => { Parallel.ForEach(GetStartedRayfins(), r => r.SetShutterLimitCmd.Execute(null)); });
            }
        }

        /// <summary>
        /// Plain fan-out to the LED view models with no read-back, and it leaves
        /// IsMultiStrobeEnabled untouched.
        /// </summary>
        [JsonIgnore]
        public RelayCommand<bool> SetStrobeCmd
        {
            get
            {
                return setStrobeCmd ??= new RelayCommand<bool>(e => Parallel.ForEach(GetLEDVms(), r => r.SetStrobeCmd.Execute(e)));
            }
        }

        /// <summary>
        /// Down means ShutterSpeed grows, so the reference is the first rayfin whose value rose.
        /// The command is enabled while any started rayfin is below 33333333, the same value
        /// ResetAsync sets.
        /// </summary>
        [JsonIgnore]
        public RelayCommand ShutterDownCmd
        {
            get
            {
                return shutterDownCmd ??= new RelayCommand(async () =>
                    {
                        var rayfins = GetStartedRayfins().ToList();
                        var originalValue = rayfins.ToDictionary(r => r, r => r.ShutterSpeed);
                        Parallel.ForEach(GetStartedRayfins(), r => r.ShutterDownCmd.Execute(null));
                        await Task.Delay(200);
                        var testRayfin = rayfins.FirstOrDefault(r => r.ShutterSpeed > originalValue[r]);
                        if (testRayfin == null)
                        {
                            return;
                        }
                        var expectedValue = testRayfin.ShutterSpeed;
                        await Task.WhenAll(rayfins.Where(r => r.ShutterSpeed != expectedValue)
                                .Select(r => r.SetShutterAsync(expectedValue)));
                    },
                    () => GetStartedRayfins().Any(r => r.ShutterSpeed < 33333333));
            }
        }

        [JsonIgnore]
        public RelayCommand ShutterLimitDownCmd
        {
            get
            {
                return shutterLimitDownCmd ??= new RelayCommand(() => { Parallel.ForEach(GetStartedRayfins(), r => r.ShutterLimitDownCmd.Execute(null)); });
            }
        }

        [JsonIgnore]
        public RelayCommand ShutterLimitUpCmd
        {
            get
            {
                return shutterLimitUpCmd ??= new RelayCommand(() => { Parallel.ForEach(GetStartedRayfins(), r => r.ShutterLimitUpCmd.Execute(null)); });
            }
        }

        /// <summary>
        /// Up means ShutterSpeed shrinks, so the reference is the first rayfin whose value fell.
        /// The command is enabled while any started rayfin is above 15385.
        /// </summary>
        [JsonIgnore]
        public RelayCommand ShutterUpCmd
        {
            get
            {
                return shutterUpCmd ??= new RelayCommand(async () =>
                    {
                        var rayfins = GetStartedRayfins().ToList();
                        var originalValue = rayfins.ToDictionary(r => r, r => r.ShutterSpeed);
                        Parallel.ForEach(GetStartedRayfins(), r => r.ShutterUpCmd.Execute(null));
                        await Task.Delay(200);
                        var testRayfin = rayfins.FirstOrDefault(r => r.ShutterSpeed < originalValue[r]);
                        if (testRayfin == null)
                        {
                            return;
                        }
                        var expectedValue = testRayfin.ShutterSpeed;
                        await Task.WhenAll(rayfins.Where(r => r.ShutterSpeed != expectedValue)
                                .Select(r => r.SetShutterAsync(expectedValue)));
                    },
                    () => GetStartedRayfins().Any(r => r.ShutterSpeed > 15385));
            }
        }

        /// <summary>
        /// The reference is the first rayfin whose ZoomValue rose. The command is enabled while any
        /// started rayfin is below its own MaxZoom.
        /// </summary>
        [JsonIgnore]
        public RelayCommand ZoomInCmd
        {
            get
            {
                return zoomInCmd ??= new RelayCommand(async() =>
                    {
                        var rayfins = GetStartedRayfins().ToList();
                        var originalValue = rayfins.ToDictionary(r => r, r => r.ZoomValue);
                        Parallel.ForEach(GetStartedRayfins(), r => r.ZoomInCmd.Execute(null));
                        await Task.Delay(200);
                        var testRayfin = rayfins.FirstOrDefault(r => r.ZoomValue > originalValue[r]);
                        if (testRayfin == null)
                        {
                            return;                            
                        }
                        var expectedValue = testRayfin.ZoomValue;
                        await Task.WhenAll(rayfins.Where(r => r.ZoomValue != expectedValue)
                                .Select(r => r.ZoomToAsync(expectedValue)));
                        // The group ZoomValue is updated only after the sync. If no rayfin moved,
                        // the early return leaves it unchanged.
                        ZoomValue = expectedValue;
                    }, () => GetStartedRayfins().Any(r => r.ZoomValue < r.MaxZoom));
            }
        }

        /// <summary>
        /// When Set reports a real change, both zoom commands are told to requery CanExecute. Their
        /// CanExecute reads the rayfins themselves, not this value.
        /// </summary>
        public int ZoomValue
        {
            get => zoomValue;
            set
            {
                if (Set(ref zoomValue, value))
                {

                    ZoomInCmd.RaiseCanExecuteChanged();
                    ZoomOutCmd.RaiseCanExecuteChanged();
                }
            }
        }

        [JsonIgnore]
        public RelayCommand ZoomOutCmd
        {
            get
            {
                return zoomOutCmd ??= new RelayCommand(async() =>
                    {
                        var rayfins = GetStartedRayfins().ToList();
                        var originalValue = rayfins.ToDictionary(r => r, r => r.ZoomValue);

                        Parallel.ForEach(GetStartedRayfins(), r => r.ZoomOutCmd.Execute(null));
                        await Task.Delay(200);
                        var testRayfin = rayfins.FirstOrDefault(r => r.ZoomValue < originalValue[r]);
                        if (testRayfin == null)
                        {
                            return;                            
                        }
                        var expectedValue = testRayfin.ZoomValue;
                        await Task.WhenAll(rayfins.Where(r => r.ZoomValue != expectedValue)
                                .Select(r => r.ZoomToAsync(expectedValue)));
                        // Same update as in ZoomInCmd, reached only when some rayfin zoomed out
                        // within the delay.
                        ZoomValue = expectedValue;

                    },
                    () => GetStartedRayfins().Any(r => r.ZoomValue > 1));
            }
        }

        /// <summary>
        /// Fires IsAllRayfinsChanged on every assignment, whether or not the value changed.
        /// </summary>
        [JsonIgnore]
        public bool IsAllRayfins
        {
            get => isAllRayfins;
            set
            {
                Set(ref isAllRayfins, value);
                IsAllRayfinsChanged?.Invoke(this, value);
            }
        }

        /// <summary>
        /// Lazy: the IDs reflect the started set at the moment the caller enumerates the result.
        /// </summary>
        public IEnumerable<int> GetStartedRayfinIDs() { return GetStartedRayfins().Select(r => r.Id); }
        /// <summary>
        /// These helpers build deferred queries, so the IsStarted filter runs again on each
        /// enumeration. A null IsStarted counts as not started.
        /// </summary>
        private IEnumerable<LEDSettingsVM> GetLEDVms() { return rayfinControlServices.Where(r => r.RayfinInput.IsStarted.GetValueOrDefault()).Select(r => r.LEDSettings); }
        private IEnumerable<AuxDevicesVM> GetAux0Devices() { return rayfinControlServices.Where(r => r.RayfinInput.IsStarted.GetValueOrDefault()).Select(r => r.AuxDevicesVM0); }
        private IEnumerable<AuxDevicesVM> GetAux1Devices() { return rayfinControlServices.Where(r => r.RayfinInput.IsStarted.GetValueOrDefault()).Select(r => r.AuxDevicesVM1); }
        private IEnumerable<LaserSettingsVM> GetLaserVms() { return rayfinControlServices.Where(r => r.RayfinInput.IsStarted.GetValueOrDefault()).Select(r => r.LaserSettings); }
        private IEnumerable<RayfinControlVM> GetStartedRayfins() { return rayfinControlServices.Where(r => r.RayfinInput.IsStarted.GetValueOrDefault()).Select(r => r.RayfinControl); }

        /// <summary>
        /// Async void event handler. Only a real change of IsActive to true gets past this check,
        /// because Set raises PropertyChanged only on a change.
        /// </summary>
        private async void MultiRayfinControlVM_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(IsActive) && IsActive)
            {
                // The reset runs first, so recorder syncing only starts once the rayfins are in
                // their default state.
                await ResetAsync();
                // IsSmartEncoding is synced on its own first. The recorder handler skips the other
                // six properties while the first recorder uses smart encoding, so they are pushed
                // only when it does not.
                SoldeNiaRecordingVM_PropertyChanged(this, new PropertyChangedEventArgs(nameof(SoldeNiaRecorderVM.IsSmartEncoding)));
                if (recordingVMs.FirstOrDefault()?.IsSmartEncoding == false)
                {
                    SoldeNiaRecordingVM_PropertyChanged(this, new PropertyChangedEventArgs(nameof(SoldeNiaRecorderVM.Encoder)));
                    SoldeNiaRecordingVM_PropertyChanged(this, new PropertyChangedEventArgs(nameof(SoldeNiaRecorderVM.Bitrate)));
                    SoldeNiaRecordingVM_PropertyChanged(this, new PropertyChangedEventArgs(nameof(SoldeNiaRecorderVM.Resolution)));
                    SoldeNiaRecordingVM_PropertyChanged(this, new PropertyChangedEventArgs(nameof(SoldeNiaRecorderVM.FrameRate)));
                    SoldeNiaRecordingVM_PropertyChanged(this, new PropertyChangedEventArgs(nameof(SoldeNiaRecorderVM.SplitTimeMinutes)));
                    SoldeNiaRecordingVM_PropertyChanged(this, new PropertyChangedEventArgs(nameof(SoldeNiaRecorderVM.ReevaluateTagsOnSplit)));

                }
            }
        }

        private bool IsLaserAuxDeviceSelected()
        {
            // Checks both aux slots of every started rayfin against three device names. One match
            // in any slot of any rayfin gives true.
            var is0 = GetAux0Devices().Any(r => r.SelectedDevice.Name == "Laser" || r.SelectedDevice.Name == "TTLNMEASensor" || r.SelectedDevice.Name == "STRMultiSenseTTL");
            var is1 = GetAux1Devices().Any(r => r.SelectedDevice.Name == "Laser" || r.SelectedDevice.Name == "TTLNMEASensor" || r.SelectedDevice.Name == "STRMultiSenseTTL");
            if (is0 || is1)

            {
                return true;
            }

            return false;
        }

        private bool IsLEDAuxDeviceSelected()
        {
            // Same as IsLaserAuxDeviceSelected, with the two LED device names.
            var is0 = GetAux0Devices().Any(r => r.SelectedDevice.Name == "LED" || r.SelectedDevice.Name == "AquoreaMk3");
            var is1 = GetAux1Devices().Any(r => r.SelectedDevice.Name == "LED" || r.SelectedDevice.Name == "AquoreaMk3");
            if (is0 || is1)

            {
                return true;
            }

            return false;
        }

        private async Task ResetAsync()
        {
            // If computing IsAllRayfins throws, the whole reset is abandoned with no rayfin or
            // storage changes.
            try
            {
                IsAllRayfins = !inputs.Where(r => r?.SelectedInput?.IsStarted == true).Any(r => !(r?.SelectedInput is RayfinRTSPInputVM));
            }
            catch
            {
                return;
            }

            // With any started input that is not a rayfin input, only storage is touched:
            // IsInternal becomes false on every storage service.
            if (!IsAllRayfins)
            {
                IsMultiInternal = false;
                return;
            }

            // Deferred query, so each stage below re-evaluates which rayfins are started.
            var rayfins = GetStartedRayfins();
            // Each stage runs on all rayfins in parallel and is awaited before the next begins.
            // The order is zoom to 1, exposure mode, shutter 33333333, ISO 200, exposure value 0,
            // then focus mode.
            await Parallel.ForEachAsync(rayfins, async (r, _) => await r.ZoomToAsync(1));
            await Parallel.ForEachAsync(rayfins, async (r, _) => await r.SetExposureAsync(true));
            await Parallel.ForEachAsync(rayfins, async (r, _) => await r.SetShutterAsync(33333333));
            await Parallel.ForEachAsync(rayfins, async (r, _) => await r.SetISOAsync(200));
            await Parallel.ForEachAsync(rayfins, async (r, _) => await r.SetExposureValueAsync(0));
            await Parallel.ForEachAsync(rayfins, async (r, _) => await r.SetFocusAsync(false));
            // The first storage service is the reference. Services that differ from it get
            // SetStorageCmd, and IsMultiInternal then assigns IsInternal directly on all of them
            // as well.
            var internalStorage = storageServices.First().IsInternal;
            storageServices.Where(r => r.IsInternal != internalStorage).ToList().ForEach(r => r.SetStorageCmd.Execute(internalStorage));
            IsMultiInternal = internalStorage;
            // Runs only on the all-rayfin path, after storage has been aligned.
            gridPathSourceVM.ApplySettings();
            IsMultiLED = IsLEDAuxDeviceSelected();
            IsMultiLaser = IsLaserAuxDeviceSelected();
            // These setters fan out on every assignment, so lamp, strobe and laser commands go to
            // every started rayfin even if the flags were already false.
            IsMultiLampOn = false;
            IsMultiStrobeEnabled = false;
            IsMultiLaserOn = false;
        }

        private void SoldeNiaRecordingVM_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Recorder mirroring applies only while the group is active and there is more than one
            // recorder to copy to.
            if (!IsActive)
            {
                return;
            }

            if (recordingVMs.Count() < 2)
            {
                return;
            }

            if (e.PropertyName == nameof(SoldeNiaRecorderVM.IsSmartEncoding) ||
                e.PropertyName == nameof(SoldeNiaRecorderVM.Encoder) ||
                e.PropertyName == nameof(SoldeNiaRecorderVM.Bitrate) ||
                e.PropertyName == nameof(SoldeNiaRecorderVM.Resolution) ||
                e.PropertyName == nameof(SoldeNiaRecorderVM.FrameRate) ||
                e.PropertyName == nameof(SoldeNiaRecorderVM.SplitTimeMinutes) ||
                e.PropertyName == nameof(SoldeNiaRecorderVM.ReevaluateTagsOnSplit)
               )

            {
                // The first recorder is the source; every other recorder is a target.
                var a = recordingVMs.ToArray();
                var p = a.First();
                // While the source uses smart encoding, only IsSmartEncoding itself is forwarded.
                // Example: Bitrate changes on a smart-encoding source are ignored, but switching
                // IsSmartEncoding off is copied, and later Bitrate changes then flow.
                if (p.IsSmartEncoding && e.PropertyName != nameof(SoldeNiaRecorderVM.IsSmartEncoding))
                {
                    return;
                }
                // Starts at index 1 so the source is never copied onto itself. For each target,
                // the property name is passed to PropertyInfoHelper.CopyProperty with the source
                // and the target.
                for (var i = 1; i <= a.Length - 1; i++)
                {
                    PropertyInfoHelper.CopyProperty(e.PropertyName, p, a[i]);
                }
            }
        }
    }
}
