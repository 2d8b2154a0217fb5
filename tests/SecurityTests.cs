using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using galrarix.Query;
using galrarix.Query.Command;
using Xunit;

namespace galrarix.Tests
{
    /// <summary>
    /// Row and table security as the administrator ana sets it up (saved as the windows save it) and a user without
    /// administrator rights then queries through /queryexecute, on the SALES product of EngineQueryTests.Core.
    /// </summary>
    [Collection("SALES engine")]
    public class SecurityTests
    {
        // A user without administrator rights, added by /user as the administrator.
        static galrarix.Server.User.Item User(galrarix.Core core, string code)
        {
            EngineHost.AppDirectorySet();
            core.server.user.Load();
            if (!core.server.user.FindCode(code, out galrarix.Server.User.Item user))
            {
                Assert.Equal(0, ApplicationsTests.Run("/user", "mode:add", "user:" + code, "password:s3cret-Pass", "adminuser:ana", "adminpassword:s3cret-Pass"));
                core.server.user.Load();
                Assert.True(core.server.user.FindCode(code, out user));
            }
            Assert.False(user.adminRights);
            return user;
        }

        // The rows /queryexecute writes for the user's query on the table (given filter prompts), without the header.
        static string[] Rows(string user, string table, string file, FilterItem[] filters, string[] prompts, params string[] outputs)
        {
            string dir = galrarix.Core.environment.directory.metaData;
            var query = new galrarix.Query.Command.Item(QueryMode.Detail, "", "SALES", table);
            foreach (string output in outputs) query.output.Add(new OutputItem(output, OutputFunction.None, 1));
            foreach (var filter in filters) query.filter.Add(filter);
            File.WriteAllText(dir + file + ".qry", query.SerializeStringWrite());
            EngineHost.AppDirectorySet();
            Assert.Equal(0, ApplicationsTests.Run(new[] { "/queryexecute", dir + file + ".qry", dir + file, "user:" + user, "password:s3cret-Pass" }.Concat(prompts).ToArray()));
            return File.ReadAllText(dir + file).Replace("\"", "").Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries).Skip(1).ToArray();
        }

        static galrarix.Gateway.Main Gateway(galrarix.Core core)
        {
            var gateway = new galrarix.Gateway.Main();
            gateway.coreLocal = core;
            gateway.localIsActive = true;
            return gateway;
        }

