/*
 * View model for one input that pulls a WebRTC stream from a channel published by an edge peer
 * into an IDataStreamInput. Choosing SelectedSource selects its first channel, which copies its
 * Index into SelectedChannelIndex; that index and the source are what persist, and
 * ApplySettingsAsync uses them to find the channel again. StartAsync builds the channel URL, locks
 * the input resolution and starts the input, with IsStarted null while a start or stop is under
 * way. Every property change rebuilds Summary, and changes to the shared source collection
 * re-point the selection.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using GalaSoft.MvvmLight.Ioc;
using Newtonsoft.Json;
using SoldeNia.Core.Desktop.Messaging.Interfaces;
using SoldeNia.Standard.Interfaces;
using DravaFen.Features.DataSync;
using SoldeNiaTools.Attributes;
using SoldeNiaTools.SoldeNiaLive.Interfaces;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media;
using Application = System.Windows.Application;

namespace DravaFen.Features.Edge
{
	[Obfuscation(Exclude = true)]
	public class EdgeWebRTCInputVM : ObservableObject, IPreviewInputVM, ISetting, IId
	{
		#region Private Fields

		private readonly IDialogService dialog;
		private readonly IDataStreamInput source;
		private readonly ObservableCollection<EdgeSource> sourceRepo;
		private string address;
		private RelayCommand copyUrlCmd;
		private bool? isStarted = false;
		private RelayCommand refreshCmd;
		private EdgeChannel selectedChannel;
		private int selectedChannelIndex;
		private EdgeSource selectedSource;
		private RelayCommand startCmd;
		private RelayCommand stopCmd;
		private string summary;

		#endregion Private Fields

		#region Public Constructors

		/// <summary>
		/// Used for deserialization and settings clones: only Id is set, so no input, collection or
		/// dialog is attached to such an instance.
		/// </summary>
		[JsonConstructor]
		public EdgeWebRTCInputVM(int id) => Id = id;

		[PreferredConstructor]
		public EdgeWebRTCInputVM(int id,

			IDataStreamInput input,
			ObservableCollection<EdgeSource> sourceRepo,
			IDialogService dialog)

			: this(id)
		{

			// A null input throws here; the collection and dialog are stored unchecked.
			if (input is null)
			{
				throw new ArgumentNullException($"{nameof(input)} cannot be null");
			}
			source = input;
			this.sourceRepo = sourceRepo;
			this.dialog = dialog;

			Icon = Application.Current.TryFindResource("Edge") as PathGeometry;
			// Summary follows every other property change; UpdateSummary ignores its own Summary
			// notification, so setting it does not recurse.
			PropertyChanged += (_, e) => UpdateSummary(e);
			sourceRepo.CollectionChanged += SourceRepo_CollectionChanged;
		}

		#endregion Public Constructors

		#region Public Events

		public event EventHandler<bool?> IsStartedChanged;

		#endregion Public Events

		#region Public Properties

		public string Address
		{
			get => address;
			set => Set(ref address, value);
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
		public PathGeometry Icon { get; }

		[PrimaryKey]
		public int Id { get; set; }

		[JsonIgnore]
		public string InputType => ToString();

		/// <summary>
		/// null means a start or stop is in progress; IsStartedChanged fires only when Set reports
		/// an actual change.
		/// </summary>
		public bool? IsStarted
		{
			get => isStarted;
			set
			{
				if (Set(ref isStarted, value))
				{
					IsStartedChanged?.Invoke(this, value);
				}

			}
		}

		/// <summary>
		/// Only waits 500 ms and re-evaluates StartCmd's can-execute; it does not reload the source
		/// collection.
		/// </summary>
		[JsonIgnore]
		public RelayCommand RefreshCmd => refreshCmd ?? (refreshCmd = new RelayCommand(async () =>
		{
			await Task.Delay(500);
			StartCmd.RaiseCanExecuteChanged();
		}));

		[JsonIgnore]
		public EdgeChannel SelectedChannel
		{
			get => selectedChannel;
			set
			{
				if (Set(ref selectedChannel, value))
				{
					// Clearing the channel leaves SelectedChannelIndex as it was, so the saved
					// index survives a temporary null selection.
					if (value is null)
					{
						return;
					}
					SelectedChannelIndex = value.Index;
				}
			}
		}

		/// <summary>
		/// Serialized in place of SelectedChannel, which is JSON-ignored.
		/// </summary>
		public int SelectedChannelIndex
		{
			get => selectedChannelIndex;
			set => Set(ref selectedChannelIndex, value);
		}

		public EdgeSource SelectedSource
		{
			get => selectedSource;
			set
			{
				if (!Set(ref selectedSource, value))
				{
					return;
				}
				// A new source selects its first channel, or null when it has none.
				SelectedChannel = value?.Channels?.FirstOrDefault();
			}
		}

		/// <summary>
		/// Start is enabled only when the selected channel reports IsStreaming true; RefreshCmd
		/// makes the button re-check this.
		/// </summary>
		[JsonIgnore]
		public RelayCommand StartCmd => startCmd ?? (startCmd = new RelayCommand(async () => await StartAsync(), () => SelectedChannel?.IsStreaming ?? false));

		[JsonIgnore]
		public RelayCommand StopCmd => stopCmd ?? (stopCmd = new RelayCommand(async () => await StopAsync()));

		public string Summary
		{
			get => summary;
			private set => Set(ref summary, value);
		}

		#endregion Public Properties

		#region Public Methods

		/// <summary>
		/// Restores a saved input only if it was running when saved. The 5 s wait allows the edge
		/// sources to arrive first; the source is matched by ConnectionId, and the run stops if
		/// that peer or its saved channel is no longer present.
		/// </summary>
		public async Task ApplySettingsAsync(object clone)
		{
			var edge = clone as EdgeWebRTCInputVM;

			if (!(edge.IsStarted ?? false))
			{
				return;
			}

			// The restore runs unawaited, so ApplySettingsAsync returns at once and the caller
			// never sees the outcome of the delayed start.
			_ = Task.Run(async () =>
			{
				await Task.Delay(TimeSpan.FromSeconds(5));

				if (edge.SelectedSource is null)
				{
					return;
				}

				if (!sourceRepo.Any(s => s.Identity.ConnectionId == edge.SelectedSource.Identity.ConnectionId))
				{
					return;
				}

				// The source must be assigned first, because GetSelectedChannel looks up the saved
				// index in the newly selected source's channels.
				SelectedSource = sourceRepo.First(s => s.Identity.ConnectionId == edge.SelectedSource.Identity.ConnectionId);
				SelectedChannel = GetSelectedChannel(edge.SelectedChannelIndex);

				if (SelectedChannel is null)
				{
					return;
				}

				await StartAsync();
			});
		}

		public async Task StartAsync()
		{
			var address = $"https://{SelectedChannel.Address}:{SelectedChannel.Port}/{SelectedChannel.Room}/{SelectedChannel.Key}";
			await StartAsync(address);
		}

		public async Task StartAsync(string address)
		{
			IsStarted = null;

			// The input resolution is locked to the channel's before the input starts.
			source.LockResolution(SelectedChannel.InputReslution);

			try
			{
				// With ConfigureAwait(false), the property changes that follow may be raised off
				// the UI thread.
				await source.StartAsync(address).ConfigureAwait(false);
			}
			catch
			{
				// On failure the dialog is shown, IsStarted returns to false and Address keeps its
				// previous value.
				dialog.Show($"We were unable to connect to the stream at: {address}. Please check your connection and try again.");
				IsStarted = false;
				return;
			}

			Address = address;
			IsStarted = true;
		}

		public async Task StopAsync()
		{
			IsStarted = null;

			await source.StopAsync().ConfigureAwait(false);

			IsStarted = false;
		}

		public override string ToString()
		{
			return "Edge";
		}

		#endregion Public Methods

		#region Private Methods

		private EdgeChannel GetSelectedChannel(int index)
		{
			if (SelectedSource is null)
			{
				return null;
			}

			// Channels are matched by their Index field, not by their position; no match gives
			// null.
			if (!SelectedSource.Channels.Any(c => c.Index == index))
			{
				return null;
			}
			return SelectedSource.Channels.First(c => c.Index == index);
		}

		private void UpdateSummary(System.ComponentModel.PropertyChangedEventArgs e)
		{
			if (e.PropertyName == nameof(Summary))
			{
				return;
			}

			// The address line comes from the input's GetAddress, not from the Address property.
			var summary = $"Address: {source?.GetAddress()}";

			summary += $"\nResolution: {SelectedChannel?.InputReslution}";

			summary += $"\nChannel: {SelectedSource?.Identity?.ComputerName} - {SelectedChannel?.Name}";

			Summary = summary;
		}

		private void SourceRepo_CollectionChanged(
				object sender,
				System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
		{
			// With nothing selected, the first source is taken; if the selected instance was
			// replaced in the collection, the one with an equal Identity is chosen, or null if
			// none remains.
			if (SelectedSource is null)
			{
				SelectedSource = sourceRepo.FirstOrDefault();
			}

			if (!sourceRepo.Contains(SelectedSource))
			{
				SelectedSource = sourceRepo.FirstOrDefault(s => s.Identity == SelectedSource.Identity);
			}
		}

		#endregion Private Methods
	}
}
