/*
 * Fills in a scheduled task action's settings just before it runs: placeholders in its fields,
 * file paths, query filters and on-error targets. File paths are built from an optional
 * _Expression, a generated name and a default folder, cleaned of illegal characters, then checked
 * against the '|'-separated trusted-folder restriction. Query filters on the passed query item are
 * changed in place, first from the state's combined columns and then from name=value argument
 * lines, while a URL parameter string is built alongside. The bool methods report failure by
 * returning false with the message in errorMessage, and they change the state's action item or
 * query item directly rather than returning copies.
 */
using System;
using System.IO;
using System.Security.Principal;
using galrarix.Query.Command;
using galrarix.Query.Library;
using galrarix.Library;
using galrarix.Types.Scheduler;

namespace galrarix.Scheduler
{
    public partial class TaskExecute
    {
        /// <summary>
        /// Only checks that the action's on-error target exists and does not run it. A target
        /// containing a dot is looked up as a scheduler task code, and any other target as an
        /// action code within the same task.
        /// </summary>
        public bool _ExecuteOnErrorProcess(TaskExecuteState state, string inErrorMessage, out string errorMessage)
        {

            errorMessage = "";
            // An empty or whitespace-only onError means there is nothing to check, so the call
            // succeeds.
            if (state.actionItem.onError.Trim().Length == 0)
            {
                return true;
            }
            // The prefix names the failing task and action, for example "Sales.Daily:Export:"
            // followed by a line break.
            string header = state.taskItem.codeUnique + ":" + state.actionItem.code + ":\r\n";
            string errGoto = state.actionItem.onError.Trim();

            // The dot is the only test that tells a task code from an action code, so an action
            // code containing a dot would be looked up as a task.
            if (errGoto.Contains("."))
            {
                //Its a task
                TaskItem errorTaskItem;
                // The empty fourth argument is passed as given, and only the success flag is used;
                // the found task item is discarded.
                if (!_gateway.server.scheduler.TaskFind(state.userSessionID, _serviceCode, errGoto, "", out errorTaskItem))
                {
                    errorMessage = header + "On error goto Scheduler Task " + errGoto + " not found";
                    return false;
                }
            }
            else
            {
                //Its an action
                TaskActionItem errorTaskActionItem = null;
                // Action codes are compared case-insensitively, and the first match ends the
                // search.
                foreach (TaskActionItem taskActionItem in state.taskItem.actions.items)
                {
                    if (taskActionItem.code.Equals(errGoto, StringComparison.OrdinalIgnoreCase))
                    {
                        errorTaskActionItem = taskActionItem;
                        break;
                    }
                }
                if (errorTaskActionItem == null)
                {
                    errorMessage = header + "On error goto Action " + errGoto + " not found";
                    return false;
                }
            }

            return true;

        }

        /// <summary>
        /// Public entry point that runs the full path resolution and then applies the server-side
        /// folder restriction to the finished path. The restriction is checked only when resolution
        /// produced no error message, a restriction is configured and the path is not empty.
        /// </summary>
        public bool ResolveFilePath(TaskExecuteState state, string extension, ref string filePath, out string errorMessage)
        {
            bool verifyPathOk = _ResolveFilePath(state, extension, ref filePath, out errorMessage);
            if (errorMessage.Length == 0 &&  _restrictServerSideToFolder.Length > 0 && filePath.Length > 0)
            {
                // Checks the final resolved path rather than the default folder, so an absolute or
                // UNC path outside the trusted folders is rejected here.
                if (!galrarix.Library.Files.FolderAccessAllowed(App.instance.idNo, filePath, _restrictServerSideToFolder, true, false))
                {
                    errorMessage = "File access is restricted on the Server to anything under path: '" + _restrictServerSideToFolder + "'\r\n" +
                        "The following path is not under The Trusted Folders specified in Site Setup: '" + filePath + "'\r\n" +
                        "These settings can be changed in Site Setup / Product Settings / System / Allow Scheduled Files in Folder";
                    return false;
                }
            }
            // When the folder check passes, the result of the resolution step is returned
            // unchanged.
            return verifyPathOk;
        }

