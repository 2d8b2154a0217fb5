/*
 * Implements a DbConnection whose open state is only a flag. Open parses the connection string and
 * asks StaticCore for a user session, and Close just marks the state closed. The session and
 * gateway live in StaticCore's static fields, so every connection in the process shares one
 * session, and opening with other credentials closes and replaces it. ConnectionStringBuilder
 * reads the credentials out of the string. ConvertToLookupQuery rewrites a serialized query
 * locally without contacting the gateway.
 */
using System;
using System.Data.Common;
using System.Data;

namespace galrarix.DataProvider
    {
    public class Connection : DbConnection
        {
        #region data members
        private ConnectionState _connState;
        private string _connectionString = "";
        /// <summary>
        /// Transaction from the latest BeginDbTransaction call; each call replaces it.
        /// </summary>
        private DbTransaction _trans;
        #endregion
        #region public properties

        public Connection(string connectionstring)
            : base()
            {
            _connectionString = connectionstring;
            }

        #endregion
        public Connection()
            : base()
            { }



        #region protected methods

        protected override DbTransaction BeginDbTransaction(System.Data.IsolationLevel isolationLevel)
            {
            _trans = new Transaction(this, isolationLevel);
            return _trans;
            }
        #endregion
        #region interface methods

        /// <summary>
        /// Hands in a gateway and an existing session. From then on, StaticCore never starts its
        /// own gateway, and Open skips logon for every connection in the process.
        /// </summary>
        public void setGateway(galrarix.Gateway.Main gateway, Guid usersessionID)
            {
            StaticCore.ExternalGatewayInstance = gateway;
            StaticCore.UserSessionID = usersessionID;
            }

        #endregion
        #region public methods
        public override void ChangeDatabase(string databaseName)
            {
            }

        public override void Close()
            {
            // Only the state flag changes. The shared session in StaticCore stays open.
            _connState = ConnectionState.Closed;
            }


        public override string ConnectionString
            {
            get
                {
                return _connectionString;
                }
            set
                {
                _connectionString = value;
                }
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

        /// <summary>
        /// Connecting is set before logon so State shows it during the call. An empty user ID
        /// selects Windows integrated logon. On any exception the state returns to Closed before
        /// the exception is passed on.
        /// </summary>
        public override void Open()
            {
            try
                {
                ConnectionStringBuilder connectionstringBuilder = new ConnectionStringBuilder(_connectionString);
                _connState = ConnectionState.Connecting;

                StaticCore.CreateUserSessionID(connectionstringBuilder.userid, connectionstringBuilder.Password, connectionstringBuilder.userid.Equals(string.Empty));


                _connState = ConnectionState.Open;
                }
            catch (Exception x)
                {
                _connState = ConnectionState.Closed;
                throw x;
                }
            }

        public override string ServerVersion
        {
            get { return "1.0"; }
        }

        public override ConnectionState State
            {
            get { return _connState; }
            }
        #endregion

        /// <summary>
        /// Parses query, switches it to lookup mode with resolve cleared, and replaces all its
        /// outputs with two for codePath: the lookup code and the lookup description. A filter on
        /// codePath with the All operator and one empty value is appended to the existing filters.
        /// The changed command is then serialized again.
        /// </summary>
        public string ConvertToLookupQuery(string query, string codePath)
            {
            galrarix.Query.Command.Item cmd = new galrarix.Query.Command.Item().SerializeStringRead(query);
            cmd.resolve = false;
            cmd.mode = galrarix.Query.QueryMode.Lookup;
            cmd.output.items.Clear();
            cmd.output.items.Add(new galrarix.Query.Command.OutputItem(codePath, galrarix.Query.Command.OutputFunction.LookupCode));
            cmd.output.items.Add(new galrarix.Query.Command.OutputItem(codePath, galrarix.Query.Command.OutputFunction.LookupDesc));
            galrarix.Query.Command.FilterItem filter = new galrarix.Query.Command.FilterItem(codePath, galrarix.Query.Command.FilterOperator.All);
            filter.items.Add(new galrarix.Query.Command.FilterValue(""));
            cmd.filter.Add(filter);
            return cmd.SerializeStringWrite();
            }

        }
        /// <summary>
        /// Typed access to the credential keys of a connection string. The string constructor
        /// parses its text through the base ConnectionString setter.
        /// </summary>
        public class ConnectionStringBuilder : System.Data.Common.DbConnectionStringBuilder
            {
            public string Password
            {
            set
                { this["Password"] = value; }
            get
                {
                // A missing key yields an empty string rather than null.
                if (ContainsKey("Password")==false) return string.Empty;
                return (String)this["Password"];
                }
            }
            public string userid
                {
                set
                    { this["User ID"] = value; }
                get
                    {
                        // DbConnectionStringBuilder ignores case in key lookups, so these
                        // spellings reduce to 'User ID' and 'UserID'. The first one present wins.
                        // If none is present, an empty string is returned, which Open reads as a
                        // request for integrated logon.
                        foreach(string substring in new string[] {"User ID","UserID","userid","Userid","USERID"})
                            {
                            if (ContainsKey(substring)==true) return (String)this[substring];
                            }
                    return string.Empty;
                    }
                }

            public ConnectionStringBuilder(string connectionstring)
                {
                ConnectionString = connectionstring;
                }
            public ConnectionStringBuilder()
                {
                }
            }
        }
