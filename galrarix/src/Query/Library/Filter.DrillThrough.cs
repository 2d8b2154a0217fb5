/*
 * Fills drill-through link templates from a query's current state and builds the query string that
 * opens a drill target. DrillThroughResolve makes one pass over the text. It puts the service base
 * URL in place of the Rest address placeholders. It replaces {@name} placeholders with values from
 * a cloned copy of the query's filters, evaluating any _Expression( values, and replaces {%name}
 * placeholders with the parent query's output tags. PrepareForDrillThroughLink and
 * DrillThroughQueryContentType call it, then add rtype, ctype and openInWin parameters for the
 * drill item's media and opening mode. Filter placeholders match only by filter name, and unnamed
 * filters are skipped, so the UniqueNames helpers give unnamed active filters generated names.
 */
using System;
using System.Text;
using galrarix.Query.Data;
using galrarix.Library;
using galrarix.Types;

namespace galrarix.Query.Library
{
    public static partial class Filter
    {
        /// <summary>
        /// Substitution runs in a fixed order: Rest address, then {@ filter placeholders, then {%
        /// output placeholders. A value put in by an earlier step can therefore contain
        /// placeholders that a later step fills. encodeHTML is a local copy, and the filter loop
        /// may switch it off for the rest of the call. browserMode matters only for output
        /// placeholders.
        /// </summary>
        public static string DrillThroughResolve(string buffer, Command.Item parentQueryItem, Command.DrillItem drillItem, string serviceBaseURL, bool browserMode, bool encodeHTML)
        {
            // Text with no brace cannot hold any placeholder, so it is returned unchanged without
            // cloning the query.
            if (!buffer.Contains("{")) return buffer;

            // The loops below write resolved filter values and output tags into queryItem. The
            // resolver calls still read from parentQueryItem.
            Command.Item queryItem = parentQueryItem.Clone();

            // The ".Rest" test only decides whether the two Rest address replacements run. Both
            // placeholder spellings get the same serviceBaseURL.
            if (buffer.Contains(".Rest"))
            {
                buffer = buffer.Replace("{*Service.Rest.Address}", serviceBaseURL);
                buffer = buffer.Replace("{_System.Rest.URL}", serviceBaseURL);
            }

            if (buffer.Contains("{@"))
            {
                // Every value of every filter is visited in turn. A filter with several values
                // maps them to {@name}, {@name2}, {@name3} and so on in the non-list branch
                // further down.
                foreach (Command.FilterItem filterItem in queryItem.filter.items)
                {
                    for (int i = 0; i < filterItem.items.Count; i++)
                    {
                        string buff = filterItem.items[i].value;
                        // An _Expression( value is evaluated here and its result fills both
                        // {@name} and {@name2}. Processing then continues below with the same buff
                        // as for any other value.
                        if (buff.StartsWith("_Expression("))
                        {
                            string detailPlaceholder = "{@" + filterItem.name + "}";
                            string identPlaeholder = "{@" + filterItem.name + "2}";
                            try
                            {
                                // Named filter and output references inside the expression text
                                // are resolved against the parent query before the evaluator
                                // parses it.
                                Filter.NamedFilterResolver(parentQueryItem, ref buff, true, false, false);
                                Filter.NamedOutputResolver(parentQueryItem, ref buff, null, false, true);

                                // The shared-objects holder gives the evaluator's environment
                                // functions the cloned query, not the parent.
                                ProcessEvalSharedObjects procEvalSO = new ProcessEvalSharedObjects();
                                procEvalSO.queryItem = queryItem;
                                var e = new galrarix.Eval.Evaluator(galrarix.Eval.eParserSyntax.SQL_Like, false);
                                e.AddEnvironmentFunctions(procEvalSO);
                                // Removes the prefix and handles the closing bracket. If the text
                                // ends with ")", that bracket is dropped. Otherwise everything
                                // after the last ")" becomes a suffix that is appended to the
                                // evaluated result. For example, "_Expression(A(1))x" gives exec
                                // "A(1)" and suffix "x".
                                string exec = buff.MidZ("_Expression(".Length, buff.Length).Trim();
                                string suffix = "";
                                if (exec.EndsWith(")"))
                                    exec = exec.MidZ(0, exec.Length - 1);
                                else {
                                    int pos = exec.LastIndexOf(")");
                                    // A ")" at index 0 does not split the text, so in that case
                                    // exec keeps everything and no suffix is added.
                                    if (pos > 0) {
                                        suffix = exec.MidZ(pos + 1, exec.Length);
                                        exec = exec.MidZ(0, pos);
                                    }
                                }
                                // When ExpressionAccessIsSafe rejects exec, nothing is evaluated,
                                // and both placeholders get the error text instead of a value.
                                if (!Filter.ExpressionAccessIsSafe(exec))
                                {
                                    string notAllowed = "ERROR: Access denied to these functions";
                                    buffer = buffer.Replace(detailPlaceholder, notAllowed);
                                    buffer = buffer.Replace(identPlaeholder, notAllowed); ;
                                }
                                else
                                {
                                    // FormatObject(true) turns the evaluated value into text. The
                                    // suffix is added after formatting, so it is never part of the
                                    // parsed expression.
                                    string res = e.Parse(exec).value.FormatObject(true) + suffix;
                                    buffer = buffer.Replace(detailPlaceholder, res);
                                    buffer = buffer.Replace(identPlaeholder, res);
                                }
                            }
                            catch {
                                // Any exception during resolving or evaluating rewrites both
                                // placeholders to the "_[@" form. The later replacements in this
                                // loop then cannot match them, and the step after the loop turns
                                // them back into the original {@ text.
                                buffer = buffer.Replace(detailPlaceholder, detailPlaceholder.Replace("{@", "_[@"));
                                buffer = buffer.Replace(identPlaeholder, identPlaeholder.Replace("{@", "_[@")); 
                            }
                        }
                        // Runs for every value, including expression values that were just
                        // handled. The resolved text is what gets stored and substituted below.
                        Filter.NamedFilterResolver(parentQueryItem, ref buff, true, false, false);
                        Filter.NamedOutputResolver(parentQueryItem, ref buff, null, false, true);
                        // A value that looks like a URL or a filter query string is put in raw.
                        // Because encodeHTML is the method's own parameter, URL encoding stays off
                        // for all later filters and for the output placeholders in this call.
                        if (buff.StartsWith("http") || buff.StartsWith("/Report") || (buff.Contains("&flt") && buff.Contains("=")))
                            encodeHTML = false;

                        // Stores the resolved text in the clone so the list join below reads this
                        // value in its resolved form.
                        filterItem.items[i].value = buff;
                        // Unnamed filters have no placeholder to fill, so their resolved values
                        // only update the clone.
                        if (filterItem.name.Length > 0)
                        {
                            if (filterItem.op == Command.FilterOperator.In ||
                                filterItem.op == Command.FilterOperator.NotIn) //special list filters
                            {
                                string detailPlaceholder = "{@" + filterItem.name + "}";
                                string identPlaeholder = "{@" + filterItem.name + "2}";
                                // Joins every value of the list filter as currently stored,
                                // separated by "|".
                                StringBuilder sb = new StringBuilder(1000);
                                foreach (Command.FilterValue fltValItem in filterItem.items)
                                {
                                    if (sb.Length > 0)
                                        sb.Append("|");
                                    sb.Append(fltValItem.value.FormatObject());
                                }
                                string values = sb.ToString();
                                // Pipes become commas only when no value contains a comma. "A" and
                                // "B" give "A,B". "X,1" and "Y" stay "X,1|Y", so the separator
                                // stays unambiguous.
                                if (!values.Contains(","))
                                    values = values.Replace("|", ",");
                                // With a {@name2} slot present, {@name} takes the operator token
                                // ("<in>" or "!<in>") and {@name2} takes the value list. Otherwise
                                // {@name} alone takes the operator prefix joined to the values.
                                if (buffer.Contains(identPlaeholder))
                                {
                                    if (encodeHTML)
                                    {
                                        if (filterItem.op == Command.FilterOperator.NotIn)
                                            buffer = buffer.Replace(detailPlaceholder, galrarix.Library.Strings.UrlEncode("!<in>"));
                                        else
                                            buffer = buffer.Replace(detailPlaceholder, galrarix.Library.Strings.UrlEncode("<in>"));
                                        buffer = buffer.Replace(identPlaeholder, galrarix.Library.Strings.UrlEncode(values)); ;
                                    }
                                    else
                                    {
                                        if (filterItem.op == Command.FilterOperator.NotIn)
                                            buffer = buffer.Replace(detailPlaceholder, "!<in>");
                                        else
                                            buffer = buffer.Replace(detailPlaceholder, "<in>");
                                        buffer = buffer.Replace(identPlaeholder, values); ;
                                    }
                                }
                                else
                                {
                                    if (encodeHTML)
                                    {
                                        // The NotIn branch with encoding on builds its text from
                                        // the pipe-joined builder contents, not from values.
                                        if (filterItem.op == Command.FilterOperator.NotIn)
                                            buffer = buffer.Replace(detailPlaceholder, galrarix.Library.Strings.UrlEncode("<<!" + sb.ToString()));
                                        else
                                            buffer = buffer.Replace(detailPlaceholder, galrarix.Library.Strings.UrlEncode("<<" + values));
                                    }
                                    else
                                    {
                                        if (filterItem.op == Command.FilterOperator.NotIn)
                                            buffer = buffer.Replace(detailPlaceholder, "<<!" + values);
                                        else
                                            buffer = buffer.Replace(detailPlaceholder, "<<" + values);
                                    }
                                }
                                // Clears numbered leftovers {@name0} to {@name99} and stops as
                                // soon as no "{@name" text remains. A different filter whose name
                                // starts with this name also matches the prefix test, and then all
                                // 100 passes run.
                                if (buffer.Contains("{@" + filterItem.name))
                                {
                                    //identPlaeholder instances remained, remove them to avoid errors
                                    for (int j = 0; j < 100; j++)
                                    {
                                        buffer = buffer.Replace("{@" + filterItem.name + j.ToString() + "}", "");
                                        if (!buffer.Contains("{@" + filterItem.name))
                                            break;
                                    }
                                }
                            }
                            else
                            {
                                // The first value fills {@name}. Value i fills {@name(i+1)}, so
                                // the second value goes to {@name2}. Placeholders that are absent
                                // from the text are skipped.
                                string placeholder = "{@" + filterItem.name + "}";
                                if (i > 0)
                                    placeholder = "{@" + filterItem.name + (i + 1).ToString() + "}";

                                if (buffer.Contains(placeholder))
                                {
                                    if (encodeHTML)
                                    {
                                        buffer = buffer.Replace(placeholder, galrarix.Library.Strings.UrlEncode(buff));
                                    }
                                    else
                                    {
                                        buffer = buffer.Replace(placeholder, buff);
                                    }
                                }
                            }
                        }
                    }
                }
                // Turns the "_[@" markers left by failed expressions back into "{@" so those
                // placeholders stay visible in the result. Any "_[@" text that was already in the
                // template is changed as well.
                if (buffer.Contains("_[@"))
                {
                    buffer = buffer.Replace("_[@", "{@");
                }
            }

            if (buffer.Contains("{%"))
            {
                int itemIndex = -1;
                int itemVisibleCount = 0;
                // Both comparisons test the same mode, so this is true only for Aggregation
                // queries.
                bool excludeNullValues = queryItem.mode == galrarix.Query.QueryMode.Aggregation ||
                                            queryItem.mode == galrarix.Query.QueryMode.Aggregation;
                // itemIndex walks queryItem.output.items and parentQueryItem.output.items side by
                // side, so both lists must have the same order and at least as many parent items.
                // itemVisibleCount counts non-hidden items up to and including the current one.
                foreach (Command.OutputItem outputItem in queryItem.output.items)
                {
                    itemIndex += 1;
                    if (!outputItem.hidden)
                        itemVisibleCount += 1;
                    // Copies the parent's tag into the clone item before it is read below.
                    outputItem.tag = parentQueryItem.output.items[itemIndex].tag;

                    if (outputItem.name.Length > 0)
                    {
                        string placeholder = "{%" + outputItem.name + "}";
                        if (buffer.Contains(placeholder))
                        {
                            if (browserMode)
                            {
                                // In browser mode the value is not filled in. The placeholder
                                // becomes a positional token based on the visible count, so the
                                // third visible output becomes "{%_f3}".
                                buffer = buffer.Replace(placeholder, "{%_f" + itemVisibleCount + "}");
                            }
                            else
                            {
                                string strValue = outputItem.tag.FormatObject();
                                if (outputItem.tag == null)
                                {
                                    // For Aggregation queries, a null tag leaves the placeholder
                                    // untouched. The continue also skips the early-exit check
                                    // below for this item. In other modes a null tag becomes an
                                    // empty string.
                                    if (excludeNullValues)
                                        continue;
                                    strValue = "";
                                }

                                if (encodeHTML)
                                {
                                    buffer = buffer.Replace(placeholder, galrarix.Library.Strings.UrlEncode(strValue));
                                }
                                else
                                {
                                    buffer = buffer.Replace(placeholder, strValue);
                                }
                            }
                        }
                    }
                    // Stops scanning outputs once no "{%" remains in the text.
                    if (!buffer.Contains("{%"))
                        break;
                }
            }
            return buffer;
        }