        /// <summary>
        /// Builds a usable file path in stages: expression evaluation, a generated name for an
        /// empty path, a default folder, character cleaning, a folder existence check and extension
        /// appending. UNC paths, and on '/' separator platforms paths rooted at '/', leave early
        /// with only their placeholders filled in.
        /// </summary>
        public bool _ResolveFilePath(TaskExecuteState state, string extension, ref string filePath, out string errorMessage)
        {

            errorMessage = "";

            try
            {

                // Placeholders and Windows variables are resolved before the expression is cut
                // out, so they can appear inside the expression text.
                if (filePath.Trim().StartsWith("_Expression("))
                {
                    if (!state.ResolveParmComb(ref filePath, out errorMessage))
                    {
                        return false;
                    }
                    ResolveWindowsVars(ref filePath);
                    // Takes everything after the first '(', for example "a+b)\out.txt" from
                    // "_Expression(a+b)\out.txt".
                    string expression = Strings.MidZ(filePath, filePath.IndexOf("(") + 1, filePath.Length);

                    // Text after the last ')' is kept as a literal suffix. In the example, "a+b"
                    // is evaluated and "\out.txt" is appended to the result.
                    if (!expression.Trim().EndsWith(")") && expression.Contains(")"))
                    {
                        string firstPart = Strings.MidZ(expression, 0, expression.LastIndexOf(")"));
                        string secondPart = Strings.MidZ(expression, expression.LastIndexOf(")") + 1, expression.Length);
                        filePath = Strings.FormatObject(ExpressionEval(state, firstPart, state.actionItem.queryItem)) + secondPart;
                    }
                    else
                    {
                        // Otherwise the trimmed text minus its last character, normally the
                        // closing bracket, is evaluated as a whole.
                        expression = Strings.MidZ(expression.Trim(), 0, expression.Trim().Length - 1);
                        filePath = Strings.FormatObject(ExpressionEval(state, expression, state.actionItem.queryItem));
                    }

                    // Guards against a null result from formatting the evaluated value, so the
                    // later string calls do not throw.
                    if (filePath == null)
                    {
                        filePath = "";
                    }
                }

                // An empty path gets a name built from the task and action codes. Task
                // "Sales.Daily", action "Export" and extension "csv" give
                // "Sales_Daily_Export.csv".
                if (filePath.Trim().Length == 0)
                {
                    filePath = state.taskItem.codeUnique.Replace(".", "_") + "_" + state.actionItem.code;
                    if (extension.Length > 0)
                    {
                        filePath = filePath + "." + extension;
                    }
                }

                ResolveWindowsVars(ref filePath);

                // UNC paths return here, so they skip the default folder, character cleaning,
                // extension appending and final grooming.
                if (filePath.StartsWith(@"\\"))
                {
                    return state.ResolveParmComb(ref filePath, out errorMessage);
                }

                // A path rooted at "/" (on Mono, where the folder dialogs give one) is kept as
                // it is, with its placeholders filled in: no default folder, and its "/" stay.
                if (filePath.StartsWith("/") && Path.DirectorySeparatorChar == '/')
                {
                    return state.ResolveParmComb(ref filePath, out errorMessage);
                }
                
                //Resolve default folder
                string defaultFolder = state.taskItem.folderDefault;
                // Windows variables are expanded before the expression test, so a variable can
                // expand into the _Expression prefix.
                ResolveWindowsVars(ref defaultFolder);
                if (defaultFolder.Trim().StartsWith("_Expression("))
                {
                    if (!state.ResolveParmComb(ref defaultFolder, out errorMessage))
                    {
                        return false;
                    }
                    ResolveWindowsVars(ref defaultFolder);

                    // Unlike the file path, the default folder has no suffix-after-')' form: the
                    // trimmed text minus its last character is always evaluated.
                    string expression = Strings.MidZ(defaultFolder, defaultFolder.IndexOf("(") + 1, defaultFolder.Length);
                    expression = Strings.MidZ(expression.Trim(), 0, expression.Trim().Length - 1);
                    defaultFolder = Strings.FormatObject(ExpressionEval(state, expression, state.actionItem.queryItem));
                    if (defaultFolder == null)
                    {
                        defaultFolder = "";
                    }


                }

                // With no configured default, the user's Personal folder is used. It falls back to
                // the temp folder when the restriction rejects it, when it does not exist, or when
                // looking it up throws.
                if (defaultFolder.Trim().Length == 0)
                {
                    try
                    {
                        defaultFolder = Environment.GetFolderPath(Environment.SpecialFolder.Personal);

                        if (!galrarix.Library.Files.FolderAccessAllowed(App.instance.idNo, defaultFolder, _restrictServerSideToFolder, true, false))
                        {
                            defaultFolder = TempFolderGet(true);
                        }

                        if (!Files.FolderExists(defaultFolder))
                        {
                            defaultFolder = TempFolderGet(true);
                        }


                    }
                    catch
                    {
                        defaultFolder = TempFolderGet(true);
                    }

                    // If even the fallback lies outside the restriction, the first listed trusted
                    // folder that exists replaces it. Blank entries are skipped, and if none
                    // exists the folder is left as it was.
                    if (_restrictServerSideToFolder.Length > 0 && !galrarix.Library.Files.FolderAccessAllowed(App.instance.idNo, defaultFolder, _restrictServerSideToFolder, true, false))
                    {
                        string[] trustedFolders = _restrictServerSideToFolder.Split('|');

                        for (int i = 0; i < trustedFolders.Length; i++)
                        {

                            if (trustedFolders[i].Trim().Length == 0)
                            {
                                continue;
                            }

                            if (galrarix.Library.Files.FolderExists(trustedFolders[i].Trim()))
                            {
                                defaultFolder = trustedFolders[i].Trim();
                                break;
                            }

                        }
                    }

                }
                else
                {

                    // A configured default folder gets its placeholders and Windows variables
                    // resolved, in that order.
                    if (!state.ResolveParmComb(ref defaultFolder, out errorMessage))
                    {
                        return false;
                    }

                    ResolveWindowsVars(ref defaultFolder);
                }

                //Ensure trailing backslash
                if (!defaultFolder.EndsWith(@"\"))
                {
                    defaultFolder += @"\";
                }


                // Placeholders in the path itself are resolved only now, after the default folder
                // is settled and before the path shape is inspected.
                if (!state.ResolveParmComb(ref filePath, out errorMessage))
                {
                    return false;
                }

                bool doVerifyPath = false;
                // Paths not starting with '\' or '%' are sorted by whether they carry a drive
                // colon or a "\\" anywhere in the string.
                if (!filePath.StartsWith(@"\") && !filePath.StartsWith("%"))
                {
                    // With neither, the path counts as relative. It is put under the default
                    // folder, and the folder is checked for existence later.
                    if (!filePath.Contains(":") && !filePath.Contains(@"\\"))
                    {
                        doVerifyPath = true;

                        // The characters are stripped from the relative part only, and its
                        // backslashes are kept. "out?.csv" with default "C:\Data\" becomes
                        // "C:\Data\out.csv".
                        filePath = defaultFolder + filePath
                        .Replace(":", "")
                        .Replace("|", "")
                        .Replace("<", "")
                        .Replace(">", "")
                        .Replace("*", "")
                        .Replace("?", "")
                        .Replace("\"", "")
                        ;
                        
                    }
                    else
                    {
                        //Groom out bad as filename with illegal chars
                        try
                        {
                            // For a path that is already rooted, only the file name after the last
                            // backslash is cleaned, so a drive colon survives. "C:\Data\a:b.txt"
                            // becomes "C:\Data\ab.txt".
                            if (!filePath.EndsWith(@"\"))
                            {
                                int posLastBackslash = filePath.LastIndexOf(@"\");
                                if (posLastBackslash > 0)
                                {
                                    string folder = Strings.MidZ(filePath, 0, posLastBackslash + 1);
                                    string file = Strings.MidZ(filePath, posLastBackslash + 1, 1000);
                                    file = file
                                        .Replace(":", "")
                                        .Replace("|", "")
                                        .Replace("<", "")
                                        .Replace(">", "")
                                        .Replace("*", "")
                                        .Replace("?", "");

                                    filePath = folder + file;

                                }
                                else
                                {
                                    // With no backslash at all, the whole string is cleaned,
                                    // including any colon.
                                    if (!filePath.Contains(@"\"))
                                    {
                                        filePath = filePath
                                       .Replace(":", "")
                                       .Replace("|", "")
                                       .Replace("<", "")
                                       .Replace(">", "")
                                       .Replace("*", "")
                                       .Replace("?", "")
                                       ;
                                    }
                                }
                            }
                        }
                        catch
                        {
                        }
                    }

                    
                }
                else
                {
                    // A "%"-prefixed or "\"-prefixed path without a drive colon or "\\" is treated
                    // like a bare name. The default folder is prepended, unless the path (resolved
                    // before, as Mono's drive-less paths are) already starts with it.
                    if (!filePath.Contains(":") && !filePath.Contains(@"\\") && !filePath.StartsWith(defaultFolder, StringComparison.OrdinalIgnoreCase))
                    {
                        // The default folder is prepended here as well. "\reports\x.txt" with
                        // default "C:\Data\" becomes "C:\Data\\reports\x.txt", and the doubled
                        // separator goes to the final grooming call.
                        doVerifyPath = true;

                        filePath = defaultFolder + filePath
                        .Replace(":", "")
                        .Replace("|", "")
                        .Replace("<", "")
                        .Replace(">", "")
                        .Replace("*", "")
                        .Replace("?", "")
                        ;
                    }
                    else
                    {

                        //Groom out bad as filename with illegal chars
                        try
                        {

                            // Matches a path with exactly one backslash, at its start, and no
                            // trailing backslash, such as "\x:y.txt". The default folder is put in
                            // front of it.
                            if ((filePath.StartsWith(@"\") && !filePath.EndsWith(@"\")) && filePath.LastIndexOf(@"\") == filePath.IndexOf(@"\"))
                            {

                                //Maybe missing drive
                                if (!defaultFolder.EndsWith(@"\"))
                                {
                                    defaultFolder += @"\";
                                }
                                filePath = defaultFolder + filePath;
                                doVerifyPath = true;

                            }
                            

                            // Only the file name after the last backslash is cleaned. The default
                            // folder is added again unless the path already begins with it.
                            if (!filePath.EndsWith(@"\"))
                            {
                                int posLastBackslash = filePath.LastIndexOf(@"\");
                                if (posLastBackslash > 0)
                                {
                                    string folder = Strings.MidZ(filePath, 0, posLastBackslash + 1);
                                    string file = Strings.MidZ(filePath, posLastBackslash + 1, 1000);
                                    file = file
                                        .Replace(":", "")
                                        .Replace("|", "")
                                        .Replace("<", "")
                                        .Replace(">", "")
                                        .Replace("*", "")
                                        .Replace("?", "")
                                        .Replace("\"", "");

                                    // defaultFolder always ends with a backslash at this point, so
                                    // the first branch is the one taken.
                                    if (defaultFolder.Length > 0)
                                    {
                                        if (filePath.StartsWith(defaultFolder, StringComparison.OrdinalIgnoreCase))
                                        {
                                            filePath = folder + file;
                                        }
                                        else
                                        {
                                            filePath = defaultFolder + folder + file;
                                        }

                                    }
                                    else
                                    {
                                        filePath = folder + file;
                                    }
                                }
                            }
                        }
                        catch
                        {
                        }

                    }

                }

                // The folder is checked only when this method itself prepended the default folder.
                // Absolute paths are not checked for existence here.
                if (doVerifyPath)
                {
                    if (!Files.FolderExists(defaultFolder))
                    {
                        // A folder under a user profile gets a message about service accounts that
                        // cannot reach private folders.
                        if (defaultFolder.ToLower().Contains(@":\users\"))
                        {
                            errorMessage = "The 'Default Folder' is not accessible or does not exist.  Do not use MyDocuments or account privite folder paths as they can not be accessed by the Service Account or other accounts " + defaultFolder;
                        }
                        else
                        {
                            errorMessage = "The 'Default Folder' does not exist or the current User Account/Windows Jalranex Service Account does not have access permissions to " + defaultFolder;
                        }
                        return false;
                    }
                }

                // The extension is added only when the whole path contains no '.'. A dot in a
                // folder name, as in "C:\my.dir\report", therefore stops ".csv" from being
                // appended.
                if (extension.Length > 0)
                {
                    if (!filePath.Contains("."))
                    {
                        if (!filePath.ToLower().EndsWith("." + extension.ToLower()))
                        {
                            filePath = filePath + "." + extension;
                        }
                    }
                }

                // Windows variables are expanded once more, for any variable text introduced by
                // the default folder or by cleaning.
                ResolveWindowsVars(ref filePath);

                // Every '/' becomes '_' here, so paths rooted at '/' must return before this step
                // to keep their separators.
                filePath = filePath.Replace("/", "_").Replace("<", "_").Replace(">", "_").Replace("?", "_").Replace("*", "_");
                filePath = Files.FilePathGroomDoubleSlash(filePath);

                return true;

            }
            catch (Exception ex)
            {
                errorMessage = ex.Message;
                return false;
            }

        }

        /// <summary>
        /// Sets filter operators and values on the query item in place. Values come first from the
        /// state's combined columns and then from the argument lines, so arguments override columns
        /// with the same name. Each matched argument also adds "&amp;flt&lt;name&gt;=&lt;value&gt;"
        /// to urlRestParams, URL-encoded.
        /// </summary>
        public bool ResolveQueryFilters(TaskExecuteState state, string arguments, galrarix.Query.Command.Item qi, out string urlRestParams, out string errorMessage)
        {

            errorMessage = "";
            urlRestParams = "";

            //Column name - Force to the state values specified
            foreach (galrarix.Query.Data.ColumnItem s in state.rsComb.column.items)
            {
                // Every filter whose name matches a column's unique code is updated, so duplicate
                // filter names all receive the same value.
                foreach (galrarix.Query.Command.FilterItem f in qi.filter.items)
                {
                    if (f.name.Equals(s.uniqueCode, StringComparison.OrdinalIgnoreCase))
                    {
                        //Always replace "{%" if found
                        string v = "{%" + s.uniqueCode + "}";
                        // The value is the column placeholder "{%code}" resolved against the
                        // current state.
                        if (!state.ResolveParmComb(ref v, out errorMessage))
                        {
                            return false;
                        }
                        f.op = galrarix.Query.Command.FilterOperator.Equal;
                        for (int j = 0; j < f.items.Count; j++)
                        {
                            f.items[j].value = v;
                        }
                        // The "<ALL>" value switches the filter off and leaves its values in
                        // place.
                        if (v.Trim().Equals("<ALL>"))
                        {
                            f.op = galrarix.Query.Command.FilterOperator.None;
                        }
                    }
                }
            }

            // Line endings are normalised to '\n' so each argument line can be split out one by
            // one.
            arguments = Strings.GroomCrLfForTextBox(arguments).Replace("\r\n", "\n");
            if (arguments.Trim().Length > 0)
            {
                foreach (string a in arguments.Split('\n'))
                {
                    string ra = a;


                    if (ra.Trim().Length == 0)
                    {
                        continue;
                    }

                    // A whole line written as an expression must evaluate to "name=value" text,
                    // and it is then parsed like a literal line.
                    if (ra.Trim().StartsWith("_Expression("))
                    {

                        string expression = Strings.MidZ(ra, ra.IndexOf("(") + 1, ra.Length);
                        expression = Strings.MidZ(expression.Trim(), 0, expression.Trim().Length - 1);
                        ra = Strings.FormatObject(ExpressionEval(state, expression, state.actionItem.queryItem));
                        
                    }

                    int equalPos = ra.IndexOf("=");
                    // A line whose first '=' is missing or at position 0 has no filter name and
                    // fails the whole call.
                    if (equalPos <= 0)
                    {
                        errorMessage = "Invalid format, missing = in Query Parameter near " + ra;
                        return false;
                    }
                    // The split uses the first '=' only, so the value may itself contain '='.
                    // "Code=A=B" sets filter Code to "A=B".
                    string variable = Strings.MidZ(ra, 0, equalPos);
                    string value = Strings.MidZ(ra, equalPos + 1, ra.Length);

                    
                    if (value.Trim().StartsWith("_Expression("))
                    {
                        string expression = Strings.MidZ(value, value.IndexOf("(") + 1, value.Length);
                        expression = Strings.MidZ(expression.Trim(), 0, expression.Trim().Length - 1);
                        value = Strings.FormatObject(ExpressionEval(state, expression, state.actionItem.queryItem));
                    }

                    bool found = false;
                    foreach (galrarix.Query.Command.FilterItem f in qi.filter.items)
                    {
                        if (f.name.Equals(variable, StringComparison.OrdinalIgnoreCase))
                        {

                            found = true;
                            f.op = galrarix.Query.Command.FilterOperator.Equal;
                            for (int j = 0; j < f.items.Count; j++)
                            {
                                f.items[j].value = value;
                            }
                            if (value.Trim().Equals("<ALL>"))
                            {
                                f.op = galrarix.Query.Command.FilterOperator.None;
                            }
                            // An empty value turns the filter off when it has one value, or when
                            // it has two values that are both empty.
                            if (value.Length == 0)
                            {
                                try
                                {
                                    if (f.items.Count == 1)
                                    {
                                        f.op = galrarix.Query.Command.FilterOperator.None;
                                    }
                                    else if (f.items.Count == 2 && f.items[0].value.Length == 0 && f.items[1].value.Length == 0)
                                    {
                                        f.op = galrarix.Query.Command.FilterOperator.None;
                                    }
                                }
                                catch { }
                            }

                            //Add as URL encoded params
                            urlRestParams += "&flt" + f.name + "=" + Strings.UrlEncode(value);

                        }
                        else
                        {
                            // A name ending in "_2" sets the filter's second value, the upper end
                            // of a range. "Amount=10" then "Amount_2=50" gives Between with 10 and
                            // 50 and adds "&fltAmount=10&fltAmount_2=50".
                            if ((f.name + "_2").Equals(variable, StringComparison.OrdinalIgnoreCase))
                            {

                                found = true;

                                // A single-value Equal filter gains a second value. A single-value
                                // filter with any other operator has its only value overwritten
                                // instead.
                                if (f.op != galrarix.Query.Command.FilterOperator.Between)
                                {
                                    if (f.items.Count == 1)
                                    {
                                        if (f.op == galrarix.Query.Command.FilterOperator.Equal)
                                        {
                                            f.items.Add(new galrarix.Query.Command.FilterValue(value));
                                        }
                                        else
                                        {
                                            f.items[0].value = value;
                                        }
                                    }
                                }

                                // Only filters with two or more values become Between, and every
                                // value after the first is set to the "_2" value.
                                for (int j = 1; j < f.items.Count; j++)
                                {
                                    f.op = galrarix.Query.Command.FilterOperator.Between;
                                    f.items[j].value = value;
                                }

                                // An operator found in the first value takes precedence over
                                // Between.
                                if (galrarix.Query.Library.Filter.GetOperator(f.items[0].value) != galrarix.Query.Command.FilterOperator.None)
                                {
                                    f.op = galrarix.Query.Library.Filter.GetOperator(f.items[0].value);
                                }

                                //Add as URL encoded params
                                urlRestParams += "&flt" + f.name + "_2=" + Strings.UrlEncode(value);

                            }
                        }
                    }

                    // A name matching no filter, either directly or through its "_2" form, fails
                    // the call, so unknown parameter names are reported rather than ignored.
                    if (!found)
                    {
                        errorMessage = "Query Parameters Filter Name not found " + variable;
                        return false;
                    }

                }

            }


            return true;
        }

        /// <summary>
        /// Resolves placeholders in the action's text fields in place, stopping at the first field
        /// that fails. Earlier fields stay resolved when a later one fails.
        /// </summary>
        public bool _ExecuteResolveTaskItem(TaskExecuteState state, out string errorMessage)
        {

            errorMessage = "";
            //Resolve, convert all placeholders to actual values


            if (state.actionItem.TypeEnum == TaskActionItem.Type.None)
            {
                //Special handling due to binary base64 file content
                if (!state.ResolveParmCombBase64(ref state.actionItem.arguments, out errorMessage))
                {
                    return false;
                }
            }

            if (!state.ResolveParmComb(ref state.actionItem.description, out errorMessage))
            {
                return false;
            }

            if (!state.ResolveParmComb(ref state.actionItem.targetCode, out errorMessage))
            {
                return false;
            }

            if (!state.ResolveParmComb(ref state.actionItem.media, out errorMessage))
            {
                return false;
            }

            if (!state.ResolveParmComb(ref state.actionItem.program, out errorMessage))
            {
                return false;
            }

            if (!state.ResolveParmComb(ref state.actionItem.arguments, out errorMessage))
            {
                return false;
            }

            // The conditional and onError fields are resolved with two extra flags that the other
            // fields do not get.
            if (!state.ResolveParmComb(ref state.actionItem.conditional, false, true, out errorMessage))
            {
                return false;
            }
            if (!state.ResolveParmComb(ref state.actionItem.onError, false, true, out errorMessage))
            {
                return false;
            }

            if (!state.ResolveParmComb(ref state.actionItem.other, out errorMessage))
            {
                return false;
            }

            foreach (TaskParametersItem parameter in state.actionItem.parameters.items)
            {
                // Encrypted parameter values are left untouched, and only plain parameters have
                // their placeholders resolved.
                if (!parameter.encrypt && !state.ResolveParmComb(ref parameter.value, out errorMessage))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Convenience overload that takes the user session from the execution state.
        /// </summary>
        public object ExpressionEval(TaskExecuteState state, string buffer, galrarix.Query.Command.Item qi)
        {
            return ExpressionEval(state.userSessionID, buffer, qi);
        }

        /// <summary>
        /// A null or empty expression returns null without calling the query gateway. Callers then
        /// format that null and fall back to an empty string.
        /// </summary>
        public object ExpressionEval(Guid userSessionID, string buffer, galrarix.Query.Command.Item qi)
        {
            if (buffer == null)
            {
                return null;
            }

            if (buffer.ToString().Length == 0)
            {
                return null;
            }

            // Evaluation runs under the given user session and this scheduler's service code, with
            // the query item passed for context.
            return _gateway.query.ExpressionExecute(userSessionID, _serviceCode, buffer, qi);
        }


    }


}
