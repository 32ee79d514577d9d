// Stand-in for EmbedIO: the prefixes and listener mode of a web server.
using System.Collections.Generic;

namespace EmbedIO
{
    public class WebServerOptions
    {
        internal List<string> UrlPrefixes { get; } = new();

        public HttpListenerMode Mode { get; private set; }

        /// <summary>
        /// Adds a prefix such as "http://*:8088"; HttpListener needs it to end with a slash.
        /// </summary>
        public WebServerOptions WithUrlPrefix(string urlPrefix)
        {
            UrlPrefixes.Add(urlPrefix.EndsWith('/') ? urlPrefix : urlPrefix + "/");
            return this;
        }

        public WebServerOptions WithMode(HttpListenerMode mode)
        {
            Mode = mode;
            return this;
        }
    }
}
