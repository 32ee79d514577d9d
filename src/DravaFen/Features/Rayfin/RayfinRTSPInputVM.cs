/*
 * Connects the view model to a Rayfin camera over RTSP and keeps its stream settings in step with
 * the camera. StartAsync turns the user's input into an RTSP address: a full Rayfin RTSP URL, an
 * IPv4 address, or a serial number resolved through DNS. It then checks the camera with a REST
 * call, reads its resolution, bitrate and codec, and checks the rental licence before the base
 * class starts the stream. The preset commands only change the local resolution and bitrate.
 * SetQualityCmd posts those values to the camera and then restarts the stream.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Reflection;
using System.Text.Json;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media;
using GalaSoft.MvvmLight.CommandWpf;
using GalaSoft.MvvmLight.Ioc;
using Newtonsoft.Json;
using SoldeNia.Core.Desktop.Messaging.Interfaces;
using SoldeNia.Standard.Interfaces;
using DravaFen.Features.EthernetInput;
using DravaFen.Services;
using SoldeNiaTools.Interfaces;
using SoldeNiaTools.SoldeNiaLive;
using SoldeNiaTools.SoldeNiaLive.Models;
using SoldeNiaTools.SubCUI;

namespace DravaFen.Features.Rayfin;

[Obfuscation(Exclude = true)]
public class RayfinRTSPInputVM : EthernetInputVM, ISetting, IId
{
   /// <summary>
   /// Consulted only when SKUService.AllowOnlyRentalAssets is set, to check CameraName against the
   /// licensed units.
   /// </summary>
   private readonly RayfinRentalAssets rayfinRentalAssets;
   /// <summary>
   /// Used for REST calls that pass no IP; the calls in StartAsync that do pass an IP go through
   /// static RestHelper methods instead.
   /// </summary>
   private readonly RestHelper restHelper;
   private RelayCommand connectCmd;
   private RelayCommand highCmd;
   private RelayCommand lowCmd;
   private RelayCommand mediumCmd;
   private RelayCommand restartRtspCmd;
   /// <summary>
   /// Filled by the preset commands or from the camera's "Bitrate" setting, and sent back as a
   /// string by SetQualityCmd.
   /// </summary>
   private int rtspBitrate;
   private string rtspEncoder;
   private string rtspResolution;
   private RelayCommand setQualityCmd;
   private RelayCommand ultraCmd;

   /// <summary>
   /// Initial value for instances made by the JSON constructor, which skips the preferred
   /// constructor's assignment from Encoders.
   /// </summary>
   private string selectedEncoder = "H265";

   /// <summary>
   /// Sets only the id, so restHelper, rayfinRentalAssets and Icon stay null on instances made this
   /// way.
   /// </summary>
   [JsonConstructor]
   public RayfinRTSPInputVM(int id) : base(id)
   {
   }

   [PreferredConstructor]
   public RayfinRTSPInputVM(
      int id,
      SoldeNiaFileClass mFileClass,
      RestHelper restHelper,
      IDialogService dialog,
      ILogger logger,
      RayfinRentalAssets rayfinRentalAssets) : base(id, mFileClass, dialog, logger)
   {
      this.restHelper = restHelper;
      this.rayfinRentalAssets = rayfinRentalAssets;

      // Gives null when the resource is missing or isn't a PathGeometry.
      Icon = Application.Current.TryFindResource("Aperture") as PathGeometry;

      SelectedEncoder = Encoders.FirstOrDefault();
   }

   /// <summary>
   /// IsStarted is a nullable bool, and negating null gives null, which then becomes false, so
   /// connecting is enabled only when IsStarted is false, not while it is null (connecting) or
   /// true.
   /// </summary>
   [JsonIgnore] public RelayCommand ConnectCmd => connectCmd ??= new RelayCommand(async () =>
   {
      // Because of ConfigureAwait(false), the rest of StartAsync may continue off the UI thread.
      await StartAsync(UserEnteredAddress).ConfigureAwait(false);
   }, () => !IsStarted ?? false);

   /// <summary>
   /// Like the other presets, this changes only local values (1920x1080 at 10000); the camera is
   /// updated only by SetQualityCmd.
   /// </summary>
   [JsonIgnore] public RelayCommand HighCmd => highCmd ??= new RelayCommand(() =>
   {
      SelectResolution("1920x1080");
      RTSPBitrate = 10000;
   });

   [JsonIgnore] public RelayCommand LowCmd => lowCmd ??= new RelayCommand(() =>
   {
      SelectResolution("720x480");
      RTSPBitrate = 1000;
   });

   [JsonIgnore] public RelayCommand MediumCmd => mediumCmd ??= new RelayCommand(() =>
   {
      SelectResolution("1280x720");
      RTSPBitrate = 5000;
   });

   /// <summary>
   /// Restarts the stream with the current address and settings, without sending anything to the
   /// camera.
   /// </summary>
   [JsonIgnore] public RelayCommand RestartRtspCmd => restartRtspCmd ??= new RelayCommand(async () =>
   {
      await StopAsync();
      await StartAsync();
   });

   [JsonIgnore]
   public int RTSPBitrate
   {
      get => rtspBitrate;
      set => Set(nameof(RTSPBitrate), ref rtspBitrate, value);
   }

   [JsonIgnore]
   public string RTSPEncoder
   {
      get => rtspEncoder;
      set => Set(nameof(RTSPEncoder), ref rtspEncoder, value);
   }

   [JsonIgnore]
   public string RtspResolution
   {
      get => rtspResolution;
      set
      {
         Set(nameof(RtspResolution), ref rtspResolution, value);
         // Also passes the stored value to SelectResolution, so the selected resolution follows
         // this property.
         SelectResolution(rtspResolution);
      }
   }

   public string SelectedEncoder
   {
      get => selectedEncoder;
      set => Set(nameof(SelectedEncoder), ref selectedEncoder, value);
   }

   [JsonIgnore] public RelayCommand SetQualityCmd => setQualityCmd ?? new RelayCommand(async () =>
   {
      // The comparison is lower-cased, so "H265" matches; the warning below does not stop the
      // update.
      if (SelectedEncoder.ToLower() == "h265")
      {
         if (SelectedDecoder == "Nvidia (H264 only)" || SelectedDecoder == "QuickSync (H264 only)")
            dialog.ShowDialog(
               "It does not appear that your graphics card is capable of decoding video with the selected settings. " +
               "Please set the Rayfin's encoder to one that is supported by your gpu or contact support@camera-vendor.example for a list of GPU's recommended for your use-case.",
               "SoldeNia");
      }

      // Updated before the POST, whatever the result of that request.
      RTSPEncoder = SelectedEncoder;

      // For example, 1920x1080 at 10000 with H265 is sent as
      // {"Resolution":"1920x1080","Bitrate":"10000","VideoCodec":"h265"}.
      var settings = new Dictionary<string, string>
      {
         {
            "Resolution",
            $"{SelectedResolution.Value.Width}x{SelectedResolution.Value.Height}"
         },
         {
            "Bitrate",
            RTSPBitrate.ToString()
         },
         {
            "VideoCodec",
            SelectedEncoder.ToLower()
         }
      };

      // The response isn't checked, and the stream is restarted either way.
      await restHelper
         .RestPostAsync("/rtsp/update", new StringContent(System.Text.Json.JsonSerializer.Serialize(settings)),
            10000);

      await StopAsync();
      await StartAsync();
   });

   [JsonIgnore] public RelayCommand UltraCmd => ultraCmd ??= new RelayCommand(() =>
   {
      SelectResolution("3840x2160");
      RTSPBitrate = 25000;
   });

   [JsonIgnore]
   public IEnumerable<string> Encoders { get; } = new[] { "H265", "H264" };

   /// <summary>
   /// Any object that isn't a RayfinRTSPInputVM throws InvalidCastException at the cast.
   /// </summary>
   public Task ApplySettingsAsync(object clone)
      => ApplySettingsAsync((RayfinRTSPInputVM)clone);

   // REST
   public async Task GetConfigAsync()
   {
      var config =
         await restHelper.RestGetAsync<Dictionary<string, string>>("/rtsp/get", 10000);

      if (config == null)
      {
         dialog.Show(
            "There was an error getting the configuration from the camera. Please reconnect, or contact support@camera-vendor.example",
            "SoldeNia");
         return;
      }

      if (config.ContainsKey("Resolution"))
         SelectResolution(config["Resolution"]);

      if (config.ContainsKey("Bitrate"))
         RTSPBitrate = int.Parse(config["Bitrate"]);

      if (config.ContainsKey("VideoCodec"))
      {
         // A codec outside Encoders gives null, which leaves SelectedEncoder as it was.
         RTSPEncoder = Encoders.FirstOrDefault(e => e.Equals(config["VideoCodec"], StringComparison.InvariantCultureIgnoreCase));
         SelectedEncoder = RTSPEncoder ?? SelectedEncoder;
      }

      {
         // Surrounding quotes are trimmed before parsing. For example, "4.4.1" is below 4.5.0, so
         // the warning is shown and the build-prop check below is skipped. A version that can't be
         // parsed gives no warning.
         var versionString =
            (await restHelper.RestGetAsync<string>("/app/version", 10000))?.Trim('\"');

         if (Version.TryParse(versionString, out var version))
            if (version < new Version(4, 5, 0))
            {
               dialog.ShowDialog(
                  "The camera software is out of date. Some features may not work correctly or the camera may be unresponsive until updated. To update the camera close this channel, click the update button to download the latest software update for your camera, then click the green update button that appears below.",
                  "SoldeNia");
               return;
            }
      }
      {
         // Unlike the app-version check, this warning does not end the method.
         var versionString =
            (await restHelper
               .RestGetAsync<string>("/device/buildpropversion",
                  10000))?.Trim('\"');

         if (Version.TryParse(versionString, out var version))
            if (version < new Version(4, 0, 2))
               dialog.ShowDialog(
                  "The camera's build_prop file is out of date.  Please contact support@camera-vendor.example to have it updated",
                  "SoldeNia");
      }
   }

   public override async Task StartAsync(string address)
   {
      IPAddress ip = null;

      // A null IsStarted marks the connecting state, which keeps ConnectCmd disabled.
      CameraName = null;
      IsStarted = null;

      // try and get ip address from input
      if (IsValidRayfinRTSPAddress(address, out ip) && ip != null)
      {
         // The IPAddress property isn't updated on this branch.
         RTSPAddress = address; // use entered address
      }
      else
      {
         if (IsValidIPv4Address(address, out ip) == false)
         {
            //got here? is probably a serial number. But make sure
            try
            {
               // A serial number is turned into a host name before the DNS lookup, so "1234"
               // becomes "SoldeNiaRayfin1234". Input already starting with "subcrayfin", compared
               // without regard to case, is left as it is.
               if (!address.ToLower().StartsWith("subcrayfin"))
                  address = "SoldeNiaRayfin" + address;

               var hostEntry = await Dns.GetHostEntryAsync(address);
               // First() throws on an empty address list, and the catch below handles that the
               // same way as a failed lookup.
               ip = hostEntry.AddressList.First();
            }
            catch
            {
               dialog.Show(
                  "Invalid address (not a valid serial number or the specified rayfin doesn't exist)",
                  "SoldeNia");
               IsStarted = false;
               return;
            }
         }

         if (ip != null)
         {
            IPAddress = ip.ToString();
         }
         else
         {
            if (IsValidIPv4Address(address, out ip) == false)
            {
               dialog.Show("Please enter a valid serial number or IPv4 address.", "SoldeNia");
               return;
            }

            IPAddress = ip.ToString();
         }

         RTSPAddress = "rtsp://" + IPAddress + ":5540/ch0";
      }

      // The probe goes straight to the resolved IP; no response or a failure status means the
      // device is rejected.
      var model =
         await RestHelper.RestGetResponseAsync(ip, "/device/model", 5000);

      if (model == null || !model.IsSuccessStatusCode)
      {
         dialog.Show("Not a valid Rayfin camera.", "SoldeNia");
         IsStarted = false;
         return;
      }

      // The frame rate is fixed here and in ApplySettingsAsync.
      SelectedFramerate = "29.97";

      // Uses the overload that skips the version checks; it sets CameraName, which the licence
      // check below needs.
      await GetConfigAsync(ip);

      if (SKUService.AllowOnlyRentalAssets)
      {
         if(!rayfinRentalAssets.IsRayfinLicensed(CameraName))
         {
            dialog.Show(
               "Connection cannot be establish as Rayfin is unlicensed. Please contact support@camera-vendor.example",
               "SoldeNia");
            IsStarted = false;
            return;
         }
      }

      // The parameterless base StartAsync starts the stream once every check has passed.
      await StartAsync();
      return;
   }

   public override string ToString() => "Rayfin";

   /// <summary>
   /// Copies the connection settings from the clone and keeps the current decoder when the clone
   /// has none. The stream is restarted only if the clone's IsStarted is true, not null.
   /// </summary>
   private async Task ApplySettingsAsync(RayfinRTSPInputVM clone)
   {
      RTSPAddress = clone.RTSPAddress;
      Parameters = clone.Parameters;
      CameraName = clone.CameraName;
      IPAddress = clone.IPAddress;
      SelectedDecoder = clone.SelectedDecoder ?? SelectedDecoder;
      IsLowLatencyMode = clone.IsLowLatencyMode;
      Transport = clone.Transport;
      SelectedFramerate = "29.97";

      if (clone.IsStarted == true) await StartAsync();
   }

   /// <summary>
   ///    Get's the config from the Rayfin without checking anything else
   ///    such as versioning or rental status.
   /// </summary>
   private async Task GetConfigAsync(IPAddress ip)
   {
      Dictionary<string, string> config;
      // With no IP, the calls go through the restHelper instance.
      if (ip == null)
      {
         // If the serial number call returns null, string concatenation leaves only the
         // "SoldeNiaRayfin: #" prefix.
         CameraName =
            "SoldeNiaRayfin: #" + await restHelper.RestGetAsync<string>("/device/serialnumber", 10000);

         config = await restHelper.RestGetAsync<Dictionary<string, string>>("/rtsp/get", 10000);
      }
      else
      {
         CameraName = "SoldeNiaRayfin: #" +
                      await RestHelper.RestGetAsync<string>(ip, "/device/serialnumber", 10000);

         config = await RestHelper.RestGetAsync<Dictionary<string, string>>(ip, "/rtsp/get", 10000);
      }

      if (config == null)
      {
         dialog.Show(
            "There was an error getting the configuration from the camera. Please reconnect, or contact support@camera-vendor.example",
            "SoldeNia");
         return;
      }

      if (config.ContainsKey("Resolution"))
         SelectResolution(config["Resolution"]);

      if (config.ContainsKey("Bitrate"))
         RTSPBitrate = int.Parse(config["Bitrate"]);

      if (config.ContainsKey("VideoCodec"))
      {
         RTSPEncoder = Encoders.FirstOrDefault(e => e.Equals(config["VideoCodec"], StringComparison.InvariantCultureIgnoreCase));
         SelectedEncoder = RTSPEncoder ?? SelectedEncoder;
      }
   }

   private bool IsValidRayfinRTSPAddress(string address, out IPAddress ip)
   {
      ip = null;
      // Group 1 captures four octets from 0 to 255. The pattern isn't anchored, so text before or
      // after the URL still matches.
      var pattern =
         @"rtsp://(((25[0-5]|(2[0-4]|1\d|[1-9]|)\d)\.?\b){4}):5540/ch0";
      var match = System.Text.RegularExpressions.Regex.Match(address, pattern);

      if (match.Success)
      {
         // The parse result is ignored; ip stays null if it fails, and StartAsync checks for that.
         System.Net.IPAddress.TryParse(match.Groups[1].Value, out ip);
      }

      return match.Success;
   }
}
