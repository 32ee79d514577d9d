// Stand-in for the maker's SoldeNia.Core.Features.Identity: the cloud's identities of the clients.
// Nothing in the program calls it.
namespace SoldeNia.Core.Features.Identity
{
    public class IdentityService
    {
    }
}
