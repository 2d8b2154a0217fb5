/*
 * Supplies this provider's entry points to ActiveReports, handing out wrapped connections and
 * commands built with the default Connection constructor.
 */
using System.Data.OleDb;
using GrapeCity.ActiveReports.Extensibility.Data;


namespace galrarix.AR.DataProvider
{
	public class Factory : DataProviderFactory
	{
		#region DataProviderFactory override


        public override IDbCommand CreateCommand()
        {
            // Makes a new default connection only to create the command, so each command gets its
            // own connection.
            return new Connection().CreateCommand();
        }

        public override IDbConnection CreateConnection()
		{
			return new Connection(); 
		}


		#endregion

    }
}
