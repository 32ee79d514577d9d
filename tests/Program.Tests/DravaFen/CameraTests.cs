/*
 * Tests multi-camera control and a camera's internal recording against camera processes on
 * loopback addresses, and also the mirroring of recorder settings between channels. xUnit makes
 * one RayfinCameraFixture for the whole class, so the process starts once, every test shares its
 * settings, and it is stopped after the last test. SettingsAsync reads a setting from the camera
 * process itself, so a test sees what reached the device and not only what a view model holds.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Http.Json;
using System.Threading.Tasks;
using DravaFen.Features.EthernetInput;
using DravaFen.Features.Rayfin;
using DravaFen.Features.Recording;
using SoldeNiaTools.Enums;
using SoldeNiaTools.SoldeNiaLive.Interfaces;
using SoldeNiaTools.SoldeNiaLive.Models;
using SoldeNiaTools.SoldeNiaLive.Services;
using Xunit;

namespace Program.Tests.DravaFen;

/// <summary>Starts stubs/RayfinCamera with two cameras, at 127.0.0.2 and 127.0.0.3.</summary>
public sealed class RayfinCameraFixture : IDisposable
{
    private readonly Process process;

    public RayfinCameraFixture()
    {
        string camera = Path.Combine(DvrHostFixture.RepositoryRoot(), "stubs", "RayfinCamera", "bin", "Debug", "net10.0", "RayfinCamera.dll");
        // The path is quoted so that a path with spaces stays one argument. Standard output is
        // redirected so the constructor can wait for the ready line.
        process = Process.Start(new ProcessStartInfo("dotnet", $"\"{camera}\" 127.0.0.2=1001 127.0.0.3=1002") { RedirectStandardOutput = true });
        var ready = new TaskCompletionSource();
        // Output lines arrive on another thread while the constructor blocks. TrySetResult is used
        // because the ready line may come again, and e.Data is null when the stream ends.
        process.OutputDataReceived += (_, e) => { if (e.Data?.Contains("RayfinCamera ready") == true) ready.TrySetResult(); };
        process.BeginOutputReadLine();
        // On time-out the process is killed here, because a constructor that throws leaves no
        // fixture for xUnit to dispose.
        if (!ready.Task.Wait(TimeSpan.FromSeconds(30)))
        {
            Dispose();
            throw new InvalidOperationException("RayfinCamera did not start.");
        }
    }

    public static async Task<Dictionary<string, string>> SettingsAsync(string address)
    {
        using var http = new HttpClient();
        return await http.GetFromJsonAsync<Dictionary<string, string>>($"http://{address}:{RestHelper.Port}/camera/get");
    }

    public void Dispose()
    {
        // Kill(true) also ends child processes, and WaitForExit returns only once the process is
        // gone.
        process.Kill(true);
        process.WaitForExit();
    }
}

public class CameraTests : IClassFixture<RayfinCameraFixture>
{
    /// <summary>A channel's camera joined as the program joins it, its input connected to the address
    /// (the input's own constructor reads a WPF resource, so the settings copy stands for it).</summary>
    private static RayfinService Camera(string address, int id)
    {
        var ip = new RayfinIPService();
        var rest = new RestHelper(ip);
        var laser = new LaserSettingsVM(rest, new InlineDispatcher());
        var input = new RayfinRTSPInputVM(id) { RTSPAddress = $"rtsp://{address}:5540/ch0" };
        var camera = new RayfinService(input, new RayfinControlVM(new InlineDispatcher(), null, rest, id), ip,
            new AuxDevicesVM(rest, 0, laser), new AuxDevicesVM(rest, 1, laser), new LEDSettingsVM(rest), laser,
            new RayfinFileVM(new RayfinFileService(rest), null));
        // The input is marked started after the service holds it; the first test expects
        // GetStartedRayfinIDs to report both cameras, ids 1 and 2, because of this.
        input.IsStarted = true;
        return camera;
    }

    [Fact]
    public async Task AMultiCameraStepAlignsTheOthersToTheFirstCameraThatMoved()
    {
        var first = Camera("127.0.0.2", 1);
        var second = Camera("127.0.0.3", 2);
        // The cameras start at different values to show the alignment: the first steps from 200 to
        // 400, and the second is set to that same 400 rather than stepped up from 800.
        await first.RayfinControl.SetISOAsync(200);
        await second.RayfinControl.SetISOAsync(800);
        var multi = new MultiRayfinControlVM(Array.Empty<InputMonitorService>(), new[] { first, second },
            Array.Empty<SoldeNiaRecorderVM>(), Array.Empty<RayfinStorageService>(), null);

        multi.ISOUpCmd.Execute(null);

        // ICommand.Execute returns nothing to await, so the test polls until both view models show
        // 400.
        await Eventually.True(() => first.RayfinControl.ISO == 400 && second.RayfinControl.ISO == 400);
        Assert.Equal("400", (await RayfinCameraFixture.SettingsAsync("127.0.0.2"))["ISO"]);
        Assert.Equal("400", (await RayfinCameraFixture.SettingsAsync("127.0.0.3"))["ISO"]);
        Assert.Equal(new[] { 1, 2 }, multi.GetStartedRayfinIDs());
    }

    [Fact]
    public async Task ACameraWithNoAddressYetAnswersNothingAndItsInternalRecordingStaysStopped()
    {
        var recorder = new RayfinInternalRecorder(new RestHelper(new RayfinIPService()));
        Assert.Equal(string.Empty, await recorder.StartAsync());
        Assert.Equal(RecordingStates.Stopped, recorder.RecordingState);
    }

    [Fact]
    public async Task TheCamerasInternalRecordingStartsReadsBackRecordingAndStops()
    {
        var recorder = new RayfinInternalRecorder(new RestHelper(new RayfinIPService { IPAddress = IPAddress.Parse("127.0.0.3") }));
        // StartAsync gives an empty string with or without an address, so only RecordingState
        // tells a started recording from one that never began.
        Assert.Equal(string.Empty, await recorder.StartAsync());
        Assert.Equal(RecordingStates.Recording, recorder.RecordingState);
        await recorder.StopAsync();
        Assert.Equal(RecordingStates.Stopped, recorder.RecordingState);
    }

    [Fact]
    public async Task ActivationMirrorsTheFirstRecorderToTheOthersUnlessItEncodesSmartly()
    {
        var recorders = new[] { new SoldeNiaRecorderVM(), new SoldeNiaRecorderVM() };
        // The channel's only monitored input is an Ethernet one, so once it starts, IsAllRayfins
        // is expected to be false.
        var ethernet = new EthernetInputVM(1, new SoldeNiaFileClass(), null, null);
        var multi = new MultiRayfinControlVM(new[] { new InputMonitorService(new IPreviewInputVM[] { ethernet }) },
            Array.Empty<RayfinService>(), recorders, Array.Empty<RayfinStorageService>(), null);
        await ethernet.StartAsync("rtsp://127.0.0.4/stream");
        Assert.False(multi.IsAllRayfins);

        // Before activation nothing is mirrored: the second recorder keeps 0 until IsActive turns
        // true, and then the first recorder's 8000 is copied over.
        recorders[0].Bitrate = 8000;
        Assert.Equal(0, recorders[1].Bitrate);
        multi.IsActive = true;
        Assert.Equal(8000, recorders[1].Bitrate);

        // The encoder and the smart flag reach the second recorder, but the bitrate of 1000, set
        // while smart encoding is on, does not, so the second recorder keeps 8000.
        recorders[0].Encoder = "h265";
        recorders[0].IsSmartEncoding = true;
        recorders[0].Bitrate = 1000;
        Assert.Equal("h265", recorders[1].Encoder);
        Assert.True(recorders[1].IsSmartEncoding);
        Assert.Equal(8000, recorders[1].Bitrate);
    }
}
