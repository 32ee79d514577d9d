using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Json;
using System.Threading.Tasks;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using Newtonsoft.Json;
using Views;

/// <summary>
/// Inspection View Model
/// </summary>
public sealed partial class InspectionViewModel : ObservableObject
{
    #region Fields
    /// <summary>
    ///  Microphone View Model <br/>
    /// </summary>
    private readonly MicrophoneViewModel microphone;
    /// <summary>
    /// Server Notifier <br/>
    /// </summary>
    private readonly ServerNotifier serverNotifier;
    /// <summary>
    /// Address settings of the server <br/>
    /// </summary>
    private readonly AddressSettings addressSettings;
    /// <summary>
    ///  Reevaluate Tags checkbox <br/>
    /// </summary>
    private bool reevaluateTags;
    /// <summary>
    /// Refresh devices command<br/>
    /// </summary>
    private RelayCommand refreshCmd;
    /// <summary>
    /// Refresh configuration command<br/>
    /// </summary>
    private RelayCommand setInspectionConfigurationCmd;
    /// <summary>
    /// Select Inspection directory command<br/>
    /// </summary>
    private RelayCommand<DirectoryNode> setInspectionDirectoryCmd;
    /// <summary>
    /// Select Inspection directory through the directory tree command<br/>
    /// </summary>
    private RelayCommand<DirectoryNodeViewModel> setInspectionDirectoryTreeItemCmd;
    /// <summary>
    /// Start Inspection with Configuration command<br/>
    /// </summary>
    private RelayCommand startInspectionCmd;
    /// <summary>
    ///  Directory View Model <br/>
    /// </summary>
    private readonly DirectoryBrowserViewModel directoryBrowser;
    /// <summary>
    /// Events View Model <br/>
    /// </summary>
    private readonly RecordingViewModel recording;
    /// <summary>
    ///  Videos View Model <br/>
    /// </summary>
    private readonly ChannelsViewModel channels;
    /// <summary>
    ///  Directory Template <br/>
    /// </summary>
    private string directoryTemplate = FrameGuard.kl(-249785591);
    /// <summary>
    /// Filename Template <br/>
    /// </summary>
    private string filenameTemplate = FrameGuard.kl(-249785541);
    /// <summary>
    /// Split time
    /// </summary>
    private int splitTimeMinutes = 15;
    /// <summary>
    /// stream video during inspection
    /// </summary>
    private bool streamVideo = true;
    #endregion

    #region Constructors

    /// <summary>
    /// Public constructor
    /// </summary>
    /// <exception cref="ArgumentNullException"></exception>
    public InspectionViewModel(AddressSettings addressSettings, ServerNotifier serverNotifier, RecordingViewModel recording, ChannelsViewModel channels, DirectoryBrowserViewModel directoryBrowser, MicrophoneViewModel microphone)
    {
        // Every dependency but the microphone is rejected when null; the microphone is stored as
        // given and is only used when streams start.
        this.addressSettings = addressSettings ?? throw new System.ArgumentNullException(FrameGuard.kl(-249785345));
        this.serverNotifier = serverNotifier ?? throw new System.ArgumentNullException(FrameGuard.kl(-249785470));
        this.recording = recording ?? throw new System.ArgumentNullException(FrameGuard.kl(-249785451));
        this.channels = channels ?? throw new System.ArgumentNullException(FrameGuard.kl(-249785448));
        this.directoryBrowser = directoryBrowser ?? throw new System.ArgumentNullException(FrameGuard.kl(-249785437));
        this.microphone = microphone;

        // Registers this view model's handler with the directory browser, which keeps it reachable
        // from the browser for the browser's lifetime.
        directoryBrowser.DirectorySelected += OnDirectoryChanged;
    }
    #endregion

    /// <summary>
    /// Destructor to notify the server on cleanup
    /// </summary>
    ~InspectionViewModel()
    {
        // Runs on the finalizer thread, so the request is started but never awaited; the client is
        // disposed once the request ends.
        var _client = new HttpClient();
        _client.BaseAddress = new Uri(FrameGuard.kl(-249783994) + addressSettings.IPAddress + FrameGuard.kl(-249783744));
        _client.Timeout = TimeSpan.FromSeconds(5);
        _client.GetAsync(FrameGuard.kl(-249785418)).ContinueWith(_ => _client.Dispose());
    }

