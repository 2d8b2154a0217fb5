using System;
using System.Linq;
using galrarix.Query;
using galrarix.Query.Command;
using galrarix.Schema.Field;
using Xunit;

namespace galrarix.Tests
{
    /// <summary>A product with a table in its .meta, its data in a PostgreSQL database: a query validated and run as the gateway's local mode does.</summary>
    [Collection("SALES engine")]   // with EngineWriteBackTests: no other class repoints the folders between them
    public class EngineQueryTests
    {
        static readonly object _lock = new object();
        static galrarix.Core _core;
        internal static Guid Session;

        internal static galrarix.Core Core()
        {
            lock (_lock)
            {
                if (_core != null) return _core;
                string metaData = EngineHost.Folders("query");
                EngineHost.CreateDatabase("jalranex_engine_qsys");
                EngineHost.SystemProductShipped(metaData);   // its ReportRow table: the report lines (90000) of mdReportRows
                EngineHost.ConnectionLocalSet("System", "jalranex_engine_qsys");
                EngineHost.CreateDatabase("jalranex_engine_query",
                    "CREATE TABLE sales (region varchar(20), amount numeric(12,2), units integer, sold timestamptz)",
                    "INSERT INTO sales VALUES ('North', 120.50, 3), ('South', 80.00, 1), ('East', 42.25, 7)",
                    "CREATE TABLE targets (region varchar(20) PRIMARY KEY, target integer)",
                    "INSERT INTO targets VALUES ('North', 100)",
                    "CREATE TABLE orders (id integer, region varchar(20), item varchar(20), amount numeric(12,2), note varchar(40), doc bytea)",
                    "INSERT INTO orders VALUES (1,'North','Apple',10.00,'a',decode('25504446','hex')), (2,'North','Pear',20.50,NULL,NULL), (3,'North','Apple',30.00,'b',NULL), (4,'South','Apple',5.25,NULL,NULL), (5,'South','Plum',15.00,'c',NULL), (6,'East','Pear',7.75,'d',NULL)",
                    "CREATE TABLE items (code varchar(20) PRIMARY KEY, name varchar(40))",
                    "INSERT INTO items VALUES ('Apple','Green apple'), ('Pear','Conference pear'), ('Plum','Red plum')");
                var product = new galrarix.Schema.Product.Item("SALES", "SALES");
                product.licenceType = galrarix.Schema.Product.Item.LicenceTypeInternal.Demo;
                // As the Studio's table import leaves it: the table and its fields with their SQL names.
                var table = product.table.Add("Sales", "Sales", galrarix.Schema.Table.Category.Table, product.table);
                table.sql.name = "sales";
                table.field.Add(new galrarix.Schema.Field.Item(galrarix.Schema.Field.Category.Field, "Region", "Region", "region", CalDataType.String, SqlDataType.Char));
                table.field.Add(new galrarix.Schema.Field.Item(galrarix.Schema.Field.Category.Field, "Amount", "Amount", "amount", CalDataType.Decimal, SqlDataType.Decimal));
                table.field.Add(new galrarix.Schema.Field.Item(galrarix.Schema.Field.Category.Field, "Units", "Units", "units", CalDataType.Integer, SqlDataType.Integer));
                table.field.Add(new galrarix.Schema.Field.Item(galrarix.Schema.Field.Category.Field, "Sold", "Sold", "sold", CalDataType.DateTimeUtc, SqlDataType.DateTimeUTC));
                // A writeback table: its key field is unique (EngineWriteBackTests).
                var targets = product.table.Add("Targets", "Targets", galrarix.Schema.Table.Category.Table, product.table);
                targets.sql.name = "targets";
                foreach (var f in new[] { new galrarix.Schema.Field.Item(galrarix.Schema.Field.Category.Field, "Region", "Region", "region", CalDataType.String, SqlDataType.Char) { isUnique = true },
                    new galrarix.Schema.Field.Item(galrarix.Schema.Field.Category.Field, "Target", "Target", "target", CalDataType.Integer, SqlDataType.Integer)
                        // the Studio's validation expression: writeback puts a field's quotes in as Chr(34)
                        { behaviour = { filter = { validationMethod = FilterValidationMethod.Expression, validationBuffer = "IIF( Len(\"{/Region}\") > 12, \"A target needs a short region\", \"\" )" } } } })
                {
                    targets.field.Add(f);
                    targets.field.hierarchy.Add(f, targets);   // the field node the Studio shows under the table
                }
                // Orders and Items as Table Import reads them; an order's item looks up the Items code (Studio's Lookup window: Inheritance, Items, code).
                var templates = new galrarix.Connection.Template.List();
                templates.CreateStandardDefaults();
                Assert.True(templates.FindCode("PostgreSQL", out var postgres));
                var conn = new galrarix.Connection.ItemDetails(postgres) { connectionString = EngineHost.ConnectionString("jalranex_engine_query"), providerLocation = typeof(Npgsql.NpgsqlConnection).Assembly.Location };
                var imported = new[] { "Orders", "Items" }.Select(code => product.table.Add(code, code, galrarix.Schema.Table.Category.Table, product.table)).ToArray();
                foreach (var t in imported)
                {
                    t.sql.name = t.code.ToLower();
                    foreach (var f in new galrarix.Schema.Import.Fields().Read(conn, "", "public", t.sql.name, true).items) { t.field.Add(f); t.field.hierarchy.Add(f, t); }
                }
                Assert.True(imported[0].field.FindCode("doc", out var doc));
                doc.dataType = CalDataType.BinaryDocument;   // an order's file, as the Studio's field type sets it
                Assert.True(imported[0].field.FindCode("item", out var item));
                Assert.True(imported[1].field.FindCode("code", out var itemCode));
                itemCode.lookup.category = galrarix.Schema.Field.ItemLookupCategory.None;   // its values come from its own table
                item.lookup.category = galrarix.Schema.Field.ItemLookupCategory.Inheritance;
                item.lookup.linkID = imported[1].ID;
                item.lookup.link2ID = itemCode.ID;
                product.Save(metaData + "SALES.meta");
                EngineHost.ConnectionLocalSet("SALES", "jalranex_engine_query");

                // The gateway's local core: a started server and a signed-in user's session.
                var core = new galrarix.Core();
                galrarix.Core.environment.LoadSettings();
                core.server.silentRunning = true;
                EngineHost.AppDirectorySet();
                Assert.True(core.server.Startup(out string err), err);
                var user = new galrarix.Server.User.Item("ana", "Ana", true);
                user.password = "s3cret-Pass";
                Assert.True(core.server.user.Add(user));
                Assert.True(core.server.user.SessionCreate("ana", "s3cret-Pass", 30, App.AppID.Service, "", "", "", out galrarix.Types.User.Details details));
                Session = details.userSessionID;
                return _core = core;
            }
        }

