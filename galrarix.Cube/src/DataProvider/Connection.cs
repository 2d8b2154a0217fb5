/*
 * Presents the cube server as an ADO.NET connection. It holds only a connection string and a state
 * value, and no external resource is opened or closed. Open parses the connection string so that a
 * malformed string fails there, then reports Open; Close only resets the state. Commands created
 * here are bound to this connection. BuildProductTables and LoadCube pass a process context
 * straight on to CubeServerProcesses.
 */
using System;
using System.Data;
using System.Data.Common;
using galrarix.Query.Command;
using galrarix.Schema.Field;
using galrarix.Schema.Table;
using galrarix.Schema.Process;
using galrarix.Query.Data;
using galrarix.DataProvider;

namespace galrarix.Cube.DataProvider
{
    public class Connection : DbConnection
    {
        private ConnectionState _connState;
        private DbTransaction _trans;
        private string _connectionString="";

        public Connection()
            : base()
        {
            // Every connection starts Closed until Open succeeds.
            _connState = ConnectionState.Closed;
        }

        public Connection(string connectionstring)
            : this()
        {
            _connectionString = connectionstring;
        }

        /// <summary>
        /// The transaction only records this connection and the isolation level; keeping it here
        /// does not affect command execution.
        /// </summary>
        protected override DbTransaction BeginDbTransaction(System.Data.IsolationLevel isolationLevel)
        {
            _trans = new Transaction(this, isolationLevel);
            return _trans;
        }

        /// <summary>
        /// Ignored; DataSource and Database always report the same fixed values.
        /// </summary>
        public override void ChangeDatabase(string databaseName) { }

        public override void Close()
        {
            _connState = ConnectionState.Closed;
        }

        public override string ConnectionString
        {
            get { return _connectionString; }
            set { _connectionString = value; }
        }

        protected override DbCommand CreateDbCommand()
        {
            return new Command(this);
        }

        public override string DataSource
        {
            get { return "localhost"; }
        }

        public override string Database
        {
            get { return "default"; }
        }

        public override void Open()
        {
            try
            {
                // Constructing the builder parses the string and throws ArgumentException when the
                // format is invalid. The parsed builder is not kept, and the state moves through
                // Connecting to Open at once.
                ConnectionStringBuilder builder = new ConnectionStringBuilder(_connectionString);
                _connState = ConnectionState.Connecting;
                _connState = ConnectionState.Open;
            }
            catch (System.Exception e)
            {
                // On a parse failure the state returns to Closed before the exception propagates.
                _connState = ConnectionState.Closed;
                throw e;
            }
        }

        public override string ServerVersion
        {
            get { return "1.0"; }
        }

        public override System.Data.ConnectionState State
        {
            get { return _connState; }
        }

        public void BuildProductTables(galrarix.Schema.Process.Context context)
        {
            galrarix.Cube.Server.CubeServerProcesses.BuildProductTables(context);
        }

        public void LoadCube(galrarix.Schema.Process.Context context)
        {
            galrarix.Cube.Server.CubeServerProcesses.LoadCube(context);
        }
    }
}
