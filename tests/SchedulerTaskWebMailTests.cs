using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Forms;
using galrarix.Types.Scheduler;
using ICSharpCode.SharpZipLib.Zip;
using Xunit;

namespace galrarix.Tests
{
    /// <summary>
    /// The webhook, web page, email, folder zip and publisher CSV actions read their fields where the editor
    /// stores them. The deployed tasks run through /task's path; the same actions typed in the /scheduler editor are
    /// saved as deployed and shown again.
    /// </summary>
    public partial class SchedulerTaskTests
    {
        static readonly int _hookPort = ServiceHostTests.FreePort(), _smtpPort = ServiceHostTests.FreePort();
        static readonly galrarix.Client.Settings.Service.Item _webService = WebService();

        // A service on this machine whose REST host serves the web page actions' page.
        static galrarix.Client.Settings.Service.Item WebService()
        {
            var item = new galrarix.Client.Settings.Service.Item { enabled = true, code = "046", description = "Web pages" };
            item.channel.protocol = galrarix.Types.Channel.Protocol.Http;
            item.channel.port = ServiceHostTests.FreePort().ToString();
            item.channel.port2 = ServiceHostTests.FreePort().ToString();
            item.channel.serviceCode = "svcw";
            return item;
        }

        static TaskItem WebTask(string code, string folder, params TaskActionItem[] actions)
        {
            var task = new TaskItem("Tests", code, code) { folderDefault = Path.Combine(_folder, folder).Replace('/', '\\') };
            task.actions.items.AddRange(actions);
            return task;
        }

        static TaskActionItem With(TaskActionItem action, params string[] parameters)
        {
            for (int i = 0; i < parameters.Length; i += 2) action.parameters.ValueSet(parameters[i], parameters[i + 1]);
            return action;
        }

        // As the editor stores them: the URL in media, the content type in other, the header in program; its
        // method PUT, its header authentication the shared name HookAuth.
        static TaskItem HookTask()
        {
            var hook = With(Action("H1", TaskActionItem.Type.WebHooks, "", "{\"region\":\"North\"}"), "_WebhookMethod", "PUT", "_WebhookHeaderAuth", "HookAuth");
            hook.media = "http://127.0.0.1:" + _hookPort + "/hook/";
            hook.other = "application/json";
            hook.program = "X-Jalranex-Task: Hook";
            return WebTask("Hook", "hook", hook);
        }

        // The service's Ping page saved to its file (GET), then as a PDF through Chrome headless.
        static TaskItem PageTask()
        {
            string url = _webService.restServiceURL + "Ping?buffer=jalranex-page";
            return WebTask("Page", "page", Action("P1", TaskActionItem.Type.WebPageSaveAs, url, "page.txt"),
                With(Action("P2", TaskActionItem.Type.WebPageSaveAs, url, "page.pdf"), "_WebPageMethod", "ChromeHeadless",
                    "_WebPageChromeWaitSeconds", "1", "_WebPageFileChromeZoom", "1", "_WebPageChromeArgs", "--hide-scrollbars"));
        }

        static TaskItem MailTask()
        {
            return WebTask("Mail", "mail", With(Action("M1", TaskActionItem.Type.Email, "ana@localhost", "Sales files"), "_EmailFrom", "scheduler@localhost",
                "_EmailHost", "127.0.0.1", "_EmailPort", _smtpPort.ToString(), "_EmailUserName", "AuthRef:MailAuth", "_EmailAttachements", "sales.csv\r\nnote.txt",
                "_EmailAttachementsZIP", "True", "_EmailAttachmentPwd", "mail-pw", "_EmailPriority", "low", "_EmailMessage", "The sales files"));
        }

        static TaskItem ZipRefTask()
        {
            return WebTask("ZipRef", "zipref", With(Action("Z1", TaskActionItem.Type.FolderZip, "docs", "docs.zip"), "_FolderZipPwd", "AuthRef:ZipAuth"));
        }

