using System;
using System.IO;
using galrarix.Library;
using Npgsql;
using Xunit;

namespace galrarix.Tests
{
    /// <summary>
    /// A host's setup for the engine: HKCU Software\JalraNex folder keys pointing at temp folders, a PostgreSQL database
    /// of its own (JALRANEX_PG server), and a System product whose connection is set the way /connectionlocalset sets it.
    /// </summary>
    static class EngineHost
    {
        public static string ConnectionString(string database)
        {
            var b = new NpgsqlConnectionStringBuilder(Environment.GetEnvironmentVariable("JALRANEX_PG") ?? "Host=127.0.0.1;Port=5432;Database=jalranex_test;Username=jalranex;Password=jalranex") { Pooling = false };
            if (database != null) b.Database = database;
            return b.ConnectionString;
        }

        public static void CreateDatabase(string name, params string[] sql)
        {
            using (var admin = new NpgsqlConnection(ConnectionString(null)))
            {
                admin.Open();
                new NpgsqlCommand("DROP DATABASE IF EXISTS " + name + " WITH (FORCE)", admin).ExecuteNonQuery();
                new NpgsqlCommand("CREATE DATABASE " + name, admin).ExecuteNonQuery();
            }
            using (var conn = new NpgsqlConnection(ConnectionString(name)))
            {
                conn.Open();
                foreach (string s in sql) new NpgsqlCommand(s, conn).ExecuteNonQuery();
            }
        }

        /// <summary>Folders and registry keys as the installer leaves them; returns the metadata folder.</summary>
        public static string Folders(string name)
        {
            galrarix.Debug.Log.mode = galrarix.Debug.Mode.Console;   // as a console host: errors are written, not shown
            string root = Path.Combine(Path.GetTempPath(), "galrarix_" + name + "_" + Guid.NewGuid().ToString("N")) + "/";
            foreach (string d in new[] { "ClientSettings", "MetaData", "Base" }) Directory.CreateDirectory(root + d);
            // The install layout the Npgsql lookup knows: <AppDirectory>\PostgreSQL\Npgsql.dll, AppDirectory under HKLM.
            Directory.CreateDirectory(root + "App/PostgreSQL");
            File.Copy(typeof(NpgsqlConnection).Assembly.Location, root + "App/PostgreSQL/Npgsql.dll");
            // The settings files a first start falls back on when they are missing (each missing one is retried ~24 s).
            string settings = root + "ClientSettings/";
            new galrarix.Client.Settings.Metadata.ProductList().SerializeWrite(settings);
            new galrarix.Schema.Property.List().SerializeWrite(settings, "_settingsProperties.xml");
            var remote = new galrarix.Client.Settings.RemoteServers.List();
            remote.CreateDefaults();
            remote.SerializeWrite(settings);
            var services = new galrarix.Client.Settings.Service.List();
            services.CreateDefaults();
            services.SerializeWrite(settings);
            // An earlier test's WCF client can leave an ambient transaction on the runner's thread, which Npgsql would join.
            System.Transactions.Transaction.Current = null;
            FoldersUse(root);
            new galrarix.Client.Settings.App.Branding().SerializeWrite();
            new galrarix.Client.Settings.App.General().SerializeWrite();
            return galrarix.Core.environment.directory.metaData;
        }

        /// <summary>Points the registry folder keys and the loaded environment at a root Folders made, as its host had them.</summary>
        public static void FoldersUse(string root)
        {
            const string key = @"Software\JalraNex";
            WinRegistry.RegCommit(WinRegistry.RegCatetory.User, key, "ClientSettingsDirectory", root + "ClientSettings");
            WinRegistry.RegCommit(WinRegistry.RegCatetory.User, key, "MetaDataDirectory", root + "MetaData");
            WinRegistry.RegCommit(WinRegistry.RegCatetory.User, key, "BaseDirectory", root + "Base");
            WinRegistry.RegCommit(WinRegistry.RegCatetory.User, key, "AppDirectory", Path.GetDirectoryName(typeof(galrarix.Core).Assembly.Location) + "/");
            WinRegistry.RegCommit(WinRegistry.RegCatetory.User, key, "ResourcesDirectory", "");
            galrarix.Core.environment.LoadSettings();
        }

        /// <summary>HKLM AppDirectory as the installer writes it (shared by every test run on the machine: set just before use).</summary>
        public static void AppDirectorySet()
        {
            string metaData = galrarix.Core.environment.directory.metaData;
            WinRegistry.RegCommit(WinRegistry.RegCatetory.LocalMachine, @"Software\Jalranex", "AppDirectory", Path.GetDirectoryName(metaData.TrimEnd('/', '\\')) + "/App");
        }

        /// <summary>Sets the product's PostgreSQL connection in the client settings, as /connectionlocalset does.</summary>
        public static void ConnectionLocalSet(string productCode, string database)
        {
            var b = new NpgsqlConnectionStringBuilder(ConnectionString(database));
            var core = new galrarix.Core();
            core.silentRunning = true;
            Assert.True(core.client.Startup(out string err), err);
            var product = core.client.settings.metadata.product.items.Find(p => !p.IsHidden() && p.product.codeUnique.Equals(productCode, StringComparison.OrdinalIgnoreCase));
            Assert.NotNull(product);
            foreach (var t in product.connectionTemplate.items)
            {
                t.enabled = t.code == "PostgreSQL" && t.providerName == "Npgsql";
                if (!t.enabled) continue;
                foreach (var p in t.property.items)
                {
                    if (p.code == "ServerName") p.value = b.Host;
                    if (p.code == "Database") p.value = b.Database;
                    if (p.code == "Port") p.value = b.Port;
                    if (p.code == "UserID") p.value = b.Username;
                    if (p.code == "Password") p.value = b.Password;
                }
            }
            core.client.settings.metadata.SerializeWrite();
            core.client.settings.remoteServers.SerializeWrite();   // Client Setup saves these beside the product list
            core.client.settings.services.SerializeWrite();
        }