        // As the query builder stores it: a detail query on the product's table with outputs by code path.
        static galrarix.Query.Command.Item SalesQuery(params string[] codePaths)
        {
            var query = new galrarix.Query.Command.Item(QueryMode.Detail, "", "SALES", "Sales");
            foreach (string codePath in codePaths) query.output.Add(new OutputItem(codePath));
            return query;
        }

        [Fact]
        public void Query_ValidatedAndRun_ReadsTheFilteredTableRows()
        {
            var core = Core();
            var query = SalesQuery("/Region", "/Amount", "/Units");
            query.filter.Add(new FilterItem("/Region", FilterOperator.NotEqual, "South"));
            bool valid = new Process(core).Validate(Session, query, ValidLevel.All);
            Assert.True(valid, query.status.message + " " + query.status.details);

            Assert.True(new Process(core).Execute(Session, query, true, out galrarix.Query.Data.Results results), query.status.message + " " + query.status.details);
            var rows = results.row.items.Select(r => Tuple.Create(Convert.ToString(r.cell[0].value).Trim(), Convert.ToDecimal(r.cell[1].value), Convert.ToInt32(r.cell[2].value))).OrderBy(t => t.Item1).ToList();
            Assert.Equal(new[] { Tuple.Create("East", 42.25m, 7), Tuple.Create("North", 120.50m, 3) }, rows);
        }

        // The gateway's single-row query (Excel functions, the service's QueryExecuteSingleRowByStream): top 1 on PostgreSQL is a LIMIT.
        [Fact]
        public void SingleRowQuery_OnPostgreSQL_ReadsOneRow()
        {
            var core = Core();
            var query = SalesQuery("/Region", "/Units");
            query.filter.top = 1;
            Assert.True(new Process(core).Execute(Session, query, true, out galrarix.Query.Data.Results results), query.status.message + " " + query.status.details);
            Assert.Single(results.row.items);
        }