    #region Properties

    /// <summary>
    /// Directory Template<br/>
    /// </summary>
    public string DirectoryTemplate
    {
        get { return directoryTemplate; }
        set { Set(FrameGuard.kl(-249786332), ref directoryTemplate, value); }
    }

    /// <summary>
    /// Directory View Model <br/>
    /// </summary>
    public DirectoryBrowserViewModel DirectoryVM { get { return directoryBrowser; } }

    /// <summary>
    /// Event View Model <br/>
    /// </summary>
    public RecordingViewModel EventsVM { get { return recording; } }

    /// <summary>
    /// File Name template
    /// </summary>
    public string FilenameTemplate
    {
        get { return filenameTemplate; }
        set { Set(FrameGuard.kl(-249786308), ref filenameTemplate, value); }
    }
    /// <summary>
    /// Reevaluate Tags Checkbox
    /// </summary>
    public bool ReevaluateTags
    {
        get { return reevaluateTags; }
        set { Set(FrameGuard.kl(-249786142), ref reevaluateTags, value); }
    }

    /// <summary>
    /// Refresh Devices Inspection command property <br/>
    /// </summary>
    public RelayCommand RefreshCmd
    {
        // Commands are created on first access and reused; the second argument is passed as false
        // to every command here.
        get => refreshCmd ??= new(Refresh, false);
    }
    /// <summary>
    /// Refresh Configuration command property <br/>
    /// </summary>
    public RelayCommand SetInspectionConfigurationCmd
    {
        get => setInspectionConfigurationCmd ??= new(SetInspectionConfiguration, false);
    }
    /// <summary>
    /// Select Inspection directory type command property <br/>
    /// </summary>
    public RelayCommand<DirectoryNode> SetInspectionDirectoryCmd
    {
        get => setInspectionDirectoryCmd ??= new(SetInspectionDirectory, false);
    }
    /// <summary>
    /// Select Inspection directory from the directory tree command property <br/>
    /// </summary>
    public RelayCommand<DirectoryNodeViewModel> SetInspectionDirectoryTreeItemCmd
    {
        get => setInspectionDirectoryTreeItemCmd ??= new(SetInspectionDirectory, false);
    }
    /// <summary>
    /// Split Inspection time in minutes <br/>
    /// </summary>
    public int SplitTimeMinutes
    {
        get { return splitTimeMinutes; }
        set { Set(FrameGuard.kl(-249786165), ref splitTimeMinutes, value); }
    }
    /// <summary>
    /// Start Inspection with Configuration command property <br/>
    /// </summary>
    public RelayCommand StartInspectionCmd
    {
        get => startInspectionCmd ??= new(StartInspection, false);
    }

    /// <summary>
    /// Stream Video<br/>
    /// </summary>
    public bool StreamVideo
    {
        get { return streamVideo; }
        set { Set(FrameGuard.kl(-249785776), ref streamVideo, value); }
    }

    /// <summary>
    /// Videos View Model <br/>
    /// </summary>
    public ChannelsViewModel VideosVM { get { return channels; } }
    #endregion

    #region Methods

    /// <summary>
    /// Order matters: video channels start first with the streaming choice, then events, then the
    /// microphone, each awaited before the next.
    /// </summary>
    private async Task StartStreamsAsync()
    {
        await VideosVM.StartRecordingAsync(StreamVideo);
        await EventsVM.StartRecordingAsync();
        await microphone.StartAudioAsync();
    }

    private async void StartInspection()
    {
        await RunInspectionAsync();
    }

