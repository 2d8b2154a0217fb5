/*
 * Replicates a worksheet row or column once per code value, fills in each copy's code and
 * description cells, and keeps a list of such splits that is refreshed one sheet at a time. A
 * SplitRowColumn holds the caller cell, the block to copy, the target cells and the values;
 * Refresh inserts the copies and then groups them or deletes the original. SplitRowColumns keys
 * splits by caller address, raises Changed on change, and runs its mutating methods under one
 * lock. RefreshSplitRowColumns either copies a sheet into a new child sheet or refreshes its
 * splits for levels 0 to 2, recalculating split formulas after each level.
 */
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Security;
using System.Windows.Forms;
using galrarix.Query;

namespace galrarix.XLAddin
{
    /// <summary>
    /// Refresh and GetDynamicValues change this object as they run: they append to CodeValues and
    /// DescriptionValues, and a null CopyRange is replaced by Caller.
    /// </summary>
    internal class SplitRowColumn
    {
        /// <summary>
        /// Passed to GetLookupValues as the filter name when it is a string; otherwise null is
        /// passed.
        /// </summary>
        public object OriginalCodes { get; set; }
        public Range Caller { get; set; }
        public SplitDirection Direction { get; set; }
        public bool Before { get; set; }
        public List<string> CodeValues { get; set; }
        public List<string> DescriptionValues { get; set; }
        public Range CodeCellReference { get; set; }
        public Range DescriptionCellReference { get; set; }
        public bool ExcludeParent { get; set; }
        public SplitOrder Order { get; set; }
        public bool Group { get; set; }
        public bool Collapse { get; set; }
        public Range CopyRange { get; set; }
        public string Residuum { get; set; }
        public int Width { get; set; }
        public int Height { get; set; }
        public bool DynamicValues { get; set; }
        public int Level { get; set; }
        public Range RowColOffset { get; set; }

        /// <summary>
        /// Copies every setting by plain assignment, so both objects afterwards share the same
        /// lists and Range objects. SplitRowColumns.Add relies on this to update an existing entry
        /// in place.
        /// </summary>
        public void Clone(SplitRowColumn Source)
        {
            this.ExcludeParent = Source.ExcludeParent;
            this.Before = Source.Before;
            this.Caller = Source.Caller;
            this.CodeCellReference = Source.CodeCellReference;
            this.CodeValues = Source.CodeValues;
            this.Collapse = Source.Collapse;
            this.DescriptionCellReference = Source.DescriptionCellReference;
            this.DescriptionValues = Source.DescriptionValues;
            this.Direction = Source.Direction;
            this.CopyRange = Source.CopyRange;
            this.Group = Source.Group;
            this.Height = Source.Height;
            this.Order = Source.Order;
            this.Residuum = Source.Residuum;
            this.Width = Source.Width;
            this.DynamicValues = Source.DynamicValues;
            this.OriginalCodes = Source.OriginalCodes;
            this.Level = Source.Level;
            this.RowColOffset = Source.RowColOffset;
        }
        public override string ToString()
        {
            return Key;
        }
        /// <summary>
        /// Two splits whose callers give the same address from Address(true, true, true) count as
        /// the same entry in SplitRowColumns.
        /// </summary>
        public string Key
        {
            get
            {
                return this.Caller.Address(true, true, true);
            }
        }

