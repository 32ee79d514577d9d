// Stand-in for the maker's SoldeNiaTools.SoldeNiaLive.Models: an IP camera by name and address.
namespace SoldeNiaTools.SoldeNiaLive.Models
{
    public record OnvifCamera(string CameraName, string IPAddress);
}
