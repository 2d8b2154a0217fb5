using System;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Collections;

namespace galrarix.XLAddin
{
    #region Names Internal Class

    // Represents an enumeration or collection of Name objects.
    class Names : IDisposable
    {
        #region Construction

        internal Names(object names)
        {
            _names = names;
            _namesType = _names.GetType();
        }

        #endregion

        #region "Names" Methods and Properties

        // Returns a single Name object.
        // Variable index: The Name object to return, specified as text containing the name.
        // Return type: Name, or null if the lookup fails.
        // Remarks: Names defined for a sheet can only be referred to by qualifying them with the worksheet name, for example: Sheet1!MyName.
        internal Name Item(string index)
        {
            try 
            {
                object[] args = new object[] {index};
                object name = _namesType.InvokeMember("Item", BindingFlags.InvokeMethod, null, _names, args, StaticCore.Excel.CultureInfo);
                return new Name(name);
            }
            catch {}
            return null;
        }

        // Represents Enum method. Just returns collection enumerator.
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler))]
        private object _GetEnum()
        {
            try
            {
                return _namesType.InvokeMember("_NewEnum", BindingFlags.InvokeMethod, null, _names, null, StaticCore.Excel.CultureInfo);

            }
            catch (Exception){}
            return null; 
        }

        // Represents Enum method; just returns collection enumerator.
        internal IEnumerator GetEnumerator()
        {
            return (IEnumerator)_GetEnum();
        }

        // Returns the number of objects in the collection, or 0 if it cannot be read.
        internal int Count
        {
            get 
            {
                try
                {
                    return (int)_namesType.InvokeMember("Count", BindingFlags.GetProperty, null, _names, null, StaticCore.Excel.CultureInfo);
                }
                catch (Exception) {}
                return 0;
            }
        }
    
        // Creates a new defined name. Return Name
        // Variable name: The name of the new defined name.
        // Variable range: The Range to which the defined name refers.
        internal Name Add(string name, Range range)
        {
            try
            {
                object[] args = new object[]{name, range.COMObject};
                return new Name(_namesType.InvokeMember("Add", BindingFlags.InvokeMethod, null, _names, args, StaticCore.Excel.CultureInfo));
            }
            catch (Exception)
            {
                throw;
            }
        }

 
        #endregion

        #region Disposal
 
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if(!disposed)
            {
                if(_names != null)
                {
                    Marshal.ReleaseComObject(_names);
                }
                _names = null;
                disposed = true;
            }
        }
        #endregion Disposal

        #region Private Data

        private object _names;
        private Type _namesType;
        private bool disposed = false;
 

        #endregion
    }
    #endregion
}
