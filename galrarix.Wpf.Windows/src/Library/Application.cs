using System.Windows;

using galrarix.Library;

namespace galrarix.Wpf.Windows.Library
{
public class MyApp : System.Windows.Application {
    public MyApp() { }
}

/// <summary>
/// This keeps one WPF application object for hosts that may be Windows Forms.
/// </summary>
public static class Application {
    public static System.Windows.Application _current = System.Windows.Application.Current;

    public static void Check()
    {
        //  -----------------------------------------------
        //  check current WPF application object
        //  if null, it's cause of running WinForm app
        //  thus, create and connect new WPF object to caller
        //  else existed so do connnect que that

        if( _current == null )
        {
            _current = new MyApp();
            // Closing the last WPF window must not end the application, since the host process
            // owns the lifetime.
            _current.ShutdownMode = ShutdownMode.OnExplicitShutdown;
        }
    }
}
}
