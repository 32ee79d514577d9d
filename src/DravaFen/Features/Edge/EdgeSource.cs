using System.Collections.Generic;

namespace DravaFen.Features.Edge
{
    /// <summary>
    /// Another machine on the edge hub and the channels it offers.
    /// </summary>
    public class EdgeSource
    {
        public IEnumerable<EdgeChannel> Channels { get; set; }

        public EdgeIdentity Identity { get; set; }
    }
}
