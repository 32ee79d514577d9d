using System.Net;

namespace DravaFen.Features.Rayfin
{
    /// <summary>
    /// The address of the camera a channel is connected to; its RestHelper sends there.
    /// </summary>
    public class RayfinIPService
    {
        public IPAddress IPAddress { get; set; }
    }
}
