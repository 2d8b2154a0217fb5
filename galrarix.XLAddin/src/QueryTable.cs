/*
 * Binds a worksheet query to its formula cell and refreshes it: the command is validated and
 * executed through the gateway, and the results are then written to the sheet. Refresh picks the
 * output path from the formula type. Table types rebuild an Excel table one row below the caller.
 * Sheet and list types go through RefreshList, which writes headers, values, column formats, row
 * formats and column widths, and in sheet mode builds outline groups with
 * ApplyGroupExpandCollapse. State between refreshes is kept in the worksheet: the list size goes
 * in the caller cell's validation message, and each column's code path goes in its header cell's
 * validation message. Refresh sets Refreshing while it runs and clears it on every exit.
 */
using System;
using System.Linq;

namespace galrarix.XLAddin
{
    /// <summary>
    /// Holds one query placed on a worksheet: the formula cell it was called from, the command it
    /// runs, and whether the output goes to an Excel table, a list below the cell or the whole
    /// sheet.
    /// </summary>
    class QueryTable
    {
        /// <summary>
        /// The formula cell the query belongs to; every output position is an offset from it, with
        /// headers one row below and data two rows below.
        /// </summary>
        private Range _CallerRange;
        /// <summary>
        /// Command that is validated and executed; Validate gets it by ref and may replace it, and
        /// sheet and list output append a hint to its options.
        /// </summary>
        private galrarix.Query.Command.Item _command;
        /// <summary>
        /// Set at the start of Refresh and cleared in its finally block, so it also returns to
        /// false after early returns and swallowed errors.
        /// </summary>
        public bool Refreshing { get; internal set; }
        /// <summary>
        /// Chooses the output path in Refresh and the form of Key; each DL variant follows the same
        /// path as its plain counterpart.
        /// </summary>
        public FormulaBuilder.FormulaType _formulaType;
        /// <summary>
        /// Excel table name for table output and part of Key; only a null value makes Key use the
        /// address forms instead.
        /// </summary>
        private string _tablename = "";
        /// <summary>
        /// Within this class it is only copied by Clone.
        /// </summary>
        public bool _DelayedExtract;
        /// <summary>
        /// Validated copy of the command, made after each successful Execute; it feeds the column
        /// bindings and the SupTotalRow check, and stays null until the first such refresh.
        /// </summary>
        private galrarix.Query.Command.Item _commandSetTypeDetails;
        /// <summary>
        /// Sheet whose ListObjects collection is searched by table name.
        /// </summary>
        private Worksheet _worksheet;
        public bool Delete;

