/*
 * Deploys scheduler tasks into SALES and runs them by unique code. The tasks refresh, clear, lock
 * and shrink a cached database and table, sync users, turn documents into text and back up the
 * program's files. Each test then checks the effect directly: row counts and storage file ids in
 * PostgreSQL, user rows in the system database, files in _folder, or the saved task.
 * MaintenanceDeploy must run before SALES is saved, and MqTable builds the cached database once
 * for all tests. A Windows Forms test also drives the scheduler editor through its named controls.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using galrarix.Query.Command;
using galrarix.Types.Scheduler;
using Npgsql;
using Xunit;

namespace galrarix.Tests
{
    /// <summary>
    /// Scheduler actions on the program's own parts (cached database and table, user sync, file to text, backup), each
    /// deployed with SALES and run as /task runs it, with its fields as the editor stores them.
    /// </summary>
    public partial class SchedulerTaskTests
    {
        // Cached databases are the server's SLMQ_ databases, kept from run to run: a code of this run's own.
        static readonly string _mqCode = "MQ" + Guid.NewGuid().ToString("N").Substring(0, 8);
        /// <summary>
        /// Both are null until MqTable first runs. After that they hold the SQL table name and
        /// database name that every later call returns.
        /// </summary>
        static string _mqDatabase, _mqTable;

        // Called by Gateway before SALES is saved: SALES's user table over a staff table (the product-query source of
        // Site Setup's user sync) and the tasks, in the task folder.
        static void MaintenanceDeploy(galrarix.Schema.Product.Item product, galrarix.Schema.Hierarchy.Node content)
        {
            // The staff table is made in the task data database with a single row. The user sync
            // test later expects that row in the system database.
            using (var conn = new NpgsqlConnection(EngineHost.ConnectionString("jalranex_task_data")))
            {
                conn.Open();
                new NpgsqlCommand("CREATE TABLE staff (usercode varchar(40), userdesc varchar(80), usergroup varchar(40), useremail varchar(80), userpass varchar(80));"
                    + " INSERT INTO staff VALUES ('zoe', 'Zoe Staff', '', 'zoe@example.org', 'Zoe-Pass1')", conn).ExecuteNonQuery();
            }
            var users = product.table.specialTables.users;
            users.visible = true;
            users.sql.name = "staff";
            // The product's user fields are renamed to bare lowercase names so they match the
            // staff columns created above.
            foreach (var field in users.field.items) field.sql.name = field.sql.name.Trim('[', ']').ToLower();

            // The target code is the database code, a dot and the table code. The locked-table
            // error that the test expects uses this same form.
            string table = _mqCode + ".MQ00042";
            var task = new TaskItem("Tests", "MqTable", "Cached table refresh");
            // The unlock runs first, so this task can refill the table even after MqLocked has
            // left it locked.
            task.actions.items.Add(Action("U1", TaskActionItem.Type.SellarenlisedQueryTable, table, "[Unlock]"));
            var refresh = Action("R1", TaskActionItem.Type.SellarenlisedQueryTable, table, "");
            // The override sets Amount to null in the output. The test then expects every
            // refreshed row to have a null in that column.
            refresh.parameters.ValueSet("_MQTableOutputOverride", "Amount=null");
            task.actions.items.Add(refresh);
            Deploy(product, content, task);
            task = new TaskItem("Tests", "MqLocked", "Cached table cleared and locked");
            // Cleardown and lock both take effect before the refresh is refused. The test expects
            // the run to fail with an "is locked" error and the table to have zero rows.
            task.actions.items.Add(Action("C1", TaskActionItem.Type.SellarenlisedQueryTable, table, "[Cleardown]"));
            task.actions.items.Add(Action("L1", TaskActionItem.Type.SellarenlisedQueryTable, table, "[Lock]"));
            task.actions.items.Add(Action("R1", TaskActionItem.Type.SellarenlisedQueryTable, table, ""));
            Deploy(product, content, task);
            task = new TaskItem("Tests", "MqDb", "Cached database refresh and shrink");
            // The database actions target only the database code. D1 refreshes its tables and S1
            // uses [ShrinkDb], which the test detects through a changed relfilenode.
            task.actions.items.Add(Action("D1", TaskActionItem.Type.SellarenlisedQueryDatabase, _mqCode, ""));
            task.actions.items.Add(Action("S1", TaskActionItem.Type.SellarenlisedQueryDatabase, _mqCode, "[ShrinkDb]"));
            Deploy(product, content, task);
            task = new TaskItem("Tests", "UserSync", "Users from SALES");
            task.actions.items.Add(Action("Y1", TaskActionItem.Type.UserSync, "", ""));
            Deploy(product, content, task);

            // FileToText finds its input files relative to folderDefault, and all three inputs are
            // written into _folder.
            task = new TaskItem("Tests", "FileText", "Documents to text") { folderDefault = _folder.Replace('/', '\\') };
            // The fourth argument names the task parameter that receives the extracted text, and
            // program names the output text file. The letter says "Invoice:" with a capital, so
            // the match on "invoice:" is expected to ignore case.
            var docx = Action("T1", TaskActionItem.Type.FileToText, "letter.docx", "Letter");
            docx.program = "letter.txt";
            docx.parameters.ValueSet("_TextFileMatch1", "invoice:");
            task.actions.items.Add(docx);
            var html = Action("T2", TaskActionItem.Type.FileToText, "page.html", "Page");
            html.program = "page.txt";
            task.actions.items.Add(html);
            // T3 has no parameter name, and its match is not in the page. The test therefore
            // expects timesheet.txt never to be written.
            var other = Action("T3", TaskActionItem.Type.FileToText, "page.html", "");
            other.program = "timesheet.txt";
            other.parameters.ValueSet("_TextFileMatch2", "Timesheet");
            task.actions.items.Add(other);
            // The path is switched to backslashes, then each backslash is doubled so it survives
            // inside the single-quoted JavaScript literal below.
            string file = Path.Combine(_folder, "params.txt").Replace('/', '\\').Replace("\\", "\\\\");
            // The script writes the Letter and Page parameters joined by "|". The test compares
            // this file with the two text files, which shows each parameter holds the same text as
            // its file.
            task.actions.items.Add(Action("J1", TaskActionItem.Type.JavaScript, "", "lib_sys.io.file.WriteAllText('" + file + "', lib_task.ParamGet('Letter') + '|' + lib_task.ParamGet('Page'));"));
            Deploy(product, content, task);
            // Save As as the main menu's Backup gives it: the folder Mono's dialog chose, a backslash and the name.
            task = new TaskItem("Tests", "Backup", "Backup");
            // The target has no extension. With _BackupZIP set to True, the test looks for
            // backup.zip in _folder.
            var backup = Action("B1", TaskActionItem.Type.Backup, _folder + "\\backup", "");
            backup.parameters.ValueSet("_BackupZIP", true.ToString());
            task.actions.items.Add(backup);
            Deploy(product, content, task);
        }

        // The cached database _mqCode with table MQ00042 over SALES's sales, made once as the Database window's New and
        // the table lookup's New make them; the SQL table name, and the database's name in dbName.
        static string MqTable(out string dbName)
        {
            // The build is guarded by _lock, so tests that run in parallel share one cached
            // database and table instead of racing to create them.
            var gateway = Gateway();
            lock (_lock)
            {
                if (_mqTable == null)
                {
                    // isNew marks the item for creation, and the title is simply its code.
                    var db = new galrarix.SellarenlisedQuery.Database.Item { code = _mqCode, isNew = true };
                    db.title = db.code;
                    Assert.True(gateway.sellarenlisedQuery.DatabaseCreate(_session, "", db, out string err), err);
                    var table = new galrarix.SellarenlisedQuery.Table.Item("MQ00042", "");
                    // The data model's table item is given the table's own ID and code before the
                    // table is saved.
                    table.dataModel.tableItem.ID = table.ID;
                    table.dataModel.tableItem.code = table.code;
                    // The seed is a detail query over SALES's Sales with two outputs. The tests
                    // expect it to fill the table with 2 rows.
                    table.seed.queryItem = new galrarix.Query.Command.Item(galrarix.Query.QueryMode.Detail, "", "SALES", "Sales");
                    table.seed.queryItem.output.Add(new OutputItem("/Region"));
                    table.seed.queryItem.output.Add(new OutputItem("/Amount"));
                    Assert.True(gateway.sellarenlisedQuery.TableUpdate(_session, "", db.ID, table, null, true, true, true, out err), err);
                    // TableListGet replaces db with the server's copy, and that copy supplies the
                    // library and the name used below.
                    Assert.True(gateway.sellarenlisedQuery.TableListGet(_session, "", db.ID, out db, out err), err);
                    _mqTable = db.library.SqlTableNameGet(table, true, false, "");
                    _mqDatabase = db.DatabaseNameGet();
                }
                dbName = _mqDatabase;
                return _mqTable;
            }
        }

        /// <summary>
        /// Returns the first column of the first row. COUNT(*) comes back as a long, which is why
        /// the assertions compare with 0L and 2L.
        /// </summary>
        static object Scalar(NpgsqlConnection conn, string sql)
        {
            return new NpgsqlCommand(sql, conn).ExecuteScalar();
        }

        [Fact]
        public void DeployedCachedTableActions_ClearAndLockTheTable_RefuseItsRefresh_ThenUnlockAndRefillIt()
        {
            string table = MqTable(out string db);
            using (var conn = new NpgsqlConnection(EngineHost.ConnectionString(db)))
            {
                conn.Open();
                // MqLocked must run before MqTable. MqTable's unlock is what lets the table be
                // refilled after the lock.
                Assert.False(Run("Tests.MqLocked", out string error));
                Assert.Contains(_mqCode + ".MQ00042 is locked", error);
                Assert.Equal(0L, Scalar(conn, "SELECT COUNT(*) FROM " + table));
                Assert.True(Run("Tests.MqTable", out error), error);
                Assert.Equal(2L, Scalar(conn, "SELECT COUNT(*) FROM " + table));
                Assert.Equal(2L, Scalar(conn, "SELECT COUNT(*) FROM " + table + " WHERE \"Amo\" IS NULL"));   // the output override
            }
        }

        [Fact]
        public void DeployedCachedDatabaseActions_RefillItsTables_ThenShrinkIt()
        {
            string table = MqTable(out string db);
            using (var conn = new NpgsqlConnection(EngineHost.ConnectionString(db)))
            {
                conn.Open();
                // The table is emptied first, so a count of 2 afterwards proves that the database
                // action refilled it.
                new NpgsqlCommand("DELETE FROM " + table, conn).ExecuteNonQuery();
                // relfilenode identifies a table's storage file, so it changes when the table is
                // rewritten.
                const string file = "SELECT relfilenode FROM pg_class WHERE relname = 'mdProperties'";
                object before = Scalar(conn, file);
                Assert.True(Run("Tests.MqDb", out string error), error);
                Assert.Equal(2L, Scalar(conn, "SELECT COUNT(*) FROM " + table));
                Assert.NotEqual(before, Scalar(conn, file));   // VACUUM FULL rewrote the table
            }
        }

        [Fact]
        public void DeployedUserSync_AddsTheUserOfTheProductQueryToTheSystemDatabase()
        {
            var gateway = Gateway();
            var users = gateway.coreLocal.server.user;
            // Sync is pointed at SALES only for this run. The finally block removes the setting
            // even when the run fails, so other tests never see it.
            users.SyncBasedOnProductRemove();   // as Site Setup saves a product as the sync source
            users.SyncBasedOnProductSetProductCode("SALES");
            try
            {
                Assert.True(Run("Tests.UserSync", out string error), error);
            }
            finally
            {
                users.SyncBasedOnProductRemove();
            }
            // The synced user is looked up in the system database by its user name, and its
            // description and email are checked.
            using (var conn = new NpgsqlConnection(EngineHost.ConnectionString("jalranex_task_sys")))
            {
                conn.Open();
                Assert.Equal("Zoe Staff|zoe@example.org", Scalar(conn, "SELECT \"UserDescription\" || '|' || \"Email\" FROM \"mdUserAccounts\" WHERE \"UserName\" = 'zoe'"));
            }
        }

        [Fact]
        public void DeployedFileToText_SavesDocxAndHtmlText_ToItsFileAndTaskParameter_WhenItsTextMatches()
        {
            Gateway();
            // The docx is a bare zip holding only word/document.xml. The expected text ends each
            // paragraph with a newline and turns the w:tab between runs into a tab character.
            using (var zip = ZipFile.Open(Path.Combine(_folder, "letter.docx"), ZipArchiveMode.Create))
            using (var writer = new StreamWriter(zip.CreateEntry("word/document.xml").Open()))
                writer.Write("<w:document xmlns:w=\"http://schemas.openxmlformats.org/wordprocessingml/2006/main\"><w:body><w:p><w:r><w:t>Invoice: 1234</w:t></w:r></w:p>"
                    + "<w:p><w:r><w:t>Total</w:t><w:tab/><w:t>80.00</w:t></w:r></w:p></w:body></w:document>");
            // The page's text is expected with its tags removed and &amp; decoded to "&".
            File.WriteAllText(Path.Combine(_folder, "page.html"), "<html><head><title>x</title></head><body><p>Bank Statement</p><p>North &amp; South</p></body></html>");
            Assert.True(Run("Tests.FileText", out string error), error);
            string letter = File.ReadAllText(Path.Combine(_folder, "letter.txt"));
            Assert.Equal("Invoice: 1234" + Environment.NewLine + "Total\t80.00" + Environment.NewLine, letter);
            string page = File.ReadAllText(Path.Combine(_folder, "page.txt"));
            Assert.Contains("North & South", page);
            Assert.DoesNotContain("<p>", page);
            Assert.Equal(letter + "|" + page, File.ReadAllText(Path.Combine(_folder, "params.txt")));
            Assert.False(File.Exists(Path.Combine(_folder, "timesheet.txt")));   // Text Match 2 not in the page
        }

        [Fact]
        public void DeployedBackup_ZipsTheMetadataAndClientSettingsFolders()
        {
            Gateway();
            Assert.True(Run("Tests.Backup", out string error), error);
            using (var zip = ZipFile.OpenRead(Path.Combine(_folder, "backup.zip")))
            {
                // Separators are normalised to "/" so the assertions hold whichever separator the
                // entry names use.
                var names = zip.Entries.Select(e => e.FullName.Replace('\\', '/')).ToList();
                Assert.Contains("MetaData/SALES.meta", names);
                Assert.Contains("ClientSettings/_settingsServers.xml", names);
            }
        }

        [Fact]
        public void SchedulerWindow_KeepsTheSaveAsPathTypedForABackupAction()
        {
            // The editor's Backup Save As box: typed, saved, found again as the action's target.
            var gateway = Gateway();
            // The action is saved with no target. The only way the target gets set is through the
            // editor's Save As box below.
            var task = new TaskItem("Tests", "Backups", "Nightly backup");
            task.actions.items.Add(new TaskActionItem("B1", "Backup") { type = TaskActionItem.Type.Backup.ToString() });
            Assert.True(gateway.server.scheduler.TaskCommit(_session, "", task, "", out string error), error);
            // The test expects opening this lookup with _runAsTaskUniqueCode set to open the
            // editor for that task.
            var list = new galrarix.Windows.Lookup.Scheduler(gateway, _session, "", false, false);
            list._runAsTaskUniqueCode = "Tests.Backups";
            System.Windows.Forms.Form editor = null;
            int ticks = 0;
            // ShowDialog blocks the test thread, so a UI-thread timer polls every 500 ms for the
            // editor form.
            var timer = new System.Windows.Forms.Timer { Interval = 500 };
            timer.Tick += (sender, e) =>
            {
                foreach (System.Windows.Forms.Form form in System.Windows.Forms.Application.OpenForms)
                    if (form is galrarix.Windows.Scheduler.ScheduleTask && form.Visible && editor == null)
                    {
                        // Only the first visible editor is driven. The test switches to tab index
                        // 1, selects the first action, types the path and clicks Save.
                        editor = form;
                        ((System.Windows.Forms.TabControl)form.Controls.Find("tcMain", true)[0]).SelectedIndex = 1;
                        ((System.Windows.Forms.ListView)form.Controls.Find("lvActions", true)[0]).Items[0].Selected = true;
                        form.Controls.Find("txActionBackupSaveAs", true)[0].Text = "C:\\Backups\\Nightly";
                        ((System.Windows.Forms.Button)form.Controls.Find("btSave", true)[0]).PerformClick();
                        return;
                    }
                // The lookup is closed once the editor has closed, or after 120 ticks (about 60
                // seconds), so ShowDialog always returns.
                if ((editor != null && !editor.Visible) || ++ticks > 120) { timer.Stop(); list.Close(); }
            };
            timer.Start();
            list.ShowDialog();
            Assert.NotNull(editor);
            Assert.True(gateway.server.scheduler.TaskFind(_session, "", "Tests.Backups", "", out TaskItem saved));
            Assert.Equal("C:\\Backups\\Nightly", saved.actions.items[0].targetCode);
        }
    }
}