        [Fact]
        public void Query_SortedOnAColumn_ReadsTheRowsInThatOrder()
        {
            var core = Core();
            var query = SalesQuery("/Region");
            query.output.Add(new OutputItem("/Amount", OutputFunction.None, 1));   // ascending: not the rows' stored order
            Assert.True(new Process(core).Validate(Session, query, ValidLevel.All), query.status.message);
            Assert.True(new Process(core).Execute(Session, query, true, out galrarix.Query.Data.Results results), query.status.message + " " + query.status.details);
            Assert.Equal(new[] { "East", "South", "North" }, results.row.items.Select(r => Convert.ToString(r.cell[0].value).Trim()));
        }

        // An expression output is evaluated for each row (Execute as the gateway's local mode runs it for /queryexecute).
        [Fact]
        public void Query_WithAnExpressionOutput_EvaluatesItOnEachRow()
        {
            var core = Core();
            var query = SalesQuery("/Region");
            query.output.Add(new OutputItem("/Amount", "Amount"));   // named as the output attributes window names it
            query.output.Add(new OutputItem("Double", CalDataType.Decimal, "{%Amount}*2", "", "Double") { name = "Double" });
            query.output.Add(new OutputItem("Share", CalDataType.Percentage, "\"0.25\"", "", "Share") { name = "Share" });   // a percentage is a number
            Assert.True(new Process(core).Execute(Session, query, true, out galrarix.Query.Data.Results results), query.status.message + " " + query.status.details);
            var doubled = results.row.items.OrderBy(r => Convert.ToString(r.cell[0].value).Trim()).Select(r => Convert.ToDecimal(r.cell[2].value));
            Assert.Equal(new[] { 84.5m, 241m, 160m }, doubled);
            Assert.Equal(0.25, results.row.items[0].cell[3].value);
        }

        // A reporting database made as the gateway's local DatabaseCreate and TableUpdate (new table) make it.
        [Fact]
        public void ReportingDatabase_BuiltFromAQuery_HoldsItsRows()
        {
            var core = Core();
            var db = new galrarix.SellarenlisedQuery.Database.Item("RPT" + Guid.NewGuid().ToString("N").Substring(0, 8), "Sales reporting");   // the server loads earlier runs' databases
            db.Sync(core, true);
            Assert.True(db.library.SqlDatabaseCreate(out string err), err);
            Assert.True(db.DatabaseResyncCoreMemory(Session, true, false, false, out err), err);
            var list = new galrarix.SellarenlisedQuery.Database.List(core);
            Assert.True(list.SqlDatabaseListLoad(out err), err);
            Assert.True(list.Find(db.ID, out db));
            db.Sync(core, false);
            var table = new galrarix.SellarenlisedQuery.Table.Item("SalesCopy", "Sales copy");
            table.seed.queryItem = SalesQuery("/Region", "/Units");
            Assert.True(db.TableCreate(Session, table, out err), err);
            using (var conn = new Npgsql.NpgsqlConnection(EngineHost.ConnectionString(db.DatabaseNameGet())))
            {
                conn.Open();
                string sqlTable = db.library.SqlTableNameGet(table, true, false, "");
                var r = new Npgsql.NpgsqlCommand("SELECT * FROM " + sqlTable + " ORDER BY 1", conn).ExecuteReader();
                var rows = new System.Collections.Generic.List<string>();
                while (r.Read()) rows.Add(r.GetString(0).Trim() + "=" + r.GetInt32(1));
                Assert.Equal(new[] { "East=7", "North=3", "South=1" }, rows);
            }
        }

