// Stand-in for the maker's SoldeNiaTools.SoldeNiaLive.Interfaces: finds the IP cameras on the
// network by ONVIF discovery.
namespace SoldeNiaTools.SoldeNiaLive.Interfaces
{
    public interface IOnvifCameraFinder
    {
    }
}
