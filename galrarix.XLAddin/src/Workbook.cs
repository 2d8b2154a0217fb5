/*
 * Wraps an Excel workbook COM object late-bound through reflection, and every instance uses one
 * static Type taken from the first workbook constructed. It gives access to worksheets, pivot
 * caches, slicer selections and names, saves the workbook, adds sheets, and stores a workbook GUID
 * and settings as custom document properties. The GUID getter reads the "GUID" property through
 * GetCustomProperty, creates and writes a new one through SetCustomProperty when it is absent, and
 * caches the result in _GUID. Most members swallow failures and return defaults. Close rethrows,
 * and GetCustomProperty, Names and the GUID getter let failures through.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.IO;
using System.Windows.Forms;
using galrarix.Types;
#pragma warning disable 1591
namespace galrarix.XLAddin
{ 
#pragma warning disable 1591

    public class Workbook : IDisposable
    {
        /// <summary>
        /// Created on first access and kept for this wrapper. Dispose drops the cached instance.
        /// </summary>
        public Storage Storage { get { if (_store == null) _store = new Storage(this); return _store; } }
        Storage _store;
        /// <summary>
        /// AddVeryHiddenWorkSheet gives the sheet this name, and TryGetStorageWorksheet finds it by
        /// the exact same name.
        /// </summary>
        const string storageWorksheetName = "mdStorage";
        private bool disposed = false;

        private Guid _GUID = Guid.Empty;

        /// <summary>
        /// Passes the name as the index to Worksheets and has no try, so an unknown name throws.
        /// </summary>
        private Worksheet WorkSheets(string name) { return new Worksheet(_workbookType.InvokeMember("Worksheets", BindingFlags.GetProperty, null, _workbook, new object[] { name }, StaticCore.Excel.CultureInfo)); }
        /// <summary>
        /// Static, so it is set by the first Workbook constructed and shared by all later
        /// instances.
        /// </summary>
        static Type _workbookType;
        public object _workbook;

        internal Workbook(object workbook)
        {
            _workbook = workbook;
            if (_workbookType == null) _workbookType = _workbook.GetType(); ;
        }

        /// <summary>
        /// Returns null instead of throwing when the collection cannot be read.
        /// </summary>
        internal ExcelCollection<Worksheet> Worksheets { get { try { return new ExcelCollection<Worksheet>(_workbookType.InvokeMember("WorkSheets", BindingFlags.GetProperty, null, _workbook, null, StaticCore.Excel.CultureInfo)); } catch (Exception) { return null; } } }
        internal ExcelCollection<PivotCache> PivotCaches { get { try { return new ExcelCollection<PivotCache>(_workbookType.InvokeMember("PivotCaches", BindingFlags.GetProperty, null, _workbook, null, StaticCore.Excel.CultureInfo)); } catch (Exception) { return null; } } }

        /// <summary>
        /// Finds the slicer cache by name and walks its items by 1-based index, collecting the
        /// Value of each selected item. For example, with three items where the first and third are
        /// selected, it returns two values. A failure anywhere, even midway, yields an empty array,
        /// because res is assigned only after the loop ends.
        /// </summary>
        internal object[] SlicerValues(string SlicerName)
        {
            object[] res = new object[0];
            List<object> lst = new List<object>();

            object slc = null;
            object slis = null;

            try
            {
                slc = _workbookType.InvokeMember("SlicerCaches", BindingFlags.GetProperty, null, _workbook, new object[] { SlicerName }, StaticCore.Excel.CultureInfo);

                if (slc != null)
                {
                    slis = slc.GetType().InvokeMember("SlicerItems", BindingFlags.GetProperty, null, slc, null, StaticCore.Excel.CultureInfo);
                    if (slis != null)
                    {
                        // Convert.ToInt16 throws OverflowException for counts above 32767, and the
                        // catch then gives an empty result.
                        int n = Convert.ToInt16(slis.GetType().InvokeMember("Count", BindingFlags.GetProperty, null, slis, null, StaticCore.Excel.CultureInfo));

                        for (int y = 0; y < n; y++)
                        {
                            // Item is indexed from 1, hence y + 1.
                            object row = slis.GetType().InvokeMember("Item", BindingFlags.GetProperty, null, slis, new object[] { y + 1 }, StaticCore.Excel.CultureInfo);

                            if ((bool)row.GetType().InvokeMember("Selected", BindingFlags.GetProperty, null, row, null, StaticCore.Excel.CultureInfo))
                            {
                                object itemname = row.GetType().InvokeMember("Value", BindingFlags.GetProperty, null, row, null, StaticCore.Excel.CultureInfo);
                                lst.Add(itemname);
                            }
                            // Each item is released inside the loop so that items do not pile up
                            // over a long list.
                            Disposable.Release(row);
                            row = null;
                        }
                    }
                    res = lst.ToArray();
                }
            }
            catch (Exception)
            {

            }
            // Runs after the try and catch, so the cache and item collection are released on both
            // success and failure.
            if (slc != null)
            {
                Disposable.Release(slc);
                slc = null;
            }
            if (slis != null)
            {
                Disposable.Release(slis);
                slis = null;
            }

            return res;
        }

        public bool ShowQICWorkbookOpen
        {
            get
            {
                try
                {
                    // The property is read as text. Missing, "0" or "False" means false, any other value
                    // means true, and a failed read also means true.
                    object o = GetCustomProperty("mdRecalcCacheShowUIonOPEN");
                    if (o == null) return false;
                    string s = o.ToString();
                    if (s == "0" || s.Equals("False", StringComparison.OrdinalIgnoreCase)) return false;
                    return true;
                }
                catch { return true; }
            }
            set
            {
                // Passes the bool unchanged to SetCustomProperty, which ignores failures, so a
                // failed write goes unnoticed.
                this.SetCustomProperty("mdRecalcCacheShowUIonOPEN", value);
            }
        }

        /// <summary>
        /// Replaces the static Worksheet.RootGuids with an empty dictionary. It then clears every
        /// ParentGUID that points to no sheet in this workbook. For example, if sheet B has
        /// ParentGUID X and no sheet has GUID X, B's ParentGUID becomes Guid.Empty. Worksheets is
        /// read again on each access.
        /// </summary>
        internal void ResetParentandRootGuids()
        {
            Worksheet.RootGuids = new Dictionary<Guid, Guid>();
            List<Guid> alltabs = this.Worksheets.Select(o => o.GUID).ToList();
            foreach (Guid gp in this.Worksheets.Select(o => o.ParentGUID).ToList())
            {
                if (!alltabs.Contains(gp)) this.Worksheets.Where(o => o.ParentGUID == gp).ToList().ForEach(o => o.ParentGUID = Guid.Empty);
            }
        }


        internal void Activate()
        {
            try
            {
                _workbookType.InvokeMember("Activate", BindingFlags.InvokeMethod, null, _workbook, null, StaticCore.Excel.CultureInfo);
            }
            catch { }
        }

        /// <summary>
        /// errorMessage starts as a description of the attempt. On failure it becomes the inner
        /// exception's message, since InvokeMember wraps errors from the invoked member in
        /// TargetInvocationException. No culture is passed here.
        /// </summary>
        internal bool SaveCopyAs(string Filename, out string errorMessage)
        {
            errorMessage = "Save Copy As : " + Filename;
            try
            {
                _workbookType.InvokeMember("SaveCopyAs", BindingFlags.InvokeMethod, null, _workbook, new object[] { Filename });
                return true;
            }
            catch (Exception E)
            {
                errorMessage = E.InnerException.Message;
                return false;
            }
        }

        /// <summary>
        /// Reports failure the same way as SaveCopyAs, and errorMessage stays empty on success.
        /// </summary>
        internal bool Save(out string errorMessage)
        {
            errorMessage = "";
            try
            {
                _workbookType.InvokeMember("Save", BindingFlags.InvokeMethod, null, _workbook, null);
                return true;
            }
            catch (Exception E)
            {
                errorMessage = E.InnerException.Message;
                return false;
            }
        }

        internal string Path
        {
            get
            {
                try { return (string)_workbookType.InvokeMember("Path", BindingFlags.GetProperty, null, _workbook, null, StaticCore.Excel.CultureInfo); }
                catch (Exception) { return ""; }
            }
        }

        internal string FullName
        {
            get
            {

                try { return (string)_workbookType.InvokeMember("FullName", BindingFlags.GetProperty, null, _workbook, null, StaticCore.Excel.CultureInfo); }
                catch (Exception) { return ""; }
            }
        }

        /// <summary>
        /// Invokes LinkSources with no arguments and returns null when the call or the cast to
        /// Array fails.
        /// </summary>
        internal Array ExcelLinks
        {
            get
            {
                try { return (Array)_workbookType.InvokeMember("LinkSources", BindingFlags.InvokeMethod, null, _workbook, null, StaticCore.Excel.CultureInfo); }
                catch { return null; }
            }
        }

        /// <summary>
        /// Returns null on failure, whereas Path and FullName return an empty string.
        /// </summary>
        internal string Name
        {
            get
            {
                try { return (string)_workbookType.InvokeMember("Name", BindingFlags.GetProperty, null, _workbook, null, StaticCore.Excel.CultureInfo); }
                catch (Exception) { return null; }
            }
        }

        /// <summary>
        /// Records the GUIDs of all sheets through a fresh wrapper, then adds a sheet after Parent.
        /// If the new sheet's GUID matches a recorded one, it returns null and the added sheet
        /// stays in the workbook. Any exception, including a null Parent, also gives null.
        /// </summary>
        internal Worksheet AddWorkSheet(Worksheet Parent, string name)
        {
            try
            {
                List<Guid> alltabs = new Workbook(this._workbook).Worksheets.Select(o => o.GUID).ToList();
                
                object[] args = new object[] { System.Type.Missing, Parent._worksheet, Type.Missing, Type.Missing };
                object @sheets = _workbookType.InvokeMember("Worksheets", BindingFlags.GetProperty, null, _workbook, null, StaticCore.Excel.CultureInfo);
                object @wss = @sheets.GetType().InvokeMember("Add", BindingFlags.InvokeMethod, null, @sheets, args, StaticCore.Excel.CultureInfo);
                Worksheet ws = new Worksheet(@wss);
                // Workbook reload / Insert Caller Tab will Create a sheet or re-use a sheet
                // if creating seet and the GUID matches a Sheet it must already exist and we do not want a duplicat inside a reload
                if (alltabs.Contains(ws.GUID)) return null;
                if (ws == null) return null;

                // Strips each listed character, so "Q1/Q2 [draft]" becomes "Q1Q2 draft".
                string[] charstoreplace = new string[] { @"\", "/", "*", "[", "]", ":", "?", "," };

                foreach (string r in charstoreplace)
                {
                    name = name.Replace(r, "");
                }
                try
                {
                    // Substring throws for names shorter than 31 characters, and the catch leaves
                    // those unchanged, so only longer names are cut to 31.
                    name = name.Substring(0, 31);
                }
                catch { }
                // Tries the name, and on each rejection switches to fname followed by a space and
                // a counter. If "Sales" is rejected, the next try is "Sales 1", then "Sales 2".
                // The post-increment check allows 100 attempts.
                int i = 1;
                string fname = name;
                do
                {
                    try
                    {
                        wss.GetType().InvokeMember("Name", BindingFlags.SetProperty, null, wss, new object[] { name }, StaticCore.Excel.CultureInfo);
                    }
                    catch
                    {
                        name = $"{fname} {i}";
                    }

                    if (ws.Name == name) break;


                } while (i++ < 100);

                // Returns the sheet even if every rename failed, in which case it keeps the name
                // it was created with.
                return ws;
            }
            catch
            {
                return null;
            }
        }
        /// <summary>
        /// Adds a sheet at the default position, names it storageWorksheetName and sets Visible to
        /// 2. A failure after Add, such as that name already being taken, returns null and does not
        /// remove the added sheet.
        /// </summary>
        internal Worksheet AddVeryHiddenWorkSheet()
        {
            try
            {
                object @sheets = _workbookType.InvokeMember("Worksheets", BindingFlags.GetProperty, null, _workbook, null, StaticCore.Excel.CultureInfo);
                object @wss = @sheets.GetType().InvokeMember("Add", BindingFlags.InvokeMethod, null, @sheets, null, StaticCore.Excel.CultureInfo);
                @wss.GetType().InvokeMember("Name", BindingFlags.SetProperty, null, wss, new object[] { storageWorksheetName }, StaticCore.Excel.CultureInfo);
                @wss.GetType().InvokeMember("Visible", BindingFlags.SetProperty, null, wss, new object[] { /*xlSheetVeryHidden */2 }, StaticCore.Excel.CultureInfo);
                return new Worksheet(@wss);
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Built from FullName, which is an empty string when unreadable, so such wrappers share
        /// one hash.
        /// </summary>
        public override int GetHashCode()
        {
            return this.FullName.GetHashCode();
        }

        /// <summary>
        /// Returns the cached value when it is set. Otherwise it reads the "GUID" property, or
        /// creates and writes a new one, as text. The setter writes the property before caching,
        /// but SetCustomProperty swallows failures, so the cache can differ from what the workbook
        /// stores. Malformed stored text makes the Guid constructor throw.
        /// </summary>
        internal Guid GUID
        {
            get
            {
                if (this._GUID != Guid.Empty) return this._GUID;

                object gp = GetCustomProperty("GUID");
                if (gp == null)
                {
                    this._GUID = Guid.NewGuid();
                    SetCustomProperty("GUID", this._GUID.ToString());
                }
                else
                {
                    this._GUID = new Guid(gp.ToString());
                }
                return this._GUID;
            }
            set
            {
                SetCustomProperty("GUID", value.ToString());
                this._GUID = value;
            }
        }
        /// <summary>
        /// Wraps CustomDocumentProperties and returns the Value of the first property whose name
        /// matches exactly and case-sensitively, or null when none does. It has no try, so COM
        /// failures propagate.
        /// </summary>
        internal object GetCustomProperty(string name)
        {
            return new ExcelCollection<BuiltInProperty>(_workbookType.InvokeMember("CustomDocumentProperties", BindingFlags.GetProperty, null, _workbook, null, StaticCore.Excel.CultureInfo))
                .Objects().Where(o => o.Name == name).Select(o => o.Value).FirstOrDefault();
        }
        /// <summary>
        /// Finds the property through _getCustomPropertyByName and returns null on any failure, not
        /// just a missing name.
        /// </summary>
        internal object GetCustomPropertyold(string name)
        {
            try
            {
                object c = _getCustomPropertyByName(name);
                if (c != null)
                {
                    return c.GetType().InvokeMember("Value", BindingFlags.GetProperty, null, c, null, StaticCore.Excel.CultureInfo);
                }
                return null;
            }
            catch (Exception)
            {
                return null;
            }
        }
        public object BuiltinDocumentProperties { get { return _workbookType.InvokeMember("BuiltinDocumentProperties", BindingFlags.GetProperty, null, _workbook, null, StaticCore.Excel.CultureInfo); } }
        /// <summary>
        /// Scans items by 1-based index and returns the first COM property object with an exact
        /// name match. A count above 32767 makes ToInt16 throw.
        /// </summary>
        object _getCustomPropertyByName(string Name)
        {
            object colec = _workbookType.InvokeMember("CustomDocumentProperties", BindingFlags.GetProperty, null, _workbook, null, StaticCore.Excel.CultureInfo);
            int n = Convert.ToInt16(colec.GetType().InvokeMember("Count", BindingFlags.GetProperty, null, colec, null, StaticCore.Excel.CultureInfo));

            for (int y = 0; y < n; y++)
            {
                object prop = colec.GetType().InvokeMember("Item", BindingFlags.GetProperty, null, colec, new object[] { y + 1 }, StaticCore.Excel.CultureInfo);
                string s = prop.GetType().InvokeMember("Name", BindingFlags.GetProperty, null, prop, null, StaticCore.Excel.CultureInfo).ToString();
                if (s == Name) return prop;
            }

            return null;
        }

        /// <summary>
        /// Updates the Value of an existing property, or else adds one with the second argument
        /// false and type 4, which the code labels as string. Failures on either path are ignored.
        /// </summary>
        internal void SetCustomProperty(string name, object value)
        {
            try
            {
                object c = _getCustomPropertyByName(name);
                if (c == null)
                {
                    object colec = _workbookType.InvokeMember("CustomDocumentProperties", BindingFlags.GetProperty, null, _workbook, null, StaticCore.Excel.CultureInfo);
                    object[] args = new object[] { name, false, /*msoPropertyTypeString*/ 4, value, Type.Missing };

                    colec.GetType().InvokeMember("Add", BindingFlags.InvokeMethod, null, colec, args, StaticCore.Excel.CultureInfo);
                }
                else
                {
                    c.GetType().InvokeMember("Value", BindingFlags.SetProperty, null, c, new object[] { value }, StaticCore.Excel.CultureInfo);
                }
            }
            catch (Exception)
            {
            }
        }


        /// <summary>
        /// Returns the first sheet named exactly storageWorksheetName. If Worksheets returns null,
        /// the foreach throws and the catch reports false.
        /// </summary>
        internal bool TryGetStorageWorksheet(out Worksheet sheet)
        {
            try
            {
                sheet = null;
                foreach (Worksheet ws in this.Worksheets)
                {
                    if (ws.Name == Workbook.storageWorksheetName)
                    {
                        sheet = ws;
                        return true;
                    }
                }
                return false;
            }
            catch (Exception)
            {
                sheet = null;
                return false;
            }
        }

        /// <summary>
        /// Builds a new Names wrapper on each access, and a failed read throws.
        /// </summary>
        internal Names Names { get { return new Names(_workbookType.InvokeMember("Names", BindingFlags.GetProperty, null, _workbook, null, StaticCore.Excel.CultureInfo)); } }

        /// <summary>
        /// Passes false as the SaveChanges argument of Close, so unsaved changes are discarded.
        /// Failures are rethrown unchanged.
        /// </summary>
        internal void Close()
        {
            try
            {
                _workbookType.InvokeMember("Close", BindingFlags.InvokeMethod, null, _workbook, new object[] { false }, StaticCore.Excel.CultureInfo);
            }

            catch (Exception)
            {
                throw;
            }
        }
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Only the cached Storage depends on disposing. The workbook COM object is released on
        /// both paths, and later members then fall back to defaults or throw.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!this.disposed)
            {
                if (disposing)
                {
                    this._store = null;
                }
                if (this._workbook != null) Disposable.Release(this._workbook);
                _workbook = null;
                this.disposed = true;
            }
        }
    }
#pragma warning restore 1591
}
#pragma warning restore 1591
