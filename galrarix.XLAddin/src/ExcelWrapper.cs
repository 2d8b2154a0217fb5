/*
 * Wraps the Excel application object that Excel-DNA provides and drives its object model through
 * late-bound reflection calls, passing an en-US culture to most of them. The constructor captures
 * the application object and its runtime type once, attaches event sinks, and clears a workbook's
 * recalc cache entries by GUID when that workbook is about to close. Most members wrap a single
 * COM call in try/catch and return null, 0 or false on failure, so callers must treat those values
 * as possibly meaning an error. Dispose releases the sink and the application object and clears
 * the stored reference.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Globalization;

using ExcelDna.Integration;

namespace galrarix.XLAddin
{
	/// <summary>
	/// Holds one Excel application reference for its lifetime; every member below reaches Excel
	/// through excelType and excelApplicationObject.
	/// </summary>
	internal class ExcelWrapper : IDisposable
	{
		/// <summary>
		/// Worksheet.Visible values (Excel XlSheetVisibility).
		/// </summary>
		internal static class XlSheetVisibility
		{
			/// <summary>
			/// Visible sheet, shown in the sheet tabs.
			/// </summary>
			internal const int xlSheetVisible = -1;
			/// <summary>
			/// Hidden sheet, which the user can unhide from the Excel UI.
			/// </summary>
			internal const int xlSheetHidden = 0;
			/// <summary>
			/// Very hidden sheet, which can only be made visible again from code.
			/// </summary>
			internal const int xlSheetVeryHidden = 2;
		}

		#region Member Variables

		/// <summary>
		/// Runtime type of the COM application object, used as the entry point for InvokeMember; it
		/// is set only in initialiseWrapper.
		/// </summary>
		public Type excelType;
		public object excelApplicationObject;

		/// <summary>
		/// Raises _Workbook_BeforeClose, which the constructor subscribes to.
		/// </summary>
		private GenericAppEvents_Helper GenericExcelEventSink;
		/// <summary>
		/// The only sink that Dispose releases.
		/// </summary>
		private AppEvents_SinkHelper sink;

		/// <summary>
		/// Passed to InvokeMember so that values are converted the same way whatever the user's
		/// locale is.
		/// </summary>
		public System.Globalization.CultureInfo CultureInfo;
		private bool disposed;
		/// <summary>
		/// -1 means no window handle has been read yet; ActiveWindowHwnd keeps this value up to
		/// date.
		/// </summary>
		internal int lastValidHwnd = -1;
		#endregion

		public ExcelWrapper()
		{
			initialiseWrapper();
			CultureInfo = new System.Globalization.CultureInfo("en-US");
		}

		private void initialiseWrapper()
		{
			// Runs only while either field is null, so a repeat call after success attaches no
			// second set of sinks or handlers.
			if ((excelType == null) || (this.excelApplicationObject == null))
			{
				this.excelType = ExcelDna.Integration.ExcelDnaUtil.Application.GetType();
				this.excelApplicationObject = ExcelDna.Integration.ExcelDnaUtil.Application;
				sink = new AppEvents_SinkHelper(this.excelApplicationObject);
				GenericExcelEventSink = new GenericAppEvents_Helper(ExcelDna.Integration.ExcelDnaUtil.Application);
				GenericExcelEventSink._Workbook_BeforeClose += new EventHandler(GenericExcelEventSink__Workbook_BeforeClose);
			}
		}

		private void GenericExcelEventSink__Workbook_BeforeClose(object sender, EventArgs e)
		{
			try
			{
				// Any other EventArgs type is ignored.
				if (e is Workbook_BeforeCloseArgs)
				{
					Workbook wb = new Workbook(((Workbook_BeforeCloseArgs)e).Workbook);

					// Exceptions are swallowed, so a cleanup failure never interrupts Excel
					// closing the workbook.
					Functions.RecalcCacheCleanupWorkbook(wb.GUID);
				}
			}
			catch { }
		}

		#region Internal Methods

		internal object ApplicationObject => this.excelApplicationObject;

		/// <summary>
		/// Reads cell A1 only to learn the runtime type of a COM Range object; the cell's value is
		/// not used.
		/// </summary>
		internal Type GetRangeType()
		{
			return excelType.InvokeMember("Range", BindingFlags.GetProperty, null, excelApplicationObject, new object[] { "A1" }, CultureInfo).GetType();
		}

		/// <summary>
		/// Forwards args unchanged to Application.Run, so the first element is the procedure to
		/// run. A failure returns null, which cannot be told apart from a procedure that returns
		/// nothing.
		/// </summary>
		internal object Run(params object[] args)
		{
			object retObj = null;
			try
			{
				retObj = excelType.InvokeMember("Run", BindingFlags.InvokeMethod, null, excelApplicationObject, args);
			}
			catch { }
			return retObj;
		}

		internal object CommandBar(string name)
		{
			try
			{
				return excelType.InvokeMember("CommandBars", BindingFlags.GetProperty, null, excelApplicationObject, new object[] { name }, CultureInfo);
			}
			catch (Exception) { }
			return null;
		}

		internal void ShowFunctionWizard()
		{
			try
			{
				object dialog = excelType.InvokeMember("Dialogs", BindingFlags.GetProperty, null, excelApplicationObject, new object[] { 450 }, CultureInfo);
				// Thirty Type.Missing entries fill the dialog's optional Show arguments, so every
				// one of them takes its default.
				object[] functionWizardArguments = new object[] { Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing };
				dialog.GetType().InvokeMember("Show", BindingFlags.InvokeMethod, null, dialog, functionWizardArguments, CultureInfo);
			}
			catch { }
		}

		/// <summary>
		/// Deletes the named command bar; a missing bar or a failed delete is ignored.
		/// </summary>
		internal void ToolbarRemove(string name)
		{
			try
			{
				object cboToolbar = excelType.InvokeMember("CommandBars", BindingFlags.GetProperty, null, excelApplicationObject, new object[] { name }, CultureInfo);
				cboToolbar.GetType().InvokeMember("Delete", BindingFlags.InvokeMethod, null, cboToolbar, null, CultureInfo);
			}
			catch (Exception) { }
		}

		internal object CommandBarAdd(string name, int position)
		{
			try
			{
				object cboToolbars = excelType.InvokeMember("CommandBars", BindingFlags.GetProperty, null, excelApplicationObject, null, CultureInfo);
				// The CommandBars.Add arguments are Name, Position, MenuBar = false and Temporary
				// = true.
				object[] toolbarAddArgs = new object[] { name, position, false, true };
				object cboNewToolbar = cboToolbars.GetType().InvokeMember("Add", BindingFlags.InvokeMethod, null, cboToolbars, toolbarAddArgs, CultureInfo);
				return cboNewToolbar;
			}
			catch (Exception)
			{
				// On any failure it falls back to looking the bar up by name, which returns null
				// if that lookup also fails.
				return CommandBar(name);
			}
		}

		/// <summary>
		/// Same as CommandBarAdd with position 1, and it also makes the new bar visible. The
		/// fallback returns the existing bar without changing its visibility.
		/// </summary>
		internal object ToolbarAdd(string name)
		{
			try
			{
				object cboToolbars = excelType.InvokeMember("CommandBars", BindingFlags.GetProperty, null, excelApplicationObject, null, CultureInfo);
				object[] toolbarAddArgs = new object[] { name, 1, false, true };
				object cboNewToolbar = cboToolbars.GetType().InvokeMember("Add", BindingFlags.InvokeMethod, null, cboToolbars, toolbarAddArgs, CultureInfo);
				cboNewToolbar.GetType().InvokeMember("Visible", BindingFlags.SetProperty, null, cboNewToolbar, new object[] { true }, CultureInfo);
				return cboNewToolbar;
			}
			catch (Exception)
			{
				return CommandBar(name);
			}
		}

		/// <summary>
		/// Top of the active window in points, or 0 on failure; 0 is also a valid position.
		/// </summary>
		internal double ActiveWindowTop
		{
			get
			{
				try
				{
					object activeWindow = excelType.InvokeMember("ActiveWindow", BindingFlags.GetProperty, null, excelApplicationObject, null, CultureInfo);
					return (double)activeWindow.GetType().InvokeMember("Top", BindingFlags.GetProperty, null, activeWindow, null, CultureInfo);
				}
				catch (Exception) { }
				return 0;
			}
		}

		internal object ActiveWindow
		{
			get
			{
				try
				{
					return excelType.InvokeMember("ActiveWindow", BindingFlags.GetProperty, null, excelApplicationObject, null, CultureInfo);
				}
				catch (Exception) { }
				return null;
			}
		}

		internal double ActiveWindowLeft
		{
			get
			{
				try
				{
					object activeWindow = excelType.InvokeMember("ActiveWindow", BindingFlags.GetProperty, null, excelApplicationObject, null, CultureInfo);
					return (double)activeWindow.GetType().InvokeMember("Left", BindingFlags.GetProperty, null, activeWindow, null, CultureInfo);
				}
				catch (Exception) { }
				return 0;
			}
		}

		/// <summary>
		/// Converts a horizontal distance in points to screen pixels through the active window,
		/// returning 0 on failure. PointsToScreenPixelsY does the same vertically.
		/// </summary>
		internal int PointsToScreenPixelsX(int Points)
		{
			try
			{
				object activeWindow = excelType.InvokeMember("ActiveWindow", BindingFlags.GetProperty, null, excelApplicationObject, null, CultureInfo);
				return (int)activeWindow.GetType().InvokeMember("PointsToScreenPixelsX", BindingFlags.InvokeMethod, null, activeWindow, new object[] { Points }, CultureInfo);
			}
			catch (Exception) { }
			return 0;
		}

		internal int PointsToScreenPixelsY(int Points)
		{
			try
			{
				object activeWindow = excelType.InvokeMember("ActiveWindow", BindingFlags.GetProperty, null, excelApplicationObject, null, CultureInfo);
				return (int)activeWindow.GetType().InvokeMember("PointsToScreenPixelsY", BindingFlags.InvokeMethod, null, activeWindow, new object[] { Points }, CultureInfo);
			}
			catch (Exception) { }
			return 0;
		}

		/// <summary>
		/// Top and Left are the position of the Excel application window itself, not of a workbook
		/// window.
		/// </summary>
		internal double Top
		{
			get
			{
				try
				{
					return (double)excelType.InvokeMember("Top", BindingFlags.GetProperty, null, excelApplicationObject, null, CultureInfo);
				}
				catch (Exception) { }
				return 0;
			}
		}

		internal double Left
		{
			get
			{
				try
				{
					return (double)excelType.InvokeMember("Left", BindingFlags.GetProperty, null, excelApplicationObject, null, CultureInfo);
				}
				catch (Exception) { }
				return 0;
			}
		}

		/// <summary>
		/// Excel returns null when the two ranges do not overlap, and that case maps to null here,
		/// as does any error. Both arguments must be non-null Range wrappers.
		/// </summary>
		internal Range Intersect(Range rng1, Range rng2)
		{
			try
			{
				object result = excelType.InvokeMember("Intersect", BindingFlags.InvokeMethod | BindingFlags.GetProperty, null, excelApplicationObject, new object[] { rng1.COMObject, rng2.COMObject }, CultureInfo);
				if (result == null) return null;
				return new Range(result);
			}
			catch (Exception) { }
			return null;
		}

		/// <summary>
		/// Returns a Range wrapping Excel's union of the two ranges, or null if the call throws.
		/// </summary>
		internal Range Union(Range rng1, Range rng2)
		{
			try
			{
				object result = excelType.InvokeMember("Union", BindingFlags.InvokeMethod, null, excelApplicationObject, new object[] { rng1.COMObject, rng2.COMObject }, CultureInfo);
				return new Range(result);
			}
			catch (Exception) { }
			return null;
		}

		/// <summary>
		/// Raw COM selection, which may be a range or another kind of object; it is not wrapped.
		/// </summary>
		internal object Selection
		{
			get
			{
				try
				{
					return excelType.InvokeMember("Selection", BindingFlags.GetProperty, null, excelApplicationObject, null, CultureInfo);
				}
				catch { }
				return null;
			}
		}

		internal Range ActiveCell
		{
			get
			{
				try
				{
					return new Range(excelType.InvokeMember("ActiveCell", BindingFlags.GetProperty, null, excelApplicationObject, null, CultureInfo));
				}
				catch (Exception) { }
				return null;
			}
		}

		internal object ActiveSheet
		{
			get
			{
				try
				{
					return excelType.InvokeMember("ActiveSheet", BindingFlags.GetProperty, null, excelApplicationObject, null, CultureInfo);
				}
				catch (Exception) { }
				return null;
			}
		}

		internal Range ActiveWindowVisibleRange
		{
			get
			{
				try
				{
					object Window = excelType.InvokeMember("ActiveWindow", BindingFlags.GetProperty, null, excelApplicationObject, null, CultureInfo);
					// Any failure gives null.
					return new Range(Window.GetType().InvokeMember("VisibleRange", BindingFlags.GetProperty, null, Window, null, CultureInfo));
				}
				catch (Exception) { }
				return null;
			}
		}

		/// <summary>
		/// Returns Application.Caller as a raw object, or null on failure.
		/// </summary>
		internal object Caller()
		{
			try
			{
				return excelType.InvokeMember("Caller", BindingFlags.GetProperty, null, excelApplicationObject, null, CultureInfo);
			}
			catch (Exception) { }
			return null;
		}

		internal void Undo()
		{
			try
			{
				excelType.InvokeMember("UnDo", BindingFlags.InvokeMethod, null, excelApplicationObject, null, CultureInfo);
			}
			catch { }
		}

		/// <summary>
		/// Passes EarliestTime, Procedure and null for LastTime, and leaves Schedule out.
		/// </summary>
		internal void OnTime(DateTime EarliestTime, string Procedure)
		{
			// EarliestTime As Date
			// [Procedure As String]
			// [LastTime]
			// [Schedule]
			try
			{
				excelType.InvokeMember("OnTime", BindingFlags.InvokeMethod, null, excelApplicationObject, new object[] { EarliestTime, Procedure, null }, CultureInfo);
			}
			catch { }
		}

		/// <summary>
		/// Raw COM workbook, unlike ActiveWorkbook below, which wraps it in a Workbook.
		/// </summary>
		internal object _ActiveWorkbook
		{
			get
			{
				try
				{
					return excelType.InvokeMember("ActiveWorkbook", BindingFlags.GetProperty, null, excelApplicationObject, null, CultureInfo);
				}
				catch (Exception) { }
				return null;
			}
		}

		/// <summary>
		/// If _GetWorkbooks fails it returns null, and casting null gives a null enumerator rather
		/// than an exception.
		/// </summary>
		internal IEnumerator Workbooks()
		{
			return (IEnumerator)_GetWorkbooks();
		}

		[return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "ValnoRo.XLCollectionEnumerator")]
		private object _GetWorkbooks()
		{
			try
			{
				// Get the workbooks collection
				object xlWorkbooks = excelType.InvokeMember("Workbooks", BindingFlags.GetProperty, null, excelApplicationObject, null, CultureInfo);
				// _NewEnum yields the collection's COM enumerator, which the return marshaler
				// attribute above maps to a managed object.
				return xlWorkbooks.GetType().InvokeMember("_NewEnum", BindingFlags.InvokeMethod, null, xlWorkbooks, null, CultureInfo);
			}
			catch (Exception) { }
			return null;
		}

		/// <summary>
		/// Opens the file with every other Open argument left at its default; any failure, such as
		/// a bad path, gives null.
		/// </summary>
		internal Workbook OpenWorkbook(string filename)
		{
			try
			{
				object workbooks = excelType.InvokeMember("Workbooks", BindingFlags.GetProperty, null, excelApplicationObject, null, CultureInfo);
				object workbook = workbooks.GetType().InvokeMember("Open", BindingFlags.InvokeMethod, null, workbooks, new object[] { filename }, CultureInfo);
				return new Workbook(workbook);
			}
			catch { return null; }
		}

		/// <summary>
		/// Resolves an address through Application.Range, for example "Sheet1!A1:B2"; an invalid
		/// address gives null.
		/// </summary>
		internal Range Range(string address)
		{
			try
			{
				return new Range(excelType.InvokeMember("Range", BindingFlags.GetProperty, null, excelApplicationObject, new object[] { address }, CultureInfo));
			}
			catch (Exception) { }
			return null;
		}

		internal Workbook ActiveWorkbook
		{
			get
			{
				try
				{
					return new Workbook(excelType.InvokeMember("ActiveWorkbook", BindingFlags.GetProperty, null, excelApplicationObject, null, CultureInfo));
				}
				catch (Exception) { }
				return null;
			}
		}

		/// <summary>
		/// The getter returns 0 on failure, but the setter is unguarded, so a COM error reaches the
		/// caller.
		/// </summary>
		internal int CutCopyMode
		{
			get
			{
				try
				{
					return (int)excelType.InvokeMember("CutCopyMode", BindingFlags.GetProperty, null, excelApplicationObject, null, CultureInfo);
				}
				catch (Exception) { }
				return 0;
			}
			set
			{
				excelType.InvokeMember("CutCopyMode", BindingFlags.SetProperty, null, excelApplicationObject, new object[] { value }, CultureInfo);
			}
		}

		/// <summary>
		/// The setter is not wrapped in try/catch, so a failure to change the value throws to the
		/// caller. ScreenUpdating and Visible follow the same pattern.
		/// </summary>
		internal bool Interactive
		{
			get
			{
				try
				{
					return (bool)excelType.InvokeMember("Interactive", BindingFlags.GetProperty, null, excelApplicationObject, null, CultureInfo);
				}
				catch (Exception) { }
				return false;
			}
			set
			{
				excelType.InvokeMember("Interactive", BindingFlags.SetProperty, null, excelApplicationObject, new object[] { value }, CultureInfo);
			}
		}

		internal bool ScreenUpdating
		{
			get
			{
				try
				{
					return (bool)excelType.InvokeMember("ScreenUpdating", BindingFlags.GetProperty, null, excelApplicationObject, null, CultureInfo);
				}
				catch (Exception) { }
				return false;
			}
			set
			{
				excelType.InvokeMember("ScreenUpdating", BindingFlags.SetProperty, null, excelApplicationObject, new object[] { value }, CultureInfo);
			}
		}

		internal bool Visible
		{
			get
			{
				try
				{
					return (bool)excelType.InvokeMember("Visible", BindingFlags.GetProperty, null, excelApplicationObject, null, CultureInfo);
				}
				catch (Exception) { }
				return false;
			}
			set
			{
				excelType.InvokeMember("Visible", BindingFlags.SetProperty, null, excelApplicationObject, new object[] { value }, CultureInfo);
			}
		}

		/// <summary>
		/// Comes from Excel-DNA rather than the COM object model.
		/// </summary>
		internal double Version
		{
			get
			{
				try
				{
					return ExcelDna.Integration.ExcelDnaUtil.ExcelVersion;
				}
				catch (Exception) { }
				return 0;
			}
		}

		internal int CalculationVersion
		{
			get
			{
				try
				{
					return (int)excelType.InvokeMember("CalculationVersion", BindingFlags.GetProperty, null, excelApplicationObject, null, CultureInfo);
				}
				catch (Exception) { }
				return 0;
			}
		}

		internal void CalculateFullRebuild()
		{
			try
			{
				excelType.InvokeMember("CalculateFullRebuild", BindingFlags.InvokeMethod, null, excelApplicationObject, null, CultureInfo);
			}
			catch { }
		}

		/// <summary>
		/// If the read fails, the getter reports manual calculation. The setter passes any COM
		/// error on to the caller.
		/// </summary>
		internal XLCalculation Calculation
		{
			get
			{
				try
				{
					return (XLCalculation)excelApplicationObject.GetType().InvokeMember("Calculation", BindingFlags.GetProperty, null, excelApplicationObject, null, CultureInfo);
				}
				catch
				{ }

				return XLCalculation.xlCalculationManual;
			}
			set
			{
				try
				{
					excelType.InvokeMember("Calculation", BindingFlags.SetProperty, null, excelApplicationObject, new object[] { value }, CultureInfo);
				}
				catch (Exception e)
				{
					throw e;
				}
			}
		}

		/// <summary>
		/// Values of Excel's XlCalculation constants, so a COM result can be cast straight to this
		/// enum.
		/// </summary>
		internal enum XLCalculation : int
		{
			xlCalculationAutomatic = -4105,
			xlCalculationManual = -4135,
			xlCalculationSemiAutomatic = 2
		}


		internal Range ReferenceToRange(ExcelReference xlref)
		{
			// xlfReftext with true returns the reference as A1-style text including the sheet, and
			// that text is then resolved through Application.Range. This method has no try/catch,
			// so failures propagate.
			object sheetName = XlCall.Excel(XlCall.xlfReftext, xlref, true);
			return new Range(excelType.InvokeMember(
			  "Range",
			  BindingFlags.GetProperty | BindingFlags.Public,
			  null,
			  excelApplicationObject,
			  new object[] { sheetName })
			);
		}

		/// <summary>
		/// Only the top-left cell is used, and its 1-based Row and Column become 0-based indices.
		/// For example, Row 3, Column 2 gives ExcelReference(2, 1). The sheet is not carried over,
		/// and any failure returns null.
		/// </summary>
		internal ExcelReference GetExcelReference(object range)
		{
			try
			{
				int row = (int)range.GetType().InvokeMember("Row", BindingFlags.GetProperty, null, range, null, CultureInfo);
				int col = (int)range.GetType().InvokeMember("Column", BindingFlags.GetProperty, null, range, null, CultureInfo);
				return new ExcelReference(row - 1, col - 1);
			}
			catch (Exception) { }
			return null;
		}

		/// <summary>
		/// Looks up a shape on the active sheet by name and returns the raw Range under its
		/// top-left corner, or null if there is no active sheet or the shape is not found.
		/// </summary>
		internal object GetButtonNameTopLeftRange(string buttonName)
		{
			object xlSheet = ActiveSheet;
			if (xlSheet == null) return null;
			try
			{
				object xlShapes = xlSheet.GetType().InvokeMember("Shapes", BindingFlags.GetProperty, null, xlSheet, null, CultureInfo);
				object xlButton = xlShapes.GetType().InvokeMember("Item", BindingFlags.InvokeMethod, null, xlShapes, new object[] { buttonName }, CultureInfo);
				return xlButton.GetType().InvokeMember("TopLeftCell", BindingFlags.GetProperty, null, xlButton, null, CultureInfo);
			}
			catch (Exception) { }
			return null;
		}

		/// <summary>
		/// Method to enable the user to recalculate an on screen cell/range
		/// </summary>
		/// <param name="recalcObject">Excel Range to be calculated</param>
		internal void Recalculate(object recalcObject)
		{
			try
			{
				// Errors are shown through Debug.Log.ShowError together with the method name,
				// instead of being swallowed silently.
				recalcObject.GetType().InvokeMember("Calculate", BindingFlags.InvokeMethod, null, recalcObject, null, CultureInfo);
			}
			catch (Exception ex)
			{
				Debug.Log.ShowError(GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name, ex.Message);
			}
		}


		/// <summary>
		/// Both accessors report failures through Debug.Log; the getter returns false when the read
		/// fails.
		/// </summary>
		public bool DisplayAlerts
		{
			get
			{
				try
				{
					return (bool)excelApplicationObject.GetType().InvokeMember("DisplayAlerts", BindingFlags.GetProperty, null, excelApplicationObject, null, CultureInfo);
				}
				catch (Exception ex)
				{
					Debug.Log.ShowError(GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name, ex.Message);
				}
				return false;
			}
			set
			{
				try
				{
					excelApplicationObject.GetType().InvokeMember("DisplayAlerts", BindingFlags.SetProperty, null, excelApplicationObject, new object[] { value }, CultureInfo);
				}
				catch (Exception ex)
				{
					Debug.Log.ShowError(GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name, ex.Message);
				}
			}
		}

		internal IntPtr ActiveWindowHwnd()
		{
			object xlHwnd = null;
			try
			{
				object xlWindows = excelApplicationObject.GetType().InvokeMember("Windows", BindingFlags.GetProperty, null, excelApplicationObject, null, CultureInfo);
				// Reads the first item of the Windows collection rather than ActiveWindow, and
				// caches its handle as the last valid one.
				object xlWindow = xlWindows.GetType().InvokeMember("Item", BindingFlags.GetProperty, null, xlWindows, new object[] { 1 }, CultureInfo);
				xlHwnd = xlWindow.GetType().InvokeMember("Hwnd", BindingFlags.GetProperty, null, xlWindow, null, CultureInfo);
				lastValidHwnd = Convert.ToInt32(xlHwnd);
			}
			catch (Exception ex)
			{
				// Logs only when no handle has ever been read. Later failures silently return the
				// cached handle, and with no cache the result is IntPtr(-1).
				if (lastValidHwnd == -1)
				{
					Debug.Log.ShowError(GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name, "Failed to get the active window : " + ex.Message);
				}
			}
			return new System.IntPtr(lastValidHwnd);
		}

		internal ExcelCollection<Worksheet> SelectedActiveWorksheets()
		{
			try
			{
				object xlWindow = excelApplicationObject.GetType().InvokeMember("ActiveWindow", BindingFlags.GetProperty, null, excelApplicationObject, null, CultureInfo);
				// Wraps the active window's SelectedSheets collection, or returns null on failure;
				// the inner call uses StaticCore.Excel.CultureInfo instead of this instance's
				// culture.
				return new ExcelCollection<Worksheet>(xlWindow.GetType().InvokeMember("SelectedSheets", BindingFlags.GetProperty, null, xlWindow, null, StaticCore.Excel.CultureInfo));
			}
			catch { }
			return null;
		}

		internal void ExcelMessage(string Message)
		{
			try
			{
				// Write into the status bar
				ExcelDna.Integration.XlCall.Excel(ExcelDna.Integration.XlCall.xlcMessage, true, Message);
			}
			catch (Exception) { }
		}
		#endregion

		#region IDisposable Members

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// The disposed flag makes any repeat call a no-op; the disposing argument is not
		/// consulted.
		/// </summary>
		protected virtual void Dispose(bool disposing)
		{
			if (!disposed)
			{
				sink.Dispose();

				if (excelApplicationObject != null)
					Disposable.Release(this.excelApplicationObject);

				// Clearing the reference means that later guarded members fall into their catch
				// blocks and return defaults.
				this.excelApplicationObject = null;

				disposed = true;
			}
		}
		#endregion
	}
}
