/*
 * Builds and wires the whole desktop application at startup, then exposes the resulting services
 * and view models as bindable properties on one locator object. The constructor starts an
 * asynchronous chain. Start picks a license and SKU. RegisterBaseServicesAsync sets up dispatch,
 * progress, settings, data relays and time sources. RegisterWebServices sets up the cloud clients,
 * then awaits RegisterVideoAsync to build every video channel before asking StreamLogInService to
 * log in. A successful login raises LoggedIn, which runs LogInAsync to connect the client hub,
 * attach presentations and streams, and clear IsInitializing. Objects are shared through the
 * SimpleIoc container, often under per-channel string keys such as "1", "1e" or "1ew", and most
 * view models are registered with the TimedSettingsService so LoadSettingsAsync can apply saved
 * settings once they all exist.
 */
using EmbedIO.WebApi;
using GalaSoft.MvvmLight;
using Microsoft.AspNetCore.SignalR.Client;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using SoldeNia.Core;
using SoldeNia.Core.Communicators;
using SoldeNia.Core.Desktop;
using SoldeNia.Core.Desktop.Communicators;
using SoldeNia.Core.Desktop.Interfaces;
using SoldeNia.Core.Desktop.IOC;
using SoldeNia.Core.Desktop.Messaging.Interfaces;
using SoldeNia.Core.Desktop.Services;
using SoldeNia.Core.Desktop.ViewModels;
using SoldeNia.Core.Features.Client;
using SoldeNia.Core.Features.DefinedData;
using SoldeNia.Core.Features.Hub;
using SoldeNia.Core.Features.Identity;
using SoldeNia.Core.Features.MAPI;
using SoldeNia.Core.Interfaces;
using SoldeNia.Core.Models;
using SoldeNia.Core.Services;
using SoldeNia.Inspector.WPF.UI.Services;
using SoldeNia.Inspector.WPF.ViewModels;
using SoldeNia.Standard.Extensions;
using SoldeNia.Standard.Inspections.Services;
using SoldeNia.Standard.Interfaces;
using SoldeNia.Standard.Models;
using DravaFen.API.Controllers;
using DravaFen.API.Interfaces;
using DravaFen.Factories;
using DravaFen.Features;
using DravaFen.Features.AudioInput;
using DravaFen.Features.Blackbox;
using DravaFen.Features.Channels;
using DravaFen.Features.CloudDVR;
using DravaFen.Features.Clients;
using DravaFen.Features.ClientIO;
using DravaFen.Features.Data;
using DravaFen.Features.DataRouting;
using DravaFen.Features.DataSync;
using DravaFen.Features.Edge;
using DravaFen.Features.EthernetInput;
using DravaFen.Features.Grid;
using DravaFen.Features.Hub;
using DravaFen.Features.Identity;
using DravaFen.Features.Inspector;
using DravaFen.Features.LocalAPI;
using DravaFen.Features.MSAL;
using DravaFen.Features.Nexus;
using DravaFen.Features.Onvif;
using DravaFen.Features.Orphie;
using DravaFen.Features.Profiles;
using DravaFen.Features.Rayfin;
using DravaFen.Features.Recording;
using DravaFen.Features.Reconnection;
using DravaFen.Features.RDI;
using DravaFen.Features.RTSPOutput;
using DravaFen.Features.STR;
using DravaFen.Features.Stills;
using DravaFen.Features.VideoOutput;
using DravaFen.Features.SettingsWindow;
using DravaFen.Helpers;
using DravaFen.MediaCaptureWizard;
using DravaFen.Models;
using DravaFen.Services;
using DravaFen.Services.Rayfin;
using DravaFen.ViewModels;
using SoldeNiaTools;
using SoldeNiaTools.Communicators;
using SoldeNiaTools.Communicators.DataTypes;
using SoldeNiaTools.Communicators.Interfaces;
using SoldeNiaTools.DVR;
using SoldeNiaTools.DVR.Features.Encoding;
using SoldeNiaTools.DVR.Helpers;
using SoldeNiaTools.DVR.Models;
using SoldeNiaTools.DVR.Services;
using SoldeNiaTools.DVR.ViewModels;
using SoldeNiaTools.Enums;
using SoldeNiaTools.Extras;
using SoldeNiaTools.Helpers;
using SoldeNiaTools.Interfaces;
using SoldeNiaTools.Messaging.Interfaces;
using SoldeNiaTools.Messaging.Models;
using SoldeNiaTools.Overlay;
using SoldeNiaTools.Overlay.ViewModels;
using SoldeNiaTools.Services;
using SoldeNiaTools.Settings;
using SoldeNiaTools.SoldeNiaLive.Factories;
using SoldeNiaTools.SoldeNiaLive.Interfaces;
using SoldeNiaTools.SoldeNiaLive.Models;
using SoldeNiaTools.SoldeNiaLive.Services;
using SoldeNiaTools.SoldeNiaLive.ViewModels;
using SoldeNiaTools.SubCUI.Controls;
using SoldeNiaTools.SubCUI.Services;
using SoldeNiaTools.ViewModels;
using SoldeNiaTools.Zeroconf;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using System.Windows;
using MPLATFORMLib;
using EmbedIO;
using EmbedIO.Sessions;

namespace DravaFen
{
    /// <summary>
    /// Acts as the binding root for the views: the Set calls inherited from ObservableObject raise
    /// change notifications. Most properties have private setters and are assigned only once,
    /// during the startup chain, so a view bound early sees null until the matching step has run.
    /// </summary>
    public class ViewModelLocator : ObservableObject
    {
        /// <summary>
        /// Set to SimpleIoc.Default in the constructor before Start runs, so every startup step
        /// registers into and resolves from that one default container.
        /// </summary>
        private readonly SimpleIoc ioc;
        /// <summary>
        /// One directory-sync service per channel, added only when local media capture is shown.
        /// The list is handed as an array to the grid SyncRecordingService built after the channel
        /// loop.
        /// </summary>
        private readonly List<RecordingDirectorySyncService> syncServices = new();
        /// <summary>
        /// Per-channel recorders that write under the "Clips" path. They are combined into one
        /// CompositeRecorder only when both inspection and local media capture are shown.
        /// </summary>
        private readonly List<SoldeNiaRecorder> clipRecorders = new();
        private AccessCodeService accessCodeService;
        // Our own ViewModels
        private ActivationService activationService;
        /// <summary>
        /// Extra recorder created only for the first channel. It shares that channel's recording
        /// inputs but has its own writer. Its Directory follows channel 1's path-source base
        /// directory, and it backs the anomalies web API and CoabisInterpretation.
        /// </summary>
        private SoldeNiaRecorder anomaly;
        private AudioInputVM audioInputVM;
        private InspectorAudioService audioService;
        private ClientHubConnectionService clientHubConnectionService;

        private DataIOCollectionVM dataIOCollectionVM;
        private DataLoggingVM dataLoggingVM;
        private DataRelayService dataOutput;
        private DataRoutingService dataRoutingService;
        private DataRoutingVM dataRoutingVM;
        private DataSelectionVM dataSelectionVM;
        private DataSelectionVM outputDataSelectionVM;
        private DataWizardService dataWizardService;
        private InspectionFilePickingService dialogFilePickingService;
        private DivePlanVM divePlanVM;
        private EdgeServerVM edgeServerVM;
        private RecordingViewModel eventsVM;
        private FolderPickingService folderPickingService;
        private GlobalSettingsVM globalSettings;
        /// <summary>
        /// Raised through HasStartedLoggingIn at the start of LogInAsync and never cleared in this
        /// class.
        /// </summary>
        private bool hasStartedLoggingIn;
        /// <summary>
        /// Starts true, so the "Initializing:" progress entry added in RegisterBaseServicesAsync
        /// stays pending. It is cleared at the end of LogInAsync, or earlier by a failed
        /// validation. While it is true, the first IsStartedChanged of each ethernet or Rayfin
        /// input also adds a camera-connection progress entry.
        /// </summary>
        private bool isInitializing = true;
        private DataRelayService inputRelay;
        private LastReceivedService lastReceivedService;
        private LicenseService licenseService;
        private MultiInputReconnectionService multiInputReconnectionService;
        private MultiRayfinControlVM multiRayfinControlVM;
        private MultiWhiteBalanceVM multiWhiteBalanceVM;
        private TransitionerService overlaysTransitioner;
        /// <summary>
        /// One SCIPathSourceService per channel, filled only for channels where a capture recorder
        /// is built, in channel order.
        /// </summary>
        private List<SCIPathSourceService> pathSourceServices;
        /// <summary>
        /// Per-channel picture triple added alongside each capture recorder. The first entry backs
        /// the framegrab and still web APIs and CoabisInterpretation. The whole list feeds
        /// MultiFramegrabService when inspection is shown.
        /// </summary>
        private List<(PicturePathVM PicturePathVM, PictureTakingVM PictureTakingVM, PreviewVM PreviewVM)> pictureVMs = new();
        private PriorityVideoService priorityVideoService;

        private EdgeServerModel edgeServerModel;
        private GridService gridService;
        private ProgressService progressService;
        private ProxyVM proxyVM;
        /// <summary>
        /// One RDIService per channel, in channel order, handed to GlobalStateListener after the
        /// loop.
        /// </summary>
        private List<RDIService> rdiServices = new();
        private TimedSettingsService settingsService;
        private SettingsWindowService settingsWindowService;

        private SignInVM signInVM;
        private SKUVM skuVM;
        private StreamLogInService streamLoginService;
        private StreamTransitionerService streamTransitionerService;
        private ValidationService validationService;
        private TimeSourceVM timeSourceVM;
        private DataTimeSourceVM dataTimeSourceVM;
        private RayfinControlVM rayfinControl;
        /// <summary>
        /// Data definitions read from datadefinitions.json in RegisterBaseServicesAsync. The list
        /// stays empty if reading or parsing fails; the overlay factory later receives every
        /// definition value from it.
        /// </summary>
        private List<DataDefinition> definitions = new();

        private TagInsertViewModel tagsVM;
        /// <summary>
        /// Main per-channel capture recorders in channel order, reset at the start of
        /// RegisterVideoServices. The first one serves the recording web API. All of them make up
        /// the CompositeRecorder and the GlobalSettingsVM recorder array.
        /// </summary>
        private List<SoldeNiaRecorder> recorders = new();
        private MultiRayfinRecordingVM multiRayfinRecordingVM;
        private PictureTakingVM pictureTakingVM;
        private MultiRayfinStillVM multiRayfinStillVM;
        private RayfinDetectionService rayfinDetectionService;
        private OnvifCameraService onvifCameraService;
        /// <summary>
        /// Stays null until the Edge region near the end of RegisterVideoServices. The per-channel
        /// EdgeDataOutputService lambdas read it with ?., so any call made before then gets a null
        /// hub connection.
        /// </summary>
        private EdgeSourcesService edgeSourcesService;
        private InspectorService inspectorService;

        public ViewModelLocator()
        {
            ioc = SimpleIoc.Default;
            // Start is not awaited. A fault anywhere in the chain reaches this continuation, which
            // writes the innermost exception message to the Windows event log and ends the process
            // with exit code 1. RegisterBaseServicesAsync contains no await, so Start runs on the
            // constructor's thread through base setup and into RegisterWebServices until an await
            // there first yields.
            Start().ContinueWith(t =>
            {
                // The ?? "" keeps the event-log source argument non-null when no application title
                // is available.
                EventLog.WriteEntry(SKUService.ApplicationTitle ?? "", t.Exception.GetBaseException().Message + "\nThe application will close.", EventLogEntryType.Error);
                Environment.Exit(1);
            }, TaskContinuationOptions.OnlyOnFaulted);
        }

        // User Interface
        public AccessCodeService AccessCodeService
        {
            get => accessCodeService;
            set => Set(nameof(AccessCodeService), ref accessCodeService, value);
        }

        public ActivationService ActivationService
        {
            get => activationService;
            private set => Set(nameof(ActivationService), ref activationService, value);
        }

        public ApplicationInfo AppInfo { get; private set; }

        public UpdateService UpdateService { get; private set; }

        // Rayfin
        public RayfinRomService RomService { get; private set; }

        // Services
        public StreamFunctionsService StreamFunctionsService { get; private set; }

        public RayfinRentalAssets RayfinRentalAssets { get; private set; }
        public RayfinUpdateVM RayfinUpdateVM { get; private set; }

        public AudioInputVM AudioInputVM
        {
            get => audioInputVM;
            private set => Set(nameof(AudioInputVM), ref audioInputVM, value);
        }

        public ClientHubConnectionService ClientHubConnectionService
        {
            get => clientHubConnectionService;
            private set => Set(nameof(ClientHubConnectionService), ref clientHubConnectionService, value);
        }

        public DataIOCollectionVM DataIOCollectionVM
        {
            get => dataIOCollectionVM;
            private set => Set(nameof(DataIOCollectionVM), ref dataIOCollectionVM, value);
        }

        public DataLoggingVM DataLoggingVM
        {
            get => dataLoggingVM;
            set => Set(nameof(DataLoggingVM), ref dataLoggingVM, value);
        }

        public DataRelayService DataRelayService
        {
            get => inputRelay;
            private set => Set(nameof(DataRelayService), ref inputRelay, value);
        }

        public DataRoutingService DataRoutingService
        {
            get => dataRoutingService;
            private set => Set(nameof(DataRoutingService), ref dataRoutingService, value);
        }

        public DataRoutingVM DataRoutingVM
        {
            get => dataRoutingVM;
            private set => Set(nameof(DataRoutingVM), ref dataRoutingVM, value);
        }

        public DataSelectionVM DataSelectionVM
        {
            get => dataSelectionVM;
            private set => Set(nameof(DataSelectionVM), ref dataSelectionVM, value);
        }

        public DataSelectionVM OutputDataSelectionVM
        {
            get => outputDataSelectionVM;
            private set => Set(nameof(OutputDataSelectionVM), ref outputDataSelectionVM, value);
        }

        public DataWizardService DataWizardService
        {
            get => dataWizardService;
            private set => Set(nameof(DataWizardService), ref dataWizardService, value);
        }

        public InspectionFilePickingService DialogFilePickingService
        {
            get => dialogFilePickingService;
            private set => Set(nameof(DialogFilePickingService), ref dialogFilePickingService, value);
        }

        public DivePlanVM DivePlanVM
        {
            get => divePlanVM;
            private set => Set(nameof(DivePlanVM), ref divePlanVM, value);
        }

        public EdgeServerVM EdgeServerVM
        {
            get => edgeServerVM;
            private set => Set(nameof(EdgeServerVM), ref edgeServerVM, value);
        }

        public EnvironmentService EnvironmentService { get; private set; }

        public RecordingViewModel EventsVM
        {
            get => eventsVM;
            private set => Set(nameof(EventsVM), ref eventsVM, value);
        }

        public FolderPickingService FolderPickingService
        {
            get => folderPickingService;
            private set => Set(nameof(FolderPickingService), ref folderPickingService, value);
        }

        public GlobalSettingsVM GlobalSettingsVM
        {
            get => globalSettings;
            private set => Set(nameof(GlobalSettingsVM), ref globalSettings, value);
        }

        public bool HasStartedLoggingIn
        {
            get => hasStartedLoggingIn;
            private set => Set(nameof(HasStartedLoggingIn), ref hasStartedLoggingIn, value);
        }

        /// <summary>
        /// Plain auto-property without change notification. LogInAsync sets it once, right after
        /// ClientHubConnectionService.StartAsync, and the progress conditions poll it through
        /// closures rather than a binding.
        /// </summary>
        public bool IsConnectedToHub { get; private set; }

        public bool IsInitializing
        {
            get => isInitializing;
            private set => Set(nameof(IsInitializing), ref isInitializing, value);
        }