        /// <summary>
        /// Stores the given references as they are; the type-details command stays null and
        /// _DelayedExtract false until Refresh or Clone sets them.
        /// </summary>
        internal QueryTable(FormulaBuilder.FormulaType FormulaType, string tablename, Worksheet worksheet, Range CallerRange, galrarix.Query.Command.Item command)
        {
            _formulaType = FormulaType;
            _tablename = tablename;
            _CallerRange = CallerRange;
            _command = command;
            _worksheet = worksheet;
        }
        /// <summary>
        /// Copies every field except Refreshing and Delete from Source, so a clone taken during a
        /// refresh does not start out marked as refreshing.
        /// </summary>
        internal void Clone(QueryTable Source)
        {
            _formulaType = Source._formulaType;
            _tablename = Source.TableName;
            _CallerRange = Source._CallerRange;
            _command = Source._command;
            _worksheet = Source._worksheet;
            _commandSetTypeDetails = Source._commandSetTypeDetails;
            _DelayedExtract = Source._DelayedExtract;
        }
        /// <summary>
        /// Identifies this query; table queries combine the table name with the sheet part of the
        /// caller address, sheet queries use only the sheet part, other queries use the full
        /// address. If the address cannot be read, the table name is used instead.
        /// </summary>
        public string Key
        {
            get
            {
                try
                {
                    // Any exception here, such as a null Caller or an address without "!", where
                    // IndexOf gives -1 and Substring throws, lands in the catch and yields
                    // TableName.
                    string x = Caller.Address(true, true, true);
                    if (TableName != null)
                    {
                        // The text before the first "!" of the external address is the workbook
                        // and sheet part, so two tables with the same name on different sheets get
                        // different keys.
                        return string.Format("{0}:{1}", TableName, x.Substring(0, x.IndexOf("!")));
                    }
                    else
                    {
                        // Sheet types key on the workbook and sheet part only, as sheet output
                        // takes over every row below the caller; list types use the full address,
                        // so several lists on one sheet get different keys.
                        if (_formulaType == FormulaBuilder.FormulaType.mdSheet || _formulaType == FormulaBuilder.FormulaType.mdSheetDL)
                        {
                            return string.Format("{0}", x.Substring(0, x.IndexOf("!")));
                        }
                        else
                        {
                            return string.Format("{0}", x);
                        }
                    }
                }
                catch (Exception)
                {
                    // May return null when the table name is null as well.
                    return TableName;
                }
            }
        }
        internal ListObject ListObject
        {
            get
            {
                // A null name gives null without touching the worksheet; any other name is passed
                // straight to ListObjects.Item.
                if (_tablename == null)
                    return null;

                return _worksheet.ListObjects.Item(_tablename);
            }
        }
        internal string TableName
        {
            get { return _tablename; }
            set { _tablename = value; }
        }
        internal Range Caller
        {
            get { return _CallerRange; }
            set { _CallerRange = value; }
        }
        internal galrarix.Query.Command.Item Command
        {
            get { return _command; }
            set { _command = value; }
        }
        /// <summary>
        /// Runs the query and writes its results. Every failure is either logged against the caller
        /// cell or swallowed, and Refreshing is always cleared in the finally block.
        /// </summary>
        internal void Refresh()
        {
            try
            {
                this.Refreshing = true;
                galrarix.Query.Data.Results DataResults = null;
                ListObject ListObject = null;

                // Gateway(true) is called again before each backend call rather than stored; a
                // null here ends the refresh before anything is written.
                if (StaticCore.Gateway(true) == null)
                    return;

                // With no caller cell or address there is nowhere to write, so the refresh ends
                // without a log entry.
                if (_CallerRange == null || _CallerRange._Address == null)
                {
                    return;
                }

                if (_formulaType == FormulaBuilder.FormulaType.mdTable || _formulaType == FormulaBuilder.FormulaType.mdTableDL)
                {
                    // Looks up the table by the stored name first; the checks below treat a null
                    // result as no table with that name.
                    ListObject ListObject2 = _worksheet.ListObjects.Item(_tablename);

                    // A table name may have been stored with spaces where Excel shows underscores,
                    // or the other way round, so both spellings are tried.
                    if (ListObject2 == null)
                        ListObject2 = _worksheet.ListObjects.Item(_tablename.Replace(' ', '_'));

                    if (ListObject2 == null)
                        ListObject2 = _worksheet.ListObjects.Item(_tablename.Replace('_', ' '));

                    // Row directly below the caller, where table output starts; a found table must
                    // overlap this row to count as this formula's table.
                    Range eRange = _CallerRange.Offset(1, null);

                    Range intersect = null;
                    if (ListObject2 != null)
                    {
                        intersect = StaticCore.Excel.Intersect(ListObject2.Range, eRange);
                    }
                    // A table with this name that does not cover the row below the caller belongs
                    // to some other formula, so writing here would overwrite it.
                    if ((ListObject2 != null) && (intersect == null))
                    {
                        Logging.AddLogMessage("Table List object is not unique. Change the second variable of the table formula. " + ListObject2.Name + " is not unique", "", new RangeRefObject(_CallerRange));
                        return;
                    }
                    // Stays null when no table with the name exists, which later makes a new table
                    // start at the row below the caller.
                    ListObject = ListObject2;
                }

                // The first validation works on _command itself, and a failure logs the command's
                // status against the caller cell.
                if (!StaticCore.Gateway(true).query.Validate(StaticCore.UserSessionID, ref _command, galrarix.Query.ValidLevel.All | galrarix.Query.ValidLevel.Product, galrarix.Query.ValidDetails.None))
                {
                    Logging.AddLogMessage(_command.status, new RangeRefObject(_CallerRange));
                    return;
                }

                if (_formulaType == FormulaBuilder.FormulaType.mdSheet || _formulaType == FormulaBuilder.FormulaType.mdSheetDL || _formulaType == FormulaBuilder.FormulaType.mdList || _formulaType == FormulaBuilder.FormulaType.mdListDL)
                {                
                    // Options may be absent on a fresh command, so they are created before the
                    // hint is appended.
                    if(_command.options == null)
                        _command.options = new galrarix.Query.Command.Options();

                    // Sheet and list output need the per-row formatting returned with the data;
                    // this appends the hint on every refresh of this command.
                    _command.options.hints += @"<InjectFormatting/>";
                }

                // Execute fills DataResults; on failure the status is logged and the sheet is left
                // unchanged.
                if (!StaticCore.Gateway(true).query.Execute(StaticCore.UserSessionID, _command, false, out DataResults))
                {
                    Logging.AddLogMessage(_command.status, new RangeRefObject(_CallerRange));
                    return;
                }

                // A second validation on a copy asks for code paths without changing the command
                // that was executed; the code paths then drive the column bindings.
                _commandSetTypeDetails = _command.Clone();
                // A failure here also stops before any worksheet output.
                if (!StaticCore.Gateway(true).query.Validate(StaticCore.UserSessionID, ref _commandSetTypeDetails, galrarix.Query.ValidLevel.All | galrarix.Query.ValidLevel.Product, galrarix.Query.ValidDetails.None))
                {
                    Logging.AddLogMessage(_command.status, new RangeRefObject(_CallerRange));
                    return;
                }

                // Bindings give each output column a result column index, display name, data type,
                // alignment and code path; a null list ends the refresh with no output and no log.
                System.Collections.Generic.List<ColumnBinding> ColumnBindings = PrepareData.ColumnBindings(ListObject, DataResults, _commandSetTypeDetails);

                if (ColumnBindings == null)
                    return;

                // This list is replaced by the out parameter of prepareDataForExcelTable.
                System.Collections.Generic.List<DatasetRowFormat> RowFormats = new System.Collections.Generic.List<DatasetRowFormat>();
                // Array holds the cell values, either as a 2-D array or as a single value;
                // RowFormats entries are later applied to data rows by position.
                object Array = PrepareData.prepareDataForExcelTable(DataResults, _command, ColumnBindings, out RowFormats);

                bool useTableTotal = true;
                // The hint lets a query suppress the Excel table's total row.
                if (_commandSetTypeDetails.options != null && _commandSetTypeDetails.options.Active() && _commandSetTypeDetails.options.hints != null && _commandSetTypeDetails.options.hints.Length > 0 && _commandSetTypeDetails.options.hints.Contains("<SupTotalRow>"))
                    useTableTotal = false;

                // An existing table is rebuilt over its own range, otherwise a new one starts one
                // row below the caller; both calls take the total-row choice.
                if (_formulaType == FormulaBuilder.FormulaType.mdTable || _formulaType == FormulaBuilder.FormulaType.mdTableDL)
                {
                    if (ListObject != null)
                    {
                        ListObject.Range.CreateListObjectTableAdjustOthers(_tablename, Array, ColumnBindings, useTableTotal);
                    }
                    else
                    {
                        _CallerRange.Offset(1, null).CreateListObjectTableAdjustOthers(_tablename, Array, ColumnBindings, useTableTotal);
                    }
                }
                if (_formulaType == FormulaBuilder.FormulaType.mdSheet || _formulaType == FormulaBuilder.FormulaType.mdSheetDL)
                {
                    object[,] vArray;
                    // A scalar result is put in a 1 by 1 array so RefreshList can always read the
                    // bounds with GetUpperBound.
                    if ((Array is object[,]))
                    {
                        vArray = ((object[,])Array);
                    }
                    else
                    {
                        vArray = new object[1, 1];
                        vArray[0, 0] = Array;
                    }
                    // Sheet mode passes true, which deletes the old rows below the caller and
                    // groups the new ones.
                    RefreshList(true, _command, RowFormats, DataResults, ColumnBindings, vArray);
                }

                // List output leaves rows outside its own block untouched, so it clears only the
                // block recorded at the last refresh.
                if (_formulaType == FormulaBuilder.FormulaType.mdList || _formulaType == FormulaBuilder.FormulaType.mdListDL )
                {
                    object[,] vArray;
                    if ((Array is object[,]))
                    {
                        vArray = ((object[,])Array);
                    }
                    else
                    {
                        vArray = new object[1, 1];
                        vArray[0, 0] = Array;
                    }


                    Range oldExistingAutofilterRange = null;
                    // The caller cell's validation serves only as storage for the list size.
                    Validation validation = _CallerRange.Validation;
                    string ErrorMSG = validation.ErrorMessage;
                    // The list size from the last refresh is stored in the caller cell's
                    // validation error message, as "Columns:n,Rows:m", so the old block can be
                    // cleared before the new one is written. Example: "Columns:4,Rows:11" clears
                    // 11 rows by 4 columns starting one row below the caller. Any parse failure
                    // skips the clearing.
                    if (ErrorMSG != null && ErrorMSG.StartsWith("Columns:"))
                    {
                        try
                        {
                            string[] rowsandcols = ErrorMSG.Split(',');
                            string existingcols = rowsandcols[0].Split(':')[1];
                            string existingrows = rowsandcols[1].Split(':')[1];
                            // Only the row count is checked; a stored "Columns:3,Rows:0" clears
                            // nothing.
                            if (Convert.ToInt32(existingrows) > 0)
                            {
                                // Resize gets the parsed text values, and the block starts at the
                                // header row one below the caller.
                                Range RangeToClear = _CallerRange.Offset(1, 0).Resize(existingrows, existingcols);
                                // An AutoFilter that overlapped the cleared block is reapplied
                                // after the new data is written.
                                if (StaticCore.Excel.Intersect(RangeToClear, RangeToClear.Parent.AutoFilterRange()) != null)
                                    oldExistingAutofilterRange = RangeToClear;

                                RangeToClear.Clear();
                            }
                        }
                        catch (Exception )
                        {

                        }
                    }

                    // List mode passes false, so no rows are deleted and no outline grouping is
                    // done.
                    RefreshList(false, _command, RowFormats, DataResults, ColumnBindings, vArray);

                    if (oldExistingAutofilterRange != null)
                    {
                        oldExistingAutofilterRange.AutoFilter();
                    }

                    // Example: 3 bindings and 10 data rows store "Columns:3,Rows:11" for the next
                    // refresh.
                    int headerRows = 1;
                    // The old validation is removed before the new input-only one is added, since
                    // a cell holds one validation; input-only does not limit what can be typed.
                    validation.Delete();
                    validation.Add(Validation.XlDVType.xlValidateInputOnly);
                    // The row count includes one header row, to match the block cleared on the
                    // next refresh.
                    validation.ErrorMessage = "Columns:" + ColumnBindings.Count.ToString() + ",Rows:" + (DataResults.row.items.Count + headerRows).ToString();
                }
                return;
            }

            catch
            {
                // Any exception, from Excel calls or from logging, ends the refresh silently, and
                // whatever was already written stays on the sheet.
                return;
            }
            finally
            {
                this.Refreshing = false;
            }
        }

