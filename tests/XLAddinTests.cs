using System;
using System.Linq;
using System.Windows.Forms;
using galrarix.Query;
using galrarix.Query.Command;
using galrarix.Schema.Field;
using Xunit;

namespace galrarix.Tests
{
    /// <summary>
    /// The Excel add-in (005) in the stand-in host (stubs/ExcelDna): loaded with AutoOpen and its ribbon, a table formula over a
    /// product on PostgreSQL entered in a cell and recalculated, AfterCalculate writing the table, a menu macro run,
    /// a named writeback saving a sheet's rows, and the ribbon's Solutions opening the writeback window.
    /// </summary>
    public class XLAddinTests
    {
        static readonly object _lock = new object();
        static Excel.Application _app;
        static string _root;

        // The one host of the process; each test taking it gets its folders back, which another class's Folders repoints.
        internal static Excel.Application Host()
        {
            lock (_lock)
            {
                if (_app != null) { EngineHost.FoldersUse(_root); return _app; }
                Product("xl");
                _root = System.IO.Path.GetDirectoryName(galrarix.Core.environment.directory.metaData.TrimEnd('\\')) + "/";

                // Excel with a new workbook loads the add-in; no one is at the screen, so the gateway runs silently.
                var app = new Excel.Application { Interactive = false };
                app.Workbooks.Add();
                app.Loader.Load(typeof(galrarix.XLAddin.Functions).Assembly);
                Assert.Equal(true, app.Run("mdSetLogonDetails", "ana", "s3cret-Pass"));
                return _app = app;
            }
        }

        /// <summary>Folders, a System Database and the SALES product on PostgreSQL (databases jalranex_NAME_sys and _sales), and the user ana.</summary>
        internal static void Product(string name)
        {
            string metaData = EngineHost.Folders(name);
            EngineHost.CreateDatabase("jalranex_" + name + "_sys");
            EngineHost.ProductSave(metaData, "System", galrarix.Schema.Product.Item.LicenceTypeInternal.System);
            EngineHost.ConnectionLocalSet("System", "jalranex_" + name + "_sys");
            EngineHost.CreateDatabase("jalranex_" + name + "_sales",
                "CREATE TABLE sales (region varchar(20), amount numeric(12,2))",
                "INSERT INTO sales VALUES ('North', 120.50), ('South', 80.00), ('East', 42.25)",
                "CREATE TABLE targets (region varchar(20) PRIMARY KEY, target integer)",
                "CREATE TABLE shipments (region varchar(20), shipped date, boxes integer, cost numeric(12,2))",
                "INSERT INTO shipments VALUES ('North', '2024-03-05', 4, 9.50)");
            var product = new galrarix.Schema.Product.Item("SALES", "SALES");
            product.licenceType = galrarix.Schema.Product.Item.LicenceTypeInternal.Demo;
            var table = product.table.Add("Sales", "Sales", galrarix.Schema.Table.Category.Table, product.table);
            table.sql.name = "sales";
            foreach (var f in new[] { new galrarix.Schema.Field.Item(galrarix.Schema.Field.Category.Field, "Region", "Region", "region", CalDataType.String, SqlDataType.Char),
                new galrarix.Schema.Field.Item(galrarix.Schema.Field.Category.Field, "Amount", "Amount", "amount", CalDataType.Decimal, SqlDataType.Decimal) })
            {
                table.field.Add(f);
                table.field.hierarchy.Add(f, table);
            }
            // A writeback table, as in EngineQueryTests: its key field is unique.
            var targets = product.table.Add("Targets", "Targets", galrarix.Schema.Table.Category.Table, product.table);
            targets.sql.name = "targets";
            targets.behaviour.allowWriteBack = true;   // as Foundry's tables have it
            foreach (var f in new[] { new galrarix.Schema.Field.Item(galrarix.Schema.Field.Category.Field, "Region", "Region", "region", CalDataType.String, SqlDataType.Char) { isUnique = true },
                new galrarix.Schema.Field.Item(galrarix.Schema.Field.Category.Field, "Target", "Target", "target", CalDataType.Integer, SqlDataType.Integer) })
            {
                targets.field.Add(f);
                targets.field.hierarchy.Add(f, targets);
            }
            var shipments = product.table.Add("Shipments", "Shipments", galrarix.Schema.Table.Category.Table, product.table);
            shipments.sql.name = "shipments";
            shipments.field.Add(new galrarix.Schema.Field.Item(galrarix.Schema.Field.Category.Field, "Region", "Region", "region", CalDataType.String, SqlDataType.Char));
            shipments.field.Add(new galrarix.Schema.Field.Item(galrarix.Schema.Field.Category.Field, "Shipped", "Shipped", "shipped", CalDataType.Date, SqlDataType.Date));
            shipments.field.Add(new galrarix.Schema.Field.Item(galrarix.Schema.Field.Category.Field, "Boxes", "Boxes", "boxes", CalDataType.Integer, SqlDataType.Integer));
            shipments.field.Add(new galrarix.Schema.Field.Item(galrarix.Schema.Field.Category.Field, "Cost", "Cost", "cost", CalDataType.Currency, SqlDataType.Currency));
            foreach (var t in new[] { table, targets, shipments }) product.table.hierarchy.Add(t);   // in the product's table tree, as Studio adds them
            product.solution.Add(product.solution.CreateBlankTemplate());   // a solution module with Studio's blank solution
            product.Save(metaData + "SALES.meta");
            EngineHost.ConnectionLocalSet("SALES", "jalranex_" + name + "_sales");

            // The user the add-in signs in as (the server's start-up creates the System Database).
            var core = new galrarix.Core();
            galrarix.Core.environment.LoadSettings();
            core.server.silentRunning = true;
            EngineHost.AppDirectorySet();
            Assert.True(core.server.Startup(out string err), err);
            var user = new galrarix.Server.User.Item("ana", "Ana", true);
            user.password = "s3cret-Pass";
            Assert.True(core.server.user.Add(user));
        }

