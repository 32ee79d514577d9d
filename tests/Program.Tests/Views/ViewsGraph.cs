using System;

namespace Program.Tests.Views;

/// <summary>
/// The Views part's services joined in the order MainViewModel joins them, on this machine's
/// address, with a dispatcher that runs at once and no dialog service (its
/// IDialogService speaks in WPF types, which do not load here).
/// </summary>
public sealed class ViewsGraph
{
    public ViewsGraph(string address = "127.0.0.1")
    {
        IPService.IPAddress = address;
        Connection = new ConnectionViewModel(IPService, Transitioner);
        Recording = new RecordingService(IPService, Connection);
        RecentInspections = new InspectionsViewModel(Connection, IPService);
        Notifier = new ServerNotifier(IPService);
        Events = new RecordingViewModel(IPService, Dispatcher, Recording, null, Notices);
        StatusChecker = new ServerStatusChecker(IPService);
        Channels = new ChannelsViewModel(IPService, Dispatcher, Recording, StatusChecker, Notices);
        Directories = new DirectoryBrowserViewModel(IPService, Dispatcher);
        Microphone = new MicrophoneViewModel(IPService);
        Inspection = new InspectionViewModel(IPService, Notifier, Events, Channels, Directories, Microphone);
        // Its finalizer calls an address hidden behind FrameGuard, which does not resolve here.
        GC.SuppressFinalize(Inspection);
    }

    public AddressSettings IPService { get; } = new();
    public InlineDispatcher Dispatcher { get; } = new();
    public NotificationHost Notices { get; } = new();
    public AudioTransitionerService Transitioner { get; } = new();
    public ConnectionViewModel Connection { get; }
    public RecordingService Recording { get; }
    public InspectionsViewModel RecentInspections { get; }
    public ServerNotifier Notifier { get; }
    public RecordingViewModel Events { get; }
    public ServerStatusChecker StatusChecker { get; }
    public ChannelsViewModel Channels { get; }
    public DirectoryBrowserViewModel Directories { get; }
    public MicrophoneViewModel Microphone { get; }
    public InspectionViewModel Inspection { get; }
}
