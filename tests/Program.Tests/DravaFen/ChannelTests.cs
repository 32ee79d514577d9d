using System;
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
        var service = new ChannelService(new[] { new LiveSourceVM() }, new[] { ethernet }, Array.Empty<CaptureSourceVM>(),
            new[] { new PresentationInputVM() }, new InlineDispatcher(), new[] { new SoldeNiaMultiStreamingVM { SelectedStreamer = new SRTStreamer(new MWriterClass()) } },
            new[] { new NetworkStatsService() }, new PresentationSourcesService(), new OnvifCameraService(), new ProgressService(), null, 1, names, new[] { camera });
        var address = new RTSPAddressState { RTSPAddress = "rtsp://127.0.0.5:554/live", Protocol = CommunicationProtocols.TCP, Advanced = "-analyzeduration 100" };

        // The input starts; the stream then finds no cloud presentation to go to.
        var error = await Assert.ThrowsAsync<Exception>(() => service.ExecuteChannelAsync(0, new Channel(0) { Name = "Bow", SelectedType = InputTypes.RTSPAddress, RTSPAddressState = address, Output = new() }));
        Assert.Equal("PresentationSources is null or empty.", error.Message);
        Assert.Equal(("rtsp://127.0.0.5:554/live", "rtsp_transport=tcp -analyzeduration 100"), (ethernet.Address, ethernet.Parameters));

        var channel = service.GetChannel(0);
        Assert.Equal((InputTypes.RTSPAddress, "Bow"), (channel.SelectedType, names[0].ChannelName));
        Assert.Equal(address with { IsInitialized = true }, channel.RTSPAddressState);
        Assert.Equal(TransmissionTypes.SRT, channel.Output.TransmissionType);

        await service.StopAllAsync();
        Assert.False(ethernet.IsStarted);
        Assert.Equal(InputTypes.None, service.GetChannel(0).SelectedType);
    }
}
