// Stand-in for the maker's SoldeNia.Core.Enums: the transport of a stream.
namespace SoldeNia.Core.Enums
{
    public enum CommunicationProtocols
    {
        None,
        TCP,
        UDP,
    }
}