        // On PostgreSQL a restrict list in the client settings keeps the reporting databases it names.
        [Fact]
        public void ReportingDatabase_NamedInTheRestrictList_IsListed()
        {
            var core = Core();
            var db = new galrarix.SellarenlisedQuery.Database.Item("RPT" + Guid.NewGuid().ToString("N").Substring(0, 8), "Sales reporting");
            db.Sync(core, true);
            Assert.True(db.library.SqlDatabaseCreate(out string err), err);
            Assert.True(db.DatabaseResyncCoreMemory(Session, true, false, false, out err), err);
            var settings = core.client.settings.metadata.product;
            string before = settings.mqDatabaseRestrictList;
            settings.mqDatabaseRestrictList = "SLMQ_OTHER, " + db.DatabaseNameGet();
            try
            {
                var list = new galrarix.SellarenlisedQuery.Database.List(core);
                Assert.True(list.SqlDatabaseListLoad(out err), err);
                Assert.True(list.Find(db.ID, out db));
            }
            finally { settings.mqDatabaseRestrictList = before; }
        }

        // In a detail query a text output linked to a filter is refused with the hint for text (Count, Min or Max).
        [Fact]
        public void Query_WithATextOutputLinkedToAFilter_IsRejectedWithTheTextHint()
        {
            var core = Core();
            var query = SalesQuery("/Amount");
            var region = new OutputItem("/Region");
            region.attributes.filterLink = "North";
            query.output.Add(region);
            query.filter.Add(new FilterItem("/Region", FilterOperator.Equal, "North") { name = "North" });
            Assert.False(new Process(core).Validate(Session, query, ValidLevel.All));
            Assert.Contains("'North' to a text output ensure it also has an Aggregation applied, such as Count, Min or Max", query.status.message + " " + query.status.details);
        }

        // A filter on a UTC date-time field is checked as a date filter: relative date syntax it cannot read is refused.
        [Fact]
        public void Query_FilteredOnAUtcDateTimeFieldWithUnreadableRelativeDate_IsRejected()
        {
            var core = Core();
            var query = SalesQuery("/Region");
            query.filter.Add(new FilterItem("/Sold", FilterOperator.GreaterEqual, "DATE +zz"));
            Assert.False(new Process(core).Validate(Session, query, ValidLevel.All));
            Assert.Contains("DATE +zz", query.status.message);
        }

        /// <summary>
        /// Foundry's report pack step (Publisher.ProductCreateReportPack) over SALES with writeback on Targets and a file column on
        /// Orders, its grids run as the REST report pages run them: Targets' edit column fills its stored link template
        /// with the row's key (Replace, UrlEncode, JSONEncode) and Orders' view column registers the row's file for the Content
        /// page (UrlRegisterId), named by its field code in quotes. The fields are the grids' columns again (their output
        /// restriction had settled on None).
        /// </summary>
        [Fact]
        public void ReportPack_GridsFillTheirEditAndViewLinks()
        {
            var core = Core();
            Assert.Equal(galrarix.Schema.Product.Item.LoadStatus.OK, new galrarix.Schema.Product.Item().Open(galrarix.Core.environment.directory.metaData + "SALES.meta", out var pack));
            Assert.True(pack.table.FindCode("Targets", out var targets));
            targets.behaviour.allowWriteBack = true;   // as Foundry's tables have it
            Assert.True(pack.table.FindCode("Orders", out var orders));
            orders.field.items.Single(f => f.code == "doc").comment = "<WritebackFileImage>";
            Assert.True(galrarix.Library.Publisher.ProductCreateReportPack(pack, pack.version, "SALES", "Sales", "", "", "", "", null, false, true, null, out var pubList));

            var grid = pubList.items.Single(r => r.code == "Targets").queryItem;
            Assert.True(new Process(core).Execute(Session, grid, true, out galrarix.Query.Data.Results rows), grid.status.message);
            int region = grid.output.items.FindIndex(o => o.name == "Region");
            Assert.Contains("onclick=\"FormEditWinShow('Targets','&editkey=North');\"", (string)rows.row.items.Single(r => (string)r.cell[region].value == "North").cell[0].value);

            grid = pubList.items.Single(r => r.code == "Orders").queryItem;
            Assert.True(new Process(core).Execute(Session, grid, true, out rows), grid.status.message);
            int id = grid.output.items.FindIndex(o => o.name == "id"), view = grid.output.items.FindIndex(o => o.function == OutputFunction.Expression);
            string link = (string)rows.row.items.Single(r => Convert.ToInt32(r.cell[id].value) == 1).cell[view].value;
            var registered = System.Text.RegularExpressions.Regex.Match(link, "urlRegId=([^&]+)&fileName=doc&");
            Assert.True(registered.Success, link);
            Assert.True(core._urlResisterList.Find(registered.Groups[1].Value, out var file));
            Assert.Equal(new byte[] { 0x25, 0x50, 0x44, 0x46 }, file.bufBinary ?? Convert.FromBase64String(file.buffer));   // what the Content page serves
        }

