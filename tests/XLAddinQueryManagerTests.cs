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
    }
}