        public LastReceivedService LastReceivedService
        {
            get => lastReceivedService;
            private set => Set(nameof(LastReceivedService), ref lastReceivedService, value);
        }

        public MAPIService ManagementService { get; private set; }

        public MultiInputReconnectionService MultiInputReconnectionService
        {
            get => multiInputReconnectionService;
            private set => Set(nameof(MultiInputReconnectionService), ref multiInputReconnectionService, value);
        }

        // Multi
        public MultiRayfinControlVM MultiRayfinControlVM
        {
            get => multiRayfinControlVM;
            private set => Set(nameof(MultiRayfinControlVM), ref multiRayfinControlVM, value);
        }

        public MultiRayfinRecordingVM MultiRayfinRecordingVM
        {
            get => multiRayfinRecordingVM;
            private set => Set(nameof(MultiRayfinRecordingVM), ref multiRayfinRecordingVM, value);
        }

        public MultiRayfinStillVM MultiRayfinStillVM
        {
            get => multiRayfinStillVM;
            private set => Set(nameof(MultiRayfinStillVM), ref multiRayfinStillVM, value);
        }

        public MultiWhiteBalanceVM MultiWhiteBalanceVM
        {
            get => multiWhiteBalanceVM;
            private set => Set(nameof(MultiWhiteBalanceVM), ref multiWhiteBalanceVM, value);
        }
        
        public OnvifCameraService OnvifCameraService
        {
            get => onvifCameraService;
            private set => Set(nameof(OnvifCameraService), ref onvifCameraService, value);
        }

        public TransitionerService OverlaysTransitioner
        {
            get => overlaysTransitioner;
            set => Set(nameof(OverlaysTransitioner), ref overlaysTransitioner, value);
        }

        public PriorityVideoService PriorityVideoService
        {
            get => priorityVideoService;
            private set => Set(nameof(PriorityVideoService), ref priorityVideoService, value);
        }

        public ProgressService ProgressService
        {
            get => progressService;
            private set => Set(nameof(ProgressService), ref progressService, value);
        }

        /// <summary>
        /// Resolved from the container on first read and cached in the field.
        /// RegisterBaseServicesAsync registers ProxyVM with the container and also resolves it
        /// there, so that instance is also the one given to the settings service.
        /// </summary>
        public ProxyVM ProxyVM => proxyVM ??= ioc.GetInstance<ProxyVM>();

        public RayfinDetectionService RayfinDetectionService
        {
            get => rayfinDetectionService;
            private set => Set(nameof(RayfinDetectionService), ref rayfinDetectionService, value);
        }

        public GridService GridService
        {
            get => gridService;
            private set => Set(nameof(GridService), ref gridService, value);
        }

        public InspectorService InspectorService
        {
            get => inspectorService;
            set => Set(nameof(InspectorService), ref inspectorService, value);
        }

        public SettingsWindowService SettingsWindowService
        {
            get => settingsWindowService;
            set => Set(nameof(SettingsWindowService), ref settingsWindowService, value);
        }

        public LicenseService LicenseService
        {
            get => licenseService;
            set => Set(nameof(LicenseService), ref licenseService, value);
        }

        public SKUVM SKUVM
        {
            get => skuVM;
            set => Set(nameof(SKUVM), ref skuVM, value);
        }

        public SignInVM SignInVM
        {
            get => signInVM;
            set => Set(nameof(SignInVM), ref signInVM, value);
        }

        public SnackbarServiceHolder SnackbarVM { get; private set; }

        public StreamLogInService StreamLoginService
        {
            get => streamLoginService;
            private set => Set(nameof(StreamLoginService), ref streamLoginService, value);
        }

        public StreamTransitionerService StreamTransitionerService
        {
            get => streamTransitionerService;
            set => Set(nameof(StreamTransitionerService), ref streamTransitionerService, value);
        }

        public TagInsertViewModel TagsVM
        {
            get => tagsVM;
            set => Set(nameof(TagsVM), ref tagsVM, value);
        }

        public ValidationService ValidationService
        {
            get => validationService;
            private set => Set(nameof(ValidationService), ref validationService, value);
        }

        #region Time Source
        public TimeSourceVM TimeSourceVM
        {
            get => timeSourceVM;
            private set => Set(nameof(TimeSourceVM), ref timeSourceVM, value);
        }

        public DataTimeSourceVM DataTimeSourceVM
        {
            get => dataTimeSourceVM;
            private set => Set(nameof(DataTimeSourceVM), ref dataTimeSourceVM, value);
        }
        #endregion

        public List<RTSPConnectionService> RTSPConnectionServices { get; } = new List<RTSPConnectionService>();

        /// <summary>
        /// Subscribed in RegisterWebServices. A successful activation adds a progress entry whose
        /// condition is IsConnectedToHub. That flag is only set in LogInAsync, so the entry stays
        /// pending until the hub connection succeeds there.
        /// </summary>
        private void ActivationService_Activated(object sender, ActivationResult e)
        {
            if(e.IsSuccess)
                ProgressService.Add(new Tuple<Func<bool>, string>(() => IsConnectedToHub, "Connecting for the first time..."));
        }

        /// <summary>
        /// Creates the SignalR client-hub connection and the services around it. It is called from
        /// RegisterWebServices after EnvironmentService exists, because the deployment environment
        /// picks the host name.
        /// </summary>
        private void ConfigureClientHub()
        {
            var environment = EnvironmentHelpers.EnvironmentToString(EnvironmentService.DeploymentEnvironment);
            // The environment string from EnvironmentHelpers is spliced into the host name, so
            // each deployment environment reaches its own client hub.
            var baseUrl = $"https://clienthub{environment}.example/ClientHub";

            // ForeverRetryPolicy is given to WithAutomaticReconnect, so reconnect attempts after a
            // dropped connection are decided by that policy rather than the default schedule.
            var clientHub = new HubConnectionBuilder()
                            .WithUrl(baseUrl)
                            .WithAutomaticReconnect(new ForeverRetryPolicy())
                            .Build();
            // In SignalR's client, ServerTimeout is how long the client waits without hearing from
            // the server before treating the connection as lost, and KeepAliveInterval is how
            // often it pings. Here that is 60 s and 2 s.
            clientHub.ServerTimeout = TimeSpan.FromSeconds(60);
            clientHub.KeepAliveInterval = TimeSpan.FromSeconds(2);
            // The connection is registered before HubService and ClientHubConnectionService are
            // created from the container. LogInAsync later resolves the same HubConnection for the
            // Rayfin SignalR controller.
            ioc.Register(() => clientHub);

            var hub = ioc.CreateInstance<HubService>();
            ioc.Register(() => hub);
            ClientHubConnectionService = ioc.CreateInstance<ClientHubConnectionService>();
            // ClientHubConnectionService is also exposed as IConnectionService, so code resolving
            // the interface gets this same instance. LogInAsync starts it.
            ioc.Register<IConnectionService>(() => ClientHubConnectionService);
        }

        /// <summary>
        /// Runs from LogInAsync only when the SKU uses profiles. It needs SKUVM for the channel
        /// count and the event-log source name.
        /// </summary>
        private void ConfigureProfiles()
        {
            AutoIncrementCRUD<Profile> profileCrud;
            // BaseDirectory normally ends with a separator, so the concatenation yields the
            // Settings subfolder next to the executable.
            var profilesFile = new FileInfo(AppDomain.CurrentDomain.BaseDirectory + "Settings\\profiles.json");
            try
            {
                // If constructing the CRUD over the existing file throws for any reason, the file
                // is deleted and construction is tried once more. A second failure is not caught
                // here and propagates to LogInAsync.
                profileCrud = new AutoIncrementCRUD<Profile>(profilesFile);
            }
            catch
            {
                File.Delete(profilesFile.FullName);
                profileCrud = new AutoIncrementCRUD<Profile>(profilesFile);
            }

            EventLog.WriteEntry($"{SKUVM.ApplicationTitle}:ConfigureProfiles","Opening profiles: " + profilesFile.FullName);
            ioc.Register(() => profileCrud);
            // ProfileService is created with the channel count so it can size per-channel profile
            // data. It is registered before ProfileController is created.
            var profileService = ioc.CreateInstance<ProfileService>(SKUVM.NumberOfChannels);

            ioc.Register(() => profileService);
            // The controller is created for its side effects with the "clienthub" argument; no
            // reference is kept.
            _ = ioc.CreateInstance<ProfileController>("clienthub");
        }

        /// <summary>
        /// Loads saved settings into every object registered with settingsService. It is called
        /// from RegisterVideoAsync only after RegisterVideoServices, so all per-channel view models
        /// are registered before LoadAsync runs.
        /// </summary>
        private async Task LoadSettingsAsync()
        {
            bool loadingSettings = true;
            // The progress condition reads the local loadingSettings through a closure, so the
            // entry clears when the flag is set false at the end of this method, whether loading
            // succeeded or not.
            ProgressService.Add(new Tuple<Func<bool>, string>(() => !loadingSettings, "Loading settings..."));
            
            // Each ApplySettingsError raised during or after loading adds its own error entry with
            // the error text. A background task clears that entry's flag after 24 seconds, so the
            // message shows for that long and then the condition becomes true.
            settingsService.ApplySettingsError += (_, e) =>
            {
                bool applySettingsError = true;
                ProgressService.Add(new Tuple<Func<bool>, string>(() => !applySettingsError, "ErrorCode:0004 " + e + " Please contact support@company.example"));
                _ = Task.Run(async () => {
                    await Task.Delay(TimeSpan.FromSeconds(24));
                    applySettingsError = false;
                });
            };
            try
            {
                // A failure while loading is only written to the event log with the outer and
                // inner messages. Startup continues with whatever settings were applied.
                await settingsService.LoadAsync();
            }
            catch (Exception ex)
            {
                EventLog.WriteEntry($"{SKUVM.ApplicationTitle}:LoadSettingsAsync",ex.Message + "\n" + ex.InnerException?.Message);
            }
            loadingSettings = false;
        }

        /// <summary>
        /// Runs on the dispatcher when StreamLogInService raises LoggedIn, with the group id from
        /// the event. It relies on RegisterVideoServices having finished, because it reads the
        /// streaming view models, channel-name view models and MultiInputReconnectionService
        /// created there. It ends by clearing IsInitializing.
        /// </summary>
        private async Task LogInAsync(string groupId)
        {
            HasStartedLoggingIn = true;

            // The IdentityController is created with a (version, groupId) tuple and kept alive
            // only by whatever it registers itself with.
            _ = ioc.CreateInstance<IdentityController>((SKUVM.Version.ToString(), groupId));

            // The entry's condition is IsConnectedToHub, which is set two lines below from the
            // connection state. If the connection fails, IsConnected stays false and this entry
            // remains pending.
            ProgressService.Add(new Tuple<Func<bool>, string>(() => IsConnectedToHub, "Connecting to hub..."));
            await ClientHubConnectionService.StartAsync();
            IsConnectedToHub = ClientHubConnectionService.IsConnected;
            // The group id is stored on the service before fetching, and then also passed to the
            // fetch.
            var presSourceService = ioc.GetInstance<PresentationSourcesService>();
            presSourceService.GroupId = groupId;
            IEnumerable<SoldeNiaTools.SoldeNiaLive.ViewModels.PresentationSources> sources;
            // Only ArgumentNullException is caught. It and a null result both end up as an empty
            // sequence, so the later loops and lookups never see null.
            try
            {
                sources = await presSourceService.GetPresentationSourcesAsync(groupId);
            }
            catch(ArgumentNullException ex)
            {
                Console.WriteLine(ex.Message);
                sources = null;
            }
            if (sources == null)
                sources = Enumerable.Empty<SoldeNiaTools.SoldeNiaLive.ViewModels.PresentationSources>();
            // Each channel's PresentationInputVM gets the same sources appended through the
            // dispatcher's Invoke, so the collection changes happen on the UI thread. Calling
            // LogInAsync again appends the sources again.
            foreach (PresentationInputVM item in ioc.GetAllInstances<PresentationInputVM>())
                ioc.GetInstance<IDispatcher>().Invoke(() => item.PresentationSources.AddRange(sources));
            var repo = ioc.GetInstance<List<StreamClientInfo>>();
            // GetAllCreatedInstances returns only streaming view models that already exist. With
            // streaming shown, RegisterVideoServices created one per channel, so streams[0] is
            // channel 1's view model.
            var streams = ioc.GetAllCreatedInstances<SoldeNiaMultiStreamingVM>().ToArray();
            
            if (SKUService.ShowStreaming)
            {
                // The CloudDVRService is tied to the first channel's stream only.
                ioc.CreateInstance<CloudDVRService>(streams[0]);
            }

            ioc.Register<IStreamConfiguration[]>(() => streams);

            var clientList = ioc.GetInstance<ObservableCollection<PresentationSources>>();

            // The channel service receives the channel count plus arrays of every
            // NetworkStatsService and already-created ChannelNameVM, which were registered per
            // channel key in RegisterVideoServices.
            var channelService = ioc.CreateInstance<ChannelService>(SKUVM.NumberOfChannels, ioc.GetAllInstances<NetworkStatsService>().ToArray(), ioc.GetAllCreatedInstances<ChannelNameVM>().ToArray());
            ioc.Register(() => channelService);

            if (SKUService.ShowStreaming)
            {
                var dialog = ioc.GetInstance<IDialogService>();
                // Stream lists are flattened and Distinct is applied, so a stream present in
                // several registered lists gets one Warning handler rather than one per list. Each
                // warning is shown through the dialog service.
                foreach (var streamer in ioc.GetAllInstances<IEnumerable<ISoldeNiaStream>>().SelectMany(s => s).Distinct())
                {
                    streamer.Warning += (_, e) => dialog.Show(e, "SoldeNia");
                }

                // ClientIOService is built from the first registered stream list only.
                var clientIoService = ioc.CreateInstance<ClientIOService>(ioc.GetAllInstances<IEnumerable<ISoldeNiaStream>>().First());
                ioc.Register(() => clientIoService);
                ioc.CreateInstance<ClientIOController>();
                ioc.Register(() => ioc.GetAllCreatedInstances<ChannelNameVM>().ToArray());
                // The Rayfin SignalR controller is wired to the Rayfin input view model registered
                // under key "1" and to the first stream, so it covers channel 1. It is created for
                // its side effects.
                _ = new RayfinSignalRConnectionController(ioc.GetInstance<HubConnection>(), ioc.GetInstance<HubService>(), RayfinDetectionService, ioc.GetInstance<RayfinRTSPInputVM>("1"), streams[0]);
                ioc.CreateInstance<ChannelController>();
            }

            if (SKUService.UseProfiles)
            {
                ConfigureProfiles();
                StartProfileAPI();
            }

            // Presentations are refreshed on every stream before the pairing loop below reads
            // PresentationId and StreamOnStart.
            foreach (SoldeNiaMultiStreamingVM stream in streams)
                await stream.RefreshPresentationsAsync();

            // Pairs saved client info with streams by position, up to the shorter of the two. For
            // example, 3 repo entries and 2 streams pair indexes 0 and 1, and the third entry is
            // left unused.
            for (int i = 0; i < repo.Count() && i < streams.Count(); i++)
            {
                StreamClientInfo repoClient = repo[i];
                streams[i].StreamClientInfo = repoClient;
                // The stream's saved PresentationId is looked up among the fetched sources. If it
                // is not found, the first source is used. If there are no sources, Presentation
                // stays null and the stream does not auto-start.
                streams[i].Presentation = sources.FirstOrDefault(s => s.Presentation.Id == streams[i].PresentationId)?.Presentation;
                if (streams[i].Presentation == null) streams[i].Presentation = sources.FirstOrDefault()?.Presentation;
                // Auto-start needs StreamOnStart, a presentation and a presentation that is not
                // one-time. StartAsync is not awaited, so streams start in the background while
                // login continues.
                if(streams[i].StreamOnStart && streams[i].Presentation != null && !streams[i].Presentation.IsOneTime)
                    streams[i].StartAsync();
            }

            // Input reconnection starts only after login, even though the service was built during
            // video setup.
            MultiInputReconnectionService.Start();

            // Clearing this completes the "Initializing:" progress entry added in
            // RegisterBaseServicesAsync.
            IsInitializing = false;
        }

