/*
 * Wraps the late-bound ListColumns collection of an Excel table and reads its column count. It
 * hands out ListColumn wrappers for a column chosen by zero-based position or for a newly added
 * column. Failures turn into null or zero instead of exceptions, and Dispose releases the
 * collection once through Disposable.Release.
 */
using System;
using System.Runtime.InteropServices;

namespace galrarix.XLAddin
{
    class ListColumns : IDisposable
    {
        private object _ListColumns;

        internal ListColumns(object ListColumns)
        {
            _ListColumns = ListColumns;
        }

        internal ListColumn Item(int index)
        {
            try
            {
                // The zero-based index is shifted to Excel's one-based Item, so index 0 gives the
                // first column; an out-of-range index lands in the catch and yields null.
                object _ListColumn = _ListColumns.GetType().InvokeMember("Item", System.Reflection.BindingFlags.GetProperty,null,_ListColumns, new object[] {index+1}, StaticCore.Excel.CultureInfo);
                return new ListColumn(_ListColumn);
            }
            catch
            {
                return null;
            }
        }

        internal ListColumn Add(object position)
        {
            try
            {
                // Null becomes Missing.Value, so the optional Position argument is left out and
                // Excel decides where the new column goes.
                if (position == null)
                    position = System.Reflection.Missing.Value;

                object _ListColumn = _ListColumns.GetType().InvokeMember("Add",System.Reflection.BindingFlags.InvokeMethod,null,_ListColumns,new[] { position }, StaticCore.Excel.CultureInfo);
                return new ListColumn(_ListColumn);
            }
            catch
            {
                return null;
            }
        }

        internal int Count
        {
            get
            {
                try
                {
                    return (int)_ListColumns.GetType().InvokeMember("Count", System.Reflection.BindingFlags.GetProperty, null, _ListColumns, null, StaticCore.Excel.CultureInfo);
                }
                catch (Exception e)
                {
                    // A failed read counts as zero columns, so a loop from 0 to Count over Item
                    // simply doesn't run.
                    return 0;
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
        protected virtual void Dispose(bool disposing)
        {
            if (!disposed)
            {
                if (_ListColumns != null)
                {
                    Disposable.Release(_ListColumns);
                }
                _ListColumns = null;
                disposed = true;
            }
        }
        #endregion
    }
}
