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

        DirectoryNode node = DirectoryNode.ofUri(path);

        Assert.Equal("dive-12", node.GetName());
        Assert.Equal(path, node.GetFullPath());
        Assert.Equal(Path.GetDirectoryName(path), node.ParentFullName);
        Assert.Null(DirectoryNode.ofUri("not a path"));
    }

    [Fact]
    public void SubDirectoriesAreReplacedAndLinkedToTheirParent()
    {
        DirectoryNode parent = DirectoryNode.ofUri(Path.GetTempPath());
        parent.AddSubDirectory(new DirectoryNode { Name = "old" });

        parent.ld(new[] { new DirectoryNode { Name = "b" }, new DirectoryNode { Name = "a" } });

        Assert.Equal(new[] { "b", "a" }, parent.SubDirectories.Select(d => d.ld()));
        Assert.All(parent.SubDirectories, d => Assert.Same(parent, d.Parent));
        Assert.Equal(Path.Combine(parent.FullName, "a"), parent.SubDirectories[1].FullName);
    }
}