        /// <summary>
        /// Called at the end of RegisterBaseServicesAsync. It makes the main window visible through
        /// the dispatcher and hooks its Closed event. Settings are saved on close, and processes
        /// named "node" are terminated.
        /// </summary>
        private void OnCompleted()
        {
            ioc.GetInstance<IDispatcher>().Invoke(() =>
            {
                Application.Current.MainWindow.Visibility = Visibility.Visible;
                Application.Current.MainWindow.Closed += (_, __) =>
                {
                    settingsService.Save();
                    SystemCommandHelper.KillAllProcesses("node"); // To terminate Sora
                };
            });
        }

        /// <summary>
        /// Registers the services the rest of startup depends on, in dependency order. This covers
        /// dispatch and progress first, then file, update and settings services, then the
        /// data-transmission relays, data definitions and time sources. It contains no await, so it
        /// completes synchronously inside Start.
        /// </summary>
        private async Task RegisterBaseServicesAsync()
        {

            // IDispatcher is registered first because most later steps resolve it to marshal work
            // onto the UI thread.
            ioc.Register<IDispatcher>(() => new DispatcherInvoker());
            ProgressService = ioc.CreateInstance<ProgressService>();
            // ProgressService is started before any entries are added. The "Initializing:" entry's
            // condition reads IsInitializing, so it stays pending until LogInAsync finishes or
            // validation fails.
            ProgressService.Run();
            ProgressService.Add(new Tuple<Func<bool>, string>(() => !IsInitializing, "Initializing:"));
            ioc.Register(() => ProgressService);
            // The NotificationHost is both wrapped for binding as SnackbarVM and registered
            // directly, so services resolving it and the view share one instance.
            NotificationHost snackbarService = new();
            SnackbarVM = new SnackbarServiceHolder(snackbarService);
            ioc.Register(() => snackbarService);
            // ProxyVM is registered as a type here and first resolved further down, when it is
            // registered with the settings service.
            ioc.Register<ProxyVM>();

            #region Settings Window
            SettingsWindowService = new();
            #endregion

            FolderPickingService = new FolderPickingService();

            // The overlays transitioner exists only when overlays are shown, so
            // OverlaysTransitioner stays null otherwise. It starts on slide 1.
            if (SKUService.ShowOverlay)
            {
                OverlaysTransitioner = ioc.CreateInstance<TransitionerService>();
                OverlaysTransitioner.ActiveSlideIndex = 1;
            }

            #region File Services
            ioc.Register<EnvironmentService>();
            // EnvironmentService is resolved right after registration because its
            // DeploymentEnvironment selects the update container and every cloud host used later.
            EnvironmentService = ioc.GetInstance<EnvironmentService>();

            // A dialog service registered earlier elsewhere is kept. SoldeNiaDialogService is only
            // a fallback.
            if (!ioc.IsRegistered<IDialogService>())
                ioc.Register<IDialogService, SoldeNiaDialogService>();

            EmailService emailService = new(new Uri("https://emailrelay.example"),
                                                    "<email-relay-key>");
            // The update container name is the SKU container plus an environment-specific suffix,
            // so each deployment environment checks its own update source.
            UpdateService = new UpdateService(SKUService.Container + EnvironmentHelpers.ContainerSuffix(EnvironmentService.DeploymentEnvironment),
                                                SKUVM.Version.ToString(),
                                                ioc.GetInstance<IDialogService>(),
                                                EnvironmentService.DeploymentEnvironment,
                                                emailService);

            ioc.Register(() => UpdateService);

            // RayfinRomService is created here because RegisterVideoServices passes it to the
            // Rayfin detection service and the Rayfin update view model.
            RomService = new RayfinRomService(ioc.GetInstance<IDispatcher>(), SKUVM.Version, ioc.GetInstance<IDialogService>());

            // The main window is registered so services created from the container can resolve it.
            ioc.Register(() => Application.Current.MainWindow);

            // Settings live in settings.json under the Settings subfolder of the application
            // directory. The CRUD is given a custom serialization binder.
            DirectoryInfo settingsDir = new(AppDomain.CurrentDomain.BaseDirectory + "\\Settings\\");
            FileInfo jsonFile = new(Path.Combine(settingsDir.FullName, "settings.json"));
            JSONFileCRUD jsonCrud = new(jsonFile, new MelritorSerializationBinder());
            bool showSettingsError = true;
            try
            {
                // If loading fails, startup continues with the same CRUD object. A coded error
                // entry shows for 24 seconds through the same delayed-flag pattern as in
                // LoadSettingsAsync, and the full exception is written to the event log.
                jsonCrud.Load();
            }
            catch (Exception ex)
            {
                ProgressService.Add(new Tuple<Func<bool>, string>(() => !showSettingsError, "ErrorCode:0001 Error opening settings. Please contact support@company.example"));
                _ = Task.Run(async () => {
                    await Task.Delay(TimeSpan.FromSeconds(24));
                    showSettingsError = false;
                });
                EventLog.WriteEntry($"{SKUVM.ApplicationTitle}:SettingsLoadError", "Error opening settings file: " + ex?.ToString(), EventLogEntryType.Error);
            }

            // The same CRUD is registered both as ICRUD and as its concrete type, so either lookup
            // yields one shared settings store.
            ioc.Register<ICRUD>(() => jsonCrud);
            ioc.Register(() => jsonCrud);
            // TimedSettingsService is created from the container with a two-minute TimeSpan and
            // registered. Every settings-bearing object in the rest of startup is added to it
            // through Register.
            settingsService = ioc.CreateInstance<TimedSettingsService>(TimeSpan.FromMinutes(2));
            ioc.Register(() => settingsService);
            settingsService.Register(AppInfo);
            var proxyVM = ioc.GetInstance<ProxyVM>();
            settingsService.Register(proxyVM);
            #endregion

            #region Transmission
            // MessageRouter is a singleton, and the overlay view models are later added to the
            // same Instance.
            ioc.Register<IMessageRouter>(() => MessageRouter.Instance);
            // Each tuple is (communicator type, display name, instance). Instances start null.
            // Inputs and outputs differ only in the broadcast entry: inputs use a broadcast
            // listener, outputs an observable broadcaster.
            var communicationInputs = new[]
            {
                new Tuple<Type, string, ICommunicator>(typeof(NamedUDPCommunicator), "UDP", null),
                new Tuple<Type, string, ICommunicator>(typeof(NamedTCPCommunicator), "TCP", null),
                new Tuple<Type, string, ICommunicator>(typeof(NamedSerialCommunicator), "Serial", null),
                new Tuple<Type, string, ICommunicator>(typeof(SubCUDPBroadcastListener), "UDP Broadcast", null),
            };
            var communicationOutputs = new[]
            {
                new Tuple<Type, string, ICommunicator>(typeof(NamedUDPCommunicator), "UDP", null),
                new Tuple<Type, string, ICommunicator>(typeof(NamedTCPCommunicator), "TCP", null),
                new Tuple<Type, string, ICommunicator>(typeof(NamedSerialCommunicator), "Serial", null),
                new Tuple<Type, string, ICommunicator>(typeof(NamedObservableUDPBroadcaster), "UDP Broadcast", null),
            };

            // Both lists are registered under string keys that DataSelectionVM is later created
            // with, which selects the input or the output list.
            ioc.Register(() => (IEnumerable<Tuple<Type, string, ICommunicator>>)communicationInputs, "communicationInputs");
            ioc.Register(() => (IEnumerable<Tuple<Type, string, ICommunicator>>)communicationOutputs, "communicationOutputs");

            // Two relays exist. The unkeyed DataRelayService carries incoming data and is also
            // exposed as INotifier. The relay keyed "dataoutput" is the one DataRoutingService is
            // created with, and it later receives the composite receiver when data output is
            // shown.
            DataRelayService = ioc.CreateInstance<DataRelayService>();
            ioc.Register(() => DataRelayService);

            dataOutput = new DataRelayService();
            ioc.Register(() => dataOutput, "dataoutput");

            DataRoutingService = ioc.CreateInstance<DataRoutingService>("dataoutput");
            ioc.Register(() => DataRoutingService);

            LastReceivedService = ioc.CreateInstance<LastReceivedService>();
            ioc.Register(() => LastReceivedService);

            // The input collection is built on the unkeyed relay and registered under "datainput".
            // The data wizard, the data time source and the Rayfin services all resolve or receive
            // it under that key.
            DataIOCollectionVM = ioc.CreateInstance<DataIOCollectionVM>(ioc.GetInstance<DataRelayService>(), 0);
            // The hint text is built from the SKU features. With hints "overlays" and
            // "transmission", the join gives "overlays, transmission" and lastHint gives ", and
            // filtering", so the text ends "for overlays, transmission, and filtering.". With only
            // "output" it ends "for output and filtering."; with no hints it ends "for
            // filtering.".
            var hints = new List<string>();
            if (SKUService.ShowOverlay)
                hints.Add("overlays");
            if (SKUService.ShowStreaming)
                hints.Add("transmission");
            if (SKUService.ShowDataOutput)
                hints.Add("output");
            if(SKUService.ShowLocalMediaCapture || SKUService.ShowBlackbox)
                hints.Add("logging");
            string lastHint = (hints.Count() > 1 ? "," : string.Empty) + (hints.Any() ? " and " : string.Empty) + "filtering";
            DataIOCollectionVM.HintText = "Add a sensor data source that you can use for " + string.Join(", ", hints) + lastHint + ".";
            // The header includes output only when the SKU shows data output.
            DataIOCollectionVM.DataHeader = SKUService.ShowDataOutput ? "Data I/O" : "Data Input";
            ioc.Register(() => DataIOCollectionVM, "datainput");

            DataSelectionVM = ioc.CreateInstance<DataSelectionVM>("communicationInputs");
            ioc.Register(() => DataSelectionVM);

            DataWizardService = ioc.CreateInstance<DataWizardService>(ioc.GetInstance<DataIOCollectionVM>("datainput"),
                                                                      DataRelayService,
                                                                      "Input");

            // The input collection is registered for settings before the video channels, so saved
            // data sources reach it during LoadSettingsAsync. The overlay setup waits on its
            // SettingsApplied event when no communicators exist yet.
            settingsService.Register(DataIOCollectionVM);
            #endregion

            #region Presentaion Data
            definitions = new List<DataDefinition>();
            // The definitions file sits in the application directory. A missing or unreadable file
            // is only logged, so definitions stays empty and data parsing, overlays and the data
            // time source run without definitions.
            try
            {
            FileInfo dataDefinitionFile = new(Path.Combine(new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory + "\\").FullName, "datadefinitions.json"));
            var seaviewData = JsonConvert.DeserializeObject<List<DataDefinition>>(File.ReadAllText(dataDefinitionFile.FullName));
            definitions.AddRange(seaviewData);
            }
            catch (Exception ex)
            {
                EventLog.WriteEntry(SKUVM.ApplicationTitle + ":RegisterVideoServices", "Error deserializing data definitions: " + ex.Message, EventLogEntryType.Error);
            }
            DataDefiningService dataDefiningService = new(definitions);
            // The parsing service reads incoming data from the input relay and interprets it with
            // the defining service. It is shared as IDataDefinitionParsingService with the EXIF
            // and Rayfin parsing services built per channel.
            DataDefinitionParsingService dataDefinitionParsingService = new(DataRelayService, dataDefiningService);
            ioc.Register<IDataDefinitionParsingService>(() => dataDefinitionParsingService);
            DataTimeSource dataTimeSource = new(dataDefinitionParsingService);
            // The container holds a factory lambda here, so depending on SimpleIoc's lifetime
            // rules each lookup may build a new DefinedDataRepo over the same relay and
            // definitions.
            ioc.Register(() => new DefinedDataRepo(DataRelayService, dataDefiningService));

            DataTimeSourceVM = new DataTimeSourceVM(-1, ioc.GetInstance<DataIOCollectionVM>("datainput"), dataTimeSource);
            settingsService.Register(DataTimeSourceVM);

            // The composite time source combines PC time with the data-derived time source. That
            // composite is what every ITimeSourceService lookup returns, including all path
            // parsing and picture saving.
            CompositeTimeSource timeSource = new (new PCTimeSource(), dataTimeSource);
            TimeSourceVM = new TimeSourceVM(timeSource);
            ioc.Register<ITimeSourceService>(() => timeSource);
            settingsService.Register(TimeSourceVM);
            #endregion

            ioc.Register<INotifier>(() => DataRelayService);
            ioc.Register<ILogger>(() => SoldeNiaLogger.Instance);

            // With data output shown, a second selection view model is created over the output
            // communicator list and a routing view model over DataRoutingService. Otherwise
            // OutputDataSelectionVM and DataRoutingVM stay null.
            if (SKUService.ShowDataOutput)
            {
                OutputDataSelectionVM = ioc.CreateInstance<DataSelectionVM>("communicationOutputs");
                DataRoutingVM = ioc.CreateInstance<DataRoutingVM>(ioc.GetInstance<DataRoutingService>(), 0);
                settingsService.Register(DataRoutingVM);
            }
            TagsVM = new TagInsertViewModel();
            // The main window is shown at the end of base setup, while the video channels are
            // still being built and the progress entries are still pending.
            OnCompleted();
        }

        /// <summary>
        /// Builds every channel and then loads settings. A failure in channel setup is logged and
        /// shuts the application down through Application.Current.Shutdown. Otherwise the
        /// inspection servers (when shown) and the local API start, and settings load last so they
        /// reach every registered object.
        /// </summary>
        private async Task RegisterVideoAsync()
        {
            var loading = true;
            ProgressService.Add(new Tuple<Func<bool>, string>(() => !loading, "Configuring video sources"));

            // Awaiting the task rethrows its exception into the catch. The event-log entry then
            // includes the inner exception's message and stack trace before the shutdown.
            Task registerVideoServices = RegisterVideoServices();
            try
            {
                await registerVideoServices;
            }
            catch (Exception e)
            {
                EventLog.WriteEntry(SKUVM.ApplicationTitle + ":RegisterVideoAsync", e.Message + "\n" + e.InnerException?.Message + "\n" + e.InnerException?.StackTrace, EventLogEntryType.Error);
                Application.Current.Shutdown();
                return;
            }
            if (registerVideoServices.Exception != null)
            {
                EventLog.WriteEntry(SKUVM.ApplicationTitle + ":RegisterVideoAsync", registerVideoServices.Exception.Message + "\n" + registerVideoServices.Exception.InnerException?.Message + "\n" + registerVideoServices.Exception.InnerException?.StackTrace, EventLogEntryType.Error);
                Application.Current.Shutdown();
                return;
            }

            if (SKUService.ShowInspection)
            {
                // Inspection web servers are started before settings load, but they resolve
                // services registered during channel setup, so they must come after
                // RegisterVideoServices.
                await StartInspectionWebServers();
            }
            StartLocalAPI();
            await LoadSettingsAsync();
            // Clears the "Configuring video sources" progress entry only after settings have
            // loaded.
            loading = false;
        }

