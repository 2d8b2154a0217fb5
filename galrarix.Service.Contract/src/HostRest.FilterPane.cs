/*
 * Builds the HTML filter pane shown beside a published report, or the error, sign-in or
 * access-code page that replaces it. It loads the query details and fills comment-style
 * placeholders in the ReportFilterPane.htm template. It then collects a flat list of
 * FilterPaneItem entries and renders them as grouped list markup, plus one block of Kendo UI
 * initialisation script. Entries come from data rows when the report's default type is the filter
 * pane, and otherwise from the query's named filters, with pick-list filters expanded into one
 * entry per lookup row. A second pass copies the current filter values onto the entries, and a
 * third decides whether groups start expanded. Rendering opens a new group each time the header
 * changes between neighbouring entries, so list order decides grouping.
 */
namespace galrarix.Service.Contract
{
    using System;
    using System.Drawing;
    using System.IO;
    using System.Linq;
    using System.Security.Principal;
    using System.Text;
    using System.Web;
    using System.Xml.Serialization;
    using System.ServiceModel;
    using System.ServiceModel.Activation;
    using System.ServiceModel.Channels;
    using System.ServiceModel.Dispatcher;
    using System.ServiceModel.Syndication;
    using System.ServiceModel.Web;

    using galrarix.Library;
    using galrarix.Query.Data;
    using galrarix.Query;

