namespace Views
{
    using System.CodeDom.Compiler;
    using System.Diagnostics;
using SoldeNiaTools.Interfaces;

    /// <summary>
    /// App
/// </summary>

    public sealed class App : System.Windows.Application {

        private bool contentLoaded;

        /// <summary>
        /// App Constructor
        /// </summary>
        public App()
        {
            g.fj();
            var tempMediaCleanupTimer = new System.Timers.Timer { Interval = System.TimeSpan.FromHours(1).TotalMilliseconds };
            tempMediaCleanupTimer.Elapsed += (_, _)
                => SoldeNiaTools.Factories.DeleteTempMediaFilesJobFactory.Create().Execute();
            tempMediaCleanupTimer.Start();
        }

        /// <summary>
        /// Application_Startup
        /// </summary>
        private void Application_Startup(object sender, System.Windows.StartupEventArgs e)
        {
            CommonServiceLocator.ServiceLocator.SetLocatorProvider(() => GalaSoft.MvvmLight.Ioc.SimpleIoc.Default);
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
            this.Startup += new System.Windows.StartupEventHandler(this.Application_Startup);

            #line 1 "..\..\..\App.xaml"

            this.StartupUri = new System.Uri(FrameGuard.kl(-249783094), System.UriKind.Relative);

            #line default
            #line hidden
            System.Uri resourceLocater = new System.Uri(FrameGuard.kl(-249783072), System.UriKind.Relative);

            #line 1 "..\..\..\App.xaml"
            System.Windows.Application.LoadComponent(this, resourceLocater);

            #line default
            #line hidden
        }

        /// <summary>
        /// Application Entry Point.
        /// </summary>

        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "8.0.2.0")]

        [System.STAThreadAttribute()]
        public static void Main() {
            Views.App app = new Views.App();
            app.InitializeComponent();
            app.Run();
        }
    }
}
