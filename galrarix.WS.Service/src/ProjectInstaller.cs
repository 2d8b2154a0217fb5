/*
 * Defines the installer that the install tooling finds through RunInstaller and uses to register
 * the service to run under the LocalSystem account. Install and Uninstall both call
 * RetrieveServiceName before the base call, so a "servicename" install parameter replaces the
 * designer's default name. Several copies of the service can then sit side by side under different
 * names.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Configuration.Install;
using System.ServiceProcess;

namespace galrarix.WS.Service
{
	/// <summary>
	/// RunInstaller(true) is what makes the install tooling pick up this class when it scans the
	/// assembly.
	/// </summary>
	[RunInstaller(true)]
    public class ProjectInstaller : System.Configuration.Install.Installer
    {
        private IContainer components;
       
        private ServiceProcessInstaller serviceProcessInstaller1;
        private ServiceInstaller serviceInstaller1;

        public ProjectInstaller()
        {
            // Builds the two child installers and their default names, which RetrieveServiceName
            // may later overwrite.
            InitializeComponent();
        }

        public override void Install(IDictionary stateSaver)
        {
            // The name must be set before base.Install, which registers the service under whatever
            // name serviceInstaller1 holds at that moment.
            RetrieveServiceName();
            base.Install(stateSaver);
        }

        public override void Uninstall(IDictionary savedState)
        {
            // Uninstall has to resolve the same name as Install did, or base.Uninstall would try
            // to remove the default-named service instead.
            RetrieveServiceName();
            base.Uninstall(savedState);
        }

        private void RetrieveServiceName()
        {
            // An absent or empty parameter leaves the designer defaults in place. Quotes are
            // stripped, so a value of "\"Svc 2\"" becomes "Svc 2". The same text becomes both the
            // service name and the display name, which StartService later searches for
            // "instance:".
            string name = this.Context.Parameters["servicename"];
            if (!string.IsNullOrEmpty(name))
            {
                // pass name of service to be installed/uninstalled
                name = name.Replace("\"", "");
                serviceInstaller1.ServiceName = name;
                serviceInstaller1.DisplayName = name;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.serviceProcessInstaller1 = new ServiceProcessInstaller();
            this.serviceInstaller1 = new ServiceInstaller();
            // 
            // serviceProcessInstaller1
            // 
            this.serviceProcessInstaller1.Account = ServiceAccount.LocalSystem;
            this.serviceProcessInstaller1.Password = null;
            this.serviceProcessInstaller1.Username = null;
            // 
            // serviceInstaller1
            // 
            this.serviceInstaller1.ServiceName = "galrarix.WS.Service";
            this.serviceInstaller1.DisplayName = "JalraNex Service";
            this.serviceInstaller1.Description = "JalraNex Service";

            // 
            // ProjectInstaller
            // 
            this.Installers.AddRange(new Installer[] {this.serviceProcessInstaller1,
            this.serviceInstaller1});

        }
        #endregion
    }
}
