public sealed partial class ServerNotifier
{
    private void SetConnected(bool connected) => _connectedState = connected;
}