        public static string PrepareForDrillThroughLink(galrarix.Query.Command.Item parentQueryItem, galrarix.Query.Command.DrillItem drillItem, string serviceBaseURL, bool browserMode)
        {
            // Concatenates the drill item's base and parameters and resolves them without passing
            // an encodeHTML argument. Unlike the overload below, it does not prefix a relative
            // path with the service address.
            string result = drillItem.linkUrlBase + drillItem.linkUrlParams;
            return DrillThroughResolve(result, parentQueryItem, drillItem, serviceBaseURL, browserMode);
        }

        public static string PrepareForDrillThroughLink(galrarix.Query.Command.Item parentQueryItem, galrarix.Query.Command.DrillItem drillItem, string serviceBaseURL, bool browserMode, bool encodeHTML)
        {
            string result = drillItem.linkUrlBase + drillItem.linkUrlParams;
            // A relative link is prefixed with the Rest address placeholder, which
            // DrillThroughResolve then replaces with serviceBaseURL. "/Report?id=1" becomes
            // serviceBaseURL + "/Report?id=1".
            if (result.StartsWith("/"))
                result = "{*Service.Rest.Address}" + result;
            return DrillThroughResolve(result, parentQueryItem, drillItem, serviceBaseURL, browserMode, encodeHTML);
        }

