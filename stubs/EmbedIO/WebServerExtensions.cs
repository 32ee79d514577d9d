// Stand-in for EmbedIO's With* calls on a web server: CORS, Web API modules and static folders.
using System;
using System.IO;
using System.Net;
using System.Threading.Tasks;
using EmbedIO.WebApi;

namespace EmbedIO
{
    public static class WebServerExtensions
    {
        /// <summary>
        /// Lets any origin call the server: every answer carries the CORS headers, and a preflight
        /// OPTIONS request is answered at once.
        /// </summary>
        public static WebServer WithCors(this WebServer server) => server.WithModule("/", (context, _) =>
        {
            context.Response.AddHeader("Access-Control-Allow-Origin", "*");
            if (context.Request.HttpMethod != "OPTIONS")
                return Task.FromResult(false);
            context.Response.AddHeader("Access-Control-Allow-Methods", "GET, POST, PUT, PATCH, DELETE, OPTIONS");
            context.Response.AddHeader("Access-Control-Allow-Headers", context.Request.Headers["Access-Control-Request-Headers"] ?? "*");
            context.Response.StatusCode = (int)HttpStatusCode.NoContent;
            return Task.FromResult(true);
        });

        public static WebServer WithWebApi(this WebServer server, string baseRoute, Action<WebApiModule> configure)
        {
            var module = new WebApiModule();
            configure(module);
            return server.WithModule(baseRoute, module.HandleAsync);
        }

        /// <summary>
        /// Serves the files under fileSystemPath (index.html for a folder) while it exists.
        /// </summary>
        public static WebServer WithStaticFolder(this WebServer server, string baseRoute, string fileSystemPath, bool isImmutable)
            => server.WithModule(baseRoute, async (context, path) =>
            {
                string root = Path.GetFullPath(fileSystemPath);
                string file = Path.GetFullPath(Path.Combine(root, Uri.UnescapeDataString(path).TrimStart('/')));
                if (Directory.Exists(file))
                    file = Path.Combine(file, "index.html");
                if (!file.StartsWith(root, StringComparison.Ordinal) || !File.Exists(file))
                    return false;
                if (isImmutable)
                    context.Response.AddHeader("Cache-Control", "max-age=31536000, immutable");
                await using FileStream stream = File.OpenRead(file);
                context.Response.ContentLength64 = stream.Length;
                await stream.CopyToAsync(context.Response.OutputStream).ConfigureAwait(false);
                return true;
            });
    }
}
