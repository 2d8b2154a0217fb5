/*
 * Wraps a late-bound property object and reads or writes its Name and Value by reflection through
 * InvokeMember. The object is held until Dispose passes it to Disposable.Release and clears the
 * reference.
 */
using System;
using System.Reflection;
using System.Runtime.InteropServices;

namespace galrarix.XLAddin
{
    class BuiltInProperty : IDisposable
    {
        private object _BuiltInProperty;
        /// <summary>
        /// Shared by all instances, filled from the first wrapped object's runtime type and reused
        /// for every later one.
        /// </summary>
        private static Type _BuiltInPropertyType;

        public BuiltInProperty(object prop)
        {
            this._BuiltInProperty = prop;
            // Only the first constructor call fills the cache; later objects never replace it.
            if (_BuiltInPropertyType == null)
            {
                _BuiltInPropertyType = prop.GetType();
            }
        }

        internal string Name 
        { 
            get
            {
                return _BuiltInPropertyType.InvokeMember("Name", BindingFlags.GetProperty, null, _BuiltInProperty, null).ToString();
            }
            set
            {
                _BuiltInPropertyType.InvokeMember("Name", BindingFlags.SetProperty, null, _BuiltInProperty, new object[] { value });
            }
        }

        internal object Value
        {
            get
            {
                // Any exception from the call makes the getter return null instead of throwing.
                try
                {
                    return _BuiltInPropertyType.InvokeMember("Value", BindingFlags.GetProperty, null, _BuiltInProperty, null);
                }
                catch
                {
                    return null;
                }
            }
            set
            {
                _BuiltInPropertyType.InvokeMember("Value", BindingFlags.SetProperty, null, _BuiltInProperty, new object[] { value });
            }
        }

        private bool disposed = false;

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            // The flag makes any second Dispose call do nothing.
            if (!this.disposed)
            {
                if (_BuiltInProperty != null)
                    Disposable.Release(_BuiltInProperty);
                _BuiltInProperty = null;
                disposed = true;
            }
        }
    }
}
