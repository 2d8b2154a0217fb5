/*
 * Orders ListView rows by the text of one sub-item column. Values of 16 to 25 characters that both
 * pass the date check, with the left one starting with a digit, compare by date; everything else
 * compares as strings. Setting reverse flips the order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using galrarix.Library;

namespace galrarix.Windows.Lookup
{
    /// <summary>
    /// 列表項目比較類
    /// </summary>
    public class ListViewItemComparer : System.Collections.IComparer
    {
        public bool reverse = false;//是否反序
        private int col;//要比較的列
        //構造器，預設打開的時候依first column排序
        public ListViewItemComparer() { col = 0; }
        public ListViewItemComparer(int column, bool reverse)
        {
            col = column;
            this.reverse = reverse;
        }
        public int Compare(object x, object y)
        {
            try
            {
                // A row missing the chosen column counts as equal to any other row.
                if (((ListViewItem)x).SubItems.Count - 1 < col || ((ListViewItem)y).SubItems.Count - 1 < col) return 0;
                String l = ((ListViewItem)x).SubItems[col].Text;
                String r = ((ListViewItem)y).SubItems[col].Text;
                int res = -1;
                if ((l.Length > 15 && l.Length <= 25) && (r.Length > 15 && r.Length <= 25))
                {
                    if ("0123456789".IndexOf(l.Substring(0, 1)) >= 0 && Data.IsDate(l, false) && Data.IsDate(r, false))
                    {
                        // Both dates are rewritten as zero-padded year-first text so that plain
                        // string order matches time order, for example 2023-01-05 sorts before
                        // 2023-11-05.
                        res = String.Compare(Data.ValDateTime(l, false).ToString("yyyy-MM-dd HH:mm:ss"), Data.ValDateTime(r, false).ToString("yyyy-MM-dd HH:mm:ss"));
                    }
                    else
                    {
                        res = String.Compare(l, r);
                    }
                }
                else
                {
                    res = String.Compare(l, r);
                }
                // Negating the result turns ascending order into descending.
                if (reverse) return -res;
                else return res;
            }
            catch
            {
                // Any exception during the comparison yields 0, so those rows count as equal.
                return 0;
            }
        }
    }
}
