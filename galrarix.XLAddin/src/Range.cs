/*
 * Wraps one Excel range COM object and drives it late-bound. Each call goes through
 * Type.InvokeMember on a range Type fetched once from StaticCore.Excel, with Excel's culture
 * passed along. Most members forward a single property or method and swallow failures, returning
 * null, zero, false or an empty string, so callers test those values instead of catching
 * exceptions. Members that yield ranges wrap them in fresh Range objects, which lets callers chain
 * Cells, Resize, Offset and EntireRow. Two larger methods write a 2-D array into a named table,
 * resize it, move nearby content, and reapply headers, validation, formats, totals and formulas.
 */
using ExcelDna.Integration;
using galrarix.Library;
using galrarix.Schema.Field;
using Microsoft.Win32;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Xml;

namespace galrarix.XLAddin
{
    internal class Range : IDisposable
    {

        /// <summary>
        /// Holds the range Type in a static field shared by every Range, so
        /// StaticCore.Excel.GetRangeType is asked only until it returns a non-null Type; both the
        /// constructor and the static UID read it through getType.
        /// </summary>
        private class RangeType
        {
            static Type _rangeType;
            public static Type getType()
            {
                // A null result is not cached, so the lookup is repeated on the next call.
                if (_rangeType == null)
                    _rangeType = StaticCore.Excel.GetRangeType();
                return _rangeType;
            }
        }
        /// <summary>
        /// Both branches store the object and the shared Type identically, so a MarshalByRefObject
        /// argument is treated like any other. No call is made on the object here, so a null or
        /// non-range argument fails only later, when a member's InvokeMember throws.
        /// </summary>
        internal Range(object range)
        {
            if(range is MarshalByRefObject)
            {
                _range = range;
                _rangeType = Range.RangeType.getType();
            }
            else
            {
                _range = range;
                _rangeType = Range.RangeType.getType();
            }
        }

        /// <summary>
        /// The wrapped COM range that every late-bound call targets; Dispose hands it to
        /// Disposable.Release and then sets it to null.
        /// </summary>
        private object _range;
        private Type _rangeType;
        /// <summary>
        /// Worksheet wrapper filled lazily by Parent and reused on later calls; Dispose releases it
        /// together with the range.
        /// </summary>
        private Worksheet _wks;
        /// <summary>
        /// Raw COM object, passed where Excel expects a range argument, as in Cut and AutoFill. The
        /// setter swaps only the object; the cached Type and any _wks already cached by Parent stay
        /// as they were.
        /// </summary>
        internal object COMObject
        {
            get
            {
                return _range;
            }
            set
            {
                _range = value;
            }
        }

        public Range MergeArea
        {
            get
            {
                try
                {
                    // Excel exposes MergeArea as a property, hence GetProperty. The Excel culture
                    // is handed to InvokeMember for argument and result coercion. Any failure
                    // gives null instead of a wrapper.
                    return new Range(_rangeType.InvokeMember("MergeArea",
                                     BindingFlags.GetProperty,
                               null, _range, null, StaticCore.Excel.CultureInfo));
                }
                catch (Exception)
                {
                    return null;
                }
            }
        }
        public bool MergeCells
        {
            get
            {
                try
                {
                    // The unboxing cast throws when Excel returns anything but a bool; that lands
                    // in the catch and reads as false, as does any other failure.
                    return (bool)_rangeType.InvokeMember("MergeCells",
                                     BindingFlags.GetProperty,
                               null, _range, null, StaticCore.Excel.CultureInfo);
                }
                catch (Exception)
                {
                    return false;
                }
            }
        }
        public void Merge()
        {
            try
            {
                // Merges with Excel's default arguments; a failure is ignored, so MergeCells is
                // the way to learn the outcome.
                _rangeType.InvokeMember("Merge",
                                   BindingFlags.InvokeMethod,
                             null, _range, null, StaticCore.Excel.CultureInfo);
            }
            catch (Exception)
            {
            }
        }
        public void ClearComments()
        {
            try
            {
                // Removes every comment in the range; failures are ignored.
                _rangeType.InvokeMember("ClearComments",
                                   BindingFlags.InvokeMethod,
                             null, _range, null, StaticCore.Excel.CultureInfo);
            }
            catch (Exception)
            {
            }
        }

        internal void Group()
        {
            // Unlike its neighbours this has no try block, so an Excel error reaches the caller.
            // The four Missing.Value entries fill Group's optional parameters so Excel applies its
            // defaults.
            _rangeType.InvokeMember("Group", BindingFlags.InvokeMethod, null, _range, new object[] { Missing.Value, Missing.Value, Missing.Value, Missing.Value }, StaticCore.Excel.CultureInfo);
        }

