/*
 * Routes start and stop requests to either the topside recorder or the Rayfin internal recorder,
 * chosen by UseRayfin, and mirrors both recorders' state and duration into one set of bindable
 * properties. Recorder events pass through the dispatcher before they touch those properties, so
 * change notifications and command re-evaluation happen on the dispatcher's thread. RecordingState
 * decides which command is enabled: StartCmd only when stopped, StopCmd while recording or
 * stalled. Both recorders feed the same fields, so whichever reported last decides what the UI
 * shows.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using SoldeNia.Core.Desktop.Messaging.Interfaces;
using DravaFen.Features.Rayfin;
using SoldeNiaTools.Enums;
using SoldeNiaTools.Interfaces;
using System;
using System.IO;
using System.Threading.Tasks;
using System.Windows;
using Console = System.Console;

namespace DravaFen.Features.Recording;

public class RecordingSelectionService : ObservableObject
{
    private readonly IDispatcher dispatcher;
    private readonly IDialogService dialogService;
    /// <summary>
    /// Called on every start rather than once, so the topside recorder gets the directory that is
    /// current at that moment.
    /// </summary>
    private readonly Func<DirectoryInfo> recordingDirectory;
    private readonly SoldeNiaRecorder topsideRecorder;
    private TimeSpan recordingDuration;
    private RecordingStates recordingState;
    private RelayCommand? startCmd;
    private RelayCommand? stopCmd;
    private bool useRayfin;

    public RecordingSelectionService(SoldeNiaRecorder topsideRecorder, RayfinInternalRecorder rayfinInternalRecorder, IDispatcher dispatcher, IDialogService dialogService, Func<DirectoryInfo> recordingDirectory)
    {
        this.topsideRecorder = topsideRecorder;
        this.dispatcher = dispatcher;
        this.dialogService = dialogService;
        this.recordingDirectory = recordingDirectory;
        RayfinInternalRecorder = rayfinInternalRecorder;
        // Both recorders stay subscribed whatever UseRayfin is, and events are not filtered by
        // which recorder is active.
        topsideRecorder.RecordingStateChanged += (s, e) => dispatcher.Invoke(() => RecordingState = e);
        rayfinInternalRecorder.RecordingStateChanged += (s, e) => dispatcher.Invoke(() => RecordingState = e);

        topsideRecorder.RecordingDurationChanged += (s, e) => dispatcher.Invoke(() => RecordingDuration = e);
        rayfinInternalRecorder.RecordingDurationChanged += (s, e) => dispatcher.Invoke(() => RecordingDuration = e);
    }

    public RayfinInternalRecorder RayfinInternalRecorder { get; }

    public event EventHandler<RecordingStates>? RecordingStateChanged;

    public TimeSpan RecordingDuration
    {
        get => recordingDuration;
        private set => Set(ref recordingDuration, value);
    }

    /// <summary>
    /// Left out of Newtonsoft.Json serialization, as are both commands.
    /// </summary>
    [Newtonsoft.Json.JsonIgnore]
    public RecordingStates RecordingState
    {
        get => recordingState;
        private set
        {
            // Set returns false for an unchanged value, so repeated reports of the same state
            // raise nothing. On a real change both commands re-query CanExecute, so buttons enable
            // or disable with the new state.
            if (Set(ref recordingState, value))
            {
                StartCmd.RaiseCanExecuteChanged();
                StopCmd.RaiseCanExecuteChanged();
                RecordingStateChanged?.Invoke(this, value);
            }
        }
    }

    [Newtonsoft.Json.JsonIgnore]
    public RelayCommand StartCmd => startCmd ??= new RelayCommand(async () =>
                                                                {
                                                                    if (!UseRayfin)
                                                                    {
                                                                        topsideRecorder.Directory = recordingDirectory();
                                                                        await topsideRecorder.StartAsync().ConfigureAwait(false);
                                                                    }
                                                                    else
                                                                    {
                                                                        // The Rayfin reply may arrive quoted, so quotes are
                                                                        // trimmed before it is compared with the two exact
                                                                        // refusal texts. Any other reply is treated as a
                                                                        // successful start and gets no feedback.
                                                                        string response = await RayfinInternalRecorder.StartAsync().ConfigureAwait(false);
                                                                        response = response.Trim('"');
                                                                        if (response == "Storage is full. Cannot record any more videos" || response == "Cannot start recording while RDI is in progress")
                                                                        {
                                                                            await Console.Out.WriteLineAsync(response);
                                                                            dialogService.Show(response, "SoldeNia", MessageBoxButton.OK);
                                                                        }
                                                                    }
                                                                },
                                                                () => RecordingState == RecordingStates.Stopped);

    [Newtonsoft.Json.JsonIgnore]
    public RelayCommand StopCmd => stopCmd ??= new RelayCommand(async () =>
                                                                {
                                                                    if (!UseRayfin)
                                                                    {
                                                                        await topsideRecorder.StopAsync().ConfigureAwait(false);
                                                                    }
                                                                    else
                                                                    {
                                                                        await RayfinInternalRecorder.StopAsync().ConfigureAwait(false);
                                                                    }

                                                                    // Runs after the stop call returns and clears the
                                                                    // shown duration for the next recording.
                                                                    RecordingDuration = TimeSpan.Zero;
                                                                },
                                                                () => RecordingState is RecordingStates.Recording or RecordingStates.RecordingStalled);

    public bool UseRayfin
    {
        get => useRayfin;
        set
        {
            // Assigning the same value again returns early, so the Rayfin timer is never started
            // or stopped twice in a row.
            if (useRayfin == value)
            {
                return;
            }
            useRayfin = value;

            // The Rayfin recorder's is-recording timer is started when Rayfin is selected and
            // stopped when it is deselected.
            if (useRayfin)
            {
                RayfinInternalRecorder.StartIsRecordingTimer();
            }
            else
            {
                RayfinInternalRecorder.StopIsRecordingTimer();
            }
        }
    }
}
