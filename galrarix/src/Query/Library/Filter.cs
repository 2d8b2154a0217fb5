/*
 * Substitutes named references inside query text. `{%name}` output references take values from a
 * row's cells, an output item's tag or a drill-link sub-query row. `{@name}` filter references are
 * marked so that later resolution either acts on them or leaves them alone. It also turns filter
 * items into a pair of from/to strings, and expands default values through a `Resolver`. The
 * output and filter routines each work by repeatedly locating a delimited block with
 * `Strings.FindBlock` and rewriting it in the buffer, with a cap of 100 passes. Unresolved output
 * references set or extend the query item's error status. The `NamedFilterResolver` overloads only
 * fill in defaults before delegating.
 */
using System;
using System.Web;
using System.Text;
using galrarix.Library;
using galrarix.Query.Command;
using galrarix.Query.Command.Objects;
using galrarix.Query.Data;
using galrarix.Query.Status;
using galrarix.Schema.Field;
using galrarix.Schema;

namespace galrarix.Query.Library
{
    public static partial class Filter
    {
        /// <summary>
        /// Expands a default value through the resolver only when it holds `{` or `##`, and
        /// otherwise returns it unchanged. A null argument throws on the `Length` check rather than
        /// returning empty.
        /// </summary>
        public static string DefaltValueResolve(string defaultValue, Resolver resolver)
        {
            if (defaultValue.Length==0)
            {
                return "";
            }

            // `{_f` and `{/` are masked as `~_f` and `~/` before `Parse`, so the resolver does not
            // treat them as references. They are restored afterwards, which means those constructs
            // reach the caller still unresolved.
            if (defaultValue.Contains("{") || defaultValue.Contains("##"))
            {
                defaultValue = defaultValue.Replace("{_f", "~_f");
                defaultValue = defaultValue.Replace("{/", "~/");
                resolver.Parse(ref defaultValue);
                // Whitespace is groomed and trimmed before unmasking, so a value like `"  {X}  "`
                // comes back without the surrounding blanks once `Parse` has expanded it.
                defaultValue = Strings.GroomWhiteSpace(defaultValue, true).Trim();
                defaultValue = defaultValue.Replace("~_f", "{_f");
                defaultValue = defaultValue.Replace("~/", "{/");
            }

            return defaultValue;

        }
        /// <summary>
        /// True only for text that both starts with `{Field.` and ends with `}`. Null and empty
        /// input return false, so callers can pass raw values without checking them first.
        /// </summary>
        public static bool IsFilterFieldComparison(string value)
        {

            if (value == null) { return false; }

            if (value.Length == 0) { return false; }

            if (value.StartsWith("{Field.") && value.EndsWith("}"))
            {
                //"{Field.Invoice_Data_.Reference}"
                return true;
            }

            return false;
            
        }
        /// <summary>
        /// The inner text is taken by dropping the leading `{Field.` and the trailing `}`. The
        /// result is the text after `::` in that inner part, read up to 1000 characters, and `"??"`
        /// when there is no `::`. For `{Field.A.B::Design}` the return is `Design`.
        /// </summary>
        public static string FilterFieldComparisonGetCodePath(string value)
        {
            //"{Field.Invoice_Data_.Reference}"

            string buffer = Strings.MidZ(value, "{Field.".Length,value.Length- "{Field.".Length-1);

            //Legacy Objects Sliced: "{Field.FormDef__System_Control_Box_tableColumnSorter1.WindowWidth:Design}"
            string objectTag = "";
            if(buffer.Contains("::"))
            {
                int pos2 = buffer.IndexOf("::");
                objectTag = Strings.MidZ(buffer, pos2 + 2, 1000);
                //Remove DesignMode ext
                buffer = buffer.Replace("::" + objectTag, "");
                return objectTag;
            }
            
            // Any value without `::`, including the plain `{Field.Invoice_Data_.Reference}` form,
            // ends here with the literal `"??"`.
            return "??";

        }


