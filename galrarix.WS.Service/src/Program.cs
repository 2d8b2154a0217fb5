using System.ServiceProcess;

namespace galrarix.WS.Service
{
    static class Program
    {
        /// <summary> 
        /// The main entry point for the application.
        /// </summary>
        static void Main()
        {
            // Run blocks until the service stops. Any exception is swallowed, and the process just
            // exits.
            try
            {
                ServiceBase[] ServicesToRun;
                ServicesToRun = new ServiceBase[] 
			{ 
				new Service() 
			};
                ServiceBase.Run(ServicesToRun);
            }
            catch { }
        }
    }
}
