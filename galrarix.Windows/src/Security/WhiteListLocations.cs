/*
 * Shows a dialog where a user edits a login whitelist of IP addresses or computer names, with a
 * list of past access entries to pick from. The four-argument constructor stores the session ID,
 * service code, gateway and localization. The Shown handler uses them to fetch the current list
 * through the gateway's user service and to query the past year of the user log into lvHistory.
 * SaveDetails sends the text box back to the server: OK saves and closes with DialogResult.OK,
 * while Apply saves and keeps the form open. A find box filters the history into a second list
 * view laid over the first, and double-clicking an entry in either list inserts it into the
 * whitelist text.
 */
using System;
using System.Windows.Forms;
using galrarix.Library;
using galrarix.Gateway;
using System.Diagnostics;
using galrarix.Query.Command;

namespace galrarix.Windows.Security
{
    public partial class WhiteListLocations : Form
    {
        /// <summary>
        /// When null, the language helpers return the text or default passed in, and the language
        /// code sent to the server is an empty string.
        /// </summary>
        private Localization _localization = null;
        private galrarix.Gateway.Main _gateway;
        public Guid _userSessionID = Guid.Empty;
        private string _serviceCode = "";
        /// <summary>
        /// Set by the first Shown event so the whitelist and history are loaded only once per form
        /// instance.
        /// </summary>
        private Boolean _shownDone=false;

        /// <summary>
        /// _gateway stays null with this constructor, so only the other constructor gives the form
        /// a server to load from and save to.
        /// </summary>
        public WhiteListLocations()
        {
            InitializeComponent();
        }

        public  WhiteListLocations(Guid userSessionID, string serviceCode, galrarix.Gateway.Main gateway, Localization localization)
        {
            InitializeComponent();
            _localization = localization;
            _gateway = gateway;
            _userSessionID = userSessionID;
            _serviceCode = serviceCode;
        }

        #region Language Helpers

        /// <summary>
        /// Test for the existence of the text in the language database. If it does not exist return value passed in.
        /// </summary>
        /// <param name="text"></param>
        /// <returns></returns>
        string LanguageTextGet(string text)
        {
            if (_localization == null)
            {
                return text;
            }
            return _localization.GetText(text);
        }

        string LanguageTextGet(string text, string p1)
        {
            if (_localization == null)
            {
                return text + " " + p1;
            }
            return _localization.GetText(text, p1);
        }

        /// <summary>
        /// With localization present, defaultValue is ignored and the key is looked up. Without it,
        /// an empty default returns the key itself, so ("User", "") gives "User".
        /// </summary>
        string LanguageTextDefaultGet(string text, string defaultValue)
        {
            if (_localization == null)
            {
                if (defaultValue.Length == 0)
                {
                    return text;
                }
                else
                {
                    return defaultValue;
                }
            }
            return _localization.GetText(text);
        }

        #endregion


        #region Display

        /// <summary>
        /// Display form
        /// </summary>
        /// <returns></returns>
        public bool Display()
        {
            // Returns true only when the dialog closed with DialogResult.OK, which SaveDetails
            // sets after a successful save from the OK button. Apply followed by Cancel saves but
            // returns false. Exceptions from ShowDialog are logged and also give false.
            try
            {
                if (ShowDialog() == DialogResult.OK)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "."
                            + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
                return false;
            }
        }

        #endregion

        private void btCancell_Click(object sender, EventArgs e)
        {
            Close();
        }


        private void btOK_Click(object sender, EventArgs e)
        {
            // Passing true makes SaveDetails close the form, but only if the server update
            // succeeds.
            SaveDetails(true);
        }

