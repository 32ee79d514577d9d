/*
 * Holds a snackbar queue that shows each message for three seconds. The later assignment wins, so
 * duplicate messages are discarded.
 */
using System;
using MaterialDesignThemes.Wpf;

public sealed partial class NotificationHost
{
    public NotificationHost()
    {
        MessageQueue = new SnackbarMessageQueue(TimeSpan.FromSeconds(3)) { DiscardDuplicates = false };
        MessageQueue.DiscardDuplicates = true;
    }

    #region Properties

    public SnackbarMessageQueue MessageQueue { get; set; }

    #endregion
}
