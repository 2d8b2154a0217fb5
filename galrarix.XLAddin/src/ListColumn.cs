/*
 * Wraps one Excel table column, held as a late-bound COM object, and reads or writes its
 * properties through reflection InvokeMember calls that pass the Excel culture from StaticCore.
 * Most members catch failures and fall back to an empty name, a null range or None, or simply do
 * nothing. Total, DataBodyRange and index instead rethrow the inner exception of the failed call.
 * Dispose hands the wrapped object to Disposable.Release once and then clears the field.
 */
using System;
using System.Runtime.InteropServices;

namespace galrarix.XLAddin
{
    class ListColumn : IDisposable
    {
        /// <summary>
        /// Excel's ListColumn object, reached only through late binding; it is null after Dispose.
        /// </summary>
        private object _ListColumn;

        public ListColumn(object ListColumn)
        {
            _ListColumn = ListColumn;
        }

        public string Name
        {
            get
            {
                try
                {
                    // Any failure, including a COM error from Excel, gives an empty string rather
                    // than null, so a failed read looks the same as a blank name.
                    return (string)_ListColumn.GetType().InvokeMember("Name", System.Reflection.BindingFlags.GetProperty, null, _ListColumn, null, StaticCore.Excel.CultureInfo);
                }
                catch (Exception e)
                {
                    return "";
                }
            }
            set
            {
                try
                {
                    // A rejected name is swallowed here, so the old name stays without any signal
                    // to the caller.
                    _ListColumn.GetType().InvokeMember("Name", System.Reflection.BindingFlags.SetProperty, null, _ListColumn, new object[] { value }, StaticCore.Excel.CultureInfo);
                }
                catch (Exception e)
                {
                    return;
                }
            }
        }

        public Range Range
        {
            get
            {
                try
                {
                    // Each read builds a new Range wrapper around the COM range that Excel
                    // returns.
                    object _range = _ListColumn.GetType().InvokeMember("Range", System.Reflection.BindingFlags.GetProperty, null, _ListColumn, null, StaticCore.Excel.CultureInfo);
                    return new Range(_range);
                }
                catch (Exception e)
                {
                    // Returns null on any failure, so callers must check before use.
                    return null;
                }
            }
        }

        public void Delete()
        {
            try
            {
                // Errors from Excel's Delete are swallowed, so the column may still exist
                // afterwards.
                _ListColumn.GetType().InvokeMember("Delete", System.Reflection.BindingFlags.InvokeMethod, null, _ListColumn, null, StaticCore.Excel.CultureInfo);
            }
            catch (Exception e)
            {
                return;
            }
        }

        public Range Total
        {
            get
            {
                try
                {
                    object _range = _ListColumn.GetType().InvokeMember("Total", System.Reflection.BindingFlags.GetProperty, null, _ListColumn, null, StaticCore.Excel.CultureInfo);
                    return new Range(_range);
                }
                catch (Exception ex)
                {
                    // InvokeMember wraps errors raised inside the called member in a
                    // TargetInvocationException, so rethrowing InnerException passes Excel's own
                    // exception to the caller.
                    throw ex.InnerException;
                }
            }
        }

        public Range DataBodyRange
        {
            get
            {
                try
                {
                    object _range = _ListColumn.GetType().InvokeMember("DataBodyRange", System.Reflection.BindingFlags.GetProperty, null, _ListColumn, null, StaticCore.Excel.CultureInfo);
                    return new Range(_range);
                }
                catch (Exception ex)
                {
                    throw ex.InnerException;
                }
            }
        }


        public int index
        {
            get
            {
                try
                {
                    // Excel's one-based Index is returned unchanged, unlike ListColumns.Item,
                    // which takes a zero-based index.
                    return (int)_ListColumn.GetType().InvokeMember("Index", System.Reflection.BindingFlags.GetProperty, null, _ListColumn, null, StaticCore.Excel.CultureInfo);
                }
                catch (Exception ex)
                {
                    throw ex.InnerException;
                }
            }
        }

        /// <summary>
        /// These are Excel's integer constants for the totals-row calculation, listed out of
        /// numeric order; keep each number as it is, because the getter casts Excel's integer
        /// straight to this enum.
        /// </summary>
        public enum XlTotalsCalculation
        {
            Average = 2,
            Count   = 3,
            CountNums   = 4,
            Custom  = 9,
            Max = 6,
            Min = 5,
            None    = 0,
            StdDev  = 7,
            Sum = 1,
            Var = 8
        }


        public XlTotalsCalculation TotalsCalculation
        {
            get
            {
                try
                {
                    return (XlTotalsCalculation)_ListColumn.GetType().InvokeMember("TotalsCalculation", System.Reflection.BindingFlags.GetProperty, null, _ListColumn, null, StaticCore.Excel.CultureInfo);
                }
                catch (Exception e)
                {
                    // Any failure reads as None, the same as a column with no totals calculation.
                    return XlTotalsCalculation.None;
                }
            }
            set
            {
                try
                {
                    // The enum value is sent as the new calculation; errors are swallowed.
                    _ListColumn.GetType().InvokeMember("TotalsCalculation", System.Reflection.BindingFlags.SetProperty, null, _ListColumn, new object[] { value }, StaticCore.Excel.CultureInfo);
                }
                catch (Exception e)
                {
                    return;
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
        /// The body runs only once; disposing is not consulted, and the field is cleared even when
        /// it was already null.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposed)
            {
                if (_ListColumn != null)
                {
                    Disposable.Release(_ListColumn);
                }
                _ListColumn = null;
                disposed = true;
            }
        }

        #endregion
    }
}
