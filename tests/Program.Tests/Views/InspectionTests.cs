/*
 * Covers the inspection-side view models of a fresh ViewsGraph. These include the
 * recent-inspections list loaded when the connection turns on, the notifier that posts a folder to
 * the server, and the start sequence of an inspection. They also cover the microphone, the
 * behaviour when nothing answers, and how the connection flag moves the window between slides.
 * What the server received is read back from JSON files under the host's .dvrhost folder, one file
 * per route. All classes share the DvrHost collection, so they run one at a time.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.NetworkInformation;
using System.Threading.Tasks;
using Newtonsoft.Json;
using SoldeNiaTools.Enums;
using Xunit;

namespace Program.Tests.Views;

[Collection("DvrHost")]
public class InspectionTests : IClassFixture<DvrHostFixture>
{
    private readonly DvrHostFixture host;

    public InspectionTests(DvrHostFixture host) => this.host = host;

    /// <summary>
    /// Reads a route's stored key-value pairs. For example, route setDictionary reads
    /// .dvrhost/setDictionary.json under the host root.
    /// </summary>
    private Dictionary<string, string> Kept(string route) =>
        JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(Path.Combine(host.Root, ".dvrhost", route + ".json")));

    [Fact]
    public async Task RecentInspectionsLoadOnConnectAndARemovedOneGoes()
    {
        var views = new ViewsGraph();

        // Setting IsConnected alone starts the load; no command is run.
        views.Connection.IsConnected = true;

        await Eventually.True(() => views.RecentInspections.RecentInspections.Count == 2);
        DirectoryNode first = views.RecentInspections.RecentInspections[0];
        Assert.Equal(Path.Combine(host.Root, "inspections", "dive-01"), first.GetFullPath());

        views.RecentInspections.RemoveProjectCmd.Execute(first);

        await Eventually.True(() => views.RecentInspections.RecentInspections.Count == 1);
        Assert.Equal("dive-02", views.RecentInspections.RecentInspections[0].Name);
    }

    [Fact]
    public async Task ALoadAfterAFailedOneClearsTheFailure()
    {
        var views = new ViewsGraph("127.0.0.13");
        views.Connection.IsConnected = true;
        await Eventually.True(() => views.RecentInspections.LoadingInspectionsFailed);

        views.IPService.IPAddress = "127.0.0.1";
        // Turning the connection off and on again retries the load on the corrected address, and
        // success must clear the failure flag.
        views.Connection.IsConnected = false;
        views.Connection.IsConnected = true;

        await Eventually.True(() => views.RecentInspections.RecentInspections.Count > 0);
        Assert.False(views.RecentInspections.LoadingInspectionsFailed);
    }

    /// <summary>
    /// Counts the established TCP connections from this machine to port 8088, to show that
    /// reporting leaves none open.
    /// </summary>
    private static int OpenToReports() => IPGlobalProperties.GetIPGlobalProperties().GetActiveTcpConnections()
        .Count(c => c.RemoteEndPoint.Port == 8088 && c.State == TcpState.Established);

    [Fact]
    public async Task TheServerIsToldOfTheInspectionFolder()
    {
        var views = new ViewsGraph();
        DirectoryNode dive = DirectoryNode.FromUri(Path.Combine(host.Root, "inspections", "dive-02"));
        int open = OpenToReports();

        await views.Notifier.ReportWithName(dive);
        await views.Notifier.ReportDictionary(new() { ["Diver"] = "A. Diver" });
        // Reporting with a null folder must not throw; only the following call with dive is
        // checked on disk.
        await views.Notifier.ReportConditional(null);
        await views.Notifier.ReportConditional(dive);

        Assert.Equal("dive-02", Kept("setDictionary")["ConnectionState"]);
        Assert.Equal("A. Diver", Kept("unreadable-endpoint-2")["Diver"]);
        Assert.Equal("dive-02", Kept("unreadable-endpoint-3")["ConnectionState"]);
        // There must be no more connections to port 8088 than before the reports began.
        Assert.True(OpenToReports() <= open);
    }

    [Fact]
    public async Task StartingAnInspectionStartsChannelsThenEventsThenTheMicrophone()
    {
        var views = new ViewsGraph();

        views.Inspection.StartInspectionCmd.Execute(null);

        // The microphone is the last step, so once it is connected the channels and recording
        // state are already expected in place.
        await Eventually.True(() => views.Microphone.IsAudioConnected == true, 30);
        Assert.Equal(3, views.Channels.Channels.Count);
        Assert.Equal(RecordingStates.Recording, views.Recording.RecordingState);
    }
}

[Collection("DvrHost")]
public class MicrophoneTests : IClassFixture<DvrHostFixture>
{
    [Fact]
    public async Task StartAudioPublishesTheMicrophoneToTheServer()
    {
        var views = new ViewsGraph();

        views.Microphone.StartCmd.Execute(null);

        await Eventually.True(() => views.Microphone.IsAudioConnected == true);
    }

    [Fact]
    public void ASilentSelectionIsNoAudio()
    {
        var views = new ViewsGraph();
        // A selection named Silence leaves audio unconnected as soon as the command returns, with
        // no polling needed.
        views.Microphone.SelectedMic = "Silence";

        views.Microphone.StartCmd.Execute(null);

        Assert.False(views.Microphone.IsAudioConnected);
    }
}

/// <summary>No server runs while these tests run: the collection runs one class at a time.</summary>
[Collection("DvrHost")]
public class UnansweredServerTests
{
    [Fact]
    public async Task AServerThatDoesNotAnswerLeavesEachViewInItsFailedState()
    {
        var views = new ViewsGraph();

        await views.Recording.GetClipRecording();
        views.Channels.StartStreamingCmd.Execute(null);
        views.Microphone.StartCmd.Execute(null);
        views.Directories.InitializeCmd.Execute(null);

        Assert.False(views.Recording.IsClipRecording);
        // CheckAsync reports true when it cannot reach the server, the same value a reachable host
        // gives when no stream is active.
        Assert.True(await views.StatusChecker.CheckAsync());
        await Eventually.True(() => views.Microphone.IsAudioConnected == false && views.Directories.IsInitialized);
        Assert.Empty(views.Directories.Directories);
        // The notice is posted after the commands return, so the test polls the queue for it.
        await Eventually.True(() => views.Notices.MessageQueue.Pending.Contains("The capture server is not responding."));
    }
}

[Collection("DvrHost")]
public class ConnectionTests
{
    [Fact]
    public void ConnectionStateMovesTheWindowBetweenItsSlides()
    {
        var views = new ViewsGraph();

        views.Connection.IsConnected = true;
        // The slide changes inside the IsConnected setter, since the test asserts right away
        // without waiting.
        Assert.Equal(AudioTransitionerService.InspectionSlide, views.Transitioner.ActiveSlideIndex);

        // The disconnect command both clears IsConnected and returns the window to the connection
        // slide.
        views.Connection.DisonnectCmd.Execute(null);
        Assert.False(views.Connection.IsConnected);
        Assert.Equal(AudioTransitionerService.ConnectionSlide, views.Transitioner.ActiveSlideIndex);
    }
}
