/*
 * Builds the HTML page for a basic table report by loading a text template and replacing its
 * placeholders with values from a publish item. ExecutePublisherTableBasic is the main path. It
 * inserts custom CSS, header and footer, resolves title and description text through
 * ExecutePublisherTableBasicReportSpecialTags and ExecutePublisherTableBasicResolveBuffer, applies
 * licence row caps and totals options to the query item, sets margins, alignment and colours, and
 * then renders the data results into the table body. Colour lookups go through GetColours, which
 * consults the item's custom colour overrides, and SetTableColours fills the remaining row, total,
 * subtotal and header colour markers. Placeholders are plain substrings replaced in sequence, so
 * once a marker is filled, every later Replace of the same text finds nothing.
 */
using galrarix.Query.Command.Objects;
using galrarix.Library;
using galrarix.Query.Library;
using System;
using System.Data.OleDb;
using System.IO;
using System.Linq;
using galrarix.Scheduler;
using System.Security.Cryptography;
using galrarix.Query.Data;
using galrarix.Query.Publish;
using galrarix.Query.Command;
using System.Net.Mail;
using OfficeOpenXml.Table.PivotTable;
using galrarix.Gateway;
using static OfficeOpenXml.ExcelErrorValue;

namespace galrarix.Scheduler
{
    public partial class TaskExecute
    {
        #region Publish

        /// <summary>
        /// Lets callers switch encoding off per value. With doHtmlEncode false the text goes into
        /// the template exactly as given, which ExecutePublisherTableBasicReportSpecialTags relies
        /// on when its output is encoded later by the caller.
        /// </summary>
        public string EncHtml(string buffer, bool doHtmlEncode)
        {
            if (doHtmlEncode)
            {
                //  check if we have finding html esape char
                return EncHtml(buffer);
            }

            return buffer;
        }

        /// Encode any HTML
        private string EncHtml(string buffer)
        {
            // Text passes through unencoded only if it contains both angle brackets, and only if
            // its whitespace-groomed form starts with "<", ends with ">" and contains "/". Any
            // other text is HTML-encoded in full.
            if (buffer.Contains("<"))
            {
                if (buffer.Contains(">"))
                {
                    string mbuffer = galrarix.Library.Strings.GroomWhiteSpace(buffer);
                    if (mbuffer.StartsWith("<"))
                    {
                        if (mbuffer.EndsWith(">"))
                        {
                            // Example: "<b>Sales</b>" meets every test and is returned as written,
                            // so simple markup in titles still renders. "a < b" fails the
                            // StartsWith test and is encoded.
                            if (mbuffer.Contains("/"))
                            {
                                // well, we have some really simple mode here
                                return buffer;
                            }
                        }
                    }
                }
            }

            // Reached for plain text and for text that only partly looks like markup, such as "x
            // <y>" or "<br>", which has no slash.
            return galrarix.Library.Strings.HtmlEncode(buffer);
        }

        /// Encode any HTML
        public string EncHtmlSub(string buffer, string tagKey, string value)
        {
            // Replaces every occurrence of tagKey. The value is encoded by the rules of EncHtml,
            // so a value made of simple closed markup is inserted raw.
            return buffer.Replace(tagKey, EncHtml(value));
        }

        /// Get reporting colours
        public bool GetColours(
            galrarix.Query.Publish.Item publishItem,
            galrarix.Query.Publish.Color color,
            out string backColor,
            out string foreColor)
        {
            // Converts the colour enum to its name so both overloads share the string-based
            // lookup.
            return GetColours(publishItem, color.ToString(), out backColor, out foreColor);
        }

        /// Get reporting colours
        public bool GetColours(
            galrarix.Query.Publish.Item publishItem,
            string colorEnumName,
            out string backColor,
            out string foreColor)
        {
            // The custom colour settings may map the requested colour name to another one. The out
            // colours are always taken from the mapped name, so callers get override colours when
            // they exist.
            string result = galrarix.Query.Publish.Item.GetColourOverride(colorEnumName, publishItem.customHtmlColors, publishItem.customHtmlColorsEnabled);
            galrarix.Query.Publish.Item.GetColours(result, out backColor, out foreColor);
            // A mapped name equal to the requested name means no override applied. The out colours
            // are still filled from that name, so callers can use them whatever the return value.
            if (colorEnumName.Equals(result))
            {
                return false;
            }

            // lets see if the inital colours are empty
            string initialBackColor = "";
            string initialForeColor = "";
            galrarix.Query.Publish.Item.GetColours(colorEnumName, out initialBackColor, out initialForeColor);

            // True tells the caller the colours came from a custom override rather than from the
            // built-in colour name.
            return true;
        }

