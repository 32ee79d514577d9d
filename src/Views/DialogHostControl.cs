#pragma warning disable 1591

namespace Views
{
    using MaterialDesignThemes.Wpf;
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
    
    
    /// <summary>
    /// DialogHostControl
    /// </summary>
    public sealed class DialogHostControl : System.Windows.Controls.UserControl, System.Windows.Markup.IComponentConnector {

        internal MaterialDesignThemes.Wpf.DialogHost MainDialogHost;
        
        internal System.Windows.Controls.TextBox MainTextBox;
        
        internal System.Windows.Controls.Button SubmitButton;
        
        internal MaterialDesignThemes.Wpf.DialogHost SecondDialogHost;
        
        internal System.Windows.Controls.TextBox SecondTextBox;
        
        private bool contentLoaded;

        /// <summary>
        /// DialogHostControl Constructor
        /// </summary>
        public DialogHostControl()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Second dialog opened
        /// </summary>
        private void SecondDialogHost_DialogOpened(object sender, DialogOpenedEventArgs eventArgs)
        {
            SecondTextBox.Clear();
            SecondTextBox.Focus();
        }

        /// <summary>
        /// Main dialog opened
        /// </summary>
        private void MainDialogHost_DialogOpened(object sender, DialogOpenedEventArgs eventArgs)
        {
            MainTextBox.Clear();
            MainTextBox.Focus();
        }

        /// <summary>
        /// InitializeComponent
        /// </summary>
        [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "8.0.2.0")]
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public void InitializeComponent()
        {
            if (this.contentLoaded)
            {
                return;
            }
            this.contentLoaded = true;
            System.Uri resourceLocater = new System.Uri(FrameGuard.kl(-249786432), System.UriKind.Relative);

            #line 1 "..\..\..\Views\DialogHostControl.xaml"
            System.Windows.Application.LoadComponent(this, resourceLocater);

            #line default
            #line hidden
        }
        
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "8.0.2.0")]
        internal System.Delegate CreateHandler(System.Type delegateType, string handler)
        {
            return System.Delegate.CreateDelegate(delegateType, this, handler);
        }
        
        [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "8.0.2.0")]
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        void System.Windows.Markup.IComponentConnector.Connect(int connectionId, object target)
        {
            switch (connectionId)
            {
            case 1:
            this.MainDialogHost = ((MaterialDesignThemes.Wpf.DialogHost)(target));
            
            #line 21 "..\..\..\Views\DialogHostControl.xaml"
            this.MainDialogHost.DialogOpened += this.MainDialogHost_DialogOpened;
            
            #line default
            #line hidden
            return;
            case 2:
            this.MainTextBox = ((System.Windows.Controls.TextBox)(target));
            return;
            case 3:
            this.SubmitButton = ((System.Windows.Controls.Button)(target));
            return;
            case 4:
            this.SecondDialogHost = ((MaterialDesignThemes.Wpf.DialogHost)(target));
            
            #line 35 "..\..\..\Views\DialogHostControl.xaml"
            this.SecondDialogHost.DialogOpened += this.SecondDialogHost_DialogOpened;
            
            #line default
            #line hidden
            return;
            case 5:
            this.SecondTextBox = ((System.Windows.Controls.TextBox)(target));
            return;
            }
            this.contentLoaded = true;
        }
    }
}
#pragma warning restore 1591
