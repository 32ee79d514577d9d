// Stand-in for the maker's SoldeNiaTools.SoldeNiaLive.ViewModels: a channel's capture card input of
// the media engine. It keeps its device, input and format and its started state, and starts and
// closes its engine source; it captures nothing.
using System;
using System.Threading.Tasks;
using MPLATFORMLib;
using SoldeNia.Standard.Interfaces;
using SoldeNiaTools.Attributes;
using SoldeNiaTools.SoldeNiaLive.Interfaces;

namespace SoldeNiaTools.SoldeNiaLive.ViewModels
{
    public class LiveSourceVM : IPreviewInputVM, ISetting, IId
    {
        private readonly MLiveClass source;
        private bool? isStarted = false;

        public LiveSourceVM()
        {
        }

        public LiveSourceVM(MLiveClass source, int id)
        {
            this.source = source;
            Id = id;
        }

        public event EventHandler<bool?> IsStartedChanged;

        [PrimaryKey]
        public int Id { get; set; }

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

        public string VideoFormat { get; set; }

        public string VideoInput { get; set; }

        public void SetVideoDevice(string device) => VideoDevice = device;

        public void SetVideoFormat(string format) => VideoFormat = format;

        public void SetVideoInput(string input) => VideoInput = input;

        /// <summary>Takes the saved device, input and format.</summary>
        public Task ApplySettingsAsync(object clone)
        {
            var saved = (LiveSourceVM)clone;
            SetVideoDevice(saved.VideoDevice);
            SetVideoInput(saved.VideoInput);
            SetVideoFormat(saved.VideoFormat);
            return Task.CompletedTask;
        }

        public Task StartAsync()
        {
            source?.ObjectStart(null);
            IsStarted = true;
            return Task.CompletedTask;
        }

        public Task StopAsync()
        {
            source?.ObjectClose();
            IsStarted = false;
            return Task.CompletedTask;
        }
    }
}
