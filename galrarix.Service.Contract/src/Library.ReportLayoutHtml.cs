/*
 * Builds the complete HTML page for a published report layout from an embedded template, filling
 * its placeholder markers with script and style links, title CSS, colours and one body of content.
 * A Dashboard layout gives a table of iframes, one per visible layout item, each pointing at its
 * own report URL. A Tab layout gives a tab strip whose tabs load their frame URLs on demand. Both
 * paths read URL and posted parameters, change the shared publish item while they run, and pass
 * the finished template through CustomHtml before returning it. Any other layout style returns an
 * empty string.
 */
#define INCLUDEELMAHFILTER
using System;
using System.Text;

using System.Linq;
using System.Web;
using System.Web.Caching;
using System.ServiceModel.Web;
using System.ServiceModel;
using System.ServiceModel.Activation;

using Newtonsoft.Json;

using galrarix.Library;
using galrarix.Query;
using galrarix.Query.Command;
using galrarix.Query.Publish;
using galrarix.Query.Library;

namespace galrarix.Service.Contract
{
    public partial class Library
    {
        //------------------------------------------------------------------------------------------------------------

        public static string ReportLayoutHtmlGet(Core core, RestQueryDetails qdt, bool cached, bool showHeaderSection, bool showFooterSection,
                                                 string device, bool isTouch, bool isApple) {

            // publishItem and qdt.publishItem refer to the same object, and the code uses both
            // names. Changes made below, such as font sizes and item heights, are written into
            // that item, not into a copy.
            galrarix.Query.Publish.Item publishItem = qdt.publishItem;
            //-------------------------
            string template = ResourceGetText("ReportBasicTemplate.htm");
            //-------------------------

            string jQueryKendoLib = "<link rel=\"shortcut icon\" type=\"image/x-ico\" href=\"favicon.ico\" />\r\n" + 
                                     "<link rel=\"icon\" type=\"image/x-ico\" href=\"{_rootURL}favicon.ico\" />\r\n" + 
                                     "<link rel=\"stylesheet\" type=\"text/css\" href=\"Resources/kendo/styles/kendo.common.min.css\" />\r\n" +
                                     "<link rel=\"stylesheet\" type=\"text/css\" href=\"Resources/kendo/styles/kendo.default.min.css\" />\r\n" +
                                     "<script type=\"text/javascript\" src=\"Resources/kendo/js/jquery.min.js\"></script>\r\n" +
                                     "<script type=\"text/javascript\" src=\"Resources/kendo/js/kendo.all.min.js\"></script>\r\n";

            // The template holds HTML comment markers. Each Replace fills one marker, and a marker
            // that is never replaced stays in the page as a harmless comment.
            template = template.Replace("<!--_librarySection-->", jQueryKendoLib);
            //-------------------------
            string customJs = "<script type=\"text/javascript\">\r\n " + ResourceGetText("ReportBasicTemplate.js") + "\r\n" +
                              "</script>\r\n" +
                              "<div id='winOverlayForm' style='visibility:hidden'></div>\r\n";
            // The page script has a touch flag marker, which receives the lowercased boolean
            // "true" or "false" so that the script sees a JavaScript literal.
            customJs = Strings.RegExReplaceText( customJs, "/*_touchDevice*/", isTouch.ToString().ToLower() );

            // The script block also adds the hidden winOverlayForm div, so the template's
            // JavaScript marker receives both the script and that element.
            template = template.Replace("<!--JavaScript-->", customJs);
            //-------------------------
            template = EncHtmlSub(template, "{_reportTitle}", publishItem.title);
            //------------
            //Themes
            //------------
            string theme = UrlParamValueGet("style", "",true).ToLower().Trim();
            if (theme.Length == 0 && App.publisherThemeDefault.Length > 0) { 
                theme = App.publisherThemeDefault;
            }
            // Wrapping the theme in dashes gives every size token a leading and a trailing dash,
            // so a token at the very start or end can still be found. For example, "blue-st14"
            // becomes "-blue-st14-".
            string themeAdj = "-" + theme + "-";
            if (themeAdj.Contains("-st") || themeAdj.Contains("-sp") || themeAdj.Contains("-sc") || themeAdj.Contains("-se"))
            {
                string hash = "";
                string hashText = "";
                // The text between "-st" and the next "-" is read as an integer. Only values of 5
                // or more replace the title font size, so "-st14-" sets 14 while "-st3-" is
                // ignored. This must run before the title CSS below reads fontSize.
                if( Strings.FindBlock("-st","-",ref themeAdj, out hashText, out hash) && Data.ValInt(hash) >= 5) {
                    publishItem.layout.titleFormat.fontSize = Data.ValInt( hash);
                }
                // "-sp" sets the report font size and "-sc" sets the table font size, with the
                // same minimum of 5. A "-se" token passes the outer test but is never read here.
                if( Strings.FindBlock("-sp","-",ref themeAdj, out hashText, out hash) && Data.ValInt(hash) >= 5) {
                    publishItem.report.fontSize = Data.ValInt(hash);
                }
                if( Strings.FindBlock("-sc","-",ref themeAdj, out hashText, out hash) && Data.ValInt(hash) >= 5) {
                    publishItem.table.fontSize = Data.ValInt(hash);
                }
            }
            //-------------------------
            string iframeSource = "<iframe id=\"{_id}\" name=\"\" frameborder=\"0\" style='width:{_width};height:{_height};margin-bottom:-4px;'  scrolling=\"{_scrolling}\" allowtransparency=\"true\" src=\"{_sourceURL}\" ></iframe>\r\n";
            // In the on-submit variant the real report URL is kept in the iframe name after
            // "onsubmit:", and the frame first loads the PageEcho page instead of the report.
            string iframeSourceOnSubmit = "<iframe id=\"{_id}\" name=\"onsubmit:{_sourceURL}\" frameborder=\"0\" style='width:{_width};height:{_height};margin-bottom:-4px;'  allowtransparency=\"true\" scrolling=\"{_scrolling}\" src=\"{_rootURL}/PageEcho/\"></iframe>\r\n";
            //-------------------------
            //CSS custom Title
            string headerSection = "<style type=\"text/css\">\r\n" +
                                   ".report_title\r\n" +
                                   "{\r\n\tdisplay: block;\r\n" +
                                   "\tmargin:5px 5px 0 5px;\r\n" +
                                   "\tfont-weight: bold;\r\n" +
                                   "\ttext-align:" + publishItem.layout.titleFormat.align.ToString().ToLower() + ";\r\n";
            //--------------
            //Title font
            if (publishItem.layout.titleFormat.fontSize > 3)
            {
                // A title font size above 3 is written in pixels. At 3 or below the title uses
                // 1.2em. For example, a size of 14 gives "font-size: 14px".
                headerSection += "\tfont-size: " + publishItem.layout.titleFormat.fontSize.ToString() + "px;\r\n";
            }
            else
            {
                headerSection += "\tfont-size: 1.2em;\r\n";
            }
            // With no font name the title falls back to Arial. With no foreground colour no color
            // rule is written, so the page default applies.
            if (publishItem.layout.titleFormat.fontName.Length > 0)
            {
                headerSection += "\tfont-family: " + publishItem.layout.titleFormat.fontName + ";\r\n";
            }
            else
            {
                headerSection += "\tfont-family: Arial;\r\n";
            }
            if (publishItem.layout.titleFormat.foreColor.Length > 0)
            {
                headerSection += "\tcolor: " + publishItem.layout.titleFormat.foreColor + ";\r\n";
            }
            headerSection += "}\r\n</style>\r\n";
            //--------------
            string customHeader = "";
            // The title paragraph is only built when the title has non-blank text. The text is
            // HTML encoded before it goes into the markup.
            if (publishItem.layout.title.Trim().Length > 0)
            {
                string title = publishItem.layout.title;
                customHeader = "<p class=\"report_title\">" + Strings.HtmlEncode(title) + "</p>\r\n";
            }
            //--------------
            //Remove justify padding
            if (qdt.publishItem.report.promptRemovePadding)
            {
                // When the report asks to remove padding, the body rule gets zero margin and
                // padding. Otherwise the marker is cleared so no comment text is left in the
                // style.
                template = template.Replace("/*_removePadding*/", "margin:0px;padding:0px;");
            }
            else
            {
                template = template.Replace("/*_removePadding*/", "");
            }
            // The body foreground colour marker is always cleared. The foreColor value from
            // ColoursGet is not written to the body here.
            template = template.Replace("/*_foreColor*/", "");
            //backColor
            string backColor = "";
            string foreColor = "";
            //Prefixed body related classes ensures differences between multiple frames and pages
            string overrideBgColor = qdt.overrideBackgroundColor;
            // A background colour given in the request details overrides the report's own
            // background colour. Its string form is then turned into CSS colours by ColoursGet.
            if (overrideBgColor.Length == 0) { 
                overrideBgColor = qdt.publishItem.report.backcolor.ToString(); 
            }
            ColoursGet(qdt, overrideBgColor, out backColor, out foreColor);
            // When ColoursGet yields no background, the body is set to transparent so the hosting
            // page shows through.
            if (backColor.Length == 0) {
                backColor = "transparent";
            }
            template = template.Replace("/*_bodyBackgroundColor*/", "background-color:" + backColor + ";");
            //-------------------------
            string prepareAs = UrlParamValueGet("prepareAs", qdt.postCollection, "", true);
            //-------------------------
            if (publishItem.layout.style == Layout.Style.Dashboard)
            {
                //Code to build
                string showOverlayForm = "";
                // On touch devices the layout section gets the sectionIsTouch class. Otherwise the
                // attribute text is empty.
                if (isTouch) {
                    showOverlayForm = "class='sectionIsTouch'";
                }
                string body = "<div id='slBody' data-role='view'>\r\n" +
                              "<div id='status'></div>\r\n" +
                              "<div id='slLayoutSection' " + showOverlayForm + ">\r\n";

                // lastSecSpanColumns is set from openCell at the end of each visible item, so it
                // is true when the previous visible item was a column cell inside an open table
                // row. columnCount counts cells in the current row and rowCount counts rows in the
                // current table.
                bool lastSecSpanColumns = false;
                int sectionIndex = -1;
                int rowCount = 0;
                int columnCount = 0;
                bool openCell = false;
                string customCss = "";
                bool setCustomCss = false;
                //Check if any reports in section is onsubmit
                int totalOnSubmit = 0;
                // When every item is on-submit, even items without promptSubmitByDefault load
                // their report straight away. An empty item list also counts as all on-submit,
                // because 0 equals 0.
                foreach (LayoutItem layoutItem2 in publishItem.layout.items)
                {
                    if (layoutItem2.onSubmit)
                    {
                        totalOnSubmit += 1;
                    }
                }
                bool forceAllOnSubmit = false;
                if (totalOnSubmit == publishItem.layout.items.Count)
                {
                    forceAllOnSubmit = true;
                }
                //Check if any of the frames have fixed widths
                bool withWidth = false;
                bool withPercentWidth = false;
                // Items that span columns are ignored here. A positive width means pixels and a
                // negative width means a percentage. Any fixed width drops the table's 100% width,
                // and either kind turns on the col list.
                foreach (LayoutItem layoutItem in publishItem.layout.items)
                {
                    if (!layoutItem.spanColumns)
                    {
                        if (layoutItem.width > 0)
                        {
                            withWidth = true;
                        }
                        if (layoutItem.width < 0)
                        {
                            withPercentWidth = true;
                        }
                    }
                }
                string tableColumnsCode = "";
                int rowIdentity = 0;
                // Each item either becomes one td cell in a table row or, if it spans columns, an
                // iframe placed outside any table. sectionIndex counts every item, including those
                // hidden by security, so the iframe ids "dash{n}Z" follow each item's position in
                // the list.
                foreach (LayoutItem layoutItem in publishItem.layout.items)
                {
                    openCell = false;
                    sectionIndex += 1;

                    // Items the current user may not see produce no markup, but they still advance
                    // sectionIndex.
                    if (ReportSecurityAccessIsOK(core, qdt, layoutItem.security))
                    {
                        //--------------
                        if (layoutItem.height <= 0 && "iphone,ipad".Contains(device))
                        {
                            if (layoutItem.promptOnly)
                            {
                                layoutItem.height = 1;
                            }
                            else
                            {
                                if (sectionIndex == 0 && !layoutItem.onSubmit && !layoutItem.refreshOnSubmit && layoutItem.reportType == LayoutItem.ReportType.Table
                                       && layoutItem.sourceType == LayoutItem.SourceType.Report && layoutItem.source.Equals(qdt.queryCode))
                                {
                                    layoutItem.height = 1;
                                }
                                else
                                {
                                    layoutItem.height = 700;
                                }
                            }
                        }
                        //--------------
                        if (!layoutItem.spanColumns && !lastSecSpanColumns)
                        {
                            body = body.Replace("/*_tableColumns*/", tableColumnsCode);
                            tableColumnsCode = "";
                            if (withWidth)
                            {
                                body += "<table style='table-layout:auto;' border='0' frame='void' cellspacing='0' cellpadding='0' vspace='0' hspace='0'>\r\n";
                            }
                            else
                            {
                                body += "<table style='table-layout:auto;' border='0' width='100%' frame='void' cellspacing='0' cellpadding='0' vspace='0' hspace='0'>\r\n";
                            }
                            if (withWidth || withPercentWidth)
                            {
                                // This marker is later replaced with the col elements gathered
                                // from the first row of the new table.
                                body += "/*_tableColumns*/";
                            }
                            rowIdentity += 1;
                            // Each row gets a sequential id and an sl-role="row" attribute. The
                            // resize script selects on these attributes.
                            body += "<tr id=\"sl-layout-row" + rowIdentity.ToString() + "\" sl-role=\"row\">\r\n";//Responsive Layout tracking tag
                        }
                        if (layoutItem.spanColumns)
                        {
                            openCell = false;
                            //Row Break
                            if (lastSecSpanColumns)
                            {
                                // A spanning item that follows a column cell closes the open row
                                // and table. A spanning item after another spanning item needs no
                                // close.
                                body += "</tr>\r\n</table>\r\n";
                            }
                            rowCount = 0;
                            columnCount = 0;
                        }
                        else
                        {
                            columnCount += 1;
                            if (rowCount == 0)
                            {
                                rowCount = 1;
                            }
                            // Once a row holds more cells than the layout column count, a new row
                            // starts. With 2 columns and items A, B and C, C opens row 2 and
                            // becomes its first cell.
                            if (columnCount > publishItem.layout.columnCount)
                            {
                                body += "</tr>\r\n";
                                rowIdentity += 1;
                                body += "<tr id=\"sl-layout-row" + rowIdentity.ToString() + "\" sl-role=\"row\">\r\n";//Responsive Layout tracking tag
                                columnCount = 1;
                                rowCount += 1;
                                // At the first row wrap the col list from row 1 is put into the
                                // table and cleared. Later rows have rowCount above 1, so they add
                                // no col elements.
                                body = body.Replace("/*_tableColumns*/", tableColumnsCode);
                                tableColumnsCode = "";
                            }
                            // Only first-row items set column widths. A width of -30 gives "<col
                            // width='30%'>", 200 gives "<col width='200px'>", and 0 gives a plain
                            // "<col>".
                            if (rowCount == 1)
                            {
                                if (layoutItem.width < 0)
                                {
                                    tableColumnsCode += "<col width='" + Math.Abs(layoutItem.width).ToString() + "%'>\r\n";
                                }
                                else if (layoutItem.width > 0)
                                {
                                    tableColumnsCode += "<col width='" + Math.Abs(layoutItem.width).ToString() + "px'>\r\n";
                                }
                                else
                                {
                                    tableColumnsCode += "<col>\r\n";
                                }
                            }
                            openCell = true;
                        }
                        //--------------
                        string sourceURL = ReportLayoutGetSource(publishItem, layoutItem);
                        //--------------
                        if (layoutItem.rowSelect)
                        {
                            // Row selection needs a level of at least 1, and the rowSelectFilter
                            // parameter is added only if the source URL does not already carry it.
                            if (layoutItem.rowSelectLevel <= 0) { 
                                layoutItem.rowSelectLevel = 1;
                            }
                            if (!sourceURL.Contains("&rowSelectFilter"))
                            {
                                sourceURL += "&rowSelectFilter=" + layoutItem.rowSelectLevel.ToString();
                            }
                        }
                        //--------------
                        //apply prepare reports here if available

                        if (prepareAs.Length > 0)
                        {
                            // In prepared mode the source is first resolved. The prepareAs text
                            // then has its quotes and angle brackets percent-encoded before it is
                            // appended, so it cannot close the iframe's double-quoted src
                            // attribute.
                            sourceURL = ReportLayoutResolve(core, qdt, sourceURL);
                            string prepareAsSafe = prepareAs.Replace("\"", "%22").Replace("'", "%27").Replace("<", "%3C").Replace(">", "%3E");
                            if (!sourceURL.Contains(prepareAsSafe))
                            {
                                sourceURL += "&" + prepareAsSafe;
                            }
                            // docH=RL and promptSuppress=1 are only added when the URL does not
                            // already have them. Title parameters are removed, so the embedded
                            // report shows no title of its own.
                            if (!sourceURL.Contains("&docH="))
                            {
                                sourceURL += "&docH=RL";
                            }
                            if (!sourceURL.Contains("&promptSuppress="))
                            {
                                sourceURL += "&promptSuppress=1";
                            }
                            sourceURL = sourceURL.Replace("&showTitle=1", "");
                            sourceURL = sourceURL.Replace("&showTitle=Y", "");


                            // Prepared output loads every frame at once at full height without
                            // scrollbars. These fields are changed on the shared layout item and
                            // are read later when the iframe is built.
                            layoutItem.onSubmit = false;
                            layoutItem.height = 0;
                            layoutItem.showScrollBars = false;

                            // Only the first table report in the layout is used to collect filter
                            // values. The collected customCss string is then appended to that
                            // item's URL and to every later item's URL, so they all share the same
                            // filters.
                            if (!setCustomCss && layoutItem.sourceType == LayoutItem.SourceType.Report && layoutItem.reportType == LayoutItem.ReportType.Table)
                            {
                                setCustomCss = true;

                                // A fresh details object is built with the base URL's query
                                // parameter switched to this item's source. Its query details are
                                // then loaded to read that report's filters.
                                RestQueryDetails replaceqdt = new RestQueryDetails(qdt.sessionList);
                                replaceqdt.baseURL = qdt.baseURL;
                                replaceqdt.baseURL = replaceqdt.baseURL.Replace("&query=" + qdt.queryCode, "&query=" + layoutItem.source);
                                replaceqdt.baseURL = replaceqdt.baseURL.Replace("?query=" + qdt.queryCode, "&query=" + layoutItem.source);
                                try
                                {
                                    QueryDetailsGet(core, replaceqdt, false, true);
                                    //exclude linked values
                                    if (replaceqdt.publishItem.report.showPrompts)
                                    {
                                        foreach (FilterItem sqFilterItem in replaceqdt.publishItem.queryItem.filter.items)
                                        {
                                            if (sqFilterItem.name.Length > 0)
                                            {
                                                // A filter is copied when it is not an active
                                                // sub-query, or when its sub-query only serves a
                                                // lookup or restricts lookup values. Filters already
                                                // named in the base URL as "flt"+name are skipped.
                                                if (!sqFilterItem.attributes.SubQueryActive() || sqFilterItem.attributes.SubQueryIsForLookup() ||
                                                         sqFilterItem.attributes.SubQueryIsRestrictsLookupValues())
                                                {
                                                    string qualifiedName = "flt" + sqFilterItem.name;
                                                    if (!replaceqdt.baseURL.Contains(qualifiedName))
                                                    {
                                                        try
                                                        {
                                                            // Range filters send the operator code as fltName
                                                            // and the values as fltName_2. The values are joined
                                                            // with "|", which becomes "," when no value already
                                                            // contains a comma. For example, 10 and 20 give
                                                            // "10,20".
                                                            if (sqFilterItem.op == FilterOperator.Between || sqFilterItem.op == FilterOperator.NotBetween)
                                                            {
                                                                string op = Filter.GetOperatorCode(sqFilterItem.op);
                                                                string value2 = "";
                                                                // The buffer starts at 15 characters per value, with
                                                                // a floor of 100 and a cap of 300000. Two values
                                                                // give 30, and one value gives 100.
                                                                int bufferCount2 = sqFilterItem.items.Count * 15;
                                                                if (bufferCount2 <= 15)
                                                                {
                                                                    bufferCount2 = 100;
                                                                }
                                                                if (bufferCount2 > 300000)
                                                                {
                                                                    bufferCount2 = 300000;
                                                                }
                                                                System.Text.StringBuilder buffer = new System.Text.StringBuilder(bufferCount2);
                                                                for (int i = 0; i <= sqFilterItem.items.Count - 1; i++)
                                                                {
                                                                    if (buffer.Length > 0)
                                                                    {
                                                                        buffer.Append("|");
                                                                    }
                                                                    buffer.Append(Filter.GetFilterValue(sqFilterItem, i, false));
                                                                }
                                                                if (!buffer.ToString().Contains(","))
                                                                {
                                                                    value2 = buffer.ToString().Replace("|", ",");
                                                                }
                                                                else
                                                                {
                                                                    value2 = buffer.ToString();
                                                                }

                                                                customCss += "&" + qualifiedName + "=" + EncUrl(op);
                                                                customCss += "&" + qualifiedName + "_2=" + EncUrl(value2);
                                                            }
                                                            else if (sqFilterItem.op != FilterOperator.Equal && sqFilterItem.op != FilterOperator.In && sqFilterItem.items.Count == 1)
                                                            {
                                                                customCss += "&" + qualifiedName + "=" + Filter.GetOperatorCode(sqFilterItem.op); //Single intem non list filters;
                                                                if (!replaceqdt.baseURL.Contains(qualifiedName + "_2"))
                                                                {
                                                                    customCss += "&" + qualifiedName + "_2=" + EncUrl(sqFilterItem.items[0].value);
                                                                }
                                                            }
                                                            else
                                                            {
                                                                // Equal, In and multi-value filters send the first
                                                                // value as the main parameter. The _2 parameter
                                                                // carries the second value, or the first again when
                                                                // there is only one.
                                                                customCss += "&" + qualifiedName + "=" + EncUrl(sqFilterItem.items[0].value);
                                                                if (!replaceqdt.baseURL.Contains(qualifiedName + "_2"))
                                                                {
                                                                    if (sqFilterItem.items.Count < 2)
                                                                    {
                                                                        customCss += "&" + qualifiedName + "_2=" + EncUrl(sqFilterItem.items[0].value);
                                                                    }
                                                                    else
                                                                    {
                                                                        customCss += "&" + qualifiedName + "_2=" + EncUrl(sqFilterItem.items[1].value);
                                                                    }
                                                                }
                                                            }
                                                        }
                                                        catch
                                                        {
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                                catch
                                {
                                    //Replace query did not work
                                }
                            }
                            if (customCss.Length > 0)
                            {
                                sourceURL = sourceURL + customCss;
                            }
                        }
                        //--------------
                        string iframeCode = iframeSource;
                        // An on-submit item uses the deferred iframe. If its URL already submits
                        // prompts by default, or all items are on-submit, src is switched to the
                        // real URL with qmode=report so the report loads straight away.
                        if (layoutItem.onSubmit == true)
                        {
                            iframeCode = iframeSourceOnSubmit;
                            if (sourceURL.Contains("&promptSubmitByDefault=1") || sourceURL.ToLower().Contains("&promptSubmitByDefault=y".ToLower()))
                            {
                                iframeCode = iframeCode.Replace("src=\"{_rootURL}/PageEcho/\"", "src=\"{_sourceURL}&qmode=report\"");
                            }
                            else if (forceAllOnSubmit)
                            {
                                iframeCode = iframeCode.Replace("src=\"{_rootURL}/PageEcho/\"", "src=\"{_sourceURL}&qmode=report\"");
                            }
                        }
                        string identity = "dash" + sectionIndex.ToString() + "Z";
                        iframeCode = iframeCode.Replace("{_id}", identity);
                        // A closing brace left in the URL marks text that was not resolved. Such
                        // URLs get the iframe id and, when the height is automatic, docH=RL.
                        if (sourceURL.Contains("}") == true)
                        {
                            sourceURL = sourceURL + "&iframeid=" + identity;
                            //AlternativeContentResolve
                            if (layoutItem.height <= 0)
                            {
                                sourceURL += "&docH=RL";
                            }
                        }
                        if (layoutItem.promptOnly)
                        {
                            sourceURL += "&promptOnly=1";
                        }
                        // The theme and zoom are only added when the URL lacks them. The item's
                        // zoom takes priority over the publish item's zoom, and a zoom of 1 or
                        // less than or equal to 0 is not sent.
                        if (theme.Length > 0 && !sourceURL.Contains("&style="))
                        {
                            sourceURL += "&style=" + EncUrl(theme);
                        }
                        if (!sourceURL.Contains("&zoom"))
                        {
                            if (layoutItem.zoom > 0 && layoutItem.zoom != 1)
                            {
                                sourceURL += "&zoomAll=" + Strings.FormatObject(layoutItem.zoom);
                            }
                            else if (qdt.publishItem.zoom > 0 && qdt.publishItem.zoom != 1)
                            {
                                sourceURL += "&zoomAll=" + Strings.FormatObject(qdt.publishItem.zoom);
                            }
                        }
                        //--------------
                        //iframe controls
                        iframeCode = iframeCode.Replace("{_scrolling}", layoutItem.showScrollBars ? "auto" : "no");
                        // A width or height of 0 or below sizes the frame to 100%. A positive
                        // height also passes iframeH to the report, for example "&iframeH=700px".
                        if (layoutItem.width <= 0)
                        {
                            iframeCode = iframeCode.Replace("{_width}", "100%");
                        }
                        else
                        {
                            iframeCode = iframeCode.Replace("{_width}", layoutItem.width.ToString() + "px");
                        }
                        if (layoutItem.height <= 0)
                        {
                            iframeCode = iframeCode.Replace("{_height}", "100%");
                        }
                        else
                        {
                            iframeCode = iframeCode.Replace("{_height}", layoutItem.height.ToString() + "px");
                            sourceURL += "&iframeH=" + layoutItem.height.ToString() + "px";
                        }
                        //add REST USID here... for url source type
                        sourceURL = ResolveSystemRestUsid(qdt.baseURL, sourceURL, qdt.security, false);

                        iframeCode = iframeCode.Replace("{_sourceURL}", sourceURL);
                        // The root URL is put in after the source URL, so {_rootURL} text inside
                        // the source URL is also filled.
                        iframeCode = iframeCode.Replace("{_rootURL}", UrlRootGet());
                        // Column items are wrapped in a td with the sl-role="cell" attribute used
                        // by the resize script. Spanning items are written straight into the body.
                        if (openCell)
                        {
                            if (layoutItem.spanColumns)
                            {
                                body += "  <td sl-role=\"cell\" style='vertical-align:top;width:100%;'>\r\n";
                            }
                            else
                            {
                                if (withWidth)
                                {
                                    if (layoutItem.width > 0)
                                    {
                                        body += "  <td sl-role=\"cell\" style='vertical-align:top;width=" + layoutItem.width.ToString() + "px;'>\r\n";
                                    }
                                    else
                                    {
                                        body += "  <td sl-role=\"cell\" style='vertical-align:top;'>\r\n"; 
                                    }
                                }
                                else
                                {
                                    body += "  <td sl-role=\"cell\" style='vertical-align:top;'>\r\n"; 
                                }
                            }
                            body += "      " + iframeCode;
                            body += "  </td>\r\n";
                            // A cell on the last item of the list closes the row and the table.
                            // This compares against the full item count, including items hidden by
                            // security.
                            if (sectionIndex == publishItem.layout.items.Count - 1)
                            {
                                //Last item Close cell and row
                                body += "</tr>\r\n</table>\r\n";
                            }
                        }
                        else
                        {
                            body += "    " + iframeCode;
                        }
                        // This records whether this item left a table row open. The next item
                        // reads it to decide whether to open a new table or to close this one.
                        lastSecSpanColumns = openCell;

                    }

                }
                //-----------------------


                headerSection += "\r\n/*_customCSS*/\r\n";
                // Table custom CSS chosen from the posted values goes after the title style, and
                // the template's header marker also gets a customStyle marker in front of it.
                headerSection = headerSection.Replace("/*_customCSS*/", CustomCssIncludeCheck(CustomCssCategory.Table, qdt.postCollection, "", false, ""));
                template = template.Replace("/*_headerSection*/", "/*_customStyle*/\r\n" + headerSection);
                body = body + "</div>\r\n</div>\r\n<script type=\"text/javascript\">\r\n";

                // In prepared mode the polling function is called twice when the page loads,
                // before the dashboard resize script is added.
                if (prepareAs.Length > 0)
                {
                    body = body + "IFramePoling();\r\n";
                    body = body + "IFramePoling();\r\n";
                }
                body = body + ResourceGetText("iFrameResizeDashboard.js");
                if (publishItem.layout.style == Layout.Style.Dashboard)
                {
                    //Section layout ensure width resize works with Kendo resize
                    string kendoResize = "\r\ntry {\r\n    window.addEventListener('resize',ScreenResize);\r\n    window.addEventListener('orientationchange',ScreenResize);\r\n    ScreenResize();\r\n}\r\ncatch(err) {console.log('xxx');}\r\nfunction ScreenWidthGet() {\r\n    var docWidth =  parseInt(window.innerWidth || document.documentElement.clientWidth || document.body.clientWidth);\r\n    if( /*_apple*/ ) { //Apple orientation width stuffed\r\n        var ori=window.orientation;var width=0;\r\n        if( ori==90 || ori==-90) { if( screen.width > screen.height ) {width= screen.width;} }\r\n        else { if( screen.width < screen.height ) {width= screen.width;} } \r\n        if( width>0 && width<docWidth) return width;\r\n    }\r\n    return docWidth;\r\n}\r\nfunction ScreenResize() {\r\n    try {\r\n        var docWidth = ScreenWidthGet();\r\n\r\n        if( docWidth>0 && docWidth<=800 ) {\r\n            $('td[sl-role=^cell^]').css('display','block');\r\n            //$('body').css('background-color','yellow');\r\n        }\r\n        else {\r\n            $('td[sl-role=^cell^]').css('display','');\r\n        }\r\n    }\r\n    catch(err) {}\r\n}\r\n".Replace("^", "\"");
                    // The resize script stacks cells as blocks when the width is 800 pixels or
                    // less. On Apple devices it takes the width from the screen size that matches
                    // the current orientation, when that size is smaller than the document width.
                    if (isApple)
                    {
                        kendoResize = kendoResize.Replace("/*_kendoAppScroll*/", "$(document).ready(function() {\r\n" +
                                                                                 " new kendo.mobile.Application();\r\n" +
                                                                                 " });\r\n");
                        kendoResize = kendoResize.Replace("/*_apple*/", "true");
                    }
                    else
                    {
                        kendoResize = kendoResize.Replace("/*_kendoAppScroll*/", "");
                        kendoResize = kendoResize.Replace("/*_apple*/", "false");
                    }

                    body = body + kendoResize;
                }
                body = body + "</script>\r\n";
                // The dashboard always adds the customHeader marker and the title paragraph. The
                // footer marker is only added when showFooterSection is true.
                if (showFooterSection == true)
                {
                    body = "/*_customHeader*/\r\n" + customHeader + body + "\r\n/*_customFooter*/\r\n";
                }
                else
                {
                    body = "/*_customHeader*/\r\n" + customHeader + body + "\r\n";
                }
                // Any col list still pending, from the last table or from one that never wrapped a
                // row, goes into the remaining marker here.
                body = body.Replace("/*_tableColumns*/", tableColumnsCode);
                template = template.Replace("/*_content*/", body);
                // CustomHtml receives the finished template by reference and may rewrite it before
                // it is returned.
                CustomHtml(core, qdt, true, ref template);
                //--------------
                return template;
            }
            //-------------------------
            else if (publishItem.layout.style == Layout.Style.Tab)
            {
                int parentTabIndex = 0;
                // selecttab is 1-based and becomes a 0-based tab index. A value below 1 falls back
                // to the first tab.
                if (UrlParamValueGet("selecttab", "",true).Length > 0)
                {
                    parentTabIndex = Data.ValInt(UrlParamValueGet("selecttab", "1", true)) - 1;
                    if (parentTabIndex < 0 || parentTabIndex > publishItem.layout.items.Count)
                    {
                        parentTabIndex = 0;
                    }
                }
                // A posted tabActive value overrides selecttab with the same 1-based rule.
                // tabSecHeight is a pixel value, with any "px" removed, used as the tab header
                // height.
                string tabActive = UrlParamValueGet("tabActive", qdt.postCollection, "", true);
                int secHeight = 0;
                if (UrlParamValueGet("tabSecHeight", qdt.postCollection, "", true).Length > 0)
                {
                    secHeight = Data.ValInt(UrlParamValueGet("tabSecHeight", qdt.postCollection, "", true).Replace("px", ""));
                }
                if (tabActive.Length > 0)
                {
                    parentTabIndex = Data.ValInt(tabActive) - 1;
                    if (parentTabIndex < 0 || parentTabIndex > publishItem.layout.items.Count)
                    {
                        parentTabIndex = 0;
                    }
                }

                //Code to build
                string layoutTab = ResourceGetText("ReportTabSection.htm");
                //YUI
                string tabscript = "<script>\r\n" +
                                   "        if( window.parent !=null ) {\r\n" +
                                   "            try {\r\n" +
                                   "            //remove loading spinner\r\n" +
                                   "            var x = window.parent.document.getElementById('reportArea');\r\n" +
                                   "            if (x != null) {\r\n" +
                                   "               if( x.className ==\"iframeLoading\" ) x.className =\"\"; \r\n" +
                                   "            }\r\n" +
                                   "            }   catch ( err) { /*Catch Cross Domain error*/ }\r\n" +
                                   "        }\r\n"+
                                   "(function() {\r\n" +
                                   "  var tabView = new YAHOO.widget.TabView( { element:'tabReportArea' , orientation:'" + publishItem.layout.orientation.ToString().ToLower() + "'} );\r\n" +
                                   "  YAHOO.widget.Tab.prototype.ACTIVE_TITLE='';\r\n" +
                                   "{_tabScriptItems}\r\n" +
                                   "})();\r\n" +
                                   "</script>\r\n";
                // Side tabs set the nav width from the table margin width, which defaults to 70.
                // The content margin is that width minus 72, never below 0. For example, 150 gives
                // a nav width of 150px and a margin of 78px.
                if (publishItem.layout.orientation == Layout.Orientation.Left || publishItem.layout.orientation == Layout.Orientation.Right)
                {
                    string layoutOrientation = "";
                    int spaceWidth = publishItem.table.marginWidth;
                    if (spaceWidth <= 0)
                    {
                        spaceWidth = 70;
                    }
                    int tableMargin = spaceWidth - 72;
                    if (tableMargin < 0)
                    {
                        tableMargin = 0;
                    }
                    //-------------
                    if (spaceWidth >= 70)
                    {
                        layoutOrientation = "#tabReportArea ul.yui-nav { width: " + spaceWidth.ToString() + "px; }\r\n" +
                                            ".yui-skin-sam .yui-navset .yui-content, .yui-skin-sam .yui-navset .yui-navset-top .yui-content { margin-left: " + tableMargin.ToString() + "px; }\r\n";
                    }
                    // For right-hand tabs the same margin applies on the right.
                    if (publishItem.layout.orientation == Layout.Orientation.Right)
                    {
                        layoutOrientation = layoutOrientation.Replace("margin-left", "margin-right");
                    }
                    layoutTab = layoutTab.Replace("/*_tabOrientationAdj*/", layoutOrientation);
                }
                // This clears the marker when the orientation is top or bottom, or when the
                // left/right code wrote nothing.
                layoutTab = layoutTab.Replace("/*_tabOrientationAdj*/", "");
                string tabContentCombine = "";
                int fullTabHeight = -1;
                if (publishItem.layout.fontSize > 5)
                {
                    layoutTab = layoutTab.Replace("/*_overrideTabFontSize*/", "font-size: " + publishItem.layout.fontSize.ToString() + "px;");
                }

                // A custom layout colour tints the tab bar borders and background. A missing
                // foreground colour defaults to black so the tab text stays readable.
                if (publishItem.layout.backcolor != Color.Default) //If cusomer color override
                {
                    ColoursGet(qdt, qdt.publishItem.layout.backcolor, out backColor, out foreColor);
                    if (backColor.Length > 0)
                    {
                        if (foreColor.Length == 0)
                        {
                            foreColor = "#000000";
                        }
                        string colorCss = "border-top-color:{b};border-right-color:{b};border-bottom-color:{b};border-left-color:{b};".Replace("{b}", backColor);
                        layoutTab = layoutTab.Replace("/*_tabBarColor*/", colorCss);
                        colorCss = "background:" + backColor + "; url('');color:" + foreColor + ";";
                        layoutTab = layoutTab.Replace("/*_tabBarBackcolor*/", colorCss);
                    }
                }
                int tabheight = 0;
                fullTabHeight = -1;
                if (publishItem.layout.height > 0)
                {
                    tabheight = publishItem.layout.height;
                }
                // The tab height comes from the layout height. If none is set it falls back to
                // overrideHeight, when that is a positive pixel value, and otherwise to 1110.
                if (tabheight == 0)
                {
                    tabheight = 1110;
                    if (qdt.overrideHeight.Length > 0 && Data.ValInt(qdt.overrideHeight.Replace("px", "")) > 0)
                    {
                        tabheight = Data.ValInt(qdt.overrideHeight.Replace("px", ""));
                    }
                }

                //Calculate additional header occupancy
                string uiTitleList = "";
                // This estimates the tab header height from the total title text, at 25 pixels per
                // 120 characters plus 15. Titles "Sales", "Costs" and "Margin" give 22 characters,
                // which rounds up to 1 line and gives 40 pixels.
                foreach (LayoutItem layoutItem in publishItem.layout.items)
                {
                    string name2 = layoutItem.title;
                    if (name2.Length == 0)
                    {
                        name2 = "<blank>";
                    }
                    uiTitleList += " " + name2 + " ";
                }
                double totalWidth = uiTitleList.Length / 120d;
                //-------------
                totalWidth = Math.Ceiling(totalWidth);
                if (totalWidth <= 0)
                {
                    totalWidth = 1;
                }
                //-------------
                int heightAdj = (int)totalWidth * 25 + 15;
                // A posted tabSecHeight replaces the estimate.
                if (secHeight == 0)
                {
                    secHeight = heightAdj;
                }
                // fullTabHeight here counts each item's 0-based position, including items hidden
                // by security, and it is compared with the selected tab index.
                foreach (LayoutItem layoutItem in publishItem.layout.items)
                {
                    fullTabHeight += 1;
                    if (ReportSecurityAccessIsOK(core, qdt, layoutItem.security))
                    {
                        string sourceURL = UrlRootGet() + "Frame/";
                        sourceURL = sourceURL + "?scrolling=" + (layoutItem.showScrollBars ? "auto" : "false");
                        if (layoutItem.width > 0)
                        {
                            sourceURL = sourceURL + "&width=" + layoutItem.width.ToString() + "px";
                        }
                        // Each frame's height is the item height or the tab height, minus the
                        // header height only when at least 30 pixels remain. For example, 1110 and
                        // 40 give 1070.
                        int frameHeight = tabheight;
                        if (layoutItem.height > 0)
                        {
                            frameHeight = layoutItem.height;
                        }
                        if (frameHeight - secHeight >= 30)
                        {
                            frameHeight -= secHeight;
                        }
                        //--------
                        sourceURL = sourceURL + "&height=" + frameHeight.ToString() + "px";
                        string source = ReportLayoutGetSource(publishItem, layoutItem);
                        source = ReportLayoutResolve(core, qdt, source);
                        if (theme.Length > 0 && !source.Contains("&style="))
                        {
                            source += "&style=" + EncUrl(theme);
                        }
                        if (!source.Contains("&zoom"))
                        {
                            if (layoutItem.zoom > 0 && layoutItem.zoom != 1)
                            {
                                source = source + "&zoomAll=" + Strings.FormatObject(layoutItem.zoom);
                            }
                            else if (qdt.publishItem.zoom > 0 && qdt.publishItem.zoom != 1)
                            {
                                source = source + "&zoomAll=" + Strings.FormatObject(qdt.publishItem.zoom);
                            }
                        }
                        // The report URL is resolved, given the theme and zoom, and URL-encoded
                        // into the src parameter of the Frame page that each tab loads.
                        sourceURL = sourceURL + "&src=" + EncUrl(source);
                        string title = layoutItem.title;
                        if (title.Length == 0)
                        {
                            title = "<blank>";
                        }
                        // Titles are HTML encoded before they go into the single-quoted label
                        // string of the tab script.
                        title = EncHtml(title);
                        // tabHide{n} uses the item's 1-based position. Hiding the selected tab
                        // moves the selection to the next position.
                        if (Data.IsYes(UrlParamValueGet("tabHide" + (fullTabHeight + 1).ToString(), qdt.postCollection, "",true)))
                        {
                            //--------
                            if (parentTabIndex == fullTabHeight)
                            {
                                parentTabIndex += 1;
                            }
                            //--------
                        }
                        else
                        {
                            bool tabCached = cached;
                            // tabCached{n} overrides the caller's cached flag for that one tab.
                            string tabCachedAdj = UrlParamValueGet("tabCached" + (fullTabHeight + 1).ToString(), qdt.postCollection, "", true);
                            if (tabCachedAdj.Length > 0)
                            {
                                tabCached = Data.IsYes(tabCachedAdj);
                            }
                            //--------
                            tabContentCombine = tabContentCombine + "    tabView.addTab( new YAHOO.widget.Tab({\r\n" +
                                                              "        label: '" + title + "',\r\n" +
                                                              "        dataSrc: '" + sourceURL + "',\r\n";
                            // Only the tab whose position matches the selected index is marked
                            // active.
                            if (parentTabIndex == fullTabHeight)
                            {
                                tabContentCombine = tabContentCombine + "        active: true,\r\n";
                            }
                            tabContentCombine = tabContentCombine + "        cacheData: " + tabCached.ToString().ToLower() + " }));\r\n";
                        }
                    }
                }
                tabscript = tabscript.Replace("{_tabScriptItems}", tabContentCombine);
                if (isTouch)
                {
                    tabscript += "<script>$('.yui-content').css('border-right-width','0');$('.yui-content').css('border-bottom-width','0');</script>";
                }
                //--------
                if (headerSection.EndsWith("</style>\r\n") && layoutTab.StartsWith("</style>"))
                {
                    headerSection = headerSection.Replace("</style>", "");
                }
                template = template.Replace("/*_headerSection*/", "/*_customStyle*/\r\n" + headerSection + layoutTab);
                //--------
                string body = "<div id='status'></div>\r\n" + 
                              "<div id='tabReportArea' class=\"yui-navset\">\r\n" +  //Dynamic style Outputed
                              "</div>\r\n" + tabscript;
                //customTabHeader
                template = template.Replace("<body>", "<body class=\"yui-skin-sam\">");
                // showPageHeaderTabs overrides showPageHeader, which overrides the caller's value.
                // Only then is the customHeader marker added.
                showHeaderSection = Data.IsYes(UrlParamValueGet("showPageHeader", qdt.postCollection, showHeaderSection.ToString()));
                showHeaderSection = Data.IsYes(UrlParamValueGet("showPageHeaderTabs", qdt.postCollection, showHeaderSection.ToString()));
                //---
                string customFooterSec = "/*_customFooter*/\r\n";
                // The footer marker is dropped when no footer is wanted.
                if (showFooterSection == false)
                {
                    customFooterSec = "";
                }
                //---------------
                if (showHeaderSection == true)
                {
                    body = "/*_customHeader*/\r\n" + customHeader + body + "\r\n" + customFooterSec;
                }
                else
                {
                    body = customHeader + body + "\r\n" + customFooterSec;
                }
                template = template.Replace("/*_content*/", body);
                // CustomHtml may rewrite the finished tab template before it is returned.
                CustomHtml(core, qdt, true, ref template);
                //--------------
                return template;
            }
            // Layout styles other than Dashboard and Tab produce no page.
            return "";
        }

    }   //End of contract Library
}
