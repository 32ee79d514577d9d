using System;
using System.IO;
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
/// its stop stops it (the service itself raises WPF's CanExecuteChanged, which does not load here).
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
        recorder.Error += (_, e) => error = e;

        await recorder.StartAsync();
        Assert.NotNull(error);
        recorder.Directory = Directory.CreateTempSubdirectory();
        await recorder.StartAsync();
        Assert.Equal("No input is started.", error);

        await input.StartAsync("rtsp://127.0.0.1/bow");
        recorder.SetFilename("${channelname}_${type}");
        string file = null;
        recorder.FileStarted += (_, e) => file = e;
        await recorder.StartAsync();

        Assert.Equal(RecordingStates.Recording, recorder.RecordingState);
        Assert.Equal(Path.Combine(recorder.Directory.FullName, "Bow_Videos.mp4"), file);
        await Eventually.True(() => duration > TimeSpan.Zero);

        await recorder.StopAsync();
        Assert.Equal(RecordingStates.Stopped, recorder.RecordingState);
        Assert.Equal(TimeSpan.Zero, timer.RecordingDuration);
    }
}
