/*
 * Command-line operations of Main: run a query and export its results, set company details, add or
 * change users, and import files. Each one sets App.ID, creates a fresh Gateway.Main in silent
 * mode, starts the server and logs on with either the given credentials or the current Windows or
 * Azure AD account. It then does its work through the shared _gateway and _userSessionID. Each
 * reports its outcome both as a bool and as Environment.ExitCode. A finally block always shuts the
 * gateway down, so every early return also releases it. Failures are written through CmdLineLog,
 * which logs them and echoes them to the console.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using System.Diagnostics;
using System.Windows.Forms;
using System.IO;

using galrarix.Types;
using galrarix.Gateway;
using galrarix.Windows;
using galrarix.Engine;

using System.Reflection;
using System.Text.RegularExpressions;
using galrarix.Library;
using System.ComponentModel;
using System.Drawing.Printing;
using System.Security.AccessControl;
using System.ServiceProcess;

namespace galrarix.Applications
{
    public partial class Main
    {
        /// <summary>
        /// Runs a query given either as a "publisher:" code or as a serialized query file, applies
        /// command-line filter overrides, and writes the result in the format chosen by
        /// outputFile's extension. Exit codes: 0 success; -1 bad publisher code or unreadable query
        /// file; -2 startup failure or malformed filter; -3 logon failure or unknown filter; -6
        /// query failure; -8 page render failure; -99 unexpected exception.
        /// </summary>
        public bool QueryExecute(string queryFile, string outputFile, string serviceCode, 
            List<string> filterList, string reportTitle, string userName, string password)
        {
            // Both paths are resolved before any use, so the logged report string shows the
            // resolved forms.
            outputFile = FileNameResolve(outputFile);
            queryFile = FileNameResolve(queryFile);

            // report serves as log context. The page-render branch overwrites it with the message
            // returned by viewer.Execute.
            string report = "queryFile:" + queryFile + " outputFile:" + outputFile;
            Query.Publish.Item publishRecord = null;

            try
            {
                Query.Command.Item queryItem = new Query.Command.Item();

                // The application id is set before the gateway is created, ahead of startup.
                App.ID = App.AppID.Process;
                // STARTUP - MAIN SERVICE
                _gateway = new Gateway.Main();
                _gateway.silentRunning = true;

                // A startup failure ends the run with exit code -2 before any logon is attempted.
                if (!_gateway.server.Startup(out string reason))
                {
                    CmdLineLog(LogLevel.Error, "QueryExecute", report + "\r\nStartup Failed");
                    Environment.ExitCode = -2;
                    return false;
                }

                // A non-blank user name means explicit credentials. Otherwise logon falls back to
                // the Windows or Azure AD identity of the process.
                if (userName.Trim().Length > 0)
                {   // looks like we have a cmdline user
                    if (!Logon(false, userName.Trim(), password))
                    {
                        CmdLineLog(LogLevel.Error, "QueryExecute", report + "\r\nLogon Failed");
                        Environment.ExitCode = -3;
                        return false;
                    }
                }
                else
                {   // try and logon with the windows or azure ad user
                    if (!Logon(false, true))
                    {
                        CmdLineLog(LogLevel.Error, "QueryExecute", report + "\r\nLogon Failed");
                        Environment.ExitCode = -3;
                        return false;
                    }
                }

                // is the query file a publish item ?
                if (queryFile.ToLower().Trim().StartsWith("publisher:"))
                {
                    // Takes the text after the first colon and splits it on the first dot. For
                    // example, "publisher:Sales.Monthly" gives category "Sales" and code
                    // "Monthly". Without a dot, or with a dot in position 0, the category is empty
                    // and the whole text is the code.
                    string publishUniqueCode = galrarix.Library.Strings.MidZ(queryFile.Trim(), queryFile.IndexOf(":") + 1, queryFile.Length).Trim();
                    string publishCategoryCode = "";
                    int posDot = publishUniqueCode.IndexOf(".");
                    if (posDot > 0)
                    {
                        publishCategoryCode = galrarix.Library.Strings.MidZ(publishUniqueCode, 0, posDot).Trim();
                        publishUniqueCode = galrarix.Library.Strings.MidZ(publishUniqueCode, posDot + 1, publishUniqueCode.Length).Trim();
                    }

                    // A found record also determines the later choice between page rendering and
                    // raw export, because publishRecord stays null on the query-file path.
                    if (!_gateway.query.PublishFind(_userSessionID, "", publishCategoryCode, publishUniqueCode, out publishRecord))
                    {
                        CmdLineLog(LogLevel.Error, "QueryExecute", report + "\r\nInvalid Publisher Code:" + publishCategoryCode + "." + publishUniqueCode);
                        Environment.ExitCode = -1;
                        return false;
                    }

                    // The query comes from the publish record, and the record's title is used only
                    // when no title was given on the command line.
                    queryItem = publishRecord.queryItem;
                    if (reportTitle.Length == 0)
                    {
                        reportTitle = publishRecord.title;
                    }
                } else
                {
                    // load query file into query item
                    try
                    {
                        // Any failure while reading or deserializing the query file ends the run
                        // with exit code -1.
                        queryItem = queryItem.SerializeFileRead(queryFile);
                    }
                    catch
                    {
                        CmdLineLog(LogLevel.Error, "QueryExecute", report + "\r\nCannot load query file:" + queryFile);
                        Environment.ExitCode = -1;
                        return false;
                    }
                }

                // do we need to override filter values from the cmdLine
                foreach (string filterVal in filterList)
                {
                    // Each override has the form code=value or code[n]=value. For example,
                    // "@Region[2]=North" has "@" removed, giving filterCode "Region[2]", then
                    // index 1 (n is 1-based), code "Region" and value "North". A missing "=", or
                    // one at position 0, ends the run with exit code -2.
                    string filterCode = filterVal;
                    string filterVal2 = "";
                    int filterItemNo = 0;
                    int filterPos = filterCode.IndexOf("=");
                    if (filterPos <= 0)
                    {
                        Environment.ExitCode = -2;
                        return false;
                    }

                    filterCode = galrarix.Library.Strings.MidZ(filterCode, 0, filterPos).Replace("@", "");
                    filterVal2 = galrarix.Library.Strings.MidZ(filterVal, filterPos + 1, filterVal.Length);

                    // handle filter code[1] for multiple filters
                    if (filterCode.EndsWith("]"))
                    {
                        filterPos = filterCode.IndexOf("[");
                        if (filterPos <= 0)
                        {
                            Environment.ExitCode = -2;
                            return false;
                        }

                        // The 1-based index becomes 0-based, and a value of 0 or less, including a
                        // non-numeric one, is clamped to the first item.
                        filterItemNo = galrarix.Library.Data.ValInt(galrarix.Library.Strings.MidZ(filterCode, filterPos + 1, filterCode.Length).Replace("]", "")) - 1;
                        filterCode = galrarix.Library.Strings.MidZ(filterCode, 0, filterPos).Trim();
                        if (filterItemNo < 0)
                        {
                            filterItemNo = 0;
                        }
                    }

                    bool filterFound = false;
                    // Filters are matched by name, ignoring case. An index past the end is clamped
                    // to the last item, so [5] on a two-item filter sets item 1. A matched filter
                    // with no items fails at the indexer and ends in the -99 handler.
                    foreach (Query.Command.FilterItem cmdFilter in queryItem.filter.items)
                    {
                        if (cmdFilter.name.Equals(filterCode, StringComparison.OrdinalIgnoreCase))
                        {
                            if (filterItemNo > (cmdFilter.items.Count - 1))
                            {
                                filterItemNo = cmdFilter.items.Count - 1;
                            }
                            cmdFilter.items[filterItemNo].value = filterVal2;
                            // A filter with no operator that receives a real value (non-empty and
                            // not "<ALL>") gets Equal when it has exactly one item. Multi-item
                            // filters keep None.
                            if (cmdFilter.op == Query.Command.FilterOperator.None)
                            {
                                if (!filterVal2.Equals("<ALL>") && filterVal2.Length > 0)
                                {
                                    if (cmdFilter.items.Count == 1)
                                    {
                                        cmdFilter.op = Query.Command.FilterOperator.Equal;
                                    }
                                    else
                                    {
                                        cmdFilter.op = Query.Command.FilterOperator.None;
                                    }
                                }
                            }
                            filterFound = true;
                            break;
                        }
                    }

                    // allow filter to be identified by codepath too 
                    if (!filterFound)
                    {
                        // When no name matches, the same override is tried against each filter's
                        // codePath, again ignoring case. The same clamping and operator rules
                        // apply.
                        foreach (Query.Command.FilterItem cmdFilter in queryItem.filter.items)
                        {
                            if (cmdFilter.codePath.Equals(filterCode,StringComparison.OrdinalIgnoreCase))
                            {
                                if (filterItemNo > (cmdFilter.items.Count - 1))
                                {
                                    filterItemNo = cmdFilter.items.Count - 1;
                                }
                                cmdFilter.items[filterItemNo].value = filterVal2;
                                if (cmdFilter.op == Query.Command.FilterOperator.None)
                                {
                                    if (!filterVal2.Equals("<ALL>") && filterVal2.Length > 0)
                                    {
                                        if (cmdFilter.items.Count == 1)
                                        {
                                            cmdFilter.op = Query.Command.FilterOperator.Equal;
                                        }
                                        else
                                        {
                                            cmdFilter.op = Query.Command.FilterOperator.None;
                                        }
                                    }
                                }
                                filterFound = true;
                                break;
                            }
                        }
                    }

                    // An override that matches neither a name nor a codePath ends the run with
                    // exit code -3.
                    if (!filterFound)
                    {
                        Environment.ExitCode = -3;
                        return false;
                    }
                }

                // always show the sql query text
                queryItem.debug = true;

                // for HTML output, calc totals or not ?
                if (outputFile.ToLower().EndsWith(".htm") || outputFile.ToLower().EndsWith(".html"))
                {
                    // HTML output always asks the query to calculate totals, creating the options
                    // object if the query has none.
                    if (queryItem.options == null)
                    {
                        queryItem.options = new Query.Command.Options();
                    }
                    queryItem.options.calcTotals = true;
                }

                // user is wanting some pdf,doc,docx,tiff or xls output so we assume that
                // the user is wanting to publish a page with PageDesign.xml+Page.Rdl
                if (outputFile.ToLower().EndsWith(".pdf") || outputFile.ToLower().EndsWith(".doc") || outputFile.ToLower().EndsWith(".docx") || outputFile.ToLower().EndsWith(".tiff")
                    || ((outputFile.ToLower().EndsWith(".xls") || outputFile.ToLower().EndsWith(".xlsx")) && publishRecord != null && publishRecord.pageDesigner.Active()))
                {
                    ///////////////////////
                    // PUBLISHED : pdf, doc, docx, tiff, design.active -> SharperAR LITE (page design + page rdl)
                    ///////////////////////
                    

                    // if a queryFile was passes instead of a publisher command, we create a file
                    // in the temp folder which has no access key to then export to pdf, doc, or tiff
                    if (publishRecord == null)
                    {
                        // For a plain query file, a temporary uncategorised publish record wraps
                        // the query so the page viewer can render it.
                        publishRecord = new Query.Publish.Item(Query.Publish.Category.None, "", "Temp", reportTitle, "");
                        publishRecord.queryItem = queryItem;
                    }

                    // The viewer receives a localization built from the server's languages along
                    // with the session and service. Its Execute call produces the page output that
                    // the conversions below use.
                    Windows.Localization localization = new Windows.Localization(_gateway.server.languages.LocalizationCreate());
                    Windows.PageReportViewer viewer = new Windows.PageReportViewer(_gateway, _userSessionID, serviceCode, localization);

                    // this should deal with running the sql and render the page

                    string exportFormat = "PDF";
                    // On failure, report holds the viewer's message, which is logged with the
                    // query file, and the run ends with exit code -8.
                    if (!viewer.Execute(publishRecord, exportFormat, true, out report))
                    {
                        CmdLineLog(LogLevel.Error, "QueryExecute", report + "\r\nfile:" + queryFile);
                        Environment.ExitCode = -8;
                        return false;
                    }

                    // lets convert the Render into other formats as required.............
                    AR.Library.Render render = new AR.Library.Render();

                    // we reset renderOptions as they passed to the rdlBuffer
                    render._optionPassword = publishRecord.pageDesigner.password;
                    // The page-designer settings are copied into Render before any conversion,
                    // because every converter reads these fields at export time.
                    render._optionAllowEdit = publishRecord.pageDesigner.allowEdit;
                    render._optionAllowPrint = publishRecord.pageDesigner.allowPrint;

                    render._optionAutoHeight = publishRecord.pageDesigner.autoHeight;
                    render._optionShowGrid = publishRecord.pageDesigner.showGrid;

                    render._optionUseXlsx = publishRecord.pageDesigner.useXlsx;
                    render._optionUseDocx = publishRecord.pageDesigner.useDocx;

                    render._optionMultipleSheets = publishRecord.pageDesigner.multipleSheets;
                    render._optionSheetName = publishRecord.pageDesigner.sheetName;

                    render._optionCompanyName = publishRecord.pageDesigner.companyName;
                    render._optionCompatibility = publishRecord.pageDesigner.compatibility;

                    render._optionWordFormat = publishRecord.pageDesigner.wordFormat;

                    // This RDLX text from the publish record's page-designer details is what every
                    // converter below parses.
                    string rdlBuffer = publishRecord.pageDesigner.details.rdlBuffer;
                    // The record's report title is used only when none was supplied and the
                    // record's table is set to show a title.
                    if (reportTitle.Length == 0 && publishRecord.table.showTitle)
                    {
                        reportTitle = publishRecord.titleReport;
                    }

                    if (outputFile.ToLower().EndsWith(".pdf"))
                    {
                        // The PDF gets the record's author and uses its description as the
                        // subject, with no keywords.
                        render.ConvertToPdfAsFile(rdlBuffer, reportTitle, publishRecord.author, publishRecord.description, "", outputFile);
                    } else if (outputFile.ToLower().EndsWith(".doc") || outputFile.ToLower().EndsWith(".docx"))
                    {
                        // The requested extension overrides the designer's useDocx. ".doc" sets
                        // false, so no rename to ".docx" happens, and ".docx" sets true.
                        render._optionUseDocx = !outputFile.ToLower().EndsWith(".doc");
                        render.ConvertToWordAsFile(rdlBuffer, reportTitle, publishRecord.author, outputFile);
                    }
                    else if (outputFile.ToLower().EndsWith(".xls") || outputFile.ToLower().EndsWith(".xlsx"))
                    {
                        // Likewise, ".xls" keeps the old binary export and ".xlsx" uses the page
                        // renderer, whatever the designer's useXlsx setting was.
                        render._optionUseXlsx = !outputFile.ToLower().EndsWith(".xls");
                        render.ConvertToExcelAsFile(rdlBuffer,reportTitle, publishRecord.author, publishRecord.pageDesigner.multipleSheets, outputFile);
                    }
                    else if (outputFile.ToLower().EndsWith(".tiff"))
                    {
                        render.ConvertToImageAsFile(rdlBuffer, outputFile);
                    }

                    // delete temp folder
                    try
                    {
                        // The viewer's subreport temp folder is removed after conversion, and any
                        // failure to delete it is ignored.
                        galrarix.Library.Files.FolderDelete(viewer._subReportTempDir, true);
                    }
                    catch { };

                    Environment.ExitCode = 0;
                    return true;
                }
                else
                {
                    ///////////////////////
                    // NON PUBLISHED : xml, xml2, htm, html, txt, text, text2, json, js, xlsx, xls
                    ///////////////////////

                    // get the raw data and process with cmdLine export options
                    if (_gateway.query.Execute(_userSessionID, queryItem, true, out Query.Data.Results dataSet))
                    {
                        // Raw export path: the query runs directly and the output format follows
                        // the extension.
                        if (outputFile.ToLower().EndsWith(".xml"))
                        {
                            // ".xml" writes the Transfer() form of the results, while ".xml2"
                            // serializes the results object as it is.
                            dataSet.Transfer().SerializeWriteFile(outputFile);
                        }
                        else if (outputFile.ToLower().EndsWith(".xml2"))
                        {
                            dataSet.SerializeWriteFile(outputFile);
                        }
                        else if (outputFile.ToLower().EndsWith(".htm") || outputFile.ToLower().EndsWith(".html"))
                        {
                            // A minimal HTML page is written by hand. The title is HTML-encoded in
                            // both the head and the body heading, and only appears when one is
                            // set.
                            using (System.IO.TextWriter tw = new System.IO.StreamWriter(outputFile))
                            {
                                tw.Write("<!DOCTYPE HTML PUBLIC \"-//W3C//DTD HTML 4.01//EN\" \"http://www.w3.org/TR/html4/loose.dtd\">\r\n");
                                tw.Write("<html>\r\n");
                                tw.Write("<head>\r\n");
                                tw.Write("<meta http-equiv=\"content-type\" content=\"text/html; charset=utf-8\" />\r\n");
                                tw.Write("<meta http-equiv=\"X-UA-Compatible\" content=\"IE=EmulateIE8\" />\r\n");

                                tw.Write("<meta name=\"author\" content=\"JalraNex\" />\r\n");
                                if (reportTitle.Length > 0)
                                {
                                    tw.Write("<title>" + galrarix.Library.Strings.HtmlEncode(reportTitle) + "</title>\r\n");
                                }
                                tw.WriteLine("<style type=\"text/css\">");
                                tw.WriteLine(".title {");
                                tw.WriteLine("color: black;");
                                tw.WriteLine("font-family: Arial;");
                                tw.WriteLine("font-weight: bold;");
                                tw.WriteLine("font-size: 1.2em;");
                                tw.WriteLine("text-align: center;");
                                tw.WriteLine("}");
                                tw.WriteLine("</style>");

                                tw.WriteLine("</head>");
                                tw.WriteLine("<body>");
                                if (reportTitle.Length > 0)
                                {
                                    tw.WriteLine("<p class='title'>" + galrarix.Library.Strings.HtmlEncode(reportTitle) + "</p>");
                                }
                                // The results table is rendered by ConvertDatasetToHtmlTableView
                                // with its second argument set to true.
                                tw.Write(galrarix.Query.Library.Render.ConvertDatasetToHtmlTableView(dataSet, true));
                                tw.WriteLine("</body>");
                                tw.WriteLine("</html>");
                                tw.Close();
                            }
                        }
                        else if (outputFile.ToLower().EndsWith(".txt") || outputFile.ToLower().EndsWith(".text"))
                        {
                            using (System.IO.TextWriter tw = new System.IO.StreamWriter(outputFile))
                            {
                                // Tab-separated values with "\n" line ends and double-quote
                                // quoting. The ".txt2" variant below differs only in the seventh
                                // argument.
                                tw.Write(galrarix.Query.Library.Render.ConvertDataSourceToText(dataSet, "\t", "\n", "\"", "", true, false, false, false, true));
                                tw.Close();
                            }
                        }
                        else if (outputFile.ToLower().EndsWith(".txt2") || outputFile.ToLower().EndsWith(".text2"))
                        {
                            using (System.IO.TextWriter tw = new System.IO.StreamWriter(outputFile))
                            {
                                tw.Write(galrarix.Query.Library.Render.ConvertDataSourceToText(dataSet, "\t", "\n", "\"", "", true, true, false, false, true));
                                tw.Close();
                            }
                        }
                        else if (outputFile.ToLower().EndsWith(".json") || outputFile.ToLower().EndsWith(".js"))
                        {
                            using (System.IO.TextWriter tw = new System.IO.StreamWriter(outputFile))
                            {
                                                                // (dataSet, compressFormat, columnCodeMode, ignoreBlanks, datetimeMode, removeTimeZeroFormat)
                                tw.Write(galrarix.Query.Library.Render.ConvertDataSourceToJson(dataSet, true, Query.Library.Render.ColumnCodeMode.UseCodes, false, "ISO8601", true));
                                tw.Close();
                            }
                        }
                        else if (outputFile.ToLower().EndsWith(".xls") || outputFile.ToLower().EndsWith(".xlsx"))
                        {
                            // The summary and details are empty. The unique code and author come
                            // from the publish record when one exists, which on this path means a
                            // publisher code whose page designer is inactive.
                            string reportSummary = "";
                            string reportDetails = "";

                            string reportUniqueCode = publishRecord != null ? publishRecord.codeUnique : "";
                            string reportAuthor = publishRecord != null ? publishRecord.author : "";
                            string urlBase = "";

                            // getTarget returns -1 or -99 when no matching service is found, and
                            // in that case the external REST URL base is left empty before UrlBase
                            // normalizes it.
                            int serviceNo = _gateway.getTarget(serviceCode);
                            if (serviceNo != -1 && serviceNo != -99)
                            {
                                urlBase = _gateway.coreRemote.items[serviceNo].externalRestUrl;
                            }
                            else
                            {
                                urlBase = "";
                            }
                            urlBase = galrarix.Query.Library.Publish.UrlBase(urlBase);
                            

                            galrarix.Query.Library.Render.ConvertDatasetToXlsx(dataSet, outputFile, false, reportUniqueCode, reportTitle, reportSummary, reportDetails, reportAuthor, true, urlBase, _userSessionID.ToString());
                        }
                        else if (outputFile.Length>0) {
                            // Any other non-empty extension gets comma-separated values with CRLF
                            // line ends. An empty outputFile writes nothing but still counts as
                            // success.
                            using (System.IO.TextWriter tw = new System.IO.StreamWriter(outputFile))
                            {
                                tw.Write(galrarix.Query.Library.Render.ConvertDataSourceToText(dataSet,",","\r\n","\"","",true,false,false,false,false,true));
                                tw.Close();
                            }
                        }

                        // The run is logged as information, with report as the context.
                        galrarix.Debug.Log.Information("QueryExecute\r\n" + report);
                        Environment.ExitCode = 0;
                        return true;
                    }

                    // Reached only when the raw query execution fails.
                    Environment.ExitCode = -6;
                    return false;
                }
            }
            catch (Exception ex)
            {
                // Any exception sets exit code -99 and logs its message with the report context.
                Environment.ExitCode = -99;
                CmdLineLog(LogLevel.Error, "QueryExecute", report + "\r\n" + ex.Message);
                return false;
            }
            finally
            {
                // Runs on every path, including early returns and exceptions, so the gateway
                // started above is always shut down.
                Shutdown();
            }
        }

        /// <summary>
        /// Short form that always logs at Error level with the default event id.
        /// </summary>
        public void CmdLineLog(string func, string message)
        {
            CmdLineLog(LogLevel.Error, func, message, 0);
        }

        public void CmdLineLog(LogLevel log, string func, string message)
        {
            CmdLineLog(log, func, message, 0);
        }

        /// <summary>
        /// Writes message to the application log and then to the console. An id of 0 is replaced by
        /// a fixed default. Error and Warning messages gain an "ERROR: " or "WARNING: " prefix
        /// unless they already start with that word, ignoring case; for example, "Logon Failed"
        /// becomes "ERROR: Logon Failed". Info is written as given, and any other level goes only
        /// to the console.
        /// </summary>
        public void CmdLineLog(LogLevel log, string func, string message, int id)
        {
            try
            {
                if (id == 0)
                {
                    id = 1618;
                }

                try
                {
                    if (log == LogLevel.Error)
                    {
                        if (!message.StartsWith("ERROR", StringComparison.OrdinalIgnoreCase))
                        {
                            message = "ERROR: " + message;
                        }
                        galrarix.Debug.Log.Error(func, message, id);
                    }
                    else if (log == LogLevel.Warning)
                    {
                        if (!message.StartsWith("WARNING", StringComparison.OrdinalIgnoreCase))
                        {
                            message = "WARNING: " + message;
                        }
                        galrarix.Debug.Log.Warning(func, message, id);
                    }
                    else if (log == LogLevel.Info)
                    {
                        galrarix.Debug.Log.Information(func, message, id);
                    }
                }
                catch
                {
                }

                // The console line is written even when logging failed, and it carries the
                // prefixed text.
                Console.WriteLine(message);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Starts the server, logs on as an administrator (first Logon argument true), and commits
        /// companyItem through siteSetup. Exit codes: -2 startup failure, -3 logon or commit
        /// failure, -99 exception, 0 success.
        /// </summary>
        public bool SiteSetupCompanySet(string serviceCode, string adminUserName, string adminPassword,
            Schema.Company.Item companyItem)
        {
            // This runs before the try block, so a null companyItem throws straight to the caller
            // without setting an exit code.
            string logSnippet = " Company Name: " + companyItem.companyName;
            string logFunc = "SiteSetupCompanySet";
            string reason = "";

            try
            {
                App.ID = App.AppID.SiteSetup;

                // STARTUP
                _gateway = new Gateway.Main();
                _gateway.silentRunning = true;

                if (!_gateway.server.Startup(out reason))
                {
                    CmdLineLog(LogLevel.Error, logFunc, "Service Startup Failed " + logSnippet);
                    Environment.ExitCode = -2;
                    return false;
                }

                if (adminUserName.Trim().Length > 0)
                {   // looks like we have a cmdline admin user
                    if (!Logon(true, adminUserName.Trim(), adminPassword))
                    {
                        CmdLineLog(LogLevel.Error, logFunc, "Admin Logon Failed: " + adminUserName + logSnippet);
                        Environment.ExitCode = -3;
                        return false;
                    }
                }
                else
                {   // try and logon with the windows or azure admin ad user
                    if (!Logon(true, true))
                    {
                        CmdLineLog(LogLevel.Error, logFunc, "AD account Admin Logon Failed " + logSnippet);
                        Environment.ExitCode = -3;
                        return false;
                    }
                }

                // update company item details
                if (!_gateway.server.siteSetup.CompanyDetailsSet(_userSessionID,serviceCode,companyItem))
                {
                    CmdLineLog(LogLevel.Error, logFunc, "Failed to commit company details " + logSnippet);
                    Environment.ExitCode = -3;
                    return false;
                }

                // Success is logged with the same default event id that CmdLineLog uses.
                galrarix.Debug.Log.Information(logFunc, "DONE: " + logSnippet,1618);
                Environment.ExitCode = 0;
                return true;
            }
            catch (Exception ex)
            {
                Environment.ExitCode = -99;
                CmdLineLog(LogLevel.Error, logFunc, "Runtime " + ex.Message + " " + logSnippet);
                return false;
            }
            finally
            {
                // Always runs, so the gateway is shut down silently after success, failure or
                // exception.
                ShutdownSilent();
            }
        }


        /// <summary>
        /// Adds, updates, deletes, enables or disables one user as an administrator. Any parameter
        /// equal to skipVal counts as not supplied and leaves the user's field unchanged. Exit
        /// codes: -1 bad input, -2 startup failure, -3 logon failure, -4 unknown service, -5 bad
        /// mode, group or type or a failed server call, -99 exception, 0 success.
        /// </summary>
        public bool SiteSetupUser(string serviceCode, string adminUserName, string adminPassword,
            string mode, string userName, string userPassword,
            string userDescription, string userEmail, string userType,
            string userIsAdmin, string userChangePwd, string user2FA, string userLanguage,
            string userGroup)
        {
            // This marker distinguishes a field that was not supplied from one deliberately set to
            // an empty string.
            string skipVal = "#!#";

            string logSnippet = " Mode: " + mode + " User: " + userName + " Group: " + userGroup;
            string logFunc = "SiteSetupUser";
            string reason = "";

            try
            {
                App.ID = App.AppID.SiteSetup;

                // Double spaces are collapsed in a single pass, so "a    b" (four spaces) becomes
                // "a  b", not "a b".
                userName = userName.Replace("  ", " ").Trim();
                if (userName.Length == 0)
                {
                    CmdLineLog(LogLevel.Error, logFunc, "Missing UserName parameter 'UserName:<username>'" + logSnippet);
                    Environment.ExitCode = -1;
                    return false;
                }
                // Length limits are checked before the server starts. The three-character skip
                // marker always passes them.
                if (userName.Length > 100)
                {
                    CmdLineLog(LogLevel.Error, logFunc, "User Name is too long (max 100)" + logSnippet);
                    Environment.ExitCode = -1;
                    return false;
                }
                if (userDescription.Length > 100)
                {
                    CmdLineLog(LogLevel.Error, logFunc, "User Description is too long (max 100)" + logSnippet);
                    Environment.ExitCode = -1;
                    return false;
                }
                if (userEmail.Length > 100)
                {
                    CmdLineLog(LogLevel.Error, logFunc, "User Email is too long (max 100)" + logSnippet);
                    Environment.ExitCode = -1;
                    return false;
                }
                if (userPassword.Length > 100)
                {
                    CmdLineLog(LogLevel.Error, logFunc, "User password is too long (max 100)" + logSnippet);
                    Environment.ExitCode = -1;
                    return false;
                }

                // check for [CurrentUser] special tag
                if (adminUserName.Equals("[CurrentUser]", StringComparison.OrdinalIgnoreCase))
                {
                    adminUserName = System.Environment.UserDomainName + "\\" + System.Environment.UserName;
                }
                if (userName.Equals("[CurrentUser]", StringComparison.OrdinalIgnoreCase))
                {
                    userName = System.Environment.UserDomainName + "\\" + System.Environment.UserName;
                }


                // STARTUP
                _gateway = new Gateway.Main();
                _gateway.silentRunning = true;

                if (!_gateway.server.Startup(out reason))
                {
                    CmdLineLog(LogLevel.Error, logFunc, "Service Startup Failed " + logSnippet);
                    Environment.ExitCode = -2;
                    return false;
                }

                if (adminUserName.Trim().Length > 0)
                {   // looks like we have a cmdline admin user
                    if (!Logon(true, adminUserName.Trim(), adminPassword))
                    {
                        CmdLineLog(LogLevel.Error, logFunc, "Admin Logon Failed: " + adminUserName + logSnippet);
                        Environment.ExitCode = -3;
                        return false;
                    }
                }
                else
                {   // try and logon with the windows or azure admin ad user
                    if (!Logon(true, true))
                    {
                        CmdLineLog(LogLevel.Error, logFunc, "AD account Admin Logon Failed " + logSnippet);
                        Environment.ExitCode = -3;
                        return false;
                    }
                }

                // Only -99 is treated as "service not found" here.
                int serviceNo = _gateway.getTarget(serviceCode, "System");
                if (serviceNo == -99)
                {
                    CmdLineLog(LogLevel.Error, logFunc, "Service not found" + logSnippet);
                    Environment.ExitCode = -4;
                    return false;
                }

                // The mode is matched by prefix, ignoring case. For example, "newuser" becomes
                // add, "Remove-All" becomes delete, and "enabled" becomes enable. Any other value
                // ends the run with exit code -5.
                if (mode.StartsWith("add", StringComparison.OrdinalIgnoreCase) || mode.StartsWith("new", StringComparison.OrdinalIgnoreCase))
                {
                    mode = "add";
                }
                else if (mode.StartsWith("delete", StringComparison.OrdinalIgnoreCase) || mode.StartsWith("remove", StringComparison.OrdinalIgnoreCase))
                {
                    mode = "delete";
                }
                else if (mode.StartsWith("update", StringComparison.OrdinalIgnoreCase))
                {
                    mode = "update";
                }
                else if (mode.StartsWith("enable", StringComparison.OrdinalIgnoreCase))
                {
                    mode = "enable";
                }
                else if (mode.StartsWith("disable", StringComparison.OrdinalIgnoreCase))
                {
                    mode = "disable";
                }
                else
                {
                    CmdLineLog(LogLevel.Error, logFunc, "Invalid mode valid values are add, delete, update, enable, disable " + logSnippet);
                    Environment.ExitCode = -5;
                    return false;
                }

                // load up user including an existing user if edit existing
                Types.User.Item userItem = null;
                // If the user list cannot be fetched, userItem stays null. add then proceeds,
                // while update, delete, enable and disable report that the user does not exist.
                if (_gateway.server.siteSetup.UserListGet(_userSessionID, serviceCode, out Types.User.List userList))
                {
                    if (!userList.FindCode(userName, out userItem))
                    {
                        userItem = null;
                    }
                }

                // load up group and also an existing group if not skipped
                Types.UserGroup.List userGroupList = null;
                Types.UserGroup.Item groupItem = null;
                // Group handling: the skip marker leaves the group unchanged. An empty name or
                // "<default>" that is not found means no group, and any other unknown name ends
                // the run with exit code -5. If the list itself cannot be fetched, groupItem stays
                // null.
                if (_gateway.server.userGroups.GetList(_userSessionID, serviceCode, out userGroupList))
                {
                    if (!userGroup.Equals(skipVal))
                    {
                        if (!userGroupList.FindCode(userGroup, out groupItem))
                        {
                            if (userGroup.Length == 0 || userGroup.Equals("<default>", StringComparison.OrdinalIgnoreCase))
                            {
                                groupItem = null;
                            }
                            else
                            {
                                CmdLineLog(LogLevel.Error, logFunc, "User Group " + userGroup + " does not exist" + logSnippet);
                                Environment.ExitCode = -5;
                                return false;
                            }
                        }
                    }
                }

                // ADD a new user having also checked if there is a group code in the command line !
                if (mode.Equals("add"))
                {
                    // add refuses a name that already exists instead of overwriting it.
                    if (userItem != null)
                    {
                        CmdLineLog(LogLevel.Error, logFunc, "User " + userName + " already exists" + logSnippet);
                        Environment.ExitCode = -5;
                        return false;
                    }

                    // A new user gets a fresh Guid as its ID and password complexity switched on.
                    // The group is set only when one was found.
                    userItem = new Types.User.Item(Guid.NewGuid(), userName, "", Guid.Empty, false);
                    if (groupItem != null)
                    {
                        userItem.groupID = groupItem.ID;
                    }
                    userItem.pwdDetails.complexity = true;

                    if (userDescription != skipVal)
                    {
                        userItem.description = userDescription;
                    }
                    if (userEmail != skipVal)
                    {
                        userItem.email = userEmail;
                    }
                    if (userLanguage != skipVal)
                    {
                        userItem.languageCode = userLanguage;
                    }
                    if (userPassword != skipVal)
                    {
                        // The stored password is computed from the user's ID string and the
                        // supplied password, so the ID must already be assigned.
                        userItem.pwdDetails.bufferRaw = Library.Data.EncryptTripleDES(userItem.ID.ToString(), userPassword);
                    }
                    if (user2FA != skipVal)
                    {
                        // The 2FA buffer is built from a fixed prefix and the supplied value.
                        userItem.twoFABuf = Library.Security2FA.Util.TwoFABufGet("SL_2FA_@", user2FA,"",false);
                    }
                    if (userChangePwd != skipVal)
                    {
                        userItem.pwdDetails.changeNextLogon = Library.Data.IsYes(userChangePwd);
                    }
                    if (userIsAdmin != skipVal)
                    {
                        userItem.adminRights = Library.Data.IsYes(userIsAdmin);
                    }
                    if (userType != skipVal)
                    {
                        // The type is matched by substring, in order. "ad" is tested first, so
                        // "azure ad" sets isMsAccount, not isAzureAdUser. A type without any known
                        // word ends the run with exit code -5, and "sync" sets isSyncUser, even
                        // alongside another type such as "ldap sync".
                        if (userType.ToLower().Contains("microsoft") || userType.ToLower().Contains("windows") || userType.ToLower().Contains("ad"))
                        {
                            userItem.isMsAccount = true;
                        }
                        else if (userType.ToLower().Contains("azure"))
                        {
                            userItem.isAzureAdUser = true;
                        }
                        else if (userType.ToLower().Contains("ldap"))
                        {
                            userItem.isLDapUser = true;
                        }
                        else if (!userType.ToLower().Contains("sync"))
                        {
                            CmdLineLog(LogLevel.Error, logFunc, "Invalid Type " + userType + " valid values are microsoft, azure, ldap and sync" + logSnippet);
                            Environment.ExitCode = -5;
                            return false;
                        }

                        if (userType.ToLower().Contains("sync"))
                        {
                           userItem.isSyncUser = true;
                        }
                    }

                    // A failed add call ends the run with exit code -5.
                    if (!_gateway.server.siteSetup.UserAdd(_userSessionID, serviceCode, userItem))
                    {
                        CmdLineLog(LogLevel.Error, logFunc, "Failed to add User " + userName + logSnippet);
                        Environment.ExitCode = -5;
                        return false;
                    }
                }

                // UPDATE
                if (mode.Equals("update"))
                {
                    // update, delete, enable and disable all need an existing user and otherwise
                    // end with exit code -5.
                    if (userItem == null)
                    {
                        CmdLineLog(LogLevel.Error, logFunc, "User " + userName + " does not exist" + logSnippet);
                        Environment.ExitCode = -5;
                        return false;
                    }

                    // As with add, a group is changed only when a matching group was found.
                    // Skipped or default groups leave it as it is.
                    if (groupItem != null)
                    {
                        userItem.groupID = groupItem.ID;
                    }
                    if (userDescription != skipVal)
                    {
                        userItem.description = userDescription;
                    }
                    if (userEmail != skipVal)
                    {
                        userItem.email = userEmail;
                    }
                    if (userLanguage != skipVal)
                    {
                        userItem.languageCode = userLanguage;
                    }
                    if (userPassword != skipVal)
                    {
                        userItem.pwdDetails.bufferRaw = Library.Data.EncryptTripleDES(userItem.ID.ToString(), userPassword);
                    }
                    if (user2FA != skipVal)
                    {
                        userItem.twoFABuf = Library.Security2FA.Util.TwoFABufGet("SL_2FA_@", user2FA,"",false);
                    }
                    if (userIsAdmin != skipVal)
                    {
                        userItem.adminRights = Library.Data.IsYes(userIsAdmin);
                    }
                    if (userChangePwd != skipVal)
                    {
                        userItem.pwdDetails.changeNextLogon = Library.Data.IsYes(userChangePwd);
                    }
                    if (userType != skipVal)
                    {
                        // All type flags, including isPowerUser, are cleared first so the supplied
                        // type fully replaces the old one. isPowerUser is not set back on by any
                        // type value here.
                        userItem.isSyncUser = false;
                        userItem.isPowerUser = false;
                        userItem.isAzureAdUser = false;
                        userItem.isMsAccount = false;
                        userItem.isLDapUser = false;

                        if (userType.ToLower().Contains("microsoft") || userType.ToLower().Contains("windows") || userType.ToLower().Contains("ad"))
                        {
                            userItem.isMsAccount = true;
                        }
                        else if (userType.ToLower().Contains("azure"))
                        {
                            userItem.isAzureAdUser = true;
                        }
                        else if (userType.ToLower().Contains("ldap"))
                        {
                            userItem.isLDapUser = true;
                        }
                        else if (!userType.ToLower().Contains("sync"))
                        {
                            CmdLineLog(LogLevel.Error, logFunc, "Invalid Type " + userType + " valid values are microsoft, azure, ldap and sync" + logSnippet);
                            Environment.ExitCode = -5;
                            return false;
                        }

                        if (userType.ToLower().Contains("sync"))
                        {
                            userItem.isSyncUser = true;
                        }
                    }

                    // The isSelf flag returned by UserSet is not checked for update, enable or
                    // disable.
                    if (!_gateway.server.siteSetup.UserSet(_userSessionID, serviceCode, userItem, out bool isSelf))
                    {
                        CmdLineLog(LogLevel.Error, logFunc, "Failed to update User " + userName + logSnippet);
                        Environment.ExitCode = -5;
                        return false;
                    }
                }

                // DELETE
                if (mode.Equals("delete"))
                {
                    if (userItem == null)
                    {
                        CmdLineLog(LogLevel.Error, logFunc, "User " + userName + " does not exist" + logSnippet);
                        Environment.ExitCode = -5;
                        return false;
                    }

                    // The isSelf check runs only after UserDelete returns success, so the error
                    // below reflects the flag that call reported.
                    if (!_gateway.server.siteSetup.UserDelete(_userSessionID, serviceCode, userItem.ID, out bool isSelf))
                    {
                        CmdLineLog(LogLevel.Error, logFunc, "Failed to delete User " + userName + logSnippet);
                        Environment.ExitCode = -5;
                        return false;
                    }

                    if (isSelf)
                    {
                        CmdLineLog(LogLevel.Error, logFunc, "Cannot delete User " + userName + " as it would mean no user would be able to access Site Setup" + logSnippet);
                        Environment.ExitCode = -5;
                        return false;
                    }
                }

                // DISABLE
                if (mode.Equals("disable"))
                {
                    if (userItem == null)
                    {
                        CmdLineLog(LogLevel.Error, logFunc, "User " + userName + " does not exist" + logSnippet);
                        Environment.ExitCode = -5;
                        return false;
                    }

                    // Disabling and enabling change only the disabled flag and save the whole user
                    // record through UserSet.
                    userItem.disabled = true;
                    if (!_gateway.server.siteSetup.UserSet(_userSessionID, serviceCode, userItem, out bool isSelf))
                    {
                        CmdLineLog(LogLevel.Error, logFunc, "Failed to disable User " + userName + logSnippet);
                        Environment.ExitCode = -5;
                        return false;
                    }
                }

                // ENABLE
                if (mode.Equals("enable"))
                {
                    if (userItem == null)
                    {
                        CmdLineLog(LogLevel.Error, logFunc, "User " + userName + " does not exist" + logSnippet);
                        Environment.ExitCode = -5;
                        return false;
                    }

                    userItem.disabled = false;
                    if (!_gateway.server.siteSetup.UserSet(_userSessionID, serviceCode, userItem, out bool isSelf))
                    {
                        CmdLineLog(LogLevel.Error, logFunc, "Failed to enable User " + userName + logSnippet);
                        Environment.ExitCode = -5;
                        return false;
                    }
                }

                // Reached only when the selected mode's steps all succeeded.
                galrarix.Debug.Log.Information(logFunc, "DONE: " + logSnippet, 1618);
                Environment.ExitCode = 0;
                return true;
            }
            catch (Exception ex)
            {
                Environment.ExitCode = -99;
                CmdLineLog(LogLevel.Error, logFunc, "Runtime " + ex.Message + " " + logSnippet);
                return false;
            }
            finally
            {
                ShutdownSilent();
            }
        }

        /// <summary>
        /// Imports a file, or every file inside a zip archive, through ImportFileSingle in compare
        /// or replace mode. replace requires an admin account. Exit codes: -1 missing file, -2
        /// startup failure, -3 logon failure, -4 unknown service, -5 bad mode or no admin rights,
        /// -99 exception, 0 success.
        /// </summary>
        public bool ImportFile(string inputFile,string serviceCode,string mode,
            string userName, string password)
        {
            string logSnippet = " File: " + inputFile + " / Mode: " + mode;
            string logFunc = "ImportFile";
            string reason = "";

            try
            {
                // The file name is resolved inside the try block, so a failure here is logged and
                // reported as -99.
                inputFile = FileNameResolve(inputFile);

                App.ID = App.AppID.SiteSetup;

                // The input checks run before the server starts, so a missing file fails fast with
                // exit code -1.
                if (inputFile.Length == 0)
                {
                    CmdLineLog(LogLevel.Error, logFunc, "Missing file parameter 'File:<filename>' " + logSnippet);
                    Environment.ExitCode = -1;
                    return false;
                }

                if (!System.IO.File.Exists(inputFile))
                {
                    CmdLineLog(LogLevel.Error, logFunc, "File does not exist " + logSnippet);
                    Environment.ExitCode = -1;
                    return false;
                }

                // STARTUP
                _gateway = new Gateway.Main();
                _gateway.silentRunning = true;

                if (!_gateway.server.Startup(out reason))
                {
                    CmdLineLog(LogLevel.Error, logFunc, "Service Startup Failed " + logSnippet);
                    Environment.ExitCode = -2;
                    return false;
                }

                if (userName.Trim().Length > 0)
                {   // looks like we have a cmdline user
                    if (!Logon(false, userName.Trim(), password))
                    {
                        CmdLineLog(LogLevel.Error, logFunc, "Logon Failed: " + userName + logSnippet);
                        Environment.ExitCode = -3;
                        return false;
                    }
                }
                else
                {   // try and logon with the windows or azure ad user
                    if (!Logon(false,true))
                    {
                        CmdLineLog(LogLevel.Error, logFunc, "AD account Logon Failed " + logSnippet);
                        Environment.ExitCode = -3;
                        return false;
                    }
                }

                int serviceNo = _gateway.getTarget(serviceCode, "System");
                if (serviceNo == -99)
                {
                    CmdLineLog(LogLevel.Error, logFunc, "Service not found" + logSnippet);
                    Environment.ExitCode = -4;
                    return false;
                }

                // The admin status is read once and passed to every ImportFileSingle call.
                bool isAdmin = _gateway.server.user.GetCurrentUserIsAdmin(_userSessionID);

                if (mode.StartsWith("replace", StringComparison.OrdinalIgnoreCase))
                {
                    // replace is checked against admin rights before any file is opened.
                    mode = "replace";
                    if (!isAdmin)
                    {
                        CmdLineLog(LogLevel.Error, logFunc, "mode replace requires an admin user account " + logSnippet);
                        Environment.ExitCode = -5;
                        return false;
                    }
                }
                else if (mode.StartsWith("compare", StringComparison.OrdinalIgnoreCase))
                {
                    mode = "compare";
                }
                else if (mode.Length == 0)
                {
                    // An empty mode defaults to compare, and a mode such as "Replace-All" is
                    // accepted as replace by its prefix.
                    mode = "compare";
                }
                else
                {
                    CmdLineLog(LogLevel.Error, logFunc, "Invalid mode valid values are compare or replace " + logSnippet);
                    Environment.ExitCode = -5;
                    return false;
                }

                if (inputFile.EndsWith(".zip", StringComparison.OrdinalIgnoreCase))
                {
                    // A zip is extracted into a new Guid-named folder under SL_Import in the
                    // instance's temp folder. Blank entries and ".meta" files are skipped.
                    string tempDir = Library.Files.TempFolderGet(App.instance.idNo, true, "") + "SL_Import\\" + Guid.NewGuid().ToString();
                    Library.Zip.DecompressFolder(inputFile, tempDir, "", true);
                    foreach (string entry in Library.Files.FolderGetFiles(tempDir, true))
                    {
                        if (entry.Trim().Length == 0)
                        {
                            continue;
                        }
                        if (entry.EndsWith(".meta", StringComparison.OrdinalIgnoreCase))
                        {
                            continue;
                        }

                        // The first failing entry stops the import and removes the extracted
                        // folder. This method sets no exit code on that path, and entries already
                        // imported stay imported.
                        if (!ImportFileSingle(logFunc,entry,serviceCode, mode, userName, password,isAdmin,true))
                        {
                            Library.Files.FolderDelete(tempDir, true);
                            return false;
                        }
                    }
                    // The extracted folder is removed after all entries succeed as well.
                    Library.Files.FolderDelete(tempDir, true);
                } else
                {
                    // Any file that is not a zip is imported on its own, with the final argument
                    // false.
                    if (!ImportFileSingle(logFunc,inputFile, serviceCode, mode, userName, password,isAdmin,false))
                    {
                        return false;
                    }
                }

                galrarix.Debug.Log.Information(logFunc, "DONE: " + logSnippet,1618);
                Environment.ExitCode = 0;
                return true;
            }
            catch (Exception ex)
            {
                Environment.ExitCode = -99;
                CmdLineLog(LogLevel.Error, logFunc, "Runtime " + ex.Message + " " + logSnippet);
                return false;
            }
            finally
            {
                // Always runs, so the gateway is shut down silently on every path.
                ShutdownSilent();
            }
        }
    }
}
