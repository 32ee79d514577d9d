/*
 * Checks the Nexus TCP command server and the HTTP recording controller, each wired to a recorder
 * that writes under a temporary folder. The Nexus test sends line commands over a raw TCP client
 * and checks the overlay text, the recording state and the VERSION reply. The HTTP test starts and
 * stops the recorder with POST requests and reads its state with GET. Both servers listen on a
 * port found by briefly binding a loopback listener.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Threading.Tasks;
using DravaFen.API.Controllers;
using DravaFen.Features.Nexus;
using DravaFen.Features.Recording;
using DravaFen.Services;
using EmbedIO;
using EmbedIO.Sessions;
using EmbedIO.WebApi;
using MLCHARGENLib;
using MPLATFORMLib;
using SoldeNia.Core.Interfaces;
using SoldeNia.Core.Services;
using SoldeNiaTools.DVR.Features.Encoding;
using SoldeNiaTools.SoldeNiaLive.Interfaces;
using SoldeNiaTools.SoldeNiaLive.Models;
using SoldeNiaTools.SoldeNiaLive.ViewModels;
using Xunit;

namespace Program.Tests.DravaFen;

/// <summary>
/// The Nexus server and the inspection web servers, built as the locator builds them, on a free
/// loopback port.
/// </summary>
public class InspectionServerTests
{
    private readonly string root = Directory.CreateTempSubdirectory().FullName;

    /// <summary>
    /// Binds a listener to port 0 so the system assigns a free port, reads that port and releases
    /// it for the server under test.
    /// </summary>
    private static int FreePort()
    {
        TcpListener listener = new(IPAddress.Loopback, 0);
        listener.Start();
        int port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        return port;
    }

    private SoldeNiaRecorder Recorder()
    {
        SoldeNiaFileClass input = new();
        input.StartAsync("rtsp://127.0.0.1/bow");
        PathParsingService parsing = new(1, () => "Bow", new PCTimeSource(), "Videos");
        return new SoldeNiaRecorder(new IPreviewInput[] { input }, Array.Empty<string>(), new SoldeNiaWriter("mp4", new MWriterClass()), parsing, parsing)
        {
            Directory = new DirectoryInfo(root),
        };
    }

    [Fact]
    public async Task TheNexusServerHandsWhatAClientSendsToTheChannel()
    {
        int port = FreePort();
        SoldeNiaRecorder recorder = Recorder();
        CoMLCharGenClass charGen = new();
        PreviewVM previewVM = new();
        // As StartNexus builds it.
        NexusTCPServer server = new(IPAddress.Loopback, port);
        server.Start();
        // The final argument is the version string that the VERSION command returns.
        _ = new NexusService(previewVM, new NexusRecordingService(recorder), server, new NexusOverlayer(previewVM, charGen), "4.2.0");

        using TcpClient client = new();
        await client.ConnectAsync(IPAddress.Loopback, port);
        using StreamReader reader = new(client.GetStream());
        using StreamWriter writer = new(client.GetStream()) { AutoFlush = true };

        // OVERLAY places the rest of the line as overlay text, and START starts the recorder.
        await writer.WriteLineAsync("OVERLAY Depth 12 m");
        await writer.WriteLineAsync("START");
        // The overlay text is stored in the character generator under NexusOverlayer.ItemId.
        await Eventually.True(() => recorder.IsRecording && charGen.Items.ContainsKey(NexusOverlayer.ItemId));
        Assert.Equal("Depth 12 m", charGen.Items[NexusOverlayer.ItemId]);

        await writer.WriteLineAsync("VERSION");
        // VERSION is answered with one line holding the configured version.
        Assert.Equal("4.2.0", await reader.ReadLineAsync());

        await writer.WriteLineAsync("STOP");
        await Eventually.True(() => !recorder.IsRecording);
    }

    [Fact]
    public async Task TheRecordingControllerStartsAndStopsItsRecorderOverHttp()
    {
        int port = FreePort();
        SoldeNiaRecorder recorder = Recorder();
        string started = null;
        recorder.FileStarted += (_, e) => started = e;
        // As StartInspectionWebServers serves it on port 8088.
        using WebServer server = new WebServer(o => o.WithUrlPrefix($"http://*:{port}").WithMode(HttpListenerMode.EmbedIO))
            .WithLocalSessionManager()
            .WithCors()
            .WithWebApi("/api/recording", m => m.WithController(() => new RecordingController(recorder)));
        // RunAsync is not awaited; the server keeps running until the using block disposes it.
        _ = server.RunAsync();
        using HttpClient http = new() { BaseAddress = new Uri($"http://127.0.0.1:{port}/api/recording/") };

        // A successful start request returns 204 No Content.
        Assert.Equal(HttpStatusCode.NoContent, (await http.PostAsync("start", null)).StatusCode);
        Assert.True(recorder.IsRecording);
        // The file's path starts with the recorder's Directory.
        Assert.StartsWith(root, started);
        // A GET on the base address reads "2" while recording and "0" once the recorder has
        // stopped.
        Assert.Equal("2", await http.GetStringAsync(""));

        await http.PostAsync("stop", null);
        Assert.False(recorder.IsRecording);
        Assert.Equal("0", await http.GetStringAsync(""));
    }
}