        // As the query builder leaves a named query: in the workbook's storage, for formulas that name it.
        internal static void Store(Excel.Application app, string name, galrarix.Query.Command.Item query)
        {
            Assert.True(Book(app).Storage.SetValue(name, query.SerializeStringWrite(), false, galrarix.XLAddin.StorageType.QueryCommand));
        }

        internal static galrarix.XLAddin.Workbook Book(Excel.Application app)
        {
            return (galrarix.XLAddin.Workbook)Activator.CreateInstance(typeof(galrarix.XLAddin.Workbook), System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance, null, new object[] { app.ActiveWorkbook }, null);
        }

        [Fact]
        public void WriteBackNamed_SavesTheSheetsRowsToTheProductTable()
        {
            var app = Host();
            var sheet = app.ActiveWorkbook.Worksheets.Add();
            sheet.Activate();
            sheet.get_Range("A1").Value = "North"; sheet.get_Range("B1").Value = 150;
            sheet.get_Range("A2").Value = "West"; sheet.get_Range("B2").Value = 75;
            // As the writeback form saves it: the product table and each field bound to a column of the sheet.
            var wb = new galrarix.XLAddin.Types.Writeback { ProductCode = "SALES", Table = "Targets" };
            wb.ColumnBindings.Add(new galrarix.XLAddin.Types.WriteBackColumnBinding { fieldCode = "/Region", bindingReference = new galrarix.XLAddin.Types.Reference("=$A$1:$A$2", true) });
            wb.ColumnBindings.Add(new galrarix.XLAddin.Types.WriteBackColumnBinding { fieldCode = "/Target", bindingReference = new galrarix.XLAddin.Types.Reference("=$B$1:$B$2") });
            typeof(galrarix.XLAddin.Functions).Assembly.GetType("galrarix.XLAddin.WritebackHelper").GetMethod("Serialise").Invoke(null, new object[] { Book(app).Storage, "Targets", wb });

            // The named writeback run as a macro: "" when the rows are saved, else the status list.
            Assert.Equal("", app.Run("mdWriteBackNamedWithStatus", "Targets", ""));
            using (var conn = new Npgsql.NpgsqlConnection(EngineHost.ConnectionString("jalranex_xl_sales")))
            {
                conn.Open();
                Assert.Equal("North=150,West=75", new Npgsql.NpgsqlCommand("SELECT string_agg(region || '=' || target, ',' ORDER BY region) FROM targets", conn).ExecuteScalar());
            }
        }

