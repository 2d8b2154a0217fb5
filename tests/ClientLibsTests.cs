using System;
using System.Data;
using System.Data.Common;
using System.IO;
using System.Linq;
using galrarix.Query.Command;
using Item = galrarix.Query.Command.Item;
using galrarix.Schema.Field;
using Xunit;

namespace galrarix.Tests
{
    /// <summary>
    /// The client libraries over one local engine: a SALES product whose table is on PostgreSQL, read through the
    /// gateway (016), its ADO.NET provider (007), a cube (021) and a page report (008 with 012).
    /// </summary>
    static class ClientHost
    {
        public const string User = "cara", Password = "s3cret-Pass";
        static galrarix.Gateway.Main _gateway;
        static Guid _session;

        /// <summary>The gateway as a program starts it with a local connection, and a signed-in user's session.</summary>
        public static galrarix.Gateway.Main Gateway(out Guid session)
        {
            lock (typeof(ClientHost))
            {
                if (_gateway == null)
                {
                    string metaData = EngineHost.Folders("client");
                    EngineHost.CreateDatabase("jalranex_client_sys");
                    EngineHost.ProductSave(metaData, "System", galrarix.Schema.Product.Item.LicenceTypeInternal.System);
                    EngineHost.ConnectionLocalSet("System", "jalranex_client_sys");
                    EngineHost.CreateDatabase("jalranex_client",
                        "CREATE TABLE sales (region varchar(20), amount numeric(12,2))",
                        "INSERT INTO sales VALUES ('North', 120.50), ('South', 80.00), ('East', 42.25)",
                        "CREATE TABLE regions (code varchar(20) PRIMARY KEY, name varchar(40))",
                        "INSERT INTO regions VALUES ('North', 'Northern'), ('South', 'Southern'), ('East', 'Eastern')");
                    var product = new galrarix.Schema.Product.Item("SALES", "SALES");
                    product.licenceType = galrarix.Schema.Product.Item.LicenceTypeInternal.Demo;
                    var table = product.table.Add("Sales", "Sales", galrarix.Schema.Table.Category.Table, product.table);
                    table.sql.name = "sales";
                    var region = new galrarix.Schema.Field.Item(galrarix.Schema.Field.Category.Field, "Region", "Region", "region", CalDataType.String, SqlDataType.Char);
                    table.field.Add(region);
                    table.field.Add(new galrarix.Schema.Field.Item(galrarix.Schema.Field.Category.Field, "Amount", "Amount", "amount", CalDataType.Decimal, SqlDataType.Decimal));
                    // A region looks up its name in Regions (Studio's Lookup window: Inheritance, Regions, Code).
                    var regions = product.table.Add("Regions", "Regions", galrarix.Schema.Table.Category.Table, product.table);
                    regions.sql.name = "regions";
                    var code = new galrarix.Schema.Field.Item(galrarix.Schema.Field.Category.Field, "Code", "Code", "code", CalDataType.String, SqlDataType.Char);
                    code.lookup.category = ItemLookupCategory.None;
                    code.isUnique = true;   // its primary key, as Table Import reads it
                    regions.field.Add(code);
                    regions.field.Add(new galrarix.Schema.Field.Item(galrarix.Schema.Field.Category.Field, "Name", "Name", "name", CalDataType.String, SqlDataType.Char));
                    region.lookup.category = ItemLookupCategory.Inheritance;
                    region.lookup.linkID = regions.ID;
                    region.lookup.link2ID = code.ID;
                    product.Save(metaData + "SALES.meta");
                    EngineHost.ConnectionLocalSet("SALES", "jalranex_client");

                    var gateway = new galrarix.Gateway.Main();
                    gateway.silentRunning = true;
                    galrarix.Core.environment.LoadSettings();
                    EngineHost.AppDirectorySet();
                    Assert.True(gateway.server.Startup(false, out string err), err);
                    Assert.True(gateway.localIsActive);
                    // The user as Site Setup adds it to the local engine.
                    var user = new galrarix.Server.User.Item(User, "Cara", true);
                    user.password = Password;
                    Assert.True(gateway.coreLocal.server.user.Add(user));
                    Assert.True(gateway.server.user.SessionCreate(User, Password, 30, out _session));
                    _gateway = gateway;
                }
                session = _session;
                return _gateway;
            }
        }

        /// <summary>A detail query on the SALES table, as the query builder stores it.</summary>
        public static Item SalesQuery()
        {
            var query = new Item(galrarix.Query.QueryMode.Detail, "", "SALES", "Sales");
            query.output.Add(new OutputItem("/Region", "Region"));
            query.output.Add(new OutputItem("/Amount", "Amount"));
            return query;
        }
    }