        /// <summary>
        /// Writes headers one row below the caller and values from two rows below it. In sheet mode
        /// every used row below the caller is deleted first, and outline grouping is added
        /// afterwards.
        /// </summary>
        private void RefreshList(bool mdSheet, galrarix.Query.Command.Item command, System.Collections.Generic.List<DatasetRowFormat> RowFormats, galrarix.Query.Data.Results DataResults, System.Collections.Generic.List<ColumnBinding> ColumnBindings, object[,] _values)
        {
            // The clear range covers as many rows as the sheet's used range, which is enough to
            // reach every old row below the caller.
            Range eClearRange = this._CallerRange.Offset(1, null).Resize(_CallerRange.Parent.UsedRange.Rows.Count, null);

            // The non-short-circuit & evaluates both sides; only sheet mode deletes, and deleting
            // entire rows shifts the rows below up, so leftover rows from a larger old result are
            // removed.
            if (eClearRange != null & mdSheet)
            {
                //mdSheet
                eClearRange.EntireRow.Delete(Range.ExcelDeleteShiftDirection.xlShiftUp);
            }
            // Header range is one row tall and as wide as the value array. Example: a 10 by 4
            // array gives a 1 by 4 header one row below the caller and a 10 by 4 data range
            // starting two rows below it.
            Range eHeadRange = this._CallerRange.Offset(1, null).Resize(null, _values.GetUpperBound(1) + 1);

            // Row height is saved before the header is rewritten and restored afterwards, so text
            // formatting and bold do not change the header height.
            double rowheight = (double)eHeadRange.RowHeight;

            // Display names are collected in binding order and written to the header in one
            // assignment after the loops.
            System.Collections.Generic.List<string> oHeaders = new System.Collections.Generic.List<string>();
            Range eDataRange = this._CallerRange.Offset(2, null).Resize(_values.GetUpperBound(0) + 1, _values.GetUpperBound(1) + 1);

            for (int i = 0; i < ColumnBindings.Count; i++)
            {
                oHeaders.Add(ColumnBindings[i].DisplayName);

                // Header cell for binding i, at offset i from the caller's column.
                Range row2 = this._CallerRange.Offset(1, i);

                // Colour and alignment attributes come from the result column the binding points
                // at.
                galrarix.Query.Data.ColumnItem col = DataResults.column.items[ColumnBindings[i].DataColumnIndex];
                if (col.attr != null)
                {
                    //cBColor
                    string Fore = "";
                    // Fore and Back keep the values from the cBColor parse, so the cFColor branch
                    // and the white-font check below can see them.
                    string Back = "";
                    string val;
                    string attr;
                    // A column's cBColor attribute sets the header background from its first
                    // parsed colour; an invalid colour string is ignored.
                    if (col.attr.Contains("<cBColor:") && Library.Strings.FindBlock("<cBColor:", "/>", ref col.attr, out attr, out val))
                    {
                        // The parsed Fore value becomes the header background; an empty Fore
                        // leaves the background as it is.
                        galrarix.Query.Publish.Item.GetColours(val, false, out Fore, out Back);
                        if (Fore.Length > 0)
                        {
                            try
                            {
                                System.Drawing.SolidBrush s = new System.Drawing.SolidBrush(System.Drawing.ColorTranslator.FromHtml(Fore));
                                row2.BackColor = s.Color;
                            }
                            catch
                            {

                            }
                        }
                    }
                    //cFColor
                    if (col.attr.Contains("<cFColor:"))
                    {
                        // The cFColor value is parsed the same way and its Fore value is applied
                        // to the font; an empty or unparsable colour is dropped by the catch.
                        if (Library.Strings.FindBlock("<cFColor:", "/>", ref col.attr, out attr, out val))
                        {
                            galrarix.Query.Publish.Item.GetColours(val, false, out Fore, out Back);
                            try
                            {
                                System.Drawing.SolidBrush s = new System.Drawing.SolidBrush(System.Drawing.ColorTranslator.FromHtml(Fore));
                                row2.Font.Color = s.Color;
                            }
                            catch
                            {

                            }
                        }
                    }
                    else if (Back.Equals("#FFFFFF", StringComparison.OrdinalIgnoreCase))
                    {
                        // Reached only when there is no cFColor block and the cBColor parse gave
                        // "#FFFFFF" as Back, in any letter case.
                        row2.Font.Color = System.Drawing.Color.White;
                    }
                    //cAlign
                    if (col.attr.Contains("<cAlign:") && Library.Strings.FindBlock("<cAlign:", "/>", ref col.attr, out attr, out val))
                    {
                        // The alignment text is passed on as found, with no checking here.
                        row2.SetHorizontalAlignment(val);
                    }
                }
            }

            //write extract data as list
            for (int i = 0; i < ColumnBindings.Count; i++)
            {
                // Each header cell's validation message stores the column's code path; the
                // validation is rebuilt only after deleting an old one that holds another path.
                Validation v = eHeadRange.Cells(0, i).Validation;
                // Compares the stored message with the binding's code path; a different path
                // removes the old validation.
                if (ColumnBindings[i].CodePath != v.ErrorMessage)
                    v.Delete();

                v = eHeadRange.Cells(0, i).Validation;
                // Add is called on each pass, whether or not the old validation was deleted.
                v.Add(Validation.XlDVType.xlValidateInputOnly);
                v.ErrorMessage = ColumnBindings[i].CodePath;
            }

            // Recomputed with the same offset and width as the header range above.
            eHeadRange = this._CallerRange.Offset(1, null).Resize(null, _values.GetUpperBound(1) + 1);
            // Headers are formatted as text so a name that looks like a number or formula stays as
            // written.
            eHeadRange.NumberFormat = "@";

            // The names come from the bindings and the width from the value array, so each name
            // lands by position in the column of its binding.
            eHeadRange.Value = oHeaders.ToArray();
            eHeadRange.Font.Bold = true;

            try
            {
                // Restoring the height is best effort; a failure is ignored.
                eHeadRange.RowHeight = rowheight;
            }
            catch
            {

            }

            try
            {
                // An error inside SetColumnFormat stops it at the failing column and is ignored
                // here, so the later columns keep their old formats.
                SetColumnFormat(DataResults, ColumnBindings, _values);
            }
            catch
            {

            }

            // Column formats are set before values are written, so Excel reads the values into
            // cells that already have those formats.
            if (eDataRange != null)
                eDataRange.Value = _values;

            // Entry i of RowFormats is applied to the i-th data row, limited to as many columns as
            // there are bindings.
            for (int i = 0; i < RowFormats.Count; i++)
            {
                SetRowFormat(eDataRange.Offset(i, null).Resize(1, null), RowFormats[i], ColumnBindings.Count);
            }

            // A custom sheet property marks drill-through sheets, and only those get their columns
            // auto-fitted; a value Convert.ToBoolean cannot read throws into the catch of Refresh.
            object val2 = _CallerRange.Parent.GetCustomProperty("mdIsDrillthrough");
            if (val2 != null && Convert.ToBoolean(val2))
            {
                eHeadRange.EntireColumn.AutoFit();
            }

            //Hide
            int colCount = -1;
            // colCount counts only visible output items, so it gives each visible item's column
            // offset from the first header cell. Example: hidden, visible, visible gives offsets 0
            // and 1.
            for (int i = 0; i < command.output.items.Count; i++)
            {
                if (!command.output.items[i].hidden)
                {
                    colCount++;
                    try
                    {
                        // Obscured columns keep their data but are shown with zero width.
                        if (command.output.items[i].IsObscured())
                        {
                            try
                            {
                                // The width is first set to a tiny value, with any error ignored,
                                // before it is set to zero.
                                eHeadRange.Cells(0, 0).Offset(null, colCount).Width = 0.1;
                            }
                            catch
                            {

                            }
                            // A failure here goes to the surrounding catch, so one column's error
                            // does not stop the loop.
                            eHeadRange.Cells(0, 0).Offset(null, colCount).Width = 0.0;
                        }
                        else if (command.output.items[i].attributes.GetFormatWidth() > 0)
                        {
                            try
                            {
                                double v = command.output.items[i].attributes.GetFormatWidth();
                                // The stored format width is scaled by 0.125 to Excel width units;
                                // for example a width of 80 becomes 10.
                                eHeadRange.Cells(0, 0).Offset(null, colCount).Width = v * 0.125;
                            }
                            catch
                            {

                            }
                        }
                    }
                    catch
                    {

                    }
                }
            }

            // Grouping runs last, after all values and row formats are in place.
            if (mdSheet)
            {
                ApplyGroupExpandCollapse(DataResults, eDataRange);
            }
        }

