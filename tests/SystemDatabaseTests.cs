/*
 * Runs the PostgreSQL System Database install and template scripts against a newly made database
 * and checks the outcome. The table check script must fail before install and pass after it. The
 * version functions must then report at least the wanted versions. A user account written with the
 * data layer's parameter types must also read back. FreshDatabase drops and recreates the database
 * on every call, so each test starts empty.
 */
using System;
using System.Collections;
using System.Data;
using System.IO;
using galrarix.Library;
using Npgsql;
using Xunit;

namespace galrarix.Tests
{
    /// <summary>
    /// The PostgreSQL System Database scripts, run the way Server.Item.SystemDatabaseCreateTablesCheck runs them, on a
    /// fresh database of the local server that .ci/run starts (JALRANEX_PG).
    /// </summary>
    public class SystemDatabaseTests
    {
        static string ConnectionString()
        {
            // The environment variable overrides the built-in local connection.
            return Environment.GetEnvironmentVariable("JALRANEX_PG") ?? "Host=127.0.0.1;Port=5432;Database=jalranex_test;Username=jalranex;Password=jalranex";
        }

        static NpgsqlConnection FreshDatabase()
        {
            // With pooling off, a closed connection really ends at the server, so a connection
            // left by an earlier test cannot hold the database open and make DROP DATABASE fail.
            var b = new NpgsqlConnectionStringBuilder(ConnectionString()) { Pooling = false };
            using (var admin = new NpgsqlConnection(b.ConnectionString))
            {
                admin.Open();
                // Runs on the database named in the connection string, since PostgreSQL cannot
                // drop the database a session is connected to.
                new NpgsqlCommand("DROP DATABASE IF EXISTS jalranex_sysdb", admin).ExecuteNonQuery();
                new NpgsqlCommand("CREATE DATABASE jalranex_sysdb", admin).ExecuteNonQuery();
            }
            b.Database = "jalranex_sysdb";
            // The returned connection is open on the new database; callers dispose it.
            var conn = new NpgsqlConnection(b.ConnectionString);
            conn.Open();
            return conn;
        }

        static string DatabaseTemplate(string file)
        {
            string dir = Path.GetDirectoryName(typeof(SystemDatabaseTests).Assembly.Location);
            // Walks up from the test assembly's folder to the first ancestor holding a galrarix
            // folder. If none does, GetDirectoryName reaches null and Path.Combine throws.
            while (!Directory.Exists(Path.Combine(dir, "galrarix")))
                dir = Path.GetDirectoryName(dir);
            return File.ReadAllText(Path.Combine(dir, "galrarix", "Resources", "templates", "database", file));
        }

        static void Batches(NpgsqlConnection conn, string sql)
        {
            // Splits the script at its go separators; blank pieces, such as one after a final
            // separator, are skipped.
            ArrayList statements = Strings.SqlSplit(sql, "go");
            foreach (string s in statements)
                if (s.Trim().Length > 0) new NpgsqlCommand(s, conn).ExecuteNonQuery();
        }

        [Fact]
        public void InstallThenUpgradeReachesTheVersionsStartUpWants()
        {
            using (var conn = FreshDatabase())
            {
                string check = Resources.GetText("InstallSystemTablesCheckPostgreSQL.sql");
                // On an empty database the check script must fail, which is how a missing install
                // shows.
                Assert.ThrowsAny<Exception>(() => new NpgsqlCommand(check, conn).ExecuteNonQuery());

                Batches(conn, Resources.GetText("InstallSystemTablesPostgreSQL.sql"));
                new NpgsqlCommand(check, conn).ExecuteNonQuery();

                // The templates mark batch breaks as "-- GO" comments; uncommenting them lets
                // Batches split there.
                Batches(conn, DatabaseTemplate("Tables_PostgreSQL.sql").Replace("-- GO", "GO"));
                Batches(conn, DatabaseTemplate("Functions_PostgreSQL.sql").Replace("-- GO", "GO"));
                using (var r = new NpgsqlCommand("SELECT \"mdVersionTables\"() AS \"VersionTables\",\"mdVersionViews\"() AS \"VersionViews\",\"mdVersionIndexes\"() AS \"VersionIndexes\",\"mdVersionFunctions\"() AS \"VersionFunctions\",current_setting('server_version_num') AS \"ServerVersion\"", conn).ExecuteReader())
                {
                    Assert.True(r.Read());
                    // Column 0 is the tables version and column 3 the functions version; the
                    // views, indexes and server versions are read but not checked.
                    Assert.True(Data.ValInt(r.GetValue(0)) >= 1000);
                    Assert.True(Data.ValInt(r.GetValue(3)) >= 1013);
                }
            }
        }

