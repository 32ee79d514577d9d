namespace DravaFen.Features.Edge
{
    /// <summary>
    /// A channel a machine publishes through the edge server: its stream is at
    /// https://Address:Port/Room/Key.
    /// </summary>
    public record EdgeChannel
    {
        public string Address { get; init; }

        public int Index { get; init; }

        /// <summary>The resolution of the published picture, for example "1920x1080"; empty for the source's own.</summary>
        public string InputReslution { get; init; }

        public bool IsStreaming { get; init; }

        public string Key { get; init; }

        public string Name { get; init; }

        public int Port { get; init; }

        public string Room { get; init; }
    }
}