    /// <summary>One class, so that its tests run together on the host's folders (other classes point them elsewhere).</summary>
    public class ClientLibsTests
    {
        [Fact]
        public void LocalGateway_RunsAQueryOverTheProductTable()
        {
            var gateway = ClientHost.Gateway(out Guid session);
            var query = ClientHost.SalesQuery();
            Assert.True(gateway.query.Execute(session, query, out galrarix.Query.Data.Results results), query.status.message + " " + query.status.details);
            var rows = results.row.items.Select(r => Convert.ToString(r.cell[0].value).Trim() + "=" + Convert.ToDecimal(r.cell[1].value)).OrderBy(s => s);
            Assert.Equal(new[] { "East=42.25", "North=120.50", "South=80.00" }, rows);
        }

        [Fact]
        public void AdoNetCaller_ReadsTheQueryRowsThroughTheRegisteredProvider()
        {
            ClientHost.Gateway(out Guid _);   // the product, its data and the user
            // The provider row as the installer registers it under system.data/DbProviderFactories.
            DataTable registered = DbProviderFactories.GetFactoryClasses();
            DataRow row = registered.Rows.Add("JalraNex Data Provider", "JalraNex Data Provider", "galrarix.DataProvider", "galrarix.DataProvider.Factory, galrarix.DataProvider");
            DbProviderFactory factory = DbProviderFactories.GetFactory(row);
            using (DbConnection connection = factory.CreateConnection())
            {
                connection.ConnectionString = "User ID=" + ClientHost.User + ";Password=" + ClientHost.Password;
                connection.Open();
                DbCommand command = connection.CreateCommand();
                command.CommandText = ClientHost.SalesQuery().SerializeStringWrite();
                var rows = new System.Collections.Generic.List<string>();
                using (DbDataReader reader = command.ExecuteReader())
                {
                    Assert.Equal("Region", reader.GetName(0));
                    while (reader.Read()) rows.Add(Convert.ToString(reader.GetValue(0)).Trim() + "=" + Convert.ToDecimal(reader.GetValue(reader.GetOrdinal("Amount"))));
                }
                Assert.Equal(new[] { "East=42.25", "North=120.50", "South=80.00" }, rows.OrderBy(r => r));
            }
        }

        [Fact]
        public void AdoNetCaller_LookupQueryListsTheCodesWithTheirDescriptions()
        {
            ClientHost.Gateway(out Guid _);
            DataRow row = DbProviderFactories.GetFactoryClasses().Rows.Add("JalraNex Data Provider", "JalraNex Data Provider", "galrarix.DataProvider", "galrarix.DataProvider.Factory, galrarix.DataProvider");
            using (DbConnection connection = DbProviderFactories.GetFactory(row).CreateConnection())
            {
                connection.ConnectionString = "User ID=" + ClientHost.User + ";Password=" + ClientHost.Password;
                connection.Open();
                // The provider's lookup of a query's field, run as its command (SELECT code, name FROM regions)
                DbCommand command = connection.CreateCommand();
                command.CommandText = ((galrarix.DataProvider.Connection)connection).ConvertToLookupQuery(ClientHost.SalesQuery().SerializeStringWrite(), "/Region");
                var rows = new System.Collections.Generic.List<string>();
                using (DbDataReader reader = command.ExecuteReader())
                    while (reader.Read()) rows.Add(Convert.ToString(reader.GetValue(0)).Trim() + "=" + Convert.ToString(reader.GetValue(1)).Trim());
                Assert.Equal(new[] { "East=Eastern", "North=Northern", "South=Southern" }, rows);
            }
        }

        [Fact]
        public void AdoNetCaller_DataAdapterOverACommandFillsItsRows()
        {
            ClientHost.Gateway(out Guid _);
            DataRow row = DbProviderFactories.GetFactoryClasses().Rows.Add("JalraNex Data Provider", "JalraNex Data Provider", "galrarix.DataProvider", "galrarix.DataProvider.Factory, galrarix.DataProvider");
            using (DbConnection connection = DbProviderFactories.GetFactory(row).CreateConnection())
            {
                connection.ConnectionString = "User ID=" + ClientHost.User + ";Password=" + ClientHost.Password;
                connection.Open();
                DbCommand command = connection.CreateCommand();
                command.CommandText = ClientHost.SalesQuery().SerializeStringWrite();
                // The adapter runs the command on the command's own connection (Mend DataAdapter.cs).
                Assert.Equal(3, ((IDataAdapter)new galrarix.DataProvider.DataAdapter((galrarix.DataProvider.Command)command)).Fill(new DataSet()));
            }
        }