        // Given a sheet's name, the named writeback saves that sheet's rows, not the active sheet's.
        [Fact]
        public void WriteBackNamedWithStatus_OnANamedSheet_SavesThatSheetsRows()
        {
            var app = Host();
            var input = app.ActiveWorkbook.Worksheets.Add();
            input.Name = "TundraInput";
            input.get_Range("A1").Value = "Tundra"; input.get_Range("B1").Value = 21;
            input.get_Range("A2").Value = "Taiga"; input.get_Range("B2").Value = 34;
            var wb = new galrarix.XLAddin.Types.Writeback { ProductCode = "SALES", Table = "Targets" };
            wb.ColumnBindings.Add(new galrarix.XLAddin.Types.WriteBackColumnBinding { fieldCode = "/Region", bindingReference = new galrarix.XLAddin.Types.Reference("=$A$1:$A$2", true) });
            wb.ColumnBindings.Add(new galrarix.XLAddin.Types.WriteBackColumnBinding { fieldCode = "/Target", bindingReference = new galrarix.XLAddin.Types.Reference("=$B$1:$B$2") });
            typeof(galrarix.XLAddin.Functions).Assembly.GetType("galrarix.XLAddin.WritebackHelper").GetMethod("Serialise").Invoke(null, new object[] { Book(app).Storage, "Targets", wb });
            app.ActiveWorkbook.Worksheets.Add().Activate();

            var status = app.Run("mdWriteBackNamedWithStatus", "Targets", "TundraInput");
            using (var conn = new Npgsql.NpgsqlConnection(EngineHost.ConnectionString("jalranex_xl_sales")))
            {
                conn.Open();
                var saved = new Npgsql.NpgsqlCommand("SELECT string_agg(region || '=' || target, ',' ORDER BY region) FROM targets WHERE region IN ('Tundra', 'Taiga')", conn).ExecuteScalar();
                new Npgsql.NpgsqlCommand("DELETE FROM targets WHERE region IN ('Tundra', 'Taiga')", conn).ExecuteNonQuery();   // the host's other tests share the table
                Assert.Equal("", status);
                Assert.Equal("Taiga=34,Tundra=21", saved);
            }
        }

        // The ribbon's Solutions lists SALES's solution; Open with nothing chosen does nothing, Open on the solution hands
        // it to the add-in, which opens its WriteBack window for SALES.
        [Fact]
        public void Solutions_OpenOnAProductsSolution_ShowsTheAddinsWriteBackWindowForTheProduct()
        {
            Host().Loader.ClickRibbon("mdSolutions");
            var window = Application.OpenForms.OfType<galrarix.Windows.Lookup.Solutions>().Single();
            var tree = window.Controls.OfType<TreeView>().Single();
            var open = window.Controls.OfType<Panel>().Single().Controls.OfType<Button>().Single(b => b.Text == "Open");
            tree.SelectedNode = null;   // the tree selects its first node (a product) when it is shown
            open.PerformClick();
            Assert.Empty(Application.OpenForms.OfType<galrarix.XLAddin.Forms.WriteBack>());
            tree.SelectedNode = tree.Nodes.Cast<TreeNode>().Single(n => n.Text == "SALES").Nodes[0];
            open.PerformClick();
            var writeBack = Application.OpenForms.OfType<galrarix.XLAddin.Forms.WriteBack>().Single();
            Assert.Equal("SALES / SALES", writeBack.Controls.Find("txtProduct", true)[0].Text);
            writeBack.Close();
            window.Close();
        }

        [Fact]
        public void AutoOpen_PutsTheAddinMenuOnExcelsCellMenu()
        {
            Host();
            var cell = ExcelDna.Integration.CustomUI.ExcelCommandBarUtil.GetCommandBars()["Cell"];
            var popup = Enumerable.Range(1, cell.Controls.Count()).Select(i => cell.Controls[i]).OfType<ExcelDna.Integration.CustomUI.CommandBarPopup>().Single(p => p.Caption == "Jalranex");
            Assert.Contains(Enumerable.Range(1, popup.Controls.Count()), i => popup.Controls[i].OnAction == "mdRecalcActiveWorksheet");
        }