        /// Set the table row style
        public void SetTableColours(
            galrarix.Query.Publish.Item publishItem,
            ref string tableHtmlTemplate,
            bool gridMode)
        {
            // These starting values are always replaced, because GetColours must assign its out
            // parameters; they matter only to a reader as the usual defaults.
            string backgroundColorHigh = "#F0F0F0";
            string foreColorHigh = "#000000";
            string rowStyleApply = "true";

            // The alternating-row setting is written as its number, for example "1", into the
            // template.
            tableHtmlTemplate = tableHtmlTemplate.Replace("{_alternatingRow}", publishItem.table.alternatingRow.ToString());

            GetColours(publishItem, publishItem.table.style.ToString(), out backgroundColorHigh, out foreColorHigh);
            // Only the Default style with alternating rows switched on sets the apply flag to
            // "false". Every other combination leaves it "true".
            if (publishItem.table.style == galrarix.Query.Publish.ReportStyle.Default)
            {
                if (publishItem.table.alternatingRow == 1)
                {
                    rowStyleApply = "false"; // alternating row
                }
            }
            // An empty background clears both row markers. When a background exists but no
            // foreground, black is used so the text colour is never left unset.
            if (backgroundColorHigh.Length > 0)
            {
                tableHtmlTemplate = tableHtmlTemplate.Replace("/*_rowBackColor*/", "background-color:" + backgroundColorHigh + ";");
                if (foreColorHigh.Length == 0)
                {
                    foreColorHigh = "#000000";
                }

                tableHtmlTemplate = tableHtmlTemplate.Replace("/*_rowForeColor*/", "color:" + foreColorHigh + ";");
            }
            else
            {
                tableHtmlTemplate = tableHtmlTemplate.Replace("/*_rowBackColor*/", "");
                tableHtmlTemplate = tableHtmlTemplate.Replace("/*_rowForeColor*/", "");
            }
            // The token is spelled "{_rowSytleApply}" in the template as well, so the spelling
            // must match exactly.
            tableHtmlTemplate = tableHtmlTemplate.Replace("{_rowSytleApply}", rowStyleApply);


            //  setting up normal (low) rows
            string backgroundColorLow = "#FFFFFF";
            string foreColorLow = "#000000";
            GetColours(publishItem, publishItem.table.style2.ToString(), out backgroundColorLow, out foreColorLow);
            // Default style2 with alternating rows off leaves normal rows without inline colours,
            // whatever GetColours returned for style2.
            if (publishItem.table.style2 == galrarix.Query.Publish.ReportStyle.Default
                && publishItem.table.alternatingRow == 0)
            {
                tableHtmlTemplate = tableHtmlTemplate.Replace("/*_rowNormalBackColor*/", "");
                tableHtmlTemplate = tableHtmlTemplate.Replace("/*_rowNormalForeColor*/", "");
            }
            else if (backgroundColorLow.Length > 0)
            {
                tableHtmlTemplate = tableHtmlTemplate.Replace("/*_rowNormalBackColor*/", "background-color:" + backgroundColorLow + ";");
                if (foreColorLow.Length == 0)
                {
                    foreColorLow = "#000000";
                }

                tableHtmlTemplate = tableHtmlTemplate.Replace("/*_rowNormalForeColor*/", "color:" + foreColorLow + ";");
            }
            else
            {
                tableHtmlTemplate = tableHtmlTemplate.Replace("/*_rowNormalBackColor*/", "");
                tableHtmlTemplate = tableHtmlTemplate.Replace("/*_rowNormalForeColor*/", "");
            }

            // Only grid mode fills the alternating-row markers. Otherwise they stay in the
            // template for a later step, and ExecutePublisherTableBasic fills them before calling
            // this method with gridMode false.
            if (gridMode)
            {
                string backgroundColorAlternating;
                string foreColorAlternating;
                // strip point is the alternate diff colours

                GetColours(publishItem, publishItem.table.style.ToString(), out backgroundColorAlternating, out foreColorAlternating);
                // The alternating row reuses the primary table style, so in grid mode it matches
                // the high-row colours found above.
                if (backgroundColorAlternating.Length > 0)
                {
                    tableHtmlTemplate = tableHtmlTemplate.Replace(
                        "/*_altRowBackgroundColor*/",
                        "background-color:" + backgroundColorAlternating + ";");
                }
                else
                {
                    tableHtmlTemplate = tableHtmlTemplate.Replace(
                        "/*_altRowBackgroundColor*/",
                        "");
                }

                if (foreColorAlternating.Length > 0)
                {
                    tableHtmlTemplate = tableHtmlTemplate.Replace(
                        "/*_altRowForeColor*/",
                        "color:" + foreColorAlternating + ";");
                }
                else
                {
                    tableHtmlTemplate = tableHtmlTemplate.Replace(
                        "/*_altRowForeColor*/",
                        "");
                }
            }

            string backgroundColorBody = "";
            string foreColorBody = "";
            // The table backcolor drives the body colour of the whole table area.
            string str = publishItem.table.backcolor.ToString();

            GetColours(publishItem, str, out backgroundColorBody, out foreColorBody);
            //  whole body needs background colors applied
            if (backgroundColorBody.Length == 0)
            {
                backgroundColorBody = "transparent";

                tableHtmlTemplate = tableHtmlTemplate.Replace(
                    "/*_bodyBackgroundColor2*/",
                    "");
                tableHtmlTemplate = tableHtmlTemplate.Replace(
                        "/*_bodyForeColor2*/",
                        "");
            }

            // Example: a body colour of "#EEEEEE" gives "background-color:#EEEEEE;" for both body
            // markers. An empty one gives "background-color:transparent;" for the first marker
            // only.
            tableHtmlTemplate = tableHtmlTemplate.Replace(
                "/*_bodyBackgroundColor*/",
                "background-color:" + backgroundColorBody + ";");

            tableHtmlTemplate = tableHtmlTemplate.Replace(
                "/*_bodyBackgroundColor2*/",
                "background-color:" + backgroundColorBody + ";");


            // The body foreground is applied to both markers, or both are removed when none is
            // set.
            if (foreColorBody.Length > 0)
            {
                tableHtmlTemplate = tableHtmlTemplate.Replace(
                    "/*_bodyForeColor*/",
                    "color:" + foreColorBody + ";");

                tableHtmlTemplate = tableHtmlTemplate.Replace(
                    "/*_bodyForeColor2*/",
                    "color:" + foreColorBody + ";");
            }
            else
            {
                tableHtmlTemplate = tableHtmlTemplate.Replace(
                    "/*_bodyForeColor*/",
                    "");

                tableHtmlTemplate = tableHtmlTemplate.Replace(
                    "/*_bodyForeColor2*/",
                    "");
            }


            // The total and subtotal markers are replaced only when a colour exists. When none
            // exists the marker text stays in the template as written.
            GetColours(publishItem, publishItem.table.totalRowBackcolor.ToString(), out backgroundColorBody, out foreColorBody);
            if (backgroundColorBody.Length > 0)
            {
                tableHtmlTemplate = tableHtmlTemplate.Replace(
                    "/*_totalRowBackgroundColor*/",
                    "background-color:" + backgroundColorBody + ";");
            }
            if (foreColorBody.Length > 0)
            {
                tableHtmlTemplate = tableHtmlTemplate.Replace(
                    "/*_totalRowForeColor*/",
                    "color:" + foreColorBody + ";");
            }

            // Subtotal levels one to five each have their own backcolor setting and matching
            // numbered markers, filled the same way.
            GetColours(publishItem, publishItem.table.subTotRowBc1.ToString(), out backgroundColorBody, out foreColorBody);
            if (backgroundColorBody.Length > 0)
            {
                tableHtmlTemplate = tableHtmlTemplate.Replace(
                    "/*_totalSubRowBackgroundColor1*/",
                    "background-color:" + backgroundColorBody + ";");
            }
            if (foreColorBody.Length > 0)
            {
                tableHtmlTemplate = tableHtmlTemplate.Replace(
                    "/*_totalSubRowForeColor1*/",
                    "color:" + foreColorBody + ";");
            }

            GetColours(publishItem, publishItem.table.subTotRowBc2.ToString(), out backgroundColorBody, out foreColorBody);
            if (backgroundColorBody.Length > 0)
            {
                tableHtmlTemplate = tableHtmlTemplate.Replace(
                    "/*_totalSubRowBackgroundColor2*/",
                    "background-color:" + backgroundColorBody + ";");
            }
            if (foreColorBody.Length > 0)
            {
                tableHtmlTemplate = tableHtmlTemplate.Replace(
                    "/*_totalSubRowForeColor2*/",
                    "color:" + foreColorBody + ";");
            }

            GetColours(publishItem, publishItem.table.subTotRowBc3.ToString(), out backgroundColorBody, out foreColorBody);
            if (backgroundColorBody.Length > 0)
            {
                tableHtmlTemplate = tableHtmlTemplate.Replace(
                    "/*_totalSubRowBackgroundColor3*/",
                    "background-color:" + backgroundColorBody + ";");
            }
            if (foreColorBody.Length > 0)
            {
                tableHtmlTemplate = tableHtmlTemplate.Replace(
                    "/*_totalSubRowForeColor3*/",
                    "color:" + foreColorBody + ";");
            }

            GetColours(publishItem, publishItem.table.subTotRowBc4.ToString(), out backgroundColorBody, out foreColorBody);
            if (backgroundColorBody.Length > 0)
            {
                tableHtmlTemplate = tableHtmlTemplate.Replace(
                    "/*_totalSubRowBackgroundColor4*/",
                    "background-color:" + backgroundColorBody + ";");
            }
            if (foreColorBody.Length > 0)
            {
                tableHtmlTemplate = tableHtmlTemplate.Replace(
                    "/*_totalSubRowForeColor4*/",
                    "color:" + foreColorBody + ";");
            }

            GetColours(publishItem, publishItem.table.subTotRowBc5.ToString(), out backgroundColorBody, out foreColorBody);
            if (backgroundColorBody.Length > 0)
            {
                tableHtmlTemplate = tableHtmlTemplate.Replace(
                    "/*_totalSubRowBackgroundColor5*/",
                    "background-color:" + backgroundColorBody + ";");
            }
            if (foreColorBody.Length > 0)
            {
                tableHtmlTemplate = tableHtmlTemplate.Replace(
                    "/*_totalSubRowForeColor5*/",
                    "color:" + foreColorBody + ";");
            }

            // The header row colours are used both for the header marker styles and for the table
            // header rule written below.
            GetColours(publishItem, publishItem.table.headerRowBackcolor.ToString(), out backgroundColorBody, out foreColorBody);
            string sectionHeaderRowToneSection = "";
            string sectionconfigBarStyle = "";

            // The header foreground always has a value from here on, so the header fore colour
            // checks further down are always true.
            if (foreColorBody.Length == 0) foreColorBody = "Black";

            // With a header background, a config bar style and a TH rule for the table skin are
            // built from it. Without one, neither marker is touched.
            if (backgroundColorBody.Length > 0)
            {
                sectionconfigBarStyle = "background: " + backgroundColorBody + ";\r\ncolor:" + foreColorBody + ";\r\nbackground-image: url();\r\nbackground-position: 0px 0px;\r\n";
                sectionHeaderRowToneSection = ".yui-skin-sam .yui-dt TH\r\n{\r\n" + sectionconfigBarStyle + "}\r\n";
                // Default drops the TH rule, White keeps the plain bar style, and any other colour
                // switches to a gradient image.
                switch (publishItem.table.headerRowBackcolor)
                {
                    case galrarix.Query.Publish.Color.Default:
                        sectionHeaderRowToneSection = "";
                        break;

                    case galrarix.Query.Publish.Color.White:
                        break;

                    default:
                        // The gradient image is requested from the base URL with white as the
                        // first colour and the URL-encoded header background as the second. It
                        // repeats across the header.
                        string gradientBarStyle =
                            "background-image: url(" + _GetBaseURL() +
                            "/ImageGradient/?color1=FFFFFF&color2=" + galrarix.Library.Strings.UrlEncode(backgroundColorBody) + ");\r\n" +
                            "background-position: 0px 0px;\r\n" +
                            "background-repeat: repeat-x;\r\n" +
                            "color:" + foreColorBody + ";\r\n";

                        sectionHeaderRowToneSection = ".yui-skin-sam .yui-dt TH\r\n{\r\n" + gradientBarStyle + "}\r\n";
                        // This fills the config bar marker with the gradient first, so the
                        // plain-style replacement after the switch finds nothing for these
                        // colours.
                        tableHtmlTemplate = tableHtmlTemplate.Replace(
                            "/*_configBarStyle*/",
                            gradientBarStyle);
                        break;
                }

                // For Default and White the plain bar style goes in here. Its empty
                // background-image url() overrides any image from the skin.
                tableHtmlTemplate = tableHtmlTemplate.Replace(
                    "/*_configBarStyle*/",
                    sectionconfigBarStyle);

                // Default writes an empty string here, so the header tone marker is removed
                // without adding a TH rule.
                tableHtmlTemplate = tableHtmlTemplate.Replace(
                    "/*HeaderRowToneSection*/",
                    sectionHeaderRowToneSection);
            }

            // After the config bar handling the header background is also written as an inline
            // background colour when one exists.
            if (backgroundColorBody.Length > 0)
            {
                tableHtmlTemplate = tableHtmlTemplate.Replace(
                    "/*_headerRowBackColor*/",
                    "background-color:" + backgroundColorBody + ";");
            }
            if (foreColorBody.Length > 0)
            {
                // In grid mode the header text colour is written only together with a header
                // background. In other modes it is written whenever a foreground exists, which the
                // black default above guarantees.
                if (gridMode)
                {
                    if (backgroundColorBody.Length > 0)
                    {
                        tableHtmlTemplate = tableHtmlTemplate.Replace(
                            "/*_headerRowForeColor*/",
                            "color:" + foreColorBody + ";");
                    }
                }
                else
                {
                    tableHtmlTemplate = tableHtmlTemplate.Replace(
                        "/*_headerRowForeColor*/",
                        "color:" + foreColorBody + ";");
                }
            }
        }