        // A table redirect filter left at all values (or DEFAULT) keeps the query on its own table.
        [Fact]
        public void Query_WithATableRedirectOfAllValues_StaysOnItsTable()
        {
            var core = Core();
            var query = SalesQuery("/Region");
            query.filter.Add(new FilterItem("/__sysFldTableRedirect", FilterOperator.Equal, "<ALL>"));
            Assert.True(new Process(core).Validate(Session, query, ValidLevel.All), query.status.message);
            Assert.Equal("Sales", query.tableCode);
        }

        // A number field's filter value that is no number is refused by validation, not written into the SQL.
        [Fact]
        public void Query_FilteredOnANumberFieldWithText_IsRejected()
        {
            var core = Core();
            var query = SalesQuery("/Region");
            query.filter.Add(new FilterItem("/Units", FilterOperator.Equal, "abc"));
            Assert.False(new Process(core).Validate(Session, query, ValidLevel.All));
            Assert.Contains("abc", query.status.message);
        }

        // The web query builder's import of a query that reads as null keeps the builder's query.
        [Fact]
        public void WebQueryBuilderImport_OfANullQuery_KeepsTheBuildersQuery()
        {
            var core = Core();
            var qb = new galrarix.WebApp.QueryBuilder.Main { action = new galrarix.WebApp.QueryBuilder.Action { move = new galrarix.WebApp.QueryBuilder.ActionMove() }, query = SalesQuery("/Region") };
            qb.action.move.move.source = "<QueryCommandItem xsi:nil=\"true\" xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" />";
            Assert.True(galrarix.Query.Library.WebQueryBuilder.ImportQuery(core, Session, qb));
            Assert.Equal("Sales", qb.query.tableCode);
        }

        // A System MsTeams query with a repeater over a sub-query runs once per value, each value put into its Teams channel link.
        [Fact]
        public void MsTeamsQuery_WithARepeater_PutsEachValueInTheTeamsLink()
        {
            var core = Core();
            Assert.True(core.product.FindCode("System", out galrarix.Schema.Product.Item system));
            if (!system.table.FindCode("MsTeams", out var teams))
            {
                teams = system.table.Add("MsTeams", "MsTeams", galrarix.Schema.Table.Category.Table, system.table);
                foreach (string code in new[] { "UrlLinkTeams", "Repeater" })
                    teams.field.Add(new galrarix.Schema.Field.Item(galrarix.Schema.Field.Category.Field, code, code, code, CalDataType.String, SqlDataType.Char));
            }
            var query = new galrarix.Query.Command.Item(QueryMode.Detail, "", "System", "MsTeams");
            query.filter.Add(new FilterItem("/UrlLinkTeams", FilterOperator.Equal, "https://teams.example/l/channel/<in>/"));
            var repeater = new FilterItem("/Repeater", FilterOperator.In, "") { name = "Region" };
            repeater.attributes.subQuery = new FilterSubQuery { queryItem = SalesQuery("/Region") };
            query.filter.Add(repeater);
            Assert.False(new Process(core).Execute(Session, query, true, out galrarix.Query.Data.Results results));
            Assert.Contains("https://teams.example/l/channel/East/", query.status.message);   // the link is no channel link: the first run stops there
        }

