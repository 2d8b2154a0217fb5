/*
 * Drives the add-in's query windows as a user would and checks what they leave behind. Each test
 * gets the host from XLAddinTests.Host and presses ribbon buttons by id through app.Loader. It
 * then finds the window that opened in Application.OpenForms and works its controls by their
 * control names, so renaming a control breaks these tests. Results are checked in cell formulas
 * and values, and in the active workbook's QueryCommand storage, reached through
 * XLAddinTests.Book(app).Storage. Queries are SALES Items with outputs and filters, placed into
 * the active workbook with XLAddinTests.Store.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using galrarix.Query;
using galrarix.Query.Command;
using Xunit;

namespace galrarix.Tests
{
    /// <summary>
    /// The Excel add-in's query builder, Query Manager and local dataset formula, in the stand-in host.
    /// </summary>
    public class XLAddinQueryManagerTests
    {
        // The builder is shown modeless, so Cancel (Esc) must close it itself; nothing is written or stored.
        [Fact]
        public void FormulaBuilder_Cancel_ClosesIt_WritesNothing_AndTheNextBuilderOpensFresh()
        {
            var app = XLAddinTests.Host();
            var sheet = app.ActiveWorkbook.Worksheets.Add();
            sheet.Activate();
            // The count is taken before the builder opens, so the later check proves Cancel added
            // nothing, however many queries were already stored.
            int stored = XLAddinTests.Book(app).Storage.GetStorageNames(galrarix.XLAddin.StorageType.QueryCommand).Count;
            app.Loader.ClickRibbon("mdValueFormula");
            // Single also asserts that exactly one builder is open; a builder left open by another
            // test would fail here.
            var builder = Application.OpenForms.OfType<galrarix.Windows.Query.QueryMain>().Single();
            builder.CancelButton.PerformClick();   // as Esc does
            Assert.Empty(Application.OpenForms.OfType<galrarix.Windows.Query.QueryMain>());
            // An empty formula shows A1 of the fresh sheet was never written.
            Assert.Equal("", sheet.get_Range("A1").Formula);
            Assert.Equal(stored, XLAddinTests.Book(app).Storage.GetStorageNames(galrarix.XLAddin.StorageType.QueryCommand).Count);
            app.Loader.ClickRibbon("mdTableFormula");
            var next = Application.OpenForms.OfType<galrarix.Windows.Query.QueryMain>().Single();
            // A different instance shows the next click built a new builder and did not reuse the
            // cancelled one.
            Assert.NotSame(builder, next);
            // The second builder is closed so later OpenForms lookups with Single find no
            // leftover.
            next.Close();
        }
    
        // A dataset query named in the builder is stored with its name in the hint; with Local Dataset on, its
        // formula loads SALES's rows into the local dataset (the cell: the load's time and seconds), and a table formula over
        // the same fields is answered from it.
        [Fact]
        public void LocalDatasetFormula_NamedInTheBuilder_LoadsTheDataset_AndATableFormulaReadsItsRows()
        {
            var app = XLAddinTests.Host();
            var sheet = app.ActiveWorkbook.Worksheets.Add();
            sheet.Activate();
            var query = new galrarix.Query.Command.Item(QueryMode.Detail, "", "SALES", "Sales");
            query.output.Add(new OutputItem("/Region"));
            query.output.Add(new OutputItem("/Amount"));
            // The builder's inline dataset formula, double-clicked to edit; OK asks for the query's name.
            var build = typeof(galrarix.XLAddin.Functions).Assembly.GetType("galrarix.XLAddin.FormulaBuilder").GetMethods().Single(m => m.Name == "build" && m.GetParameters().Length == 5);
            // The query goes into the formula as its serialized text, so double-clicking A1 opens
            // the builder on that inline query.
            sheet.get_Range("A1").Formula = build.Invoke(null, new object[] { Enum.Parse(build.GetParameters()[0].ParameterType, "mdLocalDataset"), "", "", query.SerializeStringWrite(true, true), null }) as string;
            app.Run("OnDoubleClick", sheet.get_Range("A1"));
            var builder = Application.OpenForms.OfType<galrarix.Windows.Query.QueryMain>().Single();
            // The name prompt appears during the btOK click below, so a timer polls every 200 ms
            // for a form titled "Query Name" and answers it.
            var timer = new Timer { Interval = 200 };
            timer.Tick += (s, e) =>
            {
                var box = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Text == "Query Name");
                if (box == null) return;
                // The timer is stopped before the prompt is filled, so the name is typed and OK
                // pressed only once even if another tick arrives.
                timer.Stop();
                box.Controls.OfType<TextBox>().Single().Text = "DsSales";
                // BeginInvoke queues the OK click to run after this tick handler returns, not from
                // inside the timer callback.
                box.BeginInvoke((Action)box.Controls.OfType<Button>().Single(b => b.Text == "OK").PerformClick);
            };
            timer.Start();
            ((Button)builder.Controls.Find("btOK", true)[0]).PerformClick();
            // OK replaced the inline serialized query with a reference to the name typed into the
            // prompt.
            Assert.Equal("=mdLocalDataset(\"DsSales\")", sheet.get_Range("A1").Formula);
            string stored;
            Assert.True(XLAddinTests.Book(app).Storage.TryGetValue("DsSales", galrarix.XLAddin.StorageType.QueryCommand, out stored));
            // Deserializing the stored text shows the name was written into options.hints as an
            // LqDsName element.
            Assert.Equal("<LqDsName:DsSales/>", new galrarix.Query.Command.Item().SerializeStringRead(stored).options.hints);

            // The same query is stored again under SalesRows, so the table formula asks for
            // exactly the fields the local dataset holds.
            XLAddinTests.Store(app, "SalesRows", query);
            sheet.Activate();
            // The ribbon button toggles the setting; the finally block switches it back.
            app.Loader.ClickRibbon("mdUseLocalDataset");
            try
            {
                Assert.True(galrarix.XLAddin.MyRibbon.GetUseLocalDataset());
                sheet.Calculate();
                // With Local Dataset on, the cell holds a two-element array instead of text.
                var loaded = Assert.IsType<object[]>(sheet.get_Range("A1").Value);
                // The load time is an OLE Automation date and must fall after today's midnight;
                // for example, if today is 45000.0, a noon load reads 45000.5.
                Assert.True(Convert.ToDouble(loaded[0]) > DateTime.Today.ToOADate() && Convert.ToDouble(loaded[1]) >= 0);
                sheet.get_Range("D2").Formula = "=mdTable(\"SalesRows\",\"DatasetRows\")";
                // The table takes its name from mdTable's second argument; DataBodyRange.Value is
                // a 1-based 2-D array, so rows run from 1 and column 1 holds Region.
                var rows = (object[,])sheet.ListObjects.get_Item("DatasetRows").DataBodyRange.Value;
                Assert.Contains("North", Enumerable.Range(1, rows.GetLength(0)).Select(r => Convert.ToString(rows[r, 1]).Trim()));
            }
            finally
            {
                // The toggle is undone only if it is still on, so the shared setting is restored
                // even when an assertion failed.
                if (galrarix.XLAddin.MyRibbon.GetUseLocalDataset()) app.Loader.ClickRibbon("mdUseLocalDataset");
            }
        }
    
        // The ribbon's Query Manager shows the open workbooks and their queries; a query is renamed (an empty name
        // refused), cloned, deleted and deployed into the active cell of the current worksheet.
        [Fact]
        public void QueryManager_RenamesClonesDeletesAndDeploysTheQueriesOfTheOpenWorkbooks()
        {
            var app = XLAddinTests.Host();
            var region = new galrarix.Query.Command.Item(QueryMode.Detail, "", "SALES", "Sales");
            region.output.Add(new OutputItem("/Region"));
            // With this filter on Amount, the value formula deployed below must return South.
            region.filter.Add(new FilterItem("/Amount", FilterOperator.Equal, "80.00"));
            XLAddinTests.Store(app, "RegionOf9", region);
            var first = XLAddinTests.Book(app);
            // The name is kept before Workbooks.Add makes the new book active, because AllSales is
            // then stored in that new book.
            string firstName = app.ActiveWorkbook.Name;
            var book = app.Workbooks.Add();
            var all = new galrarix.Query.Command.Item(QueryMode.Detail, "", "SALES", "Sales");
            all.output.Add(new OutputItem("/Region"));
            all.output.Add(new OutputItem("/Amount"));
            XLAddinTests.Store(app, "AllSales", all);
            var second = XLAddinTests.Book(app);
            var sheet = book.Worksheets.Add();
            sheet.Activate();
            try
            {
                app.Loader.ClickRibbon("mdQueryManager");
                var manager = Application.OpenForms.OfType<galrarix.XLAddin.QueryManager>().Single();
                var tree = (TreeView)manager.Controls.Find("tvQueries", true)[0];
                // The tree has one top-level node per open workbook with its queries as children;
                // Single fails if a name is missing or appears twice.
                Func<string, TreeNode> query = name => tree.Nodes.Cast<TreeNode>().SelectMany(b => b.Nodes.Cast<TreeNode>()).Single(n => n.Text == name);
                Action<string> click = button => ((Button)manager.Controls.Find(button, true)[0]).PerformClick();
                // The list is read again on each call, so every assertion sees the storage as it
                // is after the last click.
                Func<galrarix.XLAddin.Workbook, System.Collections.Generic.List<string>> names = b => b.Storage.GetStorageNames(galrarix.XLAddin.StorageType.QueryCommand);
                Assert.Equal(firstName, query("RegionOf9").Parent.Text);
                Assert.Equal(book.Name, query("AllSales").Parent.Text);

                tree.SelectedNode = query("RegionOf9");
                // A name of only a space is refused, so the query keeps its old name.
                manager.Controls.Find("txtName", true)[0].Text = " ";
                click("btnRename");
                Assert.Contains("RegionOf9", names(first));
                manager.Controls.Find("txtName", true)[0].Text = "RegionNine";
                click("btnRename");
                Assert.Contains("RegionNine", names(first));
                Assert.DoesNotContain("RegionOf9", names(first));

                tree.SelectedNode = query("AllSales");
                manager.Controls.Find("txtName", true)[0].Text = "AllSales2";
                click("btnClone");
                string original, clone;
                Assert.True(second.Storage.TryGetValue("AllSales", galrarix.XLAddin.StorageType.QueryCommand, out original));
                Assert.True(second.Storage.TryGetValue("AllSales2", galrarix.XLAddin.StorageType.QueryCommand, out clone));
                // The clone holds exactly the same serialized text as the original, only under the
                // new name.
                Assert.Equal(original, clone);
                // The clone can be selected here only because the manager refreshed the tree after
                // cloning.
                tree.SelectedNode = query("AllSales2");
                click("btnDelete");
                Assert.DoesNotContain("AllSales2", names(second));

                // RegionNine of the first workbook as a value formula, AllSales as a table, each in the active cell.
                sheet.get_Range("A1").Select();
                // RegionNine lives in the first workbook while the active cell is in the second,
                // so deploy writes into the active cell whichever book holds the query.
                tree.SelectedNode = query("RegionNine");
                click("btnDeploy");
                Assert.Equal("=mdValue(\"RegionNine\")", sheet.get_Range("A1").Formula);
                Assert.Equal("South", Convert.ToString(sheet.get_Range("A1").Value).Trim());
                sheet.get_Range("C1").Select();
                tree.SelectedNode = query("AllSales");
                ((ComboBox)manager.Controls.Find("cmbFormulaType", true)[0]).SelectedIndex = 1;
                click("btnDeploy");
                // The sheet is new, so its first ListObject is the table the deploy just made.
                var rows = (object[,])sheet.ListObjects.get_Item(1).DataBodyRange.Value;
                Assert.Contains("North", Enumerable.Range(1, rows.GetLength(0)).Select(r => Convert.ToString(rows[r, 1]).Trim()));
                manager.Close();
            }
            finally
            {
                // The second workbook is closed without saving even when an assertion fails, so it
                // doesn't outlive the test.
                book.Close(false);
            }
        }
    }
}
