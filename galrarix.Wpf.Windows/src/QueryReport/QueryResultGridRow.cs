/*
 * Wraps a query row for grid binding, keeping the source row and a flat array of its cell values.
 */
using System;
using xcdgEx=Xceed.Wpf.DataGrid;

namespace galrarix.Wpf.Windows.QueryReport
{
    public class QueryResultGridRow
    {        
        public galrarix.Query.Data.RowItem _rowItem;
        public QueryResultGridRow(galrarix.Query.Data.RowItem rowItem)
        {
            _rowItem = rowItem;
            // The array has one slot per cell, so a row with no cells gives an empty array.
            value = new Object[rowItem.cell.Count];
            for (int index = 0;index < rowItem.cell.Count;index++)
            {
                value[index] = rowItem.cell[index].value;
            }
        }
        public Object[] value { get; set; }
    }
}
