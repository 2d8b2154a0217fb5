/*
 * Drives the program's set-up and check windows through their command-line switches. Each test
 * prepares its own folders and database, then starts the switch. While the window is up, a
 * WinForms timer polls for it, reads or edits its grid or text box and presses its buttons.
 * Assertions run after the window closes, against what it showed and what it saved.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace galrarix.Tests
{
    /// <summary>
    /// 009's set-up and check windows as their switches open them (Xvfb): /clientsetup, /servicehealthcheck and
    /// /instancemanagement, each on folders and a PostgreSQL System Database of its own.
    /// </summary>
    public class SetupWindowsTests
    {
        // Runs the program on args and hands step the switch's window T on each tick until step returns true.
        static void Run<T>(string[] args, Func<T, bool> step) where T : Form
        {
            galrarix.Debug.Log.mode = galrarix.Debug.Mode.Console;
            int ticks = 0;
            // A WinForms timer ticks on the UI thread inside the message loop Execute runs, so
            // step can touch controls directly.
            var timer = new Timer { Interval = 500 };
            timer.Tick += (sender, e) =>
            {
                T form = Application.OpenForms.OfType<T>().FirstOrDefault(f => f.Visible);
                // 240 ticks of 500 ms cap a run at about two minutes; on the cap, or when step
                // returns true, every open form is closed so Execute returns.
                if (++ticks > 240 || (form != null && step(form)))
                {
                    timer.Stop();
                    // Counts down because closing a form removes it from OpenForms, which would
                    // shift a forward loop's indices.
                    for (int i = Application.OpenForms.Count - 1; i >= 0; i--) Application.OpenForms[i].Close();
                }
            };
            timer.Start();
            // Blocks until the switch's window closes; the timer does the work meanwhile.
            new galrarix.Applications.Commands().Execute(args);
            timer.Stop();
        }

        static Control Find(Control parent, Func<Control, bool> match)
        {
            // Depth-first search through nested controls, returning the first match or null.
            foreach (Control c in parent.Controls) { if (match(c)) return c; Control d = Find(c, match); if (d != null) return d; }
            return null;
        }

        static void Click(Form form, string text)
        {
            var button = (Button)Find(form, c => c is Button && c.Text == text);
            // Posting the click with BeginInvoke makes it run after the tick handler has returned.
            form.BeginInvoke((Action)button.PerformClick);
        }

        // A product with a table (the health check asks for a recompile of one without).
        static void ProductSave(string metaData, string code, galrarix.Schema.Product.Item.LicenceTypeInternal licenceType)
        {
            var product = new galrarix.Schema.Product.Item(code, code);
            product.licenceType = licenceType;
            product.table.Add("Item", "Item", galrarix.Schema.Table.Category.Table, product.table);
            // Saved as the code plus ".meta" in the metadata folder.
            product.Save(metaData + code + ".meta");
        }

        static string SystemDatabase(string name)
        {
            // Gives the test a metadata folder, a database named from name and a System product
            // connected to it, and returns the folder for more products.
            string metaData = EngineHost.Folders(name);
            EngineHost.CreateDatabase("jalranex_" + name);
            ProductSave(metaData, "System", galrarix.Schema.Product.Item.LicenceTypeInternal.System);
            EngineHost.ConnectionLocalSet("System", "jalranex_" + name);
            EngineHost.AppDirectorySet();
            return metaData;
        }

        [Fact]
        public void ClientSetup_ConnectionValueChangedAndSaved_IsShownAgainWhenReopened()
        {
            SystemDatabase("clientsetup");
            string shown = null;
            // The first run sets Connection Timeout to "90" and clicks OK, and the second only
            // reads it. So shown ends as what a reopened window displays.
            foreach (string timeout in new[] { "90", null })
            {
                bool clicked = false;
                Run<galrarix.Windows.ClientSetup>(new[] { "/clientsetup" }, form =>
                {
                    if (clicked) return false;   // OK closes the window
                    var grid = (DataGridView)Find(form, c => c is DataGridView);
                    DataGridViewRow row = grid.Rows.Cast<DataGridViewRow>().FirstOrDefault(r => (string)r.Cells[0].Value == "Connection Timeout");
                    // The grid may still be filling on early ticks, so a missing row waits for the
                    // next tick.
                    if (row == null) return false;
                    shown = (string)row.Cells[1].Value;
                    // On the reading run, returning true closes the window without saving.
                    if (timeout == null) return true;
                    row.Cells[1].Value = timeout;
                    clicked = true;
                    Click(form, "OK");
                    return false;
                });
            }
            Assert.Equal("90", shown);
        }

        [Fact]
        public void ServiceHealthCheck_ProductWithoutItsDatabase_IsReportedThenOKOnceItsConnectionIsSet()
        {
            string metaData = SystemDatabase("healthcheck");
            ProductSave(metaData, "SALES", galrarix.Schema.Product.Item.LicenceTypeInternal.Demo);
            Assert.Equal(0, ApplicationsTests.Run("/installdatabase"));   // the first start's System Database
            // Points SALES at a database that was never created, so the first check must fail and
            // name it.
            EngineHost.ConnectionLocalSet("SALES", "jalranex_healthcheck_none");
            var results = new List<string>();
            Run<galrarix.Windows.Misc.ServiceHealthCheck>(new[] { "/servicehealthcheck" }, form =>
            {
                string text = Find(form, c => c is TextBox).Text;
                // Skips ticks while the check is running, or while the first result still shows
                // after Check, so each distinct result is recorded once.
                if (text.Length == 0 || text == "Checking..." || (results.Count > 0 && text == results[0])) return false;
                results.Add(text);
                if (results.Count == 2) return true;
                // After the first result, SALES is pointed at the real database and the check is
                // run again.
                EngineHost.ConnectionLocalSet("SALES", "jalranex_healthcheck");
                Click(form, "Check");
                return false;
            });
            Assert.Equal(2, results.Count);
            Assert.StartsWith("ERROR: ", results[0]);
            Assert.Contains("jalranex_healthcheck_none", results[0]);
            Assert.Equal("OK", results[1]);
        }

        [Fact]
        public void InstanceManagement_ListsTheInstanceInstanceNewMade_AndKeepsItsEdits()
        {
            string metaData = SystemDatabase("instancemgt");
            // Parameter and status files for /instancenew, kept in the test's metadata folder.
            string parms = metaData + "t21.txt", status = metaData + "t21.status";
            File.WriteAllLines(parms, new[] { "Instance.Code=Hr21", "Instance.Description=HR instance", "Service.Code=001" });
            try
            {
                Assert.Equal(0, ApplicationsTests.Run("/instancenew", "instanceid:T21", "file:" + parms, "statusfile:" + status, "user:admin", "pwd:"));
            }
            finally
            {
                galrarix.App.instance = new galrarix.Instance();   // the window runs on the master
                galrarix.Core.environment.LoadSettings();
            }
            string listed = null;
            Run<galrarix.Windows.Misc.InstanceManagement>(new[] { "/instancemanagement" }, form =>
            {
                if (listed != null) return false;   // OK closes the window
                var grid = (DataGridView)Find(form, c => c is DataGridView);
                // First throws, failing the test, if T21 is not listed.
                DataGridViewRow row = grid.Rows.Cast<DataGridViewRow>().First(r => (string)r.Cells[0].Value == "T21");
                // Columns 1 to 3 are code, description and enabled, giving "Hr21 HR instance
                // True".
                listed = row.Cells[1].Value + " " + row.Cells[2].Value + " " + row.Cells[3].Value;
                row.Cells[2].Value = "HR instance 21";
                // The description is changed and enabled cleared before OK saves them.
                row.Cells[3].Value = false;
                Click(form, "OK");
                return false;
            });
            Assert.Equal("Hr21 HR instance True", listed);
            // Reads the saved instance list back from the client settings; Single requires exactly
            // one instance there.
            var kept = new galrarix.Server.Instance.List().SerializeRead(galrarix.Core.environment.directory.clientSettings).items.Single();
            Assert.Equal("T21 Hr21 HR instance 21 False", kept.IdNo + " " + kept.code + " " + kept.description + " " + kept.enabled);
        }
    }
}
