/*
 * Executes one writeback request, step by step. It reads option flags from the data list, checks
 * that the table is enabled and that the session's user (or a Windows group listed for them) may
 * write, and opens or continues a history record. It then validates the query to get a resolver
 * and applies any task or redirect blocks in the table comment, which set scheduler codes, process
 * mode and the pre/post process modules. After basic validation and the pre-process event, it
 * writes user records directly for the System UserGroupWb table, or calls Commit in Auto mode,
 * then runs the post-process event. The finally block summarises errors, rolls back a batch on
 * errors, closes history and calls the scheduler unless a form is active.
 */
using System;
using System.Windows.Forms;
using System.Collections.Generic;

using galrarix.Library;

using galrarix.Types.Writeback;
using galrarix.Schema.Process;
using galrarix.Query.Command.Objects;

namespace galrarix.WriteBack
{
    public partial class Generic
    {
        /// <summary>
        /// Returns false on the first blocking error. statusList is created before the try, so
        /// callers get a non-null list even on early returns and exceptions.
        /// </summary>
        public bool Execute(Guid userSessionID, DataList dataList, out StatusList statusList)
        {
            statusList = new StatusList();

            // These are declared outside the try so the finally block can read them. batchTrans
            // decides how history is closed, and skipErrorsAndCommit is passed to every error
            // summary.
            Query.Command.Objects.MainDetails queryDetails = null;
            Server.UserSession.Item userSession = null;
            // Holds the trimmed BatchTransStage option value, such as "start" or "end". Empty
            // means the call is not part of a batch.
            string batchTrans = "";
            // When set, validation and process errors are recorded but the call still goes on to
            // write the rows.
            bool skipErrorsAndCommit = false;
            // Passed to Commit. It is set either by an option tag here or by a marker inside the
            // row commit SQL further down.
            bool transCommitSuppress = false;
            try
            {
                // Set from a marker in the tag and later passed to Commit.
                bool ignoreIdOnOverwrite = false;
                // This is a field, so it is reset on every call; otherwise one request's
                // ErrorFieldDesc option would carry over into the next.
                _errorMessageAddFieldDesc = false;
                // Only a string tag is searched for the id-ignore marker. Any other tag leaves
                // ignoreIdOnOverwrite false.
                if (dataList.tag != null && dataList.tag is string)
                {
                    if (dataList.tag.ToString().Contains("<_IdIgnore=1>"))
                    {
                        ignoreIdOnOverwrite = true;
                    }
                }

                // options.other is free text holding marker tags. Each tag is found with Contains,
                // so tags can be combined and their order does not matter.
                if (dataList.options.other != null && dataList.options.other.Length > 0)
                {
                    if (dataList.options.other.Contains("<SkipErrorsAndCommit/>"))
                        skipErrorsAndCommit = true;
                    if (dataList.options.other.Contains("<SqlTransCommitSuppress/>"))
                        transCommitSuppress = true;

                    if (dataList.options.other.Contains("<ErrorFieldDesc/>"))
                        _errorMessageAddFieldDesc = true;
                }

                // get resolver
                Query.Command.Item queryItem = dataList.displayList.queryItem;
                Types.Writeback.DisplayList display = dataList.displayList;

                // An empty record list succeeds before any session or security check. The finally
                // block still runs for it.
                if (dataList.records.Count == 0)
                    return true; // quick exit when no records

                // A disabled table is rejected before the session lookup, so userSession stays
                // null when finally calls the scheduler.
                if (display.settings.enabled == false)
                {
                    StatusErrorAdd(dataList, statusList, StatusItem.Category.InvalidValue, "This Writeback Table has been disabled. These settings can be only changed by an Admin User");
                    return false;
                }

                // security checks and preprogressing every row
                if (display.settings.security.requiresLogon)
                {
                    // When logon is required, an unknown or expired session ID ends the call.
                    // userSession is needed for the group checks that follow.
                    if (_core.server.userSession.FindID(userSessionID, out userSession) == false)
                    {
                        StatusErrorAdd(dataList, statusList, StatusItem.Category.InvalidValue, LanguageTextGet("UserSessionExpired"));
                        return false;
                    }
                    // An empty restrict list lets any logged-on user write. Otherwise the user's
                    // group ID or user ID must match an entry.
                    if (display.settings.security.restrictItems.Count > 0)
                    {
                        bool allow = false;
                        foreach (SettingsSecurityRestrictItem item in display.settings.security.restrictItems)
                        {
                            // The group ID is tried before the user ID; either match grants access
                            // and ends the scan.
                            if (item.ID.Equals(userSession.user.groupID))
                            {
                                allow = true;
                                break;
                            }
                            if (item.ID.Equals(userSession.user.ID))
                            {
                                allow = true;
                                break;
                            }
                        }
                        // The Windows group names stored in the user description are searched only
                        // when neither ID matched and the user code looks like a domain account.
                        if (allow == false && Library.Security.WindowsLooksLikeUserDomain(userSession.user.code))
                        {
                            // Any exception while expanding Windows groups is swallowed and leaves
                            // allow unchanged, so the admin check below still decides.
                            try
                            {
                                if (userSession.user.IsWindowsUserGroupMeta() == true)
                                {
                                    // The description holds '+'-separated entries, and entries
                                    // from index 1 onward are treated as account codes. For
                                    // example, "Name+DOM\Sales+DOM\Ops" checks DOM\Sales and then
                                    // DOM\Ops.
                                    string[] windowsUserGroups = userSession.user.description.Split('+');
                                    // The server user list is loaded only when it is still empty,
                                    // so FindCode has entries to search.
                                    if (_core.server.user.items.Count == 0)
                                        _core.server.user.Load();
                                    for (int i = 1; i < windowsUserGroups.Length; i++)
                                    {
                                        string userGroupCode = windowsUserGroups[i];
                                        // Only entries containing a backslash or @ are looked up;
                                        // other entries are ignored.
                                        if (userGroupCode.Contains("\\") || userGroupCode.Contains("@"))
                                        {
                                            Server.User.Item tempUser;
                                            if (_core.server.user.FindCode(userGroupCode, out tempUser))
                                            {
                                                foreach (SettingsSecurityRestrictItem item in display.settings.security.restrictItems)
                                                {
                                                    // A listed account grants access if the restrict
                                                    // list holds either that account's ID or its group
                                                    // ID.
                                                    if (item.ID.Equals(tempUser.ID) || item.ID.Equals(tempUser.groupID))
                                                    {
                                                        allow = true;
                                                        break;
                                                    }
                                                }
                                            }

                                            // Stops at the first account that grants access,
                                            // because the inner break only leaves the
                                            // restrict-item loop.
                                            if (allow)
                                                break;
                                        }
                                    }
                                }
                            }
                            catch
                            {
                            }
                        }
                        // Admins pass even when no restrict item matched. The two localized texts
                        // are joined with CRLF.
                        if (allow == false && userSession.user.adminRights == false)
                        {
                            StatusErrorAdd(dataList, statusList, StatusItem.Category.InvalidValue, LanguageTextGet("WritebackTableUserPermissionsDenied") + "\r\n" + LanguageTextGet("UserPermissionChangeInSiteSetup"));
                            return false;
                        }
                    }
                }
                else
                {
                    // Without the logon requirement a valid session is still needed, but no
                    // restrict list is consulted.
                    if (_core.server.userSession.FindID(userSessionID, out userSession) == false)
                    {
                        StatusErrorAdd(dataList, statusList, StatusItem.Category.InvalidValue, LanguageTextGet("UserSessionExpired"));
                        return false;
                    }
                }

                // _SecurityCheck runs after the session lookup in both branches above, with
                // whatever userSession was found.
                if (_SecurityCheck(dataList, statusList, userSession) == false)
                {
                    return false;
                }

                // history
                dataList.history = null;
                // History is written for real executions and also in batch validate mode. A plain
                // validate-only call leaves dataList.history null, which also stops finally from
                // calling HistoryEnd.
                if (dataList.options.validateOnly == false || _batchValidateMode == true)
                {
                    // Any failure while setting up history is swallowed, so a history problem does
                    // not stop the write.
                    try
                    {
                        // Called before _historyLevelMode and the other _history fields are read
                        // below. Only the Everything and BatchOnly modes create a record.
                        HistoryConfigGet(dataList.displayList.queryItem.productCode);
                        if (_historyLevelMode.Equals("Everything") || _historyLevelMode.Equals("BatchOnly"))
                        {
                            // The record is filled in first and is only started further down if
                            // the mode and batch rules allow it.
                            HistoryItem history = new HistoryItem();
                            if (dataList.displayList.queryItem != null)
                            {
                                history.productCode = dataList.displayList.queryItem.productCode;
                                history.tableCode = dataList.displayList.queryItem.tableCode;
                                // superFieldValue comes from the first filter whose code path has
                                // no '/' and which has at least one value. For example, a
                                // top-level filter with values [A, B] gives A.
                                foreach(Query.Command.FilterItem filterItem in dataList.displayList.queryItem.filter.items)
                                {
                                    if (filterItem.codePath.Contains("/") == false && filterItem.items.Count >= 1)
                                    {
                                        history.superFieldValue = filterItem.items[0].value;
                                        break;
                                    }
                                }
                            }

                            // The option scan only runs when there is more than one option. The
                            // batch stage and batch ID are recognised by code-path suffix.
                            if (dataList.displayList.options != null && dataList.displayList.options.Count > 1)
                            {
                                foreach (DisplayItem option in dataList.displayList.options)
                                {
                                    // The stage keeps being overwritten until a non-empty
                                    // BatchTransId breaks the loop, so a stage option listed after
                                    // that ID is not read.
                                    if (option.codePath.EndsWith("BatchTransStage"))
                                        batchTrans = Strings.FormatObject(option.value).Trim();
                                    else if (option.codePath.EndsWith("BatchTransId"))
                                    {
                                        if (Strings.FormatObject(option.value).Trim().Length > 0)
                                        {
                                            // The ID is cleaned with CodeGroomForInvalidChars. A
                                            // blank ID is skipped and the scan continues.
                                            history.batchId = Strings.CodeGroomForInvalidChars(Strings.FormatObject(option.value).Trim());
                                            break;
                                        }
                                    }
                                }
                            }
                            
                            // In BatchOnly mode a record is only kept when a batch ID was
                            // supplied. In Everything mode this check always passes.
                            if (_historyLevelMode.Equals("BatchOnly") == false || history.batchId.Length > 0)
                            {
                                // A batch continuation (any stage other than start, such as "end")
                                // reuses the shared _batchHistory and adds this call's row count
                                // to it instead of starting a new record.
                                if (batchTrans.Length > 0 && !batchTrans.Equals("start"))
                                {
                                    _batchHistory.rowCount += dataList.records.Count;
                                    dataList.history = _batchHistory;
                                    history = _batchHistory;
                                }
                                else
                                {
                                    // A start stage with an existing _batchHistory resets that
                                    // record for the new batch. Its row count becomes this call's
                                    // count, its affected rows go to zero and it takes the new
                                    // batch ID.
                                    if (_batchHistory != null && batchTrans.Equals("start"))
                                    {
                                        _batchHistory.rowCount = dataList.records.Count;
                                        _batchHistory.rowsAffected = 0;
                                        _batchHistory.batchId = history.batchId;
                                        statusList.historyId = _batchHistory.rowID;
                                        dataList.history = _batchHistory;
                                    }
                                    else
                                    {
                                        // Otherwise a new record is started. Its mode is UPDATE,
                                        // or DELETE when deleteMode is set, and the user name
                                        // comes from the session when there is one.
                                        history.mode = "UPDATE";
                                        if (dataList.options.deleteMode)
                                            history.mode = "DELETE";

                                        if (userSession != null)
                                        {
                                            history.userName = userSession.user.code;
                                        }
                                        
                                        // Clear-down and detail settings come from the
                                        // configuration loaded above. statusList.historyId is read
                                        // from rowID after HistoryStart has run.
                                        history.rowCount = dataList.records.Count;
                                        history.clearDownMins = _historyClearDownMins;
                                        history.clearSuccessful = _historyClearSuccessful;
                                        history.fullDetails = _historyFullDetails;
                                        HistoryStart(history);
                                        dataList.history = history;
                                        statusList.historyId = history.rowID;

                                        // The first start of a batch keeps this new record in
                                        // _batchHistory, so later calls in the same batch continue
                                        // it.
                                        if (batchTrans.Equals("start"))
                                            _batchHistory = history;
                                    }
                                }
                            }
                        }
                    }
                    catch 
                    {
                    }
                }

                // resolver
                
                Query.Process process = new Query.Process(_core);
                // Options are created if missing so the hint can be appended. The WritebackContext
                // hint is added only once, guarded by Contains.
                if (queryItem.options == null)
                    queryItem.options = new Query.Command.Options();
                if (queryItem.options.hints.Contains("<WritebackContext/>") == false)
                    queryItem.options.hints += "<WritebackContext/>"; // allows for including of table with working space enabled sql queries

                // Validation fills queryItem.details and status. On failure the status message is
                // used, or a fallback text with the display item count, followed by a newline.
                if (process.Validate(userSessionID, queryItem, Query.ValidLevel.FiltersAll, Query.ValidDetails.None) == false)
                {
                    string errorBreakdown = "";
                    if (queryItem.status != null && queryItem.status.message.Length > 0)
                        errorBreakdown = queryItem.status.message;
                    if (errorBreakdown.Length == 0)
                        errorBreakdown = "Cannot get Table details as there are invalid filter seed values present\n" + "The record item field count does not match the required field count " + display.items.Count.ToString();
                    errorBreakdown += "\n";
                    StatusErrorAdd(dataList, statusList, StatusItem.Category.InternalError, errorBreakdown);
                    _GeneralErrorMessageCheck(dataList.displayList, statusList, skipErrorsAndCommit);
                    return false;
                }

                // queryDetails supplies the product, table, connection details and session used by
                // the resolver and process events below.
                queryDetails = queryItem.details as Query.Command.Objects.MainDetails;
                Library.Resolver resolver = new Library.Resolver(userSessionID, queryDetails.product, queryDetails.table, queryItem);


                // The events start as empty Event objects and are replaced by the table's
                // writeback events. A null event later means that event is skipped.
                Event modProcessPre = new Event();
                Event modProcessPost = new Event();
                if (queryDetails.table != null)
                {
                    modProcessPre = queryDetails.table.writeback.onPreProcess;
                    modProcessPost = queryDetails.table.writeback.onPostProcess;

                    // The table comment carries the task and redirect blocks. For some System
                    // tables this text is rewritten before it is parsed.
                    string redirectValueText = queryDetails.table.comment;

                    if (dataList.displayList.queryItem.productCode.Equals("System"))
                    {
                        // A delete on an FM table only honours a WritebackTaskDelete block, which
                        // is rewritten into a WritebackTask block with the same options; for
                        // example, [<WritebackTaskDelete:A,B>] becomes [<WritebackTask:A,B>].
                        // Without that block the text is cleared.
                        if (dataList.displayList.queryItem.tableCode.StartsWith("FM") && dataList.options.deleteMode)
                        {

                            string blockTemp;
                            string blockOptions;
                            if (Strings.FindBlock("[<WritebackTaskDelete:", ">]", ref redirectValueText, out blockTemp, out blockOptions))
                            {
                                redirectValueText = "[<WritebackTask:" + blockOptions + ">]";
                            }
                            else
                            {
                                // no special writeback block so assume regenerate task for other items end point
                                redirectValueText = "";
                            }
                        }
                        else if (dataList.displayList.queryItem.tableCode.Equals("FormWorkflow"))
                        {
                            // For FormWorkflow, ExecuteFormWorkflowSettings may change the
                            // redirect text, which is passed by reference.
                            ExecuteFormWorkflowSettings(dataList, queryDetails, ref redirectValueText);
                        }
                    }

                    // Task and redirect parsing only runs when the possibly rewritten comment text
                    // is non-empty.
                    if (redirectValueText.Length > 0)
                    {
                        #region Writeback Redirects
                        // put this at the front as it's a great way to shut down everything that post redirects to
                        if (queryDetails.table.comment.Contains("[CF=") && queryDetails.table.sql.where.Contains("101=102"))
                        {
                            // When the raw table comment holds a CF block and the table's where
                            // clause contains that literal condition, the write is refused with a
                            // licence message before any block is parsed.
                            statusList.Add(new StatusItem(StatusItem.Category.InvalidValue, LanguageTextGet("LicensesCheck") + ": " + LanguageTextGet("LicenseFeaturesKey")));
                            return false;
                        }

                        // looking for schedular
                        string outContent;
                        string outOptions;
                        string blockText;
                        string blockValue;

                        // A task block counts only if its options contain something besides commas
                        // and spaces. Its options become scheduler codes once any RowLimit and
                        // Mode entries are removed.
                        if (redirectValueText.Contains("[<WritebackTask:") && Strings.FindBlock("[<WritebackTask:", ">]", ref redirectValueText, out outContent, out outOptions) && outOptions.Replace(",", "").Replace(" ","").Length>0)
                        {
                            // check for options
                            if (outOptions.Contains("(RowLimit=") && Strings.FindBlock("(RowLimit=", ")", ref redirectValueText, out blockText, out blockValue))
                            {
                                // The matched block text is removed from the option list, along
                                // with a following comma and optional space, so it does not end up
                                // among the scheduler codes.
                                outOptions = outOptions.Replace(blockText + ", ", "").Replace(blockText + ",", "").Replace(blockText, "");
                                // Data.ValInt converts the RowLimit value into the scheduler row
                                // limit.
                                display.settings.schedulerRowLimit = Data.ValInt(blockValue);
                            }
                            if (outOptions.Contains("(Mode=") && Strings.FindBlock("(Mode=", ")", ref redirectValueText, out blockText, out blockValue))
                            {
                                outOptions = outOptions.Replace(blockText + ", ", "").Replace(blockText + ",", "").Replace(blockText, "");

                                // Mode values are trimmed and matched case-insensitively. BOTH is
                                // treated as ALWAYS, and any unknown value clears the mode; for
                                // example, (Mode=both) gives ALWAYS.
                                if (blockValue.Trim().Equals("SUCCESS", StringComparison.OrdinalIgnoreCase))
                                    display.settings.schedulerMode = "SUCCESS";
                                else if (blockValue.Trim().Equals("FAIL", StringComparison.OrdinalIgnoreCase))
                                    display.settings.schedulerMode = "FAIL";
                                else if (blockValue.Trim().Equals("ALWAYS", StringComparison.OrdinalIgnoreCase) || blockValue.Trim().Equals("BOTH", StringComparison.OrdinalIgnoreCase))
                                    display.settings.schedulerMode = "ALWAYS";
                                else
                                    display.settings.schedulerMode = "";
                            }

                            // New codes are appended with a comma to any codes already on the
                            // settings, so codes set earlier are kept.
                            if (dataList.displayList.settings.schedulerCodeList.Length > 0)
                                dataList.displayList.settings.schedulerCodeList += "," + outOptions.Trim();
                            else
                                dataList.displayList.settings.schedulerCodeList = outOptions.Trim();
                        }

                        // looking for redirects
                        if (redirectValueText.Contains("[<WritebackRedirect:") && Strings.FindBlock("[<WritebackRedirect:", ">]", ref redirectValueText, out outOptions, out outContent)) 
                        {
                            // The block content is passed through Data.DecryptBase64 to get the
                            // redirect text that is parsed below.
                            string redirectValue = Data.DecryptBase64(outContent);

                            // Only text containing braces or ## goes through substitution. Option
                            // placeholders are replaced first, and then the resolver parses the
                            // rest.
                            if (redirectValue.Contains("{") || redirectValue.Contains("##"))
                            {
                                // update with this one we might get a better result
                                if (redirectValue.Contains("{_Writeback.Option."))
                                {
                                    // if we have the no validation on we still need the validation to make sure the passed in options are passed cleanly
                                    ValidateBasic(userSessionID, userSession, dataList, resolver, true, ref statusList, skipErrorsAndCommit);
                                    
                                    // Each {_Writeback.Option.<codePath>} placeholder is replaced
                                    // by that option's sqlValue, wrapped by Data.QuoteProtect.
                                    // ValidateBasic has just run with its flag set to true.
                                    foreach (DisplayItem i in display.options)
                                    {
                                        redirectValue = redirectValue.Replace("{_Writeback.Option." + i.codePath + "}", Data.QuoteProtect(i.sqlValue));
                                    }
                                }
                                resolver.Parse(ref redirectValue);
                            }

                            // An optional <Mode:...> part sets the process mode. Manual skips
                            // basic validation and Commit, ManualWithValidation validates without
                            // committing, Auto enables Commit, and any other non-empty value
                            // aborts the call.
                            if (redirectValue.Contains("<Mode:") && Strings.FindBlock("<Mode:", ">", ref redirectValue, out outOptions, out outContent))
                            {
                                outContent = outContent.Trim();
                                if (outContent.Equals("ManualWithValidation", StringComparison.OrdinalIgnoreCase))
                                {
                                    display.processMode = DisplayList.ProcessMode.ManualWithValidate;
                                }
                                else if (outContent.Equals("Manual", StringComparison.OrdinalIgnoreCase))
                                {
                                    display.processMode = DisplayList.ProcessMode.Manual;
                                }
                                else if (outContent.Equals("Auto", StringComparison.OrdinalIgnoreCase))
                                {
                                    display.processMode = DisplayList.ProcessMode.Auto;
                                }
                                else if (outContent.Length > 0)
                                {
                                    StatusErrorAdd(dataList, statusList, StatusItem.Category.InternalError, "Datamodel Writeback redirect Mode is invalid:" + outContent);
                                    _GeneralErrorMessageCheck(dataList.displayList, statusList, skipErrorsAndCommit);
                                    return false;
                                }
                            }
                            // A PreProcess of blank or none removes the pre-process event. Any
                            // other name must exist among the product's server-side process
                            // modules, or the call fails.
                            if (redirectValue.Contains("<PreProcess:") && Strings.FindBlock("<PreProcess:", ">", ref redirectValue, out outOptions, out outContent))
                            {
                                outContent = outContent.Trim();
                                if (outContent.Equals("blank", StringComparison.OrdinalIgnoreCase) || outContent.Equals("none", StringComparison.OrdinalIgnoreCase))
                                {
                                    modProcessPre = null;
                                }
                                else if (outContent.Length > 0)
                                {
                                    if (queryDetails.product.processServerSide.FindCode(outContent, out Schema.Process.Module tempModule) == false)
                                    {
                                        StatusErrorAdd(dataList, statusList, StatusItem.Category.InternalError, "Datamodel Writeback redirect to PreProcess:" + outContent + " was not found");
                                        _GeneralErrorMessageCheck(dataList.displayList, statusList, skipErrorsAndCommit);
                                        return false;
                                    }
                                    // The module that was found is wrapped in a new Event, which
                                    // replaces the table's own pre-process event.
                                    modProcessPre = new Event(tempModule);
                                }
                            }
                            // PostProcess follows the same rules as PreProcess, for the event that
                            // runs after the write.
                            if (redirectValue.Contains("<PostProcess:") && Strings.FindBlock("<PostProcess:", ">", ref redirectValue, out outOptions, out outContent))
                            {
                                outContent = outContent.Trim();
                                if (outContent.Equals("blank", StringComparison.OrdinalIgnoreCase) || outContent.Equals("none", StringComparison.OrdinalIgnoreCase))
                                {
                                    modProcessPost = null;
                                }
                                else if (outContent.Length > 0)
                                {
                                    if (queryDetails.product.processServerSide.FindCode(outContent, out Schema.Process.Module tempModule) == false)
                                    {
                                        StatusErrorAdd(dataList, statusList, StatusItem.Category.InternalError, "Datamodel Writeback redirect to PostProcess:" + outContent + " was not found");
                                        _GeneralErrorMessageCheck(dataList.displayList, statusList, skipErrorsAndCommit);
                                        return false;
                                    }
                                    modProcessPost = new Event(tempModule);
                                }
                            }
                        }

                        #endregion
                    }

                }
                // A limited licence allows only one record per call, except for tables whose code
                // starts with __sys.
                if (queryDetails.product.licence.isLimited && !dataList.displayList.tableCode.StartsWith("__sys") && dataList.records.Count > 1)
                {
                    statusList.Add(new StatusItem(StatusItem.Category.InvalidValue, LanguageTextGet("LicensesCheck") + ": " + LanguageTextGet("LicenseExpiredLimitsApply") + " / " + LanguageTextGet("RowDataLimitNumber") + " = 1"));
                    return false;
                }

                {
                    // _useExecuteScalar is a field reset on each call. It is only set for System
                    // FM and FormWorkflow tables that have scheduler codes.
                    _useExecuteScalar = false;
                    if (dataList.displayList.settings != null && dataList.displayList.settings.schedulerCodeList != null && dataList.displayList.settings.schedulerCodeList.Length > 0)
                    {
                        // A scheduler item is created only when scheduler codes were collected,
                        // and it is given this call's statusList.
                        _scheduler = new SchedulerItem(dataList.displayList.queryItem.productCode, dataList.displayList.queryItem.tableCode, "", "", "", statusList);

                        // we have FM tables that allow for scheduler settings but we do not want to execute the actual writeback table until just at the end.
                        // conversly to the FormWorkflow item that we want the end result but not the schedular to get called
                        
                        if (display.queryItem.productCode.Equals("System"))
                        {
                            // FM tables mark the form active with action SUB, or DELETE when
                            // deleting. Setting formActive stops the finally block from calling
                            // SchedulerTaskCall.
                            if (display.tableCode.StartsWith("FM"))
                            {
                                dataList.displayList.settings.formActive = true;
                                dataList.displayList.settings.formAction = "SUB";
                                if (dataList.options.deleteMode)
                                    dataList.displayList.settings.formAction = "DELETE";
                                
                                _useExecuteScalar = true;


                            }
                            if (display.tableCode.Equals("FormWorkflow"))
                            {
                                dataList.displayList.settings.formActive = true;
                                _useExecuteScalar = true;
                            }
                        }
                    }

                    // Basic validation runs for Auto and ManualWithValidate. With
                    // SkipErrorsAndCommit, errors are recorded but processing continues.
                    if (display.processMode != DisplayList.ProcessMode.Manual)
                    {
                        ValidateBasic(userSessionID, userSession, dataList, resolver, false, ref statusList, skipErrorsAndCommit);

                        // general error message like transaction failure
                        if (statusList.items.Count > 0)
                        {
                            _GeneralErrorMessageCheck(dataList.displayList, statusList, skipErrorsAndCommit);
                            // If no general message was produced, the first item's description
                            // becomes the general error message.
                            if (statusList.errorMessageGeneral.Length == 0)
                                statusList.errorMessageGeneral = statusList.items[0].description;

                            if (skipErrorsAndCommit == false)
                                return false;
                        }
                    }
                }

                // Three System tables are handled entirely by dedicated methods, which bypasses
                // the pre/post events and Commit. The finally block still runs.
                if (queryDetails.product.IsSystem())
                {
                    if (queryDetails.table.code.Equals("SecurityRoles"))
                    {
                        return ExcecuteSystemSecurityRole(userSessionID, userSession, dataList, statusList, skipErrorsAndCommit);
                    }
                    else if (queryDetails.table.code.Equals("FilterMapping"))
                    {
                        return ExcecuteSystemFilterMapping(userSessionID, userSession, dataList, statusList, skipErrorsAndCommit);
                    }
                    else if (queryDetails.table.code.Equals("LicenseVendorIssued"))
                    {
                        return ExcecuteSystemLicenseVendorIssued(userSessionID, userSession, dataList, statusList, skipErrorsAndCommit);
                    }
                }


                // main event load/execute
                if (modProcessPre != null)
                {
                    // An event that has an ID but no loaded module triggers SyncTable on the
                    // product's process modules before Active is checked.
                    if (modProcessPre.ID.Equals(Guid.Empty) == false && modProcessPre.module == null)
                    {
                        queryDetails.product.processServerSide.SyncTable(queryDetails.product, queryDetails.table);
                    }
                    if (modProcessPre.Active() == true)
                    {
                        // GroomValues runs before the pre-process unless the module code contains
                        // SuppressLoadValues.
                        if (modProcessPre.module.code.Contains("SuppressLoadValues") == false)
                            GroomValues(userSession, dataList, ref statusList);
                        // The context is created as ProductInitlialize and then switched to
                        // Solution. The data list and status list are set on it so the module can
                        // read rows and add errors.
                        Context context = new Context(Category.ProductInitlialize, queryDetails.product, queryItem, resolver);
                        context.category = Category.Solution;
                        context.writebackDataList = dataList;
                        context.writebackStatusList = statusList;
                        // if the solution has a modified connection set in context already then it will be used
                        context.connectionDetails = queryDetails.connDetails;
                        // No live connection instance is passed; the primary connection template
                        // is supplied alongside the query's connection details.
                        context.connectionInstance = null;
                        context.connectionTemplate = queryDetails.product.connectionTemplate.GetPrimaryConnection();

                        // The event runs in the Custom module category, and its outcome is read
                        // back from context.packet.status.
                        queryDetails.product.ProcessEventExecute(Schema.Process.Module.ModCategory.Custom, modProcessPre, queryItem, resolver, true, context, true);

                        // A failed packet status with a message becomes a status error. With
                        // SkipErrorsAndCommit the call continues.
                        if (context.packet.status != null)
                        {
                            if (context.packet.status.status == false && context.packet.status.errorMessage != null && context.packet.status.errorMessage.Length > 0)
                            {
                                StatusErrorAdd(dataList, statusList, StatusItem.Category.InvalidValue, context.packet.status.errorMessage);
                                _GeneralErrorMessageCheck(dataList.displayList, statusList, skipErrorsAndCommit);
                                if (skipErrorsAndCommit == false)
                                    return false;
                            }
                        }

                    }
                }

                // Any status items stop the call here unless SkipErrorsAndCommit is set. This also
                // catches errors the pre-process added without reporting them through the packet
                // status.
                if (skipErrorsAndCommit == false && statusList.items.Count > 0)
                {
                    _GeneralErrorMessageCheck(dataList.displayList, statusList, skipErrorsAndCommit);
                    return false;
                }

                // Validate-only calls end here, before anything is written. The finally block
                // still runs, including SchedulerTaskCall when no form is active.
                if (dataList.options.validateOnly)
                    return (statusList.items.Count == 0);

                // system table handler
                if (dataList.displayList.queryItem != null && dataList.displayList.queryItem.productCode.Equals("System", StringComparison.OrdinalIgnoreCase) && dataList.displayList.queryItem.tableCode.Equals("UserGroupWb", StringComparison.OrdinalIgnoreCase))
                {
                    // Only admins may write users. The check uses the session held on
                    // queryDetails.
                    if (queryDetails.userSession.user.adminRights == false)
                    {
                        StatusErrorAdd(dataList, statusList, StatusItem.Category.InvalidValue, LanguageTextGet("UserAdminRequired"));
                        _GeneralErrorMessageCheck(dataList.displayList, statusList, skipErrorsAndCommit);
                        return false;
                    }

                    // The user and group lists are reloaded so the lookups below see current data.
                    _core.server.user.Load();
                    _core.server.userGroup.Load();

                    bool delete = dataList.options.deleteMode;
                    // Each record's fields are read by position: 0 is the code and 1 the group,
                    // then positions 2 to 7 hold description, email, password, password-change
                    // flag, admin and disabled.
                    foreach (DataRecordItem recordItem in dataList.records)
                    {
                        // does not need a freestyle as we will effectively be wriitng directly to the user table
                        string code = Strings.FormatObject(recordItem.fields[0].value).Trim();
                        string groupCode = Strings.FormatObject(recordItem.fields[1].value).Trim();
                        string description = "";
                        string email = "";
                        string password = "";
                        string passwordChangeRequired = "";
                        string admin = "";
                        string disabled = "";
                        bool update = false;
                        // Fields 2 to 7 are optional. A short record throws inside this try and
                        // leaves the remaining values empty, and an empty value means that setting
                        // is left unchanged.
                        try
                        {
                            description = Strings.FormatObject(recordItem.fields[2].value).Trim();
                            email = Strings.FormatObject(recordItem.fields[3].value).Trim();
                            password = Strings.FormatObject(recordItem.fields[4].value).Trim();
                            passwordChangeRequired = Strings.FormatObject(recordItem.fields[5].value).Trim();
                            admin = Strings.FormatObject(recordItem.fields[6].value).Trim();
                            disabled = Strings.FormatObject(recordItem.fields[7].value).Trim();
                        }
                        catch
                        {
                        }

                        bool newUser = false;
                        // An unknown code creates a new user. Its code must contain no space or
                        // '+', a group is required, and a password is required unless the code
                        // contains a backslash.
                        if (_core.server.user.FindCode(code, out Server.User.Item userTemp) == false)
                        {
                            newUser = true;
                            // A fresh user object is built before the checks, so the field
                            // comparisons below run against it.
                            userTemp = new Server.User.Item(_core, code);
                            if (code.Contains(" ") || code.Contains("+"))
                            {
                                StatusErrorAdd(dataList, statusList, StatusItem.Category.InternalError, "Invalid chars in User Name " + code);
                                _GeneralErrorMessageCheck(dataList.displayList, statusList, skipErrorsAndCommit);
                                return false;
                            }
                            if (groupCode.Length == 0)
                            {
                                StatusErrorAdd(dataList, statusList, StatusItem.Category.InternalError, "Group is required when creating a new User: " + code);
                                _GeneralErrorMessageCheck(dataList.displayList, statusList, skipErrorsAndCommit);
                                return false;
                            }
                            if (password.Length==0 && code.Contains("\\")==false)
                            {
                                StatusErrorAdd(dataList, statusList, StatusItem.Category.InternalError, "You need a password when creating a new User: " + code);
                                _GeneralErrorMessageCheck(dataList.displayList, statusList, skipErrorsAndCommit);
                                return false;
                            }
                        }

                        // An empty group or <null> leaves the group unchanged. Otherwise the group
                        // must exist and must not be disabled.
                        if (groupCode.Trim().Length>0 && !groupCode.Equals("<null>"))
                        {
                            if (_core.server.userGroup.FindCode(groupCode, out Server.UserGroup.Item userGroup) == false)
                            {
                                StatusErrorAdd(dataList, statusList, StatusItem.Category.InternalError, "Invalid User Group Code " + groupCode);
                                _GeneralErrorMessageCheck(dataList.displayList, statusList, skipErrorsAndCommit);
                                return false;
                            }
                            if (userGroup.disabled == true)
                            {
                                StatusErrorAdd(dataList, statusList, StatusItem.Category.InternalError, "User Group " + groupCode + " has been disabled so cannot assign to user " + code);
                                _GeneralErrorMessageCheck(dataList.displayList, statusList, skipErrorsAndCommit);
                                return false;
                            }
                            // The group is assigned only when it differs from the current one, and
                            // that marks the user for update.
                            if (!userTemp.groupID.Equals(userGroup.ID))
                            {
                                update = true;
                                userTemp.group = userGroup;
                                userTemp.groupID = userGroup.ID;
                            }
                        }
                        if (description.Length > 0)
                        {
                            // Description, email and password treat <null> and <blank> as markers
                            // for an empty value, while an empty field keeps the stored value. For
                            // example, "<blank>" clears the email but "" keeps it.
                            description=description.Replace("<null>", "").Replace("<blank>", "");
                            if (!userTemp.description.Equals(description))
                            {
                                update = true;
                                userTemp.description = description;
                            }
                        }
                        if (email.Length > 0)
                        {
                            email = email.Replace("<null>", "").Replace("<blank>", "");
                            if (!userTemp.email.Equals(email))
                            {
                                update = true;
                                userTemp.email = email;
                            }
                        }
                        if (password.Length > 0)
                        {
                            password = password.Replace("<null>", "").Replace("<blank>", "");

                            if (!userTemp.password.Equals(password))
                            {
                                update = true;
                                userTemp.password = password;
                            }
                        }
                        // Yes/no fields are parsed with Data.IsYes. For an existing user, a value
                        // that is not yes/no and contains "unchanged", or equals the localized
                        // leave-unchanged text, keeps the current flag.
                        if (passwordChangeRequired.Length > 0 && !passwordChangeRequired.Equals("<null>"))
                        {
                            bool passwordChgValue = Data.IsYes(passwordChangeRequired);
                            if (!newUser && userTemp != null && Data.IsYesNo(passwordChangeRequired)==false)
                            {
                                if (passwordChangeRequired.ToLower().Contains("unchanged") || passwordChangeRequired.Equals(LanguageTextGet("DataLeaveUnchanged"), StringComparison.OrdinalIgnoreCase))
                                {
                                    passwordChgValue = userTemp.passwordDetails.changeNextLogon;
                                }
                            }

                            if (userTemp.passwordDetails.changeNextLogon != passwordChgValue)
                            {
                                update = true;
                                userTemp.passwordDetails.changeNextLogon = passwordChgValue;
                            }
                        }
                        if (admin.Length > 0 && !admin.Equals("<null>"))
                        {
                            bool adminValue = Data.IsYes(admin);
                            if (!newUser && userTemp != null && Data.IsYesNo(admin) == false)
                            {
                                if (admin.ToLower().Contains("unchanged") || admin.Equals(LanguageTextGet("DataLeaveUnchanged"), StringComparison.OrdinalIgnoreCase))
                                {
                                    adminValue = userTemp.adminRights;
                                }
                            }

                            // A change to the caller's own admin flag is refused in either
                            // direction. The code is compared case-insensitively with the session
                            // user's code.
                            if (userTemp.adminRights != adminValue)
                            {
                                if (queryDetails.userSession.user.code.Equals(code, StringComparison.OrdinalIgnoreCase))
                                {
                                    StatusErrorAdd(dataList, statusList, StatusItem.Category.InvalidValue, "You cannot remove admin rights from your own User Account " + code + " as this would lock you out of the system");
                                    _GeneralErrorMessageCheck(dataList.displayList, statusList, skipErrorsAndCommit);
                                    return false;
                                }
                                update = true;
                                userTemp.adminRights = adminValue;
                            }
                        }
                        if (disabled.Length > 0 && !disabled.Equals("<null>"))
                        {
                            // The value is inverted: a yes value stores disabled as false, so Y
                            // gives an account that is not disabled.
                            bool disabledValue = !Data.IsYes(disabled);
                            if (!newUser && userTemp != null && Data.IsYesNo(disabled) == false)
                            {
                                if (disabled.ToLower().Contains("unchanged") || disabled.Equals(LanguageTextGet("DataLeaveUnchanged"), StringComparison.OrdinalIgnoreCase))
                                {
                                    disabledValue = userTemp.disabled;
                                }
                            }

                            if (userTemp.disabled != disabledValue)
                            {
                                if (queryDetails.userSession.user.code.Equals(code, StringComparison.OrdinalIgnoreCase))
                                {
                                    StatusErrorAdd(dataList, statusList, StatusItem.Category.InvalidValue, "You cannot disable from your own User Account " + code + " as this would lock you out of the system");
                                    _GeneralErrorMessageCheck(dataList.displayList, statusList, skipErrorsAndCommit);
                                    return false;
                                }
                                update = true;
                                userTemp.disabled = disabledValue;
                            }
                        }
                        // Delete mode removes the user even if other fields changed, and deleting
                        // your own account is refused. Otherwise a new user is added, or a changed
                        // user is updated, and unchanged users are left alone.
                        if (delete)
                        {
                            // cannot remove own user
                            if (queryDetails.userSession.user.code.Equals(code, StringComparison.OrdinalIgnoreCase))
                            {
                                StatusErrorAdd(dataList, statusList, StatusItem.Category.InvalidValue, "You cannot delete your own User Account " + code + " as this would lock you out of the system");
                                _GeneralErrorMessageCheck(dataList.displayList, statusList, skipErrorsAndCommit);
                                return false;
                            }

                            if (_core.server.user.Remove(userTemp) == false)
                            {
                                StatusErrorAdd(dataList, statusList, StatusItem.Category.InvalidValue, "Failed to delete User Name " + code);
                                _GeneralErrorMessageCheck(dataList.displayList, statusList, skipErrorsAndCommit);
                                return false;
                            }
                        }
                        else if (newUser)
                        {
                            if (_core.server.user.Add(userTemp) == false)
                            {
                                StatusErrorAdd(dataList, statusList, StatusItem.Category.InvalidValue, "Failed to create User Name " + code);
                                _GeneralErrorMessageCheck(dataList.displayList, statusList, skipErrorsAndCommit);
                                return false;
                            }
                        }
                        else if (update)
                        {
                            if (_core.server.user.Update(userTemp) == false)
                            {
                                StatusErrorAdd(dataList, statusList, StatusItem.Category.InvalidValue, "Failed to update User Name " + code);
                                _GeneralErrorMessageCheck(dataList.displayList, statusList, skipErrorsAndCommit);
                                return false;
                            }
                        }
                    }

                    // Every record counts as affected once the loop finishes, whether or not it
                    // changed.
                    statusList.recordsAffected = dataList.records.Count;
                }
                else
                {
                    // Deletes on __sysSyncInstances tables first run ExecuteApiInstanceProcess.
                    // With the [Cleardown] option the call then returns true, skipping Commit and
                    // the post-process.
                    if (dataList.displayList.tableCode.StartsWith("__sysSyncInstances") && dataList.options.deleteMode)
                    {
                        ExecuteApiInstanceProcess(dataList, true);
                        if (dataList.options.other!=null && dataList.options.other.Contains("[Cleardown]"))
                        {
                            return true;
                        }
                    }

                    // standard commit
                    if (display.processMode == DisplayList.ProcessMode.Auto)
                    {
                        // Only Auto mode commits. The suppress marker in the row commit SQL forces
                        // transCommitSuppress, just as the SqlTransCommitSuppress option does.
                        if (dataList.displayList.sqlRowCommit.Contains("/*JalraNex:SuppressTransactions*/"))
                        {
                            transCommitSuppress = true;
                        }
                        // Commit receives the id-ignore, skip-errors and suppress flags and writes
                        // its results into statusList, which is passed by ref.
                        Commit(userSessionID, ignoreIdOnOverwrite, skipErrorsAndCommit, transCommitSuppress, dataList, resolver, ref statusList);
                    }
                }



                // main event load/execute
                if (modProcessPost != null)
                {
                    // The post-process event runs after the write even if Commit added errors, and
                    // it sees the same data and status lists.
                    if (modProcessPost.ID.Equals(Guid.Empty) == false && modProcessPost.module == null)
                    {
                        queryDetails.product.processServerSide.SyncTable(queryDetails.product,queryDetails.table);
                    }
                    if (modProcessPost.Active() == true)
                    {
                        Context context = new Context(Category.ProductInitlialize, queryDetails.product, queryItem, resolver);
                        context.writebackDataList = dataList;
                        context.category = Category.Solution;
                        context.writebackStatusList = statusList;
                        // if the solution has a modified connection set in context already then it will be used
                        context.connectionDetails = queryDetails.connDetails;
                        context.connectionInstance = null;
                        context.connectionTemplate = queryDetails.product.connectionTemplate.GetPrimaryConnection();
                        if (modProcessPost.module == null)
                        {
                            queryDetails.product.processServerSide.SyncTable(queryDetails.product, queryDetails.table);
                        }
                        // Unlike the pre-process, its packet status is not checked here, so the
                        // result depends on what the module adds to statusList.
                        queryDetails.product.ProcessEventExecute(Schema.Process.Module.ModCategory.Custom, modProcessPost, queryItem, resolver, true, context, true);
                    }
                }
                
                // Tables whose comment contains WritebackRefreshNow reset the product's
                // last-refresh time to a fixed past value.
                if (queryDetails!=null && queryDetails.table != null && queryDetails.table.comment.Contains("<WritebackRefreshNow>") && queryDetails.product!=null)
                {
                    // will trigger siteSetup full refresh state caches
                    queryDetails.product._refreshIntervalLastDone = new DateTime(1901, 1, 1);
                }

                // Success means there are no status items at all, so items added under
                // SkipErrorsAndCommit still make the result false.
                return (statusList.items.Count == 0);
            }
            catch (Exception ex)
            {
                // Unexpected exceptions are logged and turned into a status error named after the
                // class and method, and the call returns false. The finally block still runs.
                Debug.Log.ShowError(GetType().FullName + "." + System.Reflection.MethodInfo.GetCurrentMethod().Name, ex.Message);
                StatusErrorAdd(dataList, statusList, StatusItem.Category.InvalidValue, GetType().FullName + "." + System.Reflection.MethodInfo.GetCurrentMethod().Name + " " + ex.Message);
                return false;
            }
            finally
            {

                // The finally block runs after every return inside the try, including the early
                // exits, whenever the data list carries a display list.
                if (dataList != null && dataList.displayList != null)
                {
                    // The general error summary is rebuilt here so it reflects errors added after
                    // the last check in the body.
                    _GeneralErrorMessageCheck(dataList.displayList, statusList, skipErrorsAndCommit);

                    try
                    {
                        // Any status item rolls back the batch transaction, and failures during
                        // rollback are ignored.
                        if (statusList.items.Count > 0)
                        {
                            BatchTransRollback(null);
                        }
                    }
                    catch { }

                    if (dataList.history != null)
                    {
                        // In a batch, affected rows add up on _batchHistory and the running total
                        // is copied to this history; for example, 10 rows and then 5 rows gives
                        // 15. Outside a batch only this call's count is stored.
                        if (batchTrans.Length > 0)
                        {
                            _batchHistory.rowsAffected += statusList.recordsAffected;
                            dataList.history.rowsAffected = _batchHistory.rowsAffected;
                        }
                        else
                        {
                            dataList.history.rowsAffected = statusList.recordsAffected;
                        }

                        // History is closed when there is no batch, at the end stage, or on any
                        // error. A start or middle stage with no errors leaves the record open for
                        // the next call.
                        if (batchTrans.Length <= 0 || batchTrans.Equals("end") || statusList.items.Count > 0)
                            HistoryEnd(dataList, statusList);
                    }
                    
                    // Form-driven FM and FormWorkflow calls skip the scheduler here. Every other
                    // call that reaches this point calls SchedulerTaskCall, including failed and
                    // validate-only ones.
                    if (dataList.displayList.settings.formActive==false)
                        SchedulerTaskCall(userSessionID, userSession, dataList, statusList);
                }

            }
        }
    }
}
