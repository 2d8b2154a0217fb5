using System;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using Npgsql;
using Xunit;

namespace galrarix.Tests
{
    /// <summary>Table import from a PostgreSQL database through the shipped catalogue scripts.</summary>
    public class SchemaImportTests
    {
        [Fact]
        public void Import_ReadsTablesFieldsAndForeignKeysOfAPostgreSqlDatabase()
        {
            galrarix.Debug.Log.mode = galrarix.Debug.Mode.Console;   // errors are written, not shown
            EngineHost.CreateDatabase("jalranex_import",
                "CREATE TABLE \"Customer\" (id serial PRIMARY KEY, region integer NOT NULL, name varchar(40) NOT NULL, UNIQUE (id, region))",
                "CREATE TABLE orders (order_id integer PRIMARY KEY, customer_id integer REFERENCES \"Customer\"(id), customer_region integer, amount numeric(10,2),"
                + " CONSTRAINT orders_customer_region_fkey FOREIGN KEY (customer_id, customer_region) REFERENCES \"Customer\"(id, region))");
            var templates = new galrarix.Connection.Template.List();
            templates.CreateStandardDefaults();
            Assert.True(templates.FindCode("PostgreSQL", out var postgres));
            var conn = new galrarix.Connection.ItemDetails(postgres) { connectionString = EngineHost.ConnectionString("jalranex_import"), providerLocation = typeof(NpgsqlConnection).Assembly.Location };

            var tables = new galrarix.Schema.Import.Tables().Read(conn, "", "public", "", true);
            Assert.Equal(new[] { "Customer", "orders" }, tables.items.Select(t => t.sql.orginal.name).ToArray());
            Assert.Equal("\"public\".\"Customer\"", tables.items[0].sql.name);

            var fields = new galrarix.Schema.Import.Fields().Read(conn, "", "public", "Customer", true);
            Assert.Equal(new[] { "id", "region", "name" }, fields.items.Select(f => f.sql.orginal.name).ToArray());
            Assert.True(fields.items[0].sql.isIdentity);
            Assert.False(fields.items[2].sql.isNullable);
            Assert.Equal(40, fields.items[2].sql.length);

            var keys = new galrarix.Schema.Import.ForeignKeys().Read(conn, "");
            Assert.Equal(new[] { "orders_customer_id_fkey", "orders_customer_region_fkey" }, keys.items.Select(k => k.table1.constriantName).ToArray());
            Assert.Equal("Customer", keys.items[0].table2.name);
            Assert.Equal(new[] { "customer_id", "customer_region" }, keys.items[1].table1.items.Select(c => c.name).ToArray());
            Assert.Equal(new[] { "id", "region" }, keys.items[1].table2.items.Select(c => c.name).ToArray());
        }

