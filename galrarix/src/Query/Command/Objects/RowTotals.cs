/*
 * Plain data holders for row totals. A list wraps weighted-average work items, and RowTotals keeps
 * a row count, a list of output indexes and several RowItem accumulators, with no methods of its
 * own.
 */
using System.Collections.Generic;
using System.Web;
using galrarix.Query.Data;

namespace galrarix.Query.Command.Objects
{
    public class RowTotalsWeightAverageWorkListItem
    {
        public int outputIndex;
        public decimal value;
        public decimal total;
        public bool isNull;
        public RowTotalsWeightAverageWorkListItem() { }
        /// <summary>
        /// Sets only the three given fields, so isNull keeps its default of false unless it is set
        /// afterwards.
        /// </summary>
        public RowTotalsWeightAverageWorkListItem(int outputIndex, decimal value, decimal total)
        {
            this.outputIndex = outputIndex;
            this.value = value;
            this.total = total;
        }
    }

    public class RowTotalsWeightAverageWorkList
    {
        public List<RowTotalsWeightAverageWorkListItem> item =  new List<RowTotalsWeightAverageWorkListItem>();
    }


    public class RowTotals
    {
        public int rowCount = 0;
        public string lastBuffer = "";
        public List<int> outputListIndex;
        public RowItem rowItem = new RowItem();
        public RowItem rowItemBeforeAverage = new RowItem();
        public RowItem rowItemCount = new RowItem();
        public RowItem rowItemWeightedAvgTotal = new RowItem();
        public RowItem rowItemWeightedAvgValue = new RowItem();
        /// <summary>
        /// Starts at -1, which is never a valid list position, while each RowItem field starts as a
        /// new empty instance rather than null.
        /// </summary>
        public int index = -1;
        public string code = "";
    }
}
