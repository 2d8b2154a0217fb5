/*
 * Publishes a saved two-sheet workbook from the add-in's ribbon, with a timer pressing the publish
 * window's save button. The stored workbook is then fetched through the gateway's publish list and
 * turned into a page by the spreadsheet view. Headless Chromium renders that page, and its DOM
 * must show both sheets' names and values.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace galrarix.Tests
{
    /// <summary>The add-in's Publish Excel.</summary>
    public class XLAddinPublishTests
    {
        // A saved workbook of two sheets, published from the ribbon: the publish window's OK stores it, and the page the
        // spreadsheet view makes from the stored workbook shows both sheets' values in a browser.
        [Fact]
        public void PublishExcel_SavedWorkbookOK_StoresItAndItsPageShowsBothSheets()
        {
            var app = XLAddinTests.Host();
            var book = app.Workbooks.Add();
            var q1 = book.Worksheets.Item(1);
            q1.Name = "Q1";
            q1.get_Range("A1").Value = "North"; q1.get_Range("B1").Value = 120.5;
            // The added sheet becomes a second sheet named Targets.
            var targets = book.Worksheets.Add();
            targets.Name = "Targets";
            targets.get_Range("A1").Value = "West"; targets.get_Range("B1").Value = 75;
            string folder = Path.Combine(Path.GetTempPath(), "xlpublish_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            book.SaveAs(Path.Combine(folder, "Sales.Q1.xlsx"));

            bool reached = false;
            // Polls every 300 ms for the publish window and, once it shows, presses btSave after
            // the tick returns.
            var timer = new Timer { Interval = 300 };
            timer.Tick += (s, e) =>
            {
                var window = Application.OpenForms.OfType<galrarix.Windows.Query.QueryPublish>().FirstOrDefault();
                if (window == null) return;
                timer.Stop();
                reached = true;
                window.BeginInvoke((Action)((Button)window.Controls.Find("btSave", true)[0]).PerformClick);
            };
            timer.Start();
            // Returns once the publish window has closed.
            app.Loader.ClickRibbon("mdPublishExcel");
            timer.Stop();
            Assert.True(reached);

            // StaticCore is reached by reflection; Gateway(true) and UserSessionID give the
            // add-in's own gateway and session.
            var core = typeof(galrarix.XLAddin.Functions).Assembly.GetType("galrarix.XLAddin.StaticCore");
            var gateway = (galrarix.Gateway.Main)core.GetMethod("Gateway", new[] { typeof(bool) }).Invoke(null, new object[] { true });
            Assert.True(gateway.query.PublishListGet((Guid)core.GetProperty("UserSessionID").GetValue(null), "", out galrarix.Query.Publish.List list, out string err), err);
            // Picks the entry whose import file is this workbook; Single fails if none or several
            // match.
            var item = list.items.Single(i => i.excel != null && i.excel.importFileName.EndsWith("Sales.Q1.xlsx"));

            string stored = Path.Combine(folder, "stored.xlsx"), page = Path.Combine(folder, "page.html");
            File.WriteAllBytes(stored, item.excel.buffer);
            var kendo = new galrarix.Library.KendoExcelLib();
            File.WriteAllText(page, kendo.ProcessWebPage(Guid.Empty, "", null, "", stored, kendo.ProcessHtmlMainGet(), item.codeUnique, "", item.excel.options));
            // Headless Chromium prints the page's DOM to standard output after loading it.
            var chromium = Process.Start(new ProcessStartInfo("chromium", "--headless --no-sandbox --disable-gpu --dump-dom file://" + page) { UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true });
            // Draining standard error asynchronously keeps a full error pipe from stalling
            // Chromium while standard output is read to its end.
            chromium.BeginErrorReadLine();
            string dom = chromium.StandardOutput.ReadToEnd();
            chromium.WaitForExit();
            book.Close(false);
            Directory.Delete(folder, true);
            // Each value must be a whole element text, standing between ">" and "<".
            foreach (string cell in new[] { "Q1", "North", "120.5", "Targets", "West", "75" }) Assert.Contains(">" + cell + "<", dom);
        }
    }
}
