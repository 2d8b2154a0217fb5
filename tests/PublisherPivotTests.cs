/*
 * Drives the publisher through its real windows: a publish item with two outputs is stored through
 * the gateway, then a WinForms timer polls the open forms every half second while the /publisher
 * command runs its message loop. Each tick logs on if the logon form is open; otherwise it
 * advances a small step sequence that opens the report's editor, switches to the Pivot tab, places
 * the outputs and saves, then reopens the editor to read the mapping back. Execute returns once
 * every form has been closed, and the collected rows and the stored item are checked afterwards.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace galrarix.Tests
{
    /// <summary>The Pivot tab of /publisher's report window.</summary>
    public partial class QueryWindowsTests
    {
        [Fact]
        public void Publisher_PivotTabLocationsSavedWithOK_ReopenAndMapThePivot()
        {
            // /publisher: a report's Edit opens its window, whose Pivot tab lists the report's outputs; Region put on Row
            // and Amount on Measure, OK stores the mapping; Edit again shows them there.
            var gateway = Gateway();
            galrarix.Debug.Log.mode = galrarix.Debug.Mode.Console;
            var publish = new galrarix.Query.Publish.Item(galrarix.Query.Publish.Category.ProductOwner, "Sales", "PivotTab", "Pivot tab", "") { queryItem = new galrarix.Query.Command.Item(galrarix.Query.QueryMode.Detail, "", "SALES", "Sales") };
            publish.queryItem.output.Add(new galrarix.Query.Command.OutputItem("/Region"));
            publish.queryItem.output.Add(new galrarix.Query.Command.OutputItem("/Amount"));
            Assert.True(gateway.query.PublishCommit(_session, "", publish, out string err), err);
            var reopened = new List<string>();
            // step is the position in the sequence; ticks caps the run at 240 half-second ticks,
            // about two minutes, so a stalled window cannot hang the test.
            int step = 0, ticks = 0;
            var timer = new Timer { Interval = 500 };
            timer.Tick += (sender, e) =>
            {
                var logon = Open<galrarix.Windows.UserLogon>();
                var list = Open<galrarix.Windows.Lookup.QueryPublish>();
                var editor = Open<galrarix.Windows.Query.QueryPublish>();
                // Forms are closed from the last one backwards, since closing removes a form from
                // the collection, and with all of them closed Execute can return.
                if (++ticks > 240 || step == 9) { timer.Stop(); for (int i = Application.OpenForms.Count - 1; i >= 0; i--) Application.OpenForms[i].Close(); return; }
                if (logon != null)
                {
                    var boxes = logon.Controls.OfType<TextBox>().ToList();
                    boxes[0].Text = "eva";
                    boxes[1].Text = "s3cret-Pass";
                    // The click is queued with BeginInvoke, so the tick handler returns before the
                    // logon's work runs.
                    logon.BeginInvoke((Action)((Button)logon.AcceptButton).PerformClick);
                    return;
                }
                // Nothing happens until the publish list window is open.
                if (list == null) return;
                Func<string, Control> find = name => editor.Controls.Find(name, true)[0];
                // Null while the editor is closed; the steps that read it come after a step that
                // waited for the editor.
                var defaults = editor == null ? null : (ListView)find("lvPivotDefaults");
                switch (step)
                {
                    case 0:
                    case 3:
                        // Steps 0 and 3 wait until no editor is open, then select the
                        // Sales.PivotTab row and press Edit.
                        if (editor != null) return;
                        foreach (ListViewItem row in ((ListView)list.Controls.Find("lvItems", true)[0]).Items) row.Selected = row.Text == "Sales.PivotTab";
                        Click(list, "btEdit");
                        step++;
                        break;
                    case 1:
                    case 4:
                        if (editor == null) return;
                        var tabs = (TabControl)find("tcMain");
                        tabs.SelectedTab = tabs.TabPages["tabPivot"];
                        step++;
                        break;
                    case 2:
                        foreach (var location in new[] { "Row", "Measure" })
                        {
                            // The first row, Region, is given the Row location and the second,
                            // Amount, the Measure location, each by selecting it and checking the
                            // matching option.
                            defaults.Items[location == "Row" ? 0 : 1].Selected = true;
                            ((RadioButton)find("opPivotLocation" + location)).Checked = true;
                        }
                        Click(editor, "btSave");
                        step++;
                        break;
                    case 5:
                        // Each row's tag holds its pivot mapping, so the category read here is the
                        // one loaded back after saving.
                        foreach (ListViewItem row in defaults.Items) reopened.Add(row.Text + " " + ((galrarix.Query.Publish.PivotMapItem)row.Tag).category);
                        step = 9;
                        break;
                }
            };
            timer.Start();
            new galrarix.Applications.Commands().Execute(new[] { "/publisher" });
            // The Row location is stored as the Rows category, in the reopened editor and in the
            // stored item alike.
            Assert.Equal(new[] { "/Region Rows", "/Amount Measure" }, reopened);
            Assert.True(gateway.query.PublishFind(_session, "", "Sales", "PivotTab", out galrarix.Query.Publish.Item stored));
            Assert.Equal(new[] { "Rows", "Measure" }, stored.pivot.items.Select(item => item.category.ToString()));
        }
    }
}
