using System;
using System.Collections.Generic;
using System.IO;
using galrarix.Library;
using galrarix.Types.Scheduler;

namespace galrarix.Scheduler
{
    public partial class TaskExecute
    {
        /// <summary>
        /// Merges the PDF files of the arguments (one a line, each with its optional [Page=a..b] and [Bookmark=x]
        /// tags) into the targetCode file with 004 PdfDocMerge, with the editor's title, subject, author, footer,
        /// password and protection. A listed file that does not exist is skipped.
        /// </summary>
        public bool ExecutePdfMerge(TaskExecuteState state, out string errorMessage)
        {
            string saveAs = state.actionItem.targetCode;
            if (!ResolveFilePath(state, "pdf", ref saveAs, out errorMessage)) return false;
            string fileList = state.actionItem.arguments;
            string title = state.actionItem.parameters.FindValue("_PdfMergeTitle", "");
            string subject = state.actionItem.parameters.FindValue("_PdfMergeSubject", "");
            string author = state.actionItem.parameters.FindValue("_PdfMergeAuthor", "");
            string footer = state.actionItem.parameters.FindValue("_PdfMergeFooter", "");
            if (!state.ResolveParmComb(ref fileList, out errorMessage)) return false;
            if (!state.ResolveParmComb(ref title, out errorMessage)) return false;
            if (!state.ResolveParmComb(ref subject, out errorMessage)) return false;
            if (!state.ResolveParmComb(ref author, out errorMessage)) return false;
            if (!state.ResolveParmComb(ref footer, out errorMessage)) return false;
            List<KeyValuePair<string, string>> files = new List<KeyValuePair<string, string>>();
            foreach (string line in fileList.Replace("\r\n", "\n").Split('\n'))
            {
                if (line.Trim().Length == 0) continue;
                // The path is resolved against the task's folder; its tags follow it as PdfDocMerge reads them.
                int tag = line.Length;
                foreach (string name in new string[] { "[Page=", "[Bookmark=" })
                    if (line.Contains(name)) tag = Math.Min(tag, line.IndexOf(name));
                string file = line.Substring(0, tag).Trim();
                if (!ResolveFilePath(state, "pdf", ref file, out errorMessage)) return false;
                files.Add(new KeyValuePair<string, string>("File", (file + " " + line.Substring(tag).Trim()).Trim()));
            }
            try
            {
                // PdfDocMerge loads PdfSharp.dll from the programs' folder.
                new galrarix.Eval.Library().PdfDocMerge(Path.GetDirectoryName(typeof(galrarix.Eval.Library).Assembly.Location), saveAs, footer, title, subject, author, "Jalranex",
                    state.actionItem.parameters.FindValue("_PdfMergeUserPwd", ""), "", Data.IsYes(state.actionItem.parameters.FindValue("_PdfMergeProtect", "N")), files);
            }
            catch (Exception ex)
            {
                errorMessage = "PDF Merge " + saveAs + ": " + (ex.InnerException ?? ex).Message;
                return false;
            }
            return true;
        }

        /// <summary>
        /// The query's [PDF] file: the query as a report with no page design (as /queryexecute makes one for a query
        /// file), with the report title, description and password; a .doc/.docx file name gives Word.
        /// </summary>
        bool _ExecuteQueryReportPage(TaskExecuteState state, galrarix.Query.Command.Item queryItem, string title, string description, out string errorMessage)
        {
            string file = state.actionItem.parameters.FindValue("_QueryPdfFile", "");
            if (!ResolveFilePath(state, "pdf", ref file, out errorMessage)) return false;
            galrarix.Query.Publish.Item publishItem = new galrarix.Query.Publish.Item(galrarix.Query.Publish.Category.None, "", "Temp", title, "") { queryItem = queryItem, author = state.taskItem.author };
            return _ExecuteReportPage(state, publishItem, file, title, description, _ExecuteReportPassword(state, "_QueryReportPwd", "QUERY_REPORT_PWD_KEY_PLACEHOLDER"), "",
                Data.IsYes(state.actionItem.parameters.FindValue("_QueryPdfAppendMode", "False")), out errorMessage);
        }

