using System;
using System.Net;
using System.Collections.Generic;
using System.Globalization;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace DravaFen.Features.Rayfin
{
    /// <summary>
    /// Calls the camera's REST API over HTTP. A camera that does not answer in time, or at all,
    /// gives null.
    /// </summary>
    public class RestHelper
    {
        /// <summary>The port of the camera's REST API.</summary>
        public const int Port = 8080;

        private static readonly HttpClient Http = new();
        private readonly RayfinIPService ipService;

        public RestHelper(RayfinIPService ipService)
        {
            this.ipService = ipService;
        }

        /// <summary>Reads a route of the given camera: a string is the reply's text, anything else is read from JSON.</summary>
        public static async Task<T> RestGetAsync<T>(IPAddress ip, string route, int timeout)
        {
            using var response = await RestGetResponseAsync(ip, route, timeout);
            if (response?.IsSuccessStatusCode != true)
            {
                return default;
            }
            var text = await response.Content.ReadAsStringAsync();
            return typeof(T) == typeof(string) ? (T)(object)text : JsonConvert.DeserializeObject<T>(text);
        }

        public static Task<HttpResponseMessage> RestGetResponseAsync(IPAddress ip, string route, int timeout)
            => SendAsync(() => new HttpRequestMessage(HttpMethod.Get, GetUri(ip, route)), timeout);

        /// <summary>Reads a route of this channel's camera.</summary>
        public Task<T> RestGetAsync<T>(string route, int timeout) => RestGetAsync<T>(ipService.IPAddress, route, timeout);

        /// <summary>Posts to a route of this channel's camera.</summary>
        public Task<HttpResponseMessage> RestPostAsync(string route, HttpContent content, int timeout)
            => SendAsync(() => new HttpRequestMessage(HttpMethod.Post, GetUri(ipService.IPAddress, route)) { Content = content }, timeout);

        /// <summary>Sends one camera setting, for example "ISO" 400; true when the camera took it.</summary>
        public async Task<bool> SetCameraAsync(string name, object value)
        {
            var settings = new Dictionary<string, string> { { name, Convert.ToString(value, CultureInfo.InvariantCulture) } };
            using var response = await RestPostAsync("/camera/update", new StringContent(JsonConvert.SerializeObject(settings)), 5000);
            return response?.IsSuccessStatusCode == true;
        }

        private static Uri GetUri(IPAddress ip, string route) => new($"http://{ip}:{Port}{route}");

        /// <summary>A camera with no address yet (its URI has no host) answers as one that does not answer.</summary>
        private static async Task<HttpResponseMessage> SendAsync(Func<HttpRequestMessage> request, int timeout)
        {
            using var cancel = new CancellationTokenSource(timeout);
            try
            {
                return await Http.SendAsync(request(), cancel.Token);
            }
            catch (Exception e) when (e is HttpRequestException or OperationCanceledException or UriFormatException)
            {
                return null;
            }
        }
    }
}
