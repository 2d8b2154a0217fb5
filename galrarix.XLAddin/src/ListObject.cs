/*
 * Wraps an Excel table (ListObject), held as a late-bound COM object, and exposes its ranges,
 * column names, rows, filter and display flags through reflection calls made with the Excel
 * culture. GetAllTables gathers the tables lying above, below, left or right of a start table into
 * a SortedList keyed by position, and it recurses from each table it finds.
 * TryGetNextAvailableTableName finds a table name not yet used in the workbook. Most members
 * swallow failures and return null, false or nothing. Resize, AutoFilterApplyFilter and
 * ListColumnCollection raise exceptions instead.
 */
using System;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Collections.Generic;

namespace galrarix.XLAddin
{
    class ListObject : IDisposable
    {
        /// <summary>
        /// Excel's ListObject; it is null after Dispose.
        /// </summary>
        private object _ListObject;
        public ListObject(object listObject)
        {
            _ListObject = listObject;
        }

        /// <summary>
        /// Name returns null when its read fails, so ToString can return null too.
        /// </summary>
        public override string ToString()
        {
            return this.Name;
        }

        internal enum GetAllTableDirection
        {
            Above,
            Below,
            Left,
            Right
        };

        /// <summary>
        /// Shorthand entry points; the Left and Right directions are reachable only by calling
        /// GetAllTables directly.
        /// </summary>
        internal static bool GetAllTablesAbove(ref SortedList<double, ListObject> SortedListObject,  ListObject startListObject) { return GetAllTables(GetAllTableDirection.Above, ref SortedListObject, startListObject); }
        internal static bool GetAllTablesBelow(ref SortedList<double, ListObject> SortedListObject, ListObject startListObject) { return GetAllTables(GetAllTableDirection.Below, ref SortedListObject, startListObject); }

        /// <summary>
        /// Results build up in the caller's list, which also acts as the visited set. Returns false
        /// if any COM call throws, and whatever was added before the error stays in the list.
        /// </summary>
        internal static bool GetAllTables(GetAllTableDirection direction, ref SortedList<double, ListObject> SortedListObject, ListObject startListObject)
        {
            try
            {
                //attention: nested Listobjects ar not supported as the parent is always the workbook
                ListObjects ListObjects = startListObject.Range.Parent.ListObjects;
                int ListObjectsCount = ListObjects.Count;

                // Adding the width or height gives the index just past the table's last column or
                // row; a table at column 3 spanning 2 columns gives 5.
                int startListObjectColumn = startListObject.Range.Column;
                int startListObjectColumnPlusWidth = startListObjectColumn + startListObject.Range.Columns.Count;

                int startListObjectRow = startListObject.Range.Row;
                int startListObjectRowPlusHeight = startListObjectRow + startListObject.Range.Rows.Count;

                bool criteria = false;

                for (int i = 0; i < ListObjectsCount; i++)
                {
                    Range Listrange = ListObjects.Item(i).Range;

                    switch (direction)
                    {
                        case GetAllTableDirection.Above:

                            // A table counts as above when it starts in an earlier row and its
                            // column span touches the start table's span. Both spans include the
                            // column just past their end, so for a start table covering columns 3
                            // to 4 (end value 5), a table starting at column 5 also qualifies.
                            criteria = (Listrange.Row < startListObjectRow)
                                        && ((startListObjectColumn <= (Listrange.Column + Listrange.Columns.Count)) && !(startListObjectColumnPlusWidth < Listrange.Column));

                            break;

                        case GetAllTableDirection.Below:

                            // Uses the same column test as Above, but the table must start in a
                            // later row than the start table's top row.
                            criteria = (Listrange.Row > startListObjectRow) 
                                        && ((startListObjectColumn <= (Listrange.Column + Listrange.Columns.Count)) && !(startListObjectColumnPlusWidth < Listrange.Column));

                            break;

                        case GetAllTableDirection.Left:

                            // Left and Right mirror the vertical cases with rows and columns
                            // swapped: the table must start in an earlier (or later) column, and
                            // its row span must touch the start table's.
                            criteria = (Listrange.Column < startListObjectColumn)
                                        && ((startListObjectRow <= (Listrange.Row + Listrange.Rows.Count)) && !(startListObjectRowPlusHeight < Listrange.Row));


                            break;

                        case GetAllTableDirection.Right:

                            criteria = (Listrange.Column > startListObjectColumn)
                                        && ((startListObjectRow <= (Listrange.Row + Listrange.Rows.Count)) && !(startListObjectRowPlusHeight < Listrange.Row));

                            break;


                    }
                    if(criteria)
                    {
                        // The key orders tables by top row first and by column second, because
                        // column/16384 adds at most one row step across Excel's column range. A
                        // table at row 5, column 3 gets 5 + 3/16384 = 5.00018310546875, so it
                        // sorts after every row-4 table and before every row-6 table.
                        double d = Listrange.Row + (Listrange.Column/16384d); //rowsortieren höher (922) als spaltensortieren
                        // A key already in the list means that table was reached before, so it is
                        // neither added nor searched from again; this is what ends the recursion.
                        if (!SortedListObject.ContainsKey(d))
                        {
                            SortedListObject.Add(d, ListObjects.Item(i));
                            // Searching again from each table it finds collects chains, such as a
                            // table above a table above the start. The far table only has to
                            // overlap the middle table, not the start table.
                            GetAllTables(direction, ref SortedListObject , ListObjects.Item(i));
                        }
                    }
                }
                return true;

            }
            catch (Exception ex)
            {
                return false;
            }
        }

