/*
 * Works with query result sets for a Context; each Context builds one QueryData over itself. It
 * creates and fills Query.Data.Results, reads column and row values back by index, and converts
 * results to XML or JSON. It also posts an outcome to the context's query item and packet.
 * QueryResultsSet attaches results and marks success, and QueryError clears them and marks
 * failure. Both require the query's details to be MainDetails.
 */
using System;
using galrarix.Library;
using galrarix.Query;
using galrarix.Query.Command;
using galrarix.Query.Data;
using galrarix.Schema.Field;
using galrarix.Server.UserSession;
using galrarix.Query.Command.Objects;

namespace galrarix.Schema.Process
{
    public class QueryData
    {
        private Context context;

        /// <summary>
        /// Keeps the owning context and reads its queryItem, packet, productItem and userSession
        /// when methods run.
        /// </summary>
        public QueryData(Context context)
        {
            this.context = context;
        }

        // Used internally to pass on values to the Query Command once the Query is executed
        public void QueryResultsSet(Query.Data.Results ds)
        {
            MainDetails details;

            // The query must carry MainDetails details, or an exception is thrown before anything
            // is changed.
            if (context.queryItem == null || context.queryItem.details == null
                || !(context.queryItem.details is MainDetails))
                throw new Exception("QueryResultsSet queryItem objects not set!");

            // Needs at least one column and a non-null row list. An empty row list is accepted.
            if (ds == null || ds.column.items.Count == 0 || ds.row == null)
                throw new Exception("QueryResultsSet dataset object not set enough!");

            details = (context.queryItem.details as MainDetails);

            details.dataResults = ds;


            // Legacy context data holders
            context.packet.status.errorCode = "";
            // Success clears both error fields on the packet, and the query status below is reset
            // to OK.
            context.packet.status.errorMessage = "";
            context.packet.status.status = true;

            context.queryItem.status.code = "";
            context.queryItem.status.message = "";
            context.queryItem.status.details = "";
            context.queryItem.status.category = galrarix.Query.Status.Category.OK;
        }

        /// <summary>
        /// This and the seven methods after it pass straight to Query.Library.Filter or
        /// Query.Library.Output. The AsString forms return the enum name.
        /// </summary>
        public Schema.Field.CalDataType FilterDataTypeGet(Query.Command.FilterItem fi)
        {
            return Query.Library.Filter.GetDataType(fi);
        }

        public String FilterDataTypeGetAsString(Query.Command.FilterItem fi)
        {
            return Query.Library.Filter.GetDataType(fi).ToString();
        }

        public CalDataTypeBase FilterDataTypeBaseGet(Query.Command.FilterItem fi)
        {
            return Query.Library.Filter.GetDataTypeBase(fi);
        }

        public String FilterDataTypeBaseGetAsString(Query.Command.FilterItem fi)
        {
            return Query.Library.Filter.GetDataTypeBase(fi).ToString();
        }

        public CalDataType OutputDataTypeGet(Query.Command.OutputItem oi)
        {
            return Query.Library.Output.GetDataType(oi);
        }

        public String OutputDataTypeGetAsString(Query.Command.OutputItem oi)
        {
            return Query.Library.Output.GetDataType(oi).ToString();
        }

        public CalDataTypeBase OutputDataTypeBaseGet(Query.Command.OutputItem oi)
        {
            return Query.Library.Output.GetDataTypeBase(oi);
        }

        public String OutputDataTypeBaseGetAsString(Query.Command.OutputItem oi)
        {
            return Query.Library.Output.GetDataTypeBase(oi).ToString();
        }

        public void QueryError(String message)
        {
            QueryError("", message, "");
        }

        public void QueryError(String code, String message)
        {
            QueryError(code, message, "");
        }

