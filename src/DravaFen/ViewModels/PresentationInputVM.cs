using DravaFen.Features.DataSync;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using Newtonsoft.Json;
using SoldeNia.Standard.Interfaces;
using SoldeNiaTools.Attributes;
using SoldeNiaTools.Interfaces;
using SoldeNiaTools.SoldeNiaLive.Interfaces;
using SoldeNia.Core.Models;
using SoldeNiaTools.SoldeNiaLive.ViewModels;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;

namespace DravaFen.ViewModels
{
    /// <summary>
    /// A channel's input from a cloud presentation.
    /// </summary>
    public class PresentationInputVM : ObservableObject, IPreviewInputVM, ISetting, IId
    {
        private bool ignoreAccessCode;
        private bool? isStarted = false;
        private RelayCommand refreshCmd;

        public PresentationInputVM()
        {
        }

        /// <summary>A channel's input over its stream inputs (WebRTC and file).</summary>
        public PresentationInputVM(IEnumerable<IDataStreamInput> inputs, ILogger logger, int id)
        {
            Id = id;
        }

        public event EventHandler<bool?> IsStartedChanged;

        /// <summary>The presentation's channel this input plays.</summary>
        public Channel Channel { get; set; }

        [PrimaryKey]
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

        [JsonIgnore]
        public RelayCommand RefreshCmd => refreshCmd ??= new RelayCommand(async () => await RefreshPresentationSourceAsync());

        public Task ApplySettingsAsync(object clone)
        {
            IgnoreAccessCode = ((PresentationInputVM)clone).IgnoreAccessCode;
            return Task.CompletedTask;
        }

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
