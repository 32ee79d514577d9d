// Stand-in for the recording/capture server that the Views part calls.
// Usage: dotnet run --project stubs/DvrHost -- <folder> [--channels N] [--refuse-channel K]...
// Listens on 127.0.0.1 only, at the ports the client hard-codes; all state is kept in memory and
// all directory work is done for real inside <folder>.
using System.Net;
using System.Text.Json;
using static Helpers;

if (args.Length < 1 || args[0].StartsWith("--"))
{
    Console.Error.WriteLine("usage: DvrHost <folder> [--channels N] [--refuse-channel K]...");
    return 2;
}

var root = Path.TrimEndingDirectorySeparator(Path.GetFullPath(args[0]));
Directory.CreateDirectory(root);
int channelCount = 3;
var refused = new HashSet<int>();
for (int i = 1; i < args.Length - 1; i++)
{
    if (args[i] == "--channels") channelCount = int.Parse(args[++i]);
    else if (args[i] == "--refuse-channel") refused.Add(int.Parse(args[++i]));
}

// ---- state (guarded by `gate`) ----
var gate = new object();
var channels = Enumerable.Range(1, channelCount).ToDictionary(id => id, id => $"Camera {id}");
var recorders = channels.Keys.ToDictionary(id => id, _ => 0);   // RecordingStates: Idle=0, Waiting=1, Recording=2
var startedChannels = new HashSet<int>();
var messages = channels.Keys.ToDictionary(id => id, _ => 0);
var framegrabs = channels.Keys.ToDictionary(id => id, _ => 0);
var audioSources = new List<string>();
var maps = new Dictionary<string, Dictionary<string, string>>();
var recordingNames = new List<string>();
bool clip = false, streaming = false;
var inspectionsDir = Path.Combine(root, "inspections");
var recentInspections = Directory.Exists(inspectionsDir) ? SubDirectories(inspectionsDir).ToList() : new List<string>();
string? audioSource = null;

var builder = WebApplication.CreateBuilder();
builder.Logging.SetMinimumLevel(LogLevel.Warning);
int[] ports = [8080, 8088, 15055, 443, 56800];
builder.WebHost.ConfigureKestrel(k => { foreach (var p in ports) k.Listen(IPAddress.Loopback, p); });
var app = builder.Build();

// Route by the local port: "/x" arriving on port 8080 is matched as "/8080/x".
app.Use((ctx, next) =>
{
    ctx.Request.Path = new PathString("/" + ctx.Connection.LocalPort).Add(ctx.Request.Path);
    return next(ctx);
});
app.UseRouting();

// ---- port 8080: recording control and directory browser ----
const string rec = "/8080/MarantzDM/Recording";
app.MapGet($"{rec}/GetState", () => { lock (gate) return Results.Json(new Dictionary<int, int>(recorders)); });
app.MapGet($"{rec}/StartRecordingAll", () => { lock (gate) foreach (var id in channels.Keys) recorders[id] = refused.Contains(id) ? 0 : 2; return Results.Ok(); });
app.MapGet($"{rec}/StopRecordingAll", () => { lock (gate) foreach (var id in channels.Keys) recorders[id] = 0; return Results.Ok(); });
app.MapGet($"{rec}/StartClip", () => { lock (gate) clip = true; return Results.Ok(); });
app.MapGet($"{rec}/StopClip", () => { lock (gate) clip = false; return Results.Ok(); });
app.MapGet($"{rec}/GetClipRecord", () => { lock (gate) return clip ? Results.Ok() : Results.NotFound(); });
app.MapGet($"{rec}/GetClipWaiting", () => { lock (gate) return clip ? Results.NotFound() : Results.Ok(); });
app.MapGet($"{rec}/StartStreaming", () => { lock (gate) streaming = true; return Results.Ok(); });
app.MapPost("/8080/MarantzDM/Audio/MLive", async (HttpRequest req) =>
{
    var uri = await JsonField(req, "URI");
    if (uri is null) return Results.BadRequest();
    lock (gate) { audioSource = uri; audioSources.Add(uri); }
    return Results.Ok();
});

app.MapGet("/8080/browser/home", () =>
    Results.Json(new Dictionary<string, string[]> { ["home"] = SubDirectories(root) }));

app.MapPost("/8080/browser/directory", async (HttpRequest req) =>
{
    var sent = await JsonField(req, "Directory");
    var dir = InRoot(root, sent);
    if (sent is null || dir is null || !Directory.Exists(dir)) return Results.NotFound();
    return Results.Json(new Dictionary<string, string[]> { [sent] = SubDirectories(dir) });
});

app.MapPost("/8080/browser/directory/create", async (HttpRequest req) =>
{
    var dir = InRoot(root, await JsonField(req, "Directory"));
    if (dir is null) return Results.BadRequest();
    try { Directory.CreateDirectory(dir); }
    catch (IOException) { return Results.BadRequest(); }   // e.g. a file of that name exists
    return Results.Ok();
});