        /// <summary>
        /// Studio: a new product's PostgreSQL connection entered in the property grid's connection template,
        /// then Product > Import Tables: Get Tables lists the database's table and OK adds it with its fields (Xvfb).
        /// </summary>
        [Fact]
        public void StudioImportTables_ConnectsWithTheGridValues_AndAddsTheTableWithItsFields()
        {
            EngineHost.Folders("studioimport");
            EngineHost.CreateDatabase("jalranex_studio_import", "CREATE TABLE sales (region varchar(20), amount numeric(12,2), units integer)");
            EngineHost.AppDirectorySet();
            galrarix.Schema.Product.Item product;
            using (var dlg = new galrarix.Windows.Studio.ProductNew(out product, false))   // File > New
            {
                dlg.Shown += (s, e) =>
                {
                    dlg.Controls.Find("TxProductDescription", true)[0].Text = "SALES";
                    dlg.Controls.Find("txCode", true)[0].Text = "SALES";
                    foreach (ListViewItem item in ((ListView)dlg.Controls.Find("lvPlatforms", true)[0]).Items) item.Checked = item.Text == "PostgreSQL (Npgsql)";
                    ((Button)dlg.Controls.Find("btOK", true)[0]).PerformClick();
                };
                Assert.Equal(DialogResult.OK, dlg.ShowDialog());
            }
            // As File > New leaves the Studio: its primary connection made from the template's defaults.
            var studio = new galrarix.Windows.Studio.StudioMain(new galrarix.Core(), product, product.connection.GetPrimaryConnection(product.connectionTemplate));
            // Connections > PostgreSQL (Npgsql): the values typed into the property grid.
            var bag = new galrarix.Windows.Property.Handler.ConnectionTemplate(Assert.Single(product.connectionTemplate.items), null)._bag;
            var rows = TypeDescriptor.GetProperties(bag);
            var pg = new NpgsqlConnectionStringBuilder(EngineHost.ConnectionString("jalranex_studio_import"));
            rows["ServerName"].SetValue(bag, pg.Host);
            rows["Port"].SetValue(bag, pg.Port);
            rows["Database"].SetValue(bag, pg.Database);
            rows["UserID"].SetValue(bag, pg.Username);
            rows["Password"].SetValue(bag, pg.Password);

            // Product > Import Tables: Get Tables, then OK with the listed table checked; the import's message is closed.
            bool listed = false, inside = false, clicked = false;
            int ticks = 0;
            var timer = new Timer { Interval = 500 };
            timer.Tick += (s, e) =>
            {
                foreach (Form form in Application.OpenForms.Cast<Form>().Where(f => f.Visible).ToArray())
                {
                    if (!(form is galrarix.Windows.Studio.TableImport)) { form.Close(); continue; }
                    var tree = (TreeView)form.Controls.Find("tvImportObjects", true)[0];
                    var ok = (Button)form.Controls.Find("btOK", true)[0];
                    inside = form.ClientRectangle.Contains(ok.Left + ok.Width / 2, ok.Top + ok.Height / 2);
                    if (++ticks > 60) form.Close();
                    else if (tree.Nodes.Count == 0 && !clicked) { clicked = true; form.BeginInvoke((Action)((Button)form.Controls.Find("btGetTables", true)[0]).PerformClick); }
                    else if (tree.Nodes.Count > 0 && !listed) { listed = true; form.BeginInvoke((Action)ok.PerformClick); }
                }
            };
            timer.Start();
            Assert.True(studio._studioMenu.TableImport());
            timer.Stop();
            Assert.True(inside, "OK lies outside the Import Objects window");
            Assert.True(listed, "Get Tables listed no table");
            var table = product.table.items.Single(t => t.sql.orginal.name == "sales");
            var fields = table.field.items.Where(f => f.category == galrarix.Schema.Field.Category.Field).ToList();
            Assert.Equal(new[] { "region", "amount", "units" }, fields.Select(f => f.sql.orginal.name).ToArray());
            Assert.Equal(new[] { "Region", "Amount", "Units" }, fields.Select(f => f.description.xntext).ToArray());
        }

        // File > New as the Studio takes it (a PostgreSQL product), and the Studio it opens.
        static galrarix.Windows.Studio.StudioMain StudioProductNew(string folders, out galrarix.Schema.Product.Item product)
        {
            galrarix.Debug.Log.mode = galrarix.Debug.Mode.Console;   // errors are written, not shown
            EngineHost.Folders(folders);
            EngineHost.AppDirectorySet();
            galrarix.Schema.Product.Item made;
            using (var dlg = new galrarix.Windows.Studio.ProductNew(out made, false))
            {
                dlg.Shown += (s, e) =>
                {
                    dlg.Controls.Find("TxProductDescription", true)[0].Text = "SALES";
                    dlg.Controls.Find("txCode", true)[0].Text = "SALES";
                    foreach (ListViewItem item in ((ListView)dlg.Controls.Find("lvPlatforms", true)[0]).Items) item.Checked = item.Text == "PostgreSQL (Npgsql)";
                    ((Button)dlg.Controls.Find("btOK", true)[0]).PerformClick();
                };
                Assert.Equal(DialogResult.OK, dlg.ShowDialog());
            }
            product = made;
            return new galrarix.Windows.Studio.StudioMain(new galrarix.Core(), product, product.connection.GetPrimaryConnection(product.connectionTemplate));
        }

