/*processIncludeSection*/
// Server-side script host: Schema.Process.List.Compile puts the product's server-side C# process items in the
// sections of this template; the server start creates md.Library.ScriptHost.MainClass from the DLL.
namespace md.Library.ScriptHost
{
    using md = galrarix;   // the process scripts name the program's namespaces md.*

    public class MainClass
    {
        public string Test(string value)
        {
            return value;
        }
/*processExecuteSection*/
    }
/*processClassSection*/
}
