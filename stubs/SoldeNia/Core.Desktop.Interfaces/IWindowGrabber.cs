// Stand-in for the maker's SoldeNia.Core.Desktop.Interfaces: lists the desktop's windows and
// brings one to the front.
namespace SoldeNia.Core.Desktop.Interfaces
{
    public interface IWindowGrabber
    {
    }
}
