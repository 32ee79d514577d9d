using GalaSoft.MvvmLight;
using SoldeNia.Core.Models;
using SoldeNiaTools.SoldeNiaLive.ViewModels;
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;

namespace DravaFen.ViewModels
{
    /// <summary>
    /// A channel's input from a cloud presentation.
    /// </summary>
    public class PresentationInputVM : ObservableObject
    {
        private bool ignoreAccessCode;
        private bool? isStarted = false;

        public event EventHandler<bool?> IsStartedChanged;

        /// <summary>The presentation's channel this input plays.</summary>
        public Channel Channel { get; set; }

        public int Id { get; set; }

        /// <summary>
        /// Whether a presentation is joined without asking for its access code.
        /// </summary>
        public bool IgnoreAccessCode
        {
            get => ignoreAccessCode;
            set => Set(nameof(IgnoreAccessCode), ref ignoreAccessCode, value);
        }

        public bool? IsStarted
        {
            get => isStarted;
            private set
            {
                if (Set(nameof(IsStarted), ref isStarted, value))
                {
                    IsStartedChanged?.Invoke(this, value);
                }
            }
        }

        /// <summary>The cloud's presentations and their channels, as the last refresh found them.</summary>
        public ObservableCollection<PresentationSources> PresentationSources { get; } = new();

        public PresentationSources SelectedPresentation { get; set; }

        /// <summary>The presentations are given by the cloud's presentation service as it finds them.</summary>
        public Task RefreshPresentationSourceAsync() => Task.CompletedTask;

        public Task StartAsync()
        {
            IsStarted = Channel != null;
            return Task.CompletedTask;
        }

        public Task StopAsync()
        {
            IsStarted = false;
            return Task.CompletedTask;
        }
    }
}
