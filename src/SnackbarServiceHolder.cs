/// <summary>
/// Holds one NotificationHost given at construction and exposes it read-only.
/// </summary>
public sealed class SnackbarServiceHolder
{
    private readonly NotificationHost _snackbarService;

    public SnackbarServiceHolder(NotificationHost snackbarService)
    {
        _snackbarService = snackbarService;
    }

    public NotificationHost SnackbarService => _snackbarService;
}