        /// <summary>
        /// A role made in the /securityroles window (New, its rows in the editor, the user ticked in its security window)
        /// limits that user's rows to the role's mapping (its IN list had no operator); the administrator sees every row.
        /// </summary>
        [Fact]
        public void SecurityRoleMadeInItsWindowLimitsTheUsersRowsToItsMapping()
        {
            var core = EngineQueryTests.Core();
            var bo = User(core, "bo");
            var gateway = Gateway(core);
            try
            {
                using (var window = new galrarix.Windows.Query.QuerySecurityRoles(EngineQueryTests.Session, "", gateway, null))
                {
                    int step = 0;
                    var timer = new Timer { Interval = 500 };
                    timer.Tick += (sender, e) =>
                    {
                        Form editor = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Controls.OfType<PropertyGrid>().Any());
                        var users = Application.OpenForms.OfType<galrarix.Windows.Security.SecurityRestrictUsers>().FirstOrDefault();
                        if (step == 0 && window.Visible) { step++; window.BeginInvoke((Action)((Button)window.Controls.Find("btNew", true)[0]).PerformClick); }
                        else if (step == 1 && editor != null)
                        {
                            step++;
                            object bag = editor.Controls.OfType<PropertyGrid>().First().SelectedObject;
                            var rows = TypeDescriptor.GetProperties(bag);   // as the grid sets an edited row
                            rows["Code"].SetValue(bag, "NorthOnly");
                            rows["CodePaths"].SetValue(bag, "[SALES,Sales,Region]");
                            rows["Mapping"].SetValue(bag, "North");
                            editor.BeginInvoke((Action)((Button)editor.Controls.Find("btUsers", true)[0]).PerformClick);
                        }
                        else if (step == 2 && users != null)
                        {
                            step++;
                            foreach (ListViewItem row in ((ListView)users.Controls[0]).Items) row.Checked = row.Text == "bo";
                            users.BeginInvoke((Action)((Button)users.AcceptButton).PerformClick);
                        }
                        else if (step == 3 && users == null && editor != null) { step++; editor.BeginInvoke((Action)((Button)editor.AcceptButton).PerformClick); }
                        else if (step == 4 && editor == null) { timer.Stop(); window.Close(); }
                    };
                    timer.Start();
                    window.ShowDialog();
                }
                Assert.Equal(new[] { "North\t3" }, Rows("bo", "Sales", "role.txt", new FilterItem[0], new string[0], "/Region", "/Units"));
                Assert.Equal(3, Rows("ana", "Sales", "role.txt", new FilterItem[0], new string[0], "/Region", "/Units").Length);
            }
            finally
            {
                gateway.query.SecurityRoleDelete(EngineQueryTests.Session, "", "NorthOnly", out string err);
            }
        }

        /// <summary>
        /// A role applied only when a query asks for its group, the group's name with a space: a query asking for that
        /// group limits the user's rows to the role's mapping (the group was compared with its space, so the role was skipped).
        /// </summary>
        [Fact]
        public void RoleAskedForByItsGroupNameWithASpaceLimitsTheUsersRows()
        {
            var core = EngineQueryTests.Core();
            var bo = User(core, "bo");
            var gateway = Gateway(core);
            var role = new galrarix.Query.SecurityRole.Item { group = "Sales Team", code = "North", codePaths = "[SALES,Sales,Region]", mapping = "North" };
            role.security.applyBasedOnFilter = true;
            role.security.restrictItems.Add(new galrarix.Query.SecurityRole.SecurityRestrictItem(galrarix.Query.SecurityRole.SecurityRestrictItem.Category.User, bo.ID));
            Assert.True(gateway.query.SecurityRoleCommit(EngineQueryTests.Session, "", role, out string err), err);
            try
            {
                string dir = galrarix.Core.environment.directory.metaData;
                var query = new galrarix.Query.Command.Item(QueryMode.Detail, "", "SALES", "Sales");
                query.output.Add(new OutputItem("/Region", OutputFunction.None, 1));
                query.options = new Options { hints = "<SecurityRolesGroup:Sales Team/>" };
                File.WriteAllText(dir + "group.qry", query.SerializeStringWrite());
                EngineHost.AppDirectorySet();
                Assert.Equal(0, ApplicationsTests.Run("/queryexecute", dir + "group.qry", dir + "group.txt", "user:bo", "password:s3cret-Pass"));
                Assert.Equal(new[] { "North" }, File.ReadAllText(dir + "group.txt").Replace("\"", "").Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries).Skip(1).ToArray());
            }
            finally
            {
                gateway.query.SecurityRoleDelete(EngineQueryTests.Session, "", role.codeUnique, out err);
            }
        }

        /// <summary>
        /// A filter mapping saved as the /filtermapping window saves it: the user's prompt given the mapping keeps the
        /// mapped values' rows, and a not-equal filter on it keeps the others (it had been turned into the list itself).
        /// </summary>
        [Fact]
        public void FilterMappingGivenToAUsersFiltersKeepsOrExcludesItsValues()
        {
            var core = EngineQueryTests.Core();
            User(core, "bo");
            var gateway = Gateway(core);
            Assert.True(gateway.query.FilterMapCommit(EngineQueryTests.Session, "", new galrarix.Query.FilterMap.Item { group = "Sales", code = "NE", mapping = "North,East" }, out string err), err);
            try
            {
                // SELECT id FROM orders WHERE region IN ('North', 'East')
                Assert.Equal(new[] { "1", "2", "3", "6" }, Rows("bo", "Orders", "mapped.txt",
                    new[] { new FilterItem("/region", FilterOperator.Equal, "South") { name = "Region" } }, new[] { "filter:@Region=#[Sales.NE]" }, "/id"));
                // SELECT id FROM orders WHERE region NOT IN ('North', 'East')
                Assert.Equal(new[] { "4", "5" }, Rows("bo", "Orders", "unmapped.txt",
                    new[] { new FilterItem("/region", FilterOperator.NotEqual, "#[Sales.NE]") }, new string[0], "/id"));
            }
            finally
            {
                gateway.query.FilterMapDelete(EngineQueryTests.Session, "", "Sales.NE", out err);
            }
        }

        /// <summary>A user validated by its ID through the server's user list, as /testall's Users step does (the empty code it passes was refused).</summary>
        [Fact]
        public void UserValidatedByItsIDSignsInAsThatUser()
        {
            var core = EngineQueryTests.Core();
            var bo = User(core, "bo");
            Assert.True(core.server.user.ValidateUser(bo.ID, "s3cret-Pass", false, out galrarix.Server.User.Item item));
            Assert.Equal(bo.ID, item.ID);
        }

        /// <summary>A user with a password whose encrypted form is over 100 characters, cloned as Site Setup clones it, keeps it encrypted in the clone's record, and the clone signs in with it.</summary>
        [Fact]
        public void ClonedUserWithALongPasswordKeepsItEncryptedAndSignsIn()
        {
            var core = EngineQueryTests.Core();
            string password = "s3cret-Pass" + new string('x', 70);
            EngineHost.AppDirectorySet();
            Assert.Equal(0, ApplicationsTests.Run("/user", "mode:add", "user:lu", "password:" + password, "adminuser:ana", "adminpassword:s3cret-Pass"));
            core.server.user.Load();
            Assert.True(core.server.user.FindCode("lu", out galrarix.Server.User.Item lu));
            Assert.True(core.server.user.CloneUser(lu.ID, out Guid cloneID));
            core.server.user.Load();
            Assert.True(core.server.user.FindID(cloneID, out galrarix.Server.User.Item clone));
            Assert.DoesNotContain(password, clone.passwordDetails.bufferRaw);
            Assert.True(core.server.user.ValidateUser(cloneID, password, false, out galrarix.Server.User.Item item));
        }

        /// <summary>A table restricted in the user's product settings (as Site Setup stores them) gives the user no rows; other tables stay open.</summary>
        [Fact]
        public void TableRestrictedInTheUsersProductSettingsGivesNoRows()
        {
            var core = EngineQueryTests.Core();
            var bo = User(core, "bo");
            Assert.True(core.product.FindCode("SALES", out galrarix.Schema.Product.Item sales));
            var settings = new galrarix.Server.ProductSettings.Item(galrarix.Server.ProductSettings.Category.User, bo.ID, sales);
            var restrict = new galrarix.Schema.Property.Item("_restrictTables", "_restrictTables", "", "", false, false, galrarix.Schema.Property.DataType.String) { value = ",Orders," };
            settings.property.Add(restrict);
            Assert.True(new galrarix.Server.ProductSettings.List(core).AddOrUpdate(settings, true));
            try
            {
                Assert.Empty(Rows("bo", "Orders", "denied.txt", new FilterItem[0], new string[0], "/id"));
                Assert.Equal(3, Rows("bo", "Sales", "open.txt", new FilterItem[0], new string[0], "/Region").Length);
            }
            finally
            {
                restrict.value = "";
                new galrarix.Server.ProductSettings.List(core).AddOrUpdate(settings, true);
            }
        }

        /// <summary>With an IP whitelist set, a client that reports no machine name is judged by its address list: an
        /// address off the list is refused (the empty name had let every client in), one on the list is let in.</summary>
        [Fact]
        public void WhitelistChecksTheAddressesOfAClientWithNoMachineName()
        {
            var core = EngineQueryTests.Core();
            try
            {
                Whitelist(core, "10.1.2.3");
                Assert.False(core.server.user.WhitelistLocationsUserAllowed("", "10.9.8.7"));
                Assert.True(core.server.user.WhitelistLocationsUserAllowed("", "10.1.2.3"));
            }
            finally
            {
                Whitelist(core, "");
            }
        }

        // Saves the whitelist as Site Setup does and has the user list load it now rather than at its next check window.
        static void Whitelist(galrarix.Core core, string list)
        {
            core.server.settings.Update("System.Settings.Whitelist.IP", list);
            core.server.settings.Update("System.Settings.LastModified.Whitelist", DateTime.UtcNow);
            core.server.user._whitelistLastNextCheckWindow = DateTime.Now.AddSeconds(-1);
            Assert.Equal(list.Length > 0, core.server.user.WhitelistLocationsActive());
        }
    }
}