        /// <summary>The System product's data model the program ships (Resources/System.meta), copied as README's first start copies it.</summary>
        public static void SystemProductShipped(string metaData)
        {
            File.Copy(Path.GetDirectoryName(typeof(galrarix.Core).Assembly.Location) + "/Resources/System.meta", metaData + "System.meta");
        }

        /// <summary>A new product as the studio makes it, saved as a .meta file in the metadata folder.</summary>
        public static galrarix.Schema.Product.Item ProductSave(string metaData, string code, galrarix.Schema.Product.Item.LicenceTypeInternal licenceType)
        {
            var product = new galrarix.Schema.Product.Item(code, code);
            product.licenceType = licenceType;
            product.Save(metaData + code + ".meta");
            return product;
        }
    }

    /// <summary>Server start-up creates the System Database on PostgreSQL; a user is created and signs in against it.</summary>
    public class EngineServerStartupTests
    {
        [Fact]
        public void ServerStartup_CreatesTheSystemDatabase_ThenAStoredUserSignsInAndAWrongPasswordIsRefused()
        {
            string metaData = EngineHost.Folders("server");
            EngineHost.CreateDatabase("jalranex_engine_server");
            EngineHost.ProductSave(metaData, "System", galrarix.Schema.Product.Item.LicenceTypeInternal.System);
            EngineHost.ConnectionLocalSet("System", "jalranex_engine_server");

            var core = new galrarix.Core();
            galrarix.Core.environment.LoadSettings();
            core.server.silentRunning = true;
            EngineHost.AppDirectorySet();
            bool started = core.server.Startup(out string err);
            WinRegistry.RegFind(WinRegistry.RegCatetory.LocalMachine, @"Software\Jalranex", "AppDirectory", out string appDir);
            Assert.True(started, err + " | AppDirectory=" + appDir + " | base=" + AppDomain.CurrentDomain.BaseDirectory);

            using (var conn = new NpgsqlConnection(EngineHost.ConnectionString("jalranex_engine_server")))
            {
                conn.Open();
                Assert.True(Convert.ToInt32(new NpgsqlCommand("SELECT \"mdVersionTables\"()", conn).ExecuteScalar()) >= 1000);
            }

            var user = new galrarix.Server.User.Item("jo", "Jo", false);
            user.password = "s3cret-Pass";
            Assert.True(core.server.user.Add(user));

            var signIn = new galrarix.Core();
            signIn.server.silentRunning = true;
            EngineHost.AppDirectorySet();
            Assert.True(signIn.server.Startup(out err), err);
            Assert.True(signIn.server.user.SessionCreate("jo", "s3cret-Pass", 30, App.AppID.Service, "", "", "", out galrarix.Types.User.Details details));
            Assert.NotEqual(Guid.Empty, details.userSessionID);
            Assert.False(signIn.server.user.SessionCreate("jo", "wrong", 30, App.AppID.Service, "", "", "", out details));
        }
    }
}

namespace galrarix.Tests
{
    /// <summary>A product's .meta file written and read back.</summary>
    public class EngineProductMetaTests
    {
        [Fact]
        public void ProductMeta_WrittenAndReadBackWithItsLicenceTypeAndConnectionTemplates()
        {
            string metaData = EngineHost.Folders("meta");
            var saved = EngineHost.ProductSave(metaData, "SALES", galrarix.Schema.Product.Item.LicenceTypeInternal.Demo);

            Assert.Equal(galrarix.Schema.Product.Item.LoadStatus.OK, new galrarix.Schema.Product.Item().Open(metaData + "SALES.meta", out var read));
            Assert.Equal("SALES", read.code);
            Assert.Equal(saved.ID, read.ID);
            Assert.Equal(galrarix.Schema.Product.Item.LicenceTypeInternal.Demo, read.licenceType);
            Assert.True(read.connectionTemplate.FindCode("PostgreSQL", out var postgres));
            Assert.Equal(galrarix.Connection.Platform.Other, postgres.platform);
        }
    }
}

namespace galrarix.Tests
{
    /// <summary>The shipped System dictionary beside System.meta gives the windows their texts.</summary>
    public class EngineSystemDictionaryTests
    {
        [Fact]
        public void ServerStartup_MergesSystemDictionaryFile_LocalizationAnswersTextsNotKeys()
        {
            string metaData = EngineHost.Folders("dictionary");
            EngineHost.CreateDatabase("jalranex_engine_dictionary");
            EngineHost.ProductSave(metaData, "System", galrarix.Schema.Product.Item.LicenceTypeInternal.System);
            File.Copy(Path.GetDirectoryName(typeof(galrarix.Core).Assembly.Location) + "/Resources/System_Dictionary.xml", metaData + "System_Dictionary.xml");
            EngineHost.ConnectionLocalSet("System", "jalranex_engine_dictionary");

            var core = new galrarix.Core();
            core.server.silentRunning = true;
            EngineHost.AppDirectorySet();
            Assert.True(core.server.Startup(out string err), err);

            var localization = new galrarix.Localization(core, false);
            Assert.Equal("New", localization.GetText("ItemNew"));
            Assert.Equal("Dashboard Pages", localization.GetText("DashboardPages"));
            Assert.Equal("Code is blank", localization.GetText("DataValueCannotBeLeftBlank", "Code"));
            Assert.Equal("!!NoSuchKey", localization.GetText("NoSuchKey"));
        }
    }
}
