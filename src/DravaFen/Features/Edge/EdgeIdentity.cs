namespace DravaFen.Features.Edge
{
    /// <summary>A machine on the edge hub: its hub connection and its name.</summary>
    public record EdgeIdentity(string ConnectionId, string ComputerName);
}
