// Stand-in for the maker's SoldeNiaTools.SoldeNiaLive.ViewModels: a channel's capture card input of
// the media engine. It keeps its device, input and format and its started state; it captures
// nothing.
using System;
using System.Threading.Tasks;

namespace SoldeNiaTools.SoldeNiaLive.ViewModels
{
    public class LiveSourceVM
    {
        private bool? isStarted = false;

        public event EventHandler<bool?> IsStartedChanged;

        public bool? IsStarted
        {
            get => isStarted;
            private set
            {
                isStarted = value;
                IsStartedChanged?.Invoke(this, value);
            }
        }

        public string VideoDevice { get; set; }

        public string VideoFormat { get; private set; }

        public string VideoInput { get; private set; }

        public void SetVideoDevice(string device) => VideoDevice = device;

        public void SetVideoFormat(string format) => VideoFormat = format;

        public void SetVideoInput(string input) => VideoInput = input;

        public Task StartAsync()
        {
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