        static TaskItem CsvTask()
        {
            var csv = With(Action("S1", TaskActionItem.Type.PublisherSaveAs, "Sales.Regions", ""), "_PublisherSaveAsCSV", "regions.csv",
                "_PublisherSaveCsvDelimiter", ";", "_PublisherSaveCsvHeader", "False", "_PublisherSaveCsvQuotes", "False");
            csv.media = "[CSV]";
            return WebTask("Csv", "csv", csv);
        }

        // A command line, started in the task's folder, whose program writes far more to its output than a pipe holds, then exits.
        static TaskItem CmdTask()
        {
            return WebTask("Cmd", "cmd", With(Action("X1", TaskActionItem.Type.CommandLine, "sh", "-c \"seq 1 200000\""), "_CmdLineStartIn", Path.Combine(_folder, "cmd"), "_CmdLineTimeout", "60"));
        }

        // A shared (named) authentication of the server, as the scripting API's authentication Set stores one.
        static void NamedAuthentication(string name, string user, string password)
        {
            var auth = new galrarix.Library.AuthenticationTypes { userName = user, userPwd = password };
            auth.AuthTypeSet(galrarix.Library.AuthenticationTypes.AuthType.Basic);
            Assert.True(Gateway().server.settings.Update(_session, "", "", auth.SystemKey(name), true, auth.SerializeWriteString()));
        }

        static string Folder(string name)
        {
            Gateway();
            return Directory.CreateDirectory(Path.Combine(_folder, name)).FullName;
        }

        [Fact]
        public void DeployedWebhook_ReachesAListenerWithItsMethodContentTypeHeaderAndNamedAuthentication()
        {
            Folder("hook");
            NamedAuthentication("HookAuth", "hook-user", "hook-pw");
            var listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + _hookPort + "/hook/");
            listener.Start();
            try
            {
                var received = Task.Run(() =>
                {
                    HttpListenerContext context = listener.GetContext();
                    string body = new StreamReader(context.Request.InputStream).ReadToEnd();
                    string[] seen = { context.Request.HttpMethod, context.Request.ContentType, context.Request.Headers["X-Jalranex-Task"], context.Request.Headers["Authorization"], body };
                    byte[] answer = Encoding.UTF8.GetBytes("accepted");
                    context.Response.OutputStream.Write(answer, 0, answer.Length);
                    context.Response.Close();
                    return seen;
                });
                Assert.True(Run("Tests.Hook", out string error), error);
                Assert.True(received.Wait(10000));
                Assert.Equal(new[] { "PUT", "application/json", "Hook", "Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes("hook-user:hook-pw")), "{\"region\":\"North\"}" }, received.Result);
            }
            finally
            {
                listener.Close();
            }
        }

        [Fact]
        public void DeployedWebPage_SavesAPageOfThisMachinesRestService_AndItsPdfThroughChromiumHeadless()
        {
            string folder = Folder("page");
            var services = new galrarix.Client.Settings.Service.List();
            services.Add(_webService);
            services.SerializeWrite(galrarix.Core.environment.directory.clientSettings);
            using (var service = ServiceHostTests.Start(_webService, "up", out _))
            {
                try
                {
                    Assert.True(Run("Tests.Page", out string error), error);
                }
                finally
                {
                    // The service's /CompileCheck child would outlive it and rebuild the data model folders under the next tests.
                    foreach (string proc in Directory.GetDirectories("/proc"))
                        try { if (File.ReadAllText(proc + "/stat").Split(')')[1].Split(' ')[2] == service.Id.ToString()) System.Diagnostics.Process.GetProcessById(int.Parse(Path.GetFileName(proc))).Kill(); } catch { }
                    if (!service.HasExited) service.Kill();
                    service.WaitForExit(10000);
                }
            }
            Assert.Contains("jalranex-page", File.ReadAllText(Path.Combine(folder, "page.txt")));
            Assert.Equal("%PDF", Encoding.ASCII.GetString(File.ReadAllBytes(Path.Combine(folder, "page.pdf")), 0, 4));
        }

