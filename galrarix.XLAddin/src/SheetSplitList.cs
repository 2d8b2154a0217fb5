/*
 * Keeps a keyed list of SheetSplit entries and turns each one into copies of its worksheet, one
 * copy per value, with a formula cell on each copy rewritten to that value. RefreshSheetSplit
 * picks the entries that belong to a given worksheet, rebuilds the list from the entries it keeps,
 * and then passes each picked entry through Refresh to SheetSplit. SheetSplit does the copying,
 * naming, tagging and recalculation. When the source sheet holds list objects, it uses
 * GetActiveWorksheetFormula and AdjustTableFormula to point add-in formulas on each copy at the
 * copy's own tables. Add, Remove, Clear and RefreshSheetSplit share one lock, and each raises
 * Changed when the list is altered.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using galrarix.XLAddin.Types;


namespace galrarix.XLAddin
{
    internal class SheetSplitList : List<SheetSplit>
    {
        /// <summary>
        /// Holds one matched formula cell: the cell, the command read from it, the command the
        /// lookup window captured while the formula was evaluated, and the formula text after
        /// StripWhiteSpacesFromFormula.
        /// </summary>
        internal class SlicerRangeDetails
        {
            public Range Range { get; set; }
            public galrarix.Query.Command.Item Command { get; set; }
            public galrarix.Query.Command.Item ResolvedCommand { get; set; }
            /// <summary>
            /// This is the stripped text, so AdjustTableFormula writes that form back into the cell
            /// rather than the formula as first typed.
            /// </summary>
            public String formula { get; set; }
        }


        /// <summary>
        /// Shared by Add, Remove, Clear and RefreshSheetSplit. C# lock is re-entrant on one thread,
        /// so RefreshSheetSplit can call Clear and still hold the lock.
        /// </summary>
        private object myLock = new object();

        /// <summary>
        /// Raised after every Add, after a Remove that finds its key, after each Clear, and by
        /// RefreshSheetSplit when entries are kept.
        /// </summary>
        public event EventHandler Changed;

        protected virtual void OnChanged(EventArgs e)
        {
            if (Changed != null)
            {
                Changed(this, e);
            }
        }

        public SheetSplitList()
            : base()
        { }
        // add SheetSplit to list but first check if it already 
        // exists and update it if so
        internal void Add(SheetSplit SheetSplit)
        {
            lock (myLock)
            {
                // Key equality decides identity, so at most one entry per key is added through
                // this method. A second Add with the same key updates the first entry in place.
                Boolean found = this.Exists(delegate (SheetSplit o) { return o.Key == SheetSplit.Key; });
                if (!found)
                {
                    base.Add(SheetSplit);
                }
                else
                {
                    SheetSplit itemqt = this.Find(delegate (SheetSplit o) { return o.Key == SheetSplit.Key; });
                    if (itemqt != null)
                    {
                        // The stored object is updated from the new one and stays in the list. The
                        // new instance itself is not kept.
                        itemqt.Clone(SheetSplit);
                    }
                }
                // Changed fires on both branches, including when an existing entry was only
                // updated.
                OnChanged(EventArgs.Empty);
            }
        }

        public void Remove(string key)
        {
            lock (myLock)
            {
                // Only the first entry with a matching key is removed. An unknown key leaves the
                // list alone and raises nothing.
                SheetSplit itemqt = this.Find(delegate (SheetSplit o) { return o.Key == key; });
                if (itemqt != null)
                {
                    base.Remove(itemqt);
                    OnChanged(EventArgs.Empty);
                }
            }
        }
        public new void Clear()
        {
            lock (myLock)
            {
                base.Clear();
                OnChanged(EventArgs.Empty);
            }
        }
        // Refresh Split
        public void RefreshSheetSplit(Worksheet wks)
        {
            lock (myLock)
            {
                // An empty list returns at once without raising Changed.
                if (Count == 0) return;
                try
                {
                    List<SheetSplit> sheetsplit_list = new List<SheetSplit>();
                    List<SheetSplit> refresh_list = new List<SheetSplit>();
                    foreach (SheetSplit item in this)
                    {
                        // With a null worksheet every entry goes to refresh_list and none is kept,
                        // so the list ends up empty.
                        if (wks != null)
                        {
                            try
                            {
                                // An entry with no Address is put in neither list. The Clear below
                                // therefore drops it without refreshing it. The same happens to an
                                // entry whose GUID read throws.
                                if (item.Address == null) continue;
                                if (wks.GUID != item.WorksheetGUID)
                                {
                                    sheetsplit_list.Add(item);// add to collection 
                                    continue; // skip as it's not related to our request
                                }
                            }
                            catch (Exception)
                            {
                                // in the event some one set and unset the evaluation mode rapidly object may not exist cater for this
                                continue;
                            }
                        }
                        refresh_list.Add(item); // NEWEST WAY TO CALCULATE SHEETSPLITS
                    }
                    // Clear raises Changed once. Kept entries are then re-added, so entries for
                    // other worksheets survive while the refreshed ones leave the list.
                    Clear();
                    AddRange(sheetsplit_list);
                    // The refresh runs over the separate refresh_list after the list is rebuilt,
                    // so any change to this list during a refresh does not break enumeration.
                    refresh_list.ForEach(o =>
                    {
                        SheetSplitList.Refresh(o);

                    });

                    // This is a second Changed, raised only when entries were kept. The Clear
                    // above has already raised one.
                    if (sheetsplit_list.Count > 0) OnChanged(EventArgs.Empty); // tell the switch caller we are done
                    return;
                }
                catch (Exception)
                {
                    throw;

                }
            }

        }
        /// <summary>
        /// Resolves the split's stored workbook and worksheet GUIDs to live objects, then runs
        /// SheetSplit without Force, so the sheet's HierarchyTreeLevel must equal the split's
        /// Level. Both wrappers are disposed after the split.
        /// </summary>
        internal static void Refresh(SheetSplit sheetSplit)
        {
            if (sheetSplit != null)
            {
                Workbook wkb = Functions.FindWorkbookByGUID(sheetSplit.WorkbookGUID.ToString());
                Worksheet wks = Functions.FindWorkSheetByGUID(sheetSplit.WorksheetGUID.ToString(), wkb);

                SheetSplit(wks, sheetSplit, false);
                wks.Dispose(); wkb.Dispose();
            }
        }
        /// <summary>
        /// Builds search tokens from every public method of Functions that carries
        /// ExtendedExcelCommandControlAttributes. For a method X the tokens are "X(" and
        /// "mdVolatile(X(". It then scans userRange, or the formula cells of the active sheet's
        /// used range when userRange is null. Any failure returns the entries gathered so far.
        /// </summary>
        internal static List<SlicerRangeDetails> GetActiveWorksheetFormula(Range userRange)
        {
            List<SlicerRangeDetails> srdl = new List<SlicerRangeDetails>();
            try
            {
                MethodInfo[] mi = typeof(Functions).GetMethods();
                List<string> finds = new List<string>();
                foreach (MethodInfo m in mi)
                {
                    if (m.GetCustomAttributes(typeof(ExtendedExcelCommandControlAttributes), false).Length > 0)
                    {
                        finds.Add(m.Name + "(");
                        finds.Add("mdVolatile(" + m.Name + "(");
                    }
                }
                System.Collections.IEnumerator enumFormula = null;
                Range r = null;
                try
                {
                    if (userRange != null)
                    {
                        r = userRange;
                    }
                    else
                    {
                        Worksheet wks = new Worksheet(StaticCore.Excel.ActiveSheet);
                        // SpecialCells throws when the used range has no formula cells. The catch
                        // then leaves r null, and the method returns an empty list.
                        r = wks.UsedRange.SpecialCells(Range.ExcelSpecialCells.xlCellTypeFormulas);
                    }
                }
                catch (Exception)
                {
                    r = null;
                }
                if (r != null)
                {
                    enumFormula = r.GetEnumerator();
                    while (enumFormula.MoveNext())
                    {
                        Range cell = new Range(enumFormula.Current);
                        String strippedformula = ExcelFormulaDeParse.StripWhiteSpacesFromFormula((string)cell.Formula);
                        foreach (string find in finds)
                        {
                            if (strippedformula.IndexOf(find) != -1)
                            {
                                // found at least one instance declare the preserve details
                                StaticCore.LookupWindow.ShowLookupWindow = true;
                                Query.Command.Item cmd = null;
                                Query.Command.Item lookup_cmd = null;
                                try
                                {
                                    cmd = galrarix.XLAddin.Drilldown.GetCommandFromRange(cell);
                                    // An exception from reading or evaluating the command is
                                    // ignored. The entry is still added with whatever the lookup
                                    // window holds.
                                    cell.Parent.Evaluate(cell.Formula);

                                }
                                catch {}
                                lookup_cmd = StaticCore.LookupWindow._command;
                                StaticCore.LookupWindow.ShowLookupWindow = false;
                                srdl.Add (new SlicerRangeDetails{Range =cell,Command=cmd , ResolvedCommand= lookup_cmd,  formula= strippedformula });
                                
                                // Stopping at the first matching token gives each cell at most one
                                // entry.
                                break;// no need to compare further
                            }
                        }
                    }

                }
            }
            catch (Exception e)
            {
            }
            return srdl;
        }
        /// <summary>
        /// Pairs cells by address between the original sheet and a fresh copy. Each cell sits
        /// directly above a table. The quoted original table name in the copy's formula is swapped
        /// for the copy's table name. Duplicate addresses make ToDictionary throw, and any
        /// exception ends the whole pass with the remaining cells unchanged.
        /// </summary>
        internal static void AdjustTableFormula(List<SlicerRangeDetails> OrigSheet, List<SlicerRangeDetails> NewSheet)
        {
            try
            {
                // short cut headers
                Dictionary<string, SlicerRangeDetails> origitem = OrigSheet.ToDictionary(o => o.Range._Address);
                Dictionary<string, SlicerRangeDetails> newitem = NewSheet.ToDictionary(o => o.Range._Address);
                foreach (SlicerRangeDetails newdetails in NewSheet)
                {
                    // search in header for the original table that is used to generate the hierarchy 
                    // if not found then search in the values
                    ListObject slicerListObject = newdetails.Range.Offset(1).ListObject;
                    if (slicerListObject != null)
                    {
                        SlicerRangeDetails origdetails = null;
                        if (origitem.TryGetValue(newdetails.Range._Address, out origdetails))
                        {
                            String origTableName = origdetails.Range.Offset(1).ListObject.Name.Replace('_', ' ');
                            String newTableName = slicerListObject.Name.Replace('_', ' ');
                            // Underscores become spaces in both names before the swap. Example:
                            // the original table Sales_2 and the copy's table Sales_3 turn the
                            // argument ,"Sales 2", into ,"Sales 3",. Only an argument with a comma
                            // on each side is replaced.
                            newdetails.Range.Formula = newdetails.formula.Replace(",\"" + origTableName + "\",", ",\"" + newTableName + "\",");
                        }
                    }
                }

            }
            catch (Exception e)
            {
            }

        }
        /// <summary>
        /// Makes one copy of currentWorksheet for each value of sheetAction. Each copy is named,
        /// tagged with the split's properties, given the value as the formula at
        /// sheetAction.Address, and recalculated, including its own nested tables and splits.
        /// Hierarchy events stay off for the whole run and are switched back on whether it finishes
        /// or throws.
        /// </summary>
        internal static void SheetSplit(Worksheet currentWorksheet, SheetSplit sheetAction, Boolean Force)
        {
            galrarix.Query.FilterMap.Item fmi = default(galrarix.Query.FilterMap.Item);
            if (!Force)
            {
                // allow it to proceed beyond this point of slice and dice level is attained 
                if (currentWorksheet.HierarchyTreeLevel != sheetAction.Level) return;
            }
            CTPManager.EnableHierarchyEvents(currentWorksheet.Parent, false);

            try
            {
                Object _HasContextMenu = currentWorksheet.GetCustomProperty("mdSheetQuery"); // keeep the wks context menu definition ?
                Guid parentGUID = currentWorksheet.GUID;
                CTPManager.PruneTree(currentWorksheet.Parent, parentGUID, sheetAction);

                // probable slicer issues
                bool chartexist = currentWorksheet.ListObjects.Count > 0;// we need to adjust charts
                // Captured from the active sheet before any copy is made. Each copy is compared
                // against this baseline.
                List<SlicerRangeDetails> originalWks = new List<SlicerRangeDetails>();
                if (chartexist)
                {
                    originalWks = GetActiveWorksheetFormula(null);
                }
                sheetAction.Values.Reverse();
                // SheetNames is reversed in place on the shared sheetAction, which pairs it with
                // the reversed values by position. In the default after-anchor mode each copy goes
                // directly after the same anchor. Values A, B, C, copied as C, B, A, end up as
                // anchor, A, B, C.
                sheetAction.SheetNames.Reverse();
                List<String>.Enumerator names = sheetAction.SheetNames.GetEnumerator();

                // 2nd pass now do the copies if any
                Stopwatch mycallduration = new Stopwatch();
                object _DefaultSheetLoc = currentWorksheet.GetCustomProperty("mdDefaultSheetLoc");// where should we put the new sheets
                object before_after_switch = currentWorksheet._worksheet;
                // mdDefaultSheetLoc holds a worksheet GUID. When it is set, copies are anchored to
                // that sheet instead of the source.
                if (_DefaultSheetLoc != null)
                {
                    before_after_switch = currentWorksheet.Parent.Worksheets.Where(o => o.GUID.ToString() == _DefaultSheetLoc.ToString()).Select(o => o._worksheet).FirstOrDefault();
                }
                object _DefaultSheetAfter = currentWorksheet.GetCustomProperty("mdDefaultSheetAfterBefore");
                Boolean DefaultSheetAfter = true;
                if (_DefaultSheetAfter != null)
                {
                    DefaultSheetAfter = Convert.ToBoolean(_DefaultSheetAfter);
                }

                // should it be visible then make the copies visible also
                int sourceVisibility = currentWorksheet.Visible;
                try
                {
                    // -1 is Excel's visible state. The source is shown so its copies are visible.
                    // Its previous state is restored after the loop, even when the loop fails.
                    currentWorksheet.Visible = -1;
                    foreach (string item in sheetAction.Values)
                    {
                        if (DefaultSheetAfter)
                            currentWorksheet.Copy(null, before_after_switch);
                        else
                            currentWorksheet.Copy(before_after_switch);
                        
                        // make sure we fix the sheet name to be compatible with excel formatting
                        string sheetName = item.Replace('/', ' ');
                        // we are in the naming stage 
                        // can we get a description from the database for the name 

                        if (sheetName.StartsWith("#[") && sheetName.EndsWith("]"))
                        {
                            try
                            {
                                // A name of the form #[...] is looked up in the filter map. Its
                                // description, with '/' replaced, or else its unique code becomes
                                // the sheet name. A failed lookup keeps the raw name.
                                if (StaticCore.Gateway(true).query.FilterMapFind(StaticCore.UserSessionID, "", sheetName, out fmi))
                                {

                                    if (fmi.description.Length > 0)
                                    {
                                        sheetName = fmi.description.Replace('/', ' ');
                                    }
                                    else
                                    {
                                        sheetName = fmi.codeUnique;
                                    }
                                }
                            }
                            catch { }
                        }
                        // if user defined then alter according to ther instructions
                        object _mdDefaultSheetName = currentWorksheet.GetCustomProperty("mdDefaultSheetName");
                        if (_mdDefaultSheetName != null)
                        {

                            // The user template maps {Code}, {Level} and {ParentName} to format
                            // slots. Example: "{ParentName} {Code}" with code North on sheet Sales
                            // gives "Sales North". Level 0 becomes an empty string.
                            string careTaker = _mdDefaultSheetName.ToString().Replace("{Code}", "{0}").Replace("{Level}", "{1}").Replace("{ParentName}", "{2}");
                            string str_Level = "";
                            str_Level = currentWorksheet.HierarchyTreeLevel.ToString();
                            str_Level = str_Level == "0" ? "" : str_Level;
                            sheetName = string.Format(careTaker, sheetName, str_Level, currentWorksheet.Name);
                        }
                        // See if wks is the "last sheet" in the next object list
                        // if so then use the nextobject   
                        if ((names.MoveNext()))
                        {
                            if (names.Current != "")
                            {

                                // A non-empty explicit name at the same position overrides both
                                // the looked-up and the templated name.
                                sheetName = names.Current;// what the daddy says
                            }
                        }
                        // After Copy the new sheet is the active one, so it is read from
                        // ActiveSheet.
                        var wksNew = new Worksheet(StaticCore.Excel.ActiveSheet);// we now select a new sheet as active. as opposed to existing
                        wksNew.Visible = -1;
                        // take care of active scenarios here as well :)
                        if (!Functions._RecalcCacheEnabled) Functions.RecalcCacheCleanupWorksheet(wksNew.GUID);

                        wksNew.Name = sheetName; // copy sheet will always be a a_1
                        int count = 1;
                        // A name that did not stick keeps the Excel-assigned name. Suffixes from 1
                        // to 98 are tried ("North 1", "North 2", ...) until one is accepted.
                        if (wksNew.Name != sheetName)
                        {
                            while (count < 99)
                            {
                                wksNew.Name = string.Format("{0} {1}", sheetName, count);
                                if (wksNew.Name == string.Format("{0} {1}", sheetName, count)) break;
                                count++;
                            }


                        }


                        // copy the custom properties if any
                        CloneSplitProperties(currentWorksheet, wksNew);

                        // The split's color is converted to an OLE color value for the tab.
                        wksNew.TabColor = System.Drawing.ColorTranslator.ToOle(sheetAction.Color);

                        // do some tagging here for the context menu it holds the original formula that was used 
                        wksNew.SetCustomProperty("mdDescription", sheetAction.Name);
                        wksNew.SetCustomProperty("mdNotes", sheetAction.Notes);
                        wksNew.SetCustomProperty("mdSplitUniqueKey", sheetAction.UniqueKey);
                        if (_HasContextMenu != null)
                        {
                            wksNew.SetCustomProperty("mdSheetQuery", _HasContextMenu);
                        }
                        if (chartexist)
                        {
                            // The copy is active now, so this scan reads the copy's formulas, and
                            // AdjustTableFormula retargets them from the source tables to the
                            // copy's own tables.
                            List<SlicerRangeDetails> adjustableWks = GetActiveWorksheetFormula(null);
                            AdjustTableFormula(originalWks, adjustableWks);
                        }
                        // execute the formula on this newly copied sheet that have good hierarchy
                        // we must not search in original sheet as underlying hierarchies varies 
                        // we must only alter the formulae if a dependent chart was involved


                        // final calc on the same sheet 
                        // opportunity to collapse precedents 

                        mycallduration.Reset();
                        mycallduration.Start();
                        // RefreshingSplit is saved here and set false during evaluation so the new
                        // formula is computed. It is restored afterwards even when evaluation
                        // fails.
                        var StaticCoreRefreshingSplit = StaticCore.RefreshingSplit;
                        try
                        {
                            // A value containing a comma or ".." gets a "<<" prefix unless it
                            // already has one. Example: "A,B" is written as "<<A,B", and a plain
                            // "A" is written unchanged.
                            if ((item.IndexOf(',') != -1 || item.Contains("..")) && !item.StartsWith("<<"))
                            {
                                wksNew.Range(sheetAction.Address).Formula = "<<" + item;
                            }
                            else
                            {
                                wksNew.Range(sheetAction.Address).Formula = item;
                            }
                            // force evaluation duirng split
                            StaticCore.RefreshingSplit = false;
                            wksNew.Activate();
                            // This will give us a chance to re calculate splits that follow this 
                            if (StaticCore.Excel.Calculation == ExcelWrapper.XLCalculation.xlCalculationManual)
                                wksNew.UsedRange.Calculate();

                            // Refreshing tables and then splits on the copy lets splits defined on
                            // it run in turn. Under manual calculation the used range is
                            // calculated before and after.
                            Commands.mdRefreshTables(wksNew);
                            Commands.mdRefreshSplits(wksNew);
                            if (StaticCore.Excel.Calculation == ExcelWrapper.XLCalculation.xlCalculationManual)
                                wksNew.UsedRange.Calculate();

                        }
                        catch { }
                        mycallduration.Stop();
                        // Time spent writing and evaluating the value, stored on the copy in
                        // seconds.
                        wksNew.SetCustomProperty("mdSheetRecalcTimeSec", mycallduration.Elapsed.TotalSeconds);
                        StaticCore.RefreshingSplit = StaticCoreRefreshingSplit;
                        // cleanup if recalccache was not enabled as this evaluation may have taken place when switched sheets were not active
                        if (!Functions._RecalcCacheEnabled) Functions.RecalcCacheCleanupWorksheet(wksNew.GUID);

                    }
                }
                catch (Exception e)
                {
                }
                currentWorksheet.Visible = sourceVisibility;
                // dont error in the event someone had cut copy toggled 
                StaticCore.Excel.CutCopyMode = 0;
            }
            catch (Exception ex)
            {
                CTPManager.EnableHierarchyEvents(currentWorksheet.Parent, true);
                // Hierarchy events are switched back on before rethrowing, so a failed split does
                // not leave them off.
                throw ex;
            }
            CTPManager.EnableHierarchyEvents(currentWorksheet.Parent, true);
            // Called only on success.
            StaticCore.Excel.ExcelMessage(" ");
        }

        /// <summary>
        /// Links the copy to its source through ParentGUID and carries over the four default-sheet
        /// settings, so a later split on the copy uses the same naming template, location and
        /// placement.
        /// </summary>
        internal static void CloneSplitProperties(Worksheet currentWorksheet, Worksheet newworksheet)
        {
            try
            {
                newworksheet.ParentGUID = currentWorksheet.GUID;
                newworksheet.SetCustomProperty("mdDefaultSheetName", currentWorksheet.GetCustomProperty("mdDefaultSheetName"));
                newworksheet.SetCustomProperty("mdDefaultSheetColour", currentWorksheet.GetCustomProperty("mdDefaultSheetColour"));
                newworksheet.SetCustomProperty("mdDefaultSheetLoc", currentWorksheet.GetCustomProperty("mdDefaultSheetLoc"));
                newworksheet.SetCustomProperty("mdDefaultSheetAfterBefore", currentWorksheet.GetCustomProperty("mdDefaultSheetAfterBefore"));
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

    }
}
