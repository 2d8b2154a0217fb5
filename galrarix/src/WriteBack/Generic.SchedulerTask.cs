/*
 * Runs the scheduler tasks configured to follow a writeback, and finishes that writeback's history
 * row. SchedulerTaskCall packs the writeback facts (product, table, super field, status, user,
 * first-record data and form submission) into one quoted, space-separated parameter string. It
 * then walks the comma-separated task code list, skipping duplicate, disabled, password-failing
 * and self-recursive tasks. Each remaining task runs either in this process or as a separately
 * launched process. HistoryEnd updates or deletes the history row in mdReportRows with the final
 * status, counts and status JSON, then can purge old history rows. Both methods swallow any
 * exception.
 */
using Jint.Native.Number;
using galrarix.Query.Library;
using galrarix.Server;
using galrarix.Types;
using galrarix.Types.Scheduler;
using Microsoft.Win32.SafeHandles;
using System;
using System.Data.Odbc;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;

namespace galrarix.WriteBack
{
    public partial class Generic
    {
        /// <summary>
        /// Returns quietly when the code list holds only commas and blanks, or when the writeback
        /// has a general error and schedulerMode is neither FAIL nor ALWAYS. Problems found with a
        /// task are added to statusList and also written to errorMessageGeneral, where each newer
        /// message overwrites the previous one. After a problem the loop moves on to the next code
        /// rather than stopping.
        /// </summary>
        public void SchedulerTaskCall(Guid userSessionID, galrarix.Server.UserSession.Item userSessionItem, galrarix.Types.Writeback.DataList dataList, galrarix.Types.Writeback.StatusList statusList)
        {
            // _scheduler holds the per-call state that every step below reads and writes, so
            // nothing runs without it.
            if (_scheduler == null)
            {
                return;
            }

            // From here on, any exception ends the method without a status entry. Tasks already
            // launched and status entries already added stay as they are.
            try
            {
                //Do minor validation otherwise just exit silently
                galrarix.Types.Writeback.DisplayList displayList = dataList.displayList;

                // Example: a list of " , ," becomes blank once its commas are removed and it is
                // trimmed, so there is nothing to run.
                if (displayList.settings.schedulerCodeList.Replace(",", "").Trim().Length == 0)
                {
                    return;
                }

                // With a general error present, only the modes FAIL and ALWAYS let tasks run. The
                // mode is compared case-sensitively, so any other value, including a differently
                // cased one, stops here.
                if (statusList.errorMessageGeneral.Length > 0 && !displayList.settings.schedulerMode.Equals("FAIL") && !displayList.settings.schedulerMode.Equals("ALWAYS"))
                {
                    return;
                }

                if (userSessionItem == null)
                {
                    // A null session gets empty user and group objects, so the later reads of user
                    // code, description, email, language and password have an object to read from.
                    userSessionItem = new galrarix.Server.UserSession.Item();
                    userSessionItem.user = new galrarix.Server.User.Item();
                    userSessionItem.user.group = new galrarix.Server.UserGroup.Item();
                }

                //Take the super field value from the first top level query filter that has a value
                foreach (galrarix.Query.Command.FilterItem filterItem in dataList.displayList.queryItem.filter.items)
                {
                    // A codePath without a slash is treated as a top-level filter. The first such
                    // filter with at least one value supplies the super field, and the loop then
                    // stops. If none qualifies, superFieldValue keeps whatever value it already
                    // held.
                    if (!filterItem.codePath.Contains("/") && filterItem.items.Count >= 1)
                    {
                        _scheduler.superFieldValue = filterItem.items[0].value;
                        break;
                    }
                }

                //Set user data which can be used with commands {/Writeback.Message} etc.
                _scheduler.userName = userSessionItem.user.code;
                _scheduler.userDescription = userSessionItem.user.description;
                _scheduler.userEmail = userSessionItem.user.email;
                _scheduler.userLanguage = userSessionItem.user.languageCode;

                //If the data to set at task level for use with other commands is not set then populate it from the first record
                if (dataList.displayList.settings.formActive)
                {
                    //Force to repopulate per above
                    _scheduler.dataText = null;
                    // Clearing both builders makes SchedulerTaskDataRecord rebuild them from this
                    // submission's records, so a form never reuses data captured by an earlier
                    // call.
                    _scheduler.dataJSON = null;

                    SchedulerTaskDataRecord(dataList, false);
                }
                else
                {
                    // Outside forms, data from an earlier call on this scheduler is reused. It is
                    // only built here when dataText has not been set yet.
                    if (_scheduler.dataText == null)
                    {
                        SchedulerTaskDataRecord(dataList, true);
                    }
                }

                if (_scheduler.dataJSON != null)
                {
                    // Wraps the accumulated row text as a JSON object: the closing bracket and
                    // brace go on the end, and the opening {"rows":[ is inserted at position 0. An
                    // empty builder is left empty rather than becoming an empty rows array.
                    if (_scheduler.dataJSON.Length > 0)
                    {
                        _scheduler.dataJSON.AppendLine("]");
                        _scheduler.dataJSON.AppendLine("}");
                        _scheduler.dataJSON.Insert(0, "{\r\n" + "\"rows\":[" + "\r\n");
                    }
                }

                //Get common writeback data to embed and build into a single /S request e.g. /S "param1" "param2" etc.
                //the completed string is in s

                string s = "";
                // s collects every parameter as a double-quoted Name=value pair followed by a
                // space. c holds the pair currently being added.
                string c = "";

                // Text values pass through EncryptBase64 and carry a _Base64: prefix, so quotes,
                // spaces or line breaks in them cannot split the quoted list. Numeric values such
                // as the ids further down are written plainly.
                c = "Writeback.Product=" + "_Base64:" + galrarix.Library.Data.EncryptBase64(_scheduler.productCode);
                s = s + "\"" + c + "\" ";

                c = "Writeback.Table=" + "_Base64:" + galrarix.Library.Data.EncryptBase64(_scheduler.tableCode);
                s = s + "\"" + c + "\" ";

                c = "Writeback.SuperField=" + "_Base64:" + galrarix.Library.Data.EncryptBase64(_scheduler.superFieldValue);
                s = s + "\"" + c + "\" ";

                c = "Writeback.Message=" + "_Base64:" + galrarix.Library.Data.EncryptBase64(_scheduler.status.message);
                s = s + "\"" + c + "\" ";

                c = "Writeback.ErrorMessage=" + "_Base64:" + galrarix.Library.Data.EncryptBase64(_scheduler.status.errorMessageGeneral);
                s = s + "\"" + c + "\" ";

                // Ids and counts are written without the prefix, because digits and a minus sign
                // need no protection inside the quotes.
                c = "Writeback.RecordId=" + _scheduler.status.recordId.ToString();
                s = s + "\"" + c + "\" ";

                c = "Writeback.RecordsAffected=" + _scheduler.status.recordsAffected.ToString();
                s = s + "\"" + c + "\" ";

                // RecordCount is taken from the records in this data list, not from the scheduler
                // status.
                c = "Writeback.RecordCount=" + dataList.records.Count.ToString();
                s = s + "\"" + c + "\" ";

                c = "Writeback.HistoryId=" + _scheduler.status.historyId.ToString();
                s = s + "\"" + c + "\" ";

                // These user values come from userSessionItem, which for a null session is the
                // empty user created above.
                c = "Writeback.User=" + "_Base64:" + galrarix.Library.Data.EncryptBase64(userSessionItem.user.code);
                s = s + "\"" + c + "\" ";

                c = "Writeback.UserDescription=" + "_Base64:" + galrarix.Library.Data.EncryptBase64(userSessionItem.user.description);
                s = s + "\"" + c + "\" ";

                c = "Writeback.UserLanguage=" + "_Base64:" + galrarix.Library.Data.EncryptBase64(userSessionItem.user.languageCode);
                s = s + "\"" + c + "\" ";

                c = "Writeback.UserEmail=" + "_Base64:" + galrarix.Library.Data.EncryptBase64(userSessionItem.user.email);
                s = s + "\"" + c + "\" ";

                //Vital keep these last as they're the biggest
                c = "Writeback.DataText=" + "_Base64:" + galrarix.Library.Data.EncryptBase64(_scheduler.dataText.ToString());
                s = s + "\"" + c + "\" ";

                c = "Writeback.DataJSON=" + "_Base64:" + galrarix.Library.Data.EncryptBase64(_scheduler.dataJSON.ToString());
                s = s + "\"" + c + "\" ";

                if (displayList.settings.formActive)
                {
                    // A form submission passes its id, code and action. The code and action are
                    // trimmed but not encoded, so they appear as plain text inside their quotes.
                    c = "Writeback.FormSubmissionId=" + displayList.settings.formSubmissionID.ToString();
                    s = s + "\"" + c + "\" ";

                    c = "Writeback.FormSubmissionCode=" + displayList.settings.formSubmissionCode.Trim();
                    s = s + "\"" + c + "\" ";

                    c = "Writeback.FormSubmissionAction=" + displayList.settings.formAction.Trim();
                    s = s + "\"" + c + "\" ";
                }
                else
                {
                    // Without a form, the fixed values -1, empty and empty keep the same three
                    // parameter names present in every call.
                    c = "Writeback.FormSubmissionId=" + "-1";
                    s = s + "\"" + c + "\" ";

                    c = "Writeback.FormSubmissionCode=" + "";
                    s = s + "\"" + c + "\" ";

                    c = "Writeback.FormSubmissionAction=" + "";
                    s = s + "\"" + c + "\" ";
                }

                // Where a pair's encoded part is empty, the marker sits directly before the
                // closing quote. This replacement drops the marker so such a pair reads as "Name="
                // with no value.
                s = s.Replace("=_Base64:\"", "=\"");

                //has scheduler tasks - can be more than one code seperated by comma
                string[] codes = displayList.settings.schedulerCodeList.Split(',');

                //protect against calling the same Task twice!
                string codesDone = "";

                // Each entry can carry prefixes: a leading ( skips it, [..] forces asynchronous,
                // <..> forces synchronous, and Code=arg splits off an argument that is used as the
                // task password. Example: "[Nightly=abc]" runs task Nightly asynchronously with
                // the argument abc.
                for (int i = 0, loopTo = codes.Length - 1; i <= loopTo; i++)
                {
                    //Get the code
                    string codeAndArg = codes[i].Trim();
                    // An empty argument means no password is supplied for this task.
                    string argument = ""; //Generic
                    if (codeAndArg.Length == 0)
                    {
                        continue;
                    }

                    // An entry beginning with ( is skipped whole, whatever follows it.
                    if (codeAndArg.StartsWith("("))
                    {
                        continue;
                    }
                    //Allow setting Async = Yes here @<code>
                    bool taskAsync = displayList.settings.schedulerAsync;
                    // Only the first [ and the last ] are removed, and the result is trimmed
                    // before the next tests.
                    if (codeAndArg.StartsWith("["))
                    {
                        taskAsync = true;
                        codeAndArg = galrarix.Library.Strings.ReplaceLast(galrarix.Library.Strings.ReplaceFirst(codeAndArg, "[", ""), "]", "").Trim();
                    }

                    // This test runs after the [ test, so "[<X>]" ends up synchronous with the
                    // code X.
                    if (codeAndArg.StartsWith("<"))
                    {
                        taskAsync = false;
                        codeAndArg = galrarix.Library.Strings.ReplaceLast(galrarix.Library.Strings.ReplaceFirst(codeAndArg, "<", ""), ">", "").Trim();
                    }

                    if (codeAndArg.Contains("="))
                    {
                        // Everything after the first = becomes the argument and the text before it
                        // becomes the code, both trimmed. Any later = stays inside the argument.
                        argument = galrarix.Library.Strings.MidZ(codeAndArg, codeAndArg.IndexOf("=") + 1, 1000).Trim();
                        codeAndArg = galrarix.Library.Strings.MidZ(codeAndArg, 0, codeAndArg.IndexOf("=")).Trim();
                    }

                    //If already done then skip
                    if (codesDone.Contains("\t" + codeAndArg.ToLower() + "\t"))
                    {
                        // codesDone holds each code lowercased and wrapped in tabs. So "Abc" and
                        // "abc" count as the same task, and one code cannot match inside a longer
                        // one.
                        continue;
                    }
                    else
                    {
                        // The code is recorded before it is looked up, so a code that fails lookup
                        // or a check below is not tried again later in the same list.
                        codesDone = codesDone + "\t" + codeAndArg.ToLower() + "\t";
                    }

                    //Scheduler task details
                    galrarix.Types.Scheduler.TaskItem taskItem;
                    string error = "";
                    if (!galrarix.Query.Library.Scheduler.Find(_core, codeAndArg, "", out taskItem, out error))
                    {

                        // The message says the data was committed because tasks only run after the
                        // writeback. It is added both as a status item and as the general error,
                        // and the remaining codes are still tried.
                        string errorStr = "Data committed but an invalid Scheduler Task '" + codeAndArg + "' set to call after the writeback on Table '" + _scheduler.tableCode + "'. " + "This can be fixed in Setup Setup\\Writeback\\Settings or in Form Designer" + "\r\n";
                        StatusErrorAdd(dataList, statusList, galrarix.Types.Writeback.StatusItem.Category.InvalidValue, errorStr);
                        statusList.errorMessageGeneral = errorStr;
                        continue;
                    }


                    // A disabled task is skipped silently, with no status entry.
                    if (!taskItem.enabled)
                    {
                        continue;
                    }

                    //Check allow password here check proceed or break
                    if (taskItem.allowQueryPwd.Length > 0)
                    {
                        string encrypted = "";

                        try
                        {
                            // If decryption throws, encrypted keeps its initial empty value, and
                            // the comparison below uses that value.
                            encrypted = galrarix.Library.Data.DecryptTripleDES("<QUERY_PASSWORD_KEY>", taskItem.allowQueryPwd);
                        }
                        catch
                        {
                        }

                        // The argument must equal the decrypted password exactly,
                        // case-sensitively. On a mismatch the task is reported and skipped.
                        if (!argument.Equals(encrypted))
                        {
                            string errorStr = "Data committed but the Scheduler Task '" + codeAndArg + "' requires a valid password to execute after writeback to table '" + _scheduler.tableCode + "'. " + "Add the password to the Task code e.g. TaskCode=password in Setup Setup\\Writeback\\Settings or in Form Designer " + "\r\n";
                            StatusErrorAdd(dataList, statusList, galrarix.Types.Writeback.StatusItem.Category.InvalidValue, errorStr);
                            statusList.errorMessageGeneral = errorStr;
                            continue;
                        }
                    }

                    // Set when any check below finds that the task could write back to this same
                    // product and table, which would start this writeback again.
                    bool taskFoundMatchingSelf = false;

                    foreach (galrarix.Types.Scheduler.TaskActionItem action in taskItem.actions.items)
                    {
                        // Only enabled actions are inspected, and each action type has its own
                        // test for whether it targets the current product and table.
                        if (action.enabled)
                        {
                            //If this task has a #write or #writeback action to this Product+Table then
                            //we have a recursion i.e. this task is ultimately calling this writeback again!
                            if (action.TypeEnum == galrarix.Types.Scheduler.TaskActionItem.Type.Writeback)
                            {
                                //If this matches the parent then highlight the issue in the CoreMsg
                                if (action.parameters.FindValue("_WritebackProductCode", "").Equals(_scheduler.productCode, StringComparison.OrdinalIgnoreCase) && action.parameters.FindValue("_WritebackTableCode", "").Equals(_scheduler.tableCode, StringComparison.OrdinalIgnoreCase))
                                {

                                    // A writeback action matches when its _WritebackProductCode
                                    // and _WritebackTableCode parameters both equal the current
                                    // codes, ignoring case. A missing parameter compares as empty.
                                    string errorStr = "Calling Scheduler Task '" + codeAndArg + "' after writeback on Table '" + _scheduler.tableCode + "' would cause endless recursion";
                                    StatusErrorAdd(dataList, statusList, galrarix.Types.Writeback.StatusItem.Category.InvalidValue, errorStr);
                                    statusList.errorMessageGeneral = errorStr;
                                    taskFoundMatchingSelf = true;
                                    break;
                                }

                                //If this is a javascript writeback to this table
                            }
                            else if (action.TypeEnum == galrarix.Types.Scheduler.TaskActionItem.Type.JavaScript)
                            {
                                // A JavaScript action is checked as text. If it contains
                                // lib_app.writeback.Execute and its lowercased arguments contain
                                // both the product and the table code, each in single or double
                                // quotes anywhere in the text, it counts as a match. Example:
                                // Execute('Sales','Orders') matches product sales and table
                                // Orders.
                                if (action.arguments.Contains("lib_app.writeback.Execute"))
                                {
                                    string arg = action.arguments.ToLower();
                                    if ((arg.Contains("'" + _scheduler.productCode.ToLower() + "'") || arg.Contains("\"" + _scheduler.productCode.ToLower() + "\"")) && (arg.Contains("'" + _scheduler.tableCode.ToLower() + "'") || arg.Contains("\"" + _scheduler.tableCode.ToLower() + "\"")))
                                    {
                                        string errorStr = "Calling Scheduler Task '" + codeAndArg + "' after JavaScript writeback on Table '" + _scheduler.tableCode + "' would cause endless recursion";
                                        StatusErrorAdd(dataList, statusList, galrarix.Types.Writeback.StatusItem.Category.InvalidValue, errorStr);
                                        statusList.errorMessageGeneral = errorStr;
                                        taskFoundMatchingSelf = true;
                                        break;
                                    }
                                }

                                //If this is calling another scheduler task then check this task to get the values
                            }
                            else if (action.TypeEnum == galrarix.Types.Scheduler.TaskActionItem.Type.Task)
                            {
                                // A Task action is followed one level only: the called task's
                                // enabled writeback actions are checked, but its own task or
                                // JavaScript actions are not. If the called task cannot be found,
                                // nothing is reported.
                                string innerTaskCode = action.targetCode;
                                galrarix.Types.Scheduler.TaskItem innerTaskItem;
                                if (galrarix.Query.Library.Scheduler.Find(_core, innerTaskCode, "", out innerTaskItem, out error))
                                {
                                    foreach (galrarix.Types.Scheduler.TaskActionItem innerAction in innerTaskItem.actions.items)
                                    {
                                        if (innerAction.enabled)
                                        {
                                            if (innerAction.TypeEnum == galrarix.Types.Scheduler.TaskActionItem.Type.Writeback)
                                            {
                                                if (innerAction.parameters.FindValue("_WritebackProductCode", "").Equals(_scheduler.productCode, StringComparison.OrdinalIgnoreCase) && innerAction.parameters.FindValue("_WritebackTableCode", "").Equals(_scheduler.tableCode, StringComparison.OrdinalIgnoreCase))
                                                {
                                                    string nestedErrorStr = "Data committed but calling Scheduler Task '" + codeAndArg + "' after writeback on Table '" + _scheduler.tableCode + "' would cause endless recursion as there is a nested Task " + innerTaskCode + " with a writeback to this same Table";
                                                    StatusErrorAdd(dataList, statusList, galrarix.Types.Writeback.StatusItem.Category.InvalidValue, nestedErrorStr);
                                                    statusList.errorMessageGeneral = nestedErrorStr;
                                                    taskFoundMatchingSelf = true;
                                                    // This break leaves only the inner action loop. The
                                                    // flag then ends the outer action loop at the check
                                                    // below.
                                                    break;
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }

                        // Stops scanning further actions after any match, including one found in a
                        // nested task, so at most one recursion error is added per task from this
                        // scan.
                        if (taskFoundMatchingSelf)
                        {
                            break; //Break out of action loop from above
                        }
                    }

                    if (taskFoundMatchingSelf)
                    {
                        // The recursive task is not run, and the remaining codes in the list are
                        // still processed.
                        continue; //Continue writeback task loop from i.e. Try next task if there is one
                    }

                    //Check onError task if one is set here
                    if (taskItem.onErrorTaskCode.Length > 0)
                    {
                        // The on-error task is checked only for its own enabled writeback actions
                        // against this product and table. Its JavaScript and nested task actions
                        // are not checked.
                        string onErrorTaskCode = taskItem.onErrorTaskCode;
                        if (galrarix.Query.Library.Scheduler.Find(_core, onErrorTaskCode, "", out galrarix.Types.Scheduler.TaskItem onErrorTaskItem, out error))
                        {
                            foreach (galrarix.Types.Scheduler.TaskActionItem action in onErrorTaskItem.actions.items)
                            {
                                if (action.enabled)
                                {
                                    if (action.TypeEnum == galrarix.Types.Scheduler.TaskActionItem.Type.Writeback)
                                    {
                                        if (action.parameters.FindValue("_WritebackProductCode", "").Equals(_scheduler.productCode, StringComparison.OrdinalIgnoreCase) && action.parameters.FindValue("_WritebackTableCode", "").Equals(_scheduler.tableCode, StringComparison.OrdinalIgnoreCase))
                                        {

                                            string errorStr = "Data committed but calling Scheduler Task '" + codeAndArg + "' after writeback on Table '" + _scheduler.tableCode + "' would cause endless recursion. " + "Check the On Error Task " + onErrorTaskCode + " on the History Tab";
                                            StatusErrorAdd(dataList, statusList, galrarix.Types.Writeback.StatusItem.Category.InvalidValue, errorStr);
                                            statusList.errorMessageGeneral = errorStr;
                                            taskFoundMatchingSelf = true;
                                            break;
                                        }
                                    }
                                }
                            }
                        }

                        if (taskFoundMatchingSelf)
                        {
                            continue; //Continue writeback task loop from i.e. Try next task if there is one
                        }
                    }

                    //Do the params compress
                    byte[] Bin = galrarix.Library.Zip.CompressMemory(Encoding.UTF8.GetBytes(s));
                    // The whole parameter string is encoded as UTF-8, compressed and converted to
                    // Base64. It is then wrapped in quotes behind a _Base64Zip: marker, giving a
                    // single quoted argument for either launch path.
                    string cmd = "\"_Base64Zip:" + System.Convert.ToBase64String(Bin) + "\"";

                    //Execute
                    if (taskAsync == false)
                    {
                        //Synchronous - Run within this server process - writeback will wait for this task to complete before continuing
                        object GatewaySC = galrarix.Eval.Library.GatewayShareCoreGet(_core);
                        // Synchronous path: the task runs through the gateway with an empty
                        // session string and the caller's session id, code, password and language.
                        // It is followed by the task item, a true flag and the packed parameters.
                        object GatewayAssembly = galrarix.Eval.Library.mdWindowsLibAssemblyGet();
                        galrarix.Eval.Library.GatewaySchedulerTaskExecute(GatewaySC, GatewayAssembly, "", //Sess
                        userSessionID, userSessionItem.user.code, userSessionItem.user.password, userSessionItem.user.languageCode, taskItem, //TaskItem
                        true, //return online
                        cmd); //Parameters
                    }
                    else
                    {
                        //ASynchronous - Run externally - writeback will not wait for this task to complete before continuing

                        //Build command lines  i.e. a single /S
                        string pid = "/task ";
                        // Asynchronous path: builds one command line of the form /task "service:S"
                        // "task:Code" "user:TUH=hex" followed by the parameters. The service part
                        // is added only when App.serviceCode is set.
                        if (App.serviceCode.Length > 0)
                        {
                            pid = pid + "\"service:" + App.serviceCode + "\" ";
                        }

                        // codeAndArg now holds only the code, because any =argument was split off
                        // earlier, so the password is not placed on the command line.
                        pid = pid + "\"task:" + codeAndArg + "\" ";
                        // The run-as token is TripleDES-encrypted with a key formed from SL plus
                        // the task's unique code, and then written as hex so it fits inside the
                        // quotes.
                        pid = pid + "\"user:TUH=" + galrarix.Library.Data.StringToHex(galrarix.Library.Data.EncryptTripleDES("SL" + taskItem.codeUnique, taskItem.security.runAsToken)) + "\" ";

                        // A packed parameter string over 5000 characters is written to a temp .cmd
                        // file. Only that file's path, Base64-encoded behind _Base64:, goes on the
                        // command line, in a paramFile pair.
                        if (cmd.Length > 5000)
                        {
                            //Pass as files
                            string tempFile = galrarix.Library.Files.TempPathGet(App.instance.code, true, "CommandLine", ".cmd");
                            File.WriteAllText(tempFile, cmd);
                            string pp = "_Base64:" + System.Convert.ToBase64String(Encoding.UTF8.GetBytes(tempFile));
                            pid = pid + "\"paramFile:" + pp + "\" ";
                        }
                        else
                        {
                            pid = pid + cmd;
                        }

                        //Execute now

                        galrarix.Library.Misc.ApplicationsLaunchWithArgs("", "", pid, false, 0, false);
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Finishes this writeback's history row in mdReportRows: status 1 when statusList has no
        /// items, 9 otherwise. A successful run flagged clearSuccessful deletes its row, and every
        /// other case updates the row. It does nothing in batch validate mode, without a history
        /// item, or without a product code.
        /// </summary>
        public void HistoryEnd(galrarix.Types.Writeback.DataList dataList, galrarix.Types.Writeback.StatusList statusList)
        {
            //Don' bother with history - in validateMode
            if (_batchValidateMode)
            {
                return;
            }

            if (dataList.history == null)
            {
                return;
            }

            //Useful
            galrarix.Types.Writeback.HistoryItem history = dataList.history;

            //Only write if a product code has been set e.g. from for /Cmd or core settings
            if (history.productCode.Length == 0)
            {
                return;
            }

            string Command = "";
            galrarix.Connection.ItemInstance si = null;

            // si starts as null, so the close in finally receives that null value if
            // SystemConnectionGet throws.
            try
            {
                //Get the main connection
                si = SystemConnectionGet();

                // SQL Server needs the N prefix for Unicode string literals, while PostgreSQL
                // takes none. Every quoted text literal below is prefixed with ns.
                string ns = si.IsPostgreSQL ? "" : "N";

                if (statusList.items.Count == 0)
                {
                    // Any entry in statusList.items, whatever its category, makes the status 9.
                    history.status = 1;
                    history.statusMessage = "";
                }
                else
                {
                    history.status = 9;
                    history.statusMessage = "Error";
                }

                //if rowID not set then set on uniqueid and other fields so we can search for it
                // -- one for both then this can be a delete and avoid committing the errors
                if (history.clearSuccessful && history.status == 1)
                {
                    Command = "delete from \"mdReportRows\"" + "\r\n";
                    // A known row ID targets that row. Otherwise the row is found by category
                    // 93001, report code, line number and the unique id stored in FutureChar2.
                    // This fallback delete also requires ReverseSign, where the status is stored,
                    // to still be 0.
                    if (history.rowID >= 0)
                    {
                        Command = Command + " where \"ID\" = " + history.rowID.ToString() + "\r\n";
                    }
                    else
                    {
                        Command += " where \"Category\" = 93001 and \"ReportCode\" = {/ReportCode} and \"LineNo\" = {/LineNo} and \"FutureChar2\" = {/FutureChar2} and \"ReverseSign\"=0" + "\r\n";
                        Command = Command.Replace("{/ReportCode}", ns + galrarix.Library.Data.QuoteProtect(history.reportCode, "'", true));
                        Command = Command.Replace("{/LineNo}", history.lineNo.ToString());
                        Command = Command.Replace("{/FutureChar2}", ns + galrarix.Library.Data.QuoteProtect(history.uniqueId.ToString(), "'", true));
                    }
                }
                else
                {
                    // Column use: FutureDate2 holds the end time, FutureNum1 the row count,
                    // FutureNum2 the rows affected, ReverseSign the status, FilterCriteriaB the
                    // status list JSON, and Other the records JSON or an empty string.
                    Command = "update \"mdReportRows\"" + "\r\n" + " set \"FutureDate2\"={/FutureDate2}, \"FutureNum1\"={/FutureNum1}, \"FutureNum2\"={/FutureNum2}" + "\r\n" + ", \"ReverseSign\"={/ReverseSign}, \"FilterCriteriaB\"={/FilterCriteriaB}, \"Other\"={/Other}";
                    if (history.rowID >= 0)
                    {
                        Command = Command + " where \"ID\" = " + history.rowID.ToString() + "\r\n";
                    }
                    else
                    {
                        Command += " where \"Category\" = 93001 and \"ReportCode\" = {/ReportCode} and \"LineNo\" = {/LineNo} and \"FutureChar2\" = {/FutureChar2}" + "\r\n";
                        Command = Command.Replace("{/ReportCode}", ns + galrarix.Library.Data.QuoteProtect(history.reportCode, "'", true));
                        Command = Command.Replace("{/LineNo}", (history.lineNo).ToString());
                        Command = Command.Replace("{/FutureChar2}", ns + galrarix.Library.Data.QuoteProtect(history.uniqueId.ToString(), "'", true));
                    }

                    Command = Command.Replace("{/ReverseSign}", (history.status).ToString());
                    // statusMessage is overwritten with the serialized status list, replacing the
                    // Error text set above.
                    history.statusMessage = galrarix.Library.Serialize.JsonStringWrite(statusList);

                    Command = Command.Replace("{/FilterCriteriaB}", ns + galrarix.Library.Data.QuoteProtect(history.statusMessage, "'", true));

                    history.endDateTimeUtc = DateTime.UtcNow;

                    // The UTC end time is written as a quoted literal in the form yyyyMMdd
                    // HH:mm:ss.fff.
                    Command = Command.Replace("{/FutureDate2}", "'" + string.Format("{0:yyyyMMdd HH:mm:ss.fff}", (history.endDateTimeUtc)) + "'");

                    Command = Command.Replace("{/FutureNum1}", (history.rowCount).ToString());

                    if (history.status == 9)
                    {
                        // A failed run stores rows affected negated, so 5 becomes -5 and the sign
                        // tells a failure from a success.
                        Command = Command.Replace("{/FutureNum2}", (history.rowsAffected * -1).ToString());
                    }
                    else
                    {
                        Command = Command.Replace("{/FutureNum2}", (history.rowsAffected).ToString());
                    }

                    if (history.fullDetails)
                    {
                        // With fullDetails, the whole records list is serialized to JSON into
                        // Other. Otherwise Other is set to an empty quoted literal.
                        string json = galrarix.Library.Serialize.JsonStringWrite(dataList.records);
                        Command = Command.Replace("{/Other}", ns + galrarix.Library.Data.QuoteProtect(json, "'", true));
                    }
                    else
                    {
                        Command = Command.Replace("{/Other}", ns + galrarix.Library.Data.QuoteProtect("", "'", true));
                    }
                }

                // Exactly one command runs here: either the delete or the update built above.
                Access.ExecuteCommand(si, Command);

                //Plus clear down - e.g. previous date or all records that have sync endDateTimeUtc set - not endDateTimeUtc null
                if (history.clearDownMins > 0)
                {
                    // Purges history rows whose ReportCode, compared as yyyyMMdd text, is on or
                    // before the cutoff day, and that either ended before the cutoff or never
                    // ended and started more than a day before it. Example: clearDownMins 60 puts
                    // the cutoff one hour ago and the start limit 25 hours ago.
                    DateTime clearDateTimeUtc = DateTime.UtcNow.AddMinutes(-history.clearDownMins);
                    //Keep start from this date - for report comparison
                    DateTime clearStartDateTimeUtc = clearDateTimeUtc.AddDays(-1);

                    Command = "delete from \"mdReportRows\" where\r\n" + "\"Category\" = 93001 and \"ReportCode\" <= {/ReportCode} and ( \"FutureDate2\" < {/FutureDate2} or ( \"FutureDate1\" < {/FutureDate1} and  \"FutureDate2\"  is null ) )";

                    Command = Command.Replace("{/ReportCode}", ns + "'" + string.Format("{0:yyyyMMdd}", (clearDateTimeUtc)) + "'");
                    Command = Command.Replace("{/FutureDate1}", galrarix.Library.Data.SqlDateTime(clearStartDateTimeUtc));
                    Command = Command.Replace("{/FutureDate2}", galrarix.Library.Data.SqlDateTime(clearDateTimeUtc));

                    Access.ExecuteCommand(si, Command);
                }

                Access.ConnectionClose(si);
            }
            catch
            {
            }
            finally
            {
                Access.ConnectionClose(si);
            }
        }


    }
}
