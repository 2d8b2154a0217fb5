using System;
using System.IO;
using galrarix.Query.Command;
using galrarix.Schema.Field;
using galrarix.Types.Scheduler;
using Xunit;

namespace galrarix.Tests
{
    /// <summary>
    /// Scheduler tasks run as `galrarix.Applications /task` runs them (009 MainWindows.SchedulerTask): a started gateway,
    /// a signed-in user, the task found by its unique code, then galrarix.Scheduler.TaskExecute.Execute (002).
    /// </summary>
    public partial class SchedulerTaskTests
    {
        static readonly object _lock = new object();
        static galrarix.Gateway.Main _gateway;
        static Guid _session;
        static string _folder;

        // A task of the Tests group: a query action writing the product's sales to a CSV file, then a script reading it.
        static TaskItem ExportTask(string code)
        {
            // Paths as the editor takes them on Windows (backslashes; MONO_IOMAP maps them here).
            string folder = _folder.Replace('/', '\\');
            var task = new TaskItem("Tests", code, "Sales export");
            task.folderDefault = folder;
            var query = new TaskActionItem("Q1", "Sales to CSV") { type = TaskActionItem.Type.Query.ToString(), media = "[CSV]" };
            query.queryItem = new galrarix.Query.Command.Item(galrarix.Query.QueryMode.Detail, "", "SALES", "Sales");
            query.queryItem.output.Add(new OutputItem("/Region"));
            query.queryItem.output.Add(new OutputItem("/Amount"));
            query.parameters.ValueSet("_QueryCsvFile", code + ".csv");
            task.actions.items.Add(query);
            var script = new TaskActionItem("J1", "Count rows") { type = TaskActionItem.Type.JavaScript.ToString() };
            string path = (folder + "\\" + code).Replace("\\", "\\\\");
            script.arguments = "var io = lib_sys.io; var lines = io.file.ReadAllText('" + path + ".csv').trim().split('\\n');"
                + " io.file.WriteAllText('" + path + ".txt', lines.length + ':' + lines[1]);";
            task.actions.items.Add(script);
            return task;
        }

        // As the Studio includes a task file in the data model's Browser Content folder.
        static void Deploy(galrarix.Schema.Product.Item product, galrarix.Schema.Hierarchy.Node content, TaskItem task)
        {
            task.SerializeFileWrite(Path.Combine(_folder, task.code + ".task"));
            var include = new galrarix.Schema.IncludeFile.Item(product, task.code, task.description) { category = galrarix.Schema.IncludeFile.Category.File, fileName = task.code + ".task" };
            include.DirectorySet(_folder);
            content.nodes.Add(new galrarix.Schema.Hierarchy.Node(include));
        }

        static TaskActionItem Action(string code, TaskActionItem.Type type, string targetCode, string arguments)
        {
            return new TaskActionItem(code, code) { type = type.ToString(), targetCode = targetCode, arguments = arguments };
        }

        // Chained as a user sets them in the editor, in the task folder "chain" (in.txt holds "hello"): the sales to
        // JSON, a folder zipped with a password and one file of it unzipped, then a wait for that file to reach 6 bytes
        // within a second, which ends the task (Exit Action) before the last copy.
        static TaskItem FileChainTask()
        {
            var task = new TaskItem("Tests", "Files", "File chain") { folderDefault = Path.Combine(_folder, "chain").Replace('/', '\\') };
            var query = Action("Q1", TaskActionItem.Type.Query, "", "");
            query.media = "[JSON]";
            query.queryItem = new galrarix.Query.Command.Item(galrarix.Query.QueryMode.Detail, "", "SALES", "Sales");
            query.queryItem.output.Add(new OutputItem("/Region"));
            query.parameters.ValueSet("_QueryJsonFile", "sales.json");
            task.actions.items.Add(query);
            task.actions.items.Add(Action("F1", TaskActionItem.Type.FolderCreate, "docs", ""));
            task.actions.items.Add(Action("C1", TaskActionItem.Type.FileCopy, "in.txt", "docs\\a.txt"));
            var zip = Action("Z1", TaskActionItem.Type.FolderZip, "docs", "docs.zip");
            zip.parameters.ValueSet("_FolderZipPwd", "pw");
            task.actions.items.Add(zip);
            var unzip = Action("U1", TaskActionItem.Type.FileUnZip, "fromzip.txt", "docs.zip");
            unzip.parameters.ValueSet("_FileZipPwd", "pw");
            unzip.parameters.ValueSet("_FileZipSpecify", "a.txt");
            task.actions.items.Add(unzip);
            var wait = Action("W1", TaskActionItem.Type.FileWait, "fromzip.txt", "6");   // minimum size
            wait.media = "1";   // timeout in seconds
            wait.parameters.ValueSet("_FileWaitAction", "EXIT");
            task.actions.items.Add(wait);
            task.actions.items.Add(Action("C2", TaskActionItem.Type.FileCopy, "in.txt", "afterwait.txt"));
            return task;
        }

