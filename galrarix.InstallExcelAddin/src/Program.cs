/*
 * Passes the executable's base directory and the current-user registry hive to RegisterXLL, then
 * prints "Success" or "Failed" followed by its error message.
 */
using System;
using Microsoft.Win32;

namespace galrarix.InstallExcelAddin
{
    class Program
    {
        static void Main(string[] args)
        {
            // Any exception is caught and ignored, so a throw prints nothing.
            try
            {
                var currentDir = AppDomain.CurrentDomain.BaseDirectory;
                var errorMsg = "";
                // errorMsg is printed only when RegisterXLL returns false.
                if (!Installer.RegistryHelper.RegisterXLL(currentDir, Registry.CurrentUser, out errorMsg))
                {
                    Console.WriteLine("Failed");
                    Console.WriteLine(errorMsg);
                }
                else
                { 
                    Console.WriteLine("Success"); 
                }
            }
            catch { }
        }
    }
}