        /// <summary>
        /// Starts a TCP server for one channel and attaches a NexusService to that channel's
        /// preview, recorder and overlay character generator. It is called only when overlays are
        /// shown, because it indexes the overlay view models.
        /// </summary>
        private async Task StartNexus(int channelIndex, SoldeNiaRecorder recorder)
        {
            IPAddress ip = IPAddress.Parse("0.0.0.0");
            int port = 4500 + channelIndex;
            NexusTCPServer nexusTCPServer = new(ip, port);
            nexusTCPServer.Start();
            // GetAllInstances order is taken to be channel order, so the zero-based index picks
            // this channel's overlay and preview.
            SoldeNiaOverlayVM overlayVM = ioc.GetAllInstances<SoldeNiaOverlayVM>().ToArray()[channelIndex];
            PreviewVM previewVM = ioc.GetAllInstances<PreviewVM>().ToArray()[channelIndex];

            // The NexusService is created for its side effects; no reference is kept here.
            NexusService nexusService = new(previewVM, new NexusRecordingService(recorder), nexusTCPServer, new NexusOverlayer(previewVM, overlayVM.CharGen), SKUVM.Version.ToString());
        }

        /// <summary>
        /// Builds every video channel and then the cross-channel services that sit on top of them.
        /// Shared services come first (audio, codecs, input configuration, camera discovery, Rayfin
        /// detection). Each channel then gets its inputs, Rayfin control stack, preview, pictures,
        /// recording and outputs, collected in one PriorityVideo. After the loop, grid recording,
        /// multi-Rayfin, edge, data-routing and global-settings objects are built from the
        /// per-channel lists.
        /// </summary>
        private async Task RegisterVideoServices()
        {
            audioService = ioc.CreateInstance<InspectorAudioService>();
            ioc.Register(() => audioService);
            IList<SoldeNiaRecorderVM> recordingVMs = new List<SoldeNiaRecorderVM>();
            // The recorder list is replaced, so a second run would not keep recorders from a
            // previous run.
            recorders = new List<SoldeNiaRecorder>();

            // The filtered codec list is deduplicated before registration.
            ioc.Register(() => SoldeNiaWriter.GetFilteredCodecs().Distinct());

            SoldeNiaTools.SoldeNiaLive.Services.InputConfigurationService config = new();
            ioc.Register(() => config);

            // Input configuration is started before any channel is built.
            await config.StartAsync();

            // The ONVIF camera finder is started with a 20-second TimeSpan and shared as
            // IOnvifCameraFinder. The per-channel SeaView finders filter this same finder.
            SoldeNiaOnvifCameraFinder cameraFinder = new(TimeSpan.FromSeconds(20));
            cameraFinder.Start();
            ioc.Register<IOnvifCameraFinder>(() => cameraFinder);
            ioc.Register<IRTSPGrabber, OnvifCoreRTSPGrabber>();
            OnvifCameraService = ioc.CreateInstance<OnvifCameraService>(SKUService.ShowRayfin);
            ioc.Register(() => OnvifCameraService);


            RayfinZeroConfDetectionService rayfinZeroConfDetectionService = new(new OnoBrowser(), ioc.GetInstance<IDispatcher>());
            // Licensed Rayfins are refreshed before the detection service is created with
            // RayfinRentalAssets. RayfinRentalAssets is set in RegisterWebServices, which runs
            // before this method.
            await RayfinRentalAssets.UpdateLicensedRayfins();
            RayfinDetectionService = ioc.CreateInstance<RayfinDetectionService>(0, RomService, rayfinZeroConfDetectionService, RayfinRentalAssets);
            ioc.Register(() => RayfinDetectionService);

            RayfinUpdateVM = ioc.CreateInstance<RayfinUpdateVM>(RomService);
            
            // The foreground-window service gets its own log file, with true passed alongside the
            // path. It is registered as IWindowGrabber and cast back to its concrete type for each
            // channel's MediaCaptureService.
            SoldeNiaTools.SoldeNiaLive.Services.ForegroundWindowService foregroundWindowService = ioc.CreateInstance<ForegroundWindowService>(new FileLoggingService(new FileInfo("./log/ForegroundWindowService.log"), true));
            ioc.Register(() => (IWindowGrabber)foregroundWindowService);
            SoldeNiaTools.SoldeNiaLive.Services.VideoScalingService videoScalingService = ioc.CreateInstance<VideoScalingService>();
            ioc.Register(() => videoScalingService);
            IList<SoldeNiaWriter> blackboxWriters = new List<SoldeNiaWriter>();


            // The composite receiver starts with no receivers. The SignalR receiver is added to it
            // in the Data Routing region when streaming is shown, before it is attached to the
            // data input collection.
            CompositeDataReceiver compositeRx = new(Array.Empty<ISenderReceiver<CommunicationData>>());
            // Set only on the first channel, and only when timecode is enabled.
            // VideoDataSyncService later reads it.
            EmbeddedTimecodeInput timecodeInput = null;
            SoldeNiaLiveSource audioInput = null;

            #region Audio Input
            // One audio source is shared by all channels. With audio enabled, every channel's
            // recording inputs are mixed with this same source. Otherwise audioInput stays null
            // and is still passed to each channel's AudioRecordingService.
            if (SKUService.IsAudioEnabled)
            {
                audioInput = new SoldeNiaLiveSource();
                ((MLiveClass)audioInput).PropsSet("object::audio_channels", "0,0");
                AudioInputVM = new AudioInputVM(audioInput, ioc.GetInstance<IDispatcher>(), 0);
                settingsService.Register(AudioInputVM);
                ioc.Register(() => audioInput, "audioInput");
            }
            #endregion

            IList<PriorityVideo> priorityVideos = new List<PriorityVideo>();
            IList<SoldeNiaWriter> soldeNiaWriters = new List<SoldeNiaWriter>();
            ITimeSourceService timeSource = ioc.GetInstance<ITimeSourceService>();
            IList<PathService> picturePathServices = new List<PathService>();
            // A single UDP listener on port 8886 is shared by every channel's RayfinService.
            SubCUDPListener udpListener = new(8886);
            // This DataLoggingService is shared by channel 1's DataLoggingVM, channel 1's
            // directory sync and the grid SyncRecordingService.
            DataLoggingService dataLoggingService = ioc.CreateInstance<DataLoggingService>();
            PathParsingService dataPathParsingService = null;
            pathSourceServices = new List<SCIPathSourceService>();
            ObservableCollection<EdgeSource> sources = new();

            // Channels are numbered from 1 (channelIndex). That number, as an invariant-culture
            // string, is the container key for every per-channel registration; suffixes such as
            // "e", "l", "c" and "ew" mark specific inputs or outputs of that channel.
            for(int i = 0; i < SKUVM.NumberOfChannels; i++)
            {
                bool loading = true;
                // Each channel shows "VideoN" until its local loading flag is cleared after the
                // media-capture region, not at the end of the loop body.
                ProgressService.Add(new Tuple<Func<bool>, string>(() => !loading, $"Video{i + 1}"));
                ProgressService.EvaluateTriggers();
                var channelIndex = i + 1;
                var key = channelIndex.ToString(CultureInfo.InvariantCulture);
                ChannelNameVM channelNameVM = new(channelIndex);
                // The channel-name view model is registered under the bare channel number, with an
                // extra true argument. Its name is read lazily by the path-parsing closures below,
                // so renaming a channel changes future paths.
                ioc.Register(() => channelNameVM, channelIndex.ToString(), true);
                settingsService.Register(channelNameVM);

                // The data-logging path and view model exist once, built on the first channel with
                // parsing index 0 and the "Data" folder. dataPathParsingService stays null before
                // that and is only passed to channel 1's directory sync.
                if (channelIndex == 1)
                {
                    dataPathParsingService = new(0, () => channelNameVM.ChannelName, ioc.GetInstance<ITimeSourceService>(), "Data");
                    DataLoggingVM = new(new Features.Stills.PathService(dataPathParsingService), dataLoggingService, 0);
                    settingsService.Register(DataLoggingVM);
                }
                // Two parsers per channel: one for "Videos" used by the main recorder and the
                // anomaly recorder, and one for "Clips" used by the clip recorder. The Videos
                // parser is registered both concretely and as IPathParsingService under the
                // channel key, which StartInspectionWebServers collects.
                PathParsingService parsingService = new(channelIndex, () => channelNameVM.ChannelName, timeSource, "Videos");
                PathParsingService clipPathParsingService = new(channelIndex, () => channelNameVM.ChannelName, timeSource, "Clips");

                ioc.Register(() => parsingService, channelIndex.ToString());
                ioc.Register<IPathParsingService>(() => parsingService, channelIndex.ToString());

                #region Live Inputs
                // The live-source view model is built by a factory on a thread-pool thread. The
                // factory receives the container; this channel's "l" plugin is resolved from it
                // further down.
                var liveVM = await Task.Run(() => LiveSourceVMFactory.Create(channelIndex, ioc));
                settingsService.Register(liveVM);
                #endregion

                #region Ethernet RTSP (1st)
                // The ethernet file input is registered three ways under the channel key (as
                // IFileClass, concretely, and as IMPlugins under key plus "e"), so the plugin list
                // and preview-input list below resolve the same object.
                SoldeNiaFileClass eInput = new();
                FileLoggingService eLogger = new(new FileInfo("./log/EthernetInput.log"), true);
                ioc.Register(() => (IMPlugins)eInput, key + "e");
                ioc.Register<IFileClass>(() => eInput, key);
                ioc.Register(() => eInput, key);
                EthernetInputVM ethVM = new(channelIndex, eInput, ioc.GetInstance<IDialogService>(), eLogger);
                // Subscribes a one-shot handler: the first start-state change during
                // initialization adds a camera-connection progress entry, and the handler then
                // unsubscribes itself.
                ethVM.IsStartedChanged += EthVM_IsStartedChanged;
                ioc.Register(() => ethVM, key);
                // The registration holds a factory lambda. It is resolved under the same key only
                // when streaming is shown, in the EthernetInput Configuration region.
                ioc.Register(() => new EthernetInputConfigurationService(ethVM, channelIndex), key);
                settingsService.Register(ethVM);
                #endregion

                #region Orphie RTSP
                FileLoggingService orphieLogger = new(new FileInfo("./log/OrphieInput.log"), true);
                // The Orphie input and view model are not registered in the container. They are
                // reached only through this channel's plugin and preview lists, the input monitor
                // when Orphie is shown, and the PriorityVideo.
                SoldeNiaFileClass orphieInput = new(orphieLogger);
                OrphieInputVM orphieVM = new(channelIndex, orphieInput, ioc.GetInstance<IDialogService>(), orphieLogger);
                settingsService.Register(orphieVM);
                #endregion

                #region Seaview Stream (2nd)
                STRSeaViewInputVM seaviewVM = null;
                SoldeNiaFileClass seaviewInput = null;
                // SeaView is optional. Its finder filters discovered ONVIF cameras with "TCAM",
                // and seaviewVM and seaviewInput stay null when the SKU hides SeaView, which is
                // why the lists below add them only under the same condition.
                if (SKUService.ShowSeaView)
                {
                    FileLoggingService seaviewLogger = new(new FileInfo("./log/SeaviewInput.log"), true);
                    FilteredOnvifCameraService tcamFinder = new(ioc.GetInstance<IOnvifCameraFinder>(), ioc.GetInstance<IRTSPGrabber>(), ioc.GetInstance<IDispatcher>(), "TCAM");
                    seaviewInput = new SoldeNiaFileClass(seaviewLogger);
                    seaviewVM = new STRSeaViewInputVM(channelIndex, seaviewInput, ioc.GetInstance<IDialogService>(), seaviewLogger, tcamFinder);

                    settingsService.Register(seaviewVM);
                }
                #endregion

                #region RTSP
                FileLoggingService rLogger = new(new FileInfo("./log/RayfinInput.log"), true);
                SoldeNiaFileClass rInput = new(rLogger);

                // One RestHelper per channel is shared by every Rayfin component of that channel.
                // The still services, LED and laser settings, pan-tilt, file access and expansion
                // outputs all talk to the camera through it.
                RayfinIPService rayfinIPService = new RayfinIPService();
                RestHelper restHelper = new(rayfinIPService);
                RayfinRTSPInputVM rayfinInputVM = new(channelIndex, rInput, restHelper, ioc.GetInstance<IDialogService>(), rLogger, RayfinRentalAssets);
                // Same one-shot progress pattern as the ethernet input: the handler adds an entry
                // during initialization and unsubscribes after the first event.
                rayfinInputVM.IsStartedChanged += RayfinInputVM_IsStartedChanged;
                #endregion

                #region FSS components
                LEDSettingsVM ledSettings = new(restHelper);
                LaserSettingsVM laserSettings = new(restHelper, ioc.GetInstance<IDispatcher>());
                #endregion

                // Unlike the other parsers, the stills parser looks the channel name up from all
                // ChannelNameVM instances at call time, taking entry channelIndex minus 1. For
                // channel 2 that is entry 1, which holds only if instances come back in channel
                // order.
                PathParsingService picturePathParsingService = new(channelIndex, () => ioc.GetAllInstances<ChannelNameVM>().ToArray()[channelIndex - 1].ChannelName, ioc.GetInstance<ITimeSourceService>(), "Stills");
                PathService picturePathService = new(picturePathParsingService);

                // The channel's picture path service is appended to a list whose position matches
                // the zero-based channel. After the loop, the list is paired with FrameGrabService
                // instances by that same position.
                picturePathServices.Add(picturePathService);

                PicturePathVM picturePathVM = new(channelIndex, picturePathService);
                settingsService.Register(picturePathVM);

                #region Rayfin STR (3rd)
                RayfinStillService rayfinStillService = new(restHelper);
                RayfinInternalStillService rayfinInternalStillService = new(restHelper);
                RayfinControlVM rayfinControl = new(ioc.GetInstance<IDispatcher>(), ioc.GetInstance<IDialogService>(), restHelper, channelIndex);
                RayfinNetworkVM rayfinNetworkVM = new(restHelper, ioc.GetInstance<IDialogService>());
                WhiteBalanceVM rayfinWhiteBalance = new(restHelper, ioc.GetInstance<IDispatcher>());
                AuxDevicesVM auxDevicesVM = new(restHelper, 0, laserSettings);
                AuxDevicesVM auxDevicesVM2 = new(restHelper, 1, laserSettings);
                IMUVM rayfinImuVM = new(restHelper);
                // Four expansion outputs are keyed 0 to 3, each given the matching index string
                // through the shared RestHelper.
                ObservableDictionary<int, ExpansionOutputService> outputs = new()
                {
                    { 0, new ExpansionOutputService(restHelper, "0") },
                    { 1, new ExpansionOutputService(restHelper, "1") },
                    { 2, new ExpansionOutputService(restHelper, "2") },
                    { 3, new ExpansionOutputService(restHelper, "3") }
                };
                ExpansionVM expansionVM = new(restHelper);
                PanAndTiltVM rayfinPanTilt = new(channelIndex, restHelper);
                SystemInfoVM rayfinSystemInfo = new(restHelper);
                RayfinDefinedDataVM rayfinDefinedData = new(ioc.GetInstance<DefinedDataRepo>(), rayfinNetworkVM);
                // The functional-safety object combines the Rayfin defined data with the LED and
                // laser settings. The same laserSettings instance is also given to both aux-device
                // view models.
                FunctionalSafety fss = new(rayfinDefinedData, ledSettings, laserSettings);
                RayfinFileService rayfinFileService = new(restHelper);
                RayfinPathService rayfinPathService = new(rayfinFileService);
                RayfinTimeVM rayfinTimeVM = new(new RayfinTimeService(restHelper), ioc.GetInstance<IDialogService>());
                RayfinFileVM rayfinFileVM = new(rayfinFileService, ioc.GetInstance<IDialogService>());
                MultiSenseSettingsVM multiSenseSettings = new(restHelper, ioc.GetInstance<IDispatcher>());
                // RayfinService bundles every Rayfin component of the channel with the shared data
                // input collection and UDP listener. It is registered under the channel key,
                // stored on the PriorityVideo, and collected later into an array registered for
                // the whole application.
                RayfinService rayfinService = new(rayfinSystemInfo,
                                                  rayfinInputVM, rayfinControl,
                                                  rayfinIPService,
                                                  rayfinNetworkVM,
                                                  rayfinWhiteBalance,
                                                  auxDevicesVM, auxDevicesVM2,
                                                  rayfinPanTilt,
                                                  ledSettings,
                                                  laserSettings,
                                                  DataIOCollectionVM,
                                                  rayfinDefinedData,
                                                  fss,
                                                  udpListener,
                                                  rayfinImuVM,
                                                  rayfinFileVM,
                                                  rayfinTimeVM,
                                                  ioc.GetInstance<IDialogService>(),
                                                  restHelper,
                                                  outputs,
                                                  expansionVM,
                                                  multiSenseSettings);
                ioc.Register(() => rayfinService, key);
                ioc.Register(() => rayfinInputVM, key);
                settingsService.Register(rayfinInputVM);
                settingsService.Register(rayfinPanTilt);
                settingsService.Register(rayfinControl);
                #endregion

                #region Ethernet WebRTC
                SoldeNiaLiveWebRTCInput liveWebRTCInput = new(channelIndex);
                IDataStreamInput webRTCInput;
                // With timecode enabled, the WebRTC input is wrapped so it carries embedded
                // timecode against the shared time source; otherwise it carries embedded data
                // only. Either wrapper is used below both as an IMPlugins and as an IPreviewInput
                // through as-casts.
                if (SKUService.IsTimecodeEnabled)
                    webRTCInput = new EmbeddedTimecodeInput(liveWebRTCInput, timeSource);
                else
                    webRTCInput = new EmbeddedDataInput(liveWebRTCInput);

                if (i == 0 && SKUService.IsTimecodeEnabled)
                    timecodeInput = webRTCInput as EmbeddedTimecodeInput;

                // The dropout counter watches the raw WebRTC input, not the wrapper.
                DropoutCounter dropout = new(liveWebRTCInput);
                #endregion

                #region SoldeNiaFileClass
                FileLoggingService fileClassLogger = new(new FileInfo("./log/SoldeNiaFileClass.log"), true);
                // The file-class input is created through the container with its own logger, then
                // wrapped for embedded data.
                EmbeddedDataInput fileClassInput = new(ioc.CreateInstance<SoldeNiaFileClass>(fileClassLogger));
                #endregion

                // The presentation input switches between the WebRTC wrapper and the file-class
                // wrapper. It is registered under the channel key and later collected by
                // LogInAsync to receive presentation sources.
                PresentationInputVM presentationInputVM = ioc.CreateInstance<PresentationInputVM>(new[] { webRTCInput, fileClassInput }, new FileLoggingService(new FileInfo("./log/PresentationInputVM.log"), true), channelIndex);

                ioc.Register(() => presentationInputVM, key);
                settingsService.Register(presentationInputVM);
                #region Input Reconnection

                // InputReconnectionService is created with the channel key, so it can resolve that
                // channel's registrations. After the loop, every instance is gathered into
                // MultiInputReconnectionService.
                InputReconnectionService inputReconnectionService = ioc.CreateInstance<InputReconnectionService>(key);
                ioc.Register(() => inputReconnectionService, key, true);

                TransitionerService inputTransitioner = ioc.CreateInstance<TransitionerService>();
                // When the input transitioner moves to slide 1, the channel's presentation list is
                // refreshed through its command. In Rayfin-only mode the transitioner is moved to
                // slide 1 at the end of the loop body.
                inputTransitioner.SlideIndexChanged += (_, e) =>
                {
                    if (e == 1)
                        presentationInputVM.RefreshCmd.Execute(null);
                };
                #endregion

                #region Command Services

                // Builds the inputs the input monitor can switch between. Rayfin-only SKUs get
                // just the Rayfin input. Otherwise the order is live, ethernet, Orphie (when
                // shown) and presentation, with Rayfin first when Rayfin is shown; SeaView,
                // capture and edge inputs are appended further down.
                List<IPreviewInputVM> listInputs = new();
                if (SKUService.ShowRayfin || SKUService.ShowRayfinOnly)
                    listInputs.Add(rayfinInputVM);
                if (!SKUService.ShowRayfinOnly)
                {
                     listInputs.Add(liveVM);
                     listInputs.Add(ethVM);
                     if(SKUService.ShowOrphie)
                          listInputs.Add(orphieVM);
                     listInputs.Add(presentationInputVM);
                }

                // Plugin list for the channel, resolved by key suffix: "l" is the live source and
                // "e" is the ethernet input registered above. The WebRTC wrapper is added through
                // an as-cast, so it contributes null if the wrapper does not implement IMPlugins.
                List<IMPlugins> listPlugins = new()
                {
                    ioc.GetInstance<IMPlugins>(channelIndex + "l"),
                    ioc.GetInstance<IMPlugins>(channelIndex + "e"),
                    fileClassInput,
                    webRTCInput as IMPlugins,
                    rInput,
                    orphieInput,
                };

                // In Rayfin-only mode the SeaView view model stays out of the selectable inputs,
                // but its plugin is still listed.
                if (SKUService.ShowSeaView)
                {
                    if (!SKUService.ShowRayfinOnly)
                        listInputs.Add(seaviewVM);
                    listPlugins.Add(seaviewInput);
                }
                #endregion

                // Preview inputs mirror the plugin list: live source and ethernet file class by
                // channel key, then the WebRTC wrapper, file-class wrapper, Rayfin and Orphie
                // inputs. The arrays built later and the recording inputs take the same order.
                List<IPreviewInput> listPreviewInputs = new()
                {
                    ioc.GetInstance<ILiveSource>(key),
                    ioc.GetInstance<SoldeNiaFileClass>(key),
                    webRTCInput as IPreviewInput,
                    fileClassInput,
                    rInput,
                    orphieInput,
                };

                if (SKUService.ShowSeaView)
                    listPreviewInputs.Add(seaviewInput);

                // The screen-capture source is optional. Its view model is built by the factory
                // and its plugin and live source are resolved with the "c" suffix.
                if (SKUService.ShowScreenCapture)
                {
                    var captureVM = await Task.Run(() => LiveSourceVMFactory.CreateCaptureSourceVM(channelIndex, ioc));
                    settingsService.Register(captureVM);

                    if(!SKUService.ShowRayfinOnly)
                        listInputs.Add(captureVM);
                    listPlugins.Add(ioc.GetInstance<IMPlugins>(channelIndex + "c"));
                    listPreviewInputs.Add(ioc.GetInstance<ILiveSource>(key + "c"));
                }

                PreviewVM previewVm;
                SoldeNiaPreview preview = new(channelIndex);
                ioc.Register(() => preview, key);

                #region Edge
                EdgeWebRTCOutputVM edgeOutput = null;
                // The edge input view model is built and registered with settings on every SKU. It
                // only joins the selectable inputs when edge streaming is allowed and the SKU is
                // not Rayfin-only.
                EdgeWebRTCInputVM edgeInput = new(channelIndex, webRTCInput, sources, ioc.GetInstance<IDialogService>());
                settingsService.Register(edgeInput);
                if (SKUVM.AllowEdgeStreaming)
                {
                    // The data-output service gets its hub connection lazily from
                    // edgeSourcesService, which is created after all channels. Calls made before
                    // then receive null.
                    EdgeDataOutputService edgeDataOutputService = new EdgeDataOutputService(DataRelayService, () => edgeSourcesService?.GetHubConnection());
                    if(!SKUService.ShowRayfinOnly)
                        listInputs.Add(edgeInput);

                    // The edge WebRTC output renders this channel's preview through a new WebRTC
                    // plugin with its own log file. It is registered under the channel key plus
                    // "ew" and stored on the PriorityVideo.
                    edgeOutput = new EdgeWebRTCOutputVM(preview, new SoldeNiaWebRTCOutput(new MWebRTC_PluginClass(), new FileLoggingService(new FileInfo("./log/SoldeNiaWebRTCOutput.log"), true)), edgeServerModel, videoScalingService, edgeDataOutputService, ioc.GetInstance<IDialogService>(), ioc.GetInstance<IDispatcher>(), channelIndex);
                    settingsService.Register(edgeOutput);
                    ioc.Register(() => edgeOutput, channelIndex.ToString() + "ew");
                }
                #endregion

                // The plugin list and preview-input array are registered under the channel key.
                // The preview inputs are registered both as IEnumerable and as an array, so the
                // RTSP connection, Rayfin connection and PreviewVM created with this key next can
                // resolve them.
                ioc.Register(() => (IEnumerable<IMPlugins>)listPlugins, key);
                var previewInputs = listPreviewInputs.ToArray();
                ioc.Register(() => (IEnumerable<IPreviewInput>)previewInputs, key);
                ioc.Register(() => previewInputs, key);
                RTSPConnectionService rtspService = ioc.CreateInstance<RTSPConnectionService>(key);
                RayfinConnectionVM rayfinConnectionVM = ioc.CreateInstance<RayfinConnectionVM>(key, RayfinRentalAssets, ioc.GetInstance<IDialogService>());
                // The input monitor tracks which entry of listInputs is selected. The picture
                // taker, strobe service, EXIF check, RDI view model and Rayfin storage service all
                // read its selection.
                InputMonitorService ims = new(listInputs);
                ioc.Register(() => ims, key);

                previewVm = ioc.CreateInstance<PreviewVM>(key, preview, channelIndex);
                ioc.Register(() => previewVm, key);

                // The frame grabber captures from this channel's preview. It is registered under
                // the channel key, and the global stage later collects all instances in
                // registration order.
                FrameGrabService framegrabService = new(previewVm, channelIndex);
                ioc.Register(() => framegrabService, key);
                settingsService.Register(framegrabService);

                // The picture taker chooses among three sources in this order: Rayfin stills, the
                // preview frame grab and Rayfin internal stills. The input monitor drives the
                // choice.
                PictureSourceSelectionService compositePictureTaker = new(new IAsyncPictureTaker[]
                                                                            {
                                                                                rayfinStillService,
                                                                                framegrabService,
                                                                                rayfinInternalStillService
                                                                            }
                                                                            , ims,
                                                                            channelIndex);
                // StrobeDisableService is created for its side effects around picture taking; no
                // reference is kept.
                StrobeDisableService strobeDisableService = new(compositePictureTaker, ledSettings, ims);
                settingsService.Register(compositePictureTaker);

                #region Exif Dependencies
                // EXIF data is added only when the selected input is the Rayfin RTSP input, it is
                // started (IsStarted exactly true, not null), and the LED strobe is enabled. Any
                // other combination returns false.
                var canAddExif = () =>
                {
                    if (ims.SelectedInput is not RayfinRTSPInputVM)
                        return false;
                    if (ims.SelectedInput.IsStarted != true)
                        return false;

                    if (!ledSettings.IsStrobeEnabled)
                        return false;

                    return true;
                };
                RayfinDataDefinitionParsingService rayfinDataDefinitionParsingService = new(rayfinInputVM, ioc.GetInstance<IDataDefinitionParsingService>());
                ExifService exifService = ioc.CreateInstance<ExifService>(rayfinDataDefinitionParsingService, canAddExif);
                #endregion
                // The picture saver writes to the channel's Stills path with EXIF and the shared
                // time source. The RDI service, the picture-taking view model and
                // MediaCaptureService all use it.
                PictureSavingService pictureSavingService = new(picturePathService, exifService, timeSource);

                RDIService rdiService = new RDIService(compositePictureTaker, pictureSavingService, picturePathService, restHelper);
                rdiServices.Add(rdiService);


                RDIVM rdiVM = new RDIVM(ioc.GetInstance<IDialogService>(), rdiService, picturePathService, rayfinPathService, channelIndex, restHelper, ims, previewVm);
                settingsService.Register(rdiVM);

                NetworkStatsService networkStats = new();
                ioc.Register(() => networkStats, key);

                // PopoutService is created with the channel key and registered with the
                // TimedSettingsService resolved from the container, which is the same
                // settingsService registered during base setup.
                PopoutService popoutService = ioc.CreateInstance<PopoutService>(key, channelIndex);
                ioc.GetInstance<TimedSettingsService>().Register(popoutService);

                #region Recording
                // With audio enabled, each preview input is wrapped with the shared audio source,
                // so every recorder and stream of the channel records mixed audio. Otherwise the
                // preview inputs are used as they are.
                IList<IPreviewInput> recordingInputs = new List<IPreviewInput>();

                if (SKUService.IsAudioEnabled)
                {
                    foreach (var input in previewInputs)
                    {
                        MixedInput mix = new(audioInput, input);
                        recordingInputs.Add(mix);
                    }
                }
                else
                {
                    foreach (var input in previewInputs)
                    {
                        recordingInputs.Add(input);
                    }
                }
                SoldeNiaMultiStreamingVM streamingVm = null;
                if (SKUService.ShowStreaming)
                {
                    // The streaming view model is built on a thread-pool thread from the recording
                    // inputs. It stays null when streaming is hidden, and then the PriorityVideo
                    // and the ethernet configuration region see null.
                    streamingVm = await Task.Run(() => CloudStreamingFactory.CreateMultiStreamingVM(ioc, channelIndex, recordingInputs));
                    ioc.GetInstance<DravaFen.Services.TimedSettingsService>().Register(streamingVm);
                }
                #endregion

                #region Video Output
                VideoOutputVM outputVM = null;
                if (SKUService.ShowVideoOutput)
                {
                    // Video output is offered only on valid outputs found by the helper, with a
                    // new renderer per channel.
                    var validOutputs = OutputHelper.GetValidOutputs();
                    outputVM = ioc.CreateInstance<VideoOutputVM>(key, validOutputs, channelIndex, new MRendererClass());
                    settingsService.Register(outputVM);
                }
                #endregion

                #region RTSP Output
                RTSPOutputVM rtsp = null;
                if (SKUService.ShowRTSPOutput)
                {
                    // The RTSP output gets its own writer per channel and is registered with
                    // settings.
                    rtsp = ioc.CreateInstance<RTSPOutputVM>(key, channelIndex, new MWriterClass());
                    settingsService.Register(rtsp);
                }
                #endregion

                #region Media Capture
                SoldeNiaRecorderVM recordingVM = null;
                BlackboxService blackbox = null;
                MediaCaptureService mediaCaptureService = null;
                SoldeNiaWriter encoder = null;
                string writerType = "vanilla";
                VideoScalingService scalingService = new();
                string appName = SKUService.ApplicationTitle;
                // The blackbox has its own mp4 writer, stats and forced scaling, separate from the
                // main recorder. Every blackbox writer is collected, and a
                // BlackboxDataLoggingService is created for each blackbox after the loop.
                if (SKUService.ShowBlackbox)
                {
                    MWriterClass writerBlackbox = new();
                    RecordingStatsService statsBlackBox = new(writerBlackbox);
                    SoldeNiaWriter blackboxWriter = new("mp4", string.Empty, appName, scalingService, writerBlackbox, statsBlackBox) { ForceScaling = true };
                    blackboxWriters.Add(blackboxWriter);
                    blackbox = ioc.CreateInstance<BlackboxService>(key, blackboxWriter, channelIndex, ioc.CreateInstance<FolderWatcherService>());
                    ioc.Register(() => blackbox, key);
                    settingsService.Register(blackbox);
                }

                SoldeNiaRecorder recorder = null;
                // A main recorder is built when either local capture or the blackbox is shown. In
                // the blackbox-only case, recordingVM, the picture view models and
                // MediaCaptureService still exist; the directory sync and recording selection
                // below need local capture.
                if (SKUService.ShowLocalMediaCapture || SKUService.ShowBlackbox)
                {
                    MWriterClass writer = new();
                    // The main writer has window events disabled and 200 writer buffers set
                    // through plugin properties.
                    writer.PropsSet("events.use_window", "false");
                    writer.PropsSet("writer.buffers", "200");
                    RecordingStatsService statsWriter = new(writer);
                    if (writerType == "vanilla")
                        encoder = new SoldeNiaWriter("mp4", string.Empty, appName, scalingService, writer, statsWriter);

                    // The recorder reads every recording input of the channel, and this channel's
                    // Videos parser is passed in both path-parser positions.
                    recorder = new SoldeNiaRecorder(recordingInputs, ioc.GetInstance<IEnumerable<string>>(), encoder, parsingService, parsingService);

                    recorders.Add(recorder);
                    recordingVM = new SoldeNiaRecorderVM(channelIndex, recorder, ioc.GetInstance<IDispatcher>(), ioc.GetInstance<IDialogService>(), statsWriter);
                    // The following writer is for SCI
                    MWriterClass writer2 = new();
                    RecordingStatsService statsWriter2 = new(writer2);
                    SoldeNiaWriter encoder2;

                    if (writerType == "vanilla")
                        encoder2 = new SoldeNiaWriter("mp4", string.Empty, appName, scalingService, writer2, statsWriter2);
                    else
                        encoder2 = encoder;

                    // Only the first channel gets the anomaly recorder. It uses the second writer,
                    // so it can record alongside the main recorder on the same inputs.
                    if (i == 0)
                        anomaly = new SoldeNiaRecorder(recordingInputs, ioc.GetInstance<IEnumerable<string>>(), encoder2, parsingService, parsingService);

                    // IRecordingTimer for the channel is the encoder when one was built, otherwise
                    // the recorder itself.
                    if (encoder != null)
                        ioc.Register<IRecordingTimer>(() => encoder, key);
                    else
                        ioc.Register<IRecordingTimer>(() => recorder, key);

                    recordingVMs.Add(recordingVM);
                    settingsService.Register(recordingVM);

                    // AudioRecordingService receives the shared audio source, which is null when
                    // audio is disabled.
                    AudioRecordingService audioRecordingService = new(audioInput, recorder, timeSource, channelIndex);
                    settingsService.Register(audioRecordingService);
                    // The recording view model is keyed by channel only for inspection.
                    if (SKUService.ShowInspection)
                    {
                        ioc.Register(() => recordingVM, key);
                    }

                    // The field is overwritten on each channel, so after the loop it holds the
                    // last channel's view model. pictureVMs keeps each channel's entry.
                    pictureTakingVM = new PictureTakingVM(compositePictureTaker, pictureSavingService, picturePathService, rayfinPathService, ioc.GetInstance<IDialogService>());
                    pictureVMs.Add((picturePathVM, pictureTakingVM, previewVm));

                    SCIPathSourceService scipathSourceService = new(recorder, picturePathVM, DataLoggingVM);
                    pathSourceServices.Add(scipathSourceService);
                    // The anomaly recorder's Directory tracks channel 1's base directory whenever
                    // it changes.
                    if (i == 0)
                        scipathSourceService.BaseDirectoryChanged += (_, e) => anomaly.Directory = e;

                    SCIPathSourceVM scipathSourceVM = new(scipathSourceService);
                    scipathSourceVM.Id = channelIndex;
                    settingsService.Register(scipathSourceVM);
                    // MediaCaptureService is the per-channel hub for capture. It gets Rayfin
                    // control, recording, picture and RDI view models, a hot-key service over the
                    // channel's Rayfin pan-tilt, and a lazy getter for GlobalSettingsVM, which is
                    // only assigned after the loop.
                    mediaCaptureService = new(rayfinControl,
                                                 recordingVM,
                                                 ioc.GetInstance<IDispatcher>(),
                                                 (SoldeNiaTools.SoldeNiaLive.Services.ForegroundWindowService)ioc.GetInstance<IWindowGrabber>(),
                                                 SKUVM.NumberOfChannels,
                                                 pictureSavingService,
                                                 pictureTakingVM,
                                                 compositePictureTaker,
                                                 picturePathVM,
                                                 rdiVM,
                                                 new HotKeyService(restHelper, rayfinPanTilt, pictureTakingVM),
                                                 () => GlobalSettingsVM,
                                                 channelIndex)
                    {
                        MediaCaptureTransitionerService = ioc.CreateInstance<TransitionerService>(),
                        BlackboxService = blackbox,
                        Dialog = ioc.GetInstance<IDialogService>(),
                        AudioRecordingService = audioRecordingService,
                        PathSourceVM = scipathSourceVM
                    };
                    settingsService.Register(mediaCaptureService);

                    // The following listen to writer 2
                    writer2 = new MWriterClass();
                    statsWriter2 = new(writer2);
                    encoder2 = new SoldeNiaWriter("mp4", string.Empty, appName, scalingService, writer2, statsWriter2);
                    SoldeNiaRecorder clipRecorder = new(recordingInputs, ioc.GetInstance<IEnumerable<string>>(), encoder2, clipPathParsingService, parsingService);
                    clipRecorders.Add(clipRecorder);
                }
                #endregion
                // Clears this channel's "VideoN" progress entry; overlay, inspection and remaining
                // setup for the channel continue after it.
                loading = false;

                #region Overlay
                SoldeNiaOverlayVM overlaysVM = null;
                if (SKUService.ShowOverlay)
                {
                    // Overlay view models receive every definition value from all loaded data
                    // definitions.
                    overlaysVM = OverlayVMFactory.Create(channelIndex, ioc, definitions.SelectMany(d => d.Definitions.Values));
                    ioc.Register(() => overlaysVM, key);

                    // If data sources already exist, the overlay loads now. Otherwise it loads
                    // each time the data input collection raises SettingsApplied, which happens
                    // when LoadSettingsAsync applies saved sources; the handler is never removed.
                    if (DataIOCollectionVM.Communicators.Any())
                        await overlaysVM.LoadAsync();
                    else
                        DataIOCollectionVM.SettingsApplied += async (_, __) => await overlaysVM.LoadAsync();
                    
                    // The overlay joins the shared message router and is registered as the
                    // ToggleSlider message target for its type.
                    MessageRouter.Instance.Add(overlaysVM);
                    MessageIOC.Instance.Add(MessageTypes.ToggleSlider, overlaysVM, typeof(SoldeNiaOverlayVM));
                }
                #endregion

                #region Inspection
                // Inspection gives each channel a separate SRT writer using mpegts, with splitting
                // disabled and forced scaling. It is stored with the channel's PreviewVM in a
                // tuple registered under the channel key, and StartInspectionWebServers gathers
                // all tuples for InspectorStreamingService.
                if (SKUService.ShowInspection)
                {
                    IEncoder srtWriter;
                    if (writerType == "vanilla")
                    {
                        MWriterClass writerStream = new();
                        RecordingStatsService statsStream = new(writerStream);
                        srtWriter = new SoldeNiaWriter("mpegts",
                                        "srt://",
                                        appName,
                                        scalingService,
                                        writerStream,
                                        statsStream)
                        {
                            IsSplittingEnabled = false,
                            ForceScaling = true,
                        };
                    }
                    else
                    {
                        srtWriter = encoder;
                    }
                    soldeNiaWriters.Add(srtWriter as SoldeNiaWriter);
                    ioc.Register(() => new Tuple<PreviewVM, InspectorSRTOutput>(previewVm, new InspectorSRTOutput(srtWriter)), key);
                }
                #endregion

                #region EthernetInput Configuration
                EthernetInputConfigurationService ethernetInputConfigurationService = null;
                if (SKUService.ShowStreaming)
                {
                    // NetworkStatsSelectionService links this channel's network stats to its
                    // streaming view model and is created for its side effects. The ethernet
                    // configuration registered earlier under the key is resolved here for the
                    // first time.
                    _ = new NetworkStatsSelectionService(networkStats, streamingVm);
                    ethernetInputConfigurationService = ioc.GetInstance<EthernetInputConfigurationService>(key);
                    settingsService.Register(ethernetInputConfigurationService);
                }
                #endregion

                #region Recording Directory Syncing
                if (SKUService.ShowLocalMediaCapture)
                {
                    RecordingDirectorySyncService recordingDirectorySync;
                    // Channel 1's directory sync also keeps the data-logging service and its path
                    // parser in step. Other channels sync only recording and picture paths.
                    if (channelIndex == 1)
                        recordingDirectorySync = new RecordingDirectorySyncService(recorder, picturePathVM, picturePathService, picturePathParsingService, dataLoggingService, dataPathParsingService);
                    else
                        recordingDirectorySync = new RecordingDirectorySyncService(recorder, picturePathVM, picturePathService, picturePathParsingService);

                    syncServices.Add(recordingDirectorySync);
                }
                #endregion

                #region Recording Selection Service
                RecordingSelectionService recordingSelectionService = null;
                RayfinStorageService rayfinStorageService = null;
                CompositeRecordingTimer compositeRecordingTimer = null;
                if (SKUService.ShowLocalMediaCapture)
                {
                    RayfinInternalRecorder rayfinInternalRecorder = new(restHelper, recordingInputs, ioc.GetInstance<IDispatcher>());

                    // The selection service chooses between the PC recorder and the Rayfin
                    // internal recorder. Its base-directory getter reads MediaCaptureService's
                    // path source at call time; the local-capture guard ensures
                    // mediaCaptureService was built above.
                    recordingSelectionService = new RecordingSelectionService(recorder, rayfinInternalRecorder, ioc.GetInstance<IDispatcher>(), ioc.GetInstance<IDialogService>(), () => mediaCaptureService.PathSourceVM.BaseDirectory);

                    rayfinStorageService = new(restHelper, compositePictureTaker, recordingSelectionService, overlaysVM, ims, rayfinFileService, channelIndex);
                    settingsService.Register(rayfinStorageService);

                    // The composite timer covers both the PC recorder and the Rayfin internal
                    // recorder. It is only built with local capture, so RecordingTimer is null
                    // otherwise.
                    compositeRecordingTimer = new(recorder, rayfinInternalRecorder);
                }
                #endregion

                // PriorityVideo collects everything built for the channel. priorityVideos is in
                // channel order, and every projection after the loop relies on that order. The SRT
                // loopback pair uses port 54320 plus the channel number: channel 1 sends as caller
                // to 54321 and receives as listener on 54321.
                PriorityVideo video = new()
                {
                    ID = channelIndex,
                    BlackboxService = blackbox,
                    InputMonitorService = ims,
                    RTSPConnectionService = rtspService,
                    RayfinConnectionVM = rayfinConnectionVM,
                    InputTransitionerService = inputTransitioner,
                    PreviewVM = previewVm,
                    SoldeNiaOutputVM = outputVM,
                    SoldeNiaStreamingVM = streamingVm,
                    SoldeNiaOverlayVM = overlaysVM,
                    RTSPOutputVM = rtsp,
                    MediaCaptureService = mediaCaptureService,
                    EthernetInputConfigurationService = ethernetInputConfigurationService,
                    NetworkStatsService = networkStats,
                    EthernetInputVM = ethVM,
                    OrphieInputVM = orphieVM,
                    RayfinService = rayfinService,
                    RDIVM = rdiVM,
                    DropoutCounter = dropout,
                    EdgeInputVM = edgeInput,
                    EdgeOutputVM = edgeOutput,
                    RayfinStorageService = rayfinStorageService,
                    RecordingTimer = compositeRecordingTimer,
                    SRTOutputVM = new UDPOutputVM(preview, new MWriterClass(), $"srt://127.0.0.1:{54320 + channelIndex}?mode=caller", "format='mpegts' protocol='srt://' video::codec='n265' video::b='1M' audio::codec='null'"),
                    SRTInputVM = new UDPInputVM(preview, new MFileClass(), $"srt://127.0.0.1:{54320 + channelIndex}?mode=listener"),
                    ChannelNameVM = channelNameVM,
                    RecordingSelectionService = recordingSelectionService,
                };
                priorityVideos.Add(video);
                #region Nexus
                // StartNexus takes the zero-based i, both for its port and to index the overlay
                // and preview lists, which are registered in channel order.
                if (SKUService.ShowOverlay)
                {
                    await StartNexus(i, recorder);
                }
                #endregion
                // In Rayfin-only mode the Rayfin input is selected at once and the input
                // transitioner is moved to slide 1 through its default index, which also triggers
                // the presentation refresh handler above.
                if (SKUService.ShowRayfinOnly)
                {
                    await ims.SelectInput(rayfinInputVM);
                    inputTransitioner.DefaultSlideIndex = 1;
                    inputTransitioner.MoveDefaultCmd.Execute(null);
                }
                streamingVm = null;
                outputVM = null;
                rtsp = null;
            }

            // The Rayfin services from all channels, in channel order, are registered as one
            // array.
            RayfinService[] rayfinServices = priorityVideos.Select(p => p.RayfinService).ToArray();
            ioc.Register(() => rayfinServices);

            if (SKUService.ShowLocalMediaCapture)
            {
                // CoabisInterpretation ties together the first channel's recorder, the anomaly
                // recorder and the first picture-taking view model with two UDP endpoints on ports
                // 1252 and 1259. It is created for its side effects.
                CoabisInterpretation coabis = new(recorders.First(), anomaly, pictureVMs.First().PictureTakingVM, new SubCUDP(1252), new SubCUDP(1259));
            }

            #region Global State

            // Multiple instance services
            FrameGrabService[] framegrabServices = ioc.GetAllInstances<FrameGrabService>().ToArray();
            // Pairs each FrameGrabService with the path parser of the picture path service at the
            // same position. Channel order must match in both lists, or grabs would be saved with
            // another channel's path.
            List<(FrameGrabService framegrabService, IPathParsingService pathParsingService)> framegrabServiceData = new();
            for (int i = 0; i < framegrabServices.Length; i++)
                framegrabServiceData.Add((framegrabServices[i], picturePathServices[i].PathParsingService));

            // The sample path service uses parsing index 0 and the literal "${channelname}" as the
            // channel name, so grid-level templates are resolved without a specific channel. The
            // sample picture saver never adds EXIF, because its condition always returns false.
            var samplePathService = new DravaFen.Features.Stills.PathService(new PathParsingService(0, () => "${channelname}", ioc.GetInstance<ITimeSourceService>(), "Videos"));
            ExifService samplePictureExifService = new(ioc.GetInstance<IDataDefinitionParsingService>(), () => false);
            PictureSavingService samplePictureSavingService = new(samplePathService, samplePictureExifService, ioc.GetInstance<ITimeSourceService>());
            GridPathSourceService gridPathSourceService = new(samplePathService);
            ioc.Register(() => gridPathSourceService);
            // The grid path view model gets every channel's Rayfin service, so grid-level path
            // settings can reach each camera.
            GridPathSourceVM gridPathSourceVM = new(gridPathSourceService,
                                                    ioc.GetInstance<IDialogService>(),
                                                    ioc.GetInstance<IDispatcher>(),
                                                    foregroundWindowService,
                                                    priorityVideos.Select(p => p.RayfinService));
            settingsService.Register(gridPathSourceVM);

            CompositeRecorder compositeRecorder = new(recorders);

            CompositeFramegrabber compositeFramegrabber = null;
            GridRecordingVM gridRecordingVM = null;
            // With local capture, the grid synchronizes all main recorders, the composite
            // framegrabber and each channel's directory sync under the "Record" key.
            // StartInspectionWebServers resolves that key for InspectorService.
            if (SKUService.ShowLocalMediaCapture)
            {
                ioc.Register(() => compositeRecorder);
                // The framegrabber reads each channel's MediaCaptureService.RDIVM.
                // MediaCaptureService is built whenever local capture is shown, so none of them is
                // null here.
                compositeFramegrabber = new(framegrabServiceData, ioc.GetInstance<ITimeSourceService>(), samplePictureSavingService, priorityVideos.Select(p => p.MediaCaptureService.RDIVM), picturePathServices);
                ioc.Register(() => compositeFramegrabber);
                SyncRecordingService syncRecordingService = new(compositeRecorder, samplePathService, gridPathSourceService, ioc.GetInstance<ITimeSourceService>(), dataLoggingService, compositeFramegrabber, syncServices.ToArray());
                gridRecordingVM = new(syncRecordingService, ioc.GetInstance<IDialogService>(), ioc.GetInstance<IDispatcher>(), 0);
                settingsService.Register(gridRecordingVM);
                ioc.Register(() => gridRecordingVM, "Record");
                ioc.Register(() => syncRecordingService, "Record");
            }

            GridRecordingVM clipRecordingVM = null;
            // Clip recording mirrors the grid recording path. The clip path source copies the
            // grid's current directory and filename templates, then follows later base-directory
            // and template changes through the three event handlers. Its sync service and view
            // model are registered under "Clip".
            if (SKUService.ShowInspection && SKUService.ShowLocalMediaCapture)
            {
                CompositeRecorder clipRecorder = new(clipRecorders);
                DravaFen.Features.Stills.PathService clipSamplePathService = new(new PathParsingService(0, () => "${channelname}", ioc.GetInstance<ITimeSourceService>(), "Clips"));
                GridPathSourceService clipPathSourceService = new(clipSamplePathService);
                clipPathSourceService.SetDirectoryTemplate(gridPathSourceService.DirectoryTemplate);
                clipPathSourceService.SetMediaFilenameTemplate(gridPathSourceService.MediaFilenameTemplate);
                gridPathSourceService.BaseDirectoryChanged += (_, e) =>
                {
                    clipPathSourceService.SetBaseDirectory(e);
                };
                gridPathSourceService.DirectoryTemplateChanged += (_, e) =>
                {
                    clipPathSourceService.SetDirectoryTemplate(e);
                };
                gridPathSourceService.FilenameTemplateChanged += (_, e) =>
                {
                    clipPathSourceService.SetMediaFilenameTemplate(e);
                };
                // The clip sync service is built without data logging, framegrabber or directory
                // syncs, so clips carry no pictures or data logs.
                SyncRecordingService clipSyncRecordingService = new(clipRecorder, clipSamplePathService, clipPathSourceService, ioc.GetInstance<ITimeSourceService>(), null, null, null);
                clipRecordingVM = new(clipSyncRecordingService, ioc.GetInstance<IDialogService>(), ioc.GetInstance<IDispatcher>(), 100);
                ioc.Register(() => clipSyncRecordingService, "Clip");
                ioc.Register(() => clipRecordingVM, "Clip");
            }
            // All recorders
            List<IRecorder> allRecorders = new(recorders)
            {
                compositeRecorder
            };
            
            if (SKUService.ShowLocalMediaCapture)
            {
                // The three loggers subscribe to the composite recorder, composite framegrabber
                // and grid path source for their side effects; no reference is kept. The data
                // logger gets a fresh DataLoggingService from the container.
                VideoLogger videoLogger = new(compositeRecorder, new FileLoggingService(), gridPathSourceService, timeSource);
                PhotoLogger photoLogger = new(compositeFramegrabber, new FileLoggingService(), gridPathSourceService, timeSource);
                DataLogger dataLogger = new(compositeRecorder, gridPathSourceService, ioc.CreateInstance<DataLoggingService>());
            }
            
            // All preview view models are gathered once and registered as an IEnumerable.
            // GlobalStateListener, GridMixerService and GlobalSettingsVM receive this same array.
            PreviewVM[] previews = ioc.GetAllInstances<PreviewVM>().ToArray();
            ioc.Register<IEnumerable<PreviewVM>>(() => previews);

            if (SKUService.ShowInspection)
            {
                RecentInspectionService recentInspections = new(0);
                ioc.Register(() => recentInspections);
                settingsService.Register(recentInspections);
            }

            // The global listener watches previews, every recorder including the composite, the
            // RDI services and each channel's recording selection service. The selection services
            // are null for channels without local capture.
            GlobalStateListener globalStateListener = new(previews, allRecorders, rdiServices, priorityVideos.Select(p => p.RecordingSelectionService));
            GridMixerService gridMixerService = new(previews.Select(p => p.Preview));
            GridService = new(gridPathSourceVM, gridRecordingVM, clipRecordingVM, samplePictureSavingService, globalStateListener, gridMixerService);

            #region Multi
            // Multi-camera view models exist only when Rayfin is shown. They take channel-ordered
            // projections of the PriorityVideos, and the white-balance and still view models also
            // depend on MultiRayfinControlVM.
            if (SKUService.ShowRayfin)
            {
                MultiRayfinControlVM = new(priorityVideos.Select(p => p.InputMonitorService),
                                           priorityVideos.Select(p => p.RayfinService),
                                           recordingVMs,
                                           priorityVideos.Select(p => p.RayfinStorageService),
                                           gridPathSourceVM);
                settingsService.Register(MultiRayfinControlVM);

                MultiWhiteBalanceVM = new(priorityVideos.Select(p => p.RayfinService), MultiRayfinControlVM);

                MultiRayfinRecordingVM = new(priorityVideos.Select(p => p.RecordingSelectionService), ioc.GetInstance<IDialogService>());

                MultiRayfinStillVM = new(ioc.GetInstance<IDispatcher>(), ioc.GetInstance<IDialogService>(), picturePathServices, priorityVideos.Select(p => p.MediaCaptureService), MultiRayfinControlVM, samplePathService, gridPathSourceService);
            }
            #endregion
            #endregion

            #region Edge
            if(SKUVM.AllowEdgeStreaming)
            {
                // Pairs each channel's edge output with a getter that reads the channel name at
                // call time. The foreach variable is fresh per iteration, so each closure keeps
                // its own PriorityVideo.
                List<(EdgeWebRTCOutputVM EdgeWebRTCOutputVM, Func<string> GetChannelNameFunc)> getNameFuncs = new();
                foreach (PriorityVideo priorityVideo in priorityVideos)
                {
                    EdgeWebRTCOutputVM outputVM = priorityVideo.EdgeOutputVM;
                    Func<string> getNameFunc = () => priorityVideo.ChannelNameVM.ChannelName;
                    getNameFuncs.Add((outputVM, getNameFunc));
                }

                // Assigning the field makes the earlier EdgeDataOutputService lambdas return a
                // real hub connection from now on. GetHubConnection is called once immediately.
                edgeSourcesService = new EdgeSourcesService(sources, getNameFuncs.ToArray(), ioc.GetInstance<IDispatcher>());
                edgeSourcesService.GetHubConnection();
                EdgeServerVM = new EdgeServerVM(0, edgeSourcesService, ioc.GetInstance<IDispatcher>(), ioc.GetInstance<IDialogService>(), edgeServerModel);
                settingsService.Register(EdgeServerVM);

            }
            #endregion

            #region Data Routing
            // Data routing is attached to the first channel's presentation input.
            PresentationInputVM presentationInput = ioc.GetAllInstances<PresentationInputVM>().ToArray()[0];
            string url = "https://dataroutingsignalr.example";
            string hubRoute = "/controllerhub";

            // Separate receive and transmit hub connections are built to the same route with the
            // forever retry policy. Neither is started here; the event handlers below start and
            // stop them.
            HubConnection rxHubConnection = new HubConnectionBuilder()
                .WithUrl(url + hubRoute)
                .WithAutomaticReconnect(new ForeverRetryPolicy())
                .Build();


            HubConnection txHubConnection = new HubConnectionBuilder()
                .WithUrl(url + hubRoute)
                .WithAutomaticReconnect(new ForeverRetryPolicy())
                .Build();


            // With streaming, the first channel's stream feeds the sending service. The receiving
            // service is added to the composite receiver, so incoming hub data joins the data
            // input collection. Each DataIdentityController reports the current presentation id,
            // or an empty string when inactive.
            if (SKUService.ShowStreaming)
            {
                SoldeNiaMultiStreamingVM streaming = ioc.GetAllInstances<SoldeNiaMultiStreamingVM>().First();
                SignalRReceivingService rxHubReceiver = new(rxHubConnection);
                _ = new SignalRSendingService(txHubConnection, streaming, DataRelayService);
                _ = new DataIdentityController(rxHubConnection, () => presentationInput.IsStarted == true && presentationInput.SelectedPresentation?.Presentation != null ? presentationInput.SelectedPresentation.Presentation.Id.ToString() : string.Empty);
                compositeRx.Add(rxHubReceiver);
                _ = new DataIdentityController(txHubConnection, () => streaming.IsStreaming == true && streaming.Presentation != null ? streaming.Presentation.Id.ToString() : string.Empty);
                // The receive connection starts when the presentation input starts and the
                // connection is Disconnected. It stops when IsStarted becomes false. The handler
                // returns early unless a presentation with data enabled is selected. A start
                // failure of type HttpRequestException is logged as a warning.
                presentationInput.IsStartedChanged += async (object s, bool? e) =>
                {
                    if (s is not PresentationInputVM p || p.SelectedPresentation == null || !p.SelectedPresentation.Presentation.IsDataEnabled)
                        return;

                    if (e == true && rxHubConnection.State == HubConnectionState.Disconnected)
                    {
                        try
                        {
                            await rxHubConnection.StartAsync();
                        }
                        catch (HttpRequestException ex)
                        {
                            EventLog.WriteEntry($"{SKUVM.ApplicationTitle} Data Routing Rx HubConnection", ex.Message, EventLogEntryType.Warning);
                        }
                    }
                    else
                    {
                        if (e == false)
                            await rxHubConnection.StopAsync();
                    }
                };
                // The transmit connection follows the stream the same way: it starts on
                // IsStreaming true while Disconnected, stops on false, and only acts for
                // presentations with data enabled.
                streaming.IsStreamingChanged += async (object s, bool? e) =>
                {
                    if (s is not SoldeNiaMultiStreamingVM p || p.Presentation == null || !p.Presentation.IsDataEnabled)
                        return;

                    if (e == true && txHubConnection.State == HubConnectionState.Disconnected)
                    {
                        try
                        {
                            await txHubConnection.StartAsync();
                        }
                        catch (HttpRequestException ex)
                        {
                            EventLog.WriteEntry($"{SKUVM.ApplicationTitle} Data Routing Tx HubConnection", ex.Message, EventLogEntryType.Warning);
                        }
                    }
                    else
                    {
                        if (e == false)
                            await txHubConnection.StopAsync();
                    }
                };
                // With timecode enabled, incoming hub data is synchronized against the embedded
                // timecode of channel 1's WebRTC input.
                if (SKUService.IsTimecodeEnabled)
                    _ = new VideoDataSyncService(timecodeInput, rxHubReceiver);
            }

            // The composite receiver is always added as a data source, even when it holds no
            // receivers.
            DataIOCollectionVM.Add(compositeRx);


            // With data output, the composite receiver is offered to the routing view model and
            // added to the output relay, so received hub data can be forwarded.
            if (SKUService.ShowDataOutput)
            {
                DataRoutingVM.InputToAdd = compositeRx;
                dataOutput.Add(compositeRx);
            }
            if (SKUService.ShowInspection || SKUService.ShowRayfin)
            {
                if (SKUService.ShowInspection)
                {
                    // Each channel's picture view models are wrapped in an inspection framegrab
                    // service and paired with that channel's preview. StartInspectionWebServers
                    // resolves the combined MultiFramegrabService.
                    var inspectFramegrabServices = pictureVMs.Select(p => (new InspectionFramegrabService(p.PicturePathVM, p.PictureTakingVM) as IInspectionFramegrabService, p.PreviewVM));
                    MultiFramegrabService multiFramegrab = new(inspectFramegrabServices);
                    ioc.Register(() => multiFramegrab);
                }
            }
            #endregion
            // Gathers every channel's InputReconnectionService. LogInAsync starts it.
            MultiInputReconnectionService = ioc.CreateInstance<MultiInputReconnectionService>(ioc.GetAllInstances<InputReconnectionService>());
            // Each registered blackbox gets a data-logging companion created from the container.
            foreach (var blackbox in ioc.GetAllInstances<BlackboxService>())
            {
                ioc.CreateInstance<BlackboxDataLoggingService>(blackbox);
            }
            PresentationInputVM[] pres = ioc.GetAllInstances<PresentationInputVM>().ToArray();
            SoldeNiaMultiStreamingVM[] streams = ioc.GetAllInstances<SoldeNiaMultiStreamingVM>().ToArray();
            // If GlobalSettingsVM cannot be constructed, the exception is dropped and the property
            // stays unset. MediaCaptureService's getter and PriorityVideoService then see null.
            try
            {
                GlobalSettingsVM = new GlobalSettingsVM(pres, streams, soldeNiaWriters.ToArray(), previews, recorders.ToArray(), ioc.GetInstance<IDispatcher>(), SKUVM.NumberOfChannels);
                settingsService.Register(GlobalSettingsVM);
            }
            catch (Exception)
            {
            }

            // The final registrations expose channel-ordered arrays and enumerations that later
            // resolvers read, such as LogInAsync and the web controllers.
            ioc.Register<IEnumerable<PriorityVideo>>(() => priorityVideos);
            ioc.Register(() => priorityVideos.Select(m => m.InputMonitorService));
            ioc.Register(() => ioc.GetAllInstances<LiveSourceVM>().ToArray());
            ioc.Register(() => ioc.GetAllInstances<EthernetInputVM>().ToArray());
            ioc.Register(() => ioc.GetAllInstances<CaptureSourceVM>().ToArray());
            ioc.Register(() => pres);
            ioc.Register(() => ioc.GetAllInstances<SoldeNiaFileClass>().ToArray());
            ioc.Register(() => streams);
            ioc.Register(() => ioc.GetAllInstances<PreviewVM>().ToArray());
            // PriorityVideoService receives the fields rather than the properties, which hold the
            // same instances.
            PriorityVideoService = new PriorityVideoService(priorityVideos, globalSettings, skuVM, ioc.GetInstance<IDispatcher>());
        }

