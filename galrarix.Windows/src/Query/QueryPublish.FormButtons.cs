/*
 * Handles the publish form's button, check-box and list events, refilling controls from the shared
 * _publishItem and writing user edits straight back into it. The Display methods set _displayMode
 * for the length of a refill and then restore its earlier value, so text and selection handlers
 * that fire during the refill return early instead of storing half-filled values. The security
 * restriction list is filled lazily, the first time the security tab is shown or a row is added or
 * removed, and _securityUserDetailsDisplayed records that this has happened. Handlers that open
 * other windows catch exceptions and pass the message to the error log window, so the exception
 * does not escape the event.
 */
using galrarix.Library;
using System;
using System.Windows.Forms;

namespace galrarix.Windows.Query
{
    /// <summary>
    /// Form buttons, version, query edit, chart, links, security, cache and SilverLight handlers
    /// wired by the designer parts, and the Display helpers DisplayAll and SaveData call.
    /// </summary>
    public partial class QueryPublish : Form
    {
        #region Form

        private void btCancel_Click(object sender, EventArgs e)
        {
            // Setting DialogResult before Close makes the ShowDialog caller receive Cancel.
            DialogResult = DialogResult.Cancel;
            Close();
        }

        private void btHelp_Click(object sender, EventArgs e)
        {
            // The help topic is picked by the name of the open tab; with no tab selected an empty
            // topic name is passed.
            galrarix.Library.Help.Execute(galrarix.Library.Help.Category.QueryPublish, tcMain.SelectedTab == null ? "" : tcMain.SelectedTab.Name);
        }

