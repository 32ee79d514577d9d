using System;

namespace DravaFen.Services
{
    /// <summary>
    /// A licence: its product code, expiry, the channels it allows and whether it allows edge
    /// streaming.
    /// </summary>
    public class LicenseInfo
    {
        public LicenseInfo(uint productCode, DateTime expiration, int numberOfChannels, bool allowEdgeStreaming)
        {
            ProductCode = productCode;
            Expiration = expiration;
            NumberOfChannels = numberOfChannels;
            AllowEdgeStreaming = allowEdgeStreaming;
        }

        public bool AllowEdgeStreaming { get; }

        public DateTime Expiration { get; }

        public int NumberOfChannels { get; }

        public uint ProductCode { get; }
    }
}