        /// <summary>
        /// Builds outline groups from the category levels of the rows, working bottom up, then
        /// collapses the outline to each level named by a row's collapseUp value. Any error leaves
        /// the sheet ungrouped.
        /// </summary>
        private void ApplyGroupExpandCollapse(galrarix.Query.Data.Results DataResults, Range DataRange)
        {
            try
            {
                // LastRange gathers the rows of the group being built; ListOfRanges keeps every
                // finished group until all passes are done.
                Range LastRange = null;
                System.Collections.Generic.List<Range> ListOfRanges = new System.Collections.Generic.List<Range>();

                // Max throws on a result with no rows; the catch then skips grouping.
                int MaxLevels = DataResults.row.items.Select(o => o.GetCategoryLevelExpandCollapse()).Max();

                // One pass per level, from the deepest down to 1; rows deeper than several levels
                // fall into groups on several passes, and grouping them each time gives nested
                // outline levels.
                for (int i = MaxLevels; i > 0; i--)
                {
                    // Rows are walked bottom up so that rows are gathered before their heading
                    // above is reached. Example: levels 1,0,0,1,0 for rows 0 to 4 and one level
                    // give one group of row 4 and one of rows 1 and 2.
                    for (int ii = DataResults.row.items.Count - 1; ii >= 0; ii--)
                    {
                        int level = DataResults.row.items[ii].GetCategoryLevel();

                        // Rows deeper than the current level, or with no level, are gathered into
                        // the group under the next heading row above them; total rows are never
                        // grouped.
                        if (level > i || level == 0)
                        {
                            if (DataResults.row.items[ii].GetCategory(false) != galrarix.Query.Data.RowCategory.Total)
                            {
                                if (LastRange == null)
                                {
                                    // The first row of a group is a single data row picked by
                                    // offset; later rows are joined to it with Union.
                                    LastRange = DataRange.Offset(ii, null).Resize(1, null);
                                }
                                else
                                {
                                    LastRange = StaticCore.Excel.Union(LastRange, DataRange.Offset(ii, null).Resize(1, null));
                                }
                            }
                        }

                        // Reaching a heading at this level or above, or the first row, closes the
                        // current group.
                        if ((level <= i && level > 0) || (ii == 0))
                        {
                            // Reaching row 0 closes any open group, so nothing carries over into
                            // the next pass; the add above runs first, so a deep row at index 0 is
                            // still included.
                            if (LastRange != null)
                            {
                                ListOfRanges.Add(LastRange);
                                LastRange = null;
                            }
                        }

                    }
                }

                // All collected groups are applied at once, after every pass is done.
                ListOfRanges.ForEach(o => o.Rows.Group());

                System.Collections.Generic.List<int> CollapseLevels = new System.Collections.Generic.List<int>();
                // Each row's cat text is searched for a collapseUp= block ending in "|"; for
                // example "collapseUp=2|" adds level 2 once, however many rows carry it.
                for (int ii = DataResults.row.items.Count - 1; ii >= 0; ii--)
                {
                    int level = DataResults.row.items[ii].GetCategoryLevel();
                    string val = DataResults.row.items[ii].cat;

                    string attr;
                    string collapseUp;
                    if (Library.Strings.FindBlock(@"collapseUp=", "|", ref val, out attr, out collapseUp))
                    {
                        // A value that is not a number throws, which ends the method after the
                        // groups are already in place and before any collapse.
                        int levelcollapseup = Convert.ToInt32(collapseUp);
                        if (!CollapseLevels.Contains(levelcollapseup))
                            CollapseLevels.Add(levelcollapseup);
                    }
                }
                // The levels are applied from highest to lowest, so the lowest collapseUp level is
                // shown last and wins.
                CollapseLevels.Sort();
                CollapseLevels.Reverse();

                // Example: values 1, 3 and 2 are shown as levels 3, 2 and then 1.
                CollapseLevels.ForEach(o => DataRange.Parent.OutlineShowRowLevels(o));
            }
            catch
            {

            }
        }

