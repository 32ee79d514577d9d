// Stand-in for the maker's SoldeNiaTools.SoldeNiaLive.Services: reads the media engine's input
// devices (capture cards) at start, which Windows alone has; here it finds none.
using System.Threading.Tasks;

namespace SoldeNiaTools.SoldeNiaLive.Services
{
    public class InputConfigurationService
    {
        public Task StartAsync() => Task.CompletedTask;
    }
}
