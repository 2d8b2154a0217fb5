/*
 * Runs the Foundry window's data-model build on an in-memory definition and inspects the product
 * it returns. Setting the window's definition field and calling the build step runs the build
 * without showing the form. The first test checks that permission and audit flags make the build
 * add a site-user table and a per-table permission table linked to it, a pre-writeback audit
 * module and audit SQL, write the .meta file and feed the report-pack step. The second checks how
 * a field's lookup parameters and sort column are combined.
 */
using System;
using galrarix.Schema.Foundry;
using Xunit;

namespace galrarix.Tests
{
    /// <summary>The Foundry's data model build, through the window's own build step.</summary>
    public class FoundryTests
    {
        [Fact]
        public void DataModelBuild_AddsPermissionTablesJoinedToTheSiteSetupUsersAndTheAuditTrail()
        {
            // Prepares the engine folders and returns the metadata folder, where the build is
            // expected to write SHOP.meta, named after the item code.
            string metaData = EngineHost.Folders("foundry");
            var customer = new Table { code = "Customer", sqlTableName = "Customer", permissions = true, audit = true };
            customer.fields.Add(new Field("Row_ID", "Row_ID", "Row", galrarix.Schema.Field.CalDataType.Integer, 0, true, true));
            customer.fields.Add(new Field("Code", "Code", "Code", galrarix.Schema.Field.CalDataType.String, 20, true, false));
            customer.fields.Add(new Field("Name", "Name", "Name", galrarix.Schema.Field.CalDataType.String, 50));
            var item = new Item { code = "SHOP", description = "Shop", permissions = true };
            item.tables.Add(customer);

            // The window is disposed at the end of the block, after everything that reads from it
            // has run.
            using (var foundry = new galrarix.Windows.Foundry())
            {
                foundry._foundryItem = item;
                Assert.True(foundry.ProductCreateDatamodel(out galrarix.Schema.Product.Item pi));

                // The permission table's user-name field must look up the site-setup user table by
                // that table's ID, and its SQL name carries the _Permissions suffix.
                Assert.True(pi.table.FindCode("Perm_UserSiteSetup", out galrarix.Schema.Table.Item users));
                Assert.True(pi.table.FindCode("Perm_Customer", out galrarix.Schema.Table.Item permissions));
                var userName = permissions.field.items.Find(f => f.code == "Perm_UserName");
                Assert.Equal(users.ID, userName.lookup.linkID);
                Assert.Contains("_Permissions", permissions.sql.name);

                Assert.True(pi.table.FindCode("Customer", out galrarix.Schema.Table.Item table));
                // The audit flag yields a server-side module that the Customer table's
                // pre-writeback hook holds as the very same object, plus Customer_Audit SQL stored
                // back on the Foundry item.
                var audit = pi.processServerSide.modules.Find(m => m.code == "CustomerWritebackPre");
                Assert.NotNull(audit);
                Assert.Same(audit, table.writeback.onPreProcess.module);
                Assert.Contains("Customer_Audit", foundry._foundryItem.customGeneratedSQL);
                Assert.True(System.IO.File.Exists(System.IO.Path.Combine(metaData, "SHOP.meta")));

                // Execute's next step: the report pack, its web title from the library's header template.
                Assert.True(galrarix.Library.Publisher.ProductCreateReportPack(pi, item.version, pi.code, "Shop", "", "", "", "", null, false, true, item.resources, out galrarix.Query.Publish.List pubList));
                Assert.NotEmpty(pubList.items);
            }
            // The permission tables are the build's own: the Foundry definition is left as it was.
            Assert.Single(item.tables);
        }

        [Fact]
        public void DataModelBuild_KeepsAFieldsLookupParametersBesideItsSortColumn()
        {
            EngineHost.Folders("foundry");
            var customer = new Table { code = "Customer", sqlTableName = "Customer" };
            customer.fields.Add(new Field("Row_ID", "Row_ID", "Row", galrarix.Schema.Field.CalDataType.Integer, 0, true, true));
            var name = new Field("Name", "Name", "Name", galrarix.Schema.Field.CalDataType.String, 50);
            name.filter.lookupParams = "[HintDescForWriteBack]";
            name.filter.lookupSortColumn = 2;
            customer.fields.Add(name);
            var item = new Item { code = "SHOP", description = "Shop" };
            item.tables.Add(customer);

            using (var foundry = new galrarix.Windows.Foundry())
            {
                foundry._foundryItem = item;
                Assert.True(foundry.ProductCreateDatamodel(out galrarix.Schema.Product.Item pi));
                Assert.True(pi.table.FindCode("Customer", out galrarix.Schema.Table.Item table));
                // The field's own parameters come first and the sort column follows as |Sort[n],
                // so [HintDescForWriteBack] with sort column 2 gives
                // "[HintDescForWriteBack]|Sort[2]".
                Assert.Equal("[HintDescForWriteBack]|Sort[2]", table.field.items.Find(f => f.code == "Name").lookup.parmList);
            }
        }
    }
}
