using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace galrarix.Tests
{
    /// <summary>/processclientside, /processserverside and /solution from the program's start: a product's C# processes, and a solution item that runs the client-side one, as Studio saves them in the .meta.</summary>
    [Collection("SALES engine")]
    public class ApplicationsProcessTests
    {
        [Fact]
        public void ProcessesRunByTheirCodes_AndTheClientSideOneThroughItsSolution()
        {
            EngineQueryTests.Core();
            string dir = galrarix.Core.environment.directory.metaData;
            string log = dir + "process.log";
            // Studio: a new product, a client-side process module (its blank C# item), a server-side one and a solution module whose item runs it.
            var product = new galrarix.Schema.Product.Item("PROC", "PROC");
            product.licenceType = galrarix.Schema.Product.Item.LicenceTypeInternal.Demo;
            product.processClientSide.scripting.defaultLanguage = galrarix.Types.Scripting.Language.CSharp;
            var module = product.processClientSide.CreateBlankTemplate();
            product.processClientSide.Add(module);
            var process = module.hierarchy.nodes[0].process.item;
            process.script = "public void Main() { System.IO.File.AppendAllText(@\"" + log + "\", context.productItem.code + \";\"); context.packet.status.status = true; }";
            var serverModule = product.processServerSide.CreateBlankTemplate();
            var serverProcess = serverModule.CreateBlankTemplate(galrarix.Schema.Process.ProcessCategoryExt.CSharp);
            serverModule.hierarchy.Add(serverProcess);
            product.processServerSide.Add(serverModule);
            serverProcess.script = process.script.Replace("context.productItem.code", "\"server\"");
            var solutionModule = product.solution.CreateBlankTemplate();
            product.solution.Add(solutionModule);
            var solution = solutionModule.hierarchy.nodes[0].solution.item;
            solution.processEvents.onExecute.ID = process.ID;
            product.Save(dir + "PROC.meta");
            EngineHost.ConnectionLocalSet("PROC", "jalranex_engine_query");

            EngineHost.AppDirectorySet();
            Assert.Equal(0, ApplicationsTests.Run("/processclientside", "localhost", "PROC", module.code, process.code, "user:ana", "pwd:s3cret-Pass"));
            Assert.Equal("PROC;", File.ReadAllText(log));
            EngineHost.AppDirectorySet();
            Assert.Equal(0, ApplicationsTests.Run("/processserverside", "localhost", "PROC", serverModule.code, serverProcess.code, "user:ana", "pwd:s3cret-Pass"));
            Assert.Equal("PROC;server;", File.ReadAllText(log));

            // /solution signs in through the logon window.
            var timer = new Timer { Interval = 300 };
            timer.Tick += (s, e) =>
            {
                foreach (Form form in Application.OpenForms)
                    if (form is galrarix.Windows.UserLogon && form.Visible)
                    {
                        timer.Stop();
                        var boxes = form.Controls.OfType<TextBox>().ToArray();   // user, then password
                        boxes[0].Text = "ana";
                        boxes[1].Text = "s3cret-Pass";
                        form.BeginInvoke((Action)form.AcceptButton.PerformClick);
                        return;
                    }
            };
            timer.Start();
            EngineHost.AppDirectorySet();
            Assert.Equal(0, ApplicationsTests.Run("/solution", "localhost", "PROC", solution.ID.ToString()));
            timer.Stop();
            Assert.Equal("PROC;server;PROC;", File.ReadAllText(log));
        }

        // A module the user disabled is saved with the others, so it is there when the product is read again.
        [Fact]
        public void ADisabledModuleIsSavedAndReadBack()
        {
            var tier = galrarix.Schema.Process.Tier.ServerSide;
            var list = new galrarix.Schema.Process.List(tier);
            var module = list.CreateBlankTemplate();
            module.enabled = false;
            list.Add(module);
            string dir = Path.Combine(Path.GetTempPath(), "galrarix_disabled_" + Guid.NewGuid().ToString("N")) + "/";
            list.SerializeWrite(tier, dir);
            Assert.Contains(list.SerializeRead(tier, dir).modules, m => m.ID == module.ID && !m.enabled);
        }
    }
}
