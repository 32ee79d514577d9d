/*
 * Checks the edge features against SignalR hubs hosted on loopback that play the part of an edge
 * server. EdgeDataHub lists no machines and records every SendData call in a channel. The first
 * test uses it to show that text reaching the UDP relay is forwarded to the hub only while the
 * data output is started. EdgeHub asks each connecting client for its identity, lists all
 * identities, and forwards a named call to one client, returning that client's JSON reply. The
 * second test uses it to show that a viewer's refresh finds a channel published by another
 * connection, at the edge server's own host.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using System.Threading.Channels;
using System.Threading.Tasks;
using DravaFen.Features.Edge;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.SignalR;
using MPLATFORMLib;
using SoldeNiaTools.Communicators;
using SoldeNiaTools.SoldeNiaLive.Models;
using SoldeNiaTools.SoldeNiaLive.Services;
using Xunit;

namespace Program.Tests.DravaFen;

public class EdgeTests
{
    /// <summary>An edge server's hub: asks each machine for its identity, lists them, and passes a
    /// question on to a machine and its answer back.</summary>
    public class EdgeHub(ConcurrentDictionary<string, Dictionary<string, string>> identities) : Hub
    {
        /// <summary>
        /// The server invokes GetIdentity on the client that has just connected, and the client is
        /// expected to reply by calling RegisterIdentity.
        /// </summary>
        public override Task OnConnectedAsync() => Clients.Caller.SendAsync("GetIdentity");

        /// <summary>
        /// Identities are keyed by connection id, so a second registration from the same connection
        /// replaces the first.
        /// </summary>
        public void RegisterIdentity(Dictionary<string, string> identity) => identities[Context.ConnectionId] = identity;

        public IEnumerable<Dictionary<string, string>> GetIdentities() => identities.Values;

        /// <summary>
        /// A client-result call: the server invokes the method named by `name` on the target
        /// connection and awaits its JSON reply. The call is cancelled if the requesting connection
        /// aborts.
        /// </summary>
        public Task<JsonElement> GetFromPeer(string connectionId, string name) => Clients.Client(connectionId).InvokeAsync<JsonElement>(name, Context.ConnectionAborted);
    }

    /// <summary>An edge server's hub that lists no machine and keeps the data sent to it.</summary>
    public class EdgeDataHub(Channel<string> sent) : Hub
    {
        /// <summary>
        /// An empty list, so a service connecting here finds no sources.
        /// </summary>
        public IEnumerable<Dictionary<string, string>> GetIdentities() => [];

        /// <summary>
        /// Each message sent by a client is queued in the channel that the test reads from.
        /// </summary>
        public ValueTask SendData(string message) => sent.Writer.WriteAsync(message);
    }

    [Fact]
    public async Task TheEdgeDataOutputSendsWhatTheRelayReceivesOnlyWhileStarted()
    {
        var sent = Channel.CreateUnbounded<string>();
        await using var app = await LoopbackHub.StartAsync<EdgeDataHub, Channel<string>>("/controllerhub", sent);
        var edge = new EdgeSourcesService(new(), Array.Empty<(EdgeWebRTCOutputVM, Func<string>)>(), new InlineDispatcher());
        // Authority is the "host:port" part of the hosted URL, the form ConnectAsync takes here.
        await edge.ConnectAsync(new Uri(app.Urls.First()).Authority, false);
        int port;
        // Binding to port 0 lets the system pick a free UDP port. The client is disposed at once
        // so that the relay can bind that port.
        using (var free = new UdpClient(0))
            port = ((IPEndPoint)free.Client.LocalEndPoint).Port;
        var relay = new DataRelayService();
        var data = new EdgeDataOutputService(relay, () => edge.GetHubConnection());
        var relayed = Channel.CreateUnbounded<string>();
        // The relayed channel lets the test wait until the relay has actually handled each
        // datagram, so the checks on the hub do not race the relay.
        relay.DataReceived += (_, d) => relayed.Writer.TryWrite(d.Message);
        await relay.AddAsync(new NamedUDPCommunicator { LocalPort = port });
        using var udp = new UdpClient();
        // Sends one datagram to the relay's port and waits, for at most ten seconds, for the relay
        // to report the same text.
        async Task Relay(string message)
        {
            await udp.SendAsync(Encoding.UTF8.GetBytes(message), "127.0.0.1", port);
            Assert.Equal(message, await relayed.Reader.ReadAsync().AsTask().WaitAsync(TimeSpan.FromSeconds(10)));
        }

        data.Start();
        await Relay("Depth=12.5");
        Assert.Equal("Depth=12.5", await sent.Reader.ReadAsync().AsTask().WaitAsync(TimeSpan.FromSeconds(10)));
        data.Stop();
        await Relay("Depth=13.0");
        data.Start();
        await Relay("Depth=13.5");
        Assert.Equal("Depth=13.5", await sent.Reader.ReadAsync().AsTask().WaitAsync(TimeSpan.FromSeconds(10)));
        await edge.DisconnectAsync();
    }

    [Fact]
    public async Task ARefreshFindsTheChannelAnotherMachinePublishesAtTheEdgeServersAddress()
    {
        var identities = new ConcurrentDictionary<string, Dictionary<string, string>>();
        await using var app = await LoopbackHub.StartAsync<EdgeHub, ConcurrentDictionary<string, Dictionary<string, string>>>("/controllerhub", identities);
        string server = new Uri(app.Urls.First()).Authority;

        var plugin = new MWebRTC_PluginClass();
        var preview = new SoldeNiaPreview(2);
        var picture = new MLiveClass();
        preview.Start(picture);
        var data = new EdgeDataOutputService(new DataRelayService(), null);
        // The edge server's model address and port. The port carries through to the channel found
        // later, but the address does not.
        var model = new EdgeServerModel { Address = IPAddress.Parse("192.0.2.10"), Port = 44301 };
        var output = new EdgeWebRTCOutputVM(preview, new SoldeNiaWebRTCOutput(plugin), model, new VideoScalingService(), data, null, new InlineDispatcher(), 2);
        var publisher = new EdgeSourcesService(new(), new[] { (output, (Func<string>)(() => "Bow camera")) }, new InlineDispatcher());
        var viewer = new EdgeSourcesService(new ObservableCollection<EdgeSource>(), Array.Empty<(EdgeWebRTCOutputVM, Func<string>)>(), new InlineDispatcher());

        await output.StartAsync();
        Assert.True(output.IsStreaming);
        Assert.Same(picture, plugin.StartedWith);
        Assert.True(data.IsStarted);
        Assert.Equal($"https://192.0.2.10:44301/{output.Room}/{output.Key}", output.Address);
        Assert.Equal(("ws://192.0.2.10:8188", output.Address), (plugin.Props["multicast_server"], plugin.Props["subc:address"]));
        // The key ends in "-2", the channel index that was passed to the output.
        Assert.EndsWith("-2", output.Key);

        await publisher.ConnectAsync(server, false);
        await viewer.ConnectAsync(server, false);
        // Both connections must have registered before the refresh, or the publisher could be
        // missing from the list.
        await Eventually.True(() => identities.Count == 2);
        await viewer.RefreshAsync();

        // Only the publisher appears in the viewer's list.
        var source = Assert.Single(viewer.EdgeSources);
        Assert.Equal(publisher.GetHubConnection().ConnectionId, source.Identity.ConnectionId);
        var channel = Assert.Single(source.Channels);
        Assert.Equal(("Bow camera", 2, "127.0.0.1", 44301, true), (channel.Name, channel.Index, channel.Address, channel.Port, channel.IsStreaming));
        Assert.Equal((output.Room, output.Key), (channel.Room, channel.Key));

        // The edge server given by its host name: the channel is at that name.
        var byName = new EdgeSourcesService(new ObservableCollection<EdgeSource>(), Array.Empty<(EdgeWebRTCOutputVM, Func<string>)>(), new InlineDispatcher());
        await byName.ConnectAsync(server.Replace("127.0.0.1", "localhost"), false);
        // Filtered by connection id, because this third connection can see more than one source.
        var named = byName.EdgeSources.Single(s => s.Identity.ConnectionId == source.Identity.ConnectionId);
        Assert.Equal("localhost", Assert.Single(named.Channels).Address);
        await byName.DisconnectAsync();

        await viewer.DisconnectAsync();
        await publisher.DisconnectAsync();
        Assert.False(viewer.IsConnected);
        // Disconnecting the publisher ends its stream and stops its data output.
        Assert.False(output.IsStreaming);
        Assert.False(data.IsStarted);
    }
}
