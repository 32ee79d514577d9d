// Stand-in for the maker's SoldeNiaTools.SoldeNiaLive.Services: the client of the cloud's
// presentations, a cloud service not rebuilt here; it finds none.
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using SoldeNiaTools.SoldeNiaLive.ViewModels;

namespace SoldeNiaTools.SoldeNiaLive.Services
{
    public class PresentationSourcesService
    {
        public string GroupId { get; set; }

        /// <summary>
        /// The presentations of groupId, or of GroupId when none is given.
        /// </summary>
        public Task<IEnumerable<PresentationSources>> GetPresentationSourcesAsync(string groupId = null)
            => Task.FromResult(Enumerable.Empty<PresentationSources>());
    }
}