        /// <summary>
        /// Colours a row by its category: Total rows beige and SubTotal rows by level; other
        /// categories are left unchanged.
        /// </summary>
        private static void SetTotalRowBackground(Range rowrange, galrarix.Query.Data.RowItem row)
        {
            switch (row.GetCategory(false))
            {
                case galrarix.Query.Data.RowCategory.Total:
                    rowrange.BackColor = System.Drawing.Color.Beige;
                    break;
                case galrarix.Query.Data.RowCategory.SubTotal:
                    {
                        // Level 1, and any level outside 2 to 6, keeps LightCyan.
                        var backcolour = System.Drawing.Color.LightCyan;

                        switch (row.GetCategoryLevel())
                        {
                            case 2:
                                backcolour = System.Drawing.Color.LightGoldenrodYellow;
                                break;
                            case 3:
                                backcolour = System.Drawing.Color.LightGreen;
                                break;
                            case 4:
                                backcolour = System.Drawing.Color.LightSalmon;
                                break;
                            case 5:
                                backcolour = System.Drawing.Color.LightSeaGreen;
                                break;
                            case 6:
                                backcolour = System.Drawing.Color.LightYellow;
                                break;
                        }

                        rowrange.BackColor = backcolour;
                    }
                    break;
            }
        }

        /// <summary>
        /// Sets each bound column's number format, judged by its data type and any number or date
        /// format returned by the backend. Errors are rethrown, and the caller ignores them.
        /// </summary>
        private void SetColumnFormat(galrarix.Query.Data.Results DataResults, System.Collections.Generic.List<ColumnBinding> ColumnBindings, object[,] _values)
        {
            for (int i = 0; i < ColumnBindings.Count; i++)
            {
                try
                {
                    // Each column's format range starts two rows below the caller and is as tall
                    // as the value array, so headers are never reformatted.
                    Range eCell = this._CallerRange.Offset(2, i).Resize(_values.GetUpperBound(0) + 1, null);
                    galrarix.Query.Data.ColumnItem column = DataResults.column.items[ColumnBindings[i].DataColumnIndex];

                    // Binding alignment applies to the whole data column before its number format
                    // is set.
                    if (!String.IsNullOrEmpty(ColumnBindings[i].alignment))
                    {
                        eCell.SetHorizontalAlignment(ColumnBindings[i].alignment);
                    }

                    // Data types with no case here get no number format from this method, only the
                    // alignment above.
                    switch (ColumnBindings[i].DataType)
                    {
                        case galrarix.Schema.Field.CalDataType.Boolean:
                        case galrarix.Schema.Field.CalDataType.String:
                            // A text-like column whose first value starts with "=" keeps General,
                            // so formulas are evaluated instead of shown as text.
                            if (_values[0, i] != null)
                            {
                                // Only the first value decides, and its choice applies to the
                                // whole column.
                                if (_values[0, i].ToString().StartsWith("="))
                                    eCell.NumberFormat = "General";
                                else
                                    eCell.NumberFormat = "@";
                            }
                            else
                                eCell.NumberFormat = "@";
                            break;
                        case galrarix.Schema.Field.CalDataType.Decimal:
                        case galrarix.Schema.Field.CalDataType.Integer:
                        case galrarix.Schema.Field.CalDataType.Currency:
                            {
                                // A number format from the API is used only when it is present and
                                // active; otherwise a fixed format by type is used below.
                                if (column.format != null && column.format.fNumber != null && column.format.fNumber.Active())
                                {
                                    //From the API
                                    string PositiveNumber2 = column.format.fNumber.GetFormatBuffer(false, false);

                                    // Currency and suffix text is swapped for placeholders and
                                    // then put back in quotes, so Excel treats them as literal
                                    // text rather than format codes.
                                    if (PositiveNumber2.Contains(column.format.fNumber.currency) && column.format.fNumber.currency != "")
                                        PositiveNumber2 = PositiveNumber2.Replace(column.format.fNumber.currency, "{currency}");
                                    // Example: currency "$" turns "$#,##0" into "\"$ \"#,##0",
                                    // with a space after the symbol; a suffix gets a space before
                                    // it in the same way.
                                    if (PositiveNumber2.Contains(column.format.fNumber.suffix) && column.format.fNumber.suffix != "")
                                        PositiveNumber2 = PositiveNumber2.Replace(column.format.fNumber.suffix, "{suffix}");

                                    PositiveNumber2 = PositiveNumber2.Replace("{currency}", "\"" + column.format.fNumber.currency + " \"");
                                    PositiveNumber2 = PositiveNumber2.Replace("{suffix}", "\" " + column.format.fNumber.suffix + "\"");

                                    // Replace removes every "; " in the string, not only the
                                    // trailing one.
                                    if (PositiveNumber2.EndsWith("; "))
                                        PositiveNumber2 = PositiveNumber2.Replace("; ", "");

                                    // PositiveNumber2 is kept as the positive section so it can be
                                    // reused when a negative section is built.
                                    string PositiveNumber = PositiveNumber2;

                                    // A format that already has a negative section only gets [Red]
                                    // added; otherwise a negative section is built from the
                                    // positive format, in brackets or after a minus sign.
                                    if (PositiveNumber.Contains(";") && !PositiveNumber.EndsWith(";"))
                                    {
                                        if (column.format.fNumber.showNegAsRed)
                                        {
                                            // Every semicolon gets [Red] after it, so each section
                                            // after the first turns red.
                                            PositiveNumber = PositiveNumber.Replace(";", ";[Red]");
                                        }
                                    }
                                    else
                                    {
                                        // Example: "#,##0" with brackets and no red becomes
                                        // "#,##0;(#,##0)", and with red and brackets
                                        // "#,##0;[Red](#,##0)".
                                        if (column.format.fNumber.showNegAsRed || column.format.fNumber.showNegBracket)
                                        {
                                            PositiveNumber += ";";
                                        }

                                        if (column.format.fNumber.showNegAsRed)
                                        {
                                            PositiveNumber += "[Red]";
                                        }
                                        if (column.format.fNumber.showNegBracket)
                                        {
                                            PositiveNumber += "(" + PositiveNumber2 + ")";
                                        }
                                        else
                                        {
                                            if (column.format.fNumber.showNegAsRed)
                                                PositiveNumber += @"-" + PositiveNumber2;
                                            else if (!column.format.fNumber.showZeros)
                                            {
                                                // Example: "#,##0" with neither red nor brackets and
                                                // hidden zeros becomes "#,##0;-#,##0" at this point,
                                                // before the zero section is added.
                                                if (!PositiveNumber.Trim().EndsWith(";"))
                                                    PositiveNumber += ";";

                                                PositiveNumber += @"-" + PositiveNumber2;
                                            }
                                        }
                                    }

                                    // When zeros are hidden, a zero section showing " - " and a
                                    // text section are added. Example: "#,##0" with red negatives
                                    // and hidden zeros becomes "#,##0;[Red]-#,##0;" - ";_-@_-".
                                    if (!column.format.fNumber.showZeros)
                                    {
                                        if (!PositiveNumber.Trim().EndsWith(";"))
                                            PositiveNumber += ";";

                                        PositiveNumber += "\" - \";_-@_-";
                                    }

                                    // The whole built string is set as one Excel format code.
                                    eCell.NumberFormat = PositiveNumber;
                                }
                                else
                                {
                                    switch (ColumnBindings[i].DataType)
                                    {
                                        case galrarix.Schema.Field.CalDataType.Integer:
                                            // Integers with no API format use General; Currency
                                            // has no case here and keeps the cell's current
                                            // format.
                                            eCell.NumberFormat = "General";
                                            break;
                                        case galrarix.Schema.Field.CalDataType.Decimal:
                                            // Decimal fallback is an accounting layout: two
                                            // decimals, negatives in brackets, zero as a dash and
                                            // text padded.
                                            eCell.NumberFormat = "_(* #,##0.00_);_(* (#,##0.00);_(* \"-\"??_);_(@_)";
                                            break;
                                    }
                                }
                            }
                            break;
                        case galrarix.Schema.Field.CalDataType.Percentage:
                            // "Percent" is passed as the format text.
                            eCell.NumberFormat = "Percent";
                            break;
                        case galrarix.Schema.Field.CalDataType.Time:
                        case galrarix.Schema.Field.CalDataType.DateTime:
                        case galrarix.Schema.Field.CalDataType.Date:
                        case galrarix.Schema.Field.CalDataType.TimeSec:
                        case galrarix.Schema.Field.CalDataType.DateTimeUtc:
                            {
                                //From the Backend call
                                if (column.format != null && column.format.fDate != null && column.format.fDate.Active())
                                {
                                    // The backend date format string is passed to Excel as given.
                                    eCell.NumberFormat = column.format.fDate.format;
                                }
                                else  //From the local call
                                {
                                    switch (ColumnBindings[i].DataType)
                                    {
                                        case galrarix.Schema.Field.CalDataType.Date:
                                            // Local fallbacks use 12-hour time with AM/PM, and
                                            // DateTimeUtc shares the DateTime format.
                                            eCell.NumberFormat = "yyyy/MM/dd";
                                            break;
                                        case galrarix.Schema.Field.CalDataType.DateTime:
                                        case galrarix.Schema.Field.CalDataType.DateTimeUtc:
                                            eCell.NumberFormat = "yyyy/MM/dd h:mm AM/PM";
                                            break;
                                        case galrarix.Schema.Field.CalDataType.Time:
                                            eCell.NumberFormat = "h:mm AM/PM";
                                            break;
                                        case galrarix.Schema.Field.CalDataType.TimeSec:
                                            eCell.NumberFormat = @"h:mm:ss AM/PM";
                                            break;
                                    }
                                }
                            }
                            break;
                    }
                }
                catch (Exception err)
                {
                    // Rethrowing ends the loop at this column, so later columns are not formatted.
                    throw err;
                }
            }
        }

