using Views;

public sealed partial class DirectoryBrowserViewModel {
    private async void CreateDirectory(string name) => await Command_CreateDirectoryAsync(name);

    private DirectoryNodeViewModel CreateNodeViewModel(string path) => new DirectoryNodeViewModel(DirectoryNode.FromUri(path), m_dispatcher);

    /// <summary>
    /// True for an entry whose parent is the selected folder itself.
    /// </summary>
    private bool IsTopLevelEntry(DirectoryNodeViewModel entry) => entry.Directory?.Parent == Selected?.Directory;

    /// <summary>
    /// A home listing starts from an empty list of top-level folders.
    /// </summary>
    private void BeginInitialize() {
        IsInitialized = false;
        if (Root is null) {
            Directories.Clear();
        }
    }

    /// <summary>
    /// A reload replaces the content of the selected folder.
    /// </summary>
    private void BeginReload() => Selected?.SubDirectories.Clear();

    private void SetRefreshingState() => IsRefreshing = true;

    private void ClearRefreshingState() => IsRefreshing = false;
}
