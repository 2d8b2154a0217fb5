using System;
using System.Collections.Generic;

namespace galrarix.XLAddin
{
    /// <summary>
    /// Turns query results into the values Excel cells take: a single value or a 0-based array for
    /// worksheet functions, and the column bindings, body array and row formats for table output.
    /// </summary>
    internal static class PrepareData
    {
        /// <summary>
        /// The table whose query was just edited: its columns are laid out again from the query's
        /// outputs on its next refresh.
        /// </summary>
        internal static string ReSyncTable;

        /// <summary>
        /// Runs the command and returns its result for a cell. Throws when the query fails; the
        /// command's status then says why.
        /// </summary>
        internal static object prepareDataForExcel(ref galrarix.Query.Command.Item command)
        {
            galrarix.Query.Data.Results results;
            if (!StaticCore.Gateway(true).query.Execute(StaticCore.UserSessionID, command, false, out results))
                throw new InvalidOperationException(command.status != null ? command.status.message : "Query failed");
            return ConvertDataResultsToExcelArray(command, false, results);
        }

        /// <summary>
        /// One row and one column give the value itself; anything else a rows x columns array
        /// (no header row). AlwaysCalc keeps the array even for a single value.
        /// </summary>
        internal static object ConvertDataResultsToExcelArray(galrarix.Query.Command.Item command, bool AlwaysCalc, galrarix.Query.Data.Results results)
        {
            if (results == null || results.row == null || results.column == null)
                return new object[0, 0];
            int rows = results.row.items.Count, cols = results.column.items.Count;
            if (rows == 1 && cols == 1 && !AlwaysCalc)
                return ExcelValue(CellValue(results.row.items[0], 0));
            object[,] values = new object[rows, cols];
            for (int r = 0; r < rows; r++)
                for (int c = 0; c < cols; c++)
                    values[r, c] = ExcelValue(CellValue(results.row.items[r], c));
            return values;
        }

        /// <summary>
        /// One binding per result column, in result order, headed by the column caption.
        /// </summary>
        internal static List<ColumnBinding> ColumnBindings(ListObject listObject, galrarix.Query.Data.Results results, galrarix.Query.Command.Item commandSetTypeDetails)
        {
            if (results == null || results.column == null)
                return null;
            List<ColumnBinding> bindings = new List<ColumnBinding>();
            for (int i = 0; i < results.column.items.Count; i++)
            {
                galrarix.Query.Data.ColumnItem column = results.column.items[i];
                string name = column.CaptionGroom(true, false);
                if (string.IsNullOrEmpty(name))
                    name = column.uniqueCode;
                bindings.Add(new ColumnBinding(i, column.uniqueCode, name, null, ColumnType.Reference, column.showTotal, column.dataType));
            }
            if (listObject != null && ReSyncTable == listObject.Name)
                ReSyncTable = null;
            return bindings;
        }

        /// <summary>
        /// The table body (rows x bindings; expression columns carry their formula) and, per row,
        /// its category and the format instructions of a format row.
        /// </summary>
        internal static object prepareDataForExcelTable(galrarix.Query.Data.Results results, galrarix.Query.Command.Item command, List<ColumnBinding> bindings, out List<QueryTable.DatasetRowFormat> rowFormats)
        {
            rowFormats = new List<QueryTable.DatasetRowFormat>();
            int rows = results == null || results.row == null ? 0 : results.row.items.Count;
            object[,] values = new object[rows, bindings.Count];
            for (int r = 0; r < rows; r++)
            {
                galrarix.Query.Data.RowItem row = results.row.items[r];
                galrarix.Query.Data.RowCategory category = row.GetCategory(true);
                rowFormats.Add(new QueryTable.DatasetRowFormat
                {
                    RowCategory = category,
                    FormatList = category == galrarix.Query.Data.RowCategory.Format ? row.GetFormatDetails(row.cat, bindings.Count) : new galrarix.Query.Data.FormatList()
                });
                for (int c = 0; c < bindings.Count; c++)
                    values[r, c] = bindings[c].ColumnType == ColumnType.Expression ? bindings[c].Expression : ExcelValue(CellValue(row, bindings[c].DataColumnIndex));
            }
            return values;
        }

        static object CellValue(galrarix.Query.Data.RowItem row, int index)
        {
            return index >= 0 && index < row.cell.Count ? row.cell[index].value : null;
        }

        /// <summary>
        /// Cells take numbers, text, booleans and dates; a missing value is an empty cell.
        /// </summary>
        static object ExcelValue(object value)
        {
            if (value == null || value is DBNull)
                return "";
            if (value is Guid)
                return value.ToString();
            return value;
        }
    }
}
