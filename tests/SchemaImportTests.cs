/*
 * Reads a PostgreSQL schema through the shipped catalogue scripts and drives two Studio dialogs.
 * The first test builds a small database with EngineHost and checks what Tables, Fields and
 * ForeignKeys read back from it. The UI tests cannot step past a modal ShowDialog call. So they
 * act on each dialog from its Shown event, or from a WinForms timer that finds the open window on
 * every tick. The CSV test writes a file into a fresh temp folder and inspects the script the
 * dialog generates beside it.
 */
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
            // "Customer" is quoted so its mixed-case name is kept. Its UNIQUE (id, region) is what
            // lets the composite foreign key of orders reference it. The inline REFERENCES gets
            // PostgreSQL's generated name, orders_customer_id_fkey, while the composite key is
            // named explicitly.
            EngineHost.CreateDatabase("jalranex_import",
                "CREATE TABLE \"Customer\" (id serial PRIMARY KEY, region integer NOT NULL, name varchar(40) NOT NULL, UNIQUE (id, region))",
                "CREATE TABLE orders (order_id integer PRIMARY KEY, customer_id integer REFERENCES \"Customer\"(id), customer_region integer, amount numeric(10,2),"
                + " CONSTRAINT orders_customer_region_fkey FOREIGN KEY (customer_id, customer_region) REFERENCES \"Customer\"(id, region))");
            var templates = new galrarix.Connection.Template.List();
            templates.CreateStandardDefaults();
            Assert.True(templates.FindCode("PostgreSQL", out var postgres));
            // The provider location points at the Npgsql assembly the tests load, so the
            // connection uses that driver.
            var conn = new galrarix.Connection.ItemDetails(postgres) { connectionString = EngineHost.ConnectionString("jalranex_import"), providerLocation = typeof(NpgsqlConnection).Assembly.Location };

            // Reads the tables of schema "public". The original name keeps the table's own case,
            // while sql.name is schema-qualified and quoted, as the next asserts show.
            var tables = new galrarix.Schema.Import.Tables().Read(conn, "", "public", "", true);
            Assert.Equal(new[] { "Customer", "orders" }, tables.items.Select(t => t.sql.orginal.name).ToArray());
            Assert.Equal("\"public\".\"Customer\"", tables.items[0].sql.name);

            var fields = new galrarix.Schema.Import.Fields().Read(conn, "", "public", "Customer", true);
            // Fields come back in column order. The serial id is reported as an identity, and the
            // NOT NULL varchar(40) gives length 40 and not nullable.
            Assert.Equal(new[] { "id", "region", "name" }, fields.items.Select(f => f.sql.orginal.name).ToArray());
            Assert.True(fields.items[0].sql.isIdentity);
            Assert.False(fields.items[2].sql.isNullable);
            Assert.Equal(40, fields.items[2].sql.length);

            var keys = new galrarix.Schema.Import.ForeignKeys().Read(conn, "");
            // Both keys are on orders. Their columns pair up by position: customer_id with id, and
            // customer_region with region.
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
            // The Shown handler fills the New Product form and checks only the PostgreSQL
            // platform. It then presses OK, so ShowDialog returns OK and the product ends up with
            // a single connection template.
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
            // The test connection string is split into host, port, database, user and password,
            // which are the separate grid fields.
            var pg = new NpgsqlConnectionStringBuilder(EngineHost.ConnectionString("jalranex_studio_import"));
            rows["ServerName"].SetValue(bag, pg.Host);
            rows["Port"].SetValue(bag, pg.Port);
            rows["Database"].SetValue(bag, pg.Database);
            rows["UserID"].SetValue(bag, pg.Username);
            rows["Password"].SetValue(bag, pg.Password);

            // Product > Import Tables: Get Tables, then OK with the listed table checked; the import's message is closed.
            bool listed = false, inside = false, clicked = false;
            int ticks = 0;
            // TableImport blocks while its window is open, so a 500 ms timer drives it. Each tick
            // closes any other visible form, such as the import's message. On the import window it
            // records whether OK's centre lies inside the client area. It clicks Get Tables once
            // while the tree is empty, then clicks OK once nodes appear. After 60 ticks, about 30
            // s, it closes the window so the test cannot hang.
            var timer = new Timer { Interval = 500 };
            timer.Tick += (s, e) =>
            {
                // The open forms are copied to an array first, because closing a form changes
                // Application.OpenForms during the loop.
                foreach (Form form in Application.OpenForms.Cast<Form>().Where(f => f.Visible).ToArray())
                {
                    if (!(form is galrarix.Windows.Studio.TableImport)) { form.Close(); continue; }
                    var tree = (TreeView)form.Controls.Find("tvImportObjects", true)[0];
                    var ok = (Button)form.Controls.Find("btOK", true)[0];
                    inside = form.ClientRectangle.Contains(ok.Left + ok.Width / 2, ok.Top + ok.Height / 2);
                    // BeginInvoke runs each click after the tick handler returns, rather than
                    // nesting a dialog's work inside it.
                    if (++ticks > 60) form.Close();
                    else if (tree.Nodes.Count == 0 && !clicked) { clicked = true; form.BeginInvoke((Action)((Button)form.Controls.Find("btGetTables", true)[0]).PerformClick); }
                    else if (tree.Nodes.Count > 0 && !listed) { listed = true; form.BeginInvoke((Action)ok.PerformClick); }
                }
            };
            timer.Start();
            // This returns only after the import window has closed, so the flags are final when
            // the timer stops.
            Assert.True(studio._studioMenu.TableImport());
            timer.Stop();
            Assert.True(inside, "OK lies outside the Import Objects window");
            Assert.True(listed, "Get Tables listed no table");
            var table = product.table.items.Single(t => t.sql.orginal.name == "sales");
            // Only items of category Field are compared. Descriptions are the column names with a
            // capital first letter, for example "region" becomes "Region".
            var fields = table.field.items.Where(f => f.category == galrarix.Schema.Field.Category.Field).ToList();
            Assert.Equal(new[] { "region", "amount", "units" }, fields.Select(f => f.sql.orginal.name).ToArray());
            Assert.Equal(new[] { "Region", "Amount", "Units" }, fields.Select(f => f.description.xntext).ToArray());
        }

        /// <summary>
        /// Studio's Process > Create SQL Script from CSV Files: a text column of the file is a sized nvarchar
        /// column of the table's script, not one of unknown type (Xvfb).
        /// </summary>
        [Fact]
        public void StudioCsvToSqlScript_WritesTextColumnsAsSizedNvarchar()
        {
            // A unique temp folder keeps runs from reading each other's files.
            string folder = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "jalranex-csv-" + Guid.NewGuid().ToString("N"));
            System.IO.Directory.CreateDirectory(folder);
            // The extension is upper case. The generated script is expected as "orders.sql" in the
            // same folder.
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
            // The dialog's log is the failure message if no script was written.
            Assert.True(System.IO.File.Exists(System.IO.Path.Combine(folder, "orders.sql")), log);
            string sql = System.IO.File.ReadAllText(System.IO.Path.Combine(folder, "orders.sql"));
            // The Code column must be declared as [nvarchar] with some length in parentheses.
            Assert.Matches(@"\[Code\] \[nvarchar\]\(\d+\)", sql);
            Assert.DoesNotContain("unknown", sql);
        }
    }
}