        /// <summary>
        /// Replaces empty or zero values with marker text chosen by the output item's data type,
        /// for use in drill-through. Null and types outside string, number and date pass through
        /// untouched. The `nulls` attribute decides whether a marker is used at all, except for
        /// strings, which always get one.
        /// </summary>
        public static string NamedOutputResolverDrillThroughGroomValue(OutputItem oi, string value)
        {

            if (value == null)
            {
                return value;
            }

            CalDataType dataType = Output.GetDataType(oi);
            if (dataType == CalDataType.None)
            { 
                return value;
            }
        
            if (dataType == CalDataType.String)
            {
                // Strings differ from the other types: an empty string always becomes a marker,
                // `<null_or_blank>` when nulls are off and `<blank>` when they are on.
                if (value.Length == 0)
                {
                    if (oi.attributes.nulls == false)
                    {
                        value = "<null_or_blank>";
                    }
                    else
                    {
                        value = "<blank>";
                    }
                }
                return value;
            }
        
            // For numeric types, both `"0"` and `""` count as the empty case, but they are tagged
            // only when nulls are off. With nulls on, `"0"` is returned as is.
            if (dataType == CalDataType.Decimal || dataType == CalDataType.Integer || dataType ==CalDataType.Integer || dataType == CalDataType.Integer)
            {
                if ((value.Equals("0") || value.Length == 0))
                {
                    if (oi.attributes.nulls == false)
                    {
                        value = "<null_or_zero>";
                    }
                }
                return value;
            }

            // Dates use the same `"0"`/empty test as numbers, with the marker `<null>`.
            if(dataType == CalDataType.Date || dataType == CalDataType.DateTime || dataType == CalDataType.Date)
            {
                if (value.Equals("0")|| value.Length == 0)
                {
                    if (oi.attributes.nulls == false)
                    {
                        value = "<null>";
                    }
                }
                return value;
            }

            return value;
        }
        /// <summary>
        /// Convenience overload with no dynamic column suffix, so only exact output-item names
        /// match.
        /// </summary>
        public static bool NamedOutputResolver(galrarix.Query.Command.Item queryItem, ref string buffer, RowItem rowItem, bool useDefaultValuesMode, bool drillThroughMode)
        {
            return NamedOutputResolver(queryItem, ref buffer, rowItem, useDefaultValuesMode, drillThroughMode, "");
        }
        /// <summary>
        /// Returns false as soon as one `{%...}` reference cannot be matched, and leaves `buffer`
        /// partly rewritten at that point. Any text after `=` inside the braces is a default value.
        /// `dynamicColSuffix` lets `{%X}` match an output item named X plus that suffix as well as
        /// plain X.
        /// </summary>
        public static bool NamedOutputResolver(galrarix.Query.Command.Item queryItem,ref string buffer,RowItem rowItem,bool useDefaultValuesMode, bool drillThroughMode,string dynamicColSuffix)
        {

            //Catch Out of Row Scope Calcs: "$_dataSet_count({%Total_LineChart --[0-6]}).toString()",//Count Total 7 day period.
            //Init Example: Adding Cells("Total_LineChart --[0-6]") 
            //modLevel{Lvl0,-1,None}{Val_LineChart}<br/>{$a=($_dataSet_count({%Total_LineChart --[0-6]})*2).toString(); paste($repeat('x ',$a))}

            //Resolver for OutPut References.
            //Example{%LineItem.Type}.
            //Example With Default Values.
            //Example {%$ROW.SYSTEM.SEARCH_DEAL_MAP.FORMAT}|$ROW.SYSTEM.SEARCH_DEAL_MAP.FORMAT


            if (buffer.Contains("{%") == false)
            {
                // Without any `{%` the buffer is left untouched and counts as fully resolved.
                return true;
            }
            string namedBlock;
            string block;

            // Each pass handles one block. Every successful branch replaces `namedBlock` in
            // `buffer`, so `FindBlock` moves on to the next block. The 100-pass limit bounds the
            // loop if a replacement leaves its own block in place.
            for (int i = 0; i < 100; i++)
            {
                //Break up multiple references in one buffer string.
                if (Strings.FindBlock("{%", "}", ref buffer, out namedBlock, out block) == false)
                {
                    break;
                }

                string value;
                if (block.Contains("="))
                {
                    // The default is split off only when `=` is past the first character. For
                    // `Total=5`, the value is `5` and the block becomes `Total`. In default-values
                    // mode the whole block is replaced by `5` without any lookup.
                    int pos3 = block.IndexOf("=");
                    if (pos3 > 0)
                    {
                        value = Strings.MidZ(block, pos3 + 1, 10000);
                        block = Strings.MidZ(block, 0, pos3);
                        if (useDefaultValuesMode)
                        {
                            buffer = buffer.Replace(namedBlock, value);
                            continue;
                        }
                    }
                }

                if (rowItem == null)
                {
                    // With no row, the value comes from the output item's tag. The search runs
                    // from the last item to the first, so when names repeat, the later item wins.
                    bool blockFound = false;
                    //Used in default values.
                    
                    for (int j = queryItem.output.items.Count-1; j >=0 ; j--)
                    {
                        galrarix.Query.Command.OutputItem oi = queryItem.output.items[j];
                        //Fixed to reflect Output Function Lookup Cells.
                        if (oi.name.Equals(block + dynamicColSuffix) || oi.name.Equals(block))
                        {

                            //We don't have our tables generated use the tag.

                            value = galrarix.Library.Strings.FormatObject(oi.tag);
                            //Replacement mode: simple fetch for (SeriesRecordCount)

                            //Inside iif() and an expression.
                            if (buffer.Contains("_Expression(") && buffer.Contains("\"" + namedBlock + "\""))
                            {
                                //surrounded by quotes inside a function require Chquotes.
                                buffer = buffer.Replace(namedBlock, value.Replace("\"", "{Qt}+ChQuote+{Qt}").Replace("{Qt}", "\""));
                            }
                            else
                            {
                                buffer = buffer.Replace(namedBlock, value);
                            }

                            // The drill-through grooming is applied to the whole buffer after
                            // substitution. The result is therefore a marker only when the entire
                            // buffer ends up empty or `"0"`.
                            if (drillThroughMode)
                            {
                                buffer = NamedOutputResolverDrillThroughGroomValue(oi, buffer);
                            }

                            blockFound = true;
                            break;
                        }
                    }

                    // An unknown reference turns an OK status into an error tagged with the table
                    // code. If the status is already an error, the message is appended only when
                    // it is not already present, so repeated passes do not duplicate it.
                    if (blockFound == false)
                    {
                        block = "Named Output Reference can not be found '" + namedBlock + "'" + "\r\n";
                        if (queryItem.status.category == Status.Category.OK)
                        {
                            queryItem.status = new galrarix.Query.Status.Item(Status.Category.Error, "", block,"Table "+ queryItem.tableCode);
                        }
                        else
                        {
                            if (queryItem.status.message.Contains(block) == false)
                            {
                                queryItem.status.message += "\r\n" + "\r\n" + block;
                            }
                           
                        }
                        return false;
                    }
                }
                else
                {
                    //Used for rows and cells.
                    //Can be featured in a calc on lookup.
                    //{%IOIClient_Name_Lookup}
                    int pos4 = -1;
                    bool blockFound = false;

                    // `pos4` is the index of the matched output item, and it is used directly as
                    // the index into `rowItem.cell`. The row's cells must therefore line up
                    // one-to-one with `queryItem.output.items`.
                    for (int j = queryItem.output.items.Count-1; j >=0 ; j--)
                    {
                        pos4 = j;
                        galrarix.Query.Command.OutputItem oi = queryItem.output.items[j];
                        //Fixed to reflect Output Function Lookup Cells.
                        if (oi.name.Equals(block + dynamicColSuffix) || oi.name.Equals(block))
                        {

                            if (rowItem == null)
                            {
                                //Serach mode no value to replace.
                                buffer = buffer.Replace(namedBlock, "");
                            }
                            else
                            {
                                // When the reference sits in double quotes inside an
                                // `_Expression(` call, each quote in the value is split out of the
                                // literal. For a value `a"b`, the first `Replace` gives
                                // `a{Qt}+ChQuote+{Qt}b` and the second gives `a"+ChQuote+"b`.
                                if (buffer.Contains("_Expression(") && buffer.Contains("\"" + namedBlock + "\""))
                                {
                                    //surrounded by quotes inside a function require Chquotes.
                                    //surrounded by quotes inside a function require Chquotes.
                                    buffer = buffer.Replace(namedBlock, galrarix.Library.Strings.FormatObject(rowItem.cell[pos4].value).Replace("\"", "{Qt}+ChQuote+{Qt}").Replace("{Qt}", "\""));
                                }
                                else
                                {
                                    //Don't need Chquotes propagated surrounded by quotes inside a function main expression.
                                    buffer = buffer.Replace(namedBlock, galrarix.Library.Strings.FormatObject(rowItem.cell[pos4].value));
                                }
                            }

                            blockFound = true;
                            break;
                        }
                    }

                    //Enhanced.
                    //Some output lookups may not have dataSet to its parent report.
                    //{%Frequency}
                    //{%Frequency.ExternalId} {%Frequency.Id}

                    //Each DR Dimensions will have a dataset link to Frequency


                    if (blockFound == false && namedBlock.Contains(".") && queryItem.details != null)
                    {

                        //Extended lookup to include dataset.output
                        galrarix.Query.Command.Objects.MainDetails mainDetails = queryItem.details as galrarix.Query.Command.Objects.MainDetails;

                        // Dotted references not found among direct outputs are looked up in the
                        // current row of a drill-link sub-query. This needs `details` to be a
                        // `MainDetails` with at least one current-row sub-query.
                        if (mainDetails.subQueries != null && mainDetails.subQueries.CurrentRowSubQuery.Count > 0)
                        {

                            // Any exception here, such as an index past the current-row
                            // sub-queries or cells, is swallowed. `blockFound` then stays false
                            // and the reference is reported as not found below.
                            try
                            {

                                // `i2` counts only `DrillLink` outputs and indexes
                                // `CurrentRowSubQuery`. `i3` counts the linked sub-query's outputs
                                // and indexes that row's cells.
                                int i2 = -1;
                                int i3 = -1;
                                string lookupBlock = namedBlock.Replace("{%", "").Replace("}", "");

                                foreach (var oi2 in queryItem.output.items)
                                {
                                    if (oi2.function == OutputFunction.DrillLink)
                                    {
                                        i2++;
                                        //Check block. "Dimensions.Id".

                                        if (lookupBlock.StartsWith(oi2.name + "."))
                                        {
                                            foreach (var oi3 in oi2.attributes.subQuery.queryItem.output.items)
                                            {

                                                i3++;
                                                //Check block. "Dimensions.Id".
                                                if (lookupBlock.Equals(oi2.name + "." + oi3.name))
                                                {
                                                    // For `{%Frequency.Id}`, where Frequency is the
                                                    // second drill link and Id is the third sub-query
                                                    // output, `i2` is 1 and `i3` is 2. The value is then
                                                    // read from `CurrentRowSubQuery[1].cell[2]`.
                                                    value = galrarix.Library.Strings.FormatObject(mainDetails.subQueries.CurrentRowSubQuery[i2].cell[i3].value);

                                                    buffer = buffer.Replace(namedBlock, value);

                                                    blockFound = true;
                                                    break;
                                                }
                                            }
                                            // Only the first drill link whose name prefixes the
                                            // reference is searched. A later link with the same
                                            // prefix is never tried.
                                            break;
                                        }

                                    }

                                }
                            }
                            catch
                            {

                            }
                        }
                        
                    }

                    if (blockFound == false)
                    {
                        block = "Named Output Reference can not be found '" + namedBlock + "'" + "\r\n";
                        if (queryItem.status.category == Status.Category.OK)
                        {
                            queryItem.status = new galrarix.Query.Status.Item(Status.Category.Error, "", block,"Table "+ queryItem.tableCode);
                        }
                        else
                        {
                            if (queryItem.status.message.Contains(block) == false)
                            {
                                queryItem.status.message += "\r\n" + "\r\n" + block;
                            }
                           
                        }
                        return false;
                    }

                }
            }

            // Reached when no `{%` block remains or the pass limit runs out. Either way, every
            // block handled so far was resolved.
            return true;
        }




