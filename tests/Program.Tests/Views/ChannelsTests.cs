/*
 * Drives the channels view model of a fresh ViewsGraph against the shared host fixture, then
 * checks the result in the view model and in the folders under host.Root. Each test builds its own
 * graph, so no view state carries over between tests. The xUnit collection runs these classes one
 * at a time with the others that use the same host. The third test adds a second minimal web app
 * on another loopback address to watch closing when the capture server does not answer. The last
 * class uses a host fixture that refuses channel 2.
 */
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.Extensions.Logging;
using SoldeNiaTools.SoldeNiaLive.ViewModels;
using Xunit;

namespace Program.Tests.Views;

[Collection("DvrHost")]
public class ChannelsTests : IClassFixture<DvrHostFixture>
{
    private readonly DvrHostFixture host;

    public ChannelsTests(DvrHostFixture host) => this.host = host;

    [Fact]
    public async Task RefreshListsTheServersChannels()
    {
        var views = new ViewsGraph();

        await views.Channels.RefreshChannelsAsync(false);

        // Assert.Equal compares the two sequences in order, so the channel names must also come
        // back in this order.
        Assert.Equal(new[] { "Camera 1", "Camera 2", "Camera 3" }, views.Channels.Channels.Select(c => c.Name));
        Assert.False(views.Channels.IsLoading);
    }

    [Fact]
    public async Task RecordAllStartsEachChannelAndCloseAllStopsTheirPreviews()
    {
        var views = new ViewsGraph();

        await views.Channels.StartRecordingAsync(true);

        Assert.Equal(3, views.Channels.Channels.Count);
        // Each channel's result URL must end in "channel" plus its own id. For example, id 2 gives
        // a URL ending in "channel2".
        Assert.All(views.Channels.Channels, c => Assert.EndsWith("channel" + c.Id, c.ResultUrl));
        // Starting all three channels makes exactly one new folder under recordings, not one
        // folder per channel.
        Assert.Single(Directory.GetDirectories(Path.Combine(host.Root, "recordings")));

        views.Channels.TakeFramegrabCmd.Execute(null);
        // The framegrab command is not awaited, so the test polls until the framegrabs folder
        // holds one file per channel.
        await Eventually.True(() => Directory.Exists(Path.Combine(host.Root, "framegrabs")) && Directory.GetFiles(Path.Combine(host.Root, "framegrabs")).Length == 3);

        // The previews are kept before closing, because closing empties Channels and they could no
        // longer be reached through it.
        PreviewVM[] previews = views.Channels.Channels.Select(c => c.PreviewVM).ToArray();
        views.Channels.CloseAllChannelsCmd.Execute(null);
        await Eventually.True(() => views.Channels.Channels.Count == 0);
        Assert.All(previews, p => Assert.False(p.IsStarted));
    }

    [Fact]
    public async Task CloseAllClosesTheChannelsWhileTheCaptureServerIsUnreachable()
    {
        var views = new ViewsGraph();
        await views.Channels.RefreshChannelsAsync(true);
        // Another address, whose recorders answer that none records and whose capture server is down.
        var builder = WebApplication.CreateSlimBuilder();
        builder.WebHost.UseUrls("http://127.0.0.12:8080");
        builder.Logging.ClearProviders();
        // await using stops and disposes this app when the test ends, after the close has been
        // observed.
        await using WebApplication recorders = builder.Build();
        recorders.MapGet("/MarantzDM/Recording/GetState", () => "{}");
        await recorders.StartAsync();
        // The address is switched only after the refresh, so the channels are loaded from the main
        // host while closing talks to the new address.
        views.IPService.IPAddress = "127.0.0.12";

        views.Channels.CloseAllChannelsCmd.Execute(null);

        await Eventually.True(() => views.Channels.Channels.Count == 0);
    }
}

[Collection("DvrHost")]
public class RefusedChannelTests : IClassFixture<RefusingChannelTwoHost>
{
    [Fact]
    public async Task ARefusedChannelIsReportedAndLeftOut()
    {
        var views = new ViewsGraph();

        await views.Channels.StartRecordingAsync(true);

        // Only channels 1 and 3 remain, in that order, and the refusal of channel 2 surfaces as a
        // pending notice without the awaited start throwing.
        Assert.Equal(new[] { 1, 3 }, views.Channels.Channels.Select(c => c.Id));
        Assert.Contains("Unable to start channel 2", views.Notices.MessageQueue.Pending);
    }
}
