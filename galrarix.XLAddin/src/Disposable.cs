/*
 * Releases COM references in two ways: a static Release that skips anything that is not a COM
 * object, and an instance wrapper that releases the object it was given, once, when disposed.
 */
using System;
using System.Runtime.InteropServices; // required for Marshal
using galrarix;

namespace galrarix.XLAddin
{
    internal class Disposable : System.IDisposable
    {
        private object _object = null;
        private bool disposed = false;

        #region private

        public Disposable(object obj)
        {
            _object = obj;
        }

        #endregion

        /// <summary>
        /// Releases a COM reference; a managed object (no runtime callable wrapper) has nothing to release.
        /// </summary>
        internal static void Release(object obj)
        {
            if (obj != null && Marshal.IsComObject(obj))
                Marshal.ReleaseComObject(obj);
        }

        #region IDisposable Members

        public void Dispose()
        {
            Dispose(true);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (!this.disposed)
            {
                if (_object != null)
                {
                    // ReleaseComObject throws ArgumentException for a managed object; the empty
                    // catch turns that, and any other failure, into a no-op.
                    try
                    {
                        Marshal.ReleaseComObject(_object);
                    }
                    catch { }
                }

                _object = null;

                disposed = true;
            }
        }

        #endregion

    }
}
