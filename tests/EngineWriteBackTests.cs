using System;
using System.Linq;
using galrarix.Types.Writeback;
using Npgsql;
using Xunit;

namespace galrarix.Tests
{
    /// <summary>Edited rows written back to the product's PostgreSQL table through WriteBack.Generic, as List.Sync does it (issue 9).</summary>
    public class EngineWriteBackTests
    {
        static DataRecordItem Row(params object[] values)
        {
            var row = new DataRecordItem();
            foreach (object v in values) row.Add(v);
            return row;
        }

        [Fact]
        public void WriteBack_UpdatesAndInsertsTheValidRows_RejectsTheBadOne_AndKeepsHistory()
        {
            var core = EngineQueryTests.Core();
            // History level as the product's writeback settings page saves it.
            Assert.True(core.server.settings.Update("Writeback.History.SALES.Mode", "Everything", false, true));
            var writeBack = new galrarix.WriteBack.Generic(core);
            var query = new galrarix.Query.Command.Item(galrarix.Query.QueryMode.Detail, "SALES", "Targets");
            Assert.True(writeBack.GetDisplayList(EngineQueryTests.Session, query, out DisplayList display));

            var data = new DataList(display);
            data.records.Add(Row("North", "150"));
            data.records.Add(Row("West", "75"));
            data.records.Add(Row("East", "lots"));
            data.options.other = "<SkipErrorsAndCommit/>";
            Assert.False(writeBack.Execute(EngineQueryTests.Session, data, out StatusList status));
            string dbg = display.sqlRowCommit + "\n---\n" + string.Join("\n", status.items.Select(i => i.category + "|" + i.rowIndex + "|" + i.colIndex + "|" + i.description)) + "\nitems=" + string.Join(",", display.items.Select(d => d.codePath + ":" + d.visible + ":" + d.isUnique)) + " opts=" + display.options.Count + " aff=" + status.recordsAffected;
            Assert.True(false, dbg);
            Assert.Equal(new[] { false, false, true }, data.records.Select(r => r.hasError).ToArray());
            Assert.Contains("lots", string.Join(" ", status.items.Select(i => i.description)));
            Assert.Equal(2, status.recordsAffected);

            using (var conn = new NpgsqlConnection(EngineHost.ConnectionString("jalranex_engine_query")))
            {
                conn.Open();
                var rows = new NpgsqlCommand("SELECT region || '=' || target FROM targets ORDER BY region", conn).ExecuteReader();
                Assert.Equal(new[] { "North=150", "West=75" }, Enumerable.Range(0, 3).Select(_ => rows.Read() ? rows.GetString(0) : null).Where(v => v != null).ToArray());
            }
            // The history row in the System Database: product, table, status 9 (errors), 3 rows sent, 2 written (negative on error).
            using (var conn = new NpgsqlConnection(EngineHost.ConnectionString("jalranex_engine_qsys")))
            {
                conn.Open();
                var h = new NpgsqlCommand("SELECT \"LineCategory\", \"LineName\", \"ReverseSign\", \"FutureNum1\", \"FutureNum2\" FROM \"mdReportRows\" WHERE \"ID\" = " + status.historyId, conn).ExecuteReader();
                Assert.True(h.Read());
                Assert.Equal(new object[] { "SALES", "Targets", 9, 3, -2 }, new object[] { h.GetString(0), h.GetString(1), Convert.ToInt32(h[2]), Convert.ToInt32(h[3]), Convert.ToInt32(h[4]) });
            }
        }
    }
}
