using System;
using System.Linq;
using Npgsql;
using Xunit;

namespace galrarix.Tests
{
    /// <summary>Table import from a PostgreSQL database through the shipped catalogue scripts (issue 8).</summary>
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
    }
}
