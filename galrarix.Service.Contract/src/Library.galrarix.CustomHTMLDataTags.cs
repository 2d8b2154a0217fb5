/*
 * Replaces template placeholders in a page or report buffer with values from query results, URLs
 * and session data. CustomHTMLDataTags runs the query only when the buffer holds {*Row or {*Data.
 * tags. It then fills URL, JSON, CSV, XML and per-row cell tags in place through the ref buffer.
 * ReportPageTitleResolve turns an HTML fragment into title markup without links or images. The
 * ResolveSystemRestUsid overloads collect a session id, headless flag and userHash and pass them
 * to one private helper, which either replaces the {_System.Rest.Usid} token or appends the values
 * to the buffer.
 */
using galrarix.Query.Data;
using galrarix.Query.Library;
using Microsoft.Win32;
using Newtonsoft.Json;
using static galrarix.Query.Library.Render;


namespace galrarix.Service.Contract
{
    public partial class Library
    {
        #region CustomHTMLDataTags

        /// <summary>
        /// Returns false only when QueryDataGet fails, with errorMessage set; otherwise returns
        /// true. That includes a buffer with no recognised tags, which is returned as it was.
        /// Before querying it changes qdt's filter top values and replaces its query options, so
        /// callers see those changes on qdt afterwards.
        /// </summary>
        public static bool CustomHTMLDataTags(
            Core core, RestQueryDetails qdt, ref string buffer, out string errorMessage)
        {
            // As an out parameter it must be set on every path; an empty value goes with a true
            // result.
            errorMessage = "";

            // run the query
            if (buffer.Contains("{*Row") ||
                buffer.Contains("{*Data."))
            {
                // if qdt.rowLimit is specified, we need to override the top value on the querydetails object
                if (qdt.rowLimit > 0)
                {
                    // rowLimit can only narrow the result, and only for count-based filters. It
                    // applies when the saved top is larger or is 0 (no limit). Example: top 100
                    // with rowLimit 20 gives top 20; top 10 with rowLimit 20 stays 10; top 0 with
                    // rowLimit 20 becomes 20.
                    if (!qdt.publishItem.queryItem.filter.topPercent &&
                        (qdt.rowLimit < qdt.publishItem.queryItem.filter.top ||
                        qdt.publishItem.queryItem.filter.top == 0))
                    {
                        qdt.publishItem.queryItem.filter.top = qdt.rowLimit;
                    }
                }
                else if (qdt.rowLimit == -1)
                {
                    // A rowLimit of -1 clears both the percentage flag and the top count, so the
                    // query runs with no top limit at all.
                    qdt.publishItem.queryItem.filter.topPercent = false;
                    qdt.publishItem.queryItem.filter.top = 0;
                }

                // assert options are set
                qdt.publishItem.queryItem.options = new galrarix.Query.Command.Options();
                // The options object was just replaced with a fresh one, so calcTotals is true
                // only when this buffer asks for a total tag.
                if (buffer.Contains("{*Row"))
                {
                    // Removes every hidden-span opening tag text before tag matching; the matching
                    // closing tags are left in the buffer.
                    buffer = buffer.Replace("<span style='display:none'>", "");
                    // Totals are requested only when a {*Row.Total. tag exists, so total rows can
                    // reach the Total branch of the row loop below.
                    qdt.publishItem.queryItem.options.calcTotals = buffer.Contains("{*Row.Total.");
                }

                // QueryDataGet fills qdt.dataResults and qdt.errorMessage, which are used below.
                // On failure the method returns before any tag is substituted.
                if (!QueryDataGet(core, qdt))
                {
                    // An invalid filter value gets a localized prefix: the "FilterValueInvalid"
                    // text in qdt.languageCode, then ": ", then the query's own message.
                    if (qdt.publishItem.queryItem.status != null &&
                        qdt.publishItem.queryItem.status.category == Query.Status.Category.InvalidFilterValue)
                    {
                        errorMessage = core.localization.GetTextLang(
                            "FilterValueInvalid", qdt.languageCode) + ": " + qdt.errorMessage;
                    }
                    else
                    {
                        errorMessage = qdt.errorMessage;
                    }
                    return false;
                }

                // Working variables shared by the row-filling loop and the cleanup loop below.
                string cell;
                string cellPlain;
                int col;
                galrarix.Query.Data.RowCategory category;
                string columnUCode;
                string columnCaption;
                string columnUCodeTotal;
                string columnCaptionTotal;


                // now we can populate the tags
                //   must be done preserving newlines for javascript comment resolution
                if (buffer.Contains("{*Data."))
                {
                    // Every URL tag is built the same way: qdt.baseURL is redirected to
                    // DataSource, then the salt, qmode and docH parameters are removed in turn.
                    if (buffer.Contains("{*Data.URL"))
                    {
                        // The closing brace in the check tells the bare tag apart from the longer
                        // .Filters and .JSONP tags that share its prefix. Replace then fills every
                        // occurrence.
                        if (buffer.Contains("{*Data.URL}"))
                        {
                            string urlTag = UrlParamRemove(
                                UrlParamRemove(
                                    UrlParamRemove(
                                        RedirectBaseURL(
                                            qdt.baseURL,
                                            "DataSource", "", false), "salt"), "qmode"), "docH");

                            buffer = buffer.Replace("{*Data.URL}", urlTag);
                        }

                        // {*Data.URL.Filters}
                        //    fltFind URL filters
                        if (buffer.Contains("{*Data.URL.Filters}"))
                        {
                            string urlFinal = UrlParamRemove(
                                UrlParamRemove(
                                    UrlParamRemove(
                                        RedirectBaseURL(
                                            qdt.baseURL,
                                            "DataSource", "", false), "salt"), "qmode"), "docH");

                            // Only parameters starting with flt are kept, each with a leading &.
                            // Example: "...?a=1&fltX=2&b=3&fltY=4" gives "&fltX=2&fltY=4". When
                            // the URL has no "&flt" at all, the tag becomes empty.
                            if (urlFinal.Contains("&flt"))
                            {
                                string filters = "";
                                // The text before the first & holds the URL path and its first
                                // parameter. It is kept only if it happens to start with flt.
                                foreach (string parid in urlFinal.Split('&'))
                                {
                                    if (parid.StartsWith("flt"))
                                    {
                                        filters += "&" + parid;
                                    }
                                }
                                buffer = buffer.Replace("{*Data.URL.Filters}", filters);
                            }
                            else
                            {
                                buffer = buffer.Replace("{*Data.URL.Filters}", "");
                            }
                        }

                        // Appends the JSONP format and the UseNames category to the cleaned data
                        // source URL.
                        if (buffer.Contains("{*Data.URL.JSONP.UseNames}"))
                        {
                            // without a URL is not relevant, it will return nothing
                            string urlTag = UrlParamRemove(
                                UrlParamRemove(
                                    UrlParamRemove(
                                        RedirectBaseURL(
                                            qdt.baseURL,
                                            "DataSource", "", false), "salt"), "qmode"), "docH");
                            buffer = buffer.Replace(
                                "{*Data.URL.JSONP.UseNames}", urlTag + "&dfmt=jsonp&dcat=UseNames");
                        }

                        // Appends only the JSONP format parameter.
                        if (buffer.Contains("{*Data.URL.JSONP}"))
                        {
                            // without a URL is not relevant, it will return nothing
                            string urlTag = UrlParamRemove(
                                UrlParamRemove(
                                    UrlParamRemove(
                                        RedirectBaseURL(
                                            qdt.baseURL,
                                            "DataSource", "", false), "salt"), "qmode"), "docH");
                            buffer = buffer.Replace("{*Data.URL.JSONP}", urlTag + "&dfmt=jsonp");
                        }

                        // Appends the JSONP format plus drowcat=1.
                        if (buffer.Contains("{*Data.URL.JSONP.Cat}"))
                        {
                            // without a URL is not relevant, it will return nothing
                            string urlTag = UrlParamRemove(
                                UrlParamRemove(
                                    UrlParamRemove(
                                        RedirectBaseURL(
                                            qdt.baseURL,
                                            "DataSource", "", false), "salt"), "qmode"), "docH");
                            buffer = buffer.Replace(
                                "{*Data.URL.JSONP.Cat}", urlTag + "&dfmt=jsonp&drowcat=1");
                        }
                    }

                    // {*Data.JSON}
                    //    basic JSON - only UCode
                    if (buffer.Contains("{*Data.JSON"))
                    {
                        if (buffer.Contains("{*Data.JSON}"))
                        {
                            // With no results or no rows, a fixed error placeholder string is
                            // inserted instead of converted data.
                            if (qdt.dataResults == null ||
                                qdt.dataResults.row == null)
                            {
                                buffer = buffer.Replace("{*Data.JSON}", "[{\"Error\":\"Error\")}]");
                            }
                            else
                            {
                                // Keys the JSON by column unique codes; the other flags and the
                                // ISO8601 date format are shared by every JSON tag here.
                                buffer = buffer.Replace(
                                    "{*Data.JSON}",
                                    galrarix.Query.Library.Render.ConvertDataSourceToJson(
                                        qdt.dataResults,
                                        true,
                                        ColumnCodeMode.UseCodes,
                                        false,
                                        "ISO8601", true));
                            }
                        }

                        if (buffer.Contains("{*Data.JSON.UseNames}"))
                        {
                            if (qdt.dataResults == null ||
                                qdt.dataResults.row == null)
                            {
                                buffer = buffer.Replace(
                                    "{*Data.JSON.UseNames}", "[{\"Error\":\"Error\")}]");
                            }
                            else
                            {
                                // Keys the JSON by user descriptions instead of unique codes.
                                buffer = buffer.Replace(
                                    "{*Data.JSON.UseNames}",
                                    galrarix.Query.Library.Render.ConvertDataSourceToJson(
                                        qdt.dataResults,
                                        true,
                                        ColumnCodeMode.UserDescriptions,
                                        false,
                                        "ISO8601", true));
                            }
                        }

                        if (buffer.Contains("{*Data.JSON.UseDescriptions}"))
                        {
                            if (qdt.dataResults == null ||
                                qdt.dataResults.row == null)
                            {
                                buffer = buffer.Replace(
                                    "{*Data.JSON.UseDescriptions}", "[{\"Error\":\"Error\")}]");
                            }
                            else
                            {
                                buffer = buffer.Replace(
                                    "{*Data.JSON.UseDescriptions}",
                                    galrarix.Query.Library.Render.ConvertDataSourceToJson(
                                        qdt.dataResults,
                                        true,
                                        ColumnCodeMode.UserDescriptions,
                                        false,
                                        "ISO8601", true));
                            }
                        }

                        if (buffer.Contains("{*Data.JSON.Columns}"))
                        {
                            // Emits only the column list of qdt.dataResults, not the row values.
                            buffer = buffer.Replace(
                                "{*Data.JSON.Columns}",
                                galrarix.Query.Library.Render.ConvertDataSourceToJsonColumns(qdt.dataResults));
                        }

                        // Query Details type queries
                        if (buffer.Contains("{*Data.JSON."))
                        {
                            // these are different queries
                            galrarix.Query.Data.Results dataSourceDetail;

                            // One Query.Process is shared by the four detail lookups, and
                            // dataSourceDetail is reused by each of them. The enclosing check
                            // stays true while any {*Data.JSON. tag remains, even one that is not
                            // handled here.
                            galrarix.Query.Process queryProcess = new Query.Process(core);

                            if (buffer.Contains("{*Data.JSON.PublishProperties}"))
                            {
                                // Each detail helper returns false on failure; that tag then gets
                                // the same error placeholder as the result tags.
                                if (!PublishPropertiesGet(
                                            core,
                                            queryProcess,
                                            qdt,
                                            out dataSourceDetail))
                                {
                                    buffer = buffer.Replace(
                                             "{*Data.JSON.PublishProperties}", "[{\"Error\":\"Error\")}]");
                                }
                                else
                                {
                                    buffer = buffer.Replace(
                                    "{*Data.JSON.PublishProperties}",
                                    galrarix.Query.Library.Render.ConvertDataSourceToJson(
                                        dataSourceDetail,
                                        true,
                                        ColumnCodeMode.UserDescriptions,
                                        false,
                                        "ISO8601", true));
                                }
                            }

                            if (buffer.Contains("{*Data.JSON.QueryFilters}"))
                            {
                                // Filter details of the query, converted with user-description
                                // keys like the other detail tags.
                                if (!QueryPropFilterDetailsGet(
                                            core,
                                            queryProcess,
                                            qdt,
                                            out dataSourceDetail))
                                {
                                    buffer = buffer.Replace(
                                             "{*Data.JSON.QueryFilters}", "[{\"Error\":\"Error\")}]");
                                }
                                else
                                {
                                    buffer = buffer.Replace(
                                    "{*Data.JSON.QueryFilters}",
                                    galrarix.Query.Library.Render.ConvertDataSourceToJson(
                                        dataSourceDetail,
                                        true,
                                        ColumnCodeMode.UserDescriptions,
                                        false,
                                        "ISO8601", true));
                                }
                            }

                            if (buffer.Contains("{*Data.JSON.QueryOutputs}"))
                            {
                                // Output details of the query, converted the same way.
                                if (!QueryPropOutputsGet(
                                            core,
                                            queryProcess,
                                            qdt,
                                            out dataSourceDetail))
                                {
                                    buffer = buffer.Replace(
                                             "{*Data.JSON.QueryOutputs}", "[{\"Error\":\"Error\")}]");
                                }
                                else
                                {
                                    buffer = buffer.Replace(
                                    "{*Data.JSON.QueryOutputs}",
                                    galrarix.Query.Library.Render.ConvertDataSourceToJson(
                                        dataSourceDetail,
                                        true,
                                        ColumnCodeMode.UserDescriptions,
                                        false,
                                        "ISO8601", true));
                                }
                            }

                            if (buffer.Contains("{*Data.JSON.QueryDrillThroughs}"))
                            {
                                // Drill-through details of the query, converted the same way.
                                if (!QueryPropDrillThroughsGet(
                                            core,
                                            queryProcess,
                                            qdt,
                                            out dataSourceDetail))
                                {
                                    buffer = buffer.Replace(
                                             "{*Data.JSON.QueryDrillThroughs}", "[{\"Error\":\"Error\")}]");
                                }
                                else
                                {
                                    buffer = buffer.Replace(
                                    "{*Data.JSON.QueryDrillThroughs}",
                                    galrarix.Query.Library.Render.ConvertDataSourceToJson(
                                        dataSourceDetail,
                                        true,
                                        ColumnCodeMode.UserDescriptions,
                                        false,
                                        "ISO8601", true));
                                }
                            }
                        }
                    }


                    // {*Data.CSV}
                    //    comma separated values
                    if (buffer.Contains("{*Data.CSV}"))
                    {
                        // CSV uses a comma separator, a newline between rows and a double-quote
                        // text qualifier.
                        buffer = buffer.Replace(
                            "{*Data.CSV}",
                            galrarix.Query.Library.Render.ConvertDataSourceToText(
                                qdt.dataResults, ",", "\n", "\"", "", true, false, false, false, false));
                    }

                    // {*Data.XML}
                    //    XML serialization
                    if (buffer.Contains("{*Data.XML}"))
                    {
                        // XML is produced by converting the results with Transfer and then
                        // serializing that to a string.
                        buffer = buffer.Replace(
                            "{*Data.XML}",
                            qdt.dataResults.Transfer().SerializeWriteString());
                    }

                }


                // {*Row.uniqueCode} - {*Row.caption}
                // {*Row.Total.uniqueCode} - {*Row.Total.caption}
                foreach (galrarix.Query.Data.RowItem row in qdt.dataResults.row.items)
                {
                    // Stops scanning rows once no row tags remain. Each data row fills only the
                    // first remaining occurrence of each column's tag, so a block repeated N times
                    // lists N rows in order. Example: "{*Row.A}, {*Row.A}" with A values 1 and 2
                    // gives "1, 2".
                    if (!buffer.Contains("{*Row"))
                    {
                        break;
                    }

                    // col indexes row.cell in step with dataResults.column.items. It is advanced
                    // for every column, matched or not, so the two stay aligned.
                    col = 0;
                    // Total rows use the {*Row.Total. prefix, so a total row never fills a plain
                    // {*Row. tag and a detail row never fills a total tag.
                    category = row.GetCategory(false);
                    foreach (galrarix.Query.Data.ColumnItem column in qdt.dataResults.column.items)
                    {
                        if (category == RowCategory.Total)
                        {
                            columnUCode = "{*Row.Total." + column.uniqueCode;
                            columnCaption = "{*Row.Total." + column.caption;
                        }
                        else
                        {
                            columnUCode = "{*Row." + column.uniqueCode;
                            columnCaption = "{*Row." + column.caption;
                        }

                        // The prefix has no closing brace, so it matches any of the plain, .text
                        // and .js forms for this column, whether by unique code or by caption.
                        if (buffer.Contains(columnUCode) ||
                            buffer.Contains(columnCaption))
                        {
                            // Starts from the column's default formatting, then uses the first
                            // active format whose kind matches the column type: period, then
                            // number, then date.
                            cell = column.FormatCellValue(row.cell[col].value);

                            if (column.format != null)
                            {
                                if (column.format.fPeriod != null &&
                                    column.format.fPeriod.Active() &&
                                    column.dataType == galrarix.Schema.Field.CalDataType.Period)
                                {
                                    cell = column.format.fPeriod.GetText(row.cell[col].value);
                                }
                                else if (column.format.fNumber != null &&
                                    column.format.fNumber.active &&
                                    column.dataTypeBase == galrarix.Schema.Field.CalDataTypeBase.Number)
                                {
                                    cell = column.format.fNumber.GetText(row.cell[col].value);
                                }
                                else if (column.format.fDate != null &&
                                    column.format.fDate.Active() &&
                                    column.dataTypeBase == galrarix.Schema.Field.CalDataTypeBase.Date)
                                {
                                    cell = column.format.fDate.GetText(row.cell[col].value);
                                }
                            }

                            // cellPlain ignores column formats. It is used only for the .js form,
                            // where date values go through the dedicated date formatter.
                            if (row.cell[col].value is System.DateTime ||
                                row.cell[col].value is System.DateTimeOffset)
                            {
                                cellPlain = galrarix.Library.Strings.FormatObjectDate(
                                    row.cell[col].value,
                                    false,
                                    true);
                            }
                            else
                            {
                                cellPlain = galrarix.Library.Strings.FormatObject(row.cell[col].value);
                            }


                            // {*Row.uniqeCode}
                            //   note the expciset } make sure they are replaced uniquely
                            if (buffer.Contains(columnUCode + "}"))
                            {
                                // The plain form gets the formatted text HTML-encoded. The
                                // unique-code tag is used if present, otherwise the caption tag,
                                // and only one occurrence is filled per row.
                                buffer = galrarix.Library.Strings.ReplaceFirst(
                                    buffer, columnUCode + "}", EncHtml(cell));
                            }
                            else
                            {
                                buffer = galrarix.Library.Strings.ReplaceFirst(
                                    buffer, columnCaption + "}", EncHtml(cell));
                            }

                            // {*Row.uniqeCode.text}
                            //   note the expciset } make sure they are replaced uniquely
                            if (buffer.Contains(columnUCode + ".text}"))
                            {
                                // The .text form inserts the formatted text without encoding, so
                                // any markup in the value reaches the page as it is.
                                buffer = galrarix.Library.Strings.ReplaceFirst(
                                    buffer, columnUCode + ".text}", cell);
                            }
                            else
                            {
                                buffer = galrarix.Library.Strings.ReplaceFirst(
                                    buffer, columnCaption + ".text}", cell);
                            }

                            // {*Row.uniqeCode.js}
                            //   note the expciset } make sure they are replaced uniquely
                            if (buffer.Contains(columnUCode + ".js}"))
                            {
                                // The .js form inserts the unformatted value encoded for
                                // JavaScript.
                                buffer = galrarix.Library.Strings.ReplaceFirst(
                                    buffer, columnUCode + ".js}", EncJS(cellPlain));
                            }
                            else
                            {
                                buffer = galrarix.Library.Strings.ReplaceFirst(
                                    buffer, columnCaption + ".js}", EncJS(cellPlain));
                            }
                        }

                        col += 1;
                    }
                }

                // if any remain, will be blank
                col = 0;
                // Any row tags still left, when there are more placeholders than data rows, are
                // blanked here. Replace clears every remaining occurrence of each form at once.
                foreach (galrarix.Query.Data.ColumnItem column in qdt.dataResults.column.items)
                {
                    columnUCode = "{*Row." + column.uniqueCode;
                    columnCaption = "{*Row." + column.caption;
                    columnUCodeTotal = "{*Row.Total." + column.uniqueCode;
                    columnCaptionTotal = "{*Row.Total." + column.caption;

                    // The total forms are cleared only inside this check, which looks for the
                    // plain {*Row. prefix of the column.
                    if (buffer.Contains(columnUCode) ||
                        buffer.Contains(columnCaption))
                    {
                        // Empty strings still pass through the same encoders as filled cells, so
                        // blanks are treated the same way as values.
                        buffer = buffer.Replace(columnUCode + "}", EncHtml(""));
                        buffer = buffer.Replace(columnCaption + "}", EncHtml(""));
                        buffer = buffer.Replace(columnUCode + ".text}", "");
                        buffer = buffer.Replace(columnCaption + ".text}", "");
                        buffer = buffer.Replace(columnUCode + ".js}", EncJS(""));
                        buffer = buffer.Replace(columnCaption + ".js}", EncJS(""));

                        buffer = buffer.Replace(columnUCodeTotal + "}", EncHtml(""));
                        buffer = buffer.Replace(columnCaptionTotal + "}", EncHtml(""));
                        buffer = buffer.Replace(columnUCodeTotal + ".text}", "");
                        buffer = buffer.Replace(columnCaptionTotal + ".text}", "");
                        buffer = buffer.Replace(columnUCodeTotal + ".js}", EncJS(""));
                        buffer = buffer.Replace(columnCaptionTotal + ".js}", EncJS(""));
                    }

                    col += 1;
                }
            }

            // Also reached when the buffer had neither {*Row nor {*Data. tags; the query is then
            // never run.
            return true;
        }