        /// <summary>
        /// Fills `value1`/`value2` with the filter's from/to pair. With no items, both `ref` values
        /// keep whatever the caller passed in. For every operator except `NotIn`, the first item
        /// decides the result and most cases return at once.
        /// </summary>
        public static void NamedFilterResolverFromToLogic(FilterItem fi, QueryMode queryMode, ref string value1,ref string value2)
        {
            
            // Despite its name, this flag is true for every operator except `NotIn`. `NotIn` skips
            // all the operator handling and just takes the first item as `value1` and the last
            // item as `value2`.
            bool excludeFilters = true;

            if (fi.op == FilterOperator.NotIn)
            {
                excludeFilters = false;
            }


            // `SingleValuesOnly` makes a non-empty `Greater` or `LessEqual` collapse to the same
            // value on both sides instead of an operator and a value.
            bool singleValuesOnly = SingleValuesOnly(fi, queryMode);

            for (int i = 0; i < fi.items.Count; i++)
            {
                if (excludeFilters)
                {
                    if (i == 0)
                    {
                        if (fi.op == FilterOperator.All)
                        {
                            value1 = "<ALL>";
                            value2 = "";
                            return;
                        }

                        if (fi.op == FilterOperator.Equal)
                        {
                            value1 = GetFilterValue(fi, i, false);
                            value2 = GetFilterValue(fi, i, false);
                            return;
                        }
                        // `Greater` yields `>=` as `value1`. When the first item is empty, this
                        // case and `LessEqual` fall through to the generic operator-code branch
                        // below.
                        if (fi.op == FilterOperator.Greater)
                        {


                            //New 20112021.
                            if (GetFilterValue(fi, i, false).Length > 0)
                            {

                                //Eval to same value.
                                if (singleValuesOnly)
                                {
                                    value1 = GetFilterValue(fi, i, false);
                                    value2 = value1;
                                    return;
                                }

                                value1 = ">=";
                                value2 = GetFilterValue(fi, i, false);
                                return;
                            }


                        }
                        if (fi.op == FilterOperator.LessEqual)
                        {
                            //New 20112021.
                            if (GetFilterValue(fi, i, false).Length > 0)
                            {

                                //Eval to same value.
                                if (singleValuesOnly)
                                {
                                    value1 = GetFilterValue(fi, i, false);
                                    value2 = value1;
                                    return;
                                }

                                value1 = "<=";
                                value2 = GetFilterValue(fi, i, false);
                                return;
                            }


                        }
                        // All items are joined with `|`. When no item contains a comma, the pipes
                        // become commas. Items 10 and 20 give `10,20`, while items `a,b` and `c`
                        // keep `a,b|c` so the embedded comma stays distinguishable.
                        if (fi.op == FilterOperator.Between || fi.op == FilterOperator.NotBetween)
                        {

                            //When doesn't Between. - it does as default for from to logic.
                            value1 = GetOperatorCode(fi.op);


                            //Bufffer //Pretty Print!
                            int b = fi.items.Count * 15;
                            // Capacity is only a size hint: 15 characters per item, 100 when there
                            // are one or no items, and at most 300000.
                            if (b <= 15)
                            {
                                b = 100;
                            }
                            if (b > 300000)
                            {
                                b = 300000;
                            }
                            StringBuilder buffer = new StringBuilder(b);


                            for (int j = 0; j < fi.items.Count; j++)
                            {
                                #region ColumnWiseLogic
                                if (buffer.Length > 0)
                                {
                                    buffer.Append("|");
                                }
                                buffer.Append(GetFilterValue(fi, j, false));
                                #endregion
                            }

                            if (buffer.ToString().Contains(",") == false)
                            {
                                value2 = buffer.ToString().Replace("|", ",");
                            }
                            else
                            {
                                value2 = buffer.ToString();
                            }

                            return;
                        }
                    }

                    // This is the generic path for other operators or empty `Greater`/`LessEqual`
                    // values. `value1` gets the operator code, and each later item overwrites
                    // `value2`, so the last item's value remains.
                    if (i == 0)
                    {
                        value1 = GetOperatorCode(fi.op);
                        value2 = GetFilterValue(fi, i, false);
                    }
                    else
                    {

                        value2 = GetFilterValue(fi, i, false);
                    }
                }
                else
                {
                    if (i == 0)
                    {
                        value1 = GetFilterValue(fi, i, false);
                    }
                    else
                    {
                        value2 = GetFilterValue(fi, i, false);
                    }
                }
            }
        }