        /// <summary>
        /// Builds the target string for a drill item. For Query content it is the resolved
        /// parameters plus rtype/ctype for the media and an optional openInWin. For Link content it
        /// is the fully resolved link plus openInWin. Any other content type returns an empty
        /// string.
        /// </summary>
        public static string DrillThroughQueryContentType(galrarix.Query.Command.Item parentQi, galrarix.Query.Command.DrillItem drillItem, string baseURL, string qMode, bool defaultTypeIsExcel)
        {
            if (drillItem.contentType == Command.DrillItem.ContentType.Query)
            {
                // Only the trimmed parameters are resolved, with browserMode false. Empty
                // parameters skip resolution, and the media values below are appended to an empty
                // string.
                string result = drillItem.linkUrlParams.Trim();
                if (result.Length > 0)
                    result = Library.Filter.DrillThroughResolve(result, parentQi, drillItem, baseURL, false);
                if (drillItem.media == Command.DrillItem.Media.Default)
                {
                    // For Default media the media name comes from MediaGet(false) and is matched
                    // case-insensitively against the names below.
                    string mVal = drillItem.MediaGet(false);
                    if (defaultTypeIsExcel)
                    {
                        // The Excel default always adds rtype=table. An "&" goes in front unless
                        // the text ends in "?" or "&", so empty parameters give "&rtype=table"
                        // followed by qMode.
                        if (!result.EndsWith("?") && !result.EndsWith("&"))
                            result += "&";
                        result += "rtype=table" + qMode;
                    }
                    else
                    {
                        // The separator is added only when there is a media name. An unrecognised
                        // non-empty name adds just "&", and the cleanup near the end turns a lone
                        // "&" into an empty string.
                        if (mVal.Length > 0 && !result.EndsWith("?") && !result.EndsWith("&"))
                            result += "&";

                        // Each name maps to one rtype, plus a ctype for charts, followed by qMode.
                        // MenuTab gives the same output as MenuTabTop. FilterPane, FilterPaneLeft
                        // and FilterPaneRight all give rtype=filterpane.
                        if (mVal.Equals("PageHTML", StringComparison.OrdinalIgnoreCase))
                            result += "rtype=PageHtml" + qMode;
                        else if (mVal.Equals("PagePDF", StringComparison.OrdinalIgnoreCase))
                            result += "rtype=PagePdf" + qMode;
                        else if (mVal.Equals("PageWord", StringComparison.OrdinalIgnoreCase))
                            result += "rtype=PageWord" + qMode;
                        else if (mVal.Equals("PageExcel", StringComparison.OrdinalIgnoreCase))
                            result += "rtype=PageExcel" + qMode;
                        else if (mVal.Equals("PageImage", StringComparison.OrdinalIgnoreCase))
                            result += "rtype=PageImage" + qMode;
                        else if (mVal.Equals("TableGrid", StringComparison.OrdinalIgnoreCase))
                            result += "rtype=tablegrid" + qMode;
                        else if (mVal.Equals("ChartDonut", StringComparison.OrdinalIgnoreCase))
                            result += "rtype=chart&ctype=donut" + qMode;
                        else if (mVal.Equals("ChartScatter", StringComparison.OrdinalIgnoreCase))
                            result += "rtype=chart&ctype=scatter" + qMode;
                        else if (mVal.Equals("ChartScatterLine", StringComparison.OrdinalIgnoreCase))
                            result += "rtype=chart&ctype=scatter-line" + qMode;
                        else if (mVal.Equals("ChartBubble", StringComparison.OrdinalIgnoreCase))
                            result += "rtype=chart&ctype=bubble" + qMode;
                        else if (mVal.Equals("ChartPolar", StringComparison.OrdinalIgnoreCase))
                            result += "rtype=chart&ctype=polar" + qMode;
                        else if (mVal.Equals("ChartPolarLine", StringComparison.OrdinalIgnoreCase))
                            result += "rtype=chart&ctype=polar-line" + qMode;
                        else if (mVal.Equals("ChartPolarArea", StringComparison.OrdinalIgnoreCase))
                            result += "rtype=chart&ctype=polar-area" + qMode;
                        else if (mVal.Equals("ChartColumnStacked", StringComparison.OrdinalIgnoreCase))
                            result += "rtype=chart&ctype=column-stacked" + qMode;
                        else if (mVal.Equals("ChartBarStacked", StringComparison.OrdinalIgnoreCase))
                            result += "rtype=chart&ctype=bar-stacked" + qMode;
                        else if (mVal.Equals("ChartLineStacked", StringComparison.OrdinalIgnoreCase))
                            result += "rtype=chart&ctype=line-stacked" + qMode;
                        else if (mVal.Equals("ChartAreaStacked", StringComparison.OrdinalIgnoreCase))
                            result += "rtype=chart&ctype=area-stacked" + qMode;
                        else if (mVal.Equals("ChartRadar", StringComparison.OrdinalIgnoreCase))
                            result += "rtype=chart&ctype=radar" + qMode;
                        else if (mVal.Equals("ChartRadarArea", StringComparison.OrdinalIgnoreCase))
                            result += "rtype=chart&ctype=radar-area" + qMode;
                        else if (mVal.Equals("ChartWaterfall", StringComparison.OrdinalIgnoreCase))
                            result += "rtype=chart&ctype=waterfall" + qMode;
                        else if (mVal.Equals("ChartMapNormal", StringComparison.OrdinalIgnoreCase))
                            result += "rtype=chart&ctype=map-normal" + qMode;
                        else if (mVal.Equals("ChartMapTerrain", StringComparison.OrdinalIgnoreCase))
                            result += "rtype=chart&ctype=map-terrain" + qMode;
                        else if (mVal.Equals("ChartMapSatellite", StringComparison.OrdinalIgnoreCase))
                            result += "rtype=chart&ctype=map-satellite" + qMode;
                        else if (mVal.Equals("ChartMapHybrid", StringComparison.OrdinalIgnoreCase))
                            result += "rtype=chart&ctype=map-hybrid" + qMode;
                        else if (mVal.Equals("ChartHeatMapNormal", StringComparison.OrdinalIgnoreCase))
                            result += "rtype=chart&ctype=heatmap-normal" + qMode;
                        else if (mVal.Equals("ChartHeatMapTerrain", StringComparison.OrdinalIgnoreCase))
                            result += "rtype=chart&ctype=heatmap-terrain" + qMode;
                        else if (mVal.Equals("ChartHeatMapSatellite", StringComparison.OrdinalIgnoreCase))
                            result += "rtype=chart&ctype=heatmap-satellite" + qMode;
                        else if (mVal.Equals("ChartHeatMapHybrid", StringComparison.OrdinalIgnoreCase))
                            result += "rtype=chart&ctype=heatmap-hybrid" + qMode;
                        else if (mVal.Equals("ChartLayerMapNormal", StringComparison.OrdinalIgnoreCase))
                            result += "rtype=chart&ctype=layermap-normal" + qMode;
                        else if (mVal.Equals("ChartLayerMapTerrain", StringComparison.OrdinalIgnoreCase))
                            result += "rtype=chart&ctype=layermap-terrain" + qMode;
                        else if (mVal.Equals("ChartLayerMapSatellite", StringComparison.OrdinalIgnoreCase))
                            result += "rtype=chart&ctype=layermap-satellite" + qMode;
                        else if (mVal.Equals("ChartLayerMapHybrid", StringComparison.OrdinalIgnoreCase))
                            result += "rtype=chart&ctype=layermap-hybrid" + qMode;
                        else if (mVal.Equals("MenuTabTop", StringComparison.OrdinalIgnoreCase))
                            result += "rtype=menutabtop" + qMode;
                        else if (mVal.Equals("MenuTabLeft", StringComparison.OrdinalIgnoreCase))
                            result += "rtype=menutableft" + qMode;
                        else if (mVal.Equals("MenuTabBottom", StringComparison.OrdinalIgnoreCase))
                            result += "rtype=menutabbottom" + qMode;
                        else if (mVal.Equals("MenuTabRight", StringComparison.OrdinalIgnoreCase))
                            result += "rtype=menutabright" + qMode;
                        else if (mVal.Equals("MenuTab", StringComparison.OrdinalIgnoreCase))
                            result += "rtype=menutabtop" + qMode;
                        else if (mVal.Equals("FilterPane", StringComparison.OrdinalIgnoreCase) ||
                                mVal.Equals("FilterPaneLeft", StringComparison.OrdinalIgnoreCase))
                            result += "rtype=filterpane" + qMode;
                        else if (mVal.Equals("FilterPaneRight", StringComparison.OrdinalIgnoreCase))
                            result += "rtype=filterpane" + qMode;
                        else if (mVal.Equals("MenuTree", StringComparison.OrdinalIgnoreCase))
                            result += "rtype=menutree" + qMode;
                        else if (mVal.Equals("MenuHorizontal", StringComparison.OrdinalIgnoreCase))
                            result += "rtype=menuhorizontal" + qMode;
                        else if (mVal.Equals("MenuVertical", StringComparison.OrdinalIgnoreCase))
                            result += "rtype=menuvertical" + qMode;
                        else if (mVal.Equals("MenuPanel", StringComparison.OrdinalIgnoreCase))
                            result += "rtype=menupanel" + qMode;
                        else if (mVal.Equals("MenuScrollView", StringComparison.OrdinalIgnoreCase))
                            result += "rtype=menuscrollview" + qMode;
                        else if (mVal.Equals("MenuTreeSlide", StringComparison.OrdinalIgnoreCase))
                            result += "rtype=menutreeslide" + qMode;
                        else if (mVal.Equals("MenuHorizontalSlide", StringComparison.OrdinalIgnoreCase))
                            result += "rtype=menuhorizontalslide" + qMode;
                        else if (mVal.Equals("MenuVerticalSlide", StringComparison.OrdinalIgnoreCase))
                            result += "rtype=menuverticalslide" + qMode;
                        else if (mVal.Equals("MenuPanelSlide", StringComparison.OrdinalIgnoreCase))
                            result += "rtype=menupanelslide" + qMode;
                    }
                }
                else
                {
                    // In this branch the separator is added before the switch, so a media value
                    // with no case below leaves only the "&".
                    if (!result.EndsWith("?") && !result.EndsWith("&"))
                        result += "&";
                    switch (drillItem.media)
                    {
                        case Command.DrillItem.Media.Default:
                            break;
                        case Command.DrillItem.Media.Pivot:
                            result += "rtype=pivot" + qMode;
                            break;
                        case Command.DrillItem.Media.Table:
                            result += "rtype=table" + qMode;
                            break;
                        case Command.DrillItem.Media.TableBasic:
                            result += "rtype=tablebasic" + qMode;
                            break;
                        case Command.DrillItem.Media.Silverlight:
                            result += "rtype=tablesilverlight" + qMode;
                            break;
                        case Command.DrillItem.Media.Chart:
                            result += "rtype=chart" + qMode;
                            break;
                        case Command.DrillItem.Media.ChartBar:
                            result += "rtype=chart&ctype=column" + qMode;
                            break;
                        case Command.DrillItem.Media.ChartPie:
                            result += "rtype=chart&ctype=pie" + qMode;
                            break;
                        case Command.DrillItem.Media.ChartLine:
                            result += "rtype=chart&ctype=line" + qMode;
                            break;
                        case Command.DrillItem.Media.ChartStacked:
                            result += "rtype=chart&ctype=barhorz-stacked" + qMode;
                            break;
                        case Command.DrillItem.Media.ChartArea:
                            result += "rtype=chart&ctype=area" + qMode;
                            break;
                        case Command.DrillItem.Media.ChartTimeLine:
                            result += "rtype=chart&ctype=timeline" + qMode;
                            break;
                        case Command.DrillItem.Media.ChartMotion:
                            result += "rtype=chart&ctype=motion" + qMode;
                            break;
                    }
                }

                // Overlay is tested first, so an openAs that contains both words opens as an
                // overlay. The "&" is added whenever the text does not already end with one, even
                // right after "?".
                if (drillItem.openAs.Contains("Overlay"))
                {
                    if (!result.EndsWith("&"))
                        result += "&";
                    result += "openInWin=_overlay";
                }
                else if (drillItem.openAs.Contains("SameTab"))
                {
                    if (!result.EndsWith("&"))
                        result += "&";
                    result += "openInWin=_self";
                }

                // Parameters that came down to a lone separator are returned as an empty string.
                if (result.Equals("&"))
                    result = "";
                return result;
            }
            else if (drillItem.contentType == Command.DrillItem.ContentType.Link)
            {
                // Resolves the whole link with browserMode and encodeHTML both true. Output
                // placeholders therefore become {%_fN} tokens, not values.
                string result = Library.Filter.PrepareForDrillThroughLink(parentQi, drillItem, baseURL, true, true);

                // Same opening-mode rule as the Query branch. Overlay takes precedence, and
                // "&openInWin=..." is appended unless the link already ends with "&".
                if (drillItem.openAs.Contains("Overlay"))
                {
                    if (!result.EndsWith("&"))
                        result += "&";
                    result += "openInWin=_overlay";
                }
                else if (drillItem.openAs.Contains("SameTab"))
                {
                    if (!result.EndsWith("&"))
                        result += "&";
                    result += "openInWin=_self";
                }
                return result;
            }
            return "";
        }