        [Fact]
        public void UserAccountRoundTripsWithTheParameterTypesAccessSends()
        {
            using (var conn = FreshDatabase())
            {
                Batches(conn, Resources.GetText("InstallSystemTablesPostgreSQL.sql"));
                Guid id = Guid.NewGuid();
                var cmd = new NpgsqlCommand("INSERT INTO \"mdUserAccounts\" (\"ID\",\"UserName\",\"UserDescription\",\"Email\",\"WindowsUser\",\"GroupID\",\"AttributesID\",\"Disabled\",\"AdminRights\",\"Password\",\"PassChangeNextLogon\",\"PassComplexity\",\"PassMinLength\",\"PassMinAgeInDays\",\"PassHistory\",\"PassHistoryBuffer\",\"PassLastChanged\",\"LastLogon\",\"LastModified\",\"CRC\" ) VALUES ( @ID,@UserName,@UserDescription,@Email,@WindowsUser,@GroupID,@AttributesID,@Disabled,@AdminRights,@Password,@PassChangeNextLogon,@PassComplexity,@PassMinLength,@PassMinAgeInDays,@PassHistory,@PassHistoryBuffer,@PassLastChanged,@LastLogon,@LastModified,@CRC )", conn);
                // The DbTypes Access.ParameterAdd gives each overload: Guid, String, Int32, DateTime, and Int16 for bool.
                Add(cmd, "@ID", id, DbType.Guid); Add(cmd, "@UserName", "admin", DbType.String); Add(cmd, "@UserDescription", "", DbType.String);
                Add(cmd, "@Email", "", DbType.String); Add(cmd, "@WindowsUser", "", DbType.String); Add(cmd, "@GroupID", Guid.NewGuid(), DbType.Guid);
                Add(cmd, "@AttributesID", Guid.Empty, DbType.Guid); Add(cmd, "@Disabled", 0, DbType.Int16); Add(cmd, "@AdminRights", 1, DbType.Int16);
                Add(cmd, "@Password", "x", DbType.String); Add(cmd, "@PassChangeNextLogon", 0, DbType.Int16); Add(cmd, "@PassComplexity", 1, DbType.Int16);
                Add(cmd, "@PassMinLength", 8, DbType.Int32); Add(cmd, "@PassMinAgeInDays", 0, DbType.Int32); Add(cmd, "@PassHistory", 3, DbType.Int32);
                Add(cmd, "@PassHistoryBuffer", "</pU>", DbType.String); Add(cmd, "@PassLastChanged", DateTime.UtcNow, DbType.DateTime);
                Add(cmd, "@LastLogon", DateTime.UtcNow, DbType.DateTime); Add(cmd, "@LastModified", DateTime.UtcNow, DbType.DateTime); Add(cmd, "@CRC", "c", DbType.String);
                cmd.ExecuteNonQuery();

                var find = new NpgsqlCommand("SELECT \"ID\",\"AdminRights\",\"PassMinLength\",\"LastModified\" FROM \"mdUserAccounts\" WHERE \"ID\"=@ID", conn);
                Add(find, "@ID", id, DbType.Guid);
                using (var r = find.ExecuteReader())
                {
                    Assert.True(r.Read());
                    // Parsing the text form makes the check hold whether the provider returns a
                    // Guid or a string.
                    Assert.Equal(id, new Guid(r.GetValue(0).ToString()));
                    // AdminRights was sent as Int16 1 and must come back as 1.
                    Assert.Equal(1, Convert.ToInt16(r.GetValue(1)));
                    Assert.Equal(8, Convert.ToInt32(r.GetValue(2)));
                    // Only checks that LastModified converts to a DateTime.
                    Convert.ToDateTime(r.GetValue(3));
                }
            }
        }

        /// <summary>
        /// Builds the parameter through IDbCommand with an explicit DbType, so the provider maps it
        /// as that type rather than from the value's own type.
        /// </summary>
        static void Add(IDbCommand cmd, string name, object value, DbType type)
        {
            var p = cmd.CreateParameter();
            p.ParameterName = name;
            p.DbType = type;
            p.Value = value;
            cmd.Parameters.Add(p);
        }
    }
}