        // Product > Import Tables from a file or folder source: Get Tables, then OK (or Cancel); the import's messages are
        // closed. Gives the tables Get Tables listed.
        static galrarix.Schema.Table.Item[] StudioImportFrom(galrarix.Windows.Studio.StudioMain studio, string source, string path, string classNameOrRoot, bool apiObjects, bool ok)
        {
            var listed = new System.Collections.Generic.List<galrarix.Schema.Table.Item>();
            bool asked = false, done = false;
            int ticks = 0;
            var timer = new Timer { Interval = 500 };
            timer.Tick += (s, e) =>
            {
                foreach (Form form in Application.OpenForms.Cast<Form>().Where(f => f.Visible).ToArray())
                {
                    if (!(form is galrarix.Windows.Studio.TableImport)) { form.Close(); continue; }
                    var tree = (TreeView)form.Controls.Find("tvImportObjects", true)[0];
                    if (++ticks > 120) form.Close();
                    else if (!asked)
                    {
                        asked = true;
                        ((ComboBox)form.Controls.Find("cbSource", true)[0]).SelectedItem = source;
                        form.Controls.Find("txFilterShemaOwner", true)[0].Text = path;
                        form.Controls.Find("cbFilterClassName", true)[0].Text = classNameOrRoot;
                        ((CheckBox)form.Controls.Find("ckApiSystemObjectsCreate", true)[0]).Checked = apiObjects;
                        form.BeginInvoke((Action)((Button)form.Controls.Find("btGetTables", true)[0]).PerformClick);
                    }
                    else if (tree.Nodes.Count > 0 && !done)
                    {
                        done = true;
                        foreach (TreeNode group in tree.Nodes) foreach (TreeNode node in group.Nodes) if (node.Tag is galrarix.Schema.Table.Item) listed.Add((galrarix.Schema.Table.Item)node.Tag);
                        if (ok) form.BeginInvoke((Action)((Button)form.Controls.Find("btOK", true)[0]).PerformClick);
                        else form.Close();
                    }
                }
            };
            timer.Start();
            try
            {
                Assert.True(studio._studioMenu.TableImport());
            }
            finally
            {
                timer.Stop();
                // The dialog keeps the source chosen for its next opening: the database, as the other imports take it.
                galrarix.Library.WinRegistry.RegCommit(galrarix.Library.WinRegistry.RegCatetory.CurrentUser, "Software\\" + galrarix.Core.environment.projectName + "\\UserSettings", "TableImportSource", 0);
            }
            Assert.True(done, "Get Tables listed no table");
            return listed.ToArray();
        }

        /// <summary>
        /// Studio: Product > Import Tables from an XSD file: an element of the table's sequence that has no type is added
        /// as a hidden field beside the typed one (it was left out of the table).
        /// </summary>
        [Fact]
        public void StudioImportTablesFromXsd_KeepsAnElementWithoutTypeAsAHiddenField()
        {
            string xsd = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "jalranex-xsd-" + Guid.NewGuid().ToString("N") + ".xsd");
            System.IO.File.WriteAllText(xsd, "<?xml version=\"1.0\"?>\r\n<xsd:schema xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\">\r\n"
                + "  <xsd:element name=\"Orders\">\r\n    <xsd:complexType>\r\n      <xsd:sequence>\r\n"
                + "        <xsd:element name=\"Code\" type=\"xsd:string\"/>\r\n"
                + "        <xsd:element name=\"Notes\"/>\r\n"
                + "      </xsd:sequence>\r\n    </xsd:complexType>\r\n  </xsd:element>\r\n</xsd:schema>\r\n");
            var studio = StudioProductNew("studioxsd", out var product);
            StudioImportFrom(studio, "XSD File", xsd, "/xsd:schema", false, true);
            var table = product.table.items.Single(t => t.sql.orginal.name == "Orders");
            var fields = table.field.items.Where(f => f.category == galrarix.Schema.Field.Category.Field).ToList();
            Assert.Equal(new[] { "Code", "Notes" }, fields.Select(f => f.sql.orginal.name).OrderBy(n => n).ToArray());
            Assert.True(fields.Single(f => f.sql.orginal.name == "Code").visible);
            Assert.False(fields.Single(f => f.sql.orginal.name == "Notes").visible);
        }

