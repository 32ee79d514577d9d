/*
 * Runs the recording, clip and status-notice flows through a fresh ViewsGraph against the host
 * fixture. Recording is started through the events view model and stopped through
 * RecordingService, and the state-polling event is checked in between. Clip state follows the
 * channel commands, and the status checker's answer flips once a stream is active.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using SoldeNiaTools.Enums;
using Xunit;

namespace Program.Tests.Views;

[Collection("DvrHost")]
public class RecordingTests : IClassFixture<DvrHostFixture>
{
    [Fact]
    public async Task RecordingStartsAndStopsOnAllRecordersWithStatePolling()
    {
        var views = new ViewsGraph();
        views.Connection.IsConnected = true;
        Dictionary<int, RecordingStates> polled = null;
        // The states are copied, so the asserted values are those of a single poll.
        views.Recording.RecordingStateUpdated += (_, states) => polled = new(states);

        await views.Events.StartRecordingAsync();
        Assert.Equal(RecordingStates.Recording, views.Recording.RecordingState);
        await Eventually.True(() => polled is not null);
        Assert.All(polled.Values, state => Assert.Equal(RecordingStates.Recording, state));
        Assert.Contains("Recording", views.Events.Events.First());

        await views.Recording.StopRecording();
        // StopRecording returns with the state Waiting; only a later poll moves it on to Idle.
        Assert.Equal(RecordingStates.Waiting, views.Recording.RecordingState);
        await Eventually.True(() => views.Recording.RecordingState == RecordingStates.Idle);
        Assert.False(views.Recording.IsRecording);
        Assert.Empty(views.Notices.MessageQueue.Pending);
    }

    [Fact]
    public async Task ClipStateFollowsClipStartAndStop()
    {
        var views = new ViewsGraph();

        views.Channels.StartClipCmd.Execute(null);
        await Eventually.True(() => views.Recording.IsClipRecording == true);

        views.Channels.StopClipCmd.Execute(null);
        await Eventually.True(() => views.Recording.IsClipRecording == false);
    }

    [Fact]
    public async Task ServerStatusNoticeShowsOnlyWhileNoStreamIsActive()
    {
        var views = new ViewsGraph();

        Assert.True(await views.StatusChecker.CheckAsync());

        views.Channels.StartStreamingCmd.Execute(null);
        // The test uses a fixed one-second pause rather than polling, because the value asserted
        // is CheckAsync's own return.
        await Task.Delay(1000);
        Assert.False(await views.StatusChecker.CheckAsync());
        Assert.Empty(views.Notices.MessageQueue.Pending);
    }
}
