using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using galrarix.Query;
using galrarix.Query.Command;
using Xunit;

namespace galrarix.Tests
{
    /// <summary>
    /// Add-in jobs that validate a query at the product's level before a table is chosen (the WriteBack window's Table
    /// button, the Datamodel Table Export) and the drills on a value cell (Drilldown - Details and - Summary), in the stand-in host.
    /// </summary>
    public class XLAddinQueryTests
    {
        // Runs open (which shows modal windows) while a timer hands each new modal window to the next step, as a user answers them.
        static void Dialogs(Action open, params Action<Form>[] steps)
        {
            int step = 0, ticks = 0;
            Form last = null;
            Exception failed = null;
            var timer = new Timer { Interval = 300 };
            timer.Tick += (sender, e) =>
            {
                Form dialog = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Visible && f.Modal);
                if (dialog == null) return;
                if (dialog == last) { if (++ticks > 60) dialog.Close(); return; }
                ticks = 0;
                last = dialog;
                if (step == steps.Length || failed != null) { dialog.Close(); return; }
                try { steps[step++](dialog); }
                catch (Exception ex) { failed = ex; dialog.Close(); }
            };
            timer.Start();
            open();
            timer.Stop();
            if (failed != null) throw new Exception("step " + step, failed);
        }

        static T Find<T>(Control parent, string name) where T : Control
        {
            return (T)parent.Controls.Find(name, true)[0];
        }

        static void Click(Form form, string button)
        {
            var control = Find<Button>(form, button);
            form.BeginInvoke((Action)control.PerformClick);
        }

        static void Pick(Form lookup, string tree, string text)
        {
            var view = Find<TreeView>(lookup, tree);
            view.SelectedNode = Nodes(view.Nodes).First(n => n.Text.Contains(text));
            Click(lookup, "btOK");
        }

        static IEnumerable<TreeNode> Nodes(TreeNodeCollection nodes)
        {
            foreach (TreeNode node in nodes) { yield return node; foreach (TreeNode child in Nodes(node.Nodes)) yield return child; }
        }

        // The Table button validates at the product's level (no table yet) and lists SALES's tables; Targets chosen,
        // /Region and /Target bound to the sheet's two rows, Execute writes both rows.
        [Fact]
        public void WriteBack_TableButtonListsTheProductsTables_AndExecuteWritesTheBoundRows()
        {
            var app = XLAddinTests.Host();
            var sheet = app.ActiveWorkbook.Worksheets.Add();
            sheet.Activate();
            sheet.get_Range("A1").Value = "Alpine"; sheet.get_Range("B1").Value = 400;
            sheet.get_Range("A2").Value = "Fjord"; sheet.get_Range("B2").Value = 60;
            app.Loader.ClickRibbon("mdWriteback");
            var writeBack = Application.OpenForms.OfType<galrarix.XLAddin.Forms.WriteBack>().Single();
            var tables = new List<string>();
            Dialogs(Find<Button>(writeBack, "btnProduct").PerformClick, product => Pick(product, "tvProducts", "SALES"));
            Dialogs(Find<Button>(writeBack, "btnTable").PerformClick, table =>
            {
                tables.AddRange(Nodes(Find<TreeView>(table, "tvTables").Nodes).Select(n => n.Text));
                Pick(table, "tvTables", "Targets");
            });
            Assert.Equal(new[] { "Sales", "Shipments", "Targets" }, tables.OrderBy(t => t));

            var fields = Find<PropertyGrid>(writeBack, "pgFields");
            foreach (var bind in new[] { new[] { "Region", "A1:A2" }, new[] { "Target", "B1:B2" } })
            {
                // The grid's rows as they are now, after the binding before (a user's view of the grid).
                GridItem root = fields.SelectedGridItem;
                while (root.Parent != null) root = root.Parent;
                var items = new List<GridItem>();
                Action<GridItem> walk = null;
                walk = g => { items.Add(g); foreach (GridItem c in g.GridItems) walk(c); };
                walk(root);
                fields.SelectedGridItem = items.First(g => g.PropertyDescriptor != null && g.PropertyDescriptor.Name.TrimStart('/') == bind[0]);
                writeBack.ActiveControl = fields;
                sheet.get_Range(bind[1]).Select();
                Dialogs(((ToolStripMenuItem)fields.ContextMenuStrip.Items["useSelectRangeToolStripMenuItem"]).PerformClick);
            }
            Dialogs(Find<Button>(writeBack, "btnValidatePost").PerformClick);
            // Closed unnamed: Yes to closing without saving.
            Dialogs(writeBack.Close, box => box.BeginInvoke((Action)box.Controls.OfType<Button>().First(b => b.Text.Replace("&", "") == "Yes").PerformClick));
            using (var conn = new Npgsql.NpgsqlConnection(EngineHost.ConnectionString("jalranex_xl_sales")))
            {
                conn.Open();
                Assert.Equal("Alpine=400,Fjord=60", new Npgsql.NpgsqlCommand("SELECT string_agg(region || '=' || target, ',' ORDER BY region) FROM targets WHERE region IN ('Alpine', 'Fjord')", conn).ExecuteScalar());
                new Npgsql.NpgsqlCommand("DELETE FROM targets WHERE region IN ('Alpine', 'Fjord')", conn).ExecuteNonQuery();
            }
        }

