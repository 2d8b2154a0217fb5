/*
 * Keeps named values inside a workbook on a very hidden worksheet, one row per entry. Column A
 * holds the key as text, B the numeric type, C the lock flag, and D onward the value split into
 * text cells. Writers find the row for a key and type through getIndex, which blanks a matching
 * row or picks the row after the used area; they write with calculation switched to manual and
 * then restore it. Readers scan the key columns, then join data cells from D until the first empty
 * one. Binary data is stored as base64 chunks and decoded back into a stream. Type matching is a
 * bitwise test, so one request can match rows of several types.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Text;
using System.Runtime.CompilerServices;


namespace galrarix.XLAddin
{
    /// <summary>
    /// Dispose also disposes the wrapped Workbook, so dispose a Storage only when that workbook is
    /// no longer needed.
    /// </summary>
    public class Storage : IDisposable
    {
        private Workbook _workbook;

        /// <summary>
        /// The private constructor ties every instance to a workbook.
        /// </summary>
        private Storage() { }

        public Storage(Workbook workbook)
        {
            _workbook = workbook;
        }

        /// <summary>
        /// The largest number of characters written to one data cell. SetValue splits text at this
        /// size, and SetBinaryData sizes its byte sections so one encoded section fits a cell.
        /// </summary>
        public const int DEFAULT_CELL_SIZE = 8192;
        /// <summary>
        /// Column numbers are 1-based, matching the loops that read the value arrays from index 1;
        /// data starts at column 4, which is D.
        /// </summary>
        private const int COLUMN_KEY = 1;
        private const int COLUMN_TYPE = 2;
        private const int COLUMN_LOCKED = 3;
        private const int COLUMN_FIRSTDATA = 4;

        /// <summary>
        /// Writes the value to the target unlocked, whatever its lock flag was in the source;
        /// returns false when the source has no matching value.
        /// </summary>
        public static bool CopyBetweenWorkbookStorage(Storage StorageFrom, Storage StorageTo, string key, StorageType sType)
        {
            string outValue;
            if (StorageFrom.TryGetValue(key, sType, out outValue))
            {
                StorageTo.SetValue(key, outValue, false, sType);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns the existing storage sheet, or adds a very hidden one on the first write;
        /// readers never create it.
        /// </summary>
        private Worksheet CreateStorageWorksheet()
        {
            Worksheet wks;
            if (!_workbook.TryGetStorageWorksheet(out wks))
            {
                wks = _workbook.AddVeryHiddenWorkSheet();
            }
            return wks;
        }

        private object[,] StorageValues()
        {
            Worksheet wks;
            if (!_workbook.TryGetStorageWorksheet(out wks))
            {
                return null;
            }

            // The last used row and column are counted from the top-left corner, so array indexes
            // equal sheet row and column numbers. For example, a used range that starts at row 2
            // and has 5 rows gives r = 6.
            int r = wks.UsedRange.Row + wks.UsedRange.Rows.Count - 1;
            int c = wks.UsedRange.Column + wks.UsedRange.Columns.Count - 1;

            return wks.Range(0, 0).Resize(r, c).Value as object[,];
        }
        /// <summary>
        /// Reads rows 1 to rowIndex across every used column.
        /// </summary>
        private object[,] GetRowValues(int rowIndex)
        {
            Worksheet wks;
            if (!_workbook.TryGetStorageWorksheet(out wks))
            {
                return null;
            }
            int c = wks.UsedRange.Column + wks.UsedRange.Columns.Count - 1;
            return wks.Range(0, 0).Resize(rowIndex, c).Value as object[,];

        }

        private int GetMaxColumns(Worksheet wks)
        {
            return wks.UsedRange.Column + wks.UsedRange.Columns.Count - 1;
        }
        /// <summary>
        /// Reads only columns A to C (key, type, lock flag) for every row down to the last used
        /// one, so key scans do not load the data cells.
        /// </summary>
        private object[,] StorageKeys()
        {
            Worksheet wks;
            if (!_workbook.TryGetStorageWorksheet(out wks))
            {
                return null;
            }

            int r = wks.UsedRange.Row + wks.UsedRange.Rows.Count - 1;
            int c = 3; // we go to COLUMN_LOCKED only COLUMN_KEY COLUMN_TYPE COLUMN_LOCKED

            return wks.Range(0, 0).Resize(r, c).Value as object[,];

        }

        /// <summary>
        /// Returns the distinct non-empty keys whose type matches sType, sorted by the SortedList's
        /// default comparer; duplicate keys collapse into one entry.
        /// </summary>
        public List<string> GetStorageNames(StorageType sType)
        {
            SortedList<string, string> result = new SortedList<string, string>();
            object[,] allItems = StorageKeys();
            if (allItems != null)
            {
                int r = 0;

                r = allItems.GetLength(0);

                int cols = allItems.GetLength(1);

                for (int x = 1; x <= r; x++)
                {
                    if (allItems[x, COLUMN_KEY] != null && !string.IsNullOrEmpty(allItems[x, COLUMN_KEY].ToString()) && isStorageType(allItems[x, COLUMN_TYPE], sType))
                    {
                        result[allItems[x, COLUMN_KEY].ToString()] = allItems[x, COLUMN_KEY].ToString();
                    }
                }
            }

            return new List<string>(result.Values);
        }

        /// <summary>
        /// Unlike GetStorageNames, this keeps sheet order and duplicates and pairs each key with
        /// the type stored in its row, which may carry more bits than sType.
        /// </summary>
        public List<KeyValuePair<string, StorageType>> GetAllStorageNames(StorageType sType)
        {
            List<KeyValuePair<string, StorageType>> result = new List<KeyValuePair<string, StorageType>>();
            object[,] allItems = StorageKeys();
            if (allItems != null)
            {
                int r = 0;
                r = allItems.GetLength(0);

                int cols = allItems.GetLength(1);

                for (int x = 1; x <= r; x++)
                {
                    if (allItems[x, COLUMN_KEY] != null && !string.IsNullOrEmpty(allItems[x, COLUMN_KEY].ToString()) && isStorageType(allItems[x, COLUMN_TYPE], sType))
                    {
                        result.Add(new KeyValuePair<string, StorageType>(allItems[x, COLUMN_KEY].ToString(), ToStorageType(allItems[x, COLUMN_TYPE])));
                    }
                }
            }
            return result;
        }


        /// <summary>
        /// Splits value into parts of at most DEFAULT_CELL_SIZE characters and writes them as one
        /// row. For example, 20000 characters become parts of 8192, 8192 and 3616. An empty value
        /// gives no parts, so only the key, type and lock flag are written.
        /// </summary>
        public bool SetValue(string key, string value, bool lockValue, StorageType sType)
        {
            int chunkSize = DEFAULT_CELL_SIZE;

            StaticCore.NamedCommands.Clear();

            //String seems to default into a string of charachters
            List<object> values = new List<object>();
            int index = 0;
            while (index < value.Length)
            {
                chunkSize = DEFAULT_CELL_SIZE;
                if (value.Substring(index).StartsWith("="))
                {
                    chunkSize = DEFAULT_CELL_SIZE;
                }
                // When the remaining text is shorter than a chunk, it becomes the last part.
                if (index + chunkSize < value.Length)
                {
                    values.Add(value.Substring(index, chunkSize));
                }
                else
                {
                    values.Add(value.Substring(index));
                }
                index += chunkSize;
            }
            return SetStringArray(key, values.ToArray(), lockValue, sType);
        }

        /// <summary>
        /// Changes only the key in column A of the row matching oldname and sType. It fails when
        /// oldname has no row of that type or newName already has one; neither lookup creates or
        /// clears a row.
        /// </summary>
        public bool Rename(StorageType sType, string oldname, string newName, ref string errorMessage)
        {
            Worksheet wks;
            if (!_workbook.TryGetStorageWorksheet(out wks))
            {
                return false;
            }
            int r = getIndex(wks, oldname, sType, true, false);
            int n = getIndex(wks, newName, sType, true, false);
            if (r == -1)
            {
                errorMessage = string.Format("{0} does not exist.", oldname );
                return false;
            }
            if (n != -1)
            {
                errorMessage = string.Format("Unable to rename to {0}.  This name is already in exists.", newName );
                return false;
            }
            // getIndex returns the array row, which equals the sheet row, so the key cell is
            // column A at that row.
            string formula = string.Format("A{0}", r);

            wks.Range(formula).Value = newName;
            return true;
        }

        /// <summary>
        /// Writes one row: the key as text, then the type, the lock flag, and one data part per
        /// cell from D. For an existing key, getIndex first blanks the old row, so leftover parts
        /// from a longer earlier value cannot remain. Calculation is set to manual during the
        /// writes and then restored. A write error returns false.
        /// </summary>
        private bool SetStringArray(string key, object[] storageValueParts, bool lockValue, StorageType sType)
        {
            if (StaticCore.Excel.Version < 9.0)
            {
                return false;
            }

            Worksheet wks = CreateStorageWorksheet();

            if (wks == null)
            {
                return false;
            }
            StaticCore.NamedCommands.Clear();


            // Must run before the writes: it blanks an existing row for this key and type, or
            // returns the first row after the used area.
            int r = getIndex(wks, key, sType, true, true);
            ExcelWrapper.XLCalculation currentCalculationMode = StaticCore.Excel.Calculation;
            try
            {
                StaticCore.Excel.Calculation = ExcelWrapper.XLCalculation.xlCalculationManual;
                // The text format @ makes Excel keep the key and the data parts as text, so a part
                // that begins with = or looks like a number stays as entered.
                wks.Range(string.Format("A{0}", r)).NumberFormat = "@";
                wks.Range(string.Format("A{0}", r)).Value = key;
                wks.Range(string.Format("B{0}", r)).Value = sType; //on here as reference in readng as string
                wks.Range(string.Format("C{0}", r)).Value = lockValue;
                Range firstDataCell = wks.Range(string.Format("D{0}", r));
                // Parts go to D, E, F and onward, one cell per part.
                for (int x = 0; x < storageValueParts.GetLength(0); x++)
                {
                    firstDataCell.Offset(null, x).NumberFormat = "@";
                    firstDataCell.Offset(null, x).Value = storageValueParts[x];
                }
            }
            catch { return false; }
            finally
            {
                StaticCore.Excel.Calculation = currentCalculationMode;
            }
            return true;
        }

        /// <summary>
        /// Reads the stored type cell as an integer and tests it against stype bitwise, where any
        /// shared bit counts as a match. A stored 3 matches a requested 1 or 2, a stored 4 does not
        /// match 3, and a requested 0 matches nothing. A cell that does not parse as an integer
        /// never matches.
        /// </summary>
        private bool isStorageType(object checkType, StorageType stype)
        {
            int result;

            //!!!dirty storing dates in Excel!!!
            //How we store dates in Excel then show some of them formatted and then retrieve them is still a problem.
            object chkInt = checkType;
            // When the cell comes back as a date, the date is moved one day forward and its day of
            // the year is used as the integer.
            if (checkType is DateTime)
            {
                DateTime dtx = DateTime.Parse(checkType.ToString());
                dtx = dtx.AddDays(1);
                chkInt = dtx.DayOfYear;
            }

            if (int.TryParse(chkInt.ToString(), out result))
            {
                return ((result & (int)stype) != 0);
            }

            return false;
        }
        /// <summary>
        /// Uses the same conversion as isStorageType, but returns the stored value cast to
        /// StorageType, or NotDefined when it does not parse.
        /// </summary>
        private StorageType ToStorageType(object checkType)
        {
            int result;


            //!!!dirty storing dates in Excel!!!
            //How we store dates in Excel then show some of them formatted and then retrieve them is still a problem.
            object chkInt = checkType;
            if (checkType is DateTime)
            {
                DateTime dtx = DateTime.Parse(checkType.ToString());
                dtx = dtx.AddDays(1);
                chkInt = dtx.DayOfYear;
            }

            if (int.TryParse(chkInt.ToString(), out result))
            {
                return (StorageType)result;
            }

            return StorageType.NotDefined;
        }

        /// <summary>
        /// Returns the first row whose key equals key and whose type matches sType, or -1. With
        /// createIfNotFound, a missing key gives the row after the used area: 5 when rows 1 to 4
        /// are used, 1 when the sheet is empty. A found row is blanked from A to the last used
        /// column when clear is also true; without createIfNotFound, clear has no effect.
        /// </summary>
        private int getIndex(Worksheet wks, string key, StorageType sType, bool clear, bool createIfNotFound)
        {
            object[,] allItems = StorageValues();
            int result = -1;

            int rows = 0;
            //currently taking full range to read 'all items'
            if (allItems != null)
            {
                rows = allItems.GetLength(0);

                int cols = allItems.GetLength(1);
                //search through
                for (int x = 1; x <= rows; x++)
                {
                    object value = allItems[x, COLUMN_KEY];

                    if (value != null && value.ToString() == key)
                    {
                        if (isStorageType(allItems[x, COLUMN_TYPE], sType))
                        {
                            result = x;
                            break;
                        }
                    }
                }
            }
            if (createIfNotFound)
            {
                if (result == -1)
                {
                    result = rows + 1;
                }
                else
                {
                    if (clear)
                    {
                        int allcol = GetMaxColumns(wks);

                        // An array of null strings as wide as the used area overwrites every cell
                        // in the row, removing data parts left by a longer earlier value.
                        string[] arrClr = new string[allcol];
                        wks.Range(string.Format("A{0}", result)).Resize(null, allcol).Value = arrClr;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Writes the stream, from its current position to its end, as base64 text parts in D
        /// onward of the row for key and sType.
        /// </summary>
        public bool SetBinaryData(string key, Stream stream, bool lockValue, StorageType sType)
        {
            if (StaticCore.Excel.Version < 9.0)
            {
                return false;
            }

            Worksheet wks = CreateStorageWorksheet();
            StaticCore.NamedCommands.Clear();

            ExcelWrapper.XLCalculation currentCalculationMode = StaticCore.Excel.Calculation;
            try
            {
                StaticCore.Excel.Calculation = ExcelWrapper.XLCalculation.xlCalculationManual;

                int r = -1;
                r = getIndex(wks, key, sType, true, true);

                wks.Range(string.Format("A{0}", r)).NumberFormat = "@";
                wks.Range(string.Format("A{0}", r)).Value = key;
                wks.Range(string.Format("B{0}", r)).Value = sType; //on here as reference in readig as string
                wks.Range(string.Format("B{0}", r)).NumberFormat = "General";
                wks.Range(string.Format("C{0}", r)).Value = lockValue;
                Range firstDataCell = wks.Range(string.Format("D{0}", r));


                StringBuilder bld = new StringBuilder();
                int zx = 0;
                byte[] buffer = null;

                // 8192 times 0.75 is 6144, already a multiple of 8. Since 6144 is a multiple of 3,
                // each full section encodes to exactly 8192 base64 characters with no padding, so
                // every cell decodes on its own.
                int sectionSize = Convert.ToInt32(DEFAULT_CELL_SIZE * .75);
                sectionSize = sectionSize - (sectionSize % 8);

                while (stream.Position < stream.Length)
                {
                    if (stream.Position + sectionSize < stream.Length)
                    {
                        buffer = new byte[sectionSize];
                        stream.Read(buffer, 0, sectionSize);
                    }
                    else
                    {
                        buffer = new byte[stream.Length - stream.Position];
                        stream.Read(buffer, 0, (int)(stream.Length - stream.Position));
                    }
                    // The leading apostrophe makes Excel take the cell as text and is not part of
                    // the value read back, so TryGetBinaryData decodes the cell value directly.
                    bld.Append('\'');
                    bld.Append(Convert.ToBase64String(buffer));

                    firstDataCell.Offset(null, zx).Value = bld.ToString();
                    // The builder is emptied so each cell receives only its own section.
                    bld.Remove(0, bld.Length);
                    zx++;
                }
            }
            catch { return false; }
            finally
            {
                StaticCore.Excel.Calculation = currentCalculationMode;
            }
            return true;
        }

        /// <summary>
        /// Finds the first row matching key and sType, decodes each data cell from D up to the
        /// first empty one, and writes the bytes to stream in order. The result is true whenever
        /// the key columns could be read, even if no row matched and nothing was written; it is
        /// false when there is no storage sheet. A cell that is not valid base64 rethrows the
        /// decode exception.
        /// </summary>
        public bool TryGetBinaryData(string key, StorageType sType, Stream stream)
        {
            object[,] allItems = StorageKeys();
            string v = "";
            if (allItems != null)
            {
                int r = allItems.GetLength(0);
                Worksheet wks;
                if (!_workbook.TryGetStorageWorksheet(out wks))
                {
                    return false;
                }
                int maxColumns = GetMaxColumns(wks);
                for (int x = 1; x <= r; x++)
                {
                    if (allItems[x, COLUMN_KEY] != null && allItems[x, COLUMN_KEY].ToString() == key && isStorageType(allItems[x, COLUMN_TYPE], sType))
                    {
                        for (int y = 4; y <= maxColumns; y++)
                        {
                            // Range(0, 0) is the top-left cell, so offsets x - 1 and y - 1 reach
                            // sheet row x and column y.
                            v = (string)wks.Range(0, 0).Offset(x - 1, y - 1).Value;
                            if (v == null)
                            {
                                break;
                            }
                            try
                            {
                                byte[] data = Convert.FromBase64String(v);
                                stream.Write(data, 0, data.Length);
                            }
                            catch (Exception)
                            {
                                //unable to decode
                                throw;
                            }
                        }
                        break;
                    }
                }

                return true;
            }
            return false;
        }


        /// <summary>
        /// Synchronized locks the instance, so TryGetValue and Delete do not run at the same time
        /// on one Storage. Joins the data cells of the first matching row in column order until the
        /// first empty cell. A missing key gives false with an empty string; no storage or any
        /// exception gives false with null.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public bool TryGetValue(string key, StorageType sType, out string Result)
        {
            try
            {
                object[,] allItems = StorageKeys();


                StringBuilder sb = new StringBuilder();
                bool found = false;
                string v = "";
                Result = "";
                if (allItems != null)
                {
                    int r = allItems.GetLength(0);
                    Worksheet wks;
                    if (!_workbook.TryGetStorageWorksheet(out wks))
                    {
                        return false;
                    }
                    int maxColumns = GetMaxColumns(wks);
                    for (int x = 1; x <= r; x++)
                    {
                        if (allItems[x, COLUMN_KEY] != null && allItems[x, COLUMN_KEY].ToString() == key && isStorageType(allItems[x, COLUMN_TYPE], sType))
                        {
                            for (int y = 4; y <= maxColumns; y++)
                            {
                                v = (string)wks.Range(0, 0).Offset(x - 1, y - 1).Value;
                                if (v == null)
                                {
                                    break;
                                }
                                sb.Append(v);
                            }
                            // A matching row with no data cells still counts as found and yields
                            // an empty string.
                            found = true;
                            break;
                        }
                    }
                    Result = sb.ToString();
                    return found;
                }
            }
            catch { }
            Result = null;
            return false;
        }

        /// <summary>
        /// Removes every row whose key and type match, walking from the bottom so that deleting a
        /// row never moves rows still waiting to be checked. Any exception is swallowed.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        internal void Delete(string key, StorageType sType)
        {
            try
            {
                Worksheet wks;
                if (!_workbook.TryGetStorageWorksheet(out wks))
                {
                    return;
                }
                object[,] allItems = StorageKeys();
                if (allItems != null)
                {
                    int r = allItems.GetLength(0);

                    int cols = allItems.GetLength(1);

                    for (int x = r; x >= 1; x--)
                    {
                        if (allItems[x, COLUMN_KEY] != null && allItems[x, COLUMN_KEY].ToString() == key && isStorageType(allItems[x, COLUMN_TYPE], sType))
                        {
                            // Range(x - 1, 0) takes a 0-based row, so this deletes sheet row x.
                            wks.Range(x - 1, 0).EntireRow.Delete(Range.ExcelDeleteShiftDirection.xlShiftUp);  // we delete by row so we never need to shift
                        }
                    }
                }
            }
            catch { }
        }


        /// <summary>
        /// Disposes the wrapped workbook and drops the reference, so later calls on this Storage
        /// can no longer reach the workbook.
        /// </summary>
        public void Dispose()
        {
            _workbook.Dispose();

            //Invalidate
            _workbook = null;

        }
    }
}
