/*
 * Exercises a scheduler writeback column mapping from start to end. Saved builds a mapping with
 * one item for each of the four display columns from Columns, using each of the four map types. It
 * then runs the mapping through its text form, as a stored action would. Each test follows the
 * same order of calls: Sync, PrepareRuntime, PrepareHeaderMapping against a Header, then
 * ProcessRowValues for each source row. The asserts check which target field receives which source
 * value.
 */
using galrarix.Types.Scheduler;
using galrarix.Types.Writeback;
using Xunit;

namespace galrarix.Tests
{
    // The column mapping of a scheduler writeback action, as TaskExecute.ExecuteWriteback uses it:
    // read from the _WritebackMapping parameter, synced to the display columns, prepared against
    // the source's header row, then applied to each source row.
    public class SchedulerWritebackMappingTests
    {
        /// <summary>
        /// Four display columns in a fixed order, so target field N of a row is column N. Each
        /// description is the code path without its slash plus " name". For example, "/Amount"
        /// gives "Amount name", which is the text the auto-mapping test matches on.
        /// </summary>
        static DisplayList Columns()
        {
            var list = new DisplayList();
            foreach (var code in new[] { "/Customer", "/Amount", "/Region", "/Status" })
                list.items.Add(new DisplayItem { codePath = code, description = code.Substring(1) + " name" });
            return list;
        }

        /// <summary>
        /// Source header items are coded "C1", "C2", … by position and carry the given names. The
        /// two trailing arguments are always zero here.
        /// </summary>
        static HeaderRuntimeList Header(params string[] names)
        {
            var header = new HeaderRuntimeList();
            for (int i = 0; i < names.Length; i++)
                header.items.Add(new HeaderRuntimeItem("C" + (i + 1), names[i], 0, 0));
            return header;
        }

        /// <summary>
        /// Sync first creates one mapping item per display column in column order, so items[0..3]
        /// line up with Customer, Amount, Region and Status.
        /// </summary>
        static TaskWritebackMapList Saved()
        {
            var map = new TaskWritebackMapList();
            map.Sync(Columns());
            map.items[0].MapTypeEnum = TaskWritebackMapItem.MapType.MapToColumnName;
            map.items[0].mapToColumnName = "Cust";
            map.items[1].MapTypeEnum = TaskWritebackMapItem.MapType.MapToColumnIndex;
            // The index counts from one. In the first test, index 3 picks the third source value,
            // 12.5m, from { "S", "C042", 12.5m }.
            map.items[1].mapToColumnIndex = 3;
            map.items[2].MapTypeEnum = TaskWritebackMapItem.MapType.MapList;
            map.items[2].mapToColumnName = "Area";
            // The list holds one "code=value" pair per line and has blank lines at both ends. A
            // source "S" becomes "South" and "N" becomes "North".
            map.items[2].mapList = "\nN=North\nS=South\n";
            map.items[3].MapTypeEnum = TaskWritebackMapItem.MapType.Constant;
            map.items[3].defaultValue = "Imported";
            // The action stores the mapping as text and the run reads it back.
            return new TaskWritebackMapList().SerializeStringRead(map.SerializeStringWrite());
        }

        [Fact]
        public void SourceRowIsMappedByNameIndexListAndConstant()
        {
            var map = Saved();
            // On a mapping that already holds items for these columns, Sync returns true. On a
            // fresh mapping it returns false, as the auto-mapping test shows.
            Assert.True(map.Sync(Columns()));
            map.PrepareRuntime(false);
            Assert.True(map.Active(false));
            Assert.True(map.ActiveColumnNames());
            string error = "";
            // The "NameDesc" mode must find every named source column. Here "Cust" and "Area" are
            // both in the header, so preparation succeeds and leaves error empty.
            Assert.True(map.PrepareHeaderMapping(Header("Area", "Cust", "Total"), "", false, false, "NameDesc", 0, ref error), error);

            var row = new DataRecordItem();
            // The target row needs one field per display column before ProcessRowValues fills them
            // by position.
            for (int i = 0; i < 4; i++) row.Add((object)null);
            // Trace: "Area" is source column 1, holding "S", which the list turns into "South".
            // "Cust" is column 2, holding "C042". Index 3 gives 12.5m. The constant ignores the
            // source entirely.
            map.ProcessRowValues(row, new object[] { "S", "C042", 12.5m });

            Assert.Equal("C042", row.fields[0].value);
            Assert.Equal(12.5m, row.fields[1].value);
            Assert.Equal("South", row.fields[2].value);
            Assert.Equal("Imported", row.fields[3].value);
        }

        [Fact]
        public void MissingSourceColumnFailsUnlessErrorsAreIgnored()
        {
            var map = Saved();
            map.Sync(Columns());
            map.PrepareRuntime(false);
            string error = "";
            // The header lacks "Cust", so the name-mapped column cannot be resolved. Preparation
            // fails, and the error text names the missing column.
            Assert.False(map.PrepareHeaderMapping(Header("Area", "Total"), "", false, false, "NameDesc", 0, ref error));
            Assert.Contains("Cust", error);

            error = "";
            // Under "IgnoreErrors" the same header is accepted. The unresolved column is skipped
            // rather than written.
            Assert.True(map.PrepareHeaderMapping(Header("Area", "Total"), "", false, false, "IgnoreErrors", 0, ref error));
            var row = new DataRecordItem();
            for (int i = 0; i < 4; i++) row.Add((object)"default");
            map.ProcessRowValues(row, new object[] { "N", 1m });
            // Field 0 keeps the "default" it started with, because no source value was mapped to
            // it. Region is still filled: "N" becomes "North".
            Assert.Equal("default", row.fields[0].value);
            Assert.Equal("North", row.fields[2].value);
        }

        [Fact]
        public void AutoMappingMatchesColumnsByCodeOrDescription()
        {
            var map = new TaskWritebackMapList();
            Assert.False(map.Sync(Columns()));
            map.PrepareRuntime(true);
            string error = "";
            // Auto-mapping is requested through the fourth argument. Under "NameDesc" it still
            // fails for this header.
            Assert.False(map.PrepareHeaderMapping(Header("Customer", "Amount name"), "", false, true, "NameDesc", 0, ref error));

            // The runtime is prepared again before the retry in the "Default" mode.
            map.PrepareRuntime(true);
            error = "";
            // "Customer" matches the code path of /Customer, and "Amount name" matches the
            // description of /Amount. The header has no match for Region or Status.
            Assert.True(map.PrepareHeaderMapping(Header("Customer", "Amount name"), "", false, true, "Default", 0, ref error), error);
            var row = new DataRecordItem();
            for (int i = 0; i < 4; i++) row.Add((object)null);
            map.ProcessRowValues(row, new object[] { "C1", 3m });
            Assert.Equal("C1", row.fields[0].value);
            Assert.Equal(3m, row.fields[1].value);
            // Region had no source column, so its field keeps its initial null.
            Assert.Null(row.fields[2].value);
        }
    }
}
