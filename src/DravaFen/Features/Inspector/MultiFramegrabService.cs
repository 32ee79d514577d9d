using SoldeNiaTools.SoldeNiaLive.ViewModels;
using System.Collections.Generic;

namespace DravaFen.Features.Inspector
{
    /// <summary>
    /// The inspection stills of every channel, each beside its preview; it is only registered.
    /// </summary>
    public class MultiFramegrabService
    {
        public MultiFramegrabService(IEnumerable<(IInspectionFramegrabService FramegrabService, PreviewVM PreviewVM)> framegrabServices)
        {
        }
    }
}