        [Fact]
        public void DeployedEmail_SendsOneZipOfItsAttachmentsWithThePassword_SignedInAsTheAuthRefUser()
        {
            string folder = Folder("mail");
            File.WriteAllText(Path.Combine(folder, "sales.csv"), "North,120.50");
            File.WriteAllText(Path.Combine(folder, "note.txt"), "hello");
            NamedAuthentication("MailAuth", "mailer", "smtp-pw");
            var listener = new TcpListener(IPAddress.Loopback, _smtpPort);
            listener.Start();
            try
            {
                // A small SMTP server: AUTH LOGIN, then the message.
                var received = Task.Run(() =>
                {
                    using (TcpClient client = listener.AcceptTcpClient())
                    {
                        var reader = new StreamReader(client.GetStream(), Encoding.ASCII);
                        var writer = new StreamWriter(client.GetStream(), Encoding.ASCII) { AutoFlush = true, NewLine = "\r\n" };
                        string user = "", data = "";
                        writer.WriteLine("220 localhost");
                        for (string line; (line = reader.ReadLine()) != null; )
                        {
                            string[] words = line.Split(' ');
                            if (words[0].Equals("EHLO", StringComparison.OrdinalIgnoreCase)) writer.Write("250-localhost\r\n250 AUTH LOGIN\r\n");
                            else if (words[0].Equals("AUTH", StringComparison.OrdinalIgnoreCase))
                            {
                                if (words.Length < 3) writer.WriteLine("334 VXNlcm5hbWU6");
                                user = Encoding.UTF8.GetString(Convert.FromBase64String(words.Length < 3 ? reader.ReadLine() : words[2]));
                                writer.WriteLine("334 UGFzc3dvcmQ6");
                                user += ":" + Encoding.UTF8.GetString(Convert.FromBase64String(reader.ReadLine()));
                                writer.WriteLine("235 ok");
                            }
                            else if (words[0].Equals("DATA", StringComparison.OrdinalIgnoreCase))
                            {
                                writer.WriteLine("354 go on");
                                for (string l; (l = reader.ReadLine()) != "."; ) data += l + "\r\n";
                                writer.WriteLine("250 queued");
                            }
                            else if (words[0].Equals("QUIT", StringComparison.OrdinalIgnoreCase)) { writer.WriteLine("221 bye"); break; }
                            else writer.WriteLine("250 ok");
                        }
                        return new[] { user, data };
                    }
                });
                Assert.True(Run("Tests.Mail", out string error), error);
                Assert.True(received.Wait(10000));
                Assert.Equal("mailer:smtp-pw", received.Result[0]);
                string data = received.Result[1];
                Assert.Contains("X-Priority: 5", data);
                string[] attachments = data.Split(new[] { "\r\n--" }, StringSplitOptions.None).Where(p => p.IndexOf("attachment", StringComparison.OrdinalIgnoreCase) >= 0).ToArray();
                Assert.Single(attachments);
                Assert.Contains("Attachments.zip", attachments[0]);
                string base64 = attachments[0].Substring(attachments[0].IndexOf("\r\n\r\n") + 4);
                using (var zip = new ZipFile(new MemoryStream(Convert.FromBase64String(base64.Replace("\r\n", "")))) { Password = "mail-pw" })
                {
                    Assert.Equal(new[] { "note.txt", "sales.csv" }, zip.Cast<ZipEntry>().Select(e => e.Name).OrderBy(n => n).ToArray());
                    Assert.True(zip.GetEntry("note.txt").IsCrypted);
                    Assert.Equal("hello", new StreamReader(zip.GetInputStream(zip.GetEntry("note.txt"))).ReadToEnd());
                }
            }
            finally
            {
                listener.Stop();
            }
        }