        /// <summary>
        /// Handles only the first start-state change of an ethernet input. While initializing it
        /// adds a progress entry that stays pending until IsStarted is no longer null, then it
        /// unsubscribes, so later changes add nothing.
        /// </summary>
        private void EthVM_IsStartedChanged(object sender, bool? e)
        {
            if (sender is not EthernetInputVM ethVM)
                return;

            if (isInitializing)
                ProgressService.Add(new Tuple<Func<bool>, string>(() => ethVM.IsStarted != null, "Connecting to camera: " + ethVM.IPAddress));
            ethVM.IsStartedChanged -= EthVM_IsStartedChanged;
        }

        /// <summary>
        /// Same one-shot pattern for the Rayfin RTSP input, reporting its IP address in the
        /// message.
        /// </summary>
        private void RayfinInputVM_IsStartedChanged(object sender, bool? e)
        {
            if (sender is not RayfinRTSPInputVM rayfinInputVM)
                return;

            if (isInitializing)
                ProgressService.Add(new Tuple<Func<bool>, string>(() => rayfinInputVM.IsStarted != null, "Connecting to camera: " + rayfinInputVM.IPAddress));
            rayfinInputVM.IsStartedChanged -= RayfinInputVM_IsStartedChanged;
        }

        /// <summary>
        /// Sets up cloud services, then builds video and starts the login. The sequence runs:
        /// server list, stream functions, validation and activation, the management API, the client
        /// hub, identity, stream login and sign-in. It awaits RegisterVideoAsync before
        /// StreamLoginService.LogIn, so LogInAsync always finds the channels already built.
        /// </summary>
        private async Task RegisterWebServices()
        {
            // A built-in list of signaling servers is used unless the cloud returns a non-empty
            // list.
            List<ServerId> servers = new List<ServerId>()
            {
                new ServerId(){ Name = "UK South", Address = "signaling-eu.example" },
                new ServerId(){ Name = "UK South 2", Address = "uksouth2.services.example" },
                new ServerId(){ Name = "UK West", Address = "ukwest.services.example" },
                new ServerId(){ Name = "Ireland East", Address = "irelandeast.services.example" },
                new ServerId(){ Name = "US East", Address = "signaling-us-east.example" },
                new ServerId(){ Name = "Test Server", Address = "testserver.services.example" },
            };

            // The stream-functions base address and auth code both depend on the deployment
            // environment. RayfinRentalAssets is built on this service and used by video setup.
            StreamFunctionsService = new StreamFunctionsService(new($"https://streamfunctionsv2{EnvironmentHelpers.EnvironmentToString(EnvironmentService.DeploymentEnvironment)}.example/"), EnvironmentHelpers.GetFunctionsAuthCode(EnvironmentService.DeploymentEnvironment));
            
            RayfinRentalAssets = new RayfinRentalAssets(StreamFunctionsService);

            // Any failure fetching servers is logged as a warning and the built-in list stays. An
            // empty response also keeps it.
            try
            {
                var serversResponse = await StreamFunctionsService.ExecuteFunction<IEnumerable<ServerId>>("ServerId");
                if (serversResponse.Any())
                    servers = serversResponse.ToList();
            }
            catch
            {
                EventLog.WriteEntry(SKUVM.ApplicationTitle + ":RegisterWebServices", "Failed to retrieve servers from cloud.", EventLogEntryType.Warning);
            }
            // Outside development, an entry named "Test Server" is removed whether it came from
            // the cloud or the built-in list.
            if (EnvironmentService.DeploymentEnvironment != DeploymentEnvironments.Development)
            {
                var testServer = servers.FirstOrDefault(s => s.Name == "Test Server");
                if(testServer is not null)
                    servers.Remove(testServer); // Not used, only for internal testing
            }
            // Servers are registered sorted by name, and the sort runs each time the factory is
            // called.
            ioc.Register<IEnumerable<ServerId>>(() => servers.OrderBy(s => s.Name).ToArray());

            // Candidate sources to come from group membership via MSALLibrary methods

            var presentationSources = new ObservableCollection<PresentationSources>();
            // The empty presentation-source collection is registered now and resolved later by
            // LogInAsync.
            ioc.Register(() => presentationSources);
            // Development uses a fixed host. Other environments splice the environment string into
            // the host name, and the management API below uses the same rule.
            Uri aapi = EnvironmentService.DeploymentEnvironment == DeploymentEnvironments.Development ? new Uri("https://aapinext.example/") : new Uri($"https://aapinext{EnvironmentHelpers.EnvironmentToString(EnvironmentService.DeploymentEnvironment)}.example/");
            ioc.Register(() => aapi);
            ValidationService = ioc.CreateInstance<ValidationService>();
            // A failed validation clears IsInitializing, which completes the "Initializing:" entry
            // without a login.
            ValidationService.Validated += async (_, e) =>
            {
                if (!e.IsSuccess)
                {
                    IsInitializing = false;
                }
            };
            ioc.Register(() => ValidationService);
            ActivationService = ioc.CreateInstance<ActivationService>(SKUVM.NumberOfChannels);
            // Activation success adds the first-connection progress entry through
            // ActivationService_Activated.
            ActivationService.Activated += ActivationService_Activated;
            ioc.Register(() => ActivationService);
            StreamTransitionerService = ioc.CreateInstance<StreamTransitionerService>();

            Uri mapi = EnvironmentService.DeploymentEnvironment == DeploymentEnvironments.Development ? new Uri("https://mapinext.example/") : new Uri("https://mapinext" + EnvironmentHelpers.EnvironmentToString(EnvironmentService.DeploymentEnvironment) + ".example/");
            ManagementService = ioc.CreateInstance<MAPIService>(mapi);
            ioc.Register(() => ManagementService);

            // The client hub must exist before the stream login service and LogInAsync, which
            // starts it.
            ConfigureClientHub();

            ioc.Register<IdentityService>();
            ioc.Register<PeerService>();
            List<StreamClientInfo> streamClientInfo = new List<StreamClientInfo>();
            ioc.Register(() => streamClientInfo);

            // The stream login service is created with the container and the channel count. Its
            // LoggedIn event drives LogInAsync.
            StreamLoginService = ioc.CreateInstance<StreamLogInService>(ioc, SKUVM.NumberOfChannels);

            // The MSAL client caches tokens in the named file under the configured folder and uses
            // a localhost redirect. The Graph helper requests user and group read scopes.
            MSALClientHelper msalClient = new(new AzureADConfig()
            {
                ClientId = "<msal-client-id>",
                TenantId = "<tenant-id>",
                Authority = "https://login.microsoftonline.com/<tenant-id>",
                RedirectURI = "http://localhost/",
                CacheFileName = "netcore_winui_cache.txt",
                CacheDir = "C:/temp",
            });
            MSGraphHelper msGraphHelper = new(new MSGraphApiConfig()
            {
                MSGraphBaseUrl = "https://graph.microsoft.com/v1.0",
                Scopes = "User.Read Group.Read.All GroupMember.Read.All"
            }, msalClient);
            SignInService signInService = ioc.CreateInstance<SignInService>(msalClient, msGraphHelper);
            ioc.Register(() => signInService);
            SignInVM = ioc.CreateInstance<SignInVM>(StreamLoginService);

            // Presentation sources
            PresentationSourcesService presentationSourcesService = ioc.CreateInstance<PresentationSourcesService>();
            ioc.Register(() => presentationSourcesService);

            // LoggedIn is handled by invoking LogInAsync on the dispatcher with the event's group
            // id. The returned task is not awaited here, so its faults do not reach the
            // constructor's continuation.
            StreamLoginService.LoggedIn += (_, e) =>
            {
                ioc.GetInstance<IDispatcher>().Invoke(() => LogInAsync(e));
            };
            await RegisterVideoAsync();
            await StreamLoginService.LogIn();

            // With edge streaming allowed, the stream transitioner is moved to slide 2 after login
            // has been requested.
            if(SKUVM.AllowEdgeStreaming)
                StreamTransitionerService.ActiveSlideIndex = 2;
        }

