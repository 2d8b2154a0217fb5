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
            // refresh only: "null" is written as Null() and a date-time output's DATE as DateTimeRelative("DATE") (issue 42).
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
    }
}
