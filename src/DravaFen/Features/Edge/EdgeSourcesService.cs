using Microsoft.AspNetCore.SignalR.Client;
using SoldeNia.Core.Extensions;
using SoldeNia.Core.Models;
using SoldeNia.Standard.Extensions;
using DravaFen.Features.Channels;
using SoldeNiaTools.Interfaces;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net;
using System.Threading.Tasks;

namespace DravaFen.Features.Edge
{
	public class EdgeSourcesService
	{
		#region Private Fields

		private readonly IDispatcher dispatcher;
		private readonly (EdgeWebRTCOutputVM Output, Func<string> GetChannelName)[] outputs;
		private readonly ObservableCollection<EdgeSource> sourceRepo;
		private string edgeServerAddress;
		private HubConnection hubConnection;
		private bool isConnected;
		private PeerService peerService;

		#endregion Private Fields

		#region Public Constructors

		public EdgeSourcesService(ObservableCollection<EdgeSource> sourceRepo,
			(EdgeWebRTCOutputVM Output, Func<string> GetChannelName)[] outputs,
			IDispatcher dispatcher)
		{
			this.sourceRepo = sourceRepo;
			this.outputs = outputs;
			this.dispatcher = dispatcher;
		}

		#endregion Public Constructors

		#region Public Events

		public event EventHandler<IEnumerable<EdgeSource>> EdgeSourcesChanged;

		public event EventHandler<bool> IsConnectedChanged;

		#endregion Public Events

		#region Public Properties

		public ObservableCollection<EdgeSource> EdgeSources => sourceRepo;

		/// <summary>
		/// Raises IsConnectedChanged only when the value actually flips, so repeated Reconnecting
		/// and Closed notifications produce a single event.
		/// </summary>
		public bool IsConnected
		{
			get => isConnected;
			private set
			{
				if (isConnected == value)
				{
					return;
				}
				isConnected = value;
				IsConnectedChanged?.Invoke(this, value);
			}
		}

		#endregion Public Properties

		#region Public Methods

		public async Task ConnectAsync(string address, bool autoReconnect = true)
		{
			// Kept so RefreshAsync can turn a "host:port" address into the IP or host name each
			// channel is rewritten to.
			edgeServerAddress = address;

			var connectionBuilder = new HubConnectionBuilder()
			.WithUrl($"http://{address}/controllerhub");

			if (autoReconnect)
			{
				// ForeverRetryPolicy is used only when autoReconnect is true; otherwise a dropped
				// connection goes straight to Closed.
				connectionBuilder.WithAutomaticReconnect(new ForeverRetryPolicy());
			}

			hubConnection = connectionBuilder.Build();

			_ = new EdgeIdentityController(hubConnection);

			_ = new EdgeChannelController(hubConnection, outputs);
			// Of the helpers built here, only PeerService is kept, because RefreshAsync needs it
			// to query each peer.
			peerService = new PeerService(hubConnection);
			new EdgeChannelNameController(hubConnection, outputs.Select(o => o.GetChannelName));

			try
			{
				await hubConnection.StartAsync();
			}
			catch (Exception e)
			{
				// A failed start is only written to the console; the state check below then
				// reports it as not connected.
				Console.WriteLine(e.Message);
			}

			IsConnected = hubConnection.State == HubConnectionState.Connected;

			if (!IsConnected)
			{
				return;
			}

			// Handlers are attached only after a successful start, so a failed ConnectAsync leaves
			// IsConnected false and runs no refresh.
			hubConnection.Reconnected += HubConnection_Reconnected;
			hubConnection.Reconnecting += HubConnection_Reconnecting;
			hubConnection.Closed += HubConnection_Closed;

			await RefreshAsync();
		}

		public async Task DisconnectAsync()
		{
			await hubConnection.StopAsync();
			await outputs.ParallelForEachAsync(o => o.Output.StopAsync(), 6);
		}

		public HubConnection GetHubConnection()
		{
			return hubConnection;
		}

		public async Task RefreshAsync()
		{
			// Identities missing ConnectionId or ComputerName are dropped, as is this client's own
			// connection, so only other peers become sources.
			var ids = (await hubConnection.InvokeAsync<IEnumerable<Dictionary<string, string>>>("GetIdentities"))
				.Where(i => i.ContainsKey("ConnectionId") && i.ContainsKey("ComputerName")
				&& i["ConnectionId"] != hubConnection.ConnectionId)
				.Select(i => new EdgeIdentity
				(
					i["ConnectionId"],
					i["ComputerName"]
				));

			var sources = new List<EdgeSource>();

			foreach (var identity in ids)
			{
				// Peers are asked one after another for their Channels with a 5000 timeout value;
				// a null answer skips that peer entirely.
				var channels = await peerService.GetAsync<IEnumerable<EdgeChannel>>(identity.ConnectionId, "Channels", 5000);

				if (channels is null)
				{
					continue;
				}

				var madelist = new List<EdgeChannel>();

				foreach (var c in channels)
				{
					// Channel addresses are rewritten to the host this client dialled: with
					// edgeServerAddress "edgehost:5000" neither parse yields an IP, address stays
					// null, and each channel gets Address "edgehost".
					if (!IPAddress.TryParse(edgeServerAddress, out var address))
					{
						IPAddress.TryParse(edgeServerAddress.Split(':')[0], out address);
					}

					// The with expression produces a modified copy of the channel record, leaving
					// the received instance unchanged.
					var mc = c with { Address = address?.ToString() ?? edgeServerAddress.Split(':')[0] };
					madelist.Add(mc);
				}

				sources.Add(new EdgeSource() { Identity = identity, Channels = madelist });
			}

			// The shared collection is changed only through the dispatcher, so its
			// CollectionChanged subscribers, such as EdgeWebRTCInputVM, run there.
			dispatcher.Invoke(() => sourceRepo.MakeEqualTo(sources));
		}

		#endregion Public Methods

		#region Private Methods

		private Task HubConnection_Closed(Exception arg)
		{
			IsConnected = false;
			return Task.CompletedTask;
		}

		private Task HubConnection_Reconnected(string arg)
		{
			IsConnected = true;
			return Task.CompletedTask;
		}

		/// <summary>
		/// Reconnecting and Closed both mark the service disconnected; only Reconnected marks it
		/// connected again.
		/// </summary>
		private Task HubConnection_Reconnecting(Exception arg)
		{
			IsConnected = false;
			return Task.CompletedTask;
		}

		#endregion Private Methods
	}
}
