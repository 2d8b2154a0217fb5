using System;
using System.IO;
using System.Windows.Forms;
using galrarix.Applications;
using galrarix.Query;
using galrarix.Query.Command;
using Microsoft.Win32;
using Npgsql;
using Xunit;

namespace galrarix.Tests
{
    /// <summary>
    /// 009's command-line switches, run through Commands.Execute as the program's start runs them, with errors
    /// written to the console instead of a message window. The exit code is the switch's result.
    /// </summary>
    public class ApplicationsTests
    {
        internal static int Run(params string[] args)
        {
            galrarix.Debug.Log.mode = galrarix.Debug.Mode.Console;
            Environment.ExitCode = 0;
            var appId = galrarix.App.ID;   // a switch sets the program's kind for its own run only (e.g. /import: Site Setup)
            new Commands().Execute(args);
            galrarix.App.ID = appId;
            int rc = Environment.ExitCode;
            Environment.ExitCode = 0;
            return rc;
        }

        [Fact]
        public void RemoteConnectionSetWithoutCodeFails()
        {
            Assert.Equal(-1, Run("/remoteconnectionset", "Mode:Add", "Server:localhost"));
        }

        [Fact]
        public void ConnectionLocalSetRejectsAParameterWithoutValue()
        {
            Assert.Equal(-1, Run("/connectionlocalset", "System", "x"));
        }

        [Fact]
        public void RemoteConnectionSetAddsTheServerToTheClientSettings()
        {
            string dir = Path.Combine(Path.GetTempPath(), "jx009_" + Guid.NewGuid().ToString("N")) + "/";
            Directory.CreateDirectory(dir + "ClientSettings");
            Directory.CreateDirectory(dir + "MetaData");
            RegistryKey key = Registry.CurrentUser.CreateSubKey(@"Software\JalraNex");
            object oldSettings = key.GetValue("ClientSettingsDirectory"), oldMeta = key.GetValue("MetaDataDirectory");
            try
            {
                key.SetValue("ClientSettingsDirectory", dir + "ClientSettings/");
                key.SetValue("MetaDataDirectory", dir + "MetaData/");
                galrarix.Core.environment.directory.clientSettings = "";
                Assert.Equal(0, Run("/remoteconnectionset", "Code:T009", "Mode:Add", "Server:localhost", "Service:svc9", "Protocol:http"));
                string xml = File.ReadAllText(dir + "ClientSettings/_settingsRemoteServers.xml");
                Assert.Contains("T009", xml);
                Assert.Contains("svc9", xml);
            }
            finally
            {
                if (oldSettings != null) key.SetValue("ClientSettingsDirectory", oldSettings); else key.DeleteValue("ClientSettingsDirectory", false);
                if (oldMeta != null) key.SetValue("MetaDataDirectory", oldMeta); else key.DeleteValue("MetaDataDirectory", false);
                key.Close();
                galrarix.Core.environment.directory.clientSettings = "";
            }
        }

        /// <summary>
        /// First start as the README sets it up: the System product made in Studio's New Product window, its
        /// PostgreSQL connection set by /connectionlocalset, the System Database created by the server start of
        /// /user, which stores a user; that user then signs in (a failed sign-in would answer -3).
        /// </summary>
        [Fact]
        public void FirstStartCreatesTheSystemDatabaseAndAStoredUserSignsIn()
        {
            string metaData = EngineHost.Folders("app");
            EngineHost.CreateDatabase("jalranex_app_start");
            galrarix.Schema.Product.Item product;
            using (var dlg = new galrarix.Windows.Studio.ProductNew(out product, false))
            {
                dlg.Shown += (s, e) =>
                {
                    dlg.Controls.Find("TxProductDescription", true)[0].Text = "System";
                    dlg.Controls.Find("txCode", true)[0].Text = "System";
                    foreach (ListViewItem item in ((ListView)dlg.Controls.Find("lvPlatforms", true)[0]).Items) item.Checked = item.Text == "PostgreSQL (Npgsql)";
                    ((Button)dlg.Controls.Find("btOK", true)[0]).PerformClick();
                };
                Assert.Equal(DialogResult.OK, dlg.ShowDialog());
            }
            product.Save(metaData + "System.meta");   // Studio's File > Save As
            var pg = new NpgsqlConnectionStringBuilder(EngineHost.ConnectionString("jalranex_app_start"));
            Assert.Equal(0, Run("/connectionlocalset", "System", "ServerName:" + pg.Host, "Port:" + pg.Port, "Database:" + pg.Database, "UserID:" + pg.Username, "Password:" + pg.Password));
            EngineHost.AppDirectorySet();
            Assert.Equal(0, Run("/user", "mode:add", "user:jo", "password:Secret-1", "adminuser:admin", "adminpassword:"));
            Assert.Equal(-5, Run("/user", "mode:none", "user:jo", "adminuser:jo", "adminpassword:Secret-1"));   // signed in, then the mode is refused
        }