        /// Execute special table tags
        public string ExecutePublisherTableBasicReportSpecialTags(
            galrarix.Query.Publish.Item publishItem,
            string buffer,
            bool doHtmlEncode)
        {
            // Template authors may write "!*" in place of "{*". Both forms are made "{*" first so
            // that a single set of replacements handles them.
            if ((buffer.Contains("{*")) || (buffer.Contains("!*")))
            {
                buffer = buffer.Replace("!*", "{*");
                // Publisher tags all share this prefix, so text without it skips the replacement
                // calls below.
                if (buffer.Contains("{*Publisher."))
                {
                    buffer = buffer.Replace("{*Publisher.Version}", EncHtml(publishItem.version.ToString(false), doHtmlEncode));
                    // These use the current culture's short date ("d") and short time ("t")
                    // formats.
                    buffer = buffer.Replace("{*Publisher.Modified.Date}", EncHtml(string.Format("{0:d}", publishItem.version.lastModified), doHtmlEncode));
                    buffer = buffer.Replace("{*Publisher.Modified.Time}", EncHtml(string.Format("{0:t}", publishItem.version.lastModified), doHtmlEncode));
                    // Author, email, code and group are also reachable under the Report prefix
                    // further down, and both forms give the same values.
                    buffer = buffer.Replace("{*Publisher.Author}", EncHtml(publishItem.author, doHtmlEncode));
                    buffer = buffer.Replace("{*Publisher.Email}", EncHtml(publishItem.email, doHtmlEncode));
                    buffer = buffer.Replace("{*Publisher.Code}", EncHtml(publishItem.code, doHtmlEncode));
                    buffer = buffer.Replace("{*Publisher.Group}", EncHtml(publishItem.group, doHtmlEncode));
                    buffer = buffer.Replace("{*Publisher.Report.UniqueCode}", EncHtml(publishItem.codeUnique, doHtmlEncode));
                    buffer = buffer.Replace("{*Publisher.Report.Code}", EncHtml(publishItem.code, doHtmlEncode));
                    buffer = buffer.Replace("{*Publisher.Report.Group}", EncHtml(publishItem.group, doHtmlEncode));
                    buffer = buffer.Replace("{*Publisher.Menu.Title}", EncHtml(publishItem.title, doHtmlEncode));
                    buffer = buffer.Replace("{*Publisher.Report.Title}", EncHtml(publishItem.titleReport, doHtmlEncode));
                    buffer = buffer.Replace("{*Publisher.Report.Link}", EncHtml(publishItem.link, doHtmlEncode));
                    // URL parameters are never HTML-encoded, whatever doHtmlEncode says.
                    buffer = buffer.Replace("{*Publisher.Report.UrlParameters}", EncHtml(publishItem.urlParameters, false));
                    buffer = buffer.Replace("{*Publisher.Report.Description}", EncHtml(publishItem.description, doHtmlEncode));
                    buffer = buffer.Replace("{*Publisher.Report.Author}", EncHtml(publishItem.author, doHtmlEncode));
                    buffer = buffer.Replace("{*Publisher.Report.History}", EncHtml(publishItem.history, doHtmlEncode));
                    buffer = buffer.Replace("{*Publisher.Report.Version}", EncHtml(publishItem.version.ToString(false), doHtmlEncode));
                    // Unlike the short date tag above, this uses the default ToString of the
                    // modified value, so the text includes the time.
                    buffer = buffer.Replace("{*Publisher.Report.Modified.Date}", EncHtml(publishItem.version.lastModified.ToString(), doHtmlEncode));
                    buffer = buffer.Replace("{*Publisher.Report.Category}", EncHtml(publishItem.metaCat, doHtmlEncode));
                    buffer = buffer.Replace("{*Publisher.Report.Reference}", EncHtml(publishItem.metaRef, doHtmlEncode));
                    buffer = buffer.Replace("{*Publisher.Report.Other}", EncHtml(publishItem.metaOther, doHtmlEncode));
                    buffer = buffer.Replace("{*Publisher.Report.Email}", EncHtml(publishItem.email, doHtmlEncode));
                }
            }
            return buffer;
        }

