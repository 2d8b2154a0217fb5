using System;
using System.Linq;
using galrarix.Types.Writeback;
using Npgsql;
using Xunit;

namespace galrarix.Tests
{
    /// <summary>Edited rows written back to the product's PostgreSQL table through WriteBack.Generic, as List.Sync does it.</summary>
    [Collection("SALES engine")]   // shares EngineQueryTests.Core()
    public class EngineWriteBackTests
    {
        static DataRecordItem Row(params object[] values)
        {
            var row = new DataRecordItem();
            foreach (object v in values) row.Add(v);
            return row;
        }

        [Fact]
        public void WriteBack_AFieldTheFormDidNotPost_UpdatesTheRowOnPostgreSql()
        {
            var writeBack = new galrarix.WriteBack.Generic(EngineQueryTests.Core());
            Assert.True(writeBack.GetDisplayList(EngineQueryTests.Session, new galrarix.Query.Command.Item(galrarix.Query.QueryMode.Detail, "SALES", "Targets"), out DisplayList display));
            var data = new DataList(display);
            data.records.Add(Row("North", "<!!>"));   // "<!!>": a field the entry form did not post (018 Library.EntryDetails.cs), so update only
            Assert.True(writeBack.Execute(EngineQueryTests.Session, data, out StatusList status), status.errorMessageGeneral);
        }

        [Fact]
        public void WriteBack_UpdatesAndInsertsTheValidRows_SkipsTheRejectedOne_AndKeepsHistory()
        {
            var core = EngineQueryTests.Core();
            // History level as the product's writeback settings page saves it.
            Assert.True(core.server.settings.Update("Writeback.History.SALES.Mode", "Everything", false, true));
            var writeBack = new galrarix.WriteBack.Generic(core);
            var query = new galrarix.Query.Command.Item(galrarix.Query.QueryMode.Detail, "SALES", "Targets");
            Assert.True(writeBack.GetDisplayList(EngineQueryTests.Session, query, out DisplayList display));

            var data = new DataList(display);
            data.records.Add(Row("North", "150"));   // existing key: updated
            data.records.Add(Row("West", "75"));     // new key: inserted
            data.records.Add(Row("East", "lots"));   // not a number: rejected
            data.records.Add(Row("The \"Hub\"", "5"));   // its quotes reach the validation expression as Chr(34): inserted
            data.options.other = "<SkipErrorsAndCommit/>";
            Assert.False(writeBack.Execute(EngineQueryTests.Session, data, out StatusList status));
            Assert.Equal(new[] { false, false, true, false }, data.records.Select(r => r.hasError).ToArray());
            Assert.Equal(2, status.items.Single().rowIndex);
            Assert.Contains("lots", status.items[0].description);
            Assert.Equal(3, status.recordsAffected);

            using (var conn = new NpgsqlConnection(EngineHost.ConnectionString("jalranex_engine_query")))
            {
                conn.Open();
                Assert.Equal("North=150,The \"Hub\"=5,West=75", new NpgsqlCommand("SELECT string_agg(region || '=' || target, ',' ORDER BY region) FROM targets", conn).ExecuteScalar());
            }
            // The history row in the System Database: product, table, status 9 (errors), 4 rows sent, 3 written (negative on error).
            using (var conn = new NpgsqlConnection(EngineHost.ConnectionString("jalranex_engine_qsys")))
            {
                conn.Open();
                var h = new NpgsqlCommand("SELECT \"LineCategory\", \"LineName\", \"ReverseSign\", \"FutureNum1\", \"FutureNum2\" FROM \"mdReportRows\" WHERE \"ID\" = " + status.historyId, conn).ExecuteReader();
                Assert.True(h.Read());
                Assert.Equal(new object[] { "SALES", "Targets", 9, 4, -3 }, new object[] { h.GetString(0), h.GetString(1), Convert.ToInt32(h[2]), Convert.ToInt32(h[3]), Convert.ToInt32(h[4]) });
            }
        }
    }
}
