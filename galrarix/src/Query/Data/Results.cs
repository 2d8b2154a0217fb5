/*
 * Defines the XML-serializable data model for query results: a column list with per-column
 * metadata, rows of cells, debug timings and SQL text, batches that pair results with a status,
 * and colour formatting rules. Cells are matched to columns by position, so cell i of a row
 * belongs to column i of the column list, hidden columns included. Results writes and reads itself
 * through a shared serialization helper, and Clone is a round trip through an XML string. Transfer
 * flattens a result into the DataSimple shape, in which every cell is a string. ColumnItem parses
 * its caption and attr strings for group headers, width and dynamic-column markers.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Xml.Serialization;

namespace galrarix.Query.Data
{
  /// <summary>
  /// Pairs one result set with its status. status starts as a fresh Item, while results starts null
  /// until it is assigned.
  /// </summary>
  [Serializable]
  [XmlType(Namespace = "Query.Data", TypeName = "QueryDataBatchItem")]
  public class BatchItem
  {
    public galrarix.Query.Data.Results results;
    public galrarix.Query.Status.Item status = new galrarix.Query.Status.Item();

    public BatchItem()
    {
    }

    /// <summary>
    /// Stores both references exactly as passed, which replaces the default status, so passing null
    /// for status leaves it null.
    /// </summary>
    public BatchItem(galrarix.Query.Data.Results results, galrarix.Query.Status.Item status)
    {
      this.results = results;
      this.status = status;
    }
  }

  [Serializable]
  [XmlType(Namespace = "Query.Data", TypeName = "QueryDataBatchList")]
  public class BatchList
  {
    public List<galrarix.Query.Data.BatchItem> items = new List<galrarix.Query.Data.BatchItem>();

    public BatchList()
    {
    }
  }

  /// <summary>
  /// column is created empty, but row and debug start null. RowValueGetBasedOnColumnName and
  /// Transfer check row for null; Transfer does not check column.
  /// </summary>
  [Serializable]
  [XmlType(Namespace = "Query.Data", TypeName = "QueryDataResults")]
  public class Results
  {
    [XmlElement("Columns")]
    public galrarix.Query.Data.ColumnList column = new galrarix.Query.Data.ColumnList();
    [XmlElement("Rows")]
    public galrarix.Query.Data.RowList row;
    [XmlElement("Debug")]
    public galrarix.Query.Data.Debug debug;

    public Results()
    {
    }

    /// <summary>
    /// The writers and readers all go through the library Serialize helpers, and the readers pass
    /// this instance's runtime type to choose the target type.
    /// </summary>
    public void SerializeWriteFile(string filename) => galrarix.Library.Serialize.XmlFileWrite(filename, this);

    public string SerializeWriteString() => galrarix.Library.Serialize.XmlStringWrite(this);

    /// <summary>
    /// Returns a newly read object cast to Results. The instance it is called on supplies only its
    /// type and is not filled in.
    /// </summary>
    public galrarix.Query.Data.Results SerializeFileRead(string filename) => (galrarix.Query.Data.Results) galrarix.Library.Serialize.XmlFileRead(filename, this.GetType());

    public galrarix.Query.Data.Results SerializeReadString(string buffer) => (galrarix.Query.Data.Results) galrarix.Library.Serialize.XmlStringRead(buffer, this.GetType());

    /// <summary>
    /// Makes a deep copy by writing this object to an XML string and reading it back, so the copy
    /// holds only what that round trip preserves.
    /// </summary>
    public galrarix.Query.Data.Results Clone() => this.SerializeReadString(this.SerializeWriteString());

    /// <summary>
    /// Scans every column, hidden ones included, in list order. A column matches when its
    /// uniqueCode equals name or starts with name followed by a colon, so "amt" matches both "amt"
    /// and "amt:sum", and whichever of the two comes first wins. The cell at the matched column's
    /// position is returned. Null is returned when either list is null, no column matches, or the
    /// row is too short.
    /// </summary>
    public object RowValueGetBasedOnColumnName(string name, galrarix.Query.Data.RowItem row)
    {
      if (this.column == null || this.row == null)
        return null;
      for (int index = 0; index < this.column.items.Count; ++index)
      {
        if (this.column.items[index].uniqueCode.Equals(name))
        {
          // A row with fewer cells than columns yields null here rather than throwing.
          if (index >= row.cell.Count)
            return null;
          return row.cell[index].value;
        }
        if (this.column.items[index].uniqueCode.StartsWith(name + ":"))
        {
          if (index >= row.cell.Count)
            return null;
          return row.cell[index].value;
        }
      }
      return null;
    }

    /// <summary>
    /// Copies each column's metadata into a new DataSimple column. It then converts every cell to a
    /// string, choosing the conversion from the dataTypeBase of the column at the same position.
    /// </summary>
    public galrarix.Query.DataSimple.Results Transfer()
    {
      galrarix.Query.DataSimple.Results results = new galrarix.Query.DataSimple.Results();
      foreach (galrarix.Query.Data.ColumnItem sourceColumn in this.column.items)
      {
        galrarix.Query.DataSimple.ColumnItem simpleColumn = new galrarix.Query.DataSimple.ColumnItem(sourceColumn.header, sourceColumn.caption, sourceColumn.dataType, sourceColumn.dataTypeBase, sourceColumn.uniqueCode);
        simpleColumn.format = sourceColumn.format;
        simpleColumn.hidden = sourceColumn.hidden;
        simpleColumn.showTotal = sourceColumn.showTotal;
        simpleColumn.attr = sourceColumn.attr;
        results.column.Add(simpleColumn);
      }
      // A null row list produces a result that has columns but no rows.
      if (this.row != null)
      {
        foreach (galrarix.Query.Data.RowItem rowItem in this.row.items)
        {
          galrarix.Query.DataSimple.RowItem row = new galrarix.Query.DataSimple.RowItem();
          row.cat = rowItem.cat;
          // index tracks the cell position so that each cell is converted by its own column's
          // type. It must advance on the null path as well as after the switch, or later cells
          // would use the wrong column.
          int index = 0;
          foreach (galrarix.Query.Data.CellItem cell in rowItem.cell)
          {
            // A null value becomes an empty string without looking at the column type.
            if (cell.value == null)
            {
              row.cell.Add("");
              ++index;
              continue;
            }
            switch (results.column.items[index].dataTypeBase)
            {
              case galrarix.Schema.Field.CalDataTypeBase.String:
                row.cell.Add(cell.value.ToString());
                break;
              case galrarix.Schema.Field.CalDataTypeBase.Number:
                // Numbers use their default string form with every comma turned into a dot, so a
                // value shown as "1234,5" under a comma-decimal culture becomes "1234.5".
                row.cell.Add(cell.value.ToString().Replace(",", "."));
                break;
              case galrarix.Schema.Field.CalDataTypeBase.Date:
                row.cell.Add(galrarix.Library.Strings.FormatObject(cell.value));
                break;
              case galrarix.Schema.Field.CalDataTypeBase.Time:
                row.cell.Add(galrarix.Library.Strings.FormatObject(cell.value));
                break;
              case galrarix.Schema.Field.CalDataTypeBase.Binary:
                // Byte arrays become Base64 text, for example the bytes 1, 2, 3 become "AQID". Any
                // other value in a binary column falls back to FormatObject.
                if (cell.value is byte[])
                {
                  row.cell.Add(Convert.ToBase64String((byte[]) cell.value));
                  break;
                }
                row.cell.Add(galrarix.Library.Strings.FormatObject(cell.value));
                break;
              case galrarix.Schema.Field.CalDataTypeBase.Other:
                row.cell.Add(galrarix.Library.Strings.FormatObject(cell.value));
                break;
              default:
                row.cell.Add(galrarix.Library.Strings.FormatObject(cell.value));
                break;
            }
            ++index;
          }
          results.row.Add(row);
        }
      }
      return results;
    }
  }

  /// <summary>
  /// Holds the timing figures in milliseconds and the SQL text for one query run. The string fields
  /// start empty rather than null.
  /// </summary>
  [Serializable]
  [XmlType(Namespace = "Query.Data", TypeName = "QueryDataDebug")]
  public class Debug
  {
    public double milliSecSqlExecution;
    public double milliSecSqlProcess;
    public double milliSecSqlGetData;
    public string sqlCommand = "";
    public string sqlUnresolved = "";
    public string queryBuffer = "";

    public Debug()
    {
    }
  }

  /// <summary>
  /// Describes one output column. attr is a free-form string that carries embedded markers such as
  /// a width marker and a dynamic-column marker, which the Get methods below parse. format has no
  /// XmlAttribute, so it is serialized as a child element rather than as an attribute.
  /// </summary>
  [Serializable]
  [XmlType(Namespace = "Query.Data", TypeName = "QueryDataColumnItem")]
  public class ColumnItem
  {
    [XmlAttribute("caption")]
    public string caption = "";
    [XmlAttribute("header")]
    public string header = "";
    [XmlAttribute("dataType")]
    public galrarix.Schema.Field.CalDataType dataType;
    [XmlAttribute("dataTypeBase")]
    public galrarix.Schema.Field.CalDataTypeBase dataTypeBase;
    [XmlAttribute("uniqueCode")]
    public string uniqueCode = "";
    [XmlAttribute("group")]
    public string group = "";
    [XmlAttribute("total")]
    public galrarix.Schema.Field.OutputShowTotal showTotal;
    [XmlAttribute("hidden")]
    public bool hidden;
    [XmlAttribute("nulls")]
    public bool showNulls;
    [XmlAttribute("attr")]
    public string attr = "";
    public galrarix.Query.Command.OutputFormat format;

    public ColumnItem()
    {
    }

    /// <summary>
    /// This shorter constructor sets both type fields to String.
    /// </summary>
    public ColumnItem(string caption, string uniqueCode)
    {
      this.caption = caption;
      this.uniqueCode = uniqueCode;
      this.dataType = galrarix.Schema.Field.CalDataType.String;
      this.dataTypeBase = galrarix.Schema.Field.CalDataTypeBase.String;
    }

    public ColumnItem(
      string header,
      string caption,
      galrarix.Schema.Field.CalDataType dataType,
      galrarix.Schema.Field.CalDataTypeBase dataTypeBase,
      string uniqueCode)
    {
      this.header = header;
      this.caption = caption;
      this.uniqueCode = uniqueCode;
      this.dataType = dataType;
      this.dataTypeBase = dataTypeBase;
    }

    /// <summary>
    /// Returns 0 when attr is null or empty, has no width marker, or the block lookup fails.
    /// Otherwise it converts the text between "&lt;cWidth:" and "/&gt;" with ValInt, so an attr of
    /// "&lt;cWidth:120/&gt;" gives 120.
    /// </summary>
    public int GetFormatWidth()
    {
      if (this.attr == null)
        return 0;
      if (this.attr.Length <= 0 || !this.attr.Contains("<cWidth:"))
        return 0;
      string str;
      // attr is passed by ref, so the helper is able to reassign the field itself.
      return galrarix.Library.Strings.FindBlock("<cWidth:", "/>", ref this.attr, out string _, out str) ? galrarix.Library.Data.ValInt(str) : 0;
    }

    /// <summary>
    /// The default form drops the group header line, folds line breaks and tabs into spaces, and
    /// unwraps a div caption.
    /// </summary>
    public string CaptionGroom() => this.CaptionGroom(false, false, false);

    public string CaptionGroom(bool allowWhiteSpace, bool allowHTLM) => this.CaptionGroom(false, allowHTLM, false);

    /// <summary>
    /// A caption that starts with "Group=" keeps a group header on its first line. That line is
    /// split off at the first CRLF, or else at whichever of LF or CR comes first. Without preview
    /// the header line is dropped. With preview the header is kept without "Group=" or any
    /// "|Style=" suffix and is rejoined with CRLF. For example, "Group=Sales|Style=x\r\nAmount"
    /// becomes "Amount" without preview, and "Sales\r\nAmount" with preview before the whitespace
    /// folding.
    /// </summary>
    public string CaptionGroom(bool allowWhiteSpace, bool allowHTLM, bool previewHeaerGroup)
    {
      if (this.caption.Length == 0)
        return "";
      string str = this.caption;
      if (str.StartsWith("Group="))
      {
        int crlfIndex = str.IndexOf("\r\n");
        int lfIndex = str.IndexOf("\n");
        int crIndex = str.IndexOf("\r");
        if (previewHeaerGroup)
        {
          string res = str;
          if (crlfIndex > 0)
          {
            res = galrarix.Library.Strings.ReplaceFirst(galrarix.Library.Strings.MidZ(str, 0, crlfIndex), "Group=", "");
            str = galrarix.Library.Strings.MidZ(str, crlfIndex + 2, 10000);
          }
          else if (lfIndex > 0 && (lfIndex < crIndex || crIndex <= 0))
          {
            res = galrarix.Library.Strings.ReplaceFirst(galrarix.Library.Strings.MidZ(str, 0, lfIndex), "Group=", "");
            str = galrarix.Library.Strings.MidZ(str, lfIndex + 1, 10000);
          }
          else if (crIndex > 0 && (crIndex < lfIndex || lfIndex <= 0))
          {
            res = galrarix.Library.Strings.ReplaceFirst(galrarix.Library.Strings.MidZ(str, 0, crIndex), "Group=", "");
            str = galrarix.Library.Strings.MidZ(str, crIndex + 1, 10000);
          }
          // The style suffix is searched case-insensitively, both with and without a space after
          // the bar, and everything from the bar onward is cut off the header.
          if (res.ToLower().Contains("|Style=".ToLower()))
          {
            int styleIndex = res.ToLower().IndexOf("|Style=".ToLower());
            galrarix.Library.Strings.MidZ(res, styleIndex + "|Style=".Length, 10000);
            res = galrarix.Library.Strings.MidZ(res, 0, styleIndex).TrimEnd();
          }
          else if (res.ToLower().Contains("| Style=".ToLower()))
          {
            int styleIndex = res.ToLower().IndexOf("| Style=".ToLower());
            galrarix.Library.Strings.MidZ(res, styleIndex + "| Style=".Length, 10000);
            res = galrarix.Library.Strings.MidZ(res, 0, styleIndex).TrimEnd();
          }
          str = res + "\r\n" + str;
        }
        else if (crlfIndex > 0)
        {
          str = galrarix.Library.Strings.MidZ(str, crlfIndex + 2, 10000);
        }
        else if (lfIndex > 0 && (lfIndex < crIndex || crIndex <= 0))
        {
          str = galrarix.Library.Strings.MidZ(str, lfIndex + 1, 10000);
        }
        else if (crIndex > 0 && (crIndex < lfIndex || lfIndex <= 0))
        {
          str = galrarix.Library.Strings.MidZ(str, crIndex + 1, 10000);
        }
      }
      // "\n\r" is replaced before the single characters so that a reversed pair becomes one space.
      // The double-space replacement runs once, so three or four spaces in a row still leave two.
      if (!allowWhiteSpace)
      {
        if (str.Contains("\n") || str.Contains("\r") || str.Contains("\t"))
          str = str.Replace("\n\r", " ").Replace("\r\n", " ").Replace("\n", " ").Replace("\r", " ").Replace("\t", " ");
        str = str.Replace("  ", " ");
      }
      // Unwraps a caption only when it starts with "<div" and its trimmed form ends with "</div>".
      // The text after the opening tag's ">" becomes the caption.
      if (!allowHTLM && str.StartsWith("<div") && str.Trim().EndsWith("</div>"))
      {
        string blockStart;
        string block;
        if (galrarix.Library.Strings.FindBlock("<div", "</div>", ref str, out blockStart, out block) && block.Contains(">"))
        {
          str = galrarix.Library.Strings.MidZ(block, block.IndexOf(">") + 1, block.Length);
          // The br tags turn into CRLF after the whitespace folding above, so line breaks can come
          // back even when allowWhiteSpace is false.
          if (str.Contains("br"))
            str = str.Replace("<br>", "\r\n").Replace("</br>", "\r\n").Replace("<br />", "\r\n");
          // When an img tag carries a text= value, the caption becomes that value cut at the first
          // & or, failing that, at the first apostrophe, and then URL-decoded.
          if (str.Contains("<img ") && str.Contains("text=") && galrarix.Library.Strings.FindBlock("text=", ">", ref str, out blockStart, out block))
          {
            if (block.Contains("&"))
              block = galrarix.Library.Strings.MidZ(block, 0, block.IndexOf("&"));
            else if (block.Contains("'"))
              block = galrarix.Library.Strings.MidZ(block, 0, block.IndexOf("'"));
            str = galrarix.Library.Strings.UrlDecode(block);
          }
        }
        // Repeated spaces are collapsed once more on the div path, even when the block lookup
        // failed and str kept its original value.
        return str.Replace("  ", " ");
      }
      return str;
    }

    /// <summary>
    /// A "&lt;dynamic&gt;" marker in attr makes the column dynamic. The exact text
    /// "&lt;dynamic&gt;index=0" marks the parent, and any other dynamic marker marks a child.
    /// </summary>
    public galrarix.Query.Data.ColumnItem.DynamicType GetDynamicType()
    {
      if (this.attr.Length == 0)
        return galrarix.Query.Data.ColumnItem.DynamicType.None;
      return this.attr.Contains("<dynamic>") ? (this.attr.Contains("<dynamic>index=0") ? galrarix.Query.Data.ColumnItem.DynamicType.IsParent : galrarix.Query.Data.ColumnItem.DynamicType.IsChild) : galrarix.Query.Data.ColumnItem.DynamicType.None;
    }

    /// <summary>
    /// A parent returns 0 without parsing. For a child, the number after "&lt;dynamic&gt;index=" is
    /// read up to the next | or &lt;, so "&lt;dynamic&gt;index=3|group=2|value=North" gives 3.
    /// </summary>
    public int GetDynamicIndex()
    {
      switch (this.GetDynamicType())
      {
        case galrarix.Query.Data.ColumnItem.DynamicType.None:
          return -1;
        case galrarix.Query.Data.ColumnItem.DynamicType.IsParent:
          return 0;
        case galrarix.Query.Data.ColumnItem.DynamicType.IsChild:
          int startIndex = this.attr.IndexOf("<dynamic>index=") + "<dynamic>index=".Length;
          string str = galrarix.Library.Strings.MidZ(this.attr, startIndex, 10000);
          if (str.Contains("|"))
            str = galrarix.Library.Strings.MidZ(str, 0, str.IndexOf("|"));
          if (str.Contains("<"))
            str = galrarix.Library.Strings.MidZ(str, 0, str.IndexOf("<"));
          return galrarix.Library.Data.ValInt(str);
        default:
          return -1;
      }
    }

    /// <summary>
    /// Reads the number after "group=" up to the next | or &lt;. In the example
    /// "&lt;dynamic&gt;index=3|group=2|value=North" the result is 2. A column that is not dynamic
    /// returns -1.
    /// </summary>
    public int GetDynamicGroup()
    {
      switch (this.GetDynamicType())
      {
        case galrarix.Query.Data.ColumnItem.DynamicType.None:
          return -1;
        case galrarix.Query.Data.ColumnItem.DynamicType.IsParent:
        case galrarix.Query.Data.ColumnItem.DynamicType.IsChild:
          int startIndex = this.attr.IndexOf("<dynamic>index=") + "<dynamic>index=".Length;
          string str = galrarix.Library.Strings.MidZ(this.attr, startIndex, 10000);
          int groupIndex = str.IndexOf("group=");
          string s = galrarix.Library.Strings.MidZ(str, groupIndex + "group=".Length, 10000);
          if (s.Contains("|"))
            s = galrarix.Library.Strings.MidZ(s, 0, s.IndexOf("|"));
          if (s.Contains("<"))
            s = galrarix.Library.Strings.MidZ(s, 0, s.IndexOf("<"));
          return galrarix.Library.Data.ValInt(s);
        default:
          return -1;
      }
    }

    /// <summary>
    /// Returns the text after "value=" up to the next | or &lt;, so the same example gives "North".
    /// A column that is not dynamic returns an empty string.
    /// </summary>
    public string GetDynamicFilterValue()
    {
      switch (this.GetDynamicType())
      {
        case galrarix.Query.Data.ColumnItem.DynamicType.None:
          return "";
        case galrarix.Query.Data.ColumnItem.DynamicType.IsParent:
        case galrarix.Query.Data.ColumnItem.DynamicType.IsChild:
          int startIndex = this.attr.IndexOf("<dynamic>index=") + "<dynamic>index=".Length;
          string str = galrarix.Library.Strings.MidZ(this.attr, startIndex, 10000);
          int valueIndex = str.IndexOf("value=");
          string s = galrarix.Library.Strings.MidZ(str, valueIndex + "value=".Length, 10000);
          if (s.Contains("|"))
            s = galrarix.Library.Strings.MidZ(s, 0, s.IndexOf("|"));
          if (s.Contains("<"))
            s = galrarix.Library.Strings.MidZ(s, 0, s.IndexOf("<"));
          return s;
        default:
          return "";
      }
    }

    /// <summary>
    /// Null and DBNull both become "&lt;Null&gt;". The numeric formats use the current culture:
    /// under en-US, 1234.5 as Decimal gives "1,234.50", and 0.25 as Percentage gives "25.00%",
    /// because the P format multiplies by 100.
    /// </summary>
    public string FormatCellValue(object value)
    {
      if (value == DBNull.Value || value == null)
        return "<Null>";

      switch (this.dataType)
      {
        case galrarix.Schema.Field.CalDataType.String:
          return value.ToString();
        case galrarix.Schema.Field.CalDataType.Integer:
          return value.ToString();
        case galrarix.Schema.Field.CalDataType.Decimal:
          return string.Format("{0:N}", value);
        case galrarix.Schema.Field.CalDataType.Currency:
          return string.Format("{0:N2}", value);
        case galrarix.Schema.Field.CalDataType.Percentage:
          return string.Format("{0:P}", value);
        case galrarix.Schema.Field.CalDataType.Date:
          // DateTime values are formatted as a short date directly. Other values go through the
          // library date check and become a short date only if they parse, and otherwise fall back
          // to ToString.
          if (value is DateTime || value is DateTimeOffset)
            return string.Format("{0:d}", value);
          return galrarix.Library.Data.IsDate(value, false) ? string.Format("{0:d}", galrarix.Library.Data.ValDate(value, false)) : value.ToString();
        case galrarix.Schema.Field.CalDataType.BinaryPicture:
        case galrarix.Schema.Field.CalDataType.BinaryDocument:
        case galrarix.Schema.Field.CalDataType.BinarySound:
        case galrarix.Schema.Field.CalDataType.BinaryVideo:
          // A ToString that throws for a binary value breaks out of the switch, and the method
          // then returns an empty string.
          try
          {
            return value.ToString();
          }
          catch
          {
            break;
          }
        default:
          return value.ToString();
      }
      return "";
    }

    public enum DynamicType
    {
      None,
      IsParent,
      IsChild,
    }
  }

  [Serializable]
  [XmlType(Namespace = "Query.Data", TypeName = "QueryDataColumnList")]
  public class ColumnList
  {
    [XmlElement("ColumnItem")]
    public List<galrarix.Query.Data.ColumnItem> items = new List<galrarix.Query.Data.ColumnItem>();

    public ColumnList()
    {
    }

    public void Add(galrarix.Query.Data.ColumnItem columnItem) => this.items.Add(columnItem);

    /// <summary>
    /// By default the result is a position among visible columns only. With columns A (hidden), B
    /// and C, code "C" gives 1, or 2 when skipHidden is false. A hidden column with a matching code
    /// is passed over while skipping, and the first match wins when codes repeat.
    /// </summary>
    public int FindCellIndexByUniqueCode(string uniqueCode, bool skipHidden = true)
    {
      int cellIndexByUniqueCode = -1;
      for (int index = 0; index < this.items.Count; ++index)
      {
        if (!skipHidden || !this.items[index].hidden)
        {
          ++cellIndexByUniqueCode;
          if (this.items[index].uniqueCode.Equals(uniqueCode))
            return cellIndexByUniqueCode;
        }
      }
      return -1;
    }

    /// <summary>
    /// Counts visible positions the same way but matches on the groomed caption with spaces
    /// removed, ignoring case. For example, the search "totals" matches the caption "Total Sales".
    /// An empty search matches the first visible column.
    /// </summary>
    public int FindCellIndexByCaptionContains(string search)
    {
      int cellIndexByCaptionContains = -1;
      search = search.Replace(" ", "").ToLower();
      for (int index = 0; index < this.items.Count; ++index)
      {
        if (!this.items[index].hidden)
        {
          ++cellIndexByCaptionContains;
          if (this.items[index].CaptionGroom().Replace(" ", "").ToLower().Contains(search))
            return cellIndexByCaptionContains;
        }
      }
      return -1;
    }

    /// <summary>
    /// Unlike the index search, this search also looks at hidden columns, and it returns the first
    /// matching item or null.
    /// </summary>
    public galrarix.Query.Data.ColumnItem FindCellItemByCaptionContains(string search)
    {
      search = search.Replace(" ", "").ToLower();
      for (int index = 0; index < this.items.Count; ++index)
      {
        if (this.items[index].CaptionGroom().Replace(" ", "").ToLower().Contains(search))
          return this.items[index];
      }
      return (galrarix.Query.Data.ColumnItem) null;
    }

    public galrarix.Query.Data.ColumnItem FindItemByUniqueCode(string uniqueCode)
    {
      for (int index = 0; index < this.items.Count; ++index)
      {
        if (this.items[index].uniqueCode.Equals(uniqueCode))
          return this.items[index];
      }
      return null;
    }

    /// <summary>
    /// Maps an index over all columns to a position among visible ones. With A (hidden), B and C,
    /// index 2 gives 1. A hidden or out-of-range index is returned unchanged.
    /// </summary>
    public int ConvertIndexToVisibleIndex(int index)
    {
      int startIndex = 0;
      for (int columnIndex = 0; columnIndex < this.items.Count; ++columnIndex)
      {
        if (!this.items[columnIndex].hidden)
        {
          if (columnIndex == index)
            return startIndex;
          ++startIndex;
        }
      }
      return index;
    }
  }

  /// <summary>
  /// Describes one formatting rule. category selects the kind of rule, and the two colours are
  /// stored as names or colour strings to be turned into Color by ConvertToDrawingColor.
  /// </summary>
  [Serializable]
  [XmlType(Namespace = "Query.Data", TypeName = "QueryDataFormatItem")]
  public class FormatItem
  {
    public galrarix.Query.Data.FormatItem.Category category;
    public int colIndex;
    public int colIndex2;
    public bool state;
    public string foreColor = "";
    public string backColor = "";
    public string value = "";

    public FormatItem()
    {
    }

    /// <summary>
    /// An empty or null input, or any input that fails to parse, gives LightYellow. The light
    /// palette names map to fixed pastel values. With acceptHeaderColors set, the plain names such
    /// as "red" map to the same pastels. "grey" is tested first and returns Gray, so the
    /// header-colour grey branch further down is never reached.
    /// </summary>
    public Color ConvertToDrawingColor(string rawColor, bool acceptHeaderColors = false)
    {
      if (string.IsNullOrEmpty(rawColor))
        return Color.LightYellow;
      try
      {
        string lower = rawColor.ToLower();
        if (lower.Equals("grey"))
          return Color.Gray;
        if (lower.Equals("white"))
          return Color.White;
        if (lower.Equals("black"))
          return Color.Black;
        if (lower.Equals("lightred") || acceptHeaderColors && lower.Equals("red"))
          return ColorTranslator.FromHtml("#F8DADA");
        if (lower.Equals("lightblue") || acceptHeaderColors && lower.Equals("blue"))
          return ColorTranslator.FromHtml("#CBE3FF");
        if (lower.Equals("lightpurple") || acceptHeaderColors && lower.Equals("purple"))
          return ColorTranslator.FromHtml("#D9C1E1");
        if (lower.Equals("lightyellow") || acceptHeaderColors && lower.Equals("yellow"))
          return ColorTranslator.FromHtml("#FFF6B0");
        if (lower.Equals("lightcyan") || acceptHeaderColors && lower.Equals("cyan"))
          return ColorTranslator.FromHtml("#B5F5F5");
        if (lower.Equals("lightsky") || acceptHeaderColors && lower.Equals("sky"))
          return ColorTranslator.FromHtml("#B5F5F5");
        if (lower.Equals("lightgreen") || acceptHeaderColors && lower.Equals("green"))
          return ColorTranslator.FromHtml("#D5E9D5");
        if (lower.Equals("lightpink") || acceptHeaderColors && lower.Equals("pink"))
          return ColorTranslator.FromHtml("#F8DADA");
        if (lower.Equals("lightorange") || acceptHeaderColors && lower.Equals("orange"))
          return ColorTranslator.FromHtml("#FFDDC8");
        if (lower.Equals("lightbrown") || acceptHeaderColors && lower.Equals("brown"))
          return ColorTranslator.FromHtml("#EBDDE2");
        if (lower.Equals("lightgray") || acceptHeaderColors && lower.Equals("gray"))
          return ColorTranslator.FromHtml("#EEEEEE");
        if (lower.Equals("lightgrey") || acceptHeaderColors && lower.Equals("grey"))
          return ColorTranslator.FromHtml("#EEEEEE");
        if (lower.Equals("darkred"))
          return ColorTranslator.FromHtml("#AC1525");
        if (lower.Equals("darkblue"))
          return ColorTranslator.FromHtml("#003077");
        if (lower.Equals("darkpurple"))
          return ColorTranslator.FromHtml("#563D7C");
        if (lower.Equals("darkyellow"))
          return ColorTranslator.FromHtml("#EAC117");
        if (lower.Equals("darkgreen"))
          return ColorTranslator.FromHtml("#008055");
        if (lower.Equals("darkgray") || lower.Equals("darkgrey"))
          return ColorTranslator.FromHtml("#424242");
        // Any name not listed above is passed lowercased to ColorTranslator.FromHtml, which
        // accepts hex strings and the standard colour names.
        return lower.Equals("darkorange") ? ColorTranslator.FromHtml("#E56717") : (lower.Equals("darkbrown") ? ColorTranslator.FromHtml("#663300") : ColorTranslator.FromHtml(lower));
      }
      catch
      {
        return Color.LightYellow;
      }
    }

    public enum Category
    {
      None,
      Clear,
      BackColor,
      ForeColor,
      RowVisible,
      ColumnVisible,
      ColumnText,
    }
  }

  /// <summary>
  /// Holds the formatting rules in the order they were added, serialized as repeated FormatItem
  /// elements.
  /// </summary>
  [Serializable]
  [XmlType(Namespace = "Query.Data", TypeName = "QueryDataFormatList")]
  public class FormatList
  {
    [XmlElement("FormatItem")]
    public List<galrarix.Query.Data.FormatItem> items = new List<galrarix.Query.Data.FormatItem>();

    public FormatList()
    {
    }

    public void Add(galrarix.Query.Data.FormatItem formatItem) => this.items.Add(formatItem);
  }

  /// <summary>
  /// Holds one cell value as an untyped object, serialized under the element name "val".
  /// </summary>
  [Serializable]
  [XmlType(Namespace = "Query.Data", TypeName = "QueryDataCellItem")]
  public class CellItem
  {
    [XmlElement("val")]
    public object value;

    public CellItem()
    {
    }

    public CellItem(object value) => this.value = value;
  }
}
