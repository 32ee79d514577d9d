/*
 * Holds one channel's timed-stills setting. The JSON constructor gives only the id, for reading
 * settings back, and the full constructor adds the services that the commands use. StartRDI checks
 * where the stills will go before it hands RDIRate, as seconds, to the RDIService. The stop
 * command only stops that service.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using Newtonsoft.Json;
using SoldeNia.Core.Desktop.Messaging.Interfaces;
using SoldeNia.Standard.Interfaces;
using DravaFen.Features.Rayfin;
using DravaFen.Features.Stills;
using SoldeNiaTools.Attributes;
using SoldeNiaTools.SoldeNiaLive.Services;
using SoldeNiaTools.SoldeNiaLive.ViewModels;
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
        private readonly RayfinPathService rayfinPathService;
        private readonly RDIService rdiService;
        /// <summary>
        /// Default of 5 seconds until settings give another; it becomes a 5000 ms timer interval.
        /// </summary>
        private int rdiRate = 5;
        private RelayCommand? startRDICmd;
        private RelayCommand? stopRDICmd;

        [JsonConstructor]
        public RDIVM(int id)
        {
            Id = id;
        }

        public RDIVM(IDialogService dialogService, RDIService rdiService, PathService picturePathService, RayfinPathService rayfinPathService, int id, RestHelper restHelper, InputMonitorService inputMonitor, PreviewVM previewVM) : this(id)
        {
            this.dialogService = dialogService;
            this.rdiService = rdiService;
            this.picturePathService = picturePathService;
            this.rayfinPathService = rayfinPathService;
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

        /// <summary>
        /// Each command is built on first use and then reused; JsonIgnore keeps it out of the saved
        /// settings.
        /// </summary>
        [JsonIgnore]
        public RelayCommand StartRDICmd => startRDICmd ??= new RelayCommand(StartRDI);

        [JsonIgnore]
        public RelayCommand StopRDICmd => stopRDICmd ??= new RelayCommand(() => rdiService.Stop());

        public Task ApplySettingsAsync(object clone)
        {
            // Only the rate is copied. A running timer keeps its old interval until StartRDI runs
            // again.
            RDIRate = ((RDIVM)clone).RDIRate;
            return Task.CompletedTask;
        }

        /// <summary>Stills the camera keeps itself need the camera's path, the others this computer's.</summary>
        public void StartRDI()
        {
            string reason;
            // The path that is checked depends on IsInternalRDI at the moment of the call.
            // Internal stills check the camera's "Still" path, and others check the picture path.
            // A failed check fills reason.
            if (rdiService.IsInternalRDI ? !rayfinPathService.IsPathValid("Still", out reason) : !picturePathService.IsPathValid(out reason))
            {
                // On a failed check the reason is shown and the timer is left as it was.
                dialogService.Show(reason);
                return;
            }

            // Seconds become the span handed to the service, so 5 gives 5 s.
            rdiService.Start(TimeSpan.FromSeconds(RDIRate));
        }
    }
}
