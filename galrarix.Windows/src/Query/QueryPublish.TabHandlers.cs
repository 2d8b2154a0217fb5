/*
 * Event handlers for the publish form's general, custom HTML, layout, table, prompt, Excel,
 * SilverLight and feed tabs. They keep controls enabled to match their check boxes, open child
 * dialogs, and write the results straight into the shared _publishItem. Handlers that write back
 * check _displayMode first, so values loaded into the controls while the form is being filled are
 * not copied back as user edits. The feed handlers raise _displayMode themselves while they mirror
 * a selected map item, so setting the radio buttons does not re-enter FeedMapSet. Errors in the
 * dialog handlers are reported through the debug log rather than thrown.
 */
using galrarix.Library;
using System;
using System.Windows.Forms;

namespace galrarix.Windows.Query
{
    /// <summary>
    /// Designer-wired handlers of the general, custom HTML, table, prompt, Excel, SilverLight and
    /// feed tabs that DisplayAll (QueryPublish.Display.cs) and SaveData (QueryPublish.Save.cs) rely on.
    /// </summary>
    public partial class QueryPublish : Form
    {
        #region General

        private void txCode_TextChanged(object sender, EventArgs e)
        {
            // Focused edits are skipped here and handled once on Leave, so the URL links are
            // rebuilt only for changes made in code or when the user leaves the box, not on every
            // keystroke.
            if (_displayMode || txCode.Focused) return;
            DisplayUrlLinks();
        }

        /// <summary>
        /// Leave refreshes the links that TextChanged skipped while the box had focus.
        /// </summary>
        private void txCode_Leave(object sender, EventArgs e) { if (!_displayMode) DisplayUrlLinks(); }

        private void cbGroup_TextChanged(object sender, EventArgs e)
        {
            // Same pattern as the code box: refresh on programmatic change or on leave, never per
            // keystroke.
            if (_displayMode || cbGroup.Focused) return;
            DisplayUrlLinks();
        }

        private void cbGroup_Leave(object sender, EventArgs e) { if (!_displayMode) DisplayUrlLinks(); }

        private void txDefaultSaveAsFileName_TextChanged(object sender, EventArgs e)
        {
            if (_displayMode) return;
            // The trimmed text is stored on every change, so the item always holds the current
            // value without waiting for a save.
            _publishItem.fileNameDefault = txDefaultSaveAsFileName.Text.Trim();
        }

        /// <summary>
        /// Opens the expression list on a text box and writes the chosen expression back.
        /// </summary>
        private void ExpressionLookup(Control target, string title)
        {
            try
            {
                // The dialog starts from the box's current text and offers expressions from the
                // publish item's query.
                galrarix.Windows.Lookup.ExpressionFunctions window = new galrarix.Windows.Lookup.ExpressionFunctions(LanguageTextGet(title), target.Text, _publishItem.queryItem, null, _localization);
                // On cancel the box keeps its old text; only OK replaces it with the dialog
                // result.
                if (window.ShowDialog(this) == DialogResult.OK) target.Text = window._result;
            }
            catch (Exception ex) { galrarix.Debug.Log.ShowError(GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message); }
        }

        private void btDefaultSaveAsFileName_Click(object sender, EventArgs e) { ExpressionLookup(txDefaultSaveAsFileName, "DefaultSaveAsFileName"); }
        private void btTitleReportReference_Click(object sender, EventArgs e) { ExpressionLookup(txTitleReport, "Title"); }
        private void btDescriptionReferenceLookup_Click(object sender, EventArgs e) { ExpressionLookup(txDescription, "Description"); }
        private void btUrlParamsLookup_Click(object sender, EventArgs e) { ExpressionLookup(txUrlParameters, "UrlParameters"); }