        [Fact]
        public void TableFormula_Recalculated_AfterCalculateWritesTheQueryRowsAsATable()
        {
            var app = Host();
            var sheet = app.ActiveWorkbook.Worksheets.Add();
            var query = new galrarix.Query.Command.Item(QueryMode.Detail, "", "SALES", "Sales");
            query.output.Add(new OutputItem("/Region"));
            query.output.Add(new OutputItem("/Amount"));
            Store(app, "SalesQuery", query);
            sheet.Activate();
            sheet.get_Range("B2").Formula = "=mdTable(\"SalesQuery\",\"SalesTable\")";

            var table = sheet.ListObjects.get_Item("SalesTable");
            Assert.Equal("$B$3:$C$7", table.Range.Address);   // headers, three rows, totals
            var rows = (object[,])table.DataBodyRange.Value;
            var found = Enumerable.Range(1, 3).Select(r => Convert.ToString(rows[r, 1]).Trim() + "=" + Convert.ToDouble(rows[r, 2]).ToString(System.Globalization.CultureInfo.InvariantCulture)).OrderBy(s => s);
            Assert.Equal(new[] { "East=42.25", "North=120.5", "South=80" }, found);

            // A new row in the database reaches the sheet through the ribbon's Recalculate Worksheet.
            using (var conn = new Npgsql.NpgsqlConnection(EngineHost.ConnectionString("jalranex_xl_sales")))
            {
                conn.Open();
                new Npgsql.NpgsqlCommand("INSERT INTO sales VALUES ('West', 7.00)", conn).ExecuteNonQuery();
            }
            app.Loader.ClickRibbon("mdRecalcWorksheet");
            Assert.Equal("$B$3:$C$8", sheet.ListObjects.get_Item("SalesTable").Range.Address);
        }

        // A list formula gives a date column a date format and a currency column its output's currency format,
        // and applies the format instructions an expression output gives a row (font weight, replacement text, cleared
        // text); a table formula leaves an integer column a number.
        [Fact]
        public void ListAndTableFormulas_FormatDateAndIntegerColumns_AndApplyTheRowsFormatInstructions()
        {
            var app = Host();
            var query = new galrarix.Query.Command.Item(QueryMode.Detail, "", "SALES", "Shipments");
            query.output.Add(new OutputItem("/Region"));
            query.output.Add(new OutputItem("/Shipped"));
            query.output.Add(new OutputItem("/Boxes"));
            var cost = new OutputItem("/Cost");
            cost.attributes.format = "curr=$";
            query.output.Add(cost);
            query.output.Add(new OutputItem("Format", CalDataType.String, "\"_format:fweight[1,1]=bold|coltext[3,3]=n/a|clear[1,1]\"", "", "Format") { name = "Format" });
            Store(app, "ShipmentsQuery", query);

            var sheet = app.ActiveWorkbook.Worksheets.Add();
            sheet.Activate();
            sheet.get_Range("B2").Formula = "=mdList(\"ShipmentsQuery\")";
            Assert.Equal("North", sheet.get_Range("B4").Value);
            Assert.Equal("yyyy/MM/dd", sheet.get_Range("C4").NumberFormat);
            Assert.Contains("$", (string)sheet.get_Range("E4").NumberFormat);
            Assert.Equal(true, sheet.get_Range("B4").Font.Bold);
            Assert.Equal(Convert.ToInt32(sheet.get_Range("B4").Interior.Color), Convert.ToInt32(sheet.get_Range("B4").Font.Color));
            Assert.Equal("n/a", sheet.get_Range("D4").Value);

            var tableSheet = app.ActiveWorkbook.Worksheets.Add();
            tableSheet.Activate();
            tableSheet.get_Range("B2").Formula = "=mdTable(\"ShipmentsQuery\",\"ShipmentsTable\")";
            Assert.Equal(4.0, Convert.ToDouble(tableSheet.get_Range("D4").Value));
            Assert.NotEqual(System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.ShortTimePattern, tableSheet.get_Range("D4").NumberFormat);
        }

