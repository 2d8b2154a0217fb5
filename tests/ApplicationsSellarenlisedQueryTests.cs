using System;
using Npgsql;
using Xunit;

namespace galrarix.Tests
{
    /// <summary>/mqtablerefresh and /mqdatabaserefresh from the program's start: a Sellarenlised Query table fed by a query on the SALES table, made as its editor makes it, refilled after its rows are deleted.</summary>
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
            table.seed.queryItem.output.Add(new galrarix.Query.Command.OutputItem("/Region"));
            Assert.True(gateway.sellarenlisedQuery.TableUpdate(session, "", db.ID, table, null, true, true, true, out err), err);
            Assert.True(gateway.sellarenlisedQuery.TableListGet(session, "", db.ID, out db, out err), err);   // as the table lookup lists it
            string sqlTable = db.library.SqlTableNameGet(table, true, false, "");
            gateway.server.Shutdown();
            using (var conn = new NpgsqlConnection(EngineHost.ConnectionString(db.DatabaseNameGet())))
            {
                conn.Open();
                foreach (string[] args in new[] { new[] { "/mqtablerefresh", table.code, "database:" + db.code, "option:cleardown", "user:ana", "password:s3cret-Pass" }, new[] { "/mqdatabaserefresh", db.code, "user:ana", "password:s3cret-Pass" } })
                {
                    new NpgsqlCommand("DELETE FROM " + sqlTable, conn).ExecuteNonQuery();
                    Assert.Equal(0, ApplicationsTests.Run(args));
                    Assert.Equal(3L, new NpgsqlCommand("SELECT COUNT(*) FROM " + sqlTable, conn).ExecuteScalar());
                }
            }
        }
    }
}
