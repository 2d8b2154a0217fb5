/*
 * Fills the step editor of the schedule task form from the task action item held in
 * _taskActionItem. It first clears every control and raises the _displayTaskActionItem flag, then
 * copies the fields that every step has. Next it tests TypeEnum against each step type in turn;
 * the block that matches maps the item's general fields (targetCode, arguments, media, other,
 * program) and its keyed parameters onto that type's controls. A few blocks also fetch settings
 * through the server gateway or write default values back into the item. Any exception is logged
 * and leaves the details group enabled, and the flag is lowered on every exit.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using galrarix.Debug;
using galrarix.Library;
using galrarix.Types.Scheduler;
using galrarix.Windows.UserControls;

namespace galrarix.Windows.Scheduler
{
    // ReSharper disable once RedundantNameQualifier
    public partial class ScheduleTask : Form
    {
        /// <summary>
        /// Takes no arguments and returns nothing. Its input is the form field _taskActionItem and
        /// its output is the state of the controls. It depends on DisplayActionClear having blanked
        /// everything first, because most blocks set only the controls of one type and leave the
        /// rest as cleared. Calling it again for another item therefore replaces what is shown
        /// rather than merging with it.
        /// </summary>
        private void DisplayActionDetail()
        {
            // One outer try covers the whole load. An exception in any block stops the filling at
            // that point and skips every remaining statement, including the gpActionDetails enable
            // further down. Control then passes to the catch at the end, so the form is never left
            // half-filled without a reported error.
            try
            {
                // Every control is reset first, so values left by a previously shown step of
                // another type never leak into this one; a null item leaves the form cleared.
                DisplayActionClear();
                // Returning here still runs the finally block, which lowers the flag. The details
                // group is not enabled on this path, because that happens only further down or in
                // the catch, so an empty selection leaves the group as the clear step left it.
                if (_taskActionItem == null) return;
                // Raised for the whole load and cleared in the finally block, so control change
                // handlers can tell programmatic filling from user edits and skip writing back
                // into the item while it is displayed.
                _displayTaskActionItem = true;
                // The button caption is derived from the raw type value through
                // DisplayActionTypeGetLabel. It does not depend on the tab page that is chosen
                // afterwards.
                btActionType.Text = DisplayActionTypeGetLabel(_taskActionItem.type);
                try
                {
                    // Reading the tag only proves a selected row exists; when nothing is selected
                    // the index throws and the empty catch leaves the button image unchanged.
                    var _ = lvActions.SelectedItems[0].Tag;
                    // Copying the row's image key keeps the type button's icon the same as the
                    // icon shown for this step in the actions list.
                    btActionType.ImageKey = lvActions.SelectedItems[0].ImageKey;
                }
                catch { }
                // An empty key is passed here; the tab page shown for the step type is chosen by
                // that method, not by this one.
                DisplayActionTabPage("");
                // The shared text fields are trimmed before display. If any of them were null,
                // Trim would throw a NullReferenceException, and the outer catch would end the
                // load here before any type block runs.
                txActionCode.Text = _taskActionItem.code.Trim();
                txActionDescription.Text = _taskActionItem.description.Trim();
                txActionConditional.Text = _taskActionItem.conditional.Trim();
                txActionOnError.Text = _taskActionItem.onError.Trim();
                // These plain booleans on the item map straight onto the tick boxes with no
                // conversion, unlike the keyed parameters below, which are text and go through
                // Data.IsYes.
                ckActionEnabled.Checked = _taskActionItem.enabled;
                ckActionIgnoreErrors.Checked = _taskActionItem.ignoreErrors;
                // The retry count is collapsed to a tick box: any non-zero value, negative
                // included, shows as checked.
                ckActionRetry.Checked = (_taskActionItem.retry != 0);
                // The type blocks are separate if statements, not an else-if chain. TypeEnum holds
                // a single value, and the folder and file blocks further down test disjoint sets
                // of types, so at most one block fills controls on any call.
                if (_taskActionItem.TypeEnum == TaskActionItem.Type.QueryCombinations)
                {
                    // Multi-line values such as arguments pass through GroomCrLfForTextBox before
                    // they reach a text box. The program field is reused by this type for the
                    // value shown in the Max box, and it is assigned as stored.
                    txActionQueryCombinationsParams.Text = galrarix.Library.Strings.GroomCrLfForTextBox(_taskActionItem.arguments);
                    txActionQueryCombinationsMax.Text = _taskActionItem.program;
                }
                if (_taskActionItem.TypeEnum == TaskActionItem.Type.Query)
                {
                    // A query step spreads over three stores: arguments holds the query
                    // parameters, media holds bracketed flags for the output kinds, and parameters
                    // holds the keyed file names and options read further down.
                    txActionQueryQueryParams.Text = galrarix.Library.Strings.GroomCrLfForTextBox(_taskActionItem.arguments);
                    // The media string holds bracketed flags such as "[CSV][PDF]"; matching is
                    // case-insensitive and order-free, so "[csv]" also ticks the box.
                    ckActionQueryQueryCsvFile.Checked = (_taskActionItem.media.ToLower().Contains("[CSV]".ToLower()));
                    // Each flag is tested on its own, so any combination of outputs can be ticked
                    // together. A media string with none of these flags, empty included, leaves
                    // every output box unchecked.
                    ckActionQueryQueryHtmlFile.Checked = (_taskActionItem.media.ToLower().Contains("[HTML]".ToLower()));
                    ckActionQueryQueryJSONlFile.Checked = (_taskActionItem.media.ToLower().Contains("[JSON]".ToLower()));
                    ckActionQueryQueryXmlFile.Checked = (_taskActionItem.media.ToLower().Contains("[XML]".ToLower()));
                    ckActionQueryQueryExcelFile.Checked = (_taskActionItem.media.ToLower().Contains("[XLSX]".ToLower()));
                    ckActionQueryQueryPDFFile.Checked = (_taskActionItem.media.ToLower().Contains("[PDF]".ToLower()));
                    // [TASKP] lives in the same media string as the file formats but drives the
                    // task parameters box rather than a file output. It is matched the same
                    // case-insensitive way.
                    ckActionQueryTaskParameters.Checked = (_taskActionItem.media.ToLower().Contains("[TASKP]".ToLower()));
                    // The file name keys are read independently of the media flags. A name can be
                    // stored and shown while its output flag is off, and a flag can be on with an
                    // empty name box.
                    txActionQueryQueryCsvFile.Text = _taskActionItem.parameters.FindValue("_QueryCsvFile", "");
                    txActionQueryQueryHtmlFile.Text = _taskActionItem.parameters.FindValue("_QueryHtmlFile", "");
                    txActionQueryQueryJSONFile.Text = _taskActionItem.parameters.FindValue("_QueryJsonFile", "");
                    txActionQueryQueryXmlFile.Text = _taskActionItem.parameters.FindValue("_QueryXmlFile", "");
                    txActionQueryQueryExcelFile.Text = _taskActionItem.parameters.FindValue("_QueryXlsxFile", "");
                    // The append settings pass the text "False" as their fallback, while the CSV
                    // options below pass "Y" or "N". Every one of them goes through Data.IsYes to
                    // become a tick state, so that method decides what counts as set.
                    ckActionQueryQueryExcelFileAppend.Checked = Data.IsYes(_taskActionItem.parameters.FindValue("_QueryXlsxAppendMode", "False"));
                    txActionQueryQueryExcelFileSheetName.Text = _taskActionItem.parameters.FindValue("_QueryXlsxFileSheetName", "");
                    txActionQueryQueryPDFFile.Text = _taskActionItem.parameters.FindValue("_QueryPdfFile", "");
                    ckActionQueryQueryPdfFileAppend.Checked = Data.IsYes(_taskActionItem.parameters.FindValue("_QueryPdfAppendMode", "False"));
                    txActionQueryQueryReportTitle.Text = _taskActionItem.parameters.FindValue("_QueryReportTitle", "");
                    txActionQueryQueryReportDescription.Text = _taskActionItem.parameters.FindValue("_QueryReportDesc", "");
                    // Stored encrypted; when decryption fails the empty catch leaves the stored
                    // cipher text in the box as is.
                    var pwd = _taskActionItem.parameters.FindValue("_QueryReportPwd", "");
                    // A fixed key literal is passed to DecryptTripleDES, and only a non-empty
                    // stored value is decrypted, so an empty password never reaches the decryption
                    // call.
                    try { if (pwd.Length > 0) pwd = Data.DecryptTripleDES("QUERY_REPORT_PWD_KEY_PLACEHOLDER", pwd); }
                    catch { }
                    // Whatever pwd holds after the attempt is what the password box shows: the
                    // decrypted text on success, or the stored value unchanged when decryption
                    // threw.
                    txActionQueryQueryReportPassword.Text = pwd;
                    // The header and quote options pass "Y" as fallback and append passes "N". For
                    // a step saved without these keys, the three boxes can therefore start from
                    // different states.
                    ckActionQueryQueryCsvFileHeader.Checked = Data.IsYes(_taskActionItem.parameters.FindValue("_QueryCsvHeader", "Y"));
                    ckActionQueryQueryCsvFileQuotes.Checked = Data.IsYes(_taskActionItem.parameters.FindValue("_QueryCsvQuotes", "Y"));
                    ckActionQueryQueryCsvFileAppend.Checked = Data.IsYes(_taskActionItem.parameters.FindValue("_QueryCsvAppend", "N"));
                    // The delimiter combo is set without its own try block, unlike the encoding
                    // combo just below. If setting it ever throws, the exception reaches the outer
                    // catch and ends the whole load.
                    cbActionQueryQueryCsvDelimiter.Text = _taskActionItem.parameters.FindValue("_QueryCsvDelimiter", "");
                    // Setting Text on a combo box can throw depending on its style and list, so a
                    // bad stored encoding name is ignored rather than aborting the whole load.
                    try
                    {
                        cbActionQueryQueryCsvEncoding.Text = _taskActionItem.parameters.FindValue("_QueryCsvEncoding", "");
                    }
                    catch { }
                }
                if (_taskActionItem.TypeEnum == TaskActionItem.Type.PublisherSaveAs)
                {
                    // For this type targetCode carries the report code and arguments the query
                    // parameters. Other blocks reuse the same two general fields with their own
                    // meanings.
                    txActionPublisherReportCode.Text = _taskActionItem.targetCode;
                    txActionPublisherQueryParams.Text = galrarix.Library.Strings.GroomCrLfForTextBox(_taskActionItem.arguments);
                    // These flags share the bracket format of the query block but fill a separate
                    // set of boxes. "[Excel]" and "[Word]" are tested here, where the query block
                    // tests "[XLSX]" for its spreadsheet output.
                    ckActionPublisherPageMediaPDF.Checked = (_taskActionItem.media.ToLower().Contains("[PDF]".ToLower()));
                    ckActionPublisherPageMediaExcel.Checked = (_taskActionItem.media.ToLower().Contains("[Excel]".ToLower()));
                    ckActionPublisherPageMediaWord.Checked = (_taskActionItem.media.ToLower().Contains("[Word]".ToLower()));
                    ckActionPublisherPageMediaHTML.Checked = (_taskActionItem.media.ToLower().Contains("[HTML]".ToLower()));
                    ckActionPublisherPageMediaCSV.Checked = (_taskActionItem.media.ToLower().Contains("[CSV]".ToLower()));
                    ckActionPublisherPageMediaJSON.Checked = (_taskActionItem.media.ToLower().Contains("[JSON]".ToLower()));
                    // Each output's file name sits under its own _PublisherSaveAs key. It is read
                    // whether or not the matching media flag is set.
                    txActionPublisherSaveAsPDF.Text = _taskActionItem.parameters.FindValue("_PublisherSaveAsPDF", "");
                    ckActionPublisherSaveAsPDFAppend.Checked = Data.IsYes(_taskActionItem.parameters.FindValue("_PublisherSaveAsPDFAppend", "False"));
                    txActionPublisherSaveAsExcel.Text = _taskActionItem.parameters.FindValue("_PublisherSaveAsExcel", "");
                    txActionPublisherSaveAsExcelSheetName.Text = _taskActionItem.parameters.FindValue("_PublisherSaveAsExcelSheetName", "");
                    ckActionPublisherSaveAsExcelAppend.Checked = Data.IsYes(_taskActionItem.parameters.FindValue("_PublisherSaveAsExcelAppend", "False"));
                    txActionPublisherSaveAsWord.Text = _taskActionItem.parameters.FindValue("_PublisherSaveAsWord", "");
                    txActionPublisherSaveAsHTML.Text = _taskActionItem.parameters.FindValue("_PublisherSaveAsHTML", "");
                    txActionPublisherSaveAsCSV.Text = _taskActionItem.parameters.FindValue("_PublisherSaveAsCSV", "");
                    txActionPublisherSaveAsJSON.Text = _taskActionItem.parameters.FindValue("_PublisherSaveAsJSON", "");
                    try
                    {
                        // Same guard as the query encoding: an encoding text the combo rejects is
                        // skipped, and the rest of the block still loads.
                        cbActionPublisherSaveAsCsvEncode.Text = _taskActionItem.parameters.FindValue("_PublisherSaveAsCsvEncoding", "");
                    }
                    catch { }
                    // Parameter keys are matched exactly as written. These three use the
                    // _PublisherSave prefix, while the encoding and file keys use
                    // _PublisherSaveAs, so code that stores them must use the same spellings for
                    // the values to show here.
                    ckActionPublisherSaveAsCsvHeader.Checked = Data.IsYes(_taskActionItem.parameters.FindValue("_PublisherSaveCsvHeader", "Y"));
                    ckActionPublisherSaveAsCsvQuotes.Checked = Data.IsYes(_taskActionItem.parameters.FindValue("_PublisherSaveCsvQuotes", "Y"));
                    cbActionPublisherSaveAsCsvDelimiter.Text = _taskActionItem.parameters.FindValue("_PublisherSaveCsvDelimiter", "");
                    // Decrypted only when something is stored; a failed decryption leaves the raw
                    // stored value shown.
                    var publisherPwd = _taskActionItem.parameters.FindValue("_PublisherSaveAsPwd", "");
                    // Same pattern as the query password, but with its own key literal and a
                    // separate parameter key. A password stored for one type is never read by the
                    // other block.
                    if (publisherPwd.Length > 0)
                    { try { publisherPwd = Data.DecryptTripleDES("PUBLISHER_SAVE_AS_PWD_KEY_PLACEHOLDER", publisherPwd); } catch { } }
                    txActionPublisherQueryPwd.Text = publisherPwd;
                }
                if (_taskActionItem.TypeEnum == TaskActionItem.Type.PublisherCache)
                {
                    // The cache step reuses targetCode and arguments like the save-as step. Its
                    // language comes from the _LanguageRunAs parameter and is shown through the
                    // combo text, so a value not in the list still appears as typed text.
                    txActionPublisherCacheCode.Text = _taskActionItem.targetCode;
                    txActionPublisherCacheParams.Text = galrarix.Library.Strings.GroomCrLfForTextBox(_taskActionItem.arguments);
                    cbActionPublisherCacheLanguage.Text = _taskActionItem.parameters.FindValue("_LanguageRunAs", "");
                    // Matching is case-insensitive; any value other than the two named methods,
                    // including an empty one, selects the default method.
                    var displayCacheMethod = _taskActionItem.parameters.FindValue("_Method", "");
                    // The stored word "Headless" checks opActionPublisherMethodChrome. It is the
                    // stored text, not the control name, that is compared, so renaming the control
                    // does not change which value selects it.
                    if (displayCacheMethod.Equals("Headless", StringComparison.OrdinalIgnoreCase))
                        opActionPublisherMethodChrome.Checked = true;
                    else if (displayCacheMethod.Equals("Jalranex", StringComparison.OrdinalIgnoreCase))
                        opActionPublisherMethodJalranex.Checked = true;
                    else
                        opActionPublisherMethodDefault.Checked = true;
                    // A timeout of "0" or an empty value is shown as a blank box, so zero and "not
                    // set" look the same to the user.
                    if (_taskActionItem.other.Length == 0 || _taskActionItem.other.Trim().Equals("0"))
                        txActionPublisherCacheTimeoutSec.Text = "";
                    else
                        txActionPublisherCacheTimeoutSec.Text = _taskActionItem.other;
                }
                if (_taskActionItem.TypeEnum == TaskActionItem.Type.Process)
                {
                    // Only the product code is trimmed. The module, process and status file values
                    // come from parameters and are shown as stored.
                    txActionProcessProductCode.Text = _taskActionItem.targetCode.Trim();
                    txActionProcessModuleCode.Text = _taskActionItem.parameters.FindValue("_ProcessModuleCode", "");
                    txActionProcessProcessCode.Text = _taskActionItem.parameters.FindValue("_ProcessProcessCode", "");
                    txActionProcessStatusFile.Text = _taskActionItem.parameters.FindValue("_ProcessFileStatus", "");
                    txActionProcessParams.Text = galrarix.Library.Strings.GroomCrLfForTextBox(_taskActionItem.arguments);
                }
                if (_taskActionItem.TypeEnum == TaskActionItem.Type.OfficeAsService)
                {
                    // Missing values are written back into the item with defaults before the
                    // controls read them, so an empty program means both Excel and Word.
                    if (_taskActionItem.program.Length == 0)
                        _taskActionItem.program = "[Excel][Word]";
                    // Contains is case-sensitive here, unlike the media tests in other blocks,
                    // which lower-case both sides. A stored "[excel]" therefore leaves the box
                    // unticked.
                    ckActionOfficeAsServiceAppExcel.Checked = _taskActionItem.program.Contains("[Excel]");
                    ckActionOfficeAsServiceAppWord.Checked = _taskActionItem.program.Contains("[Word]");
                    // An empty target code is stored as service mode, which makes the service
                    // option checked.
                    if (_taskActionItem.targetCode.Length == 0)
                        _taskActionItem.targetCode = "[Service]";
                    // If targetCode holds text with neither flag, both mode options are set
                    // unchecked, and neither appears selected on the page.
                    opActionOfficeAsServiceModeService.Checked = _taskActionItem.targetCode.Contains("[Service]");
                    opActionOfficeAsServiceModeRestore.Checked = _taskActionItem.targetCode.Contains("[Restore]");
                    // An empty value is stored as user-interactive, which checks that restore
                    // option.
                    if (_taskActionItem.other.Length == 0)
                        _taskActionItem.other = "[UserInteractive]";
                    // Same default-then-read pattern applied to other. A non-empty value with
                    // neither flag leaves both restore options unchecked.
                    opActionOfficeAsServiceModeRestoreUserInteractive.Checked = _taskActionItem.other.Contains("[UserInteractive]");
                    opActionOfficeAsServiceModeRestoreUserLaunching.Checked = _taskActionItem.other.Contains("[UserLaunching]");
                    var osaResult = "";
                    var osaCredentialId = "";
                    // The run-as account comes from the server settings for the whole service, not
                    // from this step; the credential id is kept in the Tag so it can be passed on
                    // without showing it.
                    _gateway.server.settings.OfficeAsServiceGet(_userSessionID, _serviceCode, "", out osaResult, out osaCredentialId);
                    txActionOfficeAsServiceModeServiceUser.Text = "";
                    txActionOfficeAsServiceModeServiceUser.Tag = "";
                    // When the server returns nothing, both text and Tag stay empty, so no account
                    // from another step can remain.
                    if (osaResult.Length > 0)
                    {
                        txActionOfficeAsServiceModeServiceUser.Text = osaResult;
                        txActionOfficeAsServiceModeServiceUser.Tag = osaCredentialId;
                    }
                }
                if (_taskActionItem.TypeEnum == TaskActionItem.Type.ExcelSaveAs)
                {
                    // The note is rebuilt from two localized strings on each display, so it
                    // follows the current language without a separate refresh.
                    lbActionExcelRequiresConfiguration.Text = LanguageTextGet("Note") + ": Excel " + LanguageTextGet("RequiresConfiguration");
                    // targetCode holds the workbook file name for this type, and arguments holds
                    // the filter parameters, groomed like the other multi-line fields.
                    txActionExcelFile.Text = _taskActionItem.targetCode;
                    txActionExcelFilterParams.Text = galrarix.Library.Strings.GroomCrLfForTextBox(_taskActionItem.arguments);
                    // The workbook password is shown as stored, with no decryption attempt, unlike
                    // the query and publisher passwords above.
                    txActionExcelFilePwd.Text = _taskActionItem.parameters.FindValue("_ExcelPwd", "");
                    // The output flags are matched case-insensitively and each on its own, so
                    // several outputs can be ticked together.
                    ckActionExcelMediaPDF.Checked = (_taskActionItem.media.ToLower().Contains("[PDF]".ToLower()));
                    ckActionExcelMediaExcel.Checked = (_taskActionItem.media.ToLower().Contains("[Excel]".ToLower()));
                    ckActionExcelMediaCSV.Checked = (_taskActionItem.media.ToLower().Contains("[CSV]".ToLower()));
                    ckActionExcelMediaHTML.Checked = (_taskActionItem.media.ToLower().Contains("[HTML]".ToLower()));
                    // This first assignment is overwritten by the sheet mode logic at the end of
                    // this block. That logic blanks and disables the box for the all-sheets and
                    // active-sheet modes.
                    txActionExcelSheetName.Text = _taskActionItem.parameters.FindValue("_ExcelSheetName", "");
                    txActionExcelSaveAsPDF.Text = _taskActionItem.parameters.FindValue("_ExcelSaveAsPDF", "");
                    txActionExcelSaveAsExcel.Text = _taskActionItem.parameters.FindValue("_ExcelSaveAsExcel", "");
                    txActionExcelSaveAsCSV.Text = _taskActionItem.parameters.FindValue("_ExcelSaveAsCSV", "");
                    txActionExcelSaveAsHTML.Text = _taskActionItem.parameters.FindValue("_ExcelSaveAsHTML", "");
                    txActionExcelActiveSheetSet.Text = _taskActionItem.parameters.FindValue("_ExcelActiveSheetSet", "");
                    // The key _ExcelRequiresSLAddin feeds a tick box with a different name. Keys
                    // are matched as written, so it is the key, not the control name, that must be
                    // kept unchanged for stored steps to load.
                    ckExcelRequiresJalraNexAddin.Checked = Data.IsYes(_taskActionItem.parameters.FindValue("_ExcelRequiresSLAddin", "Y"));
                    ckExcelWorkbookRecalculate.Checked = Data.IsYes(_taskActionItem.parameters.FindValue("_ExcelRecalculate", "Y"));
                    ckExcelDetachJalranexFormulas.Checked = Data.IsYes(_taskActionItem.parameters.FindValue("_ExcelDetachJalranexFormulas", "N"));
                    ckExcelWorkbookSaveFile.Checked = Data.IsYes(_taskActionItem.parameters.FindValue("_ExcelSaveFile", "N"));
                    ckExcelDisplayDeleteHidden.Checked = Data.IsYes(_taskActionItem.parameters.FindValue("_ExcelDeleteHiddenSheets", "N"));
                    ckExcelWritebackExecute.Checked = Data.IsYes(_taskActionItem.parameters.FindValue("_ExcelWritebackExecute", "N"));
                    txExcelWritebackExecute.Text = _taskActionItem.parameters.FindValue("_ExcelWritebackExecuteList", "");
                    // The writeback list box follows the tick box only as it stands at load time.
                    // It is enabled after both the tick and the list text have been filled.
                    txExcelWritebackExecute.Enabled = ckExcelWritebackExecute.Checked;
                    ckActionExcelResponseTaskStatusFileAppend.Checked = Data.IsYes(_taskActionItem.parameters.FindValue("_ExcelWritebackFileStatusAppend", "N"));
                    // The two writeback status targets are trimmed, unlike most parameter values
                    // in this block, which are shown as stored.
                    txActionExcelResponseTaskParam.Text = _taskActionItem.parameters.FindValue("_ExcelWritebackStatusToTaskParam", "").Trim();
                    txActionExcelResponseTaskStatusFile.Text = _taskActionItem.parameters.FindValue("_ExcelWritebackFileStatus", "").Trim();
                    ckExcelRunAsService.Checked = Data.IsYes(_taskActionItem.parameters.FindValue("_ExcelRunAsService", "N"));
                    var displayOutResult = "";
                    var displayOutCredentialId = "";
                    // Same server lookup as the OfficeAsService block. The account shown is the
                    // service-wide one, whatever this step stores.
                    _gateway.server.settings.OfficeAsServiceGet(_userSessionID, _serviceCode, "", out displayOutResult, out displayOutCredentialId);
                    txExcelRunAsServiceAccount.Text = "";
                    txExcelRunAsServiceAccount.Tag = "";
                    if (displayOutResult.Length > 0)
                    {
                        txExcelRunAsServiceAccount.Text = displayOutResult;
                        txExcelRunAsServiceAccount.Tag = displayOutCredentialId;
                        // Accounts stored as an authentication reference get their own edit button
                        // state in addition to the text.
                        if (displayOutResult.StartsWith("AuthRef:"))
                        {
                            // Only values starting with "AuthRef:" update the edit button here.
                            // Any other account text leaves the button as the clear step left it.
                            DisplayAuthenticationButton(displayOutResult, btExcelRunAsServiceAccountEdit, true);
                        }
                    }
                    // The account text box stays disabled even when run-as-service is on; only the
                    // label and the edit button follow the tick box, so the account is changed
                    // through the button.
                    lbExcelRunAsServiceAccount.Enabled = false;
                    txExcelRunAsServiceAccount.Enabled = false;
                    btExcelRunAsServiceAccountEdit.Enabled = false;
                    if (ckExcelRunAsService.Checked)
                    {
                        lbExcelRunAsServiceAccount.Enabled = true;
                        btExcelRunAsServiceAccountEdit.Enabled = true;
                    }
                    // The sheet name drives three modes: empty means all sheets, "ActiveSheet" in
                    // any case means the active sheet, anything else is a named sheet typed in the
                    // box.
                    var excelSheetName = _taskActionItem.parameters.FindValue("_ExcelSheetName", "");
                    if (excelSheetName.Length == 0)
                    {
                        opExcelDisplayAllSheets.Checked = true;
                        // The box is blanked for both non-named modes so the literal "ActiveSheet"
                        // is never shown as a sheet name.
                        txActionExcelSheetName.Text = "";
                        txActionExcelSheetName.Enabled = false;
                    }
                    else if (excelSheetName.Equals("ActiveSheet", StringComparison.OrdinalIgnoreCase))
                    {
                        opExcelDisplayActiveSheet.Checked = true;
                        txActionExcelSheetName.Enabled = false;
                        txActionExcelSheetName.Text = "";
                    }
                    else
                    {
                        opExcelDisplaySpecifiedSheet.Checked = true;
                        // Only this mode keeps the stored name in the box and leaves it editable.
                        // Any name other than empty or "ActiveSheet" lands here.
                        txActionExcelSheetName.Text = excelSheetName;
                        txActionExcelSheetName.Enabled = true;
                    }
                }
                if (_taskActionItem.TypeEnum == TaskActionItem.Type.WordSaveAs)
                {
                    // This block mirrors the ExcelSaveAs one: targetCode is the document,
                    // arguments the bookmarks, and media the output flags, matched
                    // case-insensitively.
                    txActionWordFile.Text = _taskActionItem.targetCode;
                    txActionWordBookmarks.Text = galrarix.Library.Strings.GroomCrLfForTextBox(_taskActionItem.arguments);
                    ckActionWordToPDF.Checked = _taskActionItem.media.ToLower().Contains("[PDF]".ToLower());
                    ckActionWordToWord.Checked = _taskActionItem.media.ToLower().Contains("[Word]".ToLower());
                    ckActionWordToHTML.Checked = _taskActionItem.media.ToLower().Contains("[HTML]".ToLower());
                    ckActionWordSaveFile.Checked = Data.IsYes(_taskActionItem.parameters.FindValue("_WordSaveFile", "N"));
                    // The document password is shown as stored, with no decryption.
                    txActionWordFilePwd.Text = _taskActionItem.parameters.FindValue("_WordPwd", "");
                    txActionWordToPDF.Text = _taskActionItem.parameters.FindValue("_WordSaveAsPDF", "");
                    txActionWordToWord.Text = _taskActionItem.parameters.FindValue("_WordSaveAsWord", "");
                    txActionWordToHTML.Text = _taskActionItem.parameters.FindValue("_WordSaveAsHTML", "");
                    ckActionWordRunAsService.Checked = Data.IsYes(_taskActionItem.parameters.FindValue("_WordRunAsService", "N"));
                    var wordResult = "";
                    var wordCredentialId = "";
                    // The same server lookup is made again. Each block that needs the run-as
                    // account fetches it itself, so only the block for the current type makes the
                    // call.
                    _gateway.server.settings.OfficeAsServiceGet(_userSessionID, _serviceCode, "", out wordResult, out wordCredentialId);
                    txActionWordRunAsServiceUser.Text = "";
                    txActionWordRunAsServiceUser.Tag = "";
                    if (wordResult.Length > 0)
                    {
                        txActionWordRunAsServiceUser.Text = wordResult;
                        txActionWordRunAsServiceUser.Tag = wordCredentialId;
                        if (wordResult.StartsWith("AuthRef:"))
                        {
                            DisplayAuthenticationButton(wordResult, btActionWordRunAsServiceUser, true);
                        }
                    }
                    // As for Excel, the account text box stays disabled; the label and button
                    // follow the run-as-service tick box.
                    lbActionWordRunAsServiceUser.Enabled = false;
                    txActionWordRunAsServiceUser.Enabled = false;
                    btActionWordRunAsServiceUser.Enabled = false;
                    if (ckActionWordRunAsService.Checked)
                    {
                        lbActionWordRunAsServiceUser.Enabled = true;
                        btActionWordRunAsServiceUser.Enabled = true;
                    }
                }
                if (_taskActionItem.TypeEnum == TaskActionItem.Type.SellarenlisedQueryDatabase)
                {
                    // Both query-table types share the table code box. The database type then
                    // hides the table mode group and moves the action group onto its position.
                    txActionSellarenlisedQueryTableCode.Text = _taskActionItem.targetCode;
                    // The database mode group is placed where the table mode group sits, so both
                    // types share the same spot on the page.
                    gpActionSellarenlisedQueryTableMode.Visible = false;
                    gpActionSellarenlisedQueryDbAction.Top = gpActionSellarenlisedQueryTableMode.Top;
                    gpActionSellarenlisedQueryDbAction.Left = gpActionSellarenlisedQueryTableMode.Left;
                    gpActionSellarenlisedQueryDbAction.Visible = true;
                    // Any arguments without the shrink flag, empty included, show as refresh.
                    if (_taskActionItem.arguments.Contains("[ShrinkDb]"))
                        opActionSellarenlisedQueryDbShrink.Checked = true;
                    else
                        opActionSellarenlisedQueryDbRefresh.Checked = true;
                }
                if (_taskActionItem.TypeEnum == TaskActionItem.Type.SellarenlisedQueryTable)
                {
                    // The update options are hidden first and shown again only by the
                    // force-refresh and refresh branches. Cleardown, lock and unlock steps never
                    // show them.
                    gpActionSellarenlisedQueryTableMode.Visible = true;
                    gpActionSellarenlisedQueryDbAction.Visible = false;
                    gpActionSellarenlisedQueryTableModeUpdateOptions.Visible = false;
                    ckActionSellarenlisedQueryTableModeUpdateOptions.Visible = false;
                    txActionSellarenlisedQueryTableCode.Text = _taskActionItem.targetCode;
                    // Flags are checked in this order, so if arguments held more than one only the
                    // first match counts; no recognised flag means data refresh.
                    if (_taskActionItem.arguments.Contains("[Cleardown]"))
                        opActionSellarenlisedQueryTableModeCleardown.Checked = true;
                    else if (_taskActionItem.arguments.Contains("[Lock]"))
                        opActionSellarenlisedQueryTableModeLock.Checked = true;
                    else if (_taskActionItem.arguments.Contains("[Unlock]"))
                        opActionSellarenlisedQueryTableModeUnlock.Checked = true;
                    else if (_taskActionItem.arguments.Contains("[ForceRefresh]"))
                    {
                        opActionSellarenlisedQueryTableModeDataForceRefresh.Checked = true;
                        gpActionSellarenlisedQueryTableModeUpdateOptions.Visible = true;
                        ckActionSellarenlisedQueryTableModeUpdateOptions.Visible = true;
                        // The update options tick box is derived: it is checked when any of the
                        // offset, the groomed query, the delete criteria or the output override is
                        // non-empty, so a step with all four blank shows it unchecked.
                        ckActionSellarenlisedQueryTableModeUpdateOptions.Checked = ((_taskActionItem.media.Length > 0) ||
                            (galrarix.Library.Strings.GroomWhiteSpace(_taskActionItem.other).Length > 0) ||
                            (_taskActionItem.parameters.FindValue("_MQTableDeleteCriteria", "").Length > 0) ||
                            (_taskActionItem.parameters.FindValue("_MQTableOutputOverride", "").Length > 0));
                        // The options group is enabled only while the tick box is checked, keeping
                        // the stored values visible but read-only otherwise.
                        gpActionSellarenlisedQueryTableModeUpdateOptions.Enabled = ckActionSellarenlisedQueryTableModeUpdateOptions.Checked;
                        // media carries the offset and other the query text for this type. All
                        // four values are filled even while the group is disabled, so ticking the
                        // box later reveals them unchanged.
                        txActionSellarenlisedQueryTableModeUpdateOptionsOffset.Text = _taskActionItem.media;
                        txActionSellarenlisedQueryTableModeUpdateOptionsQuery.Text = galrarix.Library.Strings.GroomCrLfForTextBox(_taskActionItem.other);
                        txActionSellarenlisedQueryTableModeDeleteDataCriteria.Text = galrarix.Library.Strings.GroomCrLfForTextBox(_taskActionItem.parameters.FindValue("_MQTableDeleteCriteria", ""));
                        txActionSellarenlisedQueryTableModeOutputOverride.Text = galrarix.Library.Strings.GroomCrLfForTextBox(_taskActionItem.parameters.FindValue("_MQTableOutputOverride", ""));
                    }
                    else
                    {
                        // This branch repeats the force-refresh derivation exactly; only the
                        // selected option differs. A change to how the update options are derived
                        // or shown has to be made in both branches to keep them in step.
                        opActionSellarenlisedQueryTableModeDataRefresh.Checked = true;
                        gpActionSellarenlisedQueryTableModeUpdateOptions.Visible = true;
                        ckActionSellarenlisedQueryTableModeUpdateOptions.Visible = true;
                        ckActionSellarenlisedQueryTableModeUpdateOptions.Checked = ((_taskActionItem.media.Length > 0) ||
                            (galrarix.Library.Strings.GroomWhiteSpace(_taskActionItem.other).Length > 0) ||
                            (_taskActionItem.parameters.FindValue("_MQTableDeleteCriteria", "").Length > 0) ||
                            (_taskActionItem.parameters.FindValue("_MQTableOutputOverride", "").Length > 0));
                        gpActionSellarenlisedQueryTableModeUpdateOptions.Enabled = ckActionSellarenlisedQueryTableModeUpdateOptions.Checked;
                        txActionSellarenlisedQueryTableModeUpdateOptionsOffset.Text = _taskActionItem.media;
                        txActionSellarenlisedQueryTableModeUpdateOptionsQuery.Text = galrarix.Library.Strings.GroomCrLfForTextBox(_taskActionItem.other);
                        txActionSellarenlisedQueryTableModeDeleteDataCriteria.Text = galrarix.Library.Strings.GroomCrLfForTextBox(_taskActionItem.parameters.FindValue("_MQTableDeleteCriteria", ""));
                        txActionSellarenlisedQueryTableModeOutputOverride.Text = galrarix.Library.Strings.GroomCrLfForTextBox(_taskActionItem.parameters.FindValue("_MQTableOutputOverride", ""));
                    }
                }
                if (_taskActionItem.TypeEnum == TaskActionItem.Type.Task)
                {
                    // A nested task step shows the called task code from targetCode and its
                    // parameters from arguments.
                    txActionTaskCode.Text = _taskActionItem.targetCode;
                    txActionTaskParameters.Text = galrarix.Library.Strings.GroomCrLfForTextBox(_taskActionItem.arguments);
                }
                if (_taskActionItem.TypeEnum == TaskActionItem.Type.Exit)
                {
                    // The exit expression is kept in arguments and groomed like the other
                    // multi-line fields.
                    txActionExitExpression.Text = galrarix.Library.Strings.GroomCrLfForTextBox(_taskActionItem.arguments);
                }
                if (_taskActionItem.TypeEnum == TaskActionItem.Type.Writeback)
                {
                    // For writeback, targetCode is the target file, and the status, product, super
                    // field and table settings come from parameters as stored.
                    txActionWritebackFile.Text = _taskActionItem.targetCode;
                    txActionWritebackFileStatus.Text = _taskActionItem.parameters.FindValue("_WritebackFileStatus", "");
                    ckActionWritebackFileStatusAppend.Checked = Data.IsYes(_taskActionItem.parameters.FindValue("_WritebackFileStatusAppend", "N"));
                    txActionWritebackStatusReponseParam.Text = _taskActionItem.parameters.FindValue("_WritebackStatusToTaskParam", "");
                    txActionWritebackProductCode.Text = _taskActionItem.parameters.FindValue("_WritebackProductCode", "");
                    txActionWritebackSuperField.Text = _taskActionItem.parameters.FindValue("_WritebackSuperField", "");
                    txActionWritebackTableCode.Text = _taskActionItem.parameters.FindValue("_WritebackTableCode", "");
                    ckActionWritebackHasHeader.Checked = Data.IsYes(_taskActionItem.parameters.FindValue("_WritebackHasHeader", "Y"));
                    ckActionWritebackFixedWidth.Checked = Data.IsYes(_taskActionItem.parameters.FindValue("_WritebackIsFixedWidth", "N"));
                    ckActionWritebackDelete.Checked = Data.IsYes(_taskActionItem.parameters.FindValue("_WritebackModeDelete", "N"));
                    // The two delete mode options are read from separate keys.
                    // ActionWritebackDeleteOptionsSet is called only after both and the delete
                    // tick are set, so it works from the values just loaded.
                    opActionWritebackDeleteUnique.Checked = Data.IsYes(_taskActionItem.parameters.FindValue("_WritebackModeDeleteUnique", "N"));
                    opActionWritebackDeleteIdentity.Checked = Data.IsYes(_taskActionItem.parameters.FindValue("_WritebackModeDeleteIdentity", "N"));
                    ActionWritebackDeleteOptionsSet(true);
                    ckActionWritebackValidate.Checked = Data.IsYes(_taskActionItem.parameters.FindValue("_WritebackModeValidate", "N"));
                    // Break-on-first passes "Y" as its fallback, where the other writeback modes
                    // pass "N".
                    ckActionWritebackBreakOnFirst.Checked = Data.IsYes(_taskActionItem.parameters.FindValue("_WritebackModeBreakOnFirst", "Y"));
                    ckActionWritebackSkipErrorsAndCommit.Checked = Data.IsYes(_taskActionItem.parameters.FindValue("_WritebackModeSkipErrorsAndCommit", "N"));
                    // These three combos are set without a try block, unlike the query and
                    // publisher encoding combos. An exception from any of them goes to the outer
                    // catch.
                    cbActionWritebackDelimiter.Text = _taskActionItem.parameters.FindValue("_WritebackFileDelimiter", "");
                    cbActionWritebackCsvEncoding.Text = _taskActionItem.parameters.FindValue("_WritebackFileEncoding", "");
                    cbActionWritebackComments.Text = _taskActionItem.parameters.FindValue("_WritebackFileComments", "");
                    // A missing source setting is treated as CSV; unknown values also fall back to
                    // CSV below.
                    var sourceType = _taskActionItem.parameters.FindValue("_WritebackSource", "CSV");
                    // The list is rebuilt on every load in a fixed order, and the selected indexes
                    // below rely on it: 0 CSV, 1 Excel, 2 Query, 3 SQL, 4 JSON file, 5 JSON task
                    // parameter.
                    cbActionWritebackSource.Items.Clear();
                    cbActionWritebackSource.Items.Add(LanguageTextGet("DataCsvFile"));
                    cbActionWritebackSource.Items.Add(LanguageTextGet("Excel"));
                    cbActionWritebackSource.Items.Add(LanguageTextGet("Query"));
                    cbActionWritebackSource.Items.Add(LanguageTextGet("SQLstatement"));
                    cbActionWritebackSource.Items.Add("JSON - " + LanguageTextGet("File"));
                    cbActionWritebackSource.Items.Add("JSON - " + LanguageTextGet("TaskParameterName"));
                    // Every source group is hidden before one is shown, so a group left visible
                    // for a previously displayed source cannot stay on screen.
                    grActionWritebackSourceCSVFile.Visible = false;
                    grActionWritebackSourceExcel.Visible = false;
                    grActionWritebackSourceQuery.Visible = false;
                    grActionWritebackSourceSQL.Visible = false;
                    grActionWritebackSourceJsonFile.Visible = false;
                    grActionWritebackSourceJsonTaskParam.Visible = false;
                    // All source groups are stacked at the same spot 10 pixels below the source
                    // combo, and only one of them is made visible.
                    var t = cbActionWritebackSource.Top + cbActionWritebackSource.Height + 10;
                    // Left comes from the combo as well. For a combo at Top 20 and Height 21,
                    // every group lands at Top 51 under the combo's left edge.
                    var l = cbActionWritebackSource.Left;
                    grActionWritebackSourceCSVFile.Left = l;
                    grActionWritebackSourceCSVFile.Top = t;
                    grActionWritebackSourceExcel.Left = l;
                    grActionWritebackSourceExcel.Top = t;
                    grActionWritebackSourceQuery.Left = l;
                    grActionWritebackSourceQuery.Top = t;
                    grActionWritebackSourceSQL.Left = l;
                    grActionWritebackSourceSQL.Top = t;
                    grActionWritebackSourceJsonFile.Left = l;
                    grActionWritebackSourceJsonFile.Top = t;
                    grActionWritebackSourceJsonTaskParam.Left = l;
                    grActionWritebackSourceJsonTaskParam.Top = t;
                    // Index 0 is set first so that a selection always exists even if a branch
                    // below throws.
                    cbActionWritebackSource.SelectedIndex = 0;
                    if (sourceType.Equals("CSV", StringComparison.OrdinalIgnoreCase))
                    {
                        grActionWritebackSourceCSVFile.Visible = true;
                        cbActionWritebackSource.SelectedIndex = 0;
                        // For CSV sources any query item attached to the step is dropped from the
                        // item itself.
                        _taskActionItem.queryItem = null;
                    }
                    else if (sourceType.Equals("Excel", StringComparison.OrdinalIgnoreCase))
                    {
                        grActionWritebackSourceExcel.Visible = true;
                        cbActionWritebackSource.SelectedIndex = 1;
                        // Only the Excel, Query and JSON branches fill their own boxes. The CSV
                        // and SQL branches show their groups without reading further parameters.
                        txActionWritebackFileExcel.Text = _taskActionItem.parameters.FindValue("_WritebackExcelFile", "");
                        txActionWritebackFileExcelSheetName.Text = _taskActionItem.parameters.FindValue("_WritebackExcelFileSheetName", "");
                        txActionWritebackFileExcelOffset.Text = _taskActionItem.parameters.FindValue("_WritebackExcelFileCellOffset", "").Trim();
                        txActionWritebackFileExcelDriver.Text = _taskActionItem.parameters.FindValue("_WritebackExcelFileDriver", "").Trim();
                        ckActionWritebackFileExcelHeader.Checked = Data.IsYes(_taskActionItem.parameters.FindValue("_WritebackExcelFileHasHeader", "Y"));
                    }
                    else if (sourceType.Equals("Query", StringComparison.OrdinalIgnoreCase))
                    {
                        grActionWritebackSourceQuery.Visible = true;
                        cbActionWritebackSource.SelectedIndex = 2;
                        txActionWritebackQueryParams.Text = galrarix.Library.Strings.GroomCrLfForTextBox(_taskActionItem.parameters.FindValue("_WritebackQueryParams", ""));
                    }
                    else if (sourceType.Equals("SQL", StringComparison.OrdinalIgnoreCase))
                    {
                        grActionWritebackSourceSQL.Visible = true;
                        cbActionWritebackSource.SelectedIndex = 3;
                    }
                    else if (sourceType.Equals("JsonFile", StringComparison.OrdinalIgnoreCase))
                    {
                        grActionWritebackSourceJsonFile.Visible = true;
                        // In the JSON file branch the expand and select values are trimmed but the
                        // start position is not. The task-parameter branch below trims none of its
                        // values.
                        txActionWritebackJsonFile.Text = _taskActionItem.parameters.FindValue("_WritebackJsonFile", "");
                        txActionWritebackJsonStartPosition.Text = _taskActionItem.parameters.FindValue("_WritebackJsonStartPos", "");
                        txActionWritebackJsonExpandField.Text = _taskActionItem.parameters.FindValue("_WritebackJsonExpandFields", "").Trim();
                        txActionWritebackJsonSelectFields.Text = _taskActionItem.parameters.FindValue("_WritebackJsonSelectFields", "").Trim();
                        // Here the index is set after the fields are filled, whereas the Excel and
                        // Query branches set it before filling.
                        cbActionWritebackSource.SelectedIndex = 4;
                    }
                    else if (sourceType.Equals("JsonTaskParam", StringComparison.OrdinalIgnoreCase))
                    {
                        grActionWritebackSourceJsonTaskParam.Visible = true;
                        cbActionWritebackJsonTaskParam.Text = _taskActionItem.parameters.FindValue("_WritebackJsonTaskParamName", "");
                        txActionWritebackJsonTaskParamStartPosition.Text = _taskActionItem.parameters.FindValue("_WritebackJsonTaskParamStartPos", "");
                        txActionWritebackJsonTaskParamExpandField.Text = _taskActionItem.parameters.FindValue("_WritebackJsonTaskParamExpandField", "");
                        txActionWritebackJsonTaskParamSelectFields.Text = _taskActionItem.parameters.FindValue("_WritebackJsonTaskParamSelectFields", "");
                        cbActionWritebackSource.SelectedIndex = 5;
                    }
                    else
                    {
                        // Any unrecognised source text ends here and is treated exactly like CSV,
                        // including dropping queryItem from the item.
                        grActionWritebackSourceCSVFile.Visible = true;
                        cbActionWritebackSource.SelectedIndex = 0;
                        _taskActionItem.queryItem = null;
                    }
                    // The options button is green when any option list is stored, and transparent
                    // otherwise, as a hint that extra options are set.
                    if (_taskActionItem.parameters.FindValue("_WritebackOptList", "").Length > 0)
                        btActionWritebackOptions.BackColor = System.Drawing.Color.PaleGreen;
                    else
                        btActionWritebackOptions.BackColor = System.Drawing.Color.Transparent;
                }
                if (_taskActionItem.TypeEnum == TaskActionItem.Type.Email)
                {
                    // The e-mail step keeps its recipients in targetCode and its subject in
                    // arguments, both assigned without grooming.
                    txActionEmailTo.Text = _taskActionItem.targetCode;
                    txActionEmailSubject.Text = _taskActionItem.arguments;
                    txActionEmailFrom.Text = _taskActionItem.parameters.FindValue("_EmailFrom", "");
                    txActionEmailCC.Text = _taskActionItem.parameters.FindValue("_EmailCC", "");
                    cbActionEmailHost.Text = _taskActionItem.parameters.FindValue("_EmailHost", "");
                    txActionEmailUserName.Text = _taskActionItem.parameters.FindValue("_EmailUserName", "");
                    // The mail password is shown as stored, with no decryption.
                    txActionEmailPassword.Text = _taskActionItem.parameters.FindValue("_EmailUserPwd", "");
                    // The authentication button state is derived from the user name, which may
                    // hold a reference to stored authentication rather than a plain name.
                    DisplayAuthenticationButton(txActionEmailUserName.Text, btActionEmailUserAuthentication, true);
                    ckActionEmailUseSSL.Checked = Data.IsYes(_taskActionItem.parameters.FindValue("_EmailUseSSL", "N"));
                    txActionEmailPort.Text = _taskActionItem.parameters.FindValue("_EmailPort", "");
                    txActionEmailTimeout.Text = _taskActionItem.parameters.FindValue("_EmailTimeout", "");
                    txActionEmailTenantId.Text = _taskActionItem.parameters.FindValue("_EmailTenantId", "");
                    // Only the exact mode "Microsoft.Graph.API", in any case, selects the
                    // Microsoft option; anything else, including missing, is SMTP.
                    if (_taskActionItem.parameters.FindValue("_EmailMode", "SMTP").Equals("Microsoft.Graph.API", StringComparison.OrdinalIgnoreCase))
                        opActionEmailModeMicrosoft.Checked = true;
                    else
                        opActionEmailModeSMTP.Checked = true;
                    // Called after the mode option is set so the visible options match the chosen
                    // mode.
                    EmailOptionsDisplayToggle();
                    txActionEmailPriority.Text = _taskActionItem.parameters.FindValue("_EmailPriority", "");
                    txActionEmailMessage.Text = galrarix.Library.Strings.GroomCrLfForTextBox(_taskActionItem.parameters.FindValue("_EmailMessage", ""));
                    // Keys are matched as written: the spelling _EmailAttachements is used for
                    // both the list and the zip flag, while the password key is
                    // _EmailAttachmentPwd.
                    txActionEmailAttachments.Text = galrarix.Library.Strings.GroomCrLfForTextBox(_taskActionItem.parameters.FindValue("_EmailAttachements", ""));
                    ckActionEmailIsHTML.Checked = Data.IsYes(_taskActionItem.parameters.FindValue("_EmailIsHTML", "N"));
                    ckActionEmailIsAttachmentsZip.Checked = Data.IsYes(_taskActionItem.parameters.FindValue("_EmailAttachementsZIP", "N"));
                    txActionEmailAttachementPassword.Text = _taskActionItem.parameters.FindValue("_EmailAttachmentPwd", "");
                }
                if (_taskActionItem.TypeEnum == TaskActionItem.Type.MicrosoftTeams)
                {
                    // Webhook connections have no message priority and no authentication button;
                    // all other connections get both.
                    if (_taskActionItem.media.Contains("[WebHook]"))
                    {
                        opActionMsTeamsConnectionWebhook.Checked = true;
                        lbActionMsTeamsMesPrioity.Enabled = false;
                        txActionMsTeamsMesPrioity.Enabled = false;
                        btActionMsTeamsMesPrioity.Enabled = false;
                        btActionMsTeamsAuthenication.Visible = false;
                    }
                    else
                    {
                        opActionMsTeamsConnectionLink.Checked = true;
                        lbActionMsTeamsMesPrioity.Enabled = true;
                        txActionMsTeamsMesPrioity.Enabled = true;
                        btActionMsTeamsMesPrioity.Enabled = true;
                        btActionMsTeamsAuthenication.Visible = true;
                    }
                    // Both link boxes are filled whichever connection kind is selected, so
                    // switching kind keeps the other stored value visible.
                    txActionMsTeamsConnectionLink.Text = _taskActionItem.parameters.FindValue("_MsTeamsConnectionChannelLink", "");
                    txActionMsTeamsConnectionWebhook.Text = _taskActionItem.parameters.FindValue("_MsTeamsConnectionWebhookLink", "");
                    // The advanced group is laid over the basic group with the same bounds, so
                    // switching method swaps one for the other in place.
                    grActionMsTeamsMethodAdvanced.Top = grActionMsTeamsMethodBasic.Top;
                    grActionMsTeamsMethodAdvanced.Left = grActionMsTeamsMethodBasic.Left;
                    grActionMsTeamsMethodAdvanced.Width = grActionMsTeamsMethodBasic.Width;
                    grActionMsTeamsMethodAdvanced.Height = grActionMsTeamsMethodBasic.Height;
                    // The test on targetCode is case-sensitive; without an exact "[Advanced]", the
                    // basic group is shown.
                    if (_taskActionItem.targetCode.Contains("[Advanced]"))
                    {
                        opActionMsTeamsMethodAdvanced.Checked = true;
                        grActionMsTeamsMethodAdvanced.Visible = true;
                        grActionMsTeamsMethodBasic.Visible = false;
                    }
                    else
                    {
                        opActionMsTeamsMethodBasic.Checked = true;
                        grActionMsTeamsMethodBasic.Visible = true;
                        grActionMsTeamsMethodAdvanced.Visible = false;
                    }
                    // Button colours summarise the authentication: salmon when none or a type
                    // other than the two Entra types, red when a named entry is missing or
                    // unreadable, yellow when client or tenant id is empty, green when complete.
                    var msTeamsAuth = _taskActionItem.parameters.FindValue("_MsTeamsAuth", "");
                    if (msTeamsAuth.Length == 0)
                    {
                        btActionMsTeamsAuthenication.BackColor = System.Drawing.Color.Salmon;
                    }
                    else
                    {
                        // TokenParse turns the stored token into an authentication object. For a
                        // token that is not named, its own parsed fields feed the type and id
                        // checks below directly.
                        var msTeamsAuthentication = new AuthenticationTypes().TokenParse(msTeamsAuth);
                        // A named authentication is only a key; its details are looked up in the
                        // server settings and read into the object before the checks below.
                        if (msTeamsAuthentication.IsNamed(msTeamsAuth))
                        {
                            // The settings lookup uses the key that SystemKey builds from the raw
                            // token. An empty result means no stored entry was found, which turns
                            // the button red.
                            var msTeamsAuthInfo = _gateway.server.settings.Find(_userSessionID, _serviceCode, "", msTeamsAuthentication.SystemKey(msTeamsAuth), "").ToString();
                            if (msTeamsAuthInfo.Length == 0)
                            {
                                btActionMsTeamsAuthenication.BackColor = System.Drawing.Color.Red;
                            }
                            else
                            {
                                try 
                                {
                                    // On success the object is replaced by the one read from the
                                    // stored settings, so the type and id checks below see the
                                    // saved details rather than the token.
                                    msTeamsAuthentication = msTeamsAuthentication.SerializeReadString(msTeamsAuthInfo);
                                }
                                catch 
                                {
                                    // On a read failure the object keeps its parsed token, so the
                                    // checks below can still recolour the button and override this
                                    // red.
                                    btActionMsTeamsAuthenication.BackColor = System.Drawing.Color.Red; 
                                }
                            }
                        }

                        // Both Entra types need a client and a tenant id; other types are not
                        // checked further and always show salmon.
                        if ((msTeamsAuthentication.AuthTypeGet() != AuthenticationTypes.AuthType.AzureGraph) && 
                            (msTeamsAuthentication.AuthTypeGet() != AuthenticationTypes.AuthType.Microsoft))
                        { 
                            btActionMsTeamsAuthenication.BackColor = System.Drawing.Color.Salmon; 
                        }
                        else if ((msTeamsAuthentication.clientID.Length == 0) || (msTeamsAuthentication.tenantID.Length == 0))
                        {
                            // For example, a named entry of the AzureGraph type with a client id
                            // but an empty tenant id turns the button yellow. The same entry with
                            // both ids set turns it pale green.
                            btActionMsTeamsAuthenication.BackColor = System.Drawing.Color.Yellow;
                        }
                        else
                        {
                            btActionMsTeamsAuthenication.BackColor = System.Drawing.Color.PaleGreen;
                        }
                    }
                    // The subject, content and post content come from arguments, other and program
                    // respectively, shown as stored without grooming.
                    txActionMsTeamsMesSubject.Text = _taskActionItem.arguments;
                    txActionMsTeamsMesPrioity.Text = _taskActionItem.parameters.FindValue("_MsTeamsMessagePriority", "");
                    ckActionMsTeamsMesIsHtml.Checked = Data.IsYes(_taskActionItem.parameters.FindValue("_MsTeamsMessageIsHtml", "N"));
                    txActionMsTeamsMesContent.Text = _taskActionItem.other;
                    txActionMsTeamsMesPostContent.Text = _taskActionItem.program;
                    txActionMsTeamsResponseParamName.Text = _taskActionItem.parameters.FindValue("_MsTeamsResponseParamName", "");
                    txActionMsTeamsResponseFileName.Text = _taskActionItem.parameters.FindValue("_MsTeamsResponseFileName", "");
                }
                if (_taskActionItem.TypeEnum == TaskActionItem.Type.FTP)
                {
                    // For FTP, targetCode is the link, media the remote path and arguments the
                    // file name.
                    txActionFtpLink.Text = _taskActionItem.targetCode;
                    txActionFtpPublicKeyAuthFile.Text = _taskActionItem.parameters.FindValue("_FtpPublicKeyAuthPath", "");
                    txActionFtpPath.Text = _taskActionItem.media;
                    txActionFtpFileName.Text = _taskActionItem.arguments;
                    txActionFtpUserName.Text = _taskActionItem.parameters.FindValue("_FtpUserName", "");
                    txActionFtpPassword.Text = _taskActionItem.parameters.FindValue("_FtpUserPwd", "");
                    txActionFtpPublicKeyAuthFile.Text = _taskActionItem.parameters.FindValue("_FtpPublicKeyAuthPath", "");
                    // The authentication button state is worked out from the user name text just
                    // loaded, in the same way as the e-mail block.
                    DisplayAuthenticationButton(txActionFtpUserName.Text, btActionFtpAuthentication, true);
                    // The first matching bracketed flag wins, in this order; an unrecognised or
                    // empty mode shows as download.
                    if (_taskActionItem.other.Contains("[Download]"))
                        opActionFtpModeDownload.Checked = true;
                    else if (_taskActionItem.other.Contains("[Upload]"))
                        opActionFtpModeUpload.Checked = true;
                    else if (_taskActionItem.other.Contains("[Delete]"))
                        opActionFtpModeDelete.Checked = true;
                    else if (_taskActionItem.other.Contains("[Rename]"))
                        opActionFtpModeRename.Checked = true;
                    else if (_taskActionItem.other.Contains("[Move]"))
                        opActionFtpModeMove.Checked = true;
                    else if (_taskActionItem.other.Contains("[FolderCreate]"))
                        opActionFtpModeFolderCreate.Checked = true;
                    else if (_taskActionItem.other.Contains("[FolderDelete]"))
                        opActionFtpModeFolderDelete.Checked = true;
                    else
                        opActionFtpModeDownload.Checked = true;
                    // Called after the mode option is set so the dependent controls match that
                    // mode.
                    ActionFtpModeUpdate();
                }
                if (_taskActionItem.TypeEnum == TaskActionItem.Type.PowerShell)
                {
                    // The script is shown as stored, with no grooming and no editor setup, unlike
                    // the NodeJs and JavaScript blocks below.
                    txActionPowerShellScript.Text = _taskActionItem.arguments;
                }
                if (_taskActionItem.TypeEnum == TaskActionItem.Type.NodeJs)
                {
                    // The localization object is handed to the editor before anything else is set
                    // on it.
                    txActionNodeJsScript._localization = _localization;
                    // The editor is reset and given its category before the buffer is set, so the
                    // script is shown with JavaScript handling.
                    txActionNodeJsScript.ResetText();
                    txActionNodeJsScript.scriptCategory = EditSql.Category.JavaScript;
                    txActionNodeJsScript.buffer = _taskActionItem.arguments;
                    // media holds the working folder for this type.
                    txActionNodeJsFolder.Text = _taskActionItem.media;
                    ckActionNodeJsIsService.Checked = Data.IsYes(_taskActionItem.parameters.FindValue("_NodeJsService", "N"));
                    // Lets pending window messages run so the editor paints the loaded script
                    // before the load continues.
                    System.Windows.Forms.Application.DoEvents();
                }
                if (_taskActionItem.TypeEnum == TaskActionItem.Type.WebHooks)
                {
                    // For webhooks, media is the URL, arguments the post body, other the content
                    // type and program the header.
                    txActionWebhookURL.Text = _taskActionItem.media;
                    txActionWebhookPostData.Text = galrarix.Library.Strings.GroomCrLfForTextBox(_taskActionItem.arguments);
                    txActionWebhookContentType.Text = _taskActionItem.other;
                    txActionWebhookHeader.Text = _taskActionItem.program;
                    // The method passes "POST" as its fallback and is compared case-insensitively,
                    // so a stored "get" selects index 1.
                    var method = _taskActionItem.parameters.FindValue("_WebhookMethod", "POST");
                    // Index 0 is set first so an unrecognised method still shows as POST; the
                    // indexes follow the combo items as POST, GET, PUT, PATCH, DELETE.
                    cbActionWebhookMethod.SelectedIndex = 0;
                    if (method.Equals("POST", StringComparison.OrdinalIgnoreCase))
                        cbActionWebhookMethod.SelectedIndex = 0;
                    else if (method.Equals("GET", StringComparison.OrdinalIgnoreCase))
                        cbActionWebhookMethod.SelectedIndex = 1;
                    else if (method.Equals("PUT", StringComparison.OrdinalIgnoreCase))
                        cbActionWebhookMethod.SelectedIndex = 2;
                    else if (method.Equals("PATCH", StringComparison.OrdinalIgnoreCase))
                        cbActionWebhookMethod.SelectedIndex = 3;
                    else if (method.Equals("DELETE", StringComparison.OrdinalIgnoreCase))
                        cbActionWebhookMethod.SelectedIndex = 4;
                    // The task parameter name and the save-as file are independent, so both can be
                    // filled at once.
                    txActionWebhookTaskParamName.Text = _taskActionItem.parameters.FindValue("_WebhookTaskParamName", "");
                    txActionWebhookFileSaveAs.Text = _taskActionItem.parameters.FindValue("_WebhookSaveAsFile", "");
                    // The last argument differs from the e-mail and FTP calls; here the value is a
                    // header authentication setting read directly from the parameters.
                    DisplayAuthenticationButton(_taskActionItem.parameters.FindValue("_WebhookHeaderAuth", ""), btActionWebhookHeaderAuth, false);
                    System.Windows.Forms.Application.DoEvents();
                }
                if (_taskActionItem.TypeEnum == TaskActionItem.Type.JavaScript)
                {
                    // Same editor sequence as the NodeJs block: localization, reset, category and
                    // buffer, then pending messages are processed.
                    txActionJavaScriptScriptHighlight._localization = _localization;
                    txActionJavaScriptScriptHighlight.ResetText();
                    txActionJavaScriptScriptHighlight.scriptCategory = EditSql.Category.JavaScript;
                    txActionJavaScriptScriptHighlight.buffer = _taskActionItem.arguments;
                    ckActionJavaScriptScriptService.Checked = Data.IsYes(_taskActionItem.parameters.FindValue("_JavaScriptService", "N"));
                    System.Windows.Forms.Application.DoEvents();
                }
                if (_taskActionItem.TypeEnum == TaskActionItem.Type.SQL)
                {
                    // The statement text is assigned as stored, without grooming.
                    txActionSQL.Text = _taskActionItem.arguments;
                    // The connection properties start disabled and are only enabled when a
                    // standard connection template is matched; product connections keep them
                    // disabled.
                    prActionConnection.Enabled = false;
                    // A non-blank program is the batch separator; its presence alone turns batch
                    // mode on.
                    if (_taskActionItem.program.Trim().Length > 0)
                    {
                        ckActionSQLBatchEnabled.Checked = true;
                        txActionSQLBatchSep.Enabled = true;
                    }
                    else
                    {
                        ckActionSQLBatchEnabled.Checked = false;
                        txActionSQLBatchSep.Enabled = false;
                    }
                    // The separator text is written only when non-blank. Otherwise the box keeps
                    // what the clear step left while staying disabled.
                    if (_taskActionItem.program.Trim().Length > 0)
                        txActionSQLBatchSep.Text = _taskActionItem.program;
                    ckActionSQLIgnoreErrors.Checked = Data.IsYes(_taskActionItem.parameters.FindValue("_IgnoreSqlErrors", "N"));
                    // The connection list is rebuilt from scratch on every display: product
                    // entries first, then the allowed standard templates.
                    cbActionSQLType.Items.Clear();
                    // Standard connection templates are built locally and are listed after the
                    // product connections.
                    var dbConnections = new galrarix.Connection.Template.List();
                    dbConnections.CreateStandardDefaults();
                    // Tracks whether any entry has been selected so far. Each later matching stage
                    // runs only while it is still false, so the first stage to bind wins.
                    bool dbConnectionBound = false;
                    //pick up product connections - product queries.
                    try
                    {
                        // An empty access list allows every product; otherwise the list is comma
                        // separated and matched case-insensitively on whole codes, so for the list
                        // "ab,cd" product "ab" matches and "a" does not.
                        var allowSqlAccessToProductList = _gateway.server.scheduler.UserAllowSqlAccessToProductList(_userSessionID, _serviceCode);
                        galrarix.Types.Product.List productList = null;
                        // GetList reports success through its return value. On false no product
                        // entries are added, and the list holds only templates.
                        if (_gateway.schema.product.GetList(_userSessionID, _serviceCode, out productList, true))
                        {
                            foreach (var product in productList.items)
                            {
                                if ((allowSqlAccessToProductList.Length == 0) || ("," + allowSqlAccessToProductList.ToLower() + ",").Contains("," + product.code.ToLower() + ","))
                                {
                                    // Product entries take the form "[code] - description", the
                                    // same bracketed prefix that targetCode is matched against
                                    // just below.
                                    cbActionSQLType.Items.Add("[" + product.code + "] - " + product.description);
                                    // A step bound to a product has a target code starting with
                                    // "[code]"; the last matching product wins the selection.
                                    if (_taskActionItem.targetCode.StartsWith("[" + product.code + "]", StringComparison.OrdinalIgnoreCase))
                                    {
                                        cbActionSQLType.SelectedIndex = cbActionSQLType.Items.Count - 1;
                                        // A product binding keeps the connection properties
                                        // disabled, unlike a template binding.
                                        prActionConnection.Enabled = false;
                                        dbConnectionBound = true;
                                    }
                                }
                            }
                        }
                    }
                    catch
                    {
                    }
                    // Any failure while fetching products was swallowed above, so templates are
                    // still listed and matched. templateStart is the list index of the first
                    // template entry: with three product entries it is 3, and the first
                    // non-trusted template sits at index 3.
                    var templateStart = cbActionSQLType.Items.Count;
                    foreach (var dbConnection in dbConnections.items)
                    {
                        // Templates containing "Trusted_Connection=" are never offered in this
                        // list.
                        if (!dbConnection.connectionStringTemplate.ToLower().Contains("Trusted_Connection=".ToLower()))
                        {
                            cbActionSQLType.Items.Add(dbConnection.code + " - " + dbConnection.description);
                            // The strictest match comes first: code and stored connection template
                            // must both equal the template, and only when no product was bound.
                            if ((!dbConnectionBound) && (_taskActionItem.targetCode.Equals(dbConnection.code, StringComparison.OrdinalIgnoreCase)) && _taskActionItem.other.Equals(dbConnection.connectionStringTemplate, StringComparison.OrdinalIgnoreCase))
                            {
                                cbActionSQLType.SelectedIndex = cbActionSQLType.Items.Count - 1;
                                prActionConnection.Enabled = true;
                                dbConnectionBound = true;
                            }
                        }
                    }
                    // Second attempt matches the code and the stored media against the template
                    // description; the index counts only the templates listed above, after the
                    // product entries.
                    if (!dbConnectionBound)
                    {
                        // idx starts at the first template entry and is advanced only for listed
                        // templates, because trusted ones are skipped with continue before the
                        // increment. idx therefore keeps pointing at the list row of the template
                        // being tested.
                        var idx = templateStart;
                        foreach (var dbConnection in dbConnections.items)
                        {
                            if (dbConnection.connectionStringTemplate.ToLower().Contains("Trusted_Connection=".ToLower())) continue;
                            // The stored media is compared with the description's xntext value,
                            // while the listed label joins the description object itself into the
                            // text.
                            if (_taskActionItem.targetCode.Equals(dbConnection.code, StringComparison.OrdinalIgnoreCase) && (_taskActionItem.media.Equals(dbConnection.description.xntext, StringComparison.OrdinalIgnoreCase)))
                            {
                                try
                                {
                                    // Setting an index past the end of the list throws; the catch
                                    // stops the search and leaves the step unbound.
                                    cbActionSQLType.SelectedIndex = idx;
                                    prActionConnection.Enabled = true;
                                    dbConnectionBound = true;
                                    break;
                                }
                                catch { break; }
                            }
                            // Incremented only for a listed template that did not match, keeping
                            // idx aligned with the rows added earlier.
                            idx++;
                        }
                    }
                    // Last attempt matches the code alone.
                    if (!dbConnectionBound)
                    {
                        // Same walk as the previous stage, but any template whose code equals
                        // targetCode is selected, whatever the stored template text or media. The
                        // break makes the first such template win.
                        var idx = templateStart;
                        foreach (var dbConnection in dbConnections.items)
                        {
                            if (dbConnection.connectionStringTemplate.ToLower().Contains("Trusted_Connection=".ToLower())) continue;
                            if (_taskActionItem.targetCode.Equals(dbConnection.code, StringComparison.OrdinalIgnoreCase))
                            {
                                try
                                {
                                    cbActionSQLType.SelectedIndex = idx;
                                    prActionConnection.Enabled = true;
                                    dbConnectionBound = true;
                                    break;
                                }
                                catch { break; }
                            }
                            idx++;
                        }
                    }
                    // An unbound connection is shown in orange with the stored target code and
                    // "!!" in the label, so the user sees which connection could not be found.
                    if (!dbConnectionBound)
                    {
                        // Both the combo and its label turn orange. For a step stored with target
                        // code "X", the label reads the localized connection text followed by " /
                        // X!!".
                        cbActionSQLType.BackColor = System.Drawing.Color.Orange;
                        lbSQLConnection.BackColor = System.Drawing.Color.Orange;
                        lbSQLConnection.Text = LanguageTextGet("Connection") + " / " + _taskActionItem.targetCode + "!!";
                    }
                    else
                    {
                        // The bound case resets the colours and label, so an orange state left
                        // from a previous step does not carry over.
                        cbActionSQLType.BackColor = System.Drawing.Color.White;
                        lbSQLConnection.BackColor = lbSQLStatement.BackColor;
                        lbSQLConnection.Text = LanguageTextGet("Connection");
                    }
                }
                if (_taskActionItem.TypeEnum == TaskActionItem.Type.PdfMerge)
                {
                    // PdfMerge reads the output file from targetCode and the file list from
                    // arguments.
                    txActionPdfMergeSaveAs.Text = _taskActionItem.targetCode;
                    txActionPdfMergeFileList.Text = galrarix.Library.Strings.GroomCrLfForTextBox(_taskActionItem.arguments);
                    txActionPdfMergeTitle.Text = _taskActionItem.parameters.FindValue("_PdfMergeTitle", "");
                    txActionPdfMergeSubject.Text = _taskActionItem.parameters.FindValue("_PdfMergeSubject", "");
                    txActionPdfMergeAuthor.Text = _taskActionItem.parameters.FindValue("_PdfMergeAuthor", "");
                    txActionPdfMergeFooter.Text = _taskActionItem.parameters.FindValue("_PdfMergeFooter", "");
                    // The merge password is shown as stored.
                    txActionPdfMergePassword.Text = _taskActionItem.parameters.FindValue("_PdfMergeUserPwd", "");
                    ckActionPdfMergeProtect.Checked = Data.IsYes(_taskActionItem.parameters.FindValue("_PdfMergeProtect", "N"));
                }
                if (_taskActionItem.TypeEnum == TaskActionItem.Type.Backup)
                {
                    // Backup shows the save path from targetCode and the zip option, which passes
                    // "Y" as its fallback.
                    txActionBackupSaveAs.Text = _taskActionItem.targetCode;
                    ckActionBackupZip.Checked = Data.IsYes(_taskActionItem.parameters.FindValue("_BackupZIP", "Y"));
                }
                if (_taskActionItem.TypeEnum == TaskActionItem.Type.LogMessage)
                {
                    // Logging reuses targetCode for the category, arguments for the message and
                    // media for the details.
                    cbActionLoggingCategory.Text = _taskActionItem.targetCode;
                    txActionLoggingMessage.Text = _taskActionItem.arguments;
                    txActionLoggingDetails.Text = _taskActionItem.media;
                }
                if (_taskActionItem.TypeEnum == TaskActionItem.Type.CommandLine)
                {
                    // The program path is in targetCode; the start folder and timeout come from
                    // parameters as text.
                    txActionCommandLineProgram.Text = _taskActionItem.targetCode;
                    txActionCommandLineArguments.Text = galrarix.Library.Strings.GroomCrLfForTextBox(_taskActionItem.arguments);
                    txActionCommandLineStartIn.Text = _taskActionItem.parameters.FindValue("_CmdLineStartIn", "");
                    txActionCommandLineTimeout.Text = _taskActionItem.parameters.FindValue("_CmdLineTimeout", "");
                }
                if ((_taskActionItem.TypeEnum == TaskActionItem.Type.FolderZip) || (_taskActionItem.TypeEnum == TaskActionItem.Type.FolderUnZip)
                    || (_taskActionItem.TypeEnum == TaskActionItem.Type.FolderDelete) || (_taskActionItem.TypeEnum == TaskActionItem.Type.FolderCreate) || (_taskActionItem.TypeEnum == TaskActionItem.Type.FolderCopy))
                {
                    // The folder types share one page. Labels and visibility are reset to a common
                    // state first and then adjusted per type below.
                    lbActionFolder.Text = LanguageTextGet("Folder");
                    txActionFolder.Text = _taskActionItem.targetCode;
                    txActionFolderTo.Text = _taskActionItem.arguments;
                    // Hidden by default, so FolderDelete and FolderCreate, which match no branch
                    // below, show only the source folder.
                    gpActionFolderTo.Visible = false;
                    gpActionFolderTo.Text = LanguageTextGet("DataCopyTo");
                    lbActionFolderZipPwd.Visible = false;
                    txActionFolderZipPwd.Visible = false;
                    if (_taskActionItem.TypeEnum == TaskActionItem.Type.FolderUnZip || _taskActionItem.TypeEnum == TaskActionItem.Type.FolderCopy)
                    {
                        // Unzip and copy share the destination group with a folder label.
                        gpActionFolderTo.Visible = true;
                        lbActionFolderTo.Text = LanguageTextGet("Folder");
                    }
                    else if (_taskActionItem.TypeEnum == TaskActionItem.Type.FolderZip)
                    {
                        // Zip reuses the destination group as a save-as target and reveals the
                        // password fields.
                        gpActionFolderTo.Visible = true;
                        lbActionFolderTo.Text = LanguageTextGet("SaveAs");
                        gpActionFolderTo.Text = "ZIP";
                        lbActionFolderZipPwd.Visible = true;
                        txActionFolderZipPwd.Visible = true;
                        txActionFolderZipPwd.Text = _taskActionItem.parameters.FindValue("_FolderZipPwd", "");
                    }
                    else if (_taskActionItem.TypeEnum == TaskActionItem.Type.FolderZip)
                    {
                        lbActionFolder.Text = LanguageTextGet("FolderSaveTo");
                        gpActionFolderTo.Visible = true;
                        lbActionFolderTo.Text = LanguageTextGet("FileName");
                        gpActionFolderTo.Text = "ZIP";
                        lbActionFolderZipPwd.Visible = true;
                        txActionFolderZipPwd.Visible = true;
                        txActionFolderZipPwd.Text = _taskActionItem.parameters.FindValue("_FolderZipPwd", "");
                    }
                }
                if ((_taskActionItem.TypeEnum == TaskActionItem.Type.FileCopy) || (_taskActionItem.TypeEnum == TaskActionItem.Type.FileRename)
                    || (_taskActionItem.TypeEnum == TaskActionItem.Type.FileMove) || (_taskActionItem.TypeEnum == TaskActionItem.Type.FileDelete)
                    || (_taskActionItem.TypeEnum == TaskActionItem.Type.FileExists) || (_taskActionItem.TypeEnum == TaskActionItem.Type.FileWait)
                    || (_taskActionItem.TypeEnum == TaskActionItem.Type.FileZip) || (_taskActionItem.TypeEnum == TaskActionItem.Type.FileUnZip))
                {
                    // The file types share one page. Every optional group and the zip fields start
                    // hidden and are revealed only by the branch for the type.
                    lbActionFile.Text = LanguageTextGet("File");
                    txActionFile.Text = _taskActionItem.targetCode;
                    txActionFileTo.Text = _taskActionItem.arguments;
                    gpActionFileTo.Visible = false;
                    gpActionFileWait.Visible = false;
                    gpActionFileExists.Visible = false;
                    gpActionFileFilterCritera.Visible = false;
                    gpActionFileTo.Text = LanguageTextGet("DataCopyTo");
                    lbActionFileZipPassword.Visible = false;
                    txActionFileZipPassword.Visible = false;
                    // The exists, wait and destination groups are positioned relative to the file
                    // box on each load; exists and wait share the same spot.
                    gpActionFileExists.Top = txActionFile.Top + 40;
                    gpActionFileExists.Left = txActionFile.Left;
                    gpActionFileTo.Top = gpActionFileExists.Top + 20;
                    gpActionFileTo.Left = gpActionFileExists.Left;
                    gpActionFileWait.Top = gpActionFileExists.Top;
                    gpActionFileWait.Left = gpActionFileExists.Left;
                    // The filter criteria group is pinned 3 pixels above the bottom of the tab and
                    // stretched to leave equal margins on both sides.
                    gpActionFileFilterCritera.Top = tabActionFiles.Height - (gpActionFileFilterCritera.Height+3);
                    gpActionFileFilterCritera.Left = gpActionFileExists.Left;
                    // For a tab 600 pixels wide with the group at Left 10, the width becomes 580.
                    gpActionFileFilterCritera.Width = tabActionFiles.Width - (gpActionFileFilterCritera.Left * 2);
                    lbActionFileSpecify.Visible = false;
                    txActionFileSpecify.Visible = false;

                    // The wildcard box is offered only for delete, copy and move. For other types
                    // it is hidden and unticked, so an earlier tick cannot change the copy-to
                    // label below.
                    if ((_taskActionItem.TypeEnum == TaskActionItem.Type.FileDelete)|| 
                        (_taskActionItem.TypeEnum == TaskActionItem.Type.FileCopy) || 
                        (_taskActionItem.TypeEnum == TaskActionItem.Type.FileMove))
                    {
                        ckActionFileWildCard.Visible = true;
                        ckActionFileWildCard.Checked = Data.IsYes(_taskActionItem.parameters.FindValue("_FileWildCard", "N"));
                    }
                    else
                    {
                        ckActionFileWildCard.Visible = false;
                        ckActionFileWildCard.Checked = false;
                    }
                    // All the criteria boxes are blanked and disabled first, so only the one
                    // matching the stored flag ends up enabled.
                    if ((_taskActionItem.TypeEnum == TaskActionItem.Type.FileDelete) || 
                        (_taskActionItem.TypeEnum == TaskActionItem.Type.FileCopy) || 
                        (_taskActionItem.TypeEnum == TaskActionItem.Type.FileMove))
                    {
                        gpActionFileFilterCritera.Visible = true;
                        txActionFileCriteriaOlderThan.Text = "";
                        txActionFileCriteriaOlderThan.Enabled = false;
                        btActionFileCriteriaOlderThan.Enabled = false;
                        txActionFileCriteriaSizeGreaterOrEqualTo.Text = "";
                        txActionFileCriteriaSizeGreaterOrEqualTo.Enabled = false;
                        txActionFileCriteriaSizeLessOrEqualTo.Text = "";
                        txActionFileCriteriaSizeLessOrEqualTo.Enabled = false;
                        // One trimmed criteria value serves all three filters, and only one of
                        // them can be active at a time.
                        var criteriaText = _taskActionItem.parameters.FindValue("_FileFilterCriteria", "").Trim();
                        // The media flag for the older-than filter is matched on
                        // "CriteriaDateCompare]" without the opening bracket; the first matching
                        // flag picks the single active criterion and the shared criteria text goes
                        // into its box only.
                        if (_taskActionItem.media.Contains("CriteriaDateCompare]"))
                        {
                            txActionFileCriteriaOlderThan.Text = criteriaText;
                            txActionFileCriteriaOlderThan.Enabled = true;
                            btActionFileCriteriaOlderThan.Enabled = true;
                            opActionFileCriteriaOlderThan.Checked = true;
                        }
                        else if (_taskActionItem.media.Contains("[CriteriaFileSizeLessOrEqualTo]"))
                        {
                            txActionFileCriteriaSizeLessOrEqualTo.Text = criteriaText;
                            txActionFileCriteriaSizeLessOrEqualTo.Enabled = true;
                            opActionFileCriteriaSizeLessOrEqualTo.Checked = true;
                        }
                        else if (_taskActionItem.media.Contains("[CriteriaFileSizeGreaterOrEqualTo]"))
                        {
                            txActionFileCriteriaSizeGreaterOrEqualTo.Text = criteriaText;
                            txActionFileCriteriaSizeGreaterOrEqualTo.Enabled = true;
                            opActionFileCriteriaSizeGreaterOrEqualTo.Checked = true;
                        }
                        else
                        {
                            // No recognised flag selects the no-criteria option and leaves every
                            // criteria box empty and disabled.
                            opActionFileCriteriaNone.Checked = true;
                        }
                    }
                    else
                    {
                        gpActionFileFilterCritera.Visible = false;
                    }

                    // Copy shows the destination group; its label depends on the wildcard tick set
                    // above.
                    if (_taskActionItem.TypeEnum == TaskActionItem.Type.FileCopy)
                    {
                        gpActionFileTo.Visible = true;
                        lbActionCopyTo.Text = LanguageTextGet("File");
                        gpActionFileFilterCritera.Visible = true;
                        // With wildcards the copy target is a folder rather than a file.
                        if (ckActionFileWildCard.Checked)
                        {
                            lbActionCopyTo.Text = LanguageTextGet("Folder");
                        }
                    }
                    else if (_taskActionItem.TypeEnum == TaskActionItem.Type.FileRename)
                    {
                        gpActionFileTo.Visible = true;
                        // Rename always hides the wildcard box, overriding the earlier visibility,
                        // and relabels the destination group.
                        ckActionFileWildCard.Visible = false;
                        gpActionFileTo.Text = LanguageTextGet("FileRename");
                        lbActionCopyTo.Text = LanguageTextGet("NameNew");
                    }
                    else if (_taskActionItem.TypeEnum == TaskActionItem.Type.FileMove)
                    {
                        gpActionFileTo.Visible = true;
                        // Move shows the wildcard box again and keeps the filter criteria group
                        // visible.
                        ckActionFileWildCard.Visible = true;
                        gpActionFileFilterCritera.Visible = true;
                        gpActionFileTo.Text = LanguageTextGet("FileMove");
                        // Reads the wildcard flag from the parameters again instead of the tick
                        // box; both come from the same value here.
                        if (Data.IsYes(_taskActionItem.parameters.FindValue("_FileWildCard", "N")))
                        {
                            lbActionCopyTo.Text = LanguageTextGet("Folder");
                        }
                        else
                        {
                            lbActionCopyTo.Text = LanguageTextGet("LocationNew");
                        }
                    }
                    else if (_taskActionItem.TypeEnum == TaskActionItem.Type.FileWait)
                    {
                        // The wait step reuses arguments, media and other for its three boxes,
                        // shown as stored.
                        lbActionCopyTo.Text = LanguageTextGet("File");
                        gpActionFileWait.Visible = true;
                        txActionFileWaitMaxSize.Text = _taskActionItem.arguments;
                        txActionFileWaitMaxTimeoutSec.Text = _taskActionItem.media;
                        txActionFileWaitChangeSecs.Text = _taskActionItem.other;
                        // Setting the text may throw for an unlisted action, which is ignored; the
                        // default shown when unset is "ERROR".
                        try { txActionFileWaitAction.Text = _taskActionItem.parameters.FindValue("_FileWaitAction", "ERROR"); } catch {}
                    }
                    else if (_taskActionItem.TypeEnum == TaskActionItem.Type.FileZip)
                    {
                        // Zip shows the destination as a save-as target together with its
                        // password.
                        gpActionFileTo.Visible = true;
                        lbActionCopyTo.Text = LanguageTextGet("SaveAs");
                        gpActionFileTo.Text = "ZIP";
                        lbActionFileZipPassword.Visible = true;
                        txActionFileZipPassword.Visible = true;
                        txActionFileZipPassword.Text = _taskActionItem.parameters.FindValue("_FileZipPwd", "");
                    }
                    else if (_taskActionItem.TypeEnum == TaskActionItem.Type.FileUnZip)
                    {
                        gpActionFileTo.Visible = true;
                        // For unzip the source label takes the save-as wording, and the specify
                        // fields are shown with their stored value.
                        lbActionFile.Text = LanguageTextGet("SaveAs");
                        lbActionCopyTo.Text = LanguageTextGet("FileName");
                        gpActionFileTo.Text = "ZIP";
                        lbActionFileZipPassword.Visible = true;
                        txActionFileZipPassword.Visible = true;
                        txActionFileZipPassword.Text = _taskActionItem.parameters.FindValue("_FileZipPwd", "");
                        lbActionFileSpecify.Visible = true;
                        txActionFileSpecify.Visible = true;
                        txActionFileSpecify.Text = _taskActionItem.parameters.FindValue("_FileZipSpecify", "");
                    }
                    else if (_taskActionItem.TypeEnum == TaskActionItem.Type.FileExists)
                    {
                        gpActionFileExists.Visible = true;
                        // Every condition and action box is disabled and blanked first, so only
                        // the branch that matches enables and fills its own box.
                        txActionFileExistsDateCompare.Enabled = false;
                        txActionFileContains.Enabled = false;
                        txActionFileContainsDoesNot.Enabled = false;
                        txActionFileExistsDateCompare.Text = "";
                        txActionFileContainsDoesNot.Text = "";
                        txActionFileSizeLessEqualTo.Text = "";
                        txActionFileContains.Text = "";
                        txActionFileGotoAction.Text = "";
                        txActionFileTaskExecute.Text = "";
                        txActionFileTaskExecuteParms.Text = "";
                        // The action after reading the file is picked by the first matching flag;
                        // no flag means exit.
                        if (_taskActionItem.other.Contains("[DeleteFile]"))
                            opActionFileModeDelete.Checked = true;
                        else if (_taskActionItem.other.Contains("[GotoAction<"))
                        {
                            opActionFileGotoAction.Checked = true;
                            // FindBlock takes the other field by reference, so the item's own
                            // value is passed in; the text between the markers is the label or
                            // range shown.
                            if (galrarix.Library.Strings.FindBlock("[GotoAction<", ">]", ref _taskActionItem.other, out string result, out string label_range))
                            {
                                txActionFileGotoAction.Text = label_range;
                            }
                        }
                        else if (_taskActionItem.other.Contains("[ExecuteTask<"))
                        {
                            opActionFileTaskExecute.Checked = true;
                            // For "DAILY:|:a=1" the separator is found at 5, so the task code
                            // comes from the first five characters and the parameters start at
                            // position 8.
                            if (galrarix.Library.Strings.FindBlock("[ExecuteTask<", ">]", ref _taskActionItem.other, out string result, out string taskParams))
                            {
                                //"[ExecuteTask<DestinationCode:|:TaskParams>]"
                                var task_code = galrarix.Library.Strings.MidZ(taskParams, 0, taskParams.IndexOf(":|:"));
                                // The length of 100000 takes the rest of the string.
                                var task_params = galrarix.Library.Strings.MidZ(taskParams, taskParams.IndexOf(":|:") + 3, 100000);
                                txActionFileTaskExecute.Text = task_code;
                                txActionFileTaskExecuteParms.Text = task_params;
                            }
                        }
                        else if (_taskActionItem.other.Contains("[SetTaskParam<"))
                        {
                            opActionFileTaskParamSaveAs.Checked = true;
                            if (galrarix.Library.Strings.FindBlock("[SetTaskParam<", ">]", ref _taskActionItem.other, out string result, out string label_range))
                            {
                                // The parameter name is trimmed before it goes into the combo
                                // text.
                                cbActionFileTaskParamName.Text = label_range.Trim();
                            }
                        }
                        else
                            opActionFileModeExit.Checked = true;

                        // The condition on the file is picked by the first matching media flag; no
                        // flag means "does not exist", and the argument boxes are blanked for it.
                        if (_taskActionItem.media.Contains("[DateCompare]"))
                        {
                            txActionFileExistsDateCompare.Text = _taskActionItem.arguments;
                            txActionFileExistsDateCompare.Enabled = true;
                            opActionFileExistsDateTimeCompare.Checked = true;
                        }
                        else if (_taskActionItem.media.Contains("[Contains]"))
                        {
                            txActionFileContains.Text = _taskActionItem.arguments;
                            txActionFileContains.Enabled = true;
                            opActionFileContains.Checked = true;
                        }
                        else if (_taskActionItem.media.Contains("[ContainsDoesNot]"))
                        {
                            // The closing bracket keeps "[Contains]" from matching inside
                            // "[ContainsDoesNot]", so the order of these two tests does not change
                            // the result.
                            txActionFileContainsDoesNot.Text = _taskActionItem.arguments;
                            txActionFileContainsDoesNot.Enabled = true;
                            opActionFileContainsDoesNot.Checked = true;
                        }
                        else if (_taskActionItem.media.Contains("[FileSizeLessOrEqualTo]"))
                        {
                            // Only the size value is trimmed; the other condition values are shown
                            // as stored.
                            txActionFileSizeLessEqualTo.Text = _taskActionItem.arguments.Trim();
                            txActionFileSizeLessEqualTo.Enabled = true;
                            opActionFileSizeLessOrEqualTo.Checked = true;
                        }
                        else if (_taskActionItem.media.Contains("[AlreadyExists]"))
                        {
                            // AlreadyExists takes no argument, so no text box is enabled for it.
                            opActionFileExistsAlready.Checked = true;
                        }
                        else
                        {
                            txActionFileExistsDateCompare.Text = "";
                            txActionFileContains.Text = "";
                            txActionFileContainsDoesNot.Text = "";
                            opActionFileExistsDoesNot.Checked = true;
                        }
                    }
                }
                if (_taskActionItem.TypeEnum == TaskActionItem.Type.Wait)
                {
                    // Expressions, recognised by a brace or the "_Express" prefix, are shown as
                    // stored; anything else is normalised through a numeric parse, so "5.0" shows
                    // as "5" and non-numeric text as whatever ValDouble yields.
                    if ((_taskActionItem.targetCode.Contains("{")) || (_taskActionItem.targetCode.StartsWith("_Express")))
                        txActionWaitSeconds.Text = _taskActionItem.targetCode;
                    else
                        txActionWaitSeconds.Text = galrarix.Library.Data.ValDouble(_taskActionItem.targetCode).ToString();
                }
                if (_taskActionItem.TypeEnum == TaskActionItem.Type.MqttServer)
                {
                    // The MQTT server step keeps its service code in targetCode, the protocol name
                    // in media, the port in other and the sign-on flags in program.
                    txActionMqttServiceCode.Text = _taskActionItem.targetCode.Trim(); 
                    if (_taskActionItem.media.Equals("WebSockets", StringComparison.OrdinalIgnoreCase))
                        cbActionMqttServerCommsProtocol.SelectedIndex = 1;
                    else
                        cbActionMqttServerCommsProtocol.SelectedIndex = 0;
                    // The protocol index ends up decided by this check alone: any media starting
                    // with "Web", in any case, selects index 1.
                    if (_taskActionItem.media.StartsWith("Web", StringComparison.OrdinalIgnoreCase))
                        cbActionMqttServerCommsProtocol.SelectedIndex = 1;
                    else
                        cbActionMqttServerCommsProtocol.SelectedIndex = 0;
                    txActionMqttServerCommsPort.Text = _taskActionItem.other;
                    // The sign-on group is only enabled when sign-on is required; its tick boxes
                    // still show their stored state while disabled.
                    gpActionMqttServerRequireSignOn.Enabled = false;
                    // The sign-on flags are tested case-sensitively on program, each on its own,
                    // so several can be set together.
                    ckActionMqttServerRequireSignOn.Checked = _taskActionItem.program.Contains("[UserSignOn]");
                    ckActionMqttServerRequireSignOnUseSiteSetup.Checked = _taskActionItem.program.Contains("[UserSiteSetup]");
                    ckActionMqttServerRequireSignOnUseSpecify.Checked = _taskActionItem.program.Contains("[UserSpecify]");
                    txActionMqttServerRequireSignOnUseSpecifyUserName.Text = _taskActionItem.parameters.FindValue("_MqttServerUserSpecifyUserName", "");
                    txActionMqttServerRequireSignOnUseSpecifyUserPassword.Text = _taskActionItem.parameters.FindValue("_MqttServerUserSpecifyUserPwd", "");
                    // Enabling follows the sign-on tick only at load time.
                    if (ckActionMqttServerRequireSignOn.Checked)
                    {
                        gpActionMqttServerRequireSignOn.Enabled = true;
                    }
                    txActionMqttServerConnectionBacklog.Text = _taskActionItem.parameters.FindValue("_MqttServerConnectionBacklog", "");
                    txActionMqttServerConnectionTimeout.Text = _taskActionItem.parameters.FindValue("_MqttServerCommsTimeout", "");
                    ckActionMqttServerClearHistory.Checked = Data.IsYes(_taskActionItem.parameters.FindValue("_MqttServerClearHistory", "False"));
                }
                if (_taskActionItem.TypeEnum == TaskActionItem.Type.MqttClient)
                {
                    // The client step keeps the URL in targetCode, the topic in media and the
                    // client id in other.
                    txActionMqttClientUrl.Text = _taskActionItem.targetCode;
                    txActionMqttClientTopic.Text = _taskActionItem.media;
                    txActionMqttClientId.Text = _taskActionItem.other;
                    txActionMqttClientTimeout.Text = _taskActionItem.parameters.FindValue("_MqttClientCommsTimeout", "");
                    txActionMqttClientAuthUserName.Text = _taskActionItem.parameters.FindValue("_MqttClientUserSpecifyUserName", "");
                    txActionMqttClientAuthUserPassword.Text = _taskActionItem.parameters.FindValue("_MqttClientUserSpecifyUserPwd", "");
                    ckActionMqttClientAuthSiteSetup.Checked = _taskActionItem.program.Contains("[UserSiteSetup]");
                    ckActionMqttClientAuthSpecify.Checked = _taskActionItem.program.Contains("[UserSpecify]");
                    ckActionMqttClientRetain.Checked = _taskActionItem.program.Contains("[Retain]");
                    // The QoS list is rebuilt each time before the index is set, so the stored
                    // number always refers to these three entries.
                    cbActionMqttClientQOS.Items.Clear();
                    cbActionMqttClientQOS.Items.Add(LanguageTextGet("QosAtMostOnce"));
                    cbActionMqttClientQOS.Items.Add(LanguageTextGet("QosAtLeastOnce"));
                    cbActionMqttClientQOS.Items.Add(LanguageTextGet("QosExactlyOnce"));
                    // The stored QoS is used directly as an index into the three levels, 0 to 2,
                    // in the order added above.
                    cbActionMqttClientQOS.SelectedIndex = galrarix.Library.Data.ValInt(_taskActionItem.parameters.FindValue("_MqttClientQos", "0"));
                    // Reached only if the QoS index was accepted. A stored value above 2 or below
                    // -1 makes SelectedIndex throw, the outer catch logs it, and this box keeps
                    // its cleared text.
                    txActionMqttClientContent.Text = galrarix.Library.Strings.GroomCrLfForTextBox(_taskActionItem.arguments);
                }
                if (_taskActionItem.TypeEnum == TaskActionItem.Type.OCR)
                {
                    // OCR keeps the source file in targetCode and the URL in media; other decides
                    // which of the two is selected.
                    txActionOcrSourceFileName.Text = _taskActionItem.targetCode;
                    txActionOcrSourceUrl.Text = _taskActionItem.media;
                    // Equals is exact and case-sensitive, so only "[URL]" selects the URL source;
                    // any other value, empty included, selects file.
                    if (_taskActionItem.other.Equals("[URL]"))
                        opActionOcrSourceURL.Checked = true;
                    else
                        opActionOcrSourceFile.Checked = true;
                    // No items are added here, so the combo must already hold them; index 0 needs
                    // at least one item.
                    cbActionOcrSourceContentType.SelectedIndex = 0;
                    var contentType = _taskActionItem.parameters.FindValue("_OcrContentType", "");
                    // Index 0 is the fallback; the search starts at 1 and matches item text
                    // case-insensitively, so an unknown or empty value keeps the first item.
                    for (int i = 1; i < cbActionOcrSourceContentType.Items.Count; i++)
                    {
                        if (cbActionOcrSourceContentType.Items[i].ToString().Equals(contentType, StringComparison.OrdinalIgnoreCase))
                        {
                            cbActionOcrSourceContentType.SelectedIndex = i;
                            break;
                        }
                    }
                    // Same fallback search as the content type, applied to the language list.
                    cbActionOcrSourceLanguage.SelectedIndex = 0;
                    var language = _taskActionItem.parameters.FindValue("_OcrLanguage", "");
                    for (int i = 1; i < cbActionOcrSourceLanguage.Items.Count; i++)
                    {
                        if (cbActionOcrSourceLanguage.Items[i].ToString().Equals(language, StringComparison.OrdinalIgnoreCase))
                        {
                            cbActionOcrSourceLanguage.SelectedIndex = i;
                            break;
                        }
                    }
                    // The API key is shown as stored.
                    txActionOcrApiKey.Text = _taskActionItem.parameters.FindValue("_OcrApiKey", "");
                    // Keys of five characters or fewer, empty included, are tinted pink as a
                    // visual warning only.
                    if (txActionOcrApiKey.Text.Length <= 5)
                        txActionOcrApiKey.BackColor = System.Drawing.Color.LightPink;
                    else
                        txActionOcrApiKey.BackColor = System.Drawing.Color.White;
                    // Only the exact uppercase "JSON" selects JSON output; anything else shows as
                    // text.
                    if (_taskActionItem.parameters.FindValue("_OcrSaveAsType", "").Equals("JSON"))
                        opActionOcrSaveAsJson.Checked = true;
                    else
                        opActionOcrSaveAsText.Checked = true;
                    // For OCR, arguments names the task parameter and program the output file.
                    txActionOcrSaveAsTaskParamName.Text = _taskActionItem.arguments;
                    txActionOcrSaveAsFile.Text = _taskActionItem.program;
                    txActionOcrTextMatch1.Text = _taskActionItem.parameters.FindValue("_OcrTextMatch1", "");
                    txActionOcrTextMatch2.Text = _taskActionItem.parameters.FindValue("_OcrTextMatch2", "");
                    // Like the webhook call, this passes false as the last argument, with a value
                    // read directly from the parameters.
                    DisplayAuthenticationButton(_taskActionItem.parameters.FindValue("_OcrUrlAuth", ""), btActionOcrSourceUrlAuth, false);
                    System.Windows.Forms.Application.DoEvents();
                }
                if (_taskActionItem.TypeEnum == TaskActionItem.Type.GotoAction)
                {
                    // The goto step keeps its target in targetCode, the two limits in program and
                    // media, and the expression in arguments.
                    txActionGotoActionCode.Text = _taskActionItem.targetCode;
                    // When both limits are empty or both parse to zero or less, defaults of 10 and
                    // 5 are shown; otherwise the stored program and media are shown as they are.
                    if ((_taskActionItem.program.Trim().Length == 0 && _taskActionItem.media.Trim().Length == 0) ||
                        ((galrarix.Library.Data.ValInt(_taskActionItem.program.Trim())) <= 0) && galrarix.Library.Data.ValInt(_taskActionItem.media.Trim()) <= 0)
                    {
                        // With program "" and media "", or program "0" and media "-1", the
                        // defaults appear. Program "0" with media "3" fails the test and both are
                        // shown as stored, so the limit box reads "0".
                        txActionGotoActionLimit.Text = "10";
                        txActionGotoActionLimitMin.Text = "5";
                    }
                    else
                    {
                        txActionGotoActionLimit.Text = _taskActionItem.program;
                        txActionGotoActionLimitMin.Text = _taskActionItem.media;
                    }
                    // The expression is assigned without grooming.
                    txActionGotoActionExpression.Text = _taskActionItem.arguments;
                }
                
                // Enabled before the last types load, so the details group is editable even if a
                // later step of the load throws.
                gpActionDetails.Enabled = true;
                if (_taskActionItem.TypeEnum == TaskActionItem.Type.FileToText)
                {
                    // File-to-text takes the source from targetCode, the output file from program
                    // and the task parameter name from arguments.
                    txActionFileToTextFileName.Text = _taskActionItem.targetCode;
                    txActionFileToTextFileNameSaveAs.Text = _taskActionItem.program;
                    txActionFileToTextTaskNameSaveAs.Text = _taskActionItem.arguments;
                    txActionFileToTextMatch1.Text = _taskActionItem.parameters.FindValue("_TextFileMatch1", "");
                    txActionFileToTextMatch2.Text = _taskActionItem.parameters.FindValue("_TextFileMatch2", "");
                }
                if (_taskActionItem.TypeEnum == TaskActionItem.Type.WebPageSaveAs)
                {
                    // The web page step keeps its URL in targetCode and the output file name in
                    // arguments; all other settings are parameters.
                    txActionWebPageURL.Text = _taskActionItem.targetCode;
                    txActionWebPageFileName.Text = _taskActionItem.arguments;
                    txActionWebPageHeaderContent.Text = galrarix.Library.Strings.GroomCrLfForTextBox(_taskActionItem.parameters.FindValue("_WebPageHeaderContent", ""));
                    cbActionWebPageHeaderContentType.Text = _taskActionItem.parameters.FindValue("_WebPageHeaderContentType", "").Trim();
                    // The header authentication value is passed with false, as in the webhook and
                    // OCR blocks.
                    DisplayAuthenticationButton(_taskActionItem.parameters.FindValue("_WebPageHeaderAuth", ""), btActionWebPageHeaderAuthentication, false);
                    txActionWebPageUserName.Text = _taskActionItem.parameters.FindValue("_WebPageUserName", "");
                    txActionWebPagePassword.Text = _taskActionItem.parameters.FindValue("_WebPageUserPwd", "");
                    txActionWebPageChromeArgs.Text = _taskActionItem.parameters.FindValue("_WebPageChromeArgs", "");
                    // The method passes an empty fallback, and only "ChromeHeadless", in any case,
                    // selects the headless option.
                    var method = _taskActionItem.parameters.FindValue("_WebPageMethod", "");
                    txActionWebPageTaskParamName.Text = _taskActionItem.parameters.FindValue("_WebPageTaskParamName", "");
                    if (method.Equals("ChromeHeadless", StringComparison.OrdinalIgnoreCase))
                        opActionWebPageMethodChromeHeadless.Checked = true;
                    else
                        opActionWebPageMethodDefault.Checked = true;
                    // The change handlers are run by hand with null arguments so dependent
                    // controls follow the options just set.
                    opActionWebPageMethodDefault_CheckedChanged(null, null);
                    var chromeKind = _taskActionItem.parameters.FindValue("_WebPageChromeType", "");
                    // Only "PNG" selects image output; every other value, empty included, selects
                    // PDF.
                    if (chromeKind.Equals("PDF", StringComparison.OrdinalIgnoreCase))
                        opActionWebPageChromeTypePDF.Checked = true;
                    else if (chromeKind.Equals("PNG", StringComparison.OrdinalIgnoreCase))
                        opActionWebPageChromeTypeImage.Checked = true;
                    else
                        opActionWebPageChromeTypePDF.Checked = true;
                    // Called after the page type is set, in the same way as the method handler
                    // above.
                    opActionWebPageChromeTypeImage_CheckedChanged(null, null);
                    txActionWebPageChromeWaitSeconds.Text = _taskActionItem.parameters.FindValue("_WebPageChromeWaitSeconds", "");
                    txActionWebPageUrlParams.Text = galrarix.Library.Strings.GroomCrLfForTextBox(_taskActionItem.parameters.FindValue("_WebPageUrlParams", ""));
                    txActionWebPageChromePageSizeHeight.Text = _taskActionItem.parameters.FindValue("_WebPageChromePageSizeHeight", "");
                    txActionWebPageChromePageSizeWidth.Text = _taskActionItem.parameters.FindValue("_WebPageChromePageSizeWidth", "");
                    cbActionWebPageChromePageOrientation.Text = _taskActionItem.parameters.FindValue("_WebPageChromePageOrientation", "");
                    cbActionWebPageChromePageSize.Text = _taskActionItem.parameters.FindValue("_WebPageChromePageSize", "");
                    // Keys are matched as written: the zoom key uses the _WebPageFileChrome
                    // prefix, while the other page settings use _WebPageChrome.
                    txActionWebPageChromeZoom.Text = _taskActionItem.parameters.FindValue("_WebPageFileChromeZoom", "");
                    txActionWebPageFileNamePageRange.Text = _taskActionItem.parameters.FindValue("_WebPageFilePageRange", "");
                    txActionWebPageChromeCSS.Text = galrarix.Library.Strings.GroomCrLfForTextBox(_taskActionItem.parameters.FindValue("_WebPageChromeCSS", ""));
                    // The default is the text of false, so a missing setting leaves the box
                    // unchecked.
                    ckActionWebPageFileNameAppend.Checked = galrarix.Library.Data.IsYes(_taskActionItem.parameters.FindValue("_WebPageFileAppend", false.ToString()));
                    ckActionWebPageChromePromptCollapse.Checked = galrarix.Library.Data.IsYes(_taskActionItem.parameters.FindValue("_WebPageFileChromePromptCollapse", false.ToString()));
                }
            }
            catch (Exception ex)
            {
                // Any failure while filling controls is reported, and the details group is still
                // enabled so the step remains editable with whatever was loaded up to that point.
                Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
                // Enabling again here is needed because an exception thrown before the enable
                // further up would otherwise leave the group as it was before the load.
                gpActionDetails.Enabled = true;
            }
            finally
            {
                // Cleared in finally so that an exception part way through the load cannot leave
                // change handlers permanently suppressed.
                _displayTaskActionItem = false;
            }
                
        }
    }
}
