// Stand-in for the maker's SoldeNiaTools.SoldeNiaLive.Models: a media file source of the engine.
// It keeps the address and parameters it was started with; it plays nothing.
using System.Threading.Tasks;

namespace SoldeNiaTools.SoldeNiaLive.Models
{
    public class SoldeNiaFileClass
    {
        public string Address { get; private set; }

        public string Parameters { get; private set; }

        public bool IsStarted { get; private set; }

        public Task StartAsync(string address, string parameters)
        {
            Address = address;
            Parameters = parameters;
            IsStarted = true;
            return Task.CompletedTask;
        }
    }
}