        /// <summary>
        /// Discards any attached results and records the error on both the packet and the query
        /// status. The shorter overloads pass "" for the code and details.
        /// </summary>
        public void QueryError(String code, String message, String details)
        {
            MainDetails mainDetails;

            if (context.queryItem == null || context.queryItem.details == null
                || !(context.queryItem.details is MainDetails))
                throw new Exception("QueryError queryItem objects not set!");

            mainDetails = context.queryItem.details as MainDetails;

            mainDetails.dataResults = null;

            // Packet compat
            context.packet.status.errorCode = code;
            context.packet.status.errorMessage = message;
            context.packet.status.status = false;

            // QueryItem  Results
            context.queryItem.status.code = code;
            context.queryItem.status.message = message;
            context.queryItem.status.details = details;
            context.queryItem.status.category = Query.Status.Category.Error;
        }

        /// <summary>
        /// Returns results with an empty row list. Columns are added with ColumnAdd or
        /// ColumnsAddBasedOnQueryOutputs.
        /// </summary>
        public Query.Data.Results Create()
        {
            Query.Data.Results results;
            results = new Results();
            results.row = new RowList();

            return results;
        }

        public Query.Data.Results CreateBasedOnQueryOutputs()
        {
            Query.Data.Results results;
            results = new Results();
            results.row = new RowList();
            ColumnsAddBasedOnQueryOutputs(results);

            return results;
        }

        public String ConvertToXml(Query.Data.Results ds)
        {
            // Unlike ConvertToJson, there is no null check, so a null ds throws.
            return ds.Transfer().SerializeWriteString();
        }

        public String ConvertToJson(Query.Data.Results ds)
        {
            if (ds == null)
                return null;

            // Rows are rendered by Render. The columns array is built by hand and names each field
            // by position, so two columns give "f0" and "f1".
            string buffer = Query.Library.Render.ConvertDataSourceToJson(ds, true,
                                   Query.Library.Render.ColumnCodeMode.UseCodes, false, "", true);

            string columnJson = "";
            int colIndex = -1;
            foreach (ColumnItem col in ds.column.items)
            {
                // Adds a separator before every column except the first.
                if (columnJson.Length > 0)
                    columnJson += ",\r\n";
                colIndex++;
                columnJson += "{ \"field\": \"f" + colIndex + "\", \"uniqueCode\": \"" + Library.Strings.JSONEncode(col.uniqueCode) +
                               "\", \"caption\": \"" + Library.Strings.JSONEncode(col.caption) +
                               "\", \"header\": \"" + Library.Strings.JSONEncode(col.header) + "\", \"dataTypeBase\": \"" +
                               col.dataTypeBase + "\", \"dataType\": \"" + col.dataType +
                               "\", \"hidden\": " + col.hidden.ToString().ToLower() +
                               ", \"showTotal\": \"" + col.showTotal +
                               "\", \"format\": \"" +
                               "\", \"attr\": \"" +
                               Library.Strings.JSONEncode(col.attr.ToString()) +
                               "\" }";
            }

            columnJson = "[\r\n" + columnJson + "\r\n]\r\n";

            // The status errorMessage is always empty here, even after QueryError.
            return "{\r\n  \"status\": { \"errorMessage\": \"\" } " +

                   ",\r\n  \"columns\":" + columnJson +
                   "," +
                   "\r\n  \"rows\":\r\n" + buffer + "\r\n}\r\n";
        }

        public Int32 ColumnCount(Query.Data.Results ds)
        {
            return ds.column.items.Count;
        }

        /// <summary>
        /// Uses details.dataResults as scratch space while process.ReadColumns runs, then copies
        /// its column list into ds. The query must carry MainDetails, or details is null and the
        /// next access throws.
        /// </summary>
        public void ColumnsAddBasedOnQueryOutputs(Query.Data.Results ds)
        {
            MainDetails details;

            Query.Process process = new Query.Process(context.productItem.core);
            process._resolver = new Library.Resolver(context.userSession, context.productItem, context.queryItem);

            details = context.queryItem.details as MainDetails;

            if (details.dataResults == null)
                details.dataResults = new Query.Data.Results();

            process.ReadColumns(context.queryItem);

            ds.column = details.dataResults.column;

            // Any results already attached to the query are gone after this call.
            details.dataResults = null;
 
        }

