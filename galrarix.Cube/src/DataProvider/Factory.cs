/*
 * Exposes one shared provider factory whose Create methods hand back new, unconfigured instances
 * of the provider's command, connection, connection-string builder and parameter types. Callers
 * reach it through the static Instance field.
 */
using System.Data.Common;
using galrarix.DataProvider;

namespace galrarix.Cube.DataProvider
{
    /// <summary>
    /// Provider factory singleton; the private constructor keeps Instance as the only one.
    /// </summary>
    public class Factory : DbProviderFactory
    {
        private Factory() { }

        public override System.Data.Common.DbCommand CreateCommand()
        {
            // Each call builds a separate object, so no instance is pooled or shared between
            // callers.
            return new Command();
        }

        public override System.Data.Common.DbConnection CreateConnection()
        {
            return new Connection();
        }

        public override DbConnectionStringBuilder CreateConnectionStringBuilder()
        {
            return new ConnectionStringBuilder();
        }

        public override System.Data.Common.DbParameter CreateParameter()
        {
            return new Parameter();
        }

        public static readonly Factory Instance = new Factory();
    }
}