        /// Sub routine for string replacments for reporting tasks
        public void ExecutePublisherTableBasicReportTagsReplace(
            ref string htmlTemplate,
            galrarix.Query.Publish.Item publishItem,
            string targetTag,
            bool htmlEncode,
            string vt)
        {
            // empty value check
            if (vt.Length == 0)
            {
                // An empty value removes the target tag from the template rather than leaving it
                // visible. An empty target tag makes the call do nothing.
                if (targetTag.Length > 0)
                {
                    htmlTemplate = htmlTemplate.Replace(targetTag, "");
                }
                return;
            }

            // Values that look like they hold tags, containing "{" or "!*" together with "}", get
            // special tag handling. Others are inserted directly.
            if (vt.Contains("{") || vt.Contains("!*"))
            {
                if (vt.Contains("}"))
                {
                    // Values holding an include-file tag return without any replacement, so the
                    // target tag stays in the template for other code to handle.
                    if (vt.Contains("Url.Include.File:"))
                    {
                        return;
                    }

                    // Special tags are resolved without encoding so that the encoding choice below
                    // applies exactly once, to the finished value.
                    vt = ExecutePublisherTableBasicReportSpecialTags(publishItem, vt, false);
                    if (htmlEncode)
                    {
                        htmlTemplate = EncHtmlSub(htmlTemplate, targetTag, vt);
                        return;
                    }

                    htmlTemplate = htmlTemplate.Replace(targetTag, vt);
                    return;
                }
            }

            // Plain values are encoded by the EncHtml rules when asked; otherwise they are
            // inserted exactly as given.
            if (htmlEncode)
            {
                htmlTemplate = EncHtmlSub(htmlTemplate, targetTag, vt);
                return;
            }

            htmlTemplate = htmlTemplate.Replace(targetTag, vt);
        }

