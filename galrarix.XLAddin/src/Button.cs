using System;
using System.Linq;
using System.Windows.Forms;
using galrarix.Library;
using galrarix.Engine;
using galrarix.Query;
using System.Runtime.InteropServices;
using System.Runtime.Serialization.Formatters.Binary;

namespace galrarix.XLAddin
{
    /// <summary>
    /// Wraps a late-bound worksheet button COM object. Its properties are read through reflection
    /// with Excel's culture.
    /// </summary>
    class Button:IDisposable
    {
        private object _Button;
        internal Button(object Button)
        {
            _Button = Button;
           
        }
        internal object COMObject { get { return _Button; } set { _Button = value; } }
        internal string Name
        {
            get
            {
                try
                {
                    // Returns "" when the call fails, for example on a released object.
                    return (string)_Button.GetType().InvokeMember("Name", System.Reflection.BindingFlags.GetProperty, null, _Button, null,StaticCore.Excel.CultureInfo);
                }
                catch(Exception e)
                { return ""; }
            }
        }
        internal string OnAction
        {
            get
            {
                try
                {
                    return (string)_Button.GetType().InvokeMember("OnAction", System.Reflection.BindingFlags.GetProperty, null, _Button, null, StaticCore.Excel.CultureInfo);
                }
                catch (Exception e)
                { return ""; }
            }
            set
            {
                try
                {
                    _Button.GetType().InvokeMember("OnAction", System.Reflection.BindingFlags.SetProperty, null, _Button, new object[] { value }, StaticCore.Excel.CultureInfo);
                }
                catch (Exception e)
                { throw;}
            }
        }
        #region IDisposable
        private bool disposed;

        /// <summary>
        /// Releases the COM reference. After disposal, Name and OnAction return "" and setting
        /// OnAction throws.
        /// </summary>
        public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }

    // Dispose(bool disposing) executes in two distinct scenarios.
    // If disposing equals true, the method has been called directly
    // or indirectly by a user's code. Managed and unmanaged resources
    // can be disposed.
    // If disposing equals false, the method has been called by the
    // runtime from inside the finalizer and you should not reference
    // other objects. Only unmanaged resources can be disposed.
    protected virtual void Dispose(bool disposing)
    {
        // Check to see if Dispose has already been called.
        if (!this.disposed)
        {
            // Release the COM object.
                if (_Button != null)
                    Disposable.Release(_Button);

                _Button = null;
            // Note that this is not thread safe.
            // Another thread could start disposing the object
            // after the managed resources are disposed,
            // but before the disposed flag is set to true.
            // If thread safety is necessary, it must be
            // implemented by the client.
            this.disposed = true;
        }
    }
        #endregion
    }
}
