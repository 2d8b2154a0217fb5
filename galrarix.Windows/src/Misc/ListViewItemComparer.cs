/*
 * Orders ListView rows by the text in one column, comparing cells as date-times when both parse as
 * dates and as plain strings otherwise, with an optional reversed order.
 */
using System;
using System.Collections;
using System.Windows.Forms;

namespace galrarix.Windows.Misc
{
    public class ListViewItemComparer : IComparer
    {
        /// <summary>
        /// Public so a caller can flip the direction on an existing comparer.
        /// </summary>
        public bool reverse;
        private int col;
        public ListViewItemComparer()
        {
            col = 0;
        }
        public ListViewItemComparer(int column, bool reverse)
        {
            col = column;
            this.reverse = reverse;
        }
        public int Compare(object x, object y)
        {
            // Any failure, such as an argument that is not a ListViewItem or a column past a row's
            // subitems, makes the pair compare as equal.
            try
            {
            string buffer1 = ((ListViewItem)x).SubItems[col].Text;
            string buffer2 = ((ListViewItem)y).SubItems[col].Text;
            int retValue = -1;
            if (galrarix.Library.Data.IsDate(buffer1, false) && galrarix.Library.Data.IsDate(buffer2, false))
            {
                // Zero-padded fields from year down to second make text order follow time order.
                retValue = String.Compare(galrarix.Library.Data.ValDateTime(buffer1, false).ToString("yyyy-MM-dd HH:mm:ss"), galrarix.Library.Data.ValDateTime(buffer2, false).ToString("yyyy-MM-dd HH:mm:ss"));
            }
            else
            {
                retValue = String.Compare(buffer1, buffer2);
            }
            if (reverse)
            {
                // Negating the result gives descending order from the same comparison.
                return -retValue;
            }
            else
            {
                return retValue;
            }
            }
            catch { return 0; }
        }
    }
}
