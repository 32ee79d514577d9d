/*
 * Checks how a channel's path templates, its network input, its preview and its timed stills work
 * together once they are joined. The first test expands path templates. The second starts an
 * ethernet input and checks that the preview follows it through the input monitor. It then runs
 * timed stills at rate 1 and waits for the first picture to be saved under the channel's folder.
 * The last test drops a stream and checks that the reconnection service plays it again, but leaves
 * alone a stream that was stopped on purpose.
 */
using System;
using System.IO;
using System.Net;
using System.Threading.Tasks;
using DravaFen.API.Interfaces;
using DravaFen.Features.EthernetInput;
using DravaFen.Features.Rayfin;
using DravaFen.Features.RDI;
using DravaFen.Features.Reconnection;
using DravaFen.Features.Stills;
using DravaFen.Services;
using SoldeNia.Core.Interfaces;
using SoldeNia.Core.Services;
using SoldeNiaTools.SoldeNiaLive.Interfaces;
using SoldeNiaTools.SoldeNiaLive.Models;
using SoldeNiaTools.SoldeNiaLive.Services;
using SoldeNiaTools.SoldeNiaLive.ViewModels;
using Xunit;

namespace Program.Tests.DravaFen;

/// <summary>A channel's inputs, preview, paths and timed stills as the locator joins them.</summary>
public class ChannelInputTests
{
    [Fact]
    public void PathTemplatesNameAFileAfterTheChannelAndTheTime()
    {
        // Channel 3, name "Bow" and type "Videos" are the values the ${channel}, ${channelname}
        // and ${type} tokens resolve to in this parser.
        PathService path = new(new PathParsingService(3, () => "Bow", new PCTimeSource(), "Videos")) { PathTemplate = "/dives/${channelname}/${type}/${channel}_${yyyy}_${other}" };
        // Traced: ${channelname}→Bow, ${type}→Videos, ${channel}→3, ${yyyy}→current year, while
        // the unknown ${other} stays as written. The extension passed to GetParsedPath is appended
        // after a dot. The doubled braces in the interpolated string produce a literal "${other}".
        Assert.Equal($"/dives/Bow/Videos/3_{DateTime.Now.Year}_${{other}}.mp4", path.GetParsedPath("mp4"));
        // The static Parse takes a fixed date, 2 January 2024: ${MM}→01 and ${dd}→02 are
        // zero-padded, giving "0102", while ${d}→2 is not padded.
        Assert.Equal("Clips/0102_2024_d2", PathParsingService.Parse("${type}/${MM}${dd}_${yyyy}_d${d}", new DateTime(2024, 1, 2), "Clips"));
    }

    [Fact]
    public async Task TimedStillsOfTheStartedInputAreSavedIntoTheChannelsFolder()
    {
        PCTimeSource time = new();
        SoldeNiaFileClass source = new();
        EthernetInputVM ethernet = new(2, source, null, null);
        // The ethernet input is the only input the monitor watches, and the preview and still
        // selection both consult this same monitor.
        InputMonitorService inputs = new(new IPreviewInputVM[] { ethernet });
        // Channel 2's preview is offered two inputs, and the ethernet file source is the second of
        // them. The assertion after StartAsync shows that starting the ethernet input starts this
        // preview.
        PreviewVM preview = new(new SoldeNiaPreview(2), new IPreviewInput[] { new SoldeNiaLiveSource(), source }, inputs, 2);
        RestHelper camera = new(new RayfinIPService { IPAddress = IPAddress.Parse("127.0.0.9") });
        // Three picture takers are given in this order. The test only checks that some non-empty
        // file arrives, not which taker produced it.
        PictureSourceSelectionService stills = new(new IAsyncPictureTaker[] { new RayfinStillService(camera), new FrameGrabService(preview, 2), new RayfinInternalStillService(camera) }, inputs, 2);
        PathService path = new(new PathParsingService(2, () => "Stern", time, "Stills"));
        PictureSavingService saver = new(path, new ExifService(null, () => false), time);
        RDIService rdi = new(stills, saver, path, camera);
        DirectoryInfo folder = Directory.CreateTempSubdirectory();
        // The template is set after every service holding this PathService has been built.
        // ${channelname} resolves to "Stern", which the directory assertion relies on. The
        // millisecond time token gives each still its own file name.
        path.PathTemplate = Path.Combine(folder.FullName, "${channelname}", "${HH}${mm}${ss}${fff}");
        // Continuations run asynchronously so that the test resumes off the thread that raises
        // PictureSaved.
        TaskCompletionSource<FileInfo> saved = new(TaskCreationOptions.RunContinuationsAsynchronously);
        // TrySetResult keeps only the first still, since at rate 1 more may be saved before Stop
        // is reached.
        saver.PictureSaved += (_, file) => saved.TrySetResult(file);

        await ethernet.StartAsync("rtsp://127.0.0.1/stern");
        Assert.True(preview.IsStarted);
        new RDIVM(null, rdi, path, null, 2, camera, inputs, preview) { RDIRate = 1 }.StartRDI();
        // The ten-second bound makes a pipeline that never saves a still fail the test instead of
        // hanging it.
        FileInfo still = await saved.Task.WaitAsync(TimeSpan.FromSeconds(10));
        rdi.Stop();

        Assert.Equal(Path.Combine(folder.FullName, "Stern"), still.DirectoryName);
        Assert.True(still.Length > 0);
        // Stopping the input also stops the preview that followed it.
        await ethernet.StopAsync();
        Assert.False(preview.IsStarted);
    }

    [Fact]
    public async Task ADroppedStreamIsPlayedAgainAndAStoppedOneStaysStopped()
    {
        SoldeNiaFileClass source = new();
        EthernetInputVM ethernet = new(1, source, null, null);
        // The reconnection service watches both the view model and its source, so it can tell a
        // drop from a deliberate stop.
        new InputReconnectionService(ethernet, source).Start();
        await ethernet.StartAsync("rtsp://127.0.0.1/bow");

        // Closing the source object stands in for the stream dropping on its own.
        source.ObjectClose();
        await Eventually.True(() => source.IsStarted == true, 5);
        // The stream is played again at the same address it had before the drop.
        Assert.Equal("rtsp://127.0.0.1/bow", source.Address);

        await ethernet.StopAsync();
        // The pause gives the reconnection service time to restart the source if it were going to.
        // The stopped source must still read as stopped afterwards.
        await Task.Delay(1500);
        Assert.False(source.IsStarted);
    }
}
