/*
 * Checks the directory browser view model against folders under the host fixture's root.
 * Initialising lists the top-level folders. Selecting a node fills its SubDirectories and raises
 * DirectorySelected. Creating a folder makes it on disk and selects it, and refreshing rebuilds
 * the tree below Root. The tests do not await the commands, so each one polls with Eventually.True
 * for the state it expects before asserting. Several tests first create folders directly on disk
 * so the browser has something to find.
 */
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Xunit;
using Views;

namespace Program.Tests.Views;

[Collection("DvrHost")]
public class DirectoryBrowserTests : IClassFixture<DvrHostFixture>
{
    private readonly DvrHostFixture host;

    public DirectoryBrowserTests(DvrHostFixture host) => this.host = host;

    /// <summary>
    /// Waits on both the flag and a non-empty list, so no test starts against an empty top-level
    /// listing.
    /// </summary>
    private static async Task<DirectoryBrowserViewModel> HomeAsync(ViewsGraph views)
    {
        views.Directories.InitializeCmd.Execute(null);
        await Eventually.True(() => views.Directories.IsInitialized && views.Directories.Directories.Count > 0);
        return views.Directories;
    }

    /// <summary>
    /// Single throws unless exactly one top-level folder is named inspections.
    /// </summary>
    private static DirectoryNodeViewModel Inspections(DirectoryBrowserViewModel browser) =>
        browser.Directories.Single(d => d.Directory.Name == "inspections");

    [Fact]
    public async Task HomeListsTheTopLevelFolders()
    {
        DirectoryBrowserViewModel browser = await HomeAsync(new ViewsGraph());

        Assert.Equal(Path.Combine(host.Root, "inspections"), Inspections(browser).Directory.GetFullPath());
    }

    [Fact]
    public async Task SelectingAFolderListsItsFoldersAndCountsItsContent()
    {
        DirectoryBrowserViewModel browser = await HomeAsync(new ViewsGraph());
        DirectoryNodeViewModel inspections = Inspections(browser);
        DirectoryNode selected = null;
        browser.DirectorySelected += (_, node) => selected = node;

        browser.SelectDirectoryCmd.Execute(inspections);

        // The folder names on disk are sorted, so the view model's subfolders must come back in
        // that same sorted order for the later Assert.Equal.
        string[] onDisk = Directory.GetDirectories(Path.Combine(host.Root, "inspections")).Select(Path.GetFileName).Order().ToArray();
        // Waits until the content count equals the number of folders on disk, then compares the
        // names and checks that the event carried the node's own DirectoryNode instance.
        await Eventually.True(() => browser.SelectedDirectoryContentCount == onDisk.Length);
        Assert.Equal(onDisk, inspections.SubDirectories.Select(d => d.Directory.Name));
        Assert.Same(inspections.Directory, selected);
    }

    [Fact]
    public async Task CreatingAFolderMakesItAndSelectsIt()
    {
        DirectoryBrowserViewModel browser = await HomeAsync(new ViewsGraph());
        // Selected is set directly, without the select command, to give the create command its
        // parent folder.
        browser.Selected = Inspections(browser);

        browser.CreateDirectoryAndSelectCmd.Execute("dive-03");

        // Selected can be null while the command is still running, hence the null-conditional.
        await Eventually.True(() => browser.Selected?.Directory.Name == "dive-03");
        Assert.True(browser.Selected.IsSelected);
        Assert.True(Directory.Exists(Path.Combine(host.Root, "inspections", "dive-03")));
    }

    [Fact]
    public async Task CreatingAFolderInsideAListedFolderSelectsAndListsIt()
    {
        // These folders are made before HomeAsync, so the top-level listing already includes
        // projects.
        Directory.CreateDirectory(Path.Combine(host.Root, "projects", "alpha"));
        Directory.CreateDirectory(Path.Combine(host.Root, "projects", "beta"));
        DirectoryBrowserViewModel browser = await HomeAsync(new ViewsGraph());
        DirectoryNodeViewModel projects = browser.Directories.Single(d => d.Directory.Name == "projects");
        browser.SelectDirectoryCmd.Execute(projects);
        // The test waits for the first listing, so gamma is added to a list that is already
        // loaded; the final check sorts, so only membership matters.
        await Eventually.True(() => projects.SubDirectories.Count == 2);

        browser.CreateDirectoryAndSelectCmd.Execute("gamma");

        await Eventually.True(() => browser.Selected?.Directory.Name == "gamma");
        Assert.Equal(new[] { "alpha", "beta", "gamma" }, projects.SubDirectories.Select(d => d.Directory.Name).Order());
    }

    [Fact]
    public async Task SelectingAListedFolderAgainShowsAFolderAddedSince()
    {
        Directory.CreateDirectory(Path.Combine(host.Root, "sites", "alpha"));
        DirectoryBrowserViewModel browser = await HomeAsync(new ViewsGraph());
        DirectoryNodeViewModel sites = browser.Directories.Single(d => d.Directory.Name == "sites");
        browser.SelectDirectoryCmd.Execute(sites);
        await Eventually.True(() => sites.SubDirectories.Count == 1);

        // delta is made after sites was first listed, so selecting sites again must read the disk
        // anew rather than keep the earlier result.
        Directory.CreateDirectory(Path.Combine(host.Root, "sites", "delta"));
        browser.SelectDirectoryCmd.Execute(sites);

        await Eventually.True(() => sites.SubDirectories.Count == 2);
        Assert.Equal(new[] { "alpha", "delta" }, sites.SubDirectories.Select(d => d.Directory.Name));
    }

    [Fact]
    public async Task ReloadBuildsTheSelectedFoldersWholeTree()
    {
        Directory.CreateDirectory(Path.Combine(host.Root, "inspections", "dive-01", "cam-1"));
        DirectoryBrowserViewModel browser = await HomeAsync(new ViewsGraph());
        browser.Selected = Inspections(browser);
        // Root is set to the selected folder, so the refresh rebuilds the tree from inspections
        // down.
        browser.Root = browser.Selected.Directory;

        browser.RefreshCmd.Execute(null);

        // The condition asks for at least two subfolders because other tests in this class add
        // folders to the shared inspections folder. Waiting for IsRefreshing to be false ensures
        // the nested level exists before dive-01 is read.
        await Eventually.True(() => browser.Selected.SubDirectories.Count >= 2 && !browser.IsRefreshing);
        DirectoryNodeViewModel dive = browser.Selected.SubDirectories.First(d => d.Directory.Name == "dive-01");
        Assert.Equal("cam-1", dive.SubDirectories.Single().Directory.Name);
    }

    [Fact]
    public async Task AnEmptyFolderListsNothing()
    {
        DirectoryBrowserViewModel browser = await HomeAsync(new ViewsGraph());
        // The node is built here with its own InlineDispatcher rather than taken from the
        // browser's list, so selection is tested on a node the browser never listed.
        DirectoryNodeViewModel empty = new(DirectoryNode.FromUri(Directory.CreateDirectory(Path.Combine(host.Root, "inspections", "empty")).FullName), new InlineDispatcher());
        bool selected = false;
        browser.DirectorySelected += (_, _) => selected = true;

        browser.SelectDirectoryCmd.Execute(empty);

        await Eventually.True(() => selected);
        Assert.Empty(empty.SubDirectories);
        // An empty folder gives no subfolders and a count of zero, yet DirectorySelected is still
        // raised.
        Assert.Equal(0, browser.SelectedDirectoryContentCount);
    }
}