        /// Sub routine for string replacments for reporting tasks
        public string ExecutePublisherTableBasicResolveBuffer(
            TaskExecuteState state,
            galrarix.Query.Publish.Item publishItem,
            galrarix.Library.Resolver resolver,
            string buf)
        {
            try
            {
                // Text without "{" is returned untouched. A buffer holding only the "!*" form of a
                // tag is therefore not resolved here.
                if (!buf.Contains("{")) return buf;

                // The resolver rewrites the buffer in place before the user-title resolution below
                // runs on that result.
                resolver.ParseQueryValuesBlock(ref buf);

                // The session ID ties the resolution to the user running the task. A null is
                // passed for the second argument.
                buf = resolver.UserTitleResolved(state.userSessionID, null, buf, publishItem.queryItem);
                // These fixed marker strings are stripped from the resolved text, and the last one
                // becomes a single space.
                buf = buf.Replace("_[(b)]_", "");
                buf = buf.Replace("_[+b)]_", "");
                buf = buf.Replace("_[_ampnbsp_[_cln", " ");

                // The "!*" form is normalised after resolution, so user tags written either way
                // are matched below.
                buf = buf.Replace("!*", "{*");

                // Each user tag is looked up through the gateway only when present, so text
                // without user tags makes no gateway calls.
                if (buf.Contains("{*User.Code}"))
                {
                    buf = buf.Replace(
                        "{*User.Code}",
                        _gateway.server.user.GetCurrentUserCode(state.userSessionID));
                }

                // The shorter prefix check covers both "{*User.Description}" and "{*User.Desc}",
                // and each spelling is replaced on its own.
                if (buf.Contains("{*User.Desc"))
                {
                    buf = buf.Replace(
                        "{*User.Description}",
                        _gateway.server.user.GetCurrentUserDescription(state.userSessionID));
                    buf = buf.Replace(
                        "{*User.Desc}",
                        _gateway.server.user.GetCurrentUserDescription(state.userSessionID));
                }

                if (buf.Contains("{*User.Email}"))
                {
                    buf = buf.Replace(
                        "{*User.Email}",
                        _gateway.server.user.GetCurrentUserEmail(state.userSessionID));
                }

                if (buf.Contains("{*User.Language}"))
                {
                    buf = buf.Replace(
                        "{*User.Language}",
                        _gateway.server.user.GetCurrentUserLanguageCode(state.userSessionID));
                }

                // The admin flag is inserted as the Boolean's ToString text.
                if (buf.Contains("{*User.Is.Admin}"))
                {
                    buf = buf.Replace("{*User.Is.Admin}",
                        _gateway.server.user.GetCurrentUserIsAdmin(state.userSessionID).ToString());
                }
            }
            catch
            {
            }

            // Any exception in the steps above is swallowed. The buffer comes back with whatever
            // replacements had finished before the failure.
            return buf;
        }