        [Fact]
        public void ValueFormula_ByNameOrInline_GivesTheQueryValue_AndOnAQueryNameTheWorkbookDoesNotHold_ValueError()
        {
            var app = Host();
            var sheet = app.ActiveWorkbook.Worksheets.Add();
            var query = new galrarix.Query.Command.Item(QueryMode.Detail, "", "SALES", "Sales");
            query.output.Add(new OutputItem("/Region"));
            query.filter.Add(new FilterItem("/Amount", FilterOperator.Equal, "120.50"));
            Store(app, "RegionOfAmount", query);
            sheet.Activate();
            sheet.get_Range("A1").Formula = "=mdValue(\"RegionOfAmount\")";
            Assert.Equal("North", Convert.ToString(sheet.get_Range("A1").Value).Trim());

            // The query builder's inline form: the compressed query itself, split into the formula's string arguments.
            var build = typeof(galrarix.XLAddin.Functions).Assembly.GetType("galrarix.XLAddin.FormulaBuilder").GetMethods().Single(m => m.Name == "build" && m.GetParameters().Length == 5);
            sheet.get_Range("A3").Formula = build.Invoke(null, new object[] { Enum.Parse(build.GetParameters()[0].ParameterType, "mdValue"), "", "", query.SerializeStringWrite(true, true), null }) as string;
            Assert.Equal("North", Convert.ToString(sheet.get_Range("A3").Value).Trim());

            sheet.get_Range("A2").Formula = "=mdValue(\"NoSuchQuery\")";
            Assert.Equal(ExcelDna.Integration.ExcelErrorUtil.ToComError(ExcelDna.Integration.ExcelError.ExcelErrorValue), sheet.get_Range("A2").Value);
        }

        [Fact]
        public void SumFormula_WithNullOrZeroCriteriaOverNumbers_SumsTheRowsWhoseCriteriaCellIsZero()
        {
            var app = Host();
            var sheet = app.ActiveWorkbook.Worksheets.Add();
            sheet.Activate();
            sheet.get_Range("A1").Value = 0.0; sheet.get_Range("A2").Value = 5.0; sheet.get_Range("A3").Value = 0.0;
            sheet.get_Range("B1").Value = 1.0; sheet.get_Range("B2").Value = 2.0; sheet.get_Range("B3").Value = 4.0;
            sheet.get_Range("C1").Formula = "=mdSum(B1:B3,A1:A3,\"<null_or_zero>\")";
            Assert.Equal(5.0, Convert.ToDouble(sheet.get_Range("C1").Value));
        }

        [Fact]
        public void SumFormula_WithANegatedList_SumsOnlyTheRowsOutsideTheList()
        {
            var app = Host();
            var sheet = app.ActiveWorkbook.Worksheets.Add();
            sheet.Activate();
            sheet.get_Range("A1").Value = "North"; sheet.get_Range("A2").Value = "South"; sheet.get_Range("A3").Value = "East";
            sheet.get_Range("B1").Value = 1.0; sheet.get_Range("B2").Value = 2.0; sheet.get_Range("B3").Value = 4.0;
            sheet.get_Range("C1").Formula = "=mdSum(B1:B3,A1:A3,\"<<!North,South\")";
            Assert.Equal(4.0, Convert.ToDouble(sheet.get_Range("C1").Value));
        }

        [Fact]
        public void SumFormula_OverSingleCells_SumsTheCellWhoseCriteriaCellMatches()
        {
            var app = Host();
            var sheet = app.ActiveWorkbook.Worksheets.Add();
            sheet.Activate();
            sheet.get_Range("A1").Value = "West"; sheet.get_Range("B1").Value = 3.0;
            sheet.get_Range("C1").Formula = "=mdSum(B1,A1,\"West\")";
            Assert.Equal(3.0, Convert.ToDouble(sheet.get_Range("C1").Value));
        }

        // Stepping a reference through its $ forms ends on a lower-case reference too (it looped for ever), taking it as relative.
        [Fact]
        public void CycleAbsoluteCellRef_OfALowerCaseReference_GivesItsNextForm()
        {
            var app = Host();
            app.ActiveWorkbook.Worksheets.Add().Activate();
            var cycle = typeof(galrarix.XLAddin.Functions).Assembly.GetType("galrarix.XLAddin.Range").GetMethod("CycleAbsoluteCellRef");
            object next = null;
            var run = new System.Threading.Thread(() => { try { next = cycle.Invoke(null, new object[] { "a1" }); } catch (Exception e) { next = e; } }) { IsBackground = true };
            run.Start();
            Assert.True(run.Join(10000), "the reference's forms are stepped through for ever");
            Assert.Equal(cycle.Invoke(null, new object[] { "A1" }), next);
        }

