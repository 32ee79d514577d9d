public sealed partial class InspectionViewModel
{
    /// <summary>
    /// Tells the server of each folder selected in the directory browser.
    /// </summary>
    private async void OnDirectoryChanged(object? sender, DirectoryNode? directory)
    {
        await serverNotifier.ReportConditional(directory);
    }
}