        // Other > Datamodel Table Export, SALES chosen, then its Sales table: the table's rows on a sheet.
        [Fact]
        public void DatamodelTableExport_OfTheSalesTable_PutsItsRowsOnASheet()
        {
            var app = XLAddinTests.Host();
            Dialogs(() => app.Loader.ClickRibbon("mdDatamodelTableExportUI"),
                product => Pick(product, "tvProducts", "SALES"),
                table =>
                {
                    Nodes(Find<TreeView>(table, "tvTables").Nodes).First(n => n.Text == "Sales").Checked = true;
                    Click(table, "btOK");
                });
            var values = ((object[,])app.ActiveWorkbook.Worksheets.Item("Sales").UsedRange.Value).Cast<object>().Select(v => Convert.ToString(v).Trim()).ToList();
            Assert.Equal("120.5", values[values.IndexOf("North") + 1]);
            Assert.Equal("80", values[values.IndexOf("South") + 1]);
        }

        // Runs a drill macro on the active cell: the drill window's outputs counted, OK, the rows the explorer then shows.
        static List<string> Drill(Excel.Application app, string macro)
        {
            var rows = new List<string>();
            Dialogs(() => app.Run(macro),
                drill =>
                {
                    rows.Add(Find<DataGridView>(drill, "gridOutput").Rows.Count + " outputs");
                    Click(drill, "btFinish");
                },
                preview =>
                {
                    // The explorer fills its grid in Shown after a DoEvents, inside which Mono can run this tick (its preview
                    // is disabled until then): the rows are read once the fill is over, as a user sees them.
                    var wait = new Timer { Interval = 100 };
                    wait.Tick += (sender, e) =>
                    {
                        if (!Find<Control>(preview, "queryPreview1").Enabled) return;
                        wait.Stop();
                        foreach (DataGridViewRow row in Find<DataGridView>(preview, "gridPreview").Rows)
                            rows.Add(string.Join(" ", row.Cells.Cast<DataGridViewCell>().Select(c => Convert.ToString(c.Value).Trim())));
                        preview.Close();
                    };
                    wait.Start();
                });
            return rows;
        }

        // On a value cell (the sum of two amounts), Drilldown - Details opens the drill window with the cell query's
        // output and OK shows the rows behind the value; Drilldown - Summary keeps the sum (the engine's summary mode): one row.
        [Fact]
        public void Drilldown_OnAValueCell_DetailsShowsTheRowsBehindTheValue_SummaryItsSum()
        {
            var app = XLAddinTests.Host();
            var query = new galrarix.Query.Command.Item(QueryMode.Summary, "", "SALES", "Sales");
            query.output.Add(new OutputItem("/Amount", OutputFunction.Sum));
            query.filter.Add(new FilterItem("/Amount", FilterOperator.Greater, "50"));
            XLAddinTests.Store(app, "BigAmounts", query);
            var sheet = app.ActiveWorkbook.Worksheets.Add();
            sheet.Activate();
            sheet.get_Range("A1").Formula = "=mdValue(\"BigAmounts\")";
            Assert.Equal(200.5, Convert.ToDouble(sheet.get_Range("A1").Value));
            sheet.get_Range("A1").Select();
            Assert.Equal(new[] { "1 outputs", "120.50", "80.00" }, Drill(app, "mdDrilldownDetail").OrderBy(r => r));
            Assert.Equal(new[] { "1 outputs", "200.50" }, Drill(app, "mdDrilldownSummary"));
        }
    }
}
