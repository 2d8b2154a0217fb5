/*
 * Builds and reads tabular query results for script callers: creating an empty result set, adding
 * and reading columns, rows and cell values by index, and rendering the set as XML or JSON. Adders
 * return the index of the new item. Getters return null for an index outside the list instead of
 * throwing, so scripts can loop up to the counts.
 */
using System;

using galrarix.Library;
using galrarix.Query.Data;
using galrarix.Schema;

namespace galrarix.Gateway.JavaScript
{
  using Field = galrarix.Schema.Field;
  public class QueryData
  {
    AppContext context;

    public QueryData(AppContext context)
    {
      this.context = context;
    }

    public Results Create()
    {
      Results ds = new Results();
      ds.row = new RowList();
      return ds;
    }

    public string ConvertToXml(Results ds)
    {
      return ds.Transfer().SerializeWriteString();
    }

    public string ConvertToJson(Results ds)
    {
      if (ds == null)
        return null;

      // Row data is rendered by the query library; this method builds the column header array and
      // wraps both in one object with status, columns and rows members.
      string jsonRows = galrarix.Query.Library.Render.ConvertDataSourceToJson(ds, true, galrarix.Query.Library.Render.ColumnCodeMode.UseCodes, false, "", true);

      string jsonHeader = "";
      // Starts at -1 and is incremented before use, so the columns get field names f0, f1, f2 and
      // so on in order.
      int j = -1;
      foreach (ColumnItem c in ds.column.items)
      {
        // The separator is written before every entry except the first, so the array never ends
        // with a trailing comma.
        if (jsonHeader.Length > 0)
          jsonHeader += ",\r\n";
        j += 1;
        // hidden is lower-cased to give a bare JSON true or false, while showTotal and the data
        // types are written as quoted enum names; format is always empty.
        jsonHeader += "" +
          "{ \"field\": \"f" + j.ToString() + "\", " +
          "\"uniqueCode\": \"" + Strings.JSONEncode(c.uniqueCode) + "\", " +
          "\"caption\": \"" + Strings.JSONEncode(c.caption) + "\", " +
          "\"header\": \"" + Strings.JSONEncode(c.header) + "\", " +
          "\"dataTypeBase\": \"" + c.dataTypeBase.ToString() + "\", " +
          "\"dataType\": \"" + c.dataType.ToString() + "\", " +
          "\"hidden\": " + c.hidden.ToString().ToLower() + ", " +
          "\"showTotal\": \"" + c.showTotal.ToString() + "\", " +
          "\"format\": \"\"," +
          " \"attr\": \"" + Strings.JSONEncode(c.attr.ToString()) + "\" }";
      }
      // With no columns the array holds only the brackets and line breaks.
      jsonHeader = "[\r\n" + jsonHeader + "\r\n]\r\n";

      string json = "" +
        "{\r\n" +
        "  \"status\": { \"errorMessage\": \"\" } ,\r\n" +
        "  \"columns\":" + jsonHeader + ",\r\n" +
        "  \"rows\":\r\n" + jsonRows + "\r\n" +
        "}\r\n";
      return json;
    }

    public int ColumnCount(Results ds)
    {
      return ds.column.items.Count;
    }

    public int ColumnAdd(Results ds, ColumnItem col)
    {
      ds.column.Add(col);
      // Index of the added column; adding to a set that already has two columns returns 2.
      return ds.column.items.Count - 1;
    }

    public int ColumnAdd(Results ds, string uniqueCode, string caption)
    {
      // Shorter overloads default to String type, not hidden and an empty format.
      return this.ColumnAdd(ds, uniqueCode, caption, "String", false, "");
    }

    public int ColumnAdd(Results ds, string uniqueCode, string caption, string dataType)
    {
      return this.ColumnAdd(ds, uniqueCode, caption, dataType, false, "");
    }

    public int ColumnAdd(Results ds, string uniqueCode, string caption, string dataType, bool hidden)
    {
      return this.ColumnAdd(ds, uniqueCode, caption, dataType, hidden, "");
    }

    public int ColumnAdd(Results ds, string uniqueCode, string caption, string dataType, bool hidden, string format)
    {
      ColumnItem col = new ColumnItem();
      col.caption = caption;
      col.uniqueCode = uniqueCode;
      col.hidden = hidden;
      // find the enums code coresponding to the string dataType passed in here
      col.dataType = Field.CalDataType.String; // defalt
      // Enum names are compared case-insensitively, so "string" matches String; a name that
      // matches no member keeps the String default.
      foreach (Field.CalDataType dtx in Enum.GetValues(typeof(Field.CalDataType)))
      {
        if (dtx.ToString().Equals(dataType, StringComparison.OrdinalIgnoreCase))
        {
          col.dataType = dtx;
          break;
        }
      }
      // The base type is derived from the resolved data type, so the two stay consistent.
      col.dataTypeBase = Library.Types.GetDataTypeBase(col.dataType);
      ds.column.Add(col);
      return ds.column.items.Count - 1;
    }

    public ColumnItem ColumnNew()
    {
      return new ColumnItem();
    }
    public ColumnItem ColumnGet(Results ds, int colIndex)
    {
      // Any index below 0 or at or past the count returns null; with three columns only 0 to 2 are
      // valid.
      if (colIndex < 0 || colIndex > ds.column.items.Count - 1)
        return null;
      return ds.column.items[colIndex];
    }



    public int RowCount(Results ds)
    {
      return ds.row.items.Count;
    }
    public RowItem RowNew()
    {
      return new RowItem();
    }
    public int RowAdd(Results ds, RowItem row)
    {
      ds.row.Add(row);
      return ds.row.items.Count - 1;
    }
    public RowItem RowGet(Results ds, int rowIndex)
    {
      if (rowIndex < 0 || rowIndex > ds.row.items.Count - 1)
        return null;
      return ds.row.items[rowIndex];
    }

    // js("rows.rowValueGet(dsRows, i e.g. 0, j e.g 0 ) + " <br>");    
    public Object RowValueGet(Results ds, int rowIndex, int cellIndex)
    {
      // Both the row index and the cell index are checked, so a short row returns null for a
      // missing cell rather than throwing.
      if (rowIndex < 0 || rowIndex > ds.row.items.Count - 1)
        return null;
      RowItem ri = ds.row.items[rowIndex];
      if (cellIndex < 0 || cellIndex > ri.cell.Count - 1)
        return null;
      return ri.cell[cellIndex].value;
    }

    public int RowValueCount(RowItem row)
    {
      // A null row counts as having zero cells.
      if (row == null)
        return 0;
      return row.cell.Count;
    }

    public int RowValueAdd(RowItem row, object value)
    {
      // The value is wrapped in a new cell at the end of the row, and the return is that cell's
      // index.
      row.cell.Add(new CellItem(value));
      return row.cell.Count - 1;
    }

    public void RowCategorySet(RowItem row, string value)
    {
      row.cat = value;
    }
    public string RowCategoryGet(RowItem row)
    {
      return row.cat;
    }


  }
}