    /// <summary>
    /// This client is not given a timeout, unlike the other clients in this class, so it uses the
    /// HttpClient default of 100 seconds.
    /// </summary>
    private async Task LoadConfigurationAsync()
    {
        using var _client = new HttpClient();
        _client.BaseAddress = new Uri(FrameGuard.kl(-249783994) + addressSettings.IPAddress + FrameGuard.kl(-249783744));

        Dictionary<string, string> _configuration;
        try
        {
            var _response = await _client.GetAsync(FrameGuard.kl(-249785510));
            _configuration = await _response.Content.ReadFromJsonAsync<Dictionary<string, string>>();
        }
        catch { return; }

        // Unknown keys are ignored, and keys missing from the reply keep their current values.
        foreach (var _key in _configuration.Keys)
        {
            if (_key == FrameGuard.kl(-249786332))
                DirectoryTemplate = _configuration[_key];
            else if (_key == FrameGuard.kl(-249786308))
                FilenameTemplate = _configuration[_key];
            else if (_key == FrameGuard.kl(-249786165))
                SplitTimeMinutes = Int32.TryParse(_configuration[_key], out var _time) ? _time : 15;
            else if (_key == FrameGuard.kl(-249786142))
                ReevaluateTags = Boolean.TryParse(_configuration[_key], out var _bool) ? _bool : false;
            else if (_key == FrameGuard.kl(-249786113))
                StreamVideo = Boolean.TryParse(_configuration[_key], out var _bool2) ? _bool2 : false;
        }
    }

    /// <summary>
    /// Values are sent as strings, so 15 becomes "15" and true becomes "True", which the
    /// Boolean.TryParse on load reads back.
    /// </summary>
    private async void SetInspectionConfiguration()
    {
        using var _client = new HttpClient();
        _client.BaseAddress = new Uri(FrameGuard.kl(-249783994) + addressSettings.IPAddress + FrameGuard.kl(-249783744));
        _client.Timeout = TimeSpan.FromSeconds(5);

        // Post the Configuration 
        var _configuration = new Dictionary<string, string>()
        {{ FrameGuard.kl(-249786332), DirectoryTemplate},
         { FrameGuard.kl(-249786308), FilenameTemplate},
         { FrameGuard.kl(-249786165), SplitTimeMinutes.ToString() },
         { FrameGuard.kl(-249786142), ReevaluateTags.ToString()},
         { FrameGuard.kl(-249786113), StreamVideo.ToString()}};

        // The reply is discarded and all errors are swallowed, so a failed save gives the user no
        // sign.
        try
        { _ = await _client.PostAsync(FrameGuard.kl(-249786218), new StringContent(JsonConvert.SerializeObject(_configuration))); } catch { }
    }

    private async Task RunInspectionAsync()
    {
        // Streams start on a thread pool thread, so anything the three start calls touch must not
        // require the UI thread.
        await Task.Run(StartStreamsAsync);
    }

    private async void SetInspectionDirectory(DirectoryNodeViewModel Selection)
    {
        // The chosen node becomes the root, then the server is told of it before the configuration
        // is loaded for that directory.
        DirectoryVM.Root = Selection.Directory;
        DirectoryVM.Selected = Selection;
        await serverNotifier.ReportWithName(Selection.Directory);
        await LoadConfigurationAsync();
    }

    private async void SetInspectionDirectory(DirectoryNode Selection)
    {
        DirectoryVM.Root = Selection;
        // Selected is null when no loaded node matches the chosen directory.
        DirectoryVM.Selected = DirectoryVM.Directories.FirstOrDefault(x => Equals(x.Directory, Selection));
        await serverNotifier.ReportWithName(Selection);
        await LoadConfigurationAsync();
    }

    private async void Refresh()
    {
        using var _client = new HttpClient();
        _client.BaseAddress = new Uri(FrameGuard.kl(-249783994) + addressSettings.IPAddress + FrameGuard.kl(-249783744));
        _client.Timeout = TimeSpan.FromSeconds(5);

        // Post the root directory
        var _configuration = new Dictionary<string, string>()
        { { FrameGuard.kl(-249782534), DirectoryVM.Root.FullName} };

        try
        { _ = await _client.PostAsync(FrameGuard.kl(-249786178), new StringContent(JsonConvert.SerializeObject(_configuration))); } catch { }
    }
    #endregion
}