        [Fact]
        public void DeployedFolderZip_WithAnAuthRefPassword_OpensWithThatAuthenticationsPassword()
        {
            string folder = Folder("zipref");
            Directory.CreateDirectory(Path.Combine(folder, "docs"));
            File.WriteAllText(Path.Combine(folder, "docs", "a.txt"), "hello");
            NamedAuthentication("ZipAuth", "zipper", "zip-pw");
            Assert.True(Run("Tests.ZipRef", out string error), error);
            using (var zip = new ZipFile(Path.Combine(folder, "docs.zip")) { Password = "zip-pw" })
            {
                Assert.True(zip.GetEntry("a.txt").IsCrypted);
                Assert.Equal("hello", new StreamReader(zip.GetInputStream(zip.GetEntry("a.txt"))).ReadToEnd());
            }
        }

        [Fact]
        public void DeployedPublisherCsv_WritesTheReportsRowsWithItsDelimiter_AndNoHeader()
        {
            string folder = Folder("csv");
            var published = new galrarix.Query.Publish.Item(galrarix.Query.Publish.Category.None, "Sales", "Regions", "Sales by region", "");
            published.queryItem = new galrarix.Query.Command.Item(galrarix.Query.QueryMode.Detail, "", "SALES", "Sales");
            published.queryItem.output.Add(new galrarix.Query.Command.OutputItem("/Region"));
            published.queryItem.output.Add(new galrarix.Query.Command.OutputItem("/Amount"));
            Assert.True(Gateway().query.PublishCommit(_session, "", published, out string error), error);
            Assert.True(Run("Tests.Csv", out error), error);
            string[] lines = File.ReadAllLines(Path.Combine(folder, "regions.csv"));
            Assert.Equal(2, lines.Length);
            Assert.StartsWith("North;120", lines[0]);
            Assert.StartsWith("South;80", lines[1]);
        }

        [Fact]
        public void DeployedCommandLine_AProgramWritingMuchOutputRunsToItsEnd()
        {
            Folder("cmd");
            string error = null;
            var run = Task.Run(() => Run("Tests.Cmd", out error));
            Assert.True(run.Wait(60000), "the command line action still runs");
            Assert.True(run.Result, error);
        }

        // The typing of each action in the editor: its type in the action type window, then each control and its
        // value ("True"/"False" for a check box or option; a header authentication button takes the shared name).
        static readonly string[][] _typing =
        {
            new[] { "opActionWebHooks", "txActionWebhookURL", "", "txActionWebhookContentType", "", "txActionWebhookHeader", "", "txActionWebhookPostData", "", "cbActionWebhookMethod", "PUT", "btActionWebhookHeaderAuth", "HookAuth" },
            new[] { "opActionWebPageSaveAs", "txActionWebPageURL", "", "txActionWebPageFileName", "" },
            new[] { "opActionWebPageSaveAs", "txActionWebPageURL", "", "txActionWebPageFileName", "", "opActionWebPageMethodChromeHeadless", "True", "opActionWebPageChromeTypePDF", "True", "txActionWebPageChromeWaitSeconds", "1", "txActionWebPageChromeZoom", "1", "txActionWebPageChromeArgs", "--hide-scrollbars" },
            new[] { "opActionEmail", "txActionEmailTo", "", "txActionEmailFrom", "scheduler@localhost", "txActionEmailSubject", "", "cbActionEmailHost", "127.0.0.1", "txActionEmailPort", "",
                "txActionEmailUserName", "AuthRef:MailAuth", "txActionEmailAttachments", "sales.csv\r\nnote.txt", "ckActionEmailIsAttachmentsZip", "True",
                "txActionEmailAttachementPassword", "mail-pw", "txActionEmailPriority", "low", "txActionEmailMessage", "The sales files" },
            new[] { "opActionFolderCompress", "txActionFolder", "", "txActionFolderTo", "", "txActionFolderZipPwd", "AuthRef:ZipAuth" },
            new[] { "opActionPublisherSaveAs", "txActionPublisherReportCode", "", "ckActionPublisherPageMediaCSV", "True", "txActionPublisherSaveAsCSV", "regions.csv",
                "cbActionPublisherSaveAsCsvDelimiter", ";", "ckActionPublisherSaveAsCsvHeader", "False", "ckActionPublisherSaveAsCsvQuotes", "False" },
        };

