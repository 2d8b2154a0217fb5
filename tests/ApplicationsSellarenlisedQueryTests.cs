using System;
using Npgsql;
using Xunit;

namespace galrarix.Tests
{
    /// <summary>/mqtablerefresh and /mqdatabaserefresh from the program's start: a Sellarenlised Query table fed by a query on the SALES table, made as its editor makes it, refilled after its rows are deleted, the first time with an output override.</summary>
    [Collection("SALES engine")]
    public class ApplicationsSellarenlisedQueryTests
    {
        [Fact]
        public void TableAndDatabaseRefreshRefillTheTableFromItsQuery()
        {
            EngineQueryTests.Core();
            EngineHost.AppDirectorySet();
            var gateway = new galrarix.Gateway.Main { silentRunning = true };
            Assert.True(gateway.server.Startup(false, out string err), err);
            Assert.True(gateway.server.user.SessionCreate("ana", "s3cret-Pass", 30, out Guid session));
            // The Database window's New, then the table lookup's New with the query builder's query as the seed.
            var db = new galrarix.SellarenlisedQuery.Database.Item { code = "MQ" + Guid.NewGuid().ToString("N").Substring(0, 8), isNew = true };
            db.title = db.code;
            Assert.True(gateway.sellarenlisedQuery.DatabaseCreate(session, "", db, out err), err);
            var table = new galrarix.SellarenlisedQuery.Table.Item("MQ00042", "");
            table.dataModel.tableItem.ID = table.ID;
            table.dataModel.tableItem.code = table.code;
            table.seed.queryItem = new galrarix.Query.Command.Item(galrarix.Query.QueryMode.Detail, "", "SALES", "Sales");
            foreach (string codePath in new[] { "/Region", "/Amount", "/Sold" }) table.seed.queryItem.output.Add(new galrarix.Query.Command.OutputItem(codePath));
            Assert.True(gateway.sellarenlisedQuery.TableUpdate(session, "", db.ID, table, null, true, true, true, out err), err);
            Assert.True(gateway.sellarenlisedQuery.TableListGet(session, "", db.ID, out db, out err), err);   // as the table lookup lists it
            // An output override, as a remote caller sets it through the service (SellarenlisedQueryTableOptionsSet), for the next
            // refresh only: "null" is written as Null() and a date-time output's DATE as DateTimeRelative("DATE").
            Assert.True(gateway.sellarenlisedQuery.TableOptionsSet(session, "", db.ID, table.ID, "<_OutputOverride:Amount=null\nSold=DATE_/>", out err), err);
            string sqlTable = db.library.SqlTableNameGet(table, true, false, "");
            gateway.server.Shutdown();
            using (var conn = new NpgsqlConnection(EngineHost.ConnectionString(db.DatabaseNameGet())))
            {
                conn.Open();
                foreach (var run in new[] { Tuple.Create(new[] { "/mqtablerefresh", table.code, "database:" + db.code, "option:cleardown", "user:ana", "password:s3cret-Pass" }, 3L), Tuple.Create(new[] { "/mqdatabaserefresh", db.code, "user:ana", "password:s3cret-Pass" }, 0L) })
                {
                    new NpgsqlCommand("DELETE FROM " + sqlTable, conn).ExecuteNonQuery();
                    Assert.Equal(0, ApplicationsTests.Run(run.Item1));
                    Assert.Equal(3L, new NpgsqlCommand("SELECT COUNT(*) FROM " + sqlTable, conn).ExecuteScalar());
                    Assert.Equal(run.Item2, new NpgsqlCommand("SELECT COUNT(*) FROM " + sqlTable + " WHERE \"Amo\" IS NULL AND \"Sol\" IS NOT NULL", conn).ExecuteScalar());
                }
            }
        }

        /// <summary>/sellarenlisedquery's Delete (the gateway's DatabaseDelete) of a database whose table was just filled, so that the
        /// engine's pool holds connections to it (PostgreSQL refused the drop: "being accessed by other users"); its code is then made again.</summary>
        [Fact]
        public void DatabaseDeleteDropsARefreshedDatabaseAndItsCodeIsMadeAgain()
        {
            EngineQueryTests.Core();
            EngineHost.AppDirectorySet();
            var gateway = new galrarix.Gateway.Main { silentRunning = true };
            Assert.True(gateway.server.Startup(false, out string err), err);
            Assert.True(gateway.server.user.SessionCreate("ana", "s3cret-Pass", 30, out Guid session));
            string code = "MQ" + Guid.NewGuid().ToString("N").Substring(0, 8);
            foreach (int pass in new[] { 1, 2 })
            {
                var db = new galrarix.SellarenlisedQuery.Database.Item { code = code, title = code, isNew = true };
                Assert.True(gateway.sellarenlisedQuery.DatabaseCreate(session, "", db, out err), err);
                var table = new galrarix.SellarenlisedQuery.Table.Item("MQ00042", "");
                table.dataModel.tableItem.ID = table.ID;
                table.dataModel.tableItem.code = table.code;
                table.seed.queryItem = new galrarix.Query.Command.Item(galrarix.Query.QueryMode.Detail, "", "SALES", "Sales");
                foreach (string codePath in new[] { "/Region", "/Amount" }) table.seed.queryItem.output.Add(new galrarix.Query.Command.OutputItem(codePath));
                Assert.True(gateway.sellarenlisedQuery.TableUpdate(session, "", db.ID, table, null, true, true, true, out err), err);
                Assert.True(gateway.sellarenlisedQuery.TableListGet(session, "", db.ID, out db, out err), err);
                using (var conn = new NpgsqlConnection(EngineHost.ConnectionString(db.DatabaseNameGet())))
                {
                    conn.Open();
                    Assert.Equal(3L, new NpgsqlCommand("SELECT COUNT(*) FROM " + db.library.SqlTableNameGet(table, true, false, ""), conn).ExecuteScalar());
                }
                Assert.True(gateway.sellarenlisedQuery.DatabaseDelete(session, "", db.ID, db.code, out err), err);
                using (var admin = new NpgsqlConnection(EngineHost.ConnectionString(null)))
                {
                    admin.Open();
                    Assert.Equal(0L, new NpgsqlCommand("SELECT COUNT(*) FROM pg_database WHERE datname = @name", admin) { Parameters = { new NpgsqlParameter("name", db.DatabaseNameGet()) } }.ExecuteScalar());
                }
            }
            gateway.server.Shutdown();
        }
    }
}