        [Fact]
        public void AdoNetCaller_SelectWrappedQueryReadsItsRows()
        {
            ClientHost.Gateway(out Guid _);
            DataRow row = DbProviderFactories.GetFactoryClasses().Rows.Add("JalraNex Data Provider", "JalraNex Data Provider", "galrarix.DataProvider", "galrarix.DataProvider.Factory, galrarix.DataProvider");
            using (DbConnection connection = DbProviderFactories.GetFactory(row).CreateConnection())
            {
                connection.ConnectionString = "User ID=" + ClientHost.User + ";Password=" + ClientHost.Password;
                connection.Open();
                DbCommand command = connection.CreateCommand();
                // A host that wraps the definition in SQL-looking text, its closing tag ending the text (Mend Command.cs).
                command.CommandText = "select " + ClientHost.SalesQuery().SerializeStringWrite().TrimEnd();
                int rows = 0;
                using (DbDataReader reader = command.ExecuteReader())
                    while (reader.Read()) rows++;
                Assert.Equal(3, rows);
            }
        }

        [Fact]
        public void CubeBuiltFromQueryRows_AnswersASumThroughTheCubeProvider()
        {
            var gateway = ClientHost.Gateway(out Guid session);
            var query = ClientHost.SalesQuery();
            Assert.True(gateway.query.Execute(session, query, out galrarix.Query.Data.Results results), query.status.message);
            // As CubeServerProcesses.LoadCube caches the cube of a published query under its table code.
            var cube = new galrarix.Cube.Cube("SalesCube");
            cube.Initialise(query, results);
            cube.Load(query, results);
            galrarix.Cube.Server.CubeServer.Cubes.Add(new galrarix.Cube.Server.CacheInstance("SalesCube", cube, session));

            // The pass-through query the engine writes for a table on a cube connection.
            var total = new Item(galrarix.Query.QueryMode.Detail, "", "SALES", "SalesCube");
            total.output.Add(new OutputItem("/Amount", "Amount"));
            using (DbConnection connection = galrarix.Cube.DataProvider.Factory.Instance.CreateConnection())
            {
                connection.Open();
                DbCommand command = connection.CreateCommand();
                command.CommandText = galrarix.Library.Serialize.XmlStringWrite(new galrarix.Query.PassThrough(session, "", total));
                using (DbDataReader reader = command.ExecuteReader())
                {
                    Assert.True(reader.Read());
                    Assert.Equal(242.75m, Convert.ToDecimal(reader.GetValue(0)));
                }
            }
        }

        [Fact]
        public void CubeProvider_SumsTheMeasureOfAQueryGroupedByAnotherField()
        {
            var gateway = ClientHost.Gateway(out Guid session);
            var query = ClientHost.SalesQuery();
            Assert.True(gateway.query.Execute(session, query, out galrarix.Query.Data.Results results), query.status.message);
            var cube = new galrarix.Cube.Cube("SalesByRegion");
            cube.Initialise(query, results);
            cube.Load(query, results);
            galrarix.Cube.Server.CubeServer.Cubes.Add(new galrarix.Cube.Server.CacheInstance("SalesByRegion", cube, session));

            var total = new Item(galrarix.Query.QueryMode.Detail, "", "SALES", "SalesByRegion");
            total.output.Add(new OutputItem("/Region", "Region"));
            total.output.Add(new OutputItem("/Amount", "Amount") { function = OutputFunction.Sum });
            using (DbConnection connection = galrarix.Cube.DataProvider.Factory.Instance.CreateConnection())
            {
                connection.Open();
                DbCommand command = connection.CreateCommand();
                command.CommandText = galrarix.Library.Serialize.XmlStringWrite(new galrarix.Query.PassThrough(session, "", total));
                using (DbDataReader reader = command.ExecuteReader())
                {
                    Assert.True(reader.Read());
                    Assert.Equal(242.75m, Convert.ToDecimal(reader.GetValue(0)));
                }
            }
        }

