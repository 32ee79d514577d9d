/*
 * Builds one channel's camera from its parts and keeps the ones it exposes. When the channel's
 * RTSP input starts, the numeric host of its stream address becomes the address in
 * RayfinIPService, which RestHelper sends every camera request to. Until that first start,
 * requests go to whatever address RayfinIPService already held.
 */
using SoldeNia.Core.Desktop.Messaging.Interfaces;
using SoldeNiaTools.Communicators;
using SoldeNiaTools.Extras;
using SoldeNiaTools.ViewModels;
using System;
using System.Net;

namespace DravaFen.Features.Rayfin
{
    /// <summary>
    /// One channel's camera: its input and the parts that control it. The address the input
    /// connects to is handed to the parts' RestHelper.
    /// </summary>
    public class RayfinService
    {
        /// <summary>
        /// Takes every part the channel wires up but hands only eight of them to the constructor
        /// below, which keeps them; the rest are received and not stored here.
        /// </summary>
        public RayfinService(SystemInfoVM systemInfo,
                             RayfinRTSPInputVM rayfinInput,
                             RayfinControlVM rayfinControl,
                             RayfinIPService rayfinIPService,
                             RayfinNetworkVM rayfinNetwork,
                             WhiteBalanceVM whiteBalance,
                             AuxDevicesVM auxDevicesVM0,
                             AuxDevicesVM auxDevicesVM1,
                             PanAndTiltVM panAndTilt,
                             LEDSettingsVM ledSettings,
                             LaserSettingsVM laserSettings,
                             DataIOCollectionVM dataIOCollection,
                             RayfinDefinedDataVM definedData,
                             FunctionalSafety functionalSafety,
                             SubCUDPListener udpListener,
                             IMUVM imu,
                             RayfinFileVM rayfinFileVM,
                             RayfinTimeVM rayfinTime,
                             IDialogService dialog,
                             RestHelper restHelper,
                             ObservableDictionary<int, ExpansionOutputService> expansionOutputs,
                             ExpansionVM expansion,
                             MultiSenseSettingsVM multiSenseSettings)
            : this(rayfinInput, rayfinControl, rayfinIPService, auxDevicesVM0, auxDevicesVM1, ledSettings, laserSettings, rayfinFileVM)
        {
        }

        /// <summary>
        /// Can be called directly with just the parts this class exposes and the address service it
        /// updates.
        /// </summary>
        public RayfinService(RayfinRTSPInputVM rayfinInput,
                             RayfinControlVM rayfinControl,
                             RayfinIPService rayfinIPService,
                             AuxDevicesVM auxDevicesVM0,
                             AuxDevicesVM auxDevicesVM1,
                             LEDSettingsVM ledSettings,
                             LaserSettingsVM laserSettings,
                             RayfinFileVM rayfinFileVM)
        {
            RayfinInput = rayfinInput;
            RayfinControl = rayfinControl;
            AuxDevicesVM0 = auxDevicesVM0;
            AuxDevicesVM1 = auxDevicesVM1;
            LEDSettings = ledSettings;
            LaserSettings = laserSettings;
            RayfinfileVM = rayfinFileVM;

            // The handler stays subscribed for the input's lifetime, so each start refreshes the
            // address, for example after the camera's stream address has changed.
            rayfinInput.IsStartedChanged += (_, started) =>
            {
                // Only a true start counts: false or null leaves the address as it was. The
                // address must be absolute and its host a literal IP; a host given as a name fails
                // TryParse and likewise keeps the old address.
                if (started == true && Uri.TryCreate(rayfinInput.RTSPAddress, UriKind.Absolute, out var address)
                    && IPAddress.TryParse(address.Host, out var ip))
                {
                    rayfinIPService.IPAddress = ip;
                }
            };
        }

        public AuxDevicesVM AuxDevicesVM0 { get; }

        public AuxDevicesVM AuxDevicesVM1 { get; }

        public LaserSettingsVM LaserSettings { get; }

        public LEDSettingsVM LEDSettings { get; }

        public RayfinControlVM RayfinControl { get; }

        public RayfinFileVM RayfinfileVM { get; }

        public RayfinRTSPInputVM RayfinInput { get; }
    }
}
