using galrarix.WS.Service;

namespace galrarix.WS.Service
{
    /// <summary>
    /// Runs StartService directly on this thread, without the service control manager or OnStart's
    /// worker thread.
    /// </summary>
    class Debug
    {
        static void Main(string[] args)
        {
            Service service = new Service();

            service.StartService(args);
            // The hosts live as long as the process: wait for Enter.
            System.Console.ReadLine();
        }
    }
}
