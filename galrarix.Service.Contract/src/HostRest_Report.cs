/*
 * Serves the Report endpoint of HostRest. After Library.Startup and Library.QueryDetailsGet fill a
 * RestQueryDetails, the method does one of three things: it returns layout HTML, hands off to a
 * renderer method such as Table or Chart, or builds a prompt page from the ReportPrompt.htm
 * resource. The report type starts from the published defaults, and write-back mode and the rtype
 * and prepareAs URL parameters can override it. The chosen type yields reconnectURL, which the
 * prompt lookup links and the submit button target. Each filter item becomes an HTML control,
 * while Kendo script and tooltip script build up in shared locals. Placeholders not filled on a
 * path are blanked later, so the order of replacements matters.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.ServiceModel.Web;
using System.ServiceModel.Syndication;
using System.IO;
using System.ServiceModel.Activation;
using galrarix.Query;


namespace galrarix.Service.Contract
    {
    public partial class HostRest: IDisposable
        {       
        //==============================================================================================
        // Report Routines

        /// <summary>
        /// Run a Report
        /// </summary>
        //.............................................
        public System.IO.Stream Report()
            {
            // The content type is set before any early return, so the response is already marked
            // as HTML whichever branch below produces the stream.
            System.ServiceModel.Web.WebOperationContext.Current.OutgoingResponse.ContentType = "text/html";

            // Library.Startup must succeed before any query work. On failure tStatus holds the
            // reason, which goes to MessageError as its second argument.
            string tStatus = "";
            if (!Library.Startup(_core, out tStatus))
                return MessageError("Failed to Connect", tStatus);

            // This one RestQueryDetails, built over the session list, is filled by QueryDetailsGet
            // and then read and changed by every later step. Those steps rewrite baseURL,
            // overrideHeight and several publishItem.report settings in place.
            RestQueryDetails restQueryDetails = new RestQueryDetails(_sessionList);
            // Declared outside the try but filled only on the prompt-page path, where ColoursGet
            // writes the resolved area background and foreground into them.
            string reportAreaBackColor = "";
            string reportAreaForeColor = "";
            try
                {
                // The status returned here picks between sign-in, access-code, two-factor, error
                // and the normal path. Only Ok goes on to build output; every other status returns
                // at once.
                switch (Library.QueryDetailsGet(_core, restQueryDetails, false, false, true, true))
                    { 
                    case Library.QueryDetailsStatus.SignInRequired:
                        // baseURL and security are passed so that the sign-in response belongs to
                        // the report that was requested.
                        return UserSessionCheck(_core,restQueryDetails.baseURL, restQueryDetails.security);

                    case Library.QueryDetailsStatus.AccessCodeRequired:
                        // The same access-code page serves both code kinds; the boolean false asks
                        // for a plain access code, and the publish item's title is shown with it.
                        return _UserAccessCode(restQueryDetails.languageCode, false, restQueryDetails.publishItem.title);

                    case Library.QueryDetailsStatus.TwoFactorCodeRequired:
                        // Passing true asks _UserAccessCode for the two-factor form instead of the
                        // plain access-code form.
                        return _UserAccessCode(restQueryDetails.languageCode, true, restQueryDetails.publishItem.title);

                    case Library.QueryDetailsStatus.Error:
                    default:
                        // Error and any status not listed share this branch. A baseURL ending in
                        // "/Report", "/Report/" or "/Report?" names no query, so the window is
                        // closed instead of showing an error; for example ".../Report?" returns
                        // PageClose, while ".../Report?query=X" that fails returns MessageError.
                        if (restQueryDetails.baseURL.EndsWith("/Report/") || restQueryDetails.baseURL.EndsWith("/Report?") || restQueryDetails.baseURL.EndsWith("/Report"))
                            {
                            return PageClose();
                            }
                        // The error text is the one QueryDetailsGet left in
                        // restQueryDetails.errorMessage.
                        return MessageError(restQueryDetails.errorMessage, "");
 
                    case Library.QueryDetailsStatus.Ok:
                        // Cascade any pins the user may have performed with the Report sections
                        if (restQueryDetails.publishItem.queryItem.cascade != null && restQueryDetails.qmode == RestQueryDetails.QMode.Report)
                            {
                            // Cascades run only when the query defines a cascade and the request
                            // is in Report mode, not Prompt or Lookup. They run before any HTML is
                            // built, so every later step sees the cascaded values.
                            Library.QueryCascadeSet(_core, restQueryDetails);
                            }

                        // KendoUI table support
                        #region Kendo Ui Tables

                        string kendoInitializeObjects = "";

                        // The same open/close handler text is passed to all four component
                        // builders below. It names the PromptFilterAreaOpen and
                        // PromptFilterAreaClose functions, which the page script must define.
                        string datePickerOpen = " open: PromptFilterAreaOpen, close: PromptFilterAreaClose ";
                        // The culture falls back to "en-GB" when the language code gives none. The
                        // result is used both by the Kendo snippets here and by the kendo.culture
                        // call inserted further down.
                        string cultureCode = Library.LanguageCultureDefaultGet("en-GB", restQueryDetails.languageCode);
                        // Each of these four snippets contains an "#id" marker. Inside the filter
                        // loop a copy has "#id" replaced with "#pi<n>" and is appended to
                        // kendoInitializeObjects, so one widget is set up per prompt control.
                        string kendoInitializeObjects1 = Library.KendoUiComponentGets(restQueryDetails, Library.KendoUiComponentType.DatePicker, datePickerOpen, cultureCode);
                        // The DateTimePicker snippet is used for DateTime filters, for the first
                        // input and for the range's second input.
                        string kendoInitializeObjects2 = Library.KendoUiComponentGets(restQueryDetails, Library.KendoUiComponentType.DateTimePicker, datePickerOpen, cultureCode);
                        // The ComboBox snippet is attached to static pick lists that allow any
                        // value, for both the from and the to select.
                        string kendoInitializeObjects3 = Library.KendoUiComponentGets(restQueryDetails, Library.KendoUiComponentType.ComboBox, datePickerOpen, cultureCode);
                        // The MultiSelect snippet is attached to static multi-select pick lists.
                        string kendoInitializeObjects4 = Library.KendoUiComponentGets(restQueryDetails, Library.KendoUiComponentType.MultiSelect, datePickerOpen, cultureCode);
                        #endregion Kendo Ui Tables

                        // Layout Report Support
                        #region Layout Report Support
                        if (restQueryDetails.publishItem.layout.enable && restQueryDetails.publishItem.layout.items.Count >= 1 && restQueryDetails.customHtmlReportCode.Length == 0)
                            {
                            // The layout path runs only when a layout is enabled with at least one
                            // item and no custom HTML report code is active. tabCache defaults to
                            // true, and a non-empty tabCacheDef parameter overrides it through
                            // IsYes.
                            bool tabCache = true;
                            string tabCacheVal = Library.UrlParamValueGet("tabCacheDef", restQueryDetails.postCollection,"", true);
                            if (tabCacheVal.Length > 0)
                                { 
                                tabCache = galrarix.Library.Data.IsYes(tabCacheVal);
                                }

                            // Reset Tab Cache
                            if (restQueryDetails.baseURL.Contains("&tab") || restQueryDetails.baseURL.Contains("?tab"))
                                {
                                // When any parameter name in baseURL starts with "tab", the tab
                                // state parameters are stripped so that links built from baseURL
                                // start with fresh tab state. For example
                                // "?tabActive=2&tabCached0=1" loses both parameters.
                                restQueryDetails.baseURL = Library.UrlParamRemove(restQueryDetails.baseURL, "tabCacheDef");
                                restQueryDetails.baseURL = Library.UrlParamRemove(restQueryDetails.baseURL, "tabActive");
                                // Only indexes 0 to 49 are stripped, so a tabCached50 or tabHide50
                                // parameter would stay in the URL.
                                for (int scan = 0; scan < 50; scan++)
                                    {
                                    restQueryDetails.baseURL = Library.UrlParamRemove(restQueryDetails.baseURL, "tabCached" + scan.ToString());
                                    restQueryDetails.baseURL = Library.UrlParamRemove(restQueryDetails.baseURL, "tabHide" + scan.ToString());
                                    }
                                }


                            // The device type, touch flag and DeviceIsApple flag let the layout
                            // HTML vary by device. An empty result means no layout HTML was
                            // produced, and the method goes on to the standard prompt page.
                            string customHtmlLayout = Library.ReportLayoutHtmlGet(_core, restQueryDetails,tabCache,true, DeviceTypeGet(), DeviceIsTouch(), DeviceIsApple());
                            if (restQueryDetails.styleTheme.Contains("flat"))
                                {
                                customHtmlLayout = customHtmlLayout.Replace("/*_tabFlat*/", "background-image: none;border-style: none;");
                                }
                            // Empty layout HTML falls through to the prompt page instead of
                            // returning a blank page.
                            if (customHtmlLayout.Length > 0)
                                {
                                // The !* is an encoded version of {* required when code is saved inside an XML document
                                if (customHtmlLayout.Contains("!*"))
                                    {
                                    // This decoding runs before the include and resolve steps, so
                                    // tags stored in the encoded "!*" form are still found by
                                    // them.
                                    customHtmlLayout = customHtmlLayout.Replace("!*", "{*");
                                    }

                                if (customHtmlLayout.Contains("{*Url.Include.File:"))
                                    {
                                    // The include pass runs only when an include marker is
                                    // present, which avoids processing the whole HTML when there
                                    // is nothing to include.
                                    customHtmlLayout = _ResourceIncludeFileGet(customHtmlLayout, "text/html");
                                    }

                                // The order is: resolve report tags, add custom font CSS, apply
                                // ResourceRedirect, then stream. Resolving first means the font
                                // and redirect steps see the final markup.
                                customHtmlLayout = Library.ReportLayoutResolve(_core, restQueryDetails, customHtmlLayout);
                                Library.CustomCssFont(restQueryDetails.publishItem.customFont, ref customHtmlLayout, true, true, false);
                                Library.ResourceRedirect(ref customHtmlLayout);
                                return WebPageConvertToStream(customHtmlLayout);
                                }
                            }
                        #endregion Layout Report Support



                        // Create the web page
                        #region Create Page

                        string reportPromptSchema = Library.ResourceGetText("ReportPrompt.htm");

                        // The title comes from the "title" URL parameter when it is present,
                        // otherwise from the published title.
                        _ReportTagsReplace(ref reportPromptSchema, restQueryDetails, "{_reportTitle}", true, Library.UrlParamValueGet("title", restQueryDetails.postCollection, restQueryDetails.publishItem.title));

                        // The published description is the fallback only when
                        // table.showDescription is set; otherwise the fallback is empty. A
                        // "description" URL parameter still wins in both cases.
                        _ReportTagsReplace(ref reportPromptSchema, restQueryDetails, "{_reportDesc}", true, Library.UrlParamValueGet("description", restQueryDetails.postCollection, restQueryDetails.publishItem.table.showDescription ? restQueryDetails.publishItem.description : ""));
                        // Header, footer and style are resolved in place on publishItem through
                        // ref. Later consumers such as Library.CustomHtml and
                        // CustomCssIncludeCheck, which is passed customHtmlStyle, therefore see
                        // the resolved text.
                        _ReportTagsReplaceResolve(restQueryDetails, ref restQueryDetails.publishItem.customHtmlHeader);
                        _ReportTagsReplaceResolve(restQueryDetails, ref restQueryDetails.publishItem.customHtmlFooter);
                        _ReportTagsReplaceResolve(restQueryDetails, ref restQueryDetails.publishItem.customHtmlStyle);

                        // Culture-specific library references are set in the template for the
                        // request's language code.
                        Library.ReportCultureLibSet(ref reportPromptSchema, restQueryDetails.languageCode, true, false);
                        // These tokens take plain values. {_baseUrl} uses baseURL as it now
                        // stands, after any tab parameter stripping above.
                        reportPromptSchema = reportPromptSchema.Replace("{_baseUrl}", restQueryDetails.baseURL);
                        reportPromptSchema = reportPromptSchema.Replace("{_urlRegisterPost}", Library.UrlRootGet() + "UrlRegisterPost");
                        reportPromptSchema = reportPromptSchema.Replace("{_baseWithNounUrl}", Library.UrlRootStartOfParamsGet());
                        // {_imageUrl} is filled here; the later replacement with the same value
                        // finds nothing unless a later step brings the token back.
                        reportPromptSchema = reportPromptSchema.Replace("{_imageUrl}", "Image?icode=");

                        if (cultureCode.Length > 0)
                            {
                            // kendo.culture is set only when a culture code was found, so the
                            // empty-culture case leaves the CSS/JS comment untouched.
                            reportPromptSchema = reportPromptSchema.Replace("/*_cultureKendoSet*/", "kendo.culture('" + cultureCode + "');");
                            }

                        // Filled by the route switch below. It is the target of the submit button
                        // and the base for every prompt's lookup link.
                        string reconnectURL = "";
                        // Starts as the published default type. Write-back, rtype and prepareAs
                        // may each replace it before the route is chosen.
                        galrarix.Query.Publish.Report.DefaultType reportType = restQueryDetails.publishItem.report.defaultType;

                        // Cant perform a Writeback when in GridBasedExcel so force the type and log the type forced in the defaultTypeExt
                        if (restQueryDetails.isWriteBackMode && reportType != galrarix.Query.Publish.Report.DefaultType.SilverLight)
                        {
                            // Write-back forces the Table type unless the type is SilverLight.
                            // defaultTypeExt is set before the DefaultTypeIs* calls below, so
                            // those calls see "TableGrid".
                            reportType = galrarix.Query.Publish.Report.DefaultType.Table;
                            restQueryDetails.publishItem.report.defaultTypeExt = "TableGrid";
                        }

                        // Spaces are stripped, so "menu tab top" matches the "menutabtop" case
                        // below. Empty means no override.
                        string rtype = Library.UrlParamValueGet("rtype", restQueryDetails.postCollection, "", true).Replace(" ", "");
                        // Each flag is read from the published report defaults. When rtype is
                        // given they are all reset and rebuilt from it.
                        bool typeIsExcel = restQueryDetails.publishItem.report.DefaultTypeIsExcel();
                        bool typeIsPage = restQueryDetails.publishItem.report.DefaultTypeIsPage();
                        bool typeIsPageHtml = restQueryDetails.publishItem.report.DefaultTypeIsPageHtml();
                        bool typeIsPagePdf = restQueryDetails.publishItem.report.DefaultTypeIsPagePdf();
                        bool typeIsPageWord = restQueryDetails.publishItem.report.DefaultTypeIsPageWord();
                        bool typeIsPageExcel = restQueryDetails.publishItem.report.DefaultTypeIsPageExcel();

                        bool typeIsPageImage = restQueryDetails.publishItem.report.DefaultTypeIsPageImage();
                        bool typeIsTableGrid = restQueryDetails.publishItem.report.DefaultTypeIsTableGrid();
                        bool typeIsMenuTab = restQueryDetails.publishItem.report.DefaultTypeIsMenuTab();
                        bool typeIsMenuTabTop = restQueryDetails.publishItem.report.DefaultTypeIsMenuTabTop();
                        bool typeIsMenuTabLeft = restQueryDetails.publishItem.report.DefaultTypeIsMenuTabLeft();
                        bool typeIsMenuTabBottom = restQueryDetails.publishItem.report.DefaultTypeIsMenuTabBottom();
                        bool typeIsMenuTabRight = restQueryDetails.publishItem.report.DefaultTypeIsMenuTabRight();

                        // The filter-pane check here passes no query item. The route switch calls
                        // it again with the query item to choose between FilterPane,
                        // FilterPaneRight and _FilterPane.
                        bool typeIsMenuFilterPane = restQueryDetails.publishItem.report.DefaultTypeIsFilterPane(null,false);

                        bool typeIsMenuTree = restQueryDetails.publishItem.report.DefaultTypeIsMenuTree();
                        bool typeIsMenuHorizontal = restQueryDetails.publishItem.report.DefaultTypeIsMenuHorizontal();
                        bool typeIsMenuVertical = restQueryDetails.publishItem.report.DefaultTypeIsMenuVertical();
                        bool typeIsMenuPanel = restQueryDetails.publishItem.report.DefaultTypeIsMenuPanel();

                        bool typeIsMenuTreeSlide = restQueryDetails.publishItem.report.DefaultTypeIsMenuTreeSlide();
                        bool typeIsMenuHorizontalSlide = restQueryDetails.publishItem.report.DefaultTypeIsMenuHorizontalSlide();
                        bool typeIsMenuVerticalSlide = restQueryDetails.publishItem.report.DefaultTypeIsMenuVerticalSlide();
                        bool typeIsMenuPanelSlide = restQueryDetails.publishItem.report.DefaultTypeIsMenuPanelSlide();
                        bool typeIsMenuScrollView = restQueryDetails.publishItem.report.DefaultTypeIsMenuScrollView();

                        bool typeIsCustomHtmlReport = false;
                        // A custom HTML report is used only when it is enabled, its HTML is not
                        // blank, and no custom HTML report code is already running. The last
                        // condition keeps the custom report's own request from selecting itself
                        // again.
                        if (restQueryDetails.publishItem.customHtmlEnabled && restQueryDetails.publishItem.customHtml.Trim().Length > 0 && restQueryDetails.customHtmlReportCode.Length == 0)
                            {
                            typeIsCustomHtmlReport = true;
                            }

                        #region Is rtype specified
                        // A given rtype replaces the publisher's whole choice, so every flag,
                        // custom HTML included, is cleared before the case sets its own.
                        if (rtype.Length > 0)
                            {
                            // If rtype specified then negate current to defaults
                            typeIsExcel = false;
                            typeIsCustomHtmlReport = false;
                            typeIsPage = false;
                            typeIsPageHtml = false;
                            typeIsPagePdf = false;
                            typeIsPageImage = false;
                            typeIsPageWord = false;
                            typeIsPageExcel = false;
                            typeIsTableGrid = false;
                            typeIsMenuTab = false;
                            typeIsMenuTabTop = false;
                            typeIsMenuTabBottom = false;
                            typeIsMenuTabLeft = false;
                            typeIsMenuTabRight = false;
                            typeIsMenuFilterPane = false;
                            typeIsMenuTree = false;
                            typeIsMenuHorizontal = false;
                            typeIsMenuVertical = false;
                            typeIsMenuPanel = false;

                            typeIsMenuTreeSlide = false;
                            typeIsMenuHorizontalSlide = false;
                            typeIsMenuVerticalSlide = false;
                            typeIsMenuPanelSlide = false;
                            typeIsMenuScrollView = false;

                            // Matching ignores case. An unknown rtype leaves every flag false and
                            // keeps reportType, so for example "rtype=foo" on a Table report
                            // routes to plain Table.
                            switch (rtype.ToLower().Trim())
                                {
                                // "silverlight" and "tablesilverlight" are aliases and only change
                                // reportType.
                                case "silverlight":
                                    reportType = galrarix.Query.Publish.Report.DefaultType.SilverLight;
                                    break;

                                case "tablesilverlight":
                                    reportType = galrarix.Query.Publish.Report.DefaultType.SilverLight;
                                    break;

                                // "excel" and "tableexcel" both keep the Table type and route to
                                // TableExcel through the typeIsExcel flag.
                                case "excel":
                                    reportType = galrarix.Query.Publish.Report.DefaultType.Table;
                                    typeIsExcel = true;
                                    break;

                                case "tableexcel":
                                    reportType = galrarix.Query.Publish.Report.DefaultType.Table;
                                    typeIsExcel = true;
                                    break;

                                case "table":
                                    reportType = galrarix.Query.Publish.Report.DefaultType.Table;
                                    break;

                                // TableBasic is a separate type, so it takes its own route and its
                                // own sizing branch instead of the Table flag chain.
                                case "tablebasic":
                                    reportType = galrarix.Query.Publish.Report.DefaultType.TableBasic;
                                    break;

                                case "tablecustom":
                                    // "tablecustom" sets only the flag and keeps the published
                                    // reportType. The custom route is therefore taken only if that
                                    // type is Table, or TableBasic once prepareAs applies.
                                    typeIsCustomHtmlReport = true;
                                    break;

                                // The page-style values each set Table plus one flag. Pairs such
                                // as "pdf"/"pagepdf" and "html"/"pagehtml" are aliases.
                                case "page":
                                    reportType = galrarix.Query.Publish.Report.DefaultType.Table;
                                    typeIsPage = true;
                                    break;

                                case "pdf":
                                    reportType = galrarix.Query.Publish.Report.DefaultType.Table;
                                    typeIsPagePdf = true;
                                    break;

                                case "pagepdf":
                                    reportType = galrarix.Query.Publish.Report.DefaultType.Table;
                                    typeIsPagePdf = true;
                                    break;

                                case "html":
                                    reportType = galrarix.Query.Publish.Report.DefaultType.Table;
                                    typeIsPageHtml = true;
                                    break;

                                case "pagehtml":
                                    reportType = galrarix.Query.Publish.Report.DefaultType.Table;
                                    typeIsPageHtml = true;
                                    break;

                                case "word":
                                    reportType = galrarix.Query.Publish.Report.DefaultType.Table;
                                    typeIsPageWord = true;
                                    break;

                                case "pageword":
                                    reportType = galrarix.Query.Publish.Report.DefaultType.Table;
                                    typeIsPageWord = true;
                                    break;

                                case "pageexcel":
                                    reportType = galrarix.Query.Publish.Report.DefaultType.Table;
                                    typeIsPageExcel = true;
                                    break;

                                case "image":
                                    reportType = galrarix.Query.Publish.Report.DefaultType.Table;
                                    typeIsPageImage = true;
                                    break;

                                case "pageimage":
                                    reportType = galrarix.Query.Publish.Report.DefaultType.Table;
                                    typeIsPageImage = true;
                                    break;

                                // "tablegrid" and "grid" are aliases for the TableGrid route.
                                case "tablegrid":
                                    reportType = galrarix.Query.Publish.Report.DefaultType.Table;
                                    typeIsTableGrid = true;
                                    break;

                                case "grid":
                                    reportType = galrarix.Query.Publish.Report.DefaultType.Table;
                                    typeIsTableGrid = true;
                                    break;

                                // Bare "menu" means the horizontal menu, the same as
                                // "menuhorizontal" and "menuhorz".
                                case "menu":
                                    reportType = galrarix.Query.Publish.Report.DefaultType.Table;
                                    typeIsMenuHorizontal = true;
                                    break;

                                case "menuhorizontal":
                                    reportType = galrarix.Query.Publish.Report.DefaultType.Table;
                                    typeIsMenuHorizontal = true;
                                    break;

                                case "menuhorz":
                                    reportType = galrarix.Query.Publish.Report.DefaultType.Table;
                                    typeIsMenuHorizontal = true;
                                    break;

                                // "menuslide" is the horizontal slide menu, the same as
                                // "menuhorizontalslide" and "menuhorzslide".
                                case "menuslide":
                                    reportType = galrarix.Query.Publish.Report.DefaultType.Table;
                                    typeIsMenuHorizontalSlide = true;
                                    break;

                                case "menuhorizontalslide":
                                    reportType = galrarix.Query.Publish.Report.DefaultType.Table;
                                    typeIsMenuHorizontalSlide = true;
                                    break;

                                case "menuhorzslide":
                                    reportType = galrarix.Query.Publish.Report.DefaultType.Table;
                                    typeIsMenuHorizontalSlide = true;
                                    break;

                                case "menutree":
                                    reportType = galrarix.Query.Publish.Report.DefaultType.Table;
                                    typeIsMenuTree = true;
                                    break;

                                case "menutreeslide":
                                    reportType = galrarix.Query.Publish.Report.DefaultType.Table;
                                    typeIsMenuTreeSlide = true;
                                    break;

                                case "menuvertical":
                                    reportType = galrarix.Query.Publish.Report.DefaultType.Table;
                                    typeIsMenuVertical = true;
                                    break;

                                case "menuvert":
                                    reportType = galrarix.Query.Publish.Report.DefaultType.Table;
                                    typeIsMenuVertical = true;
                                    break;

                                case "menuverticalslide":
                                    reportType = galrarix.Query.Publish.Report.DefaultType.Table;
                                    typeIsMenuVerticalSlide = true;
                                    break;

                                case "menuvertslide":
                                    reportType = galrarix.Query.Publish.Report.DefaultType.Table;
                                    typeIsMenuVerticalSlide = true;
                                    break;

                                case "menupanel":
                                    reportType = galrarix.Query.Publish.Report.DefaultType.Table;
                                    typeIsMenuPanel = true;
                                    break;

                                case "menupanelslide":
                                    reportType = galrarix.Query.Publish.Report.DefaultType.Table;
                                    typeIsMenuPanelSlide = true;
                                    break;

                                case "menuscrollview":
                                    reportType = galrarix.Query.Publish.Report.DefaultType.Table;
                                    typeIsMenuScrollView = true;
                                    break;

                                // The tab values set typeIsMenuTab plus one side flag. Bare
                                // "menutab" is treated as top.
                                case "menutabtop":
                                    reportType = galrarix.Query.Publish.Report.DefaultType.Table;
                                    typeIsMenuTab = true;
                                    typeIsMenuTabTop = true;
                                    break;

                                case "menutableft":
                                    reportType = galrarix.Query.Publish.Report.DefaultType.Table;
                                    typeIsMenuTab = true;
                                    typeIsMenuTabLeft = true;
                                    break;

                                case "menutabright":
                                    reportType = galrarix.Query.Publish.Report.DefaultType.Table;
                                    typeIsMenuTab = true;
                                    typeIsMenuTabRight = true;
                                    break;

                                case "menutabbottom":
                                    reportType = galrarix.Query.Publish.Report.DefaultType.Table;
                                    typeIsMenuTab = true;
                                    typeIsMenuTabBottom = true;
                                    break;

                                case "menutab":
                                    reportType = galrarix.Query.Publish.Report.DefaultType.Table;
                                    typeIsMenuTab = true;
                                    typeIsMenuTabTop = true;
                                    break;

                                // All three filter-pane values set the same flags. Left or right
                                // is not decided here but later, from the published settings,
                                // through DefaultTypeIsFilterPane.
                                case "filterpane":
                                    reportType = galrarix.Query.Publish.Report.DefaultType.Table;
                                    typeIsMenuTab = true;
                                    typeIsMenuFilterPane = true;
                                    break;

                                case "filterpaneleft":
                                    reportType = galrarix.Query.Publish.Report.DefaultType.Table;
                                    typeIsMenuTab = true;
                                    typeIsMenuFilterPane = true;
                                    break;

                                case "filterpaneright":
                                    reportType = galrarix.Query.Publish.Report.DefaultType.Table;
                                    typeIsMenuTab = true;
                                    typeIsMenuFilterPane = true;
                                    break;

                                // Chart, Pivot, Rss and Atom set only reportType and use their own
                                // routes in the switch below.
                                case "chart":
                                    reportType = galrarix.Query.Publish.Report.DefaultType.Chart;
                                    break;

                                case "pivot":
                                    reportType = galrarix.Query.Publish.Report.DefaultType.Pivot;
                                    break;

                                case "rss":
                                    reportType = galrarix.Query.Publish.Report.DefaultType.Rss;
                                    break;

                                case "atom":
                                    reportType = galrarix.Query.Publish.Report.DefaultType.Atom;
                                    break;
                                }

                            }
                        #endregion

                        // The iframe resize script is loaded and patched for legacy Excel height
                        // and the touch flag before it is inserted into the template.
                        string resizeFrame = Library.ResourceGetText("iFrameResizeParent.js");

                        // Excel Legacy Mode Height Adjustment
                        #region Excel Legacy Adjustment
                        // Only adjust the height in Excel Legacy otherwise the widths are poorly sizes on initial render and then a large horz bar is drawn across the page
                        if (typeIsExcel && restQueryDetails.publishItem.excel.isLegacy)
                            {
                            // Legacy Excel height takes the first of these: the override height
                            // with "px" removed, excel.height, table.height, and 700 by default.
                            // For example an override of "550px" gives 550.
                            int legacyHeight = 700;
                            if (restQueryDetails.overrideHeight.Length > 0)
                                {
                                legacyHeight = galrarix.Library.Data.ValInt(restQueryDetails.overrideHeight.Replace("px", ""));
                                }
                            else if (restQueryDetails.publishItem.excel.height > 0)
                                {
                                legacyHeight = restQueryDetails.publishItem.excel.height;
                                }
                            else if (restQueryDetails.publishItem.table.height > 0)
                                {
                                legacyHeight = restQueryDetails.publishItem.table.height;
                                }
                            resizeFrame = resizeFrame.Replace("/*_excelAdjust*/", "/*Excel Adjust*/ height=" + legacyHeight.ToString () + ";");
                            }
                        #endregion

                        resizeFrame = galrarix.Library.Strings.RegExReplaceText(resizeFrame, "/*_touchDevice*/", this.DeviceIsTouch().ToString().ToLower());
                        reportPromptSchema = reportPromptSchema.Replace("/*_iFrameResizeLogic*/", resizeFrame);

                        // Adjust scroll vars when the deep setting overrides the height in Write Backs
                        if (restQueryDetails.publishItem.table.freezeHeaderRow)
                            {
                            // With a frozen header row, grid and TableBasic reports have their
                            // height recomputed by HeightAdjusted from the override height. The
                            // result is stored back with "px", so the sizing code further down
                            // uses the adjusted figure.
                            if (typeIsTableGrid || reportType == galrarix.Query.Publish.Report.DefaultType.TableBasic)
                                {
                                int newTableHeight = restQueryDetails.publishItem.table.HeightAdjusted(galrarix.Library.Data.ValInt(restQueryDetails.overrideHeight.Replace("px","")), false);
                                restQueryDetails.overrideHeight = newTableHeight.ToString() + "px";
                                }
                            }

                        // Apple Safari on Mac fails when Table Height is not Defined sotell body to Scroll
                        string kendoAreaScroll = "";
                        // For PageHtml with horizontal scrolling, script is added that sets
                        // _poleHault and makes #reportArea scroll with a minimum height of 800px.
                        if (typeIsPageHtml && restQueryDetails.publishItem.table.scrollHorz)
                            {
                            kendoAreaScroll += "  _poleHault=true;\r\n  $('#reportArea').css('overflow','scroll');\r\n  $('#reportArea').css('min-height','800px');\r\n";
                            if (restQueryDetails.publishItem.table.height > 0)
                                {
                                // A positive table.height replaces the 800px default; for example
                                // a height of 600 gives "min-height','600px'".
                                kendoAreaScroll = kendoAreaScroll.Replace("800px", restQueryDetails.publishItem.table.height.ToString().Trim() + "px");
                                }
                            }

                        // Only when not running a custom HTML report code. The device check uses
                        // DeviceIsApple.
                        if (DeviceIsApple() && restQueryDetails.customHtmlReportCode.Length == 0)
                            {
                            // Only add if initializing a Table (MenuXXXX is exempt)
                            if (!typeIsMenuTree && !typeIsMenuHorizontal && !typeIsMenuVertical && !typeIsMenuPanel && !typeIsMenuTreeSlide && !typeIsMenuHorizontalSlide && !typeIsMenuVerticalSlide && !typeIsMenuPanelSlide && !typeIsMenuScrollView)
                                {
                                // The tab and filter-pane types are not in the exemption list, so
                                // they also get the kendo.mobile.Application start-up on these
                                // devices.
                                kendoAreaScroll += "  new kendo.mobile.Application();\r\n";
                                }
                            }

                        // The scroll placeholder is always replaced, even with an empty string, so
                        // it never reaches the browser unfilled.
                        reportPromptSchema = reportPromptSchema.Replace("/*_kendoAppScroll*/", kendoAreaScroll);


                        // The match is an exact, case-sensitive comparison with "safari". Both
                        // branches replace the marker, so it never remains in the page.
                        if (DeviceTypeGet().Equals("safari"))
                            {
                            reportPromptSchema = reportPromptSchema.Replace("/*_safariDataEntryItem*/", "display:inline;");
                            }
                        else
                            {
                            reportPromptSchema = reportPromptSchema.Replace("/*_safariDataEntryItem*/", "");
                            }

                        // This lookup uses the overload without postCollection. A non-empty value
                        // switches the prompt title on or off through IsYes.
                        string showPromptTitleOpen = Library.UrlParamValueGet("showPromptTitle","", true);
                        if (showPromptTitleOpen.Length > 0)
                            {
                            restQueryDetails.publishItem.report.showPromptTitle = galrarix.Library.Data.IsYes(showPromptTitleOpen);
                            }

                        // When prepareAs contains "PDF" (case-sensitive), a Table report that is
                        // not custom HTML, and a SilverLight report in every case, become
                        // TableBasic. && binds tighter than ||, which is why SilverLight converts
                        // regardless of the custom HTML flag.
                        if (Library.UrlParamValueGet("prepareAs", restQueryDetails.postCollection, "", true).Contains("PDF"))
                            {
                            if (!typeIsCustomHtmlReport && reportType == galrarix.Query.Publish.Report.DefaultType.Table || reportType == galrarix.Query.Publish.Report.DefaultType.SilverLight)
                                {
                                reportType = galrarix.Query.Publish.Report.DefaultType.TableBasic;
                                }
                            }

                        // The route name appended to baseURL depends on reportType and, for Table,
                        // on the first flag that is true in the fixed order below. For example,
                        // with both typeIsExcel and typeIsTableGrid true, TableExcel wins.
                        switch (reportType)
                            {
                            case galrarix.Query.Publish.Report.DefaultType.Table:
                                {
                                if (typeIsExcel)
                                    { 
                                    // Call ReportToTableExcel
                                    reconnectURL = Library.RedirectBaseURL(restQueryDetails.baseURL, "TableExcel", "query=" + EncUrl(restQueryDetails.queryCode), true);
                                    }
                                else if (typeIsPage)
                                    {
                                    // Call ReportToPage
                                    reconnectURL = Library.RedirectBaseURL(restQueryDetails.baseURL, "Page", "query=" + EncUrl(restQueryDetails.queryCode), true);
                                    }
                                else if (typeIsPageHtml)
                                    {
                                    // Call ReportToPageHtml
                                    reconnectURL = Library.RedirectBaseURL(restQueryDetails.baseURL, "PageHtml", "query=" + EncUrl(restQueryDetails.queryCode), true);
                                    }
                                else if (typeIsPagePdf)
                                    {
                                    // Call ReportToPagePdf
                                    reconnectURL = Library.RedirectBaseURL(restQueryDetails.baseURL, "PagePdf", "query=" + EncUrl(restQueryDetails.queryCode), true);
                                    }
                                else if (typeIsPageWord)
                                    {
                                    // Call ReportToPageWord
                                    reconnectURL = Library.RedirectBaseURL(restQueryDetails.baseURL, "PageWord", "query=" + EncUrl(restQueryDetails.queryCode), true);
                                    }
                                else if (typeIsPageExcel)
                                    {
                                    // Call ReportToPageExcel
                                    reconnectURL = Library.RedirectBaseURL(restQueryDetails.baseURL, "PageExcel", "query=" + EncUrl(restQueryDetails.queryCode), true);
                                    }
                                else if (typeIsPageImage)
                                    {
                                    // Call ReportToPageImage
                                    reconnectURL = Library.RedirectBaseURL(restQueryDetails.baseURL, "PageImage", "query=" + EncUrl(restQueryDetails.queryCode), true);
                                    }
                                else if (typeIsTableGrid)
                                    {
                                    // Call ReportToTableGrid
                                    reconnectURL = Library.RedirectBaseURL(restQueryDetails.baseURL, "TableGrid", "query=" + EncUrl(restQueryDetails.queryCode), true);
                                    }
                                else if (typeIsMenuTree)
                                    {
                                    // Call ReportToMenuTree
                                    reconnectURL = Library.RedirectBaseURL(restQueryDetails.baseURL, "MenuTree", "query=" + EncUrl(restQueryDetails.queryCode), true);
                                    }
                                else if (typeIsMenuFilterPane)
                                    {
                                    // With the query item supplied, a true result sends the page
                                    // to FilterPane, or to FilterPaneRight when the second check,
                                    // with its flag true, also holds.
                                    if (restQueryDetails.publishItem.report.DefaultTypeIsFilterPane(restQueryDetails.publishItem.queryItem, false))
                                        {
                                        if (restQueryDetails.publishItem.report.DefaultTypeIsFilterPane(restQueryDetails.publishItem.queryItem, true))
                                            { 
                                            reconnectURL = Library.RedirectBaseURL(restQueryDetails.baseURL, "FilterPaneRight", "query=" + EncUrl(restQueryDetails.queryCode), true);
                                            }
                                        else
                                            {
                                            reconnectURL = Library.RedirectBaseURL(restQueryDetails.baseURL, "FilterPane", "query=" + EncUrl(restQueryDetails.queryCode), true);
                                            }
                                        }
                                    else
                                        {
                                        // Otherwise the filter pane is returned at once through
                                        // _FilterPane and the prompt page is never built. Its
                                        // argument repeats the check without the query item, with
                                        // the flag set to true.
                                        return _FilterPane(restQueryDetails.publishItem.report.DefaultTypeIsFilterPane(null, true));
                                        } 
                                    }
                                else if (typeIsMenuTabTop) 
                                    {
                                    // The tab routes are checked by side in the order top, bottom,
                                    // left, right.
                                    reconnectURL = Library.RedirectBaseURL(restQueryDetails.baseURL, "MenuTabTop", "query=" + EncUrl(restQueryDetails.queryCode), true);
                                    }
                                else if (typeIsMenuTabBottom)
                                    {
                                    reconnectURL = Library.RedirectBaseURL(restQueryDetails.baseURL, "MenuTabBottom", "query=" + EncUrl(restQueryDetails.queryCode), true);
                                    }
                                else if (typeIsMenuTabLeft)
                                    {
                                    reconnectURL = Library.RedirectBaseURL(restQueryDetails.baseURL, "MenuTabLeft", "query=" + EncUrl(restQueryDetails.queryCode), true);
                                    }
                                else if (typeIsMenuTabRight)
                                    {
                                    reconnectURL = Library.RedirectBaseURL(restQueryDetails.baseURL, "MenuTabRight", "query=" + EncUrl(restQueryDetails.queryCode), true);
                                    }
                                else if (typeIsMenuTreeSlide)
                                    {
                                    // Call ReportToMenuTreeSlide
                                    reconnectURL = Library.RedirectBaseURL(restQueryDetails.baseURL, "MenuTreeSlide", "query=" + EncUrl(restQueryDetails.queryCode), true);
                                    }
                                else if (typeIsMenuHorizontal)
                                    {
                                    // Call ReportToMenuHorizontal
                                    reconnectURL = Library.RedirectBaseURL(restQueryDetails.baseURL, "MenuHorizontal", "query=" + EncUrl(restQueryDetails.queryCode), true);
                                    }
                                else if (typeIsMenuHorizontalSlide)
                                    {
                                    // Call ReportToMenuHorizontalSlide
                                    reconnectURL = Library.RedirectBaseURL(restQueryDetails.baseURL, "MenuHorizontalSlide", "query=" + EncUrl(restQueryDetails.queryCode), true);
                                    }
                                else if (typeIsMenuVertical)
                                    {
                                    // Call ReportToMenuVertical
                                    reconnectURL = Library.RedirectBaseURL(restQueryDetails.baseURL, "MenuVertical", "query=" + EncUrl(restQueryDetails.queryCode), true);
                                    }
                                else if (typeIsMenuVerticalSlide)
                                    {
                                    // Call ReportToMenuVerticalSlide
                                    reconnectURL = Library.RedirectBaseURL(restQueryDetails.baseURL, "MenuVerticalSlide", "query=" + EncUrl(restQueryDetails.queryCode), true);
                                    }
                                else if (typeIsMenuPanel)
                                    {
                                    // Call ReportToMenuPanel
                                    reconnectURL = Library.RedirectBaseURL(restQueryDetails.baseURL, "MenuPanel", "query=" + EncUrl(restQueryDetails.queryCode), true);
                                    }
                                else if (typeIsMenuPanelSlide)
                                    {
                                    // Call ReportToMenuPanelSlide
                                    reconnectURL = Library.RedirectBaseURL(restQueryDetails.baseURL, "MenuPanelSlide", "query=" + EncUrl(restQueryDetails.queryCode), true);
                                    }
                                else if (typeIsMenuScrollView)
                                    {
                                    // Call ReportToMenuScrollView
                                    reconnectURL = Library.RedirectBaseURL(restQueryDetails.baseURL, "MenuScrollView", "query=" + EncUrl(restQueryDetails.queryCode), true);
                                    }
                                else if (typeIsCustomHtmlReport)
                                    {
                                    // Call ReportToTableCustomHtml
                                    reconnectURL = Library.RedirectBaseURL(restQueryDetails.baseURL, "TableCustom", "query=" + EncUrl(restQueryDetails.queryCode), true);
                                    }
                                else
                                    {
                                    // Call Table
                                    reconnectURL = Library.RedirectBaseURL(restQueryDetails.baseURL, "Table", "query=" + EncUrl(restQueryDetails.queryCode), true);
                                    }
                                // Any Table report that matched no flag falls through to the plain
                                // Table route.
                                break;
                                }
                            case galrarix.Query.Publish.Report.DefaultType.TableBasic:
                                {
                                // TableBasic, including reports converted by prepareAs, always
                                // takes its own route whatever flags are set.
                                reconnectURL = Library.RedirectBaseURL(restQueryDetails.baseURL, "TableBasic", "query=" + EncUrl(restQueryDetails.queryCode), true);
                                break;
                                }
                            case galrarix.Query.Publish.Report.DefaultType.Chart:
                                {
                                reconnectURL = Library.RedirectBaseURL(restQueryDetails.baseURL, "Chart", "query=" + EncUrl(restQueryDetails.queryCode), true);
                                break;
                                }
                            case galrarix.Query.Publish.Report.DefaultType.Pivot:
                                {
                                reconnectURL = Library.RedirectBaseURL(restQueryDetails.baseURL, "Pivot", "query=" + EncUrl(restQueryDetails.queryCode), true);
                                break;
                                }
                            case galrarix.Query.Publish.Report.DefaultType.SilverLight:
                                {
                                // The SilverLight type uses the TableSilverlight route name.
                                reconnectURL = Library.RedirectBaseURL(restQueryDetails.baseURL, "TableSilverlight", "query=" + EncUrl(restQueryDetails.queryCode), true);
                                break;
                                }
                            case galrarix.Query.Publish.Report.DefaultType.Rss:
                                {
                                reconnectURL = Library.RedirectBaseURL(restQueryDetails.baseURL, "Rss", "query=" + EncUrl(restQueryDetails.queryCode), true);
                                break;
                                }
                            case galrarix.Query.Publish.Report.DefaultType.Atom:
                                {
                                reconnectURL = Library.RedirectBaseURL(restQueryDetails.baseURL, "Atom", "query=" + EncUrl(restQueryDetails.queryCode), true);
                                break;
                                }
                            default:
                                {
                                // Call ReportToTable
                                reconnectURL = Library.RedirectBaseURL(restQueryDetails.baseURL, "Table", "query=" + EncUrl(restQueryDetails.queryCode), true);
                                // An unlisted type routes to Table, the same as the Table branch's
                                // final else.
                                break;
                                }
                            }

                        // _ReportActionLink may change both reconnectURL and the template through
                        // ref. It runs after the route is chosen and before the prompts copy
                        // reconnectURL into lookup links and the submit button.
                        _ReportActionLink(restQueryDetails, ref reconnectURL, ref reportPromptSchema);
                        
                        // A non-empty pfStart means prompting has already started. Together with
                        // promptSuppress it later disables the prompt page so the report renders
                        // directly.
                        bool runPrompts = (Library.UrlParamValueGet("pfStart", restQueryDetails.postCollection, "").Length > 0);
                        // promptSuppress defaults to "N", so prompts are shown unless the URL asks
                        // otherwise.
                        bool promptSupress = galrarix.Library.Data.IsYes(Library.UrlParamValueGet("promptSuppress", restQueryDetails.postCollection, "N", true));
                        // The URL's promptOnly parameter wins; otherwise the published promptOnly
                        // setting is used.
                        bool promptsOnly = galrarix.Library.Data.IsYes(Library.UrlParamValueGet("promptOnly", restQueryDetails.postCollection, (restQueryDetails.publishItem.report.promptOnly ? "true": "false"), true));
                        // Kept as raw text. Empty means the URL gives no collapse instruction and
                        // the published [CD] behaviour applies.
                        string promptsCollapse = Library.UrlParamValueGet("promptCollapse", restQueryDetails.postCollection, "", true);

                        // A baseURL holding "&promptonly=1" or "&promptonly=y" (any case) clears
                        // runPrompts unless prompts are suppressed, so pfStart alone cannot skip
                        // the prompt page. A "?promptonly=" form is not matched.
                        if (restQueryDetails.baseURL.ToLower().Contains("&promptonly=1") || restQueryDetails.baseURL.ToLower().Contains("&promptonly=y"))
                            {
                            if (!promptSupress)
                                {
                                runPrompts = false;
                                }
                            }

                        // Becomes true as soon as one filter will be shown. It decides between the
                        // prompt page and a direct render.
                        bool runPromptsAny = false;
                        
                        // Set once the first optional filter row is opened in multi-line mode.
                        // From then on the optional-row counter is not reset again, and the Filter
                        // Options toggle is added to the form.
                        bool ignoreHideTag = false;
                        // The published useWin setting, replaced by the lookupUseWin parameter
                        // when the URL gives it. It decides whether lookups open in a window
                        // (lookupUseWin) or through LookupDisplay.
                        bool lookupUseWin = restQueryDetails.publishItem.report.useWin;
                        if (Library.UrlParamValueGet("lookupUseWin", restQueryDetails.postCollection, "", true).Length > 0)
                            {
                            lookupUseWin = galrarix.Library.Data.IsYes(Library.UrlParamValueGet("lookupUseWin", restQueryDetails.postCollection, "N", true));
                            }

                        // Without a publish item and query item, no prompt HTML is built and
                        // {_promptSection} is blanked later.
                        if (restQueryDetails.publishItem != null && restQueryDetails.publishItem.queryItem != null)
                            { 
                            // prompts collects the whole form HTML. promptWidth stays "100%"
                            // unless promptWidth is published; for example 400 gives "400px".
                            string prompts = "";

                            bool firstPromptItem = true;
                            string promptWidth = "100%";
                            // If this setting is defined the width of Prompting Area can be shrink overriding the 100%
                            if (restQueryDetails.publishItem.report.promptWidth > 0)
                                {
                                promptWidth = (restQueryDetails.publishItem.report.promptWidth).ToString () + "px";
                                }

                            // showTitlePrompt is a second parameter name for the same setting. It
                            // is read after showPromptTitle, so it wins when both are given.
                            if (Library.UrlParamValueGet("showTitlePrompt", restQueryDetails.postCollection,"", true).Length > 0)
                                {
                                restQueryDetails.publishItem.report.showPromptTitle = galrarix.Library.Data.IsYes(Library.UrlParamValueGet("showTitlePrompt", restQueryDetails.postCollection, restQueryDetails.publishItem.report.showPromptTitle.ToString(),true));
                                }
                           
                            // Add Title on Prompts Secion
                            if (restQueryDetails.publishItem.report.showPromptTitle)
                                {
                                // The title row shows {_reportTitle} and the expand/collapse icon.
                                // Both call PromptsExpandCollapse when clicked.
                                string promptTitleLabel = "";

                                // Default style has blue tint
                                string tableTitle = "<tr>\r\n" +
                                                    "<td id=\"promptTitle\" class=\"prompt_title\" onClick=\"PromptsExpandCollapse()\" >{_reportTitle}</td>\r\n" +
                                                    "<td id=\"promptExpandCollapse\" width=\"20px\" align=\"right\" class=\"k-icon k-i-arrow-chevron-up promptSectionCollapse\" onClick=\"PromptsExpandCollapse()\" ></td>\r\n" +
                                                    "</tr>\r\n";
                                // With no background override and default title and report
                                // colours, the title table uses the promptTitleBlue class;
                                // otherwise it uses the prompt_title class with no border.
                                if (restQueryDetails.overrideBackgroundColor.Length == 0 && restQueryDetails.publishItem.report.backcolorTitle == galrarix.Query.Publish.Color.Default && restQueryDetails.publishItem.report.backcolor == galrarix.Query.Publish.Color.Default)
                                    {
                                    promptTitleLabel = "<table id='promptTitleSection' class='promptTitleBlue' border='0' cellpadding='0' width='" + promptWidth + "' style=\"margin: {_topMargin} 0 0 0;\">\r\n" +
                                                       tableTitle +
                                                       "</table>\r\n";
                                    }
                                else if (restQueryDetails.overrideBackgroundColor.Length == 0 && restQueryDetails.publishItem.report.backcolorTitle == galrarix.Query.Publish.Color.Default && restQueryDetails.publishItem.report.backcolor == galrarix.Query.Publish.Color.Default)
                                    {
                                    promptTitleLabel = "<table id='promptTitleSection' class=\"prompt_title\" width='" + promptWidth + "' style=\"margin: {_topMargin} 0 0 0; border-style:none;\">\r\n" +
                                                       tableTitle +
                                                       "</table>\r\n";
                                    }
                                else
                                    {
                                    promptTitleLabel = "<table id='promptTitleSection' class=\"prompt_title\" width='" + promptWidth + "' style=\"margin: {_topMargin} 0 0 0; border-style:none;\">\r\n" +
                                                       tableTitle +
                                                       "</table>\r\n";

                                    }
                                // promptRemovePadding sets the title table's top margin to 0;
                                // otherwise it is 4px.
                                promptTitleLabel = promptTitleLabel.Replace("{_topMargin}", restQueryDetails.publishItem.report.promptRemovePadding ? "0 " : "4px ");

                                // Set the tales, first the Meta Tag and then the Standard Tags
                                string reportTitle = restQueryDetails.overridePromptTitle;

                                // The override prompt title wins. Otherwise the "title" URL
                                // parameter is used, then the published title.
                                if (reportTitle.Length == 0)
                                    {
                                    reportTitle = Library.UrlParamValueGet("title", restQueryDetails.postCollection, restQueryDetails.publishItem.title);
                                    }
                                // The chosen title has its special tags resolved before it is put
                                // into the title table's {_reportTitle}.
                                _ReportTagsReplace(ref promptTitleLabel, restQueryDetails, "{_reportTitle}", true, Library.ReportTitleSpecialTags(_core, restQueryDetails, reportTitle, false));

                                prompts += promptTitleLabel;
                                }
                            else if (restQueryDetails.publishItem.report.promptBehaviour.Contains("[CAS]") || restQueryDetails.publishItem.report.promptBehaviour.Contains("[CD]"))
                                {
                                // Since we cant automatically collapse the area without displaying the title of the area we must have collapse/expand selector available so take the title away
                                string tableTitle = "<tr>\r\n" +
                                                    "<td id=\"promptTitle\" onClick=\"PromptsExpandCollapse()\" ></td>\r\n" +
                                                    "<td id=\"promptExpandCollapse\" height=\"6px\" width=\"20px\" align=\"right\" class=\"k-icon k-i-arrow-chevron-up promptSectionCollapse\" onClick=\"PromptsExpandCollapse()\" ></td>\r\n" +
                                                    "</tr>\r\n";

                                // This is the title-less collapse row: an empty title cell plus a
                                // 6px-high expand/collapse icon, so the area can still be toggled.
                                string promptTitleLabel = "<table id='promptTitleSection' order='0' cellpadding='0' width='" + promptWidth + "' style=\"margin: 0 0 0 0;\">\r\n" + tableTitle + "</table>\r\n";
                                promptTitleLabel = promptTitleLabel.Replace("{_topMargin}", restQueryDetails.publishItem.report.promptRemovePadding ? "0 " : "4px ");
                                

                                // Modify the open and close css to make them smaller since there title and submit buttons 
                                reportPromptSchema = reportPromptSchema.Replace("background-position: 0px -950px;", "background-position: 0px -955px;");
                                // Two CSS background-position offsets in the template move by 5px,
                                // from -950px to -955px and from -850px to -855px, to suit the
                                // smaller title-less row.
                                reportPromptSchema = reportPromptSchema.Replace("background-position: 0px -850px;", "background-position: 0px -855px;");

                                prompts += promptTitleLabel;
                                }

                            // The title colour comes from the override prompt title colour, or
                            // else from the name of the published backcolorTitle. ColoursGet turns
                            // it into background and foreground values.
                            if (restQueryDetails.overridePromptTitleColor.Length > 0 || restQueryDetails.publishItem.report.backcolorTitle != galrarix.Query.Publish.Color.Default)
                                {
                                string titleColor = restQueryDetails.overridePromptTitleColor.Trim();
                                if (titleColor.Length == 0)
                                    {
                                    titleColor = restQueryDetails.publishItem.report.backcolorTitle.ToString();
                                    }

                                string resultBack = "";
                                string resultFore = "";
                                Library.ColoursGet(restQueryDetails, titleColor, out resultBack, out resultFore);
                                if (resultBack.Length > 0)
                                    {
                                    if (resultFore.Length == 0)
                                        {
                                        // When only a background is resolved, the foreground
                                        // defaults to black, so the title text stays visible.
                                        resultFore = "#000000";
                                        }
                                    // The colour is written into the template only when a
                                    // background colour was resolved.
                                    reportPromptSchema = reportPromptSchema.Replace("/*_promptTitleColor*/", "background:" + resultBack + ";color:" + resultFore + ";");
                                    }
                                }


                            string customPromptStyle;
                            // A 100% prompt width needs no inline style. A fixed width becomes
                            // "width:Npx;".
                            if (promptWidth.Equals("100%"))
                                {
                                customPromptStyle = "";
                                }
                            else
                                {
                                customPromptStyle = "width:" + promptWidth + ";";
                                }

                            string customPromptClass="prompt";
                            // On touch devices, those matched by DeviceIsApple get a fixed 1220px
                            // width unless a width is already set; other touch devices get the
                            // promptMobile class.
                            if (DeviceIsTouch())
                                {
                                if (DeviceIsApple())
                                    {
                                    if (customPromptStyle.Length == 0)
                                        { 
                                        customPromptStyle = "width:1220px;";
                                        }
                                    }
                                else
                                    {
                                    customPromptClass += " promptMobile";
                                    }
                                }

                            // Default report colours give the form a fixed #F7F7F7 background;
                            // otherwise only the width style is applied. Both forms carry the
                            // scroller data attributes.
                            if (restQueryDetails.publishItem.report.backcolor == galrarix.Query.Publish.Color.Default || restQueryDetails.publishItem.report.backcolor == galrarix.Query.Publish.Color.Default)
                                {
                                prompts += "<form class=\"" + customPromptClass + "\" id=\"promptForm\" autocomplete='off' style=\"" + customPromptStyle + "background:#F7F7F7;" + customPromptStyle + "\" data-role='scroller' data-elastic='false' >\r\n";
                                }
                            else
                                {
                                prompts += "<form class=\"" + customPromptClass + "\" id=\"promptForm\"  autocomplete='off' style='" + customPromptStyle + "' data-role='scroller' data-elastic='false' >\r\n";
                                }
                            // The fieldset is closed together with the form, only on the
                            // prompt-mode path below.
                            prompts += "<fieldset class=\"prompt\" id=\"promptFieldSet\"  >\r\n";


                            // Table Has MultiLine Cells - Historic
                            if (restQueryDetails.publishItem.report.promptMultiLine)
                                {
                                // Multi-line mode lays prompts out in a table. Its closing tag is
                                // added only when the form is completed in Prompt mode.
                                prompts += "<table border='0' >\n";
                                }

                            // itemCount counts every filter item, skipped ones included, so it
                            // matches the index into filter.items used by PickListBufferSet and
                            // lookup.Execute. cellCount counts only rendered items and numbers
                            // their element ids.
                            int itemCount = -1;
                            int cellCount = 0;
                            string comments = "";

                            // Counts visible prompts in the current multi-line row. It is reset to
                            // 0 when a row closes and set to 1 when the first optional row opens;
                            // the value 1 marks the first item of a row.
                            int promptHideCount = 0;
                            // Ids per rendered item, built from cellCount: for cellCount 3 these
                            // become "pl3" for the label, "pi3" for the first input and "pi3_2"
                            // for the second.
                            string pc1 = "";
                            string pi1 = "";
                            string pi2 = "";


                            foreach (Query.Command.FilterItem filterItem in restQueryDetails.publishItem.queryItem.filter.items)
                                {
                                // Incremented before any continue, so itemCount stays equal to
                                // this item's index even when the item is skipped.
                                itemCount++;

                                // hideFilterPrompt renders the item hidden but still posts its
                                // value. hideFilterPromptButton marks a lookup sub-query item,
                                // which gets no date picker on its second input.
                                bool hideFilterPrompt = false;
                                bool hideFilterPromptButton = false;

                                // Items with an empty name produce no HTML at all.
                                if (filterItem.name.Length != 0 )
                                    {

                                    // Items with no behaviour start hidden; a showFilter URL
                                    // parameter can still show them.
                                    if (filterItem.attributes.behaviour == galrarix.Query.Command.FilterBehaviour.None)
                                        { 
                                        hideFilterPrompt = true;

                                        // Always Skip the $Text field
                                        if (restQueryDetails.publishItem.queryItem.productCode.Equals("System") && restQueryDetails.publishItem.queryItem.tableCode.Equals("DataSet") && filterItem.codePath.Equals("/DataSet_Text"))
                                            {
                                            // The System DataSet's "/DataSet_Text" field is
                                            // skipped entirely, even when it would be hidden.
                                            continue;
                                            }
                                        }

                                    // Filter items whose code path starts with "/__sysFldLookup"
                                    // produce no HTML.
                                    if (filterItem.codePath.StartsWith("/__sysFldLookup"))
                                        {
                                        // skip over Lookup reference since it never shown
                                        continue;
                                        }

                                    if (filterItem.attributes.SubQueryActive())
                                        {
                                        // An active sub-query keeps the item only when it feeds a
                                        // lookup or restricts lookup values. Such items are marked
                                        // with hideFilterPromptButton.
                                        if (!filterItem.attributes.SubQueryIsForLookup() && !filterItem.attributes.SubQueryIsRestrictsLookupValues())
                                            { 
                                            // skip over filter items that do not require prompting
                                            continue;
                                            }
                                        hideFilterPromptButton = true;
                                        }

                                    // The form field names are "flt" plus the filter name, and the
                                    // same names are read from the URL. For example a name of
                                    // "Region" gives "fltRegion" and "fltRegion_2".
                                    string inputName = "flt" + filterItem.name;
                                    string inputName2 = "flt" + filterItem.name + "_2";

                                    // The "<!!!>" default tells a missing URL parameter apart from
                                    // an empty one. When the parameter is present at all, the
                                    // first-value defaults below are skipped so the URL value is
                                    // kept.
                                    string inputAPIToken = Library.UrlParamValueGet(inputName, "<!!!>",true);
                                    bool inputAPITokenPresent = (!inputAPIToken.Equals("<!!!>"));

                                    // Taken from the filter item and replaced by the lockFilter
                                    // parameter when the URL gives it.
                                    bool isLocked = filterItem.IsLocked();
                                    bool kendoInputDataEntry = false;
                                    string slUseDesc = "";
                                    if (filterItem.IsValueListBasedOnDescription())
                                        {
                                        // Tells the client script, through the slUseDesc attribute
                                        // on the input or select, that the value list is based on
                                        // descriptions.
                                        slUseDesc = " slUseDesc='1' ";
                                        }


                                    string suppressTag = "";

                                    // An editor field with a suppress condition that is currently
                                    // invisible defaults to hidden: suppressTag "N" becomes the
                                    // default of the showFilter parameter below.
                                    if (filterItem.details != null && filterItem.details is  galrarix.Query.Editor.ItemDetails)
                                        {
                                        galrarix.Query.Editor.ItemDetails tDet = filterItem.details as galrarix.Query.Editor.ItemDetails;
                                        if (tDet.field != null && !String.IsNullOrEmpty(tDet.field.behaviour.suppressCondition))
                                            {
                                            if (!tDet.field.visible)
                                                {
                                                suppressTag = "N"; // hide this control
                                                }
                                            }
                                        }


                                    // Get the Has FilterOption from the URL Override Tag
                                    string hideFilter = Library.UrlParamValueGet("showFilter" + filterItem.name, restQueryDetails.postCollection, suppressTag, true);
                                    // The showFilter value is lowercased and "dropdown", "single"
                                    // and "_" are removed before the yes/no test. For example
                                    // "Y_dropdown" gives "y" and shows the item; "N" hides it;
                                    // "dropdown" alone leaves nothing and the item keeps its
                                    // current state.
                                    if (hideFilter.Length > 0)
                                        {
                                        // Support SingleValue and DropDown Options
                                        hideFilter = hideFilter.ToLower().Replace("dropdown", "").Replace("single","").Replace("_","");

                                        if (hideFilter.Length > 0)
                                            {
                                            hideFilterPrompt = (!galrarix.Library.Data.IsYes(hideFilter));
                                            }
                                        }

                                    // Get the Locking from the URL Override Tag
                                    string lockFilter = Library.UrlParamValueGet("lockFilter" + filterItem.name, restQueryDetails.postCollection, "", true);
                                    // A non-empty lockFilter parameter sets or clears the lock
                                    // through IsYes.
                                    if (lockFilter.Length > 0)
                                        {
                                        isLocked = galrarix.Library.Data.IsYes(lockFilter);
                                        }


                                    if (!hideFilterPrompt)
                                        {
                                        // One visible item is enough to make the prompt page a
                                        // candidate.
                                        runPromptsAny = true;
                                        }

                                    string filterDesc = galrarix.Query.Library.Filter.GetDescription(filterItem);

                                    // Resolve the Filter Dec if containts Exrpessions
                                    #region _Expression
                                    try
                                        {
                                        // Descriptions starting with "_Expression(" are resolved
                                        // for the user's session. Any exception is swallowed and
                                        // the raw description is kept.
                                        if (filterDesc.StartsWith("_Expression("))
                                            {
                                            filterDesc = galrarix.Query.Library.Filter.GetDescriptionResolveExpressions(_core, restQueryDetails.publishItem.queryItem, restQueryDetails.security.userDetails.userSessionID, filterDesc);
                                            }
                                        }
                                    catch
                                        {
                                        }
                                    #endregion

                                    String value = "";
                                    String value2 = "";
                                    String filterValue = "";
                                    String filterValue2 = "";

                                    // filterValue and filterValue2 are the from and to display
                                    // values for the query mode; later steps resolve and rewrite
                                    // them.
                                    galrarix.Query.Library.Filter.GetDisplayWindowValues(filterItem, restQueryDetails.publishItem.queryItem.mode, out value, out value2, out filterValue, out filterValue2);

                                    // Both branches resolve control tags and then relative dates
                                    // and periods. Without security the culture passed is empty;
                                    // otherwise it is the session's culture code.
                                    if (restQueryDetails.security == null)
                                        {
                                        filterValue = galrarix.Query.Library.Filter.ResolveControlTag(_core, restQueryDetails.publishItem.queryItem, filterItem, filterValue); // Application Defined tags eg:{application.SoftwareName} resolved here
                                        filterValue2 = galrarix.Query.Library.Filter.ResolveControlTag(_core, restQueryDetails.publishItem.queryItem, filterItem, filterValue2); // Application Defined tags eg:{application.SoftwareName} resolved here

                                        filterValue = galrarix.Query.Library.Filter.ResolveRelativeDatesAndPeriods(filterItem, filterValue,"");
                                        filterValue2 = galrarix.Query.Library.Filter.ResolveRelativeDatesAndPeriods(filterItem, filterValue2, "");
                                        }
                                    else
                                        {
                                        filterValue = galrarix.Query.Library.Filter.ResolveControlTag(_core, restQueryDetails.publishItem.queryItem, filterItem, filterValue); // Application Defined tags eg:{application.SoftwareName} resolved here
                                        filterValue2 = galrarix.Query.Library.Filter.ResolveControlTag(_core, restQueryDetails.publishItem.queryItem, filterItem, filterValue2); // Application Defined tags eg:{application.SoftwareName} resolved here

                                        filterValue = galrarix.Query.Library.Filter.ResolveRelativeDatesAndPeriods(filterItem, filterValue, restQueryDetails.security.cultureCode);
                                        filterValue2 = galrarix.Query.Library.Filter.ResolveRelativeDatesAndPeriods(filterItem, filterValue2, restQueryDetails.security.cultureCode);
                                        }

                                    // Only items that have a behaviour get {@...} cell references
                                    // handled. Hidden references are rewritten first, then the
                                    // named filter resolver runs, and "[^@" is turned back into
                                    // "{@" in the result.
                                    if (filterItem.attributes.behaviour != Query.Command.FilterBehaviour.None)
                                        {
                                        if (filterValue.Contains("{@") && filterValue.Contains("}"))
                                            {
                                            // Delay re-write of cell expressions referied by {@HiddenCell}
                                            string newValue = filterValue;
                                            newValue = galrarix.Query.Library.Filter.NamedFilterDelayResolveHiddenReferences(restQueryDetails.publishItem.queryItem, filterItem, newValue);
                                            galrarix.Query.Library.Filter.NamedFilterResolver(restQueryDetails.publishItem.queryItem, ref newValue, true, true, false);
                                            filterValue = newValue.Replace("[^@", "{@");
                                            }

                                        if (filterValue2.Contains("{@") && filterValue2.Contains("}"))
                                            {
                                            // Delay re-write of cell expressions referied by {@HiddenCell}
                                            string newValue = filterValue2;
                                            newValue = galrarix.Query.Library.Filter.NamedFilterDelayResolveHiddenReferences(restQueryDetails.publishItem.queryItem, filterItem, newValue);
                                            galrarix.Query.Library.Filter.NamedFilterResolver(restQueryDetails.publishItem.queryItem, ref newValue, true, true, false);
                                            filterValue2 = newValue.Replace("[^@", "{@");
                                            }
                                        // Relative dates and periods are resolved again after the
                                        // named filter rewrite, with the same choice of culture as
                                        // before.
                                        if (restQueryDetails.security == null)
                                            {
                                            filterValue = galrarix.Query.Library.Filter.ResolveRelativeDatesAndPeriods(filterItem, filterValue, "");
                                            filterValue2 = galrarix.Query.Library.Filter.ResolveRelativeDatesAndPeriods(filterItem, filterValue2, "");
                                            }
                                        else
                                            {
                                            filterValue = galrarix.Query.Library.Filter.ResolveRelativeDatesAndPeriods(filterItem, filterValue, restQueryDetails.security.cultureCode);
                                            filterValue2 = galrarix.Query.Library.Filter.ResolveRelativeDatesAndPeriods(filterItem, filterValue2, restQueryDetails.security.cultureCode);
                                            }
                                        }


                                    // Need to Encrypt all expressions as XML processing fails if not encrypted in Client 
                                    if (filterValue.StartsWith("_Expression(") || (filterValue.Contains("{=") && filterValue.Contains("}")))
                                        {
                                        // A value counts as an expression when it starts with
                                        // "_Expression(" or contains both "{=" and "}". For
                                        // example "{=Today()}" is passed through
                                        // EncryptPrivate_xTDesP, while "{Region}" is left as it
                                        // is.
                                        filterValue = galrarix.Library.Data.EncryptPrivate_xTDesP(filterValue);
                                        }
                                    if (filterValue2.StartsWith("_Expression(") || (filterValue2.Contains("{=") && filterValue2.Contains("}")))
                                        {
                                        filterValue2 = galrarix.Library.Data.EncryptPrivate_xTDesP(filterValue2);
                                        }

                                    // The first rendered item's description is left as is. Each
                                    // later one gains two leading spaces and loses one trailing
                                    // newline.
                                    if (firstPromptItem)
                                        {
                                        firstPromptItem = false;
                                        }
                                    else
                                        {
                                        filterDesc = "  " + filterDesc;
                                        // Remove any blank lines at the end
                                        if (filterDesc.EndsWith("\n"))
                                            {
                                            filterDesc = galrarix.Library.Strings.ReplaceLast(filterDesc, "\n", "");
                                            }
                                        }

                                    // cellCount advances only for items that reach rendering. It
                                    // numbers the ids below and is compared with
                                    // promptFilterOptions.
                                    cellCount++;

                                    pc1 = "pl" + cellCount.ToString();
                                    pi1 = "pi" + cellCount.ToString(); 
                                    pi2 = pi1 + "_2";


                                    // By default the lookup link is the "Table" route built from
                                    // reconnectURL.
                                    String link = Library.RedirectBaseURL(reconnectURL, "Table", "", false);

                                    string lookupDataType = "";

                                    galrarix.Schema.Field.CalDataType dataType = galrarix.Query.Library.Filter.GetDataType(filterItem);
                                    // Date and DateTime items that are not sub-queries get a
                                    // LookupDate link and a Kendo date or date-time picker on pi1.
                                    switch (dataType)
                                        {
                                        case galrarix.Schema.Field.CalDataType.Date:
                                            if (!filterItem.attributes.SubQueryActive())
                                                {
                                                link = Library.RedirectBaseURL(reconnectURL, "LookupDate", "", false);
                                                lookupDataType = "Date";

                                                if (!hideFilterPromptButton)
                                                    { 
                                                    kendoInitializeObjects += kendoInitializeObjects1.Replace("#id", "#" + pi1);
                                                    }
                                                }
                                            break;

                                        case galrarix.Schema.Field.CalDataType.DateTime:
                                            if (!filterItem.attributes.SubQueryActive())
                                                {
                                                link = Library.RedirectBaseURL(reconnectURL, "LookupDate", "", false);
                                                lookupDataType = "DateTime";

                                                if (!hideFilterPromptButton)
                                                    {
                                                    kendoInitializeObjects += kendoInitializeObjects2.Replace("#id", "#" + pi1);
                                                    }
                                                }
                                            break;
                                        }

                                    if (typeIsPagePdf)
                                        {
                                        // For PagePdf reports the lookup link gains an encoded
                                        // height=100%.
                                        link = link + "&height=" + EncUrl ("100%");
                                        }

                                    if (!hideFilterPrompt)
                                        {
                                        // A visible item takes its value from the URL parameter
                                        // when one is given, otherwise from the stored value. The
                                        // value is then expression-resolved and passed through
                                        // EncryptPrivate_xTDesP again if it still looks like an
                                        // expression.
                                        filterValue = galrarix.Query.Library.Expression.ResolveFilter(_core, restQueryDetails.publishItem.queryItem, Library.UrlParamValueGet(inputName, filterValue));
                                        if (filterValue.StartsWith("_Expression(") || (filterValue.Contains("{=") && filterValue.Contains("}")))
                                            {
                                            filterValue = galrarix.Library.Data.EncryptPrivate_xTDesP(filterValue);
                                            }
                                        }

                                    if (!hideFilterPrompt && filterItem.CommentsGet().Length > 0)
                                        {
                                        // The comment text is HTML-encoded, has double quotes
                                        // turned into &quot; and is quote-protected. It becomes a
                                        // YAHOO tooltip bound to this item's label id, and the
                                        // tooltips are collected in comments and registered only
                                        // on the prompt path.
                                        string commentMultiLines = filterItem.CommentsGet();
                                        string commentMultiLinesParsed = (EncHtml(commentMultiLines)).Replace("\"","&quot;");
                                        string item = "YAHOO.example.container." + pc1 + " = new YAHOO.widget.Tooltip(\"tip" + pc1 + "\", { context:\"" + pc1 + "\", text:" + galrarix.Library.Data.QuoteProtect(commentMultiLinesParsed, "\"") + " });\r\n";
                                        comments += item;
                                        }

                                    // promptItemWidth holds this item's whole HTML fragment.
                                    // itemStyleExt sets the text input width (147px for dates,
                                    // 130px otherwise); itemStyleExt2 sets the select width
                                    // (147px, or 298px for multi-select).
                                    string promptItemWidth = "";
                                    string itemStyleExt = "";
                                    string itemStyleExt2 = ";width:147px";

                                    if (filterItem.IsPickListMultiSelect())
                                        { 
                                        itemStyleExt2 = ";width:298px;margin-top:1px;";
                                        }

                                    if (!hideFilterPrompt)
                                        {
                                        // Each visible item advances the row counter that controls
                                        // row opening and closing in multi-line mode.
                                        promptHideCount++;
                                        }

                                    bool hasNewLineFlag = false;
                                    // A description ending in a line break tag has every <br>,
                                    // </br> and <br/> removed. The flag then closes the row after
                                    // this item instead of leaving the break in the label.
                                    if (filterDesc.EndsWith("<br>") || filterDesc.EndsWith("</br>") || filterDesc.EndsWith("<br/>"))
                                        {
                                        filterDesc = filterDesc.Replace("<br>", "")
                                                               .Replace("</br>", "")
                                                               .Replace("<br/>", "");
                                        hasNewLineFlag = true;
                                        }

                                    string encFilterDesc = EncHtml(filterDesc);
                                    // A colon is appended unless the encoded description contains
                                    // both "<div" and "/". Checkboxes never get one, since their
                                    // label is moved next to the box.
                                    if (!encFilterDesc.ToLower().Contains("<div") || !encFilterDesc.Contains("/"))
                                        { 
                                        if (!filterItem.IsCheckbox())
                                            {
                                            encFilterDesc += ": ";
                                            }
                                        }

                                    // Table has MultiLine controls
                                    #region Multi Style
                                    if (restQueryDetails.publishItem.report.promptMultiLine)
                                        {
                                        // Optional rows start once cellCount reaches
                                        // promptFilterOptions, when that setting is above 1 and no
                                        // optional row has opened yet. For example, with
                                        // promptFilterOptions 4, cells 1 to 3 are normal and cell
                                        // 4 opens the first optional row.
                                        bool optionsStartNewRow = (restQueryDetails.publishItem.report.promptFilterOptions > 1 && cellCount >= restQueryDetails.publishItem.report.promptFilterOptions && !ignoreHideTag);

                                        // A visible item opens a new row when it is first in its
                                        // row, when only one item fits per row, or when the
                                        // optional rows begin. Otherwise it joins the current row.
                                        if (!hideFilterPrompt
                                            &&
                                            (promptHideCount == 1
                                            ||
                                            (restQueryDetails.publishItem.report.promptItemsPerRow <= 1)
                                            ||
                                            (optionsStartNewRow)))
                                            {
                                            if (lookupDataType.StartsWith("Date"))
                                                {
                                                itemStyleExt = ";width:147px";
                                                }
                                            else
                                                {
                                                itemStyleExt = ";width:130px";
                                                }

                                            // Every row opened after the threshold is marked
                                            // optional (promptOptHide, sl-flt-optional). The first
                                            // such row resets the counter to 1 and sets
                                            // ignoreHideTag, which adds the options toggle later.
                                            if (restQueryDetails.publishItem.report.promptFilterOptions > 1 && cellCount >= restQueryDetails.publishItem.report.promptFilterOptions)
                                                {
                                                if (!ignoreHideTag)
                                                    {
                                                    promptHideCount = 1;
                                                    }
                                                ignoreHideTag = true;
                                                promptItemWidth += "<tr sl-flt-optional='1' class='promptOptHide'>\r\n";
                                                }
                                            else
                                                {
                                                promptItemWidth += "<tr>\r\n";
                                                }
                                            // The label cell carries slFltName, the filter name
                                            // without its "flt" prefix. The value cell is left
                                            // open and closed after the input or the lookup
                                            // button.
                                            promptItemWidth += "<td class='promptLabel' id='" + pc1 + "' slFltName=\"" + EncHtml(galrarix.Library.Strings.ReplaceFirst(inputName,"flt", "")) + "\">" + encFilterDesc + "</td>\r\n";
                                            promptItemWidth += "<td>";
                                            }
                                        else
                                            {
                                            // Multi Style
                                            if (lookupDataType.StartsWith("Date"))
                                                {
                                                itemStyleExt = ";width:147px";
                                                }
                                            else
                                                {
                                                itemStyleExt = ";width:130px";
                                                }
                                            // A hidden item inside an open row still emits its
                                            // cells, hidden with display:none, so the row keeps
                                            // its column count.
                                            if (hideFilterPrompt)
                                                {
                                                promptItemWidth += "<td class='promptLabel' style='display:none'>" + encFilterDesc + "</td>\r\n";
                                                promptItemWidth += "<td style='display: none'>";
                                                }
                                            else
                                                { 
                                                promptItemWidth += "<td class='promptLabel' id='" + pc1 + "' slFltName=\"" + EncHtml(galrarix.Library.Strings.ReplaceFirst(inputName, "flt", "")) + "\">" + encFilterDesc + "</td>\r\n";
                                                promptItemWidth += "<td>";
                                                }
                                            }
                                        }
                                    else
                                        {
                                        // Single line label
                                        promptItemWidth += "<label class='promptLabel' id='" + pc1 + "' slFltName=\"" + EncHtml(galrarix.Library.Strings.ReplaceFirst(inputName, "flt", "")) + "\">" + encFilterDesc + "</label>";
                                        }
                                    #endregion

                                    #region Single Value
                                    // For a Date, DateTime or Time
                                    // YYYY/MM/DD

                                    string dataTypeExtended = galrarix.Query.Library.Filter.GetDataTypeExtended(filterItem);
                                    // Opens a dataEntryItem div that is not closed here. The
                                    // lookup-button code or the hidden-item wrapper adds the
                                    // closing </div>. slFltId is the cell number; for example
                                    // "pi3" gives "3".
                                    string dataEntryItemHeader = "<div class='dataEntryItem' slFltName=\"" + EncHtml(galrarix.Library.Strings.ReplaceFirst(inputName, "flt", "")) + "\" slFltId=\"" + pi1.Replace("pi","") + "\">";

                                    // {_keyPress} stays as a marker until the form is finished. It
                                    // then becomes a keypress handler, a disabled attribute, or
                                    // nothing.
                                    string singleStyle = dataEntryItemHeader + "<input class=\"prompt k-input k-textbox\" type=\"text\" slExType=\"" + dataTypeExtended + "\" id=\"" + pi1 + "\" name=\"" + EncHtml(inputName) + "\" autocomplete='off' " + slUseDesc + " style=\"" + itemStyleExt + "\" value=\"" + EncHtml(filterValue) + "\" {_keyPress} />\r\n";
                                    if (filterItem.IsCheckbox())
                                        {
                                        string isCheckedFlag = "";
                                        string checkBoxYes = filterItem.IsCheckboxYes("");
                                        string checkBoxNo = filterItem.IsCheckboxNo("");

                                        // With neither yes nor no value defined, the checkbox uses
                                        // "1" and "0".
                                        if (checkBoxYes.Length == 0 && checkBoxNo.Length == 0)
                                            {
                                            checkBoxYes = "1";
                                            checkBoxNo = "0";
                                            }

                                        // The box is ticked when the value equals the yes value
                                        // ignoring case, equals "ticked" or "1", or matches a
                                        // cell-reference yes value after both are groomed of
                                        // invalid characters.
                                        if (filterValue.Length > 0)
                                            {
                                            if (filterValue.Equals(checkBoxYes, StringComparison.OrdinalIgnoreCase))
                                                {
                                                isCheckedFlag = " checked ";
                                                }
                                            else if (filterValue.Equals("ticked") || filterValue.Equals("1"))
                                                {
                                                isCheckedFlag = " checked ";
                                                }
                                            else if ((checkBoxYes.StartsWith("@") || checkBoxYes.StartsWith("{@")) 
                                                && 
                                                galrarix.Library.Strings.CodeGroomForInvalidChars(filterValue).Equals(galrarix.Library.Strings.CodeGroomForInvalidChars(checkBoxYes)))
                                                {
                                                isCheckedFlag = " checked ";
                                                }
                                            }
                                        else
                                            {
                                            // No Value Specified
                                            if (checkBoxYes.Length == 0)
                                                {
                                                isCheckedFlag = " checked ";
                                                }
                                            else
                                                {
                                                // Is a Cell Expression so check it
                                                if (checkBoxYes.StartsWith("@") || checkBoxYes.StartsWith("{@"))
                                                    {
                                                    isCheckedFlag = " checked ";
                                                    }
                                                }
                                            }

                                        string isLockedFlag = "";
                                        if (isLocked)
                                            {
                                            isLockedFlag = " disabled ";
                                            }

                                        // The checkbox replaces the text input. slCheckYes and
                                        // slCheckNo carry the values the client posts for each
                                        // state.
                                        singleStyle = dataEntryItemHeader + "<input class=\"\" type=\"checkbox\" slExType=\"" + dataTypeExtended + "\" id=\"" + pi1 + "\" name=\"" + EncHtml(inputName) + "\" slCheckYes=\"" + EncHtml(checkBoxYes) + "\"  slCheckNo=\"" + EncHtml(checkBoxNo) + "\"  " + isCheckedFlag + isLockedFlag + " />\r\n";
                                        // When the yes or no value is a cell reference, clicks
                                        // call ReportPromptToggle, and it also runs once at
                                        // document ready to set the initial state.
                                        if (checkBoxYes.StartsWith("@") || checkBoxYes.StartsWith("{@") || checkBoxNo.StartsWith("@") || checkBoxNo.StartsWith("{@"))
                                            {
                                            // Add the value detection to Checkboxs that uses a cell for its Yes and/Or No values.
                                            singleStyle = galrarix.Library.Strings.ReplaceFirst(singleStyle, "<input class", "<input onclick='ReportPromptToggle(this);' class");
                                            kendoInitializeObjects += "ReportPromptToggle($('#" + pi1 + "'));\r\n";
                                            }

                                        // Check Left hand corner, if not found, place next to the input box
                                        if (restQueryDetails.publishItem.report.promptMultiLine && promptItemWidth.Contains("</td>"))
                                            {
                                            // In multi-line mode the label text between "'pc1'>"
                                            // and "</td>" is cut out. The checkbox and a matching
                                            // label go into that label cell, and the cell spans
                                            // two columns.
                                            string lookFor = "'" + pc1 + "'>";

                                            string closingCell = "";
                                            string labelBit = "";
                                            if (galrarix.Library.Strings.FindBlock(lookFor, "</td>", ref promptItemWidth, out closingCell, out labelBit))
                                                {
                                                // Replace the Input Window with a Label (which allows a check against it)
                                                singleStyle += "<label style='margin-top:2px;margin-right:4px;' for='" + pi1 + "' >" + labelBit.Trim() +  "</label>";
                                                // Every "<td " in the fragment becomes colspan 2.
                                                // Clearing singleStyle and encFilterDesc stops the
                                                // checkbox from being appended a second time.
                                                promptItemWidth = promptItemWidth.Replace(closingCell, lookFor + singleStyle + "</td>").Replace ("<td ", "<td colspan='2' ");
                                                singleStyle = "";
                                                encFilterDesc = "";
                                                }
                                            }
                                        else
                                            {
                                            // The TitleBit is after the filterValue, lets find it, shift it infront and move the end CheckBox back one
                                            string titleBit = galrarix.Library.Strings.MidZ(promptItemWidth, promptItemWidth.LastIndexOf("<label "), 9000);
                                            promptItemWidth = galrarix.Library.Strings.ReplaceLast(promptItemWidth, titleBit, "");

                                            // Replace the Input Window with a Label (which allows a check against it)
                                            singleStyle += titleBit.Replace("<label ", "<label style='margin-top:2px;margin-right:4px;' for='" + pi1 + "' ");
                                            }
                                        }
                                    // Line Styler
                                    else if (filterItem.codePath.StartsWith ("/Password", StringComparison.OrdinalIgnoreCase) || filterItem.name.Equals ("Password", StringComparison.OrdinalIgnoreCase) || filterItem.codePath.Equals ("/__sysFldPassword"))
                                        {
                                        // Password fields render as a password input with no
                                        // dataEntryItem div, so the div-closing step further down
                                        // does not apply to them.
                                        singleStyle = "<input class=\"prompt k-input k-textbox\" type=\"password\" id=\"" + pi1 + "\" name=\"" + EncHtml(inputName) + "\" style=\"\" value=\"" + EncHtml(filterValue) + "\" {_keyPress} />\r\n";
                                        }
                                    #endregion

                                    #region Pick List
                                    string pickListStyle = "";
                                    string pickListStyle2 = "";
                                    string pickListEntries = "";
                                    string pickListEntries2 = "";

                                    bool isPickList = false;
                                    // A select list is used when the custom list is set and is not
                                    // "<ALL>", when the pick list is static, or when
                                    // GetLookupStatic reports a static lookup.
                                    if (filterItem.IsPickList())
                                        {
                                        if (filterItem.PickListCustomListGet().Trim().Length > 0 && !filterItem.PickListCustomListGet().Trim().Equals("<ALL>"))
                                            {
                                            isPickList = true;
                                            }
                                        else if (filterItem.IsPickListStatic())
                                            {
                                            isPickList = true;
                                            }
                                        else if (galrarix.Query.Library.Filter.GetLookupStatic(filterItem))
                                            {
                                            isPickList = true;
                                            }
                                        }

                                    if (isPickList)
                                        {
                                        // pickListStyle holds the from select and pickListStyle2
                                        // the to select. pickListEntries and pickListEntries2 hold
                                        // their options.
                                        pickListStyle = "<select class=\"prompt k-input k-textbox\" id=\"" + pi1 + "\" name=\"" + EncHtml(inputName) + "\" style=\"" + itemStyleExt2 + "\"" + slUseDesc + ">\r\n";

                                        if (filterItem.IsPickListMultiSelect())
                                            {
                                            // Multi-select and any-value lists become Kendo
                                            // widgets, so the Kendo textbox classes are removed
                                            // from the select.
                                            kendoInitializeObjects += kendoInitializeObjects4.Replace("#id", "#" + pi1);
                                            // remove the JQuery KendoUI Styler
                                            pickListStyle = pickListStyle.Replace(" k-input k-textbox", "");
                                            }
                                        else if (filterItem.IsPickListAllowAnyValues())
                                            {
                                            kendoInitializeObjects += kendoInitializeObjects3.Replace("#id", "#" + pi1);
                                            // remove the JQuery KendoUI Styler
                                            pickListStyle = pickListStyle.Replace(" k-input k-textbox", "");
                                            }

                                        // The list is split on "|" when it contains one, otherwise
                                        // on ",". For example "A|B,C" gives "A" and "B,C", while
                                        // "A,B" gives "A" and "B".
                                        string filterPickList = filterItem.PickListCustomListGet();
                                        if (filterPickList.Trim().Length > 0 && !filterPickList.Trim().Equals("<ALL>"))
                                            {
                                            // The character that must be used to keep the fields in line - will either be a , or a | - needed specially when the Description is attached
                                            char delimChar = '|';
                                            if (!filterPickList.Contains("|"))
                                                {
                                                delimChar = ',';
                                                }                                                

                                            // Resolve any embedded tags
                                            if (filterPickList.Contains("{") && filterPickList.Contains("}"))
                                                {
                                                // Embedded {...} tags are resolved against the
                                                // query's product, table and user session. Any
                                                // failure, such as a missing product or session,
                                                // leaves the list text as it was.
                                                try
                                                    {
                                                    galrarix.Library.Resolver resolver = new galrarix.Library.Resolver(restQueryDetails.publishItem.queryItem);
                                                    _core.product.FindCodeFuzzy(restQueryDetails.publishItem.queryItem.productCode, out resolver._productItem);
                                                    resolver._productItem.table.FindCode(restQueryDetails.publishItem.queryItem.tableCode, true, out resolver._tableItem);
                                                    _core.server.userSession.FindChannelID(restQueryDetails.security.sessionItem.id, out resolver._userSession);
                                                    resolver.Parse(ref filterPickList);
                                                    }
                                                catch
                                                    {
                                                    }
                                                }


                                            // Picklist has been filled in with a custom entries
                                            if (filterPickList.Contains("<from>") || filterPickList.Contains("<to>"))
                                                {
                                                // pick list can support <from></from><to></to> to pre-define value and window options
                                                string block_Out;
                                                // <from>...</from> fills the first select and
                                                // <to>...</to> fills the second. For example
                                                // "<from>1|2</from><to>8|9</to>" gives options 1 and
                                                // 2, then 8 and 9.
                                                string range_Out;
                                                if (galrarix.Library.Strings.FindBlock("<from>", "</from>", ref filterPickList, out block_Out, out range_Out))
                                                    {
                                                    foreach (string item in range_Out.Split(delimChar))
                                                        {
                                                        // Each entry is trimmed and split at the description
                                                        // separator. The value is followed by the separator
                                                        // and the trimmed description, and the select gets
                                                        // slOption with the separator the first time a
                                                        // description is seen.
                                                        string entry = item.Trim();
                                                        if (item.Length == 0)
                                                            {
                                                            entry = item;
                                                            }

                                                        // Detect the Description Seperator
                                                        string descSep = filterItem.IsPickListShowDescriptionSep();
                                                        if (entry.Contains(descSep))
                                                            {
                                                            string entryDesc = galrarix.Library.Strings.MidZ(entry, entry.IndexOf(descSep) + descSep.Length, 1000).Trim();
                                                            entry = galrarix.Library.Strings.MidZ(entry, 0, entry.IndexOf(descSep));
                                                            if (entryDesc.Length > 0)
                                                                {
                                                                if (!pickListStyle.Contains("slOption=\""))
                                                                    {
                                                                    pickListStyle = pickListStyle.Replace("<select ", "<select slOption=\"" + filterItem.IsPickListShowDescriptionSep() + "\" ");
                                                                    }

                                                                // Add the > - since entryDesc has a value we know we must add it
                                                                entry = entry + descSep + entryDesc;
                                                                }
                                                            }

                                                        pickListEntries += "<option>" + EncHtml(entry) + "</option>\r\n";
                                                        }
                                                    }
                                        
                                                if (galrarix.Library.Strings.FindBlock("<to>", "</to>", ref filterPickList, out block_Out, out range_Out))
                                                    {
                                                        // The <to> block is parsed the same way, but into
                                                        // pickListEntries2, which the second select uses.
                                                        foreach (string item in range_Out.Split(delimChar))
                                                            {
                                                            string entry = item.Trim();
                                                            if (item.Length == 0)
                                                                {
                                                                entry = item;
                                                                }

                                                            // Detect the Description Seperator
                                                            string descSep = filterItem.IsPickListShowDescriptionSep();
                                                            if (entry.Contains(descSep))
                                                                {
                                                                string entryDesc = galrarix.Library.Strings.MidZ(entry, entry.IndexOf(descSep) + descSep.Length, 1000).Trim();
                                                                entry = galrarix.Library.Strings.MidZ(entry, 0, entry.IndexOf(descSep));
                                                                if (entryDesc.Length > 0)
                                                                    {
                                                                    if (!pickListStyle.Contains("slOption=\""))
                                                                        {
                                                                        pickListStyle = pickListStyle.Replace("<select ", "<select slOption=\"" + filterItem.IsPickListShowDescriptionSep() + "\" ");
                                                                        }

                                                                    // Add the > - since entryDesc has a value we know we must add it
                                                                    entry = entry + descSep + entryDesc;
                                                                    }
                                                                }

                                                            pickListEntries2 += "<option>" + EncHtml(entry) + "</option>\r\n";
                                                        }
                                                    }
                                                }
                                            else
                                                {
                                                // A list without from/to blocks is parsed into
                                                // pickListEntries only. The second select, if any,
                                                // reuses it.
                                                foreach (string item in filterPickList.Split(delimChar))
                                                    {
                                                    string entry = item.Trim();
                                                    if (item.Length == 0)
                                                        {
                                                        entry = item;
                                                        }

                                                    // Detect the Description Seperator
                                                    string descSep = filterItem.IsPickListShowDescriptionSep();
                                                    if (entry.Contains(descSep))
                                                        {
                                                        string entryDesc = galrarix.Library.Strings.MidZ(entry, entry.IndexOf(descSep) + descSep.Length, 1000).Trim();
                                                        entry = galrarix.Library.Strings.MidZ(entry, 0, entry.IndexOf(descSep));
                                                        if (entryDesc.Length > 0)
                                                            {
                                                            if (!pickListStyle.Contains("slOption=\""))
                                                                {
                                                                pickListStyle = pickListStyle.Replace("<select ", "<select slOption=\"" + filterItem.IsPickListShowDescriptionSep() + "\" ");
                                                                }

                                                            // Add the description
                                                            entry = entry + descSep + entryDesc;
                                                            }
                                                        }

                                                    pickListEntries += "<option>" + EncHtml(entry) + "</option>\r\n";
                                                    }
                                                }
                                            }
                                        else
                                            {
                                            // Dynamic lists run a lookup on a clone, so the
                                            // published query is not changed. The clone is put in
                                            // Lookup mode with this filter's code path as its only
                                            // output column.
                                            try
                                                {
                                                // -- Save Logic --
                                                galrarix.Query.Command.Item saveFilter = restQueryDetails.publishItem.queryItem.Clone();

                                                saveFilter.mode = galrarix.Query.QueryMode.Lookup;

                                                saveFilter.output.Clear();

                                                // Add the criteria being searched for
                                                galrarix.Query.Command.OutputItem outputItem = new Query.Command.OutputItem(filterItem.codePath);
                                                saveFilter.output.Add(outputItem);
                                                // -- Save Logic --

                                                galrarix.Query.Lookup lookup= new galrarix.Query.Lookup( _core);
                                                // "<ALL>" lists get a leading <ALL> option. The
                                                // clone's filter at itemCount is marked as a
                                                // buffered pick list, and errors are ignored when
                                                // the item lacks the needed structure.
                                                if (filterPickList.Trim().Equals("<ALL>"))   // the "<ALL>" is used by many Picklist Lookups so is cached
                                                    {
                                                    pickListEntries += "<option>" + EncHtml("<ALL>") + "</option>\r\n";

                                                    try
                                                        {
                                                        // Update the Filter with the Lookup preference
                                                        saveFilter.filter.items[itemCount].PickListBufferSet(true, "", filterItem.IsPickListShowDescription(), filterItem.IsPickListMultiSelect(), filterItem.IsPickListAllowAnyValues(), filterItem.IsPickListStatic(), filterItem.IsWildCardSearch());
                                                        }
                                                    catch
                                                        {
                                                        // filter item does not have the required internal structures
                                                        }
                                                    }

                                                Query.Command.Item newItem;
                                                // Executed for the user session, with itemCount
                                                // telling the lookup which filter is being listed.
                                                // If it fails, no options are added.
                                                if (lookup.Execute(restQueryDetails.security.userDetails.userSessionID, saveFilter, itemCount, out newItem))
                                                    {
                                                    galrarix.Query.Command.Objects.MainDetails details = newItem.details as Query.Command.Objects.MainDetails;
                                                    if (details != null && details.dataResults != null && details.dataResults.row != null && details.dataResults.row.items.Count > 0)
                                                        {
                                                        foreach (Query.Data.RowItem row in details.dataResults.row.items)
                                                            {
                                                            // The first cell is formatted by the first column's
                                                            // format: date first, then number, then period. If
                                                            // formatting throws, the plain FormatObject text is
                                                            // kept.
                                                            string rowFormatted = galrarix.Library.Strings.FormatObject(row.cell[0].value);

                                                            try 
                                                                { 
                                                                if (details.dataResults.column.items[0].format != null)
                                                                    {
                                                                    if (details.dataResults.column.items[0].format.fDate.Active())
                                                                        {
                                                                        rowFormatted = details.dataResults.column.items[0].format.fDate.GetText(row.cell[0].value);
                                                                        } 
                                                                    else if (details.dataResults.column.items[0].format.fNumber.Active())
                                                                        {
                                                                        rowFormatted = details.dataResults.column.items[0].format.fNumber.GetText(row.cell[0].value);
                                                                        }
                                                                    else if (details.dataResults.column.items[0].format.fPeriod != null && details.dataResults.column.items[0].format.fPeriod.Active())
                                                                        {
                                                                        rowFormatted = details.dataResults.column.items[0].format.fPeriod.GetText(row.cell[0].value);
                                                                        }
                                                                    }
                                                                }
                                                            catch
                                                                {
                                                                }

                                                            string optionValue = rowFormatted;

                                                            // Detect the Description Seperator
                                                            string descSep = filterItem.IsPickListShowDescriptionSep();
                                                            // When descriptions are shown and a second cell
                                                            // exists, a non-blank description is appended after
                                                            // the separator. The "<select class=" replacement
                                                            // only matches until slOption has been inserted, so
                                                            // it takes effect once.
                                                            if (filterItem.IsPickListShowDescription() && row.cell.Count > 1)
                                                                {
                                                                string optionDesc = galrarix.Library.Strings.FormatObject(row.cell[1].value);
                                                                if (optionDesc.Trim().Length > 0)
                                                                    {
                                                                    // Add the description
                                                                    rowFormatted = optionValue + descSep + galrarix.Library.Strings.FormatObject(row.cell[1].value);
                                                                    }
                                                                // Descsep is used up above
                                                                pickListStyle = pickListStyle.Replace("<select class=", "<select slOption=\"" + descSep +  "\" class=");
                                                                }
                                                            else if (lookup.filterWasFixedLookup && row.cell.Count > 1 && galrarix.Library.Strings.FormatObject(row.cell[1].value).Length > 0)
                                                                {
                                                                // When a Cell is used as a FilterValue then it might have the Value in the first column, but a description typically in the second column
                                                                // This returns the description value, which for a url, prompt for display purpses is better.
                                                                rowFormatted = galrarix.Library.Strings.FormatObject(row.cell[1].value).Trim();
                                                                }

                                                            if (!pickListEntries.Contains("<option>" + EncHtml(rowFormatted) + "</option>\r\n"))
                                                                {
                                                                // With use-first-value and no URL parameter given,
                                                                // the first new row is added as a selected option.
                                                                if ((pickListEntries.Length == 0) && filterItem.attributes.SubQueryUseFirstValueAsDefault()  && inputAPITokenPresent == false)
                                                                    {
                                                                    pickListEntries = "<option selected value=\"" + galrarix.Library.Strings .HtmlEncode(optionValue) + "\">" + EncHtml(rowFormatted) + "</option>\r\n";
                                                                    }
                                                                            
                                                                pickListEntries = pickListEntries + "<option value=\"" + galrarix.Library.Strings.HtmlEncode(optionValue) + "\">" + EncHtml(rowFormatted) + "</option>\r\n";
                                                                }
                                                            }
                                                        }
                                                    }
                                                }
                                            catch
                                                {
                                                // so the filter does not have the required internal structures
                                                }
                                            }

                                        // When neither list has entries, both select styles are
                                        // cleared, and the item falls back to a text input with a
                                        // lookup widget or button.
                                        if ((!String.IsNullOrEmpty (pickListEntries)) || (!String.IsNullOrEmpty (pickListEntries2)))
                                            { 
                                            // Select Lists an ony be <in> operator with single values
                                            if (!galrarix.Query.Library.Filter.SingleValuesOnly(filterItem, restQueryDetails.publishItem.queryItem.mode) && !filterItem.IsPickListMultiSelect())
                                                {
                                                if (String.IsNullOrEmpty (pickListEntries2))
                                                    { 
                                                    if (!pickListEntries.Contains("<option>" + EncHtml(filterValue2) + "</option>"))
                                                        {
                                                        pickListEntries = "<option>" + EncHtml(filterValue2) + "</option>\r\n" + pickListEntries;
                                                        }
                                                    }
                                                else
                                                    {
                                                    if (!pickListEntries2.Contains("<option>" + EncHtml(filterValue2) + "</option>"))
                                                        {
                                                        pickListEntries2 = "<option>" + EncHtml(filterValue2) + "</option>\r\n" + pickListEntries2;
                                                        }
                                                    }
                                                }

                                            // An "<in>" value with a list in filterValue2 is moved
                                            // into the select. A multi-select receives the values
                                            // as a Kendo array; a single select gets "<<" plus the
                                            // list as its value.
                                            if (filterValue.Equals("<in>"))
                                                {
                                                if (filterValue2.Length > 0)
                                                    {
                                                    // Found Spec contains <in> tag for select value need to force this back to the selection list
                                                    if (filterItem.IsPickListMultiSelect())
                                                        {   
                                                        string initializedValues = "";
                                                        for (int vals = 0; vals < filterItem.items.Count; vals++)
                                                            { 
                                                            // With the Array we need to zero in on any options
                                                            if (initializedValues.Length > 0)
                                                                {
                                                                initializedValues += ",";
                                                                }

                                                            string itemValue = filterItem.items[vals].value;
                                                            string itemValueHtml = EncHtml(itemValue);
                                                            string optionBlock;
                                                            string optionText;
                                                            // When a value has no exact option but an option
                                                            // starts with the value followed by " - ", the
                                                            // option's text is used. For example "UK" with
                                                            // "<option>UK - United Kingdom</option>" becomes "UK
                                                            // - United Kingdom"; a match that runs into the next
                                                            // option is rejected.
                                                            if (!pickListEntries.Contains("<option>" + itemValueHtml + "</") && galrarix.Library.Strings.FindBlock("<option>" + itemValueHtml + " - ", "</", ref pickListEntries, out optionBlock, out optionText) &&
                                                                    !optionText.Contains("<option"))
                                                                {
                                                                itemValue = itemValue + " - " + galrarix.Library.Strings.HtmlDecode(optionText);
                                                                }

                                                            initializedValues += "\"" + EncJS(itemValue) + "\"";
                                                            }
                                                        kendoInitializeObjects += "$(\"#" + pi1 + "\").data(\"kendoMultiSelect\").value([" + initializedValues + "]);\r\n";
                                                        }
                                                    else
                                                        {
                                                        // Just add the <in> reference value and overrule the useful but <in>
                                                        filterValue2 = "<<" + filterValue2;
                                                        if (!pickListEntries.Contains("<option>" + EncHtml(filterValue2) + "</option>"))
                                                            {
                                                            pickListEntries = "<option>" + EncHtml(filterValue2) + "</option>\r\n" + pickListEntries;
                                                            }
                                                        filterValue = filterValue2;
                                                        filterValue2 = "";
                                                        }
                                                    }
                                                }
                                            else if (filterValue.StartsWith("<<") && filterItem.op == Query.Command.FilterOperator.NotIn)
                                                {
                                                // A NotIn filter whose value starts with "<<" builds
                                                // the same array, but sets it through
                                                // LookupMultiSelectSetValuesOrText. A single select
                                                // just gets the value as its first option.
                                                if (filterItem.IsPickListMultiSelect())
                                                    {
                                                    // With the Array we need to zero in on any options
                                                    string initializedValues = "";
                                                    for (int vals = 0; vals < filterItem.items.Count; vals++)
                                                        {
                                                        if (initializedValues.Length > 0)
                                                            {
                                                            initializedValues += ",";
                                                            }

                                                        string itemValue = filterItem.items[vals].value;
                                                        string itemValueHtml = EncHtml(itemValue);
                                                        string optionBlock;
                                                        string optionText;
                                                        if (!pickListEntries.Contains("<option>" + itemValueHtml + "</") && galrarix.Library.Strings.FindBlock("<option>" + itemValueHtml + " - ", "</", ref pickListEntries, out optionBlock, out optionText) &&
                                                            !optionText.Contains ("<option"))
                                                            { 
                                                            itemValue = itemValue + " - " + galrarix.Library.Strings.HtmlDecode(optionText);
                                                            }

                                                            initializedValues += "\"" + EncJS(itemValue) + "\"";
                                                        }

                                                    kendoInitializeObjects += "LookupMultiSelectSetValuesOrText(\"#" + pi1 + "\",[" + initializedValues + "]);\r\n";
                                                    }
                                                else
                                                    {
                                                    if (!pickListEntries.Contains("<option>" + EncHtml(filterValue) + "</option>"))
                                                        {
                                                        pickListEntries = "<option>" + EncHtml(filterValue) + "</option>\r\n" + pickListEntries;
                                                        }
                                                    }
                                                }
                                            else
                                                { 
                                                // In all other cases the current value is made the
                                                // first option unless it is already present.
                                                if (!pickListEntries.Contains("<option>" + EncHtml(filterValue) + "</option>"))
                                                    {
                                                    pickListEntries = "<option>" + EncHtml(filterValue) + "</option>\r\n" + pickListEntries;
                                                    }
                                                }

                                            if (filterItem.attributes.SubQueryUseFirstValueAsDefault())
                                                {
                                                // In a first value scan remove the empty as this dropdown does not support nulls
                                                 pickListEntries = galrarix.Library.Strings.ReplaceFirst(pickListEntries, "<option></option>","");
                                                }

                                            // Finally remove any <ALL> options found in the output unless by result of an empty return
                                            string option_ALL_preblock;
                                            string option_ALL_block;
                                            // When the item asks for <ALL> to be removed, the
                                            // first span from "<option>&lt;ALL&gt;" to "</option>"
                                            // is deleted from the options.
                                            if (filterItem.IsRemoveAll() && galrarix.Library.Strings.FindBlock("<option>&lt;ALL&gt;", "</option>", ref pickListEntries, out option_ALL_preblock, out option_ALL_block))
                                                {
                                                pickListEntries = pickListEntries.Replace(option_ALL_preblock, "");
                                                }

                                            // Closes the from select. pickListStyle is now the
                                            // complete from control.
                                            pickListStyle += pickListEntries + "</select>\r\n";

                                            // When no option is marked selected yet, an empty
                                            // multi-select is cleared explicitly so Kendo does not
                                            // take the first value. Otherwise the option matching
                                            // the current value is marked selected.
                                            if (!pickListStyle.Contains("option selected>"))
                                                {
                                                // If the given option was not found insert it here as the "selected" value
                                                if (filterItem.IsPickListMultiSelect() && filterValue.Length == 0)
                                                    {
                                                    // In a Multiselect, it will take the first value, so if there is no-value we must specify an Empty selection
                                                    kendoInitializeObjects += "$(\"#" + pi1 + "\").data(\"kendoMultiSelect\").value([]);\r\n";
                                                    }
                                                else
                                                    { 
                                                    pickListStyle = pickListStyle.Replace("<option>" + EncHtml(filterValue) + "</option>", "<option selected>" + EncHtml(filterValue) + "</option>");
                                                    }
                                                }

                                            // Range filters, not multi-select, whose pick list
                                            // covers "to" get a second select with id pi2. It uses
                                            // the to entries when present, else the from entries,
                                            // and marks the current to value selected.
                                            if (!galrarix.Query.Library.Filter.SingleValuesOnly(filterItem, restQueryDetails.publishItem.queryItem.mode) && !filterItem.IsPickListMultiSelect() && filterItem.IsPickList("to"))
                                                {
                                                // The Between To Pick List
                                                pickListStyle2 = "<select class=\"prompt k-input k-textbox\" id=\"" + pi2 + "\" name=\"" + EncHtml(inputName2) + "\" style=\"margin-right:0px" + itemStyleExt2 + "\" >\r\n";
                                                if (filterItem.IsPickListAllowAnyValues())
                                                    {
                                                    kendoInitializeObjects += kendoInitializeObjects3.Replace("#id", "#" + pi2);
                                                    // remove the JQuery KendoUI Styler
                                                    pickListStyle2 = pickListStyle2.Replace(" k-input k-textbox", "");
                                                    }

                                                if (!String.IsNullOrEmpty(pickListEntries2))
                                                    { 
                                                    pickListStyle2 = pickListStyle2 + pickListEntries2 + "</select>\r\n";
                                                    }
                                                else
                                                    {
                                                    pickListStyle2 = pickListStyle2 + pickListEntries + "</select>\r\n";
                                                    }

                                                pickListStyle2 = pickListStyle2.Replace("<option>" + EncHtml(filterValue2) + "</option>", "<option selected>" + EncHtml(filterValue2) + "</option>");
                                                }

                                            // Only a pick list that covers "from" replaces the
                                            // text input. Otherwise the text input stays, but the
                                            // non-empty pickListStyle still suppresses the lookup
                                            // button.
                                            if (filterItem.IsPickList("from"))
                                                {
                                                // The From Pick List
                                                singleStyle = pickListStyle;
                                                }
                                            }
                                        else
                                            {
                                            pickListStyle = "";
                                            pickListStyle2 = "";
                                            }
                                        }
                                    #endregion

                                    // If has formatting for a specific tag
                                    if (lookupDataType.StartsWith("Date"))
                                        {
                                        // Date inputs lose the Kendo textbox classes, since the
                                        // Kendo date picker attached earlier does its own styling.
                                        singleStyle = singleStyle.Replace("prompt k-input k-textbox", "prompt"); // remove kendo texbox extender
                                        }

                                    if (filterItem.IsPickListMultiSelect())
                                        {
                                        // Multi-select value cells span two columns to fit the
                                        // wider 298px control.
                                        promptItemWidth = promptItemWidth.Replace("<td>", "<td colspan='2'>");
                                        }

                                    // The item's main control (text input, checkbox, password or
                                    // select) is appended after its label.
                                    promptItemWidth += singleStyle;

                                    // Method to determine which prompt operators can be used
                                    galrarix.Query.Library.Filter.AutoAdjustOperatorBasedOnValues(filterItem, restQueryDetails.publishItem.queryItem.mode, filterValue, filterValue2);


                                    // A use-first-value sub-query that is not static and has no
                                    // URL parameter looks up its first value. The value then
                                    // becomes the item's default.
                                    if (filterItem.attributes != null)
                                        {
                                        if (filterItem.attributes.Active() && filterItem.attributes.SubQueryUseFirstValueAsDefault())
                                            {
                                            if (!filterItem.IsPickListStatic() && inputAPITokenPresent==false) // if is a Static Data Set then no need to do a First Value, it already has it
                                                {
                                                // Ask the lookup item to confirm just itself without complex filtering
                                                try
                                                    {
                                                    // -- Save Logic --
                                                    galrarix.Query.Command.Item saveFilter = restQueryDetails.publishItem.queryItem.Clone();

                                                    // The same cloned Lookup query is used as for pick
                                                    // lists, but limited to one row through filter.top.
                                                    saveFilter.mode = galrarix.Query.QueryMode.Lookup;

                                                    saveFilter.output.Clear();

                                                    // Add the criteria being searched for
                                                    galrarix.Query.Command.OutputItem outputItem = new Query.Command.OutputItem(filterItem.codePath);
                                                    saveFilter.output.Add(outputItem);
                                                    // -- Save Logic --

                                                    galrarix.Query.Lookup lookup = new galrarix.Query.Lookup(_core);

                                                    // Only extract the first value so that's why Take is being set
                                                    saveFilter.filter.top = 1;

                                                    Query.Command.Item newItem;
                                                    if (lookup.Execute(restQueryDetails.security.userDetails.userSessionID, saveFilter, itemCount, out newItem))
                                                        {
                                                        galrarix.Query.Command.Objects.MainDetails details = newItem.details as Query.Command.Objects.MainDetails;
                                                        if (details != null && details.dataResults != null && details.dataResults.row != null && details.dataResults.row.items.Count > 0)
                                                            {
                                                            foreach (Query.Data.RowItem row in details.dataResults.row.items)
                                                                {
                                                                // The value is formatted with the column's date,
                                                                // number or period format, as for pick list rows.
                                                                string val = galrarix.Library.Strings.FormatObject(row.cell[0].value);
                                                                
                                                                try
                                                                    { 
                                                                    if (details.dataResults.column.items[0].format != null)
                                                                        {
                                                                        if (details.dataResults.column.items[0].format.fDate.Active())
                                                                            {
                                                                            val = details.dataResults.column.items[0].format.fDate.GetText(row.cell[0].value);
                                                                            } 
                                                                        else if (details.dataResults.column.items[0].format.fNumber.Active())
                                                                            {
                                                                            val = details.dataResults.column.items[0].format.fNumber.GetText(row.cell[0].value);
                                                                            }
                                                                        else if (details.dataResults.column.items[0].format.fPeriod != null && details.dataResults.column.items[0].format.fPeriod.Active())
                                                                            {
                                                                            val = details.dataResults.column.items[0].format.fPeriod.GetText(row.cell[0].value);
                                                                            }
                                                                        }
                                                                    }
                                                                catch
                                                                    {
                                                                    }

                                                                try
                                                                    {
                                                                    // The first value is written into every value of the
                                                                    // live filter item, not the clone, so later operator
                                                                    // and multi-select steps see it. Errors are ignored.
                                                                    foreach (Query.Command.FilterValue argValueItem in filterItem.items)
                                                                        {
                                                                        argValueItem.value = val;
                                                                        argValueItem.unresolvedValue = val;
                                                                        }
                                                                    }
                                                                catch
                                                                    {
                                                                    }
                                                                
                                                                string block_In;
                                                                string range_In;
                                                                // The first value="..." attribute in the item's HTML
                                                                // is replaced. If none is found, the empty,
                                                                // "&lt;ALL&gt;" and "&lt;in&gt;" value attributes
                                                                // are replaced with the encoded first value.
                                                                if (galrarix.Library.Strings.FindBlock(" value=\"", "\"", ref promptItemWidth, out block_In, out range_In))
                                                                    {
                                                                    promptItemWidth = promptItemWidth.Replace(block_In, " value=\""+ EncHtml(val) + "\"");
                                                                    }
                                                                else
                                                                    {
                                                                    promptItemWidth = promptItemWidth.Replace(" value=\"\"", " value=\"" + EncHtml(val) + "\"");
                                                                    promptItemWidth = promptItemWidth.Replace(" value=\"&lt;ALL&gt;\"", " value=\"" + EncHtml(val) + "\"");
                                                                    promptItemWidth = promptItemWidth.Replace(" value=\"&lt;in&gt;\"", " value=\"" + EncHtml(val) + "\"");
                                                                    }

                                                                // A non-empty first value becomes both the from and
                                                                // the to value. kendoInputDataEntry then makes the
                                                                // multi-select start from this value instead of the
                                                                // item's stored values.
                                                                if (val.Length > 0)
                                                                    {
                                                                    filterValue = val;
                                                                    filterValue2 = val;
                                                                    kendoInputDataEntry = true;
                                                                    }
                                                                // Only the first row is used.
                                                                break;
                                                                }
                                                            }
                                                        }
                                                    }
                                                catch
                                                    {
                                                    // so the filter does not have the required internal structures
                                                    }
                                                }
                                            }
                                        }


                                    // Items without a static select, and that are not password
                                    // fields, get a lookup button or a remote Kendo widget here.
                                    if (pickListStyle.Length == 0 && !filterItem.codePath.StartsWith("/Password", StringComparison.OrdinalIgnoreCase) && !filterItem.name.Equals("Password", StringComparison.OrdinalIgnoreCase) && !filterItem.codePath.Equals("/__sysFldPassword"))
                                        {
                                        // Static but dont do a lookup
                                        if (filterItem.IsWildCardSearch())
                                            {
                                            // The wildcard flag is added to the link, so the
                                            // lookup it opens searches with wildcards.
                                            link += "&lookupWild=1";
                                            }

                                        // The link is JavaScript-escaped and then HTML-escaped,
                                        // because it sits inside a quoted onclick attribute.
                                        string lookupJavaScript = "<input class=\"promptButton k-button\" type=\"button\" value=\"..\" onclick=\"LookupDisplay('" + EncHtml(EncJS(link)) + "','" + EncJS(inputName) + "','" + lookupDataType + "')\">\r\n";
                                        if (lookupUseWin)
                                            {
                                            string windowTitle = EncJS(filterDesc.Replace("\r\n", " ").Replace("\n", " ").Replace("<br>", " ").Replace("</br>", " ").Replace("<br/>", " "));
                                            // The window variant also passes a title: the
                                            // description with line breaks and br tags turned into
                                            // spaces.
                                            lookupJavaScript = "<input class=\"promptButton k-button\" type=\"button\" value=\"..\" onclick=\"lookupUseWin('" + EncHtml(EncJS(link)) + "','" + EncJS(inputName) + "','" + lookupDataType + "','" + windowTitle + "')\">\r\n";
                                            }

                                        // Dates, checkboxes and hidden items get no button. Hidden
                                        // items also lose the keypress marker, so no handler is
                                        // attached to them.
                                        if (lookupDataType.StartsWith("Date"))
                                            {
                                            lookupJavaScript = "";
                                            }
                                        else if (filterItem.IsCheckbox())
                                            {
                                            lookupJavaScript = "";
                                            }
                                        else if (hideFilterPrompt)
                                            {
                                            lookupJavaScript = "";
                                            promptItemWidth = promptItemWidth.Replace("{_keyPress}", "");
                                            }
                                        else if (filterItem.IsAutoComplete())
                                            {
                                            // Autocomplete items swap the button for a Kendo
                                            // autocomplete fed from the DataSource route. For
                                            // example ".../Table/?query=X" becomes
                                            // ".../DataSource/?query=X", and the input is widened
                                            // to 147px.
                                            lookupJavaScript = "";

                                            promptItemWidth = promptItemWidth.Replace("k-input k-textbox", "").Replace(":130px", ":147px");
                                            promptItemWidth = promptItemWidth.Replace(" style=\"\" ", " style=\"width:147px;\" ");
                                            kendoInitializeObjects += "LookupAutoComplete('" + pi1 + "','" + EncJS(link.Replace("/Table/", "/DataSource/")) + "','" + EncJS(inputName) + "');\r\n";
                                            }
                                        else if (filterItem.IsPickList())
                                            {
                                            // Non-static pick lists become remote Kendo widgets: a
                                            // ComboBox when any value is allowed, a MultiSelect,
                                            // or otherwise a DropDownList. Each gets the current
                                            // value.
                                            lookupJavaScript = "";

                                            if (filterItem.IsPickListAllowAnyValues())
                                                {
                                                promptItemWidth = promptItemWidth.Replace("k-input k-textbox", "").Replace(":130px", ":147px").Replace("{_keyPress}", "");
                                                kendoInitializeObjects += "LookupComboBox('" + pi1 + "','" + EncJS(link.Replace("/Table/", "/DataSource/")) + "','" + EncJS(inputName) + "','" + EncJS(filterValue) + "');\r\n";
                                                }
                                            else if (filterItem.IsPickListMultiSelect())
                                                {
                                                string initializedValues = "";
                                                // The initial multi-select values are the looked-up
                                                // first value when one was found. Otherwise they are
                                                // every stored filter value, each JavaScript-escaped
                                                // and quoted.
                                                if (kendoInputDataEntry)
                                                    {
                                                    initializedValues += "\"" + EncJS(filterValue) + "\"";
                                                    }
                                                else
                                                    {
                                                    for (int vals = 0; vals < filterItem.items.Count; vals++)
                                                        {
                                                        if (initializedValues.Length > 0)
                                                            {
                                                            initializedValues += ",";
                                                            }
                                                        initializedValues += "\"" + EncJS(filterItem.items[vals].value) + "\"";
                                                        }
                                                    }

                                                // Multi-select inputs are widened to 298px. When no
                                                // 298px width is present, it is added as an inline
                                                // style on the input.
                                                promptItemWidth = promptItemWidth.Replace("k-input k-textbox", "").Replace(":130px", ":298px").Replace("{_keyPress}", "");
                                                if (!promptItemWidth.Contains("298px"))
                                                    {
                                                    promptItemWidth = promptItemWidth.Replace("<input class=", "<input style='width:298px;' class=");
                                                    }

                                                // An "<in>" value is passed to the widget as "<<"
                                                // plus the list, the same form used for single
                                                // selects above.
                                                string multiSelectValue = filterValue;
                                                if (multiSelectValue.Equals("<in>"))
                                                    {
                                                    multiSelectValue = "<<" + filterValue2;
                                                    }
                                                kendoInitializeObjects += "LookupMultiSelect('" + pi1 + "','" + EncJS(link.Replace("/Table/", "/DataSource/")) + "','" + EncJS(inputName) + "','" + EncJS(multiSelectValue) + "');\r\n";

                                                // An empty list, or a single empty value, clears the
                                                // widget explicitly; otherwise the values are set as
                                                // an array.
                                                if (initializedValues.Length == 0 || initializedValues.Equals("\"\""))
                                                    {
                                                    kendoInitializeObjects += "$(\"#" + pi1 + "\").data(\"kendoMultiSelect\").value([]);\r\n";
                                                    }
                                                else
                                                    {
                                                    kendoInitializeObjects += "$(\"#" + pi1 + "\").data(\"kendoMultiSelect\").value([" + initializedValues + "]);\r\n";
                                                    }
                                                }
                                            else
                                                {
                                                promptItemWidth = promptItemWidth.Replace("k-input k-textbox", "").Replace(":130px", ":147px").Replace("{_keyPress}", "");
                                                kendoInitializeObjects += "LookupDropDownList(\"" + pi1 + "\",\"" + EncJS(link.Replace("/Table/", "/DataSource/")) + "\",\"" + EncJS(inputName) + "\",\"" + EncJS(filterValue) + "\");\r\n";
                                                }

                                            }
                                        else if (filterValue.Equals("<in>"))
                                            {
                                            // A single-value text input holding "<in>" shows "<<"
                                            // plus filterValue2 instead, so the value can still be
                                            // resolved.
                                            if (promptItemWidth.Contains(" value=\"&lt;in&gt;\"") && galrarix.Query.Library.Filter.SingleValuesOnly(filterItem, restQueryDetails.publishItem.queryItem.mode))
                                                {
                                                // The XML has <in> - array defined for a non Multiselect item - usually a bad state for a user defined report, replace the <in> with << so that the filter will resolve within the dataserver code
                                                filterValue = "<<" + filterValue2;
                                                promptItemWidth = promptItemWidth.Replace(" value=\"&lt;in&gt;\"", " value=\"" + EncHtml(filterValue) + "\"");
                                                }
                                            }

                                        // Close the data entry container
                                        if (singleStyle.Contains("'dataEntryItem'") && singleStyle.StartsWith("<div"))
                                            {
                                            // Closes the dataEntryItem div opened by
                                            // dataEntryItemHeader, only when the main control
                                            // still starts with that div.
                                            lookupJavaScript = lookupJavaScript + "</div>";
                                            }
                                        promptItemWidth += lookupJavaScript;
                                        }

                                    // Table has MultiLine controls
                                    #region Multi Style
                                    if (restQueryDetails.publishItem.report.promptMultiLine)
                                        {
                                        // In multi-line mode the value cell is closed.
                                        // Single-value, multi-select and checkbox items then add
                                        // spacer cells so their columns line up with range items,
                                        // which have a to cell.
                                        promptItemWidth += "</td>\r\n";
                                        if (galrarix.Query.Library.Filter.SingleValuesOnly(filterItem, restQueryDetails.publishItem.queryItem.mode) || filterItem.IsPickListMultiSelect() || filterItem.IsCheckbox())
                                            {
                                            if (filterItem.IsCheckbox())
                                                {
                                                promptItemWidth += "<td style='display: none'></td>\r\n";
                                                }
                                            else if (hideFilterPrompt)
                                                {
                                                promptItemWidth += "<td style='display: none'></td>\r\n";
                                                promptItemWidth += "<td style='display: none'></td>\r\n";
                                                }
                                            else
                                                {
                                                promptItemWidth += "<td></td>\r\n";
                                                }
                                            }
                                        }
                                    #endregion

                                    // Second value of a range
                                    #region To Value
                                    bool multiSelectOnly = false;
                                    // Multi-select lists that do not allow any value never get a
                                    // second range input.
                                    if (filterItem.IsPickListMultiSelect() && !filterItem.IsPickListAllowAnyValues())
                                        {
                                        multiSelectOnly = true;
                                        }

                                    // Range filters, other than multi-select-only and checkboxes,
                                    // get a to input in a cell of its own in multi-line mode.
                                    if (!galrarix.Query.Library.Filter.SingleValuesOnly(filterItem, restQueryDetails.publishItem.queryItem.mode) && !multiSelectOnly && !filterItem.IsCheckbox())
                                        {
                                        if (restQueryDetails.publishItem.report.promptMultiLine)
                                            {
                                            if (hideFilterPrompt)
                                                {
                                                promptItemWidth += "<td style='display: none'>";
                                                }
                                            else
                                                {
                                                promptItemWidth += "<td>\r\n";
                                                }
                                            }

                                        // The published "to" label is shown between the inputs.
                                        // Labels containing "{" are resolved for the user session
                                        // (Guid.Empty when there are no user details); on error
                                        // the raw label is kept. The label is HTML-encoded.
                                        if (restQueryDetails.publishItem.report.promptToLabel.Length > 0)
                                            {
                                            string toLabel = restQueryDetails.publishItem.report.promptToLabel;
                                            if (toLabel.Contains("{"))
                                                {
                                                try
                                                    {
                                                    galrarix.Library.Resolver resolver = new galrarix.Library.Resolver();
                                                    Guid userSessionID = Guid.Empty;
                                                    if (restQueryDetails.security.userDetails != null)
                                                        {
                                                        userSessionID = restQueryDetails.security.userDetails.userSessionID;
                                                        }
                                                    toLabel = resolver.UserTitleResolved(userSessionID, _core, Library.TitlePublisherMetaResolve(_core, restQueryDetails, toLabel), restQueryDetails.publishItem.queryItem);
                                                    }
                                                catch
                                                    {
                                                    }
                                                }
                                            promptItemWidth += EncHtml(toLabel);
                                            }

                                        if (!hideFilterPrompt)
                                            {
                                            // The to value can also come from the URL. It is
                                            // cleared when the from value is one of the special
                                            // tokens <ALL>, <null_or_blank>, <null> or
                                            // <null_or_zero>, which need no second value.
                                            filterValue2 = galrarix.Query.Library.Expression.ResolveFilter(_core, restQueryDetails.publishItem.queryItem, Library.UrlParamValueGet(inputName2, filterValue2));
                                            if (filterValue.Trim().Equals("<ALL>") || filterValue.Trim().Equals("<null_or_blank>") || filterValue.Trim().Equals("<null>") || filterValue.Trim().Equals("<null_or_zero>"))
                                                {
                                                filterValue2 = "";
                                                }
                                            if (filterValue2.StartsWith("_Expression(") || (filterValue2.Contains("{=") && filterValue2.Contains("}")))
                                                {
                                                filterValue2 = galrarix.Library.Data.EncryptPrivate_xTDesP(filterValue2);
                                                }
                                            }

                                        // A to select built earlier is used as the second control;
                                        // lookup sub-query date items lose the Kendo textbox
                                        // classes on it.
                                        if (pickListStyle2.Length > 0)
                                            {
                                            if (lookupDataType.StartsWith("Date") && hideFilterPromptButton)
                                                {
                                                pickListStyle2 = pickListStyle2.Replace("prompt k-input k-textbox", "prompt");
                                                }
                                            promptItemWidth += pickListStyle2;
                                            }
                                        else if (filterItem.codePath.StartsWith("/Password", StringComparison.OrdinalIgnoreCase) || filterItem.name.Equals("Password", StringComparison.OrdinalIgnoreCase))
                                            {
                                            // Password range items get a second password input
                                            // with id pi2.
                                            promptItemWidth += "<input class=\"prompt k-input k-textbox\" type=\"password\" id=\"" + pi2 + "\" name=\"" + EncHtml(inputName2) + "\" style=\"margin-left:3px;margin-right:0px\" value=\"" + EncHtml(filterValue2) + "\" {_keyPress} />\r\n";
                                            }
                                        else if (!filterItem.IsCheckbox())
                                            {
                                            // The second text input opens its own dataEntryItem
                                            // div with the same slFltId as the first; the div is
                                            // closed after its button.
                                            string secondInput = dataEntryItemHeader + "<input class=\"prompt k-input k-textbox\" type=\"text\" autocomplete='off' id=\"" + pi2 + "\" name=\"" + EncHtml(inputName2) + "\" autocomplete='off' style=\"" + itemStyleExt + "\" value=\"" + EncHtml(filterValue2) + "\" {_keyPress} />\r\n";
                                            // Date items without hideFilterPromptButton get a
                                            // Kendo picker on pi2, date-time or date according to
                                            // the lookup data type.
                                            if (lookupDataType.StartsWith("Date") && !hideFilterPromptButton)
                                                {
                                                secondInput = secondInput.Replace("prompt k-input k-textbox", "prompt");
                                                if (lookupDataType.Contains("Time"))
                                                    {
                                                    kendoInitializeObjects += kendoInitializeObjects2.Replace("#id", "#" + pi2);
                                                    }
                                                else
                                                    {
                                                    kendoInitializeObjects += kendoInitializeObjects1.Replace("#id", "#" + pi2);
                                                    }
                                                }
                                            promptItemWidth += secondInput;

                                            // The second button mirrors the first but targets
                                            // inputName2, and the same rules remove it for dates,
                                            // hidden items, autocomplete and pick lists.
                                            string lookupJavaScript2 = "<input class=\"promptButton k-button\" type=\"button\" value=\"..\" onclick=\"LookupDisplay('" + EncHtml(EncJS(link)) + "','" + EncHtml(inputName2) + "','" + lookupDataType + "')\">\r\n";
                                            if (lookupUseWin)
                                                {
                                                string windowTitle = EncJS(filterDesc.Replace("\r\n", " ").Replace("\n", " ").Replace("<br>", " ").Replace("</br>", " ").Replace("<br/>", " "));
                                                lookupJavaScript2 = "<input class=\"promptButton k-button\" type=\"button\" value=\"..\" onclick=\"lookupUseWin('" + EncHtml(EncJS(link)) + "','" + EncHtml(inputName2) + "','" + lookupDataType + "','" + windowTitle + "')\">\r\n";
                                                }

                                            if (lookupDataType.StartsWith("Date"))
                                                {
                                                lookupJavaScript2 = "";
                                                }
                                            else if (hideFilterPrompt)
                                                {
                                                lookupJavaScript2 = "";
                                                promptItemWidth = promptItemWidth.Replace("{_keyPress}", "");
                                                }
                                            else if (filterItem.IsAutoComplete())
                                                {
                                                lookupJavaScript2 = "";
                                                promptItemWidth = promptItemWidth.Replace("k-input k-textbox", "").Replace(":130px", ":147px");
                                                promptItemWidth = promptItemWidth.Replace(" style=\"\" ", " style=\"width:147px;\" ");
                                                kendoInitializeObjects += "LookupAutoComplete(\"" + pi2 + "\",\"" + EncJS(link.Replace("/Table/", "/DataSource/")) + "\",\"" + EncHtml(inputName2) + "\");\r\n";
                                                }
                                            else if (filterItem.IsPickList())
                                                {
                                                lookupJavaScript2 = "";
                                                if (filterItem.IsPickListAllowAnyValues())
                                                    {
                                                    promptItemWidth = promptItemWidth.Replace("k-input k-textbox", "").Replace(":130px", ":147px").Replace("{_keyPress}", "");
                                                    kendoInitializeObjects += "LookupComboBox(\"" + pi2 + "\",\"" + EncJS(link.Replace("/Table/", "/DataSource/")) + "\",\"" + EncJS(inputName2) + "\",\"" + EncJS(filterValue2) + "\");\r\n";
                                                    }
                                                else
                                                    {
                                                    promptItemWidth = promptItemWidth.Replace("k-input k-textbox", "").Replace(":130px", ":147px").Replace("{_keyPress}", "");
                                                    kendoInitializeObjects += "LookupDropDownList(\"" + pi2 + "\",\"" + EncJS(link.Replace("/Table/", "/DataSource/")) + "\",\"" + EncJS(inputName2) + "\",\"" + EncJS(filterValue2) + "\");\r\n";
                                                    }
                                                }
                                            // Closes the second input's dataEntryItem div together
                                            // with its optional button.
                                            promptItemWidth += lookupJavaScript2 + "</div>";
                                            }

                                        if (restQueryDetails.publishItem.report.promptMultiLine)
                                            {
                                            promptItemWidth += "</td>\r\n";
                                            }
                                        }
                                    #endregion

                                    // Table has MultiLine cells
                                    #region Multi Style
                                    if (hasNewLineFlag)
                                        {
                                        // A description that ended in a line break closes the row
                                        // after this item and resets the counter. In single-line
                                        // mode this emits "</tr><br/>".
                                        if (restQueryDetails.publishItem.report.promptMultiLine)
                                            {
                                            promptItemWidth += "</tr>\r\n";
                                            }
                                        else
                                            {
                                            promptItemWidth += "</tr><br/>\r\n";
                                            }
                                        promptHideCount = 0;
                                        }
                                    else if (restQueryDetails.publishItem.report.promptMultiLine)
                                        {
                                        // Single cell per row mode
                                        if (restQueryDetails.publishItem.report.promptItemsPerRow <= 1)
                                            {
                                            // close prompt row
                                            promptItemWidth += "</tr>\r\n";
                                            }
                                        else if (promptHideCount >= restQueryDetails.publishItem.report.promptItemsPerRow)
                                            {
                                            // Multi cell mode
                                            // close prompt row and start a new row
                                            promptItemWidth += "</tr>\r\n";
                                            // With promptItemsPerRow above 1 the row closes when
                                            // the counter reaches it. For example, with 3 per row
                                            // the third visible item closes the row and the next
                                            // item opens a new one, since the counter is back to
                                            // 1.
                                            promptHideCount = 0;
                                            }
                                        }
                                    #endregion Multi Style

                                    #region Multi Select
                                    // Multi-select items make their select cell span two columns
                                    // and drop empty spacer cells in multi-line mode. In
                                    // single-line mode the item is wrapped in an inline-flex span
                                    // and its label is padded.
                                    if (filterItem.IsPickListMultiSelect())
                                        {
                                        // Replace the "If TD" starter, to "if TR" for remainder of the TD - MULTI-SELECT TABLE STARTER
                                        if (restQueryDetails.publishItem.report.promptMultiLine)
                                            {
                                            // Replace in <td>...<select
                                            promptItemWidth = promptItemWidth.Replace("<td><select ", "<td colspan='2'><select ").Replace("<td></td>", "");
                                            }
                                        else
                                            {
                                            // Single Line Mode - wrap a Span Class around the input
                                            promptItemWidth = promptItemWidth.Replace("<label class=", "<label style='padding-top:4px;' class=");
                                            promptItemWidth = "<span style='display:inline-flex;margin-right:4px;'>" + promptItemWidth + "</span>";
                                            }
                                        }
                                    #endregion Multi Select

                                    // Hidden items that are not table cells are wrapped in a
                                    // hidden div. An open dataEntryItem div is closed first, so
                                    // the wrapper's closing tag matches.
                                    if (hideFilterPrompt && !promptItemWidth.StartsWith("<td"))
                                        {
                                        if (promptItemWidth.StartsWith("<div") && !promptItemWidth.Contains("</div>"))
                                            { 
                                            // <div class='dataEntryItem' ....>filter must be closed before it is hidden
                                            promptItemWidth += "</div>";
                                            }

                                        promptItemWidth = "<div style='display: none'>" + promptItemWidth + "</div>";
                                        }

                                    if (isLocked)
                                        {
                                        // Locked items have their inputs and selects disabled,
                                        // their lookup buttons hidden, and the keypress marker
                                        // replaced by a disabled attribute.
                                        promptItemWidth = promptItemWidth.Replace("<input class=", "<input disabled class=");
                                        promptItemWidth = promptItemWidth.Replace("<input style=", "<input disabled style=");
                                        promptItemWidth = promptItemWidth.Replace(" class=\"promptButton", " style='visibility:hidden;' class=\"promptButton");
                                        promptItemWidth = promptItemWidth.Replace("{_keyPress}", " disabled='disabled' ");
                                        promptItemWidth = promptItemWidth.Replace("<select slOption=\"", "<select disabled='disabled' slOption=\"");
                                        promptItemWidth = promptItemWidth.Replace("<select class=\"prompt k-input k-textbox\"", "<select disabled='disabled' class=\"prompt k-input k-textbox\"");
                                        promptItemWidth = promptItemWidth.Replace("<select class=\"promptButton k-button\"", "<select disabled='disabled' class=\"promptButton k-button\"");
                                        }

                                    // Allow users to inject a standard prompt item width if they so desire
                                    {
                                    // A per-item width removes the built-in 147, 130 and 298px
                                    // widths and puts "width:Npx;" at the start of every style
                                    // attribute. For example IsWidth 200 gives
                                    // style="width:200px;...".
                                    if (filterItem.IsWidth() > 0)
                                        {
                                        promptItemWidth = promptItemWidth.Replace(";width:147px", "").Replace(";width:130px","").Replace(";width:298px","");
                                        promptItemWidth = promptItemWidth.Replace("\"width:147px;", "").Replace("\"width:130px;", "").Replace("\"width:298px;", "");
                                        promptItemWidth = promptItemWidth.Replace("\"width:147px", "").Replace("\"width:130px", "").Replace("\"width:298px", "");
                                        promptItemWidth = promptItemWidth.Replace(" style=\"", " style=\"width:" + filterItem.IsWidth() + "px;");
                                        }

                                    // Add to the Cell
                                    prompts += promptItemWidth;
                                    }
                                    }
                                }

                            // The form is completed only in Prompt mode with at least one visible
                            // item. Otherwise the collected prompts are dropped and
                            // {_promptSection} is blanked below.
                            if (restQueryDetails.qmode.Equals(RestQueryDetails.QMode.Prompt) && runPromptsAny)
                                {
                                // promptLock disables every prompt control at once and hides the
                                // lookup buttons. Without it, each {_keyPress} marker becomes a
                                // PromptKeyPress handler.
                                bool promptLock = galrarix.Library.Data.IsYes(Library.UrlParamValueGet("promptLock", restQueryDetails.postCollection, "0", true));

                                // Add in the submit button
                                if (promptLock)
                                    {
                                    // Disable the Input fields
                                    prompts = prompts.Replace("{_keyPress}", " disabled='disabled' ");
                                    prompts = prompts.Replace(" class=\"promptButton", " style='visibility:hidden;' class=\"promptButton");
                                    prompts = prompts.Replace("<select slOption=\"", "<select disabled='disabled' slOption=\"");
                                    prompts = prompts.Replace("<input class=", "<input disabled class=");
                                    prompts = prompts.Replace("<input style=", "<input disabled style=");
                                    prompts = prompts.Replace("<select class=\"prompt k-input k-textbox\"", "<select disabled='disabled' class=\"prompt k-input k-textbox\"");
                                    prompts = prompts.Replace("<select class=\"promptButton k-button\"", "<select disabled='disabled' class=\"promptButton k-button\"");
                                    }
                                else
                                    { 
                                    prompts = prompts.Replace("{_keyPress}", " onkeypress=\"PromptKeyPress(event);\" ");
                                    }


                                // Table Has MultiLine Cells - Historic
                                if (restQueryDetails.publishItem.report.promptMultiLine)
                                    {
                                    // Closes the multi-line table opened before the loop.
                                    prompts += "</table>\r\n";
                                    }

                                // The submitLabel parameter wins; otherwise the localized
                                // "SubmitDataRequest" text is used. Any {_Dict keys in it are
                                // resolved.
                                string submitLabel = Library.UrlParamValueGet("submitLabel", restQueryDetails.postCollection, "", true);
                                if (submitLabel.Length == 0)
                                    {
                                    submitLabel = _core.localization.GetTextLang("SubmitDataRequest", restQueryDetails.languageCode);
                                    }

                                
                                if (submitLabel.Contains("{_Dict"))
                                    {
                                    Library.LanguageKeysResolve(ref submitLabel, _core.localization, restQueryDetails.languageCode);
                                    }

                                // Any hidden filter options require this extra container and javascript support
                                if (ignoreHideTag)
                                    {
                                    // When optional rows exist, a wrapper div and a Filter Options
                                    // toggle are added before the submit button. The toggle calls
                                    // PromptsExpandCollapseOpt.
                                    prompts += "<div>\r\n";
                                    prompts += "<div id='promptOptFilters' class='k-textbox k-icon k-i-arrow-chevron-down promptOpt' onclick='PromptsExpandCollapseOpt()' title='" + EncHtml(_core.localization.GetTextLang("FilterOptions", restQueryDetails.languageCode)) + "' ></div>\r\n"; 
                                    }



                                // The submit button posts to reconnectURL through ReportSubmit.
                                // When locked, it stays in the page but is zero-sized and hidden.
                                prompts += "<input class='k-button promptSubmitBut' id=\"promptSubmit\" type=\"button\" value=\"" + EncHtml(submitLabel) + "\"";
                                if (promptLock)
                                    {
                                    // Hide this submit button as all values are locked/its to heavy as overkill but its needed to prevent all others options from blocking below code
                                    prompts += " style='visibility:hidden;height:0px;width:0px;' onclick =\"ReportSubmit('" + EncHtml(EncJS(reconnectURL))  + "');\" />\r\n";
                                    }
                                else
                                    {
                                    prompts += " onclick =\"ReportSubmit('" + EncHtml(EncJS(reconnectURL)) + "');\" />\r\n";
                                    }


                                // Complete the hidden filter option container
                                if (ignoreHideTag)
                                    {
                                    prompts += "</div>\r\n";
                                    }

                                prompts += "</fieldset>\r\n";
                                prompts += "</form>\r\n";

                                // The completed form fills the prompt section of the template.
                                reportPromptSchema = reportPromptSchema.Replace("{_promptSection}", prompts);

                                if (comments.Length > 0)
                                    {
                                    // Tooltips need the YAHOO example.container namespace, so it
                                    // is declared before the collected tooltip lines.
                                    comments = " YAHOO.namespace(\"example.container\");\r\n" + comments;
                                    reportPromptSchema = reportPromptSchema.Replace("/*_filterComments*/", comments);
                                    }
                                }
                            }
                        // Blanks the tooltip marker when it was not filled on this path.
                        reportPromptSchema = reportPromptSchema.Replace("/*_filterComments*/", "");

                        if (kendoInitializeObjects.Length > 0)
                            {
                            // The collected Kendo and toggle initialisers run at document ready.
                            // When none were collected, the marker is replaced with an empty
                            // string.
                            kendoInitializeObjects = "$(document).ready(function() {\r\n" + kendoInitializeObjects + "\r\n});";
                            }
                        reportPromptSchema = reportPromptSchema.Replace("/*_kendoInitializeObjects*/", kendoInitializeObjects);

                        // Blanks the prompt section when no form was built.
                        reportPromptSchema = reportPromptSchema.Replace("{_promptSection}", "");

                        if (restQueryDetails.publishItem.report.promptRemovePadding)
                            {
                            reportPromptSchema = reportPromptSchema.Replace("/*_removePadding*/", "margin-left:0px;margin-right:0px;");
                            }

                        string submitByDefaultBehaviour = "";
                        // The initial Call by default contains a refresh to adjust prompt height    
                        if (restQueryDetails.publishItem.report.hidePromptOnSubmit)
                            {
                            // hidePromptOnSubmit makes submit hide the prompts, but a [CAS]
                            // behaviour replaces that with an expand/collapse.
                            submitByDefaultBehaviour = "PromptsHide();";
                            }
                        if (restQueryDetails.publishItem.report.promptBehaviour.Contains("[CAS]"))
                            {
                            submitByDefaultBehaviour = "PromptsExpandCollapse();";
                            }
                        reportPromptSchema = reportPromptSchema.Replace("/*_promptSubmitBehaviour*/", submitByDefaultBehaviour);

                        // further override the Behaviour from the Url
                        if (promptsCollapse.Length > 0)
                            {
                            // A yes promptCollapse starts the prompts collapsed unless submit
                            // already toggles them. A no value removes [CAS] and [CD] from the
                            // behaviour, clears the submit toggle and leaves the prompts open.
                            if (galrarix.Library.Data.IsYes(promptsCollapse))
                                {
                                if (!submitByDefaultBehaviour.Equals("PromptsExpandCollapse();"))
                                    { 
                                    reportPromptSchema = reportPromptSchema.Replace("/*_promptCollapseByDefault*/", "PromptsExpandCollapse();");
                                    }
                                }
                            else
                                {
                                restQueryDetails.publishItem.report.promptBehaviour = restQueryDetails.publishItem.report.promptBehaviour.Replace("[CAS]", "").Replace("[CD]", "");
                                
                                // above will remove it so reset it
                                if (submitByDefaultBehaviour.Equals("PromptsExpandCollapse();"))
                                    {
                                    submitByDefaultBehaviour = "";
                                    }

                                reportPromptSchema = reportPromptSchema.Replace("/*_promptCollapseByDefault*/", "");
                                }
                            }
                        else if (restQueryDetails.publishItem.report.promptBehaviour.Contains("[CD]"))
                            {
                            // With no URL instruction, a published [CD] behaviour starts the
                            // prompts collapsed.
                            reportPromptSchema = reportPromptSchema.Replace("/*_promptCollapseByDefault*/", "PromptsExpandCollapse();");
                            }

                        if (reportType == galrarix.Query.Publish.Report.DefaultType.SilverLight)
                            {
                            // SilverLight reports set the mode token to true; for every other type
                            // the following replacement sets it to false.
                            reportPromptSchema = reportPromptSchema.Replace("{_silverlightMode}", "true");
                            }

                        // promptsOnly is passed to the page script as a literal true or false.
                        reportPromptSchema = reportPromptSchema.Replace("{_promptsOnly}", promptsOnly ? "true" : "false");

                        reportPromptSchema = reportPromptSchema.Replace("{_silverlightMode}", "false");

                        if (promptsOnly)
                            {
                            // Prompts only can be what you see is what you get do no writeback and filter out swag tags
                            Library.SectionCustomHeader(ref reportPromptSchema, "", false);
                                Library.SectionCustomFooter(ref reportPromptSchema, "", true);
                            }


                        #region Deal with iFrame Height
                        if (restQueryDetails.baseURL.Contains("iframeH="))
                            {
                            // An iframeH parameter sets the iframe height through script. The
                            // token is blanked in every other case.
                            string iframeH = Library.UrlParamValueGet("iframeH", restQueryDetails.postCollection,"", true);
                            if (iframeH.Length > 0)
                                {
                                reportPromptSchema = reportPromptSchema.Replace("{_promptsOnlyHeight}", "x.height =\"" + EncJS(iframeH) + "\";");
                                }
                            }
                        reportPromptSchema = reportPromptSchema.Replace("{_promptsOnlyHeight}", "");
                        #endregion

                        // Prompt Area Scrolling setting
                        reportPromptSchema = reportPromptSchema.Replace("{_ReportAreaScrolling}", restQueryDetails.publishItem.report.promptScrolling.ToString().ToLower ());

                        // Intercept the Prompt FontSize
                        if (restQueryDetails.publishItem.report.fontSize >= 5)
                            {
                            // A published font size of 5 or more is applied to the prompts in px.
                            // Japanese and Chinese language codes default to 12px; otherwise no
                            // size is set.
                            string promptFontSize = "font-size:" + restQueryDetails.publishItem.report.fontSize.ToString() + "px;";
                            reportPromptSchema = reportPromptSchema.Replace("/*_promptFontSize*/", promptFontSize);
                            }
                        else if (restQueryDetails.languageCode.Equals("ja") || restQueryDetails.languageCode.StartsWith("zh"))
                            {
                            // Japanese has larger font sizes so make the prompt default smaller
                            reportPromptSchema = reportPromptSchema.Replace("/*_promptFontSize*/", "font-size:12px;");
                            }
                        else
                            {
                            reportPromptSchema = reportPromptSchema.Replace("/*_promptFontSize*/", "");
                            }

                        // The area background starts as the table back colour name; each report
                        // type below may replace it.
                        string backColor = restQueryDetails.publishItem.table.backcolor.ToString();

                        // This switch decides whether the report type allows prompts, which can
                        // clear runPromptsAny, and fills the area background from that type's own
                        // colour setting.
                        switch (reportType)
                            {
                            case galrarix.Query.Publish.Report.DefaultType.Table:
                            case galrarix.Query.Publish.Report.DefaultType.TableBasic:
                            case galrarix.Query.Publish.Report.DefaultType.SilverLight:
                                {
                                if (!restQueryDetails.publishItem.report.showPrompts)
                                    { 
                                    runPromptsAny = false;
                                    }

                                // Non-legacy Excel uses the Excel prompt and colour settings. An
                                // override background colour wins over the Excel colour.
                                if (restQueryDetails.publishItem.excel != null && restQueryDetails.publishItem.report.DefaultTypeIsExcel() && !restQueryDetails.publishItem.excel.isLegacy)
                                    {
                                    // Support non legacy Excel Mode
                                    if (!restQueryDetails.publishItem.excel.showPrompts)
                                        {
                                        runPromptsAny = false;
                                        }

                                    if (restQueryDetails.publishItem.excel.backcolor != galrarix.Query.Publish.Color.Default || restQueryDetails.overrideBackgroundColor.Length > 0)
                                        { 
                                        backColor = restQueryDetails.publishItem.excel.backcolor.ToString();
                                        if (restQueryDetails.overrideBackgroundColor.Length > 0)
                                            {
                                            backColor = restQueryDetails.overrideBackgroundColor.Trim();
                                            }


                                        string result;
                                        string resultFore;
                                        Library.ColoursGet(restQueryDetails, backColor, out result, out resultFore);
                                        if (result.Length > 0)
                                            {
                                            reportPromptSchema = reportPromptSchema.Replace("{_ReportAreaBackColor}", "background-color:" + result);
                                            }
                                        }
                                    }
                                else
                                    {
                                    // Other table types use the table's showPrompts and back
                                    // colour settings. An override background colour wins here
                                    // too.
                                    if (!restQueryDetails.publishItem.table.showPrompts)
                                        {
                                        runPromptsAny = false;
                                        }

                                    if (restQueryDetails.publishItem.table.backcolor != galrarix.Query.Publish.Color.Default || restQueryDetails.overrideBackgroundColor.Length > 0) // Table backcolor not yet defined, use backcolor instead
                                        { 
                                        // Use the main body back color
                                        backColor = restQueryDetails.publishItem.table.backcolor.ToString();
                                        if (restQueryDetails.overrideBackgroundColor.Length > 0)
                                            {
                                            backColor = restQueryDetails.overrideBackgroundColor.Trim();
                                            }

                                        string result;
                                        string resultFore;
                                        Library.ColoursGet(restQueryDetails, backColor, out result, out resultFore);
                                        if (result.Length > 0)
                                            {
                                            reportPromptSchema = reportPromptSchema.Replace("{_ReportAreaBackColor}", "background-color:" + result);
                                            }
                                        }
                                    }
                                break;
                                }
                            case galrarix.Query.Publish.Report.DefaultType.Chart:
                                {
                                // Charts need both the report and the chart to allow prompts, and
                                // take the area colour from the chart.
                                if (!restQueryDetails.publishItem.report.showPrompts)
                                    { 
                                    runPromptsAny = false;
                                    }

                                if (!restQueryDetails.publishItem.chart.showPrompts)
                                    {
                                    runPromptsAny = false;
                                    }

                                if (restQueryDetails.publishItem.chart.backColor != galrarix.Query.Publish.Color.Default || restQueryDetails.overrideBackgroundColor.Length > 0)
                                    {
                                    // Use the main body back color
                                    backColor = restQueryDetails.publishItem.chart.backColor.ToString();
                                    if (restQueryDetails.overrideBackgroundColor.Length > 0)
                                        {
                                        backColor = restQueryDetails.overrideBackgroundColor.Trim();
                                        }

                                    string result;
                                    string resultFore;
                                    Library.ColoursGet(restQueryDetails, backColor, out result, out resultFore);
                                    if (result.Length > 0)
                                        {
                                        reportPromptSchema = reportPromptSchema.Replace("{_ReportAreaBackColor}", "background-color:" + result);
                                        }
                                    }
                                break;
                                }
                            case galrarix.Query.Publish.Report.DefaultType.Pivot:
                                {
                                // Pivots need both the report and the pivot to allow prompts. They
                                // set no area colour, so it falls back to transparent.
                                if (!restQueryDetails.publishItem.report.showPrompts)
                                    {
                                    runPromptsAny = false;
                                    }

                                if (!restQueryDetails.publishItem.pivot.showPrompts)
                                    {
                                    runPromptsAny = false;
                                    }
                                break;
                                }
                            case galrarix.Query.Publish.Report.DefaultType.Rss:
                            case galrarix.Query.Publish.Report.DefaultType.Atom:
                                {
                                // Rss and Atom only check the report's showPrompts setting.
                                if (!restQueryDetails.publishItem.report.showPrompts)
                                    { 
                                    runPromptsAny = false;
                                    }
                                break;
                                }
                            }

                        // An earlier prompt start (pfStart) or suppression means no prompt page.
                        // The non-short-circuit | evaluates both flags.
                        if (runPrompts | promptSupress)
                            {
                            runPromptsAny = false;
                            }

                        // The overrides fill the width and height tokens first. The per-type
                        // sizing below then finds these tokens already replaced.
                        string reportAreaWidth = "100%";
                        string reportAreaHeight = "100%";

                        if (restQueryDetails.overrideWidth.Length > 0)
                            {
                            reportAreaWidth = restQueryDetails.overrideWidth;
                            reportPromptSchema = reportPromptSchema.Replace("{_promptWidth}", restQueryDetails.overrideWidth);
                            }
                        if (restQueryDetails.overrideHeight.Length > 0)
                            {
                            reportAreaHeight = restQueryDetails.overrideHeight;
                            reportPromptSchema = reportPromptSchema.Replace("{_promptHeight}", restQueryDetails.overrideHeight);
                            }

                        // Replaces {_imageUrl} with the same value used earlier, in case it is
                        // still present.
                        reportPromptSchema = reportPromptSchema.Replace("{_imageUrl}", "Image?" + "icode=");
                        Library.BodyOverflow(restQueryDetails, ref reportPromptSchema);

                        // Area size uses the type's published width and height only when there is
                        // no override. For example a chart with height 400 and no override gives
                        // "400px".
                        switch (reportType)
                            {
                            case galrarix.Query.Publish.Report.DefaultType.Table:
                                {
                                if (typeIsExcel)
                                    {
                                    if (restQueryDetails.publishItem.excel.height > 0 && restQueryDetails.overrideHeight.Length == 0)
                                        {
                                        reportAreaHeight = restQueryDetails.publishItem.excel.height.ToString()  + "px";
                                        }

                                    if (restQueryDetails.publishItem.excel.width > 0 && restQueryDetails.overrideWidth.Length == 0)
                                        {
                                        reportAreaWidth = restQueryDetails.publishItem.excel.width.ToString() + "px";
                                        }

                                    reportPromptSchema = reportPromptSchema.Replace("{_promptWidth}", reportAreaWidth);
                                    reportPromptSchema = reportPromptSchema.Replace("{_promptHeight}", reportAreaHeight);
                                    if (reportAreaHeight.Contains("100%"))
                                        {
                                        reportAreaHeight = "800px";
                                        }

                                    if (!reportAreaHeight.Contains("%") && reportAreaHeight.Trim().Length > 0)
                                        {
                                        reportPromptSchema = reportPromptSchema.Replace("/*_excelHeight*/", "height:" + reportAreaHeight);
                                        }

                                    }
                                else
                                    {
                                    if (restQueryDetails.publishItem.table.height > 0 && restQueryDetails.overrideHeight.Length == 0)
                                        {
                                        reportAreaHeight = restQueryDetails.publishItem.table.height.ToString() + "px";
                                        }

                                    reportPromptSchema = reportPromptSchema.Replace("{_promptWidth}", reportAreaWidth);
                                    reportPromptSchema = reportPromptSchema.Replace("{_promptHeight}", reportAreaHeight);
                                    }
                                break;
                                }
                            case galrarix.Query.Publish.Report.DefaultType.TableBasic:
                                {
                                if (restQueryDetails.publishItem.table.height > 0 && restQueryDetails.overrideHeight.Length == 0)
                                    {
                                    reportAreaHeight = restQueryDetails.publishItem.table.height.ToString() + "px";
                                    }

                                if (restQueryDetails.publishItem.table.width > 0 && restQueryDetails.overrideWidth.Length == 0)
                                    {
                                    reportAreaWidth = restQueryDetails.publishItem.table.width.ToString() + "px";
                                    }

                                reportPromptSchema = reportPromptSchema.Replace("{_promptWidth}", reportAreaWidth);
                                reportPromptSchema = reportPromptSchema.Replace("{_promptHeight}", reportAreaHeight);
                                break;
                                }
                            case galrarix.Query.Publish.Report.DefaultType.Chart:
                                {
                                if (restQueryDetails.publishItem.chart.height > 0 && restQueryDetails.overrideHeight.Length == 0)
                                    { 
                                    reportAreaHeight = restQueryDetails.publishItem.chart.height.ToString() + "px";
                                    }

                                if (restQueryDetails.publishItem.chart.width > 0 && restQueryDetails.overrideWidth.Length == 0)
                                    {
                                    reportAreaWidth = restQueryDetails.publishItem.chart.width.ToString() + "px";
                                    }

                                reportPromptSchema = reportPromptSchema.Replace("{_promptWidth}", reportAreaWidth);
                                reportPromptSchema = reportPromptSchema.Replace("{_promptHeight}", reportAreaHeight);
                                break;
                                }
                            case galrarix.Query.Publish.Report.DefaultType.Pivot:
                                {
                                if (restQueryDetails.publishItem.table.height > 0 && restQueryDetails.overrideHeight.Length == 0)
                                    {
                                    reportAreaHeight = restQueryDetails.publishItem.table.height.ToString() + "px";
                                    }

                                if (restQueryDetails.publishItem.table.width > 0 && restQueryDetails.overrideWidth.Length == 0)
                                    {
                                    reportAreaWidth = restQueryDetails.publishItem.table.width.ToString() + "px";
                                    }

                                reportPromptSchema = reportPromptSchema.Replace("{_promptWidth}", reportAreaWidth);
                                reportPromptSchema = reportPromptSchema.Replace("{_promptHeight}", reportAreaHeight);
                                break;
                                }
                            case galrarix.Query.Publish.Report.DefaultType.SilverLight:
                                {
                                if (restQueryDetails.publishItem.silverLight.height > 0 && restQueryDetails.overrideHeight.Length == 0)
                                    {
                                    reportAreaHeight = restQueryDetails.publishItem.silverLight.height.ToString() + "px";
                                    }

                                if (restQueryDetails.publishItem.silverLight.width > 0 && restQueryDetails.overrideWidth.Length == 0)
                                    {
                                    reportAreaWidth = restQueryDetails.publishItem.silverLight.width.ToString() + "px";
                                    }

                                reportPromptSchema = reportPromptSchema.Replace("{_promptWidth}", reportAreaWidth);
                                reportPromptSchema = reportPromptSchema.Replace("{_promptHeight}", reportAreaHeight);
                                break;
                                }
                            }

                        // Blanks the Excel height and area colour markers when no branch filled
                        // them; the area colour then defaults to transparent.
                        reportPromptSchema = reportPromptSchema.Replace("/*_excelHeight*/", "");
                        reportPromptSchema = reportPromptSchema.Replace("{_ReportAreaBackColor}", "background-color:transparent");

                        // Show the report directly if there are no prompts to display
                        if (restQueryDetails.qmode.Equals(RestQueryDetails.QMode.Report) || (!runPromptsAny))
                            {
                            // With Report mode or no visible prompts, the built page is dropped
                            // and the renderer is called directly. The flags are checked in this
                            // order and the first match wins.
                            if (typeIsExcel)
                                {
                                return TableExcel();
                                }
                            else if (typeIsPage)
                                {
                                    return Page();
                                }
                            else if (typeIsPageHtml)
                                {
                                    return PageHtml();
                                }
                            else if (typeIsPagePdf)
                                {
                                    return PagePdf();
                                }
                            else if (typeIsPageWord)
                                {
                                    return PageWord();
                                }
                            else if (typeIsPageExcel)
                                {
                                    return PageExcel();
                                }
                            else if (typeIsPageImage)
                                {
                                    return PageImage();
                                }
                            else if (typeIsTableGrid)
                                {
                                    return TableGrid();
                                }
                            else if (typeIsMenuTree)
                                {
                                return MenuTree();
                                }
                            else if (typeIsMenuHorizontal)
                                {
                                return MenuHorizontal();
                                }
                            else if (typeIsMenuVertical)
                                {
                                return MenuVertical();
                                }
                            else if (typeIsMenuPanel)
                                {
                                return MenuPanel();
                                }
                            else if (typeIsMenuTreeSlide)
                                {
                                return MenuTreeSlide();
                                }
                            else if (typeIsMenuHorizontalSlide)
                                {
                                return MenuHorizontalSlide();
                                }
                            else if (typeIsMenuVerticalSlide)
                                {
                                return MenuVerticalSlide();
                                }
                            else if (typeIsMenuPanelSlide)
                                {
                                return MenuPanelSlide();
                                }
                            else if (typeIsMenuScrollView)
                                {
                                return MenuScrollView();
                                }
                            else if (typeIsMenuTab)
                                {
                                // A tab type without a known side falls back to the top tabs.
                                if (typeIsMenuTabTop)
                                    {
                                        return MenuTabTop();
                                    }
                                else if (typeIsMenuTabLeft)
                                    {
                                        return MenuTabLeft();
                                    }
                                else if (typeIsMenuTabRight)
                                    {
                                        return MenuTabRight();
                                    }
                                else if (typeIsMenuTabBottom)
                                    {
                                        return MenuTabBottom();
                                    }
                                // Unknown Tab As The Default
                                return MenuTabTop();
                                }
                            else if (typeIsMenuFilterPane)
                                {
                                    return FilterPane();
                                }
                            else if (typeIsCustomHtmlReport)
                                {

                                    return TableCustom();
                                }

                            // With no flag set, the renderer is chosen by reportType. Rss and Atom
                            // return an error message instead of a feed.
                            switch (reportType)
                                {
                                case galrarix.Query.Publish.Report.DefaultType.Table:
                                    return Table();

                                case galrarix.Query.Publish.Report.DefaultType.TableBasic:
                                    return TableBasic();

                                case galrarix.Query.Publish.Report.DefaultType.Chart:
                                    return Chart();

                                case galrarix.Query.Publish.Report.DefaultType.Pivot:
                                    return Pivot();

                                case galrarix.Query.Publish.Report.DefaultType.Rss:
                                    return MessageError("Rss not supported with prompts yet", "");

                                case galrarix.Query.Publish.Report.DefaultType.Atom:
                                    return MessageError("Atom not supported with prompts yet", "");

                                case galrarix.Query.Publish.Report.DefaultType.SilverLight:
                                    return TableSilverlight();
                                }

                            // Unknown Mode
                            return MessageError("Unknown mode", "");
                            }
                        else
                            {
                            // Prompt the user
                            if (restQueryDetails.qmode.Equals(RestQueryDetails.QMode.Lookup))
                                {
                                // Lookup mode fetches the data before showing the prompts. An
                                // invalid filter value gives a localized information message
                                // instead of an error.
                                if (!Library.QueryDataGet(_core, restQueryDetails, true, false))
                                    {
                                    if (restQueryDetails.publishItem.queryItem.status != null && restQueryDetails.publishItem.queryItem.status.category == galrarix.Query.Status.Category.InvalidFilterValue)
                                        {
                                        return MessageInfo(_core.localization.GetTextLang("FilterValueInvalid", restQueryDetails.languageCode), restQueryDetails.errorMessage, "");
                                        }
                                    return MessageError(restQueryDetails.errorMessage, "");
                                    }
                                }

                            // The prompt page's colours come from the report back colour or the
                            // override. An unresolved background becomes transparent.
                            backColor = restQueryDetails.publishItem.report.backcolor.ToString();

                            if (restQueryDetails.overrideBackgroundColor.Length > 0)
                                {
                                backColor = restQueryDetails.overrideBackgroundColor.Trim();
                                }

                            Library.ColoursGet(restQueryDetails, backColor, out reportAreaBackColor, out reportAreaForeColor);
                            if (reportAreaBackColor.Length == 0)
                                {
                                reportAreaBackColor = "transparent";
                                }

                            reportPromptSchema = reportPromptSchema.Replace("/*_backgroundColor*/", "background:" + reportAreaBackColor + ";");

                            // The default colour gives inputs a fixed light grey; any other colour
                            // reuses the area background.
                            if (backColor.Equals("Default", StringComparison.OrdinalIgnoreCase))
                                {
                                reportPromptSchema = reportPromptSchema.Replace("/*_InputBackgroundColor*/", "background:#F1F1F1;");
                                }
                            else
                                {
                                reportPromptSchema = reportPromptSchema.Replace("/*_InputBackgroundColor*/", "background:" + reportAreaBackColor + ";");
                                }

                            // A foreground containing "FFFFFF" also gets white input borders.
                            if (reportAreaForeColor.Length > 0)
                                {
                                string outputForecolor = "color:" + reportAreaForeColor + ";";
                                
                                if (reportAreaForeColor.Contains("FFFFFF"))
                                    {
                                    // Lighter input filter entry boxes
                                    outputForecolor += "border-color:#FFFFFF;\r\n";
                                    }

                                reportPromptSchema = reportPromptSchema.Replace("/*_foreColor*/", outputForecolor);
                                }

                            // Submit by default
                            bool submitByDefault = restQueryDetails.publishItem.report.submitByDefault;
                            // The promptSubmitByDefault parameter wins over the published
                            // submitByDefault. The result is written as a literal true or false.
                            string submitByDefaultString = Library.UrlParamValueGet("promptSubmitByDefault", restQueryDetails.postCollection,"", true);
                            if (submitByDefaultString.Length > 0)
                                {
                                submitByDefault = galrarix.Library.Data.IsYes(submitByDefaultString);
                                }

                            if (submitByDefault)
                                {
                                reportPromptSchema = reportPromptSchema.Replace("{_submitByDefault}", "true");
                                }
                            else
                                {
                                reportPromptSchema = reportPromptSchema.Replace("{_submitByDefault}", "false");
                                }

                            // Resolve the File Authentication - System.File.Authentication - then worry about resolving all the others
                            if (reportPromptSchema.Contains ("{_System.Rest.Usid}"))
                                {
                                // The USID token is resolved from baseURL and security only when
                                // it is present in the page.
                                reportPromptSchema = Library.ResolveSystemRestUsid(restQueryDetails.baseURL, reportPromptSchema, restQueryDetails.security,false);
                                }

                            if (reportPromptSchema.Contains("{_System.Windows.Authenication}"))
                                {
                                // The token is spelled "Authenication" in the template and is
                                // replaced with the lowercase windowsAuth flag.
                                reportPromptSchema = reportPromptSchema.Replace("{_System.Windows.Authenication}", App.windowsAuth.ToString().ToLower());
                                }


                            // The final order is: redirects, custom font, custom CSS include, then
                            // touch flag, custom HTML and language keys. Language keys are
                            // resolved last, so keys added by the earlier steps are resolved too.
                            Library.ResourceRedirect(ref reportPromptSchema);
                            Library.CustomCssFont(restQueryDetails.publishItem.customFont, ref reportPromptSchema, true, true, false);
                            reportPromptSchema = reportPromptSchema.Replace("/*_customCSS*/", Library.CustomCssIncludeCheck(Library.CustomCssCategory.Report, restQueryDetails.postCollection, restQueryDetails.queryCode, restQueryDetails.publishItem.customHtmlStyleEnabled, restQueryDetails.publishItem.customHtmlStyle));
                            reportPromptSchema = reportPromptSchema.Replace("/*_customStyle*/", "");

                            reportPromptSchema = galrarix.Library.Strings.RegExReplaceText(reportPromptSchema, "/*_touchDevice*/", this.DeviceIsTouch().ToString().ToLower());


                            Library.CustomHtml(_core, restQueryDetails,true, ref reportPromptSchema);
                            Library.LanguageKeysResolve(ref reportPromptSchema, _core.localization, restQueryDetails.languageCode);
                            return WebPageConvertToStream(reportPromptSchema);
                            }
                        #endregion
                    }
                }
            catch (Exception eX)
                {
                // Any exception while building the report becomes an error message naming the
                // query code and the exception text.
                restQueryDetails.errorMessage = "Error occurred during Report get of Query=" + restQueryDetails.queryCode + " " + eX.Message;
                return MessageError(restQueryDetails.errorMessage, "");
                }
            }
        }
}
