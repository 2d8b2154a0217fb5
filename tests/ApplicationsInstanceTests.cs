/*
 * Drives the instance commands end to end through ApplicationsTests.Run. It prepares a master
 * System database and a second PostgreSQL database, then writes a key=value parameter file whose
 * System connection points at that second database. It checks the result in three places: the
 * status file, the ClientSettings instance list and the new database's mdProperties table. The
 * master instance is restored before the delete runs, and the delete must leave no instance and no
 * instance settings folder behind.
 */
using System;
using System.IO;
using Xunit;

namespace galrarix.Tests
{
    /// <summary>
    /// /instancenew from the program's start: a parameter file names the new instance, its service and its own
    /// PostgreSQL System Database; the instance is listed with its ClientSettings, then /instancedelete removes it.
    /// </summary>
    public class ApplicationsInstanceTests
    {
        [Fact]
        public void InstanceNewAddsTheInstanceWithItsSettingsAndInstanceDeleteRemovesIt()
        {
            string metaData = EngineHost.Folders("inst");
            string settings = galrarix.Core.environment.directory.clientSettings;
            EngineHost.CreateDatabase("jalranex_inst_master");
            EngineHost.CreateDatabase("jalranex_inst_t19");
            EngineHost.ProductSave(metaData, "System", galrarix.Schema.Product.Item.LicenceTypeInternal.System);
            EngineHost.ConnectionLocalSet("System", "jalranex_inst_master");
            // The builder splits the T19 connection string into host, port, database, user and
            // password, which the parameter file needs as separate keys.
            var pg = new Npgsql.NpgsqlConnectionStringBuilder(EngineHost.ConnectionString("jalranex_inst_t19"));
            var system = new galrarix.Client.Settings.Metadata.ProductList().SerializeRead(settings).items.Find(p => p.product.code == "System");
            // FindIndex gives a zero-based position, so the +1 makes the Index key one-based: with
            // Npgsql as the third template, Index=3; with no Npgsql template, -1 + 1 gives 0.
            int index = system.connectionTemplate.items.FindIndex(t => t.providerName == "Npgsql") + 1;
            string parms = metaData + "t19.txt", status = metaData + "t19.status";
            string instanceSettings = new galrarix.Server.Instance.List().GetInstanceProgramClientSettingsFolder("T19");
            File.WriteAllLines(parms, new[] {
                "# new instance T19", "Instance.Code=Sales19", "Instance.Description=Sales instance",
                "Service.Code=001", "Service.Connect.Port=4119",
                "Client.Setup.Connect.System.Enable=Yes", "Client.Setup.Connect.System.Index=" + index,
                "Client.Setup.Connect.System.Server Name=" + pg.Host, "Client.Setup.Connect.System.Port=" + pg.Port,
                "Client.Setup.Connect.System.Database=" + pg.Database, "Client.Setup.Connect.System.User Name=" + pg.Username,
                "Client.Setup.Connect.System.Password=" + pg.Password, "Site.Setup.Company.Name=Sales 19 Ltd", "Jalranex.Windows.Start=Yes" });
            EngineHost.AppDirectorySet();
            try
            {
                Assert.Equal(0, ApplicationsTests.Run("/instancenew", "instanceid:T19", "file:" + parms, "statusfile:" + status, "user:admin", "pwd:"));
                Assert.StartsWith("InstanceNew Complete Instance: T19", File.ReadAllText(status));
                var list = new galrarix.Server.Instance.List().SerializeRead(settings);
                Assert.Equal("Sales19", list.items.Find(i => i.IdNo == "T19").code);
                // Service.Connect.Port=4119 from the parameter file must reach the instance's own
                // _settingsServers.xml.
                Assert.Contains("4119", File.ReadAllText(instanceSettings + "_settingsServers.xml"));
                using (var conn = new Npgsql.NpgsqlConnection(EngineHost.ConnectionString("jalranex_inst_t19")))
                {
                    conn.Open();   // the instance's own System Database, from its ClientSettings, holds its site setup
                    Assert.Equal("Sales 19 Ltd", new Npgsql.NpgsqlCommand("SELECT \"ValueString\" FROM \"mdProperties\" WHERE \"Code\" = 'System.Company.Name'", conn).ExecuteScalar());
                }
            }
            finally
            {
                // Being in finally, the reset also happens when an assertion above fails, so the
                // delete and later tests start from the master settings.
                galrarix.App.instance = new galrarix.Instance();   // the next start runs on the master again
                galrarix.Core.environment.LoadSettings();
            }
            Assert.Equal(0, ApplicationsTests.Run("/instancedelete", "instanceid:T19", "statusfile:" + status, "user:admin", "pwd:"));
            Assert.StartsWith("InstanceDelete Complete Instance: T19", File.ReadAllText(status));
            // Empty, not just missing T19: the master's list must hold no instance at all after
            // the delete.
            Assert.Empty(new galrarix.Server.Instance.List().SerializeRead(settings).items);
            Assert.False(Directory.Exists(instanceSettings));
        }
    }
}
