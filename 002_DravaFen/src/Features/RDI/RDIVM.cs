using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using Newtonsoft.Json;
using SoldeNia.Core.Desktop.Messaging.Interfaces;
using SoldeNia.Standard.Interfaces;
using DravaFen.Features.Stills;
using SoldeNiaTools.Attributes;
using System;
using System.Reflection;
using System.Threading.Tasks;

namespace DravaFen.Features.RDI
{
    /// <summary>
    /// A channel's timed stills: the seconds between stills, kept in settings, and start and stop.
    /// </summary>
    [Obfuscation(Exclude = true)]
    public class RDIVM : ObservableObject, ISetting, IId
    {
        private readonly IDialogService dialogService;
        private readonly PathService picturePathService;
        private readonly RDIService rdiService;
        private int rdiRate = 5;
        private RelayCommand? startRDICmd;
        private RelayCommand? stopRDICmd;

        [JsonConstructor]
        public RDIVM(int id)
        {
            Id = id;
        }

        public RDIVM(IDialogService dialogService, RDIService rdiService, PathService picturePathService, int id) : this(id)
        {
            this.dialogService = dialogService;
            this.rdiService = rdiService;
            this.picturePathService = picturePathService;
        }

        [PrimaryKey]
        public int Id { get; set; }

        /// <summary>
        /// Seconds between two stills.
        /// </summary>
        public int RDIRate
        {
            get => rdiRate;
            set => Set(ref rdiRate, value);
        }

        [JsonIgnore]
        public RelayCommand StartRDICmd => startRDICmd ??= new RelayCommand(StartRDI);

        [JsonIgnore]
        public RelayCommand StopRDICmd => stopRDICmd ??= new RelayCommand(() => rdiService.Stop());

        public Task ApplySettingsAsync(object clone)
        {
            RDIRate = ((RDIVM)clone).RDIRate;
            return Task.CompletedTask;
        }

        public void StartRDI()
        {
            if (!picturePathService.IsPathValid(out string reason))
            {
                dialogService.Show(reason);
                return;
            }

            rdiService.Start(TimeSpan.FromSeconds(RDIRate));
        }
    }
}
