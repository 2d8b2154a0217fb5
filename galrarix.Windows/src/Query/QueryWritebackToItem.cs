/*
 * Plain data holders: a list of items, each pairing a display item with a mode that defaults to
 * Query, a description and two mapping strings.
 */
using galrarix.Gateway;
using galrarix.Library;
using galrarix.Types;
using galrarix.Types.Writeback;
using System.Collections.Generic;
using System.Windows;

namespace galrarix.Windows.Query
{
    public class QueryWritebackToList
    {
        public List<QueryWritebackToItem> items = new List<QueryWritebackToItem>();
    }

    public class QueryWritebackToItem
    {
        public DisplayItem wbDisplayItem;

        public enum Mode { Query, InputValue, Constant, None }
        public Mode mode = Mode.Query;

        public string description = "";

        /// <summary>
        /// Both mapping strings start empty rather than null.
        /// </summary>
        public string mapToQueryField = "";
        public string mapToConstant = "";
    }
}
