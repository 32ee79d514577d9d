/*
 * Checks that applying saved settings to GlobalSettingsVM spreads its flags to every channel's
 * recorder, stream, input and preview. It also checks that the priority-mode command clears the
 * grid layout. A second test checks that SCIPathSourceVM and SCIPathSourceService keep their
 * templates and base folder in step in both directions and after a restore.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using DravaFen.Features.Recording;
using DravaFen.Services;
using DravaFen.ViewModels;
using SoldeNiaTools.DVR.Features.Encoding;
using SoldeNiaTools.SoldeNiaLive.ViewModels;
using Xunit;

namespace Program.Tests.DravaFen;

public class SettingsTests
{
    [Fact]
    public async Task GlobalFlagsReachEveryChannelAndARestoreAndTheModeCommandsSetThem()
    {
        var inputs = new[] { new PresentationInputVM(), new PresentationInputVM() };
        var streams = new[] { new SoldeNiaMultiStreamingVM(), new SoldeNiaMultiStreamingVM() };
        var writers = new[] { new SoldeNiaWriter(), new SoldeNiaWriter() };
        var previews = new[] { new PreviewVM(), new PreviewVM() };
        var recorders = new[] { new SoldeNiaRecorder(), new SoldeNiaRecorder() };
        // Two of each per-channel object, matching the channel count of 2 passed last.
        var settings = new GlobalSettingsVM(inputs, streams, writers, previews, recorders, new InlineDispatcher(), 2);

        settings.RestartOnFailure = true;
        // The copy passed in plays the part of saved settings; only its values are read.
        await settings.ApplySettingsAsync(new GlobalSettingsVM
        {
            StreamOnOpen = true,
            IgnoreAccessCode = true,
            IsSoftwareFallbackEnabled = true,
            RestartOnFailure = true,
            DownscaleInspectorOutput = false,
            IsGridLayout = true,
        });

        Assert.All(recorders, r => Assert.True(r.RestartOnFailure));
        // StreamOnOpen on the global settings shows up as StreamOnStart on each stream.
        Assert.All(streams, s => Assert.True(s.StreamOnStart));
        Assert.All(inputs, i => Assert.True(i.IgnoreAccessCode));
        Assert.All(previews, p => Assert.True(p.IsSoftwareFallbackEnabled));
        Assert.False(settings.DownscaleInspectorOutput);
        Assert.True(settings.IsGridLayout);

        // RunContinuationsAsynchronously keeps the awaiting test code from running inside the
        // PropertyChanged handler.
        var priority = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
        settings.PropertyChanged += (_, e) => { if (e.PropertyName == nameof(GlobalSettingsVM.IsGridLayout)) priority.TrySetResult(settings.IsGridLayout); };
        settings.ToPriorityModeCmd.Execute(null);
        // The command is expected to set IsGridLayout to false; if no change arrives, the
        // 10-second wait ends the test with a timeout.
        Assert.False(await priority.Task.WaitAsync(TimeSpan.FromSeconds(10)));
    }

    [Fact]
    public async Task SCIPathTemplatesReachThePathServiceAndARestoreToo()
    {
        var service = new SCIPathSourceService();
        var path = new SCIPathSourceVM(service);
        // The view model starts out with the service's directory template.
        Assert.Equal(path.DirectoryTemplate, service.DirectoryTemplate);

        path.MediaFilenameTemplate = "${HH}${mm}";
        var folder = new DirectoryInfo(Path.GetTempPath());
        // Set on the service side; the view model is expected to expose the very same
        // DirectoryInfo instance.
        service.SetBaseDirectory(folder);
        Assert.Equal("${HH}${mm}", service.MediaFilenameTemplate);
        Assert.Same(folder, path.BaseDirectory);

        var saved = new DirectoryInfo(Path.Combine(Path.GetTempPath(), "dives"));
        await path.ApplySettingsAsync(new SCIPathSourceVM { BaseDirectory = saved, DirectoryTemplate = "${yyyy}", MediaFilenameTemplate = "${ss}" });

        // Compared by FullName rather than by instance.
        Assert.Equal(saved.FullName, service.BaseDirectory.FullName);
        Assert.Equal("${yyyy}", service.DirectoryTemplate);
        Assert.Equal("${ss}", service.MediaFilenameTemplate);
    }
}