        /// <summary>
        /// Returns the new column's index, for example 0 for the first column added.
        /// </summary>
        public Int32 ColumnAdd(Query.Data.Results ds, ColumnItem col)
        {
            ds.column.Add(col);
            return ds.column.items.Count - 1;
        }

        public int ColumnAdd(Query.Data.Results ds, string uniqueCode, string caption)
        {
            return ColumnAdd(ds, uniqueCode, caption, "String", false, "");
        }

        public int ColumnAdd(Query.Data.Results ds, string uniqueCode, string caption, string dataType)
        {
            return ColumnAdd(ds, uniqueCode, caption, dataType, false, "");
        }

        public int ColumnAdd(Query.Data.Results ds, string uniqueCode, string caption, string dataType, bool hidden)
        {
            return ColumnAdd(ds, uniqueCode, caption, dataType, hidden, "");
        }

        /// <summary>
        /// dataType is matched case-insensitively against the CalDataType names. An unmatched name
        /// such as "xyz" leaves the type as Integer, and the base type is derived from the final
        /// type.
        /// </summary>
        public int ColumnAdd(Query.Data.Results ds, string uniqueCode, string caption, string dataType, bool hidden, string format)
        {
            ColumnItem col;

            col = new ColumnItem();
            col.caption = caption;
            col.uniqueCode = uniqueCode;
            col.hidden = hidden;
            col.dataType = CalDataType.Integer;
            foreach (CalDataType val in Enum.GetValues(typeof(CalDataType)))
            {
                if (val.ToString().Equals(dataType, StringComparison.OrdinalIgnoreCase))
                {
                    col.dataType = val;
                    break;
                }
            }
            col.dataTypeBase = galrarix.Library.Types.GetDataTypeBase(col.dataType);

            ds.column.Add(col);
            return ds.column.items.Count - 1;
        }

        public ColumnItem ColumnNew()
        {
            return new ColumnItem();
        }

        public ColumnItem ColumnGet(Query.Data.Results ds, int colIndex)
        {
            // An out-of-range index returns null instead of throwing.
            if (colIndex < 0 || colIndex > ds.column.items.Count - 1)
                return null;

            return ds.column.items[colIndex];
        }

        public Int32 RowCount(Query.Data.Results ds)
        {
            return ds.row.items.Count;
        }

        public RowItem RowNew()
        {
            return new RowItem();
        }

        public Int32 RowAdd(Query.Data.Results ds, RowItem row)
        {
            ds.row.Add(row);
            return ds.row.items.Count - 1;
        }

        public RowItem RowGet(Query.Data.Results ds, int rowIndex)
        {
            if (rowIndex < 0 || rowIndex > ds.row.items.Count - 1)
                return null;

            return ds.row.items[rowIndex];
        }

        /// <summary>
        /// Returns null when either the row index or the cell index is out of range.
        /// </summary>
        public object RowValueGet(Query.Data.Results ds, int rowIndex, int cellIndex)
        {
            if (rowIndex < 0 || rowIndex > ds.row.items.Count - 1)
                return null;

            RowItem row = ds.row.items[rowIndex];

            if (cellIndex < 0 || cellIndex > row.cell.Count - 1)
                return null;

            return row.cell[cellIndex].value;

        }

        public Int32 RowValueCount(RowItem row)
        {
            if (row == null)
                return 0;

            // Returns the number of cells in the row.
            return row.cell.Count;
        }

        /// <summary>
        /// Appends a cell and returns its index. A null row throws.
        /// </summary>
        public Int32 RowValueAdd(RowItem row, Object value)
        {
            row.cell.Add(new CellItem(value));
            return row.cell.Count - 1;

        }

        /// <summary>
        /// Sets the row's cat field; RowCategoryGet reads it back.
        /// </summary>
        public void RowCategorySet(RowItem row, String value)
        {
            row.cat = value;
        }

        public String RowCategoryGet(RowItem row)
        {
            return row.cat;
        }
    }
}
