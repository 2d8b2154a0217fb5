using System;
using System.Collections;
using System.Reflection;
using System.Runtime.InteropServices;

namespace galrarix.XLAddin
{
	/// <summary>
	/// Summary description for Worksheets
	///  Added Separate Class to store access to Dynamic Excel object of type Worksheets
	/// </summary>
	internal class Worksheets : IDisposable
	{
		#region Member Variables

		/// <summary>
		/// Private Member Variables
		/// </summary>
		private object _worksheets;
		private Type _worksheetsType;

		#endregion

		#region Constructor

		/// <summary>
		/// Default Constructor - initialises the workssheets Object,
		/// as well as the type of the worksheets Object
		/// </summary>
		/// <param name="Worksheets"></param>
		internal Worksheets(object Worksheets)
		{
			// The object is a live Excel COM collection; this wrapper takes ownership of the
			// reference and releases it in Dispose.
			_worksheets = Worksheets;
			_worksheetsType = _worksheets.GetType();
		}

		#endregion

		#region Public Methods

		/// <summary>
		/// Method to Get a Specific Worksheet
		/// </summary>
		/// <param name="index"></param>
		/// <returns>A Strongly Typed Worksheet wrapper, or Null upon Error</returns>
		internal galrarix.XLAddin.Worksheet Item(string index)
		{
			try
			{
				object[] parameters = { index };
				// Item is invoked late-bound through reflection, so any COM failure (unknown sheet
				// name, bad index) surfaces as an exception and is turned into a null return;
				// callers must check for null.
				return new Worksheet(_worksheetsType.InvokeMember("Item", BindingFlags.InvokeMethod, null, _worksheets, parameters, StaticCore.Excel.CultureInfo));
			}
			catch (Exception)
			{
				return null;
			}
		}

		/// <summary>
		/// Method used internally to support For...Each statements in order to enumerate Worksheets
		/// </summary>
		/// <returns>An Enumerator</returns>
		[return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(galrarix.Windows.ExcelComEnumerator))]
		private object _GetEnum()
		{
			try
			{
				// _NewEnum returns a COM enumerator; the custom marshaler on this method's return
				// converts it for managed foreach. A failure yields null, so GetEnumerator can
				// return null.
				return _worksheetsType.InvokeMember("_NewEnum", BindingFlags.InvokeMethod, null, _worksheets, null, StaticCore.Excel.CultureInfo);
			}
			catch (Exception)
			{
				return null;
			}
		}

		/// <summary>
		/// Method used internally to support For...Each statements in order to enumerate Worksheets
		/// </summary>
		/// <returns>An Enumerator</returns>
		public IEnumerator GetEnumerator()
		{
			return (IEnumerator)this._GetEnum();
		}

		#endregion

		#region Properties

		/// <summary>
		/// Collection size property.
		/// </summary>
		internal int Count
		{
			get
			{
				try
				{
					// A failed COM call reports zero sheets instead of throwing, so zero can mean
					// either an empty collection or an error.
					return (int)_worksheetsType.InvokeMember("Count", BindingFlags.GetProperty, null, _worksheets, null, StaticCore.Excel.CultureInfo);
				}
				catch (Exception)
				{
					return 0;
				}
			}
		}

		#endregion

		#region IDisposable Members & Further Implementations - Dispose

		// Track whether Dispose has been called.
		private bool disposed = false;

		public void Dispose()
		{
			// Dispose of unmanaged resources.
			Dispose(true);
			// Suppress finalization.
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
				// No Managed Resources as of yet
				// Call the appropriate methods to clean up unmanaged resources here.
				// release the COm Ref Object
				if (_worksheets != null)
					Disposable.Release(_worksheets);
				// Clearing the field after release keeps a second Dispose from releasing the same
				// COM reference twice.
				_worksheets = null;
				// Note disposing has been done.
				disposed = true;
			}
		}

		#endregion
	}
}
