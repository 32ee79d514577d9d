// Stand-in for the recording/capture server that the Views part calls.
// Small helpers: reading raw request bodies (the client sends JSON as text/plain) and keeping
// request paths inside the root folder.
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;

static class Helpers
{
    public static async Task<string> ReadBody(HttpRequest request)
    {
        using var reader = new StreamReader(request.Body, Encoding.UTF8);
        return await reader.ReadToEndAsync();
    }

    /// <summary>The string value of <paramref name="name"/> in a JSON object body, or null.</summary>
    public static async Task<string?> JsonField(HttpRequest request, string name)
    {
        try
        {
            return JsonNode.Parse(await ReadBody(request)) is JsonObject o
                && o[name] is JsonValue v && v.TryGetValue<string>(out var s) ? s : null;
        }
        catch (JsonException) { return null; }
    }

    /// <summary>The channel id sent as plain text, or null when it is not a number.</summary>
    public static async Task<int?> ChannelId(HttpRequest request)
        => int.TryParse((await ReadBody(request)).Trim().Trim('"'), out var id) ? id : null;

    /// <summary>The normalised full path of <paramref name="path"/> if it lies inside
    /// <paramref name="root"/> (relative paths are taken from the root), else null.</summary>
    public static string? InRoot(string root, string? path)
    {
        if (string.IsNullOrWhiteSpace(path)) return null;
        string full;
        try { full = Path.TrimEndingDirectorySeparator(Path.GetFullPath(path.Trim(), root)); }
        catch (Exception) { return null; }
        var prefix = root.EndsWith(Path.DirectorySeparatorChar) ? root : root + Path.DirectorySeparatorChar;
        return full == root || full.StartsWith(prefix, StringComparison.Ordinal) ? full : null;
    }

    public static string[] SubDirectories(string dir)
        => Directory.GetDirectories(dir).Order(StringComparer.Ordinal).ToArray();
}
