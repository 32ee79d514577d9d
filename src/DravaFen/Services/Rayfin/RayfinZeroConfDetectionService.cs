using SoldeNiaTools.Interfaces;
using SoldeNiaTools.Zeroconf;

namespace DravaFen.Services.Rayfin
{
    /// <summary>
    /// The cameras that announce themselves by zero-configuration discovery, through the browser.
    /// </summary>
    public class RayfinZeroConfDetectionService
    {
        public RayfinZeroConfDetectionService(OnoBrowser browser, IDispatcher dispatcher)
        {
        }
    }
}
