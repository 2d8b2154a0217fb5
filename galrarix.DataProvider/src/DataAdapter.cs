/*
 * Fills DataSets from provider queries through the IDataAdapter interface. The explicit Fill and
 * FillSchema first call initialise, which either keeps a supplied command or builds a connection
 * and command. When it builds them, it creates a Connection from the stored connection string if
 * none was given, opens it when closed, and creates a command carrying the stored text. Rows are
 * loaded by the base DbDataAdapter.Fill over the provider's DataReader. Because both members are
 * explicit, they run only when called through an IDataAdapter reference.
 */
using System.Data;
using System.Data.Common;
using galrarix.Query.Command;

namespace galrarix.DataProvider
{
    public class DataAdapter : DbDataAdapter, IDataAdapter
    {
        #region data members
        System.Data.Common.DbCommand _command;
        Connection _conn;
        string _connectionString = "";
        string _commandText = "";
        MissingMappingAction _MissingMappingAction = MissingMappingAction.Ignore;
        MissingSchemaAction _MissingSchemaAction = MissingSchemaAction.Ignore;
        #endregion

        #region constructors
        public DataAdapter()
            {
            }
        public DataAdapter(Command selectCommand)
            {
            _command = selectCommand;
            }

        public DataAdapter(string selectCommandText, string selectConnectionString)
            {
            _connectionString = selectConnectionString;
            _commandText = selectCommandText;
            }

        public DataAdapter(string selectCommandText, Connection selectConnection)
            {
            _commandText = selectCommandText;
            _conn = selectConnection;
            }
        #endregion
        #region private methods
        /// <summary>
        /// A command supplied without a connection is used as is, with whatever connection it
        /// already carries. Later calls reuse the connection and command built by the first call.
        /// </summary>
        private void initialise()
            {
            if (_command != null && _conn == null)
                return;
            if (_conn == null)
                {
                _conn = new Connection(_connectionString);
                }
            if (_conn.State == ConnectionState.Closed)
                {
                _conn.Open();
                }
            if (_command == null)
                {
                _command = _conn.CreateCommand();
                _command.CommandText = _commandText;
                }
            }
        #endregion
        #region IDataAdapter Members

        /// <summary>
        /// Loads every row into a new table, adds that table to dataSet and returns its row count.
        /// Disposing the reader closes the gateway transfer.
        /// </summary>
        int IDataAdapter.Fill(System.Data.DataSet dataSet)
            {
            initialise();
            System.Data.DataTable Table = new System.Data.DataTable();
            using (System.Data.Common.DbDataReader r = _command.ExecuteReader())
                FillFromReader(Table, r);
            dataSet.Tables.Add(Table);
            return Table.Rows.Count;
            }

        System.Data.DataTable[] IDataAdapter.FillSchema(System.Data.DataSet dataSet, System.Data.SchemaType schemaType)
            {
            initialise();
            // SchemaOnly limits the query to its top row. Only the reader's schema table is
            // returned.
            return new System.Data.DataTable[] { _command.ExecuteReader(System.Data.CommandBehavior.SchemaOnly).GetSchemaTable() };
            }

        MissingMappingAction IDataAdapter.MissingMappingAction
            {
            get
                {
                return _MissingMappingAction;
                }
            set
                {
                _MissingMappingAction = value;
                }
            }

        MissingSchemaAction IDataAdapter.MissingSchemaAction
            {
            get
                {
                return _MissingSchemaAction;
                }
            set
                {
                _MissingSchemaAction = value;
                }
            }


        #endregion
        /// <summary>
        /// Public route to the protected DbDataAdapter.Fill(DataTable, IDataReader), which builds
        /// columns from the reader's schema and returns the number of rows added.
        /// </summary>
        public int FillFromReader(System.Data.DataTable dataTable, System.Data.IDataReader dataReader)
            {
            return base.Fill(dataTable, dataReader);
            }
        }
    }
