/*
 * Connects the recording commands to RecordingService and keeps a newest-first text log of
 * recorder states. The constructor subscribes to the service's state event, so each update becomes
 * one line inserted at the top of Events through the dispatcher. The commands are created on first
 * use and wrap the start check and the confirmed stop.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using SoldeNia.Core.Desktop.Messaging.Interfaces;
using SoldeNiaTools.Enums;
using SoldeNiaTools.Interfaces;

/// <summary>
/// Events View Model: starts and stops the recording on all recorders for an inspection and lists
/// the recorder state changes as events.
/// </summary>
public sealed class RecordingViewModel : ObservableObject
{
    private readonly AddressSettings addressSettings;
    private readonly IDispatcher dispatcher;
    private readonly RecordingService recordingService;
    private readonly IDialogService dialogService;
    private readonly NotificationHost notificationHost;
    private RelayCommand startRecordingCmd;
    private RelayCommand stopRecordingCmd;

    public RecordingViewModel(AddressSettings addressSettings, IDispatcher dispatcher, RecordingService recordingService, IDialogService dialogService, NotificationHost notificationHost)
    {
        this.addressSettings = addressSettings;
        this.dispatcher = dispatcher;
        this.recordingService = recordingService;
        this.dialogService = dialogService;
        this.notificationHost = notificationHost;
        // Subscribing here means every state update from the moment of construction reaches
        // Events.
        recordingService.RecordingStateUpdated += RecordingService_RecordingStateUpdated;
    }

    public ObservableCollection<string> Events { get; } = new();

    public RecordingService RecordingService => recordingService;

    /// <summary>
    /// Created on first read and then reused, so every binding gets the same command instance; the
    /// lambda awaits the start so the state check runs only after the service call.
    /// </summary>
    public RelayCommand StartRecordingCmd => startRecordingCmd ??= new RelayCommand(async () => await StartRecordingAsync());

    public RelayCommand StopRecordingCmd => stopRecordingCmd ??= new RelayCommand(StopRecording);

    /// <summary>
    /// Starts the recording on all recorders; a start the server does not confirm is reported.
    /// </summary>
    public async Task StartRecordingAsync()
    {
        await recordingService.StartRecording();
        // The state is read only after the awaited call, so a start that leaves RecordingState at
        // anything but Recording, such as Idle or Waiting, gives the message.
        if (recordingService.RecordingState != RecordingStates.Recording)
        {
            notificationHost.Invoke("Unable to start recording.");
        }
    }

    /// <summary>
    /// Nothing is sent unless the user answers Yes; the method is async void because RelayCommand
    /// takes a plain Action.
    /// </summary>
    private async void StopRecording()
    {
        if (dialogService.ShowDialog("Stop recording on all recorders?", "Recording", MessageBoxButton.YesNo) == MessageBoxResult.Yes)
        {
            await recordingService.StopRecording();
        }
    }

    private void RecordingService_RecordingStateUpdated(object sender, Dictionary<int, RecordingStates> states)
    {
        // For states {1: Recording, 2: Idle} the line is "Recorder 1: Recording, Recorder 2:
        // Idle", with pairs in the dictionary's enumeration order.
        string line = string.Join(", ", states.Select(state => $"Recorder {state.Key}: {state.Value}"));
        // Inserting at index 0 keeps the newest update first, and going through the dispatcher
        // changes the bound collection on the dispatcher's thread whatever thread raised the
        // event.
        dispatcher.Invoke(() => Events.Insert(0, line));
    }
}
