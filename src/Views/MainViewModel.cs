/*
 * Builds and wires the application's view models and services in one constructor and exposes each
 * through a read-only property for binding. A single DispatcherInvoker, AddressSettings and
 * NotificationHost are shared across the services that take them, and the dispatcher and a dialog
 * service are also registered in SimpleIoc.Default. Construction order matters: each object is
 * created only after every property it is passed has been assigned. The constructor then derives a
 * display Version string from the entry assembly's product version.
 */
using GalaSoft.MvvmLight;
using SoldeNiaTools.Interfaces;
using System.Diagnostics;
using System.Text.RegularExpressions;
using SoldeNiaTools.SubCUI.Controls;
using GalaSoft.MvvmLight.Ioc;

namespace Views
{
    public sealed class MainViewModel : ObservableObject
    {
        private AudioTransitionerService inspectionTransitioner;
        private readonly MicrophoneViewModel audioInputService;
        private readonly DirectoryBrowserViewModel directoryVM;
        private readonly ConnectionViewModel dvrConnectionService;
        private readonly RecordingViewModel eventsVM;
        private readonly ServerStatusChecker framegrabService;
        private readonly ServerNotifier inspectionDirectoryService;
        private string version;
        private readonly TagInsertViewModel tagsVM;
        private readonly InspectionViewModel inspectionVM;
        /// <summary>
        /// Initialized at declaration, so IPService is non-null before the constructor body runs,
        /// and every service constructed with it receives this same instance.
        /// </summary>
        private readonly AddressSettings ipService = new AddressSettings();
        private readonly InspectionsViewModel recentInspectionService;
        private readonly RecordingService recordingService;
        private readonly SnackbarServiceHolder snackbarVM;
        private readonly ChannelsViewModel videosVM;

        public MainViewModel ()
        {
            // One instance serves both the IoC registration and the direct constructor arguments,
            // so all consumers share the same dispatcher.
            DispatcherInvoker dispatcher = new DispatcherInvoker();
            SimpleIoc ioc = SimpleIoc.Default;
            ioc.Register<IDispatcher>(() => dispatcher);
            // Must be registered before GetInstance is called for RecordingViewModel further down.
            ioc.Register<SoldeNia.Core.Desktop.Messaging.Interfaces.IDialogService, SoldeNiaDialogService>();
            // Assigned through the property, which raises change notification via Set;
            // ConnectionViewModel needs it on the next line.
            this.InspectionTransitioner = new AudioTransitionerService();
            this.dvrConnectionService = new ConnectionViewModel(this.IPService, this.InspectionTransitioner);
            // Depends on DVRConnectionService, so it must follow the ConnectionViewModel creation;
            // RecordingViewModel and ChannelsViewModel later depend on it.
            this.recordingService = new RecordingService(this.IPService, this.DVRConnectionService);
            this.recentInspectionService = new InspectionsViewModel(this.DVRConnectionService, this.IPService);
            this.inspectionDirectoryService = new ServerNotifier(this.IPService);
            // The same host goes to the snackbar holder, RecordingViewModel and ChannelsViewModel,
            // so their notifications share one host.
            NotificationHost notificationHost = new NotificationHost();
            this.snackbarVM = new SnackbarServiceHolder(notificationHost);
            this.eventsVM = new RecordingViewModel(this.IPService, dispatcher, this.RecordingService, ioc.GetInstance<SoldeNia.Core.Desktop.Messaging.Interfaces.IDialogService>(), notificationHost);
            this.framegrabService = new ServerStatusChecker(this.IPService);
            this.videosVM = new ChannelsViewModel(this.IPService, dispatcher, this.RecordingService, this.FramegrabService, notificationHost);
            this.directoryVM = new DirectoryBrowserViewModel(this.IPService, dispatcher);
            this.audioInputService = new MicrophoneViewModel(this.IPService);
            this.tagsVM = new TagInsertViewModel();
            // Created last because it takes EventsVM, VideosVM, DirectoryVM and AudioInputService;
            // moving it earlier would pass nulls.
            this.inspectionVM = new InspectionViewModel(this.IPService, this.InspectionDirectoryService, this.EventsVM, this.VideosVM, this.DirectoryVM, this.AudioInputService);
            // Matches the entry assembly's ProductVersion against a pattern supplied by
            // FrameGuard.kl.
            Match match = Regex.Match(FileVersionInfo.GetVersionInfo(System.Reflection.Assembly.GetEntryAssembly().Location).ProductVersion, FrameGuard.kl(-249785169));
            // If the pattern does not match, Version is left null.
            if (match.Success)
            {
                // Joins capture groups 2, 3 and 4 with the same separator between each pair; group
                // 1 is not used.
                this.Version = $"{match.Groups[2].Value}{FrameGuard.kl(-249784533)}{match.Groups[3].Value}{FrameGuard.kl(-249784533)}{match.Groups[4].Value}";
            }
        }

        public MicrophoneViewModel AudioInputService
        {
            get
            {
                return this.audioInputService;
            }
        }

        public DirectoryBrowserViewModel DirectoryVM
        {
            get
            {
                return this.directoryVM;
            }
        }

        public ConnectionViewModel DVRConnectionService
        {
            get
            {
                return this.dvrConnectionService;
            }
        }

        public RecordingViewModel EventsVM
        {
            get
            {
                return this.eventsVM;
            }
        }

        public ServerStatusChecker FramegrabService
        {
            get
            {
                return this.framegrabService;
            }
        }

        public ServerNotifier InspectionDirectoryService
        {
            get
            {
                return this.inspectionDirectoryService;
            }
        }

        public AudioTransitionerService InspectionTransitioner
        {
            get
            {
                return this.inspectionTransitioner;
            }
            set
            {
                // Set raises change notification only when the new value differs from the stored
                // one.
                this.Set(FrameGuard.kl(-249784525), ref this.inspectionTransitioner, value);
            }
        }

        public string Version
        {
            get
            {
                return this.version;
            }
            // Private and raises no change notification; it is assigned only from the constructor.
            private set
            {
                this.version = value;
            }
        }

        public TagInsertViewModel TagsVM
        {
            get
            {
                return this.tagsVM;
            }
        }

        public InspectionViewModel InspectionVM
        {
            get
            {
                return this.inspectionVM;
            }
        }

        public AddressSettings IPService
        {
            get
            {
                return this.ipService;
            }
        }

        public InspectionsViewModel RecentInspectionService
        {
            get
            {
                return this.recentInspectionService;
            }
        }

        public RecordingService RecordingService
        {
            get
            {
                return this.recordingService;
            }
        }

        public SnackbarServiceHolder SnackbarVM
        {
            get
            {
                return this.snackbarVM;
            }
        }

        public ChannelsViewModel VideosVM
        {
            get
            {
                return this.videosVM;
            }
        }
    }
}
