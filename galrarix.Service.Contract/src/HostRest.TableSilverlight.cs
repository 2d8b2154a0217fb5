/*
 * Renders a published query as an HTML page that hosts a Silverlight table control. Once the query
 * resolves and the access checks pass, the request may be handed to a media-type override or a
 * split-page output. Otherwise the ReportTableSilverlight.htm template is loaded and its
 * placeholders are filled in turn: titles, refresh rate, licence message, resize script, colours,
 * size and margins, XAP location and runtime version. Most settings reach the control through one
 * comma-separated initParams string of Name=Value pairs. It is built from table settings, export
 * and drill URLs and localized captions, then written into {_initParams}, and the page goes back
 * as a stream.
 */
using System;
using System.IO;
using System.ServiceModel;
using System.ServiceModel.Web;
using galrarix.Library;
using galrarix.Query.Command;
using galrarix.Query.Command.Objects;
using galrarix.Query.Library;
using galrarix.Query.Publish;

namespace galrarix.Service.Contract
{
    public partial class HostRest
    {
        /// <summary>
        /// Any exception thrown while the page is being built is caught at the end and turned into
        /// an error page that carries the exception message.
        /// </summary>
        public Stream TableSilverlight()
        {
            // Holds the parsed request. QueryDetailsGet fills it, and every later step reads the
            // publish item, base URL, drill id and post collection from it.
            RestQueryDetails restQueryDetails = new RestQueryDetails(_sessionList);
            try
            {
                WebOperationContext.Current.OutgoingResponse.ContentType = "text/html";

                //get query details
                switch (Library.QueryDetailsGet(_core, restQueryDetails, true, true))
                {
                    // Each status other than Ok returns a page of its own. The access-code prompt
                    // gets true as its second argument only in the two-factor case.
                    case Library.QueryDetailsStatus.InvalidQuery:
                        return MessageError(restQueryDetails.errorMessage, "", false);
                    case Library.QueryDetailsStatus.SignInRequired:
                        return UserSessionCheck(_core, restQueryDetails.baseURL, restQueryDetails.security);
                    case Library.QueryDetailsStatus.AccessCodeRequired:
                        return _UserAccessCode(restQueryDetails.languageCode, false, restQueryDetails.publishItem.title);
                    case Library.QueryDetailsStatus.TwoFactorCodeRequired:
                        return _UserAccessCode(restQueryDetails.languageCode, true, restQueryDetails.publishItem.title);
                    // Any status not matched by a case above gets an error page built from the
                    // request's error message.
                    default:
                        return MessageError(restQueryDetails.errorMessage, "");
                    case Library.QueryDetailsStatus.Ok:
                        // If the request carries a media-type override for tablesilverlight, the
                        // override stream replaces this whole page.
                        if (Library.FilterMediaTypeOverridePresentGet(restQueryDetails, "tablesilverlight"))
                        {
                            return _ReportMediaTypeOverrideSteam(restQueryDetails, "tablesilverlight");
                        }

                        //check if need to split out to pages ... 
                        //v4- split wizard current does not require selection of lookupfilter, so splitBasedOnLookup not required, but can be used as option
                        string filterNameSplit = Library.UrlParamValueGet("fltSplit", restQueryDetails.postCollection, "", true);
                        // The split filter name comes from the fltSplit request parameter. After
                        // grooming, an empty value falls back to the layout's splitOnFilterName.
                        Library.SplitNameGroom(ref filterNameSplit);
                        if (filterNameSplit.Length == 0) { filterNameSplit = restQueryDetails.publishItem.layout.splitOnFilterName; }
                        // Splitting is tried only when all three hold: a split name exists, the
                        // base URL does not already contain &splitMn=1, and the request is not a
                        // drill. When TableSplit reports true its stream is returned; otherwise
                        // rendering goes on as a single table.
                        if (filterNameSplit.Length > 0 && !restQueryDetails.baseURL.Contains("&splitMn=1") && restQueryDetails.drillId.Length == 0)
                        {
                            Stream outputSplit;
                            if (TableSplit(restQueryDetails, filterNameSplit, "table", restQueryDetails.publishItem.layout.splitBasedOnLookup, out outputSplit)) { return outputSplit; }
                        }

                        //set
                        string output = Library.ResourceGetText("ReportTableSilverlight.htm");
                        // Tags and titles are set before ReportTitle runs. ReportTitle fills the
                        // title parts of the template and also hands back reportTitle,
                        // reportHeader and reportDescription, which are reused later as initParams
                        // entries.
                        _ReportTagsTitlesSet(restQueryDetails);
                        output = Library.ReportTitle(_core, restQueryDetails, output, OutputType.Table, false, out string reportTitle, out string reportHeader, out string reportDescription, true);
                        Library.ResolveIncludeFileTags(ref output, _core);

                        //set any meta refresh settings
                        output = RefreshPageRateSet(restQueryDetails, output, restQueryDetails.publishItem.table.refreshSeconds);

                        //license message
                        galrarix.Query.Command.Item item = restQueryDetails.publishItem.queryItem;
                        // A licence message is set only when all of these hold: the query item's
                        // details are MainDetails, the product is not null and not a system
                        // product, and its licence is invalid, expired or limited.
                        if (item.details is MainDetails)
                        {
                            MainDetails mainDetails = item.details as MainDetails;
                            if (mainDetails.product != null && !mainDetails.product.IsSystem())
                            {
                                if (!mainDetails.product.licence.isValid || mainDetails.product.licence.isExpired || mainDetails.product.licence.isLimited)
                                {
                                    Library.LicenseMessageSet(ref output, mainDetails.product.licence.message);
                                }
                            }
                        }
                        // Removes any {_licenseMessage} tag still left after the block above, so a
                        // page without a licence message shows no placeholder text.
                        output = output.Replace("{_licenseMessage}", "");

                        // NOTE: replacing the script here instead of in the HTML, because the
                        // scrollto() function was not found when inlining the script, even after using
                        // declare "var scrollto = function" -> "window.scrollto = function"
                        string childJs = Library.ResourceGetText("iFrameResizeChild.js");
                        output = output.Replace("/*_ResizeLogic*/", childJs);

                        // Both colours start empty and are filled through the out parameters of
                        // ColoursGet.
                        string backColor = "";
                        string forecolor = "";

                        //settings
                        Library.ColoursGet(restQueryDetails, restQueryDetails.publishItem.table.backcolor.ToString(), out backColor, out forecolor);
                        if (backColor.Length == 0) { backColor = "transparent"; }
                        output = output.Replace("/*_bodyBackgroundColor*/", "background-color:" + backColor + ";");
                        if (forecolor.Length > 0) { output = output.Replace("/*_bodyForeColor*/", "color:" + forecolor + ";"); }

                        // A height above zero is written in pixels, so 400 becomes 400px. Zero or
                        // less gives 100%. The width below follows the same rule.
                        if (restQueryDetails.publishItem.silverLight.height > 0) output = output.Replace("/*_tableHeight*/", restQueryDetails.publishItem.silverLight.height.ToString() + "px");
                        else output = output.Replace("/*_tableHeight*/", "100%");

                        if (restQueryDetails.publishItem.silverLight.width > 0) output = output.Replace("/*_tableWidth*/", restQueryDetails.publishItem.silverLight.width.ToString() + "px");
                        else output = output.Replace("/*_tableWidth*/", "100%");

                        // zeroWidthString is the margin for the side away from the alignment and
                        // for any side still unset: 5px normally, 0px when the table removes
                        // padding.
                        string zeroWidthString = "5px";
                        if (restQueryDetails.publishItem.table.removePadding) zeroWidthString = "0px";

                        //override margins if filter media  - force to 0, at all cost                        
                        if (restQueryDetails.publishItem.report.DefaultTypeIsFilterPane()) { restQueryDetails.publishItem.table.marginWidth = 0; }

                        // The configured margin goes on the side opposite the alignment. Left puts
                        // it on the right with zeroWidthString on the left, Right does the
                        // reverse, and Center puts it on both sides. Center and Right also swap
                        // the SilverLightObjectLeft class for their own. A negative marginWidth
                        // skips these replacements. With a filter-pane default type, marginWidth
                        // has just been forced to 0 on the publish item itself, so Left gives a
                        // right margin of 0px and a left one of 5px.
                        switch (restQueryDetails.publishItem.table.alignContent)
                        {
                            case FormatText.Alignment.Left:
                                if (restQueryDetails.publishItem.table.marginWidth >= 0)
                                {
                                    output = output.Replace("/*_marginBodyRight*/", restQueryDetails.publishItem.table.marginWidth.ToString() + "px");
                                    output = output.Replace("/*_marginBodyLeft*/", zeroWidthString);
                                }
                                break;
                            case FormatText.Alignment.Center:
                                output = output.Replace("\"SilverLightObjectLeft\"", "\"SilverLightObjectCenter\"");
                                if (restQueryDetails.publishItem.table.marginWidth >= 0)
                                {
                                    output = output.Replace("/*_marginBodyLeft*/", restQueryDetails.publishItem.table.marginWidth.ToString() + "px");
                                    output = output.Replace("/*_marginBodyRight*/", restQueryDetails.publishItem.table.marginWidth.ToString() + "px");
                                }
                                break;
                            case FormatText.Alignment.Right:
                                output = output.Replace("\"SilverLightObjectLeft\"", "\"SilverLightObjectRight\"");
                                if (restQueryDetails.publishItem.table.marginWidth >= 0)
                                {
                                    output = output.Replace("/*_marginBodyLeft*/", restQueryDetails.publishItem.table.marginWidth.ToString() + "px");
                                    output = output.Replace("/*_marginBodyRight*/", zeroWidthString);
                                }
                                break;
                        }
                        //default
                        output = output.Replace("/*_marginBodyLeft*/", zeroWidthString);
                        // Together with the line above, this fills only the margin tags still
                        // present, that is, when no alignment case matched or marginWidth was
                        // negative. String.Replace does nothing once a tag is gone.
                        output = output.Replace("/*_marginBodyRight*/", zeroWidthString);

                        //table
                        if (restQueryDetails.publishItem.table.marginWidth >= 0) output = output.Replace("/*_tableMarginWidth*/", restQueryDetails.publishItem.table.marginWidth.ToString() + "px");
                        else output = output.Replace("/*_tableMarginWidth*/", "0px");

                        //silverlight...
                        if (restQueryDetails.publishItem.silverLight.buffer != null)
                        {
                            //Write out xap file
                            string xapDir = Path.GetTempPath() + "JalraNex\\";
                            // A publish item that carries its own XAP bytes has them written to a
                            // folder under the system temp path. The folder is created if needed
                            // before anything is written to it.
                            galrarix.Library.Files.FolderEnsureExists(xapDir);
                            // The file name is codeUnique with dots turned into underscores, so
                            // a.b becomes a_b.xap.
                            string xapFile = restQueryDetails.publishItem.codeUnique.Replace(".", "_") + ".xap";
                            bool xapUpdate = true;

                            //Test if file modified is still that of publish item version
                            if (File.Exists(xapDir + xapFile))
                            {
                                // The file's last access time serves as a version stamp. It is
                                // compared with the publish item's lastModified to the second, and
                                // a match skips the rewrite.
                                DateTime filedatetime = File.GetLastAccessTime(xapDir + xapFile);
                                if (string.Format("{0:yyyy/MM/dd HH:mm:ss}", filedatetime).Equals(string.Format("{0:yyyy/MM/dd HH:mm:ss}", restQueryDetails.publishItem.version.lastModified))) xapUpdate = false;
                            }

                            if (xapUpdate)
                            {
                                try
                                {
                                    // After a write, the access time is set to lastModified so
                                    // that the next request for the same version finds a match. A
                                    // failure in either step is caught and ignored, and the page
                                    // still refers to the file.
                                    File.WriteAllBytes(xapDir + xapFile, restQueryDetails.publishItem.silverLight.buffer);
                                    File.SetLastAccessTime(xapDir + xapFile, restQueryDetails.publishItem.version.lastModified);
                                }
                                catch { }
                            }

                            // The page refers to the written file by the _workingDir prefix and
                            // the file name, not by its physical path.
                            output = output.Replace("{_SilverLightFileXAP}", EncUrl("_workingDir\\" + xapFile));
                        }
                        else
                        {
                            // Without custom bytes, a stock XAP under _resourceDir is used;
                            // writeback mode picks the writeback grid package instead.
                            string xapFile = "_resourceDir\\Silverlight\\galrarix.TableSilverLight.xap";
                            if (restQueryDetails.isWriteBackMode) { xapFile = "_resourceDir\\Silverlight\\galrarix.WritebackGridSilverLight.xap"; }

                            output = output.Replace("{_SilverLightFileXAP}", EncUrl(xapFile));
                        }

                        // The minRuntimeVersion object parameter is written only when a base
                        // version is set. Otherwise the tag is simply removed.
                        if (restQueryDetails.publishItem.silverLight.baseVersion.Length > 0)
                        {
                            output = output.Replace("{_minVersion}", "<param name=\"minRuntimeVersion\" value=\"" + restQueryDetails.publishItem.silverLight.baseVersion + "\" />");
                        }
                        else
                        {
                            output = output.Replace("{_minVersion}", "");
                        }
                        // bool.ToString gives True or False, which is lower-cased to true or false
                        // for the object parameter.
                        output = output.Replace("{_isWindowLess}", restQueryDetails.publishItem.silverLight.iswindowless.ToString().ToLower());

                        //urls
                        string urlExport = Library.RedirectBaseURL(restQueryDetails.baseURL, "DataSource", "dheader=no&dtotals=yes&drowcat=yes", false);
                        // Both URLs point the DataSource endpoint at the same query. The export
                        // one has no header, with totals and row categories, and feeds
                        // UrlDataSource. The display one has a header and totals but no row
                        // categories, and is the base of the CSV and XML export links.
                        string urlDisplay = Library.RedirectBaseURL(restQueryDetails.baseURL, "DataSource", "dheader=yes&dtotals=yes&drowcat=no", false);

                        //fix row limit based on setting
                        int rowLimit = 0;
                        // A non-zero table row limit is added to both data URLs as drowlimit.
                        // Top-percent filters and lookup mode are left out, as the trailing note
                        // says.
                        if (restQueryDetails.publishItem.table.rowLimit != 0 && !restQueryDetails.publishItem.queryItem.filter.topPercent && restQueryDetails.qmode != RestQueryDetails.QMode.Lookup) //lookup fetch breaks low row limit
                        {
                            rowLimit = restQueryDetails.publishItem.table.rowLimit;
                            urlExport = Library.RedirectBaseURL(urlExport, "", "drowlimit=" + rowLimit.ToString(), false);
                            urlDisplay = Library.RedirectBaseURL(urlDisplay, "", "drowlimit=" + rowLimit.ToString(), false);
                        }

                        // initParams is one comma-separated list of Name=Value pairs. URL and text
                        // values go through EncUrl, while the query code, session id, language,
                        // some flags and all captions are appended as they are.
                        string initp = "UrlAddress=" + EncUrl(restQueryDetails.baseURL);
                        initp = initp + ",UrlBase=" + EncUrl(Library.UrlRootGet());
                        initp = initp + ",UrlDataSource=" + EncUrl(urlExport);
                        initp = initp + ",Query=" + restQueryDetails.publishItem.codeUnique;
                        initp = initp + ",USID=" + restQueryDetails.security.userSessionId;
                        initp = initp + ",Language=" + restQueryDetails.languageCode;

                        initp = initp + ",ReportTitle=" + EncUrl(reportTitle);
                        initp = initp + ",ReportHeader=" + EncUrl(reportHeader);
                        initp = initp + ",ReportDescription=" + EncUrl(reportDescription);
                        // The version is added through ToString(true) and then encoded like the
                        // titles before it.
                        initp = initp + ",ReportVersion=" + EncUrl(restQueryDetails.publishItem.version.ToString(true));

                        // pageSize and drowlimit sent with the request win over the table
                        // settings, which only serve as defaults.
                        initp = initp + ",SettingsPageSize=" + EncUrl(Library.UrlParamValueGet("pageSize", restQueryDetails.postCollection, restQueryDetails.publishItem.table.pageSize.ToString(), true));
                        initp = initp + ",SettingsRowLimit=" + EncUrl(Library.UrlParamValueGet("drowlimit", restQueryDetails.postCollection, restQueryDetails.publishItem.table.rowLimit.ToString(), true));
                        initp = initp + ",SettingsAltRow=" + restQueryDetails.publishItem.table.alternatingRow.ToString();
                        // ColoursGet turns each colour setting into a back and fore colour pair.
                        // backColor and forecolor are reused for every setting, so each pair must
                        // be appended before the next call overwrites it.
                        Library.ColoursGet(restQueryDetails, restQueryDetails.publishItem.table.backcolor.ToString(), out backColor, out forecolor);
                        initp = initp + ",SettingsBackcolor=" + EncUrl(backColor);
                        initp = initp + ",SettingsForecolor=" + EncUrl(forecolor);
                        Library.ColoursGet(restQueryDetails, restQueryDetails.publishItem.table.headerRowBackcolor.ToString(), out backColor, out forecolor);
                        initp = initp + ",SettingsHeaderRowBackcolor=" + EncUrl(backColor);
                        initp = initp + ",SettingsHeaderRowForecolor=" + EncUrl(forecolor);
                        Library.ColoursGet(restQueryDetails, restQueryDetails.publishItem.table.totalRowBackcolor.ToString(), out backColor, out forecolor);
                        initp = initp + ",SettingsTotalRowBackcolor=" + EncUrl(backColor);
                        initp = initp + ",SettingsTotalRowForecolor=" + EncUrl(forecolor);
                        Library.ColoursGet(restQueryDetails, restQueryDetails.publishItem.table.subTotRowBc1.ToString(), out backColor, out forecolor);
                        initp = initp + ",SettingsSubTotalRowBackcolor1=" + EncUrl(backColor);
                        initp = initp + ",SettingsSubTotalRowForecolor1=" + EncUrl(forecolor);
                        Library.ColoursGet(restQueryDetails, restQueryDetails.publishItem.table.subTotRowBc2.ToString(), out backColor, out forecolor);
                        initp = initp + ",SettingsSubTotalRowBackcolor2=" + EncUrl(backColor);
                        initp = initp + ",SettingsSubTotalRowForecolor2=" + EncUrl(forecolor);
                        Library.ColoursGet(restQueryDetails, restQueryDetails.publishItem.table.subTotRowBc3.ToString(), out backColor, out forecolor);
                        initp = initp + ",SettingsSubTotalRowBackcolor3=" + EncUrl(backColor);
                        initp = initp + ",SettingsSubTotalRowForecolor3=" + EncUrl(forecolor);
                        Library.ColoursGet(restQueryDetails, restQueryDetails.publishItem.table.subTotRowBc4.ToString(), out backColor, out forecolor);
                        initp = initp + ",SettingsSubTotalRowBackcolor4=" + EncUrl(backColor);
                        initp = initp + ",SettingsSubTotalRowForecolor4=" + EncUrl(forecolor);
                        Library.ColoursGet(restQueryDetails, restQueryDetails.publishItem.table.subTotRowBc5.ToString(), out backColor, out forecolor);
                        initp = initp + ",SettingsSubTotalRowBackcolor5=" + EncUrl(backColor);
                        initp = initp + ",SettingsSubTotalRowForecolor5=" + EncUrl(forecolor);
                        // The two table style settings go through the same colour lookup and give
                        // the primary and secondary table colours.
                        Library.ColoursGet(restQueryDetails, restQueryDetails.publishItem.table.style.ToString(), out backColor, out forecolor);
                        initp = initp + ",SettingsTableColor=" + EncUrl(backColor);
                        initp = initp + ",SettingsTableForeColor=" + EncUrl(forecolor);
                        Library.ColoursGet(restQueryDetails, restQueryDetails.publishItem.table.style2.ToString(), out backColor, out forecolor);
                        initp = initp + ",SettingsTableColor2=" + EncUrl(backColor);
                        initp = initp + ",SettingsTableForeColor2=" + EncUrl(forecolor);
                        // Font size and the border, row-select, total, title, description and
                        // header flags are sent in their ToString form, encoded.
                        initp = initp + ",SettingsFontSize=" + EncUrl(restQueryDetails.publishItem.table.fontSize.ToString());
                        initp = initp + ",SettingsRemovePadding=" + EncUrl(restQueryDetails.publishItem.table.removePadding.ToString());
                        initp = initp + ",SettingsShowTableColumnBorder=" + EncUrl(restQueryDetails.publishItem.table.showTableColumnBorder.ToString());
                        initp = initp + ",SettingsShowHeaderColumnBorder=" + EncUrl(restQueryDetails.publishItem.table.showTableColHeaderBorder.ToString());
                        initp = initp + ",SettingsShowTableBorder=" + EncUrl(restQueryDetails.publishItem.table.showTableBorder.ToString());
                        initp = initp + ",SettingsShowTableRowSelect=" + EncUrl(restQueryDetails.publishItem.table.showTableRowSelect.ToString());
                        initp = initp + ",SettingsShowTotalRow=" + EncUrl(restQueryDetails.publishItem.table.showTotalRow.ToString());
                        initp = initp + ",SettingsShowTotalCaption=" + EncUrl(restQueryDetails.publishItem.table.showTotalCaption.ToString());
                        initp = initp + ",SettingsShowTitle=" + EncUrl(restQueryDetails.publishItem.table.showTitle.ToString());
                        initp = initp + ",SettingsShowDescription=" + EncUrl(restQueryDetails.publishItem.table.showDescription.ToString());
                        initp = initp + ",SettingsShowHeaderRow=" + EncUrl(restQueryDetails.publishItem.table.showHeaderRow.ToString());

                        initp = initp + ",SettingsShowMenuOptions=" + restQueryDetails.publishItem.menuOptions.ToString();

                        // SettingsShowFind is 1 only when the showFind request parameter is
                        // present and Data.IsYes accepts it. In every other case it is 0.
                        string showFind = Library.UrlParamValueGet("showFind", restQueryDetails.postCollection, "");
                        if (showFind.Length > 0 && galrarix.Library.Data.IsYes((object)showFind)) { showFind = "1"; } else { showFind = "0"; }
                        initp = initp + ",SettingsShowFind=" + showFind;

                        initp = initp + ",SettingsGroupUpTo=" + restQueryDetails.publishItem.silverLight.groupUpTo.ToString();
                        // groupCollapse is sent as 1 or 0 rather than as a bool, unlike the table
                        // flags above.
                        if (restQueryDetails.publishItem.silverLight.groupCollapse) { initp = initp + ",SettingsGroupCollapse=" + "1"; } else { initp = initp + ",SettingsGroupCollapse=" + "0"; }

                        // CSV and XML exports reuse the display data URL with dfmt appended, and
                        // CSV also asks for a title. HTML export goes to TableBasic with a title.
                        initp = initp + ",ExportAsCsvUrl=" + EncUrl(urlDisplay + "&dfmt=csv&dtitle=1");
                        initp = initp + ",ExportAsXmlUrl=" + EncUrl(urlDisplay + "&dfmt=xml");
                        initp = initp + ",ExportAsHtmlUrl=" + EncUrl(Library.RedirectBaseURL(restQueryDetails.baseURL, "TableBasic", "&showTitle=1", false));
                        // With the page designer active, Word export uses the Report endpoint: any
                        // existing rtype is removed, rtype=PageWord is appended, and showTitle=1
                        // is added if the URL lacks it. Otherwise TableBasic is asked to save as
                        // msword.
                        if (restQueryDetails.publishItem.pageDesigner.Active())
                        {
                            string wordurl = Library.RedirectBaseURL(restQueryDetails.baseURL, "Report", "", false);
                            wordurl = Library.UrlParamRemove(wordurl, "rtype") + "&rtype=PageWord";
                            if (!wordurl.Contains("&showTitle=")) { wordurl = wordurl + "&showTitle=1"; }
                            initp = initp + ",ExportAsWordUrl=" + EncUrl(wordurl);
                        }
                        else
                        {
                            initp = initp + ",ExportAsWordUrl=" + EncUrl(Library.RedirectBaseURL(restQueryDetails.baseURL, "TableBasic", "&showTitle=1&saveas=msword", false));
                        }
                        // This lookup takes only a parameter name and a default of true, unlike
                        // the postCollection lookups above. A yes result adds a Report URL with a
                        // title, PDF preparation and a print dialog, each added only if the URL
                        // lacks it. A no result leaves MenuPrintUrl empty.
                        if (galrarix.Library.Data.IsYes(Library.UrlParamValueGet("showMenuPrint", "true")))
                        {
                            string printurl = Library.RedirectBaseURL(restQueryDetails.baseURL, "Report", "", false);
                            if (!printurl.Contains("&showTitle")) { printurl = printurl + "&showTitle=1"; }
                            if (!printurl.Contains("&prepareAs")) { printurl = printurl + "&prepareAs=PDF"; }
                            if (!printurl.Contains("&printDialog")) { printurl = printurl + "&printDialog=1"; }
                            initp = initp + ",MenuPrintUrl=" + EncUrl(printurl);
                        }
                        else { initp = initp + ",MenuPrintUrl="; }
                        if (galrarix.Library.Data.IsYes(Library.UrlParamValueGet("showMenuSaveAsPDF", "true")))
                        {
                            // PDF export takes one of two routes. If the page designer is active
                            // or _princeXmlActive is false, it uses the Report endpoint with
                            // rtype=PagePdf. Otherwise it uses a ConvertToPDF URL whose sourceUrl
                            // is a Report URL prepared as PDF.
                            if (restQueryDetails.publishItem.pageDesigner.Active() || !Library._princeXmlActive)
                            {
                                string pdfurl = Library.RedirectBaseURL(restQueryDetails.baseURL, "Report", "", false);
                                pdfurl = Library.UrlParamRemove(pdfurl, "rtype") + "&rtype=PagePdf";
                                if (!pdfurl.Contains("&showTitle=")) { pdfurl = pdfurl + "&showTitle=1"; }
                                initp = initp + ",ExportAsPdfUrl=" + EncUrl(pdfurl);
                            }
                            else if (Library._princeXmlActive)
                            {
                                string URL1 = Library.RedirectBaseURL(restQueryDetails.baseURL, "Report", "", false);
                                if (!URL1.Contains("&showTitle=")) { URL1 = URL1 + "&showTitle=1"; }
                                if (!URL1.Contains("&prepareAs=")) { URL1 = URL1 + "&prepareAs=PDF"; }
                                // URL1 is encoded once as sourceUrl here, and the whole URL2 is
                                // encoded again when it is added to initParams.
                                string URL2 = Library.RedirectBaseURL(restQueryDetails.baseURL, "ConvertToPDF", "&sourceUrl=" + EncUrl(URL1), true);
                                initp = initp + ",ExportAsPdfUrl=" + EncUrl(URL2);
                            }
                        }
                        else { initp = initp + ",ExportAsPdfUrl="; }

                        // Pivot and chart each get an enable flag and a URL. Both URLs are built
                        // whatever the flag says.
                        initp = initp + ",PivotEnabled=" + EncUrl(restQueryDetails.publishItem.pivot.enable.ToString());
                        initp = initp + ",PivotUrl=" + EncUrl(Library.RedirectBaseURL(restQueryDetails.baseURL, "Pivot", "&showTitle=1", false));
                        initp = initp + ",ChartEnabled=" + EncUrl(restQueryDetails.publishItem.chart.enable.ToString());
                        initp = initp + ",ChartUrl=" + EncUrl(Library.RedirectBaseURL(restQueryDetails.baseURL, "Chart", "&showTitle=1", false));

                        initp = initp + ",ReportUrl=" + EncUrl(restQueryDetails.baseURL);
                        initp = initp + ",Language=" + restQueryDetails.languageCode;
                        // Each caption is looked up by its text key in the request's language and
                        // appended without EncUrl.
                        initp = initp + ",CaptionGroup=" + _core.localization.GetTextLang("Group", restQueryDetails.languageCode);
                        initp = initp + ",CaptionFilter=" + _core.localization.GetTextLang("Filter", restQueryDetails.languageCode);
                        initp = initp + ",CaptionClear=" + _core.localization.GetTextLang("DataClear", restQueryDetails.languageCode);
                        initp = initp + ",CaptionDelete=" + _core.localization.GetTextLang("Delete", restQueryDetails.languageCode);
                        initp = initp + ",CaptionPivot=" + _core.localization.GetTextLang("Pivot", restQueryDetails.languageCode);
                        initp = initp + ",CaptionChart=" + _core.localization.GetTextLang("Chart", restQueryDetails.languageCode); ;
                        initp = initp + ",CaptionChartBar=" + _core.localization.GetTextLang("ChartBar", restQueryDetails.languageCode);
                        initp = initp + ",CaptionChartPie=" + _core.localization.GetTextLang("ChartPie", restQueryDetails.languageCode);
                        initp = initp + ",CaptionChartLine=" + _core.localization.GetTextLang("ChartLine", restQueryDetails.languageCode);
                        initp = initp + ",CaptionChartStacked=" + _core.localization.GetTextLang("ChartStacked", restQueryDetails.languageCode);
                        initp = initp + ",CaptionChartArea=" + _core.localization.GetTextLang("ChartArea", restQueryDetails.languageCode);
                        initp = initp + ",CaptionSaveAs=" + _core.localization.GetTextLang("SaveAs", restQueryDetails.languageCode);
                        initp = initp + ",CaptionSave=" + _core.localization.GetTextLang("Save", restQueryDetails.languageCode);
                        initp = initp + ",CaptionDelete=" + _core.localization.GetTextLang("Delete", restQueryDetails.languageCode);
                        initp = initp + ",CaptionDeleteRow=" + _core.localization.GetTextLang("RowDataDelete", restQueryDetails.languageCode);
                        initp = initp + ",CaptionCopyRow=" + _core.localization.GetTextLang("RowDataCopy", restQueryDetails.languageCode);
                        initp = initp + ",CaptionPasteRow=" + _core.localization.GetTextLang("RowDataPaste", restQueryDetails.languageCode);
                        initp = initp + ",CaptionAdd=" + _core.localization.GetTextLang("ItemAdd", restQueryDetails.languageCode);
                        initp = initp + ",CaptionAddRow=" + _core.localization.GetTextLang("RowDataAdd", restQueryDetails.languageCode);
                        initp = initp + ",CaptionOptions=" + _core.localization.GetTextLang("Options", restQueryDetails.languageCode);
                        initp = initp + ",CaptionNavigationHide=" + _core.localization.GetTextLang("NavigationHide", restQueryDetails.languageCode);
                        initp = initp + ",CaptionNavigationShow=" + _core.localization.GetTextLang("NavigationShow", restQueryDetails.languageCode);
                        initp = initp + ",CaptionSearch=" + _core.localization.GetTextLang("Search", restQueryDetails.languageCode);
                        initp = initp + ",CaptionFind=" + _core.localization.GetTextLang("Find", restQueryDetails.languageCode);
                        initp = initp + ",CaptionFindShow=" + _core.localization.GetTextLang("FindShow", restQueryDetails.languageCode);
                        initp = initp + ",CaptionFindHide=" + _core.localization.GetTextLang("FindHide", restQueryDetails.languageCode);
                        initp = initp + ",CaptionPage=" + _core.localization.GetTextLang("Page", restQueryDetails.languageCode);
                        initp = initp + ",CaptionPrint=" + _core.localization.GetTextLang("Print", restQueryDetails.languageCode);
                        initp = initp + ",CaptionPleaseWait=" + _core.localization.GetTextLang("ProcessingPleaseWaitDotDot", restQueryDetails.languageCode);
                        initp = initp + ",CaptionCollapseAll=" + _core.localization.GetTextLang("DisplayTreeCollapseAll", restQueryDetails.languageCode);
                        initp = initp + ",CaptionExpandAll=" + _core.localization.GetTextLang("DisplayTreeExpandAll", restQueryDetails.languageCode);
                        initp = initp + ",CaptionOK=" + _core.localization.GetTextLang("ButtonOK", restQueryDetails.languageCode);
                        initp = initp + ",CaptionCancel=" + _core.localization.GetTextLang("ButtonCancel", restQueryDetails.languageCode);
                        initp = initp + ",CaptionRefresh=" + _core.localization.GetTextLang("RefreshDisplay", restQueryDetails.languageCode);
                        initp = initp + ",CaptionDeselectAll=" + _core.localization.GetTextLang("ItemDeselectAll", restQueryDetails.languageCode);
                        initp = initp + ",CaptionSelectAll=" + _core.localization.GetTextLang("ItemSelectAll", restQueryDetails.languageCode);
                        initp = initp + ",CaptionGetLink=" + _core.localization.GetTextLang("UrlGetLink", restQueryDetails.languageCode);

                        //INFO: SL TableBasic only ... drill menu options ...
                        int drillMenus = 0;
                        // Drill entries are written only when the query item has drill items.
                        // DrillCount is the full item count, but the numbered DrillID, DrillTitle,
                        // DrillType and DrillUrl entries skip items without a code or title, so
                        // their numbering can stop below DrillCount.
                        if (restQueryDetails.publishItem.queryItem.drill != null && restQueryDetails.publishItem.queryItem.drill.items.Count > 0)
                        {
                            initp = initp + ",DrillCount=" + EncUrl(restQueryDetails.publishItem.queryItem.drill.items.Count.ToString());
                            foreach (DrillItem di in restQueryDetails.publishItem.queryItem.drill.items)
                            {
                                if (di.code.Length > 0 && di.title.Length > 0)
                                {
                                    string linkBase = restQueryDetails.baseURL;
                                    // linkBase is the base URL cut just after the first Rest/, or
                                    // rest/ if there is none. For example, x/Rest/Table?q=1
                                    // becomes x/Rest/. A match at index 0, or no match, leaves the
                                    // full URL.
                                    int i = linkBase.IndexOf("Rest/");
                                    if (i < 0) { i = linkBase.IndexOf("rest/"); }
                                    if (i > 0)
                                    {
                                        linkBase = galrarix.Library.Strings.MidZ(linkBase, 0, i + "Rest/".Length);
                                    }
                                    // The drill title can hold tokens that DrillThroughResolve
                                    // replaces using the query item, the drill item and linkBase.
                                    string drillTitle = galrarix.Query.Library.Filter.DrillThroughResolve(di.title, restQueryDetails.publishItem.queryItem, di, linkBase, false);
                                    // drillMenus is increased before use and only for listed
                                    // items, so the suffixes run 1, 2, 3 without gaps.
                                    drillMenus++;
                                    initp = initp + ",DrillID" + drillMenus.ToString() + "=" + EncUrl(di.ID.ToString());
                                    initp = initp + ",DrillTitle" + drillMenus.ToString() + "=" + EncUrl(drillTitle);
                                    initp = initp + ",DrillType" + drillMenus.ToString() + "=" + EncUrl(di.contentType.ToString());
                                    string mode = "";
                                    // &qmode=report is added only if both conditions hold: neither
                                    // the base URL nor the item's own parameters set qmode, and
                                    // the base URL targets Table or TableSilverlight. The Table
                                    // check is case-sensitive; the TableSilverlight one is not.
                                    if (!(restQueryDetails.baseURL + "&" + di.linkUrlParams.Trim()).Contains("&qmode="))
                                    {
                                        if (restQueryDetails.baseURL.Contains("/Table/") || restQueryDetails.baseURL.Contains("/Table?") || restQueryDetails.baseURL.ToLower().Contains("/tablesilverlight/") || restQueryDetails.baseURL.ToLower().Contains("/tablesilverlight?")) { mode = "&qmode=report"; } //set to report mode for table to be default and retain standard filters ...
                                    }
                                    switch (di.contentType)
                                    {
                                        case DrillItem.ContentType.Query:
                                            // Query drills first resolve their link parameters.
                                            // With a non-default media, they then append rtype,
                                            // plus ctype for charts, and the mode. An & is
                                            // inserted first unless the parameters already end in
                                            // ? or &. For example, a=1 with ChartPie gives
                                            // a=1&rtype=chart&ctype=pie.
                                            string urlParams = di.linkUrlParams.Trim();
                                            if (urlParams.Length > 0) { urlParams = galrarix.Query.Library.Filter.DrillThroughResolve(urlParams, restQueryDetails.publishItem.queryItem, di, linkBase, false); }
                                            if (di.media != DrillItem.Media.Default)
                                            {
                                                if (!urlParams.EndsWith("?") && !urlParams.EndsWith("&")) { urlParams = urlParams + "&"; }
                                                switch (di.media)
                                                {
                                                    case DrillItem.Media.Pivot: urlParams = urlParams + "rtype=pivot" + mode; break;
                                                    case DrillItem.Media.Table: urlParams = urlParams + "rtype=table" + mode; break;
                                                    case DrillItem.Media.TableBasic: urlParams = urlParams + "rtype=tablebasic" + mode; break;
                                                    case DrillItem.Media.Silverlight: urlParams = urlParams + "rtype=tablesilverlight" + mode; break;

                                                    case DrillItem.Media.Chart: urlParams = urlParams + "rtype=chart" + mode; break;
                                                    case DrillItem.Media.ChartBar: urlParams = urlParams + "rtype=chart&ctype=column" + mode; break;
                                                    case DrillItem.Media.ChartPie: urlParams = urlParams + "rtype=chart&ctype=pie" + mode; break;
                                                    case DrillItem.Media.ChartLine: urlParams = urlParams + "rtype=chart&ctype=line" + mode; break;
                                                    case DrillItem.Media.ChartStacked: urlParams = urlParams + "rtype=chart&ctype=barhorz-stacked" + mode; break;
                                                    case DrillItem.Media.ChartArea: urlParams = urlParams + "rtype=chart&ctype=area" + mode; break;
                                                    case DrillItem.Media.ChartTimeLine: urlParams = urlParams + "rtype=chart&ctype=timeline" + mode; break;
                                                    case DrillItem.Media.ChartMotion: urlParams = urlParams + "rtype=chart&ctype=motion" + mode; break;
                                                }
                                            }

                                            string reportUrl = Library.RedirectBaseURL(restQueryDetails.baseURL, "Report", "", false);
                                            // The Report URL is cut at any &drillpid= and then at
                                            // any &drillid=, dropping everything after them. The
                                            // current drill id then becomes drillpid and the
                                            // item's ID becomes drillid. For example, a URL ending
                                            // &drillpid=7&drillid=9, with current drill 9 and item
                                            // 12, ends up with &drillpid=9&drillid=12.
                                            if (reportUrl.Contains("&drillpid=")) { reportUrl = galrarix.Library.Strings.MidZ(reportUrl, 0, reportUrl.IndexOf("&drillpid=")); }
                                            if (reportUrl.Contains("&drillid=")) { reportUrl = galrarix.Library.Strings.MidZ(reportUrl, 0, reportUrl.IndexOf("&drillid=")); }
                                            if (restQueryDetails.drillId.Length > 0) { reportUrl = reportUrl + "&drillpid=" + EncUrl(restQueryDetails.drillId); }
                                            reportUrl = reportUrl + "&drillid=" + EncUrl(di.ID.ToString());
                                            // The resolved parameters are merged onto the Report
                                            // URL only when there are any.
                                            if (urlParams.Length > 0) { reportUrl = Library.RedirectBaseURL(reportUrl, "Report", urlParams, false); }

                                            initp = initp + ",DrillUrl" + drillMenus.ToString() + "=" + EncUrl(reportUrl);
                                            break;
                                        case DrillItem.ContentType.Link:
                                            // Link drills get their target URL from
                                            // PrepareForDrillThroughLink, which uses the query
                                            // item, the drill item and linkBase.
                                            string urlData = galrarix.Query.Library.Filter.PrepareForDrillThroughLink(restQueryDetails.publishItem.queryItem, di, linkBase, true);

                                            // use backend, like any other url building
                                            initp = initp + ",DrillUrl" + drillMenus.ToString() + "=" + EncUrl(urlData);
                                            break;
                                    }
                                }
                            }
                        }

                        // initParams is written into the page only after the drill loop, so every
                        // drill entry is included.
                        output = output.Replace("{_initParams}", initp);
                        output = output.Replace("/*_customCSS*/", Library.CustomCssIncludeCheck(Library.CustomCssCategory.Table, restQueryDetails.postCollection, restQueryDetails.queryCode, restQueryDetails.publishItem.customHtmlStyleEnabled, restQueryDetails.publishItem.customHtmlStyle));
                        // ResourceRedirect runs on the finished page, after every placeholder has
                        // been filled.
                        Library.ResourceRedirect(ref output);

                        return WebPageConvertToStream(output);
                }
            }
            catch (Exception ex)
            {
                // Here the exception message is joined to the first argument of MessageError, and
                // the second argument is left empty.
                return MessageError("Error occurred during TableSilverlight " + ex.Message, "");
            }
        }
    }
}