app.MapPost("/8080/browser/directory/totalcount", async (HttpRequest req) =>
{
    var dir = InRoot(root, await JsonField(req, "Directory"));
    if (dir is null || !Directory.Exists(dir)) return Results.NotFound();
    return Results.Json(new Dictionary<string, int> { ["totalCount"] = Directory.EnumerateFileSystemEntries(dir).Count() });
});

// The client posts to the relative URI "<directory-content-route>", which arrives percent-encoded
// as "/%3Cdirectory-content-route%3E"; ASP.NET Core decodes it to "/<directory-content-route>".
app.MapPost("/8080/<directory-content-route>", async (HttpRequest req) =>
{
    var sent = await ReadBody(req);
    var dir = InRoot(root, sent);
    if (dir is null || !Directory.Exists(dir)) return Results.NotFound();
    var result = new Dictionary<string, string>();   // keeps insertion order: parents first
    var pending = new Queue<(string Dir, string ParentText)>([(dir, sent)]);
    while (pending.Count > 0)
    {
        var (current, parentText) = pending.Dequeue();
        foreach (var sub in SubDirectories(current))
        {
            result[sub] = parentText;
            pending.Enqueue((sub, sub));
        }
    }
    return Results.Json(result);
});

// ---- port 8088: reported maps ----
foreach (var route in new[] { "setDictionary", "unreadable-endpoint-2", "unreadable-endpoint-3" })
{
    app.MapPost($"/8088/{route}", async (HttpRequest req) =>
    {
        Dictionary<string, string>? values;
        try { values = JsonSerializer.Deserialize<Dictionary<string, string>>(await ReadBody(req)); }
        catch (JsonException) { return Results.BadRequest(); }
        if (values is null) return Results.BadRequest();
        lock (gate)
        {
            if (!maps.TryGetValue(route, out var map)) maps[route] = map = new();
            foreach (var (k, v) in values) map[k] = v;
            Directory.CreateDirectory(Path.Combine(root, ".dvrhost"));
            File.WriteAllText(Path.Combine(root, ".dvrhost", route + ".json"),
                JsonSerializer.Serialize(map, new JsonSerializerOptions { WriteIndented = true }));
        }
        return Results.Ok();
    });
}

// ---- port 15055: capture channels ----
app.MapGet("/15055/kaptest_host", () => Results.Json(channels));

app.MapPost("/15055/post_and_start_all", async (HttpRequest req) =>
{
    var name = await JsonField(req, "filename");
    if (string.IsNullOrWhiteSpace(name) || name != Path.GetFileName(name) || name is "." or "..")
        return Results.BadRequest();
    lock (gate)
    {
        recordingNames.Add(name);
        foreach (var id in channels.Keys) recorders[id] = refused.Contains(id) ? 0 : 2;
    }
    Directory.CreateDirectory(Path.Combine(root, "recordings", name));
    return Results.Json(channels);
});

app.MapPost("/15055/post_start_channel", async (HttpRequest req) =>
{
    var id = await ChannelId(req);
    if (id is not int c || !channels.ContainsKey(c) || refused.Contains(c)) return Results.StatusCode(500);
    lock (gate) startedChannels.Add(c);
    return Results.Json($"rtsp://127.0.0.1:8554/channel{c}");
});

app.MapPost("/15055/send_msg", async (HttpRequest req) =>
{
    var id = await ChannelId(req);
    if (id is not int c || !channels.ContainsKey(c)) return Results.NotFound();
    lock (gate) messages[c]++;
    return Results.Ok();
});

app.MapPost("/15055/framegrab", async (HttpRequest req) =>
{
    var id = await ChannelId(req);
    if (id is not int c || !channels.ContainsKey(c)) return Results.NotFound();
    int n;
    lock (gate) n = ++framegrabs[c];
    // The real server writes an image from its camera; no device is available here.
    Directory.CreateDirectory(Path.Combine(root, "framegrabs"));
    await File.WriteAllTextAsync(Path.Combine(root, "framegrabs", $"channel{c}-{n}.txt"), DateTime.UtcNow.ToString("O") + "\n");
    return Results.Ok();
});

// ---- port 443 (plain HTTP): inspections ----
app.MapGet("/443/api/recent-inspections", () => { lock (gate) return Results.Json(recentInspections.ToArray()); });

app.MapPost("/443/api/remove-inspection", async (HttpRequest req) =>
{
    var sent = await JsonField(req, "inspection_directory");
    if (sent is null) return Results.BadRequest();
    string Norm(string p) { try { return Path.TrimEndingDirectorySeparator(Path.GetFullPath(p)); } catch (Exception) { return p; } }
    lock (gate)
    {
        var index = recentInspections.FindIndex(p => p == sent || Norm(p) == Norm(sent));
        if (index < 0) return Results.NotFound();
        recentInspections.RemoveAt(index);
    }
    return Results.Ok();
});

// ---- port 56800: stream status ----
app.MapGet("/56800/ReadActiveStreams", () => { lock (gate) return Results.Json(streaming); });

await app.StartAsync();
Console.WriteLine("DvrHost ready");
await app.WaitForShutdownAsync();
return 0;
