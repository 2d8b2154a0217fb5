/*
 * Rewrites a SQL command that wraps an MDX query in openrowset( so the query's active filters are
 * pushed into the MDX as filter( set, condition ) hints. It also builds aggregate wrappers and
 * value-list conditions for SQL where and having clauses. BuildMdxFilterHints walks the filter
 * items and calls BuildMdxColumns to locate each field's .members or .children set after the
 * openrowset. It then replaces that set text in a working copy with a filter expression, turns
 * unreferenced caption columns into nulls, removes their MDX tuples and may drop a crossjoin.
 * BuildSqlFieldWhereHavingLogic wraps a field expression in the aggregate picked by the filter's
 * having setting. BuildSqlFieldWhereValueList turns one filter value into a condition by matching
 * it against a value list by code and then by description, reloading the list once through the
 * shared _resolver before falling back to a plain equality.
 */
using System;
using System.Collections.Generic;
using galrarix.Library;
using galrarix.Query.Command;

namespace galrarix.Query.Sql
{
    public partial class Builder
    {
        /// <summary>
        /// Locates the MDX set for a field after startSection and derives the names a filter hint
        /// needs. queryMdxColumnName receives the set text up to its closing brace.
        /// baseMdxColumnName receives the field's hierarchy name, cut back one level when the full
        /// name is not found. filterMdxColumnBase receives the member-name expression. Returns true
        /// only when the set ends in .children or .members; measure sets, names not found and text
        /// with no closing brace give false.
        /// </summary>
        private bool BuildMdxColumns(Schema.Field.Item fieldItem, string sqlCmd, string sqlCmdLowerCase, int startSection, out string queryMdxColumnName, out string baseMdxColumnName, out string filterMdxColumnBase)
        {
            // Strips the caption suffix so the name matches the text inside the set, e.g.
            // "[Product].[Category].[Category].[MEMBER_CAPTION]" becomes
            // "[Product].[Category].[Category]".
            baseMdxColumnName = fieldItem.sql.orginal.name.Replace(".[MEMBER_CAPTION]", "").Trim();
            queryMdxColumnName = "";
            filterMdxColumnBase = "";

            // Searches the lower-cased copy from startSection, the openrowset position, so only
            // MDX text is matched; because of the <= 0 test a hit at index 0 counts as not found.
            int pos = sqlCmdLowerCase.IndexOf(baseMdxColumnName.ToLower(), startSection);
            if (pos <= 0)
            {
                // Fallback: drop the last dotted segment and look for the remaining prefix plus a
                // dot, e.g. "[Product].[Category].". This second search starts at the beginning of
                // the command, not at startSection.
                pos = baseMdxColumnName.LastIndexOf(".");
                if (pos <= 0)
                { // this means its not in a * for children or members
                    return false;
                }
                baseMdxColumnName = Strings.MidZ(baseMdxColumnName, 0, pos) + ".";
                pos = sqlCmdLowerCase.IndexOf(baseMdxColumnName.ToLower());
                if (pos <= 0)
                {
                    return false;
                }
            }
            // Cuts the window from sqlCmd rather than the lower-cased copy, so the set text keeps
            // its original case; that matters because callers later use it with case-sensitive
            // Replace and IndexOf on the original command.
            queryMdxColumnName = Strings.MidZ(sqlCmd, pos, baseMdxColumnName.Length + 55);  // 55 is just a buffer  
            // The set runs up to the first closing brace in the window; when the window holds no
            // brace, the field gets no hint.
            pos = queryMdxColumnName.IndexOf("}");
            if (pos <= 0)
            {
                return false;
            }
            queryMdxColumnName = Strings.MidZ(queryMdxColumnName, 0, pos).Trim(); // main patch to the column.. now it may have some other text
            string baseColumn = "";
            // Only member sets get a filter base. "[Product].[Category].[Category].members" loses
            // ".members" and then its last level, giving
            // "[Product].[Category].currentmember.Name", the per-member name that filter
            // conditions compare.
            if (queryMdxColumnName.EndsWith(".children", StringComparison.OrdinalIgnoreCase) || queryMdxColumnName.EndsWith(".members", StringComparison.OrdinalIgnoreCase))
            {
                pos = queryMdxColumnName.LastIndexOf(".");
                baseColumn = Strings.MidZ(queryMdxColumnName, 0, pos);
                filterMdxColumnBase = baseColumn;
                pos = filterMdxColumnBase.LastIndexOf(".");
                filterMdxColumnBase = Strings.MidZ(filterMdxColumnBase, 0, pos) + ".currentmember.Name";
            }
            else
            {
                // Measure sets are refused here; any other set without a .children or .members
                // suffix also ends in false through the empty filterMdxColumnBase check below.
                if (queryMdxColumnName.StartsWith("[Measures].[", StringComparison.OrdinalIgnoreCase))
                {
                    return false;
                }
            }
            if (filterMdxColumnBase.Length == 0)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Returns the rewritten command. It returns sqlCmd unchanged when "openrowset(" is absent
        /// or sits at index 0, when MDX_FILTER_AUTO=TRUE does not appear in any letter case, or
        /// when a step throws. Reads filter and output items from _queryItem and, for column
        /// pruning, the table in _queryMainDetails.
        /// </summary>
        public string BuildMdxFilterHints(string sqlCmd)
        {
            try
            {
                // Keyword searches run on this lower-cased copy so they ignore case, while any
                // text cut out or replaced comes from sqlCmd.
                string sqlCmdLowerCase = sqlCmd.ToLower();
                int posOpenrowset = sqlCmdLowerCase.IndexOf("openrowset(");
                if (posOpenrowset <= 0) return sqlCmd;
                if (!sqlCmdLowerCase.Contains("MDX_FILTER_AUTO=TRUE".ToLower())) return sqlCmd;

                // pos counts items from 0 in both loops; it is incremented before use, hence the
                // start at -1.
                int pos = -1;
                // The first pass sets stopPos to the index of the first item that opens a bracket
                // or is not joined by And. Hints are built only for items before it, since nested
                // set filters can only narrow, i.e. AND, the set. With no such item stopPos stays
                // 99999 and every item is a candidate.
                int stopPos = 99999;
                foreach (Query.Command.FilterItem filterItem in _queryItem.filter.items)
                {
                    pos++;
                    if (filterItem.attributes.bracketOpen > 0)
                    {
                        stopPos = pos;
                        break;     // exceeded current buffer 
                    }
                    if (filterItem.attributes.logic != Query.Command.Logic.And)
                    {
                        stopPos = pos;
                        break;    // can only handle and/and/and... or / and/ and ( or / and ) or / and  or..    can not do: and / or
                    }
                }
                string sqlCmdNew = sqlCmd;
                // These are overwritten by each BuildMdxColumns call; when it returns false they
                // may hold partial results, but the item is then skipped.
                string baseMdxColumnName="", queryMdxColumnName="", filterMdxColumnBase="";
                pos = -1;
                // Second pass: each eligible item replaces its set text in sqlCmdNew with a
                // filter( ) hint.
                foreach (Query.Command.FilterItem filterItem in _queryItem.filter.items)
                {
                    pos++;
                    if (pos >= stopPos)
                    {
                        break;
                    }
                    // Items without an operator, or whose details are not ItemDetails, cannot name
                    // a schema field and give no hint.
                    if (filterItem.op == Query.Command.FilterOperator.None)
                    {
                        continue;
                    }
                    if (filterItem.details == null)
                    {
                        continue;
                    }
                    if (!(filterItem.details is Query.Command.Objects.ItemDetails))
                    {
                        continue;
                    }
                    // Sub-query filters are skipped unless the sub-query serves a lookup or
                    // restricts lookup values.
                    if (filterItem.attributes.SubQueryActive() && !filterItem.attributes.SubQueryIsForLookup() && !filterItem.attributes.SubQueryIsRestrictsLookupValues())
                    {
                        continue;
                    }
                    // Items carrying a having aggregate or a calculation function get no hint;
                    // only plain row filters are pushed into the MDX set.
                    if ((filterItem.attributes.having != Query.Command.FilterHaving.None) || (filterItem.attributes.GetCalFunction() != Query.Command.FilterCalcFunc.None) || (filterItem.attributes.having != Query.Command.FilterHaving.None))
                    {
                        continue;   // not sure if this is right or needed?
                    }
                    Query.Command.Objects.ItemDetails itemDetail = (Query.Command.Objects.ItemDetails)filterItem.details;
                    // Always searches the original sqlCmd from posOpenrowset, so earlier hints in
                    // sqlCmdNew do not move the search; the set text found is matched in sqlCmdNew
                    // by Replace below.
                    if (BuildMdxColumns(itemDetail.field, sqlCmd, sqlCmdLowerCase, posOpenrowset, out queryMdxColumnName, out baseMdxColumnName, out filterMdxColumnBase) == false)
                    {
                        continue;
                    }

                    // lets build the "filter" tag.. Have to find it even in changed string..
                    string hintFilter = "";
                    // Only items[0] and, for two-value operators, items[1] feed the single-value
                    // branches. The Like branches below test hintColumn against a double-quoted
                    // form such as "\"%\"".
                    string hintColumn = galrarix.Library.Data.QuoteProtect(filterItem.items[0].value, "\"");
                    string hintColumn2 = "";
                    if (filterItem.items.Count == 2) 
                    {
                        hintColumn2 = galrarix.Library.Data.QuoteProtect(filterItem.items[1].value, "\"");               // between needs 2 columns
                    }
                    // Case-insensitive filters compare in upper case on both sides: the values are
                    // upper-cased and the member name is wrapped, e.g.
                    // "UCase([Product].[Category].currentmember.Name)".
                    if(filterItem.attributes.ignorCase)
                    {
                        hintColumn = hintColumn.ToUpper();
                        hintColumn2 = hintColumn2.ToUpper();
                        filterMdxColumnBase = "UCase(" + filterMdxColumnBase + ")"; 
                    }
                    // Date fields compare as dates. Both sides go through CDate, and the values
                    // come from unresolvedValue instead of value, so any upper-casing just applied
                    // to them is replaced.
                    if (itemDetail.field.dataTypeBase == galrarix.Schema.Field.CalDataTypeBase.Date)
                    {
                        filterMdxColumnBase = "CDate(" + filterMdxColumnBase + ")";
                        hintColumn = "CDate(" + galrarix.Library.Data.QuoteProtect(filterItem.items[0].unresolvedValue, "\"") + ")";
                        if (filterItem.items.Count == 2)
                        {
                            hintColumn2 = "CDate(" + galrarix.Library.Data.QuoteProtect(filterItem.items[1].unresolvedValue, "\"") + ")";    // between needs 2 columns
                        }
                    }

                    hintFilter = "filter( " + queryMdxColumnName + "," + filterMdxColumnBase;
                    switch (filterItem.op)
                    {
                        case Query.Command.FilterOperator.None:
                            continue;
                            continue;
                        case Query.Command.FilterOperator.Equal:
                            hintFilter = hintFilter + " = " + hintColumn + ")";
                            break;
                        case Query.Command.FilterOperator.NotEqual:
                            hintFilter = hintFilter + " <> " + hintColumn + ")";
                            break;
                        // Two equal bounds collapse to an equality. Otherwise the member name must
                        // lie within both bounds inclusive, e.g. A and M give name >= "A" and name
                        // <= "M".
                        case Query.Command.FilterOperator.Between:  
                            if (filterItem.items.Count == 2 && hintColumn.Equals(hintColumn2))      // some clients will convert a in() or =  to a between if sending two of the same values
                            {
                                hintFilter = hintFilter + " = " + hintColumn + ")";
                            }
                            else
                            {
                                hintFilter = hintFilter + " >= " + hintColumn + " and " + filterMdxColumnBase + " <= " + hintColumn2 + ")";
                            }
                            break;
                        // The complement of Between: below the lower bound or above the upper one,
                        // or <> when both bounds are equal.
                        case Query.Command.FilterOperator.NotBetween:
                            if (filterItem.items.Count == 2 && hintColumn.Equals(hintColumn2))      // some clients will convert a in() or =  to a between if sending two of the same values
                            {
                                hintFilter = hintFilter + " <> " + hintColumn + ")";
                            }
                            else
                            {
                                hintFilter = hintFilter + " < " + hintColumn + " or " + filterMdxColumnBase + " > " + hintColumn2 + ")";
                            }
                            break;
                        case Query.Command.FilterOperator.In:
                        case Query.Command.FilterOperator.NotIn:
                            // A single value without a range marker becomes plain = or <>. This
                            // test reads the quoted hintColumn, while the range scan below reads
                            // the raw values.
                            if (filterItem.items.Count == 1 && !hintColumn.Contains(".."))     // Some clients will convert from In to and 
                            {
                                if(filterItem.op == Query.Command.FilterOperator.NotIn)
                                {
                                    hintFilter = hintFilter + " <> " + hintColumn + ")";
                                }
                                else
                                {
                                    hintFilter = hintFilter + " = " + hintColumn + ")";
                                }
                            }
                            else
                            {
                                // hasRanges is set as soon as any raw value holds "..", the
                                // from..to marker, and selects the OR-of-terms form below.
                                bool hasRanges = false;
                                string equalsList = "";
                                for (int i = 0; i < filterItem.items.Count; i++)
                                {
                                    if (filterItem.items[i].value.Contains(".."))
                                    {
                                        hasRanges = true;
                                        break;
                                    }
                                }
                                // Without ranges the list is a chain of equalities on the member
                                // name. The first term has no column because hintFilter already
                                // ends with it, e.g. values A and B give name = "A" or name = "B".
                                // NotIn inserts " NOT (" between the column and that chain.
                                if (!hasRanges)
                                {
                                    for (int i = 0; i < filterItem.items.Count; i++)
                                    {
                                        // Each value is converted as hintColumn was above: quoted,
                                        // replaced by CDate of unresolvedValue for dates, and
                                        // upper-cased for case-insensitive filters.
                                        string tempHintColumn = galrarix.Library.Data.QuoteProtect(filterItem.items[i].value, "\""); // So we can apply a correct datatype conversion if a DATE.. this way date range still works
                                        if (itemDetail.field.dataTypeBase == galrarix.Schema.Field.CalDataTypeBase.Date)
                                        {
                                            tempHintColumn = "CDate(" + galrarix.Library.Data.QuoteProtect(filterItem.items[i].unresolvedValue, "\"") + ")";
                                        }
                                        if(filterItem.attributes.ignorCase)
                                        {
                                            tempHintColumn = tempHintColumn.ToUpper();
                                        }
                                        if (i == 0)
                                        {
                                            equalsList = equalsList + " = " + tempHintColumn;
                                        }
                                        else
                                        {
                                            equalsList = equalsList + "\r\n or " + filterMdxColumnBase + " = " + tempHintColumn;
                                        }
                                    }
                                    if (filterItem.op == Query.Command.FilterOperator.NotIn)
                                    {
                                        hintFilter = hintFilter + " NOT (" + equalsList + " ))\r\n";
                                    }
                                    else
                                    {
                                        hintFilter = hintFilter + equalsList + ")\r\n";
                                    }
                                }
                                else
                                {
                                    // With ranges each term carries its own column, so the terms
                                    // are joined by OR and hintFilter is rebuilt after the loop
                                    // without a trailing column.
                                    for (int i = 0; i < filterItem.items.Count; i++)
                                    {
                                        string tempHintColumn = filterItem.items[i].value; // So we can apply a correct datatype conversion if a DATE.. this way date range still works
                                        if (itemDetail.field.dataTypeBase == galrarix.Schema.Field.CalDataTypeBase.Date)
                                        {
                                            tempHintColumn = "CDate(" + galrarix.Library.Data.QuoteProtect(filterItem.items[i].unresolvedValue, "\"") + ")";
                                        }
                                        if (filterItem.attributes.ignorCase)
                                        {
                                            tempHintColumn = tempHintColumn.ToUpper();
                                        }
                                        // A range term splits at the first "..", so "10..20" gives
                                        // (name >= "10" AND name <= "20"), with each bound quoted
                                        // separately.
                                        if (tempHintColumn.Contains(".."))
                                        {
                                            if (i > 0)
                                            {
                                                equalsList = equalsList + " OR ";
                                            }
                                            string tempHintColumn1 = galrarix.Library.Data.QuoteProtect(Strings.MidZ(tempHintColumn, 0, tempHintColumn.IndexOf("..")), "\"");
                                            string tempHintColumn2 = galrarix.Library.Data.QuoteProtect(Strings.MidZ(tempHintColumn, tempHintColumn.IndexOf("..")+2, tempHintColumn.Length), "\"");

                                            equalsList = equalsList + "(" + filterMdxColumnBase + " >= " + tempHintColumn1 + " AND " + filterMdxColumnBase + " <= " + tempHintColumn2 + ")\r\n";
                                        } 
                                        else
                                        {
                                            if (i > 0)
                                            {
                                                equalsList = equalsList + " OR ";
                                            }
                                            // A plain term in this list is quoted here, because
                                            // tempHintColumn was taken unquoted above.
                                            equalsList = equalsList + filterMdxColumnBase + " = " + galrarix.Library.Data.QuoteProtect(tempHintColumn,"\"") + "\r\n";
                                        }
                                    }
                                    // The prefix is rebuilt as the set alone because each term
                                    // already names the column, e.g. filter( set,\r\n(name >= "10"
                                    // AND name <= "20")\r\n OR name = "5"\r\n).
                                    hintFilter = "filter( " + queryMdxColumnName + ",\r\n";
                                    if (filterItem.op == Query.Command.FilterOperator.NotIn)
                                    {
                                        hintFilter = hintFilter + " NOT (" + equalsList + "))\r\n";
                                    }
                                    else
                                    {
                                        hintFilter = hintFilter + equalsList + ")\r\n";
                                    }
                                    
                                }
                            }
                            break;
                        case Query.Command.FilterOperator.Greater:
                            hintFilter = hintFilter + " > " + hintColumn + ")";
                            break;
                        case Query.Command.FilterOperator.GreaterEqual:
                            hintFilter = hintFilter + " >= " + hintColumn + ")";
                            break;
                        case Query.Command.FilterOperator.LessEqual:
                            hintFilter = hintFilter + " <= " + hintColumn + ")";
                            break;
                        case Query.Command.FilterOperator.Less:
                            hintFilter = hintFilter + " < " + hintColumn + ")";
                            break;
                        // Like patterns map to MDX string tests on the quoted value. "%x%" becomes
                        // InStr(name,"x") > 0, "x%" becomes InStr(...) = 1, and "%x" becomes
                        // Right(name, n) = "x", where n is the length without % less the two
                        // quotes: "\"%Qty\"" gives 5 - 2 = 3. A lone "%" matches everything and
                        // adds no hint.
                        case Query.Command.FilterOperator.IsLike:
                            if(hintColumn.Equals("\"%\""))
                            {
                                continue;           //filter for like "%" does nothing
                            }
                            if (hintColumn.StartsWith("\"%") && hintColumn.EndsWith("%\""))
                            {
                                hintFilter = "filter( " + queryMdxColumnName + ",InStr(" + filterMdxColumnBase + "," + hintColumn.Replace("%","") + ") >0 )";
                            }
                            else if (hintColumn.EndsWith("%\""))
                            {
                                hintFilter = "filter( " + queryMdxColumnName + ",InStr(" + filterMdxColumnBase + "," + hintColumn.Replace("%", "") + ") = 1 )";
                            }
                            else if (hintColumn.StartsWith("\"%"))
                            {
                                //Right([Measures].[KPI Parts],2) = "Qty"
                                hintFilter = "filter( " + queryMdxColumnName + ",Right(" + filterMdxColumnBase + "," + (hintColumn.Replace("%", "").Length - 2) + ") = " + hintColumn.Replace("%", "") + ")";
                            }
                            else
                            {
                                // A % that is not at either end fits none of these tests, so this
                                // item adds no hint.
                                if (hintColumn.Contains("%"))
                                {
                                    continue;                   // filter for like "%qty%" does nothing
                                } 
                                // A pattern without any % is an exact match.
                                hintFilter = hintFilter + " = " + hintColumn + ")";
                            }
                            break;
                        // Mirrors IsLike with negated tests: InStr <= 0, InStr <> 1, Right(...) <>
                        // and, without %, <>.
                        case Query.Command.FilterOperator.NotIsLike:
                            if (hintColumn.Equals("\"%\""))
                            {
                                continue;           //filter for not like "%" does nothing
                            }
                            if (hintColumn.StartsWith("\"%") && hintColumn.EndsWith("%\""))
                            {
                                hintFilter = "filter( " + queryMdxColumnName + ",InStr(" + filterMdxColumnBase + "," + hintColumn.Replace("%", "") + ") <=0 )";
                            }
                            else if (hintColumn.EndsWith("%\""))
                            {
                                hintFilter = "filter( " + queryMdxColumnName + ",InStr(" + filterMdxColumnBase + "," + hintColumn.Replace("%", "") + ") <> 1 )";
                            }
                            else if (hintColumn.StartsWith("\"%"))
                            {
                                //Right([Measures].[KPI Parts],2) = "Qty"
                                hintFilter = "filter( " + queryMdxColumnName + ",Right(" + filterMdxColumnBase + "," + (hintColumn.Replace("%", "").Length - 2) + ") <> " + hintColumn.Replace("%", "") + ")";
                            }
                            else
                            {
                                if (hintColumn.Contains("%"))
                                {
                                    continue;                   // filter for not like "%qty%" does nothing
                                }
                                hintFilter = hintFilter + " <> " + hintColumn + ")";
                            }
                            break;
                        // Other operators add no hint for this item.
                        default:    // no filter builder                       
                            continue;
                    }
                    // Replace swaps every occurrence of the set text, so a second item on the same
                    // set wraps the earlier hint: filter( filter( set,cond2),cond1), which applies
                    // both conditions. The braces around the set stay, since the set was cut
                    // before its "}".
                    sqlCmdNew = sqlCmdNew.Replace(queryMdxColumnName, hintFilter);
                } // pos

                // ********************************
                // this needs improovement.. 
                // gotta get main view of the fields.. which here is always the left main list.. may move this to a quick init but after the spool.. because left list can change with a start edit init section.
                // I should be able to make it more generic using the Validated sql where list..
                if(_queryMainDetails == null)
                {
                    // Without main details there is no table to prune columns from, so only the
                    // hints are applied.
                    return sqlCmdNew;
                }
                // Second stage: main-table fields that no active non-having filter and no output
                // item reference are blanked in the outer select list and removed from the MDX,
                // once the checks below match the expected text shape.
                Schema.Table.Item queryOriginTable = _queryMainDetails.table;
                int mdxRemovedColumns = 0;
                foreach (Schema.Field.Item fieldPhysical in queryOriginTable.field.items)
                {
                    // A field counts as referenced when a filter with an operator and no having
                    // aggregate, or any output item, has codePath "/" followed by the field's
                    // code.
                    bool isFieldRef = false;
                    foreach (Query.Command.FilterItem filterItem in _queryItem.filter.items)
                    {
                        if (filterItem.codePath.Equals("/" + fieldPhysical.code))
                        {
                            if(filterItem.op != Query.Command.FilterOperator.None && filterItem.attributes.having == Query.Command.FilterHaving.None)
                            {
                                isFieldRef = true;
                                break; 
                            }
                        }
                    }
                    if (!isFieldRef)
                    {
                        foreach (Query.Command.OutputItem outputItem in _queryItem.output.items)
                        {
                            if (outputItem.codePath.Equals("/" + fieldPhysical.code))
                            {
                                isFieldRef = true;      // code only
                                break;
                            }
                        }
                    }

                    if (isFieldRef == false)
                    {
                        // Fields whose SQL name contains a brace are left alone, as are names that
                        // appear after a dot anywhere in sqlCmd.
                        if (fieldPhysical.sql.name.Contains("{"))
                        {
                            continue;
                        } 
                        if (sqlCmd.Contains("." + fieldPhysical.sql.name))
                        {
                            continue;   // must have table alias..
                        }
                        if (BuildMdxColumns(fieldPhysical, sqlCmd, sqlCmdLowerCase, posOpenrowset, out queryMdxColumnName, out baseMdxColumnName, out filterMdxColumnBase) == false)
                        {
                            continue;
                        }
                        // pos2 is where the set text starts after openrowset, and pos3 is the
                        // closing brace that follows it.
                        int pos2 = sqlCmd.IndexOf(queryMdxColumnName, posOpenrowset);
                        if (pos2 <= 0)
                        {
                            continue;
                        }
                        int pos3 = sqlCmd.IndexOf("}", pos2);
                        if (pos3 <= 0)
                        {
                            continue;
                        }
                        // Skips the field when the closing brace lies beyond the bound computed
                        // from pos2 and the set length.
                        if (pos3 > (pos2 + pos2 + queryMdxColumnName.Length + 20))
                        {
                            continue;           // prelim check
                        }
                        // Get tuple including cast..  work backwards... 
                        int posCommaTupleStart = 0;
                        int posbufferus = 0;    // don't deal with part in nmm.. will do in the crossjoin.. 
                        // Walks back over at most 11 characters from the set start to find where
                        // its tuple entry begins. A comma is included in the cut so removing it
                        // also drops the separator, an opening parenthesis is excluded, and a
                        // closing brace ends the search with no start.
                        for (int i = pos2; i > 0; i--)     // work back
                        {
                            if (i < (pos2 - 10))
                            {
                                // will want this here during testing..
                                break;// got a buffer for tuple    *PERF should shorten? 
                            }
                            if (sqlCmd.Substring(i, 1).Equals(","))
                            {
                                posCommaTupleStart = i;
                                break;
                            }
                            if (sqlCmd.Substring(i, 1).Equals("("))
                            {
                                posCommaTupleStart = i + 1;
                                break;
                            }
                            if (sqlCmd.Substring(i, 1).Equals("}"))
                            {
                                break;                // don't care.. hmmm..
                            }

                        }
                        // No start found leaves this field in the command.
                        if (posCommaTupleStart <= 0)
                        {
                            continue;
                        }
                        // tupleText runs from that start through the closing brace, e.g. ",
                        // {[Product].[Category].[Category].members}".
                        string tupleText = Strings.MidZ(sqlCmd, posCommaTupleStart, pos3 - posCommaTupleStart + 1);

                        // The outer select aliases columns in double quotes, so a SQL name
                        // "[Category]" is searched for as: as "Category".
                        string sqlFieldName = " as " + fieldPhysical.sql.name.Replace("[", "\"").Replace("]", "\"");
                        pos2 = sqlCmd.IndexOf(sqlFieldName);
                        if (pos2 <= 0)
                        {
                            continue;
                        }
                        // An alias at or after openrowset lies inside the MDX text, not the outer
                        // select list, so the field is left alone.
                        if (pos2 > posOpenrowset)
                        {
                            continue;       // don't worry.. was passed openrowset part of stream
                        }
                        pos3 = pos2 + sqlFieldName.Length;
                        posCommaTupleStart = 0;
                        // Walks back from the alias to the start of that select item: a comma is
                        // kept, a line break is excluded, and positions below 5 end the search.
                        for (int i = pos2; i > 0; i--)     // work back
                        {
                            if (i < 5)
                            {
                                break;// got a buffer for tuple    *PERF should shorten? 
                            }
                            if (sqlCmd.Substring(i, 1).Equals(","))
                            {
                                posCommaTupleStart = i;
                                break;
                            }
                            if (sqlCmd.Substring(i, 1).Equals("\n") || sqlCmd.Substring(i, 1).Equals("\r"))
                            {
                                posCommaTupleStart = i + 1;
                                break;
                            }
                            if (sqlCmd.Substring(i, 1).Equals("}"))
                            {
                                break;                // don't care. 
                            }
                        }
                        if (posCommaTupleStart <= 0)
                        {
                            continue;
                        }
                        // fieldText2 is the whole select item up to and including its alias, e.g.
                        // , CAST(... AS nvarchar(100)) as "Category".
                        string fieldText2 = Strings.MidZ(sqlCmd, posCommaTupleStart, pos3 - posCommaTupleStart);
                        // Removal needs a cast( in the select item and both cut texts still
                        // present in sqlCmdNew, which earlier replacements may have changed.
                        if (fieldText2.ToLower().Contains("cast(") && sqlCmdNew.Contains(fieldText2) && sqlCmdNew.Contains(tupleText))
                        // already did pre check when building sql..
                        {
                             // last check..
                            int pos6 = sqlCmdNew.IndexOf(".[MEMBER_CAPTION]]]");
                            // Removal also needs sqlCmdNew to still hold at least two
                            // ".[MEMBER_CAPTION]]]" occurrences before openrowset. The second
                            // search starts 7 characters past the first hit, so it cannot find the
                            // same occurrence.
                            if (pos6 > 0 && pos6 < posOpenrowset)
                            {// first..
                                pos3 = sqlCmdNew.IndexOf(".[MEMBER_CAPTION]]]", pos6 + 7);         // second pos6 ??
                                if (pos3 > 0 && pos3 < posOpenrowset)
                                {
                                    // The select item becomes a null column named by the field's
                                    // code, keeping its leading comma if it had one, so the outer
                                    // column list keeps its count. The tuple is replaced by a
                                    // comment marker and counted in mdxRemovedColumns.
                                    if (fieldText2.Trim().StartsWith(",")) 
                                    {
                                        sqlCmdNew = sqlCmdNew.Replace(fieldText2, ",null as \"" + fieldPhysical.code + "\"");
                                    }
                                    else
                                    {
                                        sqlCmdNew = sqlCmdNew.Replace(fieldText2, "null as \"" + fieldPhysical.code + "\"");
                                    }
                                    sqlCmdNew = sqlCmdNew.Replace(tupleText, "/*REMOVED TUPLE " + fieldPhysical.code + "*/");
                                    mdxRemovedColumns++;
                                }
                            }
                        }
                    }
                } // codePhysical
                // build clause.. Crossjoin
                if (mdxRemovedColumns > 0 && sqlCmdLowerCase.IndexOf("crossjoin", posOpenrowset) > 0)
                {
                    // Runs only after a removal when the MDX holds a crossjoin. If exactly one
                    // caption occurrence is left before openrowset, the crossjoin keyword is taken
                    // out; with none, or with two or more, the command is returned as it stands.
                    int p0 = sqlCmdNew.IndexOf(".[MEMBER_CAPTION]]]");
                    if (p0 <= 0 || p0 > posOpenrowset)
                    {
                        return sqlCmdNew;
                    }
                    int p1 = sqlCmdNew.IndexOf(".[MEMBER_CAPTION]]]", p0 + 7);
                    if (p1 <= 0 || p1 > posOpenrowset)
                    {
                        // p0 is reused for the position of the crossjoin keyword in the rewritten
                        // command.
                        p0 = sqlCmdNew.ToLower().IndexOf("crossjoin", posOpenrowset);
                        // last check..
                        if (p0 <= 0)
                        {
                            return sqlCmdNew;
                        }
                        string crossJoinSql = " /*REMOVED CROSSJOIN*/ " + Strings.MidZ(sqlCmdNew, p0 + "crossjoin".Length, sqlCmdNew.Length);
                        for (int i = 0; i < crossJoinSql.Length; i++)
                        {
                            if (crossJoinSql.Substring(i, 1).Equals("{"))         // hit text or nothing
                            {
                                break;
                            }
                            if (crossJoinSql.Substring(i, 1).Equals(","))
                            {
                                crossJoinSql = crossJoinSql.Remove(i, 1);
                                break;
                            }
                        }
                        // Splices the rewritten tail onto the text that comes before the keyword.
                        sqlCmdNew = Strings.MidZ(sqlCmdNew, 0, p0 - 1) + crossJoinSql;
                    }
                }

                return sqlCmdNew;
            }
            catch (Exception e)
            {
                // Validation & error check
                _queryItem.status = new Status.Item(Status.Category.Error, "", e.Message, this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
                // On any exception the status records the error and the unmodified command is
                // returned, so hints and removals already applied to sqlCmdNew are dropped.
                return sqlCmd;
            }

        }

        /// <summary>
        /// Wraps fieldSQL in the SQL aggregate picked by the filter's having setting. For counts
        /// and averages it also sets the filter item's _dataType to Integer or Decimal.
        /// </summary>
        public void BuildSqlFieldWhereHavingLogic(ref string fieldSQL, FilterItem filterItem)
        {
            // build the sql part using the left of the whole part..
            if (fieldSQL.Contains("/*_AggrPresent*/"))
            {
                // The marker means the expression already holds an aggregate, so it is removed and
                // no further wrapping happens.
                fieldSQL = fieldSQL.Replace("/*_AggrPresent*/", "");
                return;
            }
            switch (filterItem.attributes.having)
            {
                case Query.Command.FilterHaving.None:
                    break;
                case Query.Command.FilterHaving.Sum:
                    fieldSQL = "SUM(" + fieldSQL + ")";
                    break;
                case Query.Command.FilterHaving.Count: // Default  Count(*)
                    filterItem._dataType = Schema.Field.CalDataType.Integer;
                    fieldSQL = "COUNT(" + fieldSQL + ")";
                    break;
                case Query.Command.FilterHaving.Average: // Default  AVG(*)
                    filterItem._dataType = Schema.Field.CalDataType.Decimal;
                    // Since && binds tighter than ||, this test is true whenever _platform is
                    // MsSQL; the average is then rounded to 4 decimal places, and other platforms
                    // get plain AVG.
                    if(this._queryMainDetails != null && _platform == Connection.Platform.MsSQL || _platform == Connection.Platform.MsSQL)
                    {
                        fieldSQL = "ROUND(AVG(" + fieldSQL + "),4)";      // added because of aggragate type changes for the charts in vis3 - float (as decimal is a flot type).. so float
                    }
                    else
                    {
                        fieldSQL = "AVG(" + fieldSQL + ")";
                    }
                    break;
                case Query.Command.FilterHaving.SumDistinct: // Default  Sum(*)
                    fieldSQL = "SUM(DISTINCT " + fieldSQL + ")";
                    break;
                case Query.Command.FilterHaving.CountDistinct: // Default  Count(*)
                    filterItem._dataType = Schema.Field.CalDataType.Integer;
                    fieldSQL = "COUNT(DISTINCT " + fieldSQL + ")";
                    break;
                case Query.Command.FilterHaving.AverageDistinct: // Default  AVG(*)
                    filterItem._dataType = Schema.Field.CalDataType.Decimal;
                    // Same platform rule as Average, applied to AVG(DISTINCT ...).
                    if (this._queryMainDetails != null && _platform == Connection.Platform.MsSQL || _platform == Connection.Platform.MsSQL)
                    {
                        fieldSQL = "ROUND(AVG(DISTINCT " + fieldSQL + "),4)";    // fix for float/decimal round issues.. really need to address general number handling the for the database future reports (may go both but for now..
                    }
                    else
                    {
                        fieldSQL = "AVG(DISTINCT " + fieldSQL + ")";
                    }
                    break;
                case Query.Command.FilterHaving.Min: // Default  Min(*)
                    fieldSQL = "MIN(" + fieldSQL + ")";
                    break;
                case Query.Command.FilterHaving.Max: // Default  Max(*)
                    fieldSQL = "MAX(" + fieldSQL + ")";
                    break;
                // Unknown having values leave fieldSQL unchanged.
                default:
                    // bad or old
                    break;
            }
        }

        /// <summary>
        /// Turns one filter value into a where condition through valueList. On entry fieldSQL is
        /// the column expression; on success it becomes the condition and true is returned. False
        /// comes only from a failed BuildSqlFieldAlais, and a list that fails to reload throws.
        /// Order: code match, description match, list reload with both matches repeated, then a
        /// from..to shortcut, then a plain equality.
        /// </summary>
        public bool BuildSqlFieldWhereValueList(galrarix.Schema.Field.ValueList.List valueList, FilterItem filterItem, Query.Command.Objects.ItemDetails filterDetails, string value, ref string fieldSQL, out string errorMessage)
        {
            // First.. Check Validated Where List
            errorMessage = "";
            // Codes are trimmed and compared case-insensitively against value, which itself is not
            // trimmed.
            for (int i = 0; i < valueList.items.Count; i++)
            {
                if (valueList.items[i].code.Trim().Equals(value, StringComparison.OrdinalIgnoreCase))
                {
                    // sqlWhere is a template: {_Field.SQL.Name} takes the column, _resolver parses
                    // the rest, and leftover {_ tokens go to BuildSqlFieldAlais. An empty result
                    // does not return, so the loop moves on to later items with fieldSQL already
                    // replaced.
                    if (valueList.items[i].sqlWhere.Trim().Length > 0)
                    {
                        fieldSQL = valueList.items[i].sqlWhere.Replace("{_Field.SQL.Name}", fieldSQL);
                        this._resolver.Parse(ref fieldSQL);
                        if (fieldSQL.Contains("{_"))
                        { 
                            if (fieldSQL.Contains("{_Field.SQL.Name}"))
                            {
                                fieldSQL = fieldSQL.Replace("{_Field.SQL.Name}", fieldSQL);
                            }
                            if (!this.BuildSqlFieldAlais(ref fieldSQL, filterDetails))
                            {
                                return false;
                            }
                        }
                        if (fieldSQL.Trim().Length > 0)
                        {
                            return true;
                        }
                    }
                    else
                    {
                        // attempt to build condition .. = 
                        if (valueList.items[i].outputValue.Length > 0)
                        {
                            // Without a template, outputValue gives an equality. VarChar columns
                            // get it in single quotes after _sqlUnicodeN, e.g. outputValue ABC
                            // ends the condition in 'ABC'; other types take it bare.
                            if (filterDetails.field.sql.dataType == Schema.Field.SqlDataType.VarChar)
                            {
                                fieldSQL = fieldSQL + "=" + this._sqlUnicodeN + "'" + valueList.items[i].outputValue + "'";
                            }
                            else
                            {
                                fieldSQL = fieldSQL + "=" + valueList.items[i].outputValue;
                            }
                            return true;
                        }
                        else
                        {
                            // A matched code with neither template nor output value yields " 1=1
                            // ", no constraint, only when the value is <ALL>.
                            if (value.Trim().Equals("<ALL>", StringComparison.OrdinalIgnoreCase))
                            {
                                fieldSQL = " 1=1 ";
                                return true;
                            }
                        }
                    }
                }
            }
            // Second pass matches trimmed descriptions the same way; an item whose code is <ALL>
            // yields no constraint before any template is looked at.
            for (int i = 0; i < valueList.items.Count; i++)
            {
                if (valueList.items[i].description.Trim().Equals(value, StringComparison.OrdinalIgnoreCase))
                {
                    if (valueList.items[i].code.Trim().Equals("<ALL>", StringComparison.OrdinalIgnoreCase))
                    {
                        fieldSQL = " 1=1 ";
                        return true;
                    }
                    if (valueList.items[i].sqlWhere.Trim().Length > 0)
                    {
                        fieldSQL = valueList.items[i].sqlWhere.Replace("{_Field.SQL.Name}", fieldSQL);
                        this._resolver.Parse(ref fieldSQL);
                        if (fieldSQL.Contains("{"))
                        {
                            fieldSQL = fieldSQL.Replace("{_Field.SQL.Name}", fieldSQL);
                        }
                        if (fieldSQL.Contains("{_"))
                        {
                            if (!this.BuildSqlFieldAlais(ref fieldSQL, filterDetails))
                            {
                                return false;
                            }
                        }
                        if (fieldSQL.Trim().Length > 0)
                        {
                            return true;
                        }
                    }
                    else
                    {
                        // attempt to build condition .. = 
                        if (valueList.items[i].outputValue.Length > 0)
                        {
                            if (filterDetails.field.sql.dataType == Schema.Field.SqlDataType.VarChar)
                            {
                                fieldSQL = fieldSQL + "=" + this._sqlUnicodeN + "'" + valueList.items[i].outputValue + "'";
                            }
                            else
                            {
                                fieldSQL = fieldSQL + "=" + valueList.items[i].outputValue;
                            }
                            return true;
                        }
                        // An item with only a description stands for the blank value: an empty
                        // string for VarChar columns, otherwise zero or null.
                        if (valueList.items[i].outputValue.Length == 0 && valueList.items[i].code.Length == 0 && valueList.items[i].description.Length > 0)       // what's this does ?   ""= ""
                        {
                            if (filterDetails.field.sql.dataType == Schema.Field.SqlDataType.VarChar)
                            {
                                fieldSQL = fieldSQL + "=" + this._sqlUnicodeN + "''";
                            }
                            else
                            {
                                fieldSQL = "( " + fieldSQL + "= 0 or " + fieldSQL + " is null )";     // use same logic as when blank value is empty - for query type job and gps
                            }
                            return true;
                        }

                    }
                }
            }
            
            // Neither pass matched, so the list is reloaded from the field's validation buffer.
            // _resolver temporarily holds the column in _fieldSQLName and an empty
            // _languageCodeOverride; both are reset after a successful load and before the throw.
            this._resolver._fieldSQLName = fieldSQL;
            this._resolver._languageCodeOverride = "";
            if (valueList.Load(filterDetails.field.behaviour.filter.validationBuffer, this._resolver, false, out errorMessage) == false)
            {
                this._resolver._languageCodeOverride = null;
                this._resolver._fieldSQLName = "";
                // Filter building stops with an exception that names the filter's codePath and
                // carries the load error.
                throw new Exception("Filter Item " + filterItem.codePath + " has an invalid Value List\r\n" + errorMessage);
            }
            this._resolver._languageCodeOverride = null;
            this._resolver._fieldSQLName = "";
             
            // The code and description passes repeat against the reloaded items, without the <ALL>
            // and description-only cases of the first round.
            for (int i = 0; i < valueList.items.Count; i++)
            {
                if (valueList.items[i].code.Trim().Equals(value, StringComparison.OrdinalIgnoreCase))
                {
                    if (valueList.items[i].sqlWhere.Trim().Length > 0)
                    {
                        fieldSQL = valueList.items[i].sqlWhere.Replace("{_Field.SQL.Name}", fieldSQL);
                        this._resolver.Parse(ref fieldSQL);
                        if (fieldSQL.Contains("{_"))
                        { 
                            if (fieldSQL.Contains("{"))
                            {
                                fieldSQL = fieldSQL.Replace("{_Field.SQL.Name}", fieldSQL);
                            }
                            if (!this.BuildSqlFieldAlais(ref fieldSQL, filterDetails))
                            {
                                return false;
                            }
                        }
                        if (fieldSQL.Trim().Length > 0)
                        {
                            return true;
                        }
                    }
                    else
                    {
                        // attempt to build condition .. = 
                        if (valueList.items[i].outputValue.Length > 0)
                        {
                            if (filterDetails.field.sql.dataType == Schema.Field.SqlDataType.VarChar)
                            {
                                fieldSQL = fieldSQL + "=" + this._sqlUnicodeN + "'" + valueList.items[i].outputValue + "'";
                            }
                            else
                            {
                                fieldSQL = fieldSQL + "=" + valueList.items[i].outputValue;
                            }
                            return true;
                        }
                    }
                }
            }
            for (int i = 0; i < valueList.items.Count; i++)
            {
                if (valueList.items[i].description.Trim().Equals(value, StringComparison.OrdinalIgnoreCase))
                {
                    if (valueList.items[i].sqlWhere.Trim().Length > 0)
                    {
                        fieldSQL = valueList.items[i].sqlWhere.Replace("{_Field.SQL.Name}", fieldSQL);
                        this._resolver.Parse(ref fieldSQL);
                        if (fieldSQL.Contains("{_"))
                        {
                            if (fieldSQL.Contains("{"))
                            {
                                fieldSQL = fieldSQL.Replace("{_Field.SQL.Name}", fieldSQL);
                            }
                            if (!this.BuildSqlFieldAlais(ref fieldSQL, filterDetails))
                            {
                                return false;
                            }
                        }
                        if (fieldSQL.Trim().Length > 0)
                        {
                            return true;
                        }
                    }
                    else
                    {
                        // attempt to build condition .. = 
                        if (valueList.items[i].outputValue.Length > 0)
                        {
                            if (filterDetails.field.sql.dataType == Schema.Field.SqlDataType.VarChar)
                            {
                                fieldSQL = fieldSQL + "=" + this._sqlUnicodeN + "'" + valueList.items[i].outputValue + "'";
                            }
                            else
                            {
                                fieldSQL = fieldSQL + "=" + valueList.items[i].outputValue;
                            }
                            return true;
                        }
                    }
                }
            }
            // A from..to value with text on both sides, e.g. "10..20", that no item matched
            // becomes " 1=1 " and adds no constraint; "..20" and "10.." fall through to the
            // equality below.
            if (value.Contains("..") && !value.StartsWith("..") && !value.EndsWith(".."))
            {
                fieldSQL = " 1=1 ";
                return true;
            }
            
            // give up and use value.. some may be quote protected
            fieldSQL = fieldSQL + "=" + BuildSqlFieldWhereGroomValue(0, filterItem) + "\r\n";  // default is a string 
            // When the groomed value carries no opening quote after "=", quotes are added by
            // turning "=" into "='" and the line break into "'\r\n", so t.Code=5\r\n becomes
            // t.Code='5'\r\n.
            if (!fieldSQL.Contains("='") && !fieldSQL.Contains("=" + this._sqlUnicodeN + "'"))
            {
                fieldSQL = fieldSQL.Replace("=", "='").Replace("\r\n", "'\r\n");     // for something like: = '1','2' we have to format it append the left ' and replace only the first new line with the other  '
            }
            return true;
        }
    }
}
