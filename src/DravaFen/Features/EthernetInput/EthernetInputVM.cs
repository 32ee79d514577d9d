/*
 * Holds a channel's network stream settings and starts and stops the engine's file source with
 * them. Start and stop set the tri-state IsStarted to null while the engine call runs, then copy
 * the engine's own state, and each change raises IsStartedChanged. The JSON constructor builds a
 * settings copy without engine, dialog or logger. ApplySettingsAsync copies that copy's stream
 * fields into the live instance and starts playback when the copy was saved as started.
 */
using System;
using System.Drawing;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows.Media;
using GalaSoft.MvvmLight;
using Newtonsoft.Json;
using SoldeNia.Core.Desktop.Messaging.Interfaces;
using SoldeNia.Standard.Interfaces;
using SoldeNiaTools.Attributes;
using SoldeNiaTools.Interfaces;
using SoldeNiaTools.SoldeNiaLive.Interfaces;
using SoldeNiaTools.SoldeNiaLive.Models;

namespace DravaFen.Features.EthernetInput
{
    /// <summary>
    /// A channel's input from a network stream address (RTSP or SRT), played by the media engine's
    /// file source.
    /// </summary>
    [Obfuscation(Exclude = true)]
    public class EthernetInputVM : ObservableObject, IPreviewInputVM, ISetting, IId
    {
        protected readonly IDialogService dialog;
        protected readonly ILogger logger;
        private readonly SoldeNiaFileClass fileClass;
        /// <summary>
        /// Starts false, so a new input reads as stopped and StopAsync on it returns at once.
        /// </summary>
        private bool? isStarted = false;

        [JsonConstructor]
        public EthernetInputVM(int id) => Id = id;

        public EthernetInputVM(int id, SoldeNiaFileClass fileClass, IDialogService dialog, ILogger logger) : this(id)
        {
            this.fileClass = fileClass;
            this.dialog = dialog;
            this.logger = logger;
        }

        public event EventHandler<bool?> IsStartedChanged;

        [PrimaryKey]
        public int Id { get; set; }

        public string CameraName { get; set; }

        [JsonIgnore]
        public PathGeometry Icon { get; protected set; }

        public string IPAddress { get; set; }

        public bool IsLowLatencyMode { get; set; }

        /// <summary>Null while the input is connecting or stopping.</summary>
        public bool? IsStarted
        {
            get => isStarted;
            set
            {
                // Set returns false for an unchanged value, so IsStartedChanged fires only on a
                // real change, including to and from null.
                if (Set(nameof(IsStarted), ref isStarted, value))
                {
                    IsStartedChanged?.Invoke(this, value);
                }
            }
        }

        /// <summary>The engine's options for the stream, for example "rtsp_transport=tcp".</summary>
        public string Parameters { get; set; }

        public string RTSPAddress { get; set; }

        public string SelectedDecoder { get; set; }

        public string SelectedFramerate { get; set; }

        [JsonIgnore]
        public Size? SelectedResolution { get; private set; }

        public string Transport { get; set; }

        public string UserEnteredAddress { get; set; }

        /// <summary>Takes the saved stream and options, and plays the stream again if it was playing.</summary>
        public async Task ApplySettingsAsync(object clone)
        {
            var saved = (EthernetInputVM)clone;
            RTSPAddress = saved.RTSPAddress;
            Parameters = saved.Parameters;
            UserEnteredAddress = saved.UserEnteredAddress;
            IsLowLatencyMode = saved.IsLowLatencyMode;
            Transport = saved.Transport;
            // Only a saved true starts playback; a saved null or false leaves the current playback
            // as it is.
            if (saved.IsStarted == true)
            {
                await StartAsync();
            }
        }

        /// <summary>Selects a resolution written as WidthxHeight, for example "1280x720".</summary>
        public void SelectResolution(string resolution)
        {
            var parts = resolution?.Split('x');
            // Anything else, such as null, "1280x" or "1280x720x2", keeps the previous selection;
            // "1280x720" gives width 1280 and height 720.
            if (parts?.Length == 2 && int.TryParse(parts[0], out var width) && int.TryParse(parts[1], out var height))
            {
                SelectedResolution = new Size(width, height);
            }
        }

        public virtual Task StartAsync(string address)
        {
            RTSPAddress = address;
            return StartAsync();
        }

        /// <summary>Plays RTSPAddress with Parameters.</summary>
        public async Task StartAsync()
        {
            IsStarted = null;
            // A null Parameters is passed as an empty string, so the engine gets no options.
            await fileClass.StartAsync(RTSPAddress, Parameters ?? string.Empty);
            // Copies the engine's state after the call instead of assuming the start succeeded.
            IsStarted = fileClass.IsStarted;
        }

        /// <summary>Stops the stream; an input already stopped stays as it is.</summary>
        public async Task StopAsync()
        {
            // Only false returns early; null, meaning a start or stop is running, still stops the
            // engine.
            if (IsStarted == false)
            {
                return;
            }
            IsStarted = null;
            await fileClass.StopAsync();
            IsStarted = fileClass.IsStarted;
        }

        protected static bool IsValidIPv4Address(string address, out System.Net.IPAddress ip)
        {
            // The four-part check matters because TryParse also accepts short forms such as "10.1"
            // and expands them into a full IPv4 address.
            return System.Net.IPAddress.TryParse(address, out ip) && ip.AddressFamily == AddressFamily.InterNetwork && address.Split('.').Length == 4;
        }
    }
}