        public static string NamedFilterDelayResolveHiddenReferences(galrarix.Query.Command.Item queryItem,galrarix.Query.Command.FilterItem filterItem, string filterValue)
        {

            //Replicate Changes for grid (ExecuteNameString): here and IsDiff.

            //Quick Earily Check.
            if (filterValue.Contains("{@") == false)
            {
                return filterValue;
            }

            string namedBlock;
            string block;

            // Every block found is rewritten to `[^@` or `[#@`, so `FindBlock` no longer sees it.
            // This is what lets each pass reach the next reference. At the end, `[#@` is turned
            // back into `{@`, while `[^@` stays in the returned text.
            for (int i = 0; i < 100; i++)
            {
                //Break up multiple references in one filterValue string.
                //Only process {@} references for now... understand conflicts between W and F reference code etc later.
                
                if (filterValue.Contains("{@") == false||Strings.FindBlock("{@", "}", ref filterValue, out namedBlock, out block) == false)
                {
                    break;
                }

                //Filter Field Early Catch: {@Dummy}
                FilterItem isFilterFieldItem = null;

                int edgeIndex = 0;
                // A leading `@` on the block is dropped before the name is compared.
                if (block.StartsWith("@"))
                {
                    block = Strings.MidZ(block, 1, block.Length);
                }

                int index2 = -1;
                // Names match case-insensitively, and a filter with no items never matches.
                foreach (FilterItem fi in queryItem.filter.items)
                {
                    index2 = index2 + 1;
                    if (fi.name.Equals(block, StringComparison.OrdinalIgnoreCase) && fi.items.Count > 0)
                    {
                        isFilterFieldItem = fi;
                        break;
                    }
                }


                if (isFilterFieldItem == null && galrarix.Library.Data.IsNumeric(Strings.Right(block, 1)))
                {
                    edgeIndex = galrarix.Library.Data.ValInt(Strings.Right(block, 1));

                    if (edgeIndex > 0)
                    {
                        //Deal with 0x1 on -1
                        edgeIndex = edgeIndex - 1;
                        //Null Trim Numeric "{@1}"
                        string s2 = Strings.MidZ(block, 0, block.Length - 1);

                        foreach (FilterItem fi in queryItem.filter.items)
                        {
                            if (fi.name.Equals(s2, StringComparison.OrdinalIgnoreCase) && fi.items.Count > 0)
                            {
                                isFilterFieldItem = fi;
                                break;
                            }
                        }
                    }
                }

                // An unknown name gets the `[^@` marker and so survives unresolved.
                if (isFilterFieldItem == null)
                {
                    //Not a formResolution - need to tag to leave the block alone.
                    filterValue = filterValue.Replace(namedBlock, namedBlock.Replace("{@", "[^@"));
                }
                else
                {
                    //Resolvable at the Database Level.
                    //Hidden - can't use.
                    if (isFilterFieldItem.attributes.behaviour == Command.FilterBehaviour.Hide)
                    {
                        // Hidden filters are marked `[#@`, so they return as `{@` references.
                        filterValue = filterValue.Replace(namedBlock, namedBlock.Replace("{@", "[#@"));
                    }
                    else
                    {
                        //Further Layer may not be resolveable using source.Resolver.Parse
                        //e.g. subquery field.codePath and code path may not exist and caused error with delay unresolved contructs are following.
                        if (isFilterFieldItem.attributes.SubQueryActive() && isFilterFieldItem.attributes.SubQueryIsForLookup() == false)
                        {

                            // A non-lookup sub-query whose serialized form still holds `{@` cannot
                            // be resolved at this level and is blocked. Otherwise the reference is
                            // restored for resolution.
                            if (isFilterFieldItem.attributes.subQuery.queryItem.SerializeStringWrite().Contains("{@"))
                            {
                                //Non-resolvable at parent table.
                                filterValue = filterValue.Replace(namedBlock, namedBlock.Replace("{@", "[^@"));
                            }
                            else
                            {
                                //Resolvable try.
                                filterValue = filterValue.Replace(namedBlock, namedBlock.Replace("{@", "[#@"));
                            }
                        }
                        else
                        {
                            //Not a subquery - Default to system code protection.
                            filterValue = filterValue.Replace(namedBlock, namedBlock.Replace("{@", "[^@"));
                        }
                    }

                    
                }
            }

            //Restore different formbased resolution.
            return filterValue.Replace("[#@", "{@");
        }

