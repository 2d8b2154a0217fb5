/*
 * Shared static strings: decoded and raw launch query text, and the application's own address.
 */
namespace galrarix.Wpf.Applications
{
    public static class Environment
    {
        public static string parameters = "";
        public static string parametersRaw = "";
        public static string applicationServiceURL = "";
    }
}
