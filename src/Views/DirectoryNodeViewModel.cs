/*
 * Mirrors a DirectoryNode tree as bindable view models that can be sorted by name, with the new
 * order written back to the model. Changes to the child collection go through the shared
 * IDispatcher, and IsExpanded and IsSelected raise change notifications.
 */
using GalaSoft.MvvmLight;
using SoldeNiaTools.Interfaces;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using SoldeNia.Standard.Extensions;

namespace Views
{
    public sealed class DirectoryNodeViewModel : ObservableObject
    {
        private readonly IDispatcher dispatcher;
        private DirectoryNode directory;
        private bool isExpanded;
        private bool isSelected;
        private readonly ObservableCollection<DirectoryNodeViewModel> subDirectories = new();

        public DirectoryNodeViewModel(DirectoryNode directory, IDispatcher dispatcher)
        {
            this.Directory = directory;
            this.dispatcher = dispatcher;
            
            // Recursive: each child view model builds its own children, and all of them share one
            // dispatcher.
            var nodes = directory.SubDirectories.Select(node => new DirectoryNodeViewModel(node, dispatcher));
            this.SubDirectories.AddRange(nodes);
        }

        public ObservableCollection<DirectoryNodeViewModel> SubDirectories
        {
            get
            {
                return this.subDirectories;
            }
        }

        public DirectoryNode Directory
        {
            get
            {
                return this.directory;
            }
            set
            {
                this.Set(FrameGuard.kl(-249782534), ref this.directory, value);
            }
        }

        public bool IsExpanded
        {
            get
            {
                return this.isExpanded;
            }
            set
            {
                this.Set(FrameGuard.kl(-249782646), ref this.isExpanded, value);
            }
        }

        public bool IsSelected
        {
            get
            {
                return this.isSelected;
            }
            set
            {
                this.Set(FrameGuard.kl(-249782629), ref this.isSelected, value);
            }
        }

        public void ReorderSubDirectories(IEnumerable<DirectoryNodeViewModel> items)
        {
            // Sorts by ToString, which is the directory name, using the default string comparer;
            // children named c, a, b come out as a, b, c.
            List<DirectoryNodeViewModel> sortedItems = (from item in items orderby item.ToString()
                select item).ToList();
            // Every level below is ordered first, depth-first, before this level's collection is
            // replaced.
            sortedItems.ForEach(item => item.ReorderSubDirectories(item.SubDirectories));
            // The collection is cleared and refilled inside dispatched actions, and it stays the
            // same instance that bindings hold.
            this.dispatcher.Invoke(() =>
            {
                this.dispatcher.Invoke(() => this.SubDirectories.Clear());
                sortedItems.ForEach(d => this.SubDirectories.Add(d));
            });
            // Passes each item's DirectoryNode to the model node so that the model's children are
            // reset too.
            this.Directory.SetSubDirectories(from item in items
                select item.Directory);
        }

        /// <summary>
        /// Returns the model's name, which ReorderSubDirectories uses as its sort key.
        /// </summary>
        public override string ToString()
        {
            return this.Directory.GetName();
        }
    }

}