        // A script counting in a task parameter and a goto back to it while the count is under 5, limited to 2 jumps.
        static TaskItem LoopTask()
        {
            var task = new TaskItem("Tests", "Loop", "Goto loop") { folderDefault = _folder.Replace('/', '\\'), Parameters = "N=0" };
            string file = Path.Combine(_folder, "loop.txt").Replace('/', '\\').Replace("\\", "\\\\");
            task.actions.items.Add(Action("J1", TaskActionItem.Type.JavaScript, "", "lib_task.ParamSet('N', String(Number(lib_task.ParamGet('N')) + 1)); lib_sys.io.file.AppendAllText('" + file + "', 'x');"));
            var jump = Action("G1", TaskActionItem.Type.GotoAction, "J1", "{_Task.Param.N} < 5");
            jump.program = "2";   // counter
            task.actions.items.Add(jump);
            return task;
        }

        // A script whose timeout falls due while it still runs; it then waits with sleep, and writes the order seen.
        static TaskItem TimerTask()
        {
            var task = new TaskItem("Tests", "Timer", "Timeout while running") { folderDefault = _folder.Replace('/', '\\') };
            string file = Path.Combine(_folder, "timer.txt").Replace('/', '\\').Replace("\\", "\\\\");
            task.actions.items.Add(Action("J1", TaskActionItem.Type.JavaScript, "", "var order = ''; setTimeout(function () { order += 't'; }, 10);"
                + " var end = Date.now() + 500; while (Date.now() < end) {} order += 'm'; sleep(300); lib_sys.io.file.WriteAllText('" + file + "', order);"));
            return task;
        }

