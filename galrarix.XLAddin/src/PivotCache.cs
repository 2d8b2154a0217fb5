/*
 * Wraps a late-bound Excel pivot cache COM object so that its CommandText can be read and written
 * through reflection, and releases that object on Dispose. The constructor unwraps a PivotCache
 * passed in, so the field holds the inner object rather than a nested wrapper.
 */
using System;

using System.Reflection;
using galrarix.Query;
using galrarix.XLAddin.Types;
using galrarix.Types;

namespace galrarix.XLAddin
{
    public class PivotCache : IDisposable
    {
        public object _pivotCache;

        public PivotCache(object pivotCache)
        {
            if (pivotCache is PivotCache)
                _pivotCache = (pivotCache as PivotCache)._pivotCache;
            else
                _pivotCache = pivotCache;
        }

        /// <summary>
        /// Because this field is static, the runtime type found by the first instance is reused by
        /// every later instance.
        /// </summary>
        static Type _PivotCacheType;


        bool disposed = false;
        private Type PivotCacheType()
        {
            if (_PivotCacheType == null)
            {
                _PivotCacheType = _pivotCache.GetType();
            }
            return _PivotCacheType;
        }

        /// <summary>
        /// Both accessors pass Excel's CultureInfo to InvokeMember. A failed set is swallowed, so
        /// the caller gets no sign of it.
        /// </summary>
        internal string CommandText
        {
            get
            {
                return (string)PivotCacheType().InvokeMember("CommandText", BindingFlags.GetProperty, null, _pivotCache, null, StaticCore.Excel.CultureInfo);
            }
            set
            {
                try
                {
                    PivotCacheType().InvokeMember("CommandText", BindingFlags.SetProperty, null, _pivotCache, new object[] { value }, StaticCore.Excel.CultureInfo);
                }
                catch (Exception)
                {
                }
            }
        }


        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The disposed flag means the COM object is released at most once, and the field is
        /// cleared after the release.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposed)
            {
                // Release everything
                if (_pivotCache != null)
                    Disposable.Release(_pivotCache);
                _pivotCache = null;
                disposed = true;
            }
        }
    }
}