        private void tcMain_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                // The restriction list is built only on the first visit to the security tab, so
                // later visits keep the rows the user has added or removed.
                if (tcMain.SelectedTab == tabSecurity && !_securityUserDetailsDisplayed) DisplaySecurityRestrict();
                HighlightButtonDisplay();
            }
            catch (Exception ex) { galrarix.Debug.Log.ShowError(GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message); }
        }

        private void tabGeneral_Click(object sender, EventArgs e) { }

        private void btEditQuery_Click(object sender, EventArgs e)
        {
            try
            {
                // The query editor is given the report's current query item, and only an OK result
                // assigns the editor's item back and refreshes the controls that depend on it.
                QueryMain window = new QueryMain(_gateway, _userSessionID, _publishItem.queryItem);
                if (window.ShowDialog(this) != DialogResult.OK) return;
                _publishItem.queryItem = window._queryItem;
                // The split-filter choices and the pivot rows are derived from the query's filters
                // and outputs, so both are rebuilt after the query changes.
                DisplaySplitFilter();
                DisplayPivotDefaults();
                HighlightButtonDisplay();
            }
            catch (Exception ex) { galrarix.Debug.Log.ShowError(GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message); }
        }

        private void btHistory_Click(object sender, EventArgs e)
        {
            // Strings are immutable and the dialog result is ignored, so the stored history cannot
            // change through this call.
            InputContent window = new InputContent(LanguageTextGet("History"), _publishItem.history, false, _localization);
            window.ShowDialog(this);
        }

        /// <summary>
        /// Shows the stored version in the three boxes (major, minor, build).
        /// </summary>
        private void DisplayVersion()
        {
            // Saving and restoring the previous flag, rather than clearing it, keeps an outer
            // refill's suppression in force when this runs inside one.
            bool displayMode = _displayMode;
            _displayMode = true;
            try
            {
                txVersionMajor.Text = _publishItem.version.major.ToString();
                txVersionMinor.Text = _publishItem.version.minor.ToString();
                txVersionRev.Text = _publishItem.version.build.ToString();
            }
            finally { _displayMode = displayMode; }
        }

        private void VersionTextGroom(TextBox tx)
        {
            if (_displayMode) return;
            // Keeps only digit characters, so "1.2a" becomes "12" and an empty box stays empty;
            // char.IsDigit also accepts non-Latin decimal digits.
            string digits = new string(Array.FindAll(tx.Text.ToCharArray(), char.IsDigit));
            // Assigning only when something was stripped matters because the assignment raises
            // TextChanged again; the second pass finds nothing to remove and stops.
            if (!digits.Equals(tx.Text)) tx.Text = digits;
        }

        private void txVersionMajor_TextChanged(object sender, EventArgs e) { VersionTextGroom(txVersionMajor); }
        private void txVersionRev_TextChanged(object sender, EventArgs e) { VersionTextGroom(txVersionRev); }

        /// <summary>
        /// A report owned by a product is read-only until unlocked: the general details and the
        /// query cannot be changed.
        /// </summary>
        private void ProductOwnedStandardReportEnable(bool enable)
        {
            // Only the code, the group and the query button are locked; the other tabs stay
            // editable whatever the unlock box shows.
            txCode.Enabled = enable;
            cbGroup.Enabled = enable;
            btEditQuery.Enabled = enable;
        }

        private void ckProductOwnedUnlock_CheckedChanged(object sender, EventArgs e)
        {
            ProductOwnedStandardReportEnable(ckProductOwnedUnlock.Checked);
        }

        private void DisplaySplitFilter()
        {
            bool displayMode = _displayMode;
            _displayMode = true;
            try
            {
                // Index 0 is always the blank entry meaning no split; names follow in filter
                // order, each once, and unnamed filters are skipped.
                cbSplitFilter.Items.Clear();
                cbSplitFilter.Items.Add("");
                foreach (galrarix.Query.Command.FilterItem filterItem in _publishItem.queryItem.filter.items)
                    if (filterItem.name.Length > 0 && !cbSplitFilter.Items.Contains(filterItem.name)) cbSplitFilter.Items.Add(filterItem.name);
                // If the stored name is no longer among the query's filters, the selection falls
                // back to the blank entry, and the next commit will then store an empty name.
                cbSplitFilter.SelectedItem = _publishItem.layout.splitOnFilterName;
                if (cbSplitFilter.SelectedIndex < 0) cbSplitFilter.SelectedIndex = 0;
                // The lookup option only applies when an actual filter is chosen, that is an index
                // above 0.
                ckSplitFilterBasedOnLookup.Enabled = cbSplitFilter.SelectedIndex > 0;
            }
            finally { _displayMode = displayMode; }
        }

        private void cbSplitFilter_TextCommit()
        {
            // Nothing is stored while controls are being filled; with no selection the split name
            // becomes an empty string.
            if (!_displayMode) _publishItem.layout.splitOnFilterName = cbSplitFilter.SelectedItem == null ? "" : cbSplitFilter.SelectedItem.ToString();
        }

        #endregion

        #region Chart

        private void DisplayBandItem(int index)
        {
            // Out-of-range indexes, including -1 from an empty selector, are ignored and leave the
            // band fields as they were.
            if (index < 0 || index >= _publishItem.chart.bands.items.Count) return;
            bool displayMode = _displayMode;
            _displayMode = true;
            try
            {
                // The selector is moved only when it points elsewhere and holds that many entries,
                // so a band list longer than the selector does not throw here.
                if (cbChartBandColorSelector.SelectedIndex != index && index < cbChartBandColorSelector.Items.Count) cbChartBandColorSelector.SelectedIndex = index;
                galrarix.Query.Publish.ChartBandItem item = _publishItem.chart.bands.items[index];
                txChartBandColorMin.Text = Strings.FormatObject(item.min);
                txChartBandColorMax.Text = Strings.FormatObject(item.max);
                // NumericUpDown throws for a value outside its Minimum and Maximum; the empty
                // catch then leaves the previous opacity shown.
                try { spChartBandColorOpactiy.Value = (decimal)item.opacity; } catch { }
                // The colour choices are filled from the enum only on the first call, so later
                // calls just select the band's boxed enum value.
                if (cbChartBandColor.Items.Count == 0)
                    foreach (object color in Enum.GetValues(typeof(galrarix.Query.Publish.Color))) cbChartBandColor.Items.Add(color);
                cbChartBandColor.SelectedItem = item.color;
            }
            finally { _displayMode = displayMode; }
        }

        private void ckChartAutoMargins_CheckedChanged(object sender, EventArgs e)
        {
            // Auto margins disable the four margin spinners without resetting their values.
            bool manual = !ckChartAutoMargins.Checked;
            spChartMarginTop.Enabled = manual;
            spChartMarginBottom.Enabled = manual;
            spChartMarginLeft.Enabled = manual;
            spChartMarginRight.Enabled = manual;
        }

        private void ckChartDataShowTitle_CheckedChanged(object sender, EventArgs e) { txChartDataTitle.Enabled = ckChartDataShowTitle.Checked; }
        private void ckChartCategoryShowTitle_CheckedChanged(object sender, EventArgs e) { txChartCategoryTitle.Enabled = ckChartCategoryShowTitle.Checked; }
        private void ckChartSizeHeightAuto_CheckedChanged(object sender, EventArgs e) { spChartSizeHeight.Enabled = !ckChartSizeHeightAuto.Checked; }
        private void ckChartSizeWidthAuto_CheckedChanged(object sender, EventArgs e) { spChartSizeWidth.Enabled = !ckChartSizeWidthAuto.Checked; }
        private void spChartSizeWidth_ValueChanged(object sender, EventArgs e) { }
        private void ckChartSetWidth_CheckedChanged(object sender, EventArgs e) { spChartDataWidth.Enabled = ckChartSetWidth.Checked; }
        private void ckChartShowCurrencySymbol_CheckedChanged(object sender, EventArgs e) { cbChartCurrencySymbol.Enabled = ckChartShowCurrencySymbol.Checked; }

        private void cbChartType_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Map and heat-map charts take the additional map attributes.
            string type = cbChartType.SelectedItem == null ? "" : cbChartType.SelectedItem.ToString();
            // The test is a case-insensitive substring match, so a type whose name contains
            // "HeatMap" shows both groups while one containing only "Map" shows just the map
            // attributes.
            gpChartAdditionalAttr.Visible = type.IndexOf("Map", StringComparison.OrdinalIgnoreCase) >= 0;
            gpChartHeatMapColorSelect.Visible = type.IndexOf("Heat", StringComparison.OrdinalIgnoreCase) >= 0;
        }

        private void ckChartCustomizeColors_CheckedChanged(object sender, EventArgs e)
        {
            // The edit button follows the check box; the stored colour markup is kept when the box
            // is cleared.
            btChartCustomizeColors.Enabled = ckChartCustomizeColors.Checked;
            HighlightButtonDisplay();
        }

        private void btChartCustomizeColors_Click(object sender, EventArgs e)
        {
            // Only a non-null result replaces the stored colours and refreshes the highlighted
            // buttons.
            string v = CustomHtmlEdit("ChartCustomizeColors", _publishItem.chart.customColors);
            if (v != null) { _publishItem.chart.customColors = v; HighlightButtonDisplay(); }
        }

        #endregion

        #region Links

        private void LinkCopy(string link)
        {
            try
            {
                // A clipboard failure is reported through the error log window instead of ending
                // the click handler.
                galrarix.Library.Misc.ClipBoard(link);
            }
            catch (Exception ex) { galrarix.Debug.Log.ShowError(GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message); }
        }

        private void btPivotLink_Click(object sender, EventArgs e) { LinkCopy(txPivotLink.Text); }
        private void btListAllLink_Click(object sender, EventArgs e) { LinkCopy(txListAllLink.Text); }
        private void btChartLink_Click(object sender, EventArgs e) { LinkCopy(txChartLink.Text); }
        private void btTableLink_Click(object sender, EventArgs e) { LinkCopy(txTableLink.Text); }
        private void btReportLink_Click(object sender, EventArgs e) { LinkCopy(txReportLink.Text); }
        private void cmLinkQueryList_Click(object sender, EventArgs e) { LinkCopy(txLink.Text); }
        private void cmLinkAtom_Click(object sender, EventArgs e) { LinkCopy(lbFeedAtomLink.Text); }
        private void cmLinkRss_Click(object sender, EventArgs e) { LinkCopy(txFeedRssLink.Text); }
        private void cmLinkJSON_Click(object sender, EventArgs e) { LinkCopy(txJsonLink.Text); }
        private void btPagePDFLink_Click(object sender, EventArgs e) { LinkCopy(txPagePDFLink.Text); }
        private void btPageHtmlLink_Click(object sender, EventArgs e) { LinkCopy(txPageHtmlLink.Text); }
        private void btTableSilverlightLink_Click(object sender, EventArgs e) { LinkCopy(txTableGridLink.Text); }

        #endregion

        #region Security

        private void SecurityRestrictRowAdd(galrarix.Query.Publish.SecurityRestrictItem item, string caption)
        {
            // A row whose tag has the same ID and category is already listed, so adding it again
            // is silently skipped.
            foreach (ListViewItem existing in lvSecurityRestrict.Items)
                if (existing.Tag is galrarix.Query.Publish.SecurityRestrictItem r && r.ID == item.ID && r.category == item.category) return;
            // The caption goes in the first column and the localized category name in the second;
            // the tag carries the restriction item itself.
            ListViewItem lvItem = lvSecurityRestrict.Items.Add(caption);
            lvItem.SubItems.Add(LanguageTextGet(item.category.ToString()));
            lvItem.Tag = item;
        }

        /// <summary>
        /// Lists the stored restrictions; from here on SaveData rebuilds them from the list.
        /// </summary>
        private void DisplaySecurityRestrict()
        {
            lvSecurityRestrict.Items.Clear();
            foreach (galrarix.Query.Publish.SecurityRestrictItem item in _publishItem.security.restrictItems)
                SecurityRestrictRowAdd(item, item.catExt.Length > 0 ? item.catExt : item.ID.ToString());
            // Setting the flag makes later add and remove clicks skip the reload, so they do not
            // overwrite the user's edits to the list.
            _securityUserDetailsDisplayed = true;
            SecurityEnable();
        }

        private void SecurityEnable()
        {
            // Restrictions, member-only listing and admin-only access all depend on sign-in being
            // required, so they are disabled without it while their settings stay as they are.
            bool logon = ckSecurityUserAuthenticationRequired.Checked;
            grSecurityRestrict.Enabled = logon;
            ckSecurityShowInListWhenMember.Enabled = logon;
            ckSecurityAdminAccessOnly.Enabled = logon;
        }

        private void ckSecurityUserAuthenticationRequired_CheckedChanged(object sender, EventArgs e) { SecurityEnable(); }
        private void ckSecurityShowInListWhenMember_CheckedChanged(object sender, EventArgs e) { }

        private void txAccessCode_TextChanged(object sender, EventArgs e)
        {
            if (_displayMode) return;
            // The shown hash is built from the unique code of the current group and code plus the
            // access code; it is recalculated on every keystroke but not while controls are being
            // filled.
            txAccessKeyHash.Text = galrarix.Query.Library.Publish.AccessCodeHash(galrarix.Query.Library.Publish.GetUniqueCode(GetGroup(), GetCode()), GetAccessCode());
        }

        private void tvSecurityList_AfterSelect(object sender, TreeViewEventArgs e)
        {
            // Only nodes tagged with a restriction item can be added; a node with any other tag,
            // or none, leaves the button disabled.
            btSecurityRestrictAdd.Enabled = e.Node != null && e.Node.Tag is galrarix.Query.Publish.SecurityRestrictItem;
        }

        private void btSecurityRestrictAdd_Click(object sender, EventArgs e)
        {
            TreeNode node = tvSecurityList.SelectedNode;
            // The node's tag becomes the row's tag, so the list holds the same object as the tree.
            if (node == null || !(node.Tag is galrarix.Query.Publish.SecurityRestrictItem item)) return;
            // Loading the stored restrictions first keeps them in the list; otherwise the list
            // would hold only the new row when it becomes the saved set.
            if (!_securityUserDetailsDisplayed) DisplaySecurityRestrict();
            SecurityRestrictRowAdd(item, node.Text);
        }

        private void tvSecurityList_NodeMouseDoubleClick(object sender, TreeNodeMouseClickEventArgs e)
        {
            // A double-click first selects the clicked node, so the add handler works on it rather
            // than on the previous selection.
            tvSecurityList.SelectedNode = e.Node;
            btSecurityRestrictAdd_Click(sender, e);
        }

        private void btSecurityRestrictRemove_Click(object sender, EventArgs e)
        {
            // The same reload-before-edit rule as adding, so removal works on the full stored set.
            if (!_securityUserDetailsDisplayed) DisplaySecurityRestrict();
            foreach (ListViewItem item in lvSecurityRestrict.SelectedItems) lvSecurityRestrict.Items.Remove(item);
        }

        private void lvSecurityRestrict_DoubleClick(object sender, EventArgs e) { btSecurityRestrictRemove_Click(sender, e); }

        /// <summary>
        /// Sets up the report's second sign-in factor: the authenticator-app window makes a secret and checks
        /// a code from it; the secret is kept on the report when that is done.
        /// </summary>
        private void btSecurityTwoFactorActivate_Click(object sender, EventArgs e)
        {
            try
            {
                TwoFactorAuthentication window = new TwoFactorAuthentication(_userSessionID, _serviceCode, GetUniqueCode(), false, false, _gateway, _localization);
                // Closing the window without confirming, or ending with no secret, leaves the
                // report's secret and both buttons unchanged.
                if (!window.Display() || window._twoFactorSecretKeyUsed.Length == 0) return;
                _publishItem.security.twoFactorSecretKey = window._twoFactorSecretKeyUsed;
                // Only one of activate and deactivate is enabled at a time, matching whether a
                // secret is stored.
                btSecurityTwoFactorActivate.Enabled = false;
                btSecurityTwoFactorDeactivate.Enabled = true;
                HighlightButtonDisplay();
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        private void btSecurityTwoFactorDeactivate_Click(object sender, EventArgs e)
        {
            // Only a Yes answer clears the stored secret, after which activation is offered again.
            if (MessageBox.Show(LanguageTextGet("TwoFactorDeactivateConfirm"), Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes) return;
            _publishItem.security.twoFactorSecretKey = "";
            btSecurityTwoFactorActivate.Enabled = true;
            btSecurityTwoFactorDeactivate.Enabled = false;
            HighlightButtonDisplay();
        }

        #endregion

        #region Cache and scheduler

        private void ckCacheResults_CheckedChanged(object sender, EventArgs e)
        {
            // Refresh timing, cache security options and the scheduler group only apply to cached
            // results, so all three follow the check box.
            grCacheRefresh.Enabled = ckCacheResults.Checked;
            gpCacheSecurityOptions.Enabled = ckCacheResults.Checked;
            grCachingWinScheduler.Enabled = ckCacheResults.Checked;
        }

        private void grCacheRefresh_Enter(object sender, EventArgs e) { }
        private void grCachingWinScheduler_Enter(object sender, EventArgs e) { }

        private void spRefreshHours_ValueChanged(object sender, EventArgs e)
        {
            // 24 hours or more roll over into days.
            if (spRefreshHours.Value < 24) return;
            // Whole days are added and capped at the days spinner's Maximum; for example 30 hours
            // with 2 days gives 3 days and 6 hours.
            spRefreshDays.Value = Math.Min(spRefreshDays.Maximum, spRefreshDays.Value + Math.Floor(spRefreshHours.Value / 24));
            // Setting the hours raises this handler again, which returns at once because the
            // remainder is below 24; when days are already at Maximum, the whole days are dropped
            // rather than kept as hours.
            spRefreshHours.Value = spRefreshHours.Value % 24;
        }

        /// <summary>
        /// The cache is refreshed by a scheduler task with a publisher-cache action naming this
        /// report: the command-line button copies the report's unique code for that action, the
        /// task-scheduler button opens the scheduler list.
        /// </summary>
        private void btCacheCommandLine_Click(object sender, EventArgs e) { LinkCopy(galrarix.Query.Library.Publish.GetUniqueCode(GetGroup(), GetCode())); }

        /// <summary>
        /// The Windows task-scheduler button, like the edit button, opens the same scheduler list
        /// window.
        /// </summary>
        private void btCacheStartWinTaskSched_Click(object sender, EventArgs e) { btSchedulerNew_Click(sender, e); }

        private void btSchedulerNew_Click(object sender, EventArgs e)
        {
            try
            {
                // The window is opened on the current gateway, session and service code, and its
                // result is ignored.
                galrarix.Windows.Lookup.Scheduler window = new galrarix.Windows.Lookup.Scheduler(_gateway, _userSessionID, _serviceCode);
                window.ShowDialog(this);
            }
            catch (Exception ex) { galrarix.Debug.Log.ShowError(GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message); }
        }

        private void btSchedulerEdit_Click(object sender, EventArgs e) { btSchedulerNew_Click(sender, e); }

        #endregion

        #region SilverLight and Excel files

        private void DisplaySilverLightFileSize()
        {
            byte[] buffer = _publishItem.silverLight.buffer;
            // The size is whole kilobytes rounded down by integer division: 1536 bytes shows "1
            // KB", anything under 1024 bytes shows "0 KB", and no buffer shows an empty label.
            lbSilverLightAppSize.Text = buffer == null ? "" : (buffer.Length / 1024).ToString("N0") + " KB";
            // Export and clear follow whether a buffer is present; an empty array still counts as
            // present.
            btSilverLightAppExport.Enabled = buffer != null;
            btSilverLightAppClear.Enabled = buffer != null;
        }

        private void DisplayExcelFileSize() { ExcelFileDisplay(); }

        private void btSilverLightImport_Click(object sender, EventArgs e)
        {
            try
            {
                using (OpenFileDialog dialog = new OpenFileDialog())
                {
                    dialog.Filter = "SilverLight (*.xap)|*.xap|*.*|*.*";
                    if (dialog.ShowDialog(this) != DialogResult.OK) return;
                    // The whole package is read into memory and replaces any previous buffer; a
                    // cancelled dialog returns before anything changes, and a read error is logged
                    // with the old buffer kept.
                    _publishItem.silverLight.buffer = System.IO.File.ReadAllBytes(dialog.FileName);
                }
                DisplaySilverLightFileSize();
            }
            catch (Exception ex) { galrarix.Debug.Log.ShowError(GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message); }
        }

        private void btSilverLightAppExport_Click(object sender, EventArgs e)
        {
            try
            {
                // With no package held there is nothing to write.
                if (_publishItem.silverLight.buffer == null) return;
                using (SaveFileDialog dialog = new SaveFileDialog())
                {
                    dialog.Filter = "SilverLight (*.xap)|*.xap";
                    if (dialog.ShowDialog(this) != DialogResult.OK) return;
                    // WriteAllBytes overwrites an existing file at the chosen path.
                    System.IO.File.WriteAllBytes(dialog.FileName, _publishItem.silverLight.buffer);
                }
            }
            catch (Exception ex) { galrarix.Debug.Log.ShowError(GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message); }
        }

        private void btSilverLightAppClear_Click(object sender, EventArgs e)
        {
            // Clearing drops the buffer held on the report and then refreshes the label and
            // buttons to the empty state.
            _publishItem.silverLight.buffer = null;
            DisplaySilverLightFileSize();
        }

        #endregion
    }
}
