using System;
using System.Windows.Interop;
using System.Collections;
using System.Web;

namespace galrarix.Wpf.Applications
{
    public class App : System.Windows.Application
    {
        public System.Collections.Hashtable UriParameters = new System.Collections.Hashtable();

        public App() : base()
        {
        }
        protected override void OnStartup(System.Windows.StartupEventArgs e)
        {
            base.OnStartup(e);
            Environment.parameters = "";
            string sASPParams = System.Windows.Interop.BrowserInteropHelper.Source.Query;
            galrarix.App.ID = galrarix.App.AppID.RunOnClient_RunOnServer_ViaServer;
            Environment.applicationServiceURL = System.Windows.Interop.BrowserInteropHelper.Source.AbsoluteUri;
            if (sASPParams != null && sASPParams.Length > 0)
            {
                Environment.parametersRaw = sASPParams;
                string urlAlt = System.Web.HttpUtility.UrlDecode(sASPParams);
                if (urlAlt.Length > 0 && urlAlt.StartsWith("?"))
                    urlAlt = galrarix.Library.Strings.MidZ(urlAlt, 1, urlAlt.Length);
                Environment.parameters = urlAlt;
            }
            galrarix.Client.Settings.EnvironmentService.wpfWindowsDrill = new galrarix.Wpf.Windows.QueryReport.MainWindow(true);
        }
        /// <summary>
        /// InitializeComponent
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        public void InitializeComponent()
        {
            this.StartupUri = new System.Uri("PageMenu.xaml", System.UriKind.Relative);
        }

        /// <summary>
        /// Application Entry Point.
        /// </summary>
        [System.STAThreadAttribute()]
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        public static void Main()
        {
            galrarix.Wpf.Applications.App app = new galrarix.Wpf.Applications.App();
            app.InitializeComponent();
        }
    }
}