        /// <summary>/studio's start check (WindowStudio) on a metadata folder that holds no System.meta yet, as a first install has it.</summary>
        [Fact]
        public void StudioStart_WithNoSystemMetaYet_PassesItsPermissionsCheck()
        {
            EngineHost.Folders("studio");
            var core = new galrarix.Core();
            Assert.True(core.client.PermissionsCheck(out string errorMessage, true), errorMessage);
        }
    }

    /// <summary>/queryexecute from the program's start: a query saved as the query builder saves it, run on the SALES product's PostgreSQL table into a text file.</summary>
    [Collection("SALES engine")]
    public class ApplicationsQueryTests
    {
        [Fact]
        public void QueryExecuteWritesTheRowsToTheOutputFile()
        {
            EngineQueryTests.Core();
            string dir = galrarix.Core.environment.directory.metaData;
            var query = new galrarix.Query.Command.Item(galrarix.Query.QueryMode.Detail, "", "SALES", "Sales");
            foreach (string codePath in new[] { "/Region", "/Units" }) query.output.Add(new galrarix.Query.Command.OutputItem(codePath));
            File.WriteAllText(dir + "sales.qry", query.SerializeStringWrite());   // the query builder's Save (QueryDefine QuerySaveFile)
            EngineHost.AppDirectorySet();
            Assert.Equal(0, ApplicationsTests.Run("/queryexecute", dir + "sales.qry", dir + "sales.txt", "user:ana", "password:s3cret-Pass"));
            string text = File.ReadAllText(dir + "sales.txt");
            Assert.Contains("North", text);
            Assert.Contains("East", text);
        }

        // A query on the Orders table saved as the query builder saves it, run by /queryexecute with the given filter prompts; the output file's text.
        static string QueryExecute(QueryMode mode, OutputItem[] outputs, FilterItem[] filters, string file, params string[] prompts)
        {
            EngineQueryTests.Core();
            string dir = galrarix.Core.environment.directory.metaData;
            var query = new galrarix.Query.Command.Item(mode, "", "SALES", "Orders");
            foreach (var output in outputs) query.output.Add(output);
            foreach (var filter in filters) query.filter.Add(filter);
            File.WriteAllText(dir + file + ".qry", query.SerializeStringWrite());
            EngineHost.AppDirectorySet();
            string[] args = { "/queryexecute", dir + file + ".qry", dir + file, "user:ana", "password:s3cret-Pass" };
            Assert.Equal(0, ApplicationsTests.Run(System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Concat(args, prompts))));
            return File.ReadAllText(dir + file);
        }