        /// <summary>
        /// Returns "" for null or empty input. HTML cleanup happens only when both "&lt;div" and
        /// "&lt;/div&gt;" appear, checked case-insensitively. The bold markers are converted in
        /// every case.
        /// </summary>
        public static string ReportPageTitleResolve(string resolvedBuffer)
        {
            if (string.IsNullOrEmpty(resolvedBuffer))
            {
                return "";
            }

            if (resolvedBuffer.ToLower().Contains("<div") &&
                resolvedBuffer.ToLower().Contains("</div>"))
            {
                // A fragment without a full body element is wrapped in a body carrying a fixed
                // small Arial font.
                if (!resolvedBuffer.ToLower().Contains("<body") ||
                    !resolvedBuffer.ToLower().Contains("</body>"))
                {
                    resolvedBuffer = "<body style='font-family: Arial;font-size:small;'>" +
                        resolvedBuffer + "</body>";
                }

                string block;
                string inner;
                // Removes up to ten anchor blocks, each including its link text. Replace also
                // removes identical copies of a found block, and the cap bounds the loop.
                for (int iLoop = 0; iLoop < 10; iLoop++)
                {
                    if (!galrarix.Library.Strings.FindBlock("<a ", "</a>", ref resolvedBuffer,
                        out block, out inner))
                    {
                        break;
                    }
                    resolvedBuffer = resolvedBuffer.Replace(block, "");
                }

                // Replaces up to ten image tags with alt text, or with nothing when no alt text is
                // found. The single-quoted alt form is tried before the double-quoted one.
                for (int iLoop = 0; iLoop < 10; iLoop++)
                {
                    if (!galrarix.Library.Strings.FindBlock("<img ", ">", ref resolvedBuffer,
                        out block, out inner))
                    {
                        break;
                    }
                    string blockFinal = block;

                    string innerFinal = "";
                    // The alt lookup runs FindBlock on resolvedBuffer with its own block and inner
                    // outputs, so blockFinal keeps the image tag found above.
                    if (galrarix.Library.Strings.FindBlock("alt='", "'", ref resolvedBuffer,
                        out block, out inner))
                    {
                        innerFinal = inner;
                    }
                    else if (galrarix.Library.Strings.FindBlock("alt=\"", "\"", ref resolvedBuffer,
                        out block, out inner))
                    {
                        innerFinal = inner;
                    }

                    resolvedBuffer = resolvedBuffer.Replace(blockFinal, innerFinal);
                }

                // Rewrites the three line-break spellings into the one self-closing form <br/>.
                resolvedBuffer = resolvedBuffer.Replace(
                    "<br>", "<br/>").Replace("</br>", "<br/>").Replace("<br />", "<br/>");
            }

            // Turns the custom bold markers into b tags; this step runs whether or not the HTML
            // cleanup above ran.
            resolvedBuffer = resolvedBuffer.Replace("_[(b)]_", "<b>").Replace("_[+b)]_", "</b>");

            return resolvedBuffer;
        }