        /// <summary>
        /// Studio: Product > Import Tables from an XSD file whose field sequence holds an XML comment: the table is
        /// listed with its fields (the comment was cast to an element, and the import failed).
        /// </summary>
        [Fact]
        public void StudioImportTablesFromXsd_PassesOverACommentInTheFieldSequence()
        {
            string xsd = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "jalranex-xsd-" + Guid.NewGuid().ToString("N") + ".xsd");
            System.IO.File.WriteAllText(xsd, "<?xml version=\"1.0\"?>\r\n<xsd:schema xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\">\r\n"
                + "  <xsd:element name=\"Orders\">\r\n    <xsd:complexType>\r\n      <xsd:sequence>\r\n"
                + "        <!-- the order's own code -->\r\n"
                + "        <xsd:element name=\"Code\" type=\"xsd:string\"/>\r\n"
                + "      </xsd:sequence>\r\n    </xsd:complexType>\r\n  </xsd:element>\r\n</xsd:schema>\r\n");
            var studio = StudioProductNew("studioxsdcomment", out var product);
            var table = StudioImportFrom(studio, "XSD File", xsd, "/xsd:schema", false, false).Single(t => t.sql.orginal.name == "Orders");
            Assert.Equal(new[] { "Code" }, table.field.items.Where(f => f.category == galrarix.Schema.Field.Category.Field).Select(f => f.sql.orginal.name).ToArray());
        }

        /// <summary>
        /// Studio: Product > Import Tables from a JSON folder with the API system objects: the sync load JSON table's
        /// Data and DataKey fields carry their own columns as original names (they carried each other's).
        /// </summary>
        [Fact]
        public void StudioImportTablesFromJsonWithApiObjects_SyncLoadJsonDataFieldsNameTheirOwnColumns()
        {
            string folder = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "jalranex-json-" + Guid.NewGuid().ToString("N"));
            System.IO.Directory.CreateDirectory(folder);
            System.IO.File.WriteAllText(System.IO.Path.Combine(folder, "orders.json"), "[{\"id\": 1, \"region\": \"North\"}, {\"id\": 2, \"region\": \"South\"}]");
            var studio = StudioProductNew("studiojson", out var product);
            var listed = StudioImportFrom(studio, "JSON Folder", folder, "", true, false);
            var table = listed.Single(t => t.code == "__sysSyncLoadJson");
            Assert.Equal("Data", table.field.items.Single(f => f.sql.name == "[Data]").sql.orginal.name);
            Assert.Equal("DataKey", table.field.items.Single(f => f.sql.name == "[DataKey]").sql.orginal.name);
        }

        /// <summary>
        /// Studio's property grid given a product's stats (its kind found from the object, Product Stats) shows their
        /// counts (the stats were cast to a product, and nothing was shown).
        /// </summary>
        [Fact]
        public void StudioPropertyGridShowsAProductsStats()
        {
            galrarix.Debug.Log.mode = galrarix.Debug.Mode.Console;   // errors are written, not shown
            var product = new galrarix.Schema.Product.Item("SALES", "SALES");
            var table = product.table.Add("Sales", "Sales", galrarix.Schema.Table.Category.Table, product.table);
            product.table.hierarchy.Add(table);
            foreach (var field in new[] {
                new galrarix.Schema.Field.Item(galrarix.Schema.Field.Category.Field, "Region", "Region", "region", galrarix.Schema.Field.CalDataType.String, galrarix.Schema.Field.SqlDataType.Char),
                new galrarix.Schema.Field.Item(galrarix.Schema.Field.Category.Field, "Amount", "Amount", "amount", galrarix.Schema.Field.CalDataType.Decimal, galrarix.Schema.Field.SqlDataType.Decimal) })
            {
                table.field.Add(field);
                table.field.hierarchy.Add(field, table);
            }
            object stats = product.GetStats();
            using (var grid = new galrarix.Windows.UserControls.PropertyGrid())
            {
                grid.Show(galrarix.Windows.UserControls.PropertyGrid.Category.Auto, ref stats, (TreeNode)null);
                object bag = grid.Controls.Find("propertySettings", true).OfType<PropertyGrid>().Single().SelectedObject;
                Assert.NotNull(bag);
                var rows = TypeDescriptor.GetProperties(bag);
                Assert.Equal(1, rows["Tables"].GetValue(bag));
                Assert.Equal(2, rows["Fields"].GetValue(bag));
            }
        }

        /// <summary>
        /// Studio's Process > Create SQL Script from CSV Files: a text column of the file is a sized nvarchar
        /// column of the table's script, not one of unknown type (Xvfb).
        /// </summary>
        [Fact]
        public void StudioCsvToSqlScript_WritesTextColumnsAsSizedNvarchar()
        {
            string folder = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "jalranex-csv-" + Guid.NewGuid().ToString("N"));
            System.IO.Directory.CreateDirectory(folder);
            System.IO.File.WriteAllText(System.IO.Path.Combine(folder, "orders.CSV"), "Code,Amount\r\nA17,12.5\r\nB2,3\r\n");
            string log = "";
            using (var dlg = new galrarix.Windows.Studio.StudioCsvConvertToSqlSchema())
            {
                dlg.Shown += (s, e) =>
                {
                    dlg.Controls.Find("txCsvFolder", true)[0].Text = folder;
                    dlg.Controls.Find("cbCsvDelimiter", true)[0].Text = "Comma";
                    ((Button)dlg.Controls.Find("bExecute", true)[0]).PerformClick();
                    log = dlg.Controls.Find("txLog", true)[0].Text;
                    dlg.Close();
                };
                dlg.ShowDialog();
            }
            Assert.True(System.IO.File.Exists(System.IO.Path.Combine(folder, "orders.sql")), log);
            string sql = System.IO.File.ReadAllText(System.IO.Path.Combine(folder, "orders.sql"));
            Assert.Matches(@"\[Code\] \[nvarchar\]\(\d+\)", sql);
            Assert.DoesNotContain("unknown", sql);
        }

        /// <summary>
        /// Studio's Process > Create SQL Script from CSV Files with INSERT SQL: a column of dates with a time part is
        /// a datetime column whose rows are inserted with their time (it was cut to the date).
        /// </summary>
        [Fact]
        public void StudioCsvToSqlScript_InsertsDateTimeValuesWithTheirTime()
        {
            string folder = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "jalranex-csv-" + Guid.NewGuid().ToString("N"));
            System.IO.Directory.CreateDirectory(folder);
            System.IO.File.WriteAllText(System.IO.Path.Combine(folder, "orders.CSV"), "Code,Placed\r\nA1,2024-03-05 14:30:00\r\nB2,2024-03-06 09:15:00\r\n");
            using (var dlg = new galrarix.Windows.Studio.StudioCsvConvertToSqlSchema())
            {
                dlg.Shown += (s, e) =>
                {
                    dlg.Controls.Find("txCsvFolder", true)[0].Text = folder;
                    dlg.Controls.Find("cbCsvDelimiter", true)[0].Text = "Comma";
                    ((Button)dlg.Controls.Find("bExecute", true)[0]).PerformClick();
                    dlg.Close();
                };
                dlg.ShowDialog();
            }
            string sql = System.IO.File.ReadAllText(System.IO.Path.Combine(folder, "orders.sql"));
            Assert.Contains("[Placed] [datetime]", sql);
            Assert.Contains("VALUES(N'A1','2024-03-05 14:30:00')", sql);
        }
    }
}
