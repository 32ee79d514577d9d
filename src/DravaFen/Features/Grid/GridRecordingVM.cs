/*
 * Exposes sync recording to the UI: commands that start and stop recording and RDI and take
 * framegrabs, plus the state, duration and split time reported by a recording service. The
 * service's three change events are passed through the dispatcher onto the view model's
 * properties. A split time set here is handed back to the service. Id, ReevaluateTags and
 * SplitTimeMinutes are the public properties left for JSON; the runtime state and the commands are
 * marked JsonIgnore.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using Newtonsoft.Json;
using SoldeNia.Core.Desktop.Messaging.Interfaces;
using SoldeNia.Standard.Interfaces;
using SoldeNiaTools.Attributes;
using SoldeNiaTools.Enums;
using SoldeNiaTools.Interfaces;
using System;
using System.Threading.Tasks;
using GalaSoft.MvvmLight.Ioc;
using MPLATFORMLib;
using System.Linq;
using DravaFen.Features.Rayfin;
using SoldeNiaTools.Helpers;
using DravaFen.Services;
using System.Windows;
using System.Reflection;

namespace DravaFen.Features.Grid
{
    [Obfuscation(Exclude = true)]
    public class GridRecordingVM : ObservableObject, ISetting, IId
    {

        private readonly IDialogService dialogService;
        private readonly IDispatcher dispatcher;
        private readonly SyncRecordingService syncRecordingService;
        private bool isRecording;
        private TimeSpan recordingDuration;
        private RecordingStates recordingState;
        private bool reevaluateTags;
        private RelayCommand startCmd;
        private RelayCommand startRDICmd;
        private RelayCommand stopCmd;
        private RelayCommand stopRDICmd;
        private RelayCommand takeFramegrabsCmd;

        /// <summary>
        /// Default split length in minutes, used until the service reports another value or a clone
        /// supplies one.
        /// </summary>
        private int splitTimeMinutes = 15;

        /// <summary>
        /// Deserialization path. No service, dialog or dispatcher is attached, so SplitTimeMinutes
        /// only stores its value, and the commands need the other constructor.
        /// </summary>
        [JsonConstructor]
        public GridRecordingVM(int id)
        {
            Id = id;
        }

        /// <summary>
        /// Chains to the id constructor, then attaches the three handlers. Each handler sets its
        /// property through the dispatcher, whatever thread raised the event.
        /// </summary>
        public GridRecordingVM(SyncRecordingService syncRecordingService, IDialogService dialogService, IDispatcher dispatcher, int id) : this(id)
        {
            this.syncRecordingService = syncRecordingService;
            this.dialogService = dialogService;
            this.dispatcher = dispatcher;

            syncRecordingService.SplitTimeMinutesChanged += SyncRecordingService_SplitTimeMinutesChanged;
            syncRecordingService.RecordingDurationChanged += SyncRecordingService_RecordingDurationChanged;
            syncRecordingService.RecordingStateChanged += SyncRecordingService_RecordingStateChanged;
        }

        [PrimaryKey]
        public int Id { get; set; }

        [JsonIgnore]
        public bool IsRecording
        {
            get => isRecording;
            private set
            {
                Set(ref isRecording, value);

            }
        }

        [JsonIgnore]
        public TimeSpan RecordingDuration
        {
            get => recordingDuration;
            private set
            {
                Set(ref recordingDuration, value);
            }
        }

        [JsonIgnore]
        public RecordingStates RecordingState
        {
            get => recordingState;
            private set
            {
                // IsRecording is derived only here, so it follows RecordingState and is true just
                // for RecordingStates.Recording. An unchanged state skips the update.
                if (Set(ref recordingState, value))
                {
                    IsRecording = value == RecordingStates.Recording;
                }
            }

        }

        public bool ReevaluateTags
        {
            get => reevaluateTags;
            set
            {
                Set(ref reevaluateTags, value);
            }
        }

        public int SplitTimeMinutes
        {
            get => splitTimeMinutes;

            set
            {
                // An equal value stops here. For example, setting 30 sends 30 to the service; if
                // the service echoes 30 through SplitTimeMinutesChanged, Set returns false and the
                // loop ends. With a null service from the JSON constructor, the value is only
                // kept.
                if (Set(ref splitTimeMinutes, value))
                {
                    if (syncRecordingService != null)
                    {
                        syncRecordingService.SplitTimeMinutes = value;
                    }
                }
            }
        }

        /// <summary>
        /// Every command but the stops first checks the sync-mode folder and shows guidance instead
        /// of acting when it is not valid; a recording can stop whatever became of its folder.
        /// </summary>
        [JsonIgnore]
        public RelayCommand StartCmd => startCmd ?? (startCmd = new RelayCommand(() =>
                                        {
                                            if (!IsPathValid())
                                            {
                                                return;
                                            }
                                            syncRecordingService.StartRecordingAsync();
                                        }, false));


        [JsonIgnore]
        public RelayCommand StartRDICmd => startRDICmd ?? (startRDICmd = new RelayCommand(() =>
                                           {
                                               if (!IsPathValid())
                                               {
                                                   return;
                                               }
                                               syncRecordingService.StartRDI();
                                           }, false));

        [JsonIgnore]
        public RelayCommand StopCmd => stopCmd ?? (stopCmd = new RelayCommand(() =>
                                       {
                                           syncRecordingService.StopRecordingAsync();
                                       }, false));

        [JsonIgnore]
        public RelayCommand StopRDICmd => stopRDICmd ?? (stopRDICmd = new RelayCommand(() =>
                                          {
                                              syncRecordingService.StopRDIAsync();
                                          }, false));
        [JsonIgnore]
        public RelayCommand TakeFramegrabsCmd => takeFramegrabsCmd ?? (takeFramegrabsCmd = new RelayCommand(() =>
                                                 {
                                                     if (!IsPathValid())
                                                     {
                                                         return;
                                                     }
                                                     syncRecordingService.TakeFramegrab();
                                                 }, false));

        /// <summary>
        /// Only the split time is taken from the clone. It goes through the setter, so the service
        /// also receives it, while ReevaluateTags is left as is.
        /// </summary>
        public Task ApplySettingsAsync(object clone)
        {
            GridRecordingVM gridRecordingVM = clone as GridRecordingVM;
            SplitTimeMinutes = gridRecordingVM.SplitTimeMinutes;
            return Task.CompletedTask;
        }

        /// <summary>
        /// Wraps the service's check with a message for the user, so callers only need to return on
        /// false.
        /// </summary>
        private bool IsPathValid()
        {
            if (!this.syncRecordingService.IsPathValid())
            {
                dialogService.Show("The directory configuration for Priority Mode and Sync Mode are independent. Please select a folder from the lower right Folder Settings button while in Sync Mode.");
                return false;
            }
            return true;
        }

        private void SyncRecordingService_RecordingDurationChanged(object sender, TimeSpan e)
        {
            dispatcher.Invoke(() => { RecordingDuration = e; });
        }

        private void SyncRecordingService_RecordingStateChanged(object sender, RecordingStates e)
        {
            dispatcher.Invoke(() => { RecordingState = e; });
        }

        private void SyncRecordingService_SplitTimeMinutesChanged(object sender, int e)
        {
            dispatcher.Invoke(() => { SplitTimeMinutes = e; });
        }
    }
}
