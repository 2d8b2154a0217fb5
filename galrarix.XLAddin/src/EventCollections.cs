/*
 * Subscribes managed sink objects to the Excel application's event connection point and turns the
 * raised events into add-in behavior. AppEvents_SinkHelper acts on double-clicks and finished
 * calculations. On workbook open and save it keeps workbook GUIDs unique and restores or persists
 * each sheet's recalc cache. GenericAppEvents_Helper only re-raises sheet and workbook events as
 * .NET events with typed argument objects. WritebackCellAppEvents_Helper snapshots selected
 * mdValue formula cells; when they change it runs a writeback preview, clears their cached results
 * and writes the old formulas back. Each helper subscribes in its constructor and unsubscribes on
 * Dispose or finalization, and ExcelCollection enumerates a COM collection as typed wrappers.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using System.Globalization;
using System.Windows.Forms;
using System.Reflection;
using ExcelDna.Integration;
using galrarix;

namespace galrarix.XLAddin
{
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    public class AppEvents_SinkHelper : IExcelAppEvents_DblCLickCalOpenSave, IDisposable
    {
        #region COM support        
        /// <summary>
        /// m_Cookie holds the token from Advise, and zero means not connected; both SetupConnection
        /// and RemoveConnection test it, so repeated calls do nothing.
        /// </summary>
        private IConnectionPoint m_oConnectionPoint;
        private int m_Cookie;

        public AppEvents_SinkHelper(object app)
        {
            this.m_oConnectionPoint = null;
            this.m_Cookie = 0;
            SetupConnection(app);
        }

        public void SetupConnection(object app)
        {
            if (this.m_Cookie == 0) // already set up?
            {
                try
                {
                    // The cast throws InvalidCastException when app has no connection points; the
                    // catch rethrows it, so the constructor fails and no sink is registered.
                    IConnectionPointContainer oConnectionPointContainer = (IConnectionPointContainer)app;
                    Guid connectionPointType = new Guid("{00024413-0000-0000-C000-000000000046}");
                    oConnectionPointContainer.FindConnectionPoint(ref connectionPointType, out this.m_oConnectionPoint);
                    this.m_oConnectionPoint.Advise(this, out this.m_Cookie);
                }
                catch (Exception oException)
                {
                    throw oException;
                }
            }
        }

        public void RemoveConnection()
        {
            if (this.m_Cookie != 0)
            {
                // Unadvise needs the exact cookie Advise returned; the fields are reset afterwards
                // so a later SetupConnection can connect again.
                this.m_oConnectionPoint.Unadvise(this.m_Cookie);
                this.m_oConnectionPoint = null;
                this.m_Cookie = 0;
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
            if (!this.disposed)
            {
                // Reached from both Dispose and the finalizer; the flag keeps a second call from
                // trying to unsubscribe again.
                this.RemoveConnection();
                disposed = true;
            }
        }

        ~AppEvents_SinkHelper()
        {
            Dispose(false);
        }
        #endregion

        [DispId(1559)]
        public void SheetBeforeDoubleClick(object Sh, object Target, ref bool Cancel)
        {
            // Whatever Commands.OnDoubleClick returns is handed back to the host as Cancel, so
            // true cancels the host's own double-click handling.
            Cancel = Commands.OnDoubleClick(Target);
        }

        /// <summary>
        /// Reentrancy counter, nonzero only while OnRecalc runs, so a calculation that finishes
        /// from inside OnRecalc returns at once instead of recursing.
        /// </summary>
        private int recalcCount=0;
        [DispId(2612)]
        public void AfterCalculate()
        {
            if ((recalcCount!=0)
                ||Functions.InWorksheetCopyMode) return;
            try
            {
                recalcCount++;
                // Failures in OnRecalc are swallowed, and the finally restores the counter to zero
                // so later calculation events are not blocked.
                Commands.OnRecalc();
            }
            catch
            { }
            finally
            {
                recalcCount--;
            }
            // The criteria caches are replaced with empty dictionaries only after a handled
            // calculation; an early return in copy mode or in a nested call leaves them as they
            // were.
            Functions.mdSum_CriteriaRangeCache = new Dictionary<int, object[,]>();
            Functions.mdSum_CriteriaCache= new Dictionary<int, Dictionary<string, List<int>>>();
            
      
            
        }

        public void WorkbookOpen(object Wb)
        {
            // Every open workbook is compared, this one included; this one matches its own GUID
            // but also its own FullName, so only a different file with the same GUID triggers a
            // new one. Example: opening a.xlsx while b.xlsx with the same GUID is open gives
            // a.xlsx a fresh GUID.
            Workbook book = new Workbook(Wb);
            IEnumerator workbooks = StaticCore.Excel.Workbooks();
            while (workbooks.MoveNext())
            {
                Workbook Wbook = new Workbook(workbooks.Current);
                if ((Wbook.GUID == book.GUID) &&
                    (Wbook.FullName != book.FullName))
                {
                    book.GUID = Guid.NewGuid();
                }
            }


            // GUID deduplication above runs even in non-interactive sessions or with the cache
            // off; the cache restore below does not.
            if (!StaticCore.Excel.Interactive)
                return;
            if (!Functions._RecalcCacheEnabled) return;
            
            try
            {
                // The first pass only checks whether any sheet stored a non-empty string cache; if
                // none did, nothing is restored and no dialog is shown.
                bool cacheFound = false;
                foreach (Worksheet wSheet in book.Worksheets)
                {
                    object cache = wSheet.mdGetRecalcCacheFromStorage();
                    if ((cache != null) && (cache is string) && (cache.ToString().Length > 0))
                        cacheFound = true;

                    if (cacheFound) break;
                }
                if (!cacheFound)
                    return;


                // Once any sheet has a cache, every sheet is restored, and the workbook may then
                // show a modal dialog owned by the Excel window. Any failure is swallowed.
                foreach (Worksheet wSheet in book.Worksheets)
                {
                    wSheet.RecalcCacheRestore();
                }

                if (book.ShowQICWorkbookOpen)
                {
                    Forms.WorkbookCacheUI wui = new Forms.WorkbookCacheUI(book);
                    wui.ShowDialog(StaticCore.ExcelIWin32Window);
                }
                
            }
            catch { }
            
        }
       
        public void WorkbookBeforeSave(object Wb, bool SaveAsUI, ref bool Cancel)
        {
            if (!Functions._RecalcCacheEnabled) return;            
            try
            {
                Workbook book = new Workbook(Wb);
                // Only a Save As gives the workbook a new GUID, so a copy saved under another name
                // no longer shares the source's identity; a plain Save keeps it.
                if (SaveAsUI)
                {
                    book.SetCustomProperty("GUID",Guid.NewGuid().ToString());
                }
                // Parent and root GUIDs are reset and every sheet's cache is persisted before the
                // host writes the file; errors are swallowed and Cancel is never set.
                book.ResetParentandRootGuids();
                foreach (Worksheet wSheet in book.Worksheets)
                {
                    wSheet.RecalcCachePersist();
                }
            }
            catch { }
        }
    }

    /// <summary>
    /// Argument classes for the events GenericAppEvents_Helper re-raises; each carries the raw host
    /// objects unchanged, and handlers must cast the EventArgs they receive to the matching class.
    /// </summary>
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    public class SheetChangeEventArgs : EventArgs
    {
        public SheetChangeEventArgs() { }
        public object Sheet { get; set; }
        public object Target { get; set; }
    }
    public class WorkbookActivateEventArgs : EventArgs
    {
        public WorkbookActivateEventArgs() { }
        public object Workbook { get; set; }
    }
    public class SheetSelectionChangeEventArgs : EventArgs
    {
        public SheetSelectionChangeEventArgs() { }
        public object Sheet { get; set; }
        public object Target { get; set; }
    }
    public class SheetActivateEventArgs : EventArgs
    {
        public SheetActivateEventArgs() { }
        public object Sheet { get; set; }
    }
    public class SheetDeactivateEventArgs : EventArgs
    {
        public SheetDeactivateEventArgs() { }
        public object Sheet { get; set; }

    }
    public class Workbook_NewSheetEventArgs : EventArgs
    {
        public Workbook_NewSheetEventArgs() { }
        public object Workbook { get; set; }
        public object Sheet { get; set; }
    }
    public class Workbook_BeforeCloseArgs : EventArgs
    {
        public Workbook_BeforeCloseArgs() { }
        public object Workbook { get; set; }
    }
    public class Workbook_OpenArgs : EventArgs
    {
        public Workbook_OpenArgs() { }
        public object Workbook { get; set; }

    }
    /// <summary>
    /// Cancel holds a copy of the host's flag as it was when the event was raised.
    /// </summary>
    public class Workbook_BeforeSaveArgs : EventArgs
    {
        public Workbook_BeforeSaveArgs() { }
        public object Workbook { get; set; }
        public bool SaveAsUI { get; set; }
        public bool Cancel { get; set; }

    }
    public class Workbook_DeactivateArgs : EventArgs
    {
        public Workbook_DeactivateArgs() { }
        public object Workbook { get; set; }

    }

    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    public class GenericAppEvents_Helper : IExcelAppEvents, IDisposable
    {
        #region COM support        
        /// <summary>
        /// Same connection scheme as the other helpers: a zero cookie means unsubscribed, and the
        /// constructor connects at once.
        /// </summary>
        private IConnectionPoint m_oConnectionPoint;
        private int m_Cookie;

        public GenericAppEvents_Helper(object app)
        {
            this.m_oConnectionPoint = null;
            this.m_Cookie = 0;
            SetupConnection(app);
        }

        public void SetupConnection(object app)
        {
            if (this.m_Cookie == 0) // already set up?
            {
                try
                {
                    IConnectionPointContainer oConnectionPointContainer = (IConnectionPointContainer)app;
                    Guid connectionPointType = new Guid("{00024413-0000-0000-C000-000000000046}");
                    oConnectionPointContainer.FindConnectionPoint(ref connectionPointType, out this.m_oConnectionPoint);
                    this.m_oConnectionPoint.Advise(this, out this.m_Cookie);
                }
                catch (Exception oException)
                {
                    throw oException;
                }
            }
        }

        public void RemoveConnection()
        {
            if (this.m_Cookie != 0)
            {
                this.m_oConnectionPoint.Unadvise(this.m_Cookie);
                this.m_oConnectionPoint = null;
                this.m_Cookie = 0;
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
            if (!this.disposed)
            {
                this.RemoveConnection();
                disposed = true;
            }
        }

        ~GenericAppEvents_Helper()
        {
            Dispose(false);
        }
        #endregion

        /// <summary>
        /// Every event uses plain EventHandler, so the specific argument class reaches handlers
        /// typed only as EventArgs.
        /// </summary>
        public event EventHandler _SheetActivate;
        public event EventHandler _SheetSelectionChange;
        public event EventHandler _SheetDeactivate;
        public event EventHandler _WorkbookActivate;
        public event EventHandler _Workbook_NewSheet;
        public event EventHandler _Workbook_BeforeClose;
        public event EventHandler _Workbook_Deactivate;
        public event EventHandler _Workbook_Open;
        public event EventHandler _Workbook_BeforeSave;


        [DispId(1558)]
        public void SheetSelectionChange(object Sh, object Target)
        {
            // Copying the delegate to a local before the null test means a handler removed in
            // between cannot leave a null to invoke.
            EventHandler evtSelChange = _SheetSelectionChange;
            if (evtSelChange != null)
            {

                SheetSelectionChangeEventArgs eventArgs = new SheetSelectionChangeEventArgs();
                eventArgs.Sheet = Sh;
                eventArgs.Target = Target;
                evtSelChange(this, eventArgs);
            }
        }

        /// <summary>
        /// Receives the change event but raises nothing; no change event is exposed here.
        /// </summary>
        [DispId(1564)]
        public void SheetChange(object Sh, object Target)
        {
        }

        public void SheetActivate(object Sh)
        {
            EventHandler evtSheetActivate = _SheetActivate;
            if (evtSheetActivate != null)
            {
                SheetActivateEventArgs eventArgs = new SheetActivateEventArgs();
                eventArgs.Sheet = Sh;
                evtSheetActivate(this, eventArgs);
            }
        }

        public void SheetDeactivate(object Sh)
        {
            EventHandler evtSheetDeactivate = _SheetDeactivate;
            if (evtSheetDeactivate != null)
            {
                SheetDeactivateEventArgs eventArgs = new SheetDeactivateEventArgs();
                eventArgs.Sheet = Sh;
                evtSheetDeactivate(this, eventArgs);
            }
        }

        public void WorkbookActivate(object Wb)
        {
            EventHandler evtWorkbookActivate = _WorkbookActivate;
            if (evtWorkbookActivate != null)
            {
                WorkbookActivateEventArgs eventArgs = new WorkbookActivateEventArgs();
                eventArgs.Workbook = Wb;
                evtWorkbookActivate(this, eventArgs);
            }
        }

        public void WorkbookNewSheet(object Wb, object Sh)
        {
            EventHandler evtWorkbookNewSheet = _Workbook_NewSheet;
            if (evtWorkbookNewSheet != null)
            {
                Workbook_NewSheetEventArgs eventArgs = new Workbook_NewSheetEventArgs();
                eventArgs.Sheet = Sh;
                eventArgs.Workbook = Wb;
                evtWorkbookNewSheet(this, eventArgs);
            }
        }

        /// <summary>
        /// Handlers get only the workbook; the Cancel flag is not carried in the argument object.
        /// </summary>
        public void WorkbookBeforeClose(object Wb, ref bool Cancel)
        {
            EventHandler evtWorkbookBeforeClose = _Workbook_BeforeClose;
            if (evtWorkbookBeforeClose != null)
            {
                Workbook_BeforeCloseArgs eventArgs = new Workbook_BeforeCloseArgs();
                eventArgs.Workbook = Wb;

                evtWorkbookBeforeClose(this, eventArgs);
            }
        }
        public void WorkbookDeactivate(object Wb)
        {
            EventHandler evtWorkbookDeactivate = _Workbook_Deactivate;
            if (evtWorkbookDeactivate != null)
            {
                Workbook_DeactivateArgs eventArgs = new Workbook_DeactivateArgs();
                eventArgs.Workbook = Wb;

                evtWorkbookDeactivate(this, eventArgs);
            }
        }

        public void WorkbookOpen(object Wb)
        {
            EventHandler evt = _Workbook_Open;
            if (evt != null)
            {
                Workbook_OpenArgs eventArgs = new Workbook_OpenArgs();
                eventArgs.Workbook = Wb;

                evt(this, eventArgs);
            }
        }

        public void WorkbookBeforeSave(object Wb, bool SaveAsUI, ref bool Cancel)
        {
            EventHandler evt = _Workbook_BeforeSave;
            if (evt != null)
            {
                Workbook_BeforeSaveArgs eventArgs = new Workbook_BeforeSaveArgs();
                eventArgs.Workbook = Wb;
                eventArgs.SaveAsUI = SaveAsUI;
                // Handlers can read the incoming Cancel value through the argument object.
                eventArgs.Cancel = Cancel;

                evt(this, eventArgs);
            }
        }
    }

    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    public class WritebackCellAppEvents_Helper : IExcelAppEvents, IDisposable
    {
        #region COM support        
        /// <summary>
        /// Connection state as in the other helpers; subscribing in the constructor means selection
        /// and change events arrive as soon as the object exists.
        /// </summary>
        private IConnectionPoint m_oConnectionPoint;
        private int m_Cookie;

        public WritebackCellAppEvents_Helper(object app)
        {
            this.m_oConnectionPoint = null;
            this.m_Cookie = 0;
            SetupConnection(app);
        }

        public void SetupConnection(object app)
        {
            if (this.m_Cookie == 0) // already set up?
            {
                try
                {
                    IConnectionPointContainer oConnectionPointContainer = (IConnectionPointContainer)app;
                    Guid connectionPointType = new Guid("{00024413-0000-0000-C000-000000000046}");
                    oConnectionPointContainer.FindConnectionPoint(ref connectionPointType, out this.m_oConnectionPoint);
                    this.m_oConnectionPoint.Advise(this, out this.m_Cookie);
                }
                catch (Exception oException)
                {
                    throw oException;
                }
            }
        }

        public void RemoveConnection()
        {
            if (this.m_Cookie != 0)
            {
                this.m_oConnectionPoint.Unadvise(this.m_Cookie);
                this.m_oConnectionPoint = null;
                this.m_Cookie = 0;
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
            if (!this.disposed)
            {
                this.RemoveConnection();
                disposed = true;
            }
        }

        ~WritebackCellAppEvents_Helper()
        {
            Dispose(false);
        }
        #endregion

        /// <summary>
        /// Snapshot of the latest non-empty selection, keyed by cell address; only cells whose
        /// formula mentions mdvalue are stored. SheetChange uses it to clear and restore those
        /// cells.
        /// </summary>
        private Dictionary<string, SelectedCell> SelectedCells = new Dictionary<string, SelectedCell>();
        /// <summary>
        /// Set for the whole of SheetChange, because writing formulas back raises SheetChange
        /// again, and that nested call must return at once.
        /// </summary>
        public bool InSheetChange = false;
        private class SelectedCell
        {
            public string PreviousFormula;
            public object PreviousCellValue;
            /// <summary>
            /// The command resolved from the cell at selection time, kept with its formula and
            /// value.
            /// </summary>
            public galrarix.Query.Command.Item PreviousCommand;

        }
        [DispId(1558)]
        public void SheetSelectionChange(object Sh, object Target)
        {
            try
            {
                Range rng = new Range(Target);
                if (rng == null) return;
                if (rng.Count == 0) return;
                // The snapshot is replaced whenever the new selection is non-empty, even if it
                // holds no mdValue cells, so a later edit only sees cells from the latest
                // selection.
                SelectedCells.Clear();
                foreach (Range cell in rng.Cells())
                {

                    // A case-insensitive substring test, so any formula merely containing the text
                    // qualifies. An exception from any cell ends the loop early, leaving the
                    // snapshot partly built, and is only written to the console.
                    if (cell.Formula.ToString().ToLower().Contains("mdvalue"))
                    {
                        // Reading Value and resolving the command for every qualifying cell is the
                        // costly part when the selection is large.
                        SelectedCells.Add(cell._Address, new SelectedCell()
                        {
                            PreviousFormula = cell.Formula.ToString(),
                            // Very expensive!
                            PreviousCellValue = cell.Value,
                            PreviousCommand = Drilldown.GetCommandFromRange(cell)
                        });
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }

        [DispId(1564)]
        public void SheetChange(object Sh, object Target)
        {
            if (InSheetChange) return;
            InSheetChange = true;
            // In a non-interactive session the flag is cleared and the change is ignored.
            if (!StaticCore.Excel.Interactive)
            {
                InSheetChange = false;
                return;
            }
            try
            {
                bool formulaCell = false;
                Range rng = new Range(Target);
                // Restricting to the used range drops changes outside it; Intersect gives null
                // when nothing overlaps, and both early exits clear the flag first.
                rng = StaticCore.Excel.Intersect(rng, rng.Parent.UsedRange);
                if (rng == null)
                {
                    InSheetChange = false;
                    return;
                }
                if (rng.Count == 0)
                {
                    InSheetChange = false;
                    return;
                }
                // ListRow0 keeps the first table met, used only as a signal to recalc afterwards;
                // resultData and resultRecords gather preview output across all changed cells.
                object ListRow0 = null;
                galrarix.Types.Writeback.DataList resultData = null;
                int resultRecords = 0;
                foreach (Range cell in rng.Cells())
                {
                    if ((cell.ListObject != null)&&(ListRow0==null))
                    {
                        ListRow0 = cell.ListObject;
                    }
                    // for subset columns format is
                    // "=mdValue($A$11,"sourceRow_xlsx")"
                    SelectedCell sc;
                    // A cell takes part when it was snapshotted at selection time or lies inside a
                    // table, whether or not it has a formula.
                    if ((SelectedCells.TryGetValue(cell._Address, out sc)) ||
                        (cell.ListObject != null))
                    {
                        cell.Formula.ToString();
                        string formulaCommand = WritebackHelper.CellWritebackName;


                        Workbook wbook = cell.Parent.Parent;
                        // Writeback runs only when the workbook's writeback storage holds the
                        // entry named by CellWritebackName.
                        if ((wbook.Storage.GetStorageNames(StorageType.WriteBack).Contains(formulaCommand)))
                        {
                            Types.Writeback writeback = WritebackHelper.Deserialise(wbook.Storage, formulaCommand);
                            int count;
                            galrarix.Types.Writeback.DataList resultsForPreview;
                            galrarix.Types.Writeback.StatusList resultsForPreviewStatus = null;
                            int resultsForPreviewEligibleDataRecords = 0;
                            // need to check that its a preview
                            if (WritebackHelper.Process(writeback, cell.Parent,
                                WritebackHelper.CellWritebackPreview, out count,
                                out resultsForPreview, StaticCore._localization, out resultsForPreviewStatus,
                                out resultsForPreviewEligibleDataRecords, false, cell))
                            {
                                // Results are merged only in preview mode: the first cell's list
                                // becomes the accumulator and later cells append their records,
                                // while the counts add up, so 3 and 2 records give resultRecords
                                // 5.
                                if (WritebackHelper.CellWritebackPreview)
                                {
                                    if (resultData == null)
                                        resultData = resultsForPreview;
                                    else
                                        resultData.records.AddRange(resultsForPreview.records);
                                    resultRecords += count;

                                }
                            }
                        }

                        // Only snapshotted cells trigger the restore below; table cells alone do
                        // not.
                        if (sc != null) formulaCell = true;
                    }
                }
                if (formulaCell)
                {
                    Range backup = null;

                    Range selRange = new Range(StaticCore.Excel.Selection);
                    Range activeCell = StaticCore.Excel.ActiveCell;
                    // The first pass clears the cached result of each snapshotted formula.
                    // Addresses are resolved on the active cell's sheet, and the key uses the GUID
                    // of its workbook.
                    foreach (KeyValuePair<string, SelectedCell> cell in SelectedCells)
                    {
                        backup = StaticCore.Excel.ActiveCell.Parent.Range(cell.Key);
                        // Each parameter reference in the old formula is evaluated now, after the
                        // edit, for use in the cache key.
                        object[] previousParameterValues =
                            ExcelFormulaDeParse.GetParameters(cell.Value.PreviousFormula, backup.Parent)
                            .Select(o => StaticCore.Excel.Range(o).Value).ToArray();
                        var formulaWithWhiteSpacesStripped = ExcelFormulaDeParse.StripWhiteSpacesFromFormula(cell.Value.PreviousFormula);
                        // The command is the text between the first two double quotes of the
                        // formula with whitespace stripped; =mdValue($A$11,"sourceRow_xlsx") gives
                        // sourceRow_xlsx. With no quote, the second Substring gets length -1 and
                        // throws, and the outer catch ends the handler.
                        var command = formulaWithWhiteSpacesStripped.Substring(formulaWithWhiteSpacesStripped.IndexOf('"')+1);
                        command = command.Substring(0, command.IndexOf('"'));
                        // The key holds the workbook GUID, the command and at most the first
                        // parameter value, since the loop breaks after one; with no parameters it
                        // has two parts.
                        List<object> keyPairs = new List<object>() { activeCell.Parent.Parent.GUID, command };
                        foreach(object o in previousParameterValues)
                        {
                            keyPairs.Add(o);
                            break;
                        }
                        Functions.RecalcCacheCleanupKey(Functions._BuildKey(keyPairs.ToArray()));
                    }
                    // The second pass writes each snapshotted cell's earlier formula back over
                    // whatever was typed; the SheetChange this raises returns early because
                    // InSheetChange is set.
                    foreach (KeyValuePair<string, SelectedCell> cell in SelectedCells)
                    {
                        backup = StaticCore.Excel.ActiveCell.Parent.Range(cell.Key);
                        backup.Formula = cell.Value.PreviousFormula;
                    }
                }
                // The preview dialog is shown once, with the records merged from all changed
                // cells.
                if (WritebackHelper.CellWritebackPreview && resultData != null)
                {
                    galrarix.XLAddin.Forms.WritebackPreview wp = new galrarix.XLAddin.Forms.WritebackPreview(resultData, resultRecords);
                    wp.ShowDialog();
                }
                // A change that touched any table recalculates the whole active worksheet when the
                // writeback setting allows it.
                if (ListRow0 != null)
                {
                    if(WritebackHelper.WritebackCellRecalcTable)
                        Menus.mdRecalcActiveWorksheet();
                }

            }
            catch (System.Exception)
            {
            }

            // Every exception above is swallowed, so this line always runs and re-enables the
            // handler.
            InSheetChange = false;
        }
        public void SheetActivate(object Sh)
        {
        }
        public void WorkbookActivate(object Wb)
        {
        }
        public void WorkbookNewSheet(object Wb, object Sh)
        {
        }

        /// <summary>
        /// Leaving a sheet closes any open cell writeback; the other events on this helper do
        /// nothing.
        /// </summary>
        public void SheetDeactivate(object Sh)
        {
            WritebackHelper.CloseCellWriteback();
        }
        public void WorkbookBeforeClose(object Wb, ref bool Cancel)
        {
        }
        public void WorkbookDeactivate(object Wb)
        {
        }

        public void WorkbookOpen(object Wb)
        {
        }
        public void WorkbookBeforeSave(object Wb, bool SaveAsUI, ref bool Cancel)
        {
        }
    }

    /// <summary>
    /// Enumerates a COM collection as wrappers of type T. T needs a constructor that takes the raw
    /// item as its only argument, and it must implement IDisposable so Dispose can release what
    /// GetEnumerator built.
    /// </summary>
    internal class ExcelCollection<T> : IEnumerable<T>, IEnumerable, IDisposable
    {
        private object _baseCollection = null;
        private Type _tType;
        /// <summary>
        /// Holds the wrappers built by the latest GetEnumerator call, so that Dispose can dispose
        /// them.
        /// </summary>
        private List<T> _list = new List<T>();
        private bool disposed = false;

        public ExcelCollection(object baseCollection)
        {
            _baseCollection = baseCollection;
            _tType = typeof(T);
        }

        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "EXCEL_OBJECT")]
        private object _GetEnum()
        {
            try
            {
                // Late-bound call to the collection's _NewEnum, using the Excel culture; any
                // failure returns null.
                return _baseCollection.GetType().InvokeMember("_NewEnum", BindingFlags.InvokeMethod, null, _baseCollection, null, StaticCore.Excel.CultureInfo);
            }
            catch (Exception)
            {
                return null;
            }
        }

        [System.Diagnostics.DebuggerStepThrough]
        public IEnumerator<T> GetEnumerator()
        {
            // Each call rebuilds the list, wrapping every item before enumeration starts, so the
            // result is a snapshot of the collection at that moment.
            _list = new List<T>();
            var temp = (IEnumerator)_GetEnum();
            while (temp.MoveNext())
            {
                T t = (T)_tType.InvokeMember(
                    "new",
                    BindingFlags.CreateInstance,
                    null,
                    null,
                    new object[] { temp.Current },
                    StaticCore.Excel.CultureInfo);

                _list.Add(t);
            }
            return _list.GetEnumerator();
        }

        /// <summary>
        /// The lazy path wraps items one at a time as the caller advances and keeps no reference to
        /// them, so the caller owns and disposes each wrapper.
        /// </summary>
        internal IEnumerable<T> Objects()
        {
            IEnumerator _enum = (IEnumerator)_GetEnum();
            while (_enum.MoveNext())
            {
                yield return (T)_tType.InvokeMember(
                    "new",
                    BindingFlags.CreateInstance,
                    null,
                    null,
                    new object[] { _enum.Current },
                    StaticCore.Excel.CultureInfo);
            }
        }

        /// <summary>
        /// The non-generic path yields the raw COM items, not T wrappers.
        /// </summary>
        IEnumerator IEnumerable.GetEnumerator()
        {
            return (IEnumerator)_GetEnum();
        }



        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (!this.disposed)
            {
                // Disposes only the wrappers from the latest GetEnumerator call, then releases the
                // collection's COM reference; later calls do nothing.
                if (_list != null)
                {
                    foreach (T a in _list)
                    {
                        ((IDisposable)a).Dispose();
                    }
                    _list.Clear();
                    _list = null;
                }
                if (_baseCollection != null)
                    Disposable.Release(_baseCollection);

                _baseCollection = null;

                this.disposed = true;
            }
        }
    }

}
