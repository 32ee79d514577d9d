// Stand-in for the maker's SoldeNia.Core.Features.Client: what identifies a client to the hub.
namespace SoldeNia.Core.Features.Client
{
    public record ClientIdentity(string ConnectionId, string EnvironmentMachineName, string MACAddress, string GroupName);
}
