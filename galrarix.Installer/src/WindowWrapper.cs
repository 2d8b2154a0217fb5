/*
 * Wraps a raw window handle as an IWin32Window so it can own a message box.
 */
using System;
using System.Windows.Forms;

namespace galrarix.Installer
{
    public class WindowWrapper : IWin32Window
    {
        private IntPtr _hwnd;

        public WindowWrapper(IntPtr handle)
        {
            _hwnd = handle;
        }

        public IntPtr Handle
        {
            get { return _hwnd; }
        }
    } 
}