        // The System Database, a SALES data model whose include files ship the Export task, and a started gateway (009 StartUp).
        static galrarix.Gateway.Main Gateway()
        {
            lock (_lock)
            {
                if (_gateway != null) return _gateway;
                App.ID = App.AppID.FormDesigner;   // as SchedulerTask sets it
                string metaData = EngineHost.Folders("task");
                _folder = Path.Combine(Path.GetTempPath(), "task" + Guid.NewGuid().ToString("N"));
                Directory.CreateDirectory(_folder);
                EngineHost.CreateDatabase("jalranex_task_sys");
                EngineHost.ProductSave(metaData, "System", galrarix.Schema.Product.Item.LicenceTypeInternal.System);
                EngineHost.ConnectionLocalSet("System", "jalranex_task_sys");
                EngineHost.CreateDatabase("jalranex_task_data",
                    "CREATE TABLE sales (region varchar(20), amount numeric(12,2))",
                    "INSERT INTO sales VALUES ('North', 120.50), ('South', 80.00)");
                var product = new galrarix.Schema.Product.Item("SALES", "SALES");
                product.licenceType = galrarix.Schema.Product.Item.LicenceTypeInternal.Demo;
                var table = product.table.Add("Sales", "Sales", galrarix.Schema.Table.Category.Table, product.table);
                table.sql.name = "sales";
                table.field.Add(new galrarix.Schema.Field.Item(galrarix.Schema.Field.Category.Field, "Region", "Region", "region", CalDataType.String, SqlDataType.Char));
                table.field.Add(new galrarix.Schema.Field.Item(galrarix.Schema.Field.Category.Field, "Amount", "Amount", "amount", CalDataType.Decimal, SqlDataType.Decimal));
                // As the Studio includes a task file in the data model's Browser Content folder.
                ExportTask("Deployed").SerializeFileWrite(Path.Combine(_folder, "Deployed.task"));
                var include = new galrarix.Schema.IncludeFile.Item(product, "Deployed", "Deployed task") { category = galrarix.Schema.IncludeFile.Category.File, fileName = "Deployed.task" };
                include.DirectorySet(_folder);
                Assert.True(product.includeFiles.hierarchy.FindCode(galrarix.Schema.IncludeFile.FolderCategory.System_BrowserContent.ToString(), out var content, out _));
                content.nodes.Add(new galrarix.Schema.Hierarchy.Node(include));
                // A second deployed task saves the published report Sales.Regions as its HTML page.
                var report = new TaskItem("Tests", "Report", "Sales report page") { folderDefault = _folder.Replace('/', '\\') };
                var saveAs = new TaskActionItem("P1", "Regions page") { type = TaskActionItem.Type.PublisherSaveAs.ToString(), media = "[HTML]", targetCode = "Sales.Regions" };
                saveAs.parameters.ValueSet("_PublisherSaveAsHTML", "Regions.html");
                report.actions.items.Add(saveAs);
                report.SerializeFileWrite(Path.Combine(_folder, "Report.task"));
                var reportInclude = new galrarix.Schema.IncludeFile.Item(product, "Report", "Report task") { category = galrarix.Schema.IncludeFile.Category.File, fileName = "Report.task" };
                reportInclude.DirectorySet(_folder);
                content.nodes.Add(new galrarix.Schema.Hierarchy.Node(reportInclude));
                Deploy(product, content, FileChainTask());
                Deploy(product, content, LoopTask());
                Deploy(product, content, TimerTask());
                Deploy(product, content, MqttServerTask());
                Deploy(product, content, MqttClientTask());
                Deploy(product, content, MqttScriptTask());
                DeployServiceTasks(product, content);
                foreach (TaskItem task in new[] { HookTask(), PageTask(), MailTask(), ZipRefTask(), CsvTask(), CmdTask() }) Deploy(product, content, task);
                DeployDocuments(product, content);
                MaintenanceDeploy(product, content);
                Deploy(product, content, ExcelTask());
                Deploy(product, content, WordTask());
                product.Save(metaData + "SALES.meta");
                EngineHost.ConnectionLocalSet("SALES", "jalranex_task_data");

                var gateway = new galrarix.Gateway.Main();
                gateway.silentRunning = true;
                EngineHost.AppDirectorySet();
                Assert.True(gateway.server.Startup(out string err), err);
                var user = new galrarix.Server.User.Item("ana", "Ana", true);
                user.password = "s3cret-Pass";
                Assert.True(gateway.coreLocal.server.user.Add(user));
                Assert.True(gateway.server.user.SessionCreate("ana", "s3cret-Pass", "", 30, out _session));
                return _gateway = gateway;
            }
        }

        static bool Run(string codeUnique, out string error)
        {
            var gateway = Gateway();
            Assert.True(gateway.server.scheduler.TaskFind(_session, "", codeUnique, "", out TaskItem task), codeUnique);
            var localization = new galrarix.Windows.Localization(gateway.server.languages.LocalizationCreate());
            var taskExecute = new galrarix.Scheduler.TaskExecute(gateway, "", localization, "ana", "s3cret-Pass", gateway.server.user.GetCurrentUserLanguageCode(_session), false);
            var state = new galrarix.Scheduler.TaskExecuteState(taskExecute, _session, task, taskExecute._GetBaseURL());
            return taskExecute.Execute(state, out error);
        }

