// Stand-in for the REST API of the Rayfin camera, a device that is not rebuilt here.
// Usage: dotnet run --project stubs/RayfinCamera -- <address>=<serial>...
// Each loopback address given is one camera, answering on the API's port (RestHelper.Port, 8080)
// from the state it keeps: its model, serial number, software versions, RTSP settings, the
// camera settings the program sends, the stills kept in its storage and whether it records. It
// streams no video, and a still is a small blank image.
using System.Net;
using System.Text.Json;
using SixLabors.ImageSharp;
using SixLabors.ImageSharp.PixelFormats;

var cameras = new Dictionary<IPAddress, Camera>();
foreach (var arg in args)
{
    var parts = arg.Split('=');
    if (parts.Length != 2 || !IPAddress.TryParse(parts[0], out var address) || !IPAddress.IsLoopback(address))
    {
        Console.Error.WriteLine("usage: RayfinCamera <loopback address>=<serial>...");
        return 2;
    }
    cameras[address] = new Camera(parts[1]);
}

var builder = WebApplication.CreateBuilder();
builder.Logging.SetMinimumLevel(LogLevel.Warning);
builder.WebHost.ConfigureKestrel(k => { foreach (var address in cameras.Keys) k.Listen(address, 8080); });
var app = builder.Build();

Camera Of(HttpContext context) => cameras[context.Connection.LocalIpAddress!];

app.MapGet("/device/model", (HttpContext c) => Of(c).Model);
app.MapGet("/device/serialnumber", (HttpContext c) => Of(c).Serial);
// The versions are JSON strings, quotes included.
app.MapGet("/app/version", (HttpContext c) => Results.Json(Of(c).AppVersion));
app.MapGet("/device/buildpropversion", (HttpContext c) => Results.Json(Of(c).BuildPropVersion));
app.MapGet("/rtsp/get", (HttpContext c) => { lock (Of(c)) return Results.Json(Of(c).Rtsp); });
app.MapPost("/rtsp/update", (HttpRequest r) => Update(r, Of(r.HttpContext).Rtsp));
app.MapGet("/camera/get", (HttpContext c) => { lock (Of(c)) return Results.Json(Of(c).Settings); });
app.MapPost("/camera/update", (HttpRequest r) => Update(r, Of(r.HttpContext).Settings));
app.MapPost("/still", () => Results.Bytes(BlankStill(), "image/jpeg"));
// A still kept in the camera's own storage: the reply names it.
app.MapPost("/still/internal", (HttpContext c) => { lock (Of(c)) return $"still{++Of(c).StillsKept}.jpg"; });
app.MapPost("/recording/start", (HttpContext c) => { Of(c).IsRecording = true; });
app.MapPost("/recording/stop", (HttpContext c) => { Of(c).IsRecording = false; });
app.MapGet("/recording/isrecording", (HttpContext c) => Results.Json(Of(c).IsRecording));

await app.StartAsync();
Console.WriteLine("RayfinCamera ready");
await app.WaitForShutdownAsync();
return 0;

// Takes the string values of a JSON object body (the program sends it as text/plain).
static async Task<IResult> Update(HttpRequest request, Dictionary<string, string> state)
{
    Dictionary<string, string>? sent;
    try
    {
        sent = await JsonSerializer.DeserializeAsync<Dictionary<string, string>>(request.Body);
    }
    catch (JsonException)
    {
        return Results.BadRequest();
    }
    if (sent is null) return Results.BadRequest();
    lock (state) foreach (var (name, value) in sent) state[name] = value;
    return Results.Ok();
}

static byte[] BlankStill()
{
    using var image = new Image<Rgb24>(160, 90);
    using var jpeg = new MemoryStream();
    image.SaveAsJpeg(jpeg);
    return jpeg.ToArray();
}

class Camera(string serial)
{
    public string Model { get; } = "Rayfin";
    public string Serial { get; } = serial;
    public string AppVersion { get; } = "4.6.0";
    public string BuildPropVersion { get; } = "4.0.2";
    public Dictionary<string, string> Rtsp { get; } = new() { ["Resolution"] = "1920x1080", ["Bitrate"] = "10000", ["VideoCodec"] = "h265" };
    public Dictionary<string, string> Settings { get; } = new();
    public int StillsKept { get; set; }
    public bool IsRecording { get; set; }
}
