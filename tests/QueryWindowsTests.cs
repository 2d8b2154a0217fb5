using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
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
    public partial class QueryWindowsTests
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
                product.table.hierarchy.Add(table);   // the table and its fields in the product's trees, as Studio adds them
                foreach (var field in new[] {
                    new galrarix.Schema.Field.Item(galrarix.Schema.Field.Category.Field, "Region", "Region", "region", CalDataType.String, SqlDataType.Char),
                    new galrarix.Schema.Field.Item(galrarix.Schema.Field.Category.Field, "Amount", "Amount", "amount", CalDataType.Decimal, SqlDataType.Decimal) })
                {
                    table.field.Add(field);
                    table.field.hierarchy.Add(field, table);
                }
                product.solution.Add(product.solution.CreateBlankTemplate());   // a solution module with Studio's blank solution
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

        // A tree node double-clicked, as the user does: selected, then the tree's double-click event.
        static void DoubleClick(TreeView tree, TreeNode node)
        {
            tree.SelectedNode = node;
            typeof(TreeView).GetMethod("OnNodeMouseDoubleClick", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(tree, new object[] { new TreeNodeMouseClickEventArgs(node, MouseButtons.Left, 2, 0, 0) });
        }

        static IEnumerable<Control> AllControls(Control parent)
        {
            foreach (Control c in parent.Controls) { yield return c; foreach (Control d in AllControls(c)) yield return d; }
        }

        static TreeNode Node(TreeNodeCollection nodes, Func<TreeNode, bool> match)
        {
            foreach (TreeNode node in nodes)
            {
                if (match(node)) return node;
                TreeNode found = Node(node.Nodes, match);
                if (found != null) return found;
            }
            return null;
        }

        [Fact]
        public void QueryBuilder_TableAndFieldsPickedInTheTree_PreviewShowsTheRowsAndCloseKeepsTheQuery()
        {
            // /query as 009 opens it (WindowQuery: signed in through UserLogon, its modes with the resolver, no
            // query): the tree offers the products' tables; SALES/Sales picked, then Region and Amount, Preview runs
            // the built query; Close keeps it as the last query.
            Gateway();
            galrarix.Debug.Log.mode = galrarix.Debug.Mode.Console;
            string lastQuery = galrarix.Library.Files.TempFolderGet(galrarix.App.instance.idNo, true, "") + "md_lastQuery.xml";
            File.Delete(lastQuery);
            var rows = new List<string>();
            bool previewClicked = false;
            int ticks = 0;
            var timer = new Timer { Interval = 500 };
            timer.Tick += (sender, e) =>
            {
                var logon = Open<galrarix.Windows.UserLogon>();
                var builder = Open<galrarix.Windows.Query.QueryMain>();
                var preview = Open<galrarix.Windows.Query.QueryPreview>();
                if (++ticks > 240) { timer.Stop(); for (int i = Application.OpenForms.Count - 1; i >= 0; i--) Application.OpenForms[i].Close(); return; }
                if (logon != null)
                {
                    var boxes = new List<TextBox>();
                    foreach (Control c in logon.Controls) if (c is TextBox) boxes.Add((TextBox)c);
                    boxes[0].Text = "eva";
                    boxes[1].Text = "s3cret-Pass";
                    logon.BeginInvoke((Action)((Button)logon.AcceptButton).PerformClick);
                    return;
                }
                if (preview != null)
                {
                    var grid = (DataGridView)preview.Controls.Find("gridPreview", true)[0];
                    if (grid.Rows.Count < 2) return;   // the preview's rows may still be coming in
                    foreach (DataGridViewRow row in grid.Rows) rows.Add(row.Cells[0].Value + " " + row.Cells[1].Value);
                    preview.Close();
                    return;
                }
                if (builder == null) return;
                if (previewClicked) { timer.Stop(); Click(builder, "btCancel"); return; }
                var tree = (TreeView)builder.Controls.Find("tvSelection", true)[0];
                TreeNode table = Node(tree.Nodes, n => n.Tag is galrarix.Query.Command.Item && ((galrarix.Query.Command.Item)n.Tag).tableCode == "Sales");
                if (table != null) { DoubleClick(tree, table); return; }
                TreeNode region = Node(tree.Nodes, n => n.Text == "Region"), amount = Node(tree.Nodes, n => n.Text == "Amount");
                if (region == null || amount == null) return;   // the table's fields not listed yet
                DoubleClick(tree, region);
                DoubleClick(tree, amount);
                previewClicked = true;
                Click(builder, "btPreview");
            };
            timer.Start();
            new galrarix.Applications.Commands().Execute(new[] { "/query" });
            Assert.Equal(new[] { "North 120.50", "South 80.00" }, rows);
            var kept = new galrarix.Query.Command.Item().SerializeFileRead(lastQuery);
            Assert.Equal("Sales", kept.tableCode);
            Assert.Equal(new[] { "/Region", "/Amount" }, kept.output.items.ConvertAll(o => o.codePath));
        }

        [Fact]
        public void QueryBuilder_NullAndAllOperatorsSetInTheFilterAttributes_KeepTheirCodes()
        {
            // /query reopens the last query (Region where Amount = 80.00); the filter row's Attributes (the row menu's
            // command) switches its operator to IsNull or All and OK; Close keeps the query, whose rows are those of
            // SELECT region FROM sales WHERE amount IS NULL (none) and of the query without the filter (both).
            var gateway = Gateway();
            galrarix.Debug.Log.mode = galrarix.Debug.Mode.Console;
            string lastQuery = galrarix.Library.Files.TempFolderGet(galrarix.App.instance.idNo, true, "") + "md_lastQuery.xml";
            foreach (var op in new[] { FilterOperator.IsNull, FilterOperator.All })
            {
                var query = new galrarix.Query.Command.Item(galrarix.Query.QueryMode.Detail, "", "SALES", "Sales");
                query.output.Add(new OutputItem("/Region"));
                query.filter.Add(new FilterItem("/Amount", FilterOperator.Equal, "80.00"));
                query.SerializeFileWrite(lastQuery);
                bool opened = false, set = false;
                var timer = new Timer { Interval = 500 };
                timer.Tick += (sender, e) =>
                {
                    var logon = Open<galrarix.Windows.UserLogon>();
                    var builder = Open<galrarix.Windows.Query.QueryMain>();
                    var attributes = Open<galrarix.Windows.Query.FilterAttributes>();
                    if (logon != null)
                    {
                        var boxes = new List<TextBox>();
                        foreach (Control c in logon.Controls) if (c is TextBox) boxes.Add((TextBox)c);
                        boxes[0].Text = "eva";
                        boxes[1].Text = "s3cret-Pass";
                        logon.BeginInvoke((Action)((Button)logon.AcceptButton).PerformClick);
                    }
                    else if (attributes != null)
                    {
                        ((ComboBox)attributes.Controls.Find("cbOperators", true)[0]).SelectedItem = op;
                        Click(attributes, "btOK");
                        set = true;
                    }
                    else if (builder != null && !opened)
                    {
                        opened = true;
                        var define = builder.Controls.Find("queryDefine1", true)[0];
                        MethodInfo execute = define.GetType().GetMethod("ContextMenuExecute", BindingFlags.NonPublic | BindingFlags.Instance);
                        builder.BeginInvoke((Action)(() => execute.Invoke(define, new object[] { "FilterOptions", 0 })));
                    }
                    else if (builder != null && set)
                    {
                        timer.Stop();
                        Click(builder, "btCancel");
                    }
                };
                timer.Start();
                new galrarix.Applications.Commands().Execute(new[] { "/query" });
                var kept = new galrarix.Query.Command.Item().SerializeFileRead(lastQuery);
                Assert.True(gateway.query.Execute(_session, kept, out galrarix.Query.Data.Results results), kept.status.message);
                Assert.Equal(op == FilterOperator.IsNull ? new string[0] : new[] { "North", "South" }, results.row.items.ConvertAll(r => Convert.ToString(r.cell[0].value).Trim()));
            }
        }

        [Fact]
        public void QueryBuilder_FiltersAddedInTheBuilder_PreviewSaveReopenCloseAndQueryExecuteKeepThem()
        {
            // /query on the last query (Region and Amount of Sales): a filter added on Region from the field tree's menu,
            // North typed in its value cell, Preview; a filter added on Amount, Greater than 100 set in its Attributes,
            // Preview; the query saved to a file and opened again; Close keeps it, and /queryexecute of the file runs it.
            Gateway();
            galrarix.Debug.Log.mode = galrarix.Debug.Mode.Console;
            string lastQuery = galrarix.Library.Files.TempFolderGet(galrarix.App.instance.idNo, true, "") + "md_lastQuery.xml";
            string file = Path.Combine(Path.GetTempPath(), "jxqf_" + Guid.NewGuid().ToString("N") + ".qry");
            var query = new galrarix.Query.Command.Item(galrarix.Query.QueryMode.Detail, "", "SALES", "Sales");
            query.output.Add(new OutputItem("/Region"));
            query.output.Add(new OutputItem("/Amount"));
            query.SerializeFileWrite(lastQuery);
            var previews = new List<string>();
            var reopened = new List<string>();
            string added = null;
            int step = 0, ticks = 0;
            var timer = new Timer { Interval = 500 };
            timer.Tick += (sender, e) =>
            {
                var logon = Open<galrarix.Windows.UserLogon>();
                var builder = Open<galrarix.Windows.Query.QueryMain>();
                var preview = Open<galrarix.Windows.Query.QueryPreview>();
                var attributes = Open<galrarix.Windows.Query.FilterAttributes>();
                Form fileDialog = null;
                foreach (Form form in Application.OpenForms) if (form.GetType().Name == "DialogForm" && form.Visible) fileDialog = form;
                if (++ticks > 240) { timer.Stop(); for (int i = Application.OpenForms.Count - 1; i >= 0; i--) Application.OpenForms[i].Close(); return; }
                if (logon != null)
                {
                    var boxes = new List<TextBox>();
                    foreach (Control c in logon.Controls) if (c is TextBox) boxes.Add((TextBox)c);
                    boxes[0].Text = "eva";
                    boxes[1].Text = "s3cret-Pass";
                    logon.BeginInvoke((Action)((Button)logon.AcceptButton).PerformClick);
                    return;
                }
                if (preview != null)
                {
                    var status = preview.Controls.Find("lbStatus", true)[0].Text;
                    if (!status.EndsWith(" rows")) return;   // the preview's rows may still be coming in
                    var rows = new List<string>();
                    foreach (DataGridViewRow row in ((DataGridView)preview.Controls.Find("gridPreview", true)[0]).Rows) rows.Add(row.Cells[0].Value + " " + row.Cells[1].Value);
                    previews.Add(string.Join(", ", rows));
                    preview.Close();
                    return;
                }
                if (attributes != null)
                {
                    ((ComboBox)attributes.Controls.Find("cbOperators", true)[0]).SelectedItem = FilterOperator.Greater;
                    attributes.Controls.Find("txValue1", true)[0].Text = "100";
                    Click(attributes, "btOK");
                    return;
                }
                if (fileDialog != null)   // Mono's file dialog: the file name, then Save or Open
                {
                    foreach (ComboBox box in AllControls(fileDialog).OfType<ComboBox>()) if (box.DropDownStyle == ComboBoxStyle.DropDown) box.Text = file;
                    var accept = AllControls(fileDialog).OfType<Button>().First(b => b.Text.Replace("&", "") == "Save" || b.Text.Replace("&", "") == "Open");
                    fileDialog.BeginInvoke((Action)accept.PerformClick);
                    return;
                }
                if (builder == null) return;
                var define = builder.Controls.Find("queryDefine1", true)[0];
                var filters = (DataGridView)builder.Controls.Find("gridFilter", true)[0];
                var tree = (TreeView)builder.Controls.Find("tvSelection", true)[0];
                Action<string, object> execute = (command, tag) => builder.BeginInvoke((Action)(() =>
                    define.GetType().GetMethod("ContextMenuExecute", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(define, new[] { command, tag })));
                TreeNode field = Node(tree.Nodes, n => n.Text == (step == 0 ? "Region" : "Amount"));
                switch (step++)
                {
                    case 0: if (field == null) { step--; return; } execute("FilterAdd", field.Tag); break;   // the tree's Filter item
                    case 1: if (filters.CurrentCell == null) { step--; return; } added = filters.Rows[0].Cells[2].Value + ""; filters.CurrentCell.Value = "North"; Click(builder, "btPreview"); break;   // typed in the new row's value
                    case 2: execute("FilterAdd", field.Tag); break;
                    case 3: execute("FilterOptions", 1); break;                                               // the row's Attributes
                    case 4: Click(builder, "btPreview"); break;
                    case 5: execute("QuerySaveFile", null); break;
                    case 6: execute("FilterDelete", 1); execute("FilterDelete", 0); execute("QueryOpenFile", null); break;   // the rows deleted, the file opened
                    case 7:
                        foreach (DataGridViewRow row in filters.Rows) reopened.Add(row.Cells[1].Value + " " + row.Cells[2].Value + " " + row.Cells[3].Value);
                        timer.Stop();
                        Click(builder, "btCancel");
                        break;
                }
            };
            timer.Start();
            new galrarix.Applications.Commands().Execute(new[] { "/query" });
            Assert.Equal("Equal", added);   // the new filter as added, before any value
            Assert.Equal(new[] { "North 120.50", "North 120.50" }, previews);
            Assert.Equal(new[] { "Region Equal North", "Amount Greater 100" }, reopened);
            foreach (var kept in new[] { new galrarix.Query.Command.Item().SerializeFileRead(lastQuery), new galrarix.Query.Command.Item().SerializeStringRead(File.ReadAllText(file), false, false) })
            {
                Assert.Equal(new[] { "/Region Equal North", "/Amount Greater 100" }, kept.filter.items.ConvertAll(f => f.codePath + " " + f.op + " " + f.items[0].value));
            }
            string output = file + ".txt";
            Assert.Equal(0, ApplicationsTests.Run("/queryexecute", file, output, "user:eva", "password:s3cret-Pass"));
            Assert.Contains("North", File.ReadAllText(output));
            Assert.DoesNotContain("South", File.ReadAllText(output));
        }

        [Fact]
        public void DashboardPages_PageWithTwoTilesSaved_EditReopensItsTilesWhereTheyWerePlaced()
        {
            // /dashpage: the page list's New opens the page editor; a page with two tiles (URL, left, top, width and
            // height typed in the Tiles tab) is saved and listed; Edit reopens it with its code, title and tiles, the
            // first tile shown as the editor selects it, the second once picked.
            Gateway();
            galrarix.Debug.Log.mode = galrarix.Debug.Mode.Console;
            var tiles = new[] { new object[] { "/Report/?query=Sales.Orders", 20, 30, 400, 200 }, new object[] { "/Report/?query=Sales.Regions", 440, 35, 300, 180 } };
            var reopened = new List<string>();
            int step = 0, ticks = 0;
            var timer = new Timer { Interval = 500 };
            timer.Tick += (sender, e) =>
            {
                var logon = Open<galrarix.Windows.UserLogon>();
                var list = Open<galrarix.Windows.Lookup.DashPage>();
                var editor = Open<galrarix.Windows.Query.QueryDashboard>();
                if (++ticks > 240 || step == 9) { timer.Stop(); for (int i = Application.OpenForms.Count - 1; i >= 0; i--) Application.OpenForms[i].Close(); return; }
                // Mono can run this tick inside the editor while it fills or clears its tile boxes, when no user could type:
                // what is typed then is overwritten, so wait until the fill is over.
                foreach (string flag in new[] { "_displayRow", "_clearRow" })
                    if (editor != null && (bool)typeof(galrarix.Windows.Query.QueryDashboard).GetField(flag, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(editor)) return;
                if (logon != null)
                {
                    var boxes = new List<TextBox>();
                    foreach (Control c in logon.Controls) if (c is TextBox) boxes.Add((TextBox)c);
                    boxes[0].Text = "eva";
                    boxes[1].Text = "s3cret-Pass";
                    logon.BeginInvoke((Action)((Button)logon.AcceptButton).PerformClick);
                    return;
                }
                if (list == null) return;
                Func<string, Control> find = name => editor.Controls.Find(name, true)[0];
                Func<string, decimal> spin = name => ((NumericUpDown)find(name)).Value;
                var rows = editor == null ? null : (ListView)find("lvRows");
                switch (step)
                {
                    case 0: Click(list, "btNew"); step++; break;
                    case 1:
                        if (editor == null) return;
                        find("cbPageGroup").Text = "DGRP";
                        find("txPageCode").Text = "DPW2";
                        find("txPageTitle").Text = "Sales dash";
                        ((TabControl)find("tcMain")).SelectedIndex = 1;
                        Click(editor, "btSideNew");
                        step++;
                        break;
                    case 2:
                    case 3:
                        object[] tile = tiles[step - 2];
                        find("txRowContentUrl").Text = (string)tile[0];
                        ((NumericUpDown)find("spRowLocationLeft")).Value = (int)tile[1];
                        ((NumericUpDown)find("spRowLocationTop")).Value = (int)tile[2];
                        ((NumericUpDown)find("spRowLocationWidth")).Value = (int)tile[3];
                        ((NumericUpDown)find("spRowLocationHeight")).Value = (int)tile[4];
                        Click(editor, step == 2 ? "btSideNew" : "btSave");
                        step++;
                        break;
                    case 4:
                        if (editor != null) return;
                        var items = (ListView)list.Controls.Find("lvItems", true)[0];
                        foreach (ListViewItem row in items.Items) if (row.Text == "DGRP.DPW2") row.Selected = true;
                        Click(list, "btEdit");
                        step++;
                        break;
                    case 5:
                        // The editor fills the first tile's boxes once it has selected it: wait for that.
                        if (editor == null || find("txRowContentUrl").Text.Length == 0) return;
                        reopened.Add(find("txPageCode").Text + " " + find("txPageTitle").Text + " " + rows.Items.Count);
                        ((TabControl)find("tcMain")).SelectedIndex = 1;
                        for (int i = 0; i < rows.Items.Count; i++)
                        {
                            if (i > 0) rows.Items[i].Selected = true;
                            reopened.Add(find("txRowCode").Text + " " + find("txRowContentUrl").Text + " " + spin("spRowLocationLeft") + " " + spin("spRowLocationTop") + " " + spin("spRowLocationWidth") + " " + spin("spRowLocationHeight"));
                        }
                        step = 9;
                        break;
                }
            };
            timer.Start();
            new galrarix.Applications.Commands().Execute(new[] { "/dashpage" });
            Assert.Equal(new[] { "DPW2 Sales dash 2", "T1 /Report/?query=Sales.Orders 20 30 400 200", "T2 /Report/?query=Sales.Regions 440 35 300 180" }, reopened);
        }

        [Fact]
        public void FormDesigner_FormFileOpensInTheEditor_SavedWithItsFieldsListedAndDeleted()
        {
            // /formdesigner from a .fds given as args[0]: the list window opens the form in the editor, whose View address
            // is the service's entry form of the form's table; Save stores it and the list shows it; the list's Delete
            // (the gateway call below) removes it again on PostgreSQL.
            var gateway = Gateway();
            var form = new galrarix.FormDesigner.FormItem { code = "Trips", title = "Field trips" };
            form.fields.Add(new galrarix.FormDesigner.FieldItem("Integer") { code = "Pupils", caption = "Pupils", order = 1 });
            string file = Path.Combine(Path.GetTempPath(), "trips" + Guid.NewGuid().ToString("N") + ".fds");
            form.SerializeFileWrite(file);
            galrarix.Debug.Log.mode = galrarix.Debug.Mode.Console;
            string url = null;
            bool listed = false;
            int ticks = 0;
            var timer = new Timer { Interval = 500 };
            timer.Tick += (sender, e) =>
            {
                var logon = Open<galrarix.Windows.UserLogon>();
                var editor = Open<galrarix.Windows.FormDesigner>();
                var list = Open<galrarix.Windows.Lookup.FormDesigner>();
                if (logon != null)
                {
                    var boxes = logon.Controls.OfType<TextBox>().ToList();
                    boxes[0].Text = "eva";
                    boxes[1].Text = "s3cret-Pass";
                    logon.BeginInvoke((Action)((Button)logon.AcceptButton).PerformClick);
                }
                else if (editor != null && url == null)
                {
                    url = editor.UrlEntryFormGet();
                    Click(editor, "btSave");
                }
                else if ((list != null && url != null && editor == null) || ++ticks > 240)
                {
                    if (list != null) foreach (ListViewItem row in ((ListView)list.Controls.Find("lvItems", true)[0]).Items) listed |= row.Text == "Trips";
                    timer.Stop();
                    for (int i = Application.OpenForms.Count - 1; i >= 0; i--) Application.OpenForms[i].Close();
                }
            };
            timer.Start();
            Environment.ExitCode = 0;
            new galrarix.Applications.Commands().Execute(new[] { file });
            Assert.True(listed);
            Assert.Matches("^https?://[^/]+/.*/EntryForm/\\?productcode=System&tablecode=FM" + form.id + "&", url);
            Assert.True(gateway.formDesigner.Find(_session, "", form.id, true, false, false, out var stored));
            Assert.Equal("Pupils", stored.fields.Single().code);
            Assert.True(gateway.formDesigner.Delete(_session, "", form.id, out string err), err);
            Assert.True(gateway.formDesigner.ListGet(_session, "", false, false, false, out var forms, out err), err);
            Assert.DoesNotContain(forms.items, f => f.id == form.id);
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

        static void CustomTablesRun(string args, Func<galrarix.Windows.Lookup.CustomTables, Form, bool> step) { WindowRun(args, step); }

        // Runs the program on args: signs eva in, then hands step the switch's window T and its open dialog (the item editor or
        // a message box, else null) on each tick until step returns true.
        static void WindowRun<T>(string args, Func<T, Form, bool> step) where T : Form
        {
            galrarix.Debug.Log.mode = galrarix.Debug.Mode.Console;
            int ticks = 0;
            var timer = new Timer { Interval = 500 };
            timer.Tick += (sender, e) =>
            {
                var logon = Open<galrarix.Windows.UserLogon>();
                var list = Open<T>();
                Form dialog = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Visible && f.Modal && f != list && f != logon);
                if (++ticks > 240 || (list != null && step(list, dialog)))
                {
                    timer.Stop();
                    for (int i = Application.OpenForms.Count - 1; i >= 0; i--) Application.OpenForms[i].Close();
                }
                else if (logon != null)
                {
                    var boxes = AllControls(logon).OfType<TextBox>().ToList();
                    boxes[0].Text = "eva";
                    boxes[1].Text = "s3cret-Pass";
                    logon.BeginInvoke((Action)((Button)logon.AcceptButton).PerformClick);
                }
            };
            timer.Start();
            new galrarix.Applications.Commands().Execute(new[] { args });
        }

        // The item editor's boxes filled (null leaves one as it is) and OK.
        static void EditorOK(Form editor, params string[] values)
        {
            var boxes = AllControls(editor).OfType<TextBox>().ToList();
            for (int i = 0; i < values.Length; i++) if (values[i] != null) boxes[i].Text = values[i];
            editor.BeginInvoke((Action)((Button)editor.AcceptButton).PerformClick);
        }

        static List<string> Rows(Form list)
        {
            return ((ListView)list.Controls.Find("lvItems", true)[0]).Items.Cast<ListViewItem>().Select(r => r.Text + " " + r.SubItems[1].Text).ToList();
        }

        [Fact]
        public void CustomTables_TableMadeFromSql_IsListedQueriedAndDeleted()
        {
            // /customtables: New asks for the product, code, description and SQL; OK makes the table from the SQL's columns and
            // stores it, and the list shows it; a query on it gives the SQL's rows; opened again, Delete (Yes) removes it.
            Gateway();
            int step = 0;
            List<string> made = null, left = null;
            CustomTablesRun("/customtables", (list, dialog) =>
            {
                if (step == 0) { step++; Click(list, "btNew"); }
                else if (step == 1 && dialog != null) { step++; EditorOK(dialog, "SALES", "NorthSales", "North sales", "select region, amount from sales where region = 'North'"); }
                else if (step == 2 && dialog == null) { made = Rows(list); return true; }
                return false;
            });
            Assert.Contains("SALES.NorthSales North sales", made);
            string file = Path.Combine(Path.GetTempPath(), "jxct_" + Guid.NewGuid().ToString("N") + ".qry");
            var query = new galrarix.Query.Command.Item(galrarix.Query.QueryMode.Detail, "", "SALES", "NorthSales");
            query.output.Add(new OutputItem("/Region"));
            query.output.Add(new OutputItem("/Amount"));
            query.SerializeFileWrite(file);
            Assert.Equal(0, ApplicationsTests.Run("/queryexecute", file, file + ".txt", "user:eva", "password:s3cret-Pass"));
            Assert.Contains("\"North\"\t120.5", File.ReadAllText(file + ".txt"));
            step = 0;
            CustomTablesRun("/customtables", (list, dialog) =>
            {
                var rows = (ListView)list.Controls.Find("lvItems", true)[0];
                if (step == 0 && rows.Items.Count > 0)
                {
                    step++;
                    rows.Items.Cast<ListViewItem>().First(r => r.Text == "SALES.NorthSales").Selected = true;
                    Click(list, "btDelete");
                }
                else if (step == 1 && dialog != null) { step++; dialog.BeginInvoke((Action)(() => dialog.DialogResult = DialogResult.Yes)); }
                else if (step == 2 && dialog == null) { left = Rows(list); return true; }
                return false;
            });
            Assert.DoesNotContain("SALES.NorthSales North sales", left);
        }

        [Fact]
        public void CustomTables_OpenedFromAFile_TakesItsSqlKeepsOneRecordOnANewOrderAndRefusesItsCodeAgain()
        {
            // A .ctb file opens /customtables with its table in the editor, its SQL included; the table made, New with the same code
            // is refused (it had overwritten the stored table until the engine restarted); Edit to dependency order 3 keeps one
            // record (the order is part of the record's key: the old one had stayed beside it).
            var gateway = Gateway();
            string file = Path.Combine(Path.GetTempPath(), "jxct_" + Guid.NewGuid().ToString("N") + ".ctb");
            var item = new galrarix.Schema.CustomTable.Item("SouthSales", "SouthSales", "South sales", "SALES", "");
            item.tableItem.sql.name = "(\r\nselect region, amount from sales where region = 'South'\r\n)";
            galrarix.Library.Serialize.XmlFileWrite(file, item);
            string sql = null;
            int step = 0;
            CustomTablesRun(file, (list, dialog) =>
            {
                if (step == 0 && dialog != null) { step++; sql = AllControls(dialog).OfType<TextBox>().ToList()[3].Text; EditorOK(dialog); }
                else if (step == 1 && dialog == null) { step++; Click(list, "btNew"); }
                else if (step == 2 && dialog != null) { step++; EditorOK(dialog, "SALES", "SouthSales", "Again", "select region from sales"); }
                else if (step == 3 && dialog != null && !AllControls(dialog).OfType<TextBox>().Any()) { step++; dialog.BeginInvoke((Action)(() => dialog.Close())); }
                else if (step == 4 && dialog == null)
                {
                    step++;
                    ((ListView)list.Controls.Find("lvItems", true)[0]).Items.Cast<ListViewItem>().First(r => r.Text == "SALES.SouthSales").Selected = true;
                    Click(list, "btEdit");
                }
                else if (step == 5 && dialog != null) { step++; EditorOK(dialog, null, null, "3"); }
                else if (step == 6 && dialog == null) return true;
                return false;
            });
            Assert.Equal("select region, amount from sales where region = 'South'", sql);
            Assert.True(gateway.schema.customTable.ListGet(_session, "", out galrarix.Schema.CustomTable.List stored, out string err), err);
            var south = stored.items.Where(t => t.code == "SouthSales").ToList();
            Assert.Equal(new[] { "3 South sales" }, south.Select(t => t.dependencyOrder + " " + t.tableItem.description.getText()));
            Assert.True(gateway.schema.customTable.Delete(_session, "", south[0], out err), err);
        }

        // A switch run as the program runs it, signed in as eva, with the user's steps taken on a timer until step says done.
        static void Run(Func<bool> step, params string[] args)
        {
            galrarix.Debug.Log.mode = galrarix.Debug.Mode.Console;
            int ticks = 0;
            var timer = new Timer { Interval = 500 };
            timer.Tick += (sender, e) =>
            {
                var logon = Open<galrarix.Windows.UserLogon>();
                if (++ticks > 240 || (logon == null && step()))
                {
                    timer.Stop();
                    for (int i = Application.OpenForms.Count - 1; i >= 0; i--) Application.OpenForms[i].Close();
                }
                else if (logon != null)
                {
                    var boxes = AllControls(logon).OfType<TextBox>().ToList();
                    boxes[0].Text = "eva";
                    boxes[1].Text = "s3cret-Pass";
                    logon.BeginInvoke((Action)((Button)logon.AcceptButton).PerformClick);
                }
            };
            timer.Start();
            new galrarix.Applications.Commands().Execute(args);
        }

        [Fact]
        public void MainMenu_QueryBuilderButton_OpensTheBuilderThenTheMenuAgain()
        {
            // No switch opens the main menu (WindowMenu); its Query Builder button signs in and opens the builder, whose
            // Close brings the menu back.
            Gateway();
            bool built = false, clicked = false;
            Run(() =>
            {
                var menu = Open<galrarix.Applications.SelectMenu>();
                var builder = Open<galrarix.Windows.Query.QueryMain>();
                if (builder != null && !built) { built = true; Click(builder, "btCancel"); }
                if (menu == null || clicked) return menu != null && built;
                clicked = true;
                var button = AllControls(menu).OfType<Button>().First(b => b.Text == "Query Builder");
                menu.BeginInvoke((Action)button.PerformClick);
                return false;
            });
            Assert.True(built);
        }

        // A report pack of two SALES queries (all rows, North only) as the explorer saves it.
        static string PackFile()
        {
            var pack = new galrarix.Types.QueryReport.ReportDetailsPack();
            foreach (string region in new[] { "", "North" })
            {
                var query = new galrarix.Query.Command.Item(galrarix.Query.QueryMode.Detail, "", "SALES", "Sales");
                query.output.Add(new OutputItem("/Region"));
                query.output.Add(new OutputItem("/Amount"));
                if (region.Length > 0) query.filter.Add(new FilterItem("/Region", FilterOperator.Equal, region));
                var item = new galrarix.Types.QueryReport.ReportDetailsItem { tabHeader = region.Length > 0 ? region : "All", queryItem = query };
                item.settings.extractMode = galrarix.Types.QueryReport.ReportDetailsSettings.ExtractMode.Auto;
                pack.items.Add(item);
            }
            string file = Path.Combine(Path.GetTempPath(), "jxpack" + Guid.NewGuid().ToString("N") + ".xrp");
            pack.SerializeFileWrite(file);
            return file;
        }

        // The explorer's tabs and the rows of the one it previews, once they are in.
        static string Explorer(Form explorer)
        {
            if (explorer == null || !explorer.Controls.Find("lbStatus", true)[0].Text.EndsWith(" rows")) return null;
            var tabs = (ListView)explorer.Controls.Find("lvSplitList", true)[0];
            var grid = (DataGridView)explorer.Controls.Find("gridPreview", true)[0];
            return string.Join(", ", tabs.Items.Cast<ListViewItem>().Select(i => i.Text)) + ": "
                + string.Join(", ", grid.Rows.Cast<DataGridViewRow>().Select(r => string.Join(" ", r.Cells.Cast<DataGridViewCell>().Select(c => c.Value))));
        }

        [Fact]
        public void ReportPackFile_PackOfTwoQueries_ListsItsTabsAndShowsTheRowsOfEach()
        {
            // /reportpackfile <file>: the explorer lists the pack's tabs and previews the first one's rows; the second tab
            // (North only) shows its own once picked.
            Gateway();
            var seen = new List<string>();
            Run(() =>
            {
                var explorer = Open<galrarix.Windows.Query.QueryPreviewSplit>();
                if (Explorer(explorer) == null) return false;
                seen.Add(Explorer(explorer));
                ((ListView)explorer.Controls.Find("lvSplitList", true)[0]).Items[1].Selected = true;
                seen.Add(Explorer(explorer));
                return true;
            }, "/reportpackfile", PackFile());
            Assert.Equal(new[] { "All, North: North 120.50, South 80.00", "All, North: North 120.50" }, seen);
        }

        [Fact]
        public void Explorer_PackOpenedFromTheEmptyExplorer_IsListedAndPreviewed()
        {
            // /explorer opens an empty explorer; its Open takes a saved report pack through the file dialog, lists its tabs
            // and previews the first.
            Gateway();
            string file = PackFile(), seen = null, empty = null;
            Run(() =>
            {
                var explorer = Open<galrarix.Windows.Query.QueryPreviewSplit>();
                Form dialog = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.GetType().Name == "DialogForm" && f.Visible);
                if (dialog != null)   // Mono's file dialog: the file name, then Open
                {
                    foreach (ComboBox box in AllControls(dialog).OfType<ComboBox>()) if (box.DropDownStyle == ComboBoxStyle.DropDown) box.Text = file;
                    dialog.BeginInvoke((Action)AllControls(dialog).OfType<Button>().First(b => b.Text.Replace("&", "") == "Open").PerformClick);
                }
                else if (explorer != null && empty == null)
                {
                    empty = ((ListView)explorer.Controls.Find("lvSplitList", true)[0]).Items.Count + " tabs";
                    Click(explorer, "btFileOpen");
                }
                else seen = Explorer(explorer);
                return seen != null;
            }, "/explorer");
            Assert.Equal("0 tabs", empty);
            Assert.Equal("All, North: North 120.50, South 80.00", seen);
        }

        [Fact]
        public void SolutionWindow_ProductSolution_IsListedAndOpenHandsItToTheHost()
        {
            // /solutionwindow lists each product with its solutions (SALES: Studio's blank one, run on this machine); Open on
            // it calls the host's delegate, which 009 answers with its Test message.
            Gateway();
            string listed = null, host = null;
            Run(() =>
            {
                var window = Open<galrarix.Windows.Lookup.Solutions>();
                Form message = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Visible && f.Text == "Test");
                if (message != null) { host = message.Text; return true; }
                if (window == null || listed != null) return false;
                var tree = AllControls(window).OfType<TreeView>().First();
                TreeNode sales = tree.Nodes.Cast<TreeNode>().First(n => n.Text == "SALES");
                var process = (galrarix.Types.Solution.Process)sales.Nodes[0].Tag;
                listed = sales.Nodes.Count + " " + sales.Nodes[0].Text + " " + process.serviceCode + " " + process.productCode;
                tree.SelectedNode = sales.Nodes[0];
                window.BeginInvoke((Action)AllControls(window).OfType<Button>().First(b => b.Text == "Open").PerformClick);
                return false;
            }, "/solutionwindow");
            Assert.Equal("1 New Solution localhost SALES", listed);
            Assert.Equal("Test", host);
        }

        [Fact]
        public void QueryTester_QueryTextExecuted_ShowsItsRows()
        {
            // /querytester as 009 opens it (WindowQueryTest: signed in through UserLogon): a query's text pasted in the
            // tester and Execute shows its rows.
            Gateway();
            var query = new galrarix.Query.Command.Item(galrarix.Query.QueryMode.Detail, "", "SALES", "Sales");
            query.output.Add(new OutputItem("/Region"));
            query.output.Add(new OutputItem("/Amount"));
            var rows = new List<string>();
            WindowRun<galrarix.Windows.Query.Test>("/querytester", (tester, dialog) =>
            {
                var grid = (DataGridView)tester.Controls.Find("gridPreview", true)[0];
                if (grid.Rows.Count == 0) { tester.Controls.Find("txQuery", true)[0].Text = query.SerializeStringWrite(); Click(tester, "btRun"); return false; }
                foreach (DataGridViewRow row in grid.Rows) rows.Add(row.Cells[0].Value + " " + row.Cells[1].Value);
                return true;
            });
            Assert.Equal(new[] { "North 120.50", "South 80.00" }, rows);
        }

        // Shows the dialog, hands it to step on each tick until step returns true, and closes what is still open after
        // twenty ticks.
        static void DialogRun(Form dialog, Func<bool> step, Action show)
        {
            galrarix.Debug.Log.mode = galrarix.Debug.Mode.Console;
            int ticks = 0;
            bool done = false;
            var timer = new Timer { Interval = 500 };
            timer.Tick += (sender, e) =>
            {
                if (++ticks > 20) { timer.Stop(); for (int i = Application.OpenForms.Count - 1; i >= 0; i--) Application.OpenForms[i].Close(); }
                else if (dialog.Visible && !done) done = step();
            };
            timer.Start();
            try { show(); }
            finally { timer.Stop(); }
        }

        [Fact]
        public void XmlDisplay_TextEditedAndOK_HandsTheEditedTextBack()
        {
            // Lookup.XmlDisplay shows the XML for editing; the text edited and OK returns true with the edited text.
            string buffer = "<a>1</a>";
            bool ok = false;
            using (var display = new galrarix.Windows.Lookup.XmlDisplay())
                DialogRun(display, () =>
                {
                    ((galrarix.Windows.UserControls.EditExpression)display.Controls.Find("editXML", true)[0]).buffer = "<a>2</a>";
                    Click(display, "btOK");
                    return true;
                }, () => ok = display.Display("Xml", ref buffer));
            Assert.True(ok);
            Assert.Equal("<a>2</a>", buffer);
        }

        [Fact]
        public void QueryModeDialog_BuiltOnTheCore_ShowsTheModesHintAsOnTheGateway()
        {
            // Lookup.QueryMode built with the core constructor takes its texts from the core: the preselected mode's hint
            // reads as in the dialog built with the gateway constructor.
            var gateway = Gateway();
            Func<galrarix.Windows.Lookup.QueryMode, string> hint = dialog =>
            {
                string text = null;
                using (dialog)
                    DialogRun(dialog, () =>
                    {
                        text = dialog.Controls.Find("LbComments", true)[0].Text;
                        Click(dialog, "btCancel");
                        return true;
                    }, () => dialog.ShowDialog());
                return text;
            };
            string onGateway = hint(new galrarix.Windows.Lookup.QueryMode(gateway));
            Assert.False(string.IsNullOrEmpty(onGateway));
            Assert.Equal(onGateway, hint(new galrarix.Windows.Lookup.QueryMode(gateway.coreLocal)));
        }
    }
}
