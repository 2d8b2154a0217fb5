/*
 * Resolves named filter references of the form {@name}, {@name2} and {@@name} inside a filter
 * value string, by looking up the filters of the same query and putting their values, operator
 * codes or value lists in place. Each reference is found, matched by name against
 * queryItem.filter.items, checked for index bounds and self-reference, and then handled by one
 * branch out of many. The branch depends on the referenced filter's operator, on whether
 * unresolved values are in use, and on the shape of the calling filterItem. Substitution goes
 * through ReplaceFilterValRef, which receives the same depthProtection counter by reference that
 * is checked on entry here. Failures are written to queryItem.status and reported through a false
 * return, and some branches also write operator codes back into the referenced filter items.
 */
using System;
using System.Text;

using galrarix.Library;
using galrarix.Query.Command;

namespace galrarix.Query.Library
{
    using Data = global::galrarix.Library.Data;
    public static partial class Filter
    {
        /// <summary>
        /// Returns true when filterValue held no reference or every reference found was handled.
        /// Returns false when a reference cannot be found, is out of range, would recurse, or the
        /// depth limit is hit. filterValue is rewritten in place; on several branches it is
        /// replaced as a whole by an operator code or a value list, so any text around the
        /// reference is lost. The referenced filter items may change too, because an empty
        /// unresolvedValue can be filled with the operator code.
        /// </summary>
        public static bool NamedFilterResolver(Item queryItem, FilterItem filterItem, ref string filterValue, bool useResolvedValues, bool useLocalFormating, bool quoteProtect, bool showUnresolvedErrors, int reffilterValueIndex, bool isExpression, ref int depthProtection)
        {

            // The cheap check sits before the depth counter is touched, so a plain value returns
            // at once and leaves depthProtection unchanged.
            if (!filterValue.Contains("{@")) { return true; }
            // A call arriving with depthProtection above 20 reports failure without changing
            // filterValue. This return happens before the try, so the finally block does not
            // decrement a counter that was never raised.
            if (depthProtection > 20) { return false; }
            // Counts this call as one nesting level; the finally block undoes it on every exit
            // from the try, including early returns and exceptions.
            depthProtection++;

            try
            {
                string reference;
                string cref;
                string message;

                // Set when a reference has no matching filter and errors are hidden; it forces a
                // false return after the loop so the caller knows resolution was only partial.
                bool firstPass = false;
                // Set when a reference is parked as "[#@" text; after the loop those markers are
                // turned back into "{@" so the reference survives in the result.
                bool withinSubQuerySql = false;
                // Set by a "{@@name}" reference and cleared again at the start of each
                // reference.
                bool withinCurrentSubQueryNameFilter = false;
                // Zero-based position of the matched filter in queryItem.filter.items, counting
                // filters passed over for having no values. It is used only for the
                // "[@FilterColumn=N]" replacement; a match on the third filter gives 2.
                int FilterNameIndex;

                // Starts equal to useResolvedValues and is reset for each reference. The operator
                // handling below may force it either way before it selects the unresolved or the
                // resolved branch.
                bool xrefUnresolvedValues = useResolvedValues;

                // The filter matched for the current reference; it stays null when neither name
                // search finds one.
                FilterItem xrefItem = null;

                // At most 100 references are handled per call. Each handled reference must leave
                // filterValue without that "{@" text, by substitution or by renaming it to a "[!@"
                // or "[#@" marker; otherwise FindBlock would return the same block on the next
                // pass.
                for (int i = 0; i < 100; i++)
                {
                    // reference is the block as it stands in filterValue and is the text that gets
                    // replaced, while cref is the text matched against filter names. The loop ends
                    // when no "{@" is left or FindBlock reports no block.
                    if (!filterValue.Contains("{@") || !Strings.FindBlock("{@", "}", ref filterValue, out reference, out cref)) break;
                    xrefItem = null;
                    // All per-reference state is reset here, so a forced setting from one
                    // reference cannot leak into the next one.
                    withinCurrentSubQueryNameFilter = false;
                    xrefUnresolvedValues = useResolvedValues;
                    int valueIndex = 0;
                    // A doubled "@" marks a reference to a filter of the current sub query. The
                    // extra "@" is dropped so the bare name can be matched, and the flag later
                    // sends the reference to the column-position replacement.
                    if (cref.StartsWith("@"))
                    {
                        cref = cref.MidZ(1, cref.Length);
                        withinCurrentSubQueryNameFilter = true;
                    }

                    FilterNameIndex = -1;
                    foreach (FilterItem item in queryItem.filter.items)
                    {
                        FilterNameIndex++;
                        // Only the first filter with this name that has at least one value is
                        // used. Names compare case-insensitively, so "Region" and "REGION" find
                        // the same filter.
                        if (item.name.Equals(cref, StringComparison.OrdinalIgnoreCase) && item.items.Count > 0)
                        {
                            xrefItem = item;
                            // A system field lookup whose first unresolved value is itself still a
                            // reference cannot be resolved yet. The method returns true at once
                            // and leaves this reference, and anything after it, in filterValue.
                            if (item.codePath.StartsWith("/__sysFldLookup") && item.items[0].unresolvedValue != null && item.items[0].unresolvedValue.Contains("{@"))
                            {
                                return true; //this is not resolvable as a null value name filter - will display list of possible values
                            }
                            break; //filter the first one found
                        }
                    }


                    if (xrefItem == null)
                    {
                        // With no exact name match, a trailing digit is read as a 1-based value
                        // position of a shorter filter name. For example, "{@Amount2}" with no
                        // filter called Amount2 gives valueIndex 1 and looks up Amount. A trailing
                        // 0 leaves valueIndex at 0, and no second lookup happens.
                        if (cref.Right(1).IsNumeric())
                        {
                            valueIndex = cref.Right(1).ValInt();
                            if (valueIndex > 0)
                            {
                                // Turns the 1-based digit into a 0-based index into the filter's
                                // values.
                                valueIndex -= 1;
                                String crefTest = cref.MidZ(0, cref.Length - 1);
                                FilterNameIndex = -1;
                                // This second search matches the name without its digit and does
                                // not repeat the system field lookup check made by the first
                                // search.
                                foreach (FilterItem item in queryItem.filter.items)
                                {
                                    FilterNameIndex++;

                                    if (item.name.Equals(crefTest, StringComparison.OrdinalIgnoreCase) && item.items.Count > 0)
                                    {
                                        xrefItem = item;
                                        break;
                                    }
                                }
                            }
                        }
                    }

                    // Still unmatched: either fail with a status message, or, when errors are
                    // hidden, set the reference aside and go on with the rest.
                    if (xrefItem == null)
                    {
                        if (showUnresolvedErrors)
                        {                         
                           
                            string filterCodePath = "";
                            if (filterItem != null)
                            {
                                filterCodePath = filterItem.codePath;
                            }

                            // The message quotes the whole reference block as written, so the same
                            // missing name produces the same text each time.
                            message = "Named Filter Reference can not be found '" + reference + "'\r\n";
                            // A query still marked OK gets a new error status naming the calling
                            // filter's code path. A status already in another category only gets
                            // this message appended, and only if the message is not already there,
                            // so repeated calls do not stack it.
                            if (queryItem.status.category == Status.Category.OK)
                            {
                                queryItem.status = new Status.Item(Status.Category.Error, filterCodePath, message, "Filter Field '" + filterCodePath + "' on Table " + queryItem.tableCode);
                            }
                            else
                            {                            
                                if (!queryItem.status.message.Contains(message))
                                {
                                    queryItem.status.message += "\r\n\r\n" + message;
                                }
                            }

                            return false;
                        }

                        // Resolution goes on for the other references, but the call will still
                        // return false at the end.
                        firstPass = true;

                        // Renaming "{@" to "[!@" keeps FindBlock from finding this reference
                        // again. The marker is turned back into "{@" after the loop, so the caller
                        // gets the original text back.
                        filterValue = filterValue.Replace(reference, reference.Replace("{@", "[!@"));
                    }
                    else
                    {

                        // A single-valued filter with no unresolved value and an operator other
                        // than All, Equal or None gets its operator code written into that value's
                        // unresolvedValue. This changes the shared filter item for later calls
                        // too. The unresolved branch is then forced so that the operator can be
                        // carried into the result.
                        if (valueIndex == 0 && xrefItem.items.Count == 1 && xrefItem.items[0].unresolvedValue == null && xrefItem.op != FilterOperator.All && xrefItem.op != FilterOperator.Equal && xrefItem.op != FilterOperator.Equal && xrefItem.op != FilterOperator.None)
                        {
                            //copy the unresolved value to the the unresolved xref value
                            xrefItem.items[0].unresolvedValue = GetOperatorCode(xrefItem.op);
                            xrefUnresolvedValues = true; //force with unresolved values - handles correctly = < > operations on filters
                        }

                        // The requested position lies past the last value of the referenced
                        // filter.
                        if (valueIndex > xrefItem.items.Count - 1)
                        {
                            string filterCodePath = "";
                            if (filterItem != null)
                            {
                                filterCodePath = filterItem.codePath;
                            }

                            // A "{@name2}" reference to a single-valued filter falls back to that
                            // filter's only value. The operator comes from the stored unresolved
                            // text if there is one; otherwise the filter's own operator is written
                            // there as a code.
                            if (valueIndex == 1 && xrefItem.items.Count == 1)
                            {
                                //invalid index - change to First item and handle different
                                valueIndex = 0;

                                FilterOperator xrefOp = xrefItem.op;
                                if (xrefItem.items[0].unresolvedValue != null)
                                {
                                    xrefOp = GetOperator(xrefItem.items[0].unresolvedValue);
                                }
                                else
                                {
                                    xrefItem.items[0].unresolvedValue = GetOperatorCode(xrefOp);
                                }

                                // Any operator other than All and Equal switches to resolved
                                // values, so the position reads the plain stored value.
                                if (xrefOp != FilterOperator.All && xrefOp != FilterOperator.Equal)
                                {
                                    xrefUnresolvedValues = false; //force with resolved values - handles correctly = < > operations on filters
                                }
                            }
                            else
                            {
                                // Any other out-of-range position is an error, for example
                                // "{@name3}" on a two-valued filter, where valueIndex 2 exceeds
                                // the last index 1.
                                message = "Named Filter Reference '" + reference + "' index position is out of bounds\r\n";

                                if (queryItem.status.category == Status.Category.OK)
                                {
                                    queryItem.status = new Status.Item(Status.Category.Error, filterCodePath, message, "Filter Field '" + filterCodePath + "' on Table " + queryItem.tableCode);
                                }
                                else
                                {
                                    if (!queryItem.status.message.Contains(message))
                                    {
                                        queryItem.status.message += "\r\n\r\n" + message;
                                    }
                                }

                                return false;
                            }
                        }


                        // A referenced value that contains this same reference text, compared
                        // without case, would expand into itself. It is reported as recursion, and
                        // the call stops with false.
                        if (xrefItem.items[valueIndex].value.ToLower().Contains(reference.ToLower()))
                        {
                            string filterCodePath = "";
                            if (filterItem != null)
                            {
                                filterCodePath = filterItem.codePath;
                            }

                            message = "Named Filter Reference would cause recursion '" + reference + "'\r\n";

                            if (queryItem.status.category == Status.Category.OK)
                            {
                                queryItem.status = new Status.Item(Status.Category.Error, filterCodePath, message, "Filter Field '" + filterCodePath + "' on Table " + queryItem.tableCode);
                            }
                            else
                            {
                                if (!queryItem.status.message.Contains(message))
                                {
                                    queryItem.status.message += "\r\n\r\n" + message;
                                }
                            }

                            return false;
                        }


                        // Unresolved branch. When stored unresolved text is present, the cases
                        // below choose between an operator code, a single value and a value list.
                        // When it is absent, a shorter chain works on the resolved values. Both
                        // paths end in the optional local date formatting.
                        if (xrefUnresolvedValues)
                        {
                            // An empty string counts the same as null here and sends the reference
                            // to the resolved-value chain further down.
                            if (!String.IsNullOrEmpty(xrefItem.items[valueIndex].unresolvedValue))
                            {

                                // opvalueIndex is the operator read from the stored unresolved
                                // text, and opvalueIndex0 is the operator read from the resolved
                                // value. Several cases below need the first to differ from Equal
                                // while the second reads as Equal.
                                var opvalueIndex = GetOperator(xrefItem.items[valueIndex].unresolvedValue);
                                var opvalueIndex0 = GetOperator(xrefItem.items[valueIndex].value);

                                // With no calling filter item and reffilterValueIndex -1, a
                                // reference ending in "2" to a single-valued filter gets its first
                                // resolved value. This needs the unresolved text to carry an
                                // Equal, NotEqual or comparison operator. The step is not part of
                                // the else-if chain below, so one of those branches may still run
                                // afterwards.
                                if (reffilterValueIndex == -1 && cref.EndsWith("2") && filterItem == null && opvalueIndex0 == FilterOperator.Equal && xrefItem.items.Count == 1)
                                {
                                    if (opvalueIndex == FilterOperator.Equal || opvalueIndex == FilterOperator.NotEqual || opvalueIndex == FilterOperator.Less || opvalueIndex == FilterOperator.Less || opvalueIndex == FilterOperator.LessEqual || opvalueIndex == FilterOperator.LessEqual || opvalueIndex == FilterOperator.Greater || opvalueIndex == FilterOperator.Greater || opvalueIndex == FilterOperator.GreaterEqual || opvalueIndex == FilterOperator.GreaterEqual)
                                    {
                                        filterValue = ReplaceFilterValRef(queryItem, filterValue, reference, xrefItem.items[0].value, quoteProtect, isExpression, ref depthProtection);
                                    }
                                }

                                // A two-valued calling filter, a single-valued reference, and an
                                // unresolved operator other than Equal. At position 0 the whole
                                // filterValue becomes that operator code and any other text is
                                // dropped. Other positions, or a reference spelled as the filter
                                // name plus "2", take the resolved value instead.
                                if (reffilterValueIndex >= 0 && xrefItem.items.Count == 1 && filterItem != null && filterItem.items.Count == 2 && opvalueIndex != FilterOperator.Equal && opvalueIndex0 == FilterOperator.Equal)
                                {

                                    // The "name plus 2" test uses a case-sensitive comparison,
                                    // unlike the case-insensitive name lookup above.
                                    if (reffilterValueIndex == 0 && !(xrefItem.name + "2").Equals(cref))
                                    {
                                        filterValue = GetOperatorCode(opvalueIndex);
                                    }
                                    else
                                    {
                                        filterValue = ReplaceFilterValRef(queryItem, filterValue, reference, xrefItem.items[valueIndex].value, quoteProtect, isExpression, ref depthProtection);
                                    }

                                }
                                else if (reffilterValueIndex >= 0 && xrefItem.items.Count == 1 && filterItem != null && filterItem.items.Count == 2 && (xrefItem.op == FilterOperator.Greater || xrefItem.op == FilterOperator.GreaterEqual || xrefItem.op == FilterOperator.Less || xrefItem.op == FilterOperator.LessEqual))
                                {
                                    // Same split between operator code and value as the case
                                    // above, chosen here by the filter's own comparison operator
                                    // rather than the operator in its unresolved text.
                                    if (reffilterValueIndex == 0 && !(xrefItem.name + "2").Equals(cref))
                                    {
                                        filterValue = GetOperatorCode(xrefItem.op);
                                    }
                                    else
                                    {
                                        filterValue = ReplaceFilterValRef(queryItem, filterValue, reference, xrefItem.items[valueIndex].value, quoteProtect, isExpression, ref depthProtection);
                                    }

                                }
                                else if (reffilterValueIndex >= 0 && xrefItem.items.Count > 1 && filterItem != null && filterItem.items.Count == 2 && (xrefItem.op == FilterOperator.In || xrefItem.op == FilterOperator.NotIn))
                                {

                                    // A multi-valued In or NotIn filter referenced from a
                                    // two-valued filter. Position 0 becomes the In or NotIn
                                    // operator code; the other position becomes a single value or
                                    // a value list.
                                    if (reffilterValueIndex == 0 && !(xrefItem.name + "2").Equals(cref))
                                    {
                                        filterValue = GetOperatorCode(xrefItem.op);
                                    }
                                    else
                                    {
                                        // The calling filter's operator decides how the list is
                                        // used. When that operator is None, Equal or All, it is
                                        // read instead from the text of the calling filter's first
                                        // value.
                                        FilterOperator operatorCode = filterItem.op;
                                        if (operatorCode == FilterOperator.None || operatorCode == FilterOperator.Equal || operatorCode == FilterOperator.All)
                                        {
                                            operatorCode = GetOperator(filterItem.items[0].value.FormatObject());
                                        }

                                        // A comparison or NotEqual cannot take a list, so only the
                                        // first referenced value is used.
                                        if (operatorCode == FilterOperator.Greater || operatorCode == FilterOperator.GreaterEqual || operatorCode == FilterOperator.Less || operatorCode == FilterOperator.LessEqual || operatorCode == FilterOperator.NotEqual)
                                        {
                                            filterValue = ReplaceFilterValRef(queryItem, filterValue, reference, xrefItem.items[0].value, quoteProtect, isExpression, ref depthProtection);
                                        }
                                        else
                                        {
                                            // Values are joined with "|" and no trailing
                                            // separator; for example, A, B and C become "A|B|C".
                                            StringBuilder sb = new StringBuilder(1000);
                                            for (int xrefIndex = 0; xrefIndex < xrefItem.items.Count; xrefIndex++)
                                            {
                                                if (xrefIndex < xrefItem.items.Count - 1)
                                                {
                                                    sb.Append(xrefItem.items[xrefIndex].value + "|");
                                                }
                                                else
                                                {
                                                    sb.Append(xrefItem.items[xrefIndex].value);
                                                }
                                            }

                                            filterValue = ReplaceFilterValRef(queryItem, filterValue, reference, sb.ToString(), quoteProtect, isExpression, ref depthProtection);
                                        }
                                    }

                                }
                                else if (reffilterValueIndex >= 0 && xrefItem.items.Count >= 1 && filterItem != null && filterItem.items.Count == 2 && (xrefItem.op == FilterOperator.In || xrefItem.op == FilterOperator.NotIn) && xrefItem.items[0].value != null && (xrefItem.items[0].value.ToString().Contains("..") || xrefItem.items[0].value.ToString().Contains("<like>") || xrefItem.items[0].value.ToString().Contains("<null>")))
                                {
                                    // The previous case already takes every filter with more than
                                    // one value under the same conditions, so this one is reached
                                    // only with a single value. That value must contain a range
                                    // "..", a "<like>" marker or a "<null>" marker, and the joined
                                    // text is then just that value.
                                    if (reffilterValueIndex == 0 && !(xrefItem.name + "2").Equals(cref))
                                    {
                                        filterValue = GetOperatorCode(xrefItem.op);
                                    }
                                    else
                                    {
                                        StringBuilder sb = new StringBuilder(1000);
                                        for (int xrefIndex = 0; xrefIndex < xrefItem.items.Count; xrefIndex++)
                                        {
                                            if (xrefIndex < xrefItem.items.Count - 1)
                                            {
                                                sb.Append(xrefItem.items[xrefIndex].value + "|");
                                            }
                                            else
                                            {
                                                sb.Append(xrefItem.items[xrefIndex].value);
                                            }
                                        }

                                        filterValue = ReplaceFilterValRef(queryItem, filterValue, reference, sb.ToString(), quoteProtect, isExpression, ref depthProtection);
                                    }

                                }
                                else if (reffilterValueIndex >= 0 && xrefItem.items.Count == 1 && filterItem != null && filterItem.items.Count == 2 && (xrefItem.op == FilterOperator.IsLike || xrefItem.op == FilterOperator.NotIsLike))
                                {

                                    if (reffilterValueIndex == 0 && !(xrefItem.name + "2").Equals(cref))
                                    {

                                        // For a like operator at position 0, the field's base data
                                        // type decides the output. Dates and numbers take the
                                        // value itself, so no like operator is produced for them;
                                        // other types get the like operator code.
                                        Schema.Field.CalDataTypeBase dataTypeResolved = GetDataTypeBase(xrefItem);

                                        if (dataTypeResolved == Schema.Field.CalDataTypeBase.Date || dataTypeResolved == Schema.Field.CalDataTypeBase.Number || dataTypeResolved == Schema.Field.CalDataTypeBase.Number) //force safe for type andd for a to b statements - disable the like
                                        {
                                            filterValue = ReplaceFilterValRef(queryItem, filterValue, reference, xrefItem.items[valueIndex].value, quoteProtect, isExpression, ref depthProtection);
                                        }
                                        else
                                        {
                                            filterValue = GetOperatorCode(xrefItem.op);
                                        }
                                    }
                                    else
                                    {
                                        filterValue = ReplaceFilterValRef(queryItem, filterValue, reference, xrefItem.items[valueIndex].value, quoteProtect, isExpression, ref depthProtection);
                                    }
                                }
                                else if (valueIndex == 0 && !xrefItem.codePath.Contains("/") && xrefItem.items.Count > 1 && xrefItem.op == FilterOperator.In)
                                {
                                    // this is an inList - make uresolved a proper

                                    String tabulatedSetToUse = "";

                                    // A multi-valued In filter with no "/" in its code path is
                                    // turned into one list. Values are first joined with tabs; the
                                    // tabs then become "|" if any value holds a comma and ","
                                    // otherwise. For example, "A","B" give "A,B", while "1,2","3"
                                    // give "1,2|3".
                                    if (quoteProtect & isExpression)
                                    {
                                        for (int xrefIndex = valueIndex; xrefIndex < xrefItem.items.Count; xrefIndex++)
                                        {
                                            var itemValue = xrefItem.items[xrefIndex].value;

                                            if (tabulatedSetToUse.Length == 0)
                                            {
                                                tabulatedSetToUse = itemValue;
                                            }
                                            else
                                            {
                                                tabulatedSetToUse += "\t" + itemValue;
                                            }
                                        }

                                        if (tabulatedSetToUse.Contains(","))
                                        {
                                            tabulatedSetToUse = tabulatedSetToUse.Replace("\t", "|");
                                        }
                                        else
                                        {
                                            tabulatedSetToUse = tabulatedSetToUse.Replace("\t", ",");
                                        }

                                        filterValue = ReplaceFilterValRef(queryItem, filterValue, reference, tabulatedSetToUse, quoteProtect, isExpression, ref depthProtection);

                                    }
                                    else
                                    {
                                        // Outside a quoted expression, each value goes through its
                                        // own ReplaceFilterValRef call on the current filterValue
                                        // with quote protection off. The joined results then
                                        // replace filterValue as a whole.
                                        for (int xrefIndex = valueIndex; xrefIndex < xrefItem.items.Count; xrefIndex++)
                                        {
                                            var itemValue = ReplaceFilterValRef(queryItem, filterValue, reference, xrefItem.items[xrefIndex].value, false, isExpression, ref depthProtection);

                                            if (tabulatedSetToUse.Length == 0)
                                            {
                                                tabulatedSetToUse = itemValue;
                                            }
                                            else
                                            {
                                                tabulatedSetToUse += "\t" + itemValue;
                                            }
                                        }

                                        if (tabulatedSetToUse.Contains(","))
                                        {
                                            filterValue = tabulatedSetToUse.Replace("\t", "|");
                                        }
                                        else
                                        {
                                            filterValue = tabulatedSetToUse.Replace("\t", ",");
                                        }

                                        // Quoting is applied once to the finished list rather than
                                        // to each element.
                                        if (quoteProtect)
                                        {
                                            filterValue = filterValue.QuoteProtect("\"");
                                        }
                                    }
                                }
                                else
                                {
                                    // Inside a quoted expression, an In or NotIn list is built
                                    // from all values starting at valueIndex. Bare "<in>" markers
                                    // are left out, and the same tab-to-separator rule applies.
                                    if ((quoteProtect & isExpression) && (xrefItem.op == FilterOperator.In || xrefItem.op == FilterOperator.NotIn))
                                    {
                                        //ok to return Sql String Quote protected with all the necessary curly bracket and a true sql filter in place - need to explore the resolver within sub query to see what these stack up to there.
                                        String tabulatedSetToUse = "";
                                        for (int xrefIndex = valueIndex; xrefIndex < xrefItem.items.Count; xrefIndex++)
                                        {
                                            var itemValue = xrefItem.items[xrefIndex].value;

                                            if (!itemValue.Equals("<in>"))
                                            {
                                                if (tabulatedSetToUse.Length == 0)
                                                {
                                                    tabulatedSetToUse = itemValue;
                                                }
                                                else
                                                {
                                                    tabulatedSetToUse += "\t" + itemValue;
                                                }
                                            }

                                        }

                                        if (tabulatedSetToUse.Contains(","))
                                        {
                                            tabulatedSetToUse = tabulatedSetToUse.Replace("\t", "|");
                                        }
                                        else
                                        {
                                            tabulatedSetToUse = tabulatedSetToUse.Replace("\t", ",");
                                        }

                                        // NotIn lists always get the "<<!" prefix. In lists get
                                        // "<<" only when there is more than one value or the text
                                        // holds a range or like marker, and never twice; for
                                        // example, In values "A","B" give "<<A,B".
                                        if (xrefItem.op == FilterOperator.NotIn)
                                        {
                                            tabulatedSetToUse = "<<!" + tabulatedSetToUse;
                                        }
                                        else if (xrefItem.items.Count > 1 || tabulatedSetToUse.Contains("..") || tabulatedSetToUse.Contains("<like>"))
                                        {
                                            if (!tabulatedSetToUse.StartsWith("<<"))
                                            {
                                                tabulatedSetToUse = "<<" + tabulatedSetToUse;
                                            }
                                        }

                                        filterValue = ReplaceFilterValRef(queryItem, filterValue, reference, tabulatedSetToUse, quoteProtect, isExpression, ref depthProtection);

                                    }
                                    else
                                    {
                                        // Outside quoted expressions, In and NotIn lists are built
                                        // from the stored unresolved texts rather than the
                                        // resolved values.
                                        if (xrefItem.op == FilterOperator.In)
                                        {
                                            StringBuilder sb = new StringBuilder(1000);
                                            String tabulatedSetToUse;
                                            for (int xrefIndex = 0; xrefIndex < xrefItem.items.Count; xrefIndex++)
                                            {
                                                if (xrefIndex < xrefItem.items.Count - 1)
                                                {
                                                    sb.Append(xrefItem.items[xrefIndex].unresolvedValue + "|");
                                                }
                                                else
                                                {
                                                    sb.Append(xrefItem.items[xrefIndex].unresolvedValue);
                                                }
                                            }
                                            tabulatedSetToUse = sb.ToString();

                                            // The "<<" prefix is added when the joined text holds
                                            // more than one value or a range. "|" then becomes ","
                                            // unless some value already contains a comma. For
                                            // example, unresolved "A" and "B" give "A|B", then
                                            // "<<A|B", then "<<A,B".
                                            if (tabulatedSetToUse.Contains("|") || tabulatedSetToUse.Contains(".."))
                                            {
                                                tabulatedSetToUse = "<<" + tabulatedSetToUse;
                                            }

                                            if (!tabulatedSetToUse.Contains(","))
                                            {
                                                tabulatedSetToUse = tabulatedSetToUse.Replace("|", ",");
                                            }

                                            if (valueIndex == 1 && reference.EndsWith("2}") && xrefItem.items.Count == 1)
                                            {
                                                if (xrefItem.items[0].unresolvedValue == null)
                                                {
                                                    tabulatedSetToUse = xrefItem.items[0].value;
                                                }
                                                else
                                                {
                                                    tabulatedSetToUse = xrefItem.items[0].unresolvedValue;
                                                }
                                            }

                                            filterValue = ReplaceFilterValRef(queryItem, filterValue, reference, tabulatedSetToUse, quoteProtect, isExpression, ref depthProtection);
                                        }
                                        else if (xrefItem.op == FilterOperator.NotIn)
                                        {
                                            // NotIn follows the same steps as In but uses the
                                            // "<<!" prefix.
                                            StringBuilder sb = new StringBuilder(1000);
                                            String tabulatedSetToUse;
                                            for (int xrefIndex = 0; xrefIndex < xrefItem.items.Count; xrefIndex++)
                                            {
                                                if (xrefIndex < xrefItem.items.Count - 1)
                                                {
                                                    sb.Append(xrefItem.items[xrefIndex].unresolvedValue + "|");
                                                }
                                                else
                                                {
                                                    sb.Append(xrefItem.items[xrefIndex].unresolvedValue);
                                                }
                                            }
                                            tabulatedSetToUse = sb.ToString();

                                            if (tabulatedSetToUse.Contains("|") || tabulatedSetToUse.Contains(".."))
                                            {
                                                tabulatedSetToUse = "<<!" + tabulatedSetToUse;
                                            }

                                            if (!tabulatedSetToUse.Contains(","))
                                            {
                                                tabulatedSetToUse = tabulatedSetToUse.Replace("|", ",");
                                            }

                                            if (valueIndex == 1 && reference.EndsWith("2}") && xrefItem.items.Count == 1)
                                            {
                                                if (xrefItem.items[0].unresolvedValue == null)
                                                {
                                                    tabulatedSetToUse = xrefItem.items[0].value;
                                                }
                                                else
                                                {
                                                    tabulatedSetToUse = xrefItem.items[0].unresolvedValue;
                                                }
                                            }

                                            filterValue = ReplaceFilterValRef(queryItem, filterValue, reference, tabulatedSetToUse, quoteProtect, isExpression, ref depthProtection);

                                            // A NotIn result that still has no "<<" prefix, such
                                            // as one built from a single plain value, gets "<<!"
                                            // in front of the whole filterValue after
                                            // substitution.
                                            if (!filterValue.StartsWith("<<"))
                                            {
                                                filterValue = "<<!" + filterValue;
                                            }
                                        }
                                        else if (filterValue.Contains("_Expression(") && xrefItem.items[valueIndex].unresolvedValue.Equals("<in>"))
                                        {
                                            // Inside an "_Expression(" text, a reference whose
                                            // unresolved value is the bare "<in>" marker is parked
                                            // as "[#@" text. It is restored to "{@" after the loop
                                            // and so stays unresolved in the result.
                                            withinSubQuerySql = true;
                                            filterValue = filterValue.Replace(reference, reference.Replace("{@", "[#@"));
                                        }
                                        else
                                        {

                                            // When filterValue holds both "{@name}" and "{@name2}"
                                            // for a single-valued filter, the first reference
                                            // takes the operator code. The "{@name2}" reference is
                                            // left for a later pass of the loop.
                                            if (xrefItem.items.Count == 1 && !reference.EndsWith("2}") && filterValue.Contains(reference.Replace("}", "2}")))
                                            {

                                                FilterOperator operatorResolved = xrefItem.op;

                                                // Equal and None produce no operator code; such
                                                // references go straight to the unresolved-text
                                                // substitution below.
                                                if (operatorResolved != FilterOperator.Equal && operatorResolved != FilterOperator.Equal && operatorResolved != FilterOperator.None)
                                                {
                                                    string operatorCode = GetOperatorCode(operatorResolved);
                                                    // All is written as "<ALL>" rather than as the code
                                                    // GetOperatorCode returns.
                                                    if (operatorResolved == FilterOperator.All) { operatorCode = "<ALL>"; }
                                                    filterValue = ReplaceFilterValRef(queryItem, filterValue, reference, operatorCode, quoteProtect, isExpression, ref depthProtection);
                                                }
                                            }

                                            // Substitutes the stored unresolved text for the
                                            // reference.
                                            filterValue = ReplaceFilterValRef(queryItem, filterValue, reference, xrefItem.items[valueIndex].unresolvedValue, quoteProtect, isExpression, ref depthProtection);

                                            if (filterValue.Length >= 3)
                                            {
                                                // When both the result and the stored unresolved
                                                // text start with "=" and the resolved value starts
                                                // with "#[", the resolved value replaces the whole
                                                // filterValue. The length check keeps very short
                                                // results out of this case.
                                                if (filterValue.StartsWith("=") && xrefItem.items[valueIndex].unresolvedValue != null && xrefItem.items[valueIndex].unresolvedValue.StartsWith("=") && xrefItem.items[valueIndex].value.StartsWith("#["))
                                                {
                                                    filterValue = xrefItem.items[valueIndex].value;
                                                }
                                            }

                                        }
                                    }
                                }
                            }
                            else if (reffilterValueIndex >= 0 && xrefItem.items.Count == 1 && filterItem != null && filterItem.items.Count == 2 && xrefItem.op != FilterOperator.All && xrefItem.op != FilterOperator.Equal && xrefItem.op != FilterOperator.None && xrefItem.op != FilterOperator.Equal)
                            {
                                // Without stored unresolved text, a single-valued filter with an
                                // operator other than All, Equal or None, referenced from a
                                // two-valued filter, gives its operator code at position 0 and its
                                // value elsewhere. Unlike the cases above, the "name plus 2"
                                // spelling is not tested here.
                                if (reffilterValueIndex == 0)
                                {
                                    filterValue = GetOperatorCode(xrefItem.op);
                                }
                                else
                                {
                                    filterValue = ReplaceFilterValRef(queryItem, filterValue, reference, xrefItem.items[valueIndex].value, quoteProtect, isExpression, ref depthProtection);
                                }
                            }
                            else if (reffilterValueIndex >= 0 && xrefItem.items.Count > 1 && filterItem != null && filterItem.items.Count == 2 && (xrefItem.op == FilterOperator.In || xrefItem.op == FilterOperator.NotIn))
                            {
                                // Position 0 takes the In or NotIn operator code; other positions
                                // take the values joined with "|".
                                if (reffilterValueIndex == 0)
                                {
                                    filterValue = GetOperatorCode(xrefItem.op);
                                }
                                else
                                {
                                    StringBuilder sb = new StringBuilder(1000);
                                    for (int xrefIndex = 0; xrefIndex < xrefItem.items.Count; xrefIndex++)
                                    {
                                        if (xrefIndex < xrefItem.items.Count - 1)
                                        {
                                            // Two values where the first holds commas but no "!"
                                            // and the second is empty are treated as one
                                            // ready-made list, and only the first value is used.
                                            // For example, "A,B,C" and "" give "A,B,C" rather than
                                            // "A,B,C|".
                                            if (xrefIndex == 0 && xrefItem.items.Count == 2 && xrefItem.items[0].value.Contains(",") && !xrefItem.items[0].value.Contains("!") && xrefItem.items[1].value.Length == 0)
                                            {
                                                sb.Append(xrefItem.items[xrefIndex].value); //treat the items set as a pre-existing inList
                                                break;
                                            }
                                            else
                                            {
                                                sb.Append(xrefItem.items[xrefIndex].value + "|");
                                            }
                                        }
                                        else
                                        {
                                            sb.Append(xrefItem.items[xrefIndex].value);
                                        }
                                    }

                                    filterValue = ReplaceFilterValRef(queryItem, filterValue, reference, sb.ToString(), quoteProtect, isExpression, ref depthProtection);
                                }

                            }
                            else if (reffilterValueIndex >= 0 && xrefItem.items.Count >= 2 && filterItem != null && filterItem.items.Count == 1 && (xrefItem.op == FilterOperator.In || xrefItem.op == FilterOperator.NotIn))
                            {
                                // A single-valued calling filter that references a list of two or
                                // more values gets the values joined with "|".
                                StringBuilder sb = new StringBuilder(1000);
                                for (int xrefIndex = 0; xrefIndex < xrefItem.items.Count; xrefIndex++)
                                {
                                    if (xrefIndex < xrefItem.items.Count - 1)
                                    {
                                        sb.Append(xrefItem.items[xrefIndex].value + "|");
                                    }
                                    else
                                    {
                                        sb.Append(xrefItem.items[xrefIndex].value);
                                    }
                                }

                                // The prefix goes in front of the whole substituted result: "<<"
                                // for In and "<<!" for NotIn.
                                if (xrefItem.op == FilterOperator.In)
                                {
                                    filterValue = "<<" + ReplaceFilterValRef(queryItem, filterValue, reference, sb.ToString(), quoteProtect, isExpression, ref depthProtection);
                                }
                                else
                                {
                                    filterValue = "<<!" + ReplaceFilterValRef(queryItem, filterValue, reference, sb.ToString(), quoteProtect, isExpression, ref depthProtection);
                                }
                            }
                            else if (!filterValue.Equals(reference) && xrefItem.items[valueIndex].value.StartsWith("_Expression("))
                            {
                                //3.6.8115 - method resolver made a return extenal formula and did not realize that
                                //it needs to apply the word before and after block. In this case simple ensure that
                                //the main part of the statement is prepended or appended.
                                string outValue = xrefItem.items[valueIndex].value;
                                // The text before the reference is inserted as a quoted string
                                // right after "_Expression(". For example, "ab{@X}" with value
                                // _Expression(f()) gives _Expression( "ab" +f()).
                                String preFormula = filterValue.MidZ(0, filterValue.IndexOf(reference));

                                if (preFormula.Length > 0)
                                {
                                    outValue = outValue.Replace("_Expression(", "_Expression( \"" + preFormula + "\" +");
                                }

                                // With "ab{@X}cd" and the same value, the text after the reference
                                // is added as well, giving _Expression( "ab" +f()+ "cd" ).
                                String postFormula = filterValue.MidZ(filterValue.IndexOf(reference) + reference.Length, 10000);
                                if (postFormula.Length > 0)
                                {
                                    // The cut drops the closing ")", then appends the post text and
                                    // a new ")".
                                    outValue = outValue.MidZ(0, outValue.LastIndexOf(")")) + "+ \"" + postFormula + "\" )";
                                }

                                // The rebuilt expression replaces filterValue as a whole and is
                                // quoted when quoteProtect is set.
                                if (quoteProtect)
                                {
                                    filterValue = outValue.QuoteProtect("\"");
                                }
                                else
                                {
                                    filterValue = outValue;
                                }
                            }
                            else if (valueIndex == 0 && !xrefItem.codePath.Contains("/") && xrefItem.items.Count > 1 && xrefItem.op == FilterOperator.In)
                            {
                                //this is an for how now inList as a single element

                                String tabulatedSetToUse = "";

                                // Same list building as in the unresolved-text branch: tabs become
                                // "|" when a value holds a comma and "," otherwise.
                                if (quoteProtect & isExpression)
                                {
                                    for (int xrefIndex = valueIndex; xrefIndex < xrefItem.items.Count; xrefIndex++)
                                    {
                                        var itemValue = xrefItem.items[xrefIndex].value;

                                        if (tabulatedSetToUse.Length == 0)
                                        {
                                            tabulatedSetToUse = itemValue;
                                        }
                                        else
                                        {
                                            tabulatedSetToUse += "\t" + itemValue;
                                        }
                                    }

                                    if (tabulatedSetToUse.Contains(","))
                                    {
                                        tabulatedSetToUse = tabulatedSetToUse.Replace("\t", "|");
                                    }
                                    else
                                    {
                                        tabulatedSetToUse = tabulatedSetToUse.Replace("\t", ",");
                                    }

                                    filterValue = ReplaceFilterValRef(queryItem, filterValue, reference, tabulatedSetToUse, quoteProtect, isExpression, ref depthProtection);

                                }
                                else
                                {
                                    for (int xrefIndex = valueIndex; xrefIndex < xrefItem.items.Count; xrefIndex++)
                                    {
                                        var itemValue = ReplaceFilterValRef(queryItem, filterValue, reference, xrefItem.items[xrefIndex].value, false, isExpression, ref depthProtection);

                                        if (tabulatedSetToUse.Length == 0)
                                        {
                                            tabulatedSetToUse = itemValue;
                                        }
                                        else
                                        {
                                            tabulatedSetToUse += "\t" + itemValue;
                                        }
                                    }

                                    if (tabulatedSetToUse.Contains(","))
                                    {
                                        filterValue = tabulatedSetToUse.Replace("\t", "|");
                                    }
                                    else
                                    {
                                        filterValue = tabulatedSetToUse.Replace("\t", ",");
                                    }

                                    if (quoteProtect)
                                    {
                                        filterValue = filterValue.QuoteProtect("\"");
                                    }
                                }
                            }
                            else if (valueIndex == 0 && xrefItem.codePath.StartsWith("/") && xrefItem.items.Count >= 1 && (xrefItem.op == FilterOperator.In || xrefItem.op == FilterOperator.NotIn))
                            {
                                // Filters whose code path starts with "/" and use In or NotIn.
                                // Inside a quoted expression the list skips "<in>" markers, NotIn
                                // always gets "<<!", and In gets "<<" only with more than one
                                // value; otherwise the value at position 0 is used.
                                if (quoteProtect & isExpression)
                                {
                                    String tabulatedSetToUse = "";
                                    for (int xrefIndex = valueIndex; xrefIndex < xrefItem.items.Count; xrefIndex++)
                                    {
                                        var itemValue = xrefItem.items[xrefIndex].value;

                                        if (!itemValue.Equals("<in>"))
                                        {
                                            if (tabulatedSetToUse.Length == 0)
                                            {
                                                tabulatedSetToUse = itemValue;
                                            }
                                            else
                                            {
                                                tabulatedSetToUse += "\t" + itemValue;
                                            }
                                        }

                                    }

                                    if (tabulatedSetToUse.Contains(","))
                                    {
                                        tabulatedSetToUse = tabulatedSetToUse.Replace("\t", "|");
                                    }
                                    else
                                    {
                                        tabulatedSetToUse = tabulatedSetToUse.Replace("\t", ",");
                                    }

                                    if (xrefItem.op == FilterOperator.NotIn)
                                    {
                                        tabulatedSetToUse = "<<!" + tabulatedSetToUse;
                                    }
                                    else if (xrefItem.items.Count > 1)
                                    {
                                        tabulatedSetToUse = "<<" + tabulatedSetToUse;
                                    }

                                    filterValue = ReplaceFilterValRef(queryItem, filterValue, reference, tabulatedSetToUse, quoteProtect, isExpression, ref depthProtection);

                                }
                                else
                                {
                                    filterValue = ReplaceFilterValRef(queryItem, filterValue, reference, xrefItem.items[valueIndex].value, quoteProtect, isExpression, ref depthProtection);
                                }
                            }
                            //other index - the user is wanting to correctly resolve the value - underlying value here - sidecar value
                            else if (xrefItem.attributes.SubQueryActive() && !xrefItem.attributes.SubQueryIsForLookup() && !useResolvedValues)
                            {
                                // A filter with an active sub query that is not a lookup, reached
                                // when resolved values were not requested, is parked as "[#@" text
                                // and restored to "{@" after the loop.
                                withinSubQuerySql = true;
                                filterValue = filterValue.Replace(reference, reference.Replace("{@", "[#@"));
                            }
                            else
                            {
                                // Default case: the resolved value at the requested position
                                // replaces the reference.
                                filterValue = ReplaceFilterValRef(queryItem, filterValue, reference, xrefItem.items[valueIndex].value, quoteProtect, isExpression, ref depthProtection);
                            }

                            // With local formatting on, a result that reads as a date is rewritten
                            // through FormatObject. This check covers the whole filterValue, not
                            // only the substituted part, and runs only in the unresolved branch.
                            if (useLocalFormating && Data.IsDate(filterValue, false))
                            {
                                DateTime resultdate = Data.ValDate(filterValue, false);
                                filterValue = resultdate.FormatObject(true);
                            }

                        }
                        else if (withinCurrentSubQueryNameFilter)
                        {
                            // A "{@@name}" reference becomes the position of the named filter, in
                            // place of the reference.
                            filterValue = filterValue.Replace(reference, "[@FilterColumn=" + FilterNameIndex.ToString() + "]");
                        }
                        else if (xrefItem.op == FilterOperator.In || xrefItem.op == FilterOperator.NotIn)
                        {
                            // In or NotIn filters without forced unresolved values get both their
                            // list and their single resolved value from
                            // NamedFilterResolverFromToLogic, which also receives the query mode.
                            String tabulatedSetToUse = "";
                            String resolveValue = "";
                            NamedFilterResolverFromToLogic(xrefItem, queryItem.mode, ref tabulatedSetToUse, ref resolveValue);

                            // The list is used by default.
                            string sqlready = tabulatedSetToUse;
                            // Positions after the first take the single resolved value instead of
                            // the list.
                            if (valueIndex > 0)
                            {
                                sqlready = resolveValue;
                            }
                            else if (valueIndex == 0 && xrefItem.items.Count == 1 && filterValue.Contains("{@") && filterValue.Contains("2}"))
                            {
                                // A single-valued filter also takes the single value when
                                // filterValue still contains some "{@" text and some "2}" text
                                // anywhere in it.
                                sqlready = resolveValue;
                            }
                            if (valueIndex == 1)
                            {
                                if (xrefItem.items[0].value.Equals("<in>") || xrefItem.items[0].value.Equals("!<in>"))
                                {
                                    sqlready = resolveValue;
                                }
                            }
                            filterValue = ReplaceFilterValRef(queryItem, filterValue, reference, sqlready, quoteProtect, isExpression, ref depthProtection);
                        }
                        else
                        {

                            // Handles a single-valued filter with a NotEqual, comparison or like
                            // operator, referenced from a two-valued filter. It gives the operator
                            // code when the calling filter's first value is exactly the current
                            // filterValue and its second value is that text with "2" before the
                            // closing brace. For example, values "{@Amount}" and "{@Amount2}" turn
                            // "{@Amount}" into the operator code.
                            if (xrefItem.items.Count == 1 && filterItem != null && filterItem.items.Count == 2)
                            {
                                //demote the filter incase the - referncencing router is evaluated - no value 
                                //DOES NOT WORK IN THE FIRST OR 0 POSITION - ONLY VALID ON THE SECOND REFERENCED VALUE
                                switch (xrefItem.op)
                                {
                                    case FilterOperator.NotEqual:
                                    case FilterOperator.Greater:
                                    case FilterOperator.GreaterEqual:
                                    case FilterOperator.Less:
                                    case FilterOperator.LessEqual:
                                    case FilterOperator.IsLike:
                                    case FilterOperator.NotIsLike:
        
                                        // Any exception from reading the calling filter's two
                                        // values, such as a null value, is swallowed, and the
                                        // operator code is then simply not used.
                                        try
                                        {//filter value contains the reference item - only if both the item reference and the second entry in a range like semi equal > 3.26.6276 - this logic is invalid - it establishes the operator codes
                                         //only when range item 1 is a reference only - the trouble is that a range style statement that uses the second item in the series needs to allow the operator
                                            if (filterItem.items[0].value.Trim().Equals(filterValue) && filterItem.items[1].value.Trim().Equals(filterValue.Replace("}", "2}")))
                                            {
                                                filterValue = GetOperatorCode(xrefItem.op);
                                            }
                                        }
                                        catch { }
                                        break;
                                    default:
                                        break;
                                }
                            }

                            // For a date field inside an "_Expression(" text whose stored
                            // unresolved text reads as a date, that unresolved text is substituted
                            // first, before the value substitution below.
                            if ((xrefItem._dataType == Schema.Field.CalDataType.Date) && (null != xrefItem.items[valueIndex].unresolvedValue) && xrefItem.items[valueIndex].unresolvedValue.Length>0 && xrefItem.items[valueIndex].value.Length>0 && filterValue.StartsWith("_Expression(") && Data.IsDate(xrefItem.items[valueIndex].unresolvedValue))
                            {
                                filterValue = ReplaceFilterValRef(queryItem, filterValue, reference, xrefItem.items[valueIndex].unresolvedValue, quoteProtect, isExpression, ref depthProtection);
                            }


                            // The resolved value is substituted in every case but one: when a
                            // Boolean filter has an empty value and filterValue contains "&", the
                            // reference is left in place.
                            if (!filterValue.Contains("&") || xrefItem.items[valueIndex].value.Length != 0 || GetDataType(xrefItem) != Schema.Field.CalDataType.Boolean)
                            {
                                filterValue = ReplaceFilterValRef(queryItem, filterValue, reference, xrefItem.items[valueIndex].value, quoteProtect, isExpression, ref depthProtection);
                            }
                        }
                    }
                }
            
                // Parked sub query references get their "{@" back only now, after the loop, so
                // that FindBlock could not pick them up again during it.
                if (withinSubQuerySql)
                {
                    filterValue = filterValue.Replace("[#@", "{@");
                }

                // If any reference had no matching filter, those references are restored and the
                // call reports false, even though the others were substituted.
                if (firstPass)
                {
                    filterValue = filterValue.Replace("[!@", "{@");
                    return false;
                }                

                // Every reference found was either substituted or parked for a sub query.
                return true;

                
            }
            catch (Exception ex)
            {
                // Any exception is rethrown as a plain Exception carrying only the original
                // message, so the original exception type and stack trace do not reach the caller.
                throw new Exception(ex.Message);
            }
            finally {
                // Runs on every exit from the try, keeping the shared counter equal to its value
                // before this call.
                depthProtection--;  
            }
        }
    }
}
