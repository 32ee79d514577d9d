// Stand-in for the maker's SoldeNia.Core.Features.Client: a cloud stream client that a channel's
// stream is handed to.
namespace SoldeNia.Core.Features.Client
{
    public class StreamClientInfo
    {
    }
}
