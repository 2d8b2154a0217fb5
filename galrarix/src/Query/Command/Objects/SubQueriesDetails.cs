/*
 * Pairs the current-row and previous-row RowItem lists for subqueries, and both start empty, not
 * null.
 */
using galrarix.Query.Data;
using System.Collections.Generic;
using System.Web;

namespace galrarix.Query.Command.Objects
{
    public class SubQueriesDetails
    {
        public List<RowItem> CurrentRowSubQuery = new List<RowItem>();
        public List<RowItem> PreviousRowSubQuery = new List<RowItem>();

    }
}
