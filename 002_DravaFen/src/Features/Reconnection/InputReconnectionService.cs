namespace DravaFen.Features.Reconnection
{
    /// <summary>
    /// Reconnects a channel's input once started.
    /// </summary>
    public class InputReconnectionService
    {
        public bool IsStarted { get; private set; }

        public void Start() => IsStarted = true;
    }
}
