// Stand-in for EmbedIO's WebServer: a small web server handing on to System.Net.HttpListener.
// Each request goes through the modules in the order they were added, under the base route each
// was added with, until one answers it; a request no module answers gets 404.
using System;
using System.Collections.Generic;
using System.Net;
using System.Threading;
using System.Threading.Tasks;

namespace EmbedIO
{
    public class WebServer : IDisposable
    {
        private readonly HttpListener listener = new();
        private readonly List<(string BaseRoute, Func<HttpListenerContext, string, Task<bool>> Handle)> modules = new();

        public WebServer(Action<WebServerOptions> configure)
        {
            var options = new WebServerOptions();
            configure(options);
            foreach (string prefix in options.UrlPrefixes)
                listener.Prefixes.Add(prefix);
        }

        public WebServer(HttpListenerMode mode, string urlPrefix)
            : this(o => o.WithUrlPrefix(urlPrefix).WithMode(mode))
        {
        }

        /// <summary>
        /// Adds a module: handle gets the request and its path below baseRoute, and tells whether it
        /// answered.
        /// </summary>
        internal WebServer WithModule(string baseRoute, Func<HttpListenerContext, string, Task<bool>> handle)
        {
            modules.Add((baseRoute.TrimEnd('/'), handle));
            return this;
        }

        /// <summary>
        /// Listens until the token is cancelled or the server is disposed.
        /// </summary>
        public async Task RunAsync(CancellationToken cancellationToken = default)
        {
            listener.Start();
            using CancellationTokenRegistration registration = cancellationToken.Register(listener.Stop);
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = await listener.GetContextAsync().ConfigureAwait(false);
                }
                catch (Exception) when (!listener.IsListening)
                {
                    return;
                }
                _ = HandleAsync(context);
            }
        }

        public void Dispose() => listener.Close();

        private async Task HandleAsync(HttpListenerContext context)
        {
            try
            {
                string path = context.Request.Url.AbsolutePath;
                foreach (var module in modules)
                {
                    if (path != module.BaseRoute && !path.StartsWith(module.BaseRoute + "/", StringComparison.Ordinal))
                        continue;
                    string below = path.Length > module.BaseRoute.Length ? path.Substring(module.BaseRoute.Length) : "/";
                    if (await module.Handle(context, below).ConfigureAwait(false))
                        return;
                }
                context.Response.StatusCode = (int)HttpStatusCode.NotFound;
            }
            catch (Exception e)
            {
                context.Response.StatusCode = (int)HttpStatusCode.InternalServerError;
                byte[] message = System.Text.Encoding.UTF8.GetBytes(e.GetBaseException().Message);
                await context.Response.OutputStream.WriteAsync(message).ConfigureAwait(false);
            }
            finally
            {
                context.Response.Close();
            }
        }
    }
}
