/*
 * Drives SoldeNiaRecorder through start and stop, with an MP4 writer and a path-parsing service
 * that names the channel "Bow" and the type "Videos", and checks where the file lands. The first
 * test walks the error path (no folder, then no started input) before a real start, and watches
 * CompositeRecordingTimer count. The second starts and stops through SoldeNiaRecorderVM's
 * commands, with the folder set by SCIPathSourceVM. The third checks that
 * RecordingDirectorySyncService moves the stills into the recording's folder and back.
 */
using System;
using System.IO;
using DravaFen.Features.Stills;
using DravaFen.Services;
using DravaFen.ViewModels;
using System.Threading.Tasks;
using DravaFen.Features.Recording;
using MPLATFORMLib;
using SoldeNia.Core.Interfaces;
using SoldeNia.Core.Services;
using SoldeNiaTools.DVR.Features.Encoding;
using SoldeNiaTools.Enums;
using SoldeNiaTools.SoldeNiaLive.Interfaces;
using SoldeNiaTools.SoldeNiaLive.Models;
using Xunit;

namespace Program.Tests.DravaFen;

/// <summary>
/// RecordingSelectionService's local path: its start sets the recorder's folder and starts it,
/// its stop stops it (the service itself raises WPF's CanExecuteChanged, which does not load here);
/// the recorder's view model, and the stills kept with the recording.
/// </summary>
public class RecordingTests
{
    [Fact]
    public async Task TheLocalRecorderRecordsTheStartedInputInItsFolderAndTheTimerPassesItsDuration()
    {
        ITimeSourceService time = new PCTimeSource();
        SoldeNiaFileClass input = new();
        PathParsingService parsing = new(1, () => "Bow", time, "Videos");
        SoldeNiaWriter writer = new("mp4", new MWriterClass());
        SoldeNiaRecorder recorder = new(new IPreviewInput[] { input }, Array.Empty<string>(), writer, parsing, parsing);
        CompositeRecordingTimer timer = new(recorder);
        TimeSpan duration = TimeSpan.Zero;
        timer.RecordingDurationChanged += (_, e) => duration = e;
        string error = null;
        // Error carries the message text; the handler keeps only the latest one.
        recorder.Error += (_, e) => error = e;

        await recorder.StartAsync();
        // No Directory is set yet, so the first start reports an error; its text is not checked.
        Assert.NotNull(error);
        recorder.Directory = Directory.CreateTempSubdirectory();
        await recorder.StartAsync();
        // With a folder set but the input not yet started, the recorder refuses with this message.
        Assert.Equal("No input is started.", error);

        await input.StartAsync("rtsp://127.0.0.1/bow");
        // ${channelname} becomes "Bow" and ${type} becomes "Videos" from the parsing service, so
        // the writer's mp4 extension gives Bow_Videos.mp4.
        recorder.SetFilename("${channelname}_${type}");
        string file = null;
        recorder.FileStarted += (_, e) => file = e;
        await recorder.StartAsync();

        Assert.Equal(RecordingStates.Recording, recorder.RecordingState);
        Assert.Equal(Path.Combine(recorder.Directory.FullName, "Bow_Videos.mp4"), file);
        // Polls for up to 15 seconds, because the timer reports its duration through an event
        // rather than at once.
        await Eventually.True(() => duration > TimeSpan.Zero);

        await recorder.StopAsync();
        Assert.Equal(RecordingStates.Stopped, recorder.RecordingState);
        // Stopping is expected to reset the timer's duration to zero.
        Assert.Equal(TimeSpan.Zero, timer.RecordingDuration);
    }

    [Fact]
    public async Task TheRecorderViewModelStartsAndStopsItsRecorderOnTheChannelsPathAsItsParsingFillsIt()
    {
        SoldeNiaFileClass input = new();
        await input.StartAsync("rtsp://127.0.0.1/bow");
        // Channel 2 here, which ${channel} turns into "2" in the expected file name Bow_2.mp4.
        PathParsingService parsing = new(2, () => "Bow", new PCTimeSource(), "Videos");
        SoldeNiaRecorder recorder = new(new IPreviewInput[] { input }, Array.Empty<string>(), new SoldeNiaWriter("mp4", new MWriterClass()), parsing, parsing);
        PicturePathVM stills = new(2, new PathService(parsing));
        string root = Directory.CreateTempSubdirectory().FullName;
        // The view model is not kept; the test expects that constructing it over the service, with
        // these values, is enough to give the recorder its folder root/${type} and its file
        // template.
        _ = new SCIPathSourceVM(new SCIPathSourceService(recorder, stills, null)) { BaseDirectory = new DirectoryInfo(root), DirectoryTemplate = "${type}", MediaFilenameTemplate = "${channelname}_${channel}" };
        SoldeNiaRecorderVM vm = new(2, recorder, new InlineDispatcher(), null, null);
        string file = null;
        recorder.FileStarted += (_, e) => file = e;

        // StartCmd completes asynchronously, so IsRecording is polled rather than read at once.
        vm.StartCmd.Execute(null);
        await Eventually.True(() => vm.IsRecording);
        Assert.Equal(Path.Combine(root, "Videos", "Bow_2.mp4"), file);
        // The stills path keeps the raw, unparsed templates; only the recorder's file name is
        // parsed.
        Assert.Equal(Path.Combine(root, "${type}", "${channelname}_${channel}"), stills.GetFullPathTemplate());

        vm.StopCmd.Execute(null);
        await Eventually.True(() => !vm.IsRecording);
        Assert.Equal(RecordingStates.Stopped, recorder.RecordingState);
    }

    [Fact]
    public async Task TheStillsGoToTheRecordingsFolderWhileItRecordsAndBackToTheirPathAfter()
    {
        ITimeSourceService time = new PCTimeSource();
        string root = Directory.CreateTempSubdirectory().FullName;
        SoldeNiaFileClass input = new();
        await input.StartAsync("rtsp://127.0.0.1/bow");
        PathParsingService videos = new(1, () => "Bow", time, "Videos");
        SoldeNiaRecorder recorder = new(new IPreviewInput[] { input }, Array.Empty<string>(), new SoldeNiaWriter("mp4", new MWriterClass()), videos, videos);
        PathParsingService stills = new(1, () => "Bow", time, "Stills");
        PathService stillsPath = new(stills);
        PicturePathVM stillsPathVM = new(1, stillsPath) { BaseDirectory = new DirectoryInfo(Path.Combine(root, "stills")), FilenameTemplate = "${channelname}_${type}" };
        // Its result is not kept; the test expects it to react to the recorder's start and stop on
        // its own.
        _ = new RecordingDirectorySyncService(recorder, stillsPathVM, stillsPath, stills);

        // The recording template root/dive-${channel}/${channelname} resolves to root/dive-1 for
        // channel 1, so the stills land in that folder under their own template, Bow_Stills.jpg.
        await recorder.StartAsync(Path.Combine(root, "dive-${channel}", "${channelname}"));
        Assert.Equal(Path.Combine(root, "dive-1", "Bow_Stills.jpg"), stillsPath.GetParsedPath("jpg"));

        await recorder.StopAsync();
        // After the stop, the stills path goes back to the view model's own full template.
        Assert.Equal(stillsPathVM.GetFullPathTemplate(), stillsPath.PathTemplate);
        // Only the base folder and the channel name are checked in the restored path.
        Assert.StartsWith(Path.Combine(root, "stills", "Bow"), stillsPath.GetParsedPath("jpg"));
    }
}