        /// <summary>
        /// Chooses the license and SKU, then runs base setup and web setup in order. A failure
        /// building SKUVM is logged and ends the process at once, because every later step reads
        /// it.
        /// </summary>
        private async Task Start()
        {
            EventLog.WriteEntry(SKUService.ApplicationTitle ?? "", $"{SKUService.ApplicationTitle} is starting", EventLogEntryType.Information);

            LicenseService = new LicenseService();
            ioc.Register(() => LicenseService);

            // A license is added and, being the last entry, selected before SKUVM reads the
            // license service.
            LicenseService.ValidLicenses.Add(new LicenseInfo(4u, DateTime.Now + TimeSpan.FromDays(1000), 2, true));
            LicenseService.SelectLicense(LicenseService.ValidLicenses.Last());

            try
            {
                SKUVM = new SKUVM(LicenseService);
            }
            catch (Exception ex)
            {
                EventLog.WriteEntry(SKUService.ApplicationTitle ?? "", ex.Message + "\nThe application will close.", EventLogEntryType.Error);
                Environment.Exit(1);
            }

            // AppInfo is built here and registered with the settings service during base setup.
            AppInfo = new ApplicationInfo(SKUVM, LicenseService);

            // The edge server model exists only when edge streaming is allowed. Otherwise it stays
            // null, and only code guarded by the same flag uses it.
            if (SKUVM.AllowEdgeStreaming)
                edgeServerModel = new();

            Task baseServices = RegisterBaseServicesAsync();
            await baseServices;
            if (baseServices.Exception != null)
            {
                throw baseServices.Exception;
            }

            // Any exception from web setup or video setup propagates to the constructor's
            // continuation, which logs it and exits.
            await RegisterWebServices();
        }

