using System;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using ExcelDna.Integration;

namespace galrarix.XLAddin
{
	/// <summary>
	/// Wrapper XLWindow
	/// </summary>
	internal class ExcelIWin32Window : IWin32Window
	{

		[DllImport("user32.dll", CharSet = CharSet.Auto)]
		public static extern IntPtr SetActiveWindow(IntPtr hWnd);

		/// <summary>
		/// Gives the Excel window the focus back, after a dialog; user32 exists on Windows only.
		/// </summary>
		public void SetActiveWindow()
		{
			if (Environment.OSVersion.Platform == PlatformID.Win32NT)
				SetActiveWindow(Handle);
		}

		#region IWin32Window Members

		public IntPtr Handle
		{
			get
			{
				// From Excel version 15 each workbook has its own window, so the active window
				// handle is used instead of the main application window.
				if (StaticCore.Excel.Version >= 15)
					return StaticCore.Excel.ActiveWindowHwnd();
				return ExcelDnaUtil.WindowHandle;
			}
		}

		#endregion
	}
}
