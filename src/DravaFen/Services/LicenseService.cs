using System;
using System.Collections.Generic;
using CodeMeter;
using GalaSoft.MvvmLight;

namespace DravaFen.Services
{
    /// <summary>
    /// Holds the licences found in the CodeMeter runtime that have not expired, and the one
    /// selected.
    /// </summary>
    public class LicenseService : ObservableObject
    {
        /// <summary>Feature bit of a licence entry that allows edge streaming.</summary>
        private const uint EdgeStreamingFeature = 1;
        private LicenseInfo selectedLicense;

        public LicenseService()
        {
            // A licence entry's unit counter is its channel count.
            foreach (CmProductItem item in CmRuntime.FindProductItems())
            {
                if (item.Expiration > DateTime.Now)
                {
                    ValidLicenses.Add(new LicenseInfo(item.ProductCode, item.Expiration, item.UnitCounter, (item.FeatureMap & EdgeStreamingFeature) != 0));
                }
            }
        }

        public LicenseInfo SelectedLicense
        {
            get => selectedLicense;
            private set => Set(nameof(SelectedLicense), ref selectedLicense, value);
        }

        public List<LicenseInfo> ValidLicenses { get; } = new();

        public void SelectLicense(LicenseInfo license) => SelectedLicense = license;
    }
}
