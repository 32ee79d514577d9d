/*
 * View model for one output that publishes the preview's video to an edge server as a WebRTC
 * stream. The constructor derives a fixed Room from the machine name and a Key from a SHA-256 of
 * the machine name, a constant and the id; these, with the model's host and port, form the viewer
 * Address. StartAsync configures the output for Janus multicast signalling, inserts the scaler
 * when a resolution or frame rate is chosen, and starts the output and the data output together.
 * IsStreaming mirrors output.IsStarted and is null during a transition, and the output stops when
 * the preview reports it has stopped.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using GalaSoft.MvvmLight.Ioc;
using MPLATFORMLib;
using Newtonsoft.Json;
using SoldeNia.Core.Desktop.Messaging.Interfaces;
using SoldeNia.Standard.Attributes;
using SoldeNia.Standard.Interfaces;
using DravaFen.Services;
using SoldeNiaTools.Attributes;
using SoldeNiaTools.Converters;
using SoldeNiaTools.Interfaces;
using SoldeNiaTools.SoldeNiaLive.Interfaces;
using SoldeNiaTools.SoldeNiaLive.Models;
using SoldeNiaTools.SoldeNiaLive.Services;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using System.Web;
using Clipboard = System.Windows.Clipboard;

namespace DravaFen.Features.Edge
{
	[Obfuscation(Exclude = true)]
	public class EdgeWebRTCOutputVM : ObservableObject, ISetting, IId
	{
		#region Private Fields

		private readonly EdgeDataOutputService dataOutput;
		private readonly IDialogService dialogService;
		private readonly EdgeServerModel model;
		private readonly SoldeNiaWebRTCOutput output;
		private readonly SoldeNiaPreview preview;
		private readonly VideoScalingService scaler;
		private string address;
		/// <summary>
		/// The defaults 1024 and vp9 both appear in BitRates and Encoders, so the pickers start on
		/// a listed choice.
		/// </summary>
		private int bitrate = 1024;
		private RelayCommand copyUrlCmd;
		private string encoder = "vp9";
		private double framerate;
		private bool? isStreaming = false;
		private Size resolution;
		private RelayCommand startCmd;
		private RelayCommand stopCmd;
		private bool wasStreaming;

		#endregion Private Fields

		#region Public Constructors

		[JsonConstructor]
		public EdgeWebRTCOutputVM(int id)
		{
			Id = id;
			// The JSON constructor gives a default EdgeServerModel so IP and Port resolve, but
			// leaves the output, preview and services unset; such instances serve as settings
			// sources.
			model = new EdgeServerModel();
		}

		[PreferredConstructor]
		public EdgeWebRTCOutputVM(
			SoldeNiaPreview preview,
			SoldeNiaWebRTCOutput output,
			EdgeServerModel model,
			VideoScalingService scaler,
			EdgeDataOutputService dataOutput,
			IDialogService dialogService,
			IDispatcher dispatcher,
			int id)
			: this(id)
		{
			this.preview = preview ?? throw new ArgumentNullException(nameof(preview));
			this.output = output ?? throw new ArgumentNullException(nameof(output));
			this.model = model ?? throw new ArgumentNullException(nameof(model));
			this.scaler = scaler;
			this.dataOutput = dataOutput;
			this.dialogService = dialogService;

			// Room is the URL-encoded machine name.
			Room = HttpUtility.UrlEncode(Environment.MachineName);
			// Key is the first 16 characters of the uppercase hex SHA-256 of machine name +
			// "channel" + id, then "-" and the id; for id 3 it ends in "-3", and it stays the same
			// across runs on one machine.
			Key = GetHashString(Environment.MachineName + "channel" + id.ToString())[..16] + $"-{id}";

			// On an output error, IsStreaming is re-read from the output rather than assumed
			// false.
			output.Error += (_, __) => IsStreaming = output.IsStarted;
			preview.IsStartedChanged += Preview_IsStartedChanged;
		}

		#endregion Public Constructors

		#region Public Properties

		public string Address
		{
			get => address;
			private set => Set(ref address, value);
		}

		public int BitRate
		{
			get => bitrate;
			set => Set(ref bitrate, value);
		}

		[JsonIgnore]
		public RelayCommand CopyUrlCmd => copyUrlCmd ?? (copyUrlCmd = new RelayCommand(() =>
		{
			try
			{
				Clipboard.SetDataObject(Address);
			}
			catch (Exception)
			{
				// Ignore it
			}
		}));

		[JsonIgnore]
		public IEnumerable<int> BitRates { get; } = new int[]
		{
				5120,
				4096,
				2048,
				1024,
				768,
				512,
				256,
				128,
				64,
				32,
				16,
		};

		public string Encoder
		{
			get => encoder;
			set => Set(ref encoder, value);
		}

		[JsonIgnore]
		public IEnumerable<string> Encoders
		{
			get
			{
				// gpu_h264 is offered only when SKUService reports GPU H.264 support.
				if (!SKUService.HasGPU_h264)
				{
					return new[] { "vp9", "h264" };
				}

				return new[] { "vp9", "gpu_h264", "h264" };
			}
		}

		/// <summary>
		/// A FrameRate of 0, the first entry in FrameRates, together with the blank Resolution
		/// means the preview source is sent unscaled.
		/// </summary>
		[PropertyConverter(typeof(AutoSettingConverter))]
		public double FrameRate
		{
			get => framerate;
			set => Set(ref framerate, value);
		}

		[JsonIgnore]
		public IEnumerable<double> FrameRates { get; } = new double[]
		{
				0,
				30,
				29.97,
				20,
				15,
				5,
		};

		[PrimaryKey]
		public int Id { get; set; }

		/// <summary>
		/// These are fallbacks for when there is no model or, for IP, no model address.
		/// </summary>
		public string IP => model?.Address?.ToString() ?? "127.0.0.1";

		public bool? IsStreaming
		{
			get => isStreaming;
			set => Set(ref isStreaming, value);
		}

		[JsonIgnore]
		public string Key { get; }

		public int Port => model?.Port ?? 44301;

		[PropertyConverter(typeof(AutoSettingConverter))]
		public Size Resolution
		{
			get => resolution;
			set => Set(ref resolution, value);
		}

		[JsonIgnore]
		public virtual IEnumerable<Size> Resolutions { get; } = new[]
		{
			new Size(), // a blank one to make it not output a size. aka original
			new Size(1920, 1080),
			new Size(1280, 720),
			new Size(720, 480),
			new Size(320, 240),
		};

		[JsonIgnore]
		public string Room { get; }

		[JsonIgnore]
		public ISoldeNiaStream SelectedStreamer
		{
			get => output;
			// The setter ignores its value; the getter returns the injected output.
			set { }
		}

		[JsonIgnore]
		public RelayCommand StartCmd => startCmd ?? (startCmd = new RelayCommand(async () => await StartAsync()));

		[JsonIgnore]
		public RelayCommand StopCmd => stopCmd ?? (stopCmd = new RelayCommand(async () => await StopAsync()));

		#endregion Public Properties

		#region Public Methods

		/// <summary>
		/// Only the four encoding settings are copied; Room, Key and Address are derived per
		/// instance and stay as they are.
		/// </summary>
		public Task ApplySettingsAsync(object clone)
		{
			var edge = clone as EdgeWebRTCOutputVM;
			BitRate = edge.BitRate;
			Encoder = edge.Encoder;
			Resolution = edge.Resolution;
			FrameRate = edge.FrameRate;

			return Task.CompletedTask;
		}

		public async Task StartAsync()
		{
			IsStreaming = null;

			Address = $"https://{model.Address}:{model.Port}/{Room}/{Key}";

			output.PropsSet("multicast_type", "janus");
			output.PropsSet("multicast_server", $"ws://{model.Address}:8188");
			output.PropsSet("ice_transports", "all");

			output.PropsSet("subc:address", Address);

			output.BitRate = BitRate;
			output.Encoder = Encoder;

			IMPlugins presource;

			// Either setting triggers scaling: Resolution 1280x720 with FrameRate 0 still goes
			// through the scaler, which receives both values.
			if (Resolution != new Size() || FrameRate != 0)
			{
				presource = scaler.GetScaledSource(preview.GetSource() as IMObject, Resolution, FrameRate);
			}
			else
			{
				presource = preview.GetSource() as IMPlugins;
			}

			try
			{
				// The login timeout is passed as milliseconds text, so 15 s becomes "15000".
				output.PropsSet("login_timeout", TimeSpan.FromSeconds(15).TotalMilliseconds.ToString());
				await output.StartAsync(presource);
			}
			catch
			{
				// After a failed start the method still continues: the data output is started and
				// IsStreaming is set from output.IsStarted.
				dialogService.Show(
					$"There was an error starting the stream. Please check that the Edge Server is running on port {model.Port} on {model.Address}",

					"Error");
			}

			dataOutput.Start();

			IsStreaming = output.IsStarted;
		}

		public async Task StopAsync()
		{
			// IsStreaming is null while stopping and afterwards reflects the output's own state.
			IsStreaming = null;
			await output.StopAsync();
			dataOutput.Stop();
			IsStreaming = output.IsStarted;
		}

		#endregion Public Methods

		#region Private Methods

		private void EdgeServerVM_IsConnectedChanged(object sender, bool e)
		{
			if (e)
			{
				if (wasStreaming)
				{
					_ = StartAsync();
				}
			}
			else
			{
				wasStreaming = isStreaming ?? false;
				_ = StopAsync();
			}
		}

		private byte[] GetHash(string inputString)
		{
			using HashAlgorithm algorithm = SHA256.Create();
			return algorithm.ComputeHash(Encoding.UTF8.GetBytes(inputString));
		}

		/// <summary>
		/// Each hash byte becomes two uppercase hex digits, so a SHA-256 digest yields 64
		/// characters.
		/// </summary>
		private string GetHashString(string inputString)
		{
			StringBuilder sb = new StringBuilder();
			foreach (byte b in GetHash(inputString))
			{
				sb.Append(b.ToString("X2"));
			}

			return sb.ToString();
		}

		private void Preview_IsStartedChanged(object sender, bool? e)
		{
			// Only an explicit false stops the output, and a null leaves it running; the stop is
			// not awaited.
			if (e == false)
			{
				StopAsync();
			}
		}

		#endregion Private Methods
	}
}
