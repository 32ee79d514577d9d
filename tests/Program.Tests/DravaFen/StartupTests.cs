using System;
using System.IO;
using System.Threading.Tasks;
using DravaFen.Helpers;
using DravaFen.Services;
using DravaFen.ViewModels;
using SoldeNia.Core.Desktop.IOC;
using SoldeNia.Standard.Interfaces;
using SoldeNiaTools.Settings;
using Xunit;

namespace Program.Tests.DravaFen;

public class StartupTests
{
    private static TimedSettingsService SettingsChain(FileInfo file)
    {
        var ioc = new SimpleIoc();
        JSONFileCRUD jsonCrud = new(file, new MelritorSerializationBinder());
        jsonCrud.Load();
        ioc.Register<ICRUD>(() => jsonCrud);
        return ioc.CreateInstance<TimedSettingsService>(TimeSpan.FromMinutes(2));
    }

    [Fact]
    public async Task SettingsAreSavedAndLoadBackIntoANewSetAndABadEntryIsReported()
    {
        var file = new FileInfo(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"), "Settings", "settings.json"));
        var settings = SettingsChain(file);
        var saved = new SCIPathSourceVM(new SCIPathSourceService()) { Id = 2, BaseDirectory = file.Directory, MediaFilenameTemplate = "${ss}" };
        settings.Register(saved);
        settings.Register(new SCIPathSourceVM(new SCIPathSourceService()) { Id = 3, MediaFilenameTemplate = "${mm}" });
        settings.Save();

        var reloaded = SettingsChain(file);
        var service = new SCIPathSourceService();
        var restored = new SCIPathSourceVM(service) { Id = 2 };
        reloaded.Register(restored);
        await reloaded.LoadAsync();
        Assert.Equal("${ss}", service.MediaFilenameTemplate);
        Assert.Equal(file.Directory.FullName, restored.BaseDirectory.FullName);

        File.WriteAllText(file.FullName, File.ReadAllText(file.FullName).Replace("\"${mm}\"", "{}"));
        var broken = SettingsChain(file);
        string error = null;
        broken.ApplySettingsError += (_, e) => error = e;
        var other = new SCIPathSourceVM(new SCIPathSourceService()) { Id = 3 };
        broken.Register(other);
        broken.Register(restored = new SCIPathSourceVM(new SCIPathSourceService()) { Id = 2 });
        await broken.LoadAsync();
        Assert.StartsWith(nameof(SCIPathSourceVM), error);
        Assert.Equal("${ss}", restored.MediaFilenameTemplate);
    }
}