        /// <summary>
        /// Starts the inspection web servers on background tasks and builds InspectorService from
        /// services registered during video setup. It runs only when inspection is shown, after
        /// RegisterVideoServices, and needs the "Record" and "Clip" sync services, which exist only
        /// when local media capture is also shown.
        /// </summary>
        private async Task StartInspectionWebServers()
        {
            bool loading = true;

            // Port 8088 serves recording, framegrab, anomaly and stats controllers. The controller
            // factories run per request and read the first recorder, first picture entry and
            // anomaly recorder then, so these must have been built.
            _ = Task.Run(async () =>
            {
                WebServer webServer = new WebServer(o => o.WithUrlPrefix("http://*:8088").WithMode(HttpListenerMode.EmbedIO))
                    .WithLocalSessionManager()
                    .WithCors()
                    .WithWebApi("/api/recording", m => m.WithController(() => new RecordingController(recorders.ToArray()[0])))
                    .WithWebApi("/api/framegrabs", m => m.WithController(() => new PictureController(new InspectionFramegrabService(pictureVMs.First().PicturePathVM, pictureVMs.First().PictureTakingVM))))
                    .WithWebApi("/api/anomalies", m => m.WithController(() => new RecordingController(anomaly)))
                    .WithWebApi("/api/stats", m => m.WithController<StatsController>());
                try
                {
                    // Each server runs until RunAsync completes and is disposed in finally. Tasks
                    // are fire-and-forget, so a server that fails to start does not stop the rest
                    // of startup.
                    await webServer.RunAsync().ConfigureAwait(true);
                }
                finally
                {
                    webServer?.Dispose();
                }
            });

            // This progress entry is cleared only at the end of the method, once setup is done,
            // not when the servers are listening.
            ProgressService.Add(new Tuple<Func<bool>, string>(() => !loading, "Starting SoldeNiaInspector download service"));
            try
            {
                _ = Task.Run(async () =>
                {
                    // Ports 80 and 13001 both serve the InspectorDesktop folder as static files.
                    WebServer webServer = new WebServer(o => o.WithUrlPrefix("http://*:80").WithMode(HttpListenerMode.EmbedIO))
                        .WithLocalSessionManager()
                        .WithCors()
                        .WithStaticFolder("/", "InspectorDesktop", true);
                    try
                    {
                        await webServer.RunAsync().ConfigureAwait(true);
                    }
                    finally
                    {
                        webServer?.Dispose();
                    }
                });
            }
            catch
            {
            }

            _ = Task.Run(async () =>
            {
                WebServer webServer = new WebServer(o => o.WithUrlPrefix("http://*:13001").WithMode(HttpListenerMode.EmbedIO))
                    .WithLocalSessionManager()
                    .WithCors()
                    .WithStaticFolder("/", "InspectorDesktop", true);
                try
                {
                    await webServer.RunAsync().ConfigureAwait(true);
                }
                finally
                {
                    webServer?.Dispose();
                }
            });
            #region Inspection
            (PreviewVM, InspectorSRTOutput)[] srtOutputs = ioc.GetAllInstances<Tuple<PreviewVM, InspectorSRTOutput>>().Select(t => (t.Item1, t.Item2)).ToArray();
            // Path parsers are taken in registration order, and the first one (channel 1's Videos
            // parser) is the one EventLogger writes with.
            IPathParsingService[] pathParsingServices = ioc.GetAllInstances<IPathParsingService>().ToArray();
            // The framegrab service and streaming view models are resolved only to make sure they
            // exist; the results are discarded.
            _ = ioc.GetInstance<MultiFramegrabService>();
            _ = ioc.GetAllInstances<SoldeNiaMultiStreamingVM>().ToArray();
            ChannelNameVM[] channelNameVMs = ioc.GetAllCreatedInstances<ChannelNameVM>().ToArray();
            EventLogger eventLogger = new(new FileLoggingService(), pathParsingServices.First(), ioc.GetInstance<ITimeSourceService>());
            ioc.Register(() => eventLogger);
            // The inspector streaming service pairs each channel's SRT output with the
            // channel-name view models. It is registered as a factory and resolved once below for
            // InspectorService.
            ioc.Register(() => new InspectorStreamingService(srtOutputs, channelNameVMs));
            EventsService eventsService = ioc.CreateInstance<EventsService>();
            ioc.Register(() => eventsService);
            // InspectorService receives GlobalSettingsVM and SKUVM directly, so those must be
            // assigned before this point.
            InspectorService = new InspectorService(ioc.GetInstance<InspectorAudioService>(),
                                                    ioc.GetInstance<DefinedDataRepo>(),
                                                    ioc.GetAllInstances<PreviewVM>(),
                                                    ioc.GetInstance<RecentInspectionService>(),
                                                    ioc.GetInstance<GridPathSourceService>(),
                                                    ioc.GetInstance<SyncRecordingService>("Record"),
                                                    ioc.GetInstance<SyncRecordingService>("Clip"),
                                                    ioc.GetInstance<InspectorStreamingService>(),
                                                    ioc.GetInstance<EventsService>(),
                                                    ioc.GetInstance<ITimeSourceService>(),
                                                    ioc.GetInstance<IDispatcher>(),
                                                    GlobalSettingsVM,
                                                    SKUVM);
            ioc.Register(() => InspectorService);

            // Port 13000 serves the inspector, stats, recorder-settings and still controllers. The
            // inspector controller is created from the container per request; the others capture
            // the recorders and picture-taking view models when the request arrives.
            _ = Task.Run(async () =>
            {
                WebServer webServer = new WebServer(o => o.WithUrlPrefix("http://*:13000").WithMode(HttpListenerMode.EmbedIO))
                    .WithLocalSessionManager()
                    .WithCors()
                    .WithWebApi("/api/inspector", m => m.WithController(() => ioc.CreateInstance<RestInspectorController>()))
                    .WithWebApi("/api/stats", m => m.WithController(() => new StatsController()))
                    .WithWebApi("/api/recordersettings", m => m.WithController(() => new RecorderSettingsController(recorders.ToArray())))
                    .WithWebApi("/api/still", m => m.WithController(() => new StillController(pictureVMs.Select(p => p.PictureTakingVM).ToArray())));
                try
                {
                    await webServer.RunAsync().ConfigureAwait(true);
                }
                finally
                {
                    webServer?.Dispose();
                }
            });
            #endregion
            loading = false;
        }

