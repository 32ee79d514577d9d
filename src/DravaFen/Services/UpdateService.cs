using SoldeNia.Core.Desktop.Messaging.Interfaces;
using SoldeNia.Core.Models;
using SoldeNiaTools.Enums;
using SoldeNiaTools.Services;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text.RegularExpressions;
using System.Threading.Tasks;

namespace DravaFen.Services
{
    /// <summary>
    /// Checks the maker's update container of this build for a newer version. The container is a
    /// cloud store not rebuilt here: it answers with a link to the file of the latest version,
    /// whose name holds that version.
    /// </summary>
    public class UpdateService
    {
        private static readonly HttpClient Http = new() { BaseAddress = new Uri("https://downloads.example") };

        public UpdateService(string container, string currentVersion, IDialogService dialogService, DeploymentEnvironments environment, EmailService emailService = null)
        {
            Container = container;
            CurrentVersion = currentVersion;
        }

        public string Container { get; }

        public string CurrentVersion { get; }

        /// <summary>The file last written, of those given.</summary>
        public static FileInfo GetLatestVersion(IEnumerable<FileInfo> files) => files.OrderByDescending(f => f.LastWriteTimeUtc).FirstOrDefault();

        /// <summary>The latest version in the container; null when the store cannot be reached.</summary>
        public Task<SoldeNiaVersion> GetLatestVersionAsync() => GetVersionAsync($"/api/getlinktolatest/{Container}");

        /// <summary>The latest version in the container that is no higher than the given one.</summary>
        public Task<SoldeNiaVersion> GetLatestVersionAsync(SoldeNiaVersion maximum)
            => GetVersionAsync($"/api/v2/getlinktolatestmax/{Container}/{maximum.Major}.{maximum.Minor}.{maximum.Revision}.{maximum.Build}");

        private static async Task<SoldeNiaVersion> GetVersionAsync(string route)
        {
            try
            {
                string link = await Http.GetStringAsync(route);
                Match match = Regex.Match(Path.GetFileName(new Uri(link.Trim('"')).AbsolutePath), @"\d+\.\d+(\.\d+){0,2}");
                return match.Success && SoldeNiaVersion.TryParse(match.Value, out SoldeNiaVersion version) ? version : null;
            }
            catch (Exception e) when (e is HttpRequestException or TaskCanceledException or UriFormatException)
            {
                return null;
            }
        }
    }
}
