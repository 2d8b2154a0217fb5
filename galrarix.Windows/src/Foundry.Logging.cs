using System;
using System.Windows.Forms;

namespace galrarix.Windows
{
    public partial class Foundry : Form
    {
        /// <summary>
        /// Adds a line to the Logging tab: the step, the object it concerns, the message and its level
        /// ("Info", "Warning" or "Error", also the row's icon; "Info" when not given). Errors are counted in
        /// the tab's label. The Datamodel steps also hand in the table or field the line concerns; the jump
        /// to it goes by its code ("Table" or "Table.Field").
        /// </summary>
        private void DisplayLogAdd(string section, string code, string message, string level = "Info", object item = null)
        {
            // Silent while a sample product is built for the SQL editor; a line repeating the last one is not added again.
            if (_logSilentMode) return;
            if (section == _logLastTask && code == _logLastCode && message == _logLastDesc) return;
            _logLastTask = section;
            _logLastCode = code;
            _logLastDesc = message;
            try
            {
                if (lvLogging.Columns.Count == 0)
                {
                    lvLogging.Columns.Add("Time", 80);
                    lvLogging.Columns.Add("Step", 160);
                    lvLogging.Columns.Add("Object", 200);
                    lvLogging.Columns.Add("Message", 560);
                }
                ListViewItem row = lvLogging.Items.Add(DateTime.Now.ToString("HH:mm:ss"), level);
                row.SubItems.Add(section);
                row.SubItems.Add(code);
                row.SubItems.Add(message);
                row.Tag = code;
                row.EnsureVisible();
                if (level == "Error")
                {
                    _loggingErrors++;
                    lbLoggingErrors.Text = _loggingErrorsLabel + _loggingErrors;
                    lbLoggingErrors.Visible = true;
                }
                Application.DoEvents();
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        private void lvLogging_SelectedIndexChanged(object sender, EventArgs e)
        {
            btLoggingShowDetails.Enabled = lvLogging.SelectedItems.Count > 0 && ((string)lvLogging.SelectedItems[0].Tag).Length > 0;
        }

        private void lvLogging_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            btLoggingShowDetails_Click(sender, e);
        }

        /// <summary>Jumps to the table the selected log line concerns, on the Tables tab.</summary>
        private void btLoggingShowDetails_Click(object sender, EventArgs e)
        {
            if (lvLogging.SelectedItems.Count == 0) return;
            string code = (string)lvLogging.SelectedItems[0].Tag;
            if (code.IndexOf('.') > 0) code = code.Substring(0, code.IndexOf('.'));
            foreach (ListViewItem row in lvTables.Items)
            {
                if (row.Text.Equals(code, StringComparison.OrdinalIgnoreCase))
                {
                    tcMain.SelectedTab = tabTables;
                    lvTables.SelectedItems.Clear();
                    row.Selected = true;
                    row.EnsureVisible();
                    return;
                }
            }
        }
    }
}
