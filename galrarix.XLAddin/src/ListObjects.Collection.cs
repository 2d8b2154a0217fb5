/*
 * Wraps an Excel ListObjects COM collection held as a plain object and reaches it only through
 * late-bound InvokeMember calls. Items come back as new ListObject wrappers. Dispose releases the
 * held COM object once through Disposable.Release and clears the reference, after which Item
 * returns null and Count returns 0.
 */
namespace galrarix.XLAddin
{
    using System;
    using System.Collections;
    using System.Runtime.InteropServices;

    internal class ListObjects : IDisposable, IEnumerable
    {
        private bool disposed = false;
        private object m_ListObjects;

        internal ListObjects(object listObjects)
        {
            this.m_ListObjects = listObjects;
        }

        /// <summary>
        /// First tries the name as given. Only if that lookup throws does it retry with spaces
        /// replaced by underscores; for example, "Sales Data" is retried as "Sales_Data". Returns
        /// null when both lookups fail.
        /// </summary>
        internal ListObject Item(string tablename)
        {
            ListObject object2 = null;
            try
            {
                object2 = new ListObject(this.m_ListObjects.GetType().InvokeMember("Item", System.Reflection.BindingFlags.GetProperty, null, this.m_ListObjects, new object[] { tablename }, StaticCore.Excel.CultureInfo));
            }
            catch
            {
            }
            try
            {
                if (object2 == null)
                {
                    object2 = new ListObject(this.m_ListObjects.GetType().InvokeMember("Item", System.Reflection.BindingFlags.GetProperty, null, this.m_ListObjects, new object[] { tablename.Replace(' ', '_') }, StaticCore.Excel.CultureInfo));
                }
            }
            catch (Exception)
            {
            }
            return object2;
        }

        /// <summary>
        /// Takes a zero-based index and adds 1 for the COM collection, so index 0 reads Item(1).
        /// Returns null when the index is out of range or the call fails.
        /// </summary>
        internal ListObject Item(int index)
        {
            try
            {
                return new ListObject(this.m_ListObjects.GetType().InvokeMember("Item", System.Reflection.BindingFlags.GetProperty, null, this.m_ListObjects, new object[] { index + 1 }, StaticCore.Excel.CultureInfo));
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Returns 0 when the call fails, so a disposed or invalid wrapper behaves like an empty
        /// collection in loops.
        /// </summary>
        internal int Count
        {
            get
            {
                try
                {
                    return (int)this.m_ListObjects.GetType().InvokeMember("Count", System.Reflection.BindingFlags.GetProperty, null, this.m_ListObjects, null, StaticCore.Excel.CultureInfo);
                }
                catch (Exception)
                {
                    return 0;
                }
            }
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The disposing argument is not consulted, so both the Dispose and finalizer paths release
        /// the COM object. The disposed flag makes every call after the first a no-op.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!this.disposed)
            {
                if (this.m_ListObjects != null)
                {
                    Disposable.Release(this.m_ListObjects);
                }
                this.m_ListObjects = null;
                this.disposed = true;
            }
        }

        /// <summary>
        /// Enumerates through ExcelCollection&lt;ListObject&gt;, so the items are typed as
        /// ListObject.
        /// </summary>
        public IEnumerator GetEnumerator()
        {
            return new ExcelCollection<ListObject>(this.m_ListObjects).GetEnumerator();
        }
    }
}
