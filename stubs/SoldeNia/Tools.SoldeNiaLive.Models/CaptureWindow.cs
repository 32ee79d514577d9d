// Stand-in for the maker's SoldeNiaTools.SoldeNiaLive.Models: a window of the desktop, by its
// title and handle.
namespace SoldeNiaTools.SoldeNiaLive.Models
{
    public record CaptureWindow(string Name, string WindowHandle);
}
