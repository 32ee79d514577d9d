/*
 * Builds one channel's service graph with a single named channel. It wraps that graph in a profile
 * service, backed by an auto-numbering JSON store in a fresh temp folder, and serves
 * RestProfileController over EmbedIO on port 11000. An HTTP client then reads the current profile,
 * saves a profile by name and lists the saved ones. The test checks that the channel's name comes
 * back, that the first saved profile gets Id 1 and that the list holds it.
 */
using System;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;
using DravaFen.API.Controllers;
using DravaFen.Features.Channels;
using DravaFen.Features.Clients;
using DravaFen.Features.Profiles;
using DravaFen.Features.Rayfin;
using DravaFen.Services;
using DravaFen.ViewModels;
using EmbedIO;
using MPLATFORMLib;
using EmbedIO.Sessions;
using EmbedIO.WebApi;
using Newtonsoft.Json.Linq;
using SoldeNiaTools.SoldeNiaLive.Models;
using SoldeNiaTools.SoldeNiaLive.Services;
using SoldeNiaTools.SoldeNiaLive.ViewModels;
using Xunit;

namespace Program.Tests.DravaFen;

public class ProfileApiTests
{
    [Fact]
    public async Task TheProfileApiAnswersWithTheChannelsReadBackAndNumbersWhatItKeeps()
    {
        // This name is what the GET of /api/profile is expected to report as the first channel's
        // Name.
        var channelName = new ChannelNameVM(1) { ChannelName = "Bow camera" };
        var channels = new ChannelService(new[] { new LiveSourceVM() }, new[] { new SoldeNiaFileClass() }, Array.Empty<CaptureSourceVM>(),
            new[] { new PresentationInputVM() }, new InlineDispatcher(), new[] { new SoldeNiaMultiStreamingVM(new[] { new SRTStreamer(new MWriterClass()) }, null, 1, null) }, new[] { new NetworkStatsService() },
            new PresentationSourcesService(), new OnvifCameraService(), new ProgressService(), null, 1, new[] { channelName },
            new[] { new RayfinService(new RayfinRTSPInputVM(1), null, new RayfinIPService(), null, null, null, null, null) });
        // A new GUID folder for each run keeps the store empty at the start, so the first saved
        // profile is numbered 1; the folder itself is not created here.
        var file = new FileInfo(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"), "profiles.json"));
        var profiles = new ProfileService(channels, new AutoIncrementCRUD<Profile>(file), 1);
        // As StartProfileAPI serves it.
        using WebServer server = new WebServer(HttpListenerMode.EmbedIO, "http://*:11000")
            .WithLocalSessionManager()
            .WithCors()
            .WithWebApi("/api/profile", m => m.WithController(() => new RestProfileController(profiles)));
        // RunAsync is not awaited, so the server keeps listening while the requests below run; the
        // using stops it when the method ends.
        _ = server.RunAsync();
        using var client = new HttpClient();

        JObject profile = JObject.Parse(await client.GetStringAsync("http://127.0.0.1:11000/api/profile"));
        Assert.Equal("Bow camera", (string)profile["Channels"][0]["Name"]);

        // The POST has no body, so the profile's name comes only from the last path segment.
        HttpResponseMessage saved = await client.PostAsync("http://127.0.0.1:11000/api/profile/saved/Dive", null);
        Assert.Equal(1, (int)JObject.Parse(await saved.Content.ReadAsStringAsync())["Id"]);
        Assert.Equal("Dive", (string)JArray.Parse(await client.GetStringAsync("http://127.0.0.1:11000/api/profile/saved"))[0]["Name"]);
        // Deleting the GUID folder here relies on the store having written profiles.json during
        // the save, since Directory.Delete throws on a missing folder.
        file.Directory.Delete(true);
    }
}
