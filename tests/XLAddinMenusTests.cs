using System;
using System.Linq;
using System.Windows.Forms;
using galrarix.Query;
using galrarix.Query.Command;
using Xunit;

namespace galrarix.Tests
{
    /// <summary>
    /// The add-in's pop-up menus: the drilldown menu of a value cell and the table menu of a table cell hold all their
    /// items under Mono, and their items run as the host runs an item's OnAction.
    /// </summary>
    public class XLAddinMenusTests
    {
        static string[] Items(string bar, out string[] actions)
        {
            var controls = ExcelDna.Integration.CustomUI.ExcelCommandBarUtil.GetCommandBars()[bar].Controls;
            actions = Enumerable.Range(1, controls.Count()).Select(i => controls[i].OnAction).ToArray();
            return Enumerable.Range(1, controls.Count()).Select(i => controls[i].Caption).ToArray();
        }

        static string[] Texts(object values)
        {
            return ((values as object[,])?.Cast<object>() ?? new object[0]).Select(v => Convert.ToString(v, System.Globalization.CultureInfo.InvariantCulture).Trim()).ToArray();
        }

        static void Until(Func<bool> done)
        {
            for (int i = 0; i < 300 && !done(); i++) { Application.DoEvents(); System.Threading.Thread.Sleep(50); }
        }

        static void Sql(string sql)
        {
            using (var conn = new Npgsql.NpgsqlConnection(EngineHost.ConnectionString("jalranex_xl_sales")))
            {
                conn.Open();
                new Npgsql.NpgsqlCommand(sql, conn).ExecuteNonQuery();
            }
        }

        [Fact]
        public void DrilldownAndTableMenus_HoldAllTheirItems_WhichDrillThroughAndDetach()
        {
            var app = XLAddinTests.Host();
            Sql("INSERT INTO sales VALUES ('Alpine', 310.75), ('Alpine', 12.00)");
            try
            {
                // A value of Alpine's amount with a drill-through to its rows, and a table of the rows with annotations.
                var rows = new galrarix.Query.Command.Item(QueryMode.Detail, "", "SALES", "Sales");
                rows.output.Add(new OutputItem("/Region"));
                rows.output.Add(new OutputItem("/Amount"));
                rows.filter.Add(new FilterItem("/Region", FilterOperator.Equal, "{@Region}"));
                var amount = new galrarix.Query.Command.Item(QueryMode.Summary, "", "SALES", "Sales");
                amount.output.Add(new OutputItem("/Amount") { function = OutputFunction.Sum });
                amount.filter.Add(new FilterItem("/Region", FilterOperator.Equal, "Alpine") { name = "Region" });
                amount.drill = new Drill();
                amount.drill.Add(new DrillItem(rows, DrillItem.Category.None, DrillItem.ContentType.Query, "ALPINE", "Alpine rows"));
                XLAddinTests.Store(app, "AlpineAmount", amount);
                var table = new galrarix.Query.Command.Item(QueryMode.Detail, "", "SALES", "Sales");
                table.output.Add(new OutputItem("/Region"));
                table.output.Add(new OutputItem("/Amount"));
                table.filter.Add(new FilterItem("/Region", FilterOperator.Equal, "Alpine"));
                table.annotate = "<Mode>ReportLevel</Mode><UCode>ALPINE</UCode>";
                XLAddinTests.Store(app, "AlpineRows", table);

                var sheet = app.ActiveWorkbook.Worksheets.Add();
                sheet.Activate();
                sheet.get_Range("A1").Formula = "=mdValue(\"AlpineAmount\")";
                Assert.Equal(322.75, Convert.ToDouble(sheet.get_Range("A1").Value));
                sheet.get_Range("A1").Select();
                app.Loader.ClickRibbon("mdDrilldown");
                Assert.Equal(new[] { "Alpine rows", "Alpine rows [To Sheet]", "Drilldown - Details", "Drilldown - Summary" }, Items("DrilldownCommandBar", out string[] drill));

                // Its drill-through: the rows in a window, then on a new sheet.
                app.Loader.Run(drill[0]);
                var window = Application.OpenForms.OfType<galrarix.Windows.Query.QueryPreviewSplit>().Single();
                Until(() => window.Controls.Find("lbStatus", true)[0].Text.EndsWith(" rows"));
                var grid = (DataGridView)window.Controls.Find("gridPreview", true)[0];
                Assert.Equal(new[] { "Alpine 12.00", "Alpine 310.75" }, grid.Rows.Cast<DataGridViewRow>().Select(r => string.Join(" ", r.Cells.Cast<DataGridViewCell>().Select(c => c.Value))));
                window.Close();
                System.Threading.Thread.Sleep(250);   // the add-in drops a second drill within 200 ms as a double click's second call
                app.Loader.Run(drill[1]);
                // The add-in builds that sheet on a thread of its own: its rows are read once they are in.
                Func<string[]> drilled = () => { try { return app.ActiveSheet.Name == "Alpine rows" ? Texts(app.ActiveSheet.UsedRange.Value) : new string[0]; } catch (InvalidOperationException) { return new string[0]; } };
                Until(() => drilled().Contains("310.75"));
                Assert.Equal(new[] { "Alpine", "12", "Alpine", "310.75" }, drilled().Where(v => v == "Alpine" || char.IsDigit(v.FirstOrDefault())));

                // The table menu of a double-clicked table cell; its Detach, answered Yes, leaves the table's values without their formula.
                sheet.Activate();
                sheet.get_Range("D2").Formula = "=mdTable(\"AlpineRows\",\"AlpineTable\")";
                sheet.get_Range("E4").Select();
                app.DoubleClick();
                Assert.Equal(new[] { "Edit Query", "Annotations", "Drilldown - Summary", "Drilldown - Detailed", "Detach Table Formula" }, Items("TableQueryCommandBar", out string[] tableActions));
                var yes = new Timer { Interval = 300 };
                yes.Tick += (s, e) =>
                {
                    foreach (Form box in Application.OpenForms.Cast<Form>().Where(f => f.Text == "Detach Jalranex Formulas").ToArray())
                        box.BeginInvoke((Action)box.Controls.OfType<Button>().Single(b => b.Text.Replace("&", "") == "Yes").PerformClick);
                };
                yes.Start();
                app.Loader.Run(tableActions[4]);
                yes.Stop();
                Assert.Equal("", sheet.get_Range("D2").Formula);
                Assert.Equal(new[] { "Alpine", "12", "Alpine", "310.75" }, Texts(sheet.ListObjects.get_Item("AlpineTable").DataBodyRange.Value));
            }
            finally
            {
                Sql("DELETE FROM sales WHERE region = 'Alpine'");
            }
        }
    }
}
