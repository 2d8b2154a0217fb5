using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using System.Windows.Forms;
using galrarix.Query;
using galrarix.Query.Command;
using Xunit;

namespace galrarix.Tests
{
    /// <summary>
    /// What the stand-in Excel host (stubs/ExcelDna) gives the add-in as Excel and Excel-DNA do: the add-in's own
    /// binding of its folder's assemblies, shapes that run their macros, sheet copies, the range copied as HTML, row arrays
    /// and a user's double-click on a cell.
    /// </summary>
    public class XLAddinHostTests
    {
        // Excel-DNA loads an add-in with its own configuration: the WriteBack window's designer resources name
        // System.Resources.Extensions 4.0.0.0, and the add-in's folder holds 8.0.0.0. The host runs as the README's csharp
        // host does: in a domain whose folder is the runtime's, without the tests' config and its redirects.
        [Fact]
        public void Writeback_InAHostOfAnotherFolderWithoutTheTestsConfig_ShowsTheWriteBackWindow()
        {
            // The add-in of this domain (or another test's domain) owns the X clipboard and can't answer, on this busy thread, the
            // host's AutoOpen reading it: Mono waits 4 s a format. The clipboard is let go first (DoEvents sends the request).
            Clipboard.Clear(); Application.DoEvents();
            var domain = AppDomain.CreateDomain("addinhost", null, new AppDomainSetup { ApplicationBase = System.Runtime.InteropServices.RuntimeEnvironment.GetRuntimeDirectory() });
            var host = (Host)domain.CreateInstanceFromAndUnwrap(typeof(Host).Assembly.Location, typeof(Host).FullName);
            Assert.Equal("Writeback", host.OpenWriteBack());
        }

        public class Host : MarshalByRefObject
        {
            public string OpenWriteBack()
            {
                var app = new Excel.Application { Interactive = false };
                app.Workbooks.Add();
                app.Loader.Load(typeof(galrarix.XLAddin.Functions).Assembly);
                XLAddinTests.Product("xlhost");
                app.Run("mdSetLogonDetails", "ana", "s3cret-Pass");
                app.Loader.ClickRibbon("mdWriteback");
                var window = Application.OpenForms.OfType<galrarix.XLAddin.Forms.WriteBack>().Single();
                window.Dispose();   // Close would ask whether to save the empty writeback
                return window.Text;
            }
        }

        // A Buttons menu item puts a shape that runs its macro when clicked (Recalculate Worksheet's shape brings a
        // new SALES row into the sheet's table); Run Tasks Make Table makes its task table, its headers named and commented,
        // and its Run Tasks button named as the table.
        [Fact]
        public void ButtonsMenuItemAndRunTasksMakeTable_PutShapesThatRunTheirMacros()
        {
            var app = XLAddinTests.Host();
            var query = new galrarix.Query.Command.Item(QueryMode.Detail, "", "SALES", "Sales");
            query.output.Add(new OutputItem("/Region"));
            XLAddinTests.Store(app, "ButtonQuery", query);
            var sheet = app.ActiveWorkbook.Worksheets.Add();
            sheet.Activate();
            sheet.get_Range("B12").Formula = "=mdTable(\"ButtonQuery\",\"ButtonTable\")";
            app.Loader.ClickRibbon("mdRecalcActiveWorksheet");   // Buttons > Recalculate > Recalculate Worksheet
            var button = sheet.Shapes.Item("Shape 1");
            Assert.Equal("Recalculate Worksheet", button.TextFrame.Characters().Text);
            using (var conn = new Npgsql.NpgsqlConnection(EngineHost.ConnectionString("jalranex_xl_sales")))
            {
                conn.Open();
                new Npgsql.NpgsqlCommand("INSERT INTO sales VALUES ('Button', 1.00)", conn).ExecuteNonQuery();
                app.ClickShape(button);
                new Npgsql.NpgsqlCommand("DELETE FROM sales WHERE region = 'Button'", conn).ExecuteNonQuery();
            }
            Assert.NotNull(sheet.CustomProperties.get_Item("mdSheetRecalcTimeSec").Value);
            Assert.Contains("Button", ((object[,])sheet.UsedRange.Value).Cast<object>().Select(v => Convert.ToString(v).Trim()));

            sheet.get_Range("D10").Select();
            app.Loader.ClickRibbon("mdRunTasksMakeTable");
            var table = sheet.get_Range("D10").ListObject;
            Assert.Equal(new object[] { "Filename", "Worksheet", "Writeback", "Recalculate", "Save Workbook", "Success", "Message", "Elapsed Time" }, ((object[,])table.HeaderRowRange.Value).Cast<object>());
            Assert.StartsWith("The name of the worksheet", sheet.get_Range("E10").Comment.Text());
            Assert.Equal("mdRunTasks", sheet.Shapes.Item(table.Name).OnAction);
        }

