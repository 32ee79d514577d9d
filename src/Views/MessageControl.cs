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
    /// MessageControl
    /// </summary>
    public sealed class MessageControl : System.Windows.Controls.UserControl, System.Windows.Markup.IComponentConnector {

        private bool contentLoaded;

        /// <summary>
        /// MessageControl Constructor
        /// </summary>
        public MessageControl()
        {
            this.InitializeComponent();
        }

        // Dependency Property
        public static readonly DependencyProperty MessageProperty =
            DependencyProperty.Register(FrameGuard.kl(-249782464), typeof(string), typeof(MessageControl),
                new PropertyMetadata(string.Empty));

        public string Message
        {
            get => (string)this.GetValue(MessageProperty);
            set => this.SetValue(MessageProperty, value);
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
            System.Uri resourceLocater = new System.Uri(FrameGuard.kl(-249782442), System.UriKind.Relative);

            #line 1 "..\..\..\Views\MessageControl.xaml"
            System.Windows.Application.LoadComponent(this, resourceLocater);

            #line default
            #line hidden
        }
        
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "8.0.2.0")]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        void System.Windows.Markup.IComponentConnector.Connect(int connectionId, object target)
        {
            this.contentLoaded = true;
        }
    }
}
#pragma warning restore 1591
