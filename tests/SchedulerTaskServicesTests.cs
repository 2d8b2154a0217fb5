/*
 * Deploys tasks whose actions call out to other services: Graph email, OCR over HTTP, and Office
 * as a Service. It checks how each run succeeds or fails. DeployServiceTasks adds three tasks to
 * the SALES include files while Gateway builds the model. Each test puts in place what its task
 * needs before calling Run: a stored authentication setting, a running OCR process with its URL
 * saved as a global setting, or an Office account. The tests then check the run's error text or
 * the files left behind.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Net;
using System.Net.Sockets;
using galrarix.Types.Scheduler;
using Newtonsoft.Json.Linq;
using Xunit;

namespace galrarix.Tests
{
    /// <summary>
    /// Scheduler actions that reach outside services, deployed with SALES and run as /task runs them: email in the
    /// Microsoft.Graph.API mode, OCR through the OCR service stand-in (stubs/OcrService, tesseract-ocr) and Office as a
    /// Service through the dcompermex stand-in beside the programs.
    /// </summary>
    public partial class SchedulerTaskTests
    {
        static void DeployServiceTasks(galrarix.Schema.Product.Item product, galrarix.Schema.Hierarchy.Node content)
        {
            // Backslashed paths, in the same form the other tasks store them.
            string folder = _folder.Replace('/', '\\');
            // Graph: a mail with an empty To list, then one signed in with the tenant of the authentication name GraphMail.
            var graph = new TaskItem("Tests", "GraphMail", "Graph email") { folderDefault = folder };
            foreach (string to in new[] { "", "ana@example.com" })
            {
                // E1 has an empty To list and a literal user name. E2 has a To address and a user
                // name of "AuthRef:GraphMail", which points at the stored authentication entry
                // instead of the action's own tenant and client.
                var mail = Action(to.Length == 0 ? "E1" : "E2", TaskActionItem.Type.Email, to, "Sales");
                mail.parameters.ValueSet("_EmailMode", "Microsoft.Graph.API");
                mail.parameters.ValueSet("_EmailTenantId", "action-tenant.example");
                mail.parameters.ValueSet("_EmailUserName", to.Length == 0 ? "client-45" : "AuthRef:GraphMail");
                mail.parameters.ValueSet("_EmailUserPwd", "secret-45", true);
                mail.parameters.ValueSet("_EmailFrom", "reports@example.com");
                mail.parameters.ValueSet("_EmailMessage", "Sales by region");
                graph.actions.items.Add(mail);
            }
            Deploy(product, content, graph);

            // OCR: the PNG's text to a file and a parameter (a script writes it out), its URL's answer as JSON, then a
            // text match the PNG does not hold (passed over).
            var ocr = new TaskItem("Tests", "Ocr", "OCR") { folderDefault = folder };
            // The arguments name the task parameter "Words". O1 stores the recognised text there,
            // and the J1 script reads it back by that name.
            var text = Action("O1", TaskActionItem.Type.OCR, "words.png", "Words");
            text.other = "[File]";
            text.program = "words.txt";
            text.parameters.ValueSet("_OcrContentType", "Image - PNG");
            text.parameters.ValueSet("_OcrLanguage", "English=eng");
            text.parameters.ValueSet("_OcrApiKey", "key-45-ocr");
            text.parameters.ValueSet("_OcrSaveAsType", "TEXT");
            // The image holds "Invoice", so this match passes and O1 goes on to write words.txt.
            text.parameters.ValueSet("_OcrTextMatch1", "Invoice");
            ocr.actions.items.Add(text);
            var json = Action("O2", TaskActionItem.Type.OCR, "", "");
            json.other = "[URL]";
            // The URL source points at the same PNG through a file URL, and the answer is saved as
            // JSON in words.json.
            json.media = "file://" + _folder + "/words.png";
            json.program = "words.json";
            json.parameters.ValueSet("_OcrApiKey", "key-45-ocr");
            json.parameters.ValueSet("_OcrSaveAsType", "JSON");
            ocr.actions.items.Add(json);
            // The backslashes are doubled so that, inside the script's quoted string, each one
            // reads back as a single backslash.
            string param = (folder + "\\words-param.txt").Replace("\\", "\\\\");
            ocr.actions.items.Add(Action("J1", TaskActionItem.Type.JavaScript, "", "lib_sys.io.file.WriteAllText('" + param + "', lib_task.ParamGet('Words'));"));
            // O3 demands "Bank Statement", which the image does not hold. The test asserts that
            // statement.txt is never written, and that the run still succeeds.
            var match = Action("O3", TaskActionItem.Type.OCR, "words.png", "");
            match.other = "[File]";
            match.program = "statement.txt";
            match.parameters.ValueSet("_OcrApiKey", "key-45-ocr");
            match.parameters.ValueSet("_OcrTextMatch2", "Bank Statement");
            ocr.actions.items.Add(match);
            Deploy(product, content, ocr);

            // Office as a Service: Excel and Word to the service account, then both back to the launching user.
            var office = new TaskItem("Tests", "Office", "Office as a Service") { folderDefault = folder };
            // S1 sets Excel and Word to the stored service account. S2 sets both back to the user
            // who launched the task. The order decides the order of the recorded calls.
            var service = Action("S1", TaskActionItem.Type.OfficeAsService, "[Service]", "");
            service.program = "[Excel][Word]";
            office.actions.items.Add(service);
            var restore = Action("S2", TaskActionItem.Type.OfficeAsService, "[Restore]", "");
            restore.program = "[Excel][Word]";
            restore.other = "[UserLaunching]";
            office.actions.items.Add(restore);
            Deploy(product, content, office);
        }

        [Fact]
        public void DeployedGraphEmail_AnEmptyToListSendsNothing_TheAuthRefTenantSignsIn()
        {
            var gateway = Gateway();
            // The stored tenant differs from the action's "action-tenant.example". An error naming
            // the stored tenant therefore shows that E2 signed in with the AuthRef entry.
            var auth = new galrarix.Library.AuthenticationTypes { tenantID = "made-up-tenant-45.example", clientID = "client-45", secret = "secret-45" };
            auth.AuthTypeSet(galrarix.Library.AuthenticationTypes.AuthType.AzureGraph);
            // The entry is saved under the system key derived from "GraphMail", which is the name
            // the AuthRef parameter points at.
            Assert.True(gateway.server.settings.Update(_session, "", "", auth.SystemKey("GraphMail"), true, auth.SerializeWriteString()));
            // The run fails as a whole because E2's sign-in fails, even though E1 went through.
            Assert.False(Run("Tests.GraphMail", out string error));
            // E1 passed (SendTask sends nothing to no one); E2 failed at Azure.Identity's sign-in for the name's tenant.
            Assert.Contains("tenant made-up-tenant-45.example", error);
            Assert.Contains("ClientSecretCredential authentication failed", error);
        }

        [Fact]
        public void DeployedOcr_ReadsAPngsWordsIntoItsTextFileAndParameter_SavesTheJsonAnswer_RefusesAMissingMatch()
        {
            var gateway = Gateway();
            // Black text on a white 900x200 bitmap gives the OCR process a single line of known
            // words to recognise.
            using (var image = new Bitmap(900, 200))
            using (var graphics = Graphics.FromImage(image))
            using (var font = new Font(FontFamily.GenericSansSerif, 40))
            {
                graphics.Clear(Color.White);
                graphics.DrawString("Invoice 4711 paid", font, Brushes.Black, 20, 50);
                image.Save(Path.Combine(_folder, "words.png"), ImageFormat.Png);
            }
            // Binding to port 0 lets the system pick a free port. The listener is stopped at once
            // so the OCR process can take that port.
            var free = new TcpListener(IPAddress.Loopback, 0);
            free.Start();
            string url = "http://127.0.0.1:" + ((IPEndPoint)free.LocalEndpoint).Port + "/";
            free.Stop();
            // The process is started with mono from the folder of the core assembly. Its output is
            // redirected so the test can wait for its first line.
            var service = Process.Start(new ProcessStartInfo("mono", "\"" + Path.Combine(Path.GetDirectoryName(typeof(galrarix.Core).Assembly.Location), "OcrService.exe") + "\" " + url)
                { UseShellExecute = false, RedirectStandardOutput = true });
            string error;
            try
            {
                // The first output line is only read to block until the process is listening, so
                // the run does not reach a closed port.
                service.StandardOutput.ReadLine();   // listening
                // The run reads the OCR URL from this global setting, so it must be saved before
                // Run.
                Assert.True(gateway.server.settings.GlobalValueUpdate(_session, "", "System.Settings.Ocr.Url", false, url));
                Assert.True(Run("Tests.Ocr", out error), error);
            }
            finally
            {
                // The process is killed even if the run or an assertion throws, so it cannot
                // outlive the test.
                service.Kill();
            }
            Assert.False(File.Exists(Path.Combine(_folder, "statement.txt")));
            Assert.Contains("Invoice 4711 paid", File.ReadAllText(Path.Combine(_folder, "words.txt")));
            Assert.Contains("Invoice 4711 paid", File.ReadAllText(Path.Combine(_folder, "words-param.txt")));
            var answer = JObject.Parse(File.ReadAllText(Path.Combine(_folder, "words.json")));
            Assert.False(answer.Value<bool>("IsErroredOnProcessing"));
            Assert.Contains("Invoice 4711 paid", answer["ParsedResults"][0].Value<string>("ParsedText"));
        }

        [Fact]
        public void DeployedOfficeAsService_SetsExcelAndWordToTheServiceAccount_ThenToTheLaunchingUser()
        {
            var gateway = Gateway();
            gateway.server.settings.OfficeAsServiceSet(_session, "", "", "JX\\office-svc", "Pw-45");
            string calls = Path.Combine(Path.GetDirectoryName(typeof(galrarix.Core).Assembly.Location), "dcompermex.txt");   // beside the programs (AppDirectory)
            // The file of recorded calls is deleted first, so the comparison below sees only this
            // run's lines.
            File.Delete(calls);
            Assert.True(Run("Tests.Office", out string error), error);
            // Two lines per action, in S1 then S2 order: the stored account and password for each
            // program, then "Launching User" for each.
            Assert.Equal(new[]
            {
                "-runas {00020812-0000-0000-C000-000000000046} JX\\office-svc Pw-45",
                "-runas {00020906-0000-0000-C000-000000000046} JX\\office-svc Pw-45",
                "-runas {00020812-0000-0000-C000-000000000046} \"Launching User\"",
                "-runas {00020906-0000-0000-C000-000000000046} \"Launching User\"",
            }, File.ReadAllLines(calls));
        }
    }
}
