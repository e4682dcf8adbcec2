using System;
using log4net;

namespace PelraLia.Eam.ConfigTool
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public class App : System.Windows.Application
    {
        private static readonly ILog logger = LogManager.GetLogger(typeof(App));

        private bool _contentLoaded;

        public App()
        {
            InitializeComponent();

            AppDomain.CurrentDomain.UnhandledException += OnUnhandedException;
        }

        private void OnUnhandedException(object sender, UnhandledExceptionEventArgs e)
        {
            logger.Error("Unhandled exception in ConfigTool", e.ExceptionObject as Exception);

            if (e.IsTerminating)
            {
                logger.Fatal("Application is terminating");
            }
        }

        /// <summary>
        /// InitializeComponent
        /// </summary>
        [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public void InitializeComponent()
        {
            if (_contentLoaded)
            {
                return;
            }
            _contentLoaded = true;
            System.Uri resourceLocater = new System.Uri("/PelraLia.Eam.ConfigTool;component/app.xaml", System.UriKind.Relative);
            
#line 1 "..\..\..\App.xaml"
            System.Windows.Application.LoadComponent(this, resourceLocater);
            
#line default
#line hidden
        }
        
        /// <summary>
        /// Application Entry Point.
        /// </summary>
        [System.STAThreadAttribute()]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public static void Main()
        {
            App app = new App();
            app.InitializeComponent();
            app.Run();
        }
    }
}
