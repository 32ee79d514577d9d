/*
 * Shared test helpers. DvrHostFixture starts the DvrHost stub as a dotnet child process over a
 * fresh temp folder holding two dive folders. It waits up to 30 seconds for the host's ready line,
 * and on dispose kills the process and deletes the folder; a subclass passes an argument that
 * refuses channel 2. The file also holds a dispatcher that runs actions inline, a polling wait and
 * a helper that hosts a SignalR hub on loopback.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.SignalR;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using SoldeNiaTools.Interfaces;
using Xunit;

namespace Program.Tests;

/// <summary>
/// Starts stubs/DvrHost on loopback over a folder of its own, and stops it after the tests of a class.
/// </summary>
public class DvrHostFixture : IDisposable
{
    private readonly Process process;

    public DvrHostFixture() : this(string.Empty) { }

    protected DvrHostFixture(string extraArguments)
    {
        // GUID-named, so fixtures running at the same time never share a folder.
        Root = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "dvrhost-" + Guid.NewGuid().ToString("N"))).FullName;
        Directory.CreateDirectory(Path.Combine(Root, "inspections", "dive-01"));
        Directory.CreateDirectory(Path.Combine(Root, "inspections", "dive-02"));
        // Points at the stub's Debug net10.0 build under the repository root, which must already
        // exist.
        string host = Path.Combine(RepositoryRoot(), "stubs", "DvrHost", "bin", "Debug", "net10.0", "DvrHost.dll");
        process = Process.Start(new ProcessStartInfo("dotnet", $"\"{host}\" \"{Root}\" {extraArguments}")
        {
            RedirectStandardOutput = true,
            UseShellExecute = false,
        });
        var ready = new TaskCompletionSource();
        // The handler can run on another thread; TrySetResult ignores any further ready line.
        process.OutputDataReceived += (_, e) => { if (e.Data?.Contains("DvrHost ready") == true) ready.TrySetResult(); };
        process.BeginOutputReadLine();
        // The wait blocks the constructor. On timeout the fixture cleans up itself before
        // throwing, because no caller receives an instance whose constructor threw.
        if (!ready.Task.Wait(TimeSpan.FromSeconds(30)))
        {
            Dispose();
            throw new InvalidOperationException("DvrHost did not start.");
        }
    }

    public string Root { get; }

    public static string RepositoryRoot()
    {
        var folder = new DirectoryInfo(AppContext.BaseDirectory);
        while (!File.Exists(Path.Combine(folder.FullName, "Program.sln"))) folder = folder.Parent;
        return folder.FullName;
    }

    public void Dispose()
    {
        if (!process.HasExited)
        {
            // Kill(true) ends the whole process tree, and waiting for the exit comes before the
            // folder is deleted.
            process.Kill(true);
            process.WaitForExit();
        }
        Directory.Delete(Root, true);
    }
}

public sealed class RefusingChannelTwoHost : DvrHostFixture
{
    public RefusingChannelTwoHost() : base("--refuse-channel 2") { }
}

/// <summary>
/// Test classes marked with this collection name run one after another rather than in parallel.
/// </summary>
[CollectionDefinition("DvrHost")]
public class DvrHostCollection { }

/// <summary>Runs each action at once, on the calling thread.</summary>
public sealed class InlineDispatcher : IDispatcher
{
    public T Invoke<T>(Func<T> input) => input();

    public void Invoke(Action input) => input();
}

public static class Eventually
{
    /// <summary>Waits until the condition holds, for at most the given seconds.</summary>
    public static async Task True(Func<bool> condition, int seconds = 15)
    {
        var deadline = DateTime.UtcNow.AddSeconds(seconds);
        while (!condition())
        {
            // Checked only while the condition is still false, so a condition that holds by the
            // deadline passes; each retry waits 50 ms.
            Assert.True(DateTime.UtcNow < deadline, "The condition did not hold in time.");
            await Task.Delay(50);
        }
    }
}

public static class LoopbackHub
{
    /// <summary>Hosts THub at the route on the address given (a free loopback port by default), with the service it takes.</summary>
    public static async Task<WebApplication> StartAsync<THub, TService>(string route, TService service, string url = "http://127.0.0.1:0")
        where THub : Hub where TService : class
    {
        var builder = WebApplication.CreateSlimBuilder();
        // The default port 0 lets the system choose a free loopback port.
        builder.WebHost.UseUrls(url);
        builder.Logging.ClearProviders();
        builder.Services.AddSignalR();
        // Registered as a singleton so the hub can receive this exact instance.
        builder.Services.AddSingleton(service);
        WebApplication app = builder.Build();
        app.MapHub<THub>(route);
        // The started app is returned, and the caller owns stopping and disposing it.
        await app.StartAsync();
        return app;
    }
}
