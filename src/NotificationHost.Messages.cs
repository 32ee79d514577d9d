public sealed partial class NotificationHost
{
    /// <summary>
    /// Shows the message in the notification bar.
    /// </summary>
    public void Invoke(string message) => MessageQueue.Enqueue(message);
}
