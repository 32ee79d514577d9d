// Stand-in for the maker's SoldeNiaTools.SoldeNiaLive.ViewModels: an IP camera found on the
// network, with the credentials it is reached with.
using SoldeNiaTools.SoldeNiaLive.Models;

namespace SoldeNiaTools.SoldeNiaLive.ViewModels
{
    public class OnvifCameraControlVM
    {
        public OnvifCamera Camera { get; set; }

        public string Password { get; set; }

        public string Username { get; set; }
    }
}
