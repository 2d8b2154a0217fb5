/*
 * Holds state for a union: a Process, a query Item and RowTotals references, all null until they
 * are assigned.
 */
using galrarix.Query.Data;
using System.Collections.Generic;
using System.Web;

namespace galrarix.Query.Command.Objects
{
    public class UnionDetils
    {
        public Process process = null;
        /// <summary>
        /// Starts at -1, before any valid list index.
        /// </summary>
        public int currentIndex = -1;
        public bool eof = false;
        public Item queryItem = null;
        public RowTotals grandRowTotals = null;
        public string code = "";
        public string totalMode = "";
        public List<RowTotals> rowTotalsList = new List<RowTotals>();
        public RowTotals rowTotals = null;
        public bool preloadResults = false;
    }

}
