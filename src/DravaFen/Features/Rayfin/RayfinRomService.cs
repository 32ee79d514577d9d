/*
 * Checks whether a newer Rayfin ROM zip is available and downloads it. The constructor fills a
 * table pairing each software abbreviation and major.minor version with the highest ROM version it
 * may use, then starts a background check. That check reads the newest local zip's build.prop
 * version and asks UpdateService for the latest ROM at or below the cap, filling CurrentVersion,
 * LatestVersion and IsUpdateAvailable. DownloadRomUpdateAsync asks the same web API for a link,
 * downloads it to update.zip and validates the result. IsDownloading is shared state: it blocks a
 * second download and disables DownloadRomCmd.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using SoldeNia.Core.Desktop.IOC;
using SoldeNia.Core.Desktop.Messaging.Interfaces;
using SoldeNia.Core.Models;
using DravaFen.Services;
using SoldeNiaTools.Enums;
using SoldeNiaTools.Files;
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using System.Windows;
using System.Text.RegularExpressions;
using DravaFen.Helpers;
using SoldeNiaTools.Interfaces;

namespace DravaFen.Features.Rayfin
{
    /// <summary>
    /// Derives from ObservableObject, so each Set call below raises PropertyChanged for bound
    /// views.
    /// </summary>
    public class RayfinRomService : ObservableObject
    {
        /// <summary>
        /// Relative path, so it resolves against the process working directory; both the local
        /// version scan and the downloaded update.zip use it.
        /// </summary>
        private const string RomFolder = "SoldeNiaSoftwareUpdate/Rom";

        private const string VersionNumberPattern = @"(\d+)\.(\d+)\.(\d+)(?:\.(\d+))?";

        /// <summary>
        /// Blob container name sent to the download API, set once in the constructor from the
        /// deployment environment.
        /// </summary>
        private readonly string container;

        private readonly IDialogService dialog;

        private readonly IDispatcher dispatcher;

        private readonly SoldeNiaVersion myVersion;
        /// <summary>
        /// Maps (software abbreviation, software version) to the highest ROM version that software
        /// may download. Lookups compare only Major and Minor of the key version.
        /// </summary>
        private readonly Dictionary<(string software, SoldeNiaVersion version), SoldeNiaVersion> matchedRayfinVersion = new();
        public Dictionary<(string software, SoldeNiaVersion version), SoldeNiaVersion> MatchedRayfinVersion => matchedRayfinVersion;

        /// <summary>
        /// Sentinel for "no version known": returned when no ROM is found or no table entry
        /// matches, and compared against to skip the capped queries.
        /// </summary>
        private readonly SoldeNiaVersion defaultVersion = new(0, 0, 0, 0, 0);

        /// <summary>
        /// Resolved during field initialisation, which runs before the constructor body, so the
        /// constructor can already read DeploymentEnvironment.
        /// </summary>
        private readonly EnvironmentService envService = SimpleIoc.Default.GetInstance<EnvironmentService>();

        /// <summary>
        /// Shows "Unknown" until the background check or a completed download replaces it.
        /// </summary>
        private string currentVersion = "Unknown";

        private int downloadProgress;

        private RelayCommand downloadRomCmd;

        private bool hasDownloadFailed;

        private bool isDownloading;

        private bool isUpdateAvailable;

        private string latestVersion = "Unknown";

        /// <summary>
        /// Raised after a download completes, with the version read from the downloaded zip's
        /// build.prop.
        /// </summary>
        public event EventHandler<SoldeNiaVersion> NewRomAvailable;

        public string CurrentVersion
        {
            get
            {
                return currentVersion;
            }
            private set
            {
                Set(ref currentVersion, value);
            }
        }

        public int DownloadProgress
        {
            get => downloadProgress;
            set => Set(ref downloadProgress, value);
        }

        public RelayCommand DownloadRomCmd
        {
            get
            {
                // Built on first access; CanExecute returns false while IsDownloading is true.
                return downloadRomCmd ??= new RelayCommand(
                    async () => await DownloadRomUpdateAsync(),
                    () => !IsDownloading);
            }
        }

        // #82 download failure indicator
        public bool HasDownloadFailed
        {
            get => hasDownloadFailed;
            private set => Set(ref hasDownloadFailed, value);
        }

        public bool IsDownloading
        {
            get => isDownloading;
            set => Set(ref isDownloading, value);
        }

        public bool IsUpdateAvailable
        {
            get => isUpdateAvailable;
            set => Set(ref isUpdateAvailable, value);
        }

        public string LatestVersion
        {
            get
            {
                return latestVersion;
            }
            private set
            {
                Set(ref latestVersion, value);
            }
        }

        public RayfinRomService(IDispatcher dispatcher, SoldeNiaVersion myVersion, IDialogService dialog)
        {
            this.dispatcher = dispatcher;
            this.myVersion = myVersion;
            this.dialog = dialog;

            string suffix = EnvironmentHelpers.ContainerSuffix(envService.DeploymentEnvironment);
            // Container name is "rayfinrom" followed by an environment-specific suffix, so each
            // environment looks up its own ROM builds.
            container = $"rayfinrom{suffix}";

            // Dictionary.Add throws on a duplicate key, so each new pairing needs a key no earlier
            // line uses. For example, software "DVR+O" 7.9 is capped at ROM 4.3.
            matchedRayfinVersion.Add(("DVR+O", new SoldeNiaVersion(7, 7, 0, envService.DeploymentEnvironment)), new SoldeNiaVersion(4, 1, 0, envService.DeploymentEnvironment));
            matchedRayfinVersion.Add(("DVR+O", new SoldeNiaVersion(7, 8, 0, envService.DeploymentEnvironment)), new SoldeNiaVersion(4, 2, 0, envService.DeploymentEnvironment));
            matchedRayfinVersion.Add(("Blackbox", new SoldeNiaVersion(1, 2, 0, envService.DeploymentEnvironment)), new SoldeNiaVersion(4, 2, 0, envService.DeploymentEnvironment));
            matchedRayfinVersion.Add(("Stream", new SoldeNiaVersion(4, 2, 0, envService.DeploymentEnvironment)), new SoldeNiaVersion(4, 2, 0, envService.DeploymentEnvironment));
            matchedRayfinVersion.Add(("StreamDrametix", new SoldeNiaVersion(4, 6, 0, envService.DeploymentEnvironment)), new SoldeNiaVersion(4, 2, 0, envService.DeploymentEnvironment));
            matchedRayfinVersion.Add(("DVR+O", new SoldeNiaVersion(7, 9, 0, envService.DeploymentEnvironment)), new SoldeNiaVersion(4, 3, 0, envService.DeploymentEnvironment));
            matchedRayfinVersion.Add(("StreamDrametix", new SoldeNiaVersion(4, 7, 0, envService.DeploymentEnvironment)), new SoldeNiaVersion(4, 3, 0, envService.DeploymentEnvironment));
            matchedRayfinVersion.Add(("DVR+O", new SoldeNiaVersion(7, 10, 0, envService.DeploymentEnvironment)), new SoldeNiaVersion(4, 4, 0, envService.DeploymentEnvironment));
            matchedRayfinVersion.Add(("RayfinControl", new SoldeNiaVersion(4, 0, 0, envService.DeploymentEnvironment)), new SoldeNiaVersion(4, 4, 0, envService.DeploymentEnvironment));
            matchedRayfinVersion.Add(("DVR+O", new SoldeNiaVersion(7, 11, 0, envService.DeploymentEnvironment)), new SoldeNiaVersion(4, 5, 0, envService.DeploymentEnvironment));
            matchedRayfinVersion.Add(("StreamDrametix", new SoldeNiaVersion(4, 8, 0, envService.DeploymentEnvironment)), new SoldeNiaVersion(4, 5, 0, envService.DeploymentEnvironment));
            matchedRayfinVersion.Add(("Stream", new SoldeNiaVersion(4, 3, 0, envService.DeploymentEnvironment)), new SoldeNiaVersion(4, 5, 0, envService.DeploymentEnvironment));
            matchedRayfinVersion.Add(("Blackbox", new SoldeNiaVersion(1, 3, 0, envService.DeploymentEnvironment)), new SoldeNiaVersion(4, 5, 0, envService.DeploymentEnvironment));
            matchedRayfinVersion.Add(("RayfinControl", new SoldeNiaVersion(4, 1, 0, envService.DeploymentEnvironment)), new SoldeNiaVersion(4, 5, 0, envService.DeploymentEnvironment));
            matchedRayfinVersion.Add(("DVR+O", new SoldeNiaVersion(7, 12, 0, envService.DeploymentEnvironment)), new SoldeNiaVersion(4, 6, 0, envService.DeploymentEnvironment));

            // Fire-and-forget: the constructor returns at once, and CurrentVersion, LatestVersion
            // and IsUpdateAvailable fill in when the check finishes.
            Task.Run(async () => IsUpdateAvailable = await GetIsUpdateAvailableAsync());
        }

        /// <summary>
        /// Returns null for anything that is not a .zip, for a zip without a rayfin.rom.version
        /// line in build.prop, and for a value SoldeNiaVersion cannot parse.
        /// </summary>
        public static SoldeNiaVersion GetRomVersion(FileInfo rom)
        {
            if (rom.Extension.Equals(".zip", StringComparison.InvariantCultureIgnoreCase))
            {
                // Group 1 captures everything after the equals sign to the end of that line.
                string propValue = GetBuildPropFromROM(rom, @"rayfin\.rom\.version=(.+)");

                if (!string.IsNullOrEmpty(propValue))
                {
                    return SoldeNiaVersion.TryParse(propValue, out SoldeNiaVersion rayfinVersion) ? rayfinVersion : null;
                }
            }

            return null;
        }

        /// <summary>
        /// Picks the newest zip in RomFolder and reads its embedded version. Returns defaultVersion
        /// when the folder or zips are missing or the chosen zip's version cannot be read, so
        /// callers never get null.
        /// </summary>
        public SoldeNiaVersion CurrentRomVersion()
        {
            if (!Directory.Exists(RomFolder)) return defaultVersion;

            string[] roms = Directory.GetFiles(RomFolder, "*.zip");

            if (!roms.Any()) return defaultVersion;

            // UpdateService.GetLatestVersion chooses which zip counts as newest. A downloaded
            // update.zip lives in this folder, so later scans include it.
            return GetRomVersion(UpdateService.GetLatestVersion(roms.Select(f => new FileInfo(f)))) ?? defaultVersion;
        }

        public async Task DownloadRomUpdateAsync()
        {
            // Guards against a second concurrent download. IsDownloading is only set below, after
            // the old file is removed.
            if(IsDownloading)
            {
                return;
            }

            FileInfo updateFile = new("SoldeNiaSoftwareUpdate/Rom/update.zip");

            //can't delete or rename it if it's the one currently being used
            if (updateFile.Exists)
            {
                const int MAX_RETRIES = 5;

                int tries = 0;
                // The bound is inclusive, so tries runs from 0 to 5, giving six delete attempts
                // about a second apart. If all fail, tries ends at 6, which is the only way the
                // check below passes.
                for (; tries <= MAX_RETRIES; tries++)
                {
                    try
                    {
                        updateFile.Delete();
                        break;
                    }
                    catch
                    {
                        await Task.Delay(1000);
                    }
                }

                // Stops here without touching IsDownloading or HasDownloadFailed, so the command
                // stays usable for another try.
                if (tries > MAX_RETRIES)
                {
                    dialog.ShowDialog("Unable to remove the old Rayfin update. Please try again or restart the software. If the problem persists please contact SoldeNia support.", "SoldeNia", MessageBoxButton.OK);
                    return;
                }
            }

            IsDownloading = true;

            // #82: download status indicator
            HasDownloadFailed = false;

            using HttpClient http = new HttpClient { BaseAddress = new Uri("https://downloads.example") };

            // Uses the same table lookup as the background check, so the link is capped by the
            // same maximum.
            SoldeNiaVersion verMax = GetMaximumRayfinVersion();

            string link = string.Empty;

            try
            {
                //get max version (hopefully!) for this exact Guardian software version
                if (verMax != null && verMax > defaultVersion)
                {
                    // A cap of 4.3.0 sends "4.3.99999.99999", letting any 4.3 build qualify while
                    // excluding 4.4. The response body is used as the download link.
                    HttpResponseMessage r = await http.GetAsync($"/api/v2/getlinktolatestmax/{container}/{verMax.Major}.{verMax.Minor}.99999.99999");
                    r.EnsureSuccessStatusCode();
                    link = await r.Content.ReadAsStringAsync();
                }
                else
                {
                    // Without a known cap, the uncapped endpoint returns the newest ROM in the
                    // container.
                    HttpResponseMessage response = await http.GetAsync($"/api/getlinktolatest/{container}");
                    response.EnsureSuccessStatusCode();
                    link = await response.Content.ReadAsStringAsync();
                }
            }
            catch (Exception ex)
            {
                // Any HTTP or network failure resets state the same way the DownloadFailed handler
                // does, then returns before any file is created.
                Console.WriteLine(ex);
                IsDownloading = false;
                HasDownloadFailed = true;
                DownloadProgress = 0;
                return;
            }

            FileDownloadService downloadService = new();
            // Creates RomFolder so the downloader has a directory to write update.zip into.
            if (!Directory.Exists(RomFolder))
            {
                Directory.CreateDirectory(RomFolder);
            }

            downloadService.ProgressChanged += (object _, int e) =>
            {
                // Progress is marshalled through the dispatcher before it reaches the bound
                // property.
                dispatcher.Invoke(() => DownloadProgress = e);
            };

            downloadService.DownloadCompleted += (object _, string __) =>
            {
                // Validates the download by reading its build.prop; a file without a readable
                // version is treated as failed.
                SoldeNiaVersion newRomVersion = GetRomVersion(updateFile);
                IsDownloading = false;
                if (newRomVersion == null)
                {
                    // the file downloaded could be corrupt
                    HasDownloadFailed = true;
                    DownloadProgress = 0;
                    return;
                }

                // After a good download, no update is shown as pending, and listeners get the new
                // version before the display text changes.
                IsUpdateAvailable = false;
                NewRomAvailable?.Invoke(this, newRomVersion);

                //format nicely
                Match match = Regex.Match(newRomVersion?.ToString(), VersionNumberPattern);

                if (match.Success)
                {
                    // Formats the text with the same regex and environment rules the background
                    // check uses for LatestVersion.
                    CurrentVersion = GetDisplayVersion(match);
                }
            };

            downloadService.DownloadFailed += (object _, string __) =>
            {
                IsDownloading = false;
                HasDownloadFailed = true;
                DownloadProgress = 0;
            };

            // Subscriptions above must be in place before this call so completion, failure and
            // progress are all observed.
            await downloadService.DownloadFileAsync(link, updateFile.FullName, TimeSpan.FromSeconds(5));

            Console.WriteLine();
        }

        /// <summary>
        /// Reads the build.prop file from within the zip archive and matches the first specified group. If there no matches found, returns string.Empty
        /// </summary>
        /// <param name="romfile">File descriptor of zip archive containing build.prop</param>
        /// <param name="pattern">Regex pattern to match</param>
        /// <returns></returns>
        private static string GetBuildPropFromROM(FileInfo romfile, string pattern)
        {
            // Any exception while opening or reading the archive is written to the console, and
            // the method falls through to an empty result.
            try
            {
                using ZipArchive archive = ZipFile.Open(romfile.FullName, ZipArchiveMode.Read);

                foreach (ZipArchiveEntry entry in archive.Entries)
                {
                    // Compares only the entry's file name, so a build.prop in any folder of the
                    // archive counts, and entries are scanned in archive order.
                    if (entry.Name == "build.prop")
                    {
                        StreamReader reader = new(entry.Open());
                        string buildProp = reader.ReadToEnd();

                        Match match = Regex.Match(buildProp, pattern);
                        if (match.Success)
                        {
                            // Returns the first build.prop whose text matches. A build.prop
                            // without a match does not stop the scan.
                            return match.Groups[1].Value;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }

            // Reached for a missing build.prop, no match, or a read error, which GetRomVersion
            // treats as no version.
            return string.Empty;
        }

        /// <summary>
        /// Returns the version to be presented in the GUI 
        /// Production: shows an abreviated 3 part version (e.g. v7.7.1922 is abreviated to v7.7.22, and
        ///             v7.7.0 is abreviated to v7.7.0, this can potentially hide a difference to build
        ///             versions e.g. v7.7.0 is actually v7.7.0.0 abreviated, and v7.7.0.8 will show as v7.7.0)
        /// Development and Candidate: shows the full version
        /// </summary>
        /// <param name="match">A full "m.d.i.b" format matched ROM version string</param>
        private string GetDisplayVersion(Match match)
        {
            if (envService.DeploymentEnvironment == DeploymentEnvironments.Production)
            {
                return $"v{match.Groups[1]}.{match.Groups[2]}.{match.Groups[3]}";
            }

            //don't want to lose build number in development or candidate
            return $"v{match.Value}";
        }

        /// <summary>
        /// Returns the version to be presented in the GUI 
        /// Production: shows an abreviated 3 part version (e.g. v7.7.1922 is abreviated to v7.7.22, and
        ///             v7.7.0 is abreviated to v7.7.0, this can potentially hide a difference to build
        ///             versions e.g. v7.7.0 is actually v7.7.0.0 abreviated, and v7.7.0.8 will show as v7.7.0)
        /// Development and Candidate: shows the full version
        /// </summary>
        /// <param name="ver">A SoldeNiaVersion</param>
        private string GetDisplayVersion(SoldeNiaVersion ver)
        {
            // CurrentRomVersion returns this same defaultVersion instance when no ROM is found, so
            // that case shows as "Unknown".
            if (ver == defaultVersion)
            {
                return "Unknown";
            }

            if (envService.DeploymentEnvironment == DeploymentEnvironments.Production)
            {
                return $"v{ver.Major}.{ver.Minor}.{ver.Revision}";
            }

            //don't want to lose build number in development or candidate
            return $"v{ver.Major}.{ver.Minor}.{ver.Revision}.{ver.Build}";
        }

        /// <summary>
        /// Calls the web service to determine if a newer Rayfin update is available
        /// </summary>
        /// <returns>True if a newer version is available, otherwise False</returns>
        private async Task<bool> GetIsUpdateAvailableAsync()
        {
            // Stays defaultVersion in the default environment, which later skips the over-cap
            // warning.
            SoldeNiaVersion rayfinControlVersionMax = defaultVersion;

            SoldeNiaVersion current = CurrentRomVersion();

            CurrentVersion = GetDisplayVersion(current);

            // UpdateService is given the container and the current version string. Its
            // GetLatestVersionAsync overloads return either the newest version overall or the
            // newest at or below a given version.
            UpdateService us = new(container, current.ToString(), SimpleIoc.Default.GetInstance<IDialogService>(), envService.DeploymentEnvironment);

            //get max version (hopefully!) for this exact Guardian software version
            // if this version is unkown GetMaximumRayfinVersion returns version 0.0.0
            string latest = string.Empty;
            // Only non-default environments apply the table cap. The default enum value always
            // queries the uncapped latest.
            if (envService.DeploymentEnvironment != default(DeploymentEnvironments))
            {
                // get maximum Rayfin OTA value
                rayfinControlVersionMax = GetMaximumRayfinVersion();

                if (rayfinControlVersionMax != null && rayfinControlVersionMax > defaultVersion)
                {
                    // The cap's Major and Minor are kept, and the lower parts are set to 99999, so
                    // any build in that major.minor line can be returned.
                    latest = (await us.GetLatestVersionAsync(new SoldeNiaVersion(rayfinControlVersionMax.Major, rayfinControlVersionMax.Minor, 99999, 99999, envService.DeploymentEnvironment)))?.ToString();
                }
                else
                {
                    latest = (await us.GetLatestVersionAsync())?.ToString();
                    // Logs to the Windows event log that no cap was found, so the uncapped latest
                    // is offered instead.
                    System.Diagnostics.EventLog.WriteEntry(SKUService.ApplicationAbbrev + ":" + nameof(GetIsUpdateAvailableAsync),
                        $"Warning: {SKUService.ApplicationAbbrev} version {myVersion} found it's max Rayfin version to be null and will allow download of {latest}" +
                        $"\nIt searched for {SKUService.ApplicationAbbrev} and version {myVersion.Major}.{myVersion.Minor}.x",
                        System.Diagnostics.EventLogEntryType.Warning);
                }
            }
            else
            {
                latest = (await us.GetLatestVersionAsync())?.ToString();
            }

            //format nicely
            if (!string.IsNullOrEmpty(latest) && latest != "Unknown")
            {
                // When the version string contains a dotted number, only that part is shown;
                // otherwise the raw string gets a "v" prefix.
                Match match = Regex.Match(latest, VersionNumberPattern);
                if (match.Success)
                {
                    LatestVersion = GetDisplayVersion(match);
                }
                else
                {
                    //something wrong with the file naming convention
                    LatestVersion = $"v{latest}";
                }
            }

            // An empty, "Unknown" or otherwise unparsable latest string means no update.
            // LatestVersion then keeps its previous text.
            if (!SoldeNiaVersion.TryParse(latest, out SoldeNiaVersion latestVersion))
            {
                return false;
            }

            //sanity check the downloadable version against what we think is the max for this Guardian software version
            if (envService.DeploymentEnvironment != default(DeploymentEnvironments) && rayfinControlVersionMax != null && rayfinControlVersionMax > defaultVersion && latestVersion > rayfinControlVersionMax)
            {
                // must log everything (mainly for testing) but we don't want to show anything to the user here as this is "behind the scenes"
                System.Diagnostics.EventLog.WriteEntry(SKUService.ApplicationAbbrev + ":" + nameof(GetIsUpdateAvailableAsync),
                    $"Warning: {SKUService.ApplicationAbbrev} version {myVersion} max Rayfin version is {rayfinControlVersionMax} but will allow download of {latestVersion}" +
                        $"\nTry https://downloads.example/api/v2/getlinktolatestmax/rayfinrom/{rayfinControlVersionMax.Major}.{rayfinControlVersionMax.Minor}.99999.99999",
                        System.Diagnostics.EventLogEntryType.Warning);
            }

            // Before this, an available version above the cap is only logged, not blocked. The
            // result is true when the local ROM is older: with local 4.2.0 and latest 4.3.0, an
            // update is reported.
            return current < latestVersion;
        }

        /// <summary>
        /// Returns the ROM cap for the running software, or defaultVersion when no table key
        /// matches.
        /// </summary>
        private SoldeNiaVersion GetMaximumRayfinVersion()
        {
            (string Software, SoldeNiaVersion version) k = MatchedRayfinVersion.Keys.FirstOrDefault(key => key.software == SKUService.ApplicationAbbrev && key.version.Major == myVersion.Major && key.version.Minor == myVersion.Minor);

            // FirstOrDefault on a tuple key returns a tuple of nulls when nothing matches, and
            // that is what this detects.
            if (k.Software == null && k.version == null)
            {
                if (envService.DeploymentEnvironment != default(DeploymentEnvironments))
                {
                    string source = SKUService.ApplicationAbbrev + ":" + nameof(GetMaximumRayfinVersion);
                    // Logs the last entry the dictionary enumerates, which helps show how far the
                    // table reaches.
                    System.Diagnostics.EventLog.WriteEntry(source,
                        $"Warning: {SKUService.ApplicationAbbrev} version {myVersion} found no matched rayfin version." +
                        $"\nLast Entry: {matchedRayfinVersion.Last().Key} => {matchedRayfinVersion.Last().Value}",
                        System.Diagnostics.EventLogEntryType.Warning);
                }
                return defaultVersion;
            }
            // k comes from the dictionary's own Keys, so this indexer finds the entry that was
            // matched.
            return matchedRayfinVersion[k];
        }
    }
}
