using DravaFen.Services;
using DravaFen.ViewModels;
using SoldeNia.Standard.Interfaces;
using System.Threading.Tasks;

namespace DravaFen.Models
{
    /// <summary>
    /// The program's title, version and licensed channels. Saved with the settings, it tells which
    /// build wrote them; there is nothing in it to apply.
    /// </summary>
    public class ApplicationInfo : ISetting
    {
        private readonly SKUVM sku;
        private readonly LicenseService licenseService;

        public ApplicationInfo(SKUVM sku, LicenseService licenseService)
        {
            this.sku = sku;
            this.licenseService = licenseService;
        }

        public string ApplicationTitle => sku?.ApplicationTitle;

        public string Version => sku?.Version?.ToString();

        public int? NumberOfChannels => licenseService?.SelectedLicense?.NumberOfChannels;

        public Task ApplySettingsAsync(object clone) => Task.CompletedTask;
    }
}
