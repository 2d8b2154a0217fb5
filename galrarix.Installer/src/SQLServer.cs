/*
 * Runs single T-SQL statements against a SQL Server instance and probes WMI to tell whether a
 * given SQL Server service is installed. Both execute methods build a connection string from the
 * server name and either integrated security or a user ID and password. Each then opens a fresh
 * connection, switches to the requested database, runs the text command and closes the connection
 * in the finally block. Any error reaches the caller, which decides how to report it.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Management;

namespace galrarix.Installer
{
    class SQLServer
    {
        /// <summary>
        /// Returns true whenever the statement ran. Failures arrive as exceptions and are never
        /// reported as false.
        /// </summary>
        public static bool ExecuteSqlNonQuery (string useDatabase, string Sql, string DataSource, bool IntegratedSec, string username, string password)
        {
            SqlConnection conn = null;
            try
            {
                conn = new SqlConnection();
                SqlConnectionStringBuilder cnString = new SqlConnectionStringBuilder();

                cnString.DataSource = DataSource;
                if (IntegratedSec)
                {
                    // integrated sec. Don't store username or password
                    cnString.IntegratedSecurity = true;
                }
                else
                {
                    // SQL authentication puts the given user ID and password into the connection
                    // string as they are.
                    cnString.IntegratedSecurity = false;
                    cnString.UserID = username;
                    cnString.Password = password;
                }
                conn.ConnectionString = cnString.ConnectionString;
                conn.Open();
                // The connection first opens on the login's default database, so the target
                // database is selected before the command runs.
                conn.ChangeDatabase(useDatabase);
                SqlCommand cm = conn.CreateCommand();
                cm.CommandText = Sql;
                cm.CommandType = CommandType.Text;
                cm.ExecuteNonQuery();
                return true;
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            { conn.Close(); }
        }
        /// <summary>
        /// Returns the first column of the first row. For the count queries the form sends, that
        /// value is an int which the caller unboxes.
        /// </summary>
        public static object ExecuteSqlScaler(string useDatabase, string Sql, string DataSource, bool IntegratedSec, string username, string password)
        {
            SqlConnection conn = null;
            try
            {
                conn = new SqlConnection();
                SqlConnectionStringBuilder cnString = new SqlConnectionStringBuilder();

                cnString.DataSource = DataSource;
                if (IntegratedSec)
                {
                    // integrated sec. Don't store username or password
                    cnString.IntegratedSecurity = true;
                }
                else
                {
                    cnString.IntegratedSecurity = false;
                    cnString.UserID = username;
                    cnString.Password = password;
                }
                conn.ConnectionString = cnString.ConnectionString;
                conn.Open();
                conn.ChangeDatabase(useDatabase);
                SqlCommand cm = conn.CreateCommand();
                cm.CommandText = Sql;
                cm.CommandType = CommandType.Text;
                return (cm.ExecuteScalar());
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                conn.Close();
            }
        }
        //---------------------------------------------- SQLEXPRESS ----------------------------------------------------------
        public static bool isSQLServerInstalled()
        {
            // MSSQLSERVER is the service name of a default instance. A named instance uses MSSQL$
            // plus the instance name, as in the method below.
            return isSQLInstalled("MSSQLSERVER");
        }
        public static bool isSQLExpressInstalled()
        {
            return isSQLInstalled("MSSQL$SQLEXPRESS");
        }
        /// <summary>
        /// Counts matching service properties in two WMI namespaces and reports true if either
        /// namespace returns any. A namespace that is absent or fails to query adds nothing, so the
        /// method returns false instead of throwing when neither one is available.
        /// </summary>
        public static bool isSQLInstalled(string instance)
        {
            int _iCount = 0;
            try
            {
                ManagementObjectSearcher _query = new ManagementObjectSearcher(@"root\Microsoft\SqlServer\ComputerManagement10",
                @"select * from SqlServiceAdvancedProperty where SQLServiceType = 1 and ServiceName = '"
                + instance + @"' and (PropertyName = 'SKUNAME' or PropertyName = 'SPLEVEL')");
                _iCount = _query.Get().Count;
            }
            catch
            {
                _iCount = 0;
            }
            try
            {
                ManagementObjectSearcher _query = new ManagementObjectSearcher(@"root\Microsoft\SqlServer\ComputerManagement",
                @"select * from SqlServiceAdvancedProperty where SQLServiceType = 1 and ServiceName = '"
                + instance + @"' and (PropertyName = 'SKUNAME' or PropertyName = 'SPLEVEL')");
                // Adds to the first count, so a match in either namespace is enough.
                _iCount = _iCount + _query.Get().Count;
            }
            catch 
            {
            }
            if (_iCount == 0)
            { return false;}
            else
            {return true;}
        }
    }
}
