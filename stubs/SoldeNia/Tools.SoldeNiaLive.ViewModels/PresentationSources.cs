// Stand-in for the maker's SoldeNiaTools.SoldeNiaLive.ViewModels: a cloud presentation and the
// channels that stream to it.
using System.Collections.Generic;
using SoldeNia.Core.Models;
using SoldeNia.Standard.Models;

namespace SoldeNiaTools.SoldeNiaLive.ViewModels
{
    public class PresentationSources
    {
        public IEnumerable<Channel> Channels { get; set; }

        public Presentation Presentation { get; set; }
    }
}