        /// <summary>
        /// Uses the buffer as its own base URL and turns append mode on, so the values are appended
        /// when no token is present.
        /// </summary>
        public static string ResolveSystemRestUsid(string buffer, RestSecurityDetails security)
        {
            return ResolveSystemRestUsid(buffer, buffer, security, true);
        }

        /// <summary>
        /// Returns the buffer unchanged when security is null, or when append mode is off and the
        /// buffer has no {_System.Rest.Usid} token.
        /// </summary>
        public static string ResolveSystemRestUsid(string baseURL, string buffer, RestSecurityDetails security, bool appendMode = false)
        {
            if (security == null)
            {
                return buffer;
            }

            if (!appendMode && 
                !buffer.Contains("{_System.Rest.Usid}"))
            {
                return buffer;
            }

            string usid = "";
            string headless = "";
            string userHash = "";

            if (security != null)
            {
                usid = security.userSessionId;
            }
            // baseURL only decides whether headless and userHash are looked up; the values come
            // from UrlParamValueGet, and an empty result leaves them blank.
            if (baseURL.Contains("&headless="))
            {
                if (UrlParamValueGet("headless", "", true).Length > 0)
                {
                    headless = UrlParamValueGet("headless", "", true);
                }
            }
            if (baseURL.Contains("&userHash="))
            {
                if (UrlParamValueGet("userHash", "", true).Length > 0)
                {
                    userHash = UrlParamValueGet("userHash", "", true);
                }
            }
            // With no session id, the security token becomes userHash, unless the URL already
            // supplied a userHash.
            if (usid.Length == 0 &&
                security != null &&
                security.userToken.Length > 0 &&
                userHash.Length == 0)
            {
                userHash = security.userToken;
            }

            return _ResolveSystemRestUsid(baseURL, buffer, usid, headless, userHash, appendMode);
        }

