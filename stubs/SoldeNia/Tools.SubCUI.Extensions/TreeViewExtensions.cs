// Stand-in for the maker's SoldeNiaTools.SubCUI.Extensions: finds the container of an item at
// any depth of a tree view.
using System.Windows.Controls;

namespace SoldeNiaTools.SubCUI.Extensions
{
    public static class TreeViewExtensions
    {
        public static TreeViewItem ContainerFromItemRecursive(this ItemsControl parent, object item)
        {
            if (parent is null || item is null) return null;
            if (parent.ItemContainerGenerator.ContainerFromItem(item) is TreeViewItem found) return found;
            foreach (object child in parent.Items)
            {
                if (parent.ItemContainerGenerator.ContainerFromItem(child) is TreeViewItem childContainer
                    && childContainer.ContainerFromItemRecursive(item) is TreeViewItem deeper)
                {
                    return deeper;
                }
            }
            return null;
        }
    }
}
