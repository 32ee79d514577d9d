/*
 * Checks grid mode, in which two or four channels are recorded, grabbed, previewed and laid out as
 * one. A CompositeRecorder starts, splits and stops several SoldeNiaRecorders together and reports
 * each file as a "Channel,<n>,<event>,<path>" line. A CompositeFramegrabber saves one still per
 * channel, and GridPathSourceService feeds the folder and file templates for a synchronized
 * recording. GridMixerService tiles the started previews, GridPathSourceVM pushes still and
 * recording templates to started cameras, and PriorityVideoService leaves grid mode when one
 * channel is chosen. Each test gets its own temporary root folder, because xUnit creates a new
 * class instance for every test.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using DravaFen.Features.Grid;
using DravaFen.Features.Rayfin;
using DravaFen.Features.RDI;
using DravaFen.Features.Recording;
using DravaFen.Features.Stills;
using DravaFen.Models;
using DravaFen.Services;
using DravaFen.ViewModels;
using MPLATFORMLib;
using SoldeNia.Core.Interfaces;
using SoldeNia.Core.Services;
using SoldeNiaTools.DVR.Features.Encoding;
using SoldeNiaTools.Enums;
using SoldeNiaTools.SoldeNiaLive.Interfaces;
using SoldeNiaTools.SoldeNiaLive.Models;
using SoldeNiaTools.SoldeNiaLive.ViewModels;
using Xunit;

namespace Program.Tests.DravaFen;

/// <summary>
/// Grid mode over two or four channels joined as the locator joins them.
/// </summary>
public class GridTests
{
    /// <summary>
    /// One clock, shared by every path parser in a test, so that timestamp tokens agree across
    /// channels.
    /// </summary>
    private readonly ITimeSourceService time = new PCTimeSource();
    private readonly string root = Directory.CreateTempSubdirectory().FullName;

    /// <summary>
    /// A preview started on a fresh file source, so that the mixer and the frame grabbers treat it
    /// as started.
    /// </summary>
    private static SoldeNiaPreview StartedPreview(int channel)
    {
        SoldeNiaPreview preview = new(channel);
        preview.Start(new SoldeNiaFileClass());
        return preview;
    }

    /// <summary>
    /// A recorder for one channel. Its parser names the channel "Cam" followed by the channel
    /// number, and the same parser serves both of the recorder's path arguments. Of its two inputs,
    /// only the second is started, with a per-channel address.
    /// </summary>
    private SoldeNiaRecorder Recorder(int channel)
    {
        SoldeNiaFileClass input = new();
        input.StartAsync("rtsp://127.0.0.1/" + channel);
        PathParsingService parsing = new(channel, () => "Cam" + channel, time, "Videos");
        return new SoldeNiaRecorder(new IPreviewInput[] { new SoldeNiaFileClass(), input }, Array.Empty<string>(), new SoldeNiaWriter("mp4", new MWriterClass()), parsing, parsing);
    }

    [Fact]
    public async Task CompositeRecorderStartsSplitsAndStopsEveryChannelAsOne()
    {
        SoldeNiaRecorder[] recorders = { Recorder(1), Recorder(2) };
        CompositeRecorder composite = new(recorders);
        ConcurrentQueue<string> events = new();
        // Each event is a "Channel,<number>,<event>,<path>" line, as the Contains checks below
        // spell out.
        composite.OnFileEvent += (_, e) => events.Enqueue(e);
        // One template serves every recorder, and each expands ${channelname} with its own parser,
        // giving Cam1/dive.mp4 and Cam2/dive.mp4 under the root.
        composite.SetFilename(Path.Combine(root, "${channelname}", "dive"));

        await composite.StartAsync();
        Assert.Equal(RecordingStates.Started, composite.RecordingState);
        Assert.All(recorders, r => Assert.True(r.IsRecording));
        // Files start asynchronously, one event per channel.
        await Eventually.True(() => events.Count == 2);
        Assert.Contains($"Channel,2,File Started,{Path.Combine(root, "Cam2", "dive")}.mp4", events);

        composite.SetFilename(Path.Combine(root, "${channelname}", "part2"));
        // Split starts new files under the template set just before it, so channel 1 reports "File
        // Split" with Cam1/part2.mp4.
        composite.Split();
        Assert.Contains($"Channel,1,File Split,{Path.Combine(root, "Cam1", "part2")}.mp4", events);
        Assert.True(Directory.Exists(Path.Combine(root, "Cam2")));

        await composite.StopAsync();
        Assert.Equal(RecordingStates.Stopped, composite.RecordingState);
        Assert.All(recorders, r => Assert.False(r.IsRecording));
        // The completed file is the last one started, part2, not the first name, dive.
        Assert.Contains($"Channel,2,File Completed,{Path.Combine(root, "Cam2", "part2")}.mp4", events);
        // One state per recorder, keyed in a dictionary.
        Assert.Equal(new[] { RecordingStates.Stopped, RecordingStates.Stopped }, composite.GetRecordingStates().Values);
    }

    [Fact]
    public async Task CompositeFramegrabberSavesOneStillPerChannel()
    {
        // Each channel pairs a frame grabber on its own started preview with its own parser, named
        // Cam<c> and typed "Stills".
        var channels = new[] { 1, 2 }.Select(c => (new FrameGrabService(new PreviewVM(StartedPreview(c), c), c), (IPathParsingService)new PathParsingService(c, () => "Cam" + c, time, "Stills"))).ToList();
        // The saver's own PathService uses channel 0 and a literal "${channelname}" name. The file
        // names checked below show the channel parsers' names, not this one.
        PathService sample = new(new PathParsingService(0, () => "${channelname}", time, "Videos"));
        CompositeFramegrabber framegrabber = new(channels, time, new PictureSavingService(sample, new ExifService(null, () => false), time), Array.Empty<RDIVM>(), new List<PathService>())
        {
            // Traced for channel 1: the year folder, then "Cam1_Stills" plus ".jpg".
            PathTemplate = Path.Combine(root, "${yyyy}", "${channelname}_${type}"),
        };
        ConcurrentBag<string> taken = new();
        framegrabber.FramegrabTaken += (_, e) => taken.Add(e);

        // One call takes a still on every channel, so two files are expected.
        framegrabber.TakeFramegrab();

        await Eventually.True(() => taken.Count == 2);
        string year = DateTime.Now.ToString("yyyy");
        // Order() gives a fixed sequence, since the two stills are saved concurrently.
        Assert.Equal(new[] { "Cam1_Stills.jpg", "Cam2_Stills.jpg" }, Directory.GetFiles(Path.Combine(root, year)).Select(Path.GetFileName).Order());
    }

    [Fact]
    public async Task GridRecordingRecordsEveryChannelIntoOneDatedFolderAndTakesItsStills()
    {
        SoldeNiaRecorder[] recorders = { Recorder(1), Recorder(2) };
        var channels = new[] { 1, 2 }.Select(c => (new FrameGrabService(new PreviewVM(StartedPreview(c), c), c), (IPathParsingService)new PathParsingService(c, () => "Cam" + c, time, "Stills"))).ToList();
        PathService sample = new(new PathParsingService(0, () => "${channelname}", time, "Videos"));
        CompositeFramegrabber framegrabber = new(channels, time, new PictureSavingService(sample, new ExifService(null, () => false), time), Array.Empty<RDIVM>(), new List<PathService>());
        GridPathSourceService paths = new(sample);
        // The synchronized recording joins the composite recorder, the shared path service, the
        // grid path source, the clock and the frame grabber behind one view model.
        GridRecordingVM vm = new(new SyncRecordingService(new CompositeRecorder(recorders), sample, paths, time, null, framegrabber, null), null, new InlineDispatcher(), 0);
        paths.SetBaseDirectory(new DirectoryInfo(root));
        // A folder named after the start time to the second.
        paths.SetDirectoryTemplate("DATA_${yyyy}${MM}${dd}${HH}${mm}${ss}");
        // Traced: a time stamp, then "@", then the channel name, giving names ending "@Cam1.mp4".
        paths.SetMediaFilenameTemplate("${HH}${mm}${ss}${fff}@${channelname}");

        ConcurrentBag<string> files = new();
        foreach (SoldeNiaRecorder recorder in recorders) recorder.FileStarted += (_, e) => files.Add(e);

        vm.StartCmd.Execute(null);
        await Eventually.True(() => vm.IsRecording && files.Count == 2);
        // Exactly one dated folder is created, and both channels' files go into it.
        string folder = Assert.Single(Directory.GetDirectories(root));
        Assert.All(files, f => Assert.Equal(folder, Path.GetDirectoryName(f)));
        // The last nine characters, for example "@Cam1.mp4", are compared, so the time stamp in
        // front is ignored.
        Assert.Equal(new[] { "@Cam1.mp4", "@Cam2.mp4" }, files.Select(f => f[^9..]).Order());

        vm.TakeFramegrabsCmd.Execute(null);
        // Stills taken during the recording go into the recording's own folder.
        await Eventually.True(() => Directory.GetFiles(folder, "*.jpg").Length == 2);
        // Taking stills does not create another folder.
        Assert.Single(Directory.GetDirectories(root));

        // A recording stops even after its folder setting is cleared.
        paths.SetBaseDirectory(null);
        vm.StopCmd.Execute(null);
        await Eventually.True(() => !vm.IsRecording);
        Assert.All(recorders, r => Assert.False(r.IsRecording));
    }

    [Theory]
    [InlineData(2, "w=0.5 h=1 x=-0.25 y=0", "x=0.25 y=0")]
    [InlineData(4, "w=0.5 h=0.5 x=-0.25 y=0.25", "x=0.25 y=0.25", "x=-0.25 y=-0.25", "x=0.25 y=-0.25")]
    public void GridMixerTilesTheStartedPreviewsRowByRow(int count, params string[] tiles)
    {
        List<SoldeNiaPreview> previews = Enumerable.Range(1, count).Select(StartedPreview).ToList();
        previews.Add(new SoldeNiaPreview(9));
        GridMixerService service = new(previews);
        // The mixer is a private field, read by reflection so that its streams and scene can be
        // checked.
        MMixerClass mixer = (MMixerClass)typeof(GridMixerService).GetField("mixer", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(service);

        service.Preview();

        Assert.Equal(previews.Take(count).Select(p => p.GetSource()), mixer.Streams.Select(s => s.Source));
        // Zip pairs each expected fragment with a scene element in order. For two tiles each is
        // half-width and full-height at x = -0.25 and x = 0.25. For four, the top row is at y =
        // 0.25 and the bottom row at y = -0.25, filled left to right.
        Assert.All(tiles.Zip(mixer.Scene.Elements), t => Assert.Contains(t.First, t.Second.Props));
        Assert.True(mixer.IsPreviewEnabled);

        // A second Preview call toggles it off: the streams are removed and preview is disabled.
        service.Preview();
        Assert.Empty(mixer.Streams);
        Assert.False(mixer.IsPreviewEnabled);
    }

    [Fact]
    public async Task GridPathSourceReachesTheTemplatesOfEveryStartedCamera()
    {
        RayfinIPService ip = new() { IPAddress = System.Net.IPAddress.Parse("127.0.0.9") };
        RestHelper rest = new(ip);
        LaserSettingsVM laser = new(rest, new InlineDispatcher());
        RayfinService[] cameras = Enumerable.Range(1, 2).Select(i => new RayfinService(new RayfinRTSPInputVM(i), new RayfinControlVM(new InlineDispatcher(), null, rest, i), ip,
            new AuxDevicesVM(rest, 0, laser), new AuxDevicesVM(rest, 1, laser), new LEDSettingsVM(rest), laser, new RayfinFileVM(new RayfinFileService(rest), null))).ToArray();
        // Only the first camera's input is marked started.
        cameras[0].RayfinInput.IsStarted = true;
        PathService sample = new(new PathParsingService(0, () => "${channelname}", time, "Videos"));
        GridPathSourceVM vm = new(new GridPathSourceService(sample), null, null, null, cameras);

        // Setting the base directory alone writes the default templates into the shared path
        // service: a "DATA_" folder stamped to the millisecond, and a file named with the same
        // stamp, "@" and the channel name.
        vm.BaseDirectory = new DirectoryInfo(root);
        Assert.Equal(Path.Combine(root, "DATA_${yyyy}${MM}${dd}${HH}${mm}${ss}${fff}", "${yyyy}${MM}${dd}${HH}${mm}${ss}${fff}@${channelname}"), sample.PathTemplate);

        vm.StillDirectory = "Stills_${yyyy}";
        // A changed still folder is held back, flagged as needing a refresh, until ApplySettings
        // runs.
        Assert.True(vm.IsRefreshRequired);
        vm.ApplySettings();

        RayfinFileService started = cameras[0].RayfinfileVM.RayfinFileService;
        // The started camera receives the new still folder together with the default still file
        // and synchronized recording folder templates.
        Assert.Equal(("Stills_${yyyy}", "${HH}${mm}${ss}.${fff}", "Recording_SYNC_${yyyy}-${MM}-${dd}"), (started.StillDirectoryTemplate, started.StillFilenameTemplate, started.RecordingDirectoryTemplate));
        // The camera whose input is not started is left untouched, with its template still null.
        Assert.Null(cameras[1].RayfinfileVM.RayfinFileService.StillDirectoryTemplate);
        Assert.False(vm.IsRefreshRequired);
    }

    [Fact]
    public async Task ChoosingAChannelInTheGridShowsItLargeAndLeavesGridMode()
    {
        GlobalSettingsVM settings = new(Array.Empty<PresentationInputVM>(), Array.Empty<SoldeNiaMultiStreamingVM>(), Array.Empty<SoldeNiaWriter>(), Array.Empty<PreviewVM>(), Array.Empty<SoldeNiaRecorder>(), new InlineDispatcher(), 2) { IsGridLayout = true };
        PriorityVideo[] videos = { new() { ID = 1 }, new() { ID = 2, PreviewVM = new PreviewVM(StartedPreview(2), 2) } };
        PriorityVideoService service = new(videos, settings, null, new InlineDispatcher());
        // Before any choice, the first video has priority.
        Assert.Same(videos[0], service.PriorityVideo);

        // An argument that matches no video's preview changes neither the priority video nor the
        // grid setting.
        service.SetPriorityVideoCmd.Execute(new object());
        Assert.Same(videos[0], service.PriorityVideo);
        Assert.True(settings.IsGridLayout);

        // Passing the second video's PreviewVM makes it the priority video, which then turns grid
        // layout off.
        service.SetPriorityVideoCmd.Execute(videos[1].PreviewVM);
        Assert.Same(videos[1], service.PriorityVideo);
        await Eventually.True(() => !settings.IsGridLayout);
    }
}