        [Fact]
        public void SchedulerWindow_WebMailZipAndPublisherActionsTyped_AreSavedAsDeployed_AndShownAgain()
        {
            var gateway = Gateway();
            NamedAuthentication("HookAuth", "hook-user", "hook-pw");
            var expected = new[] { HookTask(), PageTask(), MailTask(), ZipRefTask(), CsvTask() }.SelectMany(t => t.actions.items).ToList();
            // The values the deployed actions hold where a typing step leaves "": media, other and program for the
            // webhook, else targetCode then arguments.
            string[][] typing = _typing.Select((steps, i) =>
            {
                var action = expected[i];
                var values = new Queue<string>(action.TypeEnum == TaskActionItem.Type.WebHooks ? new[] { action.media, action.other, action.program, action.arguments }
                    : action.TypeEnum == TaskActionItem.Type.Email ? new[] { action.targetCode, action.arguments, action.parameters.FindValue("_EmailPort", "") }
                    : new[] { action.targetCode, action.arguments });
                return steps.Select((s, j) => j > 0 && j % 2 == 0 && s.Length == 0 ? values.Dequeue() : s).ToArray();
            }).ToArray();
            Assert.True(gateway.server.scheduler.TaskCommit(_session, "", new TaskItem("Tests", "Typed", "Typed actions"), "", out string error), error);

            Editor("Tests.Typed", form =>
            {
                foreach (string[] steps in typing)
                {
                    Click(form.Controls.Find("btActionNew", true)[0]);
                    _dialogAnswer = steps[0];
                    Click(form.Controls.Find("btActionType", true)[0]);
                    for (int j = 1; j < steps.Length; j += 2)
                    {
                        Control control = form.Controls.Find(steps[j], true)[0];
                        if (control is Button) { _dialogAnswer = steps[j + 1]; Click(control); }
                        else if (control is CheckBox) ((CheckBox)control).Checked = steps[j + 1] == "True";
                        else if (control is RadioButton) ((RadioButton)control).Checked = steps[j + 1] == "True";
                        else control.Text = steps[j + 1];
                    }
                }
                Click(form.Controls.Find("btSave", true)[0]);
            });
            Assert.True(gateway.server.scheduler.TaskFind(_session, "", "Tests.Typed", "", out TaskItem saved));
            Assert.Equal(expected.Count, saved.actions.items.Count);
            for (int i = 0; i < expected.Count; i++)
            {
                TaskActionItem want = expected[i], got = saved.actions.items[i];
                Assert.Equal(new[] { want.type, want.targetCode, want.arguments, want.media, want.other, want.program }, new[] { got.type, got.targetCode, got.arguments, got.media, got.other, got.program });
                foreach (var parameter in want.parameters.items)
                    Assert.Equal(parameter.code + "=" + want.parameters.FindValue(parameter.code, "").Replace("\r\n", "\n"), parameter.code + "=" + got.parameters.FindValue(parameter.code, "").Replace("\r\n", "\n"));
            }

            var shown = new List<string>();
            Editor("Tests.Typed", form =>
            {
                var rows = (ListView)form.Controls.Find("lvActions", true)[0];
                for (int i = 0; i < typing.Length; i++)
                {
                    if (i > 0) rows.Items[i - 1].Selected = false;
                    rows.Items[i].Selected = true;
                    for (int j = 1; j < typing[i].Length; j += 2)
                    {
                        Control control = form.Controls.Find(typing[i][j], true)[0];
                        if (!(control is Button)) shown.Add((control is CheckBox ? ((CheckBox)control).Checked.ToString() : control is RadioButton ? ((RadioButton)control).Checked.ToString() : control.Text).Replace("\r\n", "\n"));
                    }
                }
                Click(form.Controls.Find("btCancel", true)[0]);
            });
            Assert.Equal(typing.SelectMany(steps => steps.Where((s, j) => j > 0 && j % 2 == 0 && steps[j - 1].Substring(0, 2) != "bt")).Select(s => s.Replace("\r\n", "\n")), shown);
        }

        static string _dialogAnswer;