        // The worksheets collection's wrapper gives a sheet asked for by name as a worksheet.
        [Fact]
        public void WorksheetsItem_ByName_GivesTheSheetAsAWorksheet()
        {
            var app = Host();
            var sheet = app.ActiveWorkbook.Worksheets.Add();
            sheet.Name = "FjordSheet";
            var type = typeof(galrarix.XLAddin.Functions).Assembly.GetType("galrarix.XLAddin.Worksheets");
            var flags = System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance;
            var sheets = Activator.CreateInstance(type, flags, null, new object[] { app.ActiveWorkbook.Worksheets }, null);
            var item = type.GetMethod("Item", flags).Invoke(sheets, new object[] { "FjordSheet" });
            Assert.Equal("FjordSheet", Assert.IsType<galrarix.XLAddin.Worksheet>(item).ToString());
        }
    }

    /// <summary>
    /// /excelexport from the program's start: 004 drives the stand-in Excel late-bound, the add-in signs in and recalculates the
    /// template's =mdValue cell, and the workbook is saved; a template that is not there fails the switch. The switch runs in an
    /// AppDomain of its own, as the program runs in a process of its own: the add-in binds to the first Excel of its domain.
    /// </summary>
    public class ExcelExportTests
    {
        [Fact]
        public void ExcelExport_SavesTheTemplateWithTheQueryValue_AndAMissingTemplateFails()
        {
            string tests = typeof(ExcelExportTests).Assembly.Location;
            Clipboard.Clear(); Application.DoEvents();   // the X clipboard let go, as XLAddinHostTests.Writeback_InAHostOfAnotherFolder... does
            AppDomain domain = AppDomain.CreateDomain("excelexport", null, new AppDomainSetup { ApplicationBase = System.IO.Path.GetDirectoryName(tests), ConfigurationFile = tests + ".config" });
            domain.DoCallBack(Export);
            Assert.Equal(-1, (int)domain.GetData("missing"));
            Assert.Equal(0, (int)domain.GetData("rc"));
            using (var book = new OfficeOpenXml.ExcelPackage(new System.IO.FileInfo((string)domain.GetData("out"))))
                Assert.Equal("North", Convert.ToString(book.Workbook.Worksheets["Sheet1"].Cells["A1"].Value).Trim());
        }

        static void Export()
        {
            XLAddinTests.Product("xlexport");
            string dir = galrarix.Core.environment.directory.metaData;
            var query = new galrarix.Query.Command.Item(QueryMode.Detail, "", "SALES", "Sales");
            query.output.Add(new OutputItem("/Region"));
            query.filter.Add(new FilterItem("/Amount", FilterOperator.Equal, "120.50"));
            using (var template = new OfficeOpenXml.ExcelPackage())
            {
                template.Workbook.Worksheets.Add("Sheet1").Cells["A1"].Formula = "mdValue(\"RegionOfAmount\")";
                // The named query as the add-in stores it: a very hidden sheet's row of key, type, lock flag and query.
                var storage = template.Workbook.Worksheets.Add("mdStorage");
                storage.Hidden = OfficeOpenXml.eWorkSheetHidden.VeryHidden;
                storage.Cells["A1"].LoadFromArrays(new[] { new object[] { "RegionOfAmount", (int)galrarix.XLAddin.StorageType.QueryCommand, false, query.SerializeStringWrite() } });
                template.SaveAs(new System.IO.FileInfo(dir + "template.xlsx"));
            }
            EngineHost.AppDirectorySet();
            AppDomain.CurrentDomain.SetData("missing", ApplicationsTests.Run("/excelexport", dir + "none.xlsx", dir + "out.xlsx", "Sheet1", "ana", "s3cret-Pass"));
            AppDomain.CurrentDomain.SetData("rc", ApplicationsTests.Run("/excelexport", dir + "template.xlsx", dir + "out.xlsx", "Sheet1", "ana", "s3cret-Pass"));
            AppDomain.CurrentDomain.SetData("out", dir + "out.xlsx");
        }
    }
}
