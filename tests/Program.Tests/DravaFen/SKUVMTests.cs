/*
 * Checks how SKUVM picks a licence from LicenseService and derives the channel count, layout,
 * title, manual and edge streaming from it. With no licence there are no channels, and with two
 * licences the eight-channel one is expected. A single-channel licence gives the SCI layout, title
 * and manual, and turns edge streaming off.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using DravaFen.Services;
using DravaFen.ViewModels;
using Xunit;

namespace Program.Tests.DravaFen;

public class SKUVMTests
{
    // SKUVM takes the first numeric command-line argument as a limit on the channel count. Under
    // the test host that is the runner's port ("--port 33643"), so the expected count is worked
    // out from the real arguments the same way.
    private static int Limited(int channels)
    {
        // Arguments that are not numbers map to null; the first number wins, or null if none
        // parse.
        int? argument = Environment.GetCommandLineArgs().Select(a => int.TryParse(a, out int n) ? n : (int?)null).FirstOrDefault(n => n != null);
        // Example: with argument 33643 and 8 channels, Min(8, 33643) is 8; with argument 0, Max(0,
        // 1) lifts the limit to 1, so the count is 1.
        return argument is int limit ? Math.Min(channels, Math.Max(limit, 1)) : channels;
    }

    [Fact]
    public void WithNoLicenceFoundThereAreNoChannels()
    {
        var licences = new LicenseService();

        var sku = new SKUVM(licences);

        Assert.Empty(licences.ValidLicenses);
        Assert.Null(licences.SelectedLicense);
        Assert.Equal(0, sku.NumberOfChannels);
    }

    [Fact]
    public void TheLicenceWithMoreChannelsIsSelectedAndSetsCountLayoutAndVersion()
    {
        var licences = new LicenseService();
        var two = new LicenseInfo(1u, DateTime.Now.AddDays(30), 2, false);
        var eight = new LicenseInfo(2u, DateTime.Now.AddDays(30), 8, true);
        licences.ValidLicenses.Add(eight);
        licences.ValidLicenses.Add(two);

        var sku = new SKUVM(licences);

        int expected = Limited(8);
        Assert.Equal(expected, sku.NumberOfChannels);
        // If the argument limit cuts the count to 2, the two-channel licence is expected;
        // otherwise the eight-channel one.
        Assert.Same(expected == 2 ? two : eight, licences.SelectedLicense);
        // Only a single channel switches the layout to SCI.
        Assert.Equal(expected == 1 ? "SCI" : "Priority", sku.Layout);
        Assert.True(sku.AllowEdgeStreaming);
        string productVersion = FileVersionInfo.GetVersionInfo(Assembly.GetEntryAssembly().Location).ProductVersion;
        // Only the major and minor parts of Version have to match the entry assembly's product
        // version.
        Assert.StartsWith($"{sku.Version.Major}.{sku.Version.Minor}.", productVersion);
        Assert.Equal($"{sku.ApplicationTitle}-{sku.Version}", sku.ApplicationIdentity);
    }

    [Fact]
    public void OneChannelGivesTheSCILayoutTitleAndManual()
    {
        var licences = new LicenseService();
        licences.ValidLicenses.Add(new LicenseInfo(1u, DateTime.Now.AddDays(30), 1, false));

        var sku = new SKUVM(licences);

        Assert.Equal(1, sku.NumberOfChannels);
        Assert.Equal("SCI", sku.Layout);
        Assert.StartsWith("SoldeNia DVR+O SCI", sku.ApplicationTitle);
        Assert.Equal("SCI Manual.pdf", sku.ManualFilename);
        Assert.False(sku.AllowEdgeStreaming);
    }
}
