/*
 * Sends one start or stop to every channel's recording selection by running that channel's own
 * command in turn. Each channel's command then decides for itself whether it can run.
 */
using DravaFen.Features.Recording;
using GalaSoft.MvvmLight.Command;
using SoldeNia.Core.Desktop.Messaging.Interfaces;
using System.Collections.Generic;
using System.Linq;

namespace DravaFen.Features.Rayfin
{
    /// <summary>
    /// Starts and stops the recording of every channel at once, each on the storage it has chosen.
    /// </summary>
    public class MultiRayfinRecordingVM
    {
        private readonly RecordingSelectionService[] recordings;
        private RelayCommand startCmd;
        private RelayCommand stopCmd;

        public MultiRayfinRecordingVM(IEnumerable<RecordingSelectionService> recordings, IDialogService dialogService)
        {
            // Nulls are dropped once here, so channels without a recording selection are skipped
            // by both commands.
            this.recordings = recordings.Where(r => r != null).ToArray();
        }

        public RelayCommand StartCmd => startCmd ??= new RelayCommand(() =>
        {
            foreach (var recording in recordings)
                recording.StartCmd.Execute(null);
        });

        public RelayCommand StopCmd => stopCmd ??= new RelayCommand(() =>
        {
            foreach (var recording in recordings)
                recording.StopCmd.Execute(null);
        });
    }
}