        private void cmtTitleFormat_Click(object sender, EventArgs e)
        {
            try
            {
                string fontName = _publishItem.titleReportFormat.fontName;
                // An empty stored font name opens the dialog with Arial.
                if (fontName.Length == 0) fontName = "Arial";
                float fontSize = _publishItem.titleReportFormat.fontSize;
                // A stored size of 3 or less, for example 0, opens the dialog at 14 points.
                if (fontSize <= 3) fontSize = 14;
                System.Drawing.Color foreColor = System.Drawing.Color.Black;
                if (_publishItem.titleReportFormat.foreColor.Length > 0)
                {
                    // A stored colour that does not parse as an HTML colour leaves the dialog on
                    // black.
                    try { foreColor = System.Drawing.ColorTranslator.FromHtml(_publishItem.titleReportFormat.foreColor); }
                    catch { }
                }
                this.fontDialog1.Color = foreColor;
                this.fontDialog1.Font = new System.Drawing.Font(fontName, fontSize);
                this.fontDialog1.ShowColor = true;
                // Cancelling leaves every stored format value as it was.
                if (this.fontDialog1.ShowDialog() != DialogResult.OK) return;
                _publishItem.titleReportFormat.fontName = this.fontDialog1.Font.Name;
                _publishItem.titleReportFormat.fontSize = this.fontDialog1.Font.Size;
                // A chosen size below 3 is stored as 0, which the next opening turns back into 14.
                if (_publishItem.titleReportFormat.fontSize < 3) _publishItem.titleReportFormat.fontSize = 0;
                // A colour that cannot be converted leaves the previous stored colour in place.
                try { _publishItem.titleReportFormat.foreColor = System.Drawing.ColorTranslator.ToHtml(fontDialog1.Color); }
                catch { }
                HighlightButtonDisplay();
                // The tooltip repeats the saved font and size, so they can be seen without
                // reopening the dialog.
                toolTip1.SetToolTip(cmtTitleFormat, LanguageTextGet("Font") + ":" + _publishItem.titleReportFormat.fontName + " " + LanguageTextGet("SizeDisplay") + ":" + _publishItem.titleReportFormat.fontSize.ToString());
            }
            catch (Exception ex) { galrarix.Debug.Log.ShowError(GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message); }
        }

        private void cbReportDefaultType_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The two preview pictures show the table or the chart style of the default view.
            string type = cbReportDefaultType.SelectedItem == null ? "" : cbReportDefaultType.SelectedItem.ToString();
            // Any choice other than Chart, including no selection, shows the first picture; the
            // second always shows the opposite.
            pcReportDefault1.Visible = !type.Equals(galrarix.Query.Publish.Report.DefaultType.Chart.ToString());
            pcReportDefault2.Visible = !pcReportDefault1.Visible;
        }