        /// <summary>
        /// Applies the conditional formatting returned for one data row. Only rows of the If
        /// category are formatted. Column indexes are 1-based and inclusive, and the end index is
        /// cut down to the number of columns.
        /// </summary>
        private static void SetRowFormat(Range rowrange, DatasetRowFormat RowFormat, int MaxCols)
        {
            // Rows whose category is not Format are skipped whole.
            if (RowFormat.RowCategory == galrarix.Query.Data.RowCategory.Format)
            {
                foreach (galrarix.Query.Data.FormatItem rowFormat in RowFormat.FormatList.items)
                {
                    // Only the end index is clamped, and the clamp is written back to the format
                    // item. Example: colIndex 3, colIndex2 9 and MaxCols 5 format columns 3 to 5,
                    // at offsets 2 to 4 from the row start.
                    if (rowFormat.colIndex2 > MaxCols)
                        rowFormat.colIndex2 = MaxCols;

                    switch (rowFormat.category)
                    {
                        case galrarix.Query.Data.FormatItem.Category.None:
                            {
                                // For None items an empty foreColor does nothing.
                                if (rowFormat.foreColor.Length > 0)
                                {
                                    // For Font items the foreColor field holds the kind of change,
                                    // and value holds its setting.
                                    if (rowFormat.foreColor.Equals("colalign"))
                                    {
                                        for (int i = rowFormat.colIndex; i <= rowFormat.colIndex2; i++)
                                        {
                                            // Offset i - 1 turns the 1-based column into an offset
                                            // from the row's first cell.
                                            rowrange.Offset(null, i - 1).Resize(1, 1).SetHorizontalAlignment(rowFormat.value);
                                        }
                                    }
                                    else if (rowFormat.foreColor.Equals("fweight"))
                                    {
                                        for (int i = rowFormat.colIndex; i <= rowFormat.colIndex2; i++)
                                        {
                                            // Any value other than "bold", in any case, clears
                                            // bold.
                                            if (rowFormat.value.ToLower().Equals("bold"))
                                                rowrange.Offset(null, i - 1).Resize(1, 1).Font.Bold = true;
                                            else
                                                rowrange.Offset(null, i - 1).Resize(1, 1).Font.Bold = false;
                                        }
                                    }
                                    else if (rowFormat.foreColor.Equals("fstyle"))
                                    {
                                        for (int i = rowFormat.colIndex; i <= rowFormat.colIndex2; i++)
                                        {
                                            // Only italic and underline are turned on; other
                                            // values leave the font as it is, and nothing here
                                            // turns them off.
                                            if (rowFormat.value.ToLower().Equals("italic"))
                                                rowrange.Offset(null, i - 1).Resize(1, 1).Font.Italic = true;
                                            else if (rowFormat.value.ToLower().Equals("underline"))
                                                rowrange.Offset(null, i - 1).Resize(1, 1).Font.Underline = true;
                                        }
                                    }
                                    else if (rowFormat.foreColor.Equals("fsize"))
                                    {
                                        for (int i = rowFormat.colIndex; i <= rowFormat.colIndex2; i++)
                                        {
                                            Range r = rowrange.Offset(null, i - 1).Resize(1, 1);
                                            // Starts from the cell's current size, which is kept
                                            // when the value matches no rule.
                                            double point = r.Font.Size;

                                            // Named CSS-style sizes map to fixed point sizes; an
                                            // "Npt" value is used as written, and an unknown value
                                            // keeps the cell's current size.
                                            if (rowFormat.value.Equals("xx-small", StringComparison.OrdinalIgnoreCase))
                                                point = 5;
                                            else if (rowFormat.value.Equals("x-small", StringComparison.OrdinalIgnoreCase))
                                                point = 7;
                                            else if (rowFormat.value.Equals("small", StringComparison.OrdinalIgnoreCase))
                                                point = 8;
                                            else if (rowFormat.value.Equals("medium", StringComparison.OrdinalIgnoreCase))
                                                point = 9.5;
                                            else if (rowFormat.value.Equals("xxx-large", StringComparison.OrdinalIgnoreCase))
                                                point = 20;
                                            else if (rowFormat.value.Equals("xx-large", StringComparison.OrdinalIgnoreCase))
                                                point = 16;
                                            else if (rowFormat.value.Equals("x-large", StringComparison.OrdinalIgnoreCase))
                                                point = 14;
                                            else if (rowFormat.value.Equals("large", StringComparison.OrdinalIgnoreCase))
                                                point = 12;
                                            else if (rowFormat.value.Contains("pt"))
                                                point = Library.Data.ValFloat(rowFormat.value.Replace("pt", ""));

                                            // Example: "11pt" sets 11 and "medium" sets 9.5.
                                            r.Font.Size = point;
                                        }
                                    }
                                    else if (rowFormat.foreColor.Equals("lstyle"))
                                    {
                                        for (int i = rowFormat.colIndex; i <= rowFormat.colIndex2; i++)
                                        {
                                            Range r = rowrange.Offset(null, i - 1).Resize(1, 1);
                                            // Every line style uses thin weight; "line", "line1"
                                            // and "line_b1" all draw the same single bottom
                                            // border, and unknown values draw nothing.
                                            switch (rowFormat.value)
                                            {
                                                case "line":
                                                case "line1":
                                                    SetBorderStyles(r, Range.XLBordersIndex.xlEdgeBottom, Border.xlLineStyle.xlContinuous, Border.xlBorderWeight.xlThin);
                                                    break;
                                                case "line2":
                                                    SetBorderStyles(r, Range.XLBordersIndex.xlEdgeBottom, Border.xlLineStyle.xlDouble, Border.xlBorderWeight.xlThin);
                                                    break;
                                                case "line_t1":
                                                    SetBorderStyles(r, Range.XLBordersIndex.xlEdgeTop, Border.xlLineStyle.xlContinuous, Border.xlBorderWeight.xlThin);
                                                    break;
                                                case "line_t2":
                                                    SetBorderStyles(r, Range.XLBordersIndex.xlEdgeTop, Border.xlLineStyle.xlDouble, Border.xlBorderWeight.xlThin);
                                                    break;
                                                case "line_b1":
                                                    SetBorderStyles(r, Range.XLBordersIndex.xlEdgeBottom, Border.xlLineStyle.xlContinuous, Border.xlBorderWeight.xlThin);
                                                    break;
                                                case "line_b2":
                                                    SetBorderStyles(r, Range.XLBordersIndex.xlEdgeBottom, Border.xlLineStyle.xlDouble, Border.xlBorderWeight.xlThin);
                                                    break;
                                                case "line_tb1":
                                                    SetBorderStyles(r, Range.XLBordersIndex.xlEdgeBottom, Border.xlLineStyle.xlContinuous, Border.xlBorderWeight.xlThin);
                                                    SetBorderStyles(r, Range.XLBordersIndex.xlEdgeTop, Border.xlLineStyle.xlContinuous, Border.xlBorderWeight.xlThin);
                                                    break;
                                                case "line_tb2":
                                                    SetBorderStyles(r, Range.XLBordersIndex.xlEdgeBottom, Border.xlLineStyle.xlDouble, Border.xlBorderWeight.xlThin);
                                                    SetBorderStyles(r, Range.XLBordersIndex.xlEdgeTop, Border.xlLineStyle.xlDouble, Border.xlBorderWeight.xlThin);
                                                    break;
                                            }
                                        }
                                    }
                                }
                                break;
                            }
                        case galrarix.Query.Data.FormatItem.Category.Clear:
                            {
                                for (int i = rowFormat.colIndex; i <= rowFormat.colIndex2; i++)
                                {
                                    // Text colour is set to the background colour, so the value is
                                    // still in the cell but cannot be seen.
                                    rowrange.Offset(null, i - 1).Resize(1, 1).Font.Color = rowrange.Offset(null, i - 1).Resize(1, 1).BackColor;
                                }
                                break;
                            }
                        case galrarix.Query.Data.FormatItem.Category.BackColor:
                            {
                                // The backColor text goes through the same conversion helper as
                                // the ForeColor case, and the result is set as the cell
                                // background.
                                System.Drawing.Color fore = rowFormat.ConvertToDrawingColor(rowFormat.backColor, false);

                                for (int i = rowFormat.colIndex; i <= rowFormat.colIndex2; i++)
                                {
                                    rowrange.Offset(null, i - 1).Resize(1, 1).BackColor = fore;
                                }
                                break;
                            }
                        case galrarix.Query.Data.FormatItem.Category.ForeColor:
                            {
                                System.Drawing.Color fore = rowFormat.ConvertToDrawingColor(rowFormat.foreColor, false);

                                for (int i = rowFormat.colIndex; i <= rowFormat.colIndex2; i++)
                                {
                                    rowrange.Offset(null, i - 1).Resize(1, 1).Font.Color = fore;
                                }
                                break;
                            }
                        case galrarix.Query.Data.FormatItem.Category.ColumnText:
                            {
                                for (int i = rowFormat.colIndex; i <= rowFormat.colIndex2; i++)
                                {
                                    // The leading apostrophe makes Excel store the replacement
                                    // value as text.
                                    rowrange.Offset(null, i - 1).Resize(1, 1).Value = "'" + rowFormat.value;
                                }
                                break;
                            }
                        case galrarix.Query.Data.FormatItem.Category.RowVisible:
                            {
                                // Hides the row by setting its height to zero; the column indexes
                                // are not used.
                                rowrange.RowHeight = 0;
                                break;
                            }
                        case galrarix.Query.Data.FormatItem.Category.ColumnVisible:
                            {
                                for (int i = rowFormat.colIndex; i <= rowFormat.colIndex2; i++)
                                {
                                    // Zero width on the entire column hides that column for every
                                    // row, not just this one.
                                    rowrange.Offset(null, i - 1).Resize(1, 1).EntireColumn.Width = 0;
                                }
                                break;
                            }
                    }
                }
            }
        }

        /// <summary>
        /// Sets weight and then line style on one edge of the cell's borders.
        /// </summary>
        private static void SetBorderStyles(Range cell, Range.XLBordersIndex BorderIndex, Border.xlLineStyle LineStyle, Border.xlBorderWeight Weight)
        {
            Border b = cell.Borders(BorderIndex);
            b.Weight = Weight;
            b.LineStyle = LineStyle;
        }


        /// <summary>
        /// Pairs a data row's category with the format items sent for it; SetRowFormat reads both.
        /// </summary>
        internal class DatasetRowFormat
        {
            internal galrarix.Query.Data.RowCategory RowCategory { get; set; }
            internal galrarix.Query.Data.FormatList FormatList { get; set; }

        }
    }
}
