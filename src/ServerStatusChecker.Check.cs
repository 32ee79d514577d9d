using System.Threading.Tasks;

public sealed partial class ServerStatusChecker
{
    /// <summary>
    /// True when the server reports no active streams or does not answer.
    /// </summary>
    public async Task<bool> CheckAsync() => !await ReadActiveStreamsAsync();
}
