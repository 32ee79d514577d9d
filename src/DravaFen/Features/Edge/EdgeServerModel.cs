using System.Net;

namespace DravaFen.Features.Edge
{
    /// <summary>
    /// The edge server this machine publishes to; unset parts fall back to loopback and 44301.
    /// </summary>
    public class EdgeServerModel
    {
        public IPAddress Address { get; set; }

        public int? Port { get; set; }
    }
}
