using System;
using System.Threading.Tasks;
using SoldeNia.Core.Desktop.Services;

public sealed partial class ConnectionViewModel
{
    /// <summary>
    /// Raised with the new state whenever IsConnected really changes.
    /// </summary>
    public event EventHandler<bool?> IsConnectedChanged
    {
        add => _isConnectedChanged += value;
        remove => _isConnectedChanged -= value;
    }

    /// <summary>
    /// Checks the server at the configured address and starts polling it once it answers.
    /// </summary>
    public Task ConnectAsync() => SendPingAsync();

    private async void OnConnectCmd() => await ConnectAsync();

    private async void ConnectToIP(string address)
    {
        _addressSettings.IPAddress = address;
        await ConnectAsync();
    }

    private void OnDisconnectCmd()
    {
        _timer.Stop();
        _connectionCount = 0;
        IsConnected = false;
    }

    /// <summary>
    /// Shows the inspection slide while connected and the connection slide otherwise; a check in
    /// progress (null) keeps the current slide.
    /// </summary>
    private static void OnIsConnectedChanged(TransitionerService transitioner, bool? connected)
    {
        if (connected.HasValue)
        {
            transitioner.ActiveSlideIndex = connected.Value ? AudioTransitionerService.InspectionSlide : AudioTransitionerService.ConnectionSlide;
        }
    }
}