        static void Click(Control control)
        {
            typeof(Control).GetMethod("OnClick", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(control, new object[] { EventArgs.Empty });
        }

        // /scheduler "task:CODE": the list opens the editor on the task; act types in it and closes it. A second timer
        // answers the action type and authentication windows the typing opens (their options and shared name).
        static void Editor(string taskCode, Action<Form> act)
        {
            var list = new galrarix.Windows.Lookup.Scheduler(Gateway(), _session, "", false, false);
            list._runAsTaskUniqueCode = taskCode;
            Form editor = null;
            string other = null;
            int ticks = 0;
            var timer = new Timer { Interval = 500 };
            var dialogs = new Timer { Interval = 200 };
            dialogs.Tick += (sender, e) =>
            {
                foreach (Form form in Application.OpenForms.Cast<Form>().ToArray())
                {
                    if (!form.Visible || form == list || form is galrarix.Windows.Scheduler.ScheduleTask) continue;
                    if (_dialogAnswer == null) { other = form.Text; form.Close(); }
                    else if (form is galrarix.Windows.Scheduler.SchedulerActionType)
                    {
                        ((RadioButton)form.Controls.Find(_dialogAnswer, true)[0]).Checked = true;
                        Click(form.Controls.Find("btOK", true)[0]);
                    }
                    else if (form is galrarix.Windows.Security.WebHeaderAuthentication)
                    {
                        var flags = System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance;
                        ((TextBox)form.GetType().GetField("txName", flags).GetValue(form)).Text = _dialogAnswer;
                        Click((Button)form.GetType().GetField("btOK", flags).GetValue(form));
                    }
                    else continue;
                    _dialogAnswer = null;
                }
            };
            timer.Tick += (sender, e) =>
            {
                foreach (Form form in Application.OpenForms.Cast<Form>().ToArray())
                {
                    if (form is galrarix.Windows.Scheduler.ScheduleTask && form.Visible && editor == null)
                    {
                        editor = form;
                        ((TabControl)form.Controls.Find("tcMain", true)[0]).SelectedIndex = 1;   // Actions
                        act(form);
                        return;
                    }
                }
                if ((editor != null && !editor.Visible) || ++ticks > 240) { timer.Stop(); dialogs.Stop(); list.Close(); }
            };
            timer.Start();
            dialogs.Start();
            list.ShowDialog();
            Assert.Null(other);
            Assert.NotNull(editor);
        }
    }
    public partial class RemoteServiceTests
    {
        /// <summary>
        /// A Publisher Cache action on the client whose service is on this machine: the service writes the report's
        /// cache, signed in by the run-as user's token as /publishercache signs in.
        /// </summary>
        [Fact]
        public void PublisherCacheAction_RefreshesTheReportsCacheOnTheService()
        {
            var publish = new galrarix.Query.Publish.Item(galrarix.Query.Publish.Category.ProductOwner, "Sales", "Cached", "Cached", "") { queryItem = RemoteService.SalesQuery() };
            publish.cache.enabled = true;
            publish.cache.refreshHours = 1;
            Assert.True(_remote.Gateway.query.PublishCommit(_remote.Session, "R1", publish, out string error), error);
            var task = new TaskItem("Tests", "Cache", "Cache");
            task.actions.items.Add(new TaskActionItem("C1", "C1") { type = TaskActionItem.Type.PublisherCache.ToString(), targetCode = "Sales.Cached", other = "30" });
            var execute = new galrarix.Scheduler.TaskExecute(_remote.Gateway, "R1", null, RemoteService.User, RemoteService.Password, "", false);
            var state = new galrarix.Scheduler.TaskExecuteState(execute, _remote.Session, task, execute._GetBaseURL()) { actionItem = task.actions.items[0] };
            Assert.True(execute.ExecutePublisherCache(state, out error), error);
            string cache = galrarix.Query.Library.Publish.CacheFileNameBase("Sales", "Cached");
            Assert.Single(Directory.GetFiles(Path.GetDirectoryName(cache), Path.GetFileName(cache) + "*.bin"));
        }
    }
}