        /// Execute base type report publisher, creating a HTML report
        public string ExecutePublisherTableBasic(
            TaskExecuteState state,
            galrarix.Query.Publish.Item publishItem,
            galrarix.Query.Data.Results dataResults)
        {
            // The template is a text resource holding every placeholder filled below. Each one is
            // replaced by exact text, so placeholder names here must match the resource.
            string htmlTemplate = galrarix.Library.Resources.GetText("ReportTableBasic.htm");

            // custom style
            if (publishItem.customHtmlStyleEnabled)
            {
                // Custom CSS, header and footer are inserted raw, with no encoding, only when
                // their enabled flags are set; otherwise each marker is removed.
                htmlTemplate = htmlTemplate.Replace("/*_customCSS*/", publishItem.customHtmlStyle);
            }
            else
            {
                htmlTemplate = htmlTemplate.Replace("/*_customCSS*/", "");
            }

            // The custom style marker is always cleared.
            htmlTemplate = htmlTemplate.Replace("/*_customStyle*/", "");


            // custom Header HTML
            if (publishItem.customHtmlHeaderEnabled)
            {
                htmlTemplate = htmlTemplate.Replace("/*_customHeader*/", publishItem.customHtmlHeader);
            }
            else
            {
                htmlTemplate = htmlTemplate.Replace("/*_customHeader*/", "");
            }

            // custom Footer HTML
            if (publishItem.customHtmlFooterEnabled)
            {
                htmlTemplate = htmlTemplate.Replace("/*_customFooter*/", publishItem.customHtmlFooter);
            }
            else
            {
                htmlTemplate = htmlTemplate.Replace("/*_customFooter*/", "");
            }

            // reportTitle - determine out item display
            string reportTitle = ExecutePublisherTableBasicReportSpecialTags(publishItem, publishItem.title, false);
            // Publisher tags in the menu title are resolved first. The result is then blanked if
            // the table hides its title, even if it held text.
            if (!publishItem.table.showTitle)
            {
                reportTitle = "";
            }

            // The report header is always resolved, whatever showTitle says.
            string reportHeader = ExecutePublisherTableBasicReportSpecialTags(publishItem, publishItem.titleReport, false);

            // reportDesciption - determine out item display
            string reportDesciption = ExecutePublisherTableBasicReportSpecialTags(publishItem, publishItem.description, false);
            if (!publishItem.table.showDescription)
            {
                reportDesciption = "";
            }

            // An empty report header falls back to the title. When showTitle is off, the title is
            // already blank, so the header stays empty.
            if (reportHeader.Length == 0)
            {
                reportHeader = reportTitle;
            }

            // resolve query
            try
            {
                // A fresh resolver is built from the query item for all three texts. A failure
                // building it leaves the texts with only their publisher tags resolved.
                Resolver resolver = new Resolver(publishItem.queryItem);

                // Sub routine for string replacments for reporting tasks
                reportTitle = ExecutePublisherTableBasicResolveBuffer(state, publishItem, resolver, reportTitle);

                // Sub routine for string replacments for reporting tasks
                reportDesciption = ExecutePublisherTableBasicResolveBuffer(state, publishItem, resolver, reportDesciption);

                // Sub routine for string replacments for reporting tasks
                reportHeader = ExecutePublisherTableBasicResolveBuffer(state, publishItem, resolver, reportHeader);
            }
            catch
            {
            }

            // These values are encoded by EncHtmlSub, so a title made of simple closed markup is
            // inserted raw while other text is escaped.
            htmlTemplate = EncHtmlSub(htmlTemplate, "{_reportTitle}", reportTitle);
            htmlTemplate = EncHtmlSub(htmlTemplate, "{_reportHeader}", reportHeader);
            htmlTemplate = EncHtmlSub(htmlTemplate, "{_reportDesc}", reportDesciption);


            // extract title formatting
            string titleAttributesOverride = "";
            string descriptionAttributesOverride = "";

            // Title CSS collects font, size, alignment and colour declarations, each followed by a
            // CRLF.
            if (publishItem.titleReportFormat.fontName.Length > 0)
            {
                titleAttributesOverride += "font-family:" + publishItem.titleReportFormat.fontName + ";\r\n";
            }
            // Sizes of 3 or less are treated as unset. Example: fontSize 12 adds
            // "font-size:12px;", while 3 adds nothing.
            if (publishItem.titleReportFormat.fontSize > 3)
            {
                titleAttributesOverride += "font-size:" + publishItem.titleReportFormat.fontSize.ToString() + "px;\r\n";
            }
            // Alignment is always written as the enum name in lower case, such as "center".
            titleAttributesOverride += "text-align:" + publishItem.titleReportFormat.align.ToString().ToLower() + ";\r\n";
            if (publishItem.titleReportFormat.foreColor.Length > 0)
            {
                titleAttributesOverride += "color:" + publishItem.titleReportFormat.foreColor + ";\r\n";

                // The description inherits the title colour when it has no format or no colour of
                // its own. A null format is tolerated here because it is created just below.
                if (publishItem.descReportFormat == null || publishItem.descReportFormat.foreColor.Length == 0)
                {
                    descriptionAttributesOverride += "color:" + publishItem.titleReportFormat.foreColor + ";\r\n";
                }
            }


            // A missing description format is replaced by a new default FormatText on the publish
            // item itself, so the item is changed for later users too.
            if (publishItem.descReportFormat == null) publishItem.descReportFormat = new galrarix.Query.Publish.FormatText();
            if (publishItem.descReportFormat.fontName.Length > 0)
            {
                descriptionAttributesOverride += "font-family:" + publishItem.descReportFormat.fontName + ";\r\n";
            }
            if (publishItem.descReportFormat.fontSize > 3)
            {
                descriptionAttributesOverride += "font-size:" + publishItem.descReportFormat.fontSize.ToString() + "px;\r\n";
            }
            // Description alignment is written from its own format, and the title alignment is
            // then appended after it.
            descriptionAttributesOverride += "text-align:" + publishItem.descReportFormat.align.ToString().ToLower() + ";\r\n";
            if (publishItem.descReportFormat.foreColor.Length > 0)
            {
                descriptionAttributesOverride += "color:" + publishItem.descReportFormat.foreColor + ";\r\n";
            }

            descriptionAttributesOverride += "text-align:" + publishItem.titleReportFormat.align.ToString().ToLower() + ";\r\n";

            htmlTemplate = htmlTemplate.Replace(
                "/*_titleAttributesOverride*/",
                titleAttributesOverride);
            htmlTemplate = htmlTemplate.Replace(
                "/*_descriptionAttributesOverride*/",
                descriptionAttributesOverride);

            // apply limit if license limited
            int limit = 0;
            // The query item is read here through its details before any null check on it.
            galrarix.Query.Command.Item queryCommand = publishItem.queryItem;

            // details object to get license details
            if (queryCommand.details is galrarix.Query.Command.Objects.MainDetails)
            {
                galrarix.Query.Command.Objects.MainDetails queryCommandDetails = queryCommand.details as galrarix.Query.Command.Objects.MainDetails;
                if (queryCommandDetails.product != null)
                {
                    // Licence checks apply only to products that are not system objects.
                    if (!queryCommandDetails.product.IsSystem()) // not system object
                    {
                        // product licence message insert
                        if (!queryCommandDetails.product.licence.isValid
                            || queryCommandDetails.product.licence.isExpired
                            || queryCommandDetails.product.licence.isLimited)
                        {
                            // An invalid, expired or limited licence shows the licence message
                            // (HTML-encoded unless it is simple markup), keeps the message area
                            // visible, and caps rows at 99.
                            string message = queryCommandDetails.product.licence.message;

                            htmlTemplate = EncHtmlSub(htmlTemplate, "{_licenseMessage}", message);
                            htmlTemplate = htmlTemplate.Replace("{_licenseMessageHide}", "");

                            // cap the rows for a limited licence
                            limit = 99;
                        }
                    }
                }
            }

            // create license message and limits if required
            htmlTemplate = EncHtmlSub(htmlTemplate, "{_licenseMessage}", "");
            // These run every time. If the licence branch already replaced the markers they find
            // nothing; otherwise they remove the message and hide its area.
            htmlTemplate = htmlTemplate.Replace("{_licenseMessageHide}", "visibility:hidden;");


            // apply license limit over query limt
            if (limit > 0)
            {
                // we can ignore the percent value because it is already restricted part of the query data set
                if (!publishItem.queryItem.filter.topPercent)
                {
                    // The cap replaces the query's top only when top is 0 (no limit) or larger.
                    // Example: top 500 becomes 99, top 50 stays 50, and a percentage top is left
                    // alone.
                    if ((limit < publishItem.queryItem.filter.top)
                        || (publishItem.queryItem.filter.top == 0)) // force limit
                    {
                        publishItem.queryItem.filter.top = limit;
                    }
                }
            }
            else if (limit == -1)
            {
                publishItem.queryItem.filter.topPercent = false;
                publishItem.queryItem.filter.top = 0;
            }


            // calculate totals row
            if (publishItem.queryItem != null) // force calculate totals
            {
                // set default...
                if (publishItem.queryItem.options == null)
                {
                    // Totals settings need an options object, so a default one is created on the
                    // query item when missing.
                    publishItem.queryItem.options = new galrarix.Query.Command.Options();
                }

                // calculate totals...
                if (publishItem.table.showTotalRow)
                {
                    // Totals are computed when the table shows a total row, or when subtotals are
                    // active even though the total row is hidden.
                    publishItem.queryItem.options.calcTotals = true;
                }
                else
                {
                    publishItem.queryItem.options.calcTotals = false;

                    if (publishItem.queryItem.SubTotalsActive())
                    {
                        publishItem.queryItem.options.calcTotals = true;
                    }
                }

                // With a task language override, the totals caption is translated for that
                // language using the localized "TableTotal" text. Otherwise the table's own
                // caption setting is used.
                if (state.taskItem.overrideLanguage.Length > 0)
                {
                    // distinguish over-riden language totals row caption
                    publishItem.queryItem.options.TotalCaptionSet(
                        publishItem.table.ShowTotalCaptionTranslate(state.taskItem.overrideLanguage, _localization.GetText("TableTotal")));
                }
                else
                {
                    publishItem.queryItem.options.TotalCaptionSet(publishItem.table.showTotalCaption);
                }
            }



            // totals row - remove last report row if totals row is not displayed

            if (dataResults != null)
            {
                if (dataResults.row != null)
                {

                    // A hidden total row with totals still computed, which happens when only
                    // subtotals are active, leaves a total row at the end of the results. That row
                    // is removed here.
                    if (!publishItem.table.showTotalRow && publishItem.queryItem.options.calcTotals)
                    {
                        if (dataResults.row.items != null)
                        {
                            if (dataResults.row.items.Count > 0)
                            {
                                int count = dataResults.row.items.Count - 1;
                                // Only the last row is checked, and it is removed only when its
                                // category is Total, so results without a trailing total keep all
                                // their rows.
                                if (dataResults.row.items[count].GetCategory(false) == RowCategory.Total)
                                {
                                    // remove the last row
                                    dataResults.row.items.RemoveAt(count);
                                }
                            }
                        }
                    }
                }
            }

            // table margins
            //  title margin or reducer
            if (publishItem.table.removePadding)
            {
                // With padding removed, the title, table and side margins become zero and paging
                // gets 16px of top padding.
                htmlTemplate = htmlTemplate.Replace("/*_titleMarginTop*/", "margin-top:0px;");
                htmlTemplate = htmlTemplate.Replace("/*_tableMarginTop*/", "margin-top:0px;");
                if (publishItem.table.showDescription)
                {
                    // A shown description that is not blank after trimming keeps a 15px gap above
                    // it. A blank or hidden description gets none.
                    if (publishItem.description.Trim().Length > 0)
                    {
                        htmlTemplate = htmlTemplate.Replace("/*_descriptionMarginTop*/", "margin-top:15px;");
                    }
                    else
                    {
                        htmlTemplate = htmlTemplate.Replace("/*_descriptionMarginTop*/", "margin-top:0px;");
                    }
                }
                else
                {
                    htmlTemplate = htmlTemplate.Replace("/*_descriptionMarginTop*/", "margin-top:0px;");
                }

                htmlTemplate = htmlTemplate.Replace("/*_mainBodyMarginLeft*/", "margin-left:0px;");
                htmlTemplate = htmlTemplate.Replace("/*_mainBodyMarginRight*/", "margin-right:0px;");
                htmlTemplate = htmlTemplate.Replace("/*_pagingMarginTop*/", "padding-top:16px;");
            }
            else
            {
                // With padding kept, small fixed margins are used and the description is pulled up
                // by 2px at the bottom.
                htmlTemplate = htmlTemplate.Replace("/*_titleMarginTop*/", "margin-top:5px;");
                htmlTemplate = htmlTemplate.Replace("/*_descriptionMarginTop*/", "margin-top:20px;");
                htmlTemplate = htmlTemplate.Replace("/*_descriptionMarginBottom*/", "margin-bottom:-2px;");
                htmlTemplate = htmlTemplate.Replace("/*_mainBodyMarginLeft*/", "margin-left:5px;");
                htmlTemplate = htmlTemplate.Replace("/*_mainBodyMarginRight*/", "margin-right:5px;");
            }

            // table alignment
            switch (publishItem.table.alignContent)
            {
                // Centre and right alignment swap the quoted class name in the template. Flex
                // display is added unless horizontal scrolling is on.
                case galrarix.Query.Publish.FormatText.Alignment.Center:
                    htmlTemplate = htmlTemplate.Replace(
                        "\"contentAlignLeft\"",
                        "\"contentAlignCenter\"");

                    htmlTemplate = htmlTemplate.Replace(
                        "/*_displayFlex*/",
                        (publishItem.table.scrollHorz ? "" : "display:flex;"));
                    break;

                case galrarix.Query.Publish.FormatText.Alignment.Right:
                    htmlTemplate = htmlTemplate.Replace(
                        "\"contentAlignLeft\"",
                        "\"contentAlignRight\"");
                    htmlTemplate = htmlTemplate.Replace(
                        "/*_displayFlex*/",
                        (publishItem.table.scrollHorz ? "" : "display:flex;"));
                    break;

                // Left alignment leaves the template's default class and the flex marker
                // unchanged.
                case galrarix.Query.Publish.FormatText.Alignment.Left:
                    break;
            }

            //  mrgin width
            if (publishItem.table.marginWidth >= 0)
            {
                // A margin width of 0 or more is written in pixels. Example: 10 gives "10px", and
                // any negative value becomes "0px".
                htmlTemplate = htmlTemplate.Replace(
                    "/*_tableMarginWidth*/",
                    publishItem.table.marginWidth.ToString() + "px");
            }
            else
            {
                htmlTemplate = htmlTemplate.Replace(
                    "/*_tableMarginWidth*/",
                    "0px");
            }

            // If the same token was already filled earlier in the template, this call finds
            // nothing. It only matters for occurrences still present.
            htmlTemplate = htmlTemplate.Replace(
                "{_alternatingRow}", publishItem.table.alternatingRow.ToString());

            // row alternate (high)
            string backgroundColorHigh = "#F0F0F0";
            string foreColorHigh = "#000000";
            string rowStyleApply = "true";

            // The high (primary) row colours come from the table style, and the apply flag follows
            // the same rule as in SetTableColours.
            GetColours(publishItem, publishItem.table.style.ToString(), out backgroundColorHigh, out foreColorHigh);
            if (publishItem.table.style == galrarix.Query.Publish.ReportStyle.Default)
            {
                if (publishItem.table.alternatingRow == 1)
                {
                    rowStyleApply = "false"; // alternating row
                }
            }

            // These markers are filled here, so the matching steps in SetTableColours later find
            // nothing to replace.
            htmlTemplate = htmlTemplate.Replace(
                "/*_rowBackColor*/",
                "background-color:" + backgroundColorHigh + ";");

            htmlTemplate = htmlTemplate.Replace(
                "/*_rowForeColor*/",
                "color:" + foreColorHigh + ";");

            htmlTemplate = htmlTemplate.Replace("{_rowSytleApply}", rowStyleApply);


            // row alternate (low)
            string backgroundColorAlternating = "#FFFFFF";
            string foreColorAlternating = "#000000";

            // The body colours come from the table backcolor. An empty background becomes
            // "transparent" so the body marker always gets a value.
            GetColours(publishItem, publishItem.table.backcolor.ToString(), out backgroundColorAlternating, out foreColorAlternating);
            if (backgroundColorAlternating.Length == 0)
            {
                backgroundColorAlternating = "transparent";
            }

            htmlTemplate = htmlTemplate.Replace(
                "/*_bodyBackgroundColor*/",
                "background-color:" + backgroundColorAlternating + ";");

            if (foreColorAlternating.Length > 0)
            {
                htmlTemplate = htmlTemplate.Replace(
                    "/*_bodyForeColor*/",
                    "color:" + foreColorAlternating + ";");
            }
            else
            {
                htmlTemplate = htmlTemplate.Replace(
                    "/*_bodyForeColor*/",
                    "");
            }


            // Alternating rows reuse the primary table style colours. Each marker is removed when
            // its colour is empty.
            GetColours(publishItem, publishItem.table.style.ToString(), out backgroundColorAlternating, out foreColorAlternating);
            if (backgroundColorAlternating.Length > 0)
            {
                htmlTemplate = htmlTemplate.Replace(
                    "/*_altRowBackgroundColor*/",
                    "background-color:" + backgroundColorAlternating + ";");
            }
            else
            {
                htmlTemplate = htmlTemplate.Replace(
                    "/*_altRowBackgroundColor*/",
                    "");
            }
            if (foreColorAlternating.Length > 0)
            {
                htmlTemplate = htmlTemplate.Replace(
                    "/*_altRowForeColor*/",
                    "color:" + foreColorAlternating + ";");
            }
            else
            {
                htmlTemplate = htmlTemplate.Replace(
                    "/*_altRowForeColor*/",
                    "");
            }


            // row header "TH"
            GetColours(publishItem, publishItem.table.headerRowBackcolor.ToString(), out backgroundColorAlternating, out foreColorAlternating);
            // A header background with no foreground writes black text so the header stays
            // readable.
            if (backgroundColorAlternating.Length > 0)
            {
                htmlTemplate = htmlTemplate.Replace(
                    "/*_headerRowBackgroundColor*/",
                    "background:" + backgroundColorAlternating + ";");

                if (foreColorAlternating.Length == 0)
                {
                    htmlTemplate = htmlTemplate.Replace(
                        "/*_headerRowForeColor*/",
                        "color:#000000;");
                }
            }
            else
            {
                // Without a header background, both header markers are removed. That makes the
                // foreground step below a no-op for this case.
                htmlTemplate = htmlTemplate.Replace(
                    "/*_headerRowBackgroundColor*/",
                    "");
                htmlTemplate = htmlTemplate.Replace(
                    "/*_headerRowForeColor*/",
                    "");
            }
            //  at times we need foreColor no matter what

            if (foreColorAlternating.Length > 0)
            {
                // When the header fore colour marker is still present, it gets the header
                // foreground, or is removed.
                htmlTemplate = htmlTemplate.Replace(
                    "/*_headerRowForeColor*/",
                    "color:" + foreColorAlternating + ";");
            }
            else
            {
                htmlTemplate = htmlTemplate.Replace(
                    "/*_headerRowForeColor*/",
                    "");
            }


            // font size 
            if (publishItem.table.fontSize >= 5)
            {
                // Sizes below 5 fall back to 11px. Example: 4 gives "11px;", and 14 gives "14px;".
                htmlTemplate = htmlTemplate.Replace(
                    "/*_fontSize*/",
                    (publishItem.table.fontSize.ToString() + "px;"));
            }
            else
            {
                htmlTemplate = htmlTemplate.Replace(
                    "/*_fontSize*/",
                    "11px;");
            }

            // Runs after the row, body and header markers above are filled, so it mainly supplies
            // total, subtotal and other markers still left in the template.
            SetTableColours(publishItem, ref htmlTemplate, false);

            // hide columns
            if (publishItem.table.showTableColumnBorder == false)
            {
                // Hiding column or table borders sets the border widths to zero. Showing them
                // removes the marker so the template's own borders apply.
                htmlTemplate = htmlTemplate.Replace(
                    "/*HideColumns*/",
                    "border-width: 0px 0px 0px 0px;");
            }
            else
            {
                htmlTemplate = htmlTemplate.Replace(
                    "/*HideColumns*/",
                    "");
            }

            // hide table
            if (publishItem.table.showTableBorder == false)
            {
                htmlTemplate = htmlTemplate.Replace(
                    "/*HideTableBorder*/",
                    "border-width: 0px 0px 0px 0px;");
            }
            else
            {
                htmlTemplate = htmlTemplate.Replace("/*HideTableBorder*/", "");
            }

            // table max width
            htmlTemplate = htmlTemplate.Replace(
               "/*_tableWidth*/",
               "");


            // The table width, horizontal and hide-header markers are always cleared, so those
            // template options are never used by this report.
            htmlTemplate = htmlTemplate.Replace("/*_tableHorz*/", "");



            htmlTemplate = htmlTemplate.Replace("/*_tableHideHeader*/", "");

            // java script print and export
            htmlTemplate = htmlTemplate.Replace("<!--JavaScript-->", "");

            // The bottom padding token is either removed or replaced by a 5px inline padding
            // attribute.
            if (publishItem.table.removePadding)
            {
                htmlTemplate = htmlTemplate.Replace("{_bottomPadding}", "");
            }
            else
            {
                htmlTemplate = htmlTemplate.Replace("{_bottomPadding}", "style='padding-bottom:5px;'");
            }


            // **** create table view body ****
            htmlTemplate = htmlTemplate.Replace(
                "{_tableContent}",
                galrarix.Query.Library.Render.ConvertDatasetToHtmlTableView(
                dataResults,
                false,
                publishItem.table.showHeaderRow,
                false,
                _GetBaseURL(),
                ""));

            // The rendered content may hold a fixed local service address. It is rewritten to the
            // real base URL, which is why this runs after the table content is inserted.
            htmlTemplate = htmlTemplate.Replace(
                "http://localhost/mdService1Rest/",
                _GetBaseURL());



            // refresh
            if (publishItem.table.refreshSeconds > 0)
            {
                // A positive refresh interval adds a meta refresh tag. Example: 30 gives
                // content="30", while 0 or less removes the token.
                htmlTemplate = htmlTemplate.Replace(
                    "{_refreshSeconds}",
                    "<meta http-equiv=\"refresh\" content=\"" + publishItem.table.refreshSeconds.ToString() + "\" />");
            }
            else
            {
                htmlTemplate = htmlTemplate.Replace(
                    "{_refreshSeconds}",
                    "");
            }

            // REST web server base url
            htmlTemplate = htmlTemplate
                .Replace("{_baseURL}", _GetBaseURL())
                .Replace("{*Url.Root}", _GetBaseURL())
                .Replace("{_System.Rest.URL}", _GetBaseURL())
                .Replace("{_rootURL}", _GetBaseURL());

            if (htmlTemplate.Contains("/*_"))
            {
                htmlTemplate = htmlTemplate.Replace("/*_areaChart*/", "");
                htmlTemplate = htmlTemplate.Replace("/*_motionChart*/", "");
                htmlTemplate = htmlTemplate.Replace("/*_timelineChart*/", "");
                htmlTemplate = htmlTemplate.Replace("/*_foreColor*/", "");
                htmlTemplate = htmlTemplate.Replace("/*_removePadding*/", "");
            }

            // The finished page is returned as a string. The publish item and its query item keep
            // the changes made above.
            return htmlTemplate;
        }
        #endregion
    }
}