        [Fact]
        public void DeployedTask_QueryActionWritesItsCsvFile_ThenItsScriptReadsIt()
        {
            Assert.True(Run("Tests.Deployed", out string error), error);
            string csv = File.ReadAllText(Path.Combine(_folder, "Deployed.csv"));
            Assert.Contains("North", csv);
            Assert.Contains("80", csv);
            Assert.StartsWith("3:", File.ReadAllText(Path.Combine(_folder, "Deployed.txt")));
        }

        [Fact]
        public void DeployedTask_SavesAPublishedReportAsItsHtmlTablePage()
        {
            var gateway = Gateway();
            var published = new galrarix.Query.Publish.Item(galrarix.Query.Publish.Category.None, "Sales", "Regions", "Sales by region", "");
            published.queryItem = new galrarix.Query.Command.Item(galrarix.Query.QueryMode.Detail, "", "SALES", "Sales");
            published.queryItem.output.Add(new OutputItem("/Region"));
            published.queryItem.output.Add(new OutputItem("/Amount"));
            Assert.True(gateway.query.PublishCommit(_session, "", published, out string error), error);
            Assert.True(Run("Tests.Report", out error), error);
            string html = File.ReadAllText(Path.Combine(_folder, "Regions.html"));
            Assert.Contains("Sales by region", html);
            Assert.Contains("North", html);
            Assert.Contains("South", html);
            Assert.DoesNotContain("{_tableContent}", html);
        }

        /// <summary>The report's Yellow body colour overridden with a dark blue: the page's text turns white with it.</summary>
        [Fact]
        public void DeployedTask_ReportPageTakesTheTextColourOfItsOverriddenColour()
        {
            var gateway = Gateway();
            var published = new galrarix.Query.Publish.Item(galrarix.Query.Publish.Category.None, "Sales", "Regions", "Sales by region", "") { customHtmlColors = "[Yellow=#000080]", customHtmlColorsEnabled = true };
            published.table.backcolor = galrarix.Query.Publish.Color.Yellow;
            published.queryItem = new galrarix.Query.Command.Item(galrarix.Query.QueryMode.Detail, "", "SALES", "Sales");
            published.queryItem.output.Add(new OutputItem("/Region"));
            Assert.True(gateway.query.PublishCommit(_session, "", published, out string error), error);
            Assert.True(Run("Tests.Report", out error), error);
            Assert.Contains("background-color:#000080; color:#FFFFFF;", File.ReadAllText(Path.Combine(_folder, "Regions.html")));
        }

        [Fact]
        public void ServerLateBoundRun_ExecutesTheDeployedTask()
        {
            // As the server's task polling runs it: 004 late-binds galrarix.Scheduler.TaskExecute from galrarix.Windows.
            var gateway = Gateway();
            Assert.True(gateway.server.scheduler.TaskFind(_session, "", "Tests.Deployed", "", out TaskItem task));
            File.Delete(Path.Combine(_folder, "Deployed.txt"));
            Assert.True(galrarix.Eval.Library.GatewaySchedulerTaskExecute(gateway, typeof(galrarix.Scheduler.TaskExecute).Assembly, "", _session, "ana", "s3cret-Pass", "", task, true, ""));
            Assert.StartsWith("3:", File.ReadAllText(Path.Combine(_folder, "Deployed.txt")));
        }

        [Fact]
        public void DeployedFileChain_UnzipsBesideTheArchive_ProtectsTheFolderZip_WaitsForTheMinimumSize()
        {
            Gateway();
            string chain = Path.Combine(_folder, "chain");
            Directory.CreateDirectory(chain);
            File.WriteAllText(Path.Combine(chain, "in.txt"), "hello");
            Assert.True(Run("Tests.Files", out string error), error);
            var rows = Newtonsoft.Json.Linq.JArray.Parse(File.ReadAllText(Path.Combine(chain, "sales.json")));
            Assert.Equal(2, rows.Count);
            Assert.NotNull(rows[0]["/Region"]);   // keyed by the output codes
            Assert.Equal(1, File.ReadAllBytes(Path.Combine(chain, "docs.zip"))[6] & 1);   // entries encrypted
            Assert.Equal("hello", File.ReadAllText(Path.Combine(chain, "fromzip.txt")));
            Assert.False(File.Exists(Path.Combine(chain, "afterwait.txt")));
        }

