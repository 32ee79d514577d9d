// Stand-in for the maker's SoldeNiaTools.SoldeNiaLive.ViewModels: a channel's screen or window
// capture input ("Screen Capture" or "Window Capture" as its device); it captures nothing.
using MPLATFORMLib;
using SoldeNiaTools.SoldeNiaLive.Models;

namespace SoldeNiaTools.SoldeNiaLive.ViewModels
{
    public class CaptureSourceVM : LiveSourceVM
    {
        public CaptureSourceVM()
        {
        }

        public CaptureSourceVM(MLiveClass source, int id) : base(source, id)
        {
        }

        public CaptureWindow SelectedWindow { get; set; }
    }
}
