using System;
using System.Windows.Forms;

namespace galrarix.Applications
{
    static class Program
    {
        /// <summary>
        /// The program's start: the switches in args are dispatched by Commands.Execute, which builds Main itself.
        /// </summary>
        [STAThread]
        static int Main(string[] args)
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            new Commands().Execute(args);
            return Environment.ExitCode;
        }
    }
}