        // A cube set in an openrowset MDX query marked MDX_FILTER_AUTO=TRUE is wrapped in filter() from the report's filters,
        // as SQL Server queries are built: Greater keeps the members above the value, Less those below it, NotBetween those
        // outside the range.
        [Fact]
        public void MdxFilterHints_ComparisonFilters_KeepTheMembersTheFilterAsksFor()
        {
            var year = new galrarix.Schema.Field.Item(galrarix.Schema.Field.Category.Field, "Year", "Year", "Year", CalDataType.String, SqlDataType.VarChar);
            year.sql.orginal.name = "[Date].[Year].[Year].[MEMBER_CAPTION]";   // as a cube column comes from the openrowset
            var query = SalesQuery("/Year");
            query.filter.Add(new FilterItem("/Year", FilterOperator.Greater, "2020") { attributes = { logic = Logic.And }, details = new galrarix.Query.Command.Objects.ItemDetails { field = year } });
            string sql = "SELECT * FROM openrowset('MSOLAP', 'Data Source=cube', 'SELECT {[Date].[Year].[Year].members} ON 1 FROM [Sales]') /*MDX_FILTER_AUTO=TRUE*/";
            Assert.Contains("filter( [Date].[Year].[Year].members,[Date].[Year].currentmember.Name > \"2020\")", new galrarix.Query.Sql.Builder(null, query).BuildMdxFilterHints(sql));
            query.filter.items[0].op = FilterOperator.Less;
            Assert.Contains("[Date].[Year].currentmember.Name < \"2020\")", new galrarix.Query.Sql.Builder(null, query).BuildMdxFilterHints(sql));
            query.filter.items[0].op = FilterOperator.NotBetween;   // outside 2020..2022: below or above
            query.filter.items[0].items.Add(new FilterValue("2022"));
            Assert.Contains("Name < \"2020\" or [Date].[Year].currentmember.Name > \"2022\")", new galrarix.Query.Sql.Builder(null, query).BuildMdxFilterHints(sql));
        }

        // On an Access product a field whose value list only filters (where clauses, no output values) is output as its column.
        [Fact]
        public void ValueListField_WithNoOutputValuesOnAccess_KeepsItsColumn()
        {
            var grade = new galrarix.Schema.Field.Item(galrarix.Schema.Field.Category.Field, "Grade", "Grade", "grade", CalDataType.String, SqlDataType.VarChar);
            grade.behaviour.filter.validationMethod = FilterValidationMethod.ValueList;
            grade.behaviour.filter.validationBuffer = "<item><code>A</code><description>Top</description><where>grade = 'A'</where></item>";
            var builder = new galrarix.Query.Sql.Builder(null, SalesQuery("/Grade")) { _platform = galrarix.Connection.Platform.MsAccess };
            string column = "J001.grade";
            Assert.True(builder.BuildSqlFieldWrappers(ref column, new galrarix.Query.Command.Objects.ItemDetails { field = grade }, null));
            Assert.Equal("J001.grade", column);
        }

        // A web spreadsheet's table cell (QueryBlock, mdTable) whose saved meta has no table value yet runs its query.
        [Fact]
        public void QueryBlock_TableCellWithMetaButNoValue_RunsItsQuery()
        {
            var core = Core();
            string data = galrarix.Library.Strings.Base64ZipEncode(SalesQuery("/Region", "/Units").SerializeStringWrite(), false);
            var block = new galrarix.WebApp.QueryBlock.Main().SerializeStringReadJson("{\"storage\":[{\"code\":\"q1\",\"data\":\"" + data + "\"}],"
                + "\"queries\":[{\"code\":\"q1\",\"mode\":\"mdTable\",\"sheet\":\"Sheet1\",\"row\":0,\"col\":0,\"meta\":{\"formula\":\"=mdTable(q1)\"}}]}");
            block.Prepare(core, new Process(core), Session, "http://localhost/");
            var response = block.Process(core, new Process(core), Session, "", "http://localhost/", "Total");
            Assert.Equal(3, response.items.Single().result.meta.recordCount);
        }

