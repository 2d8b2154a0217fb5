/*
 * Offers one shared factory through the static Instance field, as DbProviderFactories expects. It
 * creates this provider's command, connection, connection string builder and parameter objects,
 * each new and unconfigured.
 */
using System.Data.Common;

namespace galrarix.DataProvider
    {
    public class Factory : DbProviderFactory
        {
        public static readonly Factory Instance = new Factory();

        private Factory()
            { }

        public override DbCommand CreateCommand()
            {
            return new Command();
            }

        public override DbConnection CreateConnection()
            {
            return new Connection();
            }

        public override DbConnectionStringBuilder CreateConnectionStringBuilder()
            {
            return new ConnectionStringBuilder();
            }

        public override DbParameter CreateParameter()
            {
            return new Parameter();
            }

       
        }

    }
