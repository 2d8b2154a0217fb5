/*
 * Turns a filter value that names another field's code path into the SQL for that field, so a
 * filter can compare against a column instead of a literal. The path is resolved against the main
 * query details, any needed join is added, and the field expression goes through the same alias
 * and where builders as ordinary fields. If the path cannot be resolved, an SQL comment is
 * returned instead.
 */
using galrarix.Library;
using galrarix.Query.Library;
using galrarix.Query.Command;
using galrarix.Query.Command.Objects;
using System;
using System.Data.SqlTypes;
using System.Linq;
using System.Linq.Expressions;

namespace galrarix.Query.Sql
{
    public partial class Builder
    {
        public string BuildSqlFieldWhereGroomValueFieldCompare (int valueIndex, galrarix.Query.Command.FilterItem filterItem, string value)
        {
            string codePath = galrarix.Query.Library.Filter.FilterFieldComparisonGetCodePath(value);
            // The caller's filterItem is left as it is; the copy loses its child items and gets
            // the Equal operator before going to the where builders.
            galrarix.Query.Command.FilterItem filterItemNew = filterItem.Clone(true);
            filterItemNew.items.Clear();
            filterItemNew.op = FilterOperator.Equal;
            ItemDetails itemDetail = new ItemDetails(_queryMainDetails.table);
            if (_queryMainDetails.FindCodePath(codePath, out itemDetail, _queryItem, _queryMainDetails, _queryItem.status, _resolver))            
            {
                // Join numbering starts one past the current table count, for example 4 when three
                // tables are listed.
                int i = _sql.tableList.items.Count + 1;
                BuildSqlSectionFromJoinListCheck(itemDetail, _sql.tableList.items[0], ref i);
                string sqlClause = itemDetail.field.sql.name;
                // Clauses containing a "{?Filter." placeholder get no alias.
                if (!sqlClause.Contains("{?Filter."))
                {
                    BuildSqlFieldAlais(ref sqlClause, itemDetail);
                }
                BuildSqlFieldWhere(ref sqlClause, filterItemNew, itemDetail, false);
                BuildSqlFieldWhereHavingLogic(ref sqlClause, filterItemNew);
                // The original item's operator is checked here, because the copy's operator is now
                // Equal.
                if (filterItem.op == FilterOperator.IsLike || filterItem.op == FilterOperator.NotIsLike)
                {
                    BuildSyntax(Syntax.Concatenate, ref sqlClause, 0, 0, "'%'");
                }
                return sqlClause;
            }
            else
            {
                return "/*INVALID FILTER COMPARISON CODE PATH " + BuildSqlCommentText(value) + " */";
            }
        }

        private static string BuildSqlCommentText(string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return string.Empty;
            }
            return text.Replace("/*", "/ *").Replace("*/", "* /");
        }

        public string BuildSqlFieldWhereGroomValue(int valueIndex,galrarix.Query.Command.FilterItem filterItem)
        {
            // Only the value at index 1 passes true.
            return BuildSqlFieldWhereGroomValue(valueIndex, filterItem, (valueIndex == 1));
        }
    }
}
