/*
 * Covers three startup pieces. The first is a TimedSettingsService over a JSON file, which saves
 * registered settings objects and restores them by type and Id into new instances. It reports an
 * entry that will not deserialize and still loads the rest. The second is ProgressService, which
 * shows messages until their conditions hold. The third is data routing, where a UDP message on an
 * input relay is forwarded to an output and also feeds a data time source selected in a composite
 * clock.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using CommonServiceLocator;
using DravaFen.Features.DataRouting;
using DravaFen.Helpers;
using DravaFen.Services;
using DravaFen.ViewModels;
using Newtonsoft.Json;
using SoldeNia.Core.Desktop.IOC;
using SoldeNia.Core.Desktop.ViewModels;
using SoldeNia.Core.Features.DefinedData;
using SoldeNia.Core.Services;
using SoldeNia.Standard.Interfaces;
using SoldeNiaTools.Communicators;
using SoldeNiaTools.Messaging.Interfaces;
using SoldeNiaTools.Services;
using SoldeNiaTools.Settings;
using SoldeNiaTools.ViewModels;
using Xunit;

namespace Program.Tests.DravaFen;

public class StartupTests
{
    /// <summary>
    /// Each call builds a fresh chain over the file, so a second chain sees only what an earlier
    /// one saved to disk. The JSON store is loaded before it is registered as ICRUD.
    /// </summary>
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
        // Id 2 is what ties this object to the one restored below.
        var saved = new SCIPathSourceVM(new SCIPathSourceService()) { Id = 2, BaseDirectory = file.Directory, MediaFilenameTemplate = "${ss}" };
        settings.Register(saved);
        settings.Register(new SCIPathSourceVM(new SCIPathSourceService()) { Id = 3, MediaFilenameTemplate = "${mm}" });
        settings.Save();

        // A new chain over the same file; the Id 2 object is registered before loading so the load
        // has a target.
        var reloaded = SettingsChain(file);
        var service = new SCIPathSourceService();
        var restored = new SCIPathSourceVM(service) { Id = 2 };
        reloaded.Register(restored);
        await reloaded.LoadAsync();
        // The restored value reaches through the view model into the service it wraps.
        Assert.Equal("${ss}", service.MediaFilenameTemplate);
        Assert.Equal(file.Directory.FullName, restored.BaseDirectory.FullName);

        // Turns the Id 3 entry's "${mm}" string into an empty object, so that one entry can no
        // longer be read back.
        File.WriteAllText(file.FullName, File.ReadAllText(file.FullName).Replace("\"${mm}\"", "{}"));
        var broken = SettingsChain(file);
        string error = null;
        broken.ApplySettingsError += (_, e) => error = e;
        broken.Register(new SCIPathSourceVM(new SCIPathSourceService()) { Id = 3 });
        // Registered after the broken Id 3 entry, to show that its failure does not stop Id 2 from
        // loading.
        broken.Register(restored = new SCIPathSourceVM(new SCIPathSourceService()) { Id = 2 });
        await broken.LoadAsync();
        // The reported error text begins with the settings type's name.
        Assert.StartsWith(nameof(SCIPathSourceVM), error);
        Assert.Equal("${ss}", restored.MediaFilenameTemplate);
    }

    [Fact]
    public void AProgressEntryShowsUntilItsConditionTurnsTrue()
    {
        var progress = new SimpleIoc().CreateInstance<ProgressService>();
        bool loading = true;
        progress.Add(new Tuple<Func<bool>, string>(() => !loading, "Loading settings..."));
        progress.Add(new Tuple<Func<bool>, string>(() => false, "Initializing:"));
        // Entries whose condition is still false are listed in the order they were added, one per
        // line.
        Assert.Equal("Loading settings..." + Environment.NewLine + "Initializing:", progress.Text);

        loading = false;
        // The text changes only when EvaluateTriggers checks the conditions again.
        progress.EvaluateTriggers();
        Assert.Equal("Initializing:", progress.Text);
    }

    [Fact]
    public async Task DataInputsReachTheRoutingsOutputsAndSetTheDataClock()
    {
        var ioc = new SimpleIoc();
        ioc.Register<IMessageRouter>(() => MessageRouter.Instance);
        var input = ioc.CreateInstance<DataRelayService>();
        ioc.Register(() => input);
        var output = new DataRelayService();
        ioc.Register(() => output, "dataoutput");
        // "dataoutput" is passed as the constructor argument, which resolves the output registered
        // under that key.
        var routing = ioc.CreateInstance<DataRoutingService>("dataoutput");
        Assert.Same(output, routing.Output);
        // Passing 0 in place of the key is expected to fail with ActivationException.
        Assert.Throws<ActivationException>(() => ioc.CreateInstance<DataRoutingService>(0));

        using var listener = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0));
        int inputPort;
        // Binding port 0 lets the system hand out a free port; the client is closed so the input
        // can bind that port.
        using (var free = new UdpClient(0))
            inputPort = ((IPEndPoint)free.Client.LocalEndPoint).Port;
        var outputs = new DataRoutingVM(routing, 0);
        // Aims the routing's output at the listener's port, applied as if restored from saved
        // settings.
        await outputs.ApplySettingsAsync(Saved(new DataRoutingVM(null, 0), new NamedUDPCommunicator { RemoteAddress = "127.0.0.1", RemotePort = ((IPEndPoint)listener.Client.LocalEndPoint).Port }));
        var inputs = ioc.CreateInstance<DataIOCollectionVM>(input, 0);
        await inputs.ApplySettingsAsync(Saved(new DataIOCollectionVM(null, 0), new NamedUDPCommunicator { LocalPort = inputPort }));

        // The definitions come from datadefinitions.json in the test output folder and are
        // expected to describe the Time field of the message below.
        var definitions = JsonConvert.DeserializeObject<List<DataDefinition>>(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "datadefinitions.json")));
        DataTimeSource dataTimeSource = new(new DataDefinitionParsingService(input, new DataDefiningService(definitions)));
        var timeSource = new CompositeTimeSource(new PCTimeSource(), dataTimeSource);
        // Neither object is kept; setting Index and SelectedIndex matters only for its effect on
        // the time sources, and index 1 is dataTimeSource in the composite.
        new DataTimeSourceVM(-1, inputs, dataTimeSource).Index = 0;
        new TimeSourceVM(timeSource).SelectedIndex = 1;

        byte[] message = Encoding.UTF8.GetBytes("Depth=12.5,Time=2031-05-06 07:08:09");
        // Sent to the input port; the same bytes are expected to reach the listener through the
        // routing.
        await new UdpClient().SendAsync(message, message.Length, "127.0.0.1", inputPort);
        var received = await listener.ReceiveAsync().WaitAsync(TimeSpan.FromSeconds(10));
        Assert.Equal(message, received.Buffer);
        // The year 2031 can only come from the message's Time field, so this shows the data clock
        // is in use.
        Assert.Equal(2031, timeSource.Now().Year);
    }

    private static T Saved<T>(T clone, NamedUDPCommunicator communicator) where T : DataIOCollectionVM
    {
        // The clone plays the saved settings, so its list is filled in place and returned.
        clone.Communicators.Add(communicator);
        return clone;
    }
}