        private void cbSplitFilter_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The lookup option is enabled only when an entry after the first one is selected.
            ckSplitFilterBasedOnLookup.Enabled = cbSplitFilter.SelectedIndex > 0;
            cbSplitFilter_TextCommit();
        }

        #endregion

        #region Custom HTML and layout

        private void ckCustomHtmlEnable_CheckedChanged(object sender, EventArgs e)
        {
            // The edit button follows the check box, and the highlight refresh reflects the new
            // state.
            btCustomHtmlEdit.Enabled = ckCustomHtmlEnable.Checked;
            HighlightButtonDisplay();
        }

        /// <summary>
        /// Each optional HTML block has its own check box that enables only its edit button; the
        /// stored text is kept when the box is cleared.
        /// </summary>
        private void ckCustomHtmlCssStyle_CheckedChanged(object sender, EventArgs e) { btCustomHTMLStyle.Enabled = ckCustomHtmlCssStyle.Checked; HighlightButtonDisplay(); }
        private void ckCustomHtmlHeader_CheckedChanged(object sender, EventArgs e) { btCustomHTMLHeader.Enabled = ckCustomHtmlHeader.Checked; HighlightButtonDisplay(); }
        private void ckCustomHtmlFooter_CheckedChanged(object sender, EventArgs e) { btCustomHTMLFooter.Enabled = ckCustomHtmlFooter.Checked; HighlightButtonDisplay(); }
        private void ckCustomHtmlColours_CheckedChanged(object sender, EventArgs e) { btCustomHTMLColour.Enabled = ckCustomHtmlColours.Checked; HighlightButtonDisplay(); }

        /// <summary>
        /// Edits one block of custom HTML in the plain content editor; returns the edited text or
        /// null when cancelled.
        /// </summary>
        private string CustomHtmlEdit(string title, string content)
        {
            InputContent window = new InputContent(LanguageTextGet(title), content ?? "", false, _localization);
            // Null rather than an empty string marks a cancel, so callers can still save a block
            // the user deliberately emptied.
            if (window.ShowDialog(this) != DialogResult.OK) return null;
            return window._content;
        }

        private void btCustomHtmlEdit_Click(object sender, EventArgs e)
        {
            string v = CustomHtmlEdit("CustomHtml", _publishItem.customHtml);
            // Only a non-null result replaces the stored HTML; a cancelled edit changes nothing.
            if (v != null) { _publishItem.customHtml = v; HighlightButtonDisplay(); }
        }

        private void btCustomHTMLStyle_Click(object sender, EventArgs e)
        {
            string v = CustomHtmlEdit("CustomHtmlStyle", _publishItem.customHtmlStyle);
            if (v != null) { _publishItem.customHtmlStyle = v; HighlightButtonDisplay(); }
        }

        private void btCustomHTMLHeader_Click(object sender, EventArgs e)
        {
            string v = CustomHtmlEdit("CustomHtmlHeader", _publishItem.customHtmlHeader);
            if (v != null) { _publishItem.customHtmlHeader = v; HighlightButtonDisplay(); }
        }

        private void btCustomHTMLFooter_Click(object sender, EventArgs e)
        {
            string v = CustomHtmlEdit("CustomHtmlFooter", _publishItem.customHtmlFooter);
            if (v != null) { _publishItem.customHtmlFooter = v; HighlightButtonDisplay(); }
        }

        private void btCustomHTMLColour_Click(object sender, EventArgs e)
        {
            string v = CustomHtmlEdit("CustomHtmlColours", _publishItem.customHtmlColors);
            if (v != null) { _publishItem.customHtmlColors = v; HighlightButtonDisplay(); }
        }

        private void ckLayoutEnable_CheckedChanged(object sender, EventArgs e)
        {
            btLayoutEdit.Enabled = ckLayoutEnable.Checked;
            HighlightButtonDisplay();
        }

        private void btLayoutEdit_Click(object sender, EventArgs e)
        {
            try
            {
                QueryPublishLayout window = new QueryPublishLayout(_gateway, _userSessionID, _serviceCode, _publishItem);
                // On OK the whole publish item is replaced by the one the layout dialog returns;
                // on cancel the current item stays.
                if (window.ShowDialog(this) == DialogResult.OK) _publishItem = window._publishItem;
                // The highlight refresh runs after either result.
                HighlightButtonDisplay();
            }
            catch (Exception ex) { galrarix.Debug.Log.ShowError(GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message); }
        }

        #endregion

        #region Table, prompts and sizes

        /// <summary>
        /// Each auto check box disables its size spinner, because an automatic size takes no manual
        /// value.
        /// </summary>
        private void ckTableSizeHeightAuto_CheckedChanged(object sender, EventArgs e) { spTableSizeHeight.Enabled = !ckTableSizeHeightAuto.Checked; }
        private void ckTableSizeWidthAuto_CheckedChanged(object sender, EventArgs e) { spTableSizeWidth.Enabled = !ckTableSizeWidthAuto.Checked; }
        private void ckTableMarginWidthAuto_CheckedChanged(object sender, EventArgs e) { spTableMarginWidth.Enabled = !ckTableMarginWidthAuto.Checked; }
        private void ckTableFontSizeSelect_CheckedChanged(object sender, EventArgs e) { spTableFontSize.Enabled = !ckTableFontSizeAuto.Checked; }

        private void spTableSubRowLevel_ValueChanged(object sender, EventArgs e)
        {
            // The sub-total row colour applies only when there is at least one sub-row level.
            cbTableSubTotalRowBackColor.Enabled = spTableSubRowLevel.Value > 0;
        }

        private void cbTableSubTotalRowBackColor_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_displayMode) return;
            // Only a selected item of the publish Color type is stored; a null or other item
            // leaves the current colour.
            if (cbTableSubTotalRowBackColor.SelectedItem is galrarix.Query.Publish.Color color) _publishItem.table.subTotRowBc1 = color;
        }

        private void ckReportAllowPrompts_CheckedChanged(object sender, EventArgs e) { grReportPrompts.Enabled = ckReportShowPrompts.Checked; }
        private void ckPromptAutoWidth_CheckedChanged(object sender, EventArgs e) { spPromptSizeWidth.Enabled = !ckPromptAutoWidth.Checked; }
        private void ckPromptFontSize_CheckedChanged(object sender, EventArgs e) { spPromptFontSize.Enabled = ckPromptFontSize.Checked; }
        /// <summary>
        /// The label text box is usable only while multi-line prompts are on.
        /// </summary>
        private void ckPromptMultiLine_CheckedChanged(object sender, EventArgs e) { txPromptToLabel.Enabled = ckPromptMultiLine.Checked; }

        #endregion

        #region Excel and SilverLight

        private void ckExcelHeightAuto_CheckedChanged(object sender, EventArgs e) { spExcelSizeHeight.Enabled = !ckExcelHeightAuto.Checked; }
        private void ckExcelWidthAuto_CheckedChanged(object sender, EventArgs e) { spExcelSizeWidth.Enabled = !ckExcelWidthAuto.Checked; }
        private void ckSilverLightHeightAuto_CheckedChanged(object sender, EventArgs e) { spSilverLightSizeHeight.Enabled = !ckSilverLightHeightAuto.Checked; }
        private void ckSilverLightWidthAuto_CheckedChanged(object sender, EventArgs e) { spSilverLightSizeWidth.Enabled = !ckSilverLightWidthAuto.Checked; }
        /// <summary>
        /// Collapse-all needs a group level above zero.
        /// </summary>
        private void spSilverLightGroupLevel_ValueChanged(object sender, EventArgs e) { ckSilverLightGroupCollapseAll.Enabled = spSilverLightGroupLevel.Value > 0; }
        private void ckExcelDownloadExcel_CheckedChanged(object sender, EventArgs e) { gpExcelDownloadExcel.Enabled = ckExcelDownloadExcel.Checked; }
        private void ckExcelDownloadPdf_CheckedChanged(object sender, EventArgs e) { gpExcelDownloadPdf.Enabled = ckExcelDownloadPdf.Checked; }
        private void opExcelDisplaySpecifiedSheet_CheckedChanged(object sender, EventArgs e) { txExcelDisplaySpecifiedSheetName.Enabled = opExcelDisplaySpecifiedSheet.Checked; }

        private void ExcelFileDisplay()
        {
            // ExcelFileDisplay refreshes the Excel tab labels and buttons from the stored buffer;
            // a null buffer blanks the labels and disables export and clear.
            byte[] buffer = _publishItem.excel.buffer;
            // Integer division rounds down: a 1,536-byte file shows as 1 KB and a file under 1,024
            // bytes as 0 KB.
            lbExcelFileSize.Text = buffer == null ? "" : (buffer.Length / 1024).ToString("N0") + " KB";
            lbExcelFileName.Text = _publishItem.excel.importFileName ?? "";
            lbExcelModified.Text = buffer == null ? "" : _publishItem.excel.fileModifiedDate.ToString();
            btExcelExport.Enabled = buffer != null;
            btExcelClear.Enabled = buffer != null;
        }

        private void btExcelImport_Click(object sender, EventArgs e)
        {
            try
            {
                using (OpenFileDialog dialog = new OpenFileDialog())
                {
                    // The second filter entry shows all files.
                    dialog.Filter = "Excel (*.xlsx;*.xlsm;*.xls)|*.xlsx;*.xlsm;*.xls|*.*|*.*";
                    if (dialog.ShowDialog(this) != DialogResult.OK) return;
                    // On a failed load a warning is shown and the method returns before
                    // ExcelFileDisplay, so the labels are not refreshed.
                    if (!_publishItem.excel.LoadFileIntoBuffer(dialog.FileName))
                    {
                        MessageBox.Show(LanguageTextGet("FileLoadFailed", dialog.FileName), Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        return;
                    }
                }
                ExcelFileDisplay();
            }
            catch (Exception ex) { galrarix.Debug.Log.ShowError(GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message); }
        }

        private void btExcelExport_Click(object sender, EventArgs e)
        {
            try
            {
                // Nothing to export without a buffer; the button is normally disabled in that case
                // by ExcelFileDisplay.
                if (_publishItem.excel.buffer == null) return;
                using (SaveFileDialog dialog = new SaveFileDialog())
                {
                    // The suggested name is only the file name part of the import path, or empty
                    // when none is recorded.
                    dialog.FileName = System.IO.Path.GetFileName(_publishItem.excel.importFileName ?? "");
                    if (dialog.ShowDialog(this) != DialogResult.OK) return;
                    System.IO.File.WriteAllBytes(dialog.FileName, _publishItem.excel.buffer);
                }
            }
            catch (Exception ex) { galrarix.Debug.Log.ShowError(GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message); }
        }

        private void btExcelClear_Click(object sender, EventArgs e)
        {
            // Clearing both the buffer and the import name makes ExcelFileDisplay blank the labels
            // and disable export and clear.
            _publishItem.excel.buffer = null;
            _publishItem.excel.importFileName = "";
            ExcelFileDisplay();
        }

        #endregion

        #region Feed

        private void lvFeedOutputs_ItemSelectionChanged(object sender, ListViewItemSelectionChangedEventArgs e)
        {
            // Only a newly selected item carrying a feed map item is mirrored; deselection events
            // are ignored.
            if (!e.IsSelected || !(e.Item.Tag is galrarix.Query.Publish.FeedMapItem item)) return;
            bool displayMode = _displayMode;
            // _displayMode is raised so that checking the radio buttons below does not write the
            // map type back through FeedMapSet.
            _displayMode = true;
            try
            {
                // Exactly one of the options matches the item's map type, so each option is set
                // from a plain comparison.
                opFeedMapAuto.Checked = item.mapType == galrarix.Query.Publish.FeedMapType.Auto;
                opFeedMapTitle.Checked = item.mapType == galrarix.Query.Publish.FeedMapType.Title;
                opFeedMapContent.Checked = item.mapType == galrarix.Query.Publish.FeedMapType.Content;
                opFeedMapID.Checked = item.mapType == galrarix.Query.Publish.FeedMapType.ID;
                opFeedMapUpdated.Checked = item.mapType == galrarix.Query.Publish.FeedMapType.Updated;
                opFeedMapLink.Checked = item.mapType == galrarix.Query.Publish.FeedMapType.Link;
                opFeedMapExclude.Checked = item.mapType == galrarix.Query.Publish.FeedMapType.Exclude;
            }
            finally { _displayMode = displayMode; }
        }

        private void FeedMapSet(object sender, galrarix.Query.Publish.FeedMapType mapType)
        {
            // CheckedChanged also fires on the option being unchecked; only the newly checked
            // option acts.
            if (_displayMode || !((RadioButton)sender).Checked) return;
            // The chosen type is applied to every selected row, so several outputs can be mapped
            // at once.
            foreach (ListViewItem lvItem in lvFeedOutputs.SelectedItems)
            {
                if (!(lvItem.Tag is galrarix.Query.Publish.FeedMapItem item)) continue;
                item.mapType = mapType;
                // The second column shows the localized name of the map type; rows without that
                // column only get the stored value changed.
                if (lvItem.SubItems.Count > 1) lvItem.SubItems[1].Text = LanguageTextGet(mapType.ToString());
            }
        }

        private void opFeedMapAuto_CheckedChanged(object sender, EventArgs e) { FeedMapSet(sender, galrarix.Query.Publish.FeedMapType.Auto); }
        private void opFeedMapTitle_CheckedChanged(object sender, EventArgs e) { FeedMapSet(sender, galrarix.Query.Publish.FeedMapType.Title); }
        private void opFeedMapContent_CheckedChanged(object sender, EventArgs e) { FeedMapSet(sender, galrarix.Query.Publish.FeedMapType.Content); }
        private void opFeedMapID_CheckedChanged(object sender, EventArgs e) { FeedMapSet(sender, galrarix.Query.Publish.FeedMapType.ID); }
        private void opFeedMapUpdated_CheckedChanged(object sender, EventArgs e) { FeedMapSet(sender, galrarix.Query.Publish.FeedMapType.Updated); }
        private void opFeedMapLink_CheckedChanged(object sender, EventArgs e) { FeedMapSet(sender, galrarix.Query.Publish.FeedMapType.Link); }
        private void opFeedMapExclude_CheckedChanged(object sender, EventArgs e) { FeedMapSet(sender, galrarix.Query.Publish.FeedMapType.Exclude); }

        #endregion
    }
}