        /// <summary>
        /// Same convenience form as the security overload: the buffer is used as its own base URL
        /// and append mode is on.
        /// </summary>
        public static string ResolveSystemRestUsid(string buffer, string userSessionIdZ)
        {
            return ResolveSystemRestUsid(buffer, buffer, userSessionIdZ, true);
        }

        /// <summary>
        /// Here headless and userHash are read from baseURL itself. Each value runs from its
        /// parameter name to the next &amp;, or failing that to a quote, and is then URL-decoded.
        /// Anything from a quote onward is cut off.
        /// </summary>
        public static string ResolveSystemRestUsid(string baseURL, string buffer, string userSessionIdZ, bool appendMode = false)
        {
            if (!appendMode && !buffer.Contains("{_System.Rest.Usid}"))
            {
                return buffer;
            }

            string headless = "";
            string userHash = "";

            if (baseURL.Contains("&headless="))
            {
                string inner;
                string block;
                if (galrarix.Library.Strings.FindBlock("&headless=", "&", ref baseURL, out block, out inner))
                {
                    headless = galrarix.Library.Data.UrlDecode(inner);
                }
                else if (galrarix.Library.Strings.FindBlock("&headless=", "'", ref baseURL, out block, out inner))
                {
                    headless = galrarix.Library.Data.UrlDecode(inner);
                }
                else if (galrarix.Library.Strings.FindBlock("&headless=", "\"", ref baseURL, out block, out inner))
                {
                    headless = galrarix.Library.Data.UrlDecode(inner);
                }
                if (headless.Contains("'"))
                {
                    headless = galrarix.Library.Strings.MidZ(headless, 0, headless.IndexOf("'") - 1);
                }
                if (headless.Contains("\""))
                {
                    headless = galrarix.Library.Strings.MidZ(headless, 0, headless.IndexOf("\"") - 1);
                }
            }

            if (baseURL.Contains("&userHash="))
            {
                string inner;
                string block;
                if (galrarix.Library.Strings.FindBlock("&userHash=", "&", ref baseURL, out block, out inner))
                {
                    userHash = galrarix.Library.Data.UrlDecode(inner);
                }
                else if (galrarix.Library.Strings.FindBlock("&userHash=", "'", ref baseURL, out block, out inner))
                {
                    userHash = galrarix.Library.Data.UrlDecode(inner);
                }
                else if (galrarix.Library.Strings.FindBlock("&userHash=", "\"", ref baseURL, out block, out inner))
                {
                    userHash = galrarix.Library.Data.UrlDecode(inner);
                }
                if (userHash.Contains("'"))
                {
                    userHash = galrarix.Library.Strings.MidZ(userHash, 0, userHash.IndexOf("'") - 1);
                }
                if (userHash.Contains("\""))
                {
                    userHash = galrarix.Library.Strings.MidZ(userHash, 0, userHash.IndexOf("\"") - 1);
                }
            }

            return _ResolveSystemRestUsid(
                baseURL, buffer, userSessionIdZ, headless, userHash, appendMode);
        }