        static string[] Rows(string text) => System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Skip(text.Replace("\"", "").Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries), 1));

        /// <summary>
        /// A summary report groups by its text column; a Between range keeps both values, NotIsLike is NOT LIKE, a prompt
        /// given &lt;ALL&gt; drops its filter and IsNull tests for null (the rows of the SQL in each comment).
        /// </summary>
        [Fact]
        public void QueryExecuteSummaryAndFilterOperatorsGiveTheRowsOfTheirSql()
        {
            // SELECT region, SUM(amount), COUNT(DISTINCT item) FROM orders GROUP BY region ORDER BY 2 DESC
            Assert.Equal(new[] { "North\t60.5\t2", "South\t20.25\t2", "East\t7.75\t1" }, Rows(QueryExecute(QueryMode.Summary,
                new[] { new OutputItem("/region"), new OutputItem("/amount", OutputFunction.Sum, -1), new OutputItem("/item", OutputFunction.CountDistinct) }, new FilterItem[0], "summary.txt")));
            // SELECT id FROM orders WHERE amount BETWEEN 10 AND 20.5 AND item NOT LIKE 'A%' ORDER BY id
            var id = new[] { new OutputItem("/id", OutputFunction.None, 1) };
            Assert.Equal(new[] { "2", "5" }, Rows(QueryExecute(QueryMode.Detail, id, new[] { new FilterItem("/region", FilterOperator.Equal, "North") { name = "Region" },
                new FilterItem("/amount", FilterOperator.Between, "10", "20.5"), new FilterItem("/item", FilterOperator.NotIsLike, "A%") }, "ranged.txt", "filter:@Region=<ALL>")));
            // SELECT id FROM orders WHERE region = 'North' AND note IS NULL
            Assert.Equal(new[] { "2" }, Rows(QueryExecute(QueryMode.Detail, id, new[] { new FilterItem("/region", FilterOperator.Equal, "South") { name = "Region" },
                new FilterItem("/note", FilterOperator.IsNull, "<null>") }, "nulls.txt", "filter:@Region=North")));
        }

        /// <summary>The total row of an .html export holds each Sum column's total, and a lookup query lists an order item's codes with their Items names.</summary>
        [Fact]
        public void QueryExecuteTotalRowAndLookupCodesWithDescriptions()
        {
            // SELECT SUM(amount) FROM orders
            Assert.Contains("<td class='Num Total'>88.50</td>", QueryExecute(QueryMode.Detail,
                new[] { new OutputItem("/region"), new OutputItem("/amount") { showTotal = galrarix.Schema.Field.OutputShowTotal.Sum } }, new FilterItem[0], "totals.html"));
            // SELECT MIN(amount) FROM orders
            Assert.Contains("<td class='Num Total'>5.25</td>", QueryExecute(QueryMode.Detail,
                new[] { new OutputItem("/region"), new OutputItem("/amount") { showTotal = galrarix.Schema.Field.OutputShowTotal.Min } }, new FilterItem[0], "mintotal.html"));
            // SELECT code, name FROM items ORDER BY code
            Assert.Equal(new[] { "Apple\tGreen apple", "Pear\tConference pear", "Plum\tRed plum" }, Rows(QueryExecute(QueryMode.Lookup,
                new[] { new OutputItem("/item", OutputFunction.LookupCode), new OutputItem("/item", OutputFunction.LookupDesc) }, new[] { new FilterItem("/item", FilterOperator.All, "") }, "lookup.txt")));
        }

        /// <summary>
        /// Report rows saved as the /reportrows window saves them, run by /queryexecute of a query on their ReportRow table to
        /// .html: a detail line holds its sub-query's sum (reversed, and in its description's {%Amt}), a text line's amounts are
        /// cleared (its clear format had settled on ColumnVisible), styles reach the cells, hidden lines are left out and a total
        /// line holds its formula over the lines above by name and number, hidden ones included (RowLogicTotalRange; a hidden
        /// line with a formula, RowLogicHiddenRange).
        /// </summary>
        [Fact]
        public void QueryExecuteOfReportRows_DetailTextAndHiddenLines()
        {
            var core = EngineQueryTests.Core();
            var header = new galrarix.Query.ReportRows.HeaderItem("PL", "Profit", "ana", "");
            header.rows.AddRange(new[] { new galrarix.Query.ReportRows.RowItem(1000, "By region") { lineCategory = "TEXT", styleDescription = "ITALIC" },
                new galrarix.Query.ReportRows.RowItem(1020, "North") { lineName = "NORTH", filterCriteriaA = "North", styleAmounts = "FONT_RED" },
                new galrarix.Query.ReportRows.RowItem(1040, "South {%Amt}") { filterCriteriaA = "South", reverseSign = true },
                new galrarix.Query.ReportRows.RowItem(1060, "East") { lineCategory = "HIDDEN", filterCriteriaA = "East" },
                new galrarix.Query.ReportRows.RowItem(1070, "North and South") { lineCategory = "HIDDEN", lineName = "NS", lineFormula = "NORTH+1040" },
                new galrarix.Query.ReportRows.RowItem(1080, "Total") { lineCategory = "TOTAL", lineFormula = "NS+1060" } });
            Assert.True(galrarix.Query.Library.ReportRows.Update(core, header, false, out string err), err);   // the gateway's ReportRowsCommit
            // SELECT SUM(amount) FROM orders WHERE region = <the line's criteria>, shown through an expression of it
            var sum = new Item(QueryMode.Summary, "", "SALES", "Orders");
            sum.output.Add(new OutputItem("/amount", OutputFunction.Sum));
            sum.filter.Add(new FilterItem("/region", FilterOperator.Equal, "{%CritA}"));
            var query = new Item(QueryMode.Detail, "", "System", "ReportRow");
            query.filter.Add(new FilterItem("/ReportCode", FilterOperator.Equal, "PL"));
            query.output.Add(new OutputItem("/LineNo", OutputFunction.None, 1) { hidden = true });
            query.output.Add(new OutputItem("/Description"));
            query.output.Add(new OutputItem("/ReportLogic") { hidden = true });
            query.output.Add(new OutputItem("/FilterCritA", "CritA") { hidden = true });
            query.output.Add(new OutputItem { function = OutputFunction.SubQuery, name = "Amt", dataType = galrarix.Schema.Field.CalDataType.Decimal, hidden = true, attributes = { subQuery = new OutputSubQuery { queryItem = sum } } });
            query.output.Add(new OutputItem("Amount", galrarix.Schema.Field.CalDataType.Decimal, "{%Amt}", "", "Amount") { name = "Amount" });
            query.output.Add(new OutputItem("/LineName") { hidden = true });
            string dir = galrarix.Core.environment.directory.metaData;
            File.WriteAllText(dir + "rows.qry", query.SerializeStringWrite());
            EngineHost.AppDirectorySet();
            Assert.Equal(0, ApplicationsTests.Run("/queryexecute", dir + "rows.qry", dir + "rows.html", "user:ana", "password:s3cret-Pass"));
            string html = File.ReadAllText(dir + "rows.html");
            Assert.Contains("<td style='font-style:italic;'>By region</td><td class='Num'></td>", html);
            Assert.Contains("<td>North</td><td class='Num' style='color:red;'>60.50</td>", html);
            Assert.Contains("<td>South -20.25</td><td class='Num'>-20.25</td>", html);
            Assert.DoesNotContain("East", html);
            Assert.DoesNotContain("North and South", html);
            Assert.Contains("<td>Total</td><td class='Num'>48.00</td>", html);   // (60.50 - 20.25) + 7.75
        }

        /// <summary>An output-selection filter keeps only the outputs it names: a lookup description column left out of it is not added back.</summary>
        [Fact]
        public void QueryExecuteOutputSelectionLeavesOutAnUnchosenLookupColumn()
        {
            // SELECT id, region FROM orders ORDER BY id
            Assert.Equal("Id\tRegion", QueryExecute(QueryMode.Detail, new[] { new OutputItem("/id", OutputFunction.None, 1), new OutputItem("/region"), new OutputItem("/item", OutputFunction.LookupDesc) },
                new[] { new FilterItem("/__sysFldOutputSelected", FilterOperator.Equal, "id,region") }, "selected.txt").Replace("\"", "").Split('\n')[0]);
        }

        /// <summary>/queryexecute of a query file to .pdf: the page built over the query (ActiveReports stand-in) holds its rows.</summary>
        [Fact]
        public void QueryExecuteToPdfRendersTheQueryRowsOnAPage()
        {
            EngineQueryTests.Core();
            string dir = galrarix.Core.environment.directory.metaData;
            var query = new galrarix.Query.Command.Item(galrarix.Query.QueryMode.Detail, "", "SALES", "Sales");
            foreach (string codePath in new[] { "/Region", "/Units" }) query.output.Add(new galrarix.Query.Command.OutputItem(codePath));
            File.WriteAllText(dir + "units.qry", query.SerializeStringWrite());
            EngineHost.AppDirectorySet();
            Assert.Equal(0, ApplicationsTests.Run("/queryexecute", dir + "units.qry", dir + "units.pdf", "user:ana", "password:s3cret-Pass"));
            string text = File.ReadAllText(dir + "units.pdf");
            foreach (string row in new[] { "<td>North</td><td>3</td>", "<td>South</td><td>1</td>", "<td>East</td><td>7</td>" }) Assert.Contains(row, text);
        }

        /// <summary>/import of a publisher list (.pbqlist, as Studio exports it): its report then runs by its code through /queryexecute publisher:group.code.</summary>
        [Fact]
        public void ImportedPublisherReportRunsByItsCode()
        {
            EngineQueryTests.Core();
            string dir = galrarix.Core.environment.directory.metaData;
            var report = new galrarix.Query.Publish.Item(galrarix.Query.Publish.Category.None, "Sales", "ByRegion", "By region", "");
            report.queryItem = new galrarix.Query.Command.Item(galrarix.Query.QueryMode.Detail, "", "SALES", "Sales");
            report.queryItem.output.Add(new galrarix.Query.Command.OutputItem("/Region"));
            var list = new galrarix.Query.Publish.List();
            list.items.Add(report);
            list.SerializeFileWrite(dir + "sales.pbqlist");
            EngineHost.AppDirectorySet();
            Assert.Equal(0, ApplicationsTests.Run("/import", "file:" + dir + "sales.pbqlist", "user:ana", "password:s3cret-Pass"));
            Assert.Equal(0, ApplicationsTests.Run("/queryexecute", "publisher:Sales.ByRegion", dir + "report.txt", "user:ana", "password:s3cret-Pass"));
            Assert.Contains("South", File.ReadAllText(dir + "report.txt"));
        }

        /// <summary>/import by a user who is not an admin leaves another user's owner-locked publisher report as it is (exit -5).</summary>
        [Fact]
        public void ImportOverAnotherUsersLockedReportIsRefused()
        {
            var core = EngineQueryTests.Core();
            string dir = galrarix.Core.environment.directory.metaData;
            var ben = new galrarix.Server.User.Item("ben", "Ben", false);
            ben.password = "s3cret-Pass";
            Assert.True(core.server.user.Add(ben));
            var report = new galrarix.Query.Publish.Item(galrarix.Query.Publish.Category.None, "Sales", "Locked", "Locked", "");
            report.queryItem = new galrarix.Query.Command.Item(galrarix.Query.QueryMode.Detail, "", "SALES", "Sales");
            report.queryItem.output.Add(new galrarix.Query.Command.OutputItem("/Region"));
            report.security.ownerLocked = true;
            var list = new galrarix.Query.Publish.List();
            list.items.Add(report);
            list.SerializeFileWrite(dir + "locked.pbqlist");
            EngineHost.AppDirectorySet();
            Assert.Equal(0, ApplicationsTests.Run("/import", "file:" + dir + "locked.pbqlist", "user:ana", "password:s3cret-Pass"));
            report.version.major++;   // a newer version, which the compare mode would write
            list.SerializeFileWrite(dir + "locked.pbqlist");
            Assert.Equal(-5, ApplicationsTests.Run("/import", "file:" + dir + "locked.pbqlist", "user:ben", "password:s3cret-Pass"));
        }

        /// <summary>/productsettingsset converts each value to its setting's data type: a decimal setting keeps its fraction.</summary>
        [Fact]
        public void ProductSettingsSetStoresADecimalSettingWithItsFraction()
        {
            var core = EngineQueryTests.Core();
            string dir = galrarix.Core.environment.directory.metaData;
            Assert.Equal(galrarix.Schema.Product.Item.LoadStatus.OK, new galrarix.Schema.Product.Item().Open(dir + "SALES.meta", out var product));
            if (!product.properties.global.FindCode("Rate"))   // a product setting as the Studio's product properties add it
                product.properties.global.Add(new galrarix.Schema.Property.Item("Rate", "Rate", 0m, "", false, false, galrarix.Schema.Property.DataType.Decimal));
            product.Save(dir + "SALES.meta");
            EngineHost.AppDirectorySet();
            Assert.Equal(0, ApplicationsTests.Run("/productsettingsset", "Product:SALES", "Rate:12.5", "AdminUser:ana", "AdminPassword:s3cret-Pass"));
            Assert.True(new galrarix.Server.ProductSettings.List(core).GetFullDetails(product.ID, true, galrarix.Server.ProductSettings.Category.Global, out var settings));
            Assert.True(settings.property.FindCode("Rate", out var rate));
            Assert.Equal(12.5m, Convert.ToDecimal(rate.value));
        }
    }
}
