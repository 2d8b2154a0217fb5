using System;
using System.Windows.Forms;
using galrarix.Query.Command;
using galrarix.Schema.Field;
using Xunit;

namespace galrarix.Tests
{
    /// <summary>
    /// 002's query windows as 009's switches open them, on a started gateway with a signed-in user and a SALES data
    /// model over PostgreSQL (Xvfb).
    /// </summary>
    public class QueryWindowsTests
    {
        static readonly object _lock = new object();
        static galrarix.Gateway.Main _gateway;
        static Guid _session;

        static galrarix.Gateway.Main Gateway()
        {
            lock (_lock)
            {
                if (_gateway != null) return _gateway;
                string metaData = EngineHost.Folders("querywin");
                EngineHost.CreateDatabase("jalranex_qwin_sys");
                EngineHost.ProductSave(metaData, "System", galrarix.Schema.Product.Item.LicenceTypeInternal.System);
                EngineHost.ConnectionLocalSet("System", "jalranex_qwin_sys");
                EngineHost.CreateDatabase("jalranex_qwin_data",
                    "CREATE TABLE sales (region varchar(20), amount numeric(12,2))",
                    "INSERT INTO sales VALUES ('North', 120.50), ('South', 80.00)");
                var product = new galrarix.Schema.Product.Item("SALES", "SALES");
                product.licenceType = galrarix.Schema.Product.Item.LicenceTypeInternal.Demo;
                var table = product.table.Add("Sales", "Sales", galrarix.Schema.Table.Category.Table, product.table);
                table.sql.name = "sales";
                table.field.Add(new galrarix.Schema.Field.Item(galrarix.Schema.Field.Category.Field, "Region", "Region", "region", CalDataType.String, SqlDataType.Char));
                table.field.Add(new galrarix.Schema.Field.Item(galrarix.Schema.Field.Category.Field, "Amount", "Amount", "amount", CalDataType.Decimal, SqlDataType.Decimal));
                product.Save(metaData + "SALES.meta");
                EngineHost.ConnectionLocalSet("SALES", "jalranex_qwin_data");

                var gateway = new galrarix.Gateway.Main();
                gateway.silentRunning = true;
                EngineHost.AppDirectorySet();
                Assert.True(gateway.server.Startup(out string err), err);
                var user = new galrarix.Server.User.Item("eva", "Eva", true);
                user.password = "s3cret-Pass";
                Assert.True(gateway.coreLocal.server.user.Add(user));
                Assert.True(gateway.server.user.SessionCreate("eva", "s3cret-Pass", "", 30, out _session));
                return _gateway = gateway;
            }
        }

        // Runs step on each tick while window is shown (step returns true when done), then closes what is open.
        static void Drive(Form window, Func<bool> step)
        {
            int ticks = 0;
            var timer = new Timer { Interval = 500 };
            timer.Tick += (sender, e) =>
            {
                if (!window.Visible) return;
                if (step() || ++ticks > 120)
                {
                    timer.Stop();
                    for (int i = Application.OpenForms.Count - 1; i >= 0; i--) Application.OpenForms[i].Close();
                }
            };
            timer.Start();
            window.ShowDialog();
        }

        // Clicks from the message loop, not from inside the tick, so that the timer keeps ticking in the dialog it opens.
        static void Click(Form form, string button)
        {
            var control = (Button)form.Controls.Find(button, true)[0];
            form.BeginInvoke((Action)control.PerformClick);
        }

        static T Open<T>() where T : Form
        {
            foreach (Form form in Application.OpenForms) if (form is T && form.Visible) return (T)form;
            return null;
        }

        [Fact]
        public void QueryBuilder_PreviewRunsTheQueryAndShowsItsRows()
        {
            // /query: the builder opens on the query; Preview runs what the builder holds.
            var query = new galrarix.Query.Command.Item(galrarix.Query.QueryMode.Detail, "", "SALES", "Sales");
            query.output.Add(new OutputItem("/Region"));
            query.output.Add(new OutputItem("/Amount"));
            var builder = new galrarix.Windows.Query.QueryMain(Gateway(), _session, query);
            int rows = -1;
            bool clicked = false;
            Drive(builder, () =>
            {
                var preview = Open<galrarix.Windows.Query.QueryPreview>();
                if (preview == null)
                {
                    if (!clicked) { clicked = true; Click(builder, "btPreview"); }
                    return false;
                }
                var grid = (DataGridView)preview.Controls.Find("gridPreview", true)[0];
                if (grid.Rows.Count == 0) return false;
                rows = grid.Rows.Count;
                return true;
            });
            Assert.Equal(2, rows);
        }

        [Fact]
        public void DashboardPages_NewPageSavedInTheEditor_IsListed()
        {
            // /dashboard: the page list's New opens the page editor; Save stores the page and the list shows it.
            var list = new galrarix.Windows.Lookup.DashPage(Gateway(), _session, "");
            bool opened = false, saved = false, listed = false;
            Drive(list, () =>
            {
                var editor = Open<galrarix.Windows.Query.QueryDashboard>();
                var rows = (ListView)list.Controls.Find("lvItems", true)[0];
                if (!opened) { opened = true; Click(list, "btNew"); return false; }
                if (!saved && editor == null) return false;
                if (!saved)
                {
                    editor.Controls.Find("txPageCode", true)[0].Text = "Sales1";
                    editor.Controls.Find("txPageTitle", true)[0].Text = "Sales";
                    Click(editor, "btSave");
                    saved = true;
                    return false;
                }
                if (editor != null) return false;
                foreach (ListViewItem row in rows.Items) listed |= row.Text.EndsWith("Sales1");
                return true;
            });
            Assert.True(listed);
        }

        [Fact]
        public void SystemProperties_SignInRefusesAWrongPasswordThenOpens()
        {
            // /systemproperties: the switch starts its own gateway and signs in through UserLogon; a wrong password
            // leaves the window up with a message, the right one opens the system properties window.
            Gateway();
            galrarix.Debug.Log.mode = galrarix.Debug.Mode.Console;
            string refused = null;
            bool opened = false;
            int ticks = 0;
            var timer = new Timer { Interval = 500 };
            timer.Tick += (sender, e) =>
            {
                var logon = Open<galrarix.Windows.UserLogon>();
                if (Open<galrarix.Windows.Misc.GlobalProperties>() != null || ++ticks > 240)
                {
                    opened = ticks <= 240;
                    timer.Stop();
                    for (int i = Application.OpenForms.Count - 1; i >= 0; i--) Application.OpenForms[i].Close();
                    return;
                }
                if (logon == null) return;
                var boxes = new System.Collections.Generic.List<TextBox>();
                foreach (Control c in logon.Controls) if (c is TextBox) boxes.Add((TextBox)c);
                if (refused == null && logon.Controls[0].Text.Length > 0) refused = logon.Controls[0].Text;
                boxes[0].Text = "eva";
                boxes[1].Text = refused == null ? "wrong" : "s3cret-Pass";
                logon.BeginInvoke((Action)((Button)logon.AcceptButton).PerformClick);
            };
            timer.Start();
            Environment.ExitCode = 0;
            new galrarix.Applications.Commands().Execute(new[] { "/systemproperties" });
            Assert.Equal("Invalid user or password", refused);
            Assert.True(opened);
        }
    }
}