        private void SaveDetails(bool okButton)
        {

            try
            {
            
                //whitelist
                string list = txList.Text.Trim();
                // Text that is only whitespace once groomed is sent as an empty string. Otherwise
                // the trimmed text goes to the server as typed, line breaks included.
                if(Strings.GroomWhiteSpace(list).Trim().Length == 0)
                {
                    list = "";
                }

                string error;
                // On failure the server's error text is shown and the method returns early, so the
                // form stays open and DialogResult is left unchanged for the user to correct the
                // list.
                if (!_gateway.server.user.WhitelistLoctionsUpdate("SL_WLL_#@#", _userSessionID, _serviceCode, list, _localization == null ? "" : _localization.languageCode, "", out error))
                {
                    MessageBox.Show(error, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }

                if (okButton)
                {
                    DialogResult = DialogResult.OK;
                    Close();
                }

            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "."
                            + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
            }

        }
        private void btHelp_Click(object sender, EventArgs e)
        {
            galrarix.Library.Help.Execute(galrarix.Library.Help.Category.Specify, "whitelist");
        }


        /// <summary>
        /// Loading here rather than in Load lets the form appear before the server calls run. The
        /// flag guards against a second Shown event reloading and overwriting edits in txList.
        /// </summary>
        private void WhiteListLocations_Shown(object sender, EventArgs e)
        {
            if (_shownDone)
            {
                return;
            }
            _shownDone = true;

            string error = default;

            try
            {
             
                //load whitelist
                string list = "";
                // If the whitelist cannot be read, the error is shown and the history is not
                // loaded either; the finally block still restores the cursor.
                if (!_gateway.server.user.WhitelistLoctionsGet("SL_WLL_#@#", _userSessionID, _serviceCode, _localization == null ? "" : _localization.languageCode, "", out list, out error))
                {
                    MessageBox.Show(error, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }

                txList.Text = Strings.GroomCrLfForTextBox(list);

                //load login history
                var q = new galrarix.Query.Command.Item(galrarix.Query.QueryMode.Detail , _serviceCode, "System", "UserLog") ;
                q.debug = true;
                q.filter.top = 20000;
                q.filter.Add(new galrarix.Query.Command.FilterItem("/StartTime", FilterOperator.GreaterEqual, "DATE -1y"));
                q.filter.Add(new galrarix.Query.Command.FilterItem("/Machine", FilterOperator.NotEqual, "<blank>"));
                q.output.Add(new galrarix.Query.Command.OutputItem("/Machine"));
                q.output.Add(new galrarix.Query.Command.OutputItem("/Account"));

                lvHistory.Items.Clear();
                lvHistory.Columns.Clear();
                // Both list views get the same two columns, because the find filter copies the
                // text and first subitem of each row from one list into the other.
                lvHistory.Columns.Add(LanguageTextDefaultGet("IPAddressOrComputerName", "IP Address"), (170));
                lvHistory.Columns.Add(LanguageTextDefaultGet("User", "User"), (300));
                lvHistory.View = View.Details;

                lvHistoryFind.Items.Clear();
                lvHistoryFind.Columns.Clear();
                lvHistoryFind.Columns.Add(LanguageTextDefaultGet("IPAddressOrComputerName", "IP Address"), (170));
                lvHistoryFind.Columns.Add(LanguageTextDefaultGet("User", "User"), (300));
                lvHistoryFind.View = View.Details;
                lvHistoryFind.Visible = false;

                // BeginUpdate holds back redraws while thousands of rows may be added. DoEvents
                // lets the wait cursor paint before the query blocks.
                lvHistory.BeginUpdate();
                Cursor = Cursors.WaitCursor;
                Application.DoEvents();


                galrarix.Query.Data.Results results;
                // A query that returns false leaves the history empty with no message shown.
                if (_gateway.query.Execute(_userSessionID, q, out results))
                {

                    foreach (var item in results.row.items)
                    {
                        lvHistory.Items.Add(Strings.FormatObject(item.cell[0].value)).SubItems.Add(Strings.FormatObject(item.cell[1].value));
                    }

                }

                lvHistory.EndUpdate();

            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "."
                            + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
            }
            finally
            {
                this.Cursor = Cursors.Default;
            }

        }

        private void WhiteListLocations_Load(object sender, EventArgs e)
        {
            try
            {
                // Any failure in scaling, icon or translation setup is swallowed so the form still
                // opens.
                galrarix.Library.DpiScaling.GetDPI(this);
                galrarix.Windows.Library.ImageList.Load(imageListMain);
                Icon = galrarix.Library.Icons.GetIcon("Setup");

                if (_localization != null)
                    _localization.TranslateWinForm(this, null);
            }
            catch { }
        }

        private void txFind_TextChanged(object sender, EventArgs e)
        {
            try
            {
                // Filtering starts at two characters: "1" keeps the full history visible, while
                // "10" shows the filtered list. Clearing the box back to one character or none
                // restores lvHistory.
                if(txFind.Text.Length > 1)
                {

                    // The find list is moved onto the history list's exact bounds so it visually
                    // replaces it while lvHistory is hidden.
                    lvHistoryFind.Top = lvHistory.Top;
                    lvHistoryFind.Left = lvHistory.Left;
                    lvHistoryFind.Width = lvHistory.Width;
                    lvHistoryFind.Height = lvHistory.Height;
                    lvHistoryFind.FullRowSelect = true;
                    lvHistoryFind.Visible = true;
                    lvHistory.Visible = false;

                    lvHistoryFind.Items.Clear();
                    Cursor = Cursors.WaitCursor;
                    Application.DoEvents();

                    // Matching is a case-insensitive substring test against both the address and
                    // the user columns. The find list is rebuilt from lvHistory on each change, so
                    // it follows lvHistory's current sort order.
                    string find = txFind.Text.ToLower();
                    for (int i = 0; i < lvHistory.Items.Count; i++)
                    {
                        if(lvHistory.Items[i].Text.ToLower().Contains(find) || lvHistory.Items[i].SubItems[1].Text.ToLower().Contains(find))
                        {
                            lvHistoryFind.Items.Add(lvHistory.Items[i].Text).SubItems.Add(lvHistory.Items[i].SubItems[1].Text);
                        }
                    }

                }
                else
                {
                    lvHistoryFind.Visible = false;
                    lvHistory.Visible = true;
                }
                

            }
            catch { }
            finally
            {
                this.Cursor = Cursors.Default;
            }
        }

        private void btFindClose_Click(object sender, EventArgs e)
        {
            // Setting the text to empty also raises TextChanged, which hides the find list too.
            txFind.Text = "";
            lvHistoryFind.Visible = false;
            lvHistory.Visible = true;
        }

        private void lvHistory_ColumnClick(object sender, ColumnClickEventArgs e)
        {
            try
            {
                this.Cursor = Cursors.WaitCursor;
                Application.DoEvents();
                // The column's Tag holds the sort direction for its next click. A null Tag gives
                // reverse false and sets "R", and the next click sorts reversed and clears the
                // Tag, so clicks alternate. Each column keeps its own state.
                bool reverse = false;
                if (lvHistory.Columns[e.Column].Tag != null)
                {
                    reverse = true;
                    lvHistory.Columns[e.Column].Tag = null;
                }
                else
                {
                    lvHistory.Columns[e.Column].Tag = "R";
                }
                this.lvHistory.ListViewItemSorter = new galrarix.Windows.Lookup.ListViewItemComparer(e.Column, reverse);
                this.lvHistory.Sort();

            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "."
                            + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
            }
            finally
            {
                this.Cursor = Cursors.Default;
            }
        }

        private void lvHistoryFind_ColumnClick(object sender, ColumnClickEventArgs e)
        {
            try
            {
                this.Cursor = Cursors.WaitCursor;
                Application.DoEvents();
                // Uses the same alternating Tag scheme as lvHistory, with separate per-column
                // state on the find list.
                bool reverse = false;
                if (lvHistoryFind.Columns[e.Column].Tag != null)
                {
                    reverse = true;
                    lvHistoryFind.Columns[e.Column].Tag = null;
                }
                else
                {
                    lvHistoryFind.Columns[e.Column].Tag = "R";
                }
                this.lvHistoryFind.ListViewItemSorter = new galrarix.Windows.Lookup.ListViewItemComparer(e.Column, reverse);
                this.lvHistoryFind.Sort();
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "."
                            + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
            }
            finally
            {
                this.Cursor = Cursors.Default;
            }
        }

        private void btCopyIp_Click(object sender, EventArgs e)
        {
            try
            {
                // Copies only the first selected row's address, from whichever list is currently
                // shown, with a trailing CRLF so it pastes as its own line.
                if (lvHistory.Visible)
                {
                    if(lvHistory.SelectedItems.Count > 0)
                    {
                        Clipboard.SetText(lvHistory.SelectedItems[0].Text + "\r\n");
                    }
                }
                else
                 if (lvHistoryFind.Visible)
                {
                    if (lvHistoryFind.SelectedItems.Count > 0)
                    {
                        Clipboard.SetText(lvHistoryFind.SelectedItems[0].Text + "\r\n");
                    }
                }

            }
            catch { }
            
        }

        private void lvHistory_DoubleClick(object sender, EventArgs e)
        {
            try
            {
                if (lvHistory.Visible)
                {
                    if (lvHistory.SelectedItems.Count > 0)
                    {
                        Clipboard.SetText(lvHistory.SelectedItems[0].Text + "\r\n");
                        // Assigning SelectedText inserts at the caret, replacing any selected text
                        // in txList. The CRLF keeps each added entry on its own line.
                        txList.SelectedText = lvHistory.SelectedItems[0].Text + "\r\n";
                    }
                }

            }
            catch { }
        }

        private void lvHistory_SelectedIndexChanged(object sender, EventArgs e)
        {

        }

        private void lvHistoryFind_DoubleClick(object sender, EventArgs e)
        {
            try
            {
                if (lvHistoryFind.Visible)
                {
                    if (lvHistoryFind.SelectedItems.Count > 0)
                    {
                        // Does the same as the history double-click, using the filtered list's
                        // selection.
                        Clipboard.SetText(lvHistoryFind.SelectedItems[0].Text + "\r\n");
                        txList.SelectedText = lvHistoryFind.SelectedItems[0].Text + "\r\n";
                    }
                }

            }
            catch { }
        }

        private void btApply_Click(object sender, EventArgs e)
        {
            // Saves without closing, so DialogResult stays unset and the user can go on editing.
            SaveDetails(false);
        }
    }
}
