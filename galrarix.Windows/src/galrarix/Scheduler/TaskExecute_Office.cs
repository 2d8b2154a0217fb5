using System;
using galrarix.Library;
using galrarix.Types.Scheduler;

namespace galrarix.Scheduler
{
    public partial class TaskExecute
    {
        #region Excel and Word
        /// <summary>
        /// Opens the action's workbook in Excel through 006 Misc.ExcelExport (004 drives Excel late-bound), writes the
        /// cell values of its arguments ("[Sheet!]Address=Value", one a line), recalculates, runs the writebacks, keeps
        /// the chosen sheets and saves each file the media tags ask for ([PDF] [Excel] [CSV] [HTML]). The writebacks'
        /// answer (JSON) goes to the status file and/or the task parameter.
        /// </summary>
        public bool ExecuteExcel(TaskExecuteState state, out string errorMessage)
        {
            TaskParameters parameters = state.actionItem.parameters;
            string workbook = state.actionItem.targetCode.Trim();
            if (!ResolveFilePath(state, "xlsx", ref workbook, out errorMessage)) return false;
            string outputs;
            if (!_ExecuteOfficeOutputs(state, new[] { "[PDF]", "_ExcelSaveAsPDF", "pdf", "[Excel]", "_ExcelSaveAsExcel", "xlsx", "[CSV]", "_ExcelSaveAsCSV", "csv", "[HTML]", "_ExcelSaveAsHTML", "html" }, out outputs, out errorMessage)) return false;
            string values = state.actionItem.arguments;
            if (!state.ResolveParmComb(ref values, out errorMessage)) return false;
            // "" keeps every sheet, "ActiveSheet" the one active on opening, else the named ones; 004's "[_DELETE]"
            // deletes the others (or the hidden ones) instead of hiding them.
            string sheetName = parameters.FindValue("_ExcelSheetName", "");
            if (Data.IsYes(parameters.FindValue("_ExcelDeleteHiddenSheets", "N"))) sheetName += "[_DELETE]";
            bool addIn = Data.IsYes(parameters.FindValue("_ExcelRequiresSLAddin", "Y"));
            string writebacks = "";
            if (Data.IsYes(parameters.FindValue("_ExcelWritebackExecute", "N")))
            {
                writebacks = parameters.FindValue("_ExcelWritebackExecuteList", "").Trim();
                if (writebacks.Length == 0) writebacks = "<ALL>";
            }
            string result;
            // The add-in signs in as the user the task runs as.
            bool ok = Misc.ExcelExport(workbook, parameters.FindValue("_ExcelPwd", ""), outputs, sheetName, parameters.FindValue("_ExcelActiveSheetSet", ""),
                values.Replace("\r\n", "\n").Split('\n'), addIn ? _runAsUser : "", addIn ? _runAsPassword : "", Data.IsYes(parameters.FindValue("_ExcelRecalculate", "Y")),
                Data.IsYes(parameters.FindValue("_ExcelDetachJalranexFormulas", "N")), addIn, false, Data.IsYes(parameters.FindValue("_ExcelRunAsService", "N")),
                Data.IsYes(parameters.FindValue("_ExcelSaveFile", "N")), writebacks, out result);
            // A run with writebacks answers their JSON in place of "".
            if (!ok && result.TrimStart().StartsWith("{")) ok = true;
            if (writebacks.Length > 0)
            {
                string statusFile = parameters.FindValue("_ExcelWritebackFileStatus", "").Trim();
                if (statusFile.Length > 0 && !ResolveFilePath(state, "json", ref statusFile, out errorMessage)) return false;
                _ExecuteWritebackStatusWrite(state, statusFile, Data.IsYes(parameters.FindValue("_ExcelWritebackFileStatusAppend", "N")), parameters.FindValue("_ExcelWritebackStatusToTaskParam", "").Trim(), result);
            }
            errorMessage = ok ? "" : "Excel " + workbook + ": " + result;
            return ok;
        }

        /// <summary>
        /// Opens the action's document in Word through 006 Misc.WordExportWithStatusMessage (004 WordExport): each
        /// "bookmark=value" line of its arguments fills that bookmark, the fields are updated, and each file the media
        /// tags ask for ([PDF] [Word] [HTML]) is saved in the format of its extension.
        /// </summary>
        public bool ExecuteWord(TaskExecuteState state, out string errorMessage)
        {
            TaskParameters parameters = state.actionItem.parameters;
            string document = state.actionItem.targetCode.Trim();
            if (!ResolveFilePath(state, "docx", ref document, out errorMessage)) return false;
            string outputs;
            if (!_ExecuteOfficeOutputs(state, new[] { "[PDF]", "_WordSaveAsPDF", "pdf", "[Word]", "_WordSaveAsWord", "docx", "[HTML]", "_WordSaveAsHTML", "html" }, out outputs, out errorMessage)) return false;
            string bookmarks = state.actionItem.arguments;
            if (!state.ResolveParmComb(ref bookmarks, out errorMessage)) return false;
            string result = Misc.WordExportWithStatusMessage(document, parameters.FindValue("_WordPwd", ""), outputs, bookmarks.Replace("\r\n", "\n").Split('\n'),
                false, Data.IsYes(parameters.FindValue("_WordRunAsService", "N")), Data.IsYes(parameters.FindValue("_WordSaveFile", "N")));
            errorMessage = result.Length == 0 ? "" : "Word " + document + ": " + result;
            return result.Length == 0;
        }

        /// <summary>
        /// The files of the media tags the action has, tab-separated as 004 takes them; outputs holds a tag, the
        /// parameter of its file and the file's default extension for each.
        /// </summary>
        bool _ExecuteOfficeOutputs(TaskExecuteState state, string[] outputs, out string files, out string errorMessage)
        {
            errorMessage = "";
            files = "";
            for (int i = 0; i < outputs.Length; i += 3)
            {
                if (!state.actionItem.media.ToLower().Contains(outputs[i].ToLower())) continue;
                string file = state.actionItem.parameters.FindValue(outputs[i + 1], "");
                if (!ResolveFilePath(state, outputs[i + 2], ref file, out errorMessage)) return false;
                files += (files.Length > 0 ? "\t" : "") + file;
            }
            return true;
        }
        #endregion
    }
}
