/*
 * Wraps a chart object, reads its name by late binding, and acts as a COM event sink. Its
 * BeforeDoubleClick method is matched to the host's event by dispatch id and raises a managed
 * event, whose handlers can set the ref Cancel flag. The nested SafeIntPtr owns a four-byte block
 * of unmanaged memory holding one int, which can be read and written until it is disposed. Its
 * finalizer frees the block if Dispose was never called.
 */
using System;
using System.Reflection;
using Microsoft.Win32.SafeHandles;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using ExcelDna.Integration;
using galrarix;

namespace galrarix.XLAddin
{
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    internal class Chart : IChartEvents, IDisposable
    {
        private object _chart = null;

        public Chart(object obj)
        {
            _chart = obj;
            Console.WriteLine(this.GetType().GUID.ToString());
        }

        public delegate void BeforeDoubleClickDelegate(int ElementID, int Arg1, int Arg2, ref bool Cancel);
        public event BeforeDoubleClickDelegate BeforeDoubleClickEvent;

        /// <summary>
        /// Cancel is passed by reference, so any handler's assignment reaches the host caller; with
        /// no subscribers nothing runs and Cancel keeps its incoming value.
        /// </summary>
        [DispId(1537)]
        public void BeforeDoubleClick(int ElementID, int Arg1, int Arg2, ref bool Cancel)
        {
            if (BeforeDoubleClickEvent != null)
                BeforeDoubleClickEvent(ElementID, Arg1, Arg2, ref Cancel);
        }

        /// <summary>
        /// Reachable only through an IDisposable reference; it releases the wrapped chart's COM
        /// reference when there is one.
        /// </summary>
        void IDisposable.Dispose()
        {
            if (_chart != null)
                Disposable.Release(_chart);
        }

        internal string Name
        {
            get
            {
                // Any failure of the late-bound read, including a null or already released chart,
                // yields null instead of an exception.
                try
                {
                    return (string)_chart.GetType().InvokeMember("Name", BindingFlags.GetProperty, null, _chart, null, StaticCore.Excel.CultureInfo);
                }
                catch (Exception)
                {
                    return null;
                }
            }
        }

        public class SafeIntPtr : IDisposable
        {
            private bool _disposed;
            private IntPtr _pInt = IntPtr.Zero;

            public SafeIntPtr()
                : this(0)
            {
            }

            public SafeIntPtr(int value)
            {
                // Four bytes hold exactly one 32-bit int; the Value assignment that follows is
                // what sets them, since AllocHGlobal does not zero the block.
                _pInt = Marshal.AllocHGlobal(4);
                Value = value;
            }

            public int Value
            {
                get
                {
                    if (_disposed)
                        throw new InvalidOperationException("This pointer has been disposed.");

                    return Marshal.ReadInt32(_pInt);

                }

                set
                {
                    if (_disposed)
                        throw new InvalidOperationException("This pointer has been disposed.");

                    Marshal.WriteInt32(_pInt, value);
                }
            }

            public IntPtr ToIntPtr()
            {
                return _pInt;
            }

            #region IDisposable Members

            public void Dispose()
            {
                // The flag makes Dispose idempotent and is also what the finalizer checks, so the
                // block is freed at most once.
                if (!_disposed)
                {
                    Marshal.FreeHGlobal(_pInt);
                    _disposed = true;
                }
            }

            #endregion

            /// <summary>
            /// Deconstructor to make sure it gets disposed
            /// </summary>
            ~SafeIntPtr()
            {
                if (!_disposed)
                    Dispose();
            }
        }
    }
}
