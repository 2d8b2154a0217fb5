/*
 * Provider factory that returns new instances of this provider's command, connection and parameter
 * types; each connection receives whatever the static context holds at the moment it is created.
 */
using System.Data.Common;

namespace galrarix.DataProvider.Core
{
    public class Factory : DbProviderFactory
    {
        public static galrarix.Core context;
        public static DbProviderFactory Instance = new Factory();


        public override DbCommand CreateCommand()
        {
            return new Command();
        }

        public override DbConnection CreateConnection()
        {
            return new Connection(context);
        }

        public override DbParameter CreateParameter()
        {
            return new Parameter();
        }
    }
}
