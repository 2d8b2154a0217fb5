using System;
using System.Linq;
using System.Windows.Forms;
using galrarix.Query;
using galrarix.Query.Command;
using Xunit;

namespace galrarix.Tests
{
    /// <summary>
    /// The Excel add-in's query builder, Query Manager and local dataset formula (issue 62), in the stand-in host.
    /// </summary>
    public class XLAddinQueryManagerTests
    {
        // Issue 62: the builder is shown modeless, so Cancel (Esc) must close it itself; nothing is written or stored.
        [Fact]
        public void FormulaBuilder_Cancel_ClosesIt_WritesNothing_AndTheNextBuilderOpensFresh()
        {
            var app = XLAddinTests.Host();
            var sheet = app.ActiveWorkbook.Worksheets.Add();
            sheet.Activate();
            int stored = XLAddinTests.Book(app).Storage.GetStorageNames(galrarix.XLAddin.StorageType.QueryCommand).Count;
            app.Loader.ClickRibbon("mdValueFormula");
            var builder = Application.OpenForms.OfType<galrarix.Windows.Query.QueryMain>().Single();
            builder.CancelButton.PerformClick();   // as Esc does
            Assert.Empty(Application.OpenForms.OfType<galrarix.Windows.Query.QueryMain>());
            Assert.Equal("", sheet.get_Range("A1").Formula);
            Assert.Equal(stored, XLAddinTests.Book(app).Storage.GetStorageNames(galrarix.XLAddin.StorageType.QueryCommand).Count);
            app.Loader.ClickRibbon("mdTableFormula");
            var next = Application.OpenForms.OfType<galrarix.Windows.Query.QueryMain>().Single();
            Assert.NotSame(builder, next);
            next.Close();
        }
    
        // Issue 62: a dataset query named in the builder is stored with its name in the hint; with Local Dataset on, its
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
            sheet.get_Range("A1").Formula = build.Invoke(null, new object[] { Enum.Parse(build.GetParameters()[0].ParameterType, "mdLocalDataset"), "", "", query.SerializeStringWrite(true, true), null }) as string;
            app.Run("OnDoubleClick", sheet.get_Range("A1"));
            var builder = Application.OpenForms.OfType<galrarix.Windows.Query.QueryMain>().Single();
            var timer = new Timer { Interval = 200 };
            timer.Tick += (s, e) =>
            {
                var box = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Text == "Query Name");
                if (box == null) return;
                timer.Stop();
                box.Controls.OfType<TextBox>().Single().Text = "DsSales";
                box.BeginInvoke((Action)box.Controls.OfType<Button>().Single(b => b.Text == "OK").PerformClick);
            };
            timer.Start();
            ((Button)builder.Controls.Find("btOK", true)[0]).PerformClick();
            Assert.Equal("=mdLocalDataset(\"DsSales\")", sheet.get_Range("A1").Formula);
            string stored;
            Assert.True(XLAddinTests.Book(app).Storage.TryGetValue("DsSales", galrarix.XLAddin.StorageType.QueryCommand, out stored));
            Assert.Equal("<LqDsName:DsSales/>", new galrarix.Query.Command.Item().SerializeStringRead(stored).options.hints);

            XLAddinTests.Store(app, "SalesRows", query);
            sheet.Activate();
            app.Loader.ClickRibbon("mdUseLocalDataset");
            try
            {
                Assert.True(galrarix.XLAddin.MyRibbon.GetUseLocalDataset());
                sheet.Calculate();
                var loaded = Assert.IsType<object[]>(sheet.get_Range("A1").Value);
                Assert.True(Convert.ToDouble(loaded[0]) > DateTime.Today.ToOADate() && Convert.ToDouble(loaded[1]) >= 0);
                sheet.get_Range("D2").Formula = "=mdTable(\"SalesRows\",\"DatasetRows\")";
                var rows = (object[,])sheet.ListObjects.get_Item("DatasetRows").DataBodyRange.Value;
                Assert.Contains("North", Enumerable.Range(1, rows.GetLength(0)).Select(r => Convert.ToString(rows[r, 1]).Trim()));
            }
            finally
            {
                if (galrarix.XLAddin.MyRibbon.GetUseLocalDataset()) app.Loader.ClickRibbon("mdUseLocalDataset");
            }
        }
    }
}
