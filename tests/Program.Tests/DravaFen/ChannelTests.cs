/*
 * Drives ChannelService, which runs a saved channel profile on that channel's input, streamer and
 * camera, reads the live state back as a profile, and stops everything. Each per-channel
 * constructor argument is an array indexed by channel, and the Service helper sizes every array
 * from the number of ethernet inputs. The tests check how an RTSP profile becomes input parameters
 * and is parsed back again. They also check that null camera or presentation entries do not break
 * reading or stopping, and that running one channel's profile leaves another channel's inputs
 * running.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using DravaFen.Features.Channels;
using DravaFen.Features.Clients;
using DravaFen.Features.Rayfin;
using DravaFen.Services;
using DravaFen.ViewModels;
using MPLATFORMLib;
using SoldeNia.Core.Enums;
using SoldeNia.Core.Models;
using SoldeNiaTools.SoldeNiaLive.Models;
using SoldeNiaTools.SoldeNiaLive.Services;
using SoldeNiaTools.SoldeNiaLive.ViewModels;
using Xunit;

namespace Program.Tests.DravaFen;

public class ChannelTests
{
    [Fact]
    public async Task AProfileStartsItsRTSPAddressReadsBackAsItWasGivenAndStops()
    {
        var ethernet = new SoldeNiaFileClass();
        var names = new[] { new ChannelNameVM(1) };
        // The camera input's own constructor reads a WPF resource: its settings copy stands for it.
        var camera = new RayfinService(new RayfinRTSPInputVM(1), null, new RayfinIPService(), null, null, null, null, null);
        // Every array holds one entry for channel 0, and the 1 before names is the channel count.
        var service = new ChannelService(new[] { new LiveSourceVM() }, new[] { ethernet }, Array.Empty<CaptureSourceVM>(),
            new[] { new PresentationInputVM() }, new InlineDispatcher(), new[] { new SoldeNiaMultiStreamingVM { SelectedStreamer = new SRTStreamer(new MWriterClass()) } },
            new[] { new NetworkStatsService() }, new PresentationSourcesService(), new OnvifCameraService(), new ProgressService(), null, 1, names, new[] { camera });
        var address = new RTSPAddressState { RTSPAddress = "rtsp://127.0.0.5:554/live", Protocol = CommunicationProtocols.TCP, Advanced = "-analyzeduration 100" };

        // The input starts; the stream then finds no cloud presentation to go to.
        var error = await Assert.ThrowsAsync<Exception>(() => service.ExecuteChannelAsync(0, new Channel(0) { Name = "Bow", SelectedType = InputTypes.RTSPAddress, RTSPAddressState = address, Output = new() }));
        // The input has already been started when the streaming step throws, so the assertions
        // below can still read the input's state.
        Assert.Equal("PresentationSources is null or empty.", error.Message);
        // The parameters are built as the transport option "rtsp_transport=tcp", then a space,
        // then the Advanced text unchanged.
        Assert.Equal(("rtsp://127.0.0.5:554/live", "rtsp_transport=tcp -analyzeduration 100"), (ethernet.Address, ethernet.Parameters));

        var channel = service.GetChannel(0);
        Assert.Equal((InputTypes.RTSPAddress, "Bow"), (channel.SelectedType, names[0].ChannelName));
        // The state is a record, so `with` builds the expected value. It is the profile as given,
        // with IsInitialized set to true once it has been read back from the running input.
        Assert.Equal(address with { IsInitialized = true }, channel.RTSPAddressState);
        // The output reads back as SRT because the channel's streamer is an SRTStreamer.
        Assert.Equal(TransmissionTypes.SRT, channel.Output.TransmissionType);

        await service.StopAllAsync();
        Assert.False(ethernet.IsStarted);
        // Once everything is stopped, the channel reads back with no input type.
        Assert.Equal(InputTypes.None, service.GetChannel(0).SelectedType);

        // The transport alone, as a profile with no advanced options starts it.
        await ethernet.StartAsync("rtsp://127.0.0.5:554/live", "rtsp_transport=udp");
        Assert.Equal(address with { Protocol = CommunicationProtocols.UDP, Advanced = string.Empty, IsInitialized = true }, service.GetChannel(0).RTSPAddressState);
    }

    /// <summary>
    /// Array.ConvertAll maps each ethernet input to a fresh per-channel object, so every
    /// per-channel array has the same length as ethernet, and that length is also passed as the
    /// channel count. Presentations and cameras are used as given and may hold nulls.
    /// </summary>
    static ChannelService Service(SoldeNiaFileClass[] ethernet, PresentationInputVM[] presentations, RayfinService[] cameras) =>
        new(Array.ConvertAll(ethernet, _ => new LiveSourceVM()), ethernet, Array.Empty<CaptureSourceVM>(), presentations, new InlineDispatcher(),
            Array.ConvertAll(ethernet, _ => new SoldeNiaMultiStreamingVM { SelectedStreamer = new SRTStreamer(new MWriterClass()) }), Array.ConvertAll(ethernet, _ => new NetworkStatsService()),
            new PresentationSourcesService(), new OnvifCameraService(), new ProgressService(), null, ethernet.Length, Array.ConvertAll(ethernet, _ => new ChannelNameVM(1)), cameras);

    [Fact]
    public async Task AChannelWithNoCameraOrPresentationInputReadsBackAndStops()
    {
        var ethernet = new SoldeNiaFileClass();
        // Channel 0 has no presentation input and no camera: both entries are null.
        var service = Service(new[] { ethernet }, new PresentationInputVM[] { null }, new RayfinService[] { null });
        Assert.Equal(InputTypes.None, service.GetChannel(0).SelectedType);

        await ethernet.StartAsync("rtsp://127.0.0.5:554/live");
        await service.StopAllAsync();
        // StopAllAsync also stops an input that was started directly, not through a profile.
        Assert.False(ethernet.IsStarted);
    }

    [Fact]
    public async Task AProfileStopsTheInputsOfItsOwnChannelOnly()
    {
        // The second channel's presentation input has the lower Id.
        var presentations = new[] { new PresentationInputVM { Id = 2 }, new PresentationInputVM { Id = 1, Channel = new(0) } };
        // Two cameras, one for each of the two channels.
        var cameras = new[] { 1, 2 }.Select(i => new RayfinService(new RayfinRTSPInputVM(i), null, new RayfinIPService(), null, null, null, null, null)).ToArray();
        var service = Service(new[] { new SoldeNiaFileClass(), new SoldeNiaFileClass() }, presentations, cameras);
        // This input belongs to the second array slot but is the one being checked against channel
        // 0's profile.
        await presentations[1].StartAsync();

        // Running channel 0's profile with no input type must not stop presentations[1], which the
        // next assertion checks.
        await service.ExecuteChannelAsync(0, new Channel(0) { Name = "Bow", SelectedType = InputTypes.None, Output = new() });
        Assert.True(presentations[1].IsStarted);
    }
}
