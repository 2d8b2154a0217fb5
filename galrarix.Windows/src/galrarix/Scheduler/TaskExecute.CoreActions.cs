/*
 * Carries out the scheduler's built-in action types: running queries and writing their result
 * files, running processes, sub-tasks, command lines, HTTP calls, mails, publisher reports, folder
 * work and writeback commits. Every action method takes the TaskExecuteState of the current run
 * and reads the action's fields and named parameters. It resolves placeholders through
 * state.ResolveParmComb and file paths through ResolveFilePath, calls a gateway service, and
 * returns true, or false with an error message. Some false results are signals rather than
 * failures: "<EXIT>", "<CONTINUE>" and "<GOTO>n" steer the caller's action loop, and an empty
 * message lets the run go on. State shared between actions lives on the state object: the task
 * parameters that outputs may set, the goto counter and the start time.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Net.Mail;
using System.Text;
using System.Threading;
using galrarix.Library;
using galrarix.Query.Library;
using galrarix.Types.Scheduler;
using galrarix.Types.Writeback;

namespace galrarix.Scheduler
{
    /// <summary>
    /// Auto-map error modes of a writeback action; PrepareHeaderMapping receives the mode name.
    /// </summary>
    public enum WritebackMapMode
    {
        Default,
        NameDesc,
        IgnoreErrors
    }

    public partial class TaskExecute
    {
        #region Query
        /// <summary>
        /// Runs the action's query with the filters of its arguments and writes the result to each
        /// file the media tags ask for ([CSV], [HTML], [JSON], [XML], [XLSX]); [TASKP] copies the
        /// first row into task parameters named after the output columns.
        /// </summary>
        public bool ExecuteQuery(TaskExecuteState state, out string errorMessage)
        {
            // Starts empty so that a successful return carries no message.
            errorMessage = "";
            galrarix.Query.Command.Item queryItem = state.actionItem.queryItem;
            if (queryItem == null)
            {
                errorMessage = "Query is missing";
                return false;
            }
            string urlRestParams;
            // The action's arguments become filters on the query item. Any failure is reported
            // with a "Query Reference: " prefix, and no file is written.
            if (!ResolveQueryFilters(state, state.actionItem.arguments, queryItem, out urlRestParams, out errorMessage))
            {
                errorMessage = "Query Reference: " + errorMessage;
                return false;
            }
            galrarix.Query.Data.Results results;
            // Validated against the product as it is now, as the query builder and preview do before a run.
            if (!_gateway.query.Validate(state.userSessionID, ref queryItem) || !_gateway.query.Execute(state.userSessionID, queryItem, true, out results))
            {
                // Validate takes the item by ref, so the status read here belongs to the item as
                // validated. With no status, the message is just "Query error ".
                errorMessage = "Query error " + (queryItem.status != null ? queryItem.status.message : "");
                return false;
            }
            // Lowercased so that tags match in any case, for example "[CSV][Xlsx]" becomes
            // "[csv][xlsx]". Each tag is tested on its own, so one action can write several files.
            string media = state.actionItem.media.ToLower();
            string title = state.actionItem.parameters.FindValue("_QueryReportTitle", "");
            string description = state.actionItem.parameters.FindValue("_QueryReportDesc", "");
            // Title and description are resolved once and shared by the HTML, XLSX and PDF
            // outputs. A resolve failure stops the action before any file is written.
            if (!state.ResolveParmComb(ref title, out errorMessage)) return false;
            if (!state.ResolveParmComb(ref description, out errorMessage)) return false;

            if (media.Contains("[csv]"))
            {
                string file = state.actionItem.parameters.FindValue("_QueryCsvFile", "");
                // A path that does not resolve stops the action. Files written by earlier tags of
                // the same action stay on disk.
                if (!ResolveFilePath(state, "csv", ref file, out errorMessage)) return false;
                string delimiter = state.actionItem.parameters.FindValue("_QueryCsvDelimiter", "").Trim();
                // Named delimiters match by prefix, for example "Tab" or "tabulator" gives a tab
                // character. Any single character is kept as it is, and anything else, blank or
                // "||" alike, falls back to a comma.
                if (delimiter.ToLower().StartsWith("tab")) delimiter = "\t";
                else if (delimiter.ToLower().StartsWith("semicolon")) delimiter = ";";
                else if (delimiter.ToLower().StartsWith("space")) delimiter = " ";
                else if (delimiter.ToLower().StartsWith("pipe")) delimiter = "|";
                else if (delimiter.Length != 1) delimiter = ",";
                // Quotes and header default to yes, append to no.
                string quote = Data.IsYes(state.actionItem.parameters.FindValue("_QueryCsvQuotes", "Y")) ? "\"" : "";
                bool header = Data.IsYes(state.actionItem.parameters.FindValue("_QueryCsvHeader", "Y"));
                bool append = Data.IsYes(state.actionItem.parameters.FindValue("_QueryCsvAppend", "N"));
                Encoding encoding = Strings.EncodingGet(state.actionItem.parameters.FindValue("_QueryCsvEncoding", ""));
                // An appended file gets the header only when it is new.
                if (append && File.Exists(file)) header = false;
                string text = Render.ConvertDataSourceToText(results, delimiter, "\r\n", quote, ".", header, false, false, false, false);
                // Appending adds rows to the existing file without rewriting it, so columns have
                // to line up with the earlier runs.
                if (append)
                    File.AppendAllText(file, text, encoding);
                else
                    File.WriteAllText(file, text, encoding);
            }
            if (media.Contains("[html]"))
            {
                string file = state.actionItem.parameters.FindValue("_QueryHtmlFile", "");
                if (!ResolveFilePath(state, "html", ref file, out errorMessage)) return false;
                // The title is HTML-encoded both in the head and in the heading. An empty title
                // gives an empty <title> and no <h1>, and the file is written as UTF-8 to match
                // the meta charset.
                string html = "<html><head><meta charset=\"utf-8\"><title>" + WebUtility.HtmlEncode(title) + "</title></head><body>";
                if (title.Length > 0) html += "<h1>" + WebUtility.HtmlEncode(title) + "</h1>";
                if (description.Length > 0) html += "<p>" + WebUtility.HtmlEncode(description) + "</p>";
                html += Render.ConvertDatasetToHtmlTableView(results, true) + "</body></html>";
                File.WriteAllText(file, html, Encoding.UTF8);
            }
            if (media.Contains("[json]"))
            {
                string file = state.actionItem.parameters.FindValue("_QueryJsonFile", "");
                if (!ResolveFilePath(state, "json", ref file, out errorMessage)) return false;
                // The JSON uses column codes, not captions, as its keys.
                File.WriteAllText(file, Render.ConvertDataSourceToJson(results, true, Render.ColumnCodeMode.UseCodes, false, ""), Encoding.UTF8);
            }
            if (media.Contains("[xml]"))
            {
                string file = state.actionItem.parameters.FindValue("_QueryXmlFile", "");
                if (!ResolveFilePath(state, "xml", ref file, out errorMessage)) return false;
                // XML is the results object's own serialized form rather than a rendered table.
                results.SerializeWriteFile(file);
            }
            if (media.Contains("[xlsx]"))
            {
                string file = state.actionItem.parameters.FindValue("_QueryXlsxFile", "");
                if (!ResolveFilePath(state, "xlsx", ref file, out errorMessage)) return false;
                bool append = Data.IsYes(state.actionItem.parameters.FindValue("_QueryXlsxAppendMode", "False"));
                string sheetName = state.actionItem.parameters.FindValue("_QueryXlsxFileSheetName", "");
                // The report password comes from _ExecuteReportPassword for the _QueryReportPwd
                // parameter. When Render.ConvertDatasetToXlsx returns false, the file path is
                // named in the error.
                if (!Render.ConvertDatasetToXlsx(results, file, append, sheetName, title, description, _ExecuteReportPassword(state, "_QueryReportPwd", "QUERY_REPORT_PWD_KEY_PLACEHOLDER"), state.taskItem.author, true, _GetBaseURL(), state.userSessionID.ToString()))
                {
                    errorMessage = "Query could not be saved as " + file;
                    return false;
                }
            }
            // The PDF page is built from the query item as validated above, with the same title
            // and description.
            if (media.Contains("[pdf]") && !_ExecuteQueryReportPage(state, queryItem, title, description, out errorMessage)) return false;
            // Only the first row is copied. Each column sets a task parameter named by its unique
            // code, or by its caption when the code is empty. For example, a caption "Customer"
            // with no code and a code "AMT" set the parameters Customer and AMT. With no rows,
            // nothing is set.
            if (media.Contains("[taskp]") && results.row != null && results.row.items.Count > 0)
            {
                for (int c = 0; c < results.column.items.Count; c++)
                {
                    string code = results.column.items[c].uniqueCode.Length > 0 ? results.column.items[c].uniqueCode : results.column.items[c].caption;
                    state.taskParams.ValueSet(code, Strings.FormatObject(results.row.items[0].cell[c].value));
                }
            }
            return true;
        }
        #endregion

        #region Process, task and flow
        /// <summary>
        /// Runs a process of a product's process module; the arguments, one per line, are handed
        /// to the process.
        /// </summary>
        public bool ExecuteProcess(TaskExecuteState state, out string errorMessage)
        {
            errorMessage = "";
            // The product comes from targetCode, while module and process come from the named
            // parameters. All three are trimmed but not resolved.
            string productCode = state.actionItem.targetCode.Trim();
            string moduleCode = state.actionItem.parameters.FindValue("_ProcessModuleCode", "").Trim();
            string processCode = state.actionItem.parameters.FindValue("_ProcessProcessCode", "").Trim();
            string args = state.actionItem.arguments;
            if (!state.ResolveParmComb(ref args, out errorMessage)) return false;
            ArrayList argList = new ArrayList();
            // Line ends are normalized and blank lines dropped. Kept lines are not trimmed, so
            // "a\r\n\r\n b" hands the process "a" and " b".
            foreach (string line in args.Replace("\r\n", "\n").Split('\n'))
            {
                if (line.Trim().Length > 0) argList.Add(line);
            }
            galrarix.Types.Scripting.Packet.Status status = _gateway.process.Execute(state.userSessionID, _serviceCode, productCode, moduleCode, processCode, true, argList);
            // The status file is written before the failure check, so it records failed runs too:
            // "OK", the error message, or empty when there is no status. A path that does not
            // resolve skips the file without failing the action.
            string statusFile = state.actionItem.parameters.FindValue("_ProcessFileStatus", "").Trim();
            if (statusFile.Length > 0)
            {
                string ignore;
                if (ResolveFilePath(state, "txt", ref statusFile, out ignore))
                    File.WriteAllText(statusFile, status == null ? "" : (status.status ? "OK" : status.errorMessage));
            }
            // A missing status counts as a failure, just like a false one.
            if (status == null || !status.status)
            {
                errorMessage = "Process " + productCode + "." + moduleCode + "." + processCode + ": " + (status == null ? "no status" : status.errorMessage);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Runs another scheduler task (targetCode) on a new TaskExecute; its parameters are the
        /// action's arguments plus, when given, the task parameter named by paramCode.
        /// </summary>
        public bool ExecuteTask(TaskExecuteState state, string paramCode, out string errorMessage)
        {
            errorMessage = "";
            string taskCode = state.actionItem.targetCode.Trim();
            // The code is resolved before the self-check, so a parameter that resolves to this
            // task's own code is caught too.
            if (!state.ResolveParmComb(ref taskCode, out errorMessage)) return false;
            if (taskCode.Equals(state.taskItem.codeUnique, StringComparison.OrdinalIgnoreCase))
            {
                errorMessage = "Scheduler Task " + taskCode + " is recursive. It cannot call itself";
                return false;
            }
            // Only a direct self-call is caught above. Longer loops such as A to B to A end here,
            // because each nested run gets its caller's depth plus one and a run deeper than 20
            // cannot start another.
            if (state.recursiveDepth > 20)
            {
                errorMessage = "Scheduler Task " + taskCode + " nested too deep";
                return false;
            }
            TaskItem taskItem;
            if (!_gateway.server.scheduler.TaskFind(state.userSessionID, _serviceCode, taskCode, "", out taskItem))
            {
                errorMessage = "Scheduler Task " + taskCode + " not found";
                return false;
            }
            string args = state.actionItem.arguments;
            if (!state.ResolveParmComb(ref args, out errorMessage)) return false;
            // The named task parameter is added as one "code=value" line. For example, paramCode
            // FILE with value a.csv appends "\nFILE=a.csv".
            if (paramCode != null && paramCode.Length > 0)
                args += "\n" + paramCode + "=" + state.taskParams.FindValue(paramCode, "");
            if (args.Trim().Length > 0)
                taskItem.Parameters = (taskItem.Parameters ?? "") + "\n" + args;
            // The nested run gets its own TaskExecute with the same gateway, service,
            // localization, run-as credentials and logon state. testMode is copied so that a test
            // run stays a test run all the way down.
            TaskExecute te = new TaskExecute(_gateway, _serviceCode, _localization, _runAsUser, _runAsPassword, _runAsLang, _logonFailed);
            te.testMode = testMode;
            TaskExecuteState subState = new TaskExecuteState(te, state.userSessionID, taskItem, te._GetBaseURL());
            subState.manualExecute = true;
            subState.recursiveDepth = state.recursiveDepth + 1;
            // The nested task's error gets a prefix with its code, so failures at several levels
            // read as a chain of prefixes.
            if (!te.Execute(subState, out errorMessage))
            {
                errorMessage = "Scheduler Task " + taskCode + ": " + errorMessage;
                return false;
            }
            return true;
        }

        /// <summary>
        /// Jumps to the action named by targetCode when the arguments expression is blank or yes:
        /// returns false with "&lt;GOTO&gt;index" (the 0-based index the run goes on at). The
        /// editor's limits abort the run: program jumps (counter) or media minutes since the task
        /// started, 10 and 5 when neither is set.
        /// </summary>
        public bool ExecuteGotoAction(TaskExecuteState state, out string errorMessage)
        {
            errorMessage = "";
            string condition = state.actionItem.arguments.Trim();
            // The jump happens when the condition is blank, is yes itself, or evaluates to yes.
            // Any other condition returns true, and the run goes on with the next action.
            if (condition.Length > 0 && !Data.IsYes(condition) && !Data.IsYes(ExpressionEval(state, condition, state.actionItem.queryItem)))
                return true;
            string target = state.actionItem.targetCode.Trim();
            // These two targets are not action codes. They come back as the uppercased signal for
            // the caller's loop.
            if (target.Equals("<EXIT>", StringComparison.OrdinalIgnoreCase) || target.Equals("<CONTINUE>", StringComparison.OrdinalIgnoreCase))
            {
                errorMessage = target.ToUpper();
                return false;
            }
            // Action codes are compared without regard to case, and the first match wins; i is its
            // 0-based position.
            for (int i = 0; i < state.taskItem.actions.items.Count; i++)
            {
                if (state.taskItem.actions.items[i].code.Equals(target, StringComparison.OrdinalIgnoreCase))
                {
                    // Limits come from the program and media fields. Defaults apply only when both
                    // are zero or less, so setting just one disables the other. For example,
                    // program "3" with blank media allows three jumps and fails the fourth, with
                    // no time limit.
                    int limit = Data.ValInt(state.actionItem.program), minutes = Data.ValInt(state.actionItem.media);
                    if (limit <= 0 && minutes <= 0) { limit = 10; minutes = 5; }
                    // The counter lives on the state and grows before the test, so with the
                    // default 10 the eleventh jump of the run fails. Every goto action of the run
                    // adds to the same count.
                    state.gotoActionLoopCount++;
                    if ((limit > 0 && state.gotoActionLoopCount > limit) || (minutes > 0 && DateTime.Now > state.startTime.AddMinutes(minutes)))
                    {
                        errorMessage = "Goto Action " + target + " has exceeded its limit of " + limit + " jumps or " + minutes + " minutes";
                        return false;
                    }
                    // A successful jump is also a false return; the caller reads the index from
                    // the message.
                    errorMessage = "<GOTO>" + i.ToString();
                    return false;
                }
            }
            errorMessage = "Goto Action " + target + " not found";
            return false;
        }

        /// <summary>
        /// Ends the run when the exit expression (arguments) is blank or yes; "&lt;CONTINUE&gt;"
        /// or "&lt;GOTO&gt;n" results are passed on. False with an empty message lets the run go on.
        /// </summary>
        public bool ExecuteExit(TaskExecuteState state, out string errorMessage)
        {
            errorMessage = "";
            string expression = state.actionItem.arguments.Trim();
            if (expression.Length == 0) return true;
            // Placeholders are resolved before evaluation, so parameter values can take part in
            // the expression.
            if (!state.ResolveParmComb(ref expression, false, true, out errorMessage)) return false;
            string result = Strings.FormatObject(ExpressionEval(state, expression, state.actionItem.queryItem)).Trim();
            // A signal produced by the expression is passed on unchanged. For example "<GOTO>3"
            // continues at the fourth action, while "<EXIT>" may appear anywhere in the text.
            if (result.Contains("<EXIT>") || result.Contains("<CONTINUE>") || result.StartsWith("<GOTO>"))
            {
                errorMessage = result;
                return false;
            }
            if (Data.IsYes(result)) return true;
            errorMessage = "";
            return false;
        }

        /// <summary>
        /// Writes a history entry: category targetCode, message arguments, details media.
        /// </summary>
        public bool ExecuteLogMessage(TaskExecuteState state, out string errorMessage)
        {
            errorMessage = "";
            string category = state.actionItem.targetCode.Trim();
            // A blank category is logged as INFO.
            if (category.Length == 0) category = "INFO";
            string message = state.actionItem.arguments;
            string details = state.actionItem.media;
            if (!state.ResolveParmComb(ref message, out errorMessage)) return false;
            if (!state.ResolveParmComb(ref details, out errorMessage)) return false;
            // Group, code, run location and author come from the task itself; only category,
            // message and details come from the action.
            galrarix.Types.Scheduler.HistoryItem item = new galrarix.Types.Scheduler.HistoryItem(state.taskItem.group, state.taskItem.code, category, state.taskItem.runLocation, message, details, state.taskItem.author);
            // The history commit result is the action's result, and its error message is passed
            // through.
            return _gateway.server.scheduler.HistoryCommit(state.userSessionID, _serviceCode, item, out errorMessage);
        }
        #endregion

        #region Command line, web and mail
        /// <summary>
        /// Runs a program (targetCode) with its arguments in the start-in folder, waiting up to
        /// the timeout; any error output is a failure.
        /// </summary>
        public bool ExecuteCommandLine(TaskExecuteState state, out string errorMessage)
        {
            errorMessage = "";
            string program = state.actionItem.targetCode.Trim();
            string args = state.actionItem.arguments;
            string startIn = state.actionItem.parameters.FindValue("_CmdLineStartIn", "").Trim();
            if (!state.ResolveParmComb(ref program, out errorMessage)) return false;
            if (!state.ResolveParmComb(ref args, out errorMessage)) return false;
            // Environment variables are expanded in the program and start-in folder only. The
            // arguments go through parameter resolving alone, and the start-in folder is not
            // parameter-resolved.
            ResolveWindowsVars(ref program);
            ResolveWindowsVars(ref startIn);
            int timeout = Data.ValInt(state.actionItem.parameters.FindValue("_CmdLineTimeout", "0"));
            // A timeout of zero or less becomes 3600.
            if (timeout <= 0) timeout = 3600;
            // With no start-in folder, the program runs in the folder TempFolderGet returns.
            if (startIn.Length == 0) startIn = TempFolderGet(true);
            // Line breaks in the arguments become spaces, so "a\r\nb" is passed as "a b". Any text
            // returned by Misc.ShellWithErrors is the error, and only an empty result is success.
            errorMessage = Misc.ShellWithErrors(program, startIn, args.Replace("\r\n", " ").Replace("\n", " "), true, timeout, false, false);
            return errorMessage.Length == 0;
        }

        public bool ExecuteWebHooks(TaskExecuteState state, out string errorMessage)
        {
            // The "_Webhook" prefix selects the webhook layout of fields in _ExecuteHttp; any
            // other prefix gets the web page layout.
            return _ExecuteHttp(state, "_Webhook", out errorMessage);
        }

        public bool ExecuteWebPageSaveAs(TaskExecuteState state, out string errorMessage)
        {
            return _ExecuteHttp(state, "_WebPage", out errorMessage);
        }

        /// <summary>
        /// Calls the URL where the editor keeps it (a webhook's in media with its content type in other, its header in
        /// program and its body in arguments; a web page's in targetCode, saved to the file in arguments) through
        /// Misc.WebPageMethod, with the header authentication resolved as a named authentication or token, and saves
        /// the response to the save-as file and/or task parameter. The Chrome Headless method saves the page through
        /// Chrome headless instead.
        /// </summary>
        bool _ExecuteHttp(TaskExecuteState state, string prefix, out string errorMessage)
        {
            errorMessage = "";
            // The layout is chosen by the exact prefix, which also forms the names of every
            // parameter read below.
            bool webhook = prefix == "_Webhook";
            string url = (webhook ? state.actionItem.media : state.actionItem.targetCode).Trim();
            string urlParams = state.actionItem.parameters.FindValue(prefix + "UrlParams", "");
            string content = webhook ? state.actionItem.arguments : "";
            string contentType = webhook ? state.actionItem.other : state.actionItem.parameters.FindValue(prefix + "HeaderContentType", "");
            string header = webhook ? state.actionItem.program : state.actionItem.parameters.FindValue(prefix + "HeaderContent", "");
            string saveAs = webhook ? state.actionItem.parameters.FindValue(prefix + "SaveAsFile", "") : state.actionItem.arguments;
            if (!state.ResolveParmComb(ref url, out errorMessage)) return false;
            if (!state.ResolveParmComb(ref urlParams, out errorMessage)) return false;
            // Only URL, URL parameters, body and header are resolved. The content type and save-as
            // path are used as stored, and the save-as path goes through ResolveFilePath below.
            if (!state.ResolveParmComb(ref content, out errorMessage)) return false;
            if (!state.ResolveParmComb(ref header, out errorMessage)) return false;
            // Each non-blank line is added as a query pair, with "?" first unless the URL already
            // has one and "&" after that. For example, "/api" with lines "a=1" and "b=2" becomes
            // "/api?a=1&b=2".
            foreach (string line in urlParams.Replace("\r\n", "\n").Split('\n'))
                if (line.Trim().Length > 0) url += (url.Contains("?") ? "&" : "?") + line.Trim();
            // The method is an HTTP verb only where the editor stored one (a web page's is "" or ChromeHeadless).
            string method = state.actionItem.parameters.FindValue(prefix + "Method", webhook ? "POST" : "").Trim().ToUpper();
            // An unknown or blank method falls back to POST when there is a body and GET
            // otherwise. A web page never has a body, so a stored "ChromeHeadless" becomes GET
            // here.
            if (Array.IndexOf(new[] { "GET", "POST", "PUT", "PATCH", "DELETE" }, method) < 0) method = content.Trim().Length > 0 ? "POST" : "GET";
            AuthenticationTypes auth = null;
            string authRef = state.actionItem.parameters.FindValue(prefix + "HeaderAuth", "").Trim();
            // A named authentication that fails to parse stops the action with the gateway's
            // message, before any request is made.
            if (authRef.Length > 0 && !_gateway.query.AuthenticationParseGet(state.userSessionID, _serviceCode, authRef, out auth, out errorMessage)) return false;
            try
            {
                if (saveAs.Trim().Length > 0 && !ResolveFilePath(state, "", ref saveAs, out errorMessage)) return false;
                // This test uses the raw stored method, not the fallback verb above. In that case
                // the page is saved through _ExecuteChromeHeadless and no HTTP request is made
                // here.
                if (state.actionItem.parameters.FindValue(prefix + "Method", "").Equals("ChromeHeadless", StringComparison.OrdinalIgnoreCase))
                    return _ExecuteChromeHeadless(state, url, saveAs.Trim(), out errorMessage);
                string user = state.actionItem.parameters.FindValue(prefix + "UserName", "");
                // User name and password go as one "username=...;pwd=..." string to
                // Misc.WebPageMethod; with no user name it gets an empty string.
                string authorization = user.Length > 0 ? "username=" + user + ";pwd=" + state.actionItem.parameters.FindValue(prefix + "UserPwd", "") : "";
                // Header lines are joined with tabs, for example "A: 1\nB: 2" becomes "A: 1\tB:
                // 2". GET sends no body.
                string response = Misc.WebPageMethod(url, authorization, contentType.Trim(), header.Replace("\r\n", "\t").Replace("\n", "\t"), "", method == "GET" ? null : Encoding.UTF8.GetBytes(content), false, null, auth, method);
                // Both outputs are optional. The response can go to the file, to the task
                // parameter, to both, or to neither.
                if (saveAs.Trim().Length > 0) File.WriteAllText(saveAs, response, Encoding.UTF8);
                string paramName = state.actionItem.parameters.FindValue(prefix + "TaskParamName", "").Trim();
                if (paramName.Length > 0) state.taskParams.ValueSet(paramName, response);
            }
            catch (Exception ex)
            {
                // The error names the final URL, including the added query pairs.
                errorMessage = url + ": " + ex.Message;
                return false;
            }
            return true;
        }

        /// <summary>
        /// Sends a mail by SMTP: to (targetCode), subject (arguments), message and attachments
        /// from the parameters.
        /// </summary>
        public bool ExecuteEmail(TaskExecuteState state, out string errorMessage)
        {
            errorMessage = "";
            // Any mode other than Microsoft.Graph.API is sent by SMTP, which is also the default.
            if (state.actionItem.parameters.FindValue("_EmailMode", "SMTP").Equals("Microsoft.Graph.API", StringComparison.OrdinalIgnoreCase))
            {
                return ExecuteEmailGraph(state, out errorMessage);
            }
            string to = state.actionItem.targetCode;
            string subject = state.actionItem.arguments;
            string from = state.actionItem.parameters.FindValue("_EmailFrom", "");
            string cc = state.actionItem.parameters.FindValue("_EmailCC", "");
            string message = state.actionItem.parameters.FindValue("_EmailMessage", "");
            string attachments = state.actionItem.parameters.FindValue("_EmailAttachements", "");
            if (!state.ResolveParmComb(ref to, out errorMessage)) return false;
            if (!state.ResolveParmComb(ref subject, out errorMessage)) return false;
            if (!state.ResolveParmComb(ref from, out errorMessage)) return false;
            if (!state.ResolveParmComb(ref cc, out errorMessage)) return false;
            if (!state.ResolveParmComb(ref message, Data.IsYes(state.actionItem.parameters.FindValue("_EmailIsHTML", "N")), out errorMessage)) return false;
            if (!state.ResolveParmComb(ref attachments, out errorMessage)) return false;
            string priority = state.actionItem.parameters.FindValue("_EmailPriority", "");
            if (!state.ResolveParmComb(ref priority, out errorMessage)) return false;
            string user = state.actionItem.parameters.FindValue("_EmailUserName", ""), password = state.actionItem.parameters.FindValue("_EmailUserPwd", "");
            // An AuthRef user name is replaced by the user and password of that named
            // authentication, and the password parameter is then ignored.
            if (user.StartsWith("AuthRef:"))
            {
                AuthenticationTypes auth;
                if (!_gateway.query.AuthenticationParseGet(state.userSessionID, _serviceCode, user, out auth, out errorMessage)) return false;
                user = auth.userName;
                password = auth.userPwd;
            }
            // With the ZIP option the attachments go as one zip, protected by the attachment password when set.
            string zipFolder = Data.IsYes(state.actionItem.parameters.FindValue("_EmailAttachementsZIP", "N")) ? Path.Combine(Path.GetTempPath(), "SL_Email_" + Guid.NewGuid().ToString("N")) : null;
            try
            {
                using (MailMessage mail = new MailMessage())
                {
                    // A blank or malformed sender makes MailAddress throw. The exception lands in
                    // the catch and is reported as an "Email: " error.
                    mail.From = new MailAddress(from.Trim());
                    // Commas and semicolons both separate addresses, and empty entries are
                    // skipped, so "a, b;" adds two recipients.
                    foreach (string a in to.Replace(",", ";").Split(';')) if (a.Trim().Length > 0) mail.To.Add(a.Trim());
                    foreach (string a in cc.Replace(",", ";").Split(';')) if (a.Trim().Length > 0) mail.CC.Add(a.Trim());
                    mail.Subject = subject;
                    mail.Body = message;
                    mail.IsBodyHtml = Data.IsYes(state.actionItem.parameters.FindValue("_EmailIsHTML", "N"));
                    priority = priority.Trim().ToLower();
                    // Priority goes by first letter: "High" gives High, "low" gives Low, and
                    // anything else gives Normal.
                    mail.Priority = priority.StartsWith("h") ? MailPriority.High : priority.StartsWith("l") ? MailPriority.Low : MailPriority.Normal;
                    foreach (string line in attachments.Replace("\r\n", "\n").Split('\n'))
                    {
                        string file = line.Trim();
                        if (file.Length == 0) continue;
                        // A path that does not resolve returns at once. The finally block below
                        // still removes the temporary zip folder.
                        if (!ResolveFilePath(state, "", ref file, out errorMessage)) return false;
                        if (zipFolder == null) mail.Attachments.Add(new Attachment(file));
                        else File.Copy(file, Path.Combine(Directory.CreateDirectory(Path.Combine(zipFolder, "files")).FullName, Path.GetFileName(file)), true);
                    }
                    // The zip is built only when at least one file was copied, so an empty
                    // attachment list sends no zip.
                    if (zipFolder != null && Directory.Exists(Path.Combine(zipFolder, "files")))
                    {
                        Zip.CompressFolder(Path.Combine(zipFolder, "files"), Path.Combine(zipFolder, "Attachments.zip"), state.actionItem.parameters.FindValue("_EmailAttachmentPwd", ""), "JalraNex");
                        mail.Attachments.Add(new Attachment(Path.Combine(zipFolder, "Attachments.zip")));
                    }
                    // A port of zero or less falls back to 25.
                    int port = Data.ValInt(state.actionItem.parameters.FindValue("_EmailPort", "25"));
                    using (SmtpClient smtp = new SmtpClient(state.actionItem.parameters.FindValue("_EmailHost", "").Trim(), port > 0 ? port : 25))
                    {
                        smtp.EnableSsl = Data.IsYes(state.actionItem.parameters.FindValue("_EmailUseSSL", "N"));
                        int timeout = Data.ValInt(state.actionItem.parameters.FindValue("_EmailTimeout", "0"));
                        // The timeout parameter is in seconds and is given in milliseconds; with
                        // zero, SmtpClient keeps its own default.
                        if (timeout > 0) smtp.Timeout = timeout * 1000;
                        // Credentials are set only when a user name is present.
                        if (user.Length > 0) smtp.Credentials = new NetworkCredential(user, password);
                        smtp.Send(mail);
                    }
                }
            }
            catch (Exception ex)
            {
                errorMessage = "Email: " + ex.Message;
                return false;
            }
            finally
            {
                // Runs on success and failure alike. Disposing the mail earlier releases the
                // attachment files, so the folder can be deleted here.
                if (zipFolder != null && Directory.Exists(zipFolder)) Directory.Delete(zipFolder, true);
            }
            return true;
        }
        #endregion

        #region Publisher
        public bool ExecutePublisherCache(TaskExecuteState state, out string errorMessage)
        {
            // The cache action only refreshes the report and writes no files.
            return _ExecutePublisherUrl(state, false, out errorMessage);
        }

        public bool ExecutePublisher(TaskExecuteState state, out string errorMessage)
        {
            return _ExecutePublisherUrl(state, true, out errorMessage);
        }

        /// <summary>
        /// Requests the publisher report (targetCode) from the REST service with the action's
        /// filter arguments. The cache action only refreshes the cache (dfmt=cache, as /publishercache
        /// does) in its run-as language, by its method and within its timeout seconds (other); the
        /// save-as action writes the report to the HTML/CSV/JSON files the media tags name.
        /// </summary>
        bool _ExecutePublisherUrl(TaskExecuteState state, bool saveAs, out string errorMessage)
        {
            errorMessage = "";
            string reportCode = state.actionItem.targetCode.Trim();
            string args = state.actionItem.arguments;
            if (!state.ResolveParmComb(ref reportCode, out errorMessage)) return false;
            if (!state.ResolveParmComb(ref args, out errorMessage)) return false;
            string baseURL = _GetBaseURL();
            // Without a base URL of the REST service, neither action can build its request.
            if (baseURL.Length == 0)
            {
                errorMessage = "Publisher " + reportCode + ": no REST service URL";
                return false;
            }
            // The report code is escaped into the query value, while argument lines below are
            // added unescaped.
            string url = baseURL + "DataSource/?query=" + Uri.EscapeDataString(reportCode);
            // Signed in as /publishercache signs in: the run-as user's token (or the UT= token it is) after "JalraNex:".
            string authorization = "JalraNex:" + (_runAsUser.StartsWith("UT=") ? _runAsUser : galrarix.Server.User.List.UserTokenCreate(_runAsUser, "", _runAsPassword, 60));
            // Each non-blank argument line is added as one more query pair, for example
            // "Region=West" becomes "&Region=West".
            foreach (string line in args.Replace("\r\n", "\n").Split('\n'))
            {
                if (line.Trim().Length > 0) url += "&" + line.Trim();
            }
            string media = state.actionItem.media.ToLower();
            // Each row holds a media tag, the parameter that names the file, the file extension,
            // and an extra URL suffix, which only JSON uses.
            string[,] outputs = { { "[html]", "_PublisherSaveAsHTML", "html", "" }, { "[csv]", "_PublisherSaveAsCSV", "csv", "" }, { "[json]", "_PublisherSaveAsJSON", "json", "&dfmt=json" } };
            try
            {
                if (!saveAs)
                {
                    string language = state.actionItem.parameters.FindValue("_LanguageRunAs", "").Trim();
                    if (language.Length > 0) url += "&language=" + Uri.EscapeDataString(language);
                    // The timeout seconds come from the other field. A Headless run defaults to
                    // 600 when the field is zero or less.
                    int timeout = Data.ValInt(state.actionItem.other);
                    if (state.actionItem.parameters.FindValue("_Method", "").Equals("Headless", StringComparison.OrdinalIgnoreCase))
                        return _ChromeHeadlessRun(url + "&dfmt=cache", "--dump-dom", timeout > 0 ? timeout : 600, out errorMessage);
                    // The response is thrown away, since the call only refreshes the cache. A
                    // failed request shows up only as an exception, which is caught below.
                    Misc.WebPageMethod(url + "&dfmt=cache", "", "", "Authorization: " + authorization, "", null, false, null, null, "GET", timeout * 1000);
                    return true;
                }
                // The client carries the authorization header but is used only for the JSON
                // download.
                using (WebClient client = new WebClient())
                {
                    client.Encoding = Encoding.UTF8;
                    client.Headers[HttpRequestHeader.Authorization] = authorization;
                    for (int i = 0; i < outputs.GetLength(0); i++)
                    {
                        if (!media.Contains(outputs[i, 0])) continue;
                        string file = state.actionItem.parameters.FindValue(outputs[i, 1], "");
                        if (!ResolveFilePath(state, outputs[i, 2], ref file, out errorMessage)) return false;
                        // HTML is the basic table page of the published query's rows (ExecutePublisherTableBasic),
                        // CSV those rows with the action's header, quotes, delimiter and encoding.
                        if (i == 1)
                            File.WriteAllText(file, _ExecutePublisherCsv(state, reportCode, args), Strings.EncodingGet(state.actionItem.parameters.FindValue("_PublisherSaveAsCsvEncoding", "")));
                        else
                            File.WriteAllText(file, i == 0 ? _ExecutePublisherHtml(state, reportCode, args) : client.DownloadString(url + outputs[i, 3]), Encoding.UTF8);
                    }
                }
            }
            catch (Exception ex)
            {
                errorMessage = "Publisher " + reportCode + ": " + ex.Message;
                return false;
            }
            // Reached only by the save-as action once its files are written; the report documents
            // are handled by _ExecutePublisherDocuments.
            return _ExecutePublisherDocuments(state, reportCode, args, media, out errorMessage);
        }

        /// The published report's query, run with the action's filter arguments, as a basic HTML table page.
        string _ExecutePublisherHtml(TaskExecuteState state, string reportCode, string args)
        {
            galrarix.Query.Publish.Item publishItem;
            galrarix.Query.Data.Results results = _ExecutePublisherResults(state, reportCode, args, out publishItem);
            return ExecutePublisherTableBasic(state, publishItem, results);
        }

        /// The published report's rows as the CSV the action's options describe (delimiter by name, as the editor lists them).
        string _ExecutePublisherCsv(TaskExecuteState state, string reportCode, string args)
        {
            galrarix.Query.Publish.Item publishItem;
            galrarix.Query.Data.Results results = _ExecutePublisherResults(state, reportCode, args, out publishItem);
            string delimiter = state.actionItem.parameters.FindValue("_PublisherSaveCsvDelimiter", "");
            // A blank delimiter means "Comma", and CRLF, LF and CR become the matching line
            // breaks. Any other value, such as "Semicolon", is passed to Render unchanged.
            delimiter = delimiter.Length == 0 ? "Comma" : delimiter == "CRLF" ? "\r\n" : delimiter == "LF" ? "\n" : delimiter == "CR" ? "\r" : delimiter;
            string quote = Data.IsYes(state.actionItem.parameters.FindValue("_PublisherSaveCsvQuotes", "Y")) ? "\"" : "";
            // Header and quotes default to yes.
            return Render.ConvertDataSourceToText(results, delimiter, "\r\n", quote, ".", Data.IsYes(state.actionItem.parameters.FindValue("_PublisherSaveCsvHeader", "Y")), false, false, false, false);
        }

        /// The published report's query, run with the action's filter arguments.
        galrarix.Query.Data.Results _ExecutePublisherResults(TaskExecuteState state, string reportCode, string args, out galrarix.Query.Publish.Item publishItem)
        {
            // The report code is split into group and code. A missing report or query throws
            // "report not found", which the caller reports with its "Publisher " prefix.
            if (!_gateway.query.PublishFind(state.userSessionID, _serviceCode, galrarix.Query.Library.Publish.GetGroup(reportCode), galrarix.Query.Library.Publish.GetCode(reportCode), out publishItem) || publishItem.queryItem == null)
                throw new Exception("report not found");
            galrarix.Query.Command.Item queryItem = publishItem.queryItem;
            string errorMessage;
            if (!ResolveQueryFilters(state, args, queryItem, out _, out errorMessage)) throw new Exception(errorMessage);
            galrarix.Query.Data.Results results;
            if (!_gateway.query.Validate(state.userSessionID, ref queryItem) || !_gateway.query.Execute(state.userSessionID, queryItem, true, out results))
                throw new Exception("Query error " + (queryItem.status != null ? queryItem.status.message : ""));
            // The validated query is stored back on the item, so ExecutePublisherTableBasic sees
            // the query that was actually run.
            publishItem.queryItem = queryItem;
            return results;
        }
        #endregion

        #region Folders
        /// <summary>
        /// Folder create, copy (targetCode to arguments), delete, zip (to the arguments file) and
        /// unzip (the targetCode file into the arguments folder).
        /// </summary>
        public bool ExecuteFolder(TaskExecuteState state, out string errorMessage)
        {
            errorMessage = "";
            string folder = state.actionItem.targetCode;
            string folderTo = state.actionItem.arguments;
            // The source path is always resolved, and the target only when one is given; create,
            // delete and zip use the source as their main path.
            if (!ResolveFilePath(state, "", ref folder, out errorMessage)) return false;
            if (folderTo.Trim().Length > 0 && !ResolveFilePath(state, "", ref folderTo, out errorMessage)) return false;
            try
            {
                switch (state.actionItem.TypeEnum)
                {
                    case TaskActionItem.Type.FolderCreate:
                        Directory.CreateDirectory(folder);
                        break;
                    case TaskActionItem.Type.FolderCopy:
                        // Relative paths are cut after the source prefix and one separator. For
                        // example, source "C:\in\" is trimmed to "C:\in", so "C:\in\a\b" becomes
                        // "a\b" under the target.
                        foreach (string dir in Directory.GetDirectories(folder, "*", SearchOption.AllDirectories))
                            Directory.CreateDirectory(Path.Combine(folderTo, dir.Substring(folder.TrimEnd('\\', '/').Length + 1)));
                        Directory.CreateDirectory(folderTo);
                        foreach (string file in Directory.GetFiles(folder, "*", SearchOption.AllDirectories))
                            File.Copy(file, Path.Combine(folderTo, file.Substring(folder.TrimEnd('\\', '/').Length + 1)), true);
                        break;
                    case TaskActionItem.Type.FolderDelete:
                        // Deleting a folder that is not there is not an error.
                        if (Directory.Exists(folder)) Directory.Delete(folder, true);
                        break;
                    case TaskActionItem.Type.FolderZip:
                        // An existing zip is removed first, so the archive holds only this
                        // folder's content.
                        if (File.Exists(folderTo)) File.Delete(folderTo);
                        // With the password the editor stores, resolved from an AuthRef: as the file zip action does.
                        string folderZipPwd = state.actionItem.parameters.FindValue("_FolderZipPwd", "");
                        if (!state.ResolveParmComb(ref folderZipPwd, out errorMessage)) return false;
                        // An AuthRef: value is replaced by the password of that named
                        // authentication.
                        if (folderZipPwd.StartsWith("AuthRef:"))
                        {
                            AuthenticationTypes authRef;
                            if (!_gateway.query.AuthenticationParseGet(state.userSessionID, _serviceCode, folderZipPwd, out authRef, out errorMessage)) return false;
                            folderZipPwd = authRef.userPwd;
                        }
                        Zip.CompressFolder(folder, folderTo, folderZipPwd, "JalraNex");
                        break;
                    case TaskActionItem.Type.FolderUnZip:
                        Directory.CreateDirectory(folderTo);
                        using (ZipArchive archive = ZipFile.OpenRead(folder))
                        {
                            foreach (ZipArchiveEntry entry in archive.Entries)
                            {
                                string target = Path.Combine(folderTo, entry.FullName);
                                // Entries with an empty Name are folder entries. Every other entry
                                // gets its parent folders created and overwrites an existing file.
                                if (entry.Name.Length == 0) { Directory.CreateDirectory(target); continue; }
                                Directory.CreateDirectory(Path.GetDirectoryName(target));
                                entry.ExtractToFile(target, true);
                            }
                        }
                        break;
                }
            }
            catch (Exception ex)
            {
                // Every failure is reported with the source path in front.
                errorMessage = folder + ": " + ex.Message;
                return false;
            }
            return true;
        }

        /// <summary>
        /// Waits until the file can be opened exclusively, holds at least minimumSize bytes
        /// (default 1) and has kept its size for sizeChangeSeconds; false once timeOutSeconds
        /// (default 120) pass. The editor stores them in arguments, other and media.
        /// </summary>
        bool _FileWaitUntilFinishedStreaming(string file, long minimumSize, int sizeChangeSeconds, int timeOutSeconds)
        {
            if (minimumSize <= 0) minimumSize = 1;
            // A timeout of zero or less waits 120 seconds.
            DateTime until = DateTime.Now.AddSeconds(timeOutSeconds > 0 ? timeOutSeconds : 120);
            long lastSize = -1;
            DateTime sizeSince = DateTime.Now;
            while (true)
            {
                try
                {
                    // A missing file is not an error; the loop keeps waiting for it to appear.
                    if (File.Exists(file))
                    {
                        long size = new FileInfo(file).Length;
                        // The exclusive open throws IOException while another process still has
                        // the file open. It is closed again at once, because it only serves as a
                        // test.
                        using (FileStream fs = File.Open(file, FileMode.Open, FileAccess.Read, FileShare.None))
                        {
                        }
                        // Any change of size restarts the stability clock.
                        if (size != lastSize)
                        {
                            lastSize = size;
                            sizeSince = DateTime.Now;
                        }
                        // For example, with minimumSize 1 and sizeChangeSeconds 5, a 100-byte file
                        // that stays unchanged and unlocked for 5 seconds passes. With 0 seconds,
                        // the first successful check passes.
                        if (size >= minimumSize && (DateTime.Now - sizeSince).TotalSeconds >= sizeChangeSeconds) return true;
                    }
                }
                catch (IOException)
                {
                    // A locked file restarts the size tracking, so stability is counted again only
                    // after the lock is released.
                    lastSize = -1;
                }
                // The deadline is checked after each attempt, so at least one attempt is made;
                // polling runs every 250 ms.
                if (DateTime.Now >= until) return false;
                Thread.Sleep(250);
            }
        }

        /// <summary>
        /// Expands %NAME% environment variables in a path.
        /// </summary>
        public void ResolveWindowsVars(ref string value)
        {
            // Null or text without "%" is left as it is. Unknown variables stay literal, so
            // "%TEMP%\out" expands while "%NOPE%" does not.
            if (value != null && value.Contains("%")) value = Environment.ExpandEnvironmentVariables(value);
        }

        /// <summary>
        /// The user session a REST URL of this run uses: the run's own session.
        /// </summary>
        public string RestUserSessionIdGet(TaskExecuteState state, ref string cookieNamespace)
        {
            // cookieNamespace is left unchanged.
            return state.userSessionID.ToString();
        }
        #endregion

        #region Writeback commit
        /// <summary>
        /// Commits the pending rows of a writeback action: every block of blockSize rows, and the
        /// rest at the final call. The status goes to the status file and/or task parameter.
        /// </summary>
        public bool ExecuteWritebackCommit(TaskExecuteState state, DataList dataList, string statusFile, bool statusFileAppend, string statusToTaskParam, bool final, int blockSize, bool blockIgnoreErrors, ref int blockCommit, out string errorMessage)
        {
            errorMessage = "";
            // Non-final calls commit only full blocks. With blockSize 100, 99 pending rows wait
            // and 100 are committed; a blockSize of zero or less commits only at the final call.
            if (!final && (blockSize <= 0 || dataList.records.Count < blockSize)) return true;
            // A final call with no rows left after earlier blocks does nothing. A run that
            // committed no block still sends its empty list once.
            if (dataList.records.Count == 0 && blockCommit > 0) return true;
            StatusList statusList;
            bool ok = _gateway.writeback.Execute(state.userSessionID, dataList, out statusList);
            // Counts every commit, failed ones included; the number shows in the "Block n" line.
            blockCommit++;
            StringBuilder status = new StringBuilder();
            if (statusList != null)
            {
                if (statusList.errorMessageGeneral.Length > 0) status.AppendLine(statusList.errorMessageGeneral);
                foreach (StatusItem item in statusList.items)
                    status.AppendLine("Row " + (item.rowIndex + 1) + " " + item.fieldCode + ": " + item.category + " " + item.description);
                if (status.Length == 0) status.AppendLine("Block " + blockCommit + ": " + statusList.recordsAffected + " records");
                // Any status item, whatever its category, marks the block as failed.
                ok = ok && statusList.errorMessageGeneral.Length == 0 && statusList.items.Count == 0;
            }
            // Each block's status is written in append mode, so the file and parameter build up
            // over the run.
            _ExecuteWritebackStatusWrite(state, statusFile, true, statusToTaskParam, status.ToString());
            // Rows are cleared whatever the outcome, so the next block starts empty.
            dataList.records.Clear();
            // A failed non-final block is let through only when block errors are ignored; a failed
            // final block always fails the action.
            if (!ok && !(blockIgnoreErrors && !final))
            {
                errorMessage = "Writeback failed:\r\n" + status.ToString();
                return false;
            }
            return true;
        }

        public void _ExecuteWritebackStatusGeneralError(TaskExecuteState state, string statusFile, bool statusFileAppend, string statusToTaskParam, string errorMessage)
        {
            // The general error gets a line break and follows the caller's append choice.
            _ExecuteWritebackStatusWrite(state, statusFile, statusFileAppend, statusToTaskParam, errorMessage + "\r\n");
        }

        void _ExecuteWritebackStatusWrite(TaskExecuteState state, string statusFile, bool statusFileAppend, string statusToTaskParam, string text)
        {
            // Errors while writing status are swallowed, so they never change the action's result.
            try
            {
                if (statusFile != null && statusFile.Length > 0)
                {
                    if (statusFileAppend) File.AppendAllText(statusFile, text);
                    else File.WriteAllText(statusFile, text);
                }
                if (statusToTaskParam != null && statusToTaskParam.Length > 0)
                    state.taskParams.ValueSet(statusToTaskParam, (statusFileAppend ? state.taskParams.FindValue(statusToTaskParam, "") : "") + text);
            }
            catch
            {
            }
        }
        #endregion
    }
}
