/*
 * Builds the GROUP BY, ORDER BY and WHERE sections of a generated SQL statement. It works from the
 * query's output items, filters, table list and user session, and writes the results into
 * _sql.groupBy, _sql.orderBy, _sql.where and _sql.having. Each section builder returns true on
 * success; on an exception it records an Error status on _queryItem.status and returns false
 * instead of throwing. Section text is built from "\r\n"-terminated terms, with {?SQL...},
 * {?Output...} and {_Table...} placeholders either replaced here or handed to _resolver.Parse.
 * BuildSqlSectionWhere resets _sql.where before building and uses BuildSqlSectionWhereStartWithAND
 * to decide when a fragment needs a "1=1" seed in front of it.
 */
using System;
using System.Windows.Forms;
using System.Linq;
using System.Reflection;
using galrarix.Library;
using galrarix.Schema;
using galrarix.Schema.Field;
using galrarix.Query.Command;
using galrarix.Query.Status;
using galrarix.Query.Command.Objects;
using galrarix.Server;

namespace galrarix.Query.Sql {
    public partial class Builder {

        //#################################################################################################
        public bool BuildSqlSectionGroupBy(SelectMode selectMode) {
            // Builds _sql.groupBy from the output items; only summary and aggregation queries group. In alias
            // mode, columns are referenced as F{i}, where i is the output item index, instead of
            // by their expressions. An empty statement leaves _sql.groupBy untouched. Errors are
            // recorded on _queryItem.status and false is returned.
            try {
                // Detail-style queries never group, and returning true here counts as success and
                // leaves _sql.groupBy as it was.
                if (_queryItem.mode != QueryMode.Aggregation && _queryItem.mode != QueryMode.Summary) return true;

                OutputItem oi;
                ItemDetails id;
                // oi and id are reused on every pass, and statement collects comma-separated
                // terms, each ending in "\r\n".
                string statement = "";
                // The loop index i is also the alias suffix for F{i} and FRK{i}, and i+1 is the
                // column ordinal used on one platform below.
                for (int i = 0; i < _queryItem.output.items.Count; i++) {
                    oi = _queryItem.output.items[i];

                    // Only Sum and None items can add a term; items with any other function match
                    // no case and contribute nothing.
                    switch (oi.function) {
                        case OutputFunction.Sum:
                            // A Sum item takes part only when it is an output filter whose field
                            // SQL holds an {?Aggregation placeholder; it is then grouped by the
                            // linked filter's field rather than by the summed value.
                            if (oi.details is ItemDetails && ((ItemDetails)oi.details).IsOutputFilter()) {
                                id = (ItemDetails)oi.details;

                                if (id.field.sql.name.Contains("{?Aggregation")) {
                                    int finalUnkIndex = -1;
                                    // The filter is chosen through linkIndex: the driver position
                                    // when dynamicColumnDriverFilterIndex is set, otherwise the
                                    // first link. For example, linkIndex {4,7} with driver index 1
                                    // gives filter 4... no, gives filter 7, and driver index -1
                                    // gives filter 4.
                                    if (id.outputFilter.dynamicColumnDriverFilterIndex > -1) {
                                        finalUnkIndex = id.outputFilter.linkIndex[id.outputFilter.dynamicColumnDriverFilterIndex];
                                    } else {
                                        // A Sum output filter with no links is skipped entirely.
                                        if (id.outputFilter.linkIndex.Length < 1) continue;
                                        finalUnkIndex = id.outputFilter.linkIndex[0];
                                    }

                                    if (_queryItem.filter.items[finalUnkIndex].details is ItemDetails) {
                                        galrarix.Schema.Field.Item itemField = ((ItemDetails)_queryItem.filter.items[finalUnkIndex].details).field;

                                        // In alias mode the alias is F{i} of the Sum item itself,
                                        // not of the filter it is linked to.
                                        if (selectMode == SelectMode.UseAlais) {
                                            if (statement.Length > 0) statement += ",";
                                            statement += "F" + i.ToString() + "\r\n";
                                        } else {
                                            string sqlFragement = itemField.sql.name;

                                            // Only {?Output.Mode} is rendered, as the quoted
                                            // literal "None"; any other {?Output.} placeholder
                                            // stays in the text.
                                            if (sqlFragement.Contains("{?Output.")) {
                                                sqlFragement = sqlFragement.Replace("{?Output.Mode}", "\"None\"");
                                            }

                                            // The alias rewrite runs before the duplicate test, so
                                            // the comparison uses the final text of the fragment.
                                            BuildSqlFieldAlais(ref sqlFragement, ((ItemDetails)_queryItem.filter.items[finalUnkIndex].details));

                                            // Several Sum items linked to the same filter produce
                                            // one GROUP BY term. The match is a substring test
                                            // that includes the trailing "\r\n", and it applies
                                            // only outside alias mode.
                                            if (statement.Contains(sqlFragement + "\r\n")) {
                                                continue;   //Already Agreeate
                                            }

                                            if (statement.Length > 0) statement += ",";
                                            statement += sqlFragement + "\r\n";
                                        }
                                    }
                                    // continue skips the break below, so a handled Sum item never
                                    // reaches the ranking addition.
                                    continue;
                                }
                            }
                            break;

                        case OutputFunction.None:
                            // Items carrying an SQL override bypass all the constant and subquery
                            // checks below, and also the ranking addition, because they break out
                            // of the case directly.
                            if (oi.function == OutputFunction.None && oi.expression != null && oi.expression.ContainsSqlOverride()) {
                                string overtideSql = "";
                                // An item with an SQL override is grouped by its alias when
                                // either the call or the builder-wide override asks for aliases;
                                // otherwise the override expression is rebuilt.
                                if (selectMode == SelectMode.UseAlais || _selectModeOverride == SelectMode.UseAlais) {
                                    overtideSql = "F" + i.ToString();
                                } else {
                                    // The override expression is rebuilt with the same index i
                                    // that the SELECT builder receives, so the GROUP BY term
                                    // matches that item's select text.
                                    overtideSql = BuildSqlSectionSelectExpession(oi.expression.buffer, i);
                                }
                                if (statement.Length > 0) statement += ",";
                                statement += overtideSql + "\r\n";
                                break;
                            }
                            // Every plain item is expected to carry ItemDetails. Any other details
                            // type makes this cast throw, which the outer catch turns into a false
                            // return.
                            id = (ItemDetails)oi.details;

                            // In alias mode every plain item is grouped by F{i}, even constants
                            // that the non-alias checks below would skip.
                            if (selectMode == SelectMode.UseAlais) {
                                if (statement.Length > 0) statement += ",";
                                statement += "F" + i.ToString() + "\r\n";
                            } else {
                                if (id.sql.field.StartsWith("0") || id.sql.field.Equals("null") || id.sql.field.StartsWith("'") || id.sql.field.StartsWith(_sqlUnicodeN + "'") || id.sql.field.Contains("/*_SuppressGroupBy*/")) {
                                    continue;
                                }

                                // Parenthesised expressions are tested three ways: a literal
                                // "(0)", a complete scalar subquery, and parentheses around
                                // nothing but a number.
                                if (id.sql.field.StartsWith("(")) {
                                    if (id.sql.field.StartsWith("(0)")) {
                                        continue; //SEEMS USELESS FOR GROUPING;
                                    }

                                    if (id.sql.field.ToLower().Contains("select")) {
                                        // Stripping all whitespace and lower-casing lets the shape
                                        // test work for any layout. For example, "( SELECT
                                        // x\r\nFROM t WHERE y=1 )" becomes
                                        // "(selectxfromtwherey=1)", which starts with "(select",
                                        // ends with ")" and contains both "from" and "where".
                                        string s = id.sql.field.Replace("\n", "").Replace("\r", "").Replace("\t", "").Replace(" ", "").ToLower();
                                        if (s.StartsWith("(select") && s.EndsWith(")") && s.Contains("from") && s.Contains("where")) {
                                            continue; //DONT GROUP ON COMPLETE SQUE
                                        }
                                    }
                                    if (id.sql.field.EndsWith(")")) {
                                        // Removing digits, dots and spaces reduces a bracketed
                                        // number to just its parentheses. For example, "( 12.5 )"
                                        // becomes "()", whose length is 2, so the item is skipped;
                                        // "(a+1)" becomes "(a+)", length 4, so it is kept.
                                        if (id.sql.field.Replace("0", "").Replace("1", "").Replace("2", "").Replace("3", "").Replace("4", "").Replace("5", "").Replace("6", "").Replace("7", "").Replace("8", "").Replace("9", "").Replace(".", "").Replace(" ", "").Length == 2) {
                                            continue; //DONT GROUP ON FUNCTIONS WITH NO DATA
                                        }
                                    }
                                }

                                // A field whose schema SQL depends on {?Output.Mode} is grouped by
                                // a copy of that schema SQL rendered for the GROUP BY section. In
                                // that copy only the GroupBy flag is 1, TestMode follows testMode,
                                // and Output.Mode is "None".
                                if (id != null && id.field != null && id.field.sql.name.Contains("{?Output.Mode}")) {
                                    // Line breaks and tabs are flattened and the text is trimmed,
                                    // so the StartsWith tests below see the first real token.
                                    string groupingStatement = id.field.sql.name.Replace("\n", " ").Replace("\r", " ").Replace("\t", " ").Trim();
                                    groupingStatement = groupingStatement.Replace("{?SQL.Section.Select}", "0");
                                    groupingStatement = groupingStatement.Replace("{?SQL.Section.Where}", "0");
                                    groupingStatement = groupingStatement.Replace("{?SQL.Section.GroupBy}", "1");
                                    groupingStatement = groupingStatement.Replace("{?SQL.Section.Writeback}", "0");

                                    if (testMode) {
                                        groupingStatement = groupingStatement.Replace("{?SQL.TestMode}", "1");
                                    } else {
                                        groupingStatement = groupingStatement.Replace("{?SQL.TestMode}", "0");
                                    }
                                    groupingStatement = groupingStatement.Replace("{?Output.Mode}", "\"None\"");
                                    BuildSqlFieldAlais(ref groupingStatement, id);
                                    BuildSqlFieldAlais(ref groupingStatement, id);


                                    // If the rendered text is empty or a constant, it is not
                                    // grouped. It still gets an F{i} alias term when the
                                    // builder-wide override asks for aliases.
                                    if (Strings.GroomWhiteSpace(groupingStatement).Length == 0 || Strings.GroomWhiteSpace(groupingStatement).StartsWith("0") || Strings.GroomWhiteSpace(groupingStatement).Equals("null") || Strings.GroomWhiteSpace(groupingStatement).StartsWith("'") || Strings.GroomWhiteSpace(groupingStatement).StartsWith(_sqlUnicodeN + "'")) {
                                        if (_selectModeOverride == SelectMode.UseAlais) {
                                            if (statement.Length > 0) statement += ",";
                                            statement += "F" + i.ToString() + "\r\n";
                                        }
                                        continue;
                                    }

                                    if (statement.Length > 0) statement += ",";
                                    statement += groupingStatement + "\r\n";
                                } else {
                                    if (id.sql.field.Contains("/*_SuppressGroupBy*/")) continue;

                                    if (statement.Length > 0) statement += ",";
                                    // On the Other platform with the platform code tested here,
                                    // grouping uses the 1-based column ordinal, so output item 0
                                    // becomes "1".
                                    if (_platform == galrarix.Connection.Platform.Other && IsPlatformCode("FoxPro")) {
                                        statement += (i + 1).ToString() + "\r\n";
                                    } else {
                                        try {
                                            // On MsSQL, a binary field whose original type is
                                            // geography, geometry or contains sqlgeography is
                                            // grouped through cast(... as varchar(max)), unless
                                            // the expression already holds a cast. Spatial values
                                            // cannot be compared directly in SQL Server, so the
                                            // grouping uses the text form.
                                            if (id != null && id.field != null && id.field.sql.dataType == SqlDataType.Binary) {
                                                if (_platform == galrarix.Connection.Platform.MsSQL) {
                                                    if(id.field.sql.orginal.dataType.Equals("geography", StringComparison.OrdinalIgnoreCase) || id.field.sql.orginal.dataType.Equals("geometry", StringComparison.OrdinalIgnoreCase) || id.field.sql.orginal.dataType.ToLower().Contains("sqlgeography")) {

                                                        if (!id.sql.field.Contains("cast(")) {
                                                            statement += "cast( " + id.sql.field + " as varchar(max) )\r\n";
                                                            // continue skips both the plain append below and the
                                                            // ranking addition for this item.
                                                            continue;
                                                        }
                                                    }
                                                }
                                            }
                                        } catch { }
                                        statement += id.sql.field + "\r\n";
                                    }
                                }
                            }

                            // When ranking is present, a ranked item with a sorting expression
                            // also groups by its FRK{i} alias, but only in alias mode.
                            if (_rankingPresent && id.IsRank() && selectMode == SelectMode.UseAlais && id.rank.sqlSorting.Length > 0) {
                                statement += ",FRK" + i.ToString() + "\r\n";
                            }
                            break;
                    }
                }
                // If no term was produced, _sql.groupBy keeps whatever value it already had.
                if (statement.Length > 0) {
                    // Any {?SQL.} flags still left in the collected terms are resolved for the
                    // GROUP BY section: GroupBy is 1, the other sections are 0, and TestMode
                    // follows testMode.
                    if (statement.Contains("{?SQL.")) {
                        statement = statement.Replace("{?SQL.Section.Select}", "0");
                        statement = statement.Replace("{?SQL.Section.Where}", "0");
                        statement = statement.Replace("{?SQL.Section.Writeback}", "0");
                        statement = statement.Replace("{?SQL.Section.GroupBy}", "1");
                        if (testMode) {
                            statement = statement.Replace("{?SQL.TestMode}", "1");
                        } else {
                            statement = statement.Replace("{?SQL.TestMode}", "0");
                        }
                    }
                    _sql.groupBy = "GROUP BY\r\n" + statement;
                }
                return true;
            } catch (Exception _ErrorException) {
                // The status records the exception message and the fully qualified method name,
                // and the exception itself is not passed on to the caller.
                _queryItem.status = new galrarix.Query.Status.Item(galrarix.Query.Status.Category.Error, "", _ErrorException.Message, this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
                return false;
            }
        }

        //#################################################################################################
        public bool BuildSqlSectionOrderBy() {
            // Builds ORDER BY from 1-based output positions, or from column expressions where that
            // is requested. Non-zero sort values give an explicit priority, with the sign giving
            // the direction. With no sort values, a default of up to three columns is appended to
            // whatever _sql.orderBy already holds.
            try {
                // specialSort applies on the Other platform with the tested platform code when the
                // connection's provider name contains the tested substring. In that case column
                // expressions are written instead of ordinals.
                bool specialSort = false;
                if (_platform == galrarix.Connection.Platform.Other && IsPlatformCode("FoxPro")) {
                    if (_queryMainDetails.connDetails != null && _queryMainDetails.connDetails.providerName.Contains("SqlServerCe")) {
                        specialSort = true;
                    }
                }

                //CALCULATE HIGHEST SORT ORDER,
                int highestSortValue = 0;
                // The absolute value of sort is the priority and its sign is the direction. For
                // example, sort values {0, -2, 1} give a highest value of 2.
                OutputItem oi;
                for (int i = 0; i < _queryItem.output.items.Count; i++) {
                    if (_queryItem.output.items[i].sort != 0 && Math.Abs(_queryItem.output.items[i].sort) > highestSortValue) {
                        highestSortValue = Math.Abs(_queryItem.output.items[i].sort);
                    }
                }

                // Default sort: at most the first three plain columns that can be compared.
                // Boolean, blob and geographic columns are skipped. Output filters
                // count only when ranked.
                if (highestSortValue == 0) {
                    // sortCount counts the columns written so far in the default ordering, and the
                    // loop stops at three.
                    int sortCount = 0;
                    for (int i = 0; i < _queryItem.output.items.Count; i++) {
                        oi = _queryItem.output.items[i];

                        // Only plain, non-aggregated items take part in the default ordering.
                        if (oi.function != OutputFunction.None) continue;

                        ItemDetails ss = oi.details as ItemDetails;
                        if (ss != null) {
                            // Boolean and Binary columns are left out of the default ordering; any
                            // item with ItemDetails is expected to have a field.
                            if (ss.field.sql.dataType.Equals(SqlDataType.Boolean)) continue;
                            if (ss.field.sql.dataType.Equals(SqlDataType.Binary)) continue;
                            if (ss.field.sql.dataType.Equals(SqlDataType.Binary)) continue;
                        }

                        // The default sort key is the item's 1-based column position.
                        int orderParam = i + 1;

                        bool wasRankting = false;
                        // A ranked item with a sorting expression is sorted by its rank's
                        // sqlSortIndex instead. It is also flagged so the output-filter exclusion
                        // below does not drop it.
                        if (_rankingPresent && ss != null && ss.IsRank()) {
                            if (ss.rank.sqlSorting.Length > 0) {
                                orderParam = ss.rank.sqlSortIndex;
                                wasRankting = true;
                            }
                        }

                        // Output-filter items that have a filter link are left out of the default
                        // ordering unless they are ranked.
                        if (oi.attributes.filterLink.Length > 0 && oi.details is ItemDetails) {
                            ss = oi.details as ItemDetails;
                            if (ss.IsOutputFilter()) {
                                if (!wasRankting) continue;
                            }
                        }
                        // In specialSort mode an item still counts toward the limit of three even
                        // when it has no SQL text and so adds nothing.
                        sortCount++;
                        if (specialSort) {
                            // This cast throws if the details are not ItemDetails, and the outer
                            // catch then reports an error.
                            galrarix.Query.Command.Objects.ItemDetails iod = (galrarix.Query.Command.Objects.ItemDetails)oi.details;
                            if (iod != null && iod.sql.field != null && iod.sql.field.Length > 0) {
                                string sortOverRider = iod.sql.field;
                                if (_sql.orderBy.Length == 0) {
                                    _sql.orderBy += sortOverRider;
                                } else {
                                    _sql.orderBy += "," + sortOverRider;
                                }
                            }

                        } else if (_sql.orderBy.Length == 0) {
                            _sql.orderBy += orderParam.ToString();
                        } else {
                            _sql.orderBy += "," + orderParam.ToString();
                        }

                        // For example, with item 0 Boolean and items 1 to 4 plain, the default
                        // ordering is "2,3,4", and item 4 is never reached.
                        if (sortCount >= 3) break;
                    }

                    // The header is added only if something was written, which avoids a bare ORDER
                    // BY.
                    if (_sql.orderBy.Length > 0) {
                        _sql.orderBy = "ORDER BY\r\n" + _sql.orderBy + "\r\n";
                    }
                } else {
                    // The explicit path replaces any earlier _sql.orderBy instead of appending to
                    // it.
                    _sql.orderBy = "ORDER BY\r\n";
                    // The outer loop walks priorities 1..highest and the inner loop walks the
                    // items, so items with equal |sort| keep item order and unused priorities add
                    // nothing. For example, item 0 with sort -2 and item 2 with sort 1 give "3,1
                    // DESC".
                    for (int sortValue = 1; sortValue <= highestSortValue; sortValue++) {
                        for (int i = 0; i < _queryItem.output.items.Count; i++) {
                            oi = _queryItem.output.items[i];

                            if (Math.Abs(oi.sort) == sortValue) {
                                int orderParam = i + 1;

                                bool wasRankting = false;
                                if (_rankingPresent) {
                                    ItemDetails _ss = oi.details as ItemDetails;
                                    if (_ss != null && _ss.IsRank()) {
                                        if (_ss.rank.sqlSorting.Length > 0) {
                                            orderParam = _ss.rank.sqlSortIndex;
                                            wasRankting = true;
                                        }
                                    }
                                }

                                // Here an output filter is skipped only when its filterLink
                                // contains "(" and the item is not ranked.
                                if (oi.attributes.filterLink.Length > 0 && oi.attributes.filterLink.Contains("(") && oi.details is ItemDetails && ((ItemDetails)oi.details).IsOutputFilter() && !wasRankting) {
                                    continue;
                                }

                                if (oi.sort > 0) {
                                    // specialSort or an [_SO] attribute sorts by the item's SQL
                                    // expression text; items with empty text add nothing.
                                    if (specialSort || (oi.attributes != null && oi.attributes.other.Contains("[_SO]"))) {
                                        galrarix.Query.Command.Objects.ItemDetails iod = (galrarix.Query.Command.Objects.ItemDetails)oi.details;
                                        if (iod != null && iod.sql.field != null && iod.sql.field.Length > 0) {
                                            string sortOverRider = iod.sql.field;
                                            // The header ends in "\r\n", which is how the first
                                            // term is recognised and written without a leading
                                            // comma.
                                            if (_sql.orderBy.EndsWith("\r\n") || _sql.orderBy.Length == 0) {
                                                _sql.orderBy += sortOverRider;
                                            } else {
                                                _sql.orderBy += "," + sortOverRider;
                                            }
                                        }
                                    } else {
                                        galrarix.Query.Command.Objects.ItemDetails iod = (galrarix.Query.Command.Objects.ItemDetails)oi.details;
                                        // Ascending ordinal sorting leaves out Binary-typed
                                        // fields.
                                        if (iod == null || iod.field == null || iod.field.sql.dataType != SqlDataType.Binary) {
                                            if (_sql.orderBy.EndsWith("\r\n") || _sql.orderBy.Length == 0) {
                                                _sql.orderBy += orderParam.ToString();
                                            } else {
                                                _sql.orderBy += "," + orderParam.ToString();
                                            }
                                        }
                                    }
                                } else {
                                    if (specialSort || (oi.attributes != null && oi.attributes.other.Contains("[_SO]"))) {
                                        galrarix.Query.Command.Objects.ItemDetails iod = (galrarix.Query.Command.Objects.ItemDetails)oi.details;
                                        if (iod != null && iod.sql.field != null && iod.sql.field.Length > 0) {
                                            string sortOverRider = iod.sql.field;
                                            if (_sql.orderBy.EndsWith("\r\n") || _sql.orderBy.Length == 0) {
                                                _sql.orderBy += sortOverRider + " DESC";
                                            } else {
                                                _sql.orderBy += "," + sortOverRider + " DESC";
                                            }
                                        }
                                    } else {
                                        if (_sql.orderBy.EndsWith("\r\n") || _sql.orderBy.Length == 0) {
                                            _sql.orderBy += orderParam.ToString() + " DESC";
                                        } else {
                                            _sql.orderBy += "," + orderParam.ToString() + " DESC";
                                        }
                                    }
                                }
                            }
                        }
                    }
                    // If nothing was added after the header, the section is cleared so no empty
                    // ORDER BY is emitted.
                    if (_sql.orderBy.Length == "ORDER BY\r\n".Length) {
                        _sql.orderBy = "";
                        return true;
                    } else {
                        _sql.orderBy += "\r\n";
                    }
                }
                return true;
            } catch (Exception _ErrorException) {
                _queryItem.status = new galrarix.Query.Status.Item(galrarix.Query.Status.Category.Error, "", _ErrorException.Message, this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
                return false;
            }
        }

        //#################################################################################################
        public bool BuildSqlSectionWhereStartWithAND(string where) {
            // Returns true when a WHERE fragment opens with an AND connector, so callers know to
            // prefix "1=1". Empty text, J0 aliases, quoted or bracketed names, and 1=1 or 8=8
            // seeds all count as starting with an operand.
            if (where.Length == 0 || where.StartsWith("J0") || where.StartsWith("\nJ0") || where.StartsWith("\"") || where.StartsWith("[")) return false;
            if (where.StartsWith("1=1") || where.StartsWith("8=8")) return false;
            if (where.StartsWith("AND ") || where.StartsWith("\nAND ")) return true;

            // The fragment is upper-cased and leading whitespace is removed, so the tests below
            // are case-insensitive.
            string compared = where.ToUpper().TrimStart();

            // AND must be followed by a space, "(", CR, LF or tab somewhere in the text. For
            // example, "BRAND='X'" contains "AND", but only followed by "=", so the result is
            // false.
            if (!compared.Contains("AND")) return false;
            if (!compared.Contains("AND ") && !compared.Contains("AND(") && !compared.Contains("AND\r") && !compared.Contains("AND\n") && !compared.Contains("AND\t")) return false;

            // Block comments are passed to Strings.RemoveComments before the start test, so a
            // comment in front of the connector does not hide it.
            if (compared.Contains("/*")) {
                compared = Strings.RemoveComments(compared);
            }

            if (compared.StartsWith("AND")) {
                if (compared.StartsWith("AND ") || compared.StartsWith("AND(") || compared.StartsWith("AND\r") || compared.StartsWith("AND\n") || compared.StartsWith("AND\t")) {
                    return true;
                }
            }

            // Line breaks and tabs are turned into spaces and trimmed again before a second start
            // test.
            compared = compared.Replace("\r\n", " ").Replace("\r", " ").Replace("\n", " ").Replace("\t", " ").TrimStart();
            if (compared.StartsWith("AND ") || compared.StartsWith("AND(")) {
                return true;
            }

            // Text opening with ## or -- counts as AND-led when AND appears anywhere as a separate
            // connector. For example, "-- note\n x=1 AND y=2" becomes "-- NOTE  X=1 AND Y=2",
            // which contains " AND ", so the result is true.
            if (compared.StartsWith("##")) {
                if (compared.Contains(" AND ") || compared.Contains(")AND ") || compared.Contains("AND(")) {
                    return true;
                }
            }

            if (compared.StartsWith("--")) {
                if (compared.Contains(" AND ") || compared.Contains(")AND ") || compared.Contains("AND(")) {
                    return true;
                }
            }

            return false;
        }

        //#################################################################################################
        public bool BuildSqlSectionWhere() {
            // Builds WHERE in a fixed order: the main table's condition, the series-mode wrapper,
            // every table's global condition, filters, HAVING, top-N and the security role, then
            // the WHERE header. Access denial, table denial, query suppression and test mode are
            // appended last as always-false predicates.
            try {
                // WHERE is rebuilt from scratch on every call.
                _sql.where = "";

                // The main table is tableList.items[0], so at least one table must be listed
                // whenever a table-level condition exists.
                if (_queryMainDetails.table.sql.where.Length > 0) {
                    //TABLE LEVEL WHERE - EXPRESSION WILL BE ADDED TO EVERY QUERY ON THIS TABLE
                    string outputWhere = _queryMainDetails.table.sql.where.Replace("{_Table.Alias}", _sql.tableList.items[0].alais) + "\r\n";
                    if (outputWhere.Contains("{_Table")) {
                        outputWhere = outputWhere.Replace("{_Table.Code}", _sql.tableList.items[0].tableItem.code) + "\r\n";
                        outputWhere = outputWhere.Replace("{_Table.SQL.Name}", _sql.tableList.items[0].tableItem.sql.orginal.name) + "\r\n";

                        outputWhere = outputWhere.Replace("{_Table.SQL.Orginal.Name}", _sql.tableList.items[0].tableItem.sql.orginal.name) + "\r\n";
                        outputWhere = outputWhere.Replace("{_Table.SQL.Original.Name}", _sql.tableList.items[0].tableItem.sql.orginal.name) + "\r\n";

                        outputWhere = outputWhere.Replace("{_Table.SQL.Orginal.Schema}", _sql.tableList.items[0].tableItem.sql.orginal.schema);
                        outputWhere = outputWhere.Replace("{_Table.SQL.Original.Schema}", _sql.tableList.items[0].tableItem.sql.orginal.schema);
                    }
                    
                    // Fragments containing {?SQL.Contains are not parsed here. Others are resolved
                    // by _resolver.Parse; a result of only whitespace is dropped, and {_Table}
                    // placeholders produced by resolution are substituted again.
                    if (!outputWhere.Contains("{?SQL.Contains")) {
                        _resolver.Parse(ref outputWhere);
                        if (Strings.GroomWhiteSpace(outputWhere).Length == 0) {
                            outputWhere = "";
                        } else if (outputWhere.Contains("{_Table")) {
                            outputWhere = outputWhere.Replace("{_Table.Alias}", _sql.tableList.items[0].alais) + "\r\n";
                            outputWhere = outputWhere.Replace("{_Table.Code}", _sql.tableList.items[0].tableItem.code) + "\r\n";
                            outputWhere = outputWhere.Replace("{_Table.SQL.Name}", _sql.tableList.items[0].tableItem.sql.orginal.name) + "\r\n";

                            outputWhere = outputWhere.Replace("{_Table.SQL.Orginal.Name}", _sql.tableList.items[0].tableItem.sql.orginal.name) + "\r\n";
                            outputWhere = outputWhere.Replace("{_Table.SQL.Original.Name}", _sql.tableList.items[0].tableItem.sql.orginal.name) + "\r\n";

                            outputWhere = outputWhere.Replace("{_Table.SQL.Orginal.Schema}", _sql.tableList.items[0].tableItem.sql.orginal.schema) + "\r\n";
                            outputWhere = outputWhere.Replace("{_Table.SQL.Original.Schema}", _sql.tableList.items[0].tableItem.sql.orginal.schema) + "\r\n";
                        }
                    }

                    // An AND-led fragment gets a "1=1" seed so the clause stays valid; for
                    // example, "AND status=1" becomes "1=1\nAND status=1".
                    if (BuildSqlSectionWhereStartWithAND(outputWhere)) {
                        _sql.where = "1=1\n" + outputWhere;
                    } else {
                        _sql.where = outputWhere;
                    }
                }

                // In series mode, conditions that reference J001 columns are wrapped so that rows
                // where all those columns are null pass as well.
                if (_seriesMode) {
                    if (_sql.where.Length > 0 && _sql.where.Contains("J001.")) {
                        try {
                            string modified, expressionBlock, requiredBlock, remainder;
                            int uniqueness;
                            // Operators and brackets are turned into spaces so each J001 reference
                            // ends at a space. For example, "J001.[Qty]>5" becomes "J001.[Qty] 5".
                            modified = _sql.where.Replace("\n", " ").Replace("\r", " ").Replace("\t", " ").Replace("=", " ").Replace("<", " ").Replace(">", " ").Replace(")", " ").Replace("+", " ");
                            requiredBlock = "";
                            // Each pass extracts one J001 reference, trying the bracketed, quoted,
                            // dotted and bare forms in that order. Every occurrence of it is then
                            // removed from the working copy, so a repeated column is listed only
                            // once, and the loop is capped at 99 passes.
                            for (uniqueness = 1; uniqueness < 100; uniqueness++) {
                                if (!modified.Contains("J001")) break;
                                if (Strings.FindBlock("J001.[", "]", ref modified, out expressionBlock, out remainder)) {
                                    if (requiredBlock.Length > 0) requiredBlock += " AND ";
                                    requiredBlock += expressionBlock + " IS NULL ";
                                    modified = modified.Replace(expressionBlock, "");
                                } else if (Strings.FindBlock("J001.\"", "\"", ref modified, out expressionBlock, out remainder)) {
                                    if (requiredBlock.Length > 0) requiredBlock += " AND ";
                                    requiredBlock += expressionBlock + " IS NULL ";
                                    modified = modified.Replace(expressionBlock, "");

                                } else if (Strings.FindBlock("J001.", " ", ref modified, out expressionBlock, out remainder)) {
                                    if (requiredBlock.Length > 0) requiredBlock += " AND ";
                                    requiredBlock += expressionBlock + " IS NULL ";
                                    modified = modified.Replace(expressionBlock, "");

                                } else if (Strings.FindBlock("J001", " ", ref modified, out expressionBlock, out remainder)) {
                                    // A bare J001 block is added only if it contains a dot;
                                    // otherwise it is simply removed so the loop can move on.
                                    if (expressionBlock.Contains(".")) {
                                        if (requiredBlock.Length > 0) requiredBlock += " AND ";
                                        requiredBlock += expressionBlock + " IS NULL ";
                                    }
                                    modified = modified.Replace(expressionBlock, "");
                                }
                            }

                            if (requiredBlock.Length > 0) {
                                // The result is "(every J001 column IS NULL) OR (original
                                // condition)". Any exception in this block is swallowed and leaves
                                // _sql.where unchanged.
                                _sql.where = "( " + requiredBlock + " )\r\n OR (\r\n" + _sql.where + " )\r\n";
                            }

                        } catch {
                        }
                    }

                    string addOnwhere, addOff;
                    // When the FROM text holds the series marker section, the first part found is
                    // replaced by an always-true " on 18=18". The second part, with its first " on
                    // " removed, is appended after " and " at the end of _sql.from.
                    if (_seriesOutputUseWhere && Strings.FindBlock("/*_seriesSecStart*/", "/*_seriesSecEnd*/", ref _sql.from, out addOff, out addOnwhere)) {
                        _sql.from = _sql.from.Replace(addOff, " on 18=18");
                        addOnwhere = Strings.ReplaceFirst(addOnwhere, " on ", "").Trim();
                        _sql.from += " and " + addOnwhere + "\r\n";
                    }
                }

                // Every listed table with a global condition contributes, the main table included,
                // and each uses its own alias. Here {_Table.SQL.Name} takes the table's sql.name.
                for (int i = 0; i < _sql.tableList.items.Count; i++) {
                    if (_sql.tableList.items[i].tableItem != null && _sql.tableList.items[i].tableItem.sql.whereGlobal.Length > 0) { //TABLE LEVEL WHERE - EXPRESSION WILL BE ADDED TO EVERY QUERY ON THIS TABLE
                        string outputWhere = _sql.tableList.items[i].tableItem.sql.whereGlobal.Replace("{_Table.Alias}", _sql.tableList.items[i].alais) + "\r\n";

                        if (outputWhere.Contains("{_Table")) {
                            outputWhere = outputWhere.Replace("{_Table.Code}", _sql.tableList.items[i].tableItem.code) + "\r\n";
                            outputWhere = outputWhere.Replace("{_Table.SQL.Name}", _sql.tableList.items[i].tableItem.sql.name) + "\r\n";

                            outputWhere = outputWhere.Replace("{_Table.SQL.Orginal.Name}", _sql.tableList.items[i].tableItem.sql.orginal.name) + "\r\n";
                            outputWhere = outputWhere.Replace("{_Table.SQL.Original.Name}", _sql.tableList.items[i].tableItem.sql.orginal.name) + "\r\n";

                            outputWhere = outputWhere.Replace("{_Table.SQL.Orginal.Schema}", _sql.tableList.items[i].tableItem.sql.orginal.schema);
                            outputWhere = outputWhere.Replace("{_Table.SQL.Original.Schema}", _sql.tableList.items[i].tableItem.sql.orginal.schema);
                        }

                        if (!outputWhere.Contains("{?SQL.Contains")) {
                            _resolver.Parse(ref outputWhere);
                            if (Strings.GroomWhiteSpace(outputWhere).Length == 0) {
                                outputWhere = "";
                            }
                        }

                        if (outputWhere.Length > 0) {
                            if (outputWhere.Contains("{_Table")) {
                                outputWhere = outputWhere.Replace("{_Table.Alias}", _sql.tableList.items[i].alais) + "\r\n";
                                outputWhere = outputWhere.Replace("{_Table.Code}", _sql.tableList.items[i].tableItem.code) + "\r\n";
                                outputWhere = outputWhere.Replace("{_Table.SQL.Name}", _sql.tableList.items[i].tableItem.sql.name) + "\r\n";

                                outputWhere = outputWhere.Replace("{_Table.SQL.Orginal.Name}", _sql.tableList.items[i].tableItem.sql.orginal.name) + "\r\n";
                                outputWhere = outputWhere.Replace("{_Table.SQL.Original.Name}", _sql.tableList.items[i].tableItem.sql.orginal.name) + "\r\n";

                                outputWhere = outputWhere.Replace("{_Table.SQL.Orginal.Schema}", _sql.tableList.items[i].tableItem.sql.orginal.schema) + "\r\n";
                                outputWhere = outputWhere.Replace("{_Table.SQL.Original.Schema}", _sql.tableList.items[i].tableItem.sql.orginal.schema) + "\r\n";
                            }

                            // The first contributor is seeded with 1=1 if it is AND-led. Later
                            // ones drop a bare "1=1", are appended as they are when AND-led, and
                            // are otherwise joined with "AND\r\n". For example, "a=1\r\n" followed
                            // by "b=2" gives "a=1\r\nAND\r\nb=2\r\n".
                            if (_sql.where.Length == 0) {
                                if (BuildSqlSectionWhereStartWithAND(outputWhere)) {
                                    _sql.where = "1=1\r\n" + outputWhere;
                                } else {
                                    _sql.where = outputWhere;
                                }                                
                            } else {
                                if (!Strings.GroomWhiteSpace(outputWhere).Equals("1=1")) {
                                    if (BuildSqlSectionWhereStartWithAND(outputWhere)) {
                                        _sql.where += outputWhere;
                                    } else {
                                        _sql.where += "AND\r\n" + outputWhere;
                                    }
                                }
                            }
                        }
                    }
                }

                // Filter conditions are appended to the WHERE text by reference. The same builder
                // runs again with its fourth argument true to fill _sql.having, but only when
                // having filters exist and the filter is not distinct.
                BuildSqlSectionWhereBasedOnFilters(ref _sql.where, null, "", false, false);
                if (_queryMainDetails.filterHavingPresent && !_queryItem.filter.distinct) {
                    BuildSqlSectionWhereBasedOnFilters(ref _sql.having, null, "", true, false);
                    if (_sql.having.Length > 0) _sql.having = "HAVING\r\n" + _sql.having;
                }

                // A top-N limit is expressed as a WHERE predicate built by BuildSyntax, as a
                // percentage or a count. It is skipped when _suppressTop is set, and an empty
                // syntax result adds nothing.
                if (_suppressTop == false && _queryItem.filter.top > 0) { //BUILD TOP N CLAUSE STATEMENT
                    string statement = "";
                    if (_queryItem.filter.topPercent) {
                        BuildSyntax(Syntax.TopPercentWhere, ref statement, _queryItem.filter.top, 0);
                    } else {
                        BuildSyntax(Syntax.TopWhere, ref statement, _queryItem.filter.top, 0);
                    }

                    if (statement.Length > 0) {
                        if (_sql.where.Length > 0) _sql.where += " AND ";
                        _sql.where += statement + "\r\n";
                    }
                }

                //WHERE SECURITY: Final WHERE STATEMENT (xlsCentre login user security profiles and access rights)
                if (_sql.whereSecurityRole.Length > 0) {
                    // The security role text is seeded with 1=1 when WHERE is empty, then
                    // consumed, so a repeated call does not append it twice.
                    if (_sql.where.Length == 0) _sql.where = "1=1\n";
                    _sql.where += _sql.whereSecurityRole;
                    _sql.whereSecurityRole = "";
                }

                //SQL WHERE STARLT
                if (_sql.where.Length > 0) {
                    // The header is added only to non-empty text. Each step below checks the
                    // length to choose between starting "WHERE ..." and appending "AND ...".
                    _sql.where = "WHERE\r\n" + _sql.where;
                }

                galrarix.Query.Command.Objects.MainDetails mainDetails = (galrarix.Query.Command.Objects.MainDetails)_queryItem.details;
                // Only the first runtime product setting that matches the product ID and codeSub
                // is applied, and the loop then stops. _userSync skips these product checks
                // entirely.
                foreach (galrarix.Server.ProductSettings.Item psItem in mainDetails.userSession.user.productSettings.runtime.items) {
                    if (psItem.productID.Equals(mainDetails.product.ID) && psItem.codeSub.Equals(mainDetails.product.codeSub)) {
                        if (_userSync) {
                            break;
                        }

                        // A non-system product without access granted gets an always-false
                        // predicate, so the query returns no rows.
                        if (!psItem.accessGranted) {
                            if (mainDetails.product.IsSystem()) {
                                break;
                            }

                            if (_sql.where.Length == 0) {
                                _sql.where = "WHERE 1=9 /*Site Setup - Product Access Denied*/\r\n";
                            } else {
                                _sql.where += "\r\nAND 1=9 /*Site Setup - Product Access Denied*/\r\n";
                            }
                        } else {
                            // In the web app, a product lacking browser permission also gets an
                            // always-false predicate.
                            if (App.ID == galrarix.App.AppID.WebApp && !psItem.AppPermissions(galrarix.Types.Product.PermissionsCat.Browser)) {

                                if (_sql.where.Length == 0) {
                                    _sql.where = "WHERE 1=90  /*Site Setup - Web Channel Access Denied*/\r\n";
                                } else {
                                    _sql.where += "\r\nAND 1=90  /*Site Setup - Web Channel Access Denied*/\r\n";
                                }
                            }
                        }

                        break;
                    }
                }

                // Denied table access adds an always-false predicate unless _userSync is set.
                if (mainDetails.tableAccessDenied && _userSync == false) {
                    if (_sql.where.Length == 0) {
                        _sql.where = "WHERE 1=3\r\n"; /*table access denied*/
                    } else {
                        _sql.where += "\r\nAND 1=3\r\n"; /*table access denied*/
                    }
                }

                // A suppressed query gets another always-false predicate, so it can run without
                // returning rows.
                if (mainDetails.querySuppress) {
                    if (_sql.where.Length == 0) {
                        _sql.where = "WHERE 1=55\r\n";
                    } else {
                        _sql.where += "\r\nAND 1=55\r\n";
                    }
                }

                // Test mode also makes the query return no rows by adding an always-false
                // predicate.
                if (testMode) {
                    if (_sql.where.Length == 0) {
                        _sql.where = "WHERE 1=4\r\n";
                    } else {
                        _sql.where += "\r\nAND 1=4\r\n";
                    }
                }

                return true;
            } catch (Exception _ErrorException) {
                // Like the other section builders, a failure is reported through _queryItem.status
                // and a false return instead of an exception.
                _queryItem.status = new galrarix.Query.Status.Item(galrarix.Query.Status.Category.Error, "", _ErrorException.Message, this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
                return false;
            }
        }
    }
}
