// Stand-in for the maker's SoldeNiaTools.Zeroconf: browses the network for services by
// zero-configuration discovery, a multicast that is not sent here; it finds none.
namespace SoldeNiaTools.Zeroconf
{
    public class OnoBrowser
    {
    }
}