        // A value list with a <null> entry (Studio's value list of a text or number field) shows the column's NULLs as its description.
        [Fact]
        public void ValueListFields_WithANullEntry_ShowTheNullsAsItsDescription()
        {
            var core = Core();
            Assert.True(core.product.FindCode("SALES", out galrarix.Schema.Product.Item sales));
            Assert.True(sales.table.FindCode("Orders", out var orders));
            Assert.True(orders.field.FindCode("note", out var note));
            Assert.True(orders.field.FindCode("id", out var id));
            var saved = new[] { note, id }.Select(f => Tuple.Create(f.behaviour.filter.validationMethod, f.behaviour.filter.validationBuffer)).ToArray();
            note.behaviour.filter.validationMethod = id.behaviour.filter.validationMethod = FilterValidationMethod.ValueList;
            note.behaviour.filter.validationBuffer = "<item><code>none</code><description>No note</description><value><null></value></item>";
            id.behaviour.filter.validationBuffer = "<item><code>1</code><description>First</description><value>1</value></item><item><code>0</code><description>Unset</description><value><null></value></item>";
            try
            {
                var query = new galrarix.Query.Command.Item(QueryMode.Detail, "", "SALES", "Orders");
                query.output.Add(new OutputItem("/id"));
                query.output.Add(new OutputItem("/note"));
                Assert.True(new Process(core).Execute(Session, query, true, out galrarix.Query.Data.Results results), query.status.message);
                Assert.Equal(new[] { "2 No note", "3 b", "4 No note", "5 c", "6 d", "First a" }, results.row.items.Select(r => Convert.ToString(r.cell[0].value).Trim() + " " + Convert.ToString(r.cell[1].value).Trim()).OrderBy(s => s));
            }
            finally
            {
                note.behaviour.filter.validationMethod = saved[0].Item1; note.behaviour.filter.validationBuffer = saved[0].Item2;
                id.behaviour.filter.validationMethod = saved[1].Item1; id.behaviour.filter.validationBuffer = saved[1].Item2;
            }
        }

        // A query cascaded from a report (System's _QueryCascade, a SQL Server table variable) holds the report's rows and its total
        // row in its table; the total row's Units cell is blank (total caption <blank>) and goes in as null, a negative total as it is.
        [Fact]
        public void CascadeQuery_OverAReportWithATotalRow_HoldsTheTotalRowInItsTable()
        {
            var core = Core();
            Assert.True(core.product.FindCode("System", out galrarix.Schema.Product.Item system));
            if (!system.table.FindCode("_QueryCascade", out var cascade))
            {
                cascade = system.table.Add("_QueryCascade", "_QueryCascade", galrarix.Schema.Table.Category.Table, system.table);
                cascade.field.Add(new galrarix.Schema.Field.Item(galrarix.Schema.Field.Category.Field, "RowTotalLevel", "RowTotalLevel", "[RowTotalLevel]", CalDataType.Integer, SqlDataType.Integer));
            }
            var report = new galrarix.Query.Command.Item(QueryMode.Detail, "", "SALES", "Sales") { options = new Options { totalCaption = "<blank>" } };
            report.output.Add(new OutputItem("/Units") { name = "Units" });
            report.output.Add(new OutputItem("Refund", CalDataType.Decimal, "{%Amount}*-1", "", "Refund") { name = "Refund", showTotal = OutputShowTotal.Sum });
            report.output.Add(new OutputItem("/Amount") { name = "Amount", showTotal = OutputShowTotal.Sum });
            var query = new galrarix.Query.Command.Item(QueryMode.Detail, "", "System", "_QueryCascade");
            query.output.Add(new OutputItem("/Units"));
            query.output.Add(new OutputItem("/RowTotalLevel"));
            query.OptionsQueryCascadeSet(report);
            new Process(core).Execute(Session, query, true, out galrarix.Query.Data.Results results);   // the table variable's SQL runs on SQL Server only
            var table = core._webPageTableCache.items.LastOrDefault(c => c.code.StartsWith("QueryCascade_"));
            Assert.True(table != null, query.status.message);
            Assert.Contains("(1,null,-242.75,242.75)", table.buffer2);
        }

        [Fact]
        public void Query_WithAnOutputOnAMissingField_IsRejected()
        {
            var core = Core();
            var query = SalesQuery("/Region", "/Discount");
            Assert.False(new Process(core).Validate(Session, query, ValidLevel.All));
            Assert.NotEqual(galrarix.Query.Status.Category.OK, query.status.category);
            Assert.Contains("Discount", query.status.message + query.status.details);
        }

        // Unticking the web query builder's suppress-zero-rows option (its Options move) takes the hint off the query, so the option stays unticked.
        [Fact]
        public void WebQueryBuilderOptions_WithSuppressZeroRowsUnticked_DropTheHint()
        {
            var core = Core();
            var qb = new galrarix.WebApp.QueryBuilder.Main { action = new galrarix.WebApp.QueryBuilder.Action { move = new galrarix.WebApp.QueryBuilder.ActionMove() }, query = SalesQuery("/Region") };
            qb.query.options = new Options { hints = "<SupZeroRows>" };
            qb.display.filter.items.Add(new galrarix.WebApp.QueryBuilder.DisplayFilterItem(0));
            qb.action.move.move.displayIndex = 0;
            qb.action.move.move.category = "Table";
            qb.action.move.move.source = "Options";
            Assert.True(galrarix.Query.Library.WebQueryBuilder.FilterChange(core, Session, qb));
            Assert.DoesNotContain("<SupZeroRows>", qb.query.options.hints);
            Assert.False(qb.display.filter.options.suppressZeroRows);
        }

