/*
 * Keeps the selected scheduler action and the action detail controls in step. Unless a display
 * pass is running or no row is selected, each detail handler copies its control's value into
 * _taskActionItem, either as a named parameter or into targetCode, arguments, other, program or
 * media, then redraws that row with DisplayActionRow. The list handlers add, copy, delete and
 * reorder items in _taskItem.actions and rebuild the rows with DisplayActionList. Selecting a row
 * sets _taskActionItem and _taskActionItemView before DisplayActionDetail runs. Lookup buttons
 * pass a field's text through ReferenceValueLookup and write the result back, which fires that
 * field's own change handler.
 */
using System;
using System.Reflection;
using System.Windows.Forms;
using galrarix.Types.Scheduler;

namespace galrarix.Windows.Scheduler
{
    public partial class ScheduleTask : Form
    {
        // Action detail handlers: each writes its control back to the action field or parameter
        // that DisplayActionDetail shows in it.
        private void cbActionEmailHost_SelectedIndexChanged(object sender, EventArgs e)
        {
            // _displayTaskActionItem is true while controls are filled by code (DisplayActionClear
            // sets it), so a programmatic text change is not written back into the action. A null
            // _taskActionItemView means no row is selected, as after a delete or an empty
            // selection, so there is no action to change.
            if (_displayTaskActionItem || _taskActionItemView == null) return;

            try
            {
                // The host text is trimmed and stored under the _EmailHost parameter, so spaces
                // typed around it never reach the action. An empty box passes an empty string to
                // ValueSet.
                _taskActionItem.parameters.ValueSet("_EmailHost", cbActionEmailHost.Text.Trim());
                // DisplayActionRow refreshes the selected list row from the edited action, so the
                // list shows the change at once; DisplayActionList uses the same call to build
                // every row.
                DisplayActionRow(_taskActionItem, _taskActionItemView);
            }
            catch (Exception ex)
            {
                // Any exception from the write or the redraw is caught and shown through
                // Log.ShowError, tagged with the class and handler name, so the event never throws
                // back into the control.
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        private void cbActionEmailHost_TextChanged(object sender, EventArgs e)
        {
            // This combo box has two handlers writing the same key: SelectedIndexChanged covers a
            // pick from the list and TextChanged covers typing. Writing the same text twice leaves
            // the same value.
            if (_displayTaskActionItem || _taskActionItemView == null) return;

            try
            {
                // Same write as the SelectedIndexChanged handler above, for text typed into the
                // combo box rather than picked.
                _taskActionItem.parameters.ValueSet("_EmailHost", cbActionEmailHost.Text.Trim());
                DisplayActionRow(_taskActionItem, _taskActionItemView);
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        private void cbActionPublisherCacheLanguage_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_displayTaskActionItem || _taskActionItemView == null) return;

            try
            {
                // _LanguageRunAs takes the combo box text, not the selected index, so a name typed
                // that is not in the list is stored as typed.
                _taskActionItem.parameters.ValueSet("_LanguageRunAs", cbActionPublisherCacheLanguage.Text.Trim());
                DisplayActionRow(_taskActionItem, _taskActionItemView);
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        private void cbActionPublisherCacheLanguage_TextChanged(object sender, EventArgs e)
        {
            if (_displayTaskActionItem || _taskActionItemView == null) return;

            try
            {
                // Typed text reaches _LanguageRunAs through this handler; a pick from the list
                // goes through the one above.
                _taskActionItem.parameters.ValueSet("_LanguageRunAs", cbActionPublisherCacheLanguage.Text.Trim());
                DisplayActionRow(_taskActionItem, _taskActionItemView);
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        private void cbActionPublisherSaveAsCsvDelimiter_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_displayTaskActionItem || _taskActionItemView == null) return;

            try
            {
                // The delimiter is trimmed before it is stored under _PublisherSaveCsvDelimiter: "
                // ; " is stored as ";", while a lone space or a tab trims down to an empty string.
                _taskActionItem.parameters.ValueSet("_PublisherSaveCsvDelimiter", cbActionPublisherSaveAsCsvDelimiter.Text.Trim());
                DisplayActionRow(_taskActionItem, _taskActionItemView);
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        private void cbActionPublisherSaveAsCsvDelimiter_TextChanged(object sender, EventArgs e)
        {
            if (_displayTaskActionItem || _taskActionItemView == null) return;

            try
            {
                // The typed delimiter is trimmed the same way as a picked one, so both paths store
                // the same value.
                _taskActionItem.parameters.ValueSet("_PublisherSaveCsvDelimiter", cbActionPublisherSaveAsCsvDelimiter.Text.Trim());
                DisplayActionRow(_taskActionItem, _taskActionItemView);
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        private void cbActionQueryQueryCsvDelimiter_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_displayTaskActionItem || _taskActionItemView == null) return;

            try
            {
                // _QueryCsvDelimiter is a key of its own, kept apart from
                // _PublisherSaveCsvDelimiter and _WritebackFileDelimiter, so changing one
                // delimiter never changes the others.
                _taskActionItem.parameters.ValueSet("_QueryCsvDelimiter", cbActionQueryQueryCsvDelimiter.Text.Trim());
                DisplayActionRow(_taskActionItem, _taskActionItemView);
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        private void cbActionQueryQueryCsvDelimiter_TextChanged(object sender, EventArgs e)
        {
            if (_displayTaskActionItem || _taskActionItemView == null) return;

            try
            {
                // Typing into the delimiter box updates _QueryCsvDelimiter, with the same trimming
                // as a pick.
                _taskActionItem.parameters.ValueSet("_QueryCsvDelimiter", cbActionQueryQueryCsvDelimiter.Text.Trim());
                DisplayActionRow(_taskActionItem, _taskActionItemView);
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        private void cbActionWritebackComments_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_displayTaskActionItem || _taskActionItemView == null) return;

            try
            {
                // The comments setting is stored as the combo box's trimmed text under
                // _WritebackFileComments.
                _taskActionItem.parameters.ValueSet("_WritebackFileComments", cbActionWritebackComments.Text.Trim());
                DisplayActionRow(_taskActionItem, _taskActionItemView);
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        private void cbActionWritebackComments_TextChanged(object sender, EventArgs e)
        {
            if (_displayTaskActionItem || _taskActionItemView == null) return;

            try
            {
                // Typed text for the comments setting goes to the same _WritebackFileComments key.
                _taskActionItem.parameters.ValueSet("_WritebackFileComments", cbActionWritebackComments.Text.Trim());
                DisplayActionRow(_taskActionItem, _taskActionItemView);
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        private void cbActionWritebackCsvEncoding_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_displayTaskActionItem || _taskActionItemView == null) return;

            try
            {
                // The encoding is stored as the combo box's trimmed text under
                // _WritebackFileEncoding; this handler does not check it against the list items.
                _taskActionItem.parameters.ValueSet("_WritebackFileEncoding", cbActionWritebackCsvEncoding.Text.Trim());
                DisplayActionRow(_taskActionItem, _taskActionItemView);
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        private void cbActionWritebackCsvEncoding_TextChanged(object sender, EventArgs e)
        {
            if (_displayTaskActionItem || _taskActionItemView == null) return;

            try
            {
                // A typed encoding name is stored under _WritebackFileEncoding just as a picked
                // one would be.
                _taskActionItem.parameters.ValueSet("_WritebackFileEncoding", cbActionWritebackCsvEncoding.Text.Trim());
                DisplayActionRow(_taskActionItem, _taskActionItemView);
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        private void cbActionWritebackDelimiter_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_displayTaskActionItem || _taskActionItemView == null) return;

            try
            {
                // The writeback delimiter goes to _WritebackFileDelimiter, trimmed, so a delimiter
                // of only spaces or a tab is stored as an empty string.
                _taskActionItem.parameters.ValueSet("_WritebackFileDelimiter", cbActionWritebackDelimiter.Text.Trim());
                DisplayActionRow(_taskActionItem, _taskActionItemView);
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        private void cbActionWritebackDelimiter_TextChanged(object sender, EventArgs e)
        {
            if (_displayTaskActionItem || _taskActionItemView == null) return;

            try
            {
                // Typing a delimiter writes _WritebackFileDelimiter as well, with the same
                // trimming.
                _taskActionItem.parameters.ValueSet("_WritebackFileDelimiter", cbActionWritebackDelimiter.Text.Trim());
                DisplayActionRow(_taskActionItem, _taskActionItemView);
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        private void txActionBackupSaveAs_TextChanged(object sender, EventArgs e)
        {
            if (_displayTaskActionItem || _taskActionItemView == null) return;

            try
            {
                // This writes targetCode itself rather than a parameter. Many target boxes below
                // (file, folder, email To, report code and others) write the same field, so an
                // action keeps only the value its own tab page edits.
                _taskActionItem.targetCode = txActionBackupSaveAs.Text.Trim();
                DisplayActionRow(_taskActionItem, _taskActionItemView);
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        private void ckActionBackupZip_CheckedChanged(object sender, EventArgs e)
        {
            if (_displayTaskActionItem || _taskActionItemView == null) return;

            try
            {
                // Checked.ToString() stores "True" or "False" under _BackupZIP, because the
                // parameters take the checkbox state as text.
                _taskActionItem.parameters.ValueSet("_BackupZIP", ckActionBackupZip.Checked.ToString());
                DisplayActionRow(_taskActionItem, _taskActionItemView);
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        private void ckActionEmailIsAttachmentsZip_CheckedChanged(object sender, EventArgs e)
        {
            if (_displayTaskActionItem || _taskActionItemView == null) return;

            try
            {
                // The zip choice for e-mail attachments is stored as "True" or "False" under
                // _EmailAttachementsZIP.
                _taskActionItem.parameters.ValueSet("_EmailAttachementsZIP", ckActionEmailIsAttachmentsZip.Checked.ToString());
                DisplayActionRow(_taskActionItem, _taskActionItemView);
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        private void ckActionEmailIsHTML_CheckedChanged(object sender, EventArgs e)
        {
            if (_displayTaskActionItem || _taskActionItemView == null) return;

            try
            {
                // Whether the message is HTML is stored as "True" or "False" under _EmailIsHTML.
                _taskActionItem.parameters.ValueSet("_EmailIsHTML", ckActionEmailIsHTML.Checked.ToString());
                DisplayActionRow(_taskActionItem, _taskActionItemView);
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        private void ckActionEmailUseSSL_CheckedChanged(object sender, EventArgs e)
        {
            if (_displayTaskActionItem || _taskActionItemView == null) return;

            try
            {
                // The SSL choice is stored as "True" or "False" under _EmailUseSSL.
                _taskActionItem.parameters.ValueSet("_EmailUseSSL", ckActionEmailUseSSL.Checked.ToString());
                DisplayActionRow(_taskActionItem, _taskActionItemView);
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        private void ckActionExcelMediaExcel_CheckedChanged(object sender, EventArgs e)
        {
            if (_displayTaskActionItem || _taskActionItemView == null) return;

            try
            {
                // The [Excel] token is first removed from media, and any spaces left at either end
                // are trimmed. With media "[PDF][Excel]", unticking gives "[PDF]".
                _taskActionItem.media = _taskActionItem.media.Replace("[Excel]", "").Trim();
                // The token is appended again only when ticked: "[PDF]" becomes "[PDF][Excel]". A
                // token therefore never appears twice, and a re-ticked token moves to the end of
                // the string.
                if (ckActionExcelMediaExcel.Checked)
                    _taskActionItem.media += "[Excel]";
                DisplayActionRow(_taskActionItem, _taskActionItemView);
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        private void ckActionExcelMediaHTML_CheckedChanged(object sender, EventArgs e)
        {
            if (_displayTaskActionItem || _taskActionItemView == null) return;

            try
            {
                // [HTML] follows the same remove-then-append rule. ckActionPublisherPageMediaHTML,
                // ckActionQueryQueryHtmlFile and ckActionWordToHTML also write this token into the
                // same media string.
                _taskActionItem.media = _taskActionItem.media.Replace("[HTML]", "").Trim();
                if (ckActionExcelMediaHTML.Checked)
                    _taskActionItem.media += "[HTML]";
                DisplayActionRow(_taskActionItem, _taskActionItemView);
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        private void ckActionExcelMediaPDF_CheckedChanged(object sender, EventArgs e)
        {
            if (_displayTaskActionItem || _taskActionItemView == null) return;

            try
            {
                // [PDF] is toggled the same way. Unticking with media "[PDF]" leaves an empty
                // string, and ticking it back gives "[PDF]" again.
                _taskActionItem.media = _taskActionItem.media.Replace("[PDF]", "").Trim();
                if (ckActionExcelMediaPDF.Checked)
                    _taskActionItem.media += "[PDF]";
                DisplayActionRow(_taskActionItem, _taskActionItemView);
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        private void ckActionPdfMergeProtect_CheckedChanged(object sender, EventArgs e)
        {
            if (_displayTaskActionItem || _taskActionItemView == null) return;

            try
            {
                // The protect choice for the merged PDF is stored as "True" or "False" under
                // _PdfMergeProtect.
                _taskActionItem.parameters.ValueSet("_PdfMergeProtect", ckActionPdfMergeProtect.Checked.ToString());
                DisplayActionRow(_taskActionItem, _taskActionItemView);
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        private void ckActionPublisherPageMediaCSV_CheckedChanged(object sender, EventArgs e)
        {
            if (_displayTaskActionItem || _taskActionItemView == null) return;

            try
            {
                // [CSV] is removed, then appended only when ticked. ckActionQueryQueryCsvFile
                // writes the same token into the same media field.
                _taskActionItem.media = _taskActionItem.media.Replace("[CSV]", "").Trim();
                if (ckActionPublisherPageMediaCSV.Checked)
                    _taskActionItem.media += "[CSV]";
                DisplayActionRow(_taskActionItem, _taskActionItemView);
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        private void ckActionPublisherPageMediaExcel_CheckedChanged(object sender, EventArgs e)
        {
            if (_displayTaskActionItem || _taskActionItemView == null) return;

            try
            {
                // [Excel] here is the same token ckActionExcelMediaExcel toggles, so both controls
                // add to and take from one media string.
                _taskActionItem.media = _taskActionItem.media.Replace("[Excel]", "").Trim();
                if (ckActionPublisherPageMediaExcel.Checked)
                    _taskActionItem.media += "[Excel]";
                DisplayActionRow(_taskActionItem, _taskActionItemView);
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        private void ckActionPublisherPageMediaHTML_CheckedChanged(object sender, EventArgs e)
        {
            if (_displayTaskActionItem || _taskActionItemView == null) return;

            try
            {
                // [HTML] is toggled in media by the same remove-then-append rule as the other HTML
                // tick boxes.
                _taskActionItem.media = _taskActionItem.media.Replace("[HTML]", "").Trim();
                if (ckActionPublisherPageMediaHTML.Checked)
                    _taskActionItem.media += "[HTML]";
                DisplayActionRow(_taskActionItem, _taskActionItemView);
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        private void ckActionPublisherPageMediaPDF_CheckedChanged(object sender, EventArgs e)
        {
            if (_displayTaskActionItem || _taskActionItemView == null) return;

            try
            {
                // [PDF] is toggled in media: "[Excel][PDF]" unticked becomes "[Excel]".
                _taskActionItem.media = _taskActionItem.media.Replace("[PDF]", "").Trim();
                if (ckActionPublisherPageMediaPDF.Checked)
                    _taskActionItem.media += "[PDF]";
                DisplayActionRow(_taskActionItem, _taskActionItemView);
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        private void ckActionPublisherPageMediaWord_CheckedChanged(object sender, EventArgs e)
        {
            if (_displayTaskActionItem || _taskActionItemView == null) return;

            try
            {
                // [Word] is removed, then appended if ticked. ckActionWordToWord writes the same
                // token.
                _taskActionItem.media = _taskActionItem.media.Replace("[Word]", "").Trim();
                if (ckActionPublisherPageMediaWord.Checked)
                    _taskActionItem.media += "[Word]";
                DisplayActionRow(_taskActionItem, _taskActionItemView);
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        private void ckActionPublisherSaveAsCsvHeader_CheckedChanged(object sender, EventArgs e)
        {
            if (_displayTaskActionItem || _taskActionItemView == null) return;

            try
            {
                // Whether the saved CSV has a header row is stored as "True" or "False" under
                // _PublisherSaveCsvHeader.
                _taskActionItem.parameters.ValueSet("_PublisherSaveCsvHeader", ckActionPublisherSaveAsCsvHeader.Checked.ToString());
                DisplayActionRow(_taskActionItem, _taskActionItemView);
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        private void ckActionPublisherSaveAsCsvQuotes_CheckedChanged(object sender, EventArgs e)
        {
            if (_displayTaskActionItem || _taskActionItemView == null) return;

            try
            {
                // The quoting choice for the saved CSV is stored as "True" or "False" under
                // _PublisherSaveCsvQuotes.
                _taskActionItem.parameters.ValueSet("_PublisherSaveCsvQuotes", ckActionPublisherSaveAsCsvQuotes.Checked.ToString());
                DisplayActionRow(_taskActionItem, _taskActionItemView);
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        private void ckActionPublisherSaveAsExcelAppend_CheckedChanged(object sender, EventArgs e)
        {
            if (_displayTaskActionItem || _taskActionItemView == null) return;

            try
            {
                // The append choice for the saved workbook is stored as "True" or "False" under
                // _PublisherSaveAsExcelAppend.
                _taskActionItem.parameters.ValueSet("_PublisherSaveAsExcelAppend", ckActionPublisherSaveAsExcelAppend.Checked.ToString());
                DisplayActionRow(_taskActionItem, _taskActionItemView);
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        private void ckActionPublisherSaveAsPDFAppend_CheckedChanged(object sender, EventArgs e)
        {
            if (_displayTaskActionItem || _taskActionItemView == null) return;

            try
            {
                // The append choice for the saved PDF is stored as "True" or "False" under
                // _PublisherSaveAsPDFAppend.
                _taskActionItem.parameters.ValueSet("_PublisherSaveAsPDFAppend", ckActionPublisherSaveAsPDFAppend.Checked.ToString());
                DisplayActionRow(_taskActionItem, _taskActionItemView);
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        private void ckActionQueryQueryCsvFileQuotes_CheckedChanged(object sender, EventArgs e)
        {
            if (_displayTaskActionItem || _taskActionItemView == null) return;

            try
            {
                // The quoting choice for the query's CSV file is stored as "True" or "False" under
                // _QueryCsvQuotes, separate from the publisher's quotes key.
                _taskActionItem.parameters.ValueSet("_QueryCsvQuotes", ckActionQueryQueryCsvFileQuotes.Checked.ToString());
                DisplayActionRow(_taskActionItem, _taskActionItemView);
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        private void ckActionQueryQueryCsvFile_CheckedChanged(object sender, EventArgs e)
        {
            if (_displayTaskActionItem || _taskActionItemView == null) return;

            try
            {
                // [CSV] is toggled in media: "[CSV][XML]" unticked becomes "[XML]", and ticking
                // again gives "[XML][CSV]".
                _taskActionItem.media = _taskActionItem.media.Replace("[CSV]", "").Trim();
                if (ckActionQueryQueryCsvFile.Checked)
                    _taskActionItem.media += "[CSV]";
                DisplayActionRow(_taskActionItem, _taskActionItemView);
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        private void ckActionQueryQueryHtmlFile_CheckedChanged(object sender, EventArgs e)
        {
            if (_displayTaskActionItem || _taskActionItemView == null) return;

            try
            {
                // [HTML] is toggled in media with the shared remove-then-append rule.
                _taskActionItem.media = _taskActionItem.media.Replace("[HTML]", "").Trim();
                if (ckActionQueryQueryHtmlFile.Checked)
                    _taskActionItem.media += "[HTML]";
                DisplayActionRow(_taskActionItem, _taskActionItemView);
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        private void ckActionQueryQueryJSONlFile_CheckedChanged(object sender, EventArgs e)
        {
            if (_displayTaskActionItem || _taskActionItemView == null) return;

            try
            {
                // [JSON] is removed, then appended only when ticked, so media holds at most one
                // [JSON].
                _taskActionItem.media = _taskActionItem.media.Replace("[JSON]", "").Trim();
                if (ckActionQueryQueryJSONlFile.Checked)
                    _taskActionItem.media += "[JSON]";
                DisplayActionRow(_taskActionItem, _taskActionItemView);
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        private void ckActionQueryQueryPdfFileAppend_CheckedChanged(object sender, EventArgs e)
        {
            if (_displayTaskActionItem || _taskActionItemView == null) return;

            try
            {
                // The PDF append mode for query output is stored as "True" or "False" under
                // _QueryPdfAppendMode.
                _taskActionItem.parameters.ValueSet("_QueryPdfAppendMode", ckActionQueryQueryPdfFileAppend.Checked.ToString());
                DisplayActionRow(_taskActionItem, _taskActionItemView);
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        private void ckActionQueryQueryXmlFile_CheckedChanged(object sender, EventArgs e)
        {
            if (_displayTaskActionItem || _taskActionItemView == null) return;

            try
            {
                // [XML] is toggled in media; other tokens keep their order, and only [XML] moves
                // to the end when re-ticked.
                _taskActionItem.media = _taskActionItem.media.Replace("[XML]", "").Trim();
                if (ckActionQueryQueryXmlFile.Checked)
                    _taskActionItem.media += "[XML]";
                DisplayActionRow(_taskActionItem, _taskActionItemView);
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        private void ckActionWordSaveFile_CheckedChanged(object sender, EventArgs e)
        {
            if (_displayTaskActionItem || _taskActionItemView == null) return;

            try
            {
                // Whether the Word file is saved is stored as "True" or "False" under
                // _WordSaveFile.
                _taskActionItem.parameters.ValueSet("_WordSaveFile", ckActionWordSaveFile.Checked.ToString());
                DisplayActionRow(_taskActionItem, _taskActionItemView);
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        private void ckActionWordToHTML_CheckedChanged(object sender, EventArgs e)
        {
            if (_displayTaskActionItem || _taskActionItemView == null) return;

            try
            {
                // [HTML] is toggled in media. The file name for it goes separately into
                // _WordSaveAsHTML through txActionWordToHTML.
                _taskActionItem.media = _taskActionItem.media.Replace("[HTML]", "").Trim();
                if (ckActionWordToHTML.Checked)
                    _taskActionItem.media += "[HTML]";
                DisplayActionRow(_taskActionItem, _taskActionItemView);
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        private void ckActionWordToPDF_CheckedChanged(object sender, EventArgs e)
        {
            if (_displayTaskActionItem || _taskActionItemView == null) return;

            try
            {
                // [PDF] is toggled in media, while the target name is kept in _WordSaveAsPDF.
                _taskActionItem.media = _taskActionItem.media.Replace("[PDF]", "").Trim();
                if (ckActionWordToPDF.Checked)
                    _taskActionItem.media += "[PDF]";
                DisplayActionRow(_taskActionItem, _taskActionItemView);
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        private void ckActionWordToWord_CheckedChanged(object sender, EventArgs e)
        {
            if (_displayTaskActionItem || _taskActionItemView == null) return;

            try
            {
                // [Word] is toggled in media, while the target name is kept in _WordSaveAsWord.
                _taskActionItem.media = _taskActionItem.media.Replace("[Word]", "").Trim();
                if (ckActionWordToWord.Checked)
                    _taskActionItem.media += "[Word]";
                DisplayActionRow(_taskActionItem, _taskActionItemView);
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        private void ckActionWritebackBreakOnFirst_CheckedChanged(object sender, EventArgs e)
        {
            if (_displayTaskActionItem || _taskActionItemView == null) return;

            try
            {
                // The break-on-first setting is stored as "True" or "False" under
                // _WritebackModeBreakOnFirst.
                _taskActionItem.parameters.ValueSet("_WritebackModeBreakOnFirst", ckActionWritebackBreakOnFirst.Checked.ToString());
                DisplayActionRow(_taskActionItem, _taskActionItemView);
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        private void ckActionWritebackDelete_CheckedChanged(object sender, EventArgs e)
        {
            if (_displayTaskActionItem || _taskActionItemView == null) return;

            try
            {
                // The delete mode is stored as "True" or "False" under _WritebackModeDelete.
                _taskActionItem.parameters.ValueSet("_WritebackModeDelete", ckActionWritebackDelete.Checked.ToString());
                DisplayActionRow(_taskActionItem, _taskActionItemView);
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        private void ckActionWritebackFileExcelHeader_CheckedChanged(object sender, EventArgs e)
        {
            if (_displayTaskActionItem || _taskActionItemView == null) return;

            try
            {
                // Whether the Excel writeback file has a header row is stored as "True" or "False"
                // under _WritebackExcelFileHasHeader.
                _taskActionItem.parameters.ValueSet("_WritebackExcelFileHasHeader", ckActionWritebackFileExcelHeader.Checked.ToString());
                DisplayActionRow(_taskActionItem, _taskActionItemView);
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        private void ckActionWritebackFixedWidth_CheckedChanged(object sender, EventArgs e)
        {
            if (_displayTaskActionItem || _taskActionItemView == null) return;

            try
            {
                // Fixed-width input is stored as "True" or "False" under _WritebackIsFixedWidth.
                _taskActionItem.parameters.ValueSet("_WritebackIsFixedWidth", ckActionWritebackFixedWidth.Checked.ToString());
                DisplayActionRow(_taskActionItem, _taskActionItemView);
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        private void ckActionWritebackHasHeader_CheckedChanged(object sender, EventArgs e)
        {
            if (_displayTaskActionItem || _taskActionItemView == null) return;

            try
            {
                // Whether the writeback file has a header is stored as "True" or "False" under
                // _WritebackHasHeader, a key separate from the Excel header key.
                _taskActionItem.parameters.ValueSet("_WritebackHasHeader", ckActionWritebackHasHeader.Checked.ToString());
                DisplayActionRow(_taskActionItem, _taskActionItemView);
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        private void ckActionWritebackValidate_CheckedChanged(object sender, EventArgs e)
        {
            if (_displayTaskActionItem || _taskActionItemView == null) return;

            try
            {
                // The validate mode is stored as "True" or "False" under _WritebackModeValidate.
                _taskActionItem.parameters.ValueSet("_WritebackModeValidate", ckActionWritebackValidate.Checked.ToString());
                DisplayActionRow(_taskActionItem, _taskActionItemView);
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        private void ckExcelDetachJalranexFormulas_CheckedChanged(object sender, EventArgs e)
        {
            if (_displayTaskActionItem || _taskActionItemView == null) return;

            try
            {
                // The detach choice is stored as "True" or "False" under
                // _ExcelDetachJalranexFormulas.
                _taskActionItem.parameters.ValueSet("_ExcelDetachJalranexFormulas", ckExcelDetachJalranexFormulas.Checked.ToString());
                DisplayActionRow(_taskActionItem, _taskActionItemView);
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        private void ckExcelRequiresJalraNexAddin_CheckedChanged(object sender, EventArgs e)
        {
            if (_displayTaskActionItem || _taskActionItemView == null) return;

            try
            {
                // The tick box is stored as "True" or "False" under _ExcelRequiresSLAddin, a key
                // whose name differs from the control's.
                _taskActionItem.parameters.ValueSet("_ExcelRequiresSLAddin", ckExcelRequiresJalraNexAddin.Checked.ToString());
                DisplayActionRow(_taskActionItem, _taskActionItemView);
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        private void ckExcelWorkbookRecalculate_CheckedChanged(object sender, EventArgs e)
        {
            if (_displayTaskActionItem || _taskActionItemView == null) return;

            try
            {
                // The recalculate choice is stored as "True" or "False" under _ExcelRecalculate.
                _taskActionItem.parameters.ValueSet("_ExcelRecalculate", ckExcelWorkbookRecalculate.Checked.ToString());
                DisplayActionRow(_taskActionItem, _taskActionItemView);
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        private void ckExcelWorkbookSaveFile_CheckedChanged(object sender, EventArgs e)
        {
            if (_displayTaskActionItem || _taskActionItemView == null) return;

            try
            {
                // Whether the workbook is saved is stored as "True" or "False" under
                // _ExcelSaveFile.
                _taskActionItem.parameters.ValueSet("_ExcelSaveFile", ckExcelWorkbookSaveFile.Checked.ToString());
                DisplayActionRow(_taskActionItem, _taskActionItemView);
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        private void opActionWritebackDeleteIdentity_CheckedChanged(object sender, EventArgs e)
        {
            if (_displayTaskActionItem || _taskActionItemView == null) return;

            try
            {
                // Each of the two delete options writes its own key. When the selection moves from
                // one to the other, each handler runs and stores its own "True" or "False".
                _taskActionItem.parameters.ValueSet("_WritebackModeDeleteIdentity", opActionWritebackDeleteIdentity.Checked.ToString());
                DisplayActionRow(_taskActionItem, _taskActionItemView);
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        private void opActionWritebackDeleteUnique_CheckedChanged(object sender, EventArgs e)
        {
            if (_displayTaskActionItem || _taskActionItemView == null) return;

            try
            {
                // _WritebackModeDeleteUnique is stored by this control only, alongside
                // _WritebackModeDeleteIdentity.
                _taskActionItem.parameters.ValueSet("_WritebackModeDeleteUnique", opActionWritebackDeleteUnique.Checked.ToString());
                DisplayActionRow(_taskActionItem, _taskActionItemView);
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        private void txActionCommandLineArguments_TextChanged(object sender, EventArgs e)
        {
            if (_displayTaskActionItem || _taskActionItemView == null) return;

            try
            {
                // The arguments are stored untrimmed, so spaces at either end reach the command as
                // typed.
                _taskActionItem.arguments = txActionCommandLineArguments.Text;
                DisplayActionRow(_taskActionItem, _taskActionItemView);
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        private void txActionCommandLineProgram_TextChanged(object sender, EventArgs e)
        {
            if (_displayTaskActionItem || _taskActionItemView == null) return;

            try
            {
                // The program path goes into targetCode, trimmed.
                _taskActionItem.targetCode = txActionCommandLineProgram.Text.Trim();
                DisplayActionRow(_taskActionItem, _taskActionItemView);
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        private void txActionCommandLineStartIn_TextChanged(object sender, EventArgs e)
        {
            if (_displayTaskActionItem || _taskActionItemView == null) return;

            try
            {
                // The start-in folder is trimmed and stored under _CmdLineStartIn.
                _taskActionItem.parameters.ValueSet("_CmdLineStartIn", txActionCommandLineStartIn.Text.Trim());
                DisplayActionRow(_taskActionItem, _taskActionItemView);
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        private void txActionCommandLineTimeout_TextChanged(object sender, EventArgs e)
        {
            if (_displayTaskActionItem || _taskActionItemView == null) return;

            try
            {
                // The timeout is kept as trimmed text under _CmdLineTimeout; nothing here checks
                // that it is a number.
                _taskActionItem.parameters.ValueSet("_CmdLineTimeout", txActionCommandLineTimeout.Text.Trim());
                DisplayActionRow(_taskActionItem, _taskActionItemView);
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        private void txActionEmailAttachementPassword_TextChanged(object sender, EventArgs e)
        {
            if (_displayTaskActionItem || _taskActionItemView == null) return;

            try
            {
                // The attachment password goes into _EmailAttachmentPwd, trimmed, so spaces at its
                // ends are not kept.
                _taskActionItem.parameters.ValueSet("_EmailAttachmentPwd", txActionEmailAttachementPassword.Text.Trim());
                DisplayActionRow(_taskActionItem, _taskActionItemView);
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        private void txActionEmailAttachments_TextChanged(object sender, EventArgs e)
        {
            if (_displayTaskActionItem || _taskActionItemView == null) return;

            try
            {
                // The attachment list is stored untrimmed under _EmailAttachements, keeping any
                // line breaks between entries.
                _taskActionItem.parameters.ValueSet("_EmailAttachements", txActionEmailAttachments.Text);
                DisplayActionRow(_taskActionItem, _taskActionItemView);
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        private void txActionEmailCC_TextChanged(object sender, EventArgs e)
        {
            if (_displayTaskActionItem || _taskActionItemView == null) return;

            try
            {
                // The CC list is trimmed and stored under _EmailCC.
                _taskActionItem.parameters.ValueSet("_EmailCC", txActionEmailCC.Text.Trim());
                DisplayActionRow(_taskActionItem, _taskActionItemView);
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        private void txActionEmailMessage_TextChanged(object sender, EventArgs e)
        {
            if (_displayTaskActionItem || _taskActionItemView == null) return;

            try
            {
                // The message body is stored untrimmed under _EmailMessage, so leading blank lines
                // and trailing spaces stay.
                _taskActionItem.parameters.ValueSet("_EmailMessage", txActionEmailMessage.Text);
                DisplayActionRow(_taskActionItem, _taskActionItemView);
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        private void txActionEmailPassword_TextChanged(object sender, EventArgs e)
        {
            if (_displayTaskActionItem || _taskActionItemView == null) return;

            try
            {
                // The account password is trimmed and stored under _EmailUserPwd.
                _taskActionItem.parameters.ValueSet("_EmailUserPwd", txActionEmailPassword.Text.Trim());
                DisplayActionRow(_taskActionItem, _taskActionItemView);
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        private void txActionEmailPort_TextChanged(object sender, EventArgs e)
        {
            if (_displayTaskActionItem || _taskActionItemView == null) return;

            try
            {
                // The port is kept as trimmed text under _EmailPort, not as a number.
                _taskActionItem.parameters.ValueSet("_EmailPort", txActionEmailPort.Text.Trim());
                DisplayActionRow(_taskActionItem, _taskActionItemView);
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        private void txActionEmailPriority_TextChanged(object sender, EventArgs e)
        {
            if (_displayTaskActionItem || _taskActionItemView == null) return;

            try
            {
                // The priority is kept as trimmed text under _EmailPriority.
                _taskActionItem.parameters.ValueSet("_EmailPriority", txActionEmailPriority.Text.Trim());
                DisplayActionRow(_taskActionItem, _taskActionItemView);
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        private void txActionEmailTo_TextChanged(object sender, EventArgs e)
        {
            if (_displayTaskActionItem || _taskActionItemView == null) return;

            try
            {
                // The To address list goes into targetCode, the same field other action types use
                // for their file or code.
                _taskActionItem.targetCode = txActionEmailTo.Text.Trim();
                DisplayActionRow(_taskActionItem, _taskActionItemView);
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        private void txActionEmailFrom_TextChanged(object sender, EventArgs e)
        {
            if (_displayTaskActionItem || _taskActionItemView == null) return;

            try
            {
                // The sender goes into _EmailFrom, trimmed.
                _taskActionItem.parameters.ValueSet("_EmailFrom", txActionEmailFrom.Text.Trim());
                DisplayActionRow(_taskActionItem, _taskActionItemView);
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        private void txActionEmailSubject_TextChanged(object sender, EventArgs e)
        {
            if (_displayTaskActionItem || _taskActionItemView == null) return;

            try
            {
                // The subject goes into arguments, trimmed; for this action, arguments carries the
                // subject rather than parameters.
                _taskActionItem.arguments = txActionEmailSubject.Text.Trim();
                DisplayActionRow(_taskActionItem, _taskActionItemView);
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        private void txActionEmailTenantId_TextChanged(object sender, EventArgs e)
        {
            if (_displayTaskActionItem || _taskActionItemView == null) return;

            try
            {
                // The tenant ID is trimmed and stored under _EmailTenantId.
                _taskActionItem.parameters.ValueSet("_EmailTenantId", txActionEmailTenantId.Text.Trim());
                DisplayActionRow(_taskActionItem, _taskActionItemView);
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        private void txActionEmailTimeout_TextChanged(object sender, EventArgs e)
        {
            if (_displayTaskActionItem || _taskActionItemView == null) return;

            try
            {
                // The e-mail timeout is kept as trimmed text under _EmailTimeout.
                _taskActionItem.parameters.ValueSet("_EmailTimeout", txActionEmailTimeout.Text.Trim());
                DisplayActionRow(_taskActionItem, _taskActionItemView);
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        private void txActionEmailUserName_TextChanged(object sender, EventArgs e)
        {
            if (_displayTaskActionItem || _taskActionItemView == null) return;

            try
            {
                // The account name is trimmed and stored under _EmailUserName.
                _taskActionItem.parameters.ValueSet("_EmailUserName", txActionEmailUserName.Text.Trim());
                DisplayActionRow(_taskActionItem, _taskActionItemView);
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        private void txActionExcelFile_TextChanged(object sender, EventArgs e)
        {
            if (_displayTaskActionItem || _taskActionItemView == null) return;

            try
            {
                // The workbook path goes into targetCode, trimmed.
                _taskActionItem.targetCode = txActionExcelFile.Text.Trim();
                DisplayActionRow(_taskActionItem, _taskActionItemView);
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        private void txActionExcelFilterParams_TextChanged(object sender, EventArgs e)
        {
            if (_displayTaskActionItem || _taskActionItemView == null) return;

            try
            {
                // Filter parameters are stored untrimmed in arguments, so multi-line text keeps
                // its layout.
                _taskActionItem.arguments = txActionExcelFilterParams.Text;
                DisplayActionRow(_taskActionItem, _taskActionItemView);
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        private void txActionExcelSaveAsExcel_TextChanged(object sender, EventArgs e)
        {
            if (_displayTaskActionItem || _taskActionItemView == null) return;

            try
            {
                // The Excel save-as name is trimmed and stored under _ExcelSaveAsExcel.
                _taskActionItem.parameters.ValueSet("_ExcelSaveAsExcel", txActionExcelSaveAsExcel.Text.Trim());
                DisplayActionRow(_taskActionItem, _taskActionItemView);
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        private void txActionExcelSaveAsHTML_TextChanged(object sender, EventArgs e)
        {
            if (_displayTaskActionItem || _taskActionItemView == null) return;

            try
            {
                // The HTML save-as name is trimmed and stored under _ExcelSaveAsHTML.
                _taskActionItem.parameters.ValueSet("_ExcelSaveAsHTML", txActionExcelSaveAsHTML.Text.Trim());
                DisplayActionRow(_taskActionItem, _taskActionItemView);
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        private void txActionExcelSaveAsPDF_TextChanged(object sender, EventArgs e)
        {
            if (_displayTaskActionItem || _taskActionItemView == null) return;

            try
            {
                // The PDF save-as name is trimmed and stored under _ExcelSaveAsPDF.
                _taskActionItem.parameters.ValueSet("_ExcelSaveAsPDF", txActionExcelSaveAsPDF.Text.Trim());
                DisplayActionRow(_taskActionItem, _taskActionItemView);
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        private void txActionExcelSheetName_TextChanged(object sender, EventArgs e)
        {
            if (_displayTaskActionItem || _taskActionItemView == null) return;

            try
            {
                // The sheet name is trimmed and stored under _ExcelSheetName, so a name typed as "
                // Data " is stored as "Data".
                _taskActionItem.parameters.ValueSet("_ExcelSheetName", txActionExcelSheetName.Text.Trim());
                DisplayActionRow(_taskActionItem, _taskActionItemView);
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        private void txActionFileContainsDoesNot_TextChanged(object sender, EventArgs e)
        {
            if (_displayTaskActionItem || _taskActionItemView == null) return;

            try
            {
                // This box and txActionFileContains both write arguments, so the action holds
                // whichever of the two was edited last.
                _taskActionItem.arguments = txActionFileContainsDoesNot.Text.Trim();
                DisplayActionRow(_taskActionItem, _taskActionItemView);
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        private void txActionFileContains_TextChanged(object sender, EventArgs e)
        {
            if (_displayTaskActionItem || _taskActionItemView == null) return;

            try
            {
                // The text to search for goes into arguments, trimmed, and shares that field with
                // the does-not-contain box.
                _taskActionItem.arguments = txActionFileContains.Text.Trim();
                DisplayActionRow(_taskActionItem, _taskActionItemView);
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        private void txActionFileExistsDateCompare_TextChanged(object sender, EventArgs e)
        {
            if (_displayTaskActionItem || _taskActionItemView == null) return;

            try
            {
                // The date comparison goes into arguments, trimmed.
                _taskActionItem.arguments = txActionFileExistsDateCompare.Text.Trim();
                DisplayActionRow(_taskActionItem, _taskActionItemView);
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        private void txActionFileToTextFileNameSaveAs_TextChanged(object sender, EventArgs e)
        {
            if (_displayTaskActionItem || _taskActionItemView == null) return;

            try
            {
                // This is the one handler here that writes program; it holds the save-as file
                // name, trimmed.
                _taskActionItem.program = txActionFileToTextFileNameSaveAs.Text.Trim();
                DisplayActionRow(_taskActionItem, _taskActionItemView);
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        private void txActionFileToTextFileName_TextChanged(object sender, EventArgs e)
        {
            if (_displayTaskActionItem || _taskActionItemView == null) return;

            try
            {
                // The source file name goes into targetCode, trimmed.
                _taskActionItem.targetCode = txActionFileToTextFileName.Text.Trim();
                DisplayActionRow(_taskActionItem, _taskActionItemView);
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        private void txActionFileToTextMatch1_TextChanged(object sender, EventArgs e)
        {
            if (_displayTaskActionItem || _taskActionItemView == null) return;

            try
            {
                // The first match text is trimmed and stored under _TextFileMatch1.
                _taskActionItem.parameters.ValueSet("_TextFileMatch1", txActionFileToTextMatch1.Text.Trim());
                DisplayActionRow(_taskActionItem, _taskActionItemView);
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        private void txActionFileToTextMatch2_TextChanged(object sender, EventArgs e)
        {
            if (_displayTaskActionItem || _taskActionItemView == null) return;

            try
            {
                // The second match text is trimmed and stored under _TextFileMatch2.
                _taskActionItem.parameters.ValueSet("_TextFileMatch2", txActionFileToTextMatch2.Text.Trim());
                DisplayActionRow(_taskActionItem, _taskActionItemView);
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        private void txActionFileToTextTaskNameSaveAs_TextChanged(object sender, EventArgs e)
        {
            if (_displayTaskActionItem || _taskActionItemView == null) return;

            try
            {
                // The task name to save as goes into arguments, trimmed.
                _taskActionItem.arguments = txActionFileToTextTaskNameSaveAs.Text.Trim();
                DisplayActionRow(_taskActionItem, _taskActionItemView);
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        private void txActionFileTo_TextChanged(object sender, EventArgs e)
        {
            if (_displayTaskActionItem || _taskActionItemView == null) return;

            try
            {
                // The destination goes into arguments, trimmed; the source path is kept in
                // targetCode by txActionFile.
                _taskActionItem.arguments = txActionFileTo.Text.Trim();
                DisplayActionRow(_taskActionItem, _taskActionItemView);
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        private void txActionFileWaitChangeSecs_TextChanged(object sender, EventArgs e)
        {
            if (_displayTaskActionItem || _taskActionItemView == null) return;

            try
            {
                // The seconds to wait for change go into other, trimmed, kept as text.
                _taskActionItem.other = txActionFileWaitChangeSecs.Text.Trim();
                DisplayActionRow(_taskActionItem, _taskActionItemView);
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        private void txActionFileWaitMaxSize_TextChanged(object sender, EventArgs e)
        {
            if (_displayTaskActionItem || _taskActionItemView == null) return;

            try
            {
                // The maximum size goes into arguments, trimmed, kept as text.
                _taskActionItem.arguments = txActionFileWaitMaxSize.Text.Trim();
                DisplayActionRow(_taskActionItem, _taskActionItemView);
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        private void txActionFileWaitMaxTimeoutSec_TextChanged(object sender, EventArgs e)
        {
            if (_displayTaskActionItem || _taskActionItemView == null) return;

            try
            {
                // This replaces the whole media string with the timeout text, so any bracketed
                // tokens the media tick boxes added to this action are overwritten.
                _taskActionItem.media = txActionFileWaitMaxTimeoutSec.Text.Trim();
                DisplayActionRow(_taskActionItem, _taskActionItemView);
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        private void txActionFileZipPassword_TextChanged(object sender, EventArgs e)
        {
            if (_displayTaskActionItem || _taskActionItemView == null) return;

            try
            {
                // The zip password for files is trimmed and stored under _FileZipPwd.
                _taskActionItem.parameters.ValueSet("_FileZipPwd", txActionFileZipPassword.Text.Trim());
                DisplayActionRow(_taskActionItem, _taskActionItemView);
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        private void txActionFile_TextChanged(object sender, EventArgs e)
        {
            if (_displayTaskActionItem || _taskActionItemView == null) return;

            try
            {
                // The file path goes into targetCode; txActionFileLookup and the file actions'
                // other boxes write elsewhere.
                _taskActionItem.targetCode = txActionFile.Text.Trim();
                DisplayActionRow(_taskActionItem, _taskActionItemView);
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        private void txActionFolderTo_TextChanged(object sender, EventArgs e)
        {
            if (_displayTaskActionItem || _taskActionItemView == null) return;

            try
            {
                // The destination folder goes into arguments, trimmed, next to the source folder
                // in targetCode.
                _taskActionItem.arguments = txActionFolderTo.Text.Trim();
                DisplayActionRow(_taskActionItem, _taskActionItemView);
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        private void txActionFolderZipPwd_TextChanged(object sender, EventArgs e)
        {
            if (_displayTaskActionItem || _taskActionItemView == null) return;

            try
            {
                // The folder zip password is trimmed and stored under _FolderZipPwd, a key
                // separate from _FileZipPwd.
                _taskActionItem.parameters.ValueSet("_FolderZipPwd", txActionFolderZipPwd.Text.Trim());
                DisplayActionRow(_taskActionItem, _taskActionItemView);
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        private void txActionFolder_TextChanged(object sender, EventArgs e)
        {
            if (_displayTaskActionItem || _taskActionItemView == null) return;

            try
            {
                // The folder path goes into targetCode, trimmed.
                _taskActionItem.targetCode = txActionFolder.Text.Trim();
                DisplayActionRow(_taskActionItem, _taskActionItemView);
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        private void txActionPdfMergeAuthor_TextChanged(object sender, EventArgs e)
        {
            if (_displayTaskActionItem || _taskActionItemView == null) return;

            try
            {
                // The author is trimmed and stored under _PdfMergeAuthor.
                _taskActionItem.parameters.ValueSet("_PdfMergeAuthor", txActionPdfMergeAuthor.Text.Trim());
                DisplayActionRow(_taskActionItem, _taskActionItemView);
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        private void txActionPdfMergeFileList_TextChanged(object sender, EventArgs e)
        {
            if (_displayTaskActionItem || _taskActionItemView == null) return;

            try
            {
                // The list of files to merge is stored untrimmed in arguments, keeping one entry
                // per line as typed.
                _taskActionItem.arguments = txActionPdfMergeFileList.Text;
                DisplayActionRow(_taskActionItem, _taskActionItemView);
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        private void txActionPdfMergeFooter_TextChanged(object sender, EventArgs e)
        {
            if (_displayTaskActionItem || _taskActionItemView == null) return;

            try
            {
                // The footer is trimmed and stored under _PdfMergeFooter.
                _taskActionItem.parameters.ValueSet("_PdfMergeFooter", txActionPdfMergeFooter.Text.Trim());
                DisplayActionRow(_taskActionItem, _taskActionItemView);
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        private void txActionPdfMergePassword_TextChanged(object sender, EventArgs e)
        {
            if (_displayTaskActionItem || _taskActionItemView == null) return;

            try
            {
                // The PDF password is trimmed and stored under _PdfMergeUserPwd.
                _taskActionItem.parameters.ValueSet("_PdfMergeUserPwd", txActionPdfMergePassword.Text.Trim());
                DisplayActionRow(_taskActionItem, _taskActionItemView);
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        private void txActionPdfMergeSaveAs_TextChanged(object sender, EventArgs e)
        {
            if (_displayTaskActionItem || _taskActionItemView == null) return;

            try
            {
                // The merged file's name goes into targetCode, trimmed.
                _taskActionItem.targetCode = txActionPdfMergeSaveAs.Text.Trim();
                DisplayActionRow(_taskActionItem, _taskActionItemView);
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        private void txActionPdfMergeSubject_TextChanged(object sender, EventArgs e)
        {
            if (_displayTaskActionItem || _taskActionItemView == null) return;

            try
            {
                // The subject is trimmed and stored under _PdfMergeSubject.
                _taskActionItem.parameters.ValueSet("_PdfMergeSubject", txActionPdfMergeSubject.Text.Trim());
                DisplayActionRow(_taskActionItem, _taskActionItemView);
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        private void txActionPdfMergeTitle_TextChanged(object sender, EventArgs e)
        {
            if (_displayTaskActionItem || _taskActionItemView == null) return;

            try
            {
                // The title is trimmed and stored under _PdfMergeTitle.
                _taskActionItem.parameters.ValueSet("_PdfMergeTitle", txActionPdfMergeTitle.Text.Trim());
                DisplayActionRow(_taskActionItem, _taskActionItemView);
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        private void txActionProcessModuleCode_TextChanged(object sender, EventArgs e)
        {
            if (_displayTaskActionItem || _taskActionItemView == null) return;

            try
            {
                // The module code is trimmed and stored under _ProcessModuleCode.
                _taskActionItem.parameters.ValueSet("_ProcessModuleCode", txActionProcessModuleCode.Text.Trim());
                DisplayActionRow(_taskActionItem, _taskActionItemView);
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        private void txActionProcessParams_TextChanged(object sender, EventArgs e)
        {
            if (_displayTaskActionItem || _taskActionItemView == null) return;

            try
            {
                // Process parameters are stored untrimmed in arguments.
                _taskActionItem.arguments = txActionProcessParams.Text;
                DisplayActionRow(_taskActionItem, _taskActionItemView);
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        private void txActionProcessProcessCode_TextChanged(object sender, EventArgs e)
        {
            if (_displayTaskActionItem || _taskActionItemView == null) return;

            try
            {
                // The process code is trimmed and stored under _ProcessProcessCode.
                _taskActionItem.parameters.ValueSet("_ProcessProcessCode", txActionProcessProcessCode.Text.Trim());
                DisplayActionRow(_taskActionItem, _taskActionItemView);
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        private void txActionProcessProductCode_TextChanged(object sender, EventArgs e)
        {
            if (_displayTaskActionItem || _taskActionItemView == null) return;

            try
            {
                // The product code goes into targetCode, unlike the module and process codes,
                // which are parameters.
                _taskActionItem.targetCode = txActionProcessProductCode.Text.Trim();
                DisplayActionRow(_taskActionItem, _taskActionItemView);
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        private void txActionProcessStatusFile_TextChanged(object sender, EventArgs e)
        {
            if (_displayTaskActionItem || _taskActionItemView == null) return;

            try
            {
                // The status file is trimmed and stored under _ProcessFileStatus.
                _taskActionItem.parameters.ValueSet("_ProcessFileStatus", txActionProcessStatusFile.Text.Trim());
                DisplayActionRow(_taskActionItem, _taskActionItemView);
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        private void txActionPublisherCacheCode_TextChanged(object sender, EventArgs e)
        {
            if (_displayTaskActionItem || _taskActionItemView == null) return;

            try
            {
                // The cache code goes into targetCode, trimmed.
                _taskActionItem.targetCode = txActionPublisherCacheCode.Text.Trim();
                DisplayActionRow(_taskActionItem, _taskActionItemView);
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        private void txActionPublisherCacheParams_TextChanged(object sender, EventArgs e)
        {
            if (_displayTaskActionItem || _taskActionItemView == null) return;

            try
            {
                // Cache parameters are stored untrimmed in arguments.
                _taskActionItem.arguments = txActionPublisherCacheParams.Text;
                DisplayActionRow(_taskActionItem, _taskActionItemView);
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        private void txActionPublisherCacheTimeoutSec_TextChanged(object sender, EventArgs e)
        {
            if (_displayTaskActionItem || _taskActionItemView == null) return;

            try
            {
                // The cache timeout goes into other as trimmed text, the same field the file-wait
                // seconds use.
                _taskActionItem.other = txActionPublisherCacheTimeoutSec.Text.Trim();
                DisplayActionRow(_taskActionItem, _taskActionItemView);
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        private void txActionPublisherQueryParams_TextChanged(object sender, EventArgs e)
        {
            if (_displayTaskActionItem || _taskActionItemView == null) return;

            try
            {
                // Report query parameters are stored untrimmed in arguments.
                _taskActionItem.arguments = txActionPublisherQueryParams.Text;
                DisplayActionRow(_taskActionItem, _taskActionItemView);
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        private void txActionPublisherReportCode_TextChanged(object sender, EventArgs e)
        {
            if (_displayTaskActionItem || _taskActionItemView == null) return;

            try
            {
                // The report code goes into targetCode, trimmed.
                _taskActionItem.targetCode = txActionPublisherReportCode.Text.Trim();
                DisplayActionRow(_taskActionItem, _taskActionItemView);
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        private void txActionPublisherSaveAsCSV_TextChanged(object sender, EventArgs e)
        {
            if (_displayTaskActionItem || _taskActionItemView == null) return;

            try
            {
                // The CSV save-as name is trimmed and stored under _PublisherSaveAsCSV.
                _taskActionItem.parameters.ValueSet("_PublisherSaveAsCSV", txActionPublisherSaveAsCSV.Text.Trim());
                DisplayActionRow(_taskActionItem, _taskActionItemView);
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        private void txActionPublisherSaveAsExcelSheetName_TextChanged(object sender, EventArgs e)
        {
            if (_displayTaskActionItem || _taskActionItemView == null) return;

            try
            {
                // The sheet name for the saved workbook is trimmed and stored under
                // _PublisherSaveAsExcelSheetName.
                _taskActionItem.parameters.ValueSet("_PublisherSaveAsExcelSheetName", txActionPublisherSaveAsExcelSheetName.Text.Trim());
                DisplayActionRow(_taskActionItem, _taskActionItemView);
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        private void txActionPublisherSaveAsExcel_TextChanged(object sender, EventArgs e)
        {
            if (_displayTaskActionItem || _taskActionItemView == null) return;

            try
            {
                // The Excel save-as name is trimmed and stored under _PublisherSaveAsExcel.
                _taskActionItem.parameters.ValueSet("_PublisherSaveAsExcel", txActionPublisherSaveAsExcel.Text.Trim());
                DisplayActionRow(_taskActionItem, _taskActionItemView);
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        private void txActionPublisherSaveAsHTML_TextChanged(object sender, EventArgs e)
        {
            if (_displayTaskActionItem || _taskActionItemView == null) return;

            try
            {
                // The HTML save-as name is trimmed and stored under _PublisherSaveAsHTML.
                _taskActionItem.parameters.ValueSet("_PublisherSaveAsHTML", txActionPublisherSaveAsHTML.Text.Trim());
                DisplayActionRow(_taskActionItem, _taskActionItemView);
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        private void txActionPublisherSaveAsPDF_TextChanged(object sender, EventArgs e)
        {
            if (_displayTaskActionItem || _taskActionItemView == null) return;

            try
            {
                // The PDF save-as name is trimmed and stored under _PublisherSaveAsPDF.
                _taskActionItem.parameters.ValueSet("_PublisherSaveAsPDF", txActionPublisherSaveAsPDF.Text.Trim());
                DisplayActionRow(_taskActionItem, _taskActionItemView);
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        private void txActionPublisherSaveAsWord_TextChanged(object sender, EventArgs e)
        {
            if (_displayTaskActionItem || _taskActionItemView == null) return;

            try
            {
                // The Word save-as name is trimmed and stored under _PublisherSaveAsWord.
                _taskActionItem.parameters.ValueSet("_PublisherSaveAsWord", txActionPublisherSaveAsWord.Text.Trim());
                DisplayActionRow(_taskActionItem, _taskActionItemView);
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        private void txActionQueryQueryCsvFile_TextChanged(object sender, EventArgs e)
        {
            if (_displayTaskActionItem || _taskActionItemView == null) return;

            try
            {
                // The CSV output file is trimmed and stored under _QueryCsvFile. Whether a CSV is
                // written is decided separately by the [CSV] token in media.
                _taskActionItem.parameters.ValueSet("_QueryCsvFile", txActionQueryQueryCsvFile.Text.Trim());
                DisplayActionRow(_taskActionItem, _taskActionItemView);
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        private void txActionQueryQueryHtmlFile_TextChanged(object sender, EventArgs e)
        {
            if (_displayTaskActionItem || _taskActionItemView == null) return;

            try
            {
                // The HTML output file is trimmed and stored under _QueryHtmlFile, apart from the
                // [HTML] media token.
                _taskActionItem.parameters.ValueSet("_QueryHtmlFile", txActionQueryQueryHtmlFile.Text.Trim());
                DisplayActionRow(_taskActionItem, _taskActionItemView);
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        private void txActionQueryQueryJSONFile_TextChanged(object sender, EventArgs e)
        {
            if (_displayTaskActionItem || _taskActionItemView == null) return;

            try
            {
                // The JSON output file is stored under _QueryJsonFile, a key whose casing differs
                // from the control's name.
                _taskActionItem.parameters.ValueSet("_QueryJsonFile", txActionQueryQueryJSONFile.Text.Trim());
                DisplayActionRow(_taskActionItem, _taskActionItemView);
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        private void txActionQueryQueryParams_TextChanged(object sender, EventArgs e)
        {
            if (_displayTaskActionItem || _taskActionItemView == null) return;

            try
            {
                // Query parameters are stored untrimmed in arguments.
                _taskActionItem.arguments = txActionQueryQueryParams.Text;
                DisplayActionRow(_taskActionItem, _taskActionItemView);
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        private void txActionQueryQueryXmlFile_TextChanged(object sender, EventArgs e)
        {
            if (_displayTaskActionItem || _taskActionItemView == null) return;

            try
            {
                // The XML output file is trimmed and stored under _QueryXmlFile.
                _taskActionItem.parameters.ValueSet("_QueryXmlFile", txActionQueryQueryXmlFile.Text.Trim());
                DisplayActionRow(_taskActionItem, _taskActionItemView);
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        private void txActionSellarenlisedQueryTableCode_TextChanged(object sender, EventArgs e)
        {
            if (_displayTaskActionItem || _taskActionItemView == null) return;

            try
            {
                // The table code goes into targetCode, trimmed.
                _taskActionItem.targetCode = txActionSellarenlisedQueryTableCode.Text.Trim();
                DisplayActionRow(_taskActionItem, _taskActionItemView);
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        private void txActionSellarenlisedQueryTableModeDeleteDataCriteria_TextChanged(object sender, EventArgs e)
        {
            if (_displayTaskActionItem || _taskActionItemView == null) return;

            try
            {
                // The delete criteria are stored untrimmed under _MQTableDeleteCriteria, so
                // multi-line criteria keep their layout.
                _taskActionItem.parameters.ValueSet("_MQTableDeleteCriteria", txActionSellarenlisedQueryTableModeDeleteDataCriteria.Text);
                DisplayActionRow(_taskActionItem, _taskActionItemView);
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        private void txActionSellarenlisedQueryTableModeOutputOverride_TextChanged(object sender, EventArgs e)
        {
            if (_displayTaskActionItem || _taskActionItemView == null) return;

            try
            {
                // The output override is stored untrimmed under _MQTableOutputOverride.
                _taskActionItem.parameters.ValueSet("_MQTableOutputOverride", txActionSellarenlisedQueryTableModeOutputOverride.Text);
                DisplayActionRow(_taskActionItem, _taskActionItemView);
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        private void txActionSellarenlisedQueryTableModeUpdateOptionsQuery_TextChanged(object sender, EventArgs e)
        {
            if (_displayTaskActionItem || _taskActionItemView == null) return;

            try
            {
                // The update options query goes into other, untrimmed; the other users of other
                // trim their text.
                _taskActionItem.other = txActionSellarenlisedQueryTableModeUpdateOptionsQuery.Text;
                DisplayActionRow(_taskActionItem, _taskActionItemView);
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        private void txActionTaskCode_TextChanged(object sender, EventArgs e)
        {
            if (_displayTaskActionItem || _taskActionItemView == null) return;

            try
            {
                // The code of the task to run goes into targetCode, trimmed.
                _taskActionItem.targetCode = txActionTaskCode.Text.Trim();
                DisplayActionRow(_taskActionItem, _taskActionItemView);
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        private void txActionTaskParameters_TextChanged(object sender, EventArgs e)
        {
            if (_displayTaskActionItem || _taskActionItemView == null) return;

            try
            {
                // Task parameters are stored untrimmed in arguments.
                _taskActionItem.arguments = txActionTaskParameters.Text;
                DisplayActionRow(_taskActionItem, _taskActionItemView);
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        private void txActionWordBookmarks_TextChanged(object sender, EventArgs e)
        {
            if (_displayTaskActionItem || _taskActionItemView == null) return;

            try
            {
                // Bookmarks are stored untrimmed in arguments.
                _taskActionItem.arguments = txActionWordBookmarks.Text;
                DisplayActionRow(_taskActionItem, _taskActionItemView);
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        private void txActionWordFile_TextChanged(object sender, EventArgs e)
        {
            if (_displayTaskActionItem || _taskActionItemView == null) return;

            try
            {
                // The Word file path goes into targetCode, trimmed.
                _taskActionItem.targetCode = txActionWordFile.Text.Trim();
                DisplayActionRow(_taskActionItem, _taskActionItemView);
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        private void txActionWordToHTML_TextChanged(object sender, EventArgs e)
        {
            if (_displayTaskActionItem || _taskActionItemView == null) return;

            try
            {
                // The HTML save-as name is trimmed and stored under _WordSaveAsHTML.
                _taskActionItem.parameters.ValueSet("_WordSaveAsHTML", txActionWordToHTML.Text.Trim());
                DisplayActionRow(_taskActionItem, _taskActionItemView);
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        private void txActionWordToPDF_TextChanged(object sender, EventArgs e)
        {
            if (_displayTaskActionItem || _taskActionItemView == null) return;

            try
            {
                // The PDF save-as name is trimmed and stored under _WordSaveAsPDF.
                _taskActionItem.parameters.ValueSet("_WordSaveAsPDF", txActionWordToPDF.Text.Trim());
                DisplayActionRow(_taskActionItem, _taskActionItemView);
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        private void txActionWordToWord_TextChanged(object sender, EventArgs e)
        {
            if (_displayTaskActionItem || _taskActionItemView == null) return;

            try
            {
                // The Word save-as name is trimmed and stored under _WordSaveAsWord.
                _taskActionItem.parameters.ValueSet("_WordSaveAsWord", txActionWordToWord.Text.Trim());
                DisplayActionRow(_taskActionItem, _taskActionItemView);
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        private void txActionWritebackFileExcelDriver_TextChanged(object sender, EventArgs e)
        {
            if (_displayTaskActionItem || _taskActionItemView == null) return;

            try
            {
                // The driver text is trimmed and stored under _WritebackExcelFileDriver.
                _taskActionItem.parameters.ValueSet("_WritebackExcelFileDriver", txActionWritebackFileExcelDriver.Text.Trim());
                DisplayActionRow(_taskActionItem, _taskActionItemView);
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        private void txActionWritebackFileExcelOffset_TextChanged(object sender, EventArgs e)
        {
            if (_displayTaskActionItem || _taskActionItemView == null) return;

            try
            {
                // The cell offset is kept as trimmed text under _WritebackExcelFileCellOffset.
                _taskActionItem.parameters.ValueSet("_WritebackExcelFileCellOffset", txActionWritebackFileExcelOffset.Text.Trim());
                DisplayActionRow(_taskActionItem, _taskActionItemView);
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        private void txActionWritebackFileExcelSheetName_TextChanged(object sender, EventArgs e)
        {
            if (_displayTaskActionItem || _taskActionItemView == null) return;

            try
            {
                // The sheet name is trimmed and stored under _WritebackExcelFileSheetName.
                _taskActionItem.parameters.ValueSet("_WritebackExcelFileSheetName", txActionWritebackFileExcelSheetName.Text.Trim());
                DisplayActionRow(_taskActionItem, _taskActionItemView);
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        private void txActionWritebackFileExcel_TextChanged(object sender, EventArgs e)
        {
            if (_displayTaskActionItem || _taskActionItemView == null) return;

            try
            {
                // The Excel writeback file is a parameter, _WritebackExcelFile, not targetCode,
                // which holds the plain writeback file.
                _taskActionItem.parameters.ValueSet("_WritebackExcelFile", txActionWritebackFileExcel.Text.Trim());
                DisplayActionRow(_taskActionItem, _taskActionItemView);
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        private void txActionWritebackFileStatus_TextChanged(object sender, EventArgs e)
        {
            if (_displayTaskActionItem || _taskActionItemView == null) return;

            try
            {
                // The status file is trimmed and stored under _WritebackFileStatus.
                _taskActionItem.parameters.ValueSet("_WritebackFileStatus", txActionWritebackFileStatus.Text.Trim());
                DisplayActionRow(_taskActionItem, _taskActionItemView);
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        private void txActionWritebackFile_TextChanged(object sender, EventArgs e)
        {
            if (_displayTaskActionItem || _taskActionItemView == null) return;

            try
            {
                // The writeback file goes into targetCode, trimmed.
                _taskActionItem.targetCode = txActionWritebackFile.Text.Trim();
                DisplayActionRow(_taskActionItem, _taskActionItemView);
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        private void txActionWritebackProductCode_TextChanged(object sender, EventArgs e)
        {
            if (_displayTaskActionItem || _taskActionItemView == null) return;

            try
            {
                // The product code for writeback is a parameter, _WritebackProductCode, unlike the
                // process product code, which uses targetCode.
                _taskActionItem.parameters.ValueSet("_WritebackProductCode", txActionWritebackProductCode.Text.Trim());
                DisplayActionRow(_taskActionItem, _taskActionItemView);
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        private void txActionWritebackQueryParams_TextChanged(object sender, EventArgs e)
        {
            if (_displayTaskActionItem || _taskActionItemView == null) return;

            try
            {
                // Writeback query parameters are stored untrimmed under _WritebackQueryParams.
                _taskActionItem.parameters.ValueSet("_WritebackQueryParams", txActionWritebackQueryParams.Text);
                DisplayActionRow(_taskActionItem, _taskActionItemView);
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        private void txActionWritebackSuperField_TextChanged(object sender, EventArgs e)
        {
            if (_displayTaskActionItem || _taskActionItemView == null) return;

            try
            {
                // The super field is trimmed and stored under _WritebackSuperField.
                _taskActionItem.parameters.ValueSet("_WritebackSuperField", txActionWritebackSuperField.Text.Trim());
                DisplayActionRow(_taskActionItem, _taskActionItemView);
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        private void txActionWritebackTableCode_TextChanged(object sender, EventArgs e)
        {
            if (_displayTaskActionItem || _taskActionItemView == null) return;

            try
            {
                // The table code is trimmed and stored under _WritebackTableCode.
                _taskActionItem.parameters.ValueSet("_WritebackTableCode", txActionWritebackTableCode.Text.Trim());
                DisplayActionRow(_taskActionItem, _taskActionItemView);
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        // ---- The action list and the fields every action has ----

        private void lvActions_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                // With nothing selected, both fields are cleared, which makes every detail handler
                // return early until a row is picked.
                if (lvActions.SelectedItems.Count == 0)
                {
                    _taskActionItem = null;
                    _taskActionItemView = null;
                }
                else
                {
                    // Only the first selected row is used if several are selected.
                    _taskActionItemView = lvActions.SelectedItems[0];
                    // The row's Tag holds the action itself, so edits made through _taskActionItem
                    // change the item in _taskItem.actions directly.
                    _taskActionItem = _taskActionItemView.Tag as TaskActionItem;
                }
                // DisplayActionDetail runs for an empty selection too, after both fields are null.
                DisplayActionDetail();
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        /// <summary>
        /// Rebuilds the action rows from the task, selecting the given action.
        /// </summary>
        private void DisplayActionList(TaskActionItem select)
        {
            // BeginUpdate holds redrawing while every row is rebuilt, and the finally block always
            // releases it, even if a row fails.
            lvActions.BeginUpdate();
            try
            {
                // Rows are rebuilt from _taskItem.actions in list order, so the list always shows
                // the task's current order.
                lvActions.Items.Clear();
                foreach (TaskActionItem item in _taskItem.actions.items)
                {
                    ListViewItem view = new ListViewItem();
                    DisplayActionRow(item, view);
                    lvActions.Items.Add(view);
                    // The row is chosen by ==, so passing null selects no row.
                    if (item == select) view.Selected = true;
                }
            }
            finally
            {
                lvActions.EndUpdate();
            }
        }

        private void btActionNew_Click(object sender, EventArgs e)
        {
            try
            {
                // New actions are numbered after the ones already there: A1, A2, ...
                int n = _taskItem.actions.items.Count + 1;
                while (_taskItem.actions.items.Exists(x => x.code.Equals("A" + n, StringComparison.OrdinalIgnoreCase))) n++;
                // The start value is the count plus one, raised past any code already taken: with
                // actions A1, A2 and A4 the count gives 4, A4 exists, so the new action is A5. The
                // check ignores case.
                TaskActionItem item = new TaskActionItem("A" + n, "");
                // The action is added at the end, and rebuilding the list selects it.
                _taskItem.actions.items.Add(item);
                DisplayActionList(item);
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        private void btActionCopy_Click(object sender, EventArgs e)
        {
            try
            {
                if (_taskActionItem == null) return;
                // The copy is placed right after the original, so A1 copied gives A1_Copy just
                // below A1.
                TaskActionItem item = _taskActionItem.Clone();
                item.code = _taskActionItem.code + "_Copy";
                _taskItem.actions.items.Insert(_taskItem.actions.items.IndexOf(_taskActionItem) + 1, item);
                DisplayActionList(item);
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        private void btActionDelete_Click(object sender, EventArgs e)
        {
            try
            {
                if (_taskActionItem == null) return;
                // The prompt appends the action code to the confirm text. Any answer but OK leaves
                // the task unchanged.
                if (MessageBox.Show(LanguageTextGet("ConfirmDelete") + " " + _taskActionItem.code, Text, MessageBoxButtons.OKCancel, MessageBoxIcon.Question) != DialogResult.OK) return;
                // After removal the selection fields are cleared first, so the handlers see no
                // action while the list and detail are redrawn.
                _taskItem.actions.items.Remove(_taskActionItem);
                _taskActionItem = null;
                _taskActionItemView = null;
                // Rebuilding with null leaves no row selected.
                DisplayActionList(null);
                // DisplayActionDetail then runs with no action, emptying the detail for the
                // removed one.
                DisplayActionDetail();
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        private void btActionMoveUp_Click(object sender, EventArgs e)
        {
            if (_taskActionItem == null) return;
            // After the move, the list is rebuilt with the same action selected, so the selection
            // follows it to its new place.
            _taskItem.actions.MoveUp(_taskActionItem);
            DisplayActionList(_taskActionItem);
        }

        private void btActionMoveDown_Click(object sender, EventArgs e)
        {
            if (_taskActionItem == null) return;
            // Same as moving up: the rebuilt list keeps the moved action selected.
            _taskItem.actions.MoveDown(_taskActionItem);
            DisplayActionList(_taskActionItem);
        }

        private void txActionCode_TextChanged(object sender, EventArgs e)
        {
            // The common fields use the same guard as the detail handlers but have no try/catch of
            // their own.
            if (_displayTaskActionItem || _taskActionItemView == null) return;
            // The code is trimmed; nothing here checks it against the other actions' codes.
            _taskActionItem.code = txActionCode.Text.Trim();
            DisplayActionRow(_taskActionItem, _taskActionItemView);
        }

        private void txActionDescription_TextChanged(object sender, EventArgs e)
        {
            if (_displayTaskActionItem || _taskActionItemView == null) return;
            // The description is trimmed and written straight to the action, and the row is
            // redrawn.
            _taskActionItem.description = txActionDescription.Text.Trim();
            DisplayActionRow(_taskActionItem, _taskActionItemView);
        }

        private void txActionConditional_TextChanged(object sender, EventArgs e)
        {
            if (_displayTaskActionItem || _taskActionItemView == null) return;
            // The condition text is trimmed and stored in conditional.
            _taskActionItem.conditional = txActionConditional.Text.Trim();
            DisplayActionRow(_taskActionItem, _taskActionItemView);
        }

        private void txActionConditional_SelectedIndexChanged(object sender, EventArgs e)
        {
            // A pick from the list runs the text handler, so typed and picked conditions are
            // stored the same way.
            txActionConditional_TextChanged(sender, e);
        }

        private void ckActionEnabled_CheckedChanged(object sender, EventArgs e)
        {
            if (_displayTaskActionItem || _taskActionItemView == null) return;
            // enabled is a bool on the action, taken straight from the tick box.
            _taskActionItem.enabled = ckActionEnabled.Checked;
            DisplayActionRow(_taskActionItem, _taskActionItemView);
        }

        private void ckActionIgnoreErrors_CheckedChanged(object sender, EventArgs e)
        {
            if (_displayTaskActionItem || _taskActionItemView == null) return;
            // ignoreErrors is a bool on the action, taken straight from the tick box.
            _taskActionItem.ignoreErrors = ckActionIgnoreErrors.Checked;
            DisplayActionRow(_taskActionItem, _taskActionItemView);
        }

        private void ckActionRetry_CheckedChanged(object sender, EventArgs e)
        {
            if (_displayTaskActionItem || _taskActionItemView == null) return;
            // The tick box stands for "retry": a ticked box keeps a retry count of at least one.
            _taskActionItem.retry = ckActionRetry.Checked ? Math.Max(_taskActionItem.retry, 1) : 0;
            // With retry 3, ticking keeps 3; unticking sets 0, and ticking again gives 1, so the
            // earlier count is not restored.
            DisplayActionRow(_taskActionItem, _taskActionItemView);
        }

        /// <summary>
        /// The label of an action type: its member name split into words ("FileCopy" gives
        /// "File Copy"), which TaskActionItem.TypeSet reads back.
        /// </summary>
        private string DisplayActionTypeGetLabel(string type)
        {
            // A throwaway action is used only to read its TypeEnum for the given type string; a
            // null type is read as an empty string.
            TaskActionItem item = new TaskActionItem();
            item.type = type ?? "";
            string name = item.TypeEnum.ToString();
            // A space is put between a lower-case letter and the upper-case letter after it:
            // PdfMerge gives "Pdf Merge", OfficeAsService gives "Office As Service", and FTP stays
            // "FTP" because it has no lower-to-upper step.
            return System.Text.RegularExpressions.Regex.Replace(name, "(?<=[a-z])(?=[A-Z])", " ");
        }

        /// <summary>
        /// Shows the detail page of the current action's type, or the page named by pageName.
        /// </summary>
        private void DisplayActionTabPage(string pageName)
        {
            TabPage page = null;
            // A page name given by the caller takes priority over the action's type.
            if (pageName != null && pageName.Length > 0)
            {
                // The name match ignores case, and the loop does not stop at a match, so the last
                // page with that name wins.
                foreach (TabPage p in tabActionDetails.TabPages)
                    if (p.Name.Equals(pageName, StringComparison.OrdinalIgnoreCase)) page = p;
            }
            else if (_taskActionItem != null)
            {
                // Several types share one page: all the File types go to tabActionFiles, the
                // Folder types to tabActionFolder, and both SellarenlisedQuery types to
                // tabActionSellarenlisedQuery. A type not listed leaves page null.
                switch (_taskActionItem.TypeEnum)
                {
                    case TaskActionItem.Type.PublisherSaveAs: page = tabActionPublisher; break;
                    case TaskActionItem.Type.PublisherCache: page = tabActionPublisherCache; break;
                    case TaskActionItem.Type.Query: page = tabActionQuery; break;
                    case TaskActionItem.Type.QueryCombinations: page = tabActionQueryCombinations; break;
                    case TaskActionItem.Type.SellarenlisedQueryDatabase: page = tabActionSellarenlisedQuery; break;
                    case TaskActionItem.Type.SellarenlisedQueryTable: page = tabActionSellarenlisedQuery; break;
                    case TaskActionItem.Type.Email: page = tabActionEmail; break;
                    case TaskActionItem.Type.Writeback: page = tabActionWriteback; break;
                    case TaskActionItem.Type.LogMessage: page = tabActionLogMessage; break;
                    case TaskActionItem.Type.Task: page = tabActionTask; break;
                    case TaskActionItem.Type.Process: page = tabActionProcess; break;
                    case TaskActionItem.Type.FileCopy: page = tabActionFiles; break;
                    case TaskActionItem.Type.FileExists: page = tabActionFiles; break;
                    case TaskActionItem.Type.FileDelete: page = tabActionFiles; break;
                    case TaskActionItem.Type.FileRename: page = tabActionFiles; break;
                    case TaskActionItem.Type.FileMove: page = tabActionFiles; break;
                    case TaskActionItem.Type.FileWait: page = tabActionFiles; break;
                    case TaskActionItem.Type.FileZip: page = tabActionFiles; break;
                    case TaskActionItem.Type.FileUnZip: page = tabActionFiles; break;
                    case TaskActionItem.Type.FolderCreate: page = tabActionFolder; break;
                    case TaskActionItem.Type.FolderCopy: page = tabActionFolder; break;
                    case TaskActionItem.Type.FolderDelete: page = tabActionFolder; break;
                    case TaskActionItem.Type.FolderZip: page = tabActionFolder; break;
                    case TaskActionItem.Type.FolderUnZip: page = tabActionFolder; break;
                    case TaskActionItem.Type.PdfMerge: page = tabActionPdfMerge; break;
                    case TaskActionItem.Type.Backup: page = tabActionBackup; break;
                    case TaskActionItem.Type.ExcelSaveAs: page = tabActionExcel; break;
                    case TaskActionItem.Type.WordSaveAs: page = tabActionWord; break;
                    case TaskActionItem.Type.OfficeAsService: page = tabActionOfficeAsService; break;
                    case TaskActionItem.Type.WebPageSaveAs: page = tabActionWebPage; break;
                    case TaskActionItem.Type.SQL: page = tabActionSQL; break;
                    case TaskActionItem.Type.JavaScript: page = tabActionJavaScript; break;
                    case TaskActionItem.Type.NodeJs: page = tabActionNodeJs; break;
                    case TaskActionItem.Type.PowerShell: page = tabActionPowerShell; break;
                    case TaskActionItem.Type.CommandLine: page = tabActionCommandLine; break;
                    case TaskActionItem.Type.FTP: page = tabActionFTP; break;
                    case TaskActionItem.Type.WebHooks: page = tabActionWebHooks; break;
                    case TaskActionItem.Type.Wait: page = tabActionWait; break;
                    case TaskActionItem.Type.GotoAction: page = tabActionGoto; break;
                    case TaskActionItem.Type.MqttServer: page = tabActionMqttServer; break;
                    case TaskActionItem.Type.MqttClient: page = tabActionMqttClient; break;
                    case TaskActionItem.Type.Exit: page = tabActionExit; break;
                    case TaskActionItem.Type.MicrosoftTeams: page = tabActionMicrosoftTeams; break;
                    case TaskActionItem.Type.OCR: page = tabActionOCR; break;
                    case TaskActionItem.Type.FileToText: page = tabActionFileToText; break;
                    case TaskActionItem.Type.UserSync: page = tabActionUserSync; break;
                }
            }
            // A page that is not currently in TabPages is not selected, and with no page the
            // selected tab stays as it was.
            if (page != null && tabActionDetails.TabPages.Contains(page))
                tabActionDetails.SelectedTab = page;
        }

        /// <summary>
        /// Empties every detail control, so nothing of the previously shown action stays.
        /// </summary>
        private void DisplayActionClear()
        {
            // The previous flag value is saved and restored in finally, so a clear called from
            // inside another display pass leaves that pass's flag set.
            bool display = _displayTaskActionItem;
            // While the flag is true, the change handlers return early, so blanking the controls
            // does not write empty values into the action.
            _displayTaskActionItem = true;
            try
            {
                // The recursive pass covers only controls inside tabActionDetails.
                DisplayActionClear(tabActionDetails);
                // The code, description, conditional and on-error fields are cleared by name,
                // apart from the recursive pass.
                txActionCode.Text = "";
                txActionDescription.Text = "";
                txActionConditional.Text = "";
                txActionOnError.Text = "";
            }
            finally
            {
                _displayTaskActionItem = display;
            }
        }

        private void DisplayActionClear(Control parent)
        {
            // Every child is visited, and containers are walked into after their own check.
            foreach (Control c in parent.Controls)
            {
                // Only TextBox, ComboBox and CheckBox controls, and types derived from them, are
                // reset; other controls, such as RadioButton, keep their state.
                if (c is TextBox) ((TextBox)c).Text = "";
                else if (c is ComboBox) ((ComboBox)c).Text = "";
                else if (c is CheckBox) ((CheckBox)c).Checked = false;
                // Recursion reaches controls on every tab page and in nested panels or group
                // boxes.
                if (c.HasChildren) DisplayActionClear(c);
            }
        }

        // ---- Reference lookups: each puts a placeholder into the field beside its button ----

        private void btActionCommandLineArgumentsLookup_Click(object sender, EventArgs e)
        {
            // The field's current text is passed in by ref. Only when ReferenceValueLookup returns
            // true is the result written back, and that write fires the field's TextChanged
            // handler, which stores it in the action.
            String referenceValue = txActionCommandLineArguments.Text;
            if (ReferenceValueLookup(false, ref referenceValue))
                txActionCommandLineArguments.Text = referenceValue;
        }

        private void btActionCommandLineProgramLookup_Click(object sender, EventArgs e)
        {
            // A confirmed lookup updates the program box, and its handler then sets targetCode.
            String referenceValue = txActionCommandLineProgram.Text;
            if (ReferenceValueLookup(false, ref referenceValue))
                txActionCommandLineProgram.Text = referenceValue;
        }

        private void btActionCommandLineStartInLookup_Click(object sender, EventArgs e)
        {
            // A confirmed lookup updates the start-in box, and its handler then writes
            // _CmdLineStartIn.
            String referenceValue = txActionCommandLineStartIn.Text;
            if (ReferenceValueLookup(false, ref referenceValue))
                txActionCommandLineStartIn.Text = referenceValue;
        }

        private void btActionEmailAttachmentsLookup_Click(object sender, EventArgs e)
        {
            // A confirmed lookup replaces the attachment text, which its handler stores untrimmed.
            String referenceValue = txActionEmailAttachments.Text;
            if (ReferenceValueLookup(false, ref referenceValue))
                txActionEmailAttachments.Text = referenceValue;
        }

        private void btActionEmailCCLookup_Click(object sender, EventArgs e)
        {
            // A confirmed lookup replaces the CC text, which is then stored in _EmailCC.
            String referenceValue = txActionEmailCC.Text;
            if (ReferenceValueLookup(false, ref referenceValue))
                txActionEmailCC.Text = referenceValue;
        }

        private void btActionEmailFromLookup_Click(object sender, EventArgs e)
        {
            // A confirmed lookup replaces the sender text, which is then stored in _EmailFrom.
            String referenceValue = txActionEmailFrom.Text;
            if (ReferenceValueLookup(false, ref referenceValue))
                txActionEmailFrom.Text = referenceValue;
        }

        private void btActionEmailMessageFileLookup_Click(object sender, EventArgs e)
        {
            // This button and btActionEmailMessageLookup both edit txActionEmailMessage.
            String referenceValue = txActionEmailMessage.Text;
            if (ReferenceValueLookup(false, ref referenceValue))
                txActionEmailMessage.Text = referenceValue;
        }

        private void btActionEmailMessageLookup_Click(object sender, EventArgs e)
        {
            // Same target as the message-file lookup: the message body box.
            String referenceValue = txActionEmailMessage.Text;
            if (ReferenceValueLookup(false, ref referenceValue))
                txActionEmailMessage.Text = referenceValue;
        }

        private void btActionEmailPriorityLookup_Click(object sender, EventArgs e)
        {
            // A confirmed lookup replaces the priority text stored in _EmailPriority.
            String referenceValue = txActionEmailPriority.Text;
            if (ReferenceValueLookup(false, ref referenceValue))
                txActionEmailPriority.Text = referenceValue;
        }

        private void btActionEmailSubjectLookup_Click(object sender, EventArgs e)
        {
            // A confirmed lookup replaces the subject, which its handler writes to arguments.
            String referenceValue = txActionEmailSubject.Text;
            if (ReferenceValueLookup(false, ref referenceValue))
                txActionEmailSubject.Text = referenceValue;
        }

        private void btActionExcelFileLookup2_Click(object sender, EventArgs e)
        {
            // This button and btActionExcelFileLookup both edit txActionExcelFile.
            String referenceValue = txActionExcelFile.Text;
            if (ReferenceValueLookup(false, ref referenceValue))
                txActionExcelFile.Text = referenceValue;
        }

        private void btActionExcelFileLookup_Click(object sender, EventArgs e)
        {
            // A confirmed lookup replaces the workbook path kept in targetCode.
            String referenceValue = txActionExcelFile.Text;
            if (ReferenceValueLookup(false, ref referenceValue))
                txActionExcelFile.Text = referenceValue;
        }

        private void btActionExcelFilterParamsLookup_Click(object sender, EventArgs e)
        {
            // A confirmed lookup replaces the filter parameters kept in arguments.
            String referenceValue = txActionExcelFilterParams.Text;
            if (ReferenceValueLookup(false, ref referenceValue))
                txActionExcelFilterParams.Text = referenceValue;
        }

        private void btActionExcelSaveAsExcelLookup_Click(object sender, EventArgs e)
        {
            // A confirmed lookup replaces the Excel save-as name.
            String referenceValue = txActionExcelSaveAsExcel.Text;
            if (ReferenceValueLookup(false, ref referenceValue))
                txActionExcelSaveAsExcel.Text = referenceValue;
        }

        private void btActionExcelSaveAsHTMLLookup_Click(object sender, EventArgs e)
        {
            // A confirmed lookup replaces the HTML save-as name.
            String referenceValue = txActionExcelSaveAsHTML.Text;
            if (ReferenceValueLookup(false, ref referenceValue))
                txActionExcelSaveAsHTML.Text = referenceValue;
        }

        private void btActionExcelSaveAsPDFLookup_Click(object sender, EventArgs e)
        {
            // A confirmed lookup replaces the PDF save-as name.
            String referenceValue = txActionExcelSaveAsPDF.Text;
            if (ReferenceValueLookup(false, ref referenceValue))
                txActionExcelSaveAsPDF.Text = referenceValue;
        }

        private void btActionFileContainsDoesNotLookup_Click(object sender, EventArgs e)
        {
            // A confirmed lookup replaces the does-not-contain text, which then takes over
            // arguments.
            String referenceValue = txActionFileContainsDoesNot.Text;
            if (ReferenceValueLookup(false, ref referenceValue))
                txActionFileContainsDoesNot.Text = referenceValue;
        }

        private void btActionFileContainsLookup_Click(object sender, EventArgs e)
        {
            // A confirmed lookup replaces the contains text, which then takes over arguments.
            String referenceValue = txActionFileContains.Text;
            if (ReferenceValueLookup(false, ref referenceValue))
                txActionFileContains.Text = referenceValue;
        }

        private void btActionFileExistsDateCompareLookup_Click(object sender, EventArgs e)
        {
            // A confirmed lookup replaces the date comparison kept in arguments.
            String referenceValue = txActionFileExistsDateCompare.Text;
            if (ReferenceValueLookup(false, ref referenceValue))
                txActionFileExistsDateCompare.Text = referenceValue;
        }

        private void btActionFileLookup_Click(object sender, EventArgs e)
        {
            // A confirmed lookup replaces the file path kept in targetCode.
            String referenceValue = txActionFile.Text;
            if (ReferenceValueLookup(false, ref referenceValue))
                txActionFile.Text = referenceValue;
        }

        private void btActionFileToLookup2_Click(object sender, EventArgs e)
        {
            // This button and btActionFileToLookup both edit txActionFileTo.
            String referenceValue = txActionFileTo.Text;
            if (ReferenceValueLookup(false, ref referenceValue))
                txActionFileTo.Text = referenceValue;
        }

        private void btActionFileToLookup_Click(object sender, EventArgs e)
        {
            // A confirmed lookup replaces the destination kept in arguments.
            String referenceValue = txActionFileTo.Text;
            if (ReferenceValueLookup(false, ref referenceValue))
                txActionFileTo.Text = referenceValue;
        }

        private void btActionFolderLookup2_Click(object sender, EventArgs e)
        {
            // This button and btActionFolderLookup both edit txActionFolder.
            String referenceValue = txActionFolder.Text;
            if (ReferenceValueLookup(false, ref referenceValue))
                txActionFolder.Text = referenceValue;
        }

        private void btActionFolderLookup_Click(object sender, EventArgs e)
        {
            // A confirmed lookup replaces the folder path kept in targetCode.
            String referenceValue = txActionFolder.Text;
            if (ReferenceValueLookup(false, ref referenceValue))
                txActionFolder.Text = referenceValue;
        }

        private void btActionFolderToLookup2_Click(object sender, EventArgs e)
        {
            // This button and btActionFolderToLookup both edit txActionFolderTo.
            String referenceValue = txActionFolderTo.Text;
            if (ReferenceValueLookup(false, ref referenceValue))
                txActionFolderTo.Text = referenceValue;
        }

        private void btActionFolderToLookup_Click(object sender, EventArgs e)
        {
            // A confirmed lookup replaces the destination folder kept in arguments.
            String referenceValue = txActionFolderTo.Text;
            if (ReferenceValueLookup(false, ref referenceValue))
                txActionFolderTo.Text = referenceValue;
        }

        private void btActionProcessModuleCodeLookup_Click(object sender, EventArgs e)
        {
            // A confirmed lookup replaces the module code stored in _ProcessModuleCode.
            String referenceValue = txActionProcessModuleCode.Text;
            if (ReferenceValueLookup(false, ref referenceValue))
                txActionProcessModuleCode.Text = referenceValue;
        }

        private void btActionProcessParamsLookup_Click(object sender, EventArgs e)
        {
            // A confirmed lookup replaces the process parameters kept in arguments.
            String referenceValue = txActionProcessParams.Text;
            if (ReferenceValueLookup(false, ref referenceValue))
                txActionProcessParams.Text = referenceValue;
        }

        private void btActionProcessProcessCodeLookup_Click(object sender, EventArgs e)
        {
            // A confirmed lookup replaces the process code stored in _ProcessProcessCode.
            String referenceValue = txActionProcessProcessCode.Text;
            if (ReferenceValueLookup(false, ref referenceValue))
                txActionProcessProcessCode.Text = referenceValue;
        }

        private void btActionProcessProductCodeLookup_Click(object sender, EventArgs e)
        {
            // A confirmed lookup replaces the product code kept in targetCode.
            String referenceValue = txActionProcessProductCode.Text;
            if (ReferenceValueLookup(false, ref referenceValue))
                txActionProcessProductCode.Text = referenceValue;
        }

        private void btActionProcessStatusFileLookup2_Click(object sender, EventArgs e)
        {
            // This button and btActionProcessStatusFileLookup both edit txActionProcessStatusFile.
            String referenceValue = txActionProcessStatusFile.Text;
            if (ReferenceValueLookup(false, ref referenceValue))
                txActionProcessStatusFile.Text = referenceValue;
        }

        private void btActionProcessStatusFileLookup_Click(object sender, EventArgs e)
        {
            // A confirmed lookup replaces the status file stored in _ProcessFileStatus.
            String referenceValue = txActionProcessStatusFile.Text;
            if (ReferenceValueLookup(false, ref referenceValue))
                txActionProcessStatusFile.Text = referenceValue;
        }

        private void btActionPublisherCacheCodeLookup_Click(object sender, EventArgs e)
        {
            // A confirmed lookup replaces the cache code kept in targetCode.
            String referenceValue = txActionPublisherCacheCode.Text;
            if (ReferenceValueLookup(false, ref referenceValue))
                txActionPublisherCacheCode.Text = referenceValue;
        }

        private void btActionPublisherCacheParamsLookup_Click(object sender, EventArgs e)
        {
            // A confirmed lookup replaces the cache parameters kept in arguments.
            String referenceValue = txActionPublisherCacheParams.Text;
            if (ReferenceValueLookup(false, ref referenceValue))
                txActionPublisherCacheParams.Text = referenceValue;
        }

        private void btActionPublisherQueryParamsLookup_Click(object sender, EventArgs e)
        {
            // A confirmed lookup replaces the report parameters kept in arguments.
            String referenceValue = txActionPublisherQueryParams.Text;
            if (ReferenceValueLookup(false, ref referenceValue))
                txActionPublisherQueryParams.Text = referenceValue;
        }

        private void btActionQueryQueryCsvFileLookup_Click(object sender, EventArgs e)
        {
            // A confirmed lookup replaces the CSV file name stored in _QueryCsvFile.
            String referenceValue = txActionQueryQueryCsvFile.Text;
            if (ReferenceValueLookup(false, ref referenceValue))
                txActionQueryQueryCsvFile.Text = referenceValue;
        }

        private void btActionQueryQueryHtmlFileLookup_Click(object sender, EventArgs e)
        {
            // A confirmed lookup replaces the HTML file name stored in _QueryHtmlFile.
            String referenceValue = txActionQueryQueryHtmlFile.Text;
            if (ReferenceValueLookup(false, ref referenceValue))
                txActionQueryQueryHtmlFile.Text = referenceValue;
        }

        private void btActionQueryQueryJSONFileLookup_Click(object sender, EventArgs e)
        {
            // A confirmed lookup replaces the JSON file name stored in _QueryJsonFile.
            String referenceValue = txActionQueryQueryJSONFile.Text;
            if (ReferenceValueLookup(false, ref referenceValue))
                txActionQueryQueryJSONFile.Text = referenceValue;
        }

        private void btActionQueryQueryParamsLookup_Click(object sender, EventArgs e)
        {
            // A confirmed lookup replaces the query parameters kept in arguments.
            String referenceValue = txActionQueryQueryParams.Text;
            if (ReferenceValueLookup(false, ref referenceValue))
                txActionQueryQueryParams.Text = referenceValue;
        }

        private void btActionQueryQueryXmlFileLookup_Click(object sender, EventArgs e)
        {
            // A confirmed lookup replaces the XML file name stored in _QueryXmlFile.
            String referenceValue = txActionQueryQueryXmlFile.Text;
            if (ReferenceValueLookup(false, ref referenceValue))
                txActionQueryQueryXmlFile.Text = referenceValue;
        }

        private void btActionSellarenlisedQueryTableModeDeleteDataCriteriaLookup_Click(object sender, EventArgs e)
        {
            // A confirmed lookup replaces the delete criteria stored untrimmed in
            // _MQTableDeleteCriteria.
            String referenceValue = txActionSellarenlisedQueryTableModeDeleteDataCriteria.Text;
            if (ReferenceValueLookup(false, ref referenceValue))
                txActionSellarenlisedQueryTableModeDeleteDataCriteria.Text = referenceValue;
        }

        private void btActionSellarenlisedQueryTableModeOutputOverrideLookup_Click(object sender, EventArgs e)
        {
            // A confirmed lookup replaces the override stored in _MQTableOutputOverride.
            String referenceValue = txActionSellarenlisedQueryTableModeOutputOverride.Text;
            if (ReferenceValueLookup(false, ref referenceValue))
                txActionSellarenlisedQueryTableModeOutputOverride.Text = referenceValue;
        }

        private void btActionTaskParametersLookup_Click(object sender, EventArgs e)
        {
            // A confirmed lookup replaces the task parameters kept in arguments.
            String referenceValue = txActionTaskParameters.Text;
            if (ReferenceValueLookup(false, ref referenceValue))
                txActionTaskParameters.Text = referenceValue;
        }

        private void btActionWordBookmarksLookup_Click(object sender, EventArgs e)
        {
            // A confirmed lookup replaces the bookmarks kept in arguments.
            String referenceValue = txActionWordBookmarks.Text;
            if (ReferenceValueLookup(false, ref referenceValue))
                txActionWordBookmarks.Text = referenceValue;
        }

        private void btActionWordToPDFLookup_Click(object sender, EventArgs e)
        {
            // A confirmed lookup replaces the PDF name stored in _WordSaveAsPDF.
            String referenceValue = txActionWordToPDF.Text;
            if (ReferenceValueLookup(false, ref referenceValue))
                txActionWordToPDF.Text = referenceValue;
        }

        private void btActionWordToWordLookup_Click(object sender, EventArgs e)
        {
            // A confirmed lookup replaces the Word name stored in _WordSaveAsWord.
            String referenceValue = txActionWordToWord.Text;
            if (ReferenceValueLookup(false, ref referenceValue))
                txActionWordToWord.Text = referenceValue;
        }

        private void btActionWritebackFileExcelLookup2_Click(object sender, EventArgs e)
        {
            // This button and btActionWritebackFileExcelLookup both edit
            // txActionWritebackFileExcel.
            String referenceValue = txActionWritebackFileExcel.Text;
            if (ReferenceValueLookup(false, ref referenceValue))
                txActionWritebackFileExcel.Text = referenceValue;
        }

        private void btActionWritebackFileExcelLookup_Click(object sender, EventArgs e)
        {
            // A confirmed lookup replaces the Excel file stored in _WritebackExcelFile.
            String referenceValue = txActionWritebackFileExcel.Text;
            if (ReferenceValueLookup(false, ref referenceValue))
                txActionWritebackFileExcel.Text = referenceValue;
        }

        private void btActionWritebackFileExcelSheetNameLookup_Click(object sender, EventArgs e)
        {
            // A confirmed lookup replaces the sheet name stored in _WritebackExcelFileSheetName.
            String referenceValue = txActionWritebackFileExcelSheetName.Text;
            if (ReferenceValueLookup(false, ref referenceValue))
                txActionWritebackFileExcelSheetName.Text = referenceValue;
        }

        private void btActionWritebackFileStatusLookup2_Click(object sender, EventArgs e)
        {
            // This button and btActionWritebackFileStatusLookup both edit
            // txActionWritebackFileStatus.
            String referenceValue = txActionWritebackFileStatus.Text;
            if (ReferenceValueLookup(false, ref referenceValue))
                txActionWritebackFileStatus.Text = referenceValue;
        }

        private void btActionWritebackFileStatusLookup_Click(object sender, EventArgs e)
        {
            // A confirmed lookup replaces the status file stored in _WritebackFileStatus.
            String referenceValue = txActionWritebackFileStatus.Text;
            if (ReferenceValueLookup(false, ref referenceValue))
                txActionWritebackFileStatus.Text = referenceValue;
        }

        private void btActionWritebackProductCodeLookup_Click(object sender, EventArgs e)
        {
            // A confirmed lookup replaces the product code stored in _WritebackProductCode.
            String referenceValue = txActionWritebackProductCode.Text;
            if (ReferenceValueLookup(false, ref referenceValue))
                txActionWritebackProductCode.Text = referenceValue;
        }

        private void btActionWritebackQueryParamsLookup_Click(object sender, EventArgs e)
        {
            // A confirmed lookup replaces the query parameters stored in _WritebackQueryParams.
            String referenceValue = txActionWritebackQueryParams.Text;
            if (ReferenceValueLookup(false, ref referenceValue))
                txActionWritebackQueryParams.Text = referenceValue;
        }

        private void btActionWritebackSuperFieldLookup_Click(object sender, EventArgs e)
        {
            // A confirmed lookup replaces the super field stored in _WritebackSuperField.
            String referenceValue = txActionWritebackSuperField.Text;
            if (ReferenceValueLookup(false, ref referenceValue))
                txActionWritebackSuperField.Text = referenceValue;
        }

        private void btActionWritebackTableCodeLookup_Click(object sender, EventArgs e)
        {
            // A confirmed lookup replaces the table code stored in _WritebackTableCode.
            String referenceValue = txActionWritebackTableCode.Text;
            if (ReferenceValueLookup(false, ref referenceValue))
                txActionWritebackTableCode.Text = referenceValue;
        }

        private void btFolderDefaultLookup2_Click(object sender, EventArgs e)
        {
            // This button and btFolderDefaultLookup both edit txFolderDefault, a field that none
            // of the action handlers above writes into the action.
            String referenceValue = txFolderDefault.Text;
            if (ReferenceValueLookup(false, ref referenceValue))
                txFolderDefault.Text = referenceValue;
        }

        private void btFolderDefaultLookup_Click(object sender, EventArgs e)
        {
            // A confirmed lookup replaces the default folder text.
            String referenceValue = txFolderDefault.Text;
            if (ReferenceValueLookup(false, ref referenceValue))
                txFolderDefault.Text = referenceValue;
        }

        private void btParametersLookup_Click(object sender, EventArgs e)
        {
            // A confirmed lookup replaces txParameters, which, like txFolderDefault, is not one of
            // the action fields written above.
            String referenceValue = txParameters.Text;
            if (ReferenceValueLookup(false, ref referenceValue))
                txParameters.Text = referenceValue;
        }
    }
}