        /// <summary>
        /// Uses a `_dummy` filter item with operator `All`, local formatting, quote protection,
        /// unresolved-error reporting and index -1, and passes `isExpression` through.
        /// </summary>
        public static bool NamedFilterResolver(galrarix.Query.Command.Item queryItem, ref string filterValue, bool useResolvedValues, bool isExpression)
        {
            galrarix.Query.Command.FilterItem criteria = new galrarix.Query.Command.FilterItem("_dummy", galrarix.Query.Command.FilterOperator.All);
            return NamedFilterResolver(queryItem, criteria, ref filterValue, useResolvedValues, true, true, true, -1, isExpression);
        }

        /// <summary>
        /// Same dummy filter item, with caller-chosen formatting and quote protection. Not an
        /// expression.
        /// </summary>
        public static bool NamedFilterResolver(galrarix.Query.Command.Item queryItem, ref string filterValue, bool useResolvedValues, bool useLocalFormating, bool quoteProtect)
        {
            galrarix.Query.Command.FilterItem criteria = new galrarix.Query.Command.FilterItem("_dummy", galrarix.Query.Command.FilterOperator.All);
            return NamedFilterResolver(queryItem, criteria, ref filterValue, useResolvedValues, useLocalFormating, quoteProtect, true, -1, false);
        }


