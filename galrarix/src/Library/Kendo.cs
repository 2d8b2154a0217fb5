/*
 * Collects metadata about Excel sheets (charts, named ranges, data validation rules, and tables
 * with their columns) and turns it into JSON and script text by string concatenation, passing
 * string values through Strings.JSONEncode. The named range list is shared. A table list is built
 * around it, and while FormulaAdjustNamedRanges rewrites Excel structured references such as
 * Sales[Qty] or Sales[[#Totals],[Qty]] into plain names, the matching table item adds the header,
 * data or total range to that list. The named range list's ToJson later emits one defineName call
 * per entry. Sort the table list before rewriting formulas so longer codes are tried first. Run
 * PushDownUpProcess once per sheet to record the tables lying below each table. The data
 * validation list drops items whose field hash matches one already added.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using Microsoft.SqlServer.Server;

using galrarix.Library;

using galrarix.XLAddin.Types;

namespace galrarix.Library
{
    #region Charts

    /// <summary>
    /// Holds chart descriptions and writes them as a charts property fragment. Nothing is
    /// deduplicated, so adding the same item twice emits it twice.
    /// </summary>
    public class ExcelKendoUiChartList
    {
        /// <summary>
        /// Public so callers can fill or inspect it directly; Add and Remove only wrap List
        /// operations. Output order is insertion order.
        /// </summary>
        public List<ExcelKendoUiChartItem> items = new List<ExcelKendoUiChartItem>();

        public ExcelKendoUiChartList() { }

        /// <summary>
        /// Builds a fragment that starts with a comma, so it can be appended after an existing
        /// property inside an object literal rather than standing alone as JSON.
        /// </summary>
        public string ToJson()
        {
            // An empty list yields an empty string, so the caller's object gets no charts property
            // at all.
            if (items.Count == 0) return "";

            var dataConnections = new StringBuilder(5000);

            // Property names are unquoted, so the text is a script object literal rather than
            // strict JSON.
            dataConnections.Append(",charts:["+"\n");
            foreach (var dataConn in items)
            {
                // IndexOf finds the first equal element, so the separator goes before every item
                // except the first, as long as each item instance appears once.
                if (items.IndexOf(dataConn) > 0) dataConnections.Append(",\n");
                dataConnections.Append("  ");
                dataConnections.Append("{");
                // String fields are wrapped in double quotes after Strings.JSONEncode; the numeric
                // fields that follow are written bare with ToString.
                dataConnections.Append("code:\"" + Strings.JSONEncode(dataConn.code) + "\"");
                dataConnections.Append(",name:\"" + Strings.JSONEncode(dataConn.name) + "\"");
                dataConnections.Append(",sheet:\"" + Strings.JSONEncode(dataConn.sheet) + "\"");
                dataConnections.Append(",row:" + dataConn.row.ToString());
                dataConnections.Append(",col:" + dataConn.row.ToString());
                // Each series contributes an object keyed by its cellRange. Series are separated
                // the same way as charts, using the series' position in the list.
                dataConnections.Append(",series:[");
                foreach (var series in dataConn.series)
                {
                    if (dataConn.series.IndexOf(series) > 0) dataConnections.Append(",\n");
                    dataConnections.Append("{ cellRange:\"" + Strings.JSONEncode(series.cellRange) + "\"");
                }
                dataConnections.Append("]");
                dataConnections.Append("}");
            }
            // Closes the charts array. The trailing newlines keep the fragment on its own lines
            // when concatenated with other script text.
            dataConnections.Append("]\n");
            if (dataConnections.Length == 0) return "";

            dataConnections.Append("\n");

            return dataConnections.ToString();
        }

        public void Add(ExcelKendoUiChartItem xitem)
        {
            items.Add(xitem);
        }

        public void Remove(ExcelKendoUiChartItem xitem)
        {
            items.Remove(xitem);
        }
    }

    #endregion


    /// <summary>
    /// One named range: a groomed name plus the sheet-qualified reference it points to. It sorts by
    /// code, so lists of these can be ordered alphabetically.
    /// </summary>
    public class ExcelKendoUiNamedRangeItem : IComparable<ExcelKendoUiNamedRangeItem>
    {
        public string code;
        public string cellRange;
        public bool isTableDataArea;

        public ExcelKendoUiNamedRangeItem() { }

        /// <summary>
        /// isTableDataArea defaults to false. None of the callers in this document set it to true.
        /// </summary>
        public ExcelKendoUiNamedRangeItem(string code,string cellRange,bool isTableDataArea = false)
        {
            // An empty or null code leaves every field unset (code and cellRange null), and the
            // range is not processed at all.
            if (string.IsNullOrEmpty(code)) return;
            // The raw code is normalised through ExcelGroomNamedRange. Lookups and duplicate
            // checks in the list compare this groomed form.
            this.code = galrarix.Library.Strings.ExcelGroomNamedRange(code,true);

            //Named ranges pointing to external workbooks need to have single qoutes around them.
            bool doIsSuspectSpaceOrWordBreakCharFound = false;
            // Scans for a space or any character whose code is above 'z'. Either one suggests a
            // sheet or workbook name that Excel would require to be quoted.
            for (int i = 0; i < cellRange.Length; i++)
            {
                if ((cellRange[i] == ' ') || (cellRange[i] > 122)) //z=122
                {
                    doIsSuspectSpaceOrWordBreakCharFound = true;
                    break;
                }
            }
            // Quotes only references that contain a sheet separator and are not already quoted.
            // For example, My Sheet!A1 should become 'My Sheet'!A1 when ReplaceFirst swaps the
            // first '!' for "'!".
            if (doIsSuspectSpaceOrWordBreakCharFound
                && cellRange.Contains("!")
                && !cellRange.StartsWith("'")
                ) cellRange = "'" + galrarix.Library.Strings.ReplaceFirst(cellRange, "!", "'!");
            this.cellRange = cellRange;
            this.isTableDataArea = isTableDataArea;
        }

        /// <summary>
        /// Orders by code using culture-sensitive string comparison. A null code on this side is
        /// compared as an empty string.
        /// </summary>
        public int CompareTo(ExcelKendoUiNamedRangeItem other)
        {
            if (code == null) return ("").CompareTo(other.code);
            return code.CompareTo(other.code);
        }
    }

    /// <summary>
    /// Collection of named ranges shared with the table list. Entries are unique by code, ignoring
    /// case.
    /// </summary>
    public class ExcelKendoUiNamedRangeList
    {
        /// <summary>
        /// Holds the entries in insertion order. ToJson emits them in that order, and Add appends
        /// to the end.
        /// </summary>
        public List<ExcelKendoUiNamedRangeItem> items = new List<ExcelKendoUiNamedRangeItem>();

        public ExcelKendoUiNamedRangeList() { }

        /// <summary>
        /// Emits JavaScript statements rather than JSON: one _sd.defineName call per range, inside
        /// a try/catch so an error thrown by any definition is swallowed. That error also skips
        /// every definition after it.
        /// </summary>
        public string ToJson()
        {
            if (items.Count == 0) return "";

            var namedRanges = new StringBuilder(10000);

            foreach (var namedRange in items)
            {
                // Example: code Sales_Qty with range Sheet1!$B$4:$B$9 becomes the line
                // _sd.defineName("Sales_Qty","Sheet1!$B$4:$B$9"); with both values passed through
                // JSONEncode.
                namedRanges.Append("  _sd.defineName(\"" + Strings.JSONEncode(namedRange.code) + "\",\"" + Strings.JSONEncode(namedRange.cellRange) + "\");\n");
            }
            if (namedRanges.Length == 0) return "";

            return "/*Named Ranges*/"
                    + "\ntry {\n"
                    + namedRanges + "\n} catch(err) {}\n"
                    ;
        }

        /// <summary>
        /// Ignores an item whose code matches an existing one ignoring case. The first definition
        /// wins, so repeated calls from NamedRangeCreateIfRequired cannot overwrite a range.
        /// </summary>
        public void Add(ExcelKendoUiNamedRangeItem xitem)
        {
            for (int i = 0; i < items.Count; i++)
            {
                if (items[i].code.Equals(xitem.code,StringComparison.OrdinalIgnoreCase)) return;
            }
            items.Add(xitem);
        }

        public void Remove(ExcelKendoUiNamedRangeItem xitem)
        {
            items.Remove(xitem);
        }

        /// <summary>
        /// Linear, case-insensitive search by code. It returns false on an empty list.
        /// </summary>
        public bool FindExists(string code)
        {
            foreach (ExcelKendoUiNamedRangeItem item in items)
            {
                if (item.code.Equals(code, StringComparison.OrdinalIgnoreCase)) return true;
            }
            return false;
        }

        /// <summary>
        /// Same matching rule as FindExists, but returns the first matching entry, or null when
        /// none matches.
        /// </summary>
        public ExcelKendoUiNamedRangeItem Find(string code)
        {
            foreach (ExcelKendoUiNamedRangeItem item in items)
            {
                if (item.code.Equals(code, StringComparison.OrdinalIgnoreCase)) return item;
            }
            return null;
        }
    }

    /// <summary>
    /// One data validation rule covering the inclusive rectangle from rowStart/colStart to
    /// rowEnd/colEnd. The string fields default to empty strings so the Length checks in ToJson can
    /// run without null tests.
    /// </summary>
    public class ExcelKendoUiDataValidationItem
    {
        public int rowStart;
        public int colStart;
        public int rowEnd;
        public int colEnd;
        public string dataType = "";
        public string comparerType = "";
        public string type = "";
        public string from = "";
        public string to = "";
        public bool allowNulls;
        public string messageTemplate = "";
        public bool showButton = false;
        public string titleTemplate = "";
        /// <summary>
        /// Filled by HashSet when the item is added to a list. It is not refreshed if fields change
        /// afterwards.
        /// </summary>
        public string hash = "";
        /// <summary>
        /// Not part of the hash and not written by ToJson.
        /// </summary>
        public string varName = "";

        public ExcelKendoUiDataValidationItem()
        {

        }

        /// <summary>
        /// Maps an Excel validation type to the data type written out. For example, whole and
        /// decimal both become number. A type outside the listed ones keeps an empty dataType.
        /// </summary>
        public ExcelKendoUiDataValidationItem(int rowStart, int colStart, int rowEnd, int colEnd, string type)
        {
            this.rowStart = rowStart;
            this.colStart = colStart;
            this.rowEnd = rowEnd;
            this.colEnd = colEnd;
            this.type = type;
            // between is the default comparer. Only list and custom clear it, because those rules
            // take no comparison operator.
            this.comparerType = "between";
            // Comparisons are exact and case-sensitive, so "List" falls through with no dataType.
            if (type.Equals("list"))
            {
                this.dataType = "list";
                this.comparerType = "";
            }
            else if (type.Equals("custom"))
            {
                this.dataType = "custom";
                this.comparerType = "";
            }
            else if (type.Equals("text"))
            {
                this.dataType = "text";
            }
            else if (type.Equals("whole"))
            {
                this.dataType = "number";
            }
            else if (type.Equals("decimal"))
            {
                this.dataType = "number";
            }
            else if (type.Equals("date"))
            {
                this.dataType = "date";
            }
            else if (type.Equals("time"))
            {
                this.dataType = "time";
            }
            //list, custom, text, whole, decimal, date, time
        }

        /// <summary>
        /// Stores the current field signature. The list's Add calls this before comparing, so two
        /// items with identical settings and ranges count as duplicates.
        /// </summary>
        public void HashSet()
        {
            this.hash = HashGet();
        }
        /// <summary>
        /// Joins the range bounds and every rule setting with a "/t" separator. varName and hash
        /// itself are left out, so they do not affect duplicate detection.
        /// </summary>
        public string HashGet()
        {
            // The bounds appear in the order rowStart, rowEnd, colStart, colEnd. For example, rows
            // 2 to 5 and columns 1 to 1 begin "2/t5/t1/t1/t".
            return rowStart.ToString() + "/t" + rowEnd.ToString() + "/t" + colStart.ToString() + "/t" + colEnd.ToString()
                + "/t" + this.dataType
                + "/t" + this.comparerType
                + "/t" + this.type
                + "/t" + this.from
                + "/t" + this.to
                + "/t" + this.messageTemplate
                + "/t" + this.titleTemplate
                + "/t" + allowNulls.ToString()
                + "/t" + showButton.ToString()
                + "/t"
            ;
        }

        /// <summary>
        /// Writes a validation property fragment with a leading comma, to be appended inside an
        /// enclosing object. Template texts are not inlined; they are replaced by whatever
        /// messageCommon.FindVarName returns for them.
        /// </summary>
        public string ToJson(ExcelKendoUiCommonMessageList messageCommon)
        {
            string result;
            var sw = new StringBuilder(1000);
            // Optional keys (type, comparerType, from, to) are emitted only when non-empty, so the
            // receiving spreadsheet falls back to its own defaults for them.
            sw.Append(",validation:{ ");
            sw.Append("dataType:\"" + Strings.JSONEncode(this.dataType) + "\"");
            if (this.type.Length > 0)
            {
                sw.Append(",type:\"" + Strings.JSONEncode(this.type) + "\"");
            }
            // Booleans are lowered to true/false so they read as script literals rather than C#'s
            // True/False.
            sw.Append(",showButton:" + (this.showButton.ToString().ToLower()));
            //Spreadsheet defaults apply for operator so only store if not null or empty
            if (this.comparerType.Length > 0)
            {
                sw.Append(",comparerType:\"" + Strings.JSONEncode(this.comparerType) + "\"");
            }
            if (this.from.Length > 0)
            {
                sw.Append(",from:\"" + Strings.JSONEncode(this.from).Replace("\\u003d","=") + "\"");
            }
            if (this.to.Length > 0)
            {
                sw.Append(",to:\"" + Strings.JSONEncode(this.to) + "\"");
            }
            sw.Append(",allowNulls:" + (this.allowNulls.ToString().ToLower()));
            if (this.titleTemplate.Length > 0)
            {
                // The FindVarName result is inserted without quotes, so it is emitted as a raw
                // script expression, such as a variable name.
                sw.Append(",titleTemplate:" + messageCommon.FindVarName(this.titleTemplate));
            }
            else
            {
                sw.Append(",titleTemplate:" + messageCommon.FindVarName(this.titleTemplate));
            }
            if (this.messageTemplate.Length > 0)
            {
                sw.Append(",messageTemplate:" + messageCommon.FindVarName(this.messageTemplate));
            }
            else
            {
                sw.Append(",messageTemplate:" + messageCommon.FindVarName(this.messageTemplate));
            }
            sw.Append(" }");
            result = sw.ToString();

            return result;
        }
    }

    /// <summary>
    /// List of validation rules with duplicate suppression on Add and point lookup by cell.
    /// </summary>
    public class ExcelKendoUiDataValidationList
    {
        public List<ExcelKendoUiDataValidationItem> items = new List<ExcelKendoUiDataValidationItem>(); 

        public ExcelKendoUiDataValidationList()
        {
        }

        /// <summary>
        /// True when the cell lies inside any rule's rectangle, with both bounds inclusive. For
        /// example, row 3, col 2 matches a rule covering rows 1 to 3 and columns 2 to 4.
        /// </summary>
        public bool FindExists(int row,int col)
        {
            foreach (ExcelKendoUiDataValidationItem item in items)
            {
                if ((row >= item.rowStart) && (row <= item.rowEnd)
                    && (col >= item.colStart) && (col <= item.colEnd)) return true;

            }
            return false;
        }

        /// <summary>
        /// Returns the first rule in insertion order whose rectangle contains the cell. Overlapping
        /// rules later in the list are never returned.
        /// </summary>
        public ExcelKendoUiDataValidationItem Find(int row, int col)
        {
            foreach (ExcelKendoUiDataValidationItem item in items)
            {
                if ((row >= item.rowStart) && (row <= item.rowEnd) 
                    && (col >= item.colStart) && (col <= item.colEnd)) return item;
                
            }
            return null;
        }

        /// <summary>
        /// Rehashes the incoming item first, then rejects it if any stored item has the same hash.
        /// A rule can therefore be added only once per distinct set of bounds and settings.
        /// </summary>
        public void Add(ExcelKendoUiDataValidationItem xitem)
        {
            xitem.HashSet();
            foreach (ExcelKendoUiDataValidationItem item in items)
            {
                if (xitem.hash == item.hash)
                {
                    return;
                }
            }
            items.Add(xitem);
        }
    }

    #region Tables
    /// <summary>
    /// One table column. index is its offset from the table's first column, and code is the groomed
    /// form of the column name used to build range names.
    /// </summary>
    public class ExcelKendoUiTableItemColumnItem : IComparable<ExcelKendoUiTableItemColumnItem>
    {
        public string name;
        public string code;
        public int index;
        public bool hasNamedRangeHeader;
        public bool hasNamedRangeData;
        public bool hasNamedRangeTotal;
        /// <summary>
        /// Column presentation settings, written verbatim by FormulaMetaGet. headerWidth stays -1
        /// until set.
        /// </summary>
        public string map = "";
        public string headerText = "";
        public int headerWidth = -1;
        public string headerAlign = "";
        public string headerFC = "";
        public string headerBC = "";
        public string dataFormat = "";
        public bool dataIsHtml=false;
        public string dataAlign = "";
        public string totalText = "";
        public string totalFormula = "";
        public string totalFormat = "";
        public string totalAlign = "";
        public string totalFC = "";
        public string totalBC = "";

        public ExcelKendoUiTableItemColumnItem() { }
        public ExcelKendoUiTableItemColumnItem(string name,int index)
        {
            this.name = name;
   
            this.code = galrarix.Library.Strings.ExcelGroomNamedRange(name, true);
            this.index = index;
        }

        /// <summary>
        /// Sorts longer codes first, then alphabetically. The key prefixes the code with 1000 minus
        /// its length as three digits, so Amount gives 994Amount and Amt gives 997Amt, and Amount
        /// sorts first.
        /// </summary>
        public int CompareTo(ExcelKendoUiTableItemColumnItem other)
        {
            // Longer-first order lets formula rewriting replace a long column reference before a
            // shorter one that is contained in it.
            return (((1000 - code.Length).ToString("000")) + code).CompareTo(((1000 - other.code.Length).ToString("000")) + other.code);
        }
    }

    /// <summary>
    /// One Excel table. row1/col1 is the top-left header cell, and row2/col2 is the last cell,
    /// which is the totals row when hasTotal is set. Column ranges and named ranges are derived
    /// from these bounds.
    /// </summary>
    public class ExcelKendoUiTableItem : IComparable<ExcelKendoUiTableItem>
    {
        /// <summary>
        /// Compared exactly against sheet names in PushDownUpProcess, and prefixed to every named
        /// range reference.
        /// </summary>
        public string sheet;
        public string name;
        public string code;
        public string mode = "";
        public string formula = "";
        public int row1;
        public int col1;
        public int row2;
        public int col2;
        public string filterRange = "";
        public string filterIncludeScript = "";
        /// <summary>
        /// Decides whether the last row is a totals row. Data ranges stop one row earlier when it
        /// is set, and no totals range is created when it is clear.
        /// </summary>
        public bool hasTotal = true;
        public string dataFC1 = "";
        public string dataBC1 = "";
        public string dataFC2 = "";
        public string dataBC2 = "";
        /// <summary>
        /// Tables on the same sheet that start below this one and share at least one column, filled
        /// by PushDownUpProcess. Only its count is written out here.
        /// </summary>
        public List<ExcelKendoUiTableItem> pushDownUp = new List<ExcelKendoUiTableItem>();
        /// <summary>
        /// When set on the instance whose CompareTo runs, comparison is by position instead of by
        /// code length.
        /// </summary>
        public bool pushDownUpSortMode = false;
        public List<ExcelKendoUiTableItemColumnItem> columns = new List<ExcelKendoUiTableItemColumnItem>();

        public ExcelKendoUiTableItem() { }

        public ExcelKendoUiTableItem(string mode,string sheet, string name, int row1, int col1, int row2, int col2, bool showTotal)
        {
            this.sheet = sheet;
            this.name = name;
            this.code = galrarix.Library.Strings.ExcelGroomNamedRange(name, true);
            this.hasTotal = showTotal;
            this.row1 = row1;
            this.col1 = col1;
            this.row2 = row2;
            this.col2 = col2;
        }

        /// <summary>
        /// Builds a JSON description of the table: its formula, mode, size, colours, and one entry
        /// per column in the columns' current order.
        /// </summary>
        public string FormulaMetaGet(bool isTable)
        {
            // With isTable the header row is excluded from the count. For example, row1 5 and row2
            // 10 give 4 records when isTable is true and 5 when it is false.
            int nRecords = row2 - row1 - (isTable ? 1 : 0);
            // Inclusive column count: col1 2 and col2 4 give 3.
            int nCols = col2 - col1 + 1;

            var sw = new StringBuilder(1000);
            sw.Append("{\n");
            sw.Append("\"formula\":\"" + Strings.JSONEncode(formula) + "\"\n");

            sw.Append(",\"valueList\":\"\"\n");
            // mode is written without JSONEncode, so it must not contain quotes or backslashes.
            sw.Append(",\"valueType\":\"" + mode + "\"\n");
            sw.Append(",\"value\":{\n");
            sw.Append("   \"name\":\"" + Strings.JSONEncode(name) + "\"\n");
            sw.Append("  ,\"code\":\"" + Strings.JSONEncode(code) + "\"\n");
            sw.Append("  ,\"recordCount\":" + nRecords.ToString() + "\n");
            sw.Append("  ,\"rowCount\":" + nRecords.ToString() + "\n");
            sw.Append("  ,\"colCount\":" + nCols.ToString() + "\n");
            sw.Append("  ,\"rowAdjCount\":0\n");
            sw.Append("  ,\"rowAdjAt\":0\n");
            sw.Append("  ,\"hasTotal\":" + hasTotal.ToString().ToLower() + "\n");
            sw.Append("  ,\"dataBC1\":\"" + Strings.JSONEncode(dataBC1) + "\"\n");
            sw.Append("  ,\"dataFC1\":\"" + Strings.JSONEncode(dataFC1) + "\"\n");
            sw.Append("  ,\"dataBC2\":\"" + Strings.JSONEncode(dataBC2) + "\"\n");
            sw.Append("  ,\"dataFC2\":\"" + Strings.JSONEncode(dataFC2) + "\"\n");
            sw.Append("  ,\"pushDownUpCount\":" + this.pushDownUp.Count.ToString() + "\n");
            sw.Append("  ,\"columns\":[\n");
            // The first column entry is prefixed with a space and each later one with a comma,
            // which yields a valid JSON array with no trailing separator.
            for (int i=0; i< columns.Count;i++)
            {
                var o = columns[i];
                sw.Append("     "  + (i==0?" ":",") + "{ \"code\":\"" + Strings.JSONEncode(o.code) + "\",\"map\":\"" + Strings.JSONEncode(o.map) + "\",\"headerText\":\"" + Strings.JSONEncode(o.headerText) + "\",\"headerWidth\":" + o.headerWidth.ToString() + ",\"headerAlign\":\"" + Strings.JSONEncode(o.headerAlign) + "\",\"headerBC\":\"" + Strings.JSONEncode(o.headerBC) + "\",\"headerFC\":\"" + Strings.JSONEncode(o.headerFC) + "\",\"dataFormat\":\"" + Strings.JSONEncode(o.dataFormat) + "\",\"dataIsHtml\":" + o.dataIsHtml.ToString().ToLower() + ",\"dataAlign\":\"" + Strings.JSONEncode(o.dataAlign) + "\",\"totalText\":\"" + Strings.JSONEncode(o.totalText) + "\",\"totalFormula\":\"" + Strings.JSONEncode(o.totalFormula) + "\",\"totalFormat\":\"" + Strings.JSONEncode(o.totalFormat) + "\",\"totalAlign\":\"" + Strings.JSONEncode(o.totalAlign) + "\",\"totalBC\":\"" + Strings.JSONEncode(o.totalBC) + "\",\"totalFC\":\"" + Strings.JSONEncode(o.totalFC) + "\"}\n");
            }
            sw.Append("  ]\n");
            sw.Append("}\n");

            sw.Append("}\n");

            return sw.ToString();
        }

        /// <summary>
        /// Positional mode compares row1 then col1, each padded to seven digits: row 12, col 3
        /// becomes 0000012-0000003, so the text order matches the numeric order. Otherwise it uses
        /// the same longer-code-first key as columns.
        /// </summary>
        public int CompareTo(ExcelKendoUiTableItem other)
        {
            if (this.pushDownUpSortMode)
                return (row1.ToString("0000000") + "-" + col1.ToString("0000000")).CompareTo(other.row1.ToString("0000000") + "-" + other.col1.ToString("0000000"));
            else return (((1000 - code.Length).ToString("000")) + code).CompareTo(((1000 - other.code.Length).ToString("000")) + other.code);
        }

        /// <summary>
        /// Finds the column whose name equals colName ignoring case and registers its named ranges
        /// in the shared list. The has-flags make each kind of range register at most once per
        /// column. If no column matches, nothing is created.
        /// </summary>
        public void NamedRangeCreateIfRequired(ExcelKendoUiNamedRangeList namedRangeList, string colName, bool doHeader)
        {
            foreach( ExcelKendoUiTableItemColumnItem item in this.columns)
            {
                if (item.name.Equals(colName,StringComparison.OrdinalIgnoreCase))
                {
                    // The header range is a single cell on row1, named table_Headers_columnCode
                    // after grooming. It is created only when the caller asks for headers.
                    if (doHeader && !item.hasNamedRangeHeader)
                    {
                        item.hasNamedRangeHeader = true;
                        string itemCode = Strings.ExcelGroomNamedRange(this.name + "_Headers_" + item.code, true);
                        namedRangeList.Add(new ExcelKendoUiNamedRangeItem(itemCode, this.sheet + "!" + Library.Data.ExcelCellRef(this.row1, this.col1 + item.index,true,true), false));
                    }
                    // The data range runs from the row below the header to the last data row. For
                    // example, with row1 3, row2 8 and a totals row, a column at index 1 of a
                    // table starting at col 2 covers rows 4 to 7 of column 3.
                    if (!item.hasNamedRangeData)
                    {
                        item.hasNamedRangeData = true;
                        string itemCode = Strings.ExcelGroomNamedRange(this.name + "_" + item.code, true);
                        if (this.hasTotal)namedRangeList.Add(new ExcelKendoUiNamedRangeItem(itemCode, this.sheet + "!" + Library.Data.ExcelRange(this.row1 + 1, this.col1 + item.index, this.row2 - 1, this.col1 + item.index, true),false));
                        else namedRangeList.Add(new ExcelKendoUiNamedRangeItem(itemCode, this.sheet + "!" + Library.Data.ExcelRange(this.row1 + 1, this.col1 + item.index, this.row2, this.col1 + item.index, true),false));
                    }
                    // The flag is set even when the table has no totals row, so later calls skip
                    // this check.
                    if (!item.hasNamedRangeTotal)
                    {
                        item.hasNamedRangeTotal = true;
                        // The totals cell sits on row2 and is named table_Totals_columnCode after
                        // grooming.
                        if (this.hasTotal)
                        {
                            string itemCode = Strings.ExcelGroomNamedRange(this.name + "_Totals_" + item.code, true);
                            namedRangeList.Add(new ExcelKendoUiNamedRangeItem(itemCode, this.sheet + "!" + Library.Data.ExcelCellRef(this.row2, this.col1 + item.index, true,true),false));
                        }
                    }
                    // Stops after the first matching column, so duplicate column names only ever
                    // affect the first one.
                    return;
                }
            }
        }
    }

    /// <summary>
    /// Tables in the workbook. It holds the shared named range list so formula rewriting can
    /// register the ranges it refers to.
    /// </summary>
    public class ExcelKendoUiTableList
    {

        public List<ExcelKendoUiTableItem> items = new List<ExcelKendoUiTableItem>();
        /// <summary>
        /// Supplied by the constructor and written to by FormulaAdjustNamedRanges through each
        /// table's NamedRangeCreateIfRequired.
        /// </summary>
        private ExcelKendoUiNamedRangeList _namedRangeList;

        public ExcelKendoUiTableList(ExcelKendoUiNamedRangeList namedRangeList)
        {
            _namedRangeList = namedRangeList;
        }

        /// <summary>
        /// For each table on the sheet, collects every other table on that sheet whose first row is
        /// below this table's last row and whose columns overlap. For example, a table on rows 2 to
        /// 6 and cols 1 to 4 collects one on rows 10 to 15 and cols 3 to 8.
        /// </summary>
        public void PushDownUpProcess(string sheetName)
        {
            foreach (ExcelKendoUiTableItem myTable in items)
            {
                // Sheet names are compared exactly. pushDownUp is appended to and not cleared, so
                // run this once per sheet to avoid repeated entries.
                if (myTable.sheet.Equals(sheetName))
                {
                    foreach (ExcelKendoUiTableItem otherTable in items)
                    {
                        // Tables on the same sheet below this one that overlap its columns
                        if ((otherTable.sheet.Equals(sheetName))
                            && !otherTable.name.Equals(myTable.name)
                            && (otherTable.row1 > myTable.row2)
                            && (otherTable.col1 <= myTable.col2)
                            && (otherTable.col2 >= myTable.col1)
                            ) myTable.pushDownUp.Add(otherTable);
                    }
                    // The flag is set on the owning table only while Sort runs and is reset
                    // afterwards. CompareTo reads the flag of the instance it is called on.
                    if (myTable.pushDownUp.Count > 1)
                    {
                        myTable.pushDownUpSortMode = true;
                        myTable.pushDownUp.Sort();
                        myTable.pushDownUpSortMode = false;
                    }
                }
            }
        }
        /// <summary>
        /// Appends without checking for duplicates. Call Sort after adding, before
        /// FormulaAdjustNamedRanges, so rewriting sees the longer codes first.
        /// </summary>
        public void Add(ExcelKendoUiTableItem xitem)
        {
            items.Add(xitem);
        }

        public void Remove(ExcelKendoUiTableItem xitem)
        {
            items.Remove(xitem);
        }

        /// <summary>
        /// Puts tables, and each table's columns, into longer-code-first order. A reference such as
        /// MySales[Qty] is then handled by MySales before the shorter Sales can match inside it.
        /// </summary>
        public void Sort()
        {
            //Order by LEN DESC
            items.Sort();
            foreach (ExcelKendoUiTableItem item in items)
            {
                //Order by LEN DESC
                item.columns.Sort();
            }
        }

        /// <summary>
        /// Rewrites Excel structured references into plain names or cell references. For each table
        /// that appears as code followed by '[', it tries the Totals, Headers, This Row and plain
        /// column forms. Each form is matched against the column's name, a name with line breaks
        /// normalised, its headerText and its code. Each replacement registers the named range it
        /// now points to. Matching is case-sensitive substring search.
        /// </summary>
        public string FormulaAdjustNamedRanges(string formula,int rowIndex=-1)
        {
            //Need to replace this function if possible
            if (formula.Contains("SUBTOTAL(103,")) formula = formula.Replace("SUBTOTAL(103,", "SUBTOTAL_103(");

            //Clean out CRLF
            if (formula.Contains("_x000"))
            {
                // Both letter cases of the escaped CR and LF markers are removed. This happens
                // before any bracket checks, so formulas without brackets still come back cleaned.
                formula = formula.Replace("_x000d_","")
                                .Replace("_x000D_", "")
                                 .Replace("_x000a_", "")
                                 .Replace("_x000A_", "")
                                     ;
               
            }
            // A formula without both bracket characters has no structured reference left, so it is
            // returned after only the SUBTOTAL and line-break rewrites.
            if (!formula.Contains("[") || !formula.Contains("]")) return formula;
            // Tables are visited in list order, so the result depends on Sort having been called.
            foreach (ExcelKendoUiTableItem item in this.items)
            {
                // Only tables actually referenced as code followed by '[' are examined.
                if (formula.Contains(item.code + "["))
                {
                    //Totals
                    if (formula.Contains(item.code + "[]"))
                    {
                        // An empty specifier such as Sales[] becomes the bare table code.
                        formula = formula.Replace(item.code + "[]", item.code);
                        if (!formula.Contains("[") || !formula.Contains("]")) return formula;
                     }
                    // For example, Sales[[#Totals],[Qty]] becomes Sales_Totals_Qty, with Qty
                    // standing for the column's code, and the matching totals cell range is
                    // registered.
                    if (formula.Contains(item.code + "[[#Totals]"))
                    {
                        foreach (ExcelKendoUiTableItemColumnItem col in item.columns)
                        {
                            if (formula.Contains(item.code + "[[#Totals],[" + col.name + "]]"))
                            {
                                formula = formula.Replace(item.code + "[[#Totals],[" + col.name + "]]", item.code + "_Totals_" + col.code);
                                item.NamedRangeCreateIfRequired(_namedRangeList, col.name, false);

                                if (!formula.Contains("[") || !formula.Contains("]")) return formula;
                            }
                            //Can have CRLF embedded which causes problems with searches
                            if (col.name.Contains("_x000"))
                            {
                                // Builds the form a line-broken column name takes in a formula.
                                // Each escape, CR or LF becomes '_', and doubled underscores are
                                // collapsed twice, so Unit_x000a_Price and Unit followed by CR LF
                                // and Price both become Unit_Price.
                                string colXName = col.name
                                    .Replace("_x000d_", "_")
                                    .Replace("_x000D_", "_")
                                    .Replace("_x000a_", "_")
                                    .Replace("_x000A_", "_")
                                    .Replace("\n", "_")
                                    .Replace("\r", "_")
                                    .Replace("__", "_")
                                    .Replace("__", "_")
                                    ;
                                if (formula.Contains(item.code + "[[#Totals],[" + colXName + "]]"))
                                {
                                    formula = formula.Replace(item.code + "[[#Totals],[" + colXName + "]]", item.code + "_Totals_" + col.code);
                                    item.NamedRangeCreateIfRequired(_namedRangeList, col.name, false);

                                    if (!formula.Contains("[") || !formula.Contains("]")) return formula;
                                }
                            }
                            if (formula.Contains(item.code + "[[#Totals],[" + col.headerText + "]]"))
                            {
                                formula = formula.Replace(item.code + "[[#Totals],[" + col.headerText + "]]", item.code + "_Totals_" + col.code);
                                item.NamedRangeCreateIfRequired(_namedRangeList, col.code, false);

                                if (!formula.Contains("[") || !formula.Contains("]")) return formula;
                            }
                            if (formula.Contains(item.code + "[[#Totals],[" + col.code + "]]"))
                            {
                                formula = formula.Replace(item.code + "[[#Totals],[" + col.code + "]]", item.code + "_Totals_" + col.code);
                                item.NamedRangeCreateIfRequired(_namedRangeList, col.code, false);

                                if (!formula.Contains("[") || !formula.Contains("]")) return formula;
                            }
                            //No more references to lookup
                            if (!formula.Contains(item.code + "[")) break;
                        }
                    }
                    //Headers
                    if (formula.Contains(item.code + "[[#Headers]"))
                    {
                        // Same pattern as Totals. Sales[[#Headers],[Qty]] becomes
                        // Sales_Headers_Qty, and the header cell range is registered with doHeader
                        // set.
                        foreach (ExcelKendoUiTableItemColumnItem col in item.columns)
                        {
                            if (formula.Contains(item.code + "[[#Headers],[" + col.name + "]]"))
                            {
                                formula = formula.Replace(item.code + "[[#Headers],[" + col.name + "]]", item.code + "_Headers_" + col.code);
                                item.NamedRangeCreateIfRequired(_namedRangeList, col.name, true);

                                if (!formula.Contains("[") || !formula.Contains("]")) return formula;
                            }
                            if (col.name.Contains("_x00"))
                            {
                                //Can have CRLF embedded which causes problems with searches
                                string colXName = col.name
                                    .Replace("_x000d_", "_")
                                    .Replace("_x000D_", "_")
                                    .Replace("_x000a_", "_")
                                    .Replace("_x000A_", "_")
                                    .Replace("\n", "_")
                                    .Replace("\r", "_")
                                    .Replace("__", "_")
                                    .Replace("__", "_")
                                    ;
                                if (formula.Contains(item.code + "[[#Headers],[" + colXName + "]]"))
                                {
                                    formula = formula.Replace(item.code + "[[#Headers],[" + colXName + "]]", item.code + "_Headers_" + col.code);
                                    item.NamedRangeCreateIfRequired(_namedRangeList, col.name, true);

                                    if (!formula.Contains("[") || !formula.Contains("]")) return formula;
                                }
                            }
                            if (formula.Contains(item.code + "[[#Headers],[" + col.headerText + "]]"))
                            {
                                formula = formula.Replace(item.code + "[[#Headers],[" + col.headerText + "]]", item.code + "_Headers_" + col.code);
                                item.NamedRangeCreateIfRequired(_namedRangeList, col.code, true);

                                if (!formula.Contains("[") || !formula.Contains("]")) return formula;
                            }
                            if (formula.Contains(item.code + "[[#Headers],[" + col.code + "]]"))
                            {
                                formula = formula.Replace(item.code + "[[#Headers],[" + col.code + "]]", item.code + "_Headers_" + col.code);
                                item.NamedRangeCreateIfRequired(_namedRangeList, col.code, true);

                                if (!formula.Contains("[") || !formula.Contains("]")) return formula;
                            }
                            //No more references to lookup
                            if (!formula.Contains(item.code + "[")) break;
                        }
                    }
                    //This Row
                    if (formula.Contains(item.code + "[[#This Row]"))
                    {
                        foreach (ExcelKendoUiTableItemColumnItem col in item.columns)
                        {
                            // This Row references become direct cell addresses on rowIndex, not
                            // range names. The caller must pass the row the formula belongs to,
                            // because the default is -1.
                            if (formula.Contains(item.code + "[[#This Row],[" + col.name + "]"))
                            {
                                string cellRef = galrarix.Library.Data.ExcelCellRef(rowIndex,item.col1 + col.index);
                                formula = formula.Replace(item.code + "[[#This Row],[" + col.name + "]]", cellRef);
                                // Handles a column span such as Sales[[#This Row],[Qty]:[Price]].
                                // The first column is replaced by its cell reference followed by
                                // ":==>", and the ==> marker is then resolved against each column
                                // below.
                                if (formula.Contains(item.code + "[[#This Row],[" + col.name + "]:["))
                                {
                                    formula = formula.Replace(item.code + "[[#This Row],[" + col.name + "]:", cellRef+":==>");
                                    foreach (ExcelKendoUiTableItemColumnItem xcol in item.columns)
                                    {
                                        if (formula.Contains("==>[" + xcol.name + "]"))
                                        {
                                            string cellRef2 = galrarix.Library.Data.ExcelCellRef(rowIndex, item.col1 + xcol.index);
                                            // The "]]" form is replaced first so that the bracket
                                            // closing the whole specifier is consumed too. With
                                            // rowIndex 7, col1 2 and Qty at index 0 and Price at
                                            // index 1, the result is the Qty cell on row 7, a
                                            // colon, and the Price cell on row 7.
                                            formula = formula.Replace("==>[" + xcol.name + "]]", cellRef2).Replace("==>[" + xcol.name + "]", cellRef2);
                                            item.NamedRangeCreateIfRequired(_namedRangeList, xcol.name, false); 
                                        }
                                        else if (formula.Contains("==>[" + xcol.headerText + "]"))
                                        {
                                            string cellRef2 = galrarix.Library.Data.ExcelCellRef(rowIndex, item.col1 + xcol.index);
                                            formula = formula.Replace("==>[" + xcol.headerText + "]]", cellRef2).Replace("==>[" + xcol.headerText + "]", cellRef2);
                                            item.NamedRangeCreateIfRequired(_namedRangeList, xcol.headerText, false); 
                                        }
                                        else if (formula.Contains("==>[" + xcol.code + "]"))
                                        {
                                            string cellRef2 = galrarix.Library.Data.ExcelCellRef(rowIndex, item.col1 + xcol.index);
                                            formula = formula.Replace("==>[" + xcol.code + "]]", cellRef2).Replace("==>[" + xcol.code + "]", cellRef2);
                                            item.NamedRangeCreateIfRequired(_namedRangeList, xcol.code, false); 
                                        }

                                    }
                                }
                                item.NamedRangeCreateIfRequired(_namedRangeList, col.name, false);

                                if (!formula.Contains("[") || !formula.Contains("]")) return formula;
                            }
                            if (col.name.Contains("_x00"))
                            {
                                string colXName = col.name
                                    .Replace("_x000d_", "_")
                                    .Replace("_x000D_", "_")
                                    .Replace("_x000a_", "_")
                                    .Replace("_x000A_", "_")
                                    .Replace("\n", "_")
                                    .Replace("\r", "_")
                                    .Replace("__", "_")
                                    .Replace("__", "_")
                                    ;
                                if (formula.Contains(item.code + "[[#This Row],[" + colXName + "]]"))
                                {
                                    string cellRef = galrarix.Library.Data.ExcelCellRef(rowIndex, item.col1 + col.index);
                                    formula = formula.Replace(item.code + "[[#This Row],[" + colXName + "]]", cellRef);
                                    item.NamedRangeCreateIfRequired(_namedRangeList, col.name, false);

                                    if (!formula.Contains("[") || !formula.Contains("]")) return formula;
                                }
                            }
                            if (formula.Contains(item.code + "[[#This Row],[" + col.headerText + "]]"))
                            {
                                string cellRef = galrarix.Library.Data.ExcelCellRef(rowIndex, item.col1 + col.index);
                                formula = formula.Replace(item.code + "[[#This Row],[" + col.headerText + "]]", cellRef);
                                item.NamedRangeCreateIfRequired(_namedRangeList, col.code, false);

                                if (!formula.Contains("[") || !formula.Contains("]")) return formula;
                            }
                            if (formula.Contains(item.code + "[[#This Row],[" + col.code + "]]"))
                            {
                                string cellRef = galrarix.Library.Data.ExcelCellRef(rowIndex, item.col1 + col.index);
                                formula = formula.Replace(item.code + "[[#This Row],[" + col.code + "]]", cellRef);
                                item.NamedRangeCreateIfRequired(_namedRangeList, col.code, false);

                                if (!formula.Contains("[") || !formula.Contains("]")) return formula;
                            }
                            //No more references to lookup
                            if (!formula.Contains(item.code + "[")) break;
                        }
                    }
                    //Normal column name 
                    if (formula.Contains(item.code + "["))
                    {
                        // Plain column references. Sales[Qty] becomes Sales_Qty, the column's data
                        // range name, and the data range is registered.
                        foreach (ExcelKendoUiTableItemColumnItem col in item.columns)
                        {
                            if (formula.Contains(item.code + "[" + col.name + "]"))
                            {
                                formula = formula.Replace(item.code + "[" + col.name + "]", item.code + "_" + col.code);
                                item.NamedRangeCreateIfRequired(_namedRangeList, col.name, false);

                                if (!formula.Contains("[") || !formula.Contains("]")) return formula;
                            }
                            // Span form Sales[[Qty]:[Price]] becomes Sales_Qty:Sales_Price. The
                            // ==> marker holds the position of the second column until a column
                            // matches it.
                            if (formula.Contains(item.code + "[[" + col.name + "]:"))
                            {
                                formula = formula.Replace(item.code + "[[" + col.name + "]:", item.code + "_" + col.code + ":==>");
                                item.NamedRangeCreateIfRequired(_namedRangeList, col.name, false);
                                foreach (ExcelKendoUiTableItemColumnItem xcol in item.columns)
                                {
                                    if (formula.Contains("==>[" + xcol.name + "]"))
                                    {
                                        formula = formula.Replace("==>[" + xcol.name + "]]", item.code + "_" + xcol.code);
                                        item.NamedRangeCreateIfRequired(_namedRangeList, xcol.name, false); 
                                    }
                                    else if (formula.Contains("==>[" + xcol.headerText + "]"))
                                    {
                                        formula = formula.Replace("==>[" + xcol.headerText + "]]", item.code + "_" + xcol.code);
                                        item.NamedRangeCreateIfRequired(_namedRangeList, xcol.headerText, false); 
                                    }
                                    else if (formula.Contains("==>[" + xcol.code + "]"))
                                    {
                                        formula = formula.Replace("==>[" + xcol.code + "]]", item.code + "_" + xcol.code);
                                        item.NamedRangeCreateIfRequired(_namedRangeList, xcol.code, false); 
                                    }

                                    if (!formula.Contains("[") || !formula.Contains("]")) return formula;
                            }
                                if (!formula.Contains("[") || !formula.Contains("]")) return formula;
                            }
                            if (formula.Contains(item.code + "[" + col.headerText + "]"))
                            {
                                formula = formula.Replace(item.code + "[" + col.headerText + "]", item.code + "_" + col.code);
                                item.NamedRangeCreateIfRequired(_namedRangeList, col.code, false);

                                if (!formula.Contains("[") || !formula.Contains("]")) return formula;
                            }
                            // Excel escapes '[', ']' and '#' inside column names with an
                            // apostrophe. This branch compares the formula with those escapes
                            // removed, then replaces the escaped form.
                            if (formula.Contains("'"))
                            {
                                if (formula.Contains("'#") || formula.Contains("'["))
                                {
                                    if (formula
                                        .Replace("'[", "[")
                                        .Replace("']", "]")
                                        .Replace("'#", "#")
                                        .Contains(item.code + "[" + col.headerText + "]"))
                                    {
                                        // For example, header Qty # is written in a formula as
                                        // Sales[Qty '#], and that text is replaced by Sales_
                                        // followed by the column code.
                                        formula = formula.Replace(item.code + "[" + col.headerText.Replace("[","'[").Replace("]","']").Replace("#", "'#") + "]", item.code + "_" + col.code);
                                        item.NamedRangeCreateIfRequired(_namedRangeList, col.code, false);

                                        if (!formula.Contains("[") || !formula.Contains("]")) return formula;
                                    }
                                }

                            }
                            if (formula.Contains(item.code + "[" + col.code + "]"))
                            {
                                formula = formula.Replace(item.code + "[" + col.code + "]", item.code + "_" + col.code);
                                item.NamedRangeCreateIfRequired(_namedRangeList, col.code, false);

                                if (!formula.Contains("[") || !formula.Contains("]")) return formula;
                            }
                            //No more references to lookup
                            if (!formula.Contains(item.code + "[")) break;
                        }

                    }
                    //Break out of the loop if formula no longer has table[column] type replacements to do
                    if (!formula.Contains("[") || !formula.Contains("]")) return formula;
                }

            }
            // Brackets left after all tables are processed belong to unknown tables or specifiers.
            // They are turned into name characters so Excel can parse the result.
            if (formula.Contains("[") || formula.Contains("]"))
            {
                int matchCount = 0;
                // Brackets inside double-quoted string literals are part of the text and must
                // survive, so they are swapped for marker tokens first. quoteMode flips on every
                // double quote.
                if (formula.Contains("\""))
                {
                    StringBuilder newFormula = new StringBuilder(1000);
                    bool quoteMode = false;
                    for (int i = 0; i < formula.Length; i++)
                    {
                        if (formula[i] == '\"')
                        {
                            quoteMode = !quoteMode;
                            newFormula.Append(formula[i]);
                        }
                        else if ((formula[i] == '[' & quoteMode))
                        {
                            // matchCount records that markers were written, so the restore step
                            // below runs only when needed.
                            newFormula.Append("^BO_");
                            matchCount++;
                        }
                        else if ((formula[i] == ']' & quoteMode))
                        {
                            newFormula.Append("^BC_");
                            matchCount++;
                        }
                        else
                        {
                            newFormula.Append(formula[i]);
                        }
                    }
                    formula = newFormula.ToString();
                }

                //BO = '[' BC = ']' just counter each other to show both are not valid in Excel
                // ^ is also not valid in Excel keeps the braces separate from the cell references
                formula = formula.Replace("[#", "_")
                    .Replace(",[", "_")
                    .Replace("[", "_")
                    .Replace("]", "")
                    ;
                // Example: T[[#Totals],[X]]&"[a]" becomes T__Totals_X&"[a]" once the markers are
                // turned back into brackets.
                if ((matchCount > 0))
                {
                    formula = formula.Replace("^BO_", "[");
                    formula = formula.Replace("^BC_", "]");
                }
            }
            // Formulas with no leftover brackets return here unchanged by the final cleanup.
            return formula;
        }
    }
    #endregion

}
