/*processIncludeSection*/
// Client-side script host: Schema.Process.List.Compile puts the product's client-side C# process items in the
// sections of this template; the start creates md.Library.ScriptHostClientSide.MainClass from the DLL and the gateway
// hands it its objects (SetMainObjects) before a process runs.
namespace md.Library.ScriptHostClientSide
{
    using md = galrarix;   // the process scripts name the program's namespaces md.*

    public class MainClass
    {
        public md.Gateway.Main gateway = null;
        public md.Gateway.Context context = null;

        public string Test(string value)
        {
            return value;
        }

        public void SetMainObjects(md.Gateway.Main gateway, md.Gateway.Context context)
        {
            this.gateway = gateway;
            this.context = context;
        }

        public void TestGateway()
        {
            if (gateway == null || context == null || context.productItem == null)
                throw new System.Exception("The script host has no gateway or product");
        }
/*processExecuteSection*/
    }
/*processClassSection*/
}
