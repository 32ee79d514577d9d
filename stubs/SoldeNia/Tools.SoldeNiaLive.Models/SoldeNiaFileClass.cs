// Stand-in for the maker's SoldeNiaTools.SoldeNiaLive.Models: a media file source of the engine.
// It keeps the address and parameters it was started with and its started state; it plays nothing.
using System;
using System.Threading.Tasks;
using SoldeNiaTools.SoldeNiaLive.Interfaces;

namespace SoldeNiaTools.SoldeNiaLive.Models
{
    public class SoldeNiaFileClass : IFileClass
    {
        private bool? isStarted = false;

        public event EventHandler<bool?> IsStartedChanged;

        public string Address { get; private set; } = string.Empty;

        public string Parameters { get; private set; }

        public bool? IsStarted
        {
            get => isStarted;
            private set
            {
                isStarted = value;
                IsStartedChanged?.Invoke(this, value);
            }
        }

        public string GetAddress() => Address;

        public Task StartAsync(string address) => StartAsync(address, string.Empty);

        public Task StartAsync(string address, string parameters)
        {
            Address = address;
            Parameters = parameters;
            IsStarted = true;
            return Task.CompletedTask;
        }

        public Task StopAsync()
        {
            IsStarted = false;
            return Task.CompletedTask;
        }
    }
}