        [Fact]
        public void DeployedGotoLoop_StopsAtItsCounterLimit()
        {
            Assert.False(Run("Tests.Loop", out string error));
            Assert.Contains("limit of 2 jumps", error);
            Assert.Equal("xxx", File.ReadAllText(Path.Combine(_folder, "loop.txt")));
        }

        [Fact]
        public void DeployedScript_RunsATimeoutThatFallsDueWhileItRuns_OnlyOnceItSleeps()
        {
            Assert.True(Run("Tests.Timer", out string error), error);
            Assert.Equal("mt", File.ReadAllText(Path.Combine(_folder, "timer.txt")));
        }

        [Fact]
        public void SchedulerWindow_OpensTheEditorOnTheTaskItWasStartedFor_AndSavesTheEdit()
        {
            // /scheduler "task:Tests.Deployed": the task list opens the editor on that task once shown.
            var gateway = Gateway();
            var list = new galrarix.Windows.Lookup.Scheduler(gateway, _session, "", false, false);
            list._runAsTaskUniqueCode = "Tests.Deployed";
            System.Windows.Forms.Form editor = null;
            string code = null, actions = null, other = null;
            int ticks = 0;
            var timer = new System.Windows.Forms.Timer { Interval = 500 };
            timer.Tick += (sender, e) =>
            {
                foreach (System.Windows.Forms.Form form in System.Windows.Forms.Application.OpenForms)
                {
                    if (form is galrarix.Windows.Scheduler.ScheduleTask && form.Visible && editor == null)
                    {
                        editor = form;
                        code = form.Controls.Find("txCode", true)[0].Text;
                        actions = ((System.Windows.Forms.ListView)form.Controls.Find("lvActions", true)[0]).Items.Count.ToString();
                        form.Controls.Find("txDescription", true)[0].Text = "Sales export, edited";
                        ((System.Windows.Forms.Button)form.Controls.Find("btSave", true)[0]).PerformClick();
                        return;
                    }
                    if (!(form is galrarix.Windows.Scheduler.ScheduleTask) && form != list && form.Visible) { other = form.Text; form.Close(); }
                }
                if ((editor != null && !editor.Visible) || ++ticks > 120) { timer.Stop(); list.Close(); }
            };
            timer.Start();
            list.ShowDialog();
            Assert.Null(other);
            Assert.NotNull(editor);
            Assert.Equal("Deployed", code);
            Assert.Equal("2", actions);
            Assert.True(gateway.server.scheduler.TaskFind(_session, "", "Tests.Deployed", "", out TaskItem saved));
            Assert.Equal("Sales export, edited", saved.description);
            Assert.Equal(2, saved.actions.items.Count);
        }

