using System.Linq;
using System.Windows.Forms;
using galrarix.Query;
using galrarix.Query.Command;
using Xunit;

namespace galrarix.Tests
{
    /// <summary>
    /// The Excel add-in in the stand-in host: Query In Cache lists the queries of the recalc cache, Run Tasks runs a
    /// task row on this workbook, and the Splitter pane lists a split and remakes its sheets.
    /// </summary>
    public class XLAddinCacheTests
    {
        [Fact]
        public void QueryInCache_WithTheRecalcCacheOn_ListsTheCachedQueries()
        {
            var app = XLAddinTests.Host();
            var query = new galrarix.Query.Command.Item(QueryMode.Detail, "", "SALES", "Sales");
            query.output.Add(new OutputItem("/Region"));
            XLAddinTests.Store(app, "CachedRegion", query);
            var sheet = app.ActiveWorkbook.Worksheets.Add();
            sheet.Activate();
            if (!galrarix.XLAddin.MyRibbon.GetUseRecalcCache()) app.Loader.ClickRibbon("mdUseRecalcCache2");
            sheet.get_Range("A1").Formula = "=mdValue(\"CachedRegion\")";

            // The window is modal: read its list while it is open.
            string[] listed = null;
            var timer = new Timer { Interval = 200 };
            timer.Tick += (s, e) =>
            {
                var window = Application.OpenForms.OfType<galrarix.XLAddin.Forms.WorkbookCacheUI>().FirstOrDefault();
                if (window == null) return;
                timer.Stop();
                listed = window.Controls.OfType<ListBox>().Single().Items.Cast<string>().ToArray();
                window.Close();
            };
            timer.Start();
            app.Loader.ClickRibbon("mdQIC2");
            app.Run("mdCacheClearWorkbook");
            app.Loader.ClickRibbon("mdUseRecalcCache2");
            Assert.Single(listed, k => k.Contains(":CachedRegion:"));
        }

        [Fact]
        public void RunTasks_OnAMadeTaskTableWithABlankFilename_RunsTheRowsWritebackOnThisWorkbook()
        {
            var app = XLAddinTests.Host();
            var input = app.ActiveWorkbook.Worksheets.Add();
            input.Name = "Input";
            input.get_Range("A1").Value = "Alpine"; input.get_Range("B1").Value = 410;
            input.get_Range("A2").Value = "Fjord"; input.get_Range("B2").Value = 65;
            var wb = new galrarix.XLAddin.Types.Writeback { ProductCode = "SALES", Table = "Targets" };
            wb.ColumnBindings.Add(new galrarix.XLAddin.Types.WriteBackColumnBinding { fieldCode = "/Region", bindingReference = new galrarix.XLAddin.Types.Reference("=$A$1:$A$2", true) });
            wb.ColumnBindings.Add(new galrarix.XLAddin.Types.WriteBackColumnBinding { fieldCode = "/Target", bindingReference = new galrarix.XLAddin.Types.Reference("=$B$1:$B$2") });
            typeof(galrarix.XLAddin.Functions).Assembly.GetType("galrarix.XLAddin.WritebackHelper").GetMethod("Serialise").Invoke(null, new object[] { XLAddinTests.Book(app).Storage, "Targets", wb });

            // Run Tasks Make Table at D10: headers, one row (Filename left blank) and its Run Tasks button.
            var tasks = app.ActiveWorkbook.Worksheets.Add();
            tasks.Activate();
            tasks.get_Range("D10").Select();
            app.Loader.ClickRibbon("mdRunTasksMakeTable");
            tasks.get_Range("E11").Value = "Input"; tasks.get_Range("F11").Value = "Targets"; tasks.get_Range("G11").Value = true;
            app.ClickShape(tasks.Shapes.Item(tasks.ListObjects.get_Item(1).Name));

            Assert.Equal(true, tasks.get_Range("I11").Value);
            using (var conn = new Npgsql.NpgsqlConnection(EngineHost.ConnectionString("jalranex_xl_sales")))
            {
                conn.Open();
                var saved = new Npgsql.NpgsqlCommand("SELECT string_agg(region || '=' || target, ',' ORDER BY region) FROM targets WHERE region IN ('Alpine', 'Fjord')", conn).ExecuteScalar();
                new Npgsql.NpgsqlCommand("DELETE FROM targets WHERE region IN ('Alpine', 'Fjord')", conn).ExecuteNonQuery();   // the host's other tests share the table
                Assert.Equal("Alpine=410,Fjord=65", saved);
            }
        }

        [Fact]
        public void Splitter_AfterASplitSheetFormula_ListsTheSplit_AndRefreshRemakesItsSheets()
        {
            var app = XLAddinTests.Host();
            var sheet = app.ActiveWorkbook.Worksheets.Add();
            sheet.Activate();
            sheet.get_Range("A1").Value = "Alpine"; sheet.get_Range("A2").Value = "Coast"; sheet.get_Range("A3").Value = "Delta";
            sheet.get_Range("C1").Formula = "=mdSplitSheet(\"RegionSplit\",A1:A3,\"Alpine sheet,Coast sheet,Delta sheet\",B1,\"Green\",0)";
            app.Loader.ClickRibbon("mdSlicer");
            var panes = (System.Collections.IDictionary)typeof(galrarix.XLAddin.Functions).Assembly.GetType("galrarix.XLAddin.CTPManager").GetField("SlicerCPTs", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).GetValue(null);
            var pane = (Control)panes.Values.Cast<ExcelDna.Integration.CustomUI.CustomTaskPane>().Single().ContentControl;
            Assert.Contains("RegionSplit", pane.Controls.OfType<ListBox>().Single().Items.Cast<object>());   // the host's other tests split sheets of this workbook too

            // Refresh on the split sheet makes its sheets again: a changed one and a deleted one come back as split.
            app.ActiveWorkbook.Worksheets.Item("Coast sheet").get_Range("B1").Value = "changed";
            app.ActiveWorkbook.Worksheets.Item("Delta sheet").Delete();
            sheet.Activate();
            pane.Controls.OfType<Button>().Single().PerformClick();
            Assert.Equal("Coast", app.ActiveWorkbook.Worksheets.Item("Coast sheet").get_Range("B1").Value);
            Assert.Equal("Delta", app.ActiveWorkbook.Worksheets.Item("Delta sheet").get_Range("B1").Value);
            Assert.Contains("RegionSplit", pane.Controls.OfType<ListBox>().Single().Items.Cast<object>());   // the host's other tests split sheets of this workbook too
        }
    }
}