        /// <summary>
        /// Builds the text to insert from the given parts. A null session id leaves out the usid
        /// part, but an empty one still adds "&amp;usid=". Example: usid S1, headless 1 and an
        /// empty userHash give "&amp;usid=S1&amp;headless=1".
        /// </summary>
        private static string _ResolveSystemRestUsid(string baseURL,
            string buffer, string userSessionIdZ, string headless, string userHash, bool appendMode)
        {
            string append = "";

            if (userSessionIdZ != null)
            {
                if (buffer.Contains("usid={_System.Rest.Usid}"))
                {
                    // Collapses "&usid=" followed by the token into the bare token, so the
                    // replacement, which starts with "&usid=", does not repeat the key.
                    buffer = buffer.Replace("&usid={_System.Rest.Usid}", "{_System.Rest.Usid}");
                }
                append += "&usid=" + userSessionIdZ;
            }
            if (!string.IsNullOrEmpty(headless))
            {
                append += "&headless=" + galrarix.Library.Data.UrlEncode(headless);
            }
            if (!string.IsNullOrEmpty(userHash))
            {
                append += "&userHash=" + galrarix.Library.Data.UrlEncode(userHash);
            }

            if (appendMode)
            {
                // In append mode, a buffer that already has &usid= only gets its token replaced.
                // Otherwise the token is replaced, or the values are added to the end when there
                // is no token.
                if (buffer.Contains("&usid="))
                {
                    if (buffer.Contains("{_System.Rest.Usid}"))
                    {
                        buffer = buffer.Replace("{_System.Rest.Usid}", append);
                    }
                    return buffer;
                }

                if (buffer.Contains("{_System.Rest.Usid}"))
                {
                    buffer = buffer.Replace("{_System.Rest.Usid}", append);
                }
                else
                {
                    buffer += append;
                }
            }
            else
            {
                // Outside append mode every token occurrence is replaced. A buffer without a token
                // reaches here only from the security overload, and it is then returned unchanged.
                buffer = buffer.Replace("{_System.Rest.Usid}", append);
            }

            // Removes an empty usid left in front of a filled one. Example: "?usid=&usid=S1"
            // becomes "?usid=S1".
            if (buffer.Contains("usid=&usid="))
            {
                buffer = buffer.Replace("&usid=&usid=", "&usid=").Replace("?usid=&usid=", "?usid=");
            }

            // will happen if initial dialoge 'print' conatined usid - we usually remove in RedirectURL
            if (buffer.Contains("?&usid="))
            {
                // A token placed right after "?" gives "?&usid=..." once replaced, because the
                // inserted text starts with &. This turns it into "?usid=...".
                buffer = buffer.Replace("?&usid=", "?usid=");
            }

            return buffer;
        }


        /// <summary>
        /// Forwards with doHtmlEncode set to true.
        /// </summary>
        public static string ReportLayoutResolve(
            Core core, RestQueryDetails qdt, string buffer)
        {
            return ReportLayoutResolve(core, qdt, buffer, true);
        }

        /// <summary>
        /// {*Page...}
        /// </summary>
        public static string ReportLayoutResolve(
            Core core, RestQueryDetails qdt, string buffer, bool doHtmlEncode)
        {
            // Forwards with one more final argument set to true.
            return ReportLayoutResolve(core, qdt, buffer, doHtmlEncode, true);
        }

        #endregion

    }
}