        [Fact]
        public void SchedulerWindow_ReopensSavedFolderCopyAndFileDecompressActions_WithTheirPaths()
        {
            // The editor shows a saved folder action's folder (and the folder it copies to) again; so it does
            // a file decompress action's file, archive and entry.
            var gateway = Gateway();
            var task = new TaskItem("Tests", "Folders", "Folder copy");
            task.actions.items.Add(new TaskActionItem("F1", "Copy the exports") { type = TaskActionItem.Type.FolderCopy.ToString(), targetCode = "C:\\Exports", arguments = "C:\\Exports\\Copy" });
            var unzip = new TaskActionItem("U1", "Unzip the sales") { type = TaskActionItem.Type.FileUnZip.ToString(), targetCode = "C:\\Exports\\Sales.csv", arguments = "C:\\Exports\\Sales.zip" };
            unzip.parameters.ValueSet("_FileZipSpecify", "Sales.csv");
            task.actions.items.Add(unzip);
            Assert.True(gateway.server.scheduler.TaskCommit(_session, "", task, "", out string error), error);
            var list = new galrarix.Windows.Lookup.Scheduler(gateway, _session, "", false, false);
            list._runAsTaskUniqueCode = "Tests.Folders";
            System.Windows.Forms.Form editor = null;
            string folder = null, folderTo = null, file = null, fileTo = null, entry = null;
            int ticks = 0;
            var timer = new System.Windows.Forms.Timer { Interval = 500 };
            timer.Tick += (sender, e) =>
            {
                foreach (System.Windows.Forms.Form form in System.Windows.Forms.Application.OpenForms)
                    if (form is galrarix.Windows.Scheduler.ScheduleTask && form.Visible && editor == null)
                    {
                        editor = form;
                        ((System.Windows.Forms.TabControl)form.Controls.Find("tcMain", true)[0]).SelectedIndex = 1;   // Actions, then its row
                        ((System.Windows.Forms.ListView)form.Controls.Find("lvActions", true)[0]).Items[0].Selected = true;
                        folder = form.Controls.Find("txActionFolder", true)[0].Text;
                        folderTo = form.Controls.Find("txActionFolderTo", true)[0].Text;
                        ((System.Windows.Forms.ListView)form.Controls.Find("lvActions", true)[0]).Items[0].Selected = false;
                        ((System.Windows.Forms.ListView)form.Controls.Find("lvActions", true)[0]).Items[1].Selected = true;
                        file = form.Controls.Find("txActionFile", true)[0].Text;
                        fileTo = form.Controls.Find("txActionFileTo", true)[0].Text;
                        entry = form.Controls.Find("txActionFileSpecify", true)[0].Text;
                        ((System.Windows.Forms.Button)form.Controls.Find("btCancel", true)[0]).PerformClick();
                        return;
                    }
                if ((editor != null && !editor.Visible) || ++ticks > 120) { timer.Stop(); list.Close(); }
            };
            timer.Start();
            list.ShowDialog();
            Assert.NotNull(editor);
            Assert.Equal("C:\\Exports", folder);
            Assert.Equal("C:\\Exports\\Copy", folderTo);
            Assert.Equal("C:\\Exports\\Sales.csv", file);
            Assert.Equal("C:\\Exports\\Sales.zip", fileTo);
            Assert.Equal("Sales.csv", entry);
        }

        [Fact]
        public void SchedulerWindow_ShowsAGotoActionsStoredJumpLimit_AndASqlActionsConnection()
        {
            // The Loop task's goto: a limit of 2 jumps, no minutes, an expression as its condition. A SQL step bound
            // by its connection code alone, listed after the data models.
            var gateway = Gateway();
            var task = new TaskItem("Tests", "Jump", "Goto limit");
            task.actions.items.Add(LoopTask().actions.items[1]);
            task.actions.items.Add(Action("S1", TaskActionItem.Type.SQL, "Oracle", "SELECT 1 FROM dual"));
            Assert.True(gateway.server.scheduler.TaskCommit(_session, "", task, "", out string error), error);
            string limit = null, connection = null;
            Editor("Tests.Jump", form =>
            {
                var rows = (System.Windows.Forms.ListView)form.Controls.Find("lvActions", true)[0];
                rows.Items[0].Selected = true;
                limit = form.Controls.Find("txActionGotoActionLimit", true)[0].Text;
                rows.Items[0].Selected = false;
                rows.Items[1].Selected = true;
                connection = form.Controls.Find("cbActionSQLType", true)[0].Text;
                Click(form.Controls.Find("btCancel", true)[0]);
            });
            Assert.Equal("2", limit);
            Assert.StartsWith("Oracle - ", connection);
        }

        [Fact]
        public void TaskSavedByAUser_IsRefusedWithoutASchedulerLicence()
        {
            var gateway = Gateway();
            Assert.True(gateway.server.scheduler.TaskCommit(_session, "", ExportTask("Saved"), "", out string error), error);
            Assert.False(Run("Tests.Saved", out error));
            Assert.Contains("licenses", error);
            Assert.False(File.Exists(Path.Combine(_folder, "Saved.csv")));
        }
    }
}