    public partial class HostRest : IDisposable
    {
        Stream _FilterPane(bool isRightSide)
        {
            // Created before the try so the catch block can still read queryCode and write
            // errorMessage when an exception is thrown.
            RestQueryDetails restDetails = new RestQueryDetails(_sessionList);
            try
            {
                // Set before the status check, so the HTML content type is already in place
                // whichever stream the method goes on to return.
                WebOperationContext.Current.OutgoingResponse.ContentType = "text/html";
                // Several of these variables hold values unrelated to their names, so follow the
                // assignments. propMapSplit holds the title-bar text, colSplit a width,
                // propMapStyling the style name, filterPaneDefaultWidth the current column index,
                // labelComponentId and url the lower-cased column caption and unique code.
                string page;
                bool showPromptTitle;
                string defaultPage;
                string propMapSplit;
                Stream checkedPrefetchData;
                int colSplit;
                string propMapStyling;
                int filterPaneDefaultWidth;
                FilterPaneList filterPaneList;
                bool filterPaneStateDefined;
                string labelComponentId;
                string url;
                string datePickerScript;
                string dateTimePickerScript;
                string multiSelectScript;
                string timePickerScript;
                // QueryDetailsGet fills restDetails (publish item, security, language, base URL,
                // query code) and reports through its status whether the page may be built. Only
                // Ok falls out of the switch below; every other status returns a different stream
                // at once.
                Library.QueryDetailsStatus status = Library.QueryDetailsGet(_core, restDetails, false, false, true, true);
                // Sign-in goes to UserSessionCheck; access-code and two-factor cases both go to
                // _UserAccessCode and differ only in its boolean argument. Error and any unlisted
                // status share the default branch. InvalidQuery also uses MessageError but passes
                // an extra false.
                switch (status)
                {
                    case Library.QueryDetailsStatus.InvalidQuery:
                        return MessageError(restDetails.errorMessage, "", false);
                    case Library.QueryDetailsStatus.SignInRequired:
                        return UserSessionCheck(_core, restDetails.baseURL, restDetails.security);
                    case Library.QueryDetailsStatus.AccessCodeRequired:
                        return _UserAccessCode(restDetails.languageCode, false, restDetails.publishItem.title);
                    case Library.QueryDetailsStatus.TwoFactorCodeRequired:
                        return _UserAccessCode(restDetails.languageCode, true, restDetails.publishItem.title);
                    case Library.QueryDetailsStatus.Error:
                    default:
                        return MessageError(restDetails.errorMessage, "");
                    case Library.QueryDetailsStatus.Ok:
                        break;
                }
                // The template is filled by text replacement of comment-style markers.
                // string.Replace leaves the page unchanged when a marker is absent, so a marker
                // renamed in only the template or only here fails silently rather than throwing.
                page = Library.ResourceGetText("ReportFilterPane.htm");
                // The request language decides the culture, with en-GB passed as the fallback. The
                // result is used later both to resolve relative dates and periods and to build the
                // Kendo date, date-time and time picker scripts.
                string cultureDefault = Library.LanguageCultureDefaultGet("en-GB", restDetails.languageCode);
                // The SecurityEncrypt.js address is built through the ResourceGet endpoint with
                // its code URL-encoded, and placed before ResolveSecurityTags runs on the page.
                page = Strings.ReplaceFirst(page, "{_securityEncryptUrl}", Library.RedirectBaseURL(Library.UrlBaseAddressGet(), "ResourceGet", "code=" + Strings.UrlEncode("SecurityEncrypt.js"), true));
                Library.ResolveSecurityTags(ref page, _core);
                restDetails.publishItem.cache.enabled = false;
                // True when the report's default type is the filter pane. It selects the
                // data-driven branch later, in which result rows become pane entries, and when
                // false it allows the Table default page below.
                showPromptTitle = restDetails.publishItem.report.DefaultTypeIsFilterPane(restDetails.publishItem.queryItem, false);
                // Trimmed, so a value holding only spaces counts as no default page.
                defaultPage = restDetails.publishItem.fileNameDefault.Trim();
                string pageQuery;
                string queryValue;
                string queryBlock;
                // Relative default pages are rooted at the application URL, while any value
                // starting with http in any case is left as given. Example: "/Report?query=Q1"
                // loses its leading slash and becomes UrlRootGet() + "Report?query=Q1".
                if ((defaultPage.Length > 0) && !defaultPage.StartsWith("http", StringComparison.OrdinalIgnoreCase))
                {
                    if (defaultPage.StartsWith("/"))
                    {
                        defaultPage = Strings.ReplaceFirst(defaultPage, "/", "");
                    }
                    defaultPage = Library.UrlRootGet() + defaultPage;
                    // With the report's prompt title switched off, the table title and description
                    // flags are cleared too.
                    if (!restDetails.publishItem.report.showPromptTitle)
                    {
                        restDetails.publishItem.table.showTitle = false;
                        restDetails.publishItem.table.showDescription = false;
                    }
                    // Only Report links that carry a query parameter are inspected, to find a link
                    // back to this same query.
                    if (defaultPage.Contains("query=") && (defaultPage.Contains("/Report?") || defaultPage.Contains("/Report/")))
                    {
                        // Rewrites the link so FindBlock can always search between "&query=" and
                        // "&": the ? form becomes &, and a trailing & closes the last parameter.
                        // Example: "…/Report?query=Q1" becomes "…/Report&query=Q1&", giving
                        // queryValue "Q1". Only this working copy is changed.
                        pageQuery = defaultPage.Replace("?query=", "&query=") + "&";
                        // When the linked query equals this query code, ignoring case, and the
                        // link has no rtype, rtype=table is appended to the real default page.
                        if (Strings.FindBlock("&query=", "&", ref pageQuery, out queryBlock, out queryValue) && queryValue.Equals(restDetails.queryCode, StringComparison.OrdinalIgnoreCase) && !defaultPage.Contains("rtype="))
                        {
                            defaultPage = defaultPage + "&rtype=table";
                        }
                    }
                }
                else if ((defaultPage.Length == 0) && !showPromptTitle)
                {
                    // No default page and a report whose default type is not the filter pane: the
                    // pane opens this query's Table view, with its title and description hidden.
                    defaultPage = Library.UrlRootGet() + "Table?query=" + restDetails.queryCode;
                    restDetails.publishItem.table.showTitle = false;
                    restDetails.publishItem.table.showDescription = false;
                }
                // Query links other than DashPage and EntryForm get tableScroll=H unless they
                // already carry a tableScroll parameter. Example: "…Table?query=Q1" becomes
                // "…Table?query=Q1&tableScroll=H". An empty default page has no query= and is left
                // untouched.
                if (((!defaultPage.Contains("/DashPage") && !defaultPage.Contains("/EntryForm")) && !defaultPage.Contains("&tableScroll=")) && defaultPage.Contains("query="))
                {
                    defaultPage = defaultPage + "&tableScroll=H";
                }
                // Replaces every occurrence, unlike the ReplaceFirst calls used for most other
                // markers.
                page = page.Replace("/*_DefaultPageOpen*/", defaultPage);
                Library.TitlesResolve(_core, restDetails);
                // The title bar starts from promptToLabel. An empty value, or the bare word "to"
                // in any case with surrounding spaces ignored, falls back to the localised
                // "Filter" text.
                propMapSplit = restDetails.publishItem.report.promptToLabel;
                if ((propMapSplit.Length == 0) || propMapSplit.Trim().Equals("to", StringComparison.OrdinalIgnoreCase))
                {
                    propMapSplit = _core.localization.GetTextLang("Filter", restDetails.languageCode);
                }
                else if (propMapSplit.Contains("{"))
                {
                    // A label containing { goes through publisher-meta title resolution and then
                    // user title resolution for the current session. Any exception is swallowed,
                    // leaving the label as configured.
                    try
                    {
                        Guid guid = Guid.Empty;
                        if (restDetails.security.userDetails != null)
                        {
                            guid = restDetails.security.userDetails.userSessionID;
                        }
                        propMapSplit = new Resolver().UserTitleResolved(guid, _core, Library.TitlePublisherMetaResolve(_core, restDetails, propMapSplit), restDetails.publishItem.queryItem);
                    }
                    catch
                    {
                    }
                }
                page = Strings.ReplaceFirst(page, "/*_filterTitleBar*/", propMapSplit);
                // Font sizes of 5 or below count as unset and give font-size:12px;. Example:
                // fontSize 14 writes "font-size:14px;".
                if (restDetails.publishItem.report.fontSize > 5)
                {
                    page = page.Replace("/*_fontSize*/", "font-size:" + restDetails.publishItem.report.fontSize.ToString() + "px;");
                }
                else
                {
                    page = page.Replace("/*_fontSize*/", "font-size:12px;");
                }
                // The same threshold applies to the prompt width: 5 or below gives 300px. The
                // replacement text carries its own trailing semicolon.
                if (restDetails.publishItem.report.promptWidth > 5)
                {
                    page = page.Replace("/*paneWidth*/", restDetails.publishItem.report.promptWidth.ToString() + "px;");
                }
                else
                {
                    page = page.Replace("/*paneWidth*/", "300px;");
                }
                // Writes the report's showPrompts setting into the template as a JavaScript
                // boolean literal.
                if (restDetails.publishItem.report.showPrompts)
                {
                    page = page.Replace("/*_filterPanelIsApply*/", "true");
                }
                else
                {
                    page = page.Replace("/*_filterPanelIsApply*/", "false");
                }
                // A posted fltSplit parameter takes precedence over the layout's split filter
                // name. SplitNameGroom normalises it before the empty test, so a value that grooms
                // to nothing also falls back to the layout setting.
                string split = Library.UrlParamValueGet("fltSplit", restDetails.postCollection, "", true);
                Library.SplitNameGroom(ref split);
                if (split.Length == 0)
                {
                    split = restDetails.publishItem.layout.splitOnFilterName;
                }
                // Split output is produced by TableSplit and returned directly, but only for a
                // top-level request: not when the base URL already contains &splitMn=1, and not
                // during a drill-down. When TableSplit returns false the pane is built as usual
                // and checkedPrefetchData is not used.
                if (((split.Length > 0) && !restDetails.baseURL.Contains("&splitMn=1")) && ((restDetails.drillId.Length == 0) && this.TableSplit(restDetails, split, "chart", restDetails.publishItem.layout.splitBasedOnLookup, out checkedPrefetchData)))
                {
                    return checkedPrefetchData;
                }
                // A non-zero table row limit caps the filter's top count, unless top is a
                // percentage. Example: rowLimit 100 with top 0 or top 500 sets top to 100; with
                // top 50 it stays 50.
                if ((restDetails.publishItem.table.rowLimit != 0) && !restDetails.publishItem.queryItem.filter.topPercent)
                {
                    if ((restDetails.publishItem.table.rowLimit < restDetails.publishItem.queryItem.filter.top) || (restDetails.publishItem.queryItem.filter.top == 0))
                    {
                        restDetails.publishItem.queryItem.filter.top = restDetails.publishItem.table.rowLimit;
                    }
                }
                // Runs the query into restDetails.dataResults. On failure the whole page build is
                // skipped and control goes to the invalid-value or error message at the end of the
                // try block.
                if (Library.QueryDataGet(_core, restDetails, true, !showPromptTitle))
                {
                    // Custom font CSS is written into the page before titles, headers and footers
                    // are resolved.
                    Library.CustomCssFont(restDetails.publishItem.customFont, ref page, true, true, false);
                    this._ReportTagsTitlesSet(restDetails);
                    // SectionCustomHeader is called on every path. It gets the groomed custom
                    // header only when custom headers are enabled and showPageHeader, which
                    // defaults to true, is a yes value; otherwise it gets empty content and false.
                    if (restDetails.publishItem.customHtmlHeaderEnabled)
                    {
                        if (Data.IsYes(Library.UrlParamValueGet("showPageHeader", restDetails.postCollection, true.ToString())))
                        {
                            Library.SectionCustomHeader(ref page, Library.SectionCustomGroom(restDetails.publishItem.customHtmlHeader, true), true);
                        }
                        else
                        {
                            Library.SectionCustomHeader(ref page, "", false);
                        }
                    }
                    else
                    {
                        Library.SectionCustomHeader(ref page, "", false);
                    }
                    // Footers follow the header rule with showPageFooter, except that the last
                    // argument stays true even when the footer content is empty.
                    if (restDetails.publishItem.customHtmlFooterEnabled)
                    {
                        if (Data.IsYes(Library.UrlParamValueGet("showPageFooter", restDetails.postCollection, true.ToString())))
                        {
                            Library.SectionCustomFooter(ref page, Library.SectionCustomGroom(restDetails.publishItem.customHtmlFooter, false), true);
                        }
                        else
                        {
                            Library.SectionCustomFooter(ref page, "", true);
                        }
                    }
                    else
                    {
                        Library.SectionCustomFooter(ref page, "", true);
                    }
                    // The following steps each either return a new page string or edit it by ref;
                    // every one works on the full page text as it stands at that moment.
                    page = Library.ReportTitle(_core, restDetails, page, Query.Publish.OutputType.Pivot, false);
                    page = page.Replace("/*_customCSS*/", Library.CustomCssIncludeCheck(Library.CustomCssCategory.Chart, restDetails.postCollection, restDetails.queryCode, restDetails.publishItem.customHtmlStyleEnabled, restDetails.publishItem.customHtmlStyle));
                    page = this.RefreshPageRateSet(restDetails, page, restDetails.publishItem.table.refreshSeconds);
                    // Runs after the title and custom CSS are inserted, so language keys inside
                    // those inserted pieces are resolved too.
                    Library.LanguageKeysResolve(ref page, _core.localization, restDetails.languageCode);
                    page = Library.ReportTitleSpecialTags(_core, restDetails, page, true);
                    page = Library.ResolveSystemRestUsid(restDetails.baseURL, page, restDetails.security, false);
                    // Takes the table's margin width, with 300 used when it is zero or negative.
                    colSplit = restDetails.publishItem.table.marginWidth;
                    if (colSplit <= 0)
                    {
                        colSplit = 300;
                    }
                    page = page.Replace("/*paneWidth*/", colSplit.ToString() + "px");
                    // Lower-cased so the template receives true or false as a JavaScript literal.
                    page = Strings.ReplaceFirst(page, "/*_paneIsRightSide*/", isRightSide.ToString().ToLower());
                    // The style comes from the style parameter, lower-cased and trimmed; the
                    // custom theme is used only when no parameter was given and themes are
                    // enabled. It is appended later to view links and to lookup iframe URLs.
                    propMapStyling = Library.UrlParamValueGet("style", restDetails.postCollection, "", true).ToLower().Trim();
                    if ((propMapStyling.Length == 0) && restDetails.publishItem.customHtmlThemeEnabled)
                    {
                        propMapStyling = restDetails.publishItem.customHtmlTheme;
                    }
                    MenuNavigationStyling(restDetails, ref page, 2000);
                    // filterPaneList collects every entry in display order. filterPaneStateDefined
                    // records whether any entry brought its own expand or collapse state, which
                    // switches off the default expansion further down.
                    filterPaneDefaultWidth = 0;
                    filterPaneList = new FilterPaneList();
                    filterPaneStateDefined = false;
                    // Data-driven mode: each result row describes one pane entry, and columns are
                    // tied to entry fields by their caption or unique code.
                    if (showPromptTitle)
                    {
                        foreach (ColumnItem column in restDetails.dataResults.column.items)
                        {
                            // Hidden columns, columns whose attr carries the obscured marker, and
                            // columns whose base type is Other are never mapped to a field.
                            if (!column.hidden)
                            {
                                if (((column.attr == null) || !column.attr.Contains("<cObscured:1/>")) && (column.dataTypeBase != Schema.Field.CalDataTypeBase.Other))
                                {
                                    // The column's position in the full column list, hidden
                                    // columns included, which is the index rows are read by.
                                    filterPaneDefaultWidth = restDetails.dataResults.column.items.IndexOf(column);
                                    labelComponentId = column.caption.ToLower().Trim();
                                    url = column.uniqueCode.ToLower().Trim();
                                    // Each column fills at most one slot: the first free slot, in
                                    // the order tested here, whose rule it passes. A slot counts
                                    // as free while it holds -1. Icon, url, state and format use
                                    // Contains; the others use StartsWith. Example: a column
                                    // captioned "Header Icon" fills icon, not header. A column
                                    // matching nothing fills other only while other is free.
                                    if ((filterPaneList.map.icon == -1) && ((column.dataType == Schema.Field.CalDataType.BinaryPicture) || (labelComponentId.Contains("icon") || url.Contains("icon"))))
                                    {
                                        filterPaneList.map.icon = filterPaneDefaultWidth;
                                    }
                                    else if ((filterPaneList.map.url == -1) && ((column.dataType == Schema.Field.CalDataType.URL) || (labelComponentId.Contains("url") || url.Contains("url"))))
                                    {
                                        filterPaneList.map.url = filterPaneDefaultWidth;
                                    }
                                    else if ((filterPaneList.map.header == -1) && (labelComponentId.StartsWith("header") || url.StartsWith("header")))
                                    {
                                        filterPaneList.map.header = filterPaneDefaultWidth;
                                    }
                                    else if ((filterPaneList.map.comments == -1) && (labelComponentId.StartsWith("comment") || url.StartsWith("comment")))
                                    {
                                        filterPaneList.map.comments = filterPaneDefaultWidth;
                                    }
                                    else if ((filterPaneList.map.caption == -1) && (labelComponentId.StartsWith("caption") || url.StartsWith("caption")))
                                    {
                                        filterPaneList.map.caption = filterPaneDefaultWidth;
                                    }
                                    else if ((filterPaneList.map.code == -1) && (labelComponentId.StartsWith("code") || url.StartsWith("code")))
                                    {
                                        filterPaneList.map.code = filterPaneDefaultWidth;
                                    }
                                    else if ((filterPaneList.map.component == -1) && (labelComponentId.StartsWith("component") || url.StartsWith("component")))
                                    {
                                        filterPaneList.map.component = filterPaneDefaultWidth;
                                    }
                                    else if ((filterPaneList.map.state == -1) && (labelComponentId.Contains("state") || url.Contains("state")))
                                    {
                                        filterPaneList.map.state = filterPaneDefaultWidth;
                                    }
                                    else if ((filterPaneList.map.format == -1) && (labelComponentId.Contains("format") || url.Contains("format")))
                                    {
                                        filterPaneList.map.format = filterPaneDefaultWidth;
                                    }
                                    else if ((filterPaneList.map.active == -1) && (labelComponentId.StartsWith("active") || url.StartsWith("active")))
                                    {
                                        filterPaneList.map.active = filterPaneDefaultWidth;
                                    }
                                    else if ((filterPaneList.map.tooltip == -1) && (labelComponentId.StartsWith("tooltip") || url.StartsWith("tooltip")))
                                    {
                                        filterPaneList.map.tooltip = filterPaneDefaultWidth;
                                    }
                                    else if ((filterPaneList.map.content == -1) && (labelComponentId.StartsWith("content") || url.StartsWith("content")))
                                    {
                                        filterPaneList.map.content = filterPaneDefaultWidth;
                                    }
                                    else if ((filterPaneList.map.filterName == -1) && (labelComponentId.StartsWith("filter") || url.StartsWith("filter")))
                                    {
                                        filterPaneList.map.filterName = filterPaneDefaultWidth;
                                    }
                                    else if ((filterPaneList.map.attributes == -1) && (labelComponentId.StartsWith("attribute") || url.StartsWith("attribute")))
                                    {
                                        filterPaneList.map.attributes = filterPaneDefaultWidth;
                                    }
                                    else if ((filterPaneList.map.css == -1) && (labelComponentId.StartsWith("css") || url.StartsWith("css")))
                                    {
                                        filterPaneList.map.css = filterPaneDefaultWidth;
                                    }
                                    else if (filterPaneList.map.other == -1)
                                    {
                                        filterPaneList.map.other = filterPaneDefaultWidth;
                                    }
                                }
                            }
                        }
                        // With a caption column but no code column, the caption also serves as
                        // code, so each entry still has a value for its input.
                        if ((filterPaneList.map.code == -1) && (filterPaneList.map.caption != -1))
                        {
                            filterPaneList.map.code = filterPaneList.map.caption;
                        }
                        // Every row becomes one entry. GetValueAsString is called with each mapped
                        // index, including -1 for unmapped slots, and the given default: empty
                        // text, or N for the active flag.
                        foreach (RowItem dataRow in restDetails.dataResults.row.items)
                        {
                            FilterPaneItem rowPaneItem = new FilterPaneItem {
                                header = dataRow.GetValueAsString(filterPaneList.map.header, true, ""),
                                comments = dataRow.GetValueAsString(filterPaneList.map.comments, true, ""),
                                caption = dataRow.GetValueAsString(filterPaneList.map.caption, true, ""),
                                code = dataRow.GetValueAsString(filterPaneList.map.code, true, ""),
                                filterName = dataRow.GetValueAsString(filterPaneList.map.filterName, true, ""),
                                active = Data.IsYes(dataRow.GetValueAsString(filterPaneList.map.active, true, "N"))
                            };
                            rowPaneItem.state = dataRow.GetValueAsString(filterPaneList.map.state, true, "");
                            // A single row with a state is enough to mark the state as defined and
                            // stop the automatic expansion later.
                            if (rowPaneItem.state.Length > 0)
                            {
                                filterPaneStateDefined = true;
                            }
                            rowPaneItem.format = dataRow.GetValueAsString(filterPaneList.map.format, true, "");
                            rowPaneItem.attributes = dataRow.GetValueAsString(filterPaneList.map.attributes, true, "");
                            rowPaneItem.tooltip = dataRow.GetValueAsString(filterPaneList.map.tooltip, true, "");
                            rowPaneItem.icon = dataRow.GetValueAsString(filterPaneList.map.icon, true, "");
                            // The _icon: prefix is removed when the value starts with it; Replace
                            // removes every occurrence in the value.
                            if (rowPaneItem.icon.StartsWith("_icon:"))
                            {
                                rowPaneItem.icon = rowPaneItem.icon.Replace("_icon:", "");
                            }
                            rowPaneItem.content = dataRow.GetValueAsString(filterPaneList.map.content, true, "");
                            rowPaneItem.url = dataRow.GetValueAsString(filterPaneList.map.url, true, "");
                            rowPaneItem.css = dataRow.GetValueAsString(filterPaneList.map.css, true, "");
                            // Component names are lower-cased and stripped of spaces, then a name
                            // containing both date and time has time changed to clock. Example:
                            // "Date Time Range" becomes "datetimerange" and then "dateclockrange".
                            rowPaneItem.component = dataRow.GetValueAsString(filterPaneList.map.component, true, "").ToLower();
                            if (rowPaneItem.component.Contains(" "))
                            {
                                rowPaneItem.component = rowPaneItem.component.Replace(" ", "");
                            }
                            if (rowPaneItem.component.Contains("time") && rowPaneItem.component.Contains("date"))
                            {
                                rowPaneItem.component = rowPaneItem.component.Replace("time", "clock");
                            }
                            filterPaneList.items.Add(rowPaneItem);
                        }
                    }
                    else
                    {
                        // Filter-driven mode: each named query filter becomes an entry, and
                        // pick-list style filters are expanded into one entry per lookup row.
                        Query.Process proc = new Query.Process(_core);
                        Query.Lookup lookup = new Query.Lookup(_core);
                        Query.Command.Item queryItem2;
                        // The cloned query item is handed to the lookups and to SingleValuesOnly,
                        // while the loop walks the original filter list. filterIndex is the
                        // filter's position in that list and is passed to Lookup.Execute, so both
                        // lists must stay in the same order.
                        Query.Command.Item queryItemMaster = restDetails.publishItem.queryItem.Clone();
                        // An empty session id is used when there is no signed-in user.
                        Guid userSessionID = Guid.Empty;
                        if (restDetails.security.userDetails != null)
                        {
                            userSessionID = restDetails.security.userDetails.userSessionID;
                        }
                        new RowItem();
                        // Incremented at the top of the loop, before any skip, so it counts every
                        // filter, including unnamed and system-lookup ones.
                        int filterIndex = -1;
                        foreach (Query.Command.FilterItem filterItem in restDetails.publishItem.queryItem.filter.items)
                        {
                            filterIndex++;
                            // Unnamed filters and filters whose code path starts with
                            // /__sysFldLookup produce no entry.
                            if ((filterItem.name.Length != 0) && !filterItem.codePath.StartsWith("/__sysFldLookup"))
                            {
                                FilterPaneItem filterPaneItem = new FilterPaneItem();
                                // A Hide behaviour keeps the filter in the pane but marks it
                                // hidden; hidden entries are rendered as text inputs inside a
                                // group styled display:none.
                                if ((filterItem.attributes != null) && (filterItem.attributes.behaviour == Query.Command.FilterBehaviour.Hide))
                                {
                                    filterPaneItem.hidden = true;
                                }
                                // The header, comments and format are each passed through
                                // expression resolution with the current session id when they
                                // start with _Expression(.
                                filterPaneItem.header = Query.Library.Filter.GetDescription(filterItem);
                                if (filterPaneItem.header.StartsWith("_Expression("))
                                {
                                    filterPaneItem.header = Query.Library.Filter.GetDescriptionResolveExpressions(_core, restDetails.publishItem.queryItem, userSessionID, filterPaneItem.header);
                                }
                                filterPaneItem.filterName = filterItem.name;
                                filterPaneItem.comments = filterItem.CommentsGet();
                                if (filterPaneItem.comments.StartsWith("_Expression("))
                                {
                                    filterPaneItem.comments = Query.Library.Filter.GetDescriptionResolveExpressions(_core, restDetails.publishItem.queryItem, userSessionID, filterPaneItem.comments);
                                }
                                // Lower-cased; any non-empty value marks the state as defined.
                                filterPaneItem.state = filterItem.FilterPaneExpandCollapse().ToLower();
                                if (filterPaneItem.state.Length > 0)
                                {
                                    filterPaneStateDefined = true;
                                }
                                filterPaneItem.format = filterItem.CustomFormatGet();
                                if (filterPaneItem.format.StartsWith("_Expression("))
                                {
                                    filterPaneItem.format = Query.Library.Filter.GetDescriptionResolveExpressions(_core, restDetails.publishItem.queryItem, userSessionID, filterPaneItem.format);
                                }
                                // A code path with no slash at all makes a super entry.
                                bool isSuper = !filterItem.codePath.Contains("/");
                                bool useLookup = false;
                                Schema.Field.CalDataTypeBase dataTypeBase = Query.Library.Filter.GetDataTypeBase(filterItem);
                                Schema.Field.CalDataType dataType = Query.Library.Filter.GetDataType(filterItem);
                                // noAll removes the <ALL> choice. It is set for Boolean filters,
                                // for filters that ask to remove it, and for any path not starting
                                // with /, so a super entry is always noAll.
                                bool noAll = dataType == Schema.Field.CalDataType.Boolean;
                                if (!noAll && filterItem.IsRemoveAll())
                                {
                                    noAll = true;
                                }
                                if (!filterItem.codePath.StartsWith("/"))
                                {
                                    noAll = true;
                                }
                                bool isCascade = false;
                                int otherIndex = -1;
                                // Only filters after this one are checked, and the test is a plain
                                // text search of the later filter's active sub-query filter text.
                                // Example: filter Region is cascade when a later sub-query's
                                // filter text contains {@Region}.
                                foreach (Query.Command.FilterItem otherFilter in restDetails.publishItem.queryItem.filter.items)
                                {
                                    otherIndex++;
                                    if (((otherIndex > filterIndex) && (otherFilter.attributes != null) && otherFilter.attributes.SubQueryActive()) && otherFilter.attributes.subQuery.queryItem.filter.ToString().Contains("{@" + filterItem.name + "}"))
                                    {
                                        isCascade = true;
                                        break;
                                    }
                                }
                                // The first matching rule picks the component: a checkbox filter
                                // becomes a switch unless its pane component is radio; then
                                // explicit checkbox, radio or view components; then multi-select
                                // pick lists; then static, normal or description-based pick lists;
                                // then ValueList validation; then an active sub-query. An explicit
                                // input leaves the component empty for the type rules below.
                                string paneComponent = filterItem.FilterPaneComponent();
                                if (filterItem.IsCheckbox() && !paneComponent.Equals("radio"))
                                {
                                    // A switch keeps its on and off values in filterValue1 and
                                    // filterValue2, taken from the filter's checkbox yes and no
                                    // helpers.
                                    filterPaneItem.component = "switch";
                                    filterPaneItem.filterValue1 = filterItem.IsCheckboxYes("YES");
                                    filterPaneItem.filterValue2 = filterItem.IsCheckboxNo("NO");
                                }
                                else if (paneComponent.Equals("checkbox"))
                                {
                                    filterPaneItem.component = "checkbox";
                                    if (noAll)
                                    {
                                        filterPaneItem.component = filterPaneItem.component + "-noall";
                                    }
                                    // When descriptions are to be shown and no format is set, the
                                    // label format becomes "%code% - %description%".
                                    if (filterItem.IsPickListShowDescription() && (filterPaneItem.format.Length == 0))
                                    {
                                        filterPaneItem.format = filterPaneItem.format + "%code% - %description%";
                                    }
                                    // useLookup means the entry is not added itself; it is copied
                                    // once for each lookup row further down.
                                    useLookup = true;
                                }
                                else if (paneComponent.Equals("input"))
                                {
                                }
                                else if (paneComponent.Equals("radio"))
                                {
                                    filterPaneItem.component = "radio";
                                    if (noAll)
                                    {
                                        filterPaneItem.component = filterPaneItem.component + "-noall";
                                    }
                                    if (filterItem.IsPickListShowDescription() && (filterPaneItem.format.Length == 0))
                                    {
                                        filterPaneItem.format = filterPaneItem.format + "%code% - %description%";
                                    }
                                    useLookup = true;
                                }
                                else if (paneComponent.Equals("view"))
                                {
                                    // View entries never offer <ALL>, default to showing only the
                                    // description, and their lookup rows are later turned into
                                    // links.
                                    filterPaneItem.component = "radio-noall-view";
                                    if (filterPaneItem.format.Length == 0)
                                    {
                                        filterPaneItem.format = filterPaneItem.format + "%description%";
                                    }
                                    useLookup = true;
                                }
                                else if (filterItem.IsPickListMultiSelect())
                                {
                                    filterPaneItem.component = "checkbox";
                                    if (noAll)
                                    {
                                        filterPaneItem.component = filterPaneItem.component + "-noall";
                                    }
                                    if (filterItem.IsPickListShowDescription() && (filterPaneItem.format.Length == 0))
                                    {
                                        filterPaneItem.format = filterPaneItem.format + "%code% - %description%";
                                    }
                                    useLookup = true;
                                }
                                else if ((filterItem.IsPickListStatic() || filterItem.IsPickList()) || (filterItem.IsValueListBasedOnDescription()))
                                {
                                    filterPaneItem.component = "radio";
                                    if (noAll)
                                    {
                                        filterPaneItem.component = filterPaneItem.component + "-noall";
                                    }
                                    if (filterItem.IsPickListShowDescription() && (filterPaneItem.format.Length == 0))
                                    {
                                        filterPaneItem.format = filterPaneItem.format + "%code% - %description%";
                                    }
                                    useLookup = true;
                                }
                                else if (Query.Library.Filter.GetValidationMethod(filterItem) == Schema.Field.FilterValidationMethod.ValueList)
                                {
                                    filterPaneItem.component = "radio";
                                    if (noAll)
                                    {
                                        filterPaneItem.component = filterPaneItem.component + "-noall";
                                    }
                                    if (filterItem.IsPickListShowDescription() && (filterPaneItem.format.Length == 0))
                                    {
                                        filterPaneItem.format = filterPaneItem.format + "%code% - %description%";
                                    }
                                    useLookup = true;
                                }
                                else if ((filterItem.attributes != null) && filterItem.attributes.SubQueryActive())
                                {
                                    filterPaneItem.component = "radio";
                                    if (noAll)
                                    {
                                        filterPaneItem.component = filterPaneItem.component + "-noall";
                                    }
                                    if (filterItem.IsPickListShowDescription() && (filterPaneItem.format.Length == 0))
                                    {
                                        filterPaneItem.format = filterPaneItem.format + "%code% - %description%";
                                    }
                                    useLookup = true;
                                }
                                // Hidden entries are always text inputs, single or range by
                                // SingleValuesOnly, overriding any component chosen above. When
                                // useLookup was set they are still expanded into lookup rows.
                                if (filterPaneItem.hidden)
                                {
                                    filterPaneItem.component = "text";
                                    if (Query.Library.Filter.SingleValuesOnly(filterItem, queryItemMaster.mode))
                                    {
                                        filterPaneItem.component = filterPaneItem.component + "-single";
                                    }
                                    else
                                    {
                                        filterPaneItem.component = filterPaneItem.component + "-range";
                                    }
                                }
                                else if (filterPaneItem.component.Length == 0)
                                {
                                    // With no component yet, the data type picks the input.
                                    // Filters without a lookup, or with a having clause, use this
                                    // path: time-like fields give clock, numbers give period or
                                    // number, strings give text, date types give date, and a
                                    // -single or -range suffix follows.
                                    if (!Query.Library.Filter.HasLookup(filterItem) || (filterItem.attributes.having != Query.Command.FilterHaving.None))
                                    {
                                        if ((filterItem.codePath.Equals("/__sysFldTime") || (dataType == Schema.Field.CalDataType.Time)) || (dataType == Schema.Field.CalDataType.DateTime))
                                        {
                                            filterPaneItem.component = "clock";
                                        }
                                        else if (dataTypeBase == Schema.Field.CalDataTypeBase.Number)
                                        {
                                            if (dataType == Schema.Field.CalDataType.Period)
                                            {
                                                filterPaneItem.component = "period";
                                            }
                                            else
                                            {
                                                filterPaneItem.component = "number";
                                            }
                                        }
                                        else if (dataTypeBase == Schema.Field.CalDataTypeBase.String)
                                        {
                                            filterPaneItem.component = "text";
                                        }
                                        else
                                        {
                                            if (dataTypeBase != Schema.Field.CalDataTypeBase.Date)
                                            {
                                                // A base type outside Number, String and Date skips
                                                // the filter entirely, so it gets no pane entry.
                                                continue;
                                            }
                                            if (dataType == Schema.Field.CalDataType.DateTime)
                                            {
                                                filterPaneItem.component = "datetime";
                                            }
                                            else if (dataType == Schema.Field.CalDataType.DateTime)
                                            {
                                                filterPaneItem.component = "datetime";
                                            }
                                            else
                                            {
                                                filterPaneItem.component = "date";
                                            }
                                        }
                                        if (Query.Library.Filter.SingleValuesOnly(filterItem, queryItemMaster.mode))
                                        {
                                            filterPaneItem.component = filterPaneItem.component + "-single";
                                        }
                                        else
                                        {
                                            filterPaneItem.component = filterPaneItem.component + "-range";
                                        }
                                    }
                                    else if (dataType == Schema.Field.CalDataType.Boolean)
                                    {
                                        // A Boolean filter with a lookup becomes a yes/no radio
                                        // pair without a single or range suffix.
                                        filterPaneItem.component = "boolean";
                                    }
                                    else
                                    {
                                        // Other lookup filters without a chosen component follow
                                        // the same type rules as the branch above.
                                        if ((filterItem.codePath.Equals("/__sysFldTime") || (dataType == Schema.Field.CalDataType.Time)) || (dataType == Schema.Field.CalDataType.DateTime))
                                        {
                                            filterPaneItem.component = "clock";
                                        }
                                        else if (dataTypeBase == Schema.Field.CalDataTypeBase.Number)
                                        {
                                            if (dataType == Schema.Field.CalDataType.Period)
                                            {
                                                filterPaneItem.component = "period";
                                            }
                                            else
                                            {
                                                filterPaneItem.component = "number";
                                            }
                                        }
                                        else if (dataTypeBase == Schema.Field.CalDataTypeBase.String)
                                        {
                                            filterPaneItem.component = "text";
                                        }
                                        else
                                        {
                                            if (dataTypeBase != Schema.Field.CalDataTypeBase.Date)
                                            {
                                                continue;
                                            }
                                            if ((dataType == Schema.Field.CalDataType.DateTime) || (dataType == Schema.Field.CalDataType.DateTime))
                                            {
                                                filterPaneItem.component = "datetime";
                                            }
                                            else
                                            {
                                                filterPaneItem.component = "date";
                                            }
                                        }
                                        if (Query.Library.Filter.SingleValuesOnly(filterItem, queryItemMaster.mode))
                                        {
                                            filterPaneItem.component = filterPaneItem.component + "-single";
                                        }
                                        else
                                        {
                                            filterPaneItem.component = filterPaneItem.component + "-range";
                                        }
                                    }
                                }
                                // Output-control system filters get -none, which later turns the
                                // group's all-choice caption into the localised None text. The
                                // -noall suffix was already decided, so setting noAll here only
                                // makes the lookup loop below drop an <ALL> row.
                                if ((((filterItem.codePath.Equals("/__sysFldOutputShowObscured") || filterItem.codePath.Equals("/__sysFldOutputHide")) || filterItem.codePath.Equals("/__sysFldOutputSort")) || filterItem.codePath.Equals("/__sysFldOutputSelected")))
                                {
                                    filterPaneItem.component = filterPaneItem.component + "-none";
                                    noAll = true;
                                }
                                // Suffixes build up in order, for example radio-noall-super or
                                // checkbox-cascade. The renderers test with Contains, so the order
                                // of suffixes does not affect them.
                                if (isSuper)
                                {
                                    filterPaneItem.component = filterPaneItem.component + "-super";
                                }
                                if (isCascade)
                                {
                                    filterPaneItem.component = filterPaneItem.component + "-cascade";
                                }
                                // Copied onto each lookup clone below as well.
                                filterPaneItem.locked = filterItem.IsLocked();
                                if (useLookup)
                                {
                                    // Lookup.Execute returns its result in queryItem2. If it
                                    // fails, the entry is dropped altogether, because the base
                                    // entry is added only in the branch where useLookup is false.
                                    if (lookup.Execute(userSessionID, queryItemMaster, filterIndex, out queryItem2))
                                    {
                                        Query.Data.Results dataResults = ((Query.Command.Objects.MainDetails)queryItem2.details).dataResults;
                                        bool showDescription = filterPaneItem.component.Contains("description");
                                        bool isView = filterPaneItem.component.Contains("view");
                                        int rowIndex = -1;
                                        foreach (RowItem row in dataResults.row.items)
                                        {
                                            rowIndex++;
                                            // Each lookup row clones the base entry. Column 0
                                            // supplies the code, and column 1 the caption when the
                                            // row has at least two cells; otherwise the caption
                                            // repeats the code.
                                            FilterPaneItem lookupPaneItem = filterPaneItem.Clone(rowIndex);
                                            lookupPaneItem.code = Strings.FormatObject(row.cell[0].value);
                                            // With noAll set, a row whose code is exactly <ALL> is
                                            // skipped.
                                            if (!noAll || !lookupPaneItem.code.Equals("<ALL>"))
                                            {
                                                lookupPaneItem.caption = lookupPaneItem.code;
                                                if (row.cell.Count >= 2)
                                                {
                                                    lookupPaneItem.caption = Strings.FormatObject(row.cell[1].value);
                                                }
                                                // View rows swap caption and code so the code
                                                // becomes the link target. It is rooted at the
                                                // application URL unless it starts with http, and
                                                // query, EntryForm and DashPage links get the style
                                                // appended. Example: row ("Sales",
                                                // "/Report?query=S1") gives caption Sales and code
                                                // UrlRootGet() + "Report?query=S1", plus
                                                // "&style=dark" when the style is dark.
                                                if (isView)
                                                {
                                                    string checkedChartType = lookupPaneItem.caption;
                                                    lookupPaneItem.caption = lookupPaneItem.code;
                                                    lookupPaneItem.code = checkedChartType;
                                                    if (!lookupPaneItem.code.StartsWith("http", StringComparison.OrdinalIgnoreCase))
                                                    {
                                                        if (lookupPaneItem.code.StartsWith("/"))
                                                        {
                                                            lookupPaneItem.code = Strings.ReplaceFirst(lookupPaneItem.code, "/", "");
                                                        }
                                                        lookupPaneItem.code = Library.UrlRootGet() + lookupPaneItem.code;
                                                    }
                                                    if (lookupPaneItem.code.Contains("query=") || lookupPaneItem.code.Contains("/EntryForm") || lookupPaneItem.code.Contains("/DashPage"))
                                                    {
                                                        if (propMapStyling.Length > 0)
                                                        {
                                                            lookupPaneItem.code = lookupPaneItem.code + "&style=" + EncUrl(propMapStyling);
                                                        }
                                                    }
                                                }
                                                // For super entries the caption becomes the code,
                                                // unless the code starts with #[, in which case the
                                                // looked-up caption stays.
                                                if (isSuper)
                                                {
                                                    if (!lookupPaneItem.code.StartsWith("#["))
                                                    {
                                                        lookupPaneItem.caption = lookupPaneItem.code;
                                                    }
                                                }
                                                else if (!lookupPaneItem.code.Equals(lookupPaneItem.caption) && showDescription)
                                                {
                                                    // For other entries showing descriptions, where code
                                                    // and caption differ, the caption becomes "code -
                                                    // caption", for example "NZ - New Zealand". An <ALL>
                                                    // row keeps its caption, or gets <ALL> when that
                                                    // caption is empty.
                                                    if (lookupPaneItem.code.Equals("<ALL>"))
                                                    {
                                                        if (lookupPaneItem.caption.Length == 0)
                                                        {
                                                            lookupPaneItem.caption = "<ALL>";
                                                        }
                                                    }
                                                    else
                                                    {
                                                        lookupPaneItem.caption = lookupPaneItem.code + " - " + lookupPaneItem.caption;
                                                    }
                                                }
                                                // Set on every clone from the base entry, so each
                                                // lookup row is locked or hidden exactly as its
                                                // filter is.
                                                lookupPaneItem.locked = filterPaneItem.locked;
                                                lookupPaneItem.hidden = filterPaneItem.hidden;
                                                filterPaneList.items.Add(lookupPaneItem);
                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    // Entries without a lookup are added exactly as built, one per
                                    // filter.
                                    filterPaneList.items.Add(filterPaneItem);
                                }
                            }
                        }
                    }
                    // Second pass: current filter values are matched to entries by filter name,
                    // ignoring case. Choice entries are marked active when a value matches; every
                    // other entry receives resolved from and to values.
                    foreach (Query.Command.FilterItem queryFilter in restDetails.publishItem.queryItem.filter.items)
                    {
                        if (queryFilter.name.Length != 0)
                        {
                            foreach (FilterPaneItem paneEntry in filterPaneList.items)
                            {
                                if (paneEntry.filterName.Equals(queryFilter.name, StringComparison.OrdinalIgnoreCase))
                                {
                                    bool valueFound = false;
                                    foreach (Query.Command.FilterValue filterValue in queryFilter.items)
                                    {
                                        // Switches compare each value with the code or the on
                                        // value, ignoring case. All other entries compare with the
                                        // code or the caption using an exact, case-sensitive
                                        // match.
                                        if (paneEntry.component.Contains("switch"))
                                        {
                                            if ((paneEntry.code.Length > 0) && filterValue.value.Equals(paneEntry.code, StringComparison.OrdinalIgnoreCase))
                                            {
                                                paneEntry.active = true;
                                                valueFound = true;
                                                break;
                                            }
                                            if ((paneEntry.filterValue1.Length > 0) && filterValue.value.Equals(paneEntry.filterValue1, StringComparison.OrdinalIgnoreCase))
                                            {
                                                paneEntry.active = true;
                                                valueFound = true;
                                                break;
                                            }
                                        }
                                        else if (filterValue.value.Equals(paneEntry.code) || filterValue.value.Equals(paneEntry.caption))
                                        {
                                            paneEntry.active = true;
                                            valueFound = true;
                                            break;
                                        }
                                    }
                                    // A checkbox, radio or switch entry with no matching value
                                    // gets -setall. The group's all option is drawn with the
                                    // group's first entry and is pre-checked when that entry
                                    // carries -setall.
                                    if (paneEntry.component.Contains("checkbox") || paneEntry.component.Contains("radio") || paneEntry.component.Contains("switch"))
                                    {
                                        if (!valueFound)
                                        {
                                            paneEntry.component = paneEntry.component + "-setall";
                                        }
                                    }
                                    else
                                    {
                                        string optionsFrom;
                                        string optionsTo;
                                        string valueFrom;
                                        string valueTo;
                                        // Splits the filter's current values into display from and
                                        // to values for the query mode.
                                        Query.Library.Filter.GetDisplayWindowValues(queryFilter, restDetails.publishItem.queryItem.mode, out optionsFrom, out optionsTo, out valueFrom, out valueTo);
                                        // Control tags are resolved first and relative dates and
                                        // periods second. The two branches differ only in the
                                        // culture passed: empty text when there is no security
                                        // context, cultureDefault otherwise.
                                        if (restDetails.security == null)
                                        {
                                            valueFrom = Query.Library.Filter.ResolveControlTag(_core, restDetails.publishItem.queryItem, queryFilter, valueFrom);
                                            valueTo = Query.Library.Filter.ResolveControlTag(_core, restDetails.publishItem.queryItem, queryFilter, valueTo);
                                            valueFrom = Query.Library.Filter.ResolveRelativeDatesAndPeriods(queryFilter, valueFrom, "");
                                            valueTo = Query.Library.Filter.ResolveRelativeDatesAndPeriods(queryFilter, valueTo, "");
                                        }
                                        else
                                        {
                                            valueFrom = Query.Library.Filter.ResolveControlTag(_core, restDetails.publishItem.queryItem, queryFilter, valueFrom);
                                            valueTo = Query.Library.Filter.ResolveControlTag(_core, restDetails.publishItem.queryItem, queryFilter, valueTo);
                                            valueFrom = Query.Library.Filter.ResolveRelativeDatesAndPeriods(queryFilter, valueFrom, cultureDefault);
                                            valueTo = Query.Library.Filter.ResolveRelativeDatesAndPeriods(queryFilter, valueTo, cultureDefault);
                                        }
                                        // Values with the _@xTDesP[ prefix are passed to
                                        // Data.DecryptPrivate_xTDesP. The output replaces the
                                        // value only when it contains a {@...} reference;
                                        // otherwise the prefixed value stays as it was.
                                        if (valueFrom.StartsWith("_@xTDesP["))
                                        {
                                            string decryptedFrom = Data.DecryptPrivate_xTDesP(valueFrom);
                                            if (decryptedFrom.Contains("{@") && decryptedFrom.Contains("}"))
                                            {
                                                valueFrom = decryptedFrom;
                                            }
                                        }
                                        if (valueTo.StartsWith("_@xTDesP["))
                                        {
                                            string decryptedTo = Data.DecryptPrivate_xTDesP(valueTo);
                                            if (decryptedTo.Contains("{@") && decryptedTo.Contains("}"))
                                            {
                                                valueTo = decryptedTo;
                                            }
                                        }
                                        // Hidden entries collect each {@name} reference in their
                                        // from and to values into referenceList as (fltname),
                                        // skipping any already present. A trailing 2 is dropped
                                        // first, so {@Region2} and {@Region} both give
                                        // (fltRegion). The loop stops when no block remains or
                                        // after 100 blocks.
                                        if (paneEntry.hidden)
                                        {
                                            if (valueFrom.Contains("{@") && valueFrom.Contains("}"))
                                            {
                                                string blockFrom;
                                                string remainingFrom = valueFrom;
                                                for (int blockIndex = 0; blockIndex < 100; blockIndex++)
                                                {
                                                    string referenceFrom;
                                                    if (!Strings.FindBlock("{@", "}", ref remainingFrom, out blockFrom, out referenceFrom))
                                                    {
                                                        break;
                                                    }
                                                    if (referenceFrom.EndsWith("2"))
                                                    {
                                                        referenceFrom = Strings.ReplaceLast(referenceFrom, "2", "");
                                                    }
                                                    referenceFrom = "(flt" + referenceFrom.Trim() + ")";
                                                    if (!paneEntry.referenceList.Contains(referenceFrom))
                                                    {
                                                        paneEntry.referenceList = paneEntry.referenceList + referenceFrom;
                                                    }
                                                    // Removing the found block from the working copy
                                                    // lets the next FindBlock reach the next reference;
                                                    // because Replace removes every copy, a repeated
                                                    // reference is handled once.
                                                    remainingFrom = remainingFrom.Replace(blockFrom, "");
                                                }
                                            }
                                            if (valueTo.Contains("{@") && valueTo.Contains("}"))
                                            {
                                                string blockTo;
                                                string remainingTo = valueTo;
                                                for (int blockIndex = 0; blockIndex < 100; blockIndex++)
                                                {
                                                    string referenceTo;
                                                    if (!Strings.FindBlock("{@", "}", ref remainingTo, out blockTo, out referenceTo))
                                                    {
                                                        break;
                                                    }
                                                    if (referenceTo.EndsWith("2"))
                                                    {
                                                        referenceTo = Strings.ReplaceLast(referenceTo, "2", "");
                                                    }
                                                    referenceTo = "(flt" + referenceTo.Trim() + ")";
                                                    if (!paneEntry.referenceList.Contains(referenceTo))
                                                    {
                                                        paneEntry.referenceList = paneEntry.referenceList + referenceTo;
                                                    }
                                                    remainingTo = remainingTo.Replace(blockTo, "");
                                                }
                                            }
                                        }
                                        // Values that are still unresolved expressions are passed
                                        // to EncryptPrivate_xEncS1 together with the process id
                                        // before being written into the page.
                                        if (valueFrom.StartsWith("_Expression("))
                                        {
                                            valueFrom = Data.EncryptPrivate_xEncS1(valueFrom, App.processID);
                                        }
                                        if (valueTo.StartsWith("_Expression("))
                                        {
                                            valueTo = Data.EncryptPrivate_xEncS1(valueTo, App.processID);
                                        }
                                        // For input entries these become the values the renderers
                                        // prefer over anything parsed from the code.
                                        paneEntry.filterValue1 = valueFrom;
                                        paneEntry.filterValue2 = valueTo;
                                    }
                                }
                            }
                        }
                    }
                    // When no entry defined its own state, entries start expanded if they all
                    // share one header or there are at most 30 of them. Example: 40 entries under
                    // 3 headers stay collapsed; 40 entries under one header expand.
                    if (!filterPaneStateDefined)
                    {
                        string state = "";
                        bool stateFound = false;
                        int headerCount = 0;
                        // The sentinel makes the first entry count as a header. Headers are
                        // counted as changes between neighbouring entries, ignoring case, so
                        // headers A, A, B, A count as 3.
                        string lastHeader = "!!!";
                        foreach (FilterPaneItem stateItem in filterPaneList.items)
                        {
                            if (!stateFound && (stateItem.state.Length > 0))
                            {
                                state = stateItem.state.ToLower();
                                if (state.Contains("expand") || state.Contains("collapse"))
                                {
                                    stateFound = true;
                                }
                            }
                            if (!lastHeader.Equals(stateItem.header, StringComparison.OrdinalIgnoreCase))
                            {
                                headerCount++;
                                lastHeader = stateItem.header;
                            }
                        }
                        if (!stateFound && ((headerCount == 1) || (filterPaneList.items.Count <= 30)))
                        {
                            foreach (FilterPaneItem expandItem in filterPaneList.items)
                            {
                                if (expandItem.state.Length == 0)
                                {
                                    expandItem.state = "expand";
                                }
                                else
                                {
                                    expandItem.state = expandItem.state + "-expand";
                                }
                            }
                        }
                    }
                    // Rendering: builder gathers the list markup and importExportMapLock gathers
                    // the widget initialisation script. groupIndex and groupItemIndex build
                    // element ids such as sl-fp-g2-r3, and mapHiddenCount holds the group's shared
                    // name sl-fp-gN.
                    int itemCount = 0;
                    StringBuilder builder = new StringBuilder(20000);
                    int groupIndex = 0;
                    string currentHeader = "<NotSet>";
                    string groupComponent = "";
                    string mapHiddenCount = "";
                    int groupItemIndex = 0;
                    string itemId = "";
                    string importExportMapLock = "";
                    // Picker scripts are built once with cultureDefault. Each widget takes a copy
                    // with #id replaced by its own element id.
                    datePickerScript = Library.KendoUiComponentGets(restDetails, Library.KendoUiComponentType.DatePicker, "", cultureDefault);
                    dateTimePickerScript = Library.KendoUiComponentGets(restDetails, Library.KendoUiComponentType.DateTimePicker, "", cultureDefault);
                    Library.KendoUiComponentGets(restDetails, Library.KendoUiComponentType.ComboBox, "", cultureDefault);
                    multiSelectScript = Library.KendoUiComponentGets(restDetails, Library.KendoUiComponentType.MultiSelect, "", cultureDefault);
                    timePickerScript = Library.KendoUiComponentGets(restDetails, Library.KendoUiComponentType.TimePicker, "", cultureDefault);
                    foreach (FilterPaneItem paneItem in filterPaneList.items)
                    {
                        // A new group opens whenever the header differs from the previous entry's,
                        // ignoring case, closing the previous group first unless this is the
                        // first. Entries are not sorted, so a header that reappears after another
                        // starts a second group. groupComponent comes from the group's first entry
                        // and drives choice rendering for the whole group.
                        if (!paneItem.header.Equals(currentHeader, StringComparison.OrdinalIgnoreCase))
                        {
                            groupIndex++;
                            groupItemIndex = 0;
                            groupComponent = paneItem.component;
                            if (!currentHeader.Equals("<NotSet>"))
                            {
                                builder.Append("</ul></li>\n");
                            }
                            currentHeader = paneItem.header;
                            mapHiddenCount = "sl-fp-g" + groupIndex.ToString();
                            string groupAttributes = "";
                            // Hidden groups are faded and not displayed; otherwise an expand state
                            // adds slExpand='1'. Whether a group is super or cascade also comes
                            // from its first entry, and super is checked first.
                            if (paneItem.hidden)
                            {
                                groupAttributes = " style='opacity: 0.5;display:none;' ";
                            }
                            else if (paneItem.state.ToLower().Contains("expand"))
                            {
                                groupAttributes = " slExpand='1' ";
                            }
                            string superAttribute = "";
                            string cascadeAttribute = "";
                            if (paneItem.component.Contains("super"))
                            {
                                superAttribute = " slIsSuper=\"" + mapHiddenCount + "\" ";
                            }
                            else if (paneItem.component.Contains("cascade"))
                            {
                                cascadeAttribute = " slIsCascade=\"" + mapHiddenCount + "\" ";
                            }
                            string caption = paneItem.header;
                            try
                            {
                                // Header captions that still hold an _Expression( are resolved
                                // with the user's session id. Any exception leaves the caption
                                // unchanged.
                                if (caption.StartsWith("_Expression("))
                                {
                                    caption = Query.Library.Filter.GetDescriptionResolveExpressions(_core, restDetails.publishItem.queryItem, restDetails.security.userDetails.userSessionID, caption);
                                }
                            }
                            catch
                            {
                            }
                            // A caption that looks like markup, starting with < and ending with >
                            // once surrounding white space is ignored and containing a /, is
                            // wrapped in a panel-bar text span before the whole caption goes
                            // through EncHtml.
                            if (((caption.Contains("/") && caption.TrimStart(new char[0]).StartsWith("<")) && caption.TrimEnd(new char[0]).EndsWith(">")))
                            {
                                caption = "<span class=\"k-panelbar-item-text\">" + caption + "</span>";
                            }
                            // The group item is named with a -g suffix, while the inputs inside it
                            // use the bare group name.
                            builder.Append(string.Concat(new object[] { "<li ", groupAttributes, " name=\"", mapHiddenCount, "-g\"", superAttribute, cascadeAttribute, ">", EncHtml(caption), "\n" }));
                            builder.Append("<ul class='sl-group'>\n");
                            // Comments are written once per group, from the group's first entry.
                            if (paneItem.comments.Length > 0)
                            {
                                string commentsHtml = "<div class='sl-comments'><span style='line-height:1'>" + EncHtml(paneItem.comments) + "</span></div>\n";
                                builder.Append(commentsHtml);
                            }
                        }
                        // Items are numbered from 1 within each group; r0 is reserved for the
                        // group's all option.
                        itemCount++;
                        groupItemIndex++;
                        itemId = "sl-fp-g" + groupIndex.ToString() + "-r" + groupItemIndex.ToString();
                        // The tooltip is replaced in place by a ready title attribute, so the
                        // labels below insert paneItem.tooltip directly.
                        if (paneItem.tooltip.Length > 0)
                        {
                            paneItem.tooltip = " title=\"" + Strings.HtmlEncode(paneItem.tooltip) + "\" ";
                        }
                        string lockedAttributes = "";
                        string lockedClass = "";
                        // Locked entries become read-only, swallow clicks, and get the sl-locked
                        // class on their list item.
                        if (paneItem.locked)
                        {
                            lockedAttributes = " readonly onclick='return false;' ";
                            lockedClass = " sl-locked";
                        }
                        // Switch labels come from the code split at .., are overridden by
                        // filterValue1/2, and default to YES and NO. Example: "10..20" gives 10
                        // and 20; "..20" gives <= and 20; "10.." gives >= and an empty off label.
                        if (paneItem.component.Contains("switch"))
                        {
                            string label = paneItem.code;
                            string labelOff = "";
                            if (paneItem.code.Contains(".."))
                            {
                                label = Strings.MidZ(paneItem.code, 0, paneItem.code.IndexOf(".."));
                                labelOff = Strings.MidZ(paneItem.code, paneItem.code.IndexOf("..") + 2, paneItem.code.Length);
                                if ((label.Length == 0) && (labelOff.Length > 0))
                                {
                                    label = "<=";
                                }
                                else if ((label.Length > 0) && (labelOff.Length == 0))
                                {
                                    label = ">=";
                                }
                            }
                            if ((paneItem.filterValue1.Length > 0) || (paneItem.filterValue2.Length > 0))
                            {
                                label = paneItem.filterValue1;
                                labelOff = paneItem.filterValue2;
                            }
                            if ((label.Length == 0) && (labelOff.Length == 0))
                            {
                                label = "YES";
                                labelOff = "NO";
                            }
                            int switchWidth = 100;
                            if (label.Length > labelOff.Length)
                            {
                                switchWidth = label.Length * 10;
                            }
                            else
                            {
                                switchWidth = labelOff.Length * 10;
                            }
                            if ((restDetails.publishItem.table.marginWidth > 0) && (switchWidth > restDetails.publishItem.table.marginWidth))
                            {
                                switchWidth = restDetails.publishItem.table.marginWidth - 20;
                            }
                            if (switchWidth < 30)
                            {
                                switchWidth = 30;
                            }
                            // Each switch becomes a small Kendo switch whose change handler calls
                            // FilterSwitch, with HTML-encoded on and off messages.
                            importExportMapLock = importExportMapLock + "$(\"#" + itemId + "\").kendoSwitch({ size:\"small\", change:function(e) {FilterSwitch(e)}, messages: { checked: \"" + Strings.HtmlEncode(label) + "\", unchecked: \"" + Strings.HtmlEncode(labelOff) + "\"  } });\n";
                            builder.Append("<li class='sl-item" + lockedClass + "'>\n");
                            builder.Append("<span'>\n");
                            builder.Append(string.Concat(new object[] { "<input type='checkbox' id='", itemId, "' slType='switch' name='", mapHiddenCount, "' slFltName=\"", Strings.HtmlEncode(paneItem.filterName), "\" slStateOn=\"", Strings.HtmlEncode(label), "\" slStateOff=\"", Strings.HtmlEncode(labelOff), "\"", lockedAttributes, " onfocus=\"FilterValueFocus(this)\"" }));
                            builder.Append(" >\n");
                            builder.Append("</span>\n");
                            builder.Append("</li>\n");
                        }
                        else if (paneItem.component.Contains("boolean"))
                        {
                            // The value derivation matches the switch: code split at .., then
                            // overridden by filterValue1/2.
                            string boolValue1 = paneItem.code;
                            string boolValue2 = "";
                            if (paneItem.code.Contains(".."))
                            {
                                boolValue1 = Strings.MidZ(paneItem.code, 0, paneItem.code.IndexOf(".."));
                                boolValue2 = Strings.MidZ(paneItem.code, paneItem.code.IndexOf("..") + 2, paneItem.code.Length);
                                if ((boolValue1.Length == 0) && (boolValue2.Length > 0))
                                {
                                    boolValue1 = "<=";
                                }
                                else if ((boolValue1.Length > 0) && (boolValue2.Length == 0))
                                {
                                    boolValue1 = ">=";
                                }
                            }
                            if ((paneItem.filterValue1.Length > 0) || (paneItem.filterValue2.Length > 0))
                            {
                                boolValue1 = paneItem.filterValue1;
                                boolValue2 = paneItem.filterValue2;
                            }
                            string checkedYes = "";
                            string checkedNo = "";
                            // Only a recognised yes or no value pre-checks a radio; anything else
                            // leaves both unchecked. The localised ConfirmYes and ConfirmNo texts
                            // are used both as the labels and as the input values.
                            if (Data.IsYesNo(boolValue1))
                            {
                                if (Data.IsYes(boolValue1))
                                {
                                    checkedYes = " checked ";
                                }
                                else
                                {
                                    checkedNo = " checked ";
                                }
                            }
                            string dicTrue = _core.localization.GetTextLang("ConfirmYes", restDetails.languageCode);
                            string dicFalse = _core.localization.GetTextLang("ConfirmNo", restDetails.languageCode);
                            string yesId = itemId + "-v1";
                            string noId = itemId + "-v2";
                            builder.Append("<li class='sl-item" + lockedClass + "'>\n");
                            builder.Append("<span style='display:flex;align-items:center;'>\n");
                            builder.Append(string.Concat(new object[] { "<input type='radio' id='", yesId, "' slType='boolean' name='", mapHiddenCount, "'", checkedYes, " slFltName=\"", Strings.HtmlEncode(paneItem.filterName), "\" slValOrg=\"<!>\" value=\"", Strings.HtmlEncode(dicTrue), "\"", lockedAttributes, " onfocus=\"FilterValueFocus(this)\" onchange=\"FilterItemChecked(this)\"" }));
                            builder.Append(" >\n");
                            builder.Append(string.Concat(new object[] { "<label for='", yesId, "'", paneItem.tooltip, ">", EncHtml(dicTrue), "</label><br>\n" }));
                            builder.Append(string.Concat(new object[] { "<input type='radio' id='", noId, "' slType='boolean' name='", mapHiddenCount, "'", checkedNo, " style='margin-left:15px;' slFltName=\"", Strings.HtmlEncode(paneItem.filterName), "\" slValOrg=\"<!>\" value=\"", Strings.HtmlEncode(dicFalse), "\"", lockedAttributes, " onfocus=\"FilterValueFocus(this)\" onchange=\"FilterItemChecked(this)\"" }));
                            builder.Append(" >\n");
                            builder.Append(string.Concat(new object[] { "<label for='", noId, "'", paneItem.tooltip, ">", EncHtml(dicFalse), "</label><br>\n" }));
                            builder.Append("</span>\n");
                            builder.Append("</li>\n");
                        }
                        else if (paneItem.component.Contains("dropdown-multi"))
                        {
                            // A multi-select takes its values like the switch and is loaded by
                            // LookupMultiSelect from the DataSource endpoint for this filter.
                            string multiValue1 = paneItem.code;
                            string multiValue2 = "";
                            if (paneItem.code.Contains(".."))
                            {
                                multiValue1 = Strings.MidZ(paneItem.code, 0, paneItem.code.IndexOf(".."));
                                multiValue2 = Strings.MidZ(paneItem.code, paneItem.code.IndexOf("..") + 2, paneItem.code.Length);
                                if ((multiValue1.Length == 0) && (multiValue2.Length > 0))
                                {
                                    multiValue1 = "<=";
                                }
                                else if ((multiValue1.Length > 0) && (multiValue2.Length == 0))
                                {
                                    multiValue1 = ">=";
                                }
                            }
                            if ((paneItem.filterValue1.Length > 0) || (paneItem.filterValue2.Length > 0))
                            {
                                multiValue1 = paneItem.filterValue1;
                                multiValue2 = paneItem.filterValue2;
                            }
                            string path = Library.RedirectBaseURL(restDetails.baseURL, "DataSource", "", false);
                            // The localised DataClear text is put into the multi-select script
                            // template before the id is substituted.
                            importExportMapLock = importExportMapLock + multiSelectScript.Replace("#id", "#" + itemId).Replace("{_DictJsDataClear}", _core.localization.GetTextLang("DataClear", restDetails.languageCode));
                            importExportMapLock = importExportMapLock + "LookupMultiSelect('" + itemId + "','" + path + "','" + EncJS(paneItem.filterName) + "',\"" + EncJS(multiValue1) + "\");\r\n";
                            // The widget starts empty when the first value is empty or is a pair
                            // of double quotes; otherwise that single value is preselected.
                            if ((multiValue1.Length == 0) || multiValue1.Equals("\"\""))
                            {
                                importExportMapLock = importExportMapLock + "$(\"#" + itemId + "\").data(\"kendoMultiSelect\").value([]);\n";
                            }
                            else
                            {
                                importExportMapLock = importExportMapLock + "$(\"#" + itemId + "\").data(\"kendoMultiSelect\").value([\"" + EncJS(multiValue1) + "\"]);\n";
                            }
                            builder.Append("<li class='sl-item" + lockedClass + "'>\n");
                            builder.Append("<span'>\n");
                            builder.Append(string.Concat(new object[] { "<select id='", itemId, "' slType='switch' name='", paneItem.filterName, "' slFltName=\"", Strings.HtmlEncode(paneItem.filterName), "\" slStateOn=\"", Strings.HtmlEncode(multiValue1), "\" slStateOff=\"", Strings.HtmlEncode(multiValue2), "\"", lockedAttributes, " onfocus=\"FilterValueFocus(this)\"" }));
                            builder.Append(" ></select>\n");
                            builder.Append("</span>\n");
                            builder.Append("</li>\n");
                        }
                        else if ((((((paneItem.component.Contains("period") || paneItem.component.Contains("date")) || paneItem.component.Contains("clock")) || paneItem.component.Contains("number")) || paneItem.component.Contains("text")) && (paneItem.component.Contains("range") || paneItem.component.Contains("single"))))
                        {
                            // Input entries: a component containing period, date, clock, number or
                            // text together with range or single. Only number components get a
                            // number input; the rest start as text.
                            string type = "text";
                            if (paneItem.component.Contains("number"))
                            {
                                type = "number";
                            }
                            bool isRange = paneItem.component.Contains("range");
                            bool showLookup = true;
                            // A single text input becomes a password box with no lookup when the
                            // component says password, the filter name matches password, secret or
                            // pwd, or the header or caption matches password or secret.
                            if (!isRange && (type == "text"))
                            {
                                string[] terms = new[] {"password", "secret", "pwd"};
                                string[] captionTerms = new[] {"password", "secret"};
                                if ((paneItem.component.Contains("password") || Strings.MatchFoundInList(paneItem.filterName, true, terms, true)) || ((Strings.MatchFoundInList(paneItem.header, true, captionTerms, true) || Strings.MatchFoundInList(paneItem.caption, true, captionTerms, true))))
                                {
                                    type = "password";
                                    showLookup = false;
                                }
                            }
                            string referenceAttribute = "";
                            // Hidden, locked and password inputs never get a lookup; hidden inputs
                            // also carry their collected references as slRefList.
                            if (paneItem.hidden)
                            {
                                if (paneItem.referenceList.Length > 0)
                                {
                                    referenceAttribute = " slRefList=\"" + Strings.HtmlEncode(paneItem.referenceList) + "\"";
                                }
                                showLookup = false;
                            }
                            if (paneItem.locked)
                            {
                                showLookup = false;
                            }
                            string inputClassV1_V2 = "sl-range-v1";
                            string inputClassV1 = "sl-range-v1";
                            if (!isRange)
                            {
                                inputClassV1_V2 = "sl-single-v";
                            }
                            string inputValue2 = "";
                            string inputValue1 = "";
                            string inputId1 = itemId + "-v1";
                            string inputId2 = itemId + "-v2";
                            // Date-time, date and clock inputs get one Kendo picker per input, two
                            // for a range, and -kendo-v classes; datetime is tested before date
                            // because it also contains date. Example: sl-range-v1 becomes
                            // sl-range-kendo-v1. Other inputs get the Kendo input classes instead.
                            if (paneItem.component.Contains("datetime"))
                            {
                                importExportMapLock = importExportMapLock + dateTimePickerScript.Replace("#id", "#" + inputId1);
                                if (isRange)
                                {
                                    importExportMapLock = importExportMapLock + dateTimePickerScript.Replace("#id", "#" + inputId2);
                                }
                                inputClassV1_V2 = inputClassV1_V2.Replace("-v", "-kendo-v");
                                inputClassV1 = inputClassV1.Replace("-v", "-kendo-v");
                            }
                            else if (paneItem.component.Contains("date"))
                            {
                                importExportMapLock = importExportMapLock + datePickerScript.Replace("#id", "#" + inputId1);
                                if (isRange)
                                {
                                    importExportMapLock = importExportMapLock + datePickerScript.Replace("#id", "#" + inputId2);
                                }
                                inputClassV1_V2 = inputClassV1_V2.Replace("-v", "-kendo-v");
                                inputClassV1 = inputClassV1.Replace("-v", "-kendo-v");
                            }
                            else if (paneItem.component.Contains("clock"))
                            {
                                importExportMapLock = importExportMapLock + timePickerScript.Replace("#id", "#" + inputId1);
                                if (isRange)
                                {
                                    importExportMapLock = importExportMapLock + timePickerScript.Replace("#id", "#" + inputId2);
                                }
                                inputClassV1_V2 = inputClassV1_V2.Replace("-v", "-kendo-v");
                                inputClassV1 = inputClassV1.Replace("-v", "-kendo-v");
                            }
                            else
                            {
                                inputClassV1_V2 = inputClassV1_V2 + " k-input k-input-solid k-input-galrarix k-rounded-galrarix";
                                inputClassV1 = inputClassV1 + " k-input k-input-solid k-input-galrarix k-rounded-galrarix";
                            }
                            // Starting values come from the code split at .. as for switches, then
                            // filterValue1/2 override them when either is set, which the value
                            // pass arranges for query filters.
                            if (paneItem.code.Length > 0)
                            {
                                inputValue1 = paneItem.code;
                                if (paneItem.code.Contains(".."))
                                {
                                    inputValue1 = Strings.MidZ(paneItem.code, 0, paneItem.code.IndexOf(".."));
                                    inputValue2 = Strings.MidZ(paneItem.code, paneItem.code.IndexOf("..") + 2, paneItem.code.Length);
                                    if ((inputValue1.Length == 0) && (inputValue2.Length > 0))
                                    {
                                        inputValue1 = "<=";
                                    }
                                    else if ((inputValue1.Length > 0) && (inputValue2.Length == 0))
                                    {
                                        inputValue1 = ">=";
                                    }
                                }
                            }
                            if ((paneItem.filterValue1.Length > 0) || (paneItem.filterValue2.Length > 0))
                            {
                                inputValue1 = paneItem.filterValue1;
                                inputValue2 = paneItem.filterValue2;
                            }
                            builder.Append("<li class='sl-item" + lockedClass + "'>\n");
                            if (paneItem.caption.Length > 0)
                            {
                                builder.Append(string.Concat(new object[] { "<label", paneItem.tooltip, ">", EncHtml(paneItem.caption), "</label><br>\n" }));
                            }
                            builder.Append("<span'>\n");
                            builder.Append(string.Concat(new object[] { "<input type='", type, "' class='", inputClassV1_V2, "' id='", inputId1, "' name='", mapHiddenCount, "' autocomplete='off' slType=\"input\" slFltName=\"", Strings.HtmlEncode(paneItem.filterName), "\"", referenceAttribute, " slValOrg=\"<!>\" value=\"", Strings.HtmlEncode(inputValue1), "\"", lockedAttributes, " onfocus=\"FilterValueFocus(this)\"" }));
                            // Only single inputs apply their value on blur; range inputs rely on
                            // the reload icon, which also calls FilterInputChange.
                            if (!isRange)
                            {
                                builder.Append(" onblur=\"FilterInputChange(this)\"");
                            }
                            builder.Append(" >\n");
                            if (!paneItem.locked)
                            {
                                builder.Append("<div class='k-icon k-i-close' onclick=\"FilterInputClear(this)\"></div>\n");
                            }
                            if (isRange)
                            {
                                // Picker ranges get a small spacer between their two inputs.
                                if (inputClassV1_V2.Contains("-kendo-v"))
                                {
                                    builder.Append("<div style=\"margin-bottom:3px;\"></div>\n");
                                }
                                builder.Append(string.Concat(new object[] { "<input type='", type, "' class='", inputClassV1, "' id='", inputId2, "' name='", mapHiddenCount, "' autocomplete='off' slType=\"input\" slFltName=\"", Strings.HtmlEncode(paneItem.filterName), "\"", referenceAttribute, " slValOrg=\"<!>\" value=\"", Strings.HtmlEncode(inputValue2), "\"", lockedAttributes, " onfocus=\"FilterValueFocus(this)\" >\n" }));
                                if (showLookup)
                                {
                                    builder.Append("<div class='sl-lookup-icon k-icon k-i-zoom' onclick=\"FilterLookupShow(this)\"></div>\n");
                                }
                                if (!paneItem.locked)
                                {
                                    builder.Append("<div class='k-icon k-i-reload-sm' onclick=\"FilterInputChange(this)\"></div>\n");
                                }
                            }
                            else if (showLookup)
                            {
                                builder.Append("<div class='k-icon k-i-zoom' onclick=\"FilterLookupShow(this)\"></div>\n");
                            }
                            // The lookup iframe starts with an empty src and keeps its target in
                            // slInitSrc. The URL opens this query's Table in lookup mode for "flt"
                            // plus the filter name, targets the first input, and adds the style
                            // when set. Example: query Q1 and filter Region give
                            // lookupcode=fltRegion and lookupTargetId=sl-fp-g1-r1-v1, after URL
                            // encoding.
                            if (showLookup)
                            {
                                string lookupUrl = ((Library.UrlRootGet() + "Table?query=" + EncUrl(restDetails.queryCode)) + "&qmode=lookup&lookupcode=" + EncUrl("flt" + paneItem.filterName)) + "&lookupTargetId=" + EncUrl((itemId + "-v1")) + "&tableMarginWidth=0";
                                if (propMapStyling.Length > 0)
                                {
                                    lookupUrl = lookupUrl + "&style=" + EncUrl(propMapStyling);
                                }
                                builder.Append(string.Concat(new object[] { "<iframe id='", itemId, "-if' style='display:none;' class='sl-filter-pane-lookup-iframe' src='' slInitSrc=\"", lookupUrl, "\"></iframe>\n" }));
                            }
                            builder.Append("</span>\n");
                            builder.Append("</li>\n");
                        }
                        else if (groupComponent.Contains("checkbox") || groupComponent.Contains("radio") || groupComponent.Contains("view"))
                        {
                            // Choice entries use the group's component, not their own: radio
                            // groups get radio inputs, all others checkboxes, and radio view
                            // groups add slView="1".
                            string inputType = "checkbox";
                            string viewAttribute = "";
                            if (groupComponent.Contains("radio"))
                            {
                                inputType = "radio";
                            }
                            if (groupComponent.Contains("radio") && groupComponent.Contains("view"))
                            {
                                viewAttribute = " slView=\"1\" ";
                            }
                            // The all option is written once, before the group's first entry,
                            // unless that entry's code is already <ALL> or the group is noall. Its
                            // caption is the localised FilterValuesAll, or FunctionNone for -none
                            // groups, fitted into the entry's format. Example: text "All" with
                            // format "%code% - %description%" gives "All - All".
                            if (((groupItemIndex == 1) && !paneItem.code.Equals("<ALL>")) && !groupComponent.Contains("noall"))
                            {
                                string allCaption = _core.localization.GetTextLang("FilterValuesAll", restDetails.languageCode);
                                if (groupComponent.Contains("-none"))
                                {
                                    allCaption = _core.localization.GetTextLang("FunctionNone", restDetails.languageCode);
                                }
                                if (paneItem.format.Length > 0)
                                {
                                    if (paneItem.format.Contains("%code%") || paneItem.format.Contains("%description%"))
                                    {
                                        allCaption = paneItem.format.Replace("%code%", allCaption).Replace("%description%", allCaption);
                                    }
                                }
                                string allChecked = "";
                                if (paneItem.component.Contains("setall"))
                                {
                                    allChecked = " checked ";
                                }
                                string allId = "sl-fp-g" + groupIndex.ToString() + "-r0";
                                builder.Append("<li class='sl-item" + lockedClass + "'>\n");
                                builder.Append(string.Concat(new object[] { "<input type='", inputType, "' id='", allId, "' name='", mapHiddenCount, "'", allChecked, " slType=\"", inputType, "\" slFltName=\"", Strings.HtmlEncode(paneItem.filterName), "\" value=\"", Strings.HtmlEncode("<ALL>"), "\"", lockedAttributes, " onchange=\"FilterItemChecked(this)\">\n" }));
                                builder.Append(string.Concat(new object[] { "<label for='", allId, "'", paneItem.tooltip, ">", EncHtml(allCaption), "</label><br>\n" }));
                                builder.Append("</li>\n");
                            }
                            // The entry's active flag, set by the value pass, decides whether this
                            // choice starts checked.
                            string checkedAttribute = "";
                            if (paneItem.active)
                            {
                                checkedAttribute = " checked ";
                            }
                            string caption = paneItem.caption;
                            if ((caption.Contains("\r") || caption.Contains("\n")))
                            {
                                caption = caption.Replace("\r\n", " ").Replace("\r", " ").Replace("\n", " ");
                            }
                            if (caption.StartsWith("/"))
                            {
                                caption = Strings.ReplaceFirst(caption, "/", "");
                            }
                            // A format with %code% or %description% replaces the cleaned caption,
                            // using the entry's code and its raw caption from before the
                            // line-break and slash cleanup. Example: code NZ, caption New Zealand,
                            // format "%code% - %description%" gives "NZ - New Zealand".
                            if (paneItem.format.Length > 0)
                            {
                                if ((paneItem.format.Contains("%code%") || paneItem.format.Contains("%description%")))
                                {
                                    caption = paneItem.format.Replace("%code%", paneItem.code).Replace("%description%", paneItem.caption);
                                }
                            }
                            builder.Append("<li class='sl-item" + lockedClass + "'>\n");
                            // The input's value attribute is the entry's code, so the code, not
                            // the caption, is what each choice carries.
                            builder.Append(string.Concat(new object[] { "<input type='", inputType, "' id='", itemId, "' name='", mapHiddenCount, "'", checkedAttribute, " slType=\"", inputType, "\" slFltName=\"", Strings.HtmlEncode(paneItem.filterName), "\" value=\"", Strings.HtmlEncode(paneItem.code), "\"", lockedAttributes, viewAttribute, " onchange=\"FilterItemChecked(this)\">\n" }));
                            builder.Append(string.Concat(new object[] { "<label for='", itemId, "'", paneItem.tooltip, ">", EncHtml(caption), "</label><br>\n" }));
                            builder.Append("</li>\n");
                        }
                    }
                    // The last open group is closed only when any markup was written; an empty
                    // list leaves the marker replaced with nothing.
                    if (builder.Length > 0)
                    {
                        builder.Append("</ul></li>\n");
                    }
                    page = Strings.ReplaceFirst(page, "/*_filterPaneData*/", builder.ToString());
                    // All widget scripts share one JavaScript try/catch, so the first failing
                    // initialisation silently stops the rest of the block instead of raising a
                    // page error.
                    if (importExportMapLock.Length > 0)
                    {
                        importExportMapLock = "try {\r\n" + importExportMapLock + "\r\n}\r\ncatch(err) {};\r\n";
                    }
                    page = Strings.ReplaceFirst(page, "/*_kendoInitializeObjects*/", importExportMapLock);
                    // The Font Awesome stylesheet link is added only when "fa-" appears anywhere
                    // in the finished page text.
                    if (page.Contains("fa-"))
                    {
                        page = Strings.ReplaceFirst(page, "<!--_fontAwesomeLib-->", "<link rel=\"stylesheet\" type=\"text/css\" href=\"Resources/font-awesome/css/font-awesome.min.css\" />");
                    }
                    Library.ResourceRedirect(ref page);
                    return WebPageConvertToStream(page);
                }
                // When the query failed because of an invalid filter value, the user sees an
                // information page with the localised FilterValueInvalid text; any other failure
                // shows the error message.
                if ((restDetails.publishItem.queryItem.status != null) && (restDetails.publishItem.queryItem.status.category == Query.Status.Category.InvalidFilterValue))
                {
                    return MessageInfo(_core.localization.GetTextLang("FilterValueInvalid", restDetails.languageCode), restDetails.errorMessage, "");
                }
                return MessageError(restDetails.errorMessage, "");
            }
            catch (Exception exception)
            {
                // The message carries the query code and the exception text, and is then returned
                // through MessageError like the other errors.
                restDetails.errorMessage = "Error occurred during MenuNavigation Query=" + restDetails.queryCode + " " + exception.Message;
                return MessageError(restDetails.errorMessage, "");
            }
        }
    }
}