        /// <summary>
        /// Builds the reserved-name list as bracketed names of every named filter, so filters
        /// "Year" and "Region" give "[Year][Region]". A null query gives "", and duplicate names
        /// appear as often as they occur.
        /// </summary>
        public static string UniqueNamesGetReservedCode(Command.Item queryItem)
        {
            if (queryItem == null) return "";
            string result = "";
            foreach (Command.FilterItem fItem in queryItem.filter.items)
            {
                if (fItem.name.Length > 0)
                    result += "[" + fItem.name + "]";
            }
            return result;
        }
        /// <summary>
        /// Gives each unnamed filter whose behaviour is not None a generated name. Filters that
        /// already have names keep them.
        /// </summary>
        public static void UniqueNamesAutoCreate(Command.Item queryItem)
        {
            if (queryItem == null) return;
            string reserved = Library.Filter.UniqueNamesGetReservedCode(queryItem);
            foreach (Command.FilterItem fItem in queryItem.filter.items)
            {
                if (fItem.name.Length == 0 && fItem.attributes.behaviour != Command.FilterBehaviour.None)
                {
                    // The base for the generated name is the filter's description with the
                    // "_Expression(" prefix removed. CodeCreateUnique gets the reserved list and
                    // the fixed argument 10.
                    string bName = Library.Filter.GetDescription(fItem).Replace("_Expression(", "");
                    fItem.name = galrarix.Library.Strings.CodeCreateUnique(reserved, bName, 10);
                    // Each new name is added to the reserved list right away, so later filters in
                    // the same loop cannot be given the same name.
                    reserved += "[" + fItem.name + "]";
                }
            }
        }
        /// <summary>
        /// Returns true as soon as an unnamed filter with a behaviour other than None passes the
        /// sub-query test. The test passes for filters with no active sub-query, or whose sub-query
        /// is for lookup or restricts lookup values.
        /// </summary>
        public static bool UniqueNamesAutoCreateRequired(Command.Item queryItem)
        {
            if (queryItem == null) return false;
            foreach (Command.FilterItem fItem in queryItem.filter.items)
            {
                // This sub-query condition narrows which filters count, but UniqueNamesAutoCreate
                // itself names unnamed non-None filters regardless of sub-query state.
                if(!fItem.attributes.SubQueryActive() || fItem.attributes.SubQueryIsForLookup() || fItem.attributes.SubQueryIsRestrictsLookupValues())
                {
                    if (fItem.name.Length == 0 && fItem.attributes.behaviour != Command.FilterBehaviour.None)
                        return true;
                }
            }
            return false;
        }
    }
}