        // A filter value given as an expression with text after its closing bracket keeps that text: _Expression("Nor")th filters on North.
        [Fact]
        public void Query_FilteredOnAnExpressionWithTextAfterIt_KeepsTheText()
        {
            var core = Core();
            var query = SalesQuery("/Region", "/Units");
            query.filter.Add(new FilterItem("/Region", FilterOperator.Equal, "_Expression(\"Nor\")th"));
            Assert.True(new Process(core).Execute(Session, query, true, out galrarix.Query.Data.Results results), query.status.message + " " + query.status.details);
            Assert.Equal(3, Convert.ToInt32(results.row.items.Single().cell[1].value));
        }

        // The periods cache loads again once the System Database can be read after a first load that failed.
        [Fact]
        public void PeriodsCache_AfterAFailedFirstLoad_LoadsThePeriodsLater()
        {
            var core = Core();
            Assert.True(galrarix.Query.Library.Periods.Update(core, new galrarix.Query.Periods.Item { group = "GL", periodYear = 2024, periodNo = 1, label = "Jan" }, out string error), error);
            galrarix.Query.Library.Periods._cacheList = null;   // a process that has not loaded them yet
            using (var db = new Npgsql.NpgsqlConnection(EngineHost.ConnectionString("jalranex_engine_qsys")))
            {
                db.Open();
                new Npgsql.NpgsqlCommand("ALTER TABLE \"mdReportRows\" RENAME TO \"mdReportRowsAway\"", db).ExecuteNonQuery();
                try { Assert.Empty(galrarix.Query.Library.Periods.LoadCheck(core).items); }
                finally { new Npgsql.NpgsqlCommand("ALTER TABLE \"mdReportRowsAway\" RENAME TO \"mdReportRows\"", db).ExecuteNonQuery(); }
            }
            galrarix.Query.Library.Periods._cacheExpiresAt = DateTime.Now.AddSeconds(-1);   // its minute is over
            Assert.Contains(galrarix.Query.Library.Periods.LoadCheck(core).items, p => p.label == "Jan");
        }

        // A caller asking for the periods while the first load still reads them waits for that load, not takes an empty list.
        [Fact]
        public void PeriodsCache_AskedDuringTheFirstLoad_GivesTheLoadedPeriods()
        {
            var core = Core();
            Assert.True(galrarix.Query.Library.Periods.Update(core, new galrarix.Query.Periods.Item { group = "GL", periodYear = 2024, periodNo = 2, label = "Feb" }, out string error), error);
            galrarix.Query.Library.Periods._cacheList = null;
            galrarix.Query.Library.Periods._cacheExpiresAt = DateTime.Now.AddSeconds(-1);
            using (var db = new Npgsql.NpgsqlConnection(EngineHost.ConnectionString("jalranex_engine_qsys")))
            {
                db.Open();
                var hold = db.BeginTransaction();   // the first load's read waits while the table is held
                new Npgsql.NpgsqlCommand("LOCK TABLE \"mdReportRows\"", db, hold).ExecuteNonQuery();
                var first = System.Threading.Tasks.Task.Run(() => galrarix.Query.Library.Periods.LoadCheck(core));
                var waiting = new Npgsql.NpgsqlCommand("SELECT count(*) FROM pg_locks WHERE NOT granted", db, hold);
                Assert.True(System.Threading.SpinWait.SpinUntil(() => (long)waiting.ExecuteScalar() > 0, 10000));
                var second = System.Threading.Tasks.Task.Run(() => galrarix.Query.Library.Periods.LoadCheck(core));
                second.Wait(2000);
                hold.Commit();
                Assert.Contains(first.Result.items, p => p.label == "Feb");
                Assert.Contains(second.Result.items, p => p.label == "Feb");
            }
        }
    }
}
