// Stand-in for the maker's SoldeNia.Core.Services: the cloud's access codes for an activation.
// Nothing in the program asks it for one.
namespace SoldeNia.Core.Services
{
    public class AccessCodeService
    {
    }
}