        /// <summary>
        /// Serves the profile REST controller on port 11000 on every interface, building the
        /// controller from the container per request. It is started from LogInAsync after
        /// ConfigureProfiles has registered ProfileService.
        /// </summary>
        private void StartProfileAPI()
        {
            _ = Task.Run(async () =>
                {
                    WebServer webServer = new WebServer(HttpListenerMode.EmbedIO, "http://*:11000")
                        .WithLocalSessionManager()
                        .WithCors()
                        .WithWebApi("/api/profile", m => m.WithController(() => ioc.CreateInstance<RestProfileController>()));
                    try
                    {
                        await webServer.RunAsync().ConfigureAwait(true);
                    }
                    finally
                    {
                        webServer?.Dispose();
                    }
                });
        }

        /// <summary>
        /// Serves the adb controller on localhost port 10000 only, building it from the container
        /// per request. It is started once video setup succeeds, before settings load.
        /// </summary>
        private void StartLocalAPI()
        {
            _ = Task.Run(async () =>
            {
                WebServer webServer = new WebServer(o => o.WithUrlPrefix("http://localhost:10000").WithMode(HttpListenerMode.EmbedIO))
                    .WithLocalSessionManager()
                    .WithCors()
                    .WithWebApi("/api/adb", m => m.WithController(() => ioc.CreateInstance<AdbController>()));
                try
                {
                    await webServer.RunAsync().ConfigureAwait(true);
                }
                finally
                {
                    webServer?.Dispose();
                }
            });
        }
    }
}
