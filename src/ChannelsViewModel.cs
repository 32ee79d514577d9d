/*
 * Keeps a UI-bound list of capture channels in step with a capture server reached over HTTP on
 * port 15055 of the configured address. Loading either fetches the channel map with a GET or posts
 * a start-all request and then starts each channel in turn. Each key/value pair becomes a
 * PreviewItem added to Channels through the dispatcher. Parameterless commands wrap the async
 * methods in async void handlers. The recordingEnabled flag, set on each load, later decides
 * whether closing first posts every channel id to the server before the previews are stopped and
 * removed.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using Newtonsoft.Json;
using SoldeNia.Core;
using SoldeNiaTools.Enums;
using SoldeNiaTools.Interfaces;
using SoldeNiaTools.SoldeNiaLive.Models;
using SoldeNiaTools.SoldeNiaLive.ViewModels;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Json;
using System.Text.Json;
using System.Threading.Tasks;

public sealed partial class ChannelsViewModel : ObservableObject
{
    private readonly IDispatcher dispatcher;

    private readonly ServerStatusChecker serverStatusChecker;

    private readonly AddressSettings addressSettings;

    private readonly NotificationHost notificationHost;

    private readonly RecordingService recordingService;

    private RelayCommand closeAllChannelsCmd;

    private RelayCommand startClipCmd;

    private RelayCommand startRecordingCmd;

    private RelayCommand startStreamingCmd;

    private RelayCommand stopClipCmd;

    private RelayCommand stopRecordingCmd;

    private RelayCommand takeFramegrabCmd;

    /// <summary>
    /// Last value passed to a refresh or recording start; CloseAllChannelsAsync reads it to decide
    /// whether channel ids are posted before closing.
    /// </summary>
    private bool recordingEnabled;

    #region Properties

    /// <summary>
    /// Starts true so the view shows loading until the first refresh or record-all finishes,
    /// whether that succeeds or fails.
    /// </summary>
    private bool isLoading = true;

    public ObservableCollection<PreviewItem> Channels { get; } = new ObservableCollection<PreviewItem>();

    /// <summary>
    /// Each command is created on first read and the same instance is returned afterwards.
    /// </summary>
    public RelayCommand CloseAllChannelsCmd => closeAllChannelsCmd ??= new RelayCommand(CloseAllChannels);

    public bool IsLoading { get => isLoading; set => Set(nameof(IsLoading), ref isLoading, value); }

    public RecordingService RecordingService => recordingService;

    public RelayCommand StartClipCmd => startClipCmd ??= new RelayCommand(StartClip);

    public RelayCommand StartRecordingCmd => startRecordingCmd ??= new RelayCommand(StartRecording);

    public RelayCommand StartStreamingCmd => startStreamingCmd ??= new RelayCommand(StartStreaming);

    public RelayCommand StopClipCmd => stopClipCmd ??= new RelayCommand(StopClip);

    public RelayCommand StopRecordingCmd => stopRecordingCmd ??= new RelayCommand(StopRecording);

    public RelayCommand TakeFramegrabCmd => takeFramegrabCmd ??= new RelayCommand(TakeFramegrab);
    #endregion Properties

    #region Constructors

    /// <summary>
    /// Only dispatcher is checked up front; recordingService must also be non-null because its
    /// events are subscribed below.
    /// </summary>
    public ChannelsViewModel(AddressSettings addressSettings, IDispatcher dispatcher, RecordingService recordingService, ServerStatusChecker serverStatusChecker, NotificationHost notificationHost)
    {
        if (dispatcher == null)
        {
            throw new ArgumentNullException(nameof(dispatcher));
        }

        this.recordingService = recordingService;
        this.serverStatusChecker = serverStatusChecker;
        this.notificationHost = notificationHost;
        this.addressSettings = addressSettings;

        this.dispatcher = dispatcher;

        recordingService.PropertyChanged += RecordingService_PropertyChanged;
        recordingService.RecordingStateUpdated += RecordingService_RecordingStateUpdated;
    }
    #endregion Constructors

    /// <summary>
    /// Async void wrapper so the RelayCommand can run the close; no caller observes exceptions
    /// thrown by CloseAllChannelsAsync.
    /// </summary>
    private async void CloseAllChannels()
    {
        await CloseAllChannelsAsync();
    }

    private async Task CloseAllChannelsAsync()
    {
        // Defaults to true so that, if the recording state cannot be read, the channel ids are not
        // sent.
        bool isRecording = true;

        try
        {
            isRecording = IsRecording();
        }
        catch (Exception ex)
        {
            notificationHost.Invoke("Unable to determine the recording state.");
            EventLog.WriteEntry("ChannelsViewModel", ex.GetType() + "\n" + ex.Message, EventLogEntryType.Error);
        }

        // Ids are posted only when recording is known to be off and the last load used recording
        // mode, for example after RefreshChannelsAsync(true) while nothing is recording.
        if (!isRecording && recordingEnabled)
        {
            await SendChannelIdsAsync();
        }

        // close any currently open channels
        foreach (PreviewItem channel in Channels.ToList())
        {
            // Iterating a copy lets items be removed from Channels inside the loop; each preview
            // is stopped and awaited before its item is removed, so channels close one after
            // another.
            await channel.PreviewVM.StopAsync();

            _ = Channels.Remove(channel);
        }
    }

    /// <summary>
    /// Items are appended to Channels and never cleared here, so calling it twice without closing
    /// yields duplicate entries.
    /// </summary>
    public async Task RefreshChannelsAsync(bool recordingEnabled)
    {
        this.recordingEnabled = recordingEnabled;

        using HttpClient jsonClient = new()
        {
            BaseAddress = new($"http://{addressSettings.IPAddress}:15055/")
        };

        try
        {
            // The key and value of each entry go straight into the PreviewItem; a failed request
            // or unreadable body lands in the catch below.
            Dictionary<int, string> data = await jsonClient.GetFromJsonAsync<Dictionary<int, string>>("kaptest_host");

            foreach (KeyValuePair<int, string> point in data)
            {
                if (recordingEnabled)
                {
                    SoldeNiaFileClass fileClass = new();
                    // In recording mode the file class is started and awaited before the item is
                    // added, so a slow start delays every later channel.
                    await fileClass.StartAsync($@"X:\SUPPORT\SUPPORT\SUPPORT\{point.Value}", "XXXXXXXX");
                    SoldeNiaPreview preview = new();
                    // Marshalling to the UI thread
                    dispatcher.Invoke(() => Channels.Add(new(point.Key, point.Value, preview, fileClass)));
                }
                else
                {
                    // Marshalling to the UI thread
                    dispatcher.Invoke(() => Channels.Add(new(point.Key, point.Value)));
                }
            }
        }
        catch (Exception ex)
        {
            notificationHost.Invoke("Unable to communicate with the capture server.");
            EventLog.WriteEntry("RefreshChannelsAsync", ex.GetType() + "\n" + ex.Message + "\n" + ex.InnerException?.Message + "\n" + ex.StackTrace, EventLogEntryType.Error);
        }

        // Runs after success or failure, so the view always leaves the loading state; items added
        // before a failure stay in Channels.
        RaisePropertyChanged(nameof(Channels));
        IsLoading = false;
    }

    private async Task RecordAllAsync(bool recordingEnabled)
    {
        this.recordingEnabled = recordingEnabled;

        using HttpClient bulkClient = new()
        {
            BaseAddress = new("http://" + addressSettings.IPAddress + ":15055/")
        };

        try
        {
            string fileName = AddressSettings.GetFileName();
            // Produces a body such as {"filename":"<name>"}, posted with StringContent's default
            // text/plain encoding.
            string bulkMessage = JsonConvert.SerializeObject(new Dictionary<string, string> { { "filename", fileName } });

            // send request to start recording
            HttpResponseMessage response = await bulkClient.PostAsync("post_and_start_all", new StringContent(bulkMessage));
            // The body is read as a map whatever the status code; a body that is not JSON of that
            // shape throws into the catch below.
            Dictionary<int, string> data = await response.Content.ReadFromJsonAsync<Dictionary<int, string>>();

            foreach (KeyValuePair<int, string> point in data)
            {
                if (recordingEnabled)
                {
                    SoldeNiaFileClass fileClass = new();
                    PreviewVM previewVM = null;
                    SoldeNiaPreview preview = new();
                    // The PreviewVM is built through the dispatcher and captured in the local, so
                    // it exists before the item that holds it is created.
                    _ = dispatcher.Invoke(() => previewVM = new PreviewVM());
                    // Started without awaiting, so it runs alongside the channel start post and
                    // its exceptions are not seen here.
                    _ = Task.Run(async () => await fileClass.StartAsync(point.Value, "XXXXXXXX"));

                    response = await bulkClient.PostAsync("post_start_channel", new StringContent(point.Key.ToString()));
                    if (!response.IsSuccessStatusCode)
                    {
                        notificationHost.Invoke($"Unable to start channel {point.Key}");
                        // A channel that fails to start is skipped and gets no item, although its
                        // file class start has already begun.
                        continue;
                    }

                    string resultUrl = await response.Content.ReadFromJsonAsync<string>();
                    dispatcher.Invoke(() => Channels.Add(new(point.Key, point.Value, preview, previewVM, fileClass, resultUrl)));
                    // One-second pause between channels, so starting five channels takes at least
                    // five seconds.
                    await Task.Delay(TimeSpan.FromSeconds(1));
                }
                else
                {
                    dispatcher.Invoke(() => Channels.Add(new(point.Key, point.Value)));
                }
            }
        }
        catch (Exception ex)
        {
            notificationHost.Invoke("Unable to communicate with the capture server.");
            EventLog.WriteEntry("RecordAllAsync", ex.GetType() + "\n" + ex.Message + "\n" + ex.InnerException?.Message + "\n" + ex.StackTrace, EventLogEntryType.Error);
        }

        RaisePropertyChanged(nameof(Channels));
        IsLoading = false;
    }

    /// <summary>
    /// The command path always runs in recording mode.
    /// </summary>
    private async void StartRecording()
    {
        await StartRecordingAsync(true);
    }

    public async Task StartRecordingAsync(bool recordingEnabled)
    {
        this.recordingEnabled = recordingEnabled;

        try
        {
            // The result is discarded; the call only probes whether the state can be read, and
            // recording proceeds even when that probe fails.
            _ = IsRecording();
        }
        catch (Exception ex)
        {
            notificationHost.Invoke("Unable to communicate with the capture server.");
            EventLog.WriteEntry("ChannelsViewModel", ex.GetType() + "\n" + ex.Message, EventLogEntryType.Error);
        }

        await RecordAllAsync(recordingEnabled);
    }

    private async void StartStreaming()
    {
        await RecordingService.StartStreamingAsync();
        // Runs only after the streaming start has completed.
        CheckServerStatus();
    }

    private async void StopRecording()
    {
        await RecordingService.StopRecording();
    }

    private async void CheckServerStatus()
    {
        // The notification is shown when CheckAsync returns true.
        if (await serverStatusChecker.CheckAsync())
        {
            notificationHost.Invoke("The capture server is not responding.");
        }
    }

    private async Task SendChannelIdsAsync()
    {
        using HttpClient startClient = new()
        {
            BaseAddress = new("http://" + addressSettings.IPAddress + ":15055/")
        };

        // Ids are posted one at a time in the current order of Channels.
        foreach (PreviewItem channel in Channels)
        {
            // Responses and failures are passed over, so a failed post for one channel does not
            // stop the others, nor the closing.
            try
            {
                _ = await startClient.PostAsync("send_msg", new StringContent(channel.Id.ToString()));
            }
            catch (Exception)
            {
            }
        }
    }
}