        [Fact]
        public void CubeProvider_SumsTheRowsOfAFilterWithOneValue()
        {
            var gateway = ClientHost.Gateway(out Guid session);
            var query = new Item(galrarix.Query.QueryMode.Detail, "", "SALES", "Sales");
            query.output.Add(new OutputItem("/Region"));
            query.output.Add(new OutputItem("/Amount"));
            Assert.True(gateway.query.Execute(session, query, out galrarix.Query.Data.Results results), query.status.message);
            var cube = new galrarix.Cube.Cube("SalesByPath");
            cube.Initialise(query, results);
            cube.Load(query, results);
            galrarix.Cube.Server.CubeServer.Cubes.Add(new galrarix.Cube.Server.CacheInstance("SalesByPath", cube, session));

            var north = new Item(galrarix.Query.QueryMode.Detail, "", "SALES", "SalesByPath");
            north.output.Add(new OutputItem("/Amount"));
            north.filter.Add(new FilterItem("/Region", FilterOperator.Equal, "North"));
            using (DbConnection connection = galrarix.Cube.DataProvider.Factory.Instance.CreateConnection())
            {
                connection.Open();
                DbCommand command = connection.CreateCommand();
                command.CommandText = galrarix.Library.Serialize.XmlStringWrite(new galrarix.Query.PassThrough(session, "", north));
                using (DbDataReader reader = command.ExecuteReader())
                {
                    Assert.True(reader.Read());
                    Assert.Equal(120.50m, Convert.ToDecimal(reader.GetValue(0)));
                }
            }
        }

        [Fact]
        public void CubeLoadedFromAReader_WithANullInAColumn_AnswersTheTotalOfItsValues()
        {
            ClientHost.Gateway(out Guid session);
            var table = new DataTable();
            table.Columns.Add("Region", typeof(string));
            table.Columns.Add("Amount", typeof(decimal));
            table.Rows.Add("North", 120.50m);
            table.Rows.Add("South", DBNull.Value);
            table.Rows.Add("East", 42.25m);
            var cube = new galrarix.Cube.Cube("SalesFromReader");
            cube.Initialise(table.CreateDataReader());
            cube.Load(table.CreateDataReader());
            galrarix.Cube.Server.CubeServer.Cubes.Add(new galrarix.Cube.Server.CacheInstance("SalesFromReader", cube, session));

            var total = new Item(galrarix.Query.QueryMode.Detail, "", "SALES", "SalesFromReader");
            total.output.Add(new OutputItem("/Amount", "Amount") { function = OutputFunction.Sum });
            using (DbConnection connection = galrarix.Cube.DataProvider.Factory.Instance.CreateConnection())
            {
                connection.Open();
                DbCommand command = connection.CreateCommand();
                command.CommandText = galrarix.Library.Serialize.XmlStringWrite(new galrarix.Query.PassThrough(session, "", total));
                using (DbDataReader reader = command.ExecuteReader())
                {
                    Assert.True(reader.Read());
                    Assert.Equal(162.75m, Convert.ToDecimal(reader.GetValue(0)));
                }
            }
        }

        [Fact]
        public void ReportRenderedToPdf_HoldsTheRowsOfItsQuery()
        {
            ClientHost.Gateway(out Guid _);
            string rdlx = "<Report xmlns=\"http://schemas.microsoft.com/sqlserver/reporting/2005/01/reportdefinition\">"
                + "<DataSources><DataSource Name=\"Jalranex\"><ConnectionProperties><DataProvider>Jalranex</DataProvider>"
                + "<ConnectString>User ID=" + ClientHost.User + ";Password=" + ClientHost.Password + "</ConnectString></ConnectionProperties></DataSource></DataSources>"
                + "<DataSets><DataSet Name=\"Q001\"><Query><DataSourceName>Jalranex</DataSourceName><CommandText>"
                + System.Security.SecurityElement.Escape(ClientHost.SalesQuery().SerializeStringWrite()) + "</CommandText></Query>"
                + "<Fields><Field Name=\"Region\"><DataField>Region</DataField></Field><Field Name=\"Amount\"><DataField>Amount</DataField></Field></Fields></DataSet></DataSets>"
                + "<Body><ReportItems><Table Name=\"Table1\"><DataSetName>Q001</DataSetName><Details><TableRows><TableRow><TableCells>"
                + "<TableCell><ReportItems><Textbox Name=\"T1\"><Value>=Fields!Region.Value</Value></Textbox></ReportItems></TableCell>"
                + "<TableCell><ReportItems><Textbox Name=\"T2\"><Value>=Fields!Amount.Value</Value></Textbox></ReportItems></TableCell>"
                + "</TableCells></TableRow></TableRows></Details></Table></ReportItems></Body></Report>";
            string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".pdf");
            try
            {
                new galrarix.AR.Library.Render().ConvertToPdfAsFile(rdlx, "Sales", "test", "", "", file);
                string text = File.ReadAllText(file);
                foreach (string value in new[] { "North", "120.5", "South", "80", "East", "42.25" }) Assert.Contains(value, text);
            }
            finally { File.Delete(file); }
        }
    }
}
