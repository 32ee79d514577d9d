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
    
    
    /// <summary>
    /// OptionsControl
    /// </summary>
    public sealed class OptionsControl : System.Windows.Controls.UserControl, System.Windows.Markup.IComponentConnector {

        internal System.Windows.Controls.CheckBox OptionCheckBox;
        
        internal System.Windows.Controls.TextBox ValueTextBox;
        
        private bool contentLoaded;

        /// <summary>
        /// OptionsControl Constructor
        /// </summary>
        public OptionsControl()
        {
            this.InitializeComponent();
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
            System.Uri resourceLocater = new System.Uri(FrameGuard.kl(-249786760), System.UriKind.Relative);

            #line 1 "..\..\..\Controls\Shared\OptionsControl.xaml"
            System.Windows.Application.LoadComponent(this, resourceLocater);

            #line default
            #line hidden
        }
        
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "8.0.2.0")]
        internal System.Delegate CreateHandler(System.Type delegateType, string handler) {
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
            this.OptionCheckBox = ((System.Windows.Controls.CheckBox)(target));
            return;
            case 2:
            this.ValueTextBox = ((System.Windows.Controls.TextBox)(target));
            return;
            }
            this.contentLoaded = true;
        }
    }
}
#pragma warning restore 1591
