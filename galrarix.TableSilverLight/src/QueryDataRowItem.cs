/*
 * Holds one table row: a category string and an object array with one converted cell per column of
 * the owning QueryDataList. A string indexer lets bindings ask for a cell by a mode letter plus a
 * column index. The category's "{T:" and "{S:" prefixes mark total rows and their level.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using System.Windows.Browser;
using System.Windows.Printing;
using System.Windows.Controls.Data;
using System.Windows.Controls.Data.Input;

namespace galrarix.TableSilverLight {
    public class QueryDataRowItem {

        public QueryDataList  parent;
        public string category = "";

        /// <summary>
        /// Leaves parent and value null; only the other constructor gives the row its cells.
        /// </summary>
        public QueryDataRowItem() {
        }

        public QueryDataRowItem(QueryDataList parent) {
            this.parent = parent;
            // The array size is fixed from the column count at construction, so the columns must
            // be loaded before rows are made.
            value = new object[this.parent.columns.Count];
        }

        public object[] value { get; set; }

        /// <summary>
        /// The first character picks the mode and the rest is the column index. "s3" returns cell 3
        /// with a Uri turned into its string, "i3" returns the "_Image=" section of a link string
        /// or "" for other values, and any other letter, such as "v3", returns the raw cell.
        /// Assignments through the indexer are ignored.
        /// </summary>
        public object this[string index] {
            get {
                if (index.StartsWith("s")) {
                    object data = value[Convert.ToInt32(index.Substring(1, index.Length - 1))];
                    if (data is Uri) {
                        return data.ToString();
                    }
                    else {
                        return data;
                    }
                }
                else if (index.StartsWith("i")) {
                    object data = value[Convert.ToInt32(index.Substring(1, index.Length - 1))];
                    if (data is string) {
                        return Library.SectionValueGet((string)data, "_Image=");
                    }
                    return "";
                }
                else {
                    return value[Convert.ToInt32(index.Substring(1, index.Length - 1))];
                }
            }
            set {
            }
        }

        public bool IsTotalRow() {
            if (category.Length == 0) {
                return false;
            }
            if (category.StartsWith("{T:") || category.StartsWith("{S:")) {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Grand totals ("{T:") are level 0. Subtotals pass the one character after "{S:" to ValInt
        /// as their level. Empty or other categories give -1, which matches IsTotalRow returning
        /// false.
        /// </summary>
        public int TotalLevel() {
            if (category.Length == 0) {
                return -1;
            }
            if (category.StartsWith("{T:")) {
                return 0;
            }
            if (category.StartsWith("{S:")) {
                return Library.ValInt(Library.MidZ(category, "{S:".Length, 1));
            }
            return -1;
        }
    }
}
