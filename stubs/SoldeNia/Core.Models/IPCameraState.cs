// Stand-in for the maker's SoldeNia.Core.Models: a channel profile's IP camera input.
namespace SoldeNia.Core.Models
{
    public record IPCameraState
    {
        public string CameraName { get; set; }

        public string IPAddress { get; set; }

        public bool IsInitialized { get; set; }

        public string Password { get; set; }

        public string Username { get; set; }
    }
}
