/*
 * Holds the folder and filename settings for sync mode and keeps them in step with a path service
 * and with the started Rayfin services. The base directory and the two general templates are
 * written through to the service as they change, and the service's change events write them back.
 * The four Rayfin templates only mark IsRefreshRequired; ApplySettings pushes them to every
 * started Rayfin service and clears the flag. The parameterless constructor leaves every service
 * null, which is why the setters use null-conditional calls. The view model can also bring a
 * window for the base directory forward, or open the directory.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using GalaSoft.MvvmLight.Ioc;
using Newtonsoft.Json;
using SoldeNia.Core.Desktop.Messaging.Interfaces;
using SoldeNia.Standard.Interfaces;
using DravaFen.Features.Rayfin;
using DravaFen.Services;
using SoldeNiaTools.Attributes;
using SoldeNiaTools.Helpers;
using SoldeNiaTools.Interfaces;
using SoldeNiaTools.SoldeNiaLive.Services;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace DravaFen.Features.Grid
{
    [Obfuscation(Exclude = true)]
    public class GridPathSourceVM : ObservableObject, ISetting, IId
    {
        private readonly IDialogService dialog;
        private readonly IDispatcher dispatcher;
        private readonly GridPathSourceService service;
        private readonly ForegroundWindowService windowGrabber;
        private readonly IEnumerable<RayfinService> rayfinServices;
        private DirectoryInfo baseDirectory;
        private string directoryTemplate;
        private string mediaFilenameTemplate;
        private RelayCommand reviewMediaCmd;
        private RelayCommand selectDirectoryCmd;
        private bool isRefreshRequired;
        private RelayCommand applyCmd;
        private RelayCommand updateCmd;
        /// <summary>
        /// Default Rayfin templates. Unlike the other settings, they reach no service until
        /// ApplySettings runs.
        /// </summary>
        private string recordingdirectory = @"Recording_SYNC_${yyyy}-${MM}-${dd}";
        private string recordingfilename = @"${HH}${mm}${ss}.${fff}";
        private string stillfilename = @"${HH}${mm}${ss}.${fff}";
        private string stilldirectory = @"Still_SYNC_${yyyy}-${MM}-${dd}";

        [JsonConstructor]
        public GridPathSourceVM()
        {
        }

        /// <summary>
        /// Used by the IoC container. A null service throws; the other dependencies are stored as
        /// given, without checks.
        /// </summary>
        [PreferredConstructor]
        public GridPathSourceVM(GridPathSourceService service, IDialogService dialog, IDispatcher dispatcher, ForegroundWindowService windowGrabber, IEnumerable<RayfinService> rayfinServices)
        {
            if (service == null)
            {
                throw new ArgumentNullException("PathSourceService cannot be null");
            }

            this.service = service;
            this.dialog = dialog;
            this.dispatcher = dispatcher;
            this.windowGrabber = windowGrabber;
            this.rayfinServices = rayfinServices;

            // These assignments go through the setters, so the service receives the defaults
            // before the handlers below are attached, and its change events for them do not come
            // back here.
            DirectoryTemplate = "DATA_${yyyy}${MM}${dd}${HH}${mm}${ss}${fff}";
            MediaFilenameTemplate = "${yyyy}${MM}${dd}${HH}${mm}${ss}${fff}@${channelname}";

            // Changes made elsewhere on the service flow back through the setters. For the string
            // templates, an equal value makes Set return false, so nothing is sent back and the
            // round trip ends.
            service.BaseDirectoryChanged += (_, e) => { BaseDirectory = e; };
            service.DirectoryTemplateChanged += (_, e) => { DirectoryTemplate = e; };
            service.FilenameTemplateChanged += (_, e) => { MediaFilenameTemplate = e; };
        }

        public RelayCommand UpdateCmd => updateCmd ?? (updateCmd = new RelayCommand(async () =>
                                       {
                                       }, false));

        public DirectoryInfo BaseDirectory
        {
            get => baseDirectory;
            set
            {
                if (Set(ref baseDirectory, value))
                {
                    service?.SetBaseDirectory(value);
                }
            }
        }

        public string DirectoryTemplate
        {
            get => directoryTemplate;
            set
            {
                if (Set(ref directoryTemplate, value))
                {
                    service?.SetDirectoryTemplate(value);
                }
            }
        }

        [PrimaryKey]
        public int Id { get; set; }

        public string MediaFilenameTemplate
        {
            get => mediaFilenameTemplate;
            set
            {
                if (Set(ref mediaFilenameTemplate, value))
                {
                    service?.SetMediaFilenameTemplate(value);
                }
            }
        }

        public bool IsRefreshRequired
        {
            get => isRefreshRequired;
            private set
            {
                Set(ref isRefreshRequired, value);
            }
        }

        public string RecordingDirectory
        {
            get => recordingdirectory;
            set
            {
                if (Set(ref recordingdirectory, value))
                {
                    // Any change to a Rayfin template marks the settings stale until ApplySettings
                    // sends them out. Setting an equal value leaves the flag alone, and the same
                    // holds for the three setters below.
                    IsRefreshRequired = true;
                }
            }
        }

        public string RecordingFilename
        {
            get => recordingfilename;
            set
            {
                if (Set(ref recordingfilename, value))
                {
                    IsRefreshRequired = true;
                }
            }
        }

        public string StillDirectory
        {
            get => stilldirectory;
            set
            {
                if (Set(ref stilldirectory, value))
                {
                    IsRefreshRequired = true;
                }
            }
        }

        public string StillFilename
        {
            get => stillfilename;
            set
            {
                if (Set(ref stillfilename, value))
                {
                    IsRefreshRequired = true;
                }
            }
        }

        [JsonIgnore]
        public RelayCommand ReviewMediaCmd => reviewMediaCmd ?? (reviewMediaCmd = new RelayCommand(async () =>
                                              {
                                                  // With no directory chosen, the user is told where
                                                  // to pick one and nothing is opened.
                                                  if (this.BaseDirectory == null)
                                                  {
                                                      dialog.ShowDialog("Please select a directory from the Folder/Filename Settings to review the media.");
                                                      return;
                                                  }

                                                  if (!string.IsNullOrEmpty(this.BaseDirectory?.FullName))
                                                  {
                                                      await this.OpenAsync(this.BaseDirectory, searchExact: true);
                                                  }
                                              }, false));

        [JsonIgnore]
        public RelayCommand SelectDirectoryCmd => selectDirectoryCmd ?? (selectDirectoryCmd = new RelayCommand(() =>
                                              {
                                                  using FolderBrowserDialog folderBrowserDialog = new FolderBrowserDialog();
                                                  // A cancelled dialog leaves the base directory
                                                  // untouched. An accepted one goes through the setter
                                                  // and so also reaches the service.
                                                  if (folderBrowserDialog.ShowDialog() == DialogResult.OK)
                                                  {
                                                      BaseDirectory = new DirectoryInfo(folderBrowserDialog.SelectedPath);
                                                  }
                                              }, false));

        [JsonIgnore]
        public RelayCommand ApplyCmd => applyCmd ?? (applyCmd = new RelayCommand(async () =>
                                        {
                                            ApplySettings();
                                        }, false));

        public void ApplySettings()
        {
            // The started cameras are read once, so each of them gets all four templates even when
            // a camera starts or stops between the passes.
            RayfinFileService[] started = GetStartedRayfins().ToArray();
            // Each Parallel.ForEach returns only when its pass is finished, so the four templates
            // are set in this order. Within one pass, the Rayfin services are called concurrently.
            Parallel.ForEach(started, r => r.SetStillDirectoryTemplate(StillDirectory));
            Parallel.ForEach(started, r => r.SetStillFilenameTemplate(StillFilename));
            Parallel.ForEach(started, r => r.SetRecordingFilenameTemplate(RecordingFilename));
            Parallel.ForEach(started, r => r.SetRecordingDirectoryTemplate(RecordingDirectory));

            IsRefreshRequired = false;
        }

        /// <summary>
        /// Copies a clone's values through the setters, so the base directory and the two general
        /// templates reach the service. The Rayfin templates are copied only when
        /// SKUService.ShowRayfin is true, and copying them only raises IsRefreshRequired without
        /// applying them.
        /// </summary>
        public Task ApplySettingsAsync(object clone)
        {
            GridPathSourceVM gridPathSourceVM = clone as GridPathSourceVM;

            BaseDirectory = gridPathSourceVM.BaseDirectory;
            DirectoryTemplate = gridPathSourceVM.DirectoryTemplate;
            MediaFilenameTemplate = gridPathSourceVM.MediaFilenameTemplate;

            if (SKUService.ShowRayfin)
            {
                StillFilename = gridPathSourceVM.StillFilename;
                StillDirectory = gridPathSourceVM.StillDirectory;
                RecordingDirectory = gridPathSourceVM.RecordingDirectory;
                RecordingFilename = gridPathSourceVM.RecordingFilename;
            }

            return Task.CompletedTask;
        }

        private IEnumerable<RayfinFileService> GetStartedRayfins()
        {
            // A null service, a null RayfinInput and a null IsStarted all count as not started.
            return rayfinServices.Where(r => r?.RayfinInput?.IsStarted ?? false).Select(r => r?.RayfinfileVM.RayfinFileService);
        }
        private async Task<IDictionary<nint, string>> GetWindowsAsync()
        {
            // The window list is fetched through the dispatcher. OpenAsync passes its keys to
            // SetForegroundWindowAsync and matches its values against a path's name.
            IDictionary<nint, string> windows = new Dictionary<nint, string>();

            await dispatcher.Invoke(async () =>
            {
                windows = await windowGrabber.GetWindowsAsync();
            });

            return windows;
        }
        private async Task OpenAsync(FileSystemInfo path, bool searchExact = true)
        {
            var windows = await GetWindowsAsync();

            // With searchExact, a value must equal the folder's name; otherwise containing the
            // name is enough. For a folder named Day1, a window value of Day1 matches either way,
            // while Day1 - Copy matches only without searchExact. The first match is brought
            // forward; with no match, the path is opened with its default program instead.
            if (windows.Any(w => searchExact ? (w.Value == path.Name) : w.Value.Contains(path.Name)))
            {
                var window = windows.First(w => searchExact ? (w.Value == path.Name) : w.Value.Contains(path.Name));

                await windowGrabber.SetForegroundWindowAsync(window.Key);
            }
            else
            {
                SystemCommandHelper.OpenWithDefaultProgram(path.FullName);
            }
        }
    }
}
