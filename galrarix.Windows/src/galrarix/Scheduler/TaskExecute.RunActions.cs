/*
 * Runs the action list of one scheduled task in order, calling the type handlers, ExpressionEval
 * and the scheduler gateway. Each action is cloned into state.actionItem and its onError target
 * and condition are checked. It is then dispatched by type, retried with growing pauses, logged
 * when its errors are ignored, or sent to its onError action or task. TaskExecuteState carries
 * everything the steps share: the clone, the shared errorMessage, actionStatus, the query comb
 * mode and indexes, and the onError jump counter. Jumps and early ends travel as marker strings in
 * the out message. The jump arithmetic relies on the for loop's ++ running after the new index has
 * been set.
 */
using System;
using System.IO.Compression;
using System.Data.Sql;
using System.Data.SqlClient;
using System.Threading;
using System.Security.Principal;
using System.Security.Cryptography;
using System.Management;
using System.ServiceProcess;
using Microsoft.VisualBasic;
using System.Windows.Forms;
using galrarix.Gateway;

namespace galrarix.Scheduler
{
    public partial class TaskExecute
    {
        /// <summary>
        /// Runs the task's actions in list order and reports the first failure through
        /// errorMessage. A false return whose message is "&lt;EXIT&gt;", "&lt;CONTINUE&gt;" or
        /// "&lt;ABORT&gt;" is a control signal for the caller, not an error, so callers must test
        /// for these values before treating false as a failure. Any exception thrown inside is
        /// caught below and becomes a false return prefixed with the task code.
        /// </summary>
        public bool _Execute(TaskExecuteState state, out string errorMessage)
        {
            // There are two error channels. This out value goes back to the caller, while
            // state.errorMessage is what the retry, ignore-log and onError checks read after each
            // action. Starting empty means an empty or fully skipped list returns true with an
            // empty out message.
            errorMessage = "";
            // Holds the list index and scope of the action most recently entered, for use by the
            // catch block at the end. It stays empty if the exception comes before any action of a
            // type other than None is reached.
            string traceString = "";
            try
            {
                // actionCount is changed inside the loop body by the GOTO and onError jumps. Each
                // jump sets it to the target index minus one, so the loop's ++ lands exactly on
                // the target.
                for (int actionCount = 0; actionCount < state.taskItem.actions.items.Count; actionCount++)
                {
                    // Without this reset, an Abort, Continue or Exit left by the previous action
                    // would be acted on again after this one. The reset also happens on passes
                    // that the comb range or the type check then skip.
                    state.actionStatus = TaskExecuteState.ActionStatus.None;
                    // In query comb mode this loop covers only part of the action list. Mode 1
                    // runs the steps before queryCombStartIndex. Mode 2 runs from
                    // queryCombStartIndex up to queryCombEndIndex, or to the end of the list when
                    // that index is -1. Mode 3 skips everything before queryCombEndIndex.
                    if (state.queryCombPresent)
                    {
                        // When queryCombPresent is false, or the mode is none of 1, 2 or 3, no
                        // range check applies and every index is visited. Example for mode 1 with
                        // queryCombStartIndex 4: indexes 0 to 3 run, and the loop stops on
                        // reaching 4.
                        if (state.queryCombMode == 1) // QUERY comb processing start
                        {
                            // This break ends the for loop, so the method falls through to the
                            // final return true.
                            if (actionCount >= state.queryCombStartIndex) // Stop at start of QUERY steps
                                break;
                        }
                        else if (state.queryCombMode == 2) // QUERY comb processing
                        {
                            // Example for mode 2 with start 4 and end 7: indexes 0 to 3 are passed
                            // over, 4, 5 and 6 run, and reaching 7 ends the loop. With end -1, the
                            // steps from 4 to the last item run.
                            if (actionCount < state.queryCombStartIndex) // Looking for start of QUERY steps
                                continue;
                            // The -1 test is needed because every index is at least -1, so without
                            // it mode 2 would stop on its first step.
                            if (actionCount >= state.queryCombEndIndex && state.queryCombEndIndex != -1) // Looking for end of QUERY steps
                                break;
                        }
                        else if (state.queryCombMode == 3) // QUERY  comb fill
                        {
                            // Mode 3 ignores queryCombStartIndex. With queryCombEndIndex 7,
                            // indexes 0 to 6 are passed over and index 7 onward runs to the end of
                            // the list.
                            if (actionCount < state.queryCombEndIndex) // Continue QUERY step .. Filling 
                                continue;
                        }
                    }

                    // Script and Do items (type None) are never run here. They are skipped, as are disabled
                    // items and items with an empty code, without any error.
                    if (state.taskItem.actions.items[actionCount].TypeEnum != galrarix.Types.Scheduler.TaskActionItem.Type.None)
                    {
                        // Replaced, not appended, for each action of a type other than None, so it
                        // always names the latest one. The index is the 0-based list position, and
                        // it is set even when the action then turns out to be disabled.
                        traceString = " Index:" + actionCount.ToString();
                        // A disabled item is passed over before any clone is made, so none of its
                        // settings, including onError and conditional, are looked at.
                        if (state.taskItem.actions.items[actionCount].enabled)
                        {
                            // The loop works on a clone, so fields changed during the run do not
                            // alter the stored task definition. These include parameters,
                            // retyCount and anything the Execute* methods write back.
                            state.actionItem = state.taskItem.actions.items[actionCount].Clone();
                            // This failure ends the run before any error handling applies, because
                            // onError, retry and ignoreErrors live on the item that could not be
                            // produced. The message carries no task scope prefix.
                            if (state.actionItem == null)
                            {
                                errorMessage = "actionItem class is null! at index " + actionCount.ToString();
                                state.errorMessage = errorMessage;
                                return false;
                            }
                            string errorScopeIdentifier;
                            // An empty code passes the action over quietly. The code is needed for
                            // the scope prefix below, and onError action targets are matched
                            // against the codes of the listed items.
                            if (state.actionItem.enabled && state.actionItem.code.Length != 0)
                            {
                                // From here on the clone always has a parameters object, even when
                                // the stored item had none. The stored definition stays without
                                // one, because only the clone is changed.
                                if (state.actionItem.parameters == null)
                                {
                                    state.actionItem.parameters = new galrarix.Types.Scheduler.TaskParameters();
                                }
                                // Every step error is prefixed with this scope of
                                // "taskCode:actionCode:" followed by CRLF, so the message shows
                                // which action failed.
                                errorScopeIdentifier = state.taskItem.codeUnique + ":" + state.actionItem.code + ":\r\n";
                                // Example: task codeUnique G.T1 and action code A2 at index 3 give
                                // a traceString of " Index:3 Scope G.T1:A2:" followed by CRLF.
                                traceString = traceString + " Scope " + errorScopeIdentifier;
                                // An existing state._gateway is kept; only an empty one is filled
                                // from this instance. The onError lookups further down use this
                                // instance's _gateway field directly, not the state's copy.
                                if (state._gateway == null)
                                {
                                    state._gateway = _gateway;
                                }

                                // Resolving the task item is done before the onError and condition
                                // checks. A failure here stops the whole run, whatever the
                                // action's error-handling settings.
                                if (!_ExecuteResolveTaskItem(state, out errorMessage))
                                {
                                    // On this path only the out message gets the scope prefix;
                                    // state.errorMessage is not written.
                                    errorMessage = errorScopeIdentifier + errorMessage;
                                    return false;
                                }

                                // Check onError references a valid Scheduler Task z-code or a valid Action Code
                                if (state.actionItem.onError.Trim().Length > 0)
                                {
                                    // The target is checked every time the action is reached,
                                    // before it runs. A bad onError setting therefore fails the
                                    // run even when the action itself would have succeeded. The
                                    // trimmed text is what both this check and the later jump use.
                                    string onErrorTarget = state.actionItem.onError.Trim();
                                    // A period marks the target as a scheduler task code, such as
                                    // G.T2. Text without a period, such as A5, is taken as the
                                    // code of an action in this task.
                                    if (onErrorTarget.Contains("."))
                                    {
                                        // Task z-path: must be a valid task code and must not be this task
                                        if (state.taskItem.codeUnique.Equals(onErrorTarget, StringComparison.OrdinalIgnoreCase))
                                        {
                                            // Only direct self-reference is caught here, compared
                                            // against codeUnique while ignoring case, so g.t1
                                            // matches G.T1. A handler task that leads back to this
                                            // one is not detected here.
                                            errorMessage = errorScopeIdentifier + "On error goto Scheduler Task " + onErrorTarget + " is recursive. It cannot call itself";
                                            return false;
                                        }
                                        galrarix.Types.Scheduler.TaskItem onErrorTaskItem;
                                        // The task is looked up with the run's user session and
                                        // this executor's service code. The item found here is
                                        // used only for the enabled test; the jump further down
                                        // looks it up again.
                                        if (!_gateway.server.scheduler.TaskFind(state.userSessionID, _serviceCode, onErrorTarget, "", out onErrorTaskItem))
                                        {
                                            errorMessage = errorScopeIdentifier + "On error goto Scheduler Task " + onErrorTarget + " not found";
                                            return false;
                                        }
                                        // A disabled handler task fails the run now, before the
                                        // action executes, rather than at the moment an error
                                        // occurs.
                                        if (!onErrorTaskItem.enabled)
                                        {
                                            errorMessage = errorScopeIdentifier + "On error goto Scheduler Task " + onErrorTarget + " is disabled";
                                            return false;
                                        }
                                    }
                                    else
                                    {
                                        // Action code: check not recursive and exists in this task
                                        if (state.actionItem.code.Equals(onErrorTarget, StringComparison.OrdinalIgnoreCase))
                                        {
                                            // Only an action naming itself is caught here. An
                                            // indirect cycle, such as A1 handing off to A2 and A2
                                            // back to A1, passes this check and is stopped by the
                                            // jump counter at run time.
                                            errorMessage = errorScopeIdentifier + "On error goto Action " + onErrorTarget + " is recursive. It cannot call itself";
                                            return false;
                                        }
                                        bool onErrorActionFound = false;
                                        // The search covers the whole stored list, before and
                                        // after the current item, including items of type None.
                                        // The first case-insensitive code match decides, so with
                                        // duplicate codes a later enabled copy does not help when
                                        // the first one is disabled.
                                        foreach (galrarix.Types.Scheduler.TaskActionItem checkAction in state.taskItem.actions.items)
                                        {
                                            if (checkAction.code.Equals(onErrorTarget, StringComparison.OrdinalIgnoreCase))
                                            {
                                                // The enabled flag is read from the stored item, not
                                                // from a clone.
                                                if (!checkAction.enabled)
                                                {
                                                    errorMessage = errorScopeIdentifier + "On error goto Action " + checkAction.code + " is disabled";
                                                    return false;
                                                }
                                                onErrorActionFound = true;
                                                break;
                                            }
                                        }
                                        // No item carries the target code, so the run fails before
                                        // the action executes.
                                        if (!onErrorActionFound)
                                        {
                                            errorMessage = errorScopeIdentifier + "On error goto Action " + onErrorTarget + " not found";
                                            return false;
                                        }
                                    }
                                }

                                // A condition made only of whitespace counts as absent, and the
                                // action runs without one.
                                if (state.actionItem.conditional.Trim().Length > 0)
                                {
                                    // A condition that yields blank text lets the action run. The
                                    // three markers are tested in order <ABORT>, <CONTINUE>,
                                    // <EXIT>, using Contains. A result that contains several of
                                    // them is handled as the first one found.
                                    object conditionResult = ExpressionEval(state, state.actionItem.conditional, state.actionItem.queryItem);
                                    // Trimming is applied only to the emptiness test. The marker
                                    // tests below look at the untrimmed text, which makes no
                                    // difference to Contains.
                                    if (galrarix.Library.Strings.FormatObject(conditionResult).Trim().Length != 0)
                                    {
                                        // The result object is formatted again for each marker
                                        // test, but the expression itself is evaluated only once
                                        // for these three tests.
                                        if (galrarix.Library.Strings.FormatObject(conditionResult).Contains("<ABORT>"))
                                        {
                                            // Inside query comb processing, both ABORT and
                                            // CONTINUE come back to the caller as "<ABORT>" with
                                            // false. Outside comb mode, ABORT ends the run
                                            // successfully, and CONTINUE moves on to the next
                                            // action.
                                            if (state.queryCombMode == 2) // QUERY comb processing 
                                            {
                                                // In mode 2 the caller receives the marker with
                                                // false and decides what ABORT means for the comb.
                                                errorMessage = "<ABORT>";
                                                return false;
                                            }
                                            // Outside mode 2, including modes 1 and 3, the
                                            // remaining actions are not run and the caller sees
                                            // plain success with an empty message.
                                            errorMessage = "";
                                            return true;
                                        }
                                        else if (galrarix.Library.Strings.FormatObject(conditionResult).Contains("<CONTINUE>"))
                                        {
                                            // Inside mode 2, a CONTINUE from a condition is
                                            // reported as <ABORT>. A Continue status set by an
                                            // action is reported as <CONTINUE> instead.
                                            if (state.queryCombMode == 2) // QUERY comb processing
                                            {
                                                errorMessage = "<ABORT>";
                                                return false;

                                            }
                                            // Skipping here bypasses execution, retry, history
                                            // logging and onError for this action, and leaves
                                            // state.errorMessage untouched.
                                            continue;
                                        }
                                        else if (galrarix.Library.Strings.FormatObject(conditionResult).Contains("<EXIT>"))
                                        {
                                            // An <EXIT> from a condition returns true with an
                                            // empty message in every comb mode. The Exit action
                                            // type and the Exit status return false with <EXIT>
                                            // instead.
                                            errorMessage = "";
                                            return true;
                                        }
                                        else if (!galrarix.Library.Data.IsYes(ExpressionEval(state, state.actionItem.conditional, state.actionItem.queryItem)))
                                        {
                                            // The condition expression is evaluated a second time
                                            // for this test, and IsYes judges that new result, not
                                            // conditionResult. A result that is non-blank, carries
                                            // no marker and is not yes skips the action quietly,
                                            // even in mode 2, without any <ABORT>.
                                            errorMessage = "";
                                            continue;
                                        }
                                    }
                                }

                                // The retry loop below reruns the same action in place. Each pass
                                // either breaks out or sleeps and runs the action again.
                                state.actionItem.retyCount = 0;
                                // Set once per action, before the retry loop. It is tested after
                                // the type switch, after the status switch and again after the
                                // loop, so a jump skips the retry, logging and onError steps.
                                bool skipToNextAction = false;
                                // The loop ends only through a return, or through a break taken
                                // when no retry is due or when a jump or Continue status is
                                // pending.
                                while (true)
                                {
                                    // There is no default branch. A type not listed here runs
                                    // nothing and leaves both error values as they were, and the
                                    // checks after the switch then proceed on that.
                                    switch ((int)state.actionItem.TypeEnum)
                                    {
                                        case (int)galrarix.Types.Scheduler.TaskActionItem.Type.Query:
                                            // Only the Exit, GotoAction and file branches look for
                                            // marker strings. Here and in the other plain
                                            // branches, any false return, whatever its text, is
                                            // handled as a failure and gets the scope prefix.
                                            if (!ExecuteQuery(state, out errorMessage))
                                            {
                                                errorMessage = errorScopeIdentifier + errorMessage;
                                                state.errorMessage = errorMessage;
                                                // When the action has error handling, the error
                                                // stays in state.errorMessage for the retry, ignore
                                                // and onError logic further down. Without it, the
                                                // run ends here. The same pattern repeats for each
                                                // action type below.
                                                if (!state.HasErrorHandling())
                                                {
                                                    return false;
                                                }
                                                
                                            }
                                            else
                                            {
                                                // Only the shared field is cleared on success; the
                                                // out value keeps whatever the handler wrote.
                                                // Clearing matters because the retry and onError
                                                // checks below test this field.
                                                state.errorMessage = "";
                                            }
                                            // This break leaves the switch only; the while loop
                                            // goes on to the status and retry checks.
                                            break;
                                        case (int)galrarix.Types.Scheduler.TaskActionItem.Type.Process:
                                            // Each call overwrites the out value, so after several
                                            // attempts it holds the text of the latest one.
                                            if (!ExecuteProcess(state, out errorMessage))
                                            {
                                                errorMessage = errorScopeIdentifier + errorMessage;
                                                state.errorMessage = errorMessage;
                                                // When HasErrorHandling returns true, the failure is
                                                // kept rather than returned. The retry, ignore and
                                                // onError steps after the loop then decide what
                                                // happens to it.
                                                if (!state.HasErrorHandling())
                                                {
                                                    return false;
                                                }
                                                
                                            }
                                            else
                                            {
                                                state.errorMessage = "";
                                            }
                                            break;
                                        case (int)galrarix.Types.Scheduler.TaskActionItem.Type.PublisherCache:
                                            // The cache and save-as publisher types call different
                                            // handlers: ExecutePublisherCache here and
                                            // ExecutePublisher below.
                                            if (!ExecutePublisherCache(state, out errorMessage))
                                            {
                                                errorMessage = errorScopeIdentifier + errorMessage;
                                                state.errorMessage = errorMessage;
                                                if (!state.HasErrorHandling())
                                                {
                                                    return false;
                                                }
                                            }
                                            else
                                            {
                                                state.errorMessage = "";
                                            }
                                            break;
                                        case (int)galrarix.Types.Scheduler.TaskActionItem.Type.PublisherSaveAs:
                                            // PublisherSaveAs is handled by ExecutePublisher.
                                            if (!ExecutePublisher(state, out errorMessage))
                                            {
                                                errorMessage = errorScopeIdentifier + errorMessage;
                                                state.errorMessage = errorMessage;
                                                if (!state.HasErrorHandling())
                                                {
                                                    return false;
                                                }
                                            }
                                            else
                                            {
                                                state.errorMessage = "";
                                            }
                                            break;
                                        case (int)galrarix.Types.Scheduler.TaskActionItem.Type.ExcelSaveAs:
                                            // ExcelSaveAs and WordSaveAs each call their own
                                            // handler, with the same failure handling as the query
                                            // branch.
                                            if (!ExecuteExcel(state, out errorMessage))
                                            {
                                                errorMessage = errorScopeIdentifier + errorMessage;
                                                state.errorMessage = errorMessage;
                                                if (!state.HasErrorHandling())
                                                {
                                                    return false;
                                                }
                                            }
                                            else
                                            {
                                                state.errorMessage = "";
                                            }
                                            break;
                                        case (int)galrarix.Types.Scheduler.TaskActionItem.Type.WordSaveAs:
                                            if (!ExecuteWord(state, out errorMessage))
                                            {
                                                errorMessage = errorScopeIdentifier + errorMessage;
                                                state.errorMessage = errorMessage;
                                                if (!state.HasErrorHandling())
                                                {
                                                    return false;
                                                }
                                            }
                                            else
                                            {
                                                state.errorMessage = "";
                                            }
                                            break;
                                        case (int)galrarix.Types.Scheduler.TaskActionItem.Type.OfficeAsService:
                                            // The OfficeAsService type calls
                                            // ExecuteOfficeAsServer.
                                            if (!ExecuteOfficeAsServer(state, out errorMessage))
                                            {
                                                errorMessage = errorScopeIdentifier + errorMessage;
                                                state.errorMessage = errorMessage;
                                                if (!state.HasErrorHandling())
                                                {
                                                    return false;
                                                }
                                            }
                                            else
                                            {
                                                state.errorMessage = "";
                                            }
                                            break;
                                        case (int)galrarix.Types.Scheduler.TaskActionItem.Type.SellarenlisedQueryDatabase:
                                            // The two Sellarenlised query types, database and
                                            // table, call separate handlers with identical error
                                            // handling.
                                            if (!ExecuteSellarenlisedDatabase(state, out errorMessage))
                                            {
                                                errorMessage = errorScopeIdentifier + errorMessage;
                                                state.errorMessage = errorMessage;
                                                if (!state.HasErrorHandling())
                                                {
                                                    return false;
                                                }
                                            }
                                            else
                                            {
                                                state.errorMessage = "";
                                            }
                                            break;
                                        case (int)galrarix.Types.Scheduler.TaskActionItem.Type.SellarenlisedQueryTable:
                                            if (!ExecuteSellarenlisedTable(state, out errorMessage))
                                            {
                                                errorMessage = errorScopeIdentifier + errorMessage;
                                                state.errorMessage = errorMessage;
                                                if (!state.HasErrorHandling())
                                                {
                                                    return false;
                                                }
                                            }
                                            else
                                            {
                                                state.errorMessage = "";
                                            }
                                            break;
                                        case (int)galrarix.Types.Scheduler.TaskActionItem.Type.Writeback:
                                            // The collapse runs on the handler's text before the
                                            // scope prefix is joined. A message starting with CRLF
                                            // therefore still leaves a blank line after the
                                            // prefix's own CRLF. A run of nine CRLF pairs becomes
                                            // five, then three, then two.
                                            if (!ExecuteWriteback(state, out errorMessage))
                                            {
                                                // The Replace is applied three times so that runs of
                                                // up to eight CRLF pairs collapse to one. Longer
                                                // runs keep some blank lines.
                                                errorMessage = errorScopeIdentifier + errorMessage.Replace("\r\n\r\n", "\r\n").Replace("\r\n\r\n", "\r\n").Replace("\r\n\r\n", "\r\n");
                                                state.errorMessage = errorMessage;
                                                if (!state.HasErrorHandling())
                                                {
                                                    return false;
                                                }
                                            }
                                            else
                                            {
                                                state.errorMessage = "";
                                            }
                                            break;
                                        case (int)galrarix.Types.Scheduler.TaskActionItem.Type.Email:
                                            if (!ExecuteEmail(state, out errorMessage))
                                            {
                                                errorMessage = errorScopeIdentifier + errorMessage;
                                                state.errorMessage = errorMessage;
                                                if (!state.HasErrorHandling())
                                                {
                                                    return false;
                                                }
                                            }
                                            else
                                            {
                                                state.errorMessage = "";
                                            }
                                            break;
                                        case (int)galrarix.Types.Scheduler.TaskActionItem.Type.FTP:
                                            if (!ExecuteFtp(state, out errorMessage))
                                            {
                                                errorMessage = errorScopeIdentifier + errorMessage;
                                                state.errorMessage = errorMessage;
                                                if (!state.HasErrorHandling())
                                                {
                                                    return false;
                                                }
                                            }
                                            else
                                            {
                                                state.errorMessage = "";
                                            }
                                            break;
                                        case (int)galrarix.Types.Scheduler.TaskActionItem.Type.MicrosoftTeams:
                                            // The MicrosoftTeams type calls
                                            // ExecuteMicrosoftTeamsSendMessage.
                                            if (!ExecuteMicrosoftTeamsSendMessage(state, out errorMessage))
                                            {
                                                errorMessage = errorScopeIdentifier + errorMessage;
                                                state.errorMessage = errorMessage;
                                                if (!state.HasErrorHandling())
                                                {
                                                    return false;
                                                }
                                            }
                                            else
                                            {
                                                state.errorMessage = "";
                                            }
                                            break;
                                        case (int)galrarix.Types.Scheduler.TaskActionItem.Type.PdfMerge:
                                            if (!ExecutePdfMerge(state, out errorMessage))
                                            {
                                                errorMessage = errorScopeIdentifier + errorMessage;
                                                state.errorMessage = errorMessage;
                                                if (!state.HasErrorHandling())
                                                {
                                                    return false;
                                                }
                                            }
                                            else
                                            {
                                                state.errorMessage = "";
                                            }
                                            break;
                                        case (int)galrarix.Types.Scheduler.TaskActionItem.Type.Backup:
                                            if (!ExecuteBackup(state, out errorMessage))
                                            {
                                                errorMessage = errorScopeIdentifier + errorMessage;
                                                state.errorMessage = errorMessage;
                                                if (!state.HasErrorHandling())
                                                {
                                                    return false;
                                                }
                                            }
                                            else
                                            {
                                                state.errorMessage = "";
                                            }
                                            break;
                                        case (int)galrarix.Types.Scheduler.TaskActionItem.Type.LogMessage:
                                            if (!ExecuteLogMessage(state, out errorMessage))
                                            {
                                                errorMessage = errorScopeIdentifier + errorMessage;
                                                state.errorMessage = errorMessage;
                                                if (!state.HasErrorHandling())
                                                {
                                                    return false;
                                                }
                                            }
                                            else
                                            {
                                                state.errorMessage = "";
                                            }
                                            break;
                                        case (int)galrarix.Types.Scheduler.TaskActionItem.Type.OCR:
                                            if (!ExecuteOCR(state, out errorMessage))
                                            {
                                                errorMessage = errorScopeIdentifier + errorMessage;
                                                state.errorMessage = errorMessage;
                                                if (!state.HasErrorHandling())
                                                {
                                                    return false;
                                                }
                                            }
                                            else
                                            {
                                                state.errorMessage = "";
                                            }
                                            break;
                                        case (int)galrarix.Types.Scheduler.TaskActionItem.Type.Task:
                                            // The sub task is started with an empty string as the
                                            // second argument. Whatever text it returns on
                                            // failure, even a marker, is prefixed and handled as
                                            // this action's error, because this branch checks for
                                            // no markers.
                                            if (!ExecuteTask(state, "", out errorMessage))
                                            {
                                                errorMessage = errorScopeIdentifier + errorMessage;
                                                state.errorMessage = errorMessage;
                                                if (!state.HasErrorHandling())
                                                {
                                                    return false;
                                                }
                                            }
                                            else
                                            {
                                                state.errorMessage = "";
                                            }
                                            break;
                                        case (int)galrarix.Types.Scheduler.TaskActionItem.Type.CommandLine:
                                            if (!ExecuteCommandLine(state, out errorMessage))
                                            {
                                                errorMessage = errorScopeIdentifier + errorMessage;
                                                state.errorMessage = errorMessage;
                                                if (!state.HasErrorHandling())
                                                {
                                                    return false;
                                                }
                                            }
                                            else
                                            {
                                                state.errorMessage = "";
                                            }
                                            break;
                                        case (int)galrarix.Types.Scheduler.TaskActionItem.Type.MqttServer:
                                            if (!ExecuteMqttServer(state, out errorMessage))
                                            {
                                                errorMessage = errorScopeIdentifier + errorMessage;
                                                state.errorMessage = errorMessage;
                                                if (!state.HasErrorHandling())
                                                {
                                                    return false;
                                                }
                                            }
                                            else
                                            {
                                                state.errorMessage = "";
                                            }
                                            break;
                                        case (int)galrarix.Types.Scheduler.TaskActionItem.Type.MqttClient:
                                            if (!ExecuteMqttClient(state, out errorMessage))
                                            {
                                                errorMessage = errorScopeIdentifier + errorMessage;
                                                state.errorMessage = errorMessage;
                                                if (!state.HasErrorHandling())
                                                {
                                                    return false;
                                                }
                                            }
                                            else
                                            {
                                                state.errorMessage = "";
                                            }
                                            break;
                                        case (int)galrarix.Types.Scheduler.TaskActionItem.Type.SQL:
                                            if (!ExecuteSQL(state, out errorMessage))
                                            {
                                                errorMessage = errorScopeIdentifier + errorMessage;
                                                state.errorMessage = errorMessage;
                                                if (!state.HasErrorHandling())
                                                {
                                                    return false;
                                                }
                                            }
                                            else
                                            {
                                                state.errorMessage = "";
                                            }
                                            break;
                                        case (int)galrarix.Types.Scheduler.TaskActionItem.Type.PowerShell:
                                            if (!ExecutePowerShell(state, out errorMessage))
                                            {
                                                errorMessage = errorScopeIdentifier + errorMessage;
                                                state.errorMessage = errorMessage;
                                                if (!state.HasErrorHandling())
                                                {
                                                    return false;
                                                }
                                            }
                                            else
                                            {
                                                state.errorMessage = "";
                                            }
                                            break;
                                        case (int)galrarix.Types.Scheduler.TaskActionItem.Type.NodeJs:
                                            if (!ExecuteNodeJs(state, out errorMessage))
                                            {
                                                errorMessage = errorScopeIdentifier + errorMessage;
                                                state.errorMessage = errorMessage;
                                                if (!state.HasErrorHandling())
                                                {
                                                    return false;
                                                }
                                            }
                                            else
                                            {
                                                state.errorMessage = "";
                                            }
                                            break;
                                        case (int)galrarix.Types.Scheduler.TaskActionItem.Type.WebHooks:
                                            if (!ExecuteWebHooks(state, out errorMessage))
                                            {
                                                errorMessage = errorScopeIdentifier + errorMessage;
                                                state.errorMessage = errorMessage;
                                                if (!state.HasErrorHandling())
                                                {
                                                    return false;
                                                }
                                            }
                                            else
                                            {
                                                state.errorMessage = "";
                                            }
                                            break;
                                        case (int)galrarix.Types.Scheduler.TaskActionItem.Type.JavaScript:
                                            if (!ExecuteJavaScript(state, out errorMessage))
                                            {
                                                errorMessage = errorScopeIdentifier + errorMessage;
                                                state.errorMessage = errorMessage;
                                                if (!state.HasErrorHandling())
                                                {
                                                    return false;
                                                }
                                            }
                                            else
                                            {
                                                state.errorMessage = "";
                                            }
                                            break;
                                        case (int)galrarix.Types.Scheduler.TaskActionItem.Type.Wait:
                                            // targetCode holds the wait in seconds, and fractions
                                            // are allowed: 1.5 waits 1500 ms. A value of zero, a
                                            // negative value or a non-numeric value waits nothing.
                                            double dWaitSec = galrarix.Library.Data.ValDouble(state.actionItem.targetCode);
                                            // Example: a targetCode of 0.25 gives 250 ms. The Wait
                                            // branch never writes either error value, so it sets
                                            // no failure of its own.
                                            if (dWaitSec > 0)
                                            {
                                                // Starting at zero means that if the conversion
                                                // block ever throws, the sleep below waits nothing.
                                                int iWaitMs = 0;
                                                try
                                                {
                                                    // A cast that overflows in an unchecked context does
                                                    // not throw. A very large wait gives an undefined
                                                    // int, and a negative result makes Thread.Sleep
                                                    // throw, which the outer catch turns into an error.
                                                    iWaitMs = (int)(dWaitSec * 1000);
                                                }
                                                catch
                                                {
                                                }
                                                // The sleep blocks the thread running the task, and
                                                // nothing in this method can cut it short.
                                                Thread.Sleep(iWaitMs);
                                            }
                                            break;
                                        case (int)galrarix.Types.Scheduler.TaskActionItem.Type.Exit:
                                            if (!ExecuteExit(state, out errorMessage))
                                            {
                                                // ExecuteExit signals its outcome through the
                                                // message. <EXIT> and <CONTINUE> are passed up to
                                                // the caller, and <GOTO>n jumps to the 1-based
                                                // action n. An empty message with false continues
                                                // normally. A true return also ends the run with
                                                // <EXIT>.
                                                if (errorMessage.Equals("<EXIT>"))
                                                {
                                                    // Clearing the shared field keeps this control
                                                    // signal from being read as an action error by the
                                                    // caller.
                                                    errorMessage = "<EXIT>";
                                                    state.errorMessage = "";
                                                    return false;
                                                }
                                                else if (errorMessage.StartsWith("<GOTO>"))
                                                {
                                                    // The number after <GOTO> is taken as 1-based, so
                                                    // subtracting one and then the for loop's ++ gives
                                                    // index n-1. For example, <GOTO>3 resumes at index
                                                    // 2.
                                                    actionCount = galrarix.Library.Data.ValInt(errorMessage.Replace("<GOTO>", "")) - 1;
                                                    // Traced through, <GOTO>3 sets actionCount to 2. The
                                                    // for loop's ++ then makes it 3, so the next action
                                                    // run is the one at list index 3. A number past the
                                                    // last index ends the loop, and the run returns
                                                    // true.
                                                    state.errorMessage = "";
                                                    // This branch leaves queryCombMode as it is. GOTO
                                                    // jumps from any action type do not count toward
                                                    // iterationsMax in this method.
                                                    skipToNextAction = true;
                                                    break;
                                                }
                                                else if (errorMessage.Equals("<CONTINUE>"))
                                                {
                                                    errorMessage = "<CONTINUE>";
                                                    state.errorMessage = "";
                                                    return false;
                                                }
                                                // An empty message on a false return breaks out of
                                                // the switch with state.errorMessage untouched. The
                                                // status and retry checks therefore see no new
                                                // failure from this action.
                                                if (errorMessage.Length == 0)
                                                    break;
                                                // Any other text is a real failure of the Exit
                                                // action and goes through the usual prefix and
                                                // error-handling path.
                                                errorMessage = errorScopeIdentifier + errorMessage;
                                                state.errorMessage = errorMessage;
                                                if (!state.HasErrorHandling())
                                                {
                                                    return false;
                                                }
                                            }
                                            else
                                            {
                                                errorMessage = "<EXIT>";
                                                state.errorMessage = "";
                                                return false;
                                            }
                                            break;
                                        case (int)galrarix.Types.Scheduler.TaskActionItem.Type.GotoAction:
                                            // GotoAction recognises <EXIT>, <GOTO> and <CONTINUE>.
                                            // An <ABORT> text, or any other text, is handled as a
                                            // failure in the else branch.
                                            if (!ExecuteGotoAction(state, out errorMessage))
                                            {
                                                if (errorMessage.Equals("<EXIT>"))
                                                {
                                                    errorMessage = "<EXIT>";
                                                    state.errorMessage = "";
                                                    return false;
                                                }
                                                else if (errorMessage.StartsWith("<GOTO>"))
                                                {
                                                    // The landing arithmetic is the same as in the Exit
                                                    // branch: <GOTO>5 sets actionCount to 4, and the
                                                    // loop then runs index 5.
                                                    actionCount = galrarix.Library.Data.ValInt(errorMessage.Replace("<GOTO>", "")) - 1;
                                                    // A jump back to before the comb start index
                                                    // switches to mode 1. This keeps the backward jump
                                                    // from being skipped by the mode 2 range check at
                                                    // the top of the loop.
                                                    if (state.queryCombMode > 0 && actionCount + 1 < state.queryCombStartIndex)
                                                    {
                                                        // Example: in mode 2 with queryCombStartIndex 4,
                                                        // <GOTO>2 sets actionCount to 1. Since 1 plus 1 is
                                                        // below 4, the mode becomes 1, and the loop then
                                                        // runs indexes 2 and 3 and stops at 4. Mode 3 is
                                                        // switched to 1 in the same way.
                                                        state.queryCombMode = 1;
                                                    }
                                                    state.errorMessage = "";
                                                    skipToNextAction = true;
                                                    break;
                                                }
                                                else if (errorMessage.Equals("<CONTINUE>"))
                                                {
                                                    errorMessage = "<CONTINUE>";
                                                    state.errorMessage = "";
                                                    return false;
                                                }
                                                else
                                                {
                                                    // Text that matches none of the markers is a failure
                                                    // of the GotoAction itself.
                                                    errorMessage = errorScopeIdentifier + errorMessage;
                                                    state.errorMessage = errorMessage;
                                                    if (!state.HasErrorHandling())
                                                    {
                                                        return false;
                                                    }
                                                }
                                            }
                                            break;
                                        case (int)galrarix.Types.Scheduler.TaskActionItem.Type.WebPageSaveAs:
                                            if (!ExecuteWebPageSaveAs(state, out errorMessage))
                                            {
                                                errorMessage = errorScopeIdentifier + errorMessage;
                                                state.errorMessage = errorMessage;
                                                if (!state.HasErrorHandling())
                                                {
                                                    return false;
                                                }
                                            }
                                            else
                                            {
                                                state.errorMessage = "";
                                            }
                                            break;
                                        case (int)galrarix.Types.Scheduler.TaskActionItem.Type.FileToText:
                                            // The FileToText type calls ExecuteFileToTextSaveAs.
                                            if (!ExecuteFileToTextSaveAs(state, out errorMessage))
                                            {
                                                errorMessage = errorScopeIdentifier + errorMessage;
                                                state.errorMessage = errorMessage;
                                                if (!state.HasErrorHandling())
                                                {
                                                    return false;
                                                }
                                            }
                                            else
                                            {
                                                state.errorMessage = "";
                                            }
                                            break;
                                        case (int)galrarix.Types.Scheduler.TaskActionItem.Type.UserSync:
                                            if (!ExecuteUserSync(state, out errorMessage))
                                            {
                                                errorMessage = errorScopeIdentifier + errorMessage;
                                                state.errorMessage = errorMessage;
                                                if (!state.HasErrorHandling())
                                                {
                                                    return false;
                                                }
                                            }
                                            else
                                            {
                                                state.errorMessage = "";
                                            }
                                            break;
                                        case (int)galrarix.Types.Scheduler.TaskActionItem.Type.FolderCreate:
                                        case (int)galrarix.Types.Scheduler.TaskActionItem.Type.FolderCopy:
                                        case (int)galrarix.Types.Scheduler.TaskActionItem.Type.FolderDelete:
                                        case (int)galrarix.Types.Scheduler.TaskActionItem.Type.FolderZip:
                                        case (int)galrarix.Types.Scheduler.TaskActionItem.Type.FolderUnZip:
                                            // All five folder types share one handler call, and
                                            // the type stays available on
                                            // state.actionItem.TypeEnum.
                                            if (!ExecuteFolder(state, out errorMessage))
                                            {
                                                errorMessage = errorScopeIdentifier + errorMessage;
                                                state.errorMessage = errorMessage;
                                                if (!state.HasErrorHandling())
                                                {
                                                    return false;
                                                }
                                            }
                                            else
                                            {
                                                state.errorMessage = "";
                                            }
                                            break;
                                        case (int)galrarix.Types.Scheduler.TaskActionItem.Type.FileCopy:
                                        case (int)galrarix.Types.Scheduler.TaskActionItem.Type.FileMove:
                                        case (int)galrarix.Types.Scheduler.TaskActionItem.Type.FileDelete:
                                        case (int)galrarix.Types.Scheduler.TaskActionItem.Type.FileRename:
                                        case (int)galrarix.Types.Scheduler.TaskActionItem.Type.FileZip:
                                        case (int)galrarix.Types.Scheduler.TaskActionItem.Type.FileUnZip:
                                        case (int)galrarix.Types.Scheduler.TaskActionItem.Type.FileWait:
                                        case (int)galrarix.Types.Scheduler.TaskActionItem.Type.FileExists:
                                            // The file types recognise <EXIT>, <CONTINUE> and
                                            // <GOTO>, checked in that order. Any other text,
                                            // <ABORT> included, is handled as a failure further
                                            // down.
                                            if (!ExecuteFile(state, out errorMessage))
                                            {
                                                if (errorMessage.Equals("<EXIT>"))
                                                {
                                                    errorMessage = "<EXIT>";
                                                    state.errorMessage = "";
                                                    return false;
                                                }
                                                else if (errorMessage.Equals("<CONTINUE>"))
                                                {
                                                    errorMessage = "<CONTINUE>";
                                                    state.errorMessage = "";
                                                    return false;
                                                }
                                                else if (errorMessage.StartsWith("<GOTO>"))
                                                {
                                                    // Landing works as in the other GOTO branches:
                                                    // <GOTO>n resumes at list index n.
                                                    actionCount = galrarix.Library.Data.ValInt(errorMessage.Replace("<GOTO>", "")) - 1;
                                                    // The scan walks backward from the jump target. If
                                                    // any Do item lies at or before it, the run enters
                                                    // comb fill mode 3.
                                                    for (int gotoIdx = actionCount; gotoIdx >= 0; gotoIdx--)
                                                    {
                                                        // The scan starts at n minus 1, just before the
                                                        // landing index. Example: with items Query, None,
                                                        // File, Query, the File at index 2 returns <GOTO>3,
                                                        // so actionCount is 2, the scan finds None at index
                                                        // 1, and mode 3 is set. queryCombEndIndex is not
                                                        // changed, so in mode 3 the landing index still runs
                                                        // only if it is at or past that index. If no None is
                                                        // found, the mode stays as it was.
                                                        if (state.taskItem.actions.items[gotoIdx].TypeEnum == galrarix.Types.Scheduler.TaskActionItem.Type.None)
                                                        {
                                                            state.queryCombMode = 3;
                                                            break;
                                                        }
                                                    }
                                                    state.errorMessage = "";
                                                    skipToNextAction = true;
                                                    break;
                                                }

                                                // A file failure without a marker gets the scope
                                                // prefix, like the plain branches.
                                                errorMessage = errorScopeIdentifier + errorMessage;
                                                state.errorMessage = errorMessage;
                                                if (!state.HasErrorHandling())
                                                {
                                                    return false;
                                                }
                                            }
                                            break;
                                    }
                                    // Breaking out of the switch does not leave the while loop.
                                    // The flag carries a GOTO out of the retry loop and then,
                                    // further down, to the next for iteration.
                                    if (skipToNextAction)
                                        break;
                                    // actionStatus is reset to None at the start of each action,
                                    // so only what the action itself sets is acted on here.
                                    switch (state.actionStatus)
                                    {
                                        // An Abort status set by the action ends the run at once,
                                        // with no retry even when an error was kept for error
                                        // handling. In mode 2 it returns <ABORT> with false;
                                        // otherwise it returns success with an empty message.
                                        case TaskExecuteState.ActionStatus.Abort:
                                            if (state.queryCombMode == 2) // QUERY comb processing
                                            {
                                                errorMessage = "<ABORT>";
                                                return false;
                                            }
                                            errorMessage = "";
                                            return true;
                                        // In mode 2 a Continue status goes back to the caller as
                                        // <CONTINUE>, not as the <ABORT> that a CONTINUE from the
                                        // condition produces.
                                        case TaskExecuteState.ActionStatus.Continue:
                                            if (state.queryCombMode == 2) // QUERY comb processing
                                            {
                                                errorMessage = "<CONTINUE>";
                                                return false;

                                            }
                                            // Outside mode 2, the flag takes the action straight
                                            // to the next index. This bypasses retry, the ignore
                                            // log and onError, even when state.errorMessage holds
                                            // a failure.
                                            skipToNextAction = true;
                                            break;
                                        // Exit returns false with <EXIT> in every comb mode, with
                                        // the shared error field cleared.
                                        case TaskExecuteState.ActionStatus.Exit:
                                            errorMessage = "<EXIT>";
                                            state.errorMessage = "";
                                            return false;
                                    }
                                    // At this point the flag can only have been set by the
                                    // Continue status, since a GOTO has already left the loop
                                    // after the type switch.
                                    if (skipToNextAction)
                                        break;
                                    // Retrying happens only when the action has a positive retry
                                    // setting, does not ignore errors, has no onError target, and
                                    // the last run left an error. In every other case the while
                                    // loop exits after a single pass. An action with an onError
                                    // target is therefore never retried; it goes straight to its
                                    // handler.
                                    if (state.actionItem.retry <= 0 || state.actionItem.ignoreErrors || state.actionItem.onError.Trim().Length != 0 || state.errorMessage.Length <= 0)
                                        break;
                                    // The counter is reset to zero before the loop, so the first
                                    // failure makes it 1. With retryMax of 0 or below, at most one
                                    // retry is allowed. With retryMax set to 3, the action runs at
                                    // most four times, and the fourth failure returns false. That
                                    // return leaves errorMessage holding the last scoped failure
                                    // text.
                                    state.actionItem.retyCount++;
                                    // The action's retry value only decides whether retrying
                                    // happens at all. How many retries are allowed comes from the
                                    // task's retryMax.
                                    if (state.taskItem.retryMax > 0)
                                    {
                                        if (state.actionItem.retyCount > state.taskItem.retryMax)
                                        {
                                            // When this return is taken, both error values hold
                                            // the same scoped text of the last failure.
                                            return false;
                                        }
                                    }
                                    else if (state.actionItem.retyCount > 1)
                                    {
                                        // With retryMax at 0 or less, the count reaches 2 on the
                                        // second failed pass through this check, so the action
                                        // runs at most twice.
                                        return false;
                                    }
                                    // The pause grows with the retry count: 1 s for the first five
                                    // retries, 2 s up to 10, 3 s up to 30, 4 s up to 60, 5 s up to
                                    // 100, 10 s up to 500, 30 s up to 1000, 60 s up to 5000, 2 min
                                    // up to 10000, 5 min up to 20000, and 10 min beyond that. For
                                    // example, retry 7 waits 2000 ms and retry 150 waits 10000 ms.
                                    if (state.actionItem.retyCount > 20000)
                                    {
                                        // 600000 ms is ten minutes. As a worked case, retryMax 3
                                        // gives three retries of 1000 ms each, so a steadily
                                        // failing action sleeps about three seconds in all before
                                        // the fourth failure returns false.
                                        Thread.Sleep(600000);
                                    }
                                    else if (state.actionItem.retyCount > 10000)
                                    {
                                        Thread.Sleep(300000);
                                    }
                                    else if (state.actionItem.retyCount > 5000)
                                    {
                                        Thread.Sleep(120000);
                                    }
                                    else if (state.actionItem.retyCount > 1000)
                                    {
                                        Thread.Sleep(60000);
                                    }
                                    else if (state.actionItem.retyCount > 500)
                                    {
                                        Thread.Sleep(30000);
                                    }
                                    else if (state.actionItem.retyCount > 100)
                                    {
                                        Thread.Sleep(10000);
                                    }
                                    else if (state.actionItem.retyCount > 60)
                                    {
                                        Thread.Sleep(5000);
                                    }
                                    else if (state.actionItem.retyCount > 30)
                                    {
                                        Thread.Sleep(4000);
                                    }
                                    else if (state.actionItem.retyCount > 10)
                                    {
                                        Thread.Sleep(3000);
                                    }
                                    else if (state.actionItem.retyCount > 5)
                                    {
                                        Thread.Sleep(2000);
                                    }
                                    else
                                    {
                                        Thread.Sleep(1000);
                                    }
                                    // Cleared before the next pass, so that an attempt whose
                                    // branch writes no error, such as the empty-message Exit path,
                                    // does not see the old failure and retry again.
                                    state.errorMessage = "";
                                }
                                // The continue goes straight to the for loop's ++. That applies a
                                // GOTO target set in the switch, or moves past the action after a
                                // Continue status.
                                if (skipToNextAction)
                                    continue;
                                // Errors that are ignored are only recorded in the history log.
                                // This happens when the task has a log category that is not
                                // "NONE". A failure to commit the history entry is discarded.
                                if (state.actionItem.ignoreErrors && state.taskItem.errorCategorylogMessage.Length > 0 && state.errorMessage.Length > 0 && !state.taskItem.errorCategorylogMessage.Equals("NONE"))
                                {
                                    // The entry records the task's group, its code rather than
                                    // codeUnique, the log category, the run location, the error
                                    // text, an empty string and the author. state.errorMessage
                                    // keeps its text afterward. Since onError requires
                                    // ignoreErrors to be off, the loop simply goes on to the next
                                    // action.
                                    galrarix.Types.Scheduler.HistoryItem historyItem = new galrarix.Types.Scheduler.HistoryItem(
                                        state.taskItem.group,
                                        state.taskItem.code,
                                        state.taskItem.errorCategorylogMessage,
                                        state.taskItem.runLocation,
                                        state.errorMessage,
                                        "",
                                        state.taskItem.author
                                    );
                                    string errorHistory = "";
                                    _gateway.server.scheduler.HistoryCommit(state.userSessionID, _serviceCode, historyItem, out errorHistory);
                                }

                                // An onError jump happens only after the retry loop has ended. It
                                // clears state.errorMessage so that the handler starts clean.
                                // onErrorMessage keeps the text so the handler can read it.
                                if (!state.actionItem.ignoreErrors && state.actionItem.onError.Trim().Length > 0 && state.errorMessage.Length > 0)
                                {
                                    // At this point the out value and the shared field hold the
                                    // same scoped text, so the handler sees the failure with its
                                    // task and action prefix.
                                    state.onErrorMessage = errorMessage;
                                    // Cleared before the jump. The failure branches below write it
                                    // again with their own message.
                                    state.errorMessage = "";
                                    
                                    string onErrorTarget = state.actionItem.onError.Trim();
                                    
                                    // Check if onError contains a period (Scheduler Task reference)
                                    if (onErrorTarget.Contains("."))
                                    {
                                        // Find the Scheduler Task by code
                                        galrarix.Types.Scheduler.TaskItem onErrorTaskItem;
                                        // The task is found again here rather than reused from the
                                        // earlier check, so the item that runs is whatever
                                        // TaskFind returns now.
                                        if (!_gateway.server.scheduler.TaskFind(state.userSessionID, _serviceCode, onErrorTarget, "", out onErrorTaskItem))
                                        {
                                            // Both the pre-check and this lookup must find the
                                            // task. If it vanished in between, the run fails here.
                                            state.errorMessage = errorScopeIdentifier + "Invalid On Error Task Code " + onErrorTarget + "\r\n\r\n" + state.errorMessage;
                                            // Only the shared field gets this message; the out
                                            // value still holds the action's own scoped failure.
                                            return false;
                                        }
                                        
                                        // Execute the onError Scheduler Task
                                        TaskExecute _executeOnError = new TaskExecute(_gateway, _serviceCode, _localization, _runAsUser, _runAsPassword, _runAsLang, _logonFailed);
                                        // The handler gets its own state with the same user
                                        // session. Its clone, comb mode, status and jump counter
                                        // therefore do not mix with this run's.
                                        TaskExecuteState stateOnError = new TaskExecuteState(this, state.userSessionID, onErrorTaskItem, _executeOnError._GetBaseURL());
                                        stateOnError.onErrorMessage = errorMessage;
                                        // The handler task receives the failure text and the
                                        // codeUnique of the task that failed.
                                        stateOnError.onErrorTaskCode = state.taskItem.codeUnique;
                                        string errorMessageOnError = "";
                                        // Execute is called here, not _Execute. On success, the
                                        // loop continues with the action after the failed one, and
                                        // the failed action is not rerun.
                                        if (_executeOnError.Execute(stateOnError, out errorMessageOnError))
                                        {
                                            continue;
                                        }
                                        else
                                        {
                                            // The resulting layout is: the scope, the sub-task
                                            // failure line, the sub-task's own message, a blank
                                            // line, then the original scoped failure. For task
                                            // G.T1, action A2 and handler G.T9, it starts with
                                            // G.T1:A2:, then CRLF, then On error goto Scheduler
                                            // Task G.T9 error in sub Task.
                                            state.errorMessage = errorScopeIdentifier + "On error goto Scheduler Task " + onErrorTarget + " error in sub Task\r\n" + errorMessageOnError + "\r\n\r\n" + errorMessage;
                                            errorMessage = state.errorMessage;
                                            return false;
                                        }
                                    }
                                    else
                                    {
                                        // Search actions for one matching the onError keyword (case insensitive)
                                        bool onErrorActionFound = false;
                                        // The scan looks through the stored list from the top and
                                        // takes the first case-insensitive match, which is the
                                        // same item the pre-check found enabled.
                                        for (int onErrorActionCount = 0; onErrorActionCount < state.taskItem.actions.items.Count; onErrorActionCount++)
                                        {
                                            if (state.taskItem.actions.items[onErrorActionCount].code.Equals(onErrorTarget, StringComparison.OrdinalIgnoreCase))
                                            {
                                                // Example: a target at index 5 sets actionCount to
                                                // 4, and the loop's ++ then runs index 5 itself.
                                                // queryCombMode is not changed here, so in mode 2 a
                                                // target before queryCombStartIndex is passed over
                                                // by the range check at the top.
                                                actionCount = onErrorActionCount - 1;
                                                // Nothing in this method resets the counter, so it
                                                // adds up onError action jumps across the whole run,
                                                // not per action. GOTO jumps and handler tasks do
                                                // not add to it.
                                                state.gotoActionLoopCount++;
                                                // Each onError jump within an action counts toward
                                                // iterationsMax. A value of 0 means 1000, and -1
                                                // means no limit. This cap stops two actions whose
                                                // onError handlers point at each other from looping
                                                // forever.
                                                int gotoActionLoopLimit = state.taskItem.iterationsMax;
                                                // Worked limits: iterationsMax 5 fails on the sixth
                                                // jump, 0 becomes 1000 and fails on the 1001st, and
                                                // -1 disables the check. Any other negative value
                                                // fails on the first jump, because a count of 1
                                                // already exceeds it.
                                                if (gotoActionLoopLimit == 0) { gotoActionLoopLimit = 1000; }
                                                if (state.gotoActionLoopCount > gotoActionLoopLimit && gotoActionLoopLimit != -1)
                                                {
                                                    // The message gives the limit in force and ends with
                                                    // the original scoped failure after a blank line.
                                                    // Both error values get it.
                                                    state.errorMessage = errorScopeIdentifier + "On error goto Action " + onErrorTarget + " has exceeded the maximum interation limit of " + gotoActionLoopLimit + " going around in loops\r\nThis limit can be changed on the main tab of the Scheduled Task.\r\n\r\n" + errorMessage;
                                                    errorMessage = state.errorMessage;
                                                    return false;
                                                }
                                                onErrorActionFound = true;
                                                break;
                                            }
                                        }
                                        if (!onErrorActionFound)
                                        {
                                            // As in the missing-task case, only the shared field
                                            // gets this text; the out value keeps the action's own
                                            // scoped failure.
                                            state.errorMessage = errorScopeIdentifier + "On error goto Action " + onErrorTarget + " not found\r\n\r\n" + errorMessage;
                                            return false;
                                        }
                                    }

                                }
                            }
                        }
                    }
                }
                // Reached when the loop runs out: every action has been handled or passed over, a
                // comb range check stopped it, a jump went past the last index, or the list was
                // empty.
                return true;
            }
            catch (Exception ex)
            {
                // Retry, ignoreErrors and onError do not apply to exceptions. Anything thrown by a
                // handler, an evaluation, a lookup or a sleep ends the run here.
                string exceptionText = ex.Message;
                // Expression evaluation errors get a hint added about quoting references.
                // traceString adds the index and scope of the last action that was entered.
                if (exceptionText.StartsWith("Evaluation ", StringComparison.OrdinalIgnoreCase))
                {
                    // The hint is added to any message beginning with Evaluation followed by a
                    // space, in any letter case.
                    exceptionText = exceptionText + " You may need quotes around some of the references e.g \"{%Value}\"";
                }
                // The result is codeUnique, a colon and a space, the text, CRLF, then traceString,
                // which begins with a space. For example, it can end with " Index:3 Scope
                // G.T1:A2:" and a CRLF.
                errorMessage = state.taskItem.codeUnique + ": " + exceptionText + "\r\n" + traceString;
                // Both error values carry the same text, so a caller reading either one sees the
                // exception.
                state.errorMessage = errorMessage;
                return false;
            }
        }
    }
}