        /// <summary>
        /// Does nothing when CodeValues is empty, which leaves the caller's formula in place.
        /// Dynamic values are fetched first, so they are included in the number of copies inserted.
        /// </summary>
        internal void Refresh()
        {
            if (DynamicValues)
            {
                GetDynamicValues();
            }
            if (CodeValues.Count > 0)
            {
                int CopyOffset = 0;
                // With "<all>" in the code cell and dynamically fetched values, one extra entry is
                // appended: "<<!" followed by all codes joined by commas, with Residuum as its
                // description. Codes A and B add "<<!A,B", which gets its own copy.
                if (CodeCellReference.Formula.ToString().ToLower().Equals("<all>") && DynamicValues && DescriptionValues.Count > 0)
                {
                    CodeValues.Add("<<!" + string.Join(",", CodeValues.ToArray()));
                    DescriptionValues.Add(Residuum);
                }
                int width, height, i;
                switch (Direction)
                {
                    case SplitDirection.Rows:
                        // A null CopyRange counts as a single row here, matching the fallback to
                        // Caller below.
                        CopyOffset = (Before ? (CopyRange == null ? 1 : CopyRange.Rows.Count) : 0);

                        width = (CopyRange == null ? 1 : CopyRange.Rows.Count);

                        // Clearing the caller first means the copies made below do not carry the
                        // split formula when Caller lies inside the copied block.
                        Caller.Formula = "";

                        if (CopyRange == null)
                            CopyRange = Caller;

                        CopyRange.EntireRow.Copy();
                        // Example with Before false, a one-row block and three codes: the insert
                        // lands at offset 0, so three copied rows go in and the original block
                        // moves down three rows. CopyOffset then becomes 0 - 3 = -3, and the
                        // copies sit at offsets -3, -2 and -1. With Before true the copies land
                        // directly below, at offsets 1, 2 and 3.
                        CopyRange.EntireRow.Offset(CopyOffset).Resize(CodeValues.Count * width).Insert(Range.ExcelInsertShiftDirection.xlShiftDown, true, true);
                        galrarix.XLAddin.StaticCore.Excel.CutCopyMode = 0;

                        CopyOffset = Before ? CopyRange.Rows.Count : CopyOffset - (CodeValues.Count * width);

                        i = 0;
                        for (int n = 0; n < CodeValues.Count; n++)
                        {
                            i = CopyOffset + (n * width);

                            Range codecell = CodeCellReference.Offset(i);
                            // A code holding a comma or ".." gets a "<<" prefix unless it already
                            // starts with one: "A,B" becomes "<<A,B", while "<<!A,B" is left as it
                            // is.
                            if ((CodeValues[n].Contains(',') || CodeValues[n].Contains("..")) && !CodeValues[n].StartsWith("<<"))
                            {
                                codecell.Formula = "<<" + CodeValues[n];
                            }
                            else
                            {
                                codecell.Formula = CodeValues[n];
                            }

                            // Descriptions are written as values and only while one exists for
                            // this index, so a shorter DescriptionValues list leaves the later
                            // copies' description cells as they were copied.
                            if (DescriptionValues != null && DescriptionCellReference != null && DescriptionValues.Count > n)
                                DescriptionCellReference.Offset(i).Value = DescriptionValues[n];
                            // In the three-code example after the block, CopyOffset is -3, so
                            // copies n = 0, 1, 2 get -3 + (3 - n) = 0, -1, -2, and the original's
                            // cell then gets -3. With Before true, the copies get -(1 + n) = -1,
                            // -2, -3.
                            if (RowColOffset != null)
                            {
                                if (!Before)
                                    RowColOffset.Offset(i).Formula = CopyOffset + ((CodeValues.Count - n) * width);
                                else
                                    RowColOffset.Offset(i).Formula = -(CopyOffset + (n * width));
                            }
                        }
                        if (RowColOffset != null && !Before)
                            RowColOffset.Formula = CopyOffset;
                        // Only the inserted copies are grouped, and only at Level 1 or below;
                        // Collapse then hides them.
                        if (this.Group && this.Level <= 1)
                        {
                            CopyRange.EntireRow.Offset(CopyOffset).Resize(CodeValues.Count * width).Group();
                            CopyRange.EntireRow.Offset(CopyOffset).Resize(CodeValues.Count * width).Hidden = this.Collapse;
                        }
                        if (ExcludeParent)
                        {
                            CopyRange.EntireRow.Delete(Range.ExcelDeleteShiftDirection.xlShiftUp);
                        }
                        break;
                    case SplitDirection.Columns:
                        // This mirrors the Rows branch, with width read from Columns.Count. A
                        // null CopyRange counts as a single column.
                        CopyOffset = Before ? (CopyRange == null ? 1 : CopyRange.Columns.Count) : 0;

                        height = CopyRange == null ? 1 : CopyRange.Columns.Count;

                        Caller.Formula = "";

                        if (CopyRange == null)
                            CopyRange = Caller;
                        CopyRange.EntireColumn.Copy();
                        CopyRange.EntireColumn.Offset(null, CopyOffset).Resize(null, CodeValues.Count * height).Insert(Range.ExcelInsertShiftDirection.xlShiftToRight, true, true);
                        galrarix.XLAddin.StaticCore.Excel.CutCopyMode = 0;

                        CopyOffset = Before ? CopyRange.Columns.Count : CopyOffset - (CodeValues.Count * height);

                        i = 0;
                        for (int n = 0; n < CodeValues.Count; n++)
                        {
                            i = CopyOffset + (n * height);
                            Range codecell = CodeCellReference.Offset(null, i);

                            if ((CodeValues[n].Contains(',') || CodeValues[n].Contains("..")) && !CodeValues[n].StartsWith("<<"))
                            {
                                codecell.Formula = "<<" + CodeValues[n];
                            }
                            else
                            {
                                codecell.Formula = CodeValues[n];
                            }
                            if (DescriptionValues != null && DescriptionCellReference != null && DescriptionValues.Count > n)
                                DescriptionCellReference.Offset(null, i).Value = DescriptionValues[n];
                            if (RowColOffset != null)
                            {
                                if (!Before)
                                    RowColOffset.Offset(null, i).Formula = CopyOffset + ((CodeValues.Count - n) * height);
                                else
                                    RowColOffset.Offset(null, i).Formula = -(CopyOffset + (n * height));
                            }
                        }
                        if (RowColOffset != null && !Before)
                            RowColOffset.Formula = CopyOffset;
                        if (this.Group && this.Level <= 1)
                        {
                            CopyRange.EntireColumn.Offset(null, CopyOffset).Resize(null, CodeValues.Count * height).Group();
                            CopyRange.EntireColumn.Offset(null, CopyOffset).Resize(null, CodeValues.Count * height).Hidden = this.Collapse;
                        }
                        if (ExcludeParent)
                        {
                            CopyRange.EntireColumn.Delete(Range.ExcelDeleteShiftDirection.xlShiftToLeft);
                        }

                        break;
                }
                Caller.Formula = "";
                galrarix.XLAddin.StaticCore.Excel.CutCopyMode = 0;
            }
        }
        /// <summary>
        /// Uses the first formula among the code cell's dependents that mentions "mdvalue" in any
        /// letter case; later matches are ignored, and nothing is loaded when either lookup returns
        /// null.
        /// </summary>
        private void GetDynamicValues()
        {
            Range dependants = CodeCellReference.Dependents;
            if (dependants != null)
            {
                Range formulaCells = dependants.SpecialCells(Range.ExcelSpecialCells.xlCellTypeFormulas);
                if (formulaCells != null)
                {
                    foreach (Range rng in formulaCells.Cells())
                    {
                        if (rng.Formula.ToString().ToLower().Contains("mdvalue"))
                        {
                            GetLookupValues(rng.Parent, rng, rng.Formula.ToString(), OriginalCodes as string);

                            return;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Raises the lookup-window flag around activating the formula cell and calling
        /// getActiveCellQueryName, ignoring any error there, then reads the command held by
        /// StaticCore.LookupWindow.
        /// </summary>
        private void GetLookupValues(Worksheet ParentWorksheet, Range rng, string formula, string filterName)
        {
            List<string> _formulaparams;

            StaticCore.LookupWindow.ShowLookupWindow = true;
            try
            {
                rng.Activate();
                QueryManager.getActiveCellQueryName();
            }
            catch { }
            StaticCore.LookupWindow.ShowLookupWindow = false;
            galrarix.Query.Command.Item _command = StaticCore.LookupWindow._command;
            var _queryParameters = StaticCore.LookupWindow._queryParameters;
            var _unresolvedCommand = StaticCore.LookupWindow.UnresolvedCommand;
            _formulaparams = ExcelFormulaDeParse.GetParameters(formula, ParentWorksheet);
            int filterNo = -1;
            // The filter is matched by its name with "@" in front, ignoring case: filterName
            // "@Region" matches a filter named "region". No match throws
            // InvalidOperationException.
            for (int i = 0; i < _command.filter.items.Count; i++)
            {
                if ("@" + _command.filter.items[i].name.ToLower() == filterName.ToLower())
                {
                    filterNo = i;
                    break;
                }
            }
            if (filterNo != -1)
            {
                galrarix.Query.Command.Item message = null;
                ExcelReferenceResolver.ResolveFilterExcelReferences(ref _command);

                if (_command.options == null)
                {
                    _command.options = new galrarix.Query.Command.Options();

                }
                // The IndexOf check adds the hint only once, even when the same command object
                // passes through here again.
                if (_command.options.hints.IndexOf("<LookupFilterStrict>") == -1)
                    _command.options.hints += "<LookupFilterStrict>";
                if (StaticCore.Gateway(true).query.lookup.Execute(StaticCore.UserSessionID, _command, filterNo, out message, out galrarix.Query.Data.Results results))
                {
                    foreach (galrarix.Query.Data.RowItem r in results.row.items)
                    {
                        // Stops at 500 codes in total, counting those already in the list; a row
                        // with only one cell adds a code but no description.
                        if (CodeValues.Count >= 500)
                            return;
                        CodeValues.Add(r.cell[0].value.ToString());
                        if (r.cell.Count > 1)
                            DescriptionValues.Add(r.cell[1].value.ToString());
                    }
                }
                else
                {
                    // A failed lookup surfaces its status message as an exception, which leaves
                    // Refresh before any rows are inserted.
                    throw new InvalidOperationException(message.status.message);
                }
            }
            else
                throw new InvalidOperationException($"Could not find named filter : {filterName}");

        }
        /// <summary>
        /// For the enum's zero value, deletes the entire row of each dependent in Caller's column;
        /// for Columns, deletes the entire column of each dependent in Caller's row.
        /// </summary>
        internal static void DeleteDependents(Range Caller, SplitDirection Direction)
        {
            if (Caller.Dependents != null)
            {
                foreach (Range c in Caller.Dependents.Cells())
                {
                    if ((int)Direction == 0)
                    {
                        if (c.Column == Caller.Column)
                        {
                            c.EntireRow.Delete(Range.ExcelDeleteShiftDirection.xlShiftUp);
                        }
                    }
                    else if (Direction == SplitDirection.Columns)
                    {
                        if (c.Row == Caller.Row)
                        {
                            c.EntireColumn.Delete(Range.ExcelDeleteShiftDirection.xlShiftToLeft);
                        }
                    }
                }
            }
        }
    }
    /// <summary>
    /// Add, Remove(string) and Clear hide the List&lt;T&gt; methods of the same names, so they lock
    /// and raise Changed only when called through a SplitRowColumns reference.
    /// </summary>
    internal class SplitRowColumns : List<SplitRowColumn>
    {
        public event EventHandler Changed;
        protected virtual void OnChanged(EventArgs e)
        {
            if (Changed != null)
                Changed(this, e);
        }
        /// <summary>
        /// A new key is appended, while an existing key's entry is overwritten through Clone, so
        /// references already held to it see the new settings; Changed is raised in both cases.
        /// </summary>
        public void Add(SplitRowColumn split)
        {
            lock (myLock)
            {
                if (!Exists(delegate (SplitRowColumn o) { return o.Key == split.Key; }))
                {
                    base.Add(split);
                }
                else
                {
                    SplitRowColumn r = this.Find(delegate (SplitRowColumn o) { return o.Key == split.Key; });
                    if (r != null)
                        r.Clone(split);
                }
                OnChanged(EventArgs.Empty);
            }
        }
        public void Remove(string key)
        {
            lock (myLock)
            {
                SplitRowColumn r = this.Find(delegate (SplitRowColumn o) { return o.Key == key; });
                if (r != null)
                {
                    Remove(r);
                    OnChanged(EventArgs.Empty);
                }
            }
        }
        public void Clear()
        {
            lock (myLock)
            {
                base.Clear();
                OnChanged(EventArgs.Empty);
            }
        }
        /// <summary>
        /// Clear takes this lock again while RefreshSplitRowColumns holds it; C# lock is re-entrant
        /// on the same thread, so this nesting does not block.
        /// </summary>
        private object myLock = new object();

        /// <summary>
        /// Deletes every sheet in the workbook whose GUID matches the one stored on wks under
        /// mdSplitRowColumnChild; alerts are off during the delete so Excel asks no confirmation.
        /// </summary>
        private static void DeleteSplitChildWorkSheet(Worksheet wks)
        {
            if (wks.CustomProperties().TryGetValue("mdSplitRowColumnChild", out object _chgk))
            {
                foreach (Worksheet wc in wks.Parent.Worksheets)
                {
                    if (wc.GUID.ToString() == _chgk.ToString())
                    {
                        StaticCore.Excel.DisplayAlerts = false;
                        wc.Delete();
                        StaticCore.Excel.DisplayAlerts = true;
                    }
                }
            }
        }
        /// <summary>
        /// Refresh the split rows and columns of the worksheet
        /// </summary>
        public void RefreshSplitRowColumns(Worksheet wks)
        {
            // Does nothing unless ProcessedDelayedLoadCells is set, or when no split has its
            // caller on this sheet.
            if (!Functions.ProcessedDelayedLoadCells)
                return;
            lock (myLock)
            {
                if (this.Where(dd => dd.Caller.Parent.GUID == wks.GUID).Count() == 0)
                    return;
                // With an empty ParentGUID, the sheet is copied into a new child sheet instead of
                // its splits being refreshed in place; any earlier child and its link are removed
                // first.
                if (wks.ParentGUID == System.Guid.Empty)
                {
                    DeleteSplitChildWorkSheet(wks);
                    wks.DeleteCustomProperty("mdSplitRowColumnChild");
                    var sm = (wks.UsedRange.Formula as System.Object[,]).GetEnumerator();
                    bool isSourceDifferent = false;
                    var smv = (wks.UsedRange.Value2 as System.Object[,]).GetEnumerator();
                    // Walks formulas and values in parallel; if any cell's formula starts with
                    // =mdsplitsheet( but its value does not, the copy is skipped entirely.
                    while (sm.MoveNext() && smv.MoveNext())
                    {
                        if (sm.Current.ToString().ToLower().StartsWith("=mdsplitsheet(") && !smv.Current.ToString().ToLower().StartsWith("=mdsplitsheet("))
                        {
                            isSourceDifferent = true;
                            break;
                        }
                    }
                    if (!isSourceDifferent)
                    {
                        DeleteSplitChildWorkSheet(wks);
                        System.Diagnostics.Stopwatch stopweatch = new System.Diagnostics.Stopwatch();
                        stopweatch.Reset();
                        stopweatch.Start();
                        object _DefaultSheetLoc = wks.GetCustomProperty("mdDefaultSheetLoc");
                        var _AddPosition = wks._worksheet;
                        // The copy goes next to the sheet whose GUID is stored under
                        // mdDefaultSheetLoc, or next to wks when none is stored.
                        // mdDefaultSheetAfterBefore chooses after that sheet (true, the default)
                        // or before it.
                        if (_DefaultSheetLoc != null)
                            _AddPosition = wks.Parent.Worksheets.
                           Where(o => o.GUID.ToString() == _DefaultSheetLoc.ToString())
                           .Select(o => o._worksheet).FirstOrDefault();
                        object _DefaultSheetAfterBefore = wks.GetCustomProperty("mdDefaultSheetAfterBefore");
                        bool _AddafterbeforeFirstPos = true;//either after first position or before first position
                        if (_DefaultSheetAfterBefore != null)
                            _AddafterbeforeFirstPos = Convert.ToBoolean(_DefaultSheetAfterBefore);
                        // The source is made visible for the copy and its visibility restored
                        // afterwards, while the copy is forced visible.
                        int _initvisibility = wks.Visible;
                        wks.Visible = ExcelWrapper.XlSheetVisibility.xlSheetVisible;
                        Worksheet newWks = null;
                        try
                        {
                            if (_AddafterbeforeFirstPos)
                                wks.Copy(null, _AddPosition);
                            else
                                wks.Copy(_AddPosition, null);

                            // Excel activates a newly copied sheet, so ActiveSheet is the copy.
                            newWks = new Worksheet(StaticCore.Excel.ActiveSheet);
                            newWks.Visible = ExcelWrapper.XlSheetVisibility.xlSheetVisible;
                        }
                        catch { }
                        wks.Visible = _initvisibility;
                        // The default name is the source name plus "(S)". A mdDefaultSheetName
                        // template maps {Code} to that default, {Level} to the hierarchy level
                        // (empty at level 0) and {ParentName} to the source name. For example,
                        // "{ParentName} L{Level}" on sheet Sales at level 2 gives "Sales L2".
                        string newname = wks.Name + "(S)";
                        object _DefaultSheetName = wks.GetCustomProperty("mdDefaultSheetName");
                        if (_DefaultSheetName != null)
                        {
                            string templatedname = _DefaultSheetName.ToString().Replace("{Code}", "{0}").Replace("{Level}", "{1}").Replace("{ParentName}", "{2}");
                            string _levelstring = "";
                            _levelstring = wks.HierarchyTreeLevel.ToString();
                            _levelstring = (_levelstring == "0") ? "" : _levelstring;
                            newname = string.Format(templatedname, newname, _levelstring, wks.Name);
                        }
                        newWks.Name = newname;
                       
                        // If the name did not take, suffixes 1 to 9 are tried, such as "Sales L2
                        // 1", and the first one that reads back unchanged is kept.
                        int nametry = 1;
                        if (newWks.Name != newname)
                        {
                            while (nametry < 10)
                            {
                                newWks.Name = string.Format("{0} {1}", newname, nametry);
                                if (newWks.Name == string.Format("{0} {1}", newname, nametry))
                                    break;
                                nametry++;
                            }
                        }
                        SheetSplitList.CloneSplitProperties(wks,  newWks);
                        // Storing the child's GUID on the source lets the next refresh find and
                        // delete this copy.
                        wks.SetCustomProperty("mdSplitRowColumnChild", newWks.GUID.ToString());
                        object _DefaultSheetColour = wks.GetCustomProperty("mdDefaultSheetColour");
                        if(_DefaultSheetColour != null)
                            newWks.TabColor = System.Drawing.ColorTranslator.ToOle(Color.FromName(_DefaultSheetColour.ToString()));
                        
                        newWks.Activate();
                        newWks.UsedRange.Calculate();
                        // The flag is set for the nested table and split refreshes on the new
                        // sheet and cleared afterwards; the elapsed time is saved on the child in
                        // seconds.
                        Functions.ProcessedDelayedLoadCells = true;
                            Commands.mdRefreshTables(newWks);
                            Commands.mdRefreshSplits(newWks);
                        newWks.UsedRange.Dirty();
                        newWks.UsedRange.Calculate();
                        Functions.ProcessedDelayedLoadCells = false;
                        stopweatch.Stop();
                        newWks.SetCustomProperty("mdSheetRecalcTimeSec", stopweatch.Elapsed.TotalSeconds);

                    }
                }
                else
                {
                    // After each level's refresh, the =mdsplit and =@mdsplit formulas are
                    // recalculated, a manual-calculation workbook is recalculated through
                    // OnRecalc, and then the =mdsuppress formulas are recalculated.
                    for (int Level = 0; Level < 3; Level++)
                    {
                        RefreshbyLevel(wks, Level);
                        //refresh the row and columns values that are visible on the page
                        Range formulae = wks.UsedRange.SpecialCells(Range.ExcelSpecialCells.xlCellTypeFormulas);
                        foreach (Range itmRange in formulae.Cells())
                        {
                            string formula = itmRange.Formula.ToString().ToLower();
                            if (formula.Contains("=mdsplit") || formula.Contains("=@mdsplit"))
                            {
                                itmRange.Calculate();  //this is neccessary for tables which have been made visible by vlookups etc
                            }
                        }
                        if (StaticCore.Excel.Calculation == ExcelWrapper.XLCalculation.xlCalculationManual)
                        {
                            wks.Activate();
                            Commands.OnRecalc();
                        }
                        foreach (Range itmRange in formulae.Cells())
                        {
                            string formula = itmRange.Formula.ToString().ToLower();
                            if (formula.Contains("=mdsuppress"))
                            {
                                itmRange.Calculate();  //this is neccessary for tables which have been made visible by vlookups etc
                            }
                        }
                    }

                }

            }
        }
        /// <summary>
        /// Splits on other sheets are set aside and re-added afterwards, and this sheet's splits at
        /// this Level are refreshed top to bottom by caller row. After Clear, the list keeps only
        /// the set-aside splits, so this sheet's splits at every level, and any split whose caller
        /// address is null or unreadable, leave the list. With wks null, every split counts as on
        /// the sheet.
        /// </summary>
        private void RefreshbyLevel(Worksheet wks, int Level)
        {
            try
            {
                List<SplitRowColumn> removed = new List<SplitRowColumn>();
                List<SplitRowColumn> visible = new List<SplitRowColumn>();
                foreach (SplitRowColumn sp in this)
                {
                    if (wks != null)
                    {
                        try
                        {
                            var _a = sp.Caller._Address;
                            if (_a == null)
                            {
                                continue;
                            }
                            if (wks.GUID != sp.Caller.Parent.GUID)
                            {
                                removed.Add(sp);
                                continue;
                            }
                        }
                        catch (Exception )
                        { continue; }
                    }
                    try
                    {
                        visible.Add(sp);
                    }
                    catch
                    { continue; }

                }
                Clear();

                foreach (SplitRowColumn sp in visible.Where(o => o.Level == Level).OrderBy(o => o.Caller.Row))
                {
                    try
                    {
                        sp.Refresh();
                    }
                    catch (Exception)
                    { throw; }
                }

                // AddRange is the base method, so no Changed is raised per item; one Changed
                // follows when anything was set aside, on top of the one Clear raised.
                AddRange(removed);
                if (removed.Count > 0)
                    OnChanged(EventArgs.Empty);
            }
            catch (Exception )
            {
                throw;
            }
        }
        public SplitRowColumns()
            : base()
        {
        }
    }


}
