/*
 * Opens ADO.NET connections described by a connection item instance and runs plain-text commands
 * on them. Open gets a connection in one of two ways: it loads a provider assembly from a file
 * path (searching the GAC folder when no path is set) and creates the named connection type by
 * reflection, or it asks DbProviderFactories for a factory and caches that factory on the
 * instance. It then sets the connection string, opens the connection and stores it on the
 * instance. Check reopens the stored connection when it is missing or closed, and turns failures
 * into ArgumentExceptions that carry guidance. The command helpers that take an instance call
 * Check first, so the stored connection must never be used directly without it. The close helpers
 * swallow every exception.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Reflection;
using System.IO;
using System.Collections;
using galrarix.Library.SerializeFast.IO;
using galrarix.Library;

namespace galrarix
{

    public static class Access
    {
        
        /// <summary>
        /// Builds, opens and stores a new connection on every call, even if the instance already
        /// holds one. Errors while resolving the provider are wrapped as ArgumentException. Errors
        /// from setting the connection string or from opening the connection pass through
        /// unwrapped.
        /// </summary>
        public static IDbConnection Open(galrarix.Connection.ItemInstance itemInstance)
        {
            IDbConnection conn = null;

            // Checked before any provider work, so an empty connection string fails fast with the
            // provider name in the message.
            if (itemInstance.connectionString.Length == 0)
                throw new Exception("the connectionString has not been set for provider " + itemInstance.providerName);


            try
            {
                // Once a factory is cached, later calls skip all provider resolution. The
                // reflection path never sets dbFactory, so it repeats the assembly load on each
                // call.
                if (itemInstance.dbFactory == null)
                {
                    // A non-empty DLL name selects the reflection path; otherwise the provider
                    // name is used as a DbProviderFactories invariant name.
                    if (itemInstance.providerDLL.Length > 0)
                    {

                        // Swaps between the 64-bit and 32-bit Program Files folders when the
                        // configured file is missing but its counterpart exists. For example, a
                        // missing "C:\Program Files (x86)\P\p.dll" becomes "C:\Program
                        // Files\P\p.dll" when that file exists. The reverse swap applies to paths
                        // without " (x86)".
                        if (itemInstance.providerLocation.Contains("Program Files"))
                        {
                            if (itemInstance.providerLocation.Contains(" (x86)") && !File.Exists(itemInstance.providerLocation) && File.Exists(itemInstance.providerLocation.Replace(" (x86)", "")))
                                itemInstance.providerLocation = itemInstance.providerLocation.Replace(" (x86)", "");
                            else if (!itemInstance.providerLocation.Contains(" (x86)") && !File.Exists(itemInstance.providerLocation) && File.Exists(itemInstance.providerLocation.Replace("Program Files", "Program Files (x86)")))
                                itemInstance.providerLocation = itemInstance.providerLocation.Replace("Program Files", "Program Files (x86)");
                        }

                        // With no location configured, the GAC folder is searched for the DLL by
                        // name.
                        if (itemInstance.providerLocation.Length == 0)
                        {
                            ArrayList dllList = null;
                            // For this one DLL name, the search first looks for an alternate DLL
                            // name. When the alternate is found, providerDLL is rewritten to it,
                            // so the EndsWith match below looks for the alternate name.
                            if (itemInstance.providerDLL.Equals("Sap.Data.Hana.v3.5.dll"))
                            {

                                dllList = Library.Files.FileDirectorySearch(Library.Files.GetWindowsGacFolder(), "Sap.Data.Hana.v4.5.dll");
                                if (dllList != null && dllList.Count > 0)
                                    itemInstance.providerDLL = "Sap.Data.Hana.v4.5.dll";
                                else
                                    dllList = Library.Files.FileDirectorySearch(Library.Files.GetWindowsGacFolder(), itemInstance.providerDLL);
                            }
                            else
                                dllList = Library.Files.FileDirectorySearch(Library.Files.GetWindowsGacFolder(), itemInstance.providerDLL);


                            // Default location used when the search returns no entries: the GAC
                            // folder path joined directly to the DLL name.
                            itemInstance.providerLocation = Library.Files.GetWindowsGacFolder() + itemInstance.providerDLL;
                            if (dllList.Count > 0)
                            {
                                // Starts from the last search result, then scans backwards for the
                                // last entry whose file name exactly equals providerDLL. For
                                // example, with results ["a\p.dll", "b\p.dll.bak"], the scan skips
                                // index 1 and picks "a\p.dll". If nothing matches exactly, the
                                // last entry is kept.
                                itemInstance.providerLocation = (string)dllList[dllList.Count - 1];
                                for (int i = dllList.Count - 1; i >= 0; i--)
                                {
                                    if (dllList[i].ToString().EndsWith("\\" + itemInstance.providerDLL))
                                    {
                                        itemInstance.providerLocation = dllList[i].ToString();
                                        break;
                                    }
                                }
                            }
                        }

                        // The loaded assembly must contain a public type named providerObjectName
                        // that implements IDbConnection. Otherwise the cast fails and the error is
                        // wrapped below.
                        conn = (IDbConnection)Assembly.LoadFrom(itemInstance.providerLocation).CreateInstance(itemInstance.providerObjectName);
                    }
                    else
                    {
                        // The factory is cached on the instance, so the lookup happens only once
                        // per instance.
                        itemInstance.dbFactory = DbProviderFactories.GetFactory(itemInstance.providerName);
                        conn = itemInstance.dbFactory.CreateConnection();
                    }
                }
                else
                {
                    conn = itemInstance.dbFactory.CreateConnection();
                }
            }
            catch (Exception ex)
            {
                string msg = ex.Message;
                // Appends the inner exception's message, because reflection and factory failures
                // often hold the real cause there.
                if (ex.InnerException != null && ex.InnerException.Message != null && ex.InnerException.Message.Length > 0) msg += "\r\n" + ex.InnerException.Message;

                throw new ArgumentException(
                    "Unable to get the Data Provider '" + itemInstance.providerName + "' from the factory. " +
                    "Please ensure the <system.data> section machine.config in the framework/config directory is well formed, " +
                    "there are no duplicate entries and the data providers are in the GAC" + "\r\n" + msg);
            }

            // Runs outside the try, so a bad connection string or an open failure reaches the
            // caller as the provider's own exception. Check is where these get wrapped.
            conn.ConnectionString = itemInstance.connectionString;
            conn.Open();
            // Stores the connection on the instance so the command helpers and close helpers use
            // it. Check also assigns the same returned value.
            itemInstance.idbConnection = conn;
            return conn;
        }

        /// <summary>
        /// Reopens only when the stored connection is null or its State is Closed; any other state
        /// is left as it is. Every failure is rethrown as an ArgumentException, and the choice of
        /// message is made by matching text in the original error message.
        /// </summary>
        public static void Check(galrarix.Connection.ItemInstance itemInstance)
        {
            try
            {
                if (itemInstance.idbConnection == null)
                    itemInstance.idbConnection = Open(itemInstance);
                else if (itemInstance.idbConnection.State == ConnectionState.Closed)
                    itemInstance.idbConnection = Open(itemInstance);
            }
            catch (Exception er)
            {
                // Matches on message text rather than exception type. Each branch adds its own
                // guidance and keeps the original message.
                if (er.Message.Contains("resulted in an overflow"))
                {
                    throw new System.ArgumentException("The ADO.NET Data Provider drivers are failing (need repair)." + "\r\n\r\n" + er.Message + "\r\n\r\n");
                }
                else if (er.Message.Contains("attempt to attach an auto-named database for") || er.Message.Contains("The specified LocalDB instance does not exist"))
                {
                    throw new System.ArgumentException(er.Message + "\r\n" +
                        "\n\rCheck that the SQL Server Express LocalDB file 'SqlLocalDB.msi' has been downloaded and installed." + "\r\n" +
                        "Also try setting the Instance Name to (LocalDB)MSSQLLocalDB, (LocalDB)\v11.0, (LocalDB)\v12.0 or localhost depending on the version of LocalDB installed");
                }
                else if (er.Message.Contains("max pool size"))
                {

                    // Pool exhaustion gets one retry: a forced garbage collection, then the same
                    // null-or-closed test and Open. If the retry succeeds, no exception is raised.
                    // If it fails, the error reports the first failure's message, not the retry's.
                    try
                    {
                        System.GC.Collect();
                             
                        if (itemInstance.idbConnection == null)
                            itemInstance.idbConnection = Open(itemInstance);
                        else if (itemInstance.idbConnection.State == ConnectionState.Closed)
                            itemInstance.idbConnection = Open(itemInstance);

                    }
                    catch
                    {
                        throw new System.ArgumentException("Database connections exceed max pool size. try increasing it by add ;Max Pool Size=999; after the database name in Client Setup." + "\r\n\r\n" + er.Message + "\r\n\r\n");
                    }

                }
                else

                    throw new System.ArgumentException("Database connection failed, please check the connection details." + "\r\n\r\n" + er.Message + "\r\n\r\n");
            }
        }

                
        /// <summary>
        /// A null instance is ignored. The connection is closed and disposed, but the idbConnection
        /// field still references the disposed object.
        /// </summary>
        public static void ConnectionClose(galrarix.Connection.ItemInstance itemInstance)
        {
            if (itemInstance == null) return;
            sql_IDbConnectionClose(itemInstance.idbConnection);
        }


        // DataReaderOpen, DataReaderClose
        public static IDataReader DataReaderOpen(galrarix.Connection.ItemInstance itemInstance, string sqlCmd)
        {
            // Calls Check first, so the stored connection is opened or reopened before a command
            // is created from it.
            Check(itemInstance);

            IDbCommand dbCommand = itemInstance.idbConnection.CreateCommand();

            // Raises the timeout only when the command's default is lower. For example, a default
            // of 30 with a connection timeout of 15 stays 30, while ExecuteScalar and
            // ExecuteCommand would set it to 15.
            if (dbCommand.CommandTimeout < itemInstance.idbConnection.ConnectionTimeout)
                dbCommand.CommandTimeout = itemInstance.idbConnection.ConnectionTimeout;

            dbCommand.CommandText = sqlCmd;
            dbCommand.CommandType = CommandType.Text;
            return dbCommand.ExecuteReader();
        }

        /// <summary>
        /// Uses the given command as it is: no Check, no timeout change, and any parameters already
        /// on it are kept.
        /// </summary>
        public static IDataReader DataReaderOpen(IDbCommand dbCommand, string sqlCmd)
        {
            dbCommand.CommandText = sqlCmd;
            dbCommand.CommandType = CommandType.Text;
            return dbCommand.ExecuteReader();
        }

        /// <summary>
        /// Closes the reader first, then the instance's connection. A null reader or null instance
        /// skips that step.
        /// </summary>
        public static void DataReaderClose(galrarix.Connection.ItemInstance itemInstance, IDataReader dr)
        {
            if (dr != null)
                sql_IDataReaderClose(dr);

            if (itemInstance != null)
                sql_IDbConnectionClose(itemInstance.idbConnection);
        }

        /// <summary>
        /// When closeConnection is true, itemInstance must not be null, because it is dereferenced
        /// without a check.
        /// </summary>
        public static void DataReaderClose(galrarix.Connection.ItemInstance itemInstance, IDataReader dr, bool closeConnection)
        {
            if (dr != null)
                sql_IDataReaderClose(dr);

            if (closeConnection)
                sql_IDbConnectionClose(itemInstance.idbConnection);
        }


        public static object ExecuteScalar(galrarix.Connection.ItemInstance itemInstance, string sqlCmd)
        {
            Check(itemInstance);

            IDbCommand dbCommand = itemInstance.idbConnection.CreateCommand();

            // Always overwrites the command timeout with the connection timeout, whether that is
            // lower or higher than the default.
            dbCommand.CommandTimeout = itemInstance.idbConnection.ConnectionTimeout;
            dbCommand.CommandText = sqlCmd;
            dbCommand.CommandType = CommandType.Text;
            return dbCommand.ExecuteScalar();
        }

        public static int ExecuteCommand(galrarix.Connection.ItemInstance itemInstance, string sqlCmd)
        {
            Check(itemInstance);
            IDbCommand dbCommand = itemInstance.idbConnection.CreateCommand();
            dbCommand.CommandTimeout = itemInstance.idbConnection.ConnectionTimeout;
            dbCommand.CommandText = sqlCmd;
            dbCommand.CommandType = CommandType.Text;
            return dbCommand.ExecuteNonQuery();
        }

        /// <summary>
        /// Reuses the caller's command, which is how parameters added with ParameterAdd are
        /// executed.
        /// </summary>
        public static int ExecuteCommand(IDbCommand dbCommand, string sqlCmd)
        {

            dbCommand.CommandText = sqlCmd;
            dbCommand.CommandType = CommandType.Text;
            return dbCommand.ExecuteNonQuery();
        }

        /// <summary>
        /// Returns a command with CommandType set to Text and no CommandText; the caller supplies
        /// the text.
        /// </summary>
        public static IDbCommand CommandGet(galrarix.Connection.ItemInstance itemInstance)
        {
            Check(itemInstance);
            IDbCommand dbCommand = itemInstance.idbConnection.CreateCommand();
            dbCommand.CommandTimeout = itemInstance.idbConnection.ConnectionTimeout;
            dbCommand.CommandType = CommandType.Text;
            return dbCommand;
        }

        public static IDbCommand CommandGet(IDbConnection connDB)
        {
            IDbCommand cmd = connDB.CreateCommand();
            cmd.CommandTimeout = connDB.ConnectionTimeout;
            cmd.CommandType = CommandType.Text;
            return cmd;
        }

        /// <summary>
        /// Starts a parameterized command. Parameters are cleared and CommandType is left at the
        /// provider's default, unlike CommandGet.
        /// </summary>
        public static IDbCommand ParameterStart(galrarix.Connection.ItemInstance itemInstance)
        {
            Check(itemInstance);
            IDbCommand cmd = itemInstance.idbConnection.CreateCommand();
            cmd.CommandTimeout = itemInstance.idbConnection.ConnectionTimeout;
            cmd.Parameters.Clear();
            return cmd;
        }

        public static DbParameter ParameterAdd(IDbCommand dbCommand, string ParmName, string SourceColumn, string Value)
        {
            // The cast requires the provider's parameter type to derive from DbParameter;
            // otherwise an InvalidCastException is thrown here.
            DbParameter Parm = (DbParameter)dbCommand.CreateParameter();
            Parm.ParameterName = ParmName;
            Parm.SourceColumn = SourceColumn;
            Parm.DbType = DbType.String;
            Parm.Value = Value;
            dbCommand.Parameters.Add(Parm);
            return Parm;
        }

        public static DbParameter ParameterAdd(IDbCommand dbCommand, string ParmName, string SourceColumn, int Value)
        {
            return ParameterAdd(dbCommand, ParmName, SourceColumn, Value, DbType.Int32);
        }

        public static DbParameter ParameterAdd(IDbCommand dbCommand, string ParmName, string SourceColumn, DateTime Value)
        {
            return ParameterAdd(dbCommand, ParmName, SourceColumn, Value, DbType.DateTime);
        }

        public static DbParameter ParameterAdd(IDbCommand dbCommand, string ParmName, string SourceColumn, Guid Value)
        {
            return ParameterAdd(dbCommand, ParmName, SourceColumn, Value, DbType.Guid);
        }

        public static DbParameter ParameterAdd(IDbCommand dbCommand, string ParmName, string SourceColumn, Boolean Value)
        {
            // Booleans are sent as Int16: true becomes 1 and false becomes 0.
            return ParameterAdd(dbCommand, ParmName, SourceColumn, (Value == true ? 1 : 0), DbType.Int16);
        }

        /// <summary>
        /// All typed overloads end here. The parameter is appended to the command, and the command
        /// takes no account of duplicate names.
        /// </summary>
        public static DbParameter ParameterAdd(IDbCommand dbCommand, string ParmName, string SourceColumn, object Value, DbType DataType)
        {
            DbParameter Parm = (DbParameter)dbCommand.CreateParameter();
            Parm.ParameterName = ParmName;
            Parm.SourceColumn = SourceColumn;
            Parm.DbType = DataType;
            Parm.Value = Value;
            dbCommand.Parameters.Add(Parm);
            return Parm;
        }

        public static IDbCommand sql_IDbCreateCommand(galrarix.Connection.ItemInstance itemInstance)
        {
            // CREATE IDb COMMAND THAT CAN BE INSERTED INTO DataSet/DataTable TO CREATE DYNAMIC UPDATES 
            Check(itemInstance);
            // The command is returned without CommandType or timeout set. Callers fill these in
            // and add parameters with sql_IDbParameterAdd.
            return itemInstance.idbConnection.CreateCommand();
        }

        public static DbParameter sql_IDbParameterAdd(IDbCommand dbCommand, string ParmName, string SourceColumn, object Value, DbType DataType, bool ClearParms)
        {
            // Parameter Add Function is required for Providers like Sql Server Compact PPC
            // clearParms shoud be set to True on the first parameter add of the special dbCommand provided with the SqlCreateCommand function
            if (ClearParms) dbCommand.Parameters.Clear();

            DbParameter Parm = (DbParameter)dbCommand.CreateParameter();
            Parm.ParameterName = ParmName;
            Parm.SourceColumn = SourceColumn;
            Parm.DbType = DataType;
            Parm.Value = Value;
            dbCommand.Parameters.Add(Parm);
            return Parm;

        }
        public static int sql_IDbConnectionExecuteNonQuery(IDbCommand dbCommand, string sqlCmd)
        {
            dbCommand.CommandText = sqlCmd;
            dbCommand.CommandType = CommandType.Text;
            return dbCommand.ExecuteNonQuery();  // STOP THE DATA SET TIMING OUT BY USING THE SAME DBCOMMAND WITH LARGE SQL DATATABLE DATA.
        }

        /// <summary>
        /// Close then Dispose. Any exception is discarded, so the public close helpers never throw
        /// from here.
        /// </summary>
        static void sql_IDbConnectionClose(IDbConnection conn)
        {
            try
            {
                if (conn != null)
                {
                    conn.Close();
                    conn.Dispose();
                }
            }
            catch { }
        }

        static void sql_IDataReaderClose(IDataReader dr)
        {
            try
            {
                // Readers that are already closed are skipped.
                if (dr != null && !dr.IsClosed)
                {
                    dr.Close();
                    dr.Dispose();
                }
            }
            catch { }
        }


    }
}