        public Range Rows
        {
            get
            {
                try
                {
                    // Wraps the rows collection; its Count is the row count that the table methods
                    // compare with the array height.
                    return new Range(_rangeType.InvokeMember("Rows",
                                       BindingFlags.GetProperty,
                                 null, _range, null, StaticCore.Excel.CultureInfo));
                }
                catch (Exception)
                {
                    return null;
                }
            }
        }
        public int IndentLevel
        {
            get
            {
                try
                {
                    // Unboxed to int; a failure or a non-int result yields 0, which is also a real
                    // indent level, so 0 does not signal an error.
                    return (int)_rangeType.InvokeMember("IndentLevel",
                                   BindingFlags.GetProperty,
                             null, _range, null, StaticCore.Excel.CultureInfo);
                }
                catch (Exception)
                {
                    return 0;
                }
            }
            set
            {
                try
                {
                    // A value Excel rejects raises there and is ignored here, leaving the old
                    // level.
                    _rangeType.InvokeMember("IndentLevel",
                                     BindingFlags.SetProperty,
                               null, _range, new object[] { value }, StaticCore.Excel.CultureInfo);
                }
                catch
                {
                }
            }
        }
        public string Comment
        {
            set
            {
                // Stays null when the read fails or the cell has no comment; either way a new
                // comment is added below.
                object c = null;
                try
                {
                    c = _rangeType.InvokeMember("Comment",
                                 BindingFlags.GetProperty,
                           null, _range, null, StaticCore.Excel.CultureInfo);
                }
                catch (Exception)
                {
                }

                if (c == null)
                {
                    // AddComment runs outside any try, so a failure here propagates from the
                    // setter. Only comments created here are made hidden and given a width of 200;
                    // an existing comment keeps its visibility and size.
                    c = _rangeType.InvokeMember("AddComment",
                                      BindingFlags.InvokeMethod,
                                null, _range, null, StaticCore.Excel.CultureInfo);
                    c.GetType().InvokeMember("Visible", BindingFlags.SetProperty, null, c, new object[] { false }, StaticCore.Excel.CultureInfo);
                    Shape s = new Shape(c.GetType().InvokeMember("Shape", BindingFlags.GetProperty, null, c, null, StaticCore.Excel.CultureInfo));
                    s.Width = 200;
                }

                try
                {
                    // Text is invoked as a method with the value as its argument, replacing the
                    // comment's text; errors are ignored.
                    c.GetType().InvokeMember("Text",
                                      BindingFlags.InvokeMethod,
                                null, c, new object[] { value }, StaticCore.Excel.CultureInfo);
                }
                catch (Exception)
                {
                }
            }
            get
            {
                try
                {
                    object c = _rangeType.InvokeMember("Comment",
                                  BindingFlags.GetProperty,
                            null, _range, null, StaticCore.Excel.CultureInfo);
                    // A null comment means the cell has none and reads as an empty string.
                    if (c == null)
                        return "";
                    // Text is then read by reflection from the Shape wrapper itself, not from the
                    // COM shape; any failure along the way returns an empty string.
                    Shape s = new Shape(c.GetType().InvokeMember("Shape", BindingFlags.GetProperty, null, c, null, StaticCore.Excel.CultureInfo));

                    return s.GetType().InvokeMember("Text",
                                BindingFlags.GetProperty,
                            null, s, null, StaticCore.Excel.CultureInfo).ToString();
                }
                catch (Exception)
                {
                    return "";
                }
            }
        }
        public Name Name
        {
            get
            {
                try
                {
                    // Any failure gives null rather than a wrapper, so callers must test for null.
                    return new Name(_rangeType.InvokeMember("Name",
                                     BindingFlags.GetProperty,
                               null, _range, null, StaticCore.Excel.CultureInfo));
                }
                catch (Exception)
                {
                    return null;
                }
            }
        }
        public bool Hidden
        {
            set
            {
                try
                {
                    // Excel accepts Hidden only on whole rows or columns; for other ranges the
                    // error is swallowed and nothing changes.
                    _rangeType.InvokeMember("Hidden",
                                     BindingFlags.SetProperty,
                               null, _range, new object[] { value }, StaticCore.Excel.CultureInfo);
                }
                catch
                {
                }
            }
            get
            {
                try
                {
                    // A failure or a non-bool result reads as false, so false can mean either
                    // visible or unknown.
                    return (bool)_rangeType.InvokeMember("Hidden",
                                      BindingFlags.GetProperty,
                                null, _range, null, StaticCore.Excel.CultureInfo);
                }
                catch (Exception)
                {
                    return false;
                }
            }
        }
        public bool Locked
        {
            set
            {
                try
                {
                    // Locked only takes effect once the sheet is protected; a failed set is
                    // ignored.
                    _rangeType.InvokeMember("Locked",
                                     BindingFlags.SetProperty,
                               null, _range, new object[] { value }, StaticCore.Excel.CultureInfo);
                }
                catch
                {
                }
            }
            get
            {
                try
                {
                    return (bool)_rangeType.InvokeMember("Locked",
                                      BindingFlags.GetProperty,
                                null, _range, null, StaticCore.Excel.CultureInfo);
                }
                catch (Exception)
                {
                    return false;
                }
            }
        }
        internal void Clear()
        {
            try
            {
                // Clears contents and formats; ClearContents further down keeps the formats.
                _rangeType.InvokeMember("Clear",
                                 BindingFlags.InvokeMethod,
                           null, _range, null, StaticCore.Excel.CultureInfo);
            }
            catch
            {
            }
        }
        public Range Columns
        {
            get
            {
                try
                {
                    return new Range(_rangeType.InvokeMember("Columns",
                                       BindingFlags.GetProperty,
                                 null, _range, null, StaticCore.Excel.CultureInfo));
                }
                catch (Exception)
                {
                    return null;
                }
            }
        }
        public Range CurrentArray
        {
            get
            {
                try
                {
                    // Only resolves for a cell inside an array formula; elsewhere Excel raises and
                    // this returns null.
                    return new Range(_rangeType.InvokeMember("CurrentArray",
                                             BindingFlags.GetProperty,
                                       null, _range, null, StaticCore.Excel.CultureInfo));
                }
                catch (Exception)
                {
                    return null;
                }
            }
        }
        internal string ID
        {
            get
            {
                try
                {

                    // A failure returns null rather than an empty string.
                    return (string)_rangeType.InvokeMember("ID",
                                       BindingFlags.GetProperty,
                                 null, _range, null, StaticCore.Excel.CultureInfo);
                }
                catch (Exception)
                {
                    return null;
                }
            }
            set
            {
                try
                {
                    _rangeType.InvokeMember("ID",
                                     BindingFlags.SetProperty,
                               null, _range, new object[] { value }, StaticCore.Excel.CultureInfo);
                }
                catch (Exception)
                {
                }
            }
        }
        internal string PrefixCharacter
        {
            get
            {
                try
                {
                    // The cell's prefix character, or null on failure. The table code calls Equals
                    // on it directly, so a null here throws inside that method's try and ends it.
                    return (string)_rangeType.InvokeMember("PrefixCharacter",
                                                 BindingFlags.GetProperty,
                                           null, _range, null, StaticCore.Excel.CultureInfo);
                }
                catch (Exception)
                {
                    return null;
                }
            }
        }
        internal object Value
        {
            get
            {
                try
                {
                    object c = _rangeType.InvokeMember("Value",
                                      BindingFlags.GetProperty,
                                null, _range, null, StaticCore.Excel.CultureInfo);

                    // An empty cell comes back as null and is turned into an empty string so
                    // callers can call ToString on it; null is kept only for a failed call. A
                    // multi-cell range comes back from Excel as a 2-D array.
                    if (c == null)
                        c = "";

                    return c;
                }
                catch (Exception)
                {
                    return null;
                }
            }
            set
            {
                try
                {

                    // Takes a scalar, written to every cell, or a 2-D array laid out row by
                    // column, as the table methods pass; errors are ignored.
                    _rangeType.InvokeMember("Value",
                                      BindingFlags.SetProperty,
                                null, _range, new object[] { value }, StaticCore.Excel.CultureInfo);
                }
                catch (Exception)
                {
                }
            }
        }
        internal object Value2
        {
            get
            {
                try
                {
                    // Same empty-to-string mapping as Value, but Excel's Value2 returns dates and
                    // currency as plain numbers.
                    return _rangeType.InvokeMember("Value2", BindingFlags.GetProperty,
                    null,_range, null, StaticCore.Excel.CultureInfo) 
                        ?? "";
                    
                }
                catch (Exception)
                {
                    return null;
                }
            }
        }
        public Worksheet Parent
        {
            get
            {
                // Fetched once and cached in _wks; a failed fetch returns null without caching, so
                // a later call tries again.
                if (_wks == null)
                {
                    try
                    {
                        _wks = new Worksheet(_rangeType.InvokeMember("Parent",
                                           BindingFlags.GetProperty,
                                     null, _range, null, StaticCore.Excel.CultureInfo));
                    }
                    catch (Exception)
                    {
                        return null;
                    }

                }
                return _wks;
            }

        }
        public int Count
        {
            get
            {
                try
                {
                    // Cell count of the range, unboxed to int; 0 on failure.
                    return (int)_rangeType.InvokeMember("Count",
                                     BindingFlags.GetProperty,
                               null, _range, null, StaticCore.Excel.CultureInfo);
                }
                catch (Exception)
                {
                    return 0;
                }
            }
        }
        private object COMWorkbook
        {
            get
            {
                try
                {
                    // Climbs two Parent levels, range to worksheet to workbook. The catch
                    // rethrows, so unlike most members a failure reaches the caller.
                    object wks = _rangeType.InvokeMember("Parent",
                                                     BindingFlags.GetProperty,
                                               null, _range, null, StaticCore.Excel.CultureInfo);
                    return wks.GetType().InvokeMember("Parent",
                                             BindingFlags.GetProperty,
                                       null, wks, null, StaticCore.Excel.CultureInfo);
                }
                catch (Exception)
                {
                    throw;
                }
            }
        }
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "")]
        private object _GetEnum()
        {
            try
            {
                // _NewEnum yields Excel's enumerator over the cells; a failure gives null.
                return _rangeType.InvokeMember("_NewEnum",
                                 BindingFlags.InvokeMethod,
                           null, _range, null, StaticCore.Excel.CultureInfo);
            }
            catch (Exception)
            {
                return null;
            }

        }

        public IEnumerator GetEnumerator()
        {
            // Cast to IEnumerator, so foreach over a Range walks the raw COM cell objects rather
            // than Range wrappers; a null from a failed call comes through as null.
            return (IEnumerator)_GetEnum();
        }
        internal Range Dependents
        {
            get
            {
                try
                {
                    // A failure gives null, so callers must test the result before use.
                    return new Range(_rangeType.InvokeMember("Dependents",
                                     BindingFlags.GetProperty,
                               null, _range, null, StaticCore.Excel.CultureInfo));
                }
                catch (Exception)
                {
                    return null;
                }
            }
        }
        internal Border Borders(XLBordersIndex Border)
        {
            // The enum value is passed as Borders' index, so its numbers must match Excel's border
            // constants; there is no try, so errors propagate.
            return new Border(_rangeType.InvokeMember("Borders", BindingFlags.GetProperty, null, _range, new object[] { Border }, StaticCore.Excel.CultureInfo));
        }
        internal Color BackColor
        {
            get
            {
                // Interior.Color holds an OLE colour with red in the low byte and blue in the high
                // one; ColorTranslator converts both ways. Neither accessor catches, so errors
                // propagate.
                object i = _rangeType.InvokeMember("Interior", BindingFlags.GetProperty, null, _range, null, StaticCore.Excel.CultureInfo);
                return ColorTranslator.FromOle(Convert.ToInt32(i.GetType().InvokeMember("Color", BindingFlags.GetProperty, null, i, null, StaticCore.Excel.CultureInfo)));
            }
            set
            {
                // Example: Color.Red converts to the OLE value 255, since red sits in the lowest
                // byte.
                int backcolor = ColorTranslator.ToOle(value);
                object i = _rangeType.InvokeMember("Interior", BindingFlags.GetProperty, null, _range, null, StaticCore.Excel.CultureInfo);
                i.GetType().InvokeMember("Color", BindingFlags.SetProperty, null, i, new object[] { backcolor });
            }
        }
        internal RangeFont Font
        {
            get
            {
                try
                {
                    // Wraps the Font object; null on failure.
                    return new RangeFont(_rangeType.InvokeMember("Font", BindingFlags.GetProperty, null, _range, null, StaticCore.Excel.CultureInfo));
                }
                catch (Exception)
                {
                    return null;
                }
            }
        }
        internal Range Precedents
        {
            get
            {
                try
                {
                    // A failure gives null, so callers must test the result before use.
                    return new Range(_rangeType.InvokeMember("Precedents", BindingFlags.GetProperty, null, _range, null, StaticCore.Excel.CultureInfo));
                }
                catch (Exception)
                {
                    return null;
                }
            }
        }
        [DebuggerStepThrough()]
        internal Range Resize(object rowSize = null, object columnSize = null)
        {
            try
            {
                // Null and Missing.Value both become Missing.Value, which keeps that dimension
                // unchanged. Example: Resize(2, null) on A1:C5 gives A1:C2. Excel treats Resize as
                // a parameterised property, hence GetProperty. A size reaching past the sheet edge
                // raises and gives null, which the table code checks after resizing.
                object[] np = new object[2];
                if (rowSize == null || rowSize == Missing.Value)
                    np[0] = Missing.Value;
                else
                    np[0] = rowSize;
                if (columnSize == null || columnSize == Missing.Value)
                    np[1] = Missing.Value;
                else
                    np[1] = columnSize;
                return new Range(_rangeType.InvokeMember("Resize", BindingFlags.GetProperty, null, _range, np, StaticCore.Excel.CultureInfo));
            }
            catch (Exception)
            { return null; }
        }
        [DebuggerStepThrough()]
        internal Range Offset(object row, object col = null)
        {
            try
            {
                // Same argument mapping as Resize, where a left-out offset means zero. Example:
                // Offset(1, null) on B2:D4 gives B3:D5, while Offset(-1, null) on row 1 would fall
                // off the sheet and return null.
                object[] np = new object[2];
                if (row == null || row == Missing.Value)
                    np[0] = Missing.Value;
                else
                    np[0] = row;
                if (col == null || col == Missing.Value)
                    np[1] = Missing.Value;
                else
                    np[1] = col;

                return new Range(_rangeType.InvokeMember("Offset", BindingFlags.GetProperty, null, _range, np, StaticCore.Excel.CultureInfo));
            }
            catch (Exception)
            { return null; }
        }
        internal void AutoFilter()
        {
            try
            {
                // Six Missing.Value arguments give Excel no field or criteria, so the call toggles
                // the filter arrows rather than filtering.
                object[] np = new object[] { Missing.Value, Missing.Value, Missing.Value, Missing.Value, Missing.Value, Missing.Value };
                _rangeType.InvokeMember("AutoFilter", BindingFlags.InvokeMethod, null, _range, np, StaticCore.Excel.CultureInfo);
            }
            catch (Exception)
            { }
        }
        internal void AutoFit()
        {
            object[] np = new object[1];
            try
            {
                // Excel's AutoFit works on whole rows or columns, so callers pass Rows or Columns
                // of a range; errors are ignored.
                _rangeType.InvokeMember("AutoFit", BindingFlags.InvokeMethod, null, _range, null, StaticCore.Excel.CultureInfo);
            }
            catch (Exception)
            { }
        }
        internal void Cut(Range Destination)
        {
            object[] np = new object[1];
            // A null destination is sent as Missing.Value, which leaves the cut cells on the
            // clipboard instead of moving them; with a range the block is moved there. Errors are
            // ignored, so a failed move shows only in later results.
            if (Destination == null)
                np[0] = Missing.Value;
            else
                np[0] = Destination.COMObject;

            try
            {
                _rangeType.InvokeMember("Cut", BindingFlags.GetProperty, null, _range, np, StaticCore.Excel.CultureInfo);
            }
            catch (Exception)
            { }
        }
        internal Validation Validation
        {
            get
            {
                try
                {
                    // Validation wrapper for the range; null on failure.
                    return new Validation(_rangeType.InvokeMember("Validation", BindingFlags.GetProperty, null, _range, null, StaticCore.Excel.CultureInfo));
                }
                catch (Exception)
                { return null; }
            }
        }

        public string ValidationErrorMessage
        {
            set
            {
                try
                {
                    // The table methods keep each column's CodePath in this message slot. A null
                    // Validation throws here and is swallowed, so nothing is set.
                    this.Validation.ErrorMessage = value;
                }
                catch (Exception)
                { }
            }
            get
            {
                try
                {
                    // With no validation type set, the message reads as empty whatever Excel
                    // holds; any failure, a null Validation included, also returns empty.
                    if (this.Validation.Type == Validation.XlDVType.xlValidateNone)
                        return "";
                    return this.Validation.ErrorMessage;

                }
                catch { return ""; }
            }
        }

        public Range EntireRow
        {
            get
            {
                try
                {
                    // Full sheet rows spanned by the range; the table code resizes and offsets
                    // this to insert or delete whole rows.
                    return new Range(_rangeType.InvokeMember("EntireRow",
                                       BindingFlags.GetProperty,
                                 null, _range, null, StaticCore.Excel.CultureInfo));
                }
                catch (Exception)
                {
                    return null;
                }
            }
        }
        public Range EntireColumn
        {
            get
            {
                try
                {
                    // Full sheet columns spanned by the range; null on failure.
                    return new Range(_rangeType.InvokeMember("EntireColumn",
                                       BindingFlags.GetProperty,
                                 null, _range, null, StaticCore.Excel.CultureInfo));
                }
                catch (Exception)
                {
                    return null;
                }
            }
        }
        public ListObject ListObject
        {
            get
            {
                try
                {
                    object rval=_rangeType.InvokeMember("ListObject",
                                       BindingFlags.GetProperty,
                                 null, _range, null, StaticCore.Excel.CultureInfo);
                    // Excel gives null when the cell is not in a table; the check stops a wrapper
                    // being built around null.
                    if (rval == null)
                        return null;
                    return new ListObject(rval);
                }
                catch (Exception)
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// Writes a 2-D array into the table named tablename on this range's sheet, creating the
        /// table here if missing, then grows or shrinks its body to the array height. Rows are
        /// inserted or deleted as whole sheet rows, so content beside or below the table moves with
        /// them. ColumnBindings needs an entry per table column. The whole method sits in one try,
        /// so any error stops it silently and keeps the changes made so far.
        /// </summary>
        internal void CreateListObjectTable(string tablename,
                                            object values,
                                            List<ColumnBinding> ColumnBindings)
        {
            try
            {
                object[,] arraydata;
                // A scalar becomes a 1x1 array so the rest of the method only handles arrays.
                if (!(values is object[,]))
                {
                    arraydata = new object[1, 1];
                    arraydata[0, 0] = values;
                }
                else
                {
                    arraydata = (object[,])values;

                }



                Worksheet s = Parent;
                // A null result is treated as a missing table and triggers creation below.
                ListObject t = s.ListObjects.Item(tablename);
                bool reshow;
                if (t == null)
                {
                    Range rr = this;
                    // Header plus one body row over the array's width. Its address is kept as text
                    // because the row inserts below shift the cells but not the address.
                    Range rh = rr.Resize(2, arraydata.GetLength(1));
                    string address = rh._Address;
                    // Each pass inserts one blank sheet row above this range's first row and
                    // pushes its contents down, so after three passes the saved address covers
                    // empty rows. Example: anchored at B5 with three columns, B5:D6 is saved and
                    // the old row 5 ends up at row 8.
                    for (int i = 0; i < 3; i++)
                    {
                        rh = rr.EntireRow.Resize(1, null);
                        rh.EntireRow.Insert(ExcelInsertShiftDirection.xlShiftDown, false, false);
                    }
                    // Resolves the saved address afresh, now blank, and builds the table there;
                    // header and body take two of the inserted rows and the third lies free below
                    // them as the totals row is switched on.
                    rh = Parent.Range(address);
                    t = s.CreateListObject(tablename, rh);
                    t.ShowAutoFilter = false;
                    t.ShowTotals = true;
                    //add column bindings
                    for (int j = 0; j < ColumnBindings.Count; j++)
                    {
                        // Each header gets the binding's display name. The first body cell gets an
                        // input-only validation whose error message carries the binding's
                        // CodePath, the same slot CreateListObjectTableAdjustOthers reads back.
                        t.HeaderRowRange.Cells(0, j).Value = ColumnBindings[j].DisplayName;
                        t.DataBodyRange.Cells(0, j).Validation.Delete();
                        Validation v = t.DataBodyRange.Cells(0, j).Validation;
                        v.Add(Validation.XlDVType.xlValidateInputOnly);
                        v.ErrorMessage = ColumnBindings[j].CodePath;

                    }

                }
                bool showauto = t.ShowAutoFilter;
                // reshow keeps the totals state found here, which is true for a table just
                // created, and is restored at the end; totals stay on while rows change.
                reshow = t.ShowTotals;
                t.ShowTotals = true;
                // A table with no body gets one row, so the DataBodyRange used below is not null.
                if (t.DataBodyRange == null)
                    t.InsertRows(1, 1);

                // Grows the body by inserting whole rows below its first row, at most the current
                // body height per pass, so the body at most doubles each time. Example: with 1
                // body row and 5 array rows, steps of 1, 2 and 1 give 2, 4 and 5 rows.
                if (arraydata.GetLength(0) > t.DataBodyRange.Rows.Count)
                {
                    int rowstoadd;
                    do
                    {

                        rowstoadd = arraydata.GetLength(0) - t.DataBodyRange.Rows.Count;

                        if (rowstoadd > t.DataBodyRange.Rows.Count)
                            rowstoadd = t.DataBodyRange.Rows.Count;
                        // Offset(1) skips the first body row so the inserts fall inside the table;
                        // true goes through as Insert's CopyOrigin argument and false leaves
                        // PreventMdCalc false during the insert.
                        t.DataBodyRange.EntireRow.Resize(rowstoadd, null).Offset(1, null).Insert(ExcelInsertShiftDirection.xlShiftDown, true, false);
                        // Equality here can only mean the insert left the table at its old size
                        // while the step equalled that size. ListRows add is then tried once, and
                        // if the count still equals the step the loop stops instead of spinning.
                        if (rowstoadd == t.DataBodyRange.Rows.Count)
                        {
                            t.ListRowsAdd(null, true);
                            if (rowstoadd == t.DataBodyRange.Rows.Count)
                                break;
                        }
                    }
                    //do that until we have enough
                    while (t.DataBodyRange.Rows.Count < arraydata.GetLength(0));
                    // The first body row's formats are copied onto every row below it, then
                    // CutCopyMode 0 ends copy mode so the clipboard marquee disappears.
                    t.DataBodyRange.Resize(1, null).Copy();
                    t.DataBodyRange.Resize(t.DataBodyRange.Rows.Count - 1, null).Offset(1, null).PasteFormats();
                    StaticCore.Excel.CutCopyMode = 0;

                }
                else if (arraydata.GetLength(0) == 0)
                {
                    // An empty array leaves one body row: every later row is deleted and the first
                    // row's non-formula cells are cleared, so column formulas survive.
                    if (t.DataBodyRange.Rows.Count - 1 > 0)
                    {
                        t.DataBodyRange.EntireRow.Resize((t.DataBodyRange.Rows.Count) - 1, null).Offset(1, null).Delete(ExcelDeleteShiftDirection.xlShiftUp);
                    }
                    for (int i = 0; i < t.DataBodyRange.Columns.Count; i++)
                    {
                        if (t.DataBodyRange.Cells(0, i).Formula.ToString().StartsWith("=") == false)
                        {
                            t.DataBodyRange.Cells(0, i).Value = null;
                        }
                    }

                }
                else if (arraydata.GetLength(0) < t.DataBodyRange.Rows.Count)
                {
                    //remove rows.  offset(1) to miss the header
                    t.DataBodyRange.EntireRow.Resize((t.DataBodyRange.Rows.Count) - arraydata.GetLength(0), null).Offset(1, null).Delete(ExcelDeleteShiftDirection.xlShiftUp);
                }

                //set the column bindings
                for (int i = 0; i < t.DataBodyRange.Columns.Count; i++)
                {
                    // Only Reference columns take array data; other columns keep what they hold.
                    // Column i of the array is copied into a one-column array and written down the
                    // whole body at once, so the array needs a column for each Reference column
                    // index.
                    if (ColumnBindings[i].ColumnType == ColumnType.Reference)
                    {
                        object[,] newVal = new object[arraydata.GetLength(0), 1];
                        for (int j = 0; j < arraydata.GetLength(0); j++)
                        {
                            newVal[j,0] = arraydata[j,i];
                        }
                        t.DataBodyRange.Cells(0, i).Resize(t.DataBodyRange.Rows.Count, null).Value = newVal;
                        // The header is rewritten from the binding unless its value text starts
                        // with an apostrophe.
                        if (t.HeaderRowRange.Cells(0, i).Value.ToString().StartsWith("'") == false)
                        {
                            t.HeaderRowRange.Cells(0, i).Value = ColumnBindings[i].DisplayName;
                        }
                    }
                }
                // With the filter shown, it is reapplied so the new rows are filtered too.
                if (t.ShowAutoFilter)
                    t.AutoFilterApplyFilter();

                // Restores the totals state read earlier.
                t.ShowTotals = reshow;

            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Works like CreateListObjectTable, but resizes the table in place instead of inserting
        /// sheet rows, and moves each table below it by the change in height, cutting each with the
        /// row above it. It then refreshes number formats, totals, header text and validation from
        /// ColumnBindings. Data goes into Reference columns, formulas into Expression columns, and
        /// an active cell is reselected. showTotals applies only to a table created by this call,
        /// and errors end the method silently.
        /// </summary>
        internal void CreateListObjectTableAdjustOthers(string tablename, object values, List<ColumnBinding> ColumnBindings,bool showTotals)
        {
            try
            {
                object[,] arraydata;
                // A scalar becomes a 1x1 array here as well.
                if (!(values is object[,]))
                {
                    arraydata = new object[1, 1];
                    arraydata[0, 0] = values;
                }
                else
                {
                    arraydata = (object[,])values;

                }



                // Marks a table created by this call; header names for every bound column are
                // written only then, while later only Reference headers are refreshed.
                bool firstpass = false;
                // Change in body height: positive to grow, negative to shrink, zero to keep.
                int extraRowsAdd = 0;
                Worksheet s = Parent;
                ListObject t = s.ListObjects.Item(tablename);
                bool reshowauto;
                bool reshow;
                if (t == null)
                {
                    firstpass = true;
                    // A new table covers this range resized to two rows over the array's width,
                    // header plus one body row, without inserting sheet rows first.
                    Range rh = Resize(2, arraydata.GetLength(1));
                    t = s.CreateListObject(tablename, rh);
                    t.ShowAutoFilter = false;

                    
                    // For a new table the filter starts hidden and stays so, and totals follow the
                    // showTotals argument.
                    reshowauto = t.ShowAutoFilter;
                    reshow = showTotals;
                }
                else
                {
                    // An existing table's filter is hidden during the update, and its current
                    // totals state, not showTotals, is restored later.
                    reshowauto = t.ShowAutoFilter;
                    if(t.ShowAutoFilter)
                        t.ShowAutoFilter = false;
                    reshow = t.ShowTotals;
                }

                //some formulas will be lost here..  so we should resore them afterhands

                //for rows variable
                //-1 = more rows to delete
                // 1) if we add rows here we need move things around.
                // 2) unshow totals -> means the first row is the database
                // 3) Need enough columns to hold this data
                if (t.DataBodyRange == null || t.DataBodyRange.Count == 0)
                {
                    // With no body, the whole array height counts as extra.
                    extraRowsAdd = arraydata.GetLength(0);
                    int columnsOffset = arraydata.GetLength(1);
                }
                else
                {
                    // When both body and array have at most one row nothing changes; otherwise the
                    // difference is taken. Example: a 10-row body and a 4-row array give -6, and a
                    // 3-row body and 8 rows give 5.
                    if (t.DataBodyRange.Rows.Count <= 1 && arraydata.GetLength(0) <= 1)
                        extraRowsAdd = 0;
                    else
                        extraRowsAdd = arraydata.GetLength(0) - t.DataBodyRange.Rows.Count;

                    int columnsToAdd = arraydata.GetLength(1);
                    int currentColumnCount = t.DataBodyRange.Columns.Count;
                }


                // Filled later with the tables below this one, ordered by one of two comparers
                // depending on which way they move.
                SortedList<double, ListObject> OtherTables = null;

                // Becomes the target body height: current body rows plus the change, which equals
                // the array height when a body exists. Example: 10 + (-6) = 4.
                int minimumRowsRequired = extraRowsAdd;
                //in excel 2003 the rows count is not set until the first row is added
                if (StaticCore.Excel.Version == 11)
                {
                    // Version 11 checks DataBodyRange itself; other versions read
                    // DataBodyRange.Rows, so there a null DataBodyRange throws and ends the
                    // method.
                    if (t.DataBodyRange != null)
                        minimumRowsRequired = t.DataBodyRange.Rows.Count + extraRowsAdd;
                }
                else
                {
                    if (t.DataBodyRange.Rows != null)
                        minimumRowsRequired = t.DataBodyRange.Rows.Count + extraRowsAdd;
                }
                // Grows below from the body height into the whole table height that t.Range is
                // resized to.
                int minmumExcelRowsRequired = minimumRowsRequired;



                //don't add header row
                if (minmumExcelRowsRequired <= 1)
                {
                    //clear any formulas
                    if (t.DataBodyRange != null && t.DataBodyRange._Address != null)
                    {
                        // A target of at most one row keeps the single body row: its constant
                        // cells are cleared and formula cells kept. A null _Address is used
                        // throughout this method as the sign of no usable body.
                        for (int i = 0; i < t.DataBodyRange.Columns.Count; i++)
                        {
                            if (t.DataBodyRange.Cells(0, i).Formula.ToString().StartsWith("=") == false)
                            {
                                t.DataBodyRange.Cells(0, i).Value = null;
                            }
                        }
                    }
                }
                else
                {
                    //clear any forumulas
                    for (int i = 0; i < t.Range.Columns.Count; i++)
                    {
                        // For larger targets, Expression columns are blanked down the whole body
                        // before rows move, and the binding's expression is written back after the
                        // data. The loop runs over t.Range's columns, so ColumnBindings needs an
                        // entry per table column.
                        if (ColumnBindings[i].ColumnType == ColumnType.Expression && t.DataBodyRange != null && t.DataBodyRange._Address != null)
                        {
                            t.DataBodyRange.Cells(0, i).Resize(t.DataBodyRange.Rows.Count, null).Formula = "";
                        }
                    }
                }


                //make sure the list object is right, need to double check what happens when excel table doesn't have any totals
                t.ShowTotals = false;

                // Totals were switched off just above so t.Range ends at the last body row. The
                // body target becomes a table height of at least one body row plus the header.
                // Version 11 always counts the header and adds one more for an insert row; other
                // versions count the header only when shown. Example: 4 body rows with headers
                // give 5.
                if (StaticCore.Excel.Version == 11)
                {
                    if (minmumExcelRowsRequired == 0)
                        minmumExcelRowsRequired = 1;
                    minmumExcelRowsRequired += 1;
                    if (t.InsertRowRange._Address != null)
                        minmumExcelRowsRequired += 1;
                }
                else
                {
                    if (minmumExcelRowsRequired == 0)
                        minmumExcelRowsRequired = 1;
                    if (t.ShowHeaders)
                        minmumExcelRowsRequired += 1;
                }

                
                //adjust surrounding objects first
                if (extraRowsAdd > 0)
                {
                    // Growing: the tables below, ordered by ListObjectBelowComparerLastFirst, are
                    // moved down first, so the rows they leave are free before the table is
                    // resized into them.
                    OtherTables = new SortedList<double, ListObject>(new ListObjectBelowComparerLastFirst());

                    if (ListObject.GetAllTablesBelow(ref OtherTables, t))
                    {
                        foreach (var sl in OtherTables.Values)
                        {
                            //resize this to one above and one below so that all formats are brought along
                            Range newRangeA;
                            Range newRangeB;


                            // Each moved block starts one row above the table so that row's
                            // formats travel with it, and is shifted down by extraRowsAdd.
                            // Example: a table on rows 20–30 with extraRowsAdd 5 moves rows 19–30
                            // to 24–35.
                            newRangeA = sl.Range.Offset(-1, null).Resize(sl.Range.Rows.Count + 1, null);
                            newRangeB = newRangeA.Offset(extraRowsAdd, null);
                            
                            //check other ranges
                            foreach (var oslValues in OtherTables.Values)
                            {
                                if (!oslValues.Equals(sl))
                                {
                                    Range deleteMe = StaticCore.Excel.Intersect(oslValues.Range.Offset(-1, null).Resize(sl.Range.Rows.Count + 1, null), newRangeB.Resize(newRangeB.Rows.Count + 1, null));
                                    if (deleteMe != null && deleteMe.Rows != null)
                                        break;
                                }
                            }

                            // Cut with a destination moves the block, values and formats, to
                            // newRangeB; errors are swallowed inside Cut.
                            newRangeA.Cut(newRangeB);
                        }
                    }
                    // A null Resize result is logged and the table keeps its current range.
                    Range newTableRange = t.Range.Resize(minmumExcelRowsRequired, null);
                    if (newTableRange == null)
                    {
                        Logging.AddLogMessage("Unable to resize table.", "It is likely that the table is too big to the space allowed.  Consider moving obstructing tables or reducing the rows returned.", new RangeRefObject(t.Range));
                        newTableRange = t.Range;
                    }
                    // t.Resize is called only when the address actually changes; a failure there
                    // is logged rather than thrown.
                    if (!t.Range._Address.Equals(newTableRange._Address))
                    {
                        try
                        {
                            t.Resize(newTableRange);
                        }
                        catch (Exception)
                        {
                            Logging.AddLogMessage("Unable to resize table.", "It is likely that the table is too big to the space allowed.  Consider moving obstructing tables.", new RangeRefObject(t.Range));
                        }
                    }
                }
                else
                {
                    // Shrinking or unchanged: the table is resized first, and the tables below,
                    // ordered by ListObjectBelowComparerFirstLast, are then moved up into the
                    // freed rows.
                    OtherTables = new SortedList<double, ListObject>(new ListObjectBelowComparerFirstLast());
                    Range newTableRange = t.Range.Resize(minmumExcelRowsRequired, null);
                    if (newTableRange == null)
                    {
                        Logging.AddLogMessage("Unable to resize table.", "It is likely that the table is too big to the space allowed.  Consider moving obstructing tables or reducing the rows returned.", new RangeRefObject(t.Range));
                        newTableRange = t.Range;
                    }
                    if (!t.Range._Address.Equals(newTableRange._Address))
                    {
                        try
                        {
                            t.Resize(newTableRange);
                        }
                        catch (Exception)
                        {
                            Logging.AddLogMessage("Unable to resize table.", "It is likely that the table is too big to the space allowed.  Consider moving obstructing tables.", new RangeRefObject(t.Range));
                        }
                        // Clears the |extraRowsAdd| rows just under the resized table, the ones it
                        // gave up. Example: a 10-row body cut to 4 clears the 6 rows below the new
                        // end.
                        newTableRange.Offset(newTableRange.Rows.Count, null).Resize(Math.Abs(extraRowsAdd), null).ClearContents();

                    }
                    if (ListObject.GetAllTablesBelow(ref OtherTables, t))
                    {
                        foreach (var sl in OtherTables.Values)
                        {
                            //resize this to one above and one below so that all formats are brought along
                            Range newRangeA;
                            Range newRangeB;


                            // Same block as in the growing branch, one row above the table through
                            // its last row; extraRowsAdd is zero or negative here, so Offset moves
                            // it up.
                            newRangeA = sl.Range.Offset(-1, null).Resize(sl.Range.Rows.Count + 1, null);
                            newRangeB = newRangeA.Offset(extraRowsAdd, null);

                            //check other ranges
                            foreach (var oslValues in OtherTables.Values)
                            {
                                if (!oslValues.Equals(sl))
                                {
                                    Range deleteMe = StaticCore.Excel.Intersect(oslValues.Range,newRangeB);
                                    if (deleteMe != null)
                                    {
                                        // Selecting changes Excel's active cell, which is the one
                                        // read and reselected further down.
                                        deleteMe.Select();
                                        if (deleteMe.Rows != null && deleteMe.Rows.Count != 0)
                                            break;
                                    }
                                }
                            }

                            newRangeA.Cut(newRangeB);
                        }
                    }
                }



                for (int i = 0; i < ColumnBindings.Count; i++)
                {
                    // Header text is written only for a table created by this call, and only where
                    // it differs.
                    if (t.ShowHeaders && firstpass)
                    {
                        if (t.HeaderRowRange.Cells(0, i).Value.ToString() != ColumnBindings[i].DisplayName)
                            t.HeaderRowRange.Cells(0, i).Value = ColumnBindings[i].DisplayName;
                    }

                    Validation v;
                    // With no usable body, validation goes on the insert row's cell instead.
                    if (t.DataBodyRange == null || t.DataBodyRange._Address == null)
                    {
                        v = t.InsertRowRange.Cells(0, i).Validation;
                        // A validation whose error message already equals the CodePath is kept and
                        // any other is deleted; the wrapper is then fetched again, and Add and the
                        // message are applied in both cases.
                        if (ColumnBindings[i].CodePath != v.ErrorMessage)
                        {
                            v.Delete();
                        }
                        v = t.InsertRowRange.Cells(0, i).Validation;
                    }
                    else
                    {
                        v = t.DataBodyRange.Cells(0, i).Validation;
                        if (ColumnBindings[i].CodePath != v.ErrorMessage)
                        {
                            v.Delete();
                        }
                        v = t.DataBodyRange.Cells(0, i).Validation;
                    }
                    v.Add(Validation.XlDVType.xlValidateInputOnly);
                    v.ErrorMessage = ColumnBindings[i].CodePath;



                }

                //check header formatting.. (I think the cut and paste might cause some issues.)
                for (int i = 0; i < t.Range.Columns.Count; i++)
                {
                    if (ColumnBindings[i].ColumnType == ColumnType.Reference)
                    {
                        // Reference headers are refreshed after the moves unless the header cell
                        // has an apostrophe prefix; a null PrefixCharacter makes Equals throw and
                        // ends the method.
                        if (t.ShowHeaders && !t.HeaderRowRange.Cells(0, i).PrefixCharacter.Equals("'"))
                        {
                            if (t.HeaderRowRange.Cells(0, i).Value.ToString() != ColumnBindings[i].DisplayName)
                                t.HeaderRowRange.Cells(0, i).Value = ColumnBindings[i].DisplayName;
                        }
                    }
                }

                //set column number formats
                for (int i = 0; i < t.Range.Columns.Count; i++)
                {
                    // Formats come from the current thread culture, not from Excel's culture.
                    CultureInfo ci = CultureInfo.CurrentCulture;
                    switch (ColumnBindings[i].DataType)
                    {
                        case CalDataType.String:
                            // "@" gives the whole list column, header and totals cells included,
                            // the text format.
                            t.ListColumns.Item(i).Range.NumberFormat = "@";
                            break;
                        case CalDataType.Date:
                            // Date uses the culture's short date pattern.
                            t.ListColumns.Item(i).Range.NumberFormat = ci.DateTimeFormat.ShortDatePattern;
                            break;
                        case CalDataType.DateTime:
                            // DateTime takes the first general-date pattern and swaps the AM/PM
                            // designator "tt" for seconds "ss". Example for en-US: "M/d/yyyy h:mm
                            // tt" becomes "M/d/yyyy h:mm ss".
                            t.ListColumns.Item(i).Range.NumberFormat = ci.DateTimeFormat.GetAllDateTimePatterns('g')[0].Replace("tt", "ss");
                            break;
                        case CalDataType.Time:
                            // Time gets the same swap on the short time pattern, so en-US "h:mm
                            // tt" becomes "h:mm ss"; Period below keeps the pattern as it is.
                            t.ListColumns.Item(i).Range.NumberFormat = ci.DateTimeFormat.ShortTimePattern.Replace("tt", "ss");
                            break;
                        case CalDataType.Period:
                            t.ListColumns.Item(i).Range.NumberFormat = ci.DateTimeFormat.ShortTimePattern;
                            break;
                        case CalDataType.Decimal:
                        // Numeric columns keep whatever format they already have.
                        case CalDataType.Integer:
                            break;
                        default:
                            break;
                    }

                    // Totals calculations are set only when totals will be shown again; Auto and
                    // unknown values are both treated as None.
                    if (reshow)
                    {
                        switch (ColumnBindings[i].ShowTotal)
                        {
                            case OutputShowTotal.Average:
                                t.ListColumns.Item(i).TotalsCalculation = ListColumn.XlTotalsCalculation.Average;
                                break;
                            case OutputShowTotal.Count:
                                t.ListColumns.Item(i).TotalsCalculation = ListColumn.XlTotalsCalculation.Count;
                                break;
                            case OutputShowTotal.Sum:
                                t.ListColumns.Item(i).TotalsCalculation = ListColumn.XlTotalsCalculation.Sum;
                                break;
                            case OutputShowTotal.Max:
                                t.ListColumns.Item(i).TotalsCalculation = ListColumn.XlTotalsCalculation.Max;
                                break;
                            case OutputShowTotal.Min:
                                t.ListColumns.Item(i).TotalsCalculation = ListColumn.XlTotalsCalculation.Min;
                                break;
                            case OutputShowTotal.None:
                            case OutputShowTotal.Auto:
                                t.ListColumns.Item(i).TotalsCalculation = ListColumn.XlTotalsCalculation.None;
                                break;
                            default:
                                t.ListColumns.Item(i).TotalsCalculation = ListColumn.XlTotalsCalculation.None;
                                break;
                        }
                    }
                }

                //paste the data in
                for (int i = 0; i < t.Range.Columns.Count; i++)
                {
                    //paste this in one go because note every struct could be a value
                    int topXIndex = i;
                    // Runs of adjacent Reference columns are written as one 2-D block. Example:
                    // bindings Reference, Reference, Expression, Reference write columns 0–1
                    // together, skip 2, then write 3.
                    if (ColumnBindings[i].ColumnType == ColumnType.Reference)
                    {
                        for (int j = i; j < t.Range.Columns.Count; j++)
                        {
                            if (ColumnBindings[j].ColumnType != ColumnType.Reference)
                            {
                                break;
                            }
                            topXIndex = j;
                        }
                        //write the entire column range
                        object[,] newDataBodyRange = new object[arraydata.GetLength(0), topXIndex - i + 1];
                        for (int j = 0; j < arraydata.GetLength(0); j++)
                        {
                            for (int k = i; k <= topXIndex; k++)
                            {
                                // Copies array columns i to topXIndex into a block of the same
                                // height, so the array needs at least topXIndex + 1 columns.
                                newDataBodyRange[j, k - i] = arraydata[j, k];
                            }
                        }
                        if (t.DataBodyRange == null || t.DataBodyRange._Address == null)
                        {
                            // With no usable body the block goes into the insert row; Resize keeps
                            // that single row and only widens it, so just the first array row
                            // lands.
                            t.InsertRowRange.Cells(0, i).Resize(null, topXIndex - i + 1).Value = newDataBodyRange;
                        }
                        else
                            t.DataBodyRange.Cells(0, i).Resize(t.DataBodyRange.Rows.Count, topXIndex - i + 1).Value = newDataBodyRange;
                    }
                    // Jumps past the block, and the loop increment then moves to the first column
                    // after it. For a non-Reference column topXIndex equals i, so nothing is
                    // skipped.
                    i = topXIndex;
                }
                // The cell to reselect: the active cell when it is visible, otherwise the top-left
                // visible cell, so a cell in view ends up selected after the cuts and selections
                // above.
                Range activeCell = StaticCore.Excel.Intersect(StaticCore.Excel.ActiveWindowVisibleRange, StaticCore.Excel.ActiveCell);
                if (activeCell == null || activeCell._Address == null)
                    activeCell = StaticCore.Excel.ActiveWindowVisibleRange.Cells(0, 0);



                // Totals are restored before the expression formulas below are written.
                t.ShowTotals = reshow;
                activeCell.Select();

                
                for (int i = 0; i < t.Range.Columns.Count; i++)
                {
                    // Expression columns get their formula down the whole body, or in the insert
                    // row when there is no body.
                    if (ColumnBindings[i].ColumnType == ColumnType.Expression)
                    {
                        if (t.DataBodyRange == null || t.DataBodyRange._Address == null)
                        {
                            t.InsertRowRange.Cells(0, i).Formula = ColumnBindings[i].Expression;
                        }
                        else
                            t.DataBodyRange.Cells(0, i).Resize(t.DataBodyRange.Rows.Count, null).Formula = ColumnBindings[i].Expression;
                    }
                }

                try
                {
                    // The filter is shown again only if it was shown before, then reapplied; each
                    // step has its own try so a failure in one does not skip the other.
                    if (t.ShowAutoFilter == false && reshowauto)
                        t.ShowAutoFilter = true;
                }
                catch(Exception)
                {


                }
                try
                {
                    if (t.ShowAutoFilter)
                        t.AutoFilterApplyFilter();
                }
                catch (Exception)
                {

                }

                


            }
            catch (Exception)
            {
                // Any failure ends the update silently, keeping the changes made so far.
                return;
            }
        }

        public void ClearContents()
        {
            try
            {
                // Clears values and formulas but keeps formats; errors are ignored.
                this._rangeType.InvokeMember("ClearContents", BindingFlags.InvokeMethod, null, this._range, null, StaticCore.Excel.CultureInfo);
                return;
            }
            catch
            {
                return;
            }
        }

        /// <summary>
        /// Steps a cell reference to its next absolute form and returns it with any sheet prefix
        /// kept. Address takes RowAbsolute first and abscol is passed there, so abscol makes the
        /// row absolute. Example: A1 becomes A$1, then $A$1, then $A1, then A1 again. The
        /// comparison ignores case, so "a1" matches A1.
        /// </summary>
        public static string CycleAbsoluteCellRef(string cellref)
        {
            string targetRef = cellref;
            bool abscol = false;
            bool absrow = false;


            string addressHead;
            if (cellref.IndexOf("!") != -1)
            {
                // Everything up to and including the first "!" is the sheet prefix, such as
                // "Sheet1!" from "Sheet1!B3"; the rest is the text compared below.
                addressHead = cellref.Substring(0, cellref.IndexOf("!") + 1);
                targetRef = cellref.Substring(cellref.IndexOf("!") + 1);
            }
            else
            {
                addressHead = "";
                targetRef = cellref;
            }


            // The whole text, prefix included, is handed to the active sheet's Range.
            Worksheet s = new Worksheet(StaticCore.Excel.ActiveSheet);
            Range r = s.Range(cellref);

            // A reference the sheet cannot resolve is returned as given.
            if (r == null)
                return cellref;
            // The loop steps the state first and then compares, so the starting state (both false)
            // is the last one tested. The loop ends on the form that matches the input text, in
            // any case; text that matches none of the four is taken as the starting form.
            int forms = 0;
            do
            {
                if (abscol == true && absrow == true)
                {
                    abscol = false;
                    absrow = true;
                }
                else if (abscol == false && absrow == true)
                {
                    abscol = false;
                    absrow = false;
                }
                else if (abscol == false && absrow == false)
                {
                    abscol = true;
                    absrow = false;
                }
                else if (abscol == true && absrow == false)
                {
                    abscol = true;
                    absrow = true;
                }

            } while (!string.Equals(targetRef, r.Address(abscol, absrow, false), StringComparison.OrdinalIgnoreCase) && ++forms < 4);

            //enter back in the real
            if (abscol == true && absrow == true)
            {
                // One more step past the matched form gives the next form, which is returned.
                // Example: a loop ending on (true, true), "$A$1", steps to (false, true), "$A1".
                abscol = false;
                absrow = true;
            }
            else if (abscol == false && absrow == true)
            {
                abscol = false;
                absrow = false;
            }
            else if (abscol == false && absrow == false)
            {
                abscol = true;
                absrow = false;
            }
            else if (abscol == true && absrow == false)
            {
                abscol = true;
                absrow = true;
            }
            // External false keeps the sheet out of Address, so the saved prefix is put back here.
            return addressHead + r.Address(abscol, absrow, false);
        }

        public string NumberFormat
        {
            set
            {
                try
                {
                    // On a multi-cell range the format goes to every cell; errors are ignored.
                    _rangeType.InvokeMember("NumberFormat", BindingFlags.SetProperty, null, _range, new object[] { value }, StaticCore.Excel.CultureInfo);
                }
                catch
                {
                }
            }
            get
            {
                try
                {
                    // A range with mixed formats yields no single string; that and any failure
                    // give null.
                    return (string)_rangeType.InvokeMember("NumberFormat", BindingFlags.GetProperty, null, _range, null, StaticCore.Excel.CultureInfo);
                }
                catch
                {
                    return null;
                }
            }
        }
        internal void PasteFormats()
        {
            // Pastes only formats from the clipboard, so a Copy must come first, as in
            // CreateListObjectTable.
            PasteSpecial(xlPasteType.xlPasteFormats, XlPasteSpecialOperation.xlPasteSpecialOperationNone, false, false);
        }
        internal void PasteSpecial(xlPasteType Paste, XlPasteSpecialOperation Operation, bool SkipBlanks, bool Transpose)
        {
            try
            {
                // PreventMdCalc is raised during the paste and then set to false. The empty catch
                // lets that reset run even after a failed paste, but a flag already true before
                // the call ends up false.
                StaticCore.PreventMdCalc = true;
                object[] np = new object[4];
                np[0] = Paste;
                np[1] = Operation;
                np[2] = SkipBlanks;
                np[3] = Transpose;

                _rangeType.InvokeMember("PasteSpecial", BindingFlags.InvokeMethod, null, _range, np, StaticCore.Excel.CultureInfo);
            }
            catch { }
            StaticCore.PreventMdCalc = false;
        }

        internal void Copy()
        {
            try
            {
                _rangeType.InvokeMember("Copy", BindingFlags.InvokeMethod, null, _range, null, StaticCore.Excel.CultureInfo);
            }
            catch { }
        }

        internal void CopyPicture()
        {
            try
            {
                _rangeType.InvokeMember("CopyPicture", BindingFlags.InvokeMethod, null, _range, null, StaticCore.Excel.CultureInfo);
            }
            catch { }
        }

        internal void AutoFill(Range range)
        {
            try
            {
                // AutoFill receives the destination range and fill type 0, Excel's default fill;
                // Excel requires the destination to include this range.
                object[] np = new object[2] { range.COMObject, 0 };
                _rangeType.InvokeMember("AutoFill", BindingFlags.GetProperty, null, _range, np, StaticCore.Excel.CultureInfo);
            }
            catch { }
        }

        internal void CreateNamedTable(string tablename, object values)
        {
            try
            {
                // Only a 2-D array is placed under a name; anything else is written as a value
                // into this range.
                if (values is object[,])
                {
                    object[,] valuesarray = (object[,])values;
                    Worksheet s = Parent;
                    Names ns = s.Parent.Names;
                    Name n = ns.Item(tablename);
                    string getaddress = null;
                    // The anchor is the named range's top-left cell when the name resolves, else
                    // this range's top-left cell. Only address text without a sheet is kept, so it
                    // is always resolved on this range's sheet.
                    if (n == null || n.RefersToRange == null)
                    {
                        getaddress = Cells(0, 0)._Address;
                    }
                    else
                    {
                        getaddress = n.RefersToRange.Cells(0, 0)._Address;
                        if (getaddress == null)
                            getaddress = Cells(0, 0)._Address;
                    }



                    // Example: a 3x2 array anchored at $C$4 covers C4:D6, and that block is
                    // written and named.
                    Range r = s.Range(getaddress).Resize(valuesarray.GetLength(0), valuesarray.GetLength(1));
                    string storedaddress = r._Address;


                    r = s.Range(storedaddress);
                    r.Value = values;
                    if (n == null)
                    {
                        // A new name is added only when tablename is not empty; an existing name
                        // is pointed at the new block, so it grows or shrinks with the array.
                        if (tablename != "")
                            ns.Add(tablename, r);
                    }
                    else
                    {
                        n.RefersTo = r;
                    }
                }
                else
                {
                    Value = values;
                }
            }
            catch { }
        }

        internal void Dirty()
        {
            try
            {
                // Marks the cells for recalculation at the next calculation; errors are ignored.
                _rangeType.InvokeMember("Dirty", BindingFlags.InvokeMethod, null, _range, null, StaticCore.Excel.CultureInfo);
            }
            catch { }
        }

        internal void Calculate()
        {
            try
            {
                // Recalculates just this range; errors are ignored.
                _rangeType.InvokeMember("Calculate", BindingFlags.InvokeMethod, null, _range, null, StaticCore.Excel.CultureInfo);
            }
            catch { }
        }

        internal enum ExcelSpecialCells
        {
            /// <summary>
            /// Excel's constant for cells that hold formulas, passed to SpecialCells.
            /// </summary>
            xlCellTypeFormulas = -4123,
        }
        internal Range SpecialCells(ExcelSpecialCells search)
        {
            try
            {
                object[] np = new object[1];
                np[0] = search;
                // When no cells match, Excel raises and this returns null, so null also means none
                // found.
                return new Range(_rangeType.InvokeMember("SpecialCells", BindingFlags.InvokeMethod, null, _range, np, StaticCore.Excel.CultureInfo));
            }
            catch
            {
                return null;
            }
        }

        internal void Select()
        {
            try
            {
                // Excel only selects on the active sheet; a failure is ignored.
                _rangeType.InvokeMember("Select", BindingFlags.InvokeMethod, null, _range, null, StaticCore.Excel.CultureInfo);
            }
            catch { }
        }
        internal void ShowPrecedents(bool remove)
        {
            try
            {
                // With remove true the precedent arrows are cleared instead of drawn.
                _rangeType.InvokeMember("ShowPrecedents", BindingFlags.InvokeMethod, null, _range, new object[] { remove }, StaticCore.Excel.CultureInfo);
            }
            catch
            {
            }
        }
        internal enum ExcelInsertShiftDirection
        {
            /// <summary>
            /// Excel's shift constants for Insert.
            /// </summary>
            xlShiftDown = -4121,
            xlShiftToRight = -4161,
        }
        internal void Insert(ExcelInsertShiftDirection shift, bool CopyOrig, bool PreventmdValue)
        {
            //kill background processing temp
            bool preventValuePrev = StaticCore.PreventMdCalc;
            // PreventMdCalc holds the caller's value only for the insert and is restored in
            // finally, whether Excel succeeds or the empty catch swallows an error.
            try
            {
                StaticCore.PreventMdCalc = PreventmdValue;
                // CopyOrig is passed through as Insert's CopyOrigin argument.
                object[] np = new object[2] { shift, CopyOrig };
                _rangeType.InvokeMember("Insert", BindingFlags.InvokeMethod, null, _range, np, StaticCore.Excel.CultureInfo);
            }
            catch { }
            finally
            {
                StaticCore.PreventMdCalc = preventValuePrev;
            }

        }
        internal void Insert()
        {
            try
            {
                object[] np = new object[2] { ExcelMissing.Value, ExcelMissing.Value };
                // Called with no arguments, so Excel chooses the shift direction from the range's
                // shape.
                _rangeType.InvokeMember("Insert", BindingFlags.InvokeMethod, null, _range, null, StaticCore.Excel.CultureInfo);
            }
            catch { }
        }

        internal enum ExcelDeleteShiftDirection
        {

            xlShiftToLeft = -4159,
            /// <summary>
            /// Excel's shift constants for Delete.
            /// </summary>
            xlShiftUp = -4162,
        }
        internal void Delete(ExcelDeleteShiftDirection shift)
        {
            try
            {
                object[] np = new object[1] { shift };
                // Deletes the cells and shifts neighbours in the given direction; the table
                // methods call it on EntireRow ranges with xlShiftUp.
                _rangeType.InvokeMember("Delete", BindingFlags.InvokeMethod, null, _range, np, StaticCore.Excel.CultureInfo);

            }
            catch { }
        }
        internal string Address(bool RowAbsolute, bool ColAbsolute, bool External = false)
        {
            try
            {
                // Arguments in Excel's order: RowAbsolute, ColumnAbsolute, ReferenceStyle 1 for A1
                // style, External, and RelativeTo left out. Example for B3: (false, true) gives
                // "$B3", and External true adds the workbook and sheet.
                object[] np = new object[5];
                np[0] = RowAbsolute;
                np[1] = ColAbsolute;
                np[2] = 1;
                np[3] = External;
                np[4] = Missing.Value;


                return (string)_rangeType.InvokeMember("Address", BindingFlags.GetProperty, null, _range, np, StaticCore.Excel.CultureInfo);
            }
            catch (Exception)
            {
                return null;
            }
        }
        internal static string UID(object rangeobject)
        {
            try
            {
                // Builds the fully absolute external address of any range object, such as
                // "[Book1.xlsx]Sheet1!$A$1", as a string key, without creating a Range wrapper;
                // null on failure.
                object[] np = new object[5];
                np[0] = true;
                np[1] = true;
                np[2] = 1;
                np[3] = true;
                np[4] = Missing.Value;


                return (string)RangeType.getType().InvokeMember("Address", BindingFlags.GetProperty, null, rangeobject, np, StaticCore.Excel.CultureInfo);
            }
            catch (Exception)
            {
                return null;
            }
        }

        public int Row
        {
            get
            {
                try
                {
                    // 1-based row of the range's first cell; 0 on failure, which no real row has,
                    // so callers can test for it.
                    return (int)_rangeType.InvokeMember("Row",
                                       BindingFlags.GetProperty,
                                 null, _range, null, StaticCore.Excel.CultureInfo);
                }
                catch (Exception)
                {
                    return 0;
                }
            }
        }
        public int Column
        {
            get
            {
                try
                {
                    // 1-based column of the range's first cell; 0 on failure, which no real column
                    // has.
                    return (int)_rangeType.InvokeMember("Column",
                                       BindingFlags.GetProperty,
                                 null, _range, null, StaticCore.Excel.CultureInfo);
                }
                catch (Exception)
                {
                    return 0;
                }
            }
        }
        public double Top
        {
            get
            {
                try
                {
                    // Distance from the sheet's top edge in points; 0.0 on failure.
                    return (double)_rangeType.InvokeMember("Top",
                                       BindingFlags.GetProperty,
                                 null, _range, null, StaticCore.Excel.CultureInfo);
                }
                catch (Exception)
                {
                    return 0.0;
                }
            }
        }
        public double Left
        {
            get
            {
                try
                {
                    // Distance from the sheet's left edge in points; 0.0 on failure.
                    return (double)_rangeType.InvokeMember("Left",
                                       BindingFlags.GetProperty,
                                 null, _range, null, StaticCore.Excel.CultureInfo);
                }
                catch (Exception)
                {
                    return 0.0;
                }
            }
        }
        public double Width
        {
            get
            {
                try
                {
                    // Maps to Excel's ColumnWidth, measured in characters of the standard font
                    // rather than points like Left and Top; mixed widths or a failure read as 0.
                    return (double)_rangeType.InvokeMember("ColumnWidth",
                                   BindingFlags.GetProperty,
                             null, _range, null, StaticCore.Excel.CultureInfo);
                }
                catch (Exception)
                {
                    return 0;
                }
            }
            set
            {
                try
                {
                    _rangeType.InvokeMember("ColumnWidth",
                                     BindingFlags.SetProperty,
                               null, _range, new object[] { value }, StaticCore.Excel.CultureInfo);
                }
                catch (Exception)
                {
                }
            }
        }
        public double RowHeight
        {
            get
            {
                try
                {
                    // Row height in points; mixed heights or a failure read as 0.
                    return (double)_rangeType.InvokeMember("RowHeight",
                                   BindingFlags.GetProperty,
                             null, _range, null, StaticCore.Excel.CultureInfo);
                }
                catch (Exception)
                {
                    return 0;
                }
            }
            set
            {
                try
                {
                    _rangeType.InvokeMember("RowHeight",
                                     BindingFlags.SetProperty,
                               null, _range, new object[] { value }, StaticCore.Excel.CultureInfo);
                }
                catch (Exception)
                {
                }
            }
        }

        public string _Address
        {
            get
            {
                try
                {
                    // Address with Excel's defaults: absolute, A1 style, no sheet, such as
                    // "$A$1:$C$5". Null on failure; the table methods use a null result to detect
                    // a table without a usable body.
                    return (string)_rangeType.InvokeMember("Address",
                                       BindingFlags.GetProperty,
                                 null, _range, null, StaticCore.Excel.CultureInfo);
                }
                catch (Exception)
                {
                    return null;
                }
            }
        }

        internal Range Item(int index)
        {
            try
            {
                // A zero-based index turned into Excel's 1-based Item, so Item(0) is the first
                // cell.
                return new Range(_rangeType.InvokeMember("Item",
                                 BindingFlags.GetProperty,
                           null, _range, new object[] { index + 1, }, StaticCore.Excel.CultureInfo));
            }
            catch (Exception)
            {
                return null;
            }
        }
        internal Range Cells(object row, object col)
        {
            try
            {
                object[] np = new object[2];
                // Zero-based offsets from the range's top-left cell, turned into Excel's 1-based
                // Cells arguments. Example: Cells(2, 1) on B2:D10 asks Excel for Cells(3, 2),
                // which is C4. Null or Missing leaves that argument out; a boxed non-int throws on
                // the cast and returns null.
                if (row == null || row == Missing.Value)
                    np[0] = Missing.Value;
                else
                    np[0] = (int)row + 1;

                if (col == null || col == Missing.Value)
                    np[1] = Missing.Value;
                else
                    np[1] = (int)col + 1;
                return new Range(_rangeType.InvokeMember("Cells",
                                 BindingFlags.GetProperty,
                           null, _range, np, StaticCore.Excel.CultureInfo));
            }
            catch (Exception)
            {
                return null;
            }
        }
        internal int AreasCount
        {
            get
            {
                // No try, so a failure propagates; the Areas collection is released as soon as its
                // count is read.
                object areas = _rangeType.InvokeMember("Areas", BindingFlags.GetProperty, null, _range, null, StaticCore.Excel.CultureInfo);
                object val = areas.GetType().InvokeMember("Count", BindingFlags.GetProperty, null, areas, null, StaticCore.Excel.CultureInfo);
                Disposable.Release(areas);
                return (int)val;
            }
        }
        internal Range Areas(int index)
        {
            // Zero-based area index; with no try, a bad index throws to the caller.
            return new Range(_rangeType.InvokeMember("Areas", BindingFlags.GetProperty, null, _range, new object[] { index + 1 }, StaticCore.Excel.CultureInfo));
        }
        internal IEnumerable<Range> Cells()
        {
            // Lazily yields every cell, area by area and row by row. Example: for A1:B2 plus D5
            // the order is A1, B1, A2, B2, D5. The area count is read once when enumeration
            // starts, and each yielded wrapper is a new object.
            int Count = AreasCount;
            for (int a = 0; a < Count; a++)
            {
                Range area = Areas(a);
                int rows = area.Rows.Count;
                int cols = area.Columns.Count;

                for (int r = 0; r < rows; r++)
                {
                    for (int c = 0; c < cols; c++)
                    {
                        yield return area.Cells(r, c);
                    }
                }
            }
        }
        public object Formula
        {
            set
            {
                object[] lp = new object[1];
                try
                {
                    lp[0] = value;

                    // Takes a formula string or a 2-D array; assigning "" clears the cells, as the
                    // table code does before moving rows.
                    _rangeType.InvokeMember("Formula", BindingFlags.SetProperty, null, _range, lp, StaticCore.Excel.CultureInfo);
                }
                catch (Exception)
                {
                }
            }
            get
            {
                try
                {
                    // A multi-cell range returns a 2-D array of formulas, passed through as is; a
                    // single cell gives its formula or constant as text. Failures give an empty
                    // string, so callers can call ToString on the result.
                    object val = _rangeType.InvokeMember("Formula", BindingFlags.GetProperty, null, _range, null, StaticCore.Excel.CultureInfo);
                    if (val is object[,])
                        return val;
                    return (string)val;
                }
                catch (Exception)
                {
                    return "";
                }
            }
        }

        public bool HasArray
        {
            get
            {
                try
                {
                    // True when the cell is part of an array formula; false also on failure.
                    return (bool)_rangeType.InvokeMember("HasArray", BindingFlags.GetProperty, null, _range, null, StaticCore.Excel.CultureInfo);
                }
                catch { return false; }
            }
        }
        public object FormulaArray
        {
            set
            {
                object[] lp = new object[1];
                try
                {
                    lp[0] = value;
                    // Sets an array formula across the whole range; errors are ignored.
                    _rangeType.InvokeMember("FormulaArray", BindingFlags.SetProperty, null, _range, lp, StaticCore.Excel.CultureInfo);
                }
                catch (Exception)
                {
                }
            }
            get
            {
                try
                {
                    object val = _rangeType.InvokeMember("FormulaArray", BindingFlags.GetProperty, null, _range, null, StaticCore.Excel.CultureInfo);
                    if (val is object[,])
                        return val;
                    return (string)val;
                }
                catch (Exception)
                {
                    return "";
                }
            }
        }
        internal enum xlAlign
        {
            /// <summary>
            /// Excel's horizontal alignment constants.
            /// </summary>
            xlLeft = -4131,
            xlCentre = -4108,
            xlRight = -4152,
        }
        internal xlAlign HorizontalAlignment
        {
            get
            {
                try
                {
                    // A failure, or a mixed alignment that does not unbox, reads as right-aligned,
                    // the same default SetHorizontalAlignment uses.
                    return (xlAlign)_rangeType.InvokeMember("HorizontalAlignment", BindingFlags.GetProperty, null, _range, null, StaticCore.Excel.CultureInfo);
                }
                catch
                {
                    return xlAlign.xlRight;
                }

            }
            set
            {
                try
                {
                    _rangeType.InvokeMember("HorizontalAlignment", BindingFlags.SetProperty, null, _range, new object[] { value }, StaticCore.Excel.CultureInfo);
                }
                catch (Exception)
                {
                }
            }
        }

        internal void SetHorizontalAlignment(string alignWord)
        {
            xlAlign HorzAlign = xlAlign.xlRight;
            // Matching ignores case and accepts both spellings of centre; any other word gives
            // right. A null word throws before the switch, because only the property setter
            // swallows errors.
            switch (alignWord.ToLower())
            {
                case "left":
                    HorzAlign = xlAlign.xlLeft;
                    break;
                case "right":
                    HorzAlign = xlAlign.xlRight;
                    break;
                case "centre":
                case "center":
                    HorzAlign = xlAlign.xlCentre;
                    break;
                default:
                    HorzAlign = xlAlign.xlRight;
                    break;
            }
            HorizontalAlignment = HorzAlign;
        }

        internal enum xlPasteType
        {
            /// <summary>
            /// Excel's paste type constants passed to PasteSpecial.
            /// </summary>
            xlPasteAll = -4104,
            xlPasteFormats = -4122,
            xlPasteValues = -4163,
            xlPasteFormulas = -4123,
        }
        internal enum XlPasteSpecialOperation
        {
            /// <summary>
            /// Excel's constant for a paste with no arithmetic operation.
            /// </summary>
            xlPasteSpecialOperationNone = -4142,
        }
        internal enum XLBordersIndex
        {
            /// <summary>
            /// Excel's border index constants, passed to Borders as its index.
            /// </summary>
            xlDiagonalDown = 5,
            xlDiagonalUp = 6,
            xlEdgeBottom = 9,
            xlEdgeLeft = 7,
            xlEdgeRight = 10,
            xlEdgeTop = 8,
            xlInsideHorizontal = 12,
            xlInsideVertical = 11,
        }

        internal void Activate()
        {
            try
            {
                // Activates the range; errors are ignored.
                _rangeType.InvokeMember("Activate", System.Reflection.BindingFlags.InvokeMethod, null, _range, null, StaticCore.Excel.CultureInfo);
            }
            catch { }
        }
        public override string ToString()
        {
            // Builds "(sheet:address:formula)" for debugging. Reading Parent caches _wks, a null
            // Parent throws here, and a multi-cell Formula prints as the array's type name.
            return "(" + this.Parent.Name + ":" + this._Address + ":" + Formula.ToString() + ")";
        }
        public void Dispose()
        {
            // Releases the wrapped objects and tells the GC no finalizer work remains.
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        protected virtual void Dispose(bool disposing)
        {
            // The disposed flag makes a second Dispose do nothing. Afterwards _rangeType is null,
            // so members with a try return their failure values and members without one throw.
            if (!disposed)
            {
                if (_range != null)
                    Disposable.Release(_range);
                if (_wks != null)
                    Disposable.Release(_wks);
                _rangeType = null;
                _range = null;
                _wks = null;
                disposed = true;
            }
        }



        /// <summary>
        /// Set once Dispose has run.
        /// </summary>
        private bool disposed;
    }
}
