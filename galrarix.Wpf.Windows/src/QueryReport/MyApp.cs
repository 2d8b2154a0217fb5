/*
 * Declares an application class that adds nothing to the WPF Application base.
 */
using System.Windows;

namespace galrarix.Wpf.Windows.QueryReport
{
    public class MyApp : Application
    {
    }
}
