using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

public sealed partial class DirectoryNode
{
    /// <summary>
    /// A node for the folder, linked to nodes for each of its parents up to the drive root.
    /// </summary>
    public DirectoryNode(DirectoryInfo directory) : this()
    {
        Name = directory.Name;
        Root = directory.Root.FullName;
        Parent = directory.Parent is null ? null : new DirectoryNode(directory.Parent);
    }

    /// <summary>
    /// The node of a folder address as the server lists it; null when the text is no absolute path
    /// or file address.
    /// </summary>
    public static DirectoryNode? FromUri(string uri)
    {
        if (!Uri.TryCreate(uri, UriKind.Absolute, out Uri? address) || !address.IsFile)
        {
            return null;
        }
        return new DirectoryNode(new DirectoryInfo(address.LocalPath));
    }

    public string GetName() => Name;

    public string GetFullPath() => FullName;

    /// <summary>
    /// The full name with forward slashes, as the server's browser routes take it.
    /// </summary>
    public string GetPath() => FullName.Replace('\\', '/');

    public void AddSubDirectory(DirectoryNode directory)
    {
        directory.Parent = this;
        SubDirectories.Add(directory);
    }

    /// <summary>
    /// Replaces the sub directories with the given ones, in their order.
    /// </summary>
    public void SetSubDirectories(IEnumerable<DirectoryNode> directories)
    {
        List<DirectoryNode> items = directories.ToList();
        SubDirectories.Clear();
        items.ForEach(AddSubDirectory);
    }

    /// <summary>
    /// The parent's full name joined with this name; a node without parent is named by itself.
    /// </summary>
    private string BuildFullName() => Parent is null ? Name : Path.Combine(Parent.FullName, Name);
}
