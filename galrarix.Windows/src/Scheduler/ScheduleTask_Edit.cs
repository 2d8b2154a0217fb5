using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Reflection;
using System.Data.SqlClient;
using System.Security.Authentication;
using Microsoft.Win32;
using Microsoft.VisualBasic.FileIO;
using System.Diagnostics;
using System.Security.Principal;
using System.ServiceProcess;


using galrarix.Gateway;
using galrarix.Types;
using galrarix.Types.Scheduler;
using galrarix.Library;
using galrarix.Debug;
using galrarix.DataProvider;
using galrarix.Eval;

using galrarix.Windows.Studio;
using galrarix.Windows.UserControls;

using System.Net.Http;

using galrarix.Scheduler;

using Renci.SshNet;
using Jint;


using galrarix.Windows.Property.Grid;


namespace galrarix.Windows.Scheduler
{
    public partial class ScheduleTask : Form
    {
        //TASK ACTIONS ===========================================================


        private void ckActionSQLBatchEnabled_CheckedChanged(object sender, EventArgs e)
        {
            // Returns without touching the action when `_displayTaskActionItem` is set or there is
            // no row view to redraw. Every value-writing handler below uses this same guard.
            if (_displayTaskActionItem || _taskActionItemView == null) return;

            try
            {
                // The separator box is usable only while batching is on. The `program` field
                // carries the separator text, for example "GO" when checked, and is emptied when
                // unchecked.
                txActionSQLBatchSep.Enabled = ckActionSQLBatchEnabled.Checked;
                if (ckActionSQLBatchEnabled.Checked)
                    _taskActionItem.program = txActionSQLBatchSep.Text;
                else
                    _taskActionItem.program = "";
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        private void txActionSQLBatchSep_TextChanged(object sender, EventArgs e)
        {
            if (_displayTaskActionItem || _taskActionItemView == null) return;

            try
            {
                // Every text change copies the whole separator into `program` and then redraws the
                // action's row so the list matches the edit.
                _taskActionItem.program = txActionSQLBatchSep.Text;
                DisplayActionRow(_taskActionItem, _taskActionItemView);
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }



        /// <summary>
        /// `FileName` is not cleared here, unlike the PowerShell and JavaScript lookups, so the
        /// shared dialog opens with whatever name it last held.
        /// </summary>
        private void btActionSQLLookupFile_Click(object sender, EventArgs e)
        {
            try
            {
                openFileDialog.Title = LanguageTextGet("SQLstatement");
                openFileDialog.Filter = "SQL (*.sql)|*.sql|Text txt (*.txt)|*.txt|" + LanguageTextGet("FilesAll") + " (*.*)|*.*";
                
                // Cancelling the dialog inserts nothing.
                if (openFileDialog.ShowDialog() != DialogResult.OK)
                    return;


                // The chosen path goes through `FilterPathAdjustForFolderDefault` before use, and
                // an empty result stops the insert entirely.
                string defaultPath = FilterPathAdjustForFolderDefault(openFileDialog.FileName);
                if (defaultPath.Length == 0)
                    return;

                try
                {
                    foreach (var t in _taskItem.resources.items)
                    {
                        // A resource matches only when both its code and path are non-empty and
                        // the path equals the chosen one ignoring case. For example,
                        // "C:\Sql\a.sql" matches "c:\sql\A.SQL". Answering No keeps looping, so
                        // another matching resource asks again.
                        if (t.code.Length > 0 && t.path.Length > 0 && t.path.Equals(defaultPath, StringComparison.OrdinalIgnoreCase))
                        {
                            if (MessageBox.Show("This file path is already in Task Resources\r\nDo you want to make a link to the Task Resource?", LanguageTextGet("Resources"), MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                            {
                                // `SelectedText +=` replaces the current selection with itself
                                // followed by a new line and the resource link, then returns so no
                                // file marker is added.
                                txActionSQL.SelectedText += "\r\n<ResourceImport=" + t.code + "/>";
                                return;
                            }
                        }
                    }
                }
                catch
                {
                }


                // Reached when no resource matched or every offer was declined. It replaces the
                // selection, or inserts at the caret, with the file marker.
                txActionSQL.SelectedText = "<file=" + defaultPath + ">";
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        private void ckAllowQueryExecute_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                // The password label and authentication button follow the checkbox, so they are
                // usable only while query execution is allowed.
                lbAllowQueryExecutePassword.Enabled = ckAllowQueryExecute.Checked;
                btAllowQueryExecutePasswordAuthentication.Enabled = ckAllowQueryExecute.Checked;
            }
            catch
            {
            }
        }

        private void ckHistoryClearAllPrevious_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                // Turning on "clear all previous" blanks the age value. Turning it off again
                // re-enables the fields but does not bring back the old text.
                if (ckHistoryClearAllPrevious.Checked)
                    txHistoryOlderThan.Text = "";

                txHistoryOlderThan.Enabled = !ckHistoryClearAllPrevious.Checked;
                lbHistoryOlderThan.Enabled = !ckHistoryClearAllPrevious.Checked;
                lbHistoryOlderThanMin.Enabled = !ckHistoryClearAllPrevious.Checked;
            }
            catch
            {
            }
        }



        /// <summary>
        /// Recomputes the account controls from scratch each time. Both extras are hidden and the
        /// account box's colour is reset before deciding what to show, so no earlier state leaks
        /// through.
        /// </summary>
        private void DisplayUseThisOptions()
        {
            //============================
            //SO WE CAN UNDERSTAND TEXT BOXES THAT ARE USED FOR DIFFERENT METHODS - IE: Password
            //============================
            try
            {
                TxWinSchedRunAsServiceAccount.Visible = false;
                grUseThisAccount.Visible = false;
                txUseThisUserAccount.BackColor = TxWinSchedRunAsServiceAccount.BackColor;

                // Neither extra is shown unless the task runs whether the user is logged on or
                // not. The S4U option shows neither in any case.
                if (ckRunWhetherUserIsLoggedOnOrNot.Checked)
                {
                    if (opUseThisUserAccount.Checked)
                    {
                        grUseThisAccount.Visible = true;
                        // An empty user account is highlighted in salmon as a prompt, and the
                        // highlight clears on the next refresh once text exists.
                        if (txUseThisUserAccount.Text.Length == 0)
                            txUseThisUserAccount.BackColor = Color.Salmon;
                    }
                    else if (opWinSchedRunAsServiceAccount.Checked)
                        TxWinSchedRunAsServiceAccount.Visible = true;
                }
            }
            catch
            {
            }
        }

        private void opUseThisUserAccount_CheckedChanged(object sender, EventArgs e)
        {
            // `CheckedChanged` fires for the option being unchecked as well as the one being
            // checked, so a switch can run the refresh twice. Because it rebuilds everything, the
            // result is the same.
            DisplayUseThisOptions();
        }

        private void opWinSchedRunAsUserS4U_CheckedChanged(object sender, EventArgs e)
        {
            DisplayUseThisOptions();
        }

        private void opWinSchedRunAsServiceAccount_CheckedChanged(object sender, EventArgs e)
        {
            DisplayUseThisOptions();
        }

        private void btUseThisUserAccountClear_Click(object sender, EventArgs e)
        {
            try
            {
                txUseThisUserAccount.Text = "";
                // `Tag` holds the password stored after a successful validation, so clearing the
                // account also drops that password and the red failure colour.
                txUseThisUserAccount.Tag = "";
                btUseThisUserAccountEdit.BackColor = Color.Transparent;
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }


        private void btUseThisUserAccountEdit_Click(object sender, EventArgs e)
        {
            try
            {
                if (txUseThisUserAccount.Text.Trim().Length == 0)
                    txUseThisUserAccount.Text = Environment.UserDomainName + "\\" + Environment.UserName;


                AuthenticationTypes authenticationTypesResult;
                // `AuthenticationLookup` fills `authenticationTypesResult` and returns true when
                // there is something to check. A false result leaves the box, `Tag` and colour as
                // they were.
                if (AuthenticationLookup(txUseThisUserAccount, btUseThisUserAccountEdit, "Windows", true, out authenticationTypesResult))
                {
                    // The name and password are checked through the gateway's user service. On
                    // failure the button turns red and `Tag` keeps its earlier value.
                    if (!_gateway.server.user.ValidateUser(authenticationTypesResult.userName, authenticationTypesResult.userPwd))
                    {
                        btUseThisUserAccountEdit.BackColor = Color.Red;
                        MessageBox.Show(LanguageTextGet("UserNameOrPasswordIsInvalid") + "\r\n" + authenticationTypesResult.userName + "\r\n\r\n" + LanguageTextGet("AuditPossibleIssues") + ":\r\n\r\n" + LanguageTextGet("UserSiteSetupNotTrusted") + "\r\n" + LanguageTextGet("UserPermissionChangeInSiteSetup"), opUseThisUserAccount.Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);

                    }
                    else
                        txUseThisUserAccount.Tag = authenticationTypesResult.userPwd;
                }
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }

        }

        private void ckActionQueryQueryExcelFile_CheckedChanged(object sender, EventArgs e)
        {
            if (_displayTaskActionItem || _taskActionItemView == null) return;

            try
            {
                // `media` holds bracketed output flags. The flag is removed first and re-added
                // only when checked, so repeated events never duplicate it. For example, "[PDF]"
                // checked becomes "[PDF][XLSX]", and "[PDF][XLSX]" unchecked becomes "[PDF]".
                _taskActionItem.media = _taskActionItem.media.Replace("[XLSX]", "").Trim();
                if (ckActionQueryQueryExcelFile.Checked)
                    _taskActionItem.media += "[XLSX]";
                _taskActionItem.media = _taskActionItem.media.Trim();
                DisplayActionRow(_taskActionItem, _taskActionItemView);
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        private void txActionQueryQueryExcelFile_TextChanged(object sender, EventArgs e)
        {
            if (_displayTaskActionItem || _taskActionItemView == null) return;

            try
            {
                // The trimmed file name is stored under the parameter key `_QueryXlsxFile`, and an
                // emptied box stores an empty string.
                _taskActionItem.parameters.ValueSet("_QueryXlsxFile", txActionQueryQueryExcelFile.Text.Trim());
                DisplayActionRow(_taskActionItem, _taskActionItemView);
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        private void btActionQueryQueryExcelFileLookup_Click(object sender, EventArgs e)
        {
            String referenceValue = txActionQueryQueryExcelFile.Text;
            // Writes back only when the lookup returns true. Setting `Text` raises the box's
            // `TextChanged` handler, which stores the value in the action's parameters.
            if (ReferenceValueLookup(false, ref referenceValue))
                txActionQueryQueryExcelFile.Text = referenceValue;
        }


        private void btActionQueryQueryExcelFileSheetName_Click(object sender, EventArgs e)
        {
            String referenceValue = txActionQueryQueryExcelFileSheetName.Text;
            // The same lookup pattern applies to the sheet name, which reaches
            // `_QueryXlsxFileSheetName` through its `TextChanged` handler.
            if (ReferenceValueLookup(false, ref referenceValue))
                txActionQueryQueryExcelFileSheetName.Text = referenceValue;
        }

        private void txActionQueryQueryExcelFileSheetName_TextChanged(object sender, EventArgs e)
        {
            if (_displayTaskActionItem || _taskActionItemView == null) return;

            try
            {
                // Stores the trimmed sheet name for the Excel output.
                _taskActionItem.parameters.ValueSet("_QueryXlsxFileSheetName", txActionQueryQueryExcelFileSheetName.Text.Trim());
                DisplayActionRow(_taskActionItem, _taskActionItemView);
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        private void txActionQueryQueryPDFFile_TextChanged(object sender, EventArgs e)
        {
            if (_displayTaskActionItem || _taskActionItemView == null) return;

            try
            {
                // Stores the trimmed PDF file name under `_QueryPdfFile`.
                _taskActionItem.parameters.ValueSet("_QueryPdfFile", txActionQueryQueryPDFFile.Text.Trim());
                DisplayActionRow(_taskActionItem, _taskActionItemView);
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        private void ckActionQueryQueryPDFFile_CheckedChanged(object sender, EventArgs e)
        {
            if (_displayTaskActionItem || _taskActionItemView == null) return;

            try
            {
                // Uses the same remove-then-append flag handling as the Excel checkbox, this time
                // with "[PDF]".
                _taskActionItem.media = _taskActionItem.media.Replace("[PDF]", "").Trim();
                if (ckActionQueryQueryPDFFile.Checked)
                    _taskActionItem.media += "[PDF]";
                _taskActionItem.media = _taskActionItem.media.Trim();
                DisplayActionRow(_taskActionItem, _taskActionItemView);
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        private void txActionQueryQueryReportTitle_TextChanged(object sender, EventArgs e)
        {
            if (_displayTaskActionItem || _taskActionItemView == null) return;

            try
            {
                // Stores the trimmed report title under `_QueryReportTitle`.
                _taskActionItem.parameters.ValueSet("_QueryReportTitle", txActionQueryQueryReportTitle.Text.Trim());
                DisplayActionRow(_taskActionItem, _taskActionItemView);
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        private void txActionQueryQueryReportDescription_TextChanged(object sender, EventArgs e)
        {
            if (_displayTaskActionItem || _taskActionItemView == null) return;

            try
            {
                // Stores the trimmed report description under `_QueryReportDesc`.
                _taskActionItem.parameters.ValueSet("_QueryReportDesc", txActionQueryQueryReportDescription.Text.Trim());
                DisplayActionRow(_taskActionItem, _taskActionItemView);
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        private void txActionQueryQueryReportPassword_TextChanged(object sender, EventArgs e)
        {
            if (_displayTaskActionItem || _taskActionItemView == null) return;

            try
            {
                // The whole trimmed password is re-encrypted on every keystroke, and only the
                // encrypted form is written to the parameters.
                String pwd = txActionQueryQueryReportPassword.Text.Trim();
                try
                {
                    // An empty password stays empty rather than being encrypted, so clearing the
                    // box clears the stored value.
                    if (pwd.Length > 0)
                        pwd = Data.EncryptTripleDES("QUERY_REPORT_PWD_KEY_PLACEHOLDER", pwd);
                }
                catch
                {
                }
                _taskActionItem.parameters.ValueSet("_QueryReportPwd", pwd);
                DisplayActionRow(_taskActionItem, _taskActionItemView);
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }


        private void btActionQueryQueryPDFLookup_Click(object sender, EventArgs e)
        {
            String referenceValue = txActionQueryQueryPDFFile.Text;
            // Same lookup pattern, with the result reaching `_QueryPdfFile` through the PDF box's
            // `TextChanged` handler.
            if (ReferenceValueLookup(false, ref referenceValue))
                txActionQueryQueryPDFFile.Text = referenceValue;
        }

        private void txActionQueryQueryReportTitleLookyp_Click(object sender, EventArgs e)
        {
            String referenceValue = txActionQueryQueryReportTitle.Text;
            // Same lookup pattern for the report title.
            if (ReferenceValueLookup(false, ref referenceValue))
                txActionQueryQueryReportTitle.Text = referenceValue;
        }

        private void txActionQueryQueryReportDescriptionLookup_Click(object sender, EventArgs e)
        {
            String referenceValue = txActionQueryQueryReportDescription.Text;
            // Same lookup pattern for the report description.
            if (ReferenceValueLookup(false, ref referenceValue))
                txActionQueryQueryReportDescription.Text = referenceValue;
        }

        private void txActionPublisherQueryPwd_TextChanged(object sender, EventArgs e)
        {
            if (_displayTaskActionItem || _taskActionItemView == null) return;

            try
            {
                // Follows the same steps as the report password, but uses its own key string and
                // stores under `_PublisherSaveAsPwd`.
                String pwd = txActionPublisherQueryPwd.Text.Trim();
                try
                {
                    if (pwd.Length > 0)
                        pwd = Data.EncryptTripleDES("PUBLISHER_SAVE_AS_PWD_KEY_PLACEHOLDER", pwd);
                }
                catch
                {
                }
                _taskActionItem.parameters.ValueSet("_PublisherSaveAsPwd", pwd);
                DisplayActionRow(_taskActionItem, _taskActionItemView);
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        private void cbActionQueryQueryCsvEncoding_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_displayTaskActionItem || _taskActionItemView == null) return;

            try
            {
                // Both selecting an item and typing write the same key, so either way the combo's
                // current text is stored. A selection may raise both events, and the same value is
                // then written twice.
                _taskActionItem.parameters.ValueSet("_QueryCsvEncoding", cbActionQueryQueryCsvEncoding.Text.Trim());
                DisplayActionRow(_taskActionItem, _taskActionItemView);
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }
        private void cbActionQueryQueryCsvEncoding_TextChanged(object sender, EventArgs e)
        {
            if (_displayTaskActionItem || _taskActionItemView == null) return;

            try
            {
                // The typed-text counterpart of the handler above, for free-form encodings.
                _taskActionItem.parameters.ValueSet("_QueryCsvEncoding", cbActionQueryQueryCsvEncoding.Text.Trim());
                DisplayActionRow(_taskActionItem, _taskActionItemView);
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }


        private void cbActionPublisherSaveAsCsvEncode_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_displayTaskActionItem || _taskActionItemView == null) return;

            try
            {
                // Stores the publisher's save-as CSV encoding, following the same two-event
                // pattern as the query encoding.
                _taskActionItem.parameters.ValueSet("_PublisherSaveAsCsvEncoding", cbActionPublisherSaveAsCsvEncode.Text.Trim());
                DisplayActionRow(_taskActionItem, _taskActionItemView);
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        private void cbActionPublisherSaveAsCsvEncode_TextChanged(object sender, EventArgs e)
        {
            if (_displayTaskActionItem || _taskActionItemView == null) return;

            try
            {
                // The typed-text counterpart for the publisher encoding.
                _taskActionItem.parameters.ValueSet("_PublisherSaveAsCsvEncoding", cbActionPublisherSaveAsCsvEncode.Text.Trim());
                DisplayActionRow(_taskActionItem, _taskActionItemView);
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }



        private void btActionSQLPopoutEdit_Click(object sender, EventArgs e)
        {
            try
            {
                // The reference button is turned on in the pop-out editor before it is shown.
                Studio.EditSql es = new Studio.EditSql(_localization);
                es._showReferenceButton = true;

                // The text is groomed for line endings before it goes into the editor, and the
                // edited result comes back in `tdep.sqlCommand`.
                TypeEditorSqlParms tdep = new TypeEditorSqlParms(Strings.GroomCrLfForTextBox(txActionSQL.Text));
                if (es.Display(LanguageTextGet("EditPopOut") + ": " + _taskActionItem.code, UserControls.EditSql.Category.Sql, tdep))
                {
                    // A whitespace-only result empties the box. Otherwise the text is regroomed
                    // and each tab becomes seven spaces, so "\tSELECT" becomes "       SELECT".
                    // Cancelling leaves the box unchanged.
                    if (tdep.sqlCommand.Trim().Length == 0)
                        txActionSQL.Text = "";
                    else
                        txActionSQL.Text = Strings.GroomCrLfForTextBox(tdep.sqlCommand).Replace("\t", "       ");
                }
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        private void txActionPowerShellScript_TextChanged(object sender, EventArgs e)
        {
            if (_displayTaskActionItem || _taskActionItemView == null) return;

            try
            {
                // The PowerShell script is stored in `arguments`, with each tab widened to seven
                // spaces, before the row is redrawn.
                _taskActionItem.arguments = txActionPowerShellScript.Text.Replace("\t", "       ");
                DisplayActionRow(_taskActionItem, _taskActionItemView);
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        private void btActionPowerShellScriptLookup_Click(object sender, EventArgs e)
        {
            String referenceValue = txActionPowerShellScript.Text;
            // Writes the looked-up value back only on success, and the box's `TextChanged` handler
            // then stores it in `arguments`.
            if (ReferenceValueLookup(false, ref referenceValue))
                txActionPowerShellScript.Text = referenceValue;
        }

        private void btActionPowerShellScriptLookupFile_Click(object sender, EventArgs e)
        {
            try
            {
                openFileDialog.Title = "PowerShell";
                openFileDialog.Filter = "PowerShell (*.ps1)|*.ps1|" + LanguageTextGet("FilesAll") + " (*.*)|*.*";
                // The file name is cleared so the dialog does not open on the last chosen file.
                openFileDialog.FileName = "";

                if (openFileDialog.ShowDialog() != DialogResult.OK)
                    return;


                string defaultPath = FilterPathAdjustForFolderDefault(openFileDialog.FileName);
                if (defaultPath.Length == 0)
                    return;

                try
                {
                    foreach (var t in _taskItem.resources.items)
                    {
                        // Uses the same resource matching as the SQL lookup: a non-empty code and
                        // path, compared ignoring case, with each match offering a link.
                        if (t.code.Length > 0 && t.path.Length > 0 && t.path.Equals(defaultPath, StringComparison.OrdinalIgnoreCase))
                        {
                            if (MessageBox.Show("This file path is already in Task Resources\r\nDo you want to make a link to the Task Resource?", LanguageTextGet("Resources"), MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                            {
                                txActionPowerShellScript.SelectedText += "\r\n<ResourceImport=" + t.code + "/>";
                                return;
                            }
                        }
                    }
                }
                catch
                {
                }


                // Without an accepted link, the selection is replaced by the file marker.
                txActionPowerShellScript.SelectedText = "<file=" + defaultPath + ">";
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        private void brActionJavaScriptScriptLookup_Click(object sender, EventArgs e)
        {
            // Pending UI events are processed first, before the highlighted editor's `buffer` is
            // read.
            Application.DoEvents();
            String referenceValue = Strings.GroomCrLfForTextBox(txActionJavaScriptScriptHighlight.buffer);
            // This uses the three-argument lookup overload on the editor's `buffer`, and the
            // result is written back only on success.
            if (ReferenceValueLookup(false, true, ref referenceValue))
                txActionJavaScriptScriptHighlight.buffer = referenceValue;
        }

        private void brActionJavaScriptScriptLookupFile_Click(object sender, EventArgs e)
        {
            try
            {
                Application.DoEvents();
                openFileDialog.Title = "JavaScript";
                openFileDialog.Filter = "JavaScript (*.js)|*.js|" + LanguageTextGet("FilesAll") + " (*.*)|*.*";
                // The file name is cleared so the dialog does not open on the last chosen file.
                openFileDialog.FileName = "";

                if (openFileDialog.ShowDialog() != DialogResult.OK)
                    return;


                string defaultPath = FilterPathAdjustForFolderDefault(openFileDialog.FileName);
                if (defaultPath.Length == 0)
                    return;


                try
                {
                    foreach (var t in _taskItem.resources.items)
                    {
                        if (t.code.Length > 0 && t.path.Length > 0 && t.path.Equals(defaultPath, StringComparison.OrdinalIgnoreCase))
                        {
                            if (MessageBox.Show("This file path is already in Task Resources\r\nDo you want to make a link to the Task Resource?", LanguageTextGet("Resources"), MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                            {
                                // The highlight editor is edited through `buffer`, so links are
                                // appended at the end rather than placed at a selection.
                                txActionJavaScriptScriptHighlight.buffer += "\r\n<ResourceImport=" + t.code + "/>";
                                return;
                            }
                        }
                    }
                }
                catch
                {
                }

                // Unlike the SQL and PowerShell lookups, the file marker is appended on a new line
                // at the end of the script.
                txActionJavaScriptScriptHighlight.buffer += "\r\n<file=" + defaultPath + ">";
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        private void btActionJavaScriptScriptPopOut_Click(object sender, EventArgs e)
        {
            try
            {
                Application.DoEvents();
                // Uses the same pop-out flow as SQL, but opens the editor in its JavaScript
                // category and works on the highlighted `buffer`.
                Studio.EditSql es = new Studio.EditSql(_localization);
                es._showReferenceButton = true;


                TypeEditorSqlParms tdep = new TypeEditorSqlParms(Strings.GroomCrLfForTextBox(txActionJavaScriptScriptHighlight.buffer));
                if (es.Display(LanguageTextGet("EditPopOut") + ": " + _taskActionItem.code, UserControls.EditSql.Category.JavaScript, tdep))
                {
                    // A whitespace-only result empties the script. Otherwise line endings are
                    // groomed and tabs become seven spaces.
                    if (tdep.sqlCommand.Trim().Length == 0)
                        txActionJavaScriptScriptHighlight.buffer = "";
                    else
                        txActionJavaScriptScriptHighlight.buffer = Strings.GroomCrLfForTextBox(tdep.sqlCommand).Replace("\t", "       ");
                }
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }


        private void btActionJavaScriptScriptTest_Click(object sender, EventArgs e)
        {
            // Early returns inside the try still run the finally block, which re-enables the
            // editing controls.
            if (_displayTaskActionItem || _taskActionItemView == null) return;

            try
            {
                //*****************************
                //MAKE SURE THAT ITEM IS SAVED.
                //*****************************
                if (!btApply.Enabled) //we can only test after we save, because we need encrypted Owner pwd to send as session owner
                {
                    MessageBox.Show(ckOwnerLock.Text, "", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return;
                }


                Application.DoEvents();
                String jsScript = txActionJavaScriptScriptHighlight.buffer.Trim();
                // A script that is only whitespace is not run.
                if (Strings.GroomWhiteSpace(jsScript).Length == 0) return;


                //save our task, to get new _taskItem variable refreshed to current
                TaskItem tmpTask = new TaskItem();
                // `SaveData` must succeed so that `_taskItem` reflects the current edits before it
                // is cloned. A failed save aborts the test.
                if (!SaveData(true, true)) return; //doing the CLone in next statement
                JavaScriptKillAllZombiesRelatedToThisTask();


                // The run works on a clone, so clearing and replacing its actions below leaves the
                // saved task untouched.
                tmpTask = _taskItem.Clone(false);
                tmpTask.enabled = true; //force as enabled

                // The editor, buttons and action list are locked and the log panel is shown for
                // the duration of the run, and the finally block unlocks them.
                txActionJavaScriptScriptHighlight.Enabled = false;
                System.GC.Collect();


                gpActionJavaScriptLogging.Visible = true;
                    DateTime dateTimeStart = DateTime.Now;
                    txActionJavaScriptConsoleLog.Text = LanguageTextGet("StartTime") + ":\t" + Strings.FormatObject(dateTimeStart) + "\r\n";
                    txActionJavaScriptConsoleLog.WordWrap = false;
                btActionJavaScriptScriptTest.Enabled = false;
                btActionJavaScriptScriptPopOut.Enabled = false;
                brActionJavaScriptScriptLookup.Enabled = false;
                brActionJavaScriptScriptLookupFile.Enabled = false;
                lvActions.Enabled = false;
                    btActionJavaScriptScriptAbort.Visible = true;


                    toolTip1.SetToolTip(btActionJavaScriptScriptTest, "");
                    toolTip2.SetToolTip(btActionJavaScriptScriptTest, "");


                    Application.DoEvents();

                //SHUT DOWN ALL THE TASKS ACTIONS EXCPET JavaScripts
                TaskActionItem taskActionItemConsoleLog = null;
                // Only the first enabled JavaScript action survives from the saved list. For
                // actions [SQL, JS1, JS2], the clone keeps just JS1 before the edited action is
                // appended.
                foreach (TaskActionItem tai in tmpTask.actions.items)
                {
                    if (tai.enabled && tai.TypeEnum == TaskActionItem.Type.JavaScript)
                    {
                        taskActionItemConsoleLog = tai; //so we can put back in as first item for a console.log / print()
                        break;
                    }
                }
                tmpTask.actions.items.Clear();
                if (taskActionItemConsoleLog != null)
                    tmpTask.actions.items.Add(taskActionItemConsoleLog);

                
                //ADD THIS ACTION - REPLACING THE JS ECMA SCRIPT ONLY WHERE IT WAS - TEST SCRIPT WAS CHANGED
                TaskActionItem taskActionItem = _taskActionItem.Clone();
                // The tested action has its condition cleared and is forced on, so it runs
                // regardless of its saved conditional or enabled state.
                taskActionItem.conditional = "";
                taskActionItem.enabled = true;
                // The script from the editor is used instead of the saved one, so unsaved changes
                // to this action are what get tested.
                taskActionItem.arguments = jsScript;
                tmpTask.actions.items.Add(taskActionItem);


                // The executor runs as the session's current user with that user's language, and
                // test mode is set before any run.
                TaskExecute taskExecute = new TaskExecute(_gateway, _serviceCode, _localization, _gateway.server.user.GetCurrentUserCode(_userSessionID), "", _gateway.server.user.GetCurrentUserLanguageCode(_userSessionID), false);
                taskExecute.testMode = true;
                String runErrorMessage = "";


                TaskExecuteState t = new TaskExecuteState(taskExecute, _userSessionID, tmpTask, taskExecute._GetBaseURL());
                _javaScriptStateTestRun = t; //used for form_closing event as we need to Abort Scheduler Task on JS completion
                // Console output from the script is written into this text box while the task
                // runs.
                t.logConsoleTextBox = txActionJavaScriptConsoleLog;
                t.manualExecute = true;

                if (!taskExecute.Execute(t, out runErrorMessage))
                {
                    // Adds a hint about unresolved Query Combination references when the error
                    // text holds "{%" and "}", then logs the error and shows it.
                    if (runErrorMessage.Contains("{%") && runErrorMessage.Contains("}")) runErrorMessage += "\r\nQuery Combination references that are not resolved may be the issue.";
                    txActionJavaScriptConsoleLog.Text += LanguageTextGet("Error") + ":\t" + runErrorMessage + "\r\n";
                    MessageBox.Show(runErrorMessage, LanguageTextGet("Error"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                else
                {
                    try
                    {
                        DateTime dateTimeEnd = DateTime.Now;
                        // The elapsed time is the wall-clock difference in seconds. For example, a
                        // start of 10:00:00 and an end of 10:00:02.5 gives 2.5.
                        double secsDiff = (dateTimeEnd - dateTimeStart).TotalSeconds;

                        txActionJavaScriptConsoleLog.Text += LanguageTextGet("TimeFinish") + ":\t" + Strings.FormatObject(dateTimeEnd) + " " + LanguageTextGet("TimeTakenSeconds") + ": " + secsDiff.ToString() + "\r\n";
                            // Moves the caret to the end and scrolls there, so the finishing line
                            // is visible.
                            txActionJavaScriptConsoleLog.SelectionStart = txActionJavaScriptConsoleLog.Text.Length;
                            txActionJavaScriptConsoleLog.ScrollToCaret();
                    }
                    catch
                    {
                    }
                    Application.DoEvents();
                }
                txActionJavaScriptScriptHighlight.Enabled = true;
                return; //no false return;
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
                return;
            }
            finally
            {
                // Runs on every exit path, including the early returns and exceptions, and
                // restores the list and JavaScript editing controls.
                lvActions.Enabled = true;
                txActionJavaScriptScriptHighlight.Enabled = true;
                btActionJavaScriptScriptTest.Enabled = true;
                btActionJavaScriptScriptPopOut.Enabled = true;
                brActionJavaScriptScriptLookup.Enabled = true;
                brActionJavaScriptScriptLookupFile.Enabled = true;
                btActionJavaScriptScriptAbort.Visible = true;
            }
        }


        private void btHistoryViewDetails_Click(object sender, EventArgs e)
        {
            // Reuses the history list's double-click handler with null arguments, so both actions
            // open the same details view.
            lvHistory_MouseDoubleClick(null, null);
        }

        private void btActionPowerShellScriptPopOut_Click(object sender, EventArgs e)
        {
            try
            {
                // Uses the same pop-out flow as SQL, but opens the editor in its PowerShell
                // category.
                Studio.EditSql es = new Studio.EditSql(_localization);
                es._showReferenceButton = true;

                TypeEditorSqlParms tdep = new TypeEditorSqlParms(Strings.GroomCrLfForTextBox(txActionPowerShellScript.Text));
                if (es.Display(LanguageTextGet("EditPopOut") + ": " + _taskActionItem.code, UserControls.EditSql.Category.PowerShell, tdep))
                {
                    // A whitespace-only result empties the script. Otherwise it is groomed, tabs
                    // become seven spaces, and the box's `TextChanged` handler then stores it in
                    // `arguments`.
                    if (tdep.sqlCommand.Trim().Length == 0)
                        txActionPowerShellScript.Text = "";
                    else
                        txActionPowerShellScript.Text = Strings.GroomCrLfForTextBox(tdep.sqlCommand).Replace("\t", "       ");
                }
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }
    }
}
