/*
 * Wraps an Excel Name COM object and caches its runtime Type at construction for the late-bound
 * calls. It exposes deletion, the name text and what the name refers to. The getters return "" or
 * null when the call fails, while Delete and the RefersTo setter pass exceptions on to the caller.
 * Dispose releases the COM object once and clears the reference.
 */
namespace galrarix.XLAddin
{
    using System;
    using System.Runtime.InteropServices;

    internal class Name : IDisposable
    {
        private bool disposed = false;
        private object m_Name;
        private Type m_nameType;

        /// <summary>
        /// The name must be non-null, because GetType is called on it immediately; a null argument
        /// throws NullReferenceException here.
        /// </summary>
        internal Name(object name)
        {
            this.m_Name = name;
            this.m_nameType = this.m_Name.GetType();
        }

        /// <summary>
        /// Exceptions from the COM call reach the caller unchanged, so the caller must handle a
        /// failed deletion.
        /// </summary>
        internal void Delete()
        {
            try
            {
                this.m_nameType.InvokeMember("Delete", System.Reflection.BindingFlags.GetProperty, null, this.m_Name, null, StaticCore.Excel.CultureInfo);
            }
            catch (Exception)
            {
                throw;
            }
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The disposed flag makes repeated calls harmless. The cached Type is kept, but later
        /// calls fail because the object reference is now null, and the getters then return "" or
        /// null.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!this.disposed)
            {
                if (this.m_Name != null)
                {
                    Disposable.Release(this.m_Name);
                }
                this.m_Name = null;
                this.disposed = true;
            }
        }

        /// <summary>
        /// Returns "" on any failure, including after Dispose.
        /// </summary>
        internal string NameKey
        {
            get
            {
                try
                {
                    return (string)this.m_nameType.InvokeMember("Name", System.Reflection.BindingFlags.GetProperty, null, this.m_Name, null, StaticCore.Excel.CultureInfo);
                }
                catch (Exception)
                {
                    return "";
                }
            }
        }

        /// <summary>
        /// The getter wraps whatever RefersTo returns in a new Range and returns null if the call
        /// throws. The setter passes value.COMObject and rethrows failures; a null value throws
        /// before the COM call is made.
        /// </summary>
        internal Range RefersTo
        {
            get
            {
                try
                {
                    return new Range(this.m_nameType.InvokeMember("RefersTo", System.Reflection.BindingFlags.GetProperty, null, this.m_Name, null, StaticCore.Excel.CultureInfo));
                }
                catch (Exception)
                {
                    return null;
                }
            }
            set
            {
                try
                {
                    this.m_nameType.InvokeMember("RefersTo", System.Reflection.BindingFlags.SetProperty, null, this.m_Name, new object[] { value.COMObject }, StaticCore.Excel.CultureInfo);
                }
                catch (Exception)
                {
                    throw;
                }
            }
        }

        /// <summary>
        /// Returns null whenever the RefersToRange call throws, so callers must check for null
        /// before using the Range.
        /// </summary>
        internal Range RefersToRange
        {
            get
            {
                try
                {
                    return new Range(this.m_nameType.InvokeMember("RefersToRange", System.Reflection.BindingFlags.GetProperty, null, this.m_Name, null, StaticCore.Excel.CultureInfo));
                }
                catch (Exception)
                {
                    return null;
                }
            }
        }
    }
}
