// Stand-in for the maker's SoldeNiaTools.SoldeNiaLive.ViewModels: a cloud presentation offered as
// a source.
using SoldeNia.Standard.Models;

namespace SoldeNiaTools.SoldeNiaLive.ViewModels
{
    public class PresentationSources
    {
        public Presentation Presentation { get; set; }
    }
}
