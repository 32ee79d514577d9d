/*
 * Checks the client side of the SignalR client hub against an IdentityHub hosted on loopback. On
 * connect the hub asks for GetIdentity, and the first RegisterIdentity call completes a task the
 * test awaits. The tests check each identity field, that IsConnectedChanged reports the loss when
 * the hub stops, that a refused validation ends a log-in before LoggedIn is raised, and that a
 * client with automatic reconnection rejoins a hub restarted at the same address and registers its
 * new connection id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using DravaFen.Features.Edge;
using DravaFen.Features.Hub;
using DravaFen.Features.Identity;
using DravaFen.Features.MSAL;
using DravaFen.Services;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.SignalR;
using Microsoft.AspNetCore.SignalR.Client;
using SoldeNia.Core.Desktop.IOC;
using SoldeNia.Core.Services;
using SoldeNiaTools.Helpers;
using Xunit;

namespace Program.Tests.DravaFen;

public class HubTests
{
    /// <summary>Asks each client that connects for its identity and keeps what it registers.</summary>
    public class IdentityHub(TaskCompletionSource<Dictionary<string, string>> registered) : Hub
    {
        public override Task OnConnectedAsync() => Clients.Caller.SendAsync("GetIdentity");

        /// <summary>
        /// TrySetResult keeps only the first identity, so a later registration to the same hub is
        /// ignored.
        /// </summary>
        public void RegisterIdentity(Dictionary<string, string> identity) => registered.TrySetResult(identity);
    }

    /// <summary>Hosts an IdentityHub at /ClientHub on the address given; the task gives the first identity registered.</summary>
    private static async Task<(WebApplication App, Task<Dictionary<string, string>> Registered)> StartHubAsync(string url)
    {
        // A new completion source for every hub start, so that after a restart the test waits for
        // a fresh registration.
        var registered = new TaskCompletionSource<Dictionary<string, string>>(TaskCreationOptions.RunContinuationsAsynchronously);
        return (await LoopbackHub.StartAsync<IdentityHub, TaskCompletionSource<Dictionary<string, string>>>("/ClientHub", registered, url), registered.Task);
    }

    [Fact]
    public async Task TheClientConnectsAnswersGetIdentityAndSeesTheHubStop()
    {
        // Port 0 lets the system choose the port. app.Urls gives the actual address used.
        var (app, registered) = await StartHubAsync("http://127.0.0.1:0");
        await using WebApplication running = app;

        HubConnection connection = new HubConnectionBuilder().WithUrl(app.Urls.First() + "/ClientHub").Build();
        // As the assertions below show, the first value of the pair becomes GroupName and the
        // second becomes GroupId.
        _ = new IdentityController(connection, ("1.2.3.4", "group-7"));
        var service = new ClientHubConnectionService(connection);
        await service.StartAsync();

        Assert.True(service.IsConnected);
        Dictionary<string, string> identity = await registered.WaitAsync(TimeSpan.FromSeconds(10));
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
        // The event reports false, meaning disconnected.
        Assert.False(await lost.Task.WaitAsync(TimeSpan.FromSeconds(30)));
        Assert.False(service.IsConnected);
        await connection.DisposeAsync();
    }

    [Fact]
    public async Task ARefusedValidationEndsTheLogInBeforeTheSignIn()
    {
        var ioc = new SimpleIoc();
        // The validation endpoint is a loopback address; the test expects validation there to
        // fail.
        ioc.Register(() => new ValidationService(new Uri("http://127.0.0.1/")));
        ioc.Register(() => new SignInService(new MSALClientHelper(new AzureADConfig()), new MSGraphHelper(new MSGraphApiConfig(), null)));
        var login = ioc.CreateInstance<StreamLogInService>(ioc, 1);
        bool loggedIn = false;
        login.LoggedIn += (_, _) => loggedIn = true;

        await login.LogIn();

        // A failed validation returns from LogIn without raising LoggedIn.
        Assert.False(loggedIn);
    }

    /// <summary>The client hub as ConfigureClientHub builds it and LogInAsync starts it, which only a valid validation reaches: started here by the test itself.</summary>
    [Fact]
    public async Task TheLoggedInClientRejoinsARestartedHubAndTellsItsNewConnection()
    {
        var ioc = new SimpleIoc();
        var (app, registered) = await StartHubAsync("http://127.0.0.1:0");
        string url = app.Urls.First();
        // The retry policy keeps the client trying until the restarted hub answers.
        HubConnection connection = new HubConnectionBuilder().WithUrl(url + "/ClientHub").WithAutomaticReconnect(new ForeverRetryPolicy()).Build();
        connection.ServerTimeout = TimeSpan.FromSeconds(60);
        // With a long server timeout and frequent keep-alives, the client notices the closed
        // connection through the hub's shutdown rather than through a timeout.
        connection.KeepAliveInterval = TimeSpan.FromSeconds(2);
        ioc.Register(() => connection);
        var service = ioc.CreateInstance<ClientHubConnectionService>();
        // The controller is built with the HubConnection registered just above, so it answers
        // GetIdentity on the same connection the service starts.
        ioc.CreateInstance<IdentityController>(("1.2.3", "group-7"));
        await service.StartAsync();
        Dictionary<string, string> first = await registered.WaitAsync(TimeSpan.FromSeconds(10));
        Assert.Equal(connection.ConnectionId, first["ConnectionId"]);

        await app.StopAsync();
        // Disposing releases the port, so a new hub can be started at the same URL the client
        // reconnects to.
        await app.DisposeAsync();
        (app, registered) = await StartHubAsync(url);
        await using WebApplication running = app;
        Dictionary<string, string> second = await registered.WaitAsync(TimeSpan.FromSeconds(30));
        Assert.Equal(HubConnectionState.Connected, connection.State);
        // The reconnected client has a new connection id and registers it when the new hub asks.
        Assert.NotEqual(first["ConnectionId"], second["ConnectionId"]);
        Assert.Equal(connection.ConnectionId, second["ConnectionId"]);
        await connection.DisposeAsync();
    }
}
