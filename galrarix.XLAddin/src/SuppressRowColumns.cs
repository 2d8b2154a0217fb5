/*
 * Hides the rows or columns of a worksheet block whose values are all empty or zero, and restores
 * them otherwise. Each SuppressRowColumns holds one block with its optional header and footer. Its
 * Refresh reads the block's values, sets each row height or column width, then sizes the header
 * and footer from how many lines were hidden. SuppressRowColumnsList keeps these rules keyed by
 * the block's address, guards changes with one lock, raises Changed on edits and refreshes the
 * rules of a given sheet. TableQueryResolve takes a table name, finds a stored button binding or a
 * table formula on the active sheet, and turns it into a validated query command.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using ExcelDna.Integration;



namespace galrarix.XLAddin
{
/// <summary>
/// One suppression rule: a data block, the header and footer that follow its visibility, and
/// whether it works on rows or on columns.
/// </summary>
class SuppressRowColumns
    {
        internal enum RowOrColumnEnum { Row, Column }


        /// <summary>
        /// Refresh reads its Value and changes lines counted from DataArea.Cells(0, 0), one line
        /// per row or column of that value.
        /// </summary>
        public Range DataArea { get; set; }
        /// <summary>
        /// Header and Footer may be null. When set, they are hidden only if every data line was
        /// hidden in the last Refresh; otherwise they are sized to DefaultHeightWidth.
        /// </summary>
        public Range Header { get; set; }
        public Range Footer { get; set; }
        /// <summary>
        /// This is the row height in row mode and the column width in column mode. It is given to
        /// every line that is not hidden, and to the header and footer when they are shown.
        /// </summary>
        public double DefaultHeightWidth { get; set; }
        /// <summary>
        /// When true, no line is hidden: every line, even an all-zero one, gets DefaultHeightWidth.
        /// </summary>
        public bool Disable { get; set; }

        public RowOrColumnEnum RowOrColumn {get;set;}

        /// <summary>
        /// Holds Key once computed. The property setters do not clear it; only Clone resets it.
        /// </summary>
        string _CachedKey;

        /// <summary>
        /// Copies every setting from Source into this object while keeping this object's identity.
        /// SuppressRowColumnsList.Add uses it to update an existing entry in place when a new rule
        /// has the same Key.
        /// </summary>
        public void Clone(SuppressRowColumns Source)
        {
            DataArea = Source.DataArea;
            Header = Source.Header;
            Footer = Source.Footer;
            DefaultHeightWidth = Source.DefaultHeightWidth;
            Disable = Source.Disable;
            RowOrColumn = Source.RowOrColumn;
            
            //reset the cache
            _CachedKey = null;
        }

        public override string ToString()
        {
            return Key;
        }

        /// <summary>
        /// Identity used for lookup and duplicate checks in SuppressRowColumnsList. It is the
        /// block's address from DataArea.Address(true, true, true), or the text "null" when the
        /// range has no address.
        /// </summary>
        public string Key { 
            get 
            {
                if(_CachedKey == null)
                {
                    // Every entry without an address shares the key "null", so Add treats all of
                    // them as one entry.
                    if(DataArea._Address == null)
                        _CachedKey = "null";
                    else
                        _CachedKey = DataArea.Address(true,true,true);
                }
                return _CachedKey; 
            }
        }

        /// <summary>
        /// Turns a worksheet function's reference argument into a Range on the caller's sheet. A
        /// missing argument, or anything that is not an ExcelReference, gives null. Only the
        /// reference's row and column bounds are used, not its own sheet.
        /// </summary>
        public static Range ConvertExcelReferenceToRange(Range CallerRange, object Reference)
        {
            if(Reference != ExcelDna.Integration.ExcelMissing.Value)
            {
                if(Reference is ExcelReference)
                {
                    ExcelReference Ref = Reference as ExcelReference;
                    // Bounds are inclusive: rows 4 to 6 and columns 2 to 2 give a 3 by 1 range
                    // starting at row 4, column 2.
                    object height = Ref.RowLast - Ref.RowFirst + 1;
                    object width = Ref.ColumnLast - Ref.ColumnFirst + 1;

                    return CallerRange.Parent.Range(Ref.RowFirst,Ref.ColumnFirst).Resize(height,width);
                }
            }
            return null;
        }


        /// <summary>
        /// Applies the rule to the sheet once. It needs DataArea set; Header and Footer are
        /// optional.
        /// </summary>
        internal void Refresh()
        {
            // A 1-based 1 by 1 array, so a single-cell value can be walked with the same index-1
            // loops as a multi-cell block.
            object[,] Area = (object[,])Array.CreateInstance(typeof(object), new int[] { 1, 1 }, new int[] { 1, 1 });

            // A multi-cell block gives a 2-D array that replaces the placeholder; any other value
            // is stored in the placeholder's one cell.
            if (DataArea.Value is object[,])
            {
                Area = DataArea.Value as object[,];
            }
            else
            {
                Area[1, 1] = DataArea.Value;
            }


            if (Area != null)
            {
                object[,] Values = Area;
                int Width = Values.GetLength(1);
                int Height = Values.GetLength(0);


                int hiddenCount = 0;
                double HideWidth = 0;

                // Row mode: each row of Values decides the height of the matching sheet row.
                if (RowOrColumn == RowOrColumnEnum.Row) //row
                {


                    for (int i = 1; i <= Height; i++)
                    {
                        bool IsZeroEmpty = true;

                        for (int j = 1; j <= Width; j++)
                        {
                            // A cell counts as content only if it converts to a nonzero double.
                            // Blanks, null, references and all strings, even "5", leave the row
                            // hidden, while true converts to 1 and keeps the row shown.
                            object cellVal = Values[i, j];

                            //if is not an error and it has actually got a non 0.0 value in it..(exclude blanks and references)..
                            if (cellVal != ExcelDna.Integration.ExcelEmpty.Value &&
                                    !(cellVal is ExcelReference) &&
                                    !(cellVal is string) &&
                                    cellVal != null &&
                                    cellVal is IComparable &&
                                    System.Convert.ToDouble(cellVal) != 0.0)
                            {
                                IsZeroEmpty = false;
                                break;
                            }
                        }
                        // hiddenCount goes up for each hidden row and down for each shown one, so
                        // it equals Height only when every row was hidden.
                        if (IsZeroEmpty && !Disable)
                        {
                            HideWidth = 0;
                            hiddenCount++;
                        }
                        else
                        {
                            HideWidth = DefaultHeightWidth;
                            hiddenCount--;
                        }

                        // The height is written only when it differs, so rows already at the right
                        // height are not touched.
                        if (DataArea.Cells(0, 0).Offset(i - 1, 0).EntireRow.RowHeight != HideWidth)
                            DataArea.Cells(0, 0).Offset(i - 1, 0).EntireRow.RowHeight = HideWidth;
                    }

                    //now restore the header and footer
                    HideWidth = DefaultHeightWidth;
                    // With Height 3, three hidden rows give a count of 3, which hides the header
                    // and footer. Two hidden rows and one shown give 2 - 1 = 1, so the header and
                    // footer get DefaultHeightWidth.
                    if(hiddenCount == Height)
                        HideWidth = 0;

                    foreach (Range r in new Range[] { Header, Footer })
                    {
                        if (r != null)
                        {
                            if (r.RowHeight != HideWidth) r.RowHeight = HideWidth;
                        }
                    }
                }
                else //column
                {
                    // Column mode mirrors row mode with the loops swapped: each column of Values
                    // sets the Width of one sheet column.
                    for (int j = 1; j <= Width; j++)
                    {
                        bool IsZeroEmpty = true;

                        for (int i = 1; i <= Height; i++)
                        {
                            object cellVal = Values[i, j];

                            //if is not an error and it has actually got a non 0.0 value in it..(exclude blanks and references)..
                            if (cellVal != ExcelDna.Integration.ExcelEmpty.Value &&
                                    !(cellVal is ExcelReference) &&
                                    !(cellVal is string) &&
                                    cellVal != null &&
                                    cellVal is IComparable &&
                                    System.Convert.ToDouble(cellVal) != 0.0)
                            {
                                IsZeroEmpty = false;
                                break;
                            }
                        }
                        if (IsZeroEmpty && !Disable)
                        {
                            // Hidden columns get a width of 0.001 rather than 0, and the header
                            // and footer use the same value when all columns are hidden.
                            HideWidth = 0.001;
                            hiddenCount++;
                        }
                        else
                        {
                            HideWidth = DefaultHeightWidth;
                            hiddenCount--;
                        }

                        if (DataArea.Cells(0, 0).Offset(0, j - 1).EntireColumn.Width != HideWidth)
                            DataArea.Cells(0, 0).Offset(0, j - 1).EntireColumn.Width = HideWidth;
                    }


                    //now restore the header and footer
                    HideWidth = DefaultHeightWidth;
                    // Same test as for rows: the count equals Width only when no column was shown,
                    // e.g. four columns all hidden give 4.
                    if(hiddenCount == Width)
                        HideWidth = 0.001;

                    foreach (Range r in new Range[] { Header, Footer })
                    {
                        if (r != null)
                        {
                            if (r.Width != HideWidth) r.Width = HideWidth;
                        }
                    }
                }

            }
        }


    }

    /// <summary>
    /// Ordered collection of rules, where Add keeps at most one rule per Key. Add, Remove, Clear
    /// and RefreshSuppressRows take myLock and raise Changed.
    /// </summary>
    class SuppressRowColumnsList : System.Collections.Generic.List<SuppressRowColumns>
    {
        public SuppressRowColumnsList()
            : base()
        {
        }

        /// <summary>
        /// Raised on the calling thread while the raising method still holds myLock.
        /// </summary>
        public event EventHandler Changed;
        protected virtual void OnChanged(EventArgs e)
        {
            if (Changed != null)
            {
                Changed(this, e);
            }
        }

        /// <summary>
        /// Shared by every locking method. C# locks are re-entrant on one thread, so
        /// RefreshSuppressRows can call Clear and Add while holding it.
        /// </summary>
        private object myLock = new object();



        /// <summary>
        /// Adds a rule. If a rule with the same Key already exists, it copies the new settings into
        /// that object instead, and the passed-in object stays out of the list. Changed is raised
        /// in both cases.
        /// </summary>
        public void Add(SuppressRowColumns SuppressRow)
        {
            lock (myLock)
            {
                try
                {
                    if (!this.Exists(o => o.Key == SuppressRow.Key))
                    {
                        base.Add(SuppressRow);
                    }
                    else
                    {
                        SuppressRowColumns ex = this.Find(o => o.Key == SuppressRow.Key);

                        if (ex != null)
                            ex.Clone(SuppressRow);
                    }


                    OnChanged(EventArgs.Empty);

                }
                catch (Exception ex) { throw ex; }
            }
        }

        /// <summary>
        /// Rebuilds the list with just the entries whose DataArea has an address. The Clear it
        /// calls is this class's own, so Changed is raised, but this method takes no lock of its
        /// own.
        /// </summary>
        private void PruneZombies()
        {
            List<SuppressRowColumns> pruned = new List<SuppressRowColumns>();

            foreach (SuppressRowColumns srcObj in this)
            {
                if(srcObj.DataArea._Address != null)
                {
                    pruned.Add(srcObj);
                }
            }

            this.Clear();
            this.AddRange(pruned);
        }

        /// <summary>
        /// Removes the first rule whose Key equals key. When none matches, nothing changes and no
        /// event fires.
        /// </summary>
        public void Remove(string key)
        {
            lock (myLock)
            {
                SuppressRowColumns skip = this.Find(o => o.Key == key);

                if (skip != null)
                {
                    base.Remove(skip);
                    OnChanged(EventArgs.Empty);
                }
            }
        }



        /// <summary>
        /// Hides List.Clear so that clearing also takes the lock and raises Changed. A call made
        /// through a List&lt;SuppressRowColumns&gt; reference still reaches the base method.
        /// </summary>
        public new void Clear()
        {
            lock (myLock)
            {
                base.Clear();
                OnChanged(EventArgs.Empty);
            }
        }

        /// <summary>
        /// Refreshes the rules on wks, then rebuilds the list from only the rules that sit on other
        /// sheets, so refreshed rules leave the list. With wks null, every rule is refreshed and
        /// the list ends empty.
        /// </summary>
        public void RefreshSuppressRows(Worksheet wks)
        {
            lock (myLock)
            {
                // With no rules there is nothing to do, and Changed is not raised.
                if (Count == 0)
                    return;

                try
                {

                    List<SuppressRowColumns> badlist = new List<SuppressRowColumns>();

                    foreach (SuppressRowColumns srcObj in this)
                    {
                        if (wks != null)
                        {
                            try
                            {
                                // A rule without an address is skipped and, since it is not in
                                // badlist, dropped when the list is rebuilt. A rule on another
                                // sheet, compared by GUID, is kept for later.
                                if (srcObj.DataArea._Address == null)
                                {
                                    continue;
                                }
                                else if (wks.GUID != srcObj.DataArea.Parent.GUID)
                                {
                                    //do when we get there
                                    badlist.Add(srcObj);
                                    continue;
                                }
                            }
                            catch
                            {
                                // If the address or sheet check throws, the rule is skipped and
                                // likewise dropped.
                                continue;
                            }
                        }

                        try
                        {
                            // An exception from Refresh leaves the method before the rebuild, so
                            // the list is then unchanged.
                            srcObj.Refresh();
                        }
                        catch (Exception ex) { throw ex; }
                    }

                    try
                    {
                        // Clear raises Changed once and each Add raises it once more; one further
                        // Changed follows when any rule was kept.
                        this.Clear();
                        foreach (SuppressRowColumns SuppressRow in badlist)
                            this.Add(SuppressRow);

                        if (badlist.Count > 0)
                            OnChanged(EventArgs.Empty);
                    }
                    catch (Exception ex) { throw ex; }
                }
                catch (Exception ex) { throw ex; }
            }
        }

        

    }

    /// <summary>
    /// Lets BinaryFormatter build only a List&lt;string&gt; from mscorlib when reading stored
    /// bindings. Any other type name, or a null name, ends the read with a SerializationException.
    /// </summary>
    class StringListBinder : System.Runtime.Serialization.SerializationBinder
    {
        public override Type BindToType(string assemblyName, string typeName)
        {
            if (assemblyName != null && typeName != null &&
                assemblyName.StartsWith("mscorlib") &&
                typeName.StartsWith("System.Collections.Generic.List`1[[System.String, mscorlib"))
                return typeof(List<string>);

            throw new System.Runtime.Serialization.SerializationException("Unexpected type in stored binding: " + typeName);
        }
    }

    class TableQueryResolve
    {
        /// <summary>
        /// Returns the first formula cell in the active sheet's used range whose formula starts
        /// with one of the headers and names tablename as a quoted argument after a comma. It
        /// returns null when no gateway is available, nothing matches or any step throws.
        /// </summary>
        public static Range GetTableFormulaCellFromTable(string tablename)
        {
            try
            {
                if (StaticCore.Gateway(true) == null)
                    return null;

                Worksheet wrksheet = new Worksheet(StaticCore.Excel.ActiveSheet);

				Range table = wrksheet.UsedRange.SpecialCells(Range.ExcelSpecialCells.xlCellTypeFormulas);

					string formula;

					// The headers are lower case because they are matched against the lowercased
					// formula, so =MDTable( also matches.
					string[] headers = { "=mdtable(", "=mdtabledl(","=mdvolatile(mdtable(" };

					System.Collections.IEnumerator e = table.GetEnumerator();
					while (e.MoveNext())
					{
						formula = (string)((new Range(e.Current)).Formula);

						for (int i = 0; i < headers.GetLength(0); i++)
						{
							if (formula.ToLower().StartsWith(headers[i]))
							{
								// The name test is case-sensitive and accepts spaces for
								// underscores: for "Sales_Q1", both ,"Sales_Q1" and ,"Sales Q1"
								// match.
								if (formula.Contains(",\"" + tablename + "\"") || formula.Contains(",\"" + tablename.Replace('_', ' ') + "\""))
								{
									return new Range(e.Current);
								}
							}
						}
					}
			}
			catch
			{
			}

			return null;
		}


		/// <summary>
		/// Opens the query editor for the first stored button binding whose table entry equals
		/// tableName, and does nothing when none does. Storage and deserialization errors are not
		/// caught here.
		/// </summary>
		public static void EditTableQuery (string tableName, Worksheet wks)
		{
			Storage storage = wks.Parent.Storage;

			List<string> keys = storage.GetStorageNames(StorageType.ButtonClickBindings);
	                
			foreach (string guid in keys)
			{
				using (System.IO.MemoryStream stream = new System.IO.MemoryStream())
				{
					System.Runtime.Serialization.Formatters.Binary.BinaryFormatter formatter = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
					formatter.Binder = new StringListBinder();
												// Construct the object from the stream
					if (storage.TryGetBinaryData(guid, StorageType.ButtonClickBindings, stream) && stream.Length > 0)
					{
						stream.Position = 0;
						// Each binding is a string list: index 1 holds the table name and index 2
						// the query name passed to NamedQuery.
						List<string> ary = (List<string>)formatter.Deserialize(stream);
	                                
						if (ary[1] == tableName)
						{
							NamedQuery qbl = new NamedQuery(wks.Parent, ary[2]);
							qbl.EditQueryCommand();
							return;

						}
					}

				}
			}
		}

        /// <summary>
        /// Builds the query command behind a table, first from a stored button binding, else from a
        /// matching table formula on the active sheet. It evaluates that formula, resolves
        /// references in the filter values, and returns the command only if the gateway validates
        /// it. fromFormula is set to false for a binding and true for a formula, and left as passed
        /// when neither is found; any exception gives null.
        /// </summary>
        public static galrarix.Query.Command.Item GetCommandFromTable(string tablename, ref bool fromFormula)
        {
            try
            {
                Worksheet wrksheet = new Worksheet(StaticCore.Excel.ActiveSheet);

                Storage storage = wrksheet.Parent.Storage;

                galrarix.Query.Command.Item rsp = null;

                string formula = "";
                string[] headers = { "=mdtable(", "=mdtabledl(","=mdvolatile(mdtable(" };
                // Kept index-aligned with headers: a header matched at index i is replaced with
                // the entry at index i, so both arrays must keep the same order and length.
                string[] tablequeryheaders = {"=mdParseFormula(true,\"" + FormulaBuilder.FormulaType.mdTable.GetHashCode().ToString() + "\",","=mdParseFormula(true,\"" + FormulaBuilder.FormulaType.mdTableDL.GetHashCode().ToString() + "\",", "=mdvolatile(mdParseFormula(true,\"" + FormulaBuilder.FormulaType.mdTable.GetHashCode().ToString() + "\"," };


                List<string> clickBindingKeys = storage.GetStorageNames(StorageType.ButtonClickBindings);
                formula = "";
                string tableQueryFormula = "";


                foreach (string guid in clickBindingKeys)
                {
                    using (System.IO.MemoryStream stream = new System.IO.MemoryStream())
                    {
                        System.Runtime.Serialization.Formatters.Binary.BinaryFormatter formatter = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
                        formatter.Binder = new StringListBinder();
                        // Construct the object from the stream
                        if (storage.TryGetBinaryData(guid, StorageType.ButtonClickBindings, stream) && stream.Length > 0)
                        {
                            stream.Position = 0;
                            List<string> queryBinding = (List<string>)formatter.Deserialize(stream);
                            if (queryBinding[1] == tablename)
                            {
								// Starts a parse call with the mdTable type code, the query name
								// (index 2) and the table name (index 1), then appends each
								// further binding entry as an argument.
								tableQueryFormula = "=mdParseFormula(true,\"" + FormulaBuilder.FormulaType.mdTable.GetHashCode().ToString() + "\",\"" + queryBinding[2] + "\",\"" + queryBinding[1] + "\"";
								for (int j = 3; j < queryBinding.Count; j++)
								{
									if (j < queryBinding.Count)
										tableQueryFormula += ",";

									// Entries beginning with "=" go in as expressions without the
									// "=". Other entries are quoted after their first character is
									// removed, so "=A1" adds ,A1 and "xabc" adds ,"abc".
									if (queryBinding[j].StartsWith("="))
									{
										tableQueryFormula += queryBinding[j].Substring(1);
									}
									else
									{
										tableQueryFormula += "\"" + queryBinding[j].Substring(1) + "\"";
									}
								}
								tableQueryFormula += ")";
                                fromFormula = false;

                                // The first matching binding wins.
                                break;
                            }
                        }
                    }
                }

                bool checkedWorkbookExists = false;

                // No binding matched, so the active sheet's formulas are scanned with the same
                // header and name tests as in GetTableFormulaCellFromTable.
                if(tableQueryFormula == "")
                {
					Range table = wrksheet.UsedRange.SpecialCells(Range.ExcelSpecialCells.xlCellTypeFormulas);

					System.Collections.IEnumerator e = table.GetEnumerator();
					while (e.MoveNext())
					{
						formula = (string)((new Range(e.Current)).Formula);

						for (int i = 0; i < headers.GetLength(0); i++)
						{
                            string headerFormula = headers[i];
                            string tableQueryHeaderFormula = tablequeryheaders[i];

							if (formula.ToLower().StartsWith(headerFormula))
							{
								if (formula.Contains(",\"" + tablename + "\"") || formula.Contains(",\"" + tablename.Replace('_', ' ') + "\""))
								{
                                    // The gateway is checked once, on the first match, and a
                                    // missing gateway returns null.
                                    if (!checkedWorkbookExists)
                                    {
                                        if (StaticCore.Gateway(true) == null)
                                            return null;

                                        checkedWorkbookExists = true;
                                    }
                                    fromFormula = true;
                                    // Swaps the header and keeps the argument list:
                                    // =mdTable("q","Sales") becomes =mdParseFormula(true,"<mdTable
                                    // code>","q","Sales").
                                    tableQueryFormula = tableQueryHeaderFormula + formula.Substring(headerFormula.Length);
                                    break;
                                }
                            }
                        }

                        if(tableQueryFormula != "")
                            break;


                    }
                }

                if (tableQueryFormula != "")
                {

					// An Excel error from evaluating the rebuilt formula ends with null; otherwise
					// the command is read from QueryDialogueStatic.Command right after.
					if(wrksheet.Evaluate(tableQueryFormula) is ExcelError)
						return null;

					rsp = QueryDialogueStatic.Command;


					// Each filter value is passed through ExcelReferenceResolver.ResolveReference
					// against the active sheet before validation.
					foreach (galrarix.Query.Command.FilterItem filteritem in rsp.filter.items)
						foreach (galrarix.Query.Command.FilterValue filtervalue in filteritem.items)
							filtervalue.value = ExcelReferenceResolver.ResolveReference(wrksheet, filtervalue.value);


					// Validation takes rsp by ref and may replace it. When validation fails,
					// rsp.status is logged and null is returned.
					if (StaticCore.Gateway(true).query.Validate(StaticCore.UserSessionID, ref rsp, galrarix.Query.ValidLevel.Product, galrarix.Query.ValidDetails.None) == true)
                        return rsp;

                    Logging.AddLogMessage(rsp.status, new NullQueryRefObject());

                }
            }
            catch
            {
            }

            return null;
        }
    }
}
