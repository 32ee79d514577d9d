/*
 * Unit tests of DirectoryNode alone, with no host: building a node from a path string and
 * replacing its children.
 */
using System.IO;
using System.Linq;
using Xunit;

namespace Program.Tests.Views;

public class DirectoryNodeTests
{
    [Fact]
    public void NodeOfAServerPathKnowsItsNameParentAndPath()
    {
        string path = Path.Combine(Path.GetTempPath(), "inspections", "dive-12");

        DirectoryNode node = DirectoryNode.FromUri(path);

        Assert.Equal("dive-12", node.GetName());
        Assert.Equal(path, node.GetFullPath());
        Assert.Equal(Path.GetDirectoryName(path), node.ParentFullName);
        // A string that is not a path gives null rather than a node.
        Assert.Null(DirectoryNode.FromUri("not a path"));
    }

    [Fact]
    public void SubDirectoriesAreReplacedAndLinkedToTheirParent()
    {
        DirectoryNode parent = DirectoryNode.FromUri(Path.GetTempPath());
        parent.AddSubDirectory(new DirectoryNode { Name = "old" });

        parent.SetSubDirectories(new[] { new DirectoryNode { Name = "b" }, new DirectoryNode { Name = "a" } });

        Assert.Equal(new[] { "b", "a" }, parent.SubDirectories.Select(d => d.GetName()));
        Assert.All(parent.SubDirectories, d => Assert.Same(parent, d.Parent));
        // Replacing the children drops "old" and keeps the given order without sorting. Each
        // child's FullName joins the parent's FullName with its own Name; for example, the temp
        // path plus "a" for the second child.
        Assert.Equal(Path.Combine(parent.FullName, "a"), parent.SubDirectories[1].FullName);
    }
}
