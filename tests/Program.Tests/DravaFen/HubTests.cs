using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using DravaFen.Features.Hub;
using DravaFen.Features.Identity;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.SignalR;
using Microsoft.AspNetCore.SignalR.Client;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using SoldeNiaTools.Helpers;
using Xunit;

namespace Program.Tests.DravaFen;

public class HubTests
{
    /// <summary>Asks each client that connects for its identity and keeps what it registers.</summary>
    public class IdentityHub(TaskCompletionSource<Dictionary<string, string>> registered) : Hub
    {
        public override Task OnConnectedAsync() => Clients.Caller.SendAsync("GetIdentity");

        public void RegisterIdentity(Dictionary<string, string> identity) => registered.TrySetResult(identity);
    }

    [Fact]
    public async Task TheClientConnectsAnswersGetIdentityAndSeesTheHubStop()
    {
        var registered = new TaskCompletionSource<Dictionary<string, string>>(TaskCreationOptions.RunContinuationsAsynchronously);
        var builder = WebApplication.CreateSlimBuilder();
        builder.WebHost.UseUrls("http://127.0.0.1:0");
        builder.Logging.ClearProviders();
        builder.Services.AddSignalR();
        builder.Services.AddSingleton(registered);
        await using var app = builder.Build();
        app.MapHub<IdentityHub>("/ClientHub");
        await app.StartAsync();

        HubConnection connection = new HubConnectionBuilder().WithUrl(app.Urls.First() + "/ClientHub").Build();
        _ = new IdentityController(connection, ("1.2.3.4", "group-7"));
        var service = new ClientHubConnectionService(connection);
        await service.StartAsync();

        Assert.True(service.IsConnected);
        Dictionary<string, string> identity = await registered.Task.WaitAsync(TimeSpan.FromSeconds(10));
        Assert.Equal(connection.ConnectionId, identity["ConnectionId"]);
        Assert.Equal(Environment.MachineName, identity["EnvironmentMachineName"]);
        Assert.Equal(StreamCheck.GetMACAddress, identity["MACAddress"]);
        Assert.Equal("1.2.3.4", identity["GroupName"]);
        Assert.Equal("group-7", identity["GroupId"]);
        Assert.Equal("DVR+O", identity["Type"]);
        Assert.Equal("True", identity["CanStream"]);

        var lost = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
        service.IsConnectedChanged += (_, up) => lost.TrySetResult(up);
        await app.StopAsync();
        Assert.False(await lost.Task.WaitAsync(TimeSpan.FromSeconds(30)));
        Assert.False(service.IsConnected);
        await connection.DisposeAsync();
    }
}