        // A split over three codes makes one copy of the sheet per code, each named after its code and holding it.
        [Fact]
        public void SplitSheet_OverThreeCodes_MakesOneSheetCopyPerCode()
        {
            var app = XLAddinTests.Host();
            var sheet = app.ActiveWorkbook.Worksheets.Add();
            sheet.Activate();
            sheet.get_Range("A1:A3").Value = new object[,] { { "Alpine" }, { "Coast" }, { "Delta" } };
            sheet.get_Range("C1").Formula = "=mdSplitSheet(\"CopySplit\",A1:A3,\"\",B1,\"Green\",0)";
            app.Loader.ClickRibbon("mdRecalcWorksheet");
            var book = app.ActiveWorkbook.Worksheets;
            Assert.Equal(new[] { "Alpine", "Coast", "Delta" }, Enumerable.Range(sheet.Index + 1, 3).Select(i => book.Item(i).Name));
            Assert.Equal(new object[] { "Alpine", "Coast", "Delta" }, Enumerable.Range(sheet.Index + 1, 3).Select(i => book.Item(i).get_Range("B1").Value));
            Assert.Equal("=mdSplitSheet(\"CopySplit\",A1:A3,\"\",B1,\"Green\",0)", book.Item(sheet.Index + 1).get_Range("C1").Formula);
        }

        // The Send Email pane sends an =mdEmail formula's range as the body: the range copied as Excel puts it on the
        // clipboard, an HTML table.
        [Fact]
        public void EmailPane_SendsTheFormulasRangeAsAnHtmlTable()
        {
            var app = XLAddinTests.Host();
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var core = typeof(galrarix.XLAddin.Functions).Assembly.GetType("galrarix.XLAddin.StaticCore");
            var mail = ((galrarix.Gateway.Main)core.GetMethod("Gateway", Type.EmptyTypes).Invoke(null, null)).client.settings.metadata.product.email;
            mail.host = "127.0.0.1"; mail.port = ((IPEndPoint)listener.LocalEndpoint).Port.ToString(); mail.useSSL = false; mail.userName = "xl@example.com"; mail.password = "pw";
            var received = Task.Run(() =>   // a small SMTP server: every command accepted, the message kept
            {
                using (TcpClient client = listener.AcceptTcpClient())
                {
                    var reader = new StreamReader(client.GetStream());
                    var writer = new StreamWriter(client.GetStream()) { AutoFlush = true, NewLine = "\r\n" };
                    string data = "";
                    writer.WriteLine("220 localhost");
                    for (string line; (line = reader.ReadLine()) != null && !line.StartsWith("QUIT"); )
                        if (line.StartsWith("DATA"))
                        {
                            writer.WriteLine("354 go on");
                            for (string l; (l = reader.ReadLine()) != "."; ) data += l;
                            writer.WriteLine("250 queued");
                        }
                        else writer.WriteLine("250 ok");
                    writer.WriteLine("221 bye");
                    return data;
                }
            });
            var sheet = app.ActiveWorkbook.Worksheets.Add();
            sheet.Activate();
            sheet.get_Range("A1:B2").Value = new object[,] { { "Region", "Amount" }, { "Alpine", 410 } };
            sheet.get_Range("D1").Formula = "=mdEmail(TRUE,\"to@example.com\",\"\",\"Regions\",A1:B2)";
            app.Loader.ClickRibbon("mdEmail");
            var pane = (Control)((ExcelDna.Integration.CustomUI.CustomTaskPane)typeof(galrarix.XLAddin.Functions).Assembly.GetType("galrarix.XLAddin.CTPManager")
                .GetField("ctpSend", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).GetValue(null)).ContentControl;
            ((ListView)pane.Controls.Find("lvSend", true)[0]).Items.Cast<ListViewItem>().Single(i => i.SubItems[2].Text == "Regions").Checked = true;
            ((Button)pane.Controls.Find("button1", true)[0]).PerformClick();
            Assert.True(received.Wait(10000));
            listener.Stop();
            Assert.Contains("<tr><td>Region</td><td>Amount</td></tr><tr><td>Alpine</td><td>410</td></tr>", received.Result);
        }

        // The drill-through sheet's =mdSheet output heads its columns with the output names, which the add-in sets as a
        // one-dimensional array: Excel spreads it along the row.
        [Fact]
        public void SheetQuery_HeadsItsColumnsWithTheOutputNames()
        {
            var app = XLAddinTests.Host();
            var query = new galrarix.Query.Command.Item(QueryMode.Detail, "", "SALES", "Sales");
            query.output.Add(new OutputItem("/Region"));
            query.output.Add(new OutputItem("/Amount"));
            var sheet = app.ActiveWorkbook.Worksheets.Add();
            sheet.Activate();
            sheet.CustomProperties.Add("mdSheetQuery", query.SerializeStringWrite());   // as mdDrillThroughSheet keeps the sheet's query
            sheet.get_Range("B2").Formula = "=mdSheet()";
            Assert.Equal(new object[] { "Region", "Amount" }, ((object[,])sheet.get_Range("B3:C3").Value).Cast<object>());
        }

        // A user's double-click on a table formula's cell reaches the add-in's handler, which builds the table's query menu.
        [Fact]
        public void DoubleClickOnATableCell_BuildsTheTablesQueryMenu()
        {
            var app = XLAddinTests.Host();
            var query = new galrarix.Query.Command.Item(QueryMode.Detail, "", "SALES", "Sales");
            query.output.Add(new OutputItem("/Region"));
            XLAddinTests.Store(app, "RegionQuery", query);
            var sheet = app.ActiveWorkbook.Worksheets.Add();
            sheet.Activate();
            sheet.get_Range("B2").Formula = "=mdTable(\"RegionQuery\",\"RegionTable\")";
            sheet.get_Range("B4").Select();
            app.DoubleClick();
            Assert.Equal("mdEditTableQuery", ExcelDna.Integration.CustomUI.ExcelCommandBarUtil.GetCommandBars()["TableQueryCommandBar"].Controls[1].OnAction);
        }
    }
}
