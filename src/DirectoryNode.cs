/*
 * Holds one node of a directory tree for binding: a display name, an optional parent link and a
 * collection of child nodes. Name starts as a placeholder and is the only settable property that
 * goes through Set; IsExpanded, Parent and Root assign their fields directly.
 */
using GalaSoft.MvvmLight;
using SoldeNia.Core.Desktop.Extensions;
using System.Collections.ObjectModel;

public sealed partial class DirectoryNode : ObservableObject
{
    private bool mIsExpanded;
    private DirectoryNode? mParent;

    private string mName = "Loading...";

    private string mRoot = string.Empty;

    private readonly ObservableCollection<DirectoryNode>
        mSubDirectories = new ObservableCollection<DirectoryNode>();

    public DirectoryNode()
    {
        this.NotifyWhenCollectionChanges<DirectoryNode>(nameof(SubDirectories));
    }

    public string FullName
    {
        get
        {
            return BuildFullName();
        }
    }

    public bool IsExpanded
    {
        get => mIsExpanded;
        set => mIsExpanded = value;
    }

    public string Name { get => mName; set => Set(ref mName, value); }

    public DirectoryNode? Parent
    {
        get => mParent;
        set => mParent = value;
    }

    public string ParentFullName
    {
        get
        {
            // Without a parent, every "\Name" occurrence is removed from FullName, so
            // "C:\Data\Logs" with Name "Logs" gives "C:\Data".
            if (Parent == null) return FullName.Replace(@"\" + Name, string.Empty);
            return Parent.FullName;
        }
    }

    public string Root { get => mRoot; set => mRoot = value; }

    public ObservableCollection< DirectoryNode > SubDirectories
    {
        get => mSubDirectories;
    }
}