        /// <summary>
        /// Resolves with resolved values but without local formatting or quote protection.
        /// </summary>
        public static bool NamedFilterResolver(galrarix.Query.Command.Item queryItem, galrarix.Query.Command.FilterItem filterItem, ref string filterValue)
        {
            return NamedFilterResolver(queryItem, filterItem, ref filterValue, true, false, false);
        }

        /// <summary>
        /// Keeps unresolved-error reporting on, index -1, not an expression.
        /// </summary>
        public static bool NamedFilterResolver(galrarix.Query.Command.Item queryItem, galrarix.Query.Command.FilterItem filterItem, ref string filterValue, bool useResolvedValues, bool useLocalFormating, bool quoteProtect)
        {
            return NamedFilterResolver(queryItem, filterItem, ref filterValue, useResolvedValues, useLocalFormating, quoteProtect, true, -1, false);
        }

        public static bool NamedFilterResolver(galrarix.Query.Command.Item queryItem, galrarix.Query.Command.FilterItem filterItem, ref string filterValue, bool useResolvedValues, bool useLocalFormating, bool quoteProtect, bool showUnresolvedErrors)
        {
            return NamedFilterResolver(queryItem, filterItem, ref filterValue, useResolvedValues, useLocalFormating, quoteProtect, showUnresolvedErrors, -1, false);
        }
        /// <summary>
        /// `reffilterValueIndex` is passed through unchanged, and `isExpression` is false.
        /// </summary>
        public static bool NamedFilterResolver(galrarix.Query.Command.Item queryItem, galrarix.Query.Command.FilterItem filterItem, ref string filterValue, bool useResolvedValues, bool useLocalFormating, bool quoteProtect, bool showUnresolvedErrors, int reffilterValueIndex)
        {

            return NamedFilterResolver(queryItem, filterItem, ref filterValue, useResolvedValues, useLocalFormating, quoteProtect, showUnresolvedErrors, reffilterValueIndex, false);
        }
        /// <summary>
        /// Starts a fresh depth counter at 0 on each call, so nested resolutions started here do
        /// not share a count with the caller.
        /// </summary>
        public static bool NamedFilterResolver(galrarix.Query.Command.Item queryItem, galrarix.Query.Command.FilterItem filterItem, ref string filterValue, bool useResolvedValues, bool useLocalFormating, bool quoteProtect, bool showUnresolvedErrors, int reffilterValueIndex, bool isExpression)
        {
            int depthProtection = 0;
            return NamedFilterResolver(queryItem, filterItem, ref filterValue, useResolvedValues, useLocalFormating, quoteProtect, showUnresolvedErrors, reffilterValueIndex, isExpression,ref depthProtection);
        }
        /// <summary>
        /// Takes the depth counter by `ref`, so a caller resolving nested values can share one
        /// counter across calls. It builds the same `_dummy`/`All` filter item as the other
        /// shortcuts.
        /// </summary>
        public static bool NamedFilterResolverWithDepth(galrarix.Query.Command.Item queryItem, ref string filterValue, bool useResolvedValues, bool useLocalFormating, bool quoteProtect, ref int depthProtection)
        {
            galrarix.Query.Command.FilterItem criteria = new galrarix.Query.Command.FilterItem("_dummy", FilterOperator.All);
            return NamedFilterResolver(queryItem, criteria, ref filterValue, useResolvedValues, useLocalFormating, quoteProtect, true, -1, false, ref depthProtection);
        }
    }
}
