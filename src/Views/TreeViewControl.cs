#pragma warning disable 1591

namespace Views
{
    using System;
    using System.CodeDom.Compiler;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Windows;
    using System.Windows.Automation;
    using System.Windows.Controls;
    using System.Windows.Interop;
    using System.Windows.Media.Animation;
    using System.Windows.Controls.Ribbon;
    using System.Windows.Ink;
    using System.Windows.Media.TextFormatting;
using SoldeNiaTools.SubCUI.Extensions;
    
    
    /// <summary>
    /// TreeViewControl
    /// </summary>
    public sealed class TreeViewControl : System.Windows.Controls.UserControl, System.Windows.Markup.IComponentConnector {

        internal System.Windows.Controls.TreeView MainTreeView;

        private bool contentLoaded;

        /// <summary>
        /// TreeViewControl Constructor
        /// </summary>
        public TreeViewControl()
        {
            this.InitializeComponent();
        }
        
        // Dependency Property
        public static readonly DependencyProperty TitleProperty =
            DependencyProperty.Register(FrameGuard.kl(-249786824), typeof(string), typeof(TreeViewControl),
                new PropertyMetadata(FrameGuard.kl(-249786676)));

        public string Title
        {
            get =>  (string)GetValue(TitleProperty);
            set => SetValue(TitleProperty, value);
        }


        /// <summary>
        /// Directory_SelectedItemChanged
        /// </summary>
        private void Directory_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            var myTreeViewItem = this.MainTreeView.ContainerFromItemRecursive(MainTreeView.SelectedItem);
            if (myTreeViewItem is null)
                return;
            myTreeViewItem.ExpandSubtree();
        }

        /// <summary>
        /// InitializeComponent
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "8.0.2.0")]
        public void InitializeComponent()
        {
            if (this.contentLoaded)
            {
                return;
            }
            this.contentLoaded = true;
            System.Uri resourceLocater = new System.Uri(FrameGuard.kl(-249786658), System.UriKind.Relative);

            #line 1 "..\..\..\Controls\SideMenuMarker\Base.xaml"
            System.Windows.Application.LoadComponent(this, resourceLocater);

            #line default
            #line hidden
        }
        
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "8.0.2.0")]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        void System.Windows.Markup.IComponentConnector.Connect(int connectionId, object target) {
            if (connectionId == 1)
            {
                this.MainTreeView = ((System.Windows.Controls.TreeView)(target));
                
                #line 9 "..\..\..\Controls\SideMenuMarker\Base.xaml"
                this.MainTreeView.SelectedItemChanged += new RoutedPropertyChangedEventHandler<object>(this.Directory_SelectedItemChanged);
                
                #line default
                #line hidden
                return;
            }
            this.contentLoaded = true;
        }
    }
}
#pragma warning restore 1591