        /// <summary>
        /// The publisher's [PDF], [Word] and [Excel] files of the published report, run with the action's filter
        /// arguments: through the page-report renderer, but Excel of a report without a page design as the query's
        /// workbook (Render.ConvertDatasetToXlsx) with its sheet name and append mode, as /queryexecute chooses.
        /// </summary>
        bool _ExecutePublisherDocuments(TaskExecuteState state, string reportCode, string args, string media, out string errorMessage)
        {
            errorMessage = "";
            if (!media.Contains("[pdf]") && !media.Contains("[word]") && !media.Contains("[excel]")) return true;
            galrarix.Query.Publish.Item publishItem;
            if (!_gateway.query.PublishFind(state.userSessionID, _serviceCode, galrarix.Query.Library.Publish.GetGroup(reportCode), galrarix.Query.Library.Publish.GetCode(reportCode), out publishItem) || publishItem.queryItem == null)
            {
                errorMessage = "Publisher " + reportCode + ": report not found";
                return false;
            }
            galrarix.Query.Command.Item queryItem = publishItem.queryItem;
            if (!ResolveQueryFilters(state, args, queryItem, out _, out errorMessage)) return false;
            galrarix.Query.Data.Results results;
            if (!_gateway.query.Validate(state.userSessionID, ref queryItem) || !_gateway.query.Execute(state.userSessionID, queryItem, true, out results))
            {
                errorMessage = "Publisher " + reportCode + ": query error " + (queryItem.status != null ? queryItem.status.message : "");
                return false;
            }
            publishItem.queryItem = queryItem;
            string title = publishItem.table.showTitle ? publishItem.titleReport : "";
            string password = _ExecuteReportPassword(state, "_PublisherSaveAsPwd", "PUBLISHER_SAVE_AS_PWD_KEY_PLACEHOLDER");
            string sheetName = state.actionItem.parameters.FindValue("_PublisherSaveAsExcelSheetName", "");
            string[,] outputs = { { "[pdf]", "_PublisherSaveAsPDF", "pdf", "_PublisherSaveAsPDFAppend" }, { "[word]", "_PublisherSaveAsWord", "docx", "" }, { "[excel]", "_PublisherSaveAsExcel", "xlsx", "_PublisherSaveAsExcelAppend" } };
            for (int i = 0; i < outputs.GetLength(0); i++)
            {
                if (!media.Contains(outputs[i, 0])) continue;
                string file = state.actionItem.parameters.FindValue(outputs[i, 1], "");
                if (!ResolveFilePath(state, outputs[i, 2], ref file, out errorMessage)) return false;
                bool append = outputs[i, 3].Length > 0 && Data.IsYes(state.actionItem.parameters.FindValue(outputs[i, 3], "False"));
                if (i == 2 && !publishItem.pageDesigner.Active())
                {
                    if (!galrarix.Query.Library.Render.ConvertDatasetToXlsx(results, file, append, sheetName, title, publishItem.description, password, publishItem.author, true, _GetBaseURL(), state.userSessionID.ToString()))
                    {
                        errorMessage = "Publisher " + reportCode + " could not be saved as " + file;
                        return false;
                    }
                }
                else if (!_ExecuteReportPage(state, publishItem, file, title, publishItem.description, password, sheetName, append, out errorMessage))
                {
                    errorMessage = "Publisher " + reportCode + ": " + errorMessage;
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Writes the report to the file as /queryexecute writes .pdf, .doc(x) and .xls(x) (009 Main.QueryAndSetup.cs): the report's
        /// page (its page design, or a new page over its query) rendered by 008 Render by the file's extension, with
        /// the page design's options and the given password (else the design's). Append on a PDF merges the new pages
        /// after those of the existing file (PdfDocMerge) where both are PDFs; otherwise the new file replaces it.
        /// </summary>
        bool _ExecuteReportPage(TaskExecuteState state, galrarix.Query.Publish.Item publishItem, string file, string title, string description, string password, string sheetName, bool append, out string errorMessage)
        {
            errorMessage = "";
            galrarix.Windows.PageReportViewer viewer = new galrarix.Windows.PageReportViewer(_gateway, state.userSessionID, _serviceCode, _localization);
            string extension = Path.GetExtension(file).ToLower();
            string target = append && extension == ".pdf" && File.Exists(file) ? Path.Combine(TempFolderGet(true), Guid.NewGuid().ToString("N") + ".pdf") : file;
            try
            {
                string rdlBuffer;
                if (!viewer.Execute(publishItem, "PDF", true, out rdlBuffer))
                {
                    errorMessage = rdlBuffer;
                    return false;
                }
                galrarix.AR.Library.Render render = new galrarix.AR.Library.Render();
                render._optionPassword = password.Length > 0 ? password : publishItem.pageDesigner.password;
                render._optionAllowEdit = publishItem.pageDesigner.allowEdit;
                render._optionAllowPrint = publishItem.pageDesigner.allowPrint;
                render._optionAutoHeight = publishItem.pageDesigner.autoHeight;
                render._optionShowGrid = publishItem.pageDesigner.showGrid;
                render._optionMultipleSheets = publishItem.pageDesigner.multipleSheets;
                render._optionSheetName = sheetName.Length > 0 ? sheetName : publishItem.pageDesigner.sheetName;
                render._optionCompanyName = publishItem.pageDesigner.companyName;
                render._optionCompatibility = publishItem.pageDesigner.compatibility;
                render._optionWordFormat = publishItem.pageDesigner.wordFormat;
                if (extension == ".doc" || extension == ".docx")
                {
                    render._optionUseDocx = extension == ".docx";
                    render.ConvertToWordAsFile(rdlBuffer, title, publishItem.author, target);
                }
                else if (extension == ".xls" || extension == ".xlsx")
                {
                    render._optionUseXlsx = extension == ".xlsx";
                    render.ConvertToExcelAsFile(rdlBuffer, title, publishItem.author, publishItem.pageDesigner.multipleSheets, target);
                }
                else
                    render.ConvertToPdfAsFile(rdlBuffer, title, publishItem.author, description, "", target);
                if (target != file)
                {
                    if (_PdfIs(file) && _PdfIs(target))
                        new galrarix.Eval.Library().PdfDocMerge(Path.GetDirectoryName(typeof(galrarix.Eval.Library).Assembly.Location), file, "", title, description, publishItem.author, "Jalranex", render._optionPassword, "", false,
                            new List<KeyValuePair<string, string>> { new KeyValuePair<string, string>("File", file), new KeyValuePair<string, string>("File", target) });
                    else
                        File.Copy(target, file, true);
                }
            }
            catch (Exception ex)
            {
                errorMessage = file + ": " + (ex.InnerException ?? ex).Message;
                return false;
            }
            finally
            {
                if (target != file && File.Exists(target)) File.Delete(target);
                if (viewer._subReportTempDir.Length > 0) Files.FolderDelete(viewer._subReportTempDir, true);
                viewer.Dispose();
            }
            return true;
        }

        /// The report password the editor stores encrypted (ScheduleTask_Edit) under the same key.
        string _ExecuteReportPassword(TaskExecuteState state, string name, string key)
        {
            string password = state.actionItem.parameters.FindValue(name, "");
            return password.Length > 0 ? Data.DecryptTripleDES(key, password) : "";
        }

        static bool _PdfIs(string file)
        {
            byte[] head = new byte[5];
            using (FileStream stream = File.OpenRead(file))
                return stream.Read(head, 0, 5) == 5 && System.Text.Encoding.ASCII.GetString(head) == "%PDF-";
        }
    }
}
