using System.Linq;
using System.Windows.Forms;
using galrarix.Query;
using galrarix.Query.Command;
using Xunit;

namespace galrarix.Tests
{
    /// <summary>
    /// The Excel add-in's ribbon in the stand-in host (issue 60): Query In Cache lists the queries of the recalc cache.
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
    }
}
