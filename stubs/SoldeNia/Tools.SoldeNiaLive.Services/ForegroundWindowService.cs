// Stand-in for the maker's SoldeNiaTools.SoldeNiaLive.Services: lists the desktop's open windows
// and brings one to the front, which Windows alone can do; here it finds no window.
using System.Collections.Generic;
using System.Threading.Tasks;
using SoldeNia.Core.Desktop.Interfaces;
using SoldeNiaTools.Interfaces;

namespace SoldeNiaTools.SoldeNiaLive.Services
{
    public class ForegroundWindowService : IWindowGrabber
    {
        public ForegroundWindowService(ILogger logger)
        {
        }

        public Task<IDictionary<nint, string>> GetWindowsAsync() => Task.FromResult<IDictionary<nint, string>>(new Dictionary<nint, string>());

        public Task SetForegroundWindowAsync(nint window) => Task.CompletedTask;
    }
}