        internal void Resize(Range range)
        {
            try
            {
                // The new table extent is passed as the underlying COM range, not as the Range
                // wrapper.
                _ListObject.GetType().InvokeMember("Resize", System.Reflection.BindingFlags.InvokeMethod, null, _ListObject, new object[] { range.COMObject }, StaticCore.Excel.CultureInfo);
            }
            catch (Exception ex)
            {
                // Any failure becomes a plain Exception that names the table; the original error
                // is not attached as its inner exception.
                throw new Exception("Unable to resize table : " + this.Name);
            }
        }

        /// <summary>
        /// call with a base name e.g ST_SimpleTable
        /// </summary>
        /// <param name="basename"></param>
        /// <param name="wks"></param>
        /// <returns></returns>
        internal static bool TryGetNextAvailableTableName(string basename, out string tablename, Worksheet wks)
        {
            // An empty base name falls back to Table; a null base name throws here, before the
            // try, and the exception reaches the caller.
            string defTableName = basename;
            if (defTableName.Equals(""))
                defTableName = "Table";

            tablename = defTableName;
            //remove illegal chars
            tablename = tablename.Replace("_", "");
            tablename = tablename.Replace("-", "");
            tablename = tablename.Replace("/", "");
            tablename = tablename.Replace(@"\", "");
            tablename = tablename.Replace("*", "");

            // Names are gathered from every table on every sheet of the workbook that owns wks,
            // since table names must be unique across the workbook. This loop sits outside the
            // try, so its errors reach the caller.
            List<string> lstLOs = new List<string>();
            foreach (Worksheet ws in wks.Parent.Worksheets)
                foreach (ListObject lo in ws.ListObjects)
                    lstLOs.Add(lo.Name);

            try
            {
                int count = 1;
                // Contains compares names ordinally and case-sensitively. Suffixes run from 1 to
                // 199; if the name with suffix 199 is also taken, count has reached 200, so the
                // method returns false and leaves tablename at that last taken candidate.
                while (lstLOs.Contains(tablename))
                {
                    if (count == 200) return false;
                    tablename = String.Format("{0}{1}", defTableName, count++);
                }
                return true;
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        /// <summary>
        /// Adds Count rows one at a time at positions startRow, startRow+1 and so on, with each
        /// inserted row pushing later rows down; startRow 3 with Count 2 gives new rows at table
        /// positions 3 and 4. An error stops the loop silently, and the rows already added stay in
        /// place.
        /// </summary>
        internal void InsertRows(int startRow, int Count)
        {
            try
            {
                object ListRows = _ListObject.GetType().InvokeMember("ListRows", System.Reflection.BindingFlags.GetProperty, null, _ListObject, null, StaticCore.Excel.CultureInfo);
                Type ListRowsType = ListRows.GetType();

                // One argument array is reused for every Add call, and only its value changes.
                object[] paras = new object[1];
                for (int i = 0; i < Count; i++)
                {
                    paras[0] = startRow + i;
                    ListRowsType.InvokeMember("Add", System.Reflection.BindingFlags.InvokeMethod, null, ListRows, paras, StaticCore.Excel.CultureInfo);
                }

            }
            catch (Exception ex)
            {
                return;
            }
        }

        internal void ListRowsAdd(object position, object AlwaysInsert)
        {
            try
            {
                object ListRows = _ListObject.GetType().InvokeMember("ListRows", System.Reflection.BindingFlags.GetProperty, null, _ListObject, null, StaticCore.Excel.CultureInfo);
                Type ListRowsType = ListRows.GetType();

                object[] paras = new object[2];
                // Null or Type.Missing leaves the argument out. Any other position must be a boxed
                // int; otherwise the cast throws and the whole call is silently skipped.
                if (position == null || position == Type.Missing)
                    paras[0] = Type.Missing;
                else
                    paras[0] = (int)position;
                // When AlwaysInsert is present, it is passed through as given.
                if (AlwaysInsert == null || AlwaysInsert == Type.Missing)
                    paras[1] = Type.Missing;
                else
                    paras[1] = AlwaysInsert;

               ListRowsType.InvokeMember("Add", System.Reflection.BindingFlags.InvokeMethod, null, ListRows, paras, StaticCore.Excel.CultureInfo);

            }
            catch (Exception ex)
            {
                return;
            }
        }

        /// <summary>
        ///startRow is 1 count is 1, 
        /// </summary>
        /// <param name="startRow"></param>
        /// <param name="Count"></param>
        internal void DeleteRows(int startRow, int Count)
        {
            try
            {
                object ListRows = _ListObject.GetType().InvokeMember("ListRows", System.Reflection.BindingFlags.GetProperty, null, _ListObject, null, StaticCore.Excel.CultureInfo);
                Type ListRowsType = ListRows.GetType();

                object[] paras = new object[1];
                // The index stays at startRow on every pass because each Delete moves the
                // following rows up; startRow 2 with Count 3 removes table rows 2, 3 and 4.
                paras[0] = startRow; 
                for (int i = 0; i < Count; i++)
                {
                    object ListRow = ListRowsType.InvokeMember("Item", System.Reflection.BindingFlags.GetProperty, null, ListRows, paras, StaticCore.Excel.CultureInfo);
                    if (ListRow != null)
                        ListRow.GetType().InvokeMember("Delete", System.Reflection.BindingFlags.InvokeMethod, null, ListRow, null, StaticCore.Excel.CultureInfo);
                    
                }

            }
            catch (Exception ex)
            {
                // Unlike the other members, this one reports a failure through the debug log with
                // the class and method name. Rows deleted before the error stay deleted.
                galrarix.Debug.Log.ShowError(GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        internal void Delete()
        {
            try
            {
                _ListObject.GetType().InvokeMember("Delete", System.Reflection.BindingFlags.InvokeMethod, null, _ListObject, null, StaticCore.Excel.CultureInfo);
            }
            catch (Exception e)
            {
                return;
            }
        }

        /// <summary>
        /// Each read builds a new Range wrapper, or returns null on failure; GetAllTables reads the
        /// table's position and size from it.
        /// </summary>
        internal Range Range
        {
            get
            {
                try
                {
                    object _range = _ListObject.GetType().InvokeMember("Range", System.Reflection.BindingFlags.GetProperty, null, _ListObject, null, StaticCore.Excel.CultureInfo);
                    return new Range(_range);
                }
                catch (Exception e)
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// Reads every column name by walking Excel's one-based Item from 1 to Count. Any failure
        /// returns null rather than a partial list.
        /// </summary>
        internal List<string> Columns
        {
            get
            {
                List<string> sarr1 = new List<string>();
                try
                {
                    object listColumns = _ListObject.GetType().InvokeMember("ListColumns", System.Reflection.BindingFlags.GetProperty, null, _ListObject, null, StaticCore.Excel.CultureInfo);
                    int columnCount = (int)listColumns.GetType().InvokeMember("Count", System.Reflection.BindingFlags.GetProperty, null, listColumns, null, StaticCore.Excel.CultureInfo);
                    for (int i = 0; i < columnCount; i++)
                    {
                        object[] index = new object[] { i + 1 };
                        object listColumn = listColumns.GetType().InvokeMember("Item", System.Reflection.BindingFlags.GetProperty, null, listColumns, index, StaticCore.Excel.CultureInfo);
                        sarr1.Add((string)listColumn.GetType().InvokeMember("Name", System.Reflection.BindingFlags.GetProperty, null, listColumn, null, StaticCore.Excel.CultureInfo));
                    }
                    return sarr1;
                }
                catch (Exception ex)
                {
                    return null;
                }
            }
        }

        internal ListColumns ListColumns
        {
            get
            {
                List<string> sarr1 = new List<string>();
                try
                {
                    return new ListColumns(_ListObject.GetType().InvokeMember("ListColumns", System.Reflection.BindingFlags.GetProperty, null, _ListObject, null, StaticCore.Excel.CultureInfo));
                }
                catch (Exception ex)
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// Unlike ListColumns, this property rethrows the inner exception of the reflection call
        /// instead of returning null.
        /// </summary>
        public ExcelCollection<ListColumn> ListColumnCollection
        {
            get
            {
                try
                {
                    return new ExcelCollection<ListColumn>(_ListObject.GetType().InvokeMember("ListColumns", System.Reflection.BindingFlags.GetProperty, null, _ListObject, null, StaticCore.Excel.CultureInfo));
                }
                catch (Exception ex)
                {
                    throw ex.InnerException;
                }
            }
        }

        internal Range DataBodyRange
        {
            get
            {
                try
                {
                    object _range = _ListObject.GetType().InvokeMember("DataBodyRange", System.Reflection.BindingFlags.GetProperty, null, _ListObject, null, StaticCore.Excel.CultureInfo);
                    return new Range(_range);
                }
                catch (Exception e)
                {
                    return null;
                }
            }
        }

        internal Range HeaderRowRange
        {
            get
            {
                try
                {
                    object _range = _ListObject.GetType().InvokeMember("HeaderRowRange", System.Reflection.BindingFlags.GetProperty, null, _ListObject, null, StaticCore.Excel.CultureInfo);
                    return new Range(_range);
                }
                catch (Exception e)
                {
                    return null;
                }
            }
        }

        internal Range InsertRowRange
        {
            get
            {
                try
                {
                    object _range = _ListObject.GetType().InvokeMember("InsertRowRange", System.Reflection.BindingFlags.GetProperty, null, _ListObject, null, StaticCore.Excel.CultureInfo);
                    return new Range(_range);
                }
                catch (Exception e)
                {
                    return null;
                }
            }
        }

        internal Range TotalsRowRange
        {
            get
            {
                try
                {
                    object _range = _ListObject.GetType().InvokeMember("TotalsRowRange", System.Reflection.BindingFlags.GetProperty, null, _ListObject, null, StaticCore.Excel.CultureInfo);
                    return new Range(_range);
                }
                catch (Exception e)
                {
                    return null;
                }
            }
        }


        /// <summary>
        /// Reapplies the table's current AutoFilter criteria; exceptions reach the caller
        /// unchanged.
        /// </summary>
        internal void AutoFilterApplyFilter()
        {
            try
            {
                object autoFilter = _ListObject.GetType().InvokeMember("AutoFilter", System.Reflection.BindingFlags.GetProperty, null, _ListObject, null, StaticCore.Excel.CultureInfo);
                autoFilter.GetType().InvokeMember("ApplyFilter", System.Reflection.BindingFlags.InvokeMethod, null, autoFilter, null, StaticCore.Excel.CultureInfo);
            }
            catch (Exception e)
            {
                throw;
            }
        }

        internal bool ShowAutoFilter
        {
            get
            {
                try
                {
                    // A failed read reports that no filter buttons are shown; the setter swallows
                    // errors.
                    return (bool)_ListObject.GetType().InvokeMember("ShowAutoFilter", System.Reflection.BindingFlags.GetProperty, null, _ListObject, null, StaticCore.Excel.CultureInfo);
                }
                catch (Exception e)
                {
                    return false;
                }
            }
            set
            {
                try
                {
                    _ListObject.GetType().InvokeMember("ShowAutoFilter", System.Reflection.BindingFlags.SetProperty, null, _ListObject, new object[] { value }, StaticCore.Excel.CultureInfo);
                }
                catch (Exception e)
                {
                    return;
                }
            }
        }

        internal bool ShowTotals
        {
            get
            {
                try
                {
                    // A failed read reports no totals row; the setter swallows errors.
                    return (bool)_ListObject.GetType().InvokeMember("ShowTotals", System.Reflection.BindingFlags.GetProperty, null, _ListObject, null, StaticCore.Excel.CultureInfo);
                }
                catch (Exception e)
                {
                    return false;
                }
            }
            set
            {
                try
                {
                    _ListObject.GetType().InvokeMember("ShowTotals", System.Reflection.BindingFlags.SetProperty, null, _ListObject, new object[] { value }, StaticCore.Excel.CultureInfo);
                }
                catch (Exception e)
                {
                    return;
                }
            }
        }

        internal bool ShowHeaders
        {
            get
            {
                try
                {
                    // For Excel version 11, headers are reported as shown without asking Excel,
                    // and a failed read also reports true, so callers assume a header row when in
                    // doubt.
                    if (StaticCore.Excel.Version == 11) return true;
                    return (bool)_ListObject.GetType().InvokeMember("ShowHeaders", System.Reflection.BindingFlags.GetProperty, null, _ListObject, null, StaticCore.Excel.CultureInfo);
                }
                catch (Exception e)
                {
                    return true;
                }
            }
            set
            {
                try
                {
                    _ListObject.GetType().InvokeMember("ShowHeaders", System.Reflection.BindingFlags.SetProperty, null, _ListObject, new object[] { value }, StaticCore.Excel.CultureInfo);
                }
                catch (Exception e)
                {
                    return;
                }
            }
        }

        internal string Name
        {
            get
            {
                try
                {
                    // Returns null on failure, unlike ListColumn.Name, which returns an empty
                    // string.
                    return (string)_ListObject.GetType().InvokeMember("Name", System.Reflection.BindingFlags.GetProperty, null, _ListObject, null, StaticCore.Excel.CultureInfo);
                }
                catch (Exception e)
                {
                    return null;
                }
            }
        }


        #region IDisposable Members
        private bool disposed = false;
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        /// <summary>
        /// Releases the COM object once and clears the field; later calls do nothing.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposed)
            {
                if (_ListObject != null)
                {
                    Disposable.Release(_ListObject);
                }
                _ListObject = null;
                disposed = true;
            }
        }

        #endregion
    }
}
