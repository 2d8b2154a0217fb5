/*
 * Reads Excel worksheet data-validation XML and turns it into Kendo UI spreadsheet validation
 * items. It also turns mdList and mdSheet cell formulas into table definitions, which it registers
 * in the table, named-range and storage lists. SheetDataValidationProcess finds both the
 * extension-list container and the plain dataValidations node and passes each to
 * SheetDataValidationProcessXml, which makes one item for every sqref area. SheetListAndSheetsSet
 * builds a table region below the formula cell, sizes it from stored counts or by scanning cells,
 * and maps each column to a query output name through SheetValidationDataColumnMapToOutputName,
 * which reads the error text of a validation placed on that column's cells. The worksheet in _ws
 * is shared by every method, and _wsDataValidationsXml caches raw validation XML for the sheet
 * named in _wsDataValidationsXmlSheet.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml;

namespace galrarix.Library
{
  public partial class KendoExcelLib
  {
    /// <summary>
    /// Finds a validation element with no type attribute whose sqref names formulaCellRef, either
    /// alone or as one end of a range, and reads its error text "Columns:n,Rows:m" as the table
    /// size. Only the children of the first node in the list are examined. It returns true only
    /// when both counts are positive. Any exception, including one from an empty node list, is
    /// swallowed and gives false.
    /// </summary>
    public bool SheetListAndSheetRowColCountGetXml(XmlNodeList x14_dataValidationsXml, string formulaCellRef, out int rowCount, out int colCount)
    {
      // -1 means "not found", and the caller sees it whenever the method returns before parsing a
      // count.
      rowCount = -1;
      colCount = -1;

      try
      {
        foreach (XmlElement x14_dataValidationsXmlElement in x14_dataValidationsXml[0].ChildNodes)
        {
          // Both the x14 extension element name and the plain element name are accepted, so the
          // method works on either container.
          if (!x14_dataValidationsXmlElement.Name.Equals("x14:dataValidation") && !x14_dataValidationsXmlElement.Name.Equals("dataValidation"))
          {
            continue;
          }
          // Typed elements are real validations. Only untyped ones carry the size text here, which
          // is the opposite of the check in SheetDataValidationProcessXml.
          if (x14_dataValidationsXmlElement.HasAttribute("type"))
          {
            continue;
          }
          // The x14 form stores the range in an xm:sqref child, and the plain form stores it in an
          // sqref attribute, which is read as the fallback.
          string validationRange = XmlTextSectionGet(x14_dataValidationsXmlElement.InnerXml, "<xm:sqref ", "<xm:sqref>", "</xm:sqref>").Trim();
          if (validationRange.Length == 0 && x14_dataValidationsXmlElement.HasAttribute("sqref"))
          {
            validationRange = x14_dataValidationsXmlElement.Attributes["sqref"].Value.Trim();
          }
          if (validationRange.Length == 0 || !validationRange.Contains(formulaCellRef))
          {
            continue;
          }
          // sqref can list several areas separated by spaces, for example "A1 C3:D4", so each area
          // is tested on its own.
          foreach (string item in validationRange.Split(' '))
          {
            if (item.Length == 0 || !item.Contains(formulaCellRef))
            {
              continue;
            }
            // A substring match alone would let "A1" hit "A10". This check requires an exact match
            // or a range that starts with "A1:" or ends with ":A1".
            if (!item.Equals(formulaCellRef) && !item.Trim().StartsWith(formulaCellRef + ":") && !item.Trim().EndsWith(":" + formulaCellRef))
            {
              continue;
            }
            if (x14_dataValidationsXmlElement.HasAttribute("showErrorMessage") && x14_dataValidationsXmlElement.Attributes["showErrorMessage"].Value.Equals("1"))
            {
              if (x14_dataValidationsXmlElement.HasAttribute("error"))
              {
                // showErrorMessage="1" error="Columns:5,Rows:1"
                string text = x14_dataValidationsXmlElement.Attributes["error"].Value.Trim();
                if (text.Contains("Columns") && text.Contains("Rows"))
                {
                  // For example, "Columns:5,Rows:1" splits into "Columns:5" and "Rows:1", which
                  // gives colCount 5 and rowCount 1 and a true result. A part with a space after
                  // the comma does not pass StartsWith, so its count stays at -1.
                  string[] array = text.Split(',');
                  for (int j = 0; j < array.Length; j++)
                  {
                    if (array[j].StartsWith("Columns:"))
                    {
                      colCount = Data.ValInt(array[j].Replace("Columns:", ""));
                    }
                    else if (array[j].StartsWith("Rows:"))
                    {
                      rowCount = Data.ValInt(array[j].Replace("Rows:", ""));
                    }
                  }
                  // The method returns at the first element whose error text holds both keys, even
                  // when the result is false, so later elements are not tried.
                  return (colCount > 0 && rowCount > 0) ? true : false;
                }
              }
            }
          }
        }
      }
      catch
      {
      }
      return false;
    }

    /// <summary>
    /// Collects validations from two places: the children of the first ext element under extLst,
    /// and the plain dataValidations node. Both feed the same dataValidationList, so a sheet that
    /// has both produces items from each.
    /// </summary>
    public void SheetDataValidationProcess(ExcelKendoUiDataValidationList dataValidationList)
    {
      try
      {
        XmlNodeList elementsByTagName = _ws.WorksheetXml.GetElementsByTagName("extLst");
        if (elementsByTagName.Count >= 1)
        {
          // The first child of extLst is passed as a node list, and SheetDataValidationProcessXml
          // then walks the children of its first node. extLst must have at least one child, or the
          // exception is caught below.
          XmlNodeList childNodes = elementsByTagName[0].ChildNodes[0].ChildNodes;
          SheetDataValidationProcessXml(dataValidationList, childNodes);
        }
        XmlNodeList elementsByTagName2 = _ws.WorksheetXml.GetElementsByTagName("dataValidations");
        if (elementsByTagName2.Count >= 1)
        {
          SheetDataValidationProcessXml(dataValidationList, elementsByTagName2);
        }
      }
      catch (Exception ex)
      {
        // The failure is recorded against the sheet name and logged. Items added before the
        // exception stay in the list.
        ErrorAdd("SheetDataValidationProcess", _ws.Name, ex.Message);
        galrarix.Debug.Log.ShowError(GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
      }
    }

    /// <summary>
    /// Turns each typed validation element into one ExcelKendoUiDataValidationItem per sqref area,
    /// carrying the type, operator, formulas, messages and reject or warn style. Only the children
    /// of the first node are walked. An exception stops all remaining elements, but items already
    /// added are kept.
    /// </summary>
    public void SheetDataValidationProcessXml(ExcelKendoUiDataValidationList dataValidationList, XmlNodeList x14_dataValidationsXml)
    {
      try
      {
        foreach (XmlElement x14_dataValidationsXmlElement in x14_dataValidationsXml[0].ChildNodes)
        {
          if (!x14_dataValidationsXmlElement.Name.Equals("x14:dataValidation") && !x14_dataValidationsXmlElement.Name.Equals("dataValidation"))
          {
            continue;
          }
          if (!x14_dataValidationsXmlElement.HasAttribute("type"))
          {
            continue;
          }
          // The type is lowercased, so "textLength" becomes "textlength", which is then mapped to
          // Kendo's "text".
          string validationType = x14_dataValidationsXmlElement.Attributes["type"].Value.Trim().ToLower();
          if (validationType.Length == 0)
          {
            continue;
          }
          if (validationType.Equals("textlength"))
          {
            validationType = "text";
          }
          // This is a substring test against the comma list: "decimal" passes, while a type such
          // as "none" is skipped.
          if (!"list,whole,date,time,custom,decimal,text".Contains(validationType))
          {
            continue;
          }
          // The x14 form keeps formulas in xm:f children. The plain form uses formula1 and
          // formula2 elements, which are read when xm:f gives nothing.
          string formula1 = XmlTextSectionGet(x14_dataValidationsXmlElement.InnerXml, "<xm:f ", "<xm:f>", "</xm:f>");
          // formula2 starts empty here, so it is always read.
          string formula2 = "";
          if (formula1.Length == 0)
          {
            formula1 = XmlTextSectionGet(x14_dataValidationsXmlElement.InnerXml, "<formula1 ", "<formula1>", "</formula1>");
          }
          if (formula2.Length == 0)
          {
            formula2 = XmlTextSectionGet(x14_dataValidationsXmlElement.InnerXml, "<formula2 ", "<formula2>", "</formula2>");
          }
          // list and custom validations are dropped when they have no formula. Other types go on
          // even with an empty formula1.
          if ("list,custom".Contains(validationType) && formula1.Length == 0)
          {
            continue;
          }
          // Operators are renamed for Kendo: "greaterThanOrEqual" becomes "greaterThanOrEqualTo"
          // and "notEqual" becomes "notEqualTo". Only one of the two case branches runs, and
          // operators such as "between" pass unchanged.
          string comparer = "";
          if (x14_dataValidationsXmlElement.HasAttribute("operator"))
          {
            comparer = x14_dataValidationsXmlElement.Attributes["operator"].Value;
            if (comparer.Contains("Equal"))
            {
              comparer = comparer.Replace("Equal", "EqualTo");
            }
            else if (comparer.Contains("equal"))
            {
              comparer = comparer.Replace("equal", "equalTo");
            }
          }
          string sqref = XmlTextSectionGet(x14_dataValidationsXmlElement.InnerXml, "<xm:sqref ", "<xm:sqref>", "</xm:sqref>").Trim();
          if (sqref.Length == 0 && x14_dataValidationsXmlElement.HasAttribute("sqref"))
          {
            sqref = x14_dataValidationsXmlElement.Attributes["sqref"].Value.Trim();
          }
          if (sqref.Length == 0)
          {
            continue;
          }
          // Each space-separated area becomes its own item. EPPlus ExcelAddress gives its start
          // and end row and column, and a single cell has equal start and end.
          string[] array = sqref.Split(' ');
          foreach (string address in array)
          {
            if (address.Length == 0)
            {
              continue;
            }
            OfficeOpenXml.ExcelAddress excelAddress = new OfficeOpenXml.ExcelAddress(address);
            ExcelKendoUiDataValidationItem excelKendoUiDataValidationItem = new ExcelKendoUiDataValidationItem(excelAddress.Start.Row, excelAddress.Start.Column, excelAddress.End.Row, excelAddress.End.Column, validationType);
            if (comparer.Length > 0)
            {
              excelKendoUiDataValidationItem.comparerType = comparer;
            }
            // allowNulls is true only when allowBlank is exactly "1".
            excelKendoUiDataValidationItem.allowNulls = x14_dataValidationsXmlElement.HasAttribute("allowBlank") && x14_dataValidationsXmlElement.Attributes["allowBlank"].Value.Equals("1");
            // Lists show a drop-down button by default. The showDropDown flag is inverted because
            // Excel sets it to "1" to hide the arrow.
            if (validationType.Equals("list"))
            {
              excelKendoUiDataValidationItem.showButton = true;
              if (x14_dataValidationsXmlElement.HasAttribute("showDropDown"))
              {
                excelKendoUiDataValidationItem.showButton = !x14_dataValidationsXmlElement.Attributes["showDropDown"].Value.Equals("1");
              }
              excelKendoUiDataValidationItem.from = formula1;
            }
            else
            {
              // A formula stored as a quoted string starting with COUNTIF( is unwrapped. Doubled
              // quotes are kept as ^, the other quotes are removed, then each ^ becomes one quote,
              // so "COUNTIF(A:A,""x"")" becomes COUNTIF(A:A,"x").
              if (formula1.StartsWith("\"COUNTIF(") && formula1.Contains(")") && formula1.EndsWith("\""))
              {
                formula1 = formula1.Replace("\"\"", "^").Replace("\"", "").Replace("^", "\"");
              }
              excelKendoUiDataValidationItem.from = formula1;
              excelKendoUiDataValidationItem.to = formula2;
            }
            // Title and message are copied only when showErrorMessage is "1". The "Error" and
            // "Invalid value" defaults are applied only inside this branch.
            if (x14_dataValidationsXmlElement.HasAttribute("showErrorMessage") && x14_dataValidationsXmlElement.Attributes["showErrorMessage"].Value.Equals("1"))
            {
              if (x14_dataValidationsXmlElement.HasAttribute("errorTitle"))
              {
                excelKendoUiDataValidationItem.titleTemplate = x14_dataValidationsXmlElement.Attributes["errorTitle"].Value;
              }
              if (x14_dataValidationsXmlElement.HasAttribute("error"))
              {
                excelKendoUiDataValidationItem.messageTemplate = x14_dataValidationsXmlElement.Attributes["error"].Value;
              }
              // Excel escapes CR and LF in attributes as _x000d_ and _x000a_, in either letter
              // case, and these are turned back into control characters.
              if (excelKendoUiDataValidationItem.messageTemplate.Contains("_x00"))
              {
                excelKendoUiDataValidationItem.messageTemplate = excelKendoUiDataValidationItem.messageTemplate.Replace("_x000d_", "\r").Replace("_x000a_", "\n").Replace("_x000D_", "\r").Replace("_x000A_", "\n");
              }
              if (excelKendoUiDataValidationItem.titleTemplate.Contains("_x00"))
              {
                excelKendoUiDataValidationItem.titleTemplate = excelKendoUiDataValidationItem.titleTemplate.Replace("_x000d_", "\r").Replace("_x000a_", "\n").Replace("_x000D_", "\r").Replace("_x000A_", "\n");
              }
              if (excelKendoUiDataValidationItem.titleTemplate.Length == 0)
              {
                excelKendoUiDataValidationItem.titleTemplate = "Error";
              }
              if (excelKendoUiDataValidationItem.messageTemplate.Length == 0)
              {
                excelKendoUiDataValidationItem.messageTemplate = "Invalid value";
              }
            }
            // Every item starts as "reject". An errorStyle beginning with warn or info, compared
            // in lowercase, turns it into "warn".
            excelKendoUiDataValidationItem.type = "reject";
            if (x14_dataValidationsXmlElement.HasAttribute("errorStyle"))
            {
              string errorStyle = x14_dataValidationsXmlElement.Attributes["errorStyle"].Value.ToLower();
              if (errorStyle.StartsWith("warn") || errorStyle.StartsWith("info"))
              {
                excelKendoUiDataValidationItem.type = "warn";
              }
            }
            // time not kendo supported
            if (excelKendoUiDataValidationItem.dataType.Equals("time", StringComparison.OrdinalIgnoreCase))
            {
              excelKendoUiDataValidationItem.dataType = "number";
            }
            // One item is added per area, so sqref "A1 B2" adds two items that share every
            // setting.
            dataValidationList.Add(excelKendoUiDataValidationItem);
          }
        }
      }
      catch (Exception ex)
      {
        ErrorAdd("SheetDataValidationProcessXml", _ws.Name, ex.Message);
        galrarix.Debug.Log.ShowError(GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
      }
    }

    /// <summary>
    /// Widens rowEnd and colEnd so the output range takes in every table on this sheet and the
    /// image extents. Both values only ever grow. Tables raise the end to their exact last row or
    /// column, while images set it one past their maximum.
    /// </summary>
    public void SheetAdjustMaxRowCol(ref int rowEnd, ref int colEnd)
    {
      // Tables could be off bounds
      foreach (ExcelKendoUiTableItem item in this._tables.items)
      {
        if (_ws.Name.Equals(item.sheet))
        {
          if (item.row2 > rowEnd)
          {
            rowEnd = item.row2;
          }
          if (item.col2 > colEnd)
          {
            colEnd = item.col2;
          }
        }
      }

      // Images could be off bounds
      if (_images.maxRow > rowEnd)
      {
        // For example, rowEnd 10 and images.maxRow 12 give 13. When maxRow equals rowEnd, nothing
        // changes.
        rowEnd = _images.maxRow + 1;
      }
      if (_images.maxCol > colEnd)
      {
        colEnd = _images.maxCol + 1;
      }
    }

    /// <summary>
    /// Returns the XML text of the custom property part whose name matches code, ignoring case. It
    /// returns null when the sheet has no customProperties, no entry matches, the entry has no
    /// r:id, or the relationship target cannot be found. The part path is found through the sheet's
    /// .rels file, going from the r:id to its Target.
    /// </summary>
    public string SheetCustomPropertyGet(string code)
    {
      XmlNodeList elementsByTagName = this._ws.WorksheetXml.GetElementsByTagName("customProperties");
      if (elementsByTagName.Count <= 0)
      {
        return null;
      }
      string relId = null;
      // The first matching name decides the result. A match without r:id ends the search, and the
      // method returns null.
      foreach (XmlElement childNode in ((XmlElement)elementsByTagName[0]).ChildNodes)
      {
        if (childNode.HasAttribute("name") && childNode.Attributes["name"].Value != null && childNode.Attributes["name"].Value.Equals(code, StringComparison.OrdinalIgnoreCase))
        {
          if (!childNode.HasAttribute("r:id"))
          {
            break;
          }
          relId = childNode.Attributes["r:id"].Value;
          break;
        }
      }
      if (string.IsNullOrEmpty(relId))
      {
        return null;
      }
      // The rels file name is built from _ws.Index, so the sheet's part must be numbered the same
      // as its index.
      string relsXml = XmlFileGet("\\xl\\worksheets\\_rels\\sheet" + _ws.Index.ToString() + ".xml.rels", Encoding.Default);
      string partPath = null;
      string v;
      string target;
      string v2;
      // The first FindBlock takes out the Relationship element for relId, and the second takes the
      // text after Target=. Quotes and "../" are then removed, so "../customProperty1.bin" gives
      // \xl\customProperty1.bin.
      if (Strings.FindBlock("<Relationship Id=\"" + relId + "\"", "/>", ref relsXml, out v, out target))
      {
        if (Strings.FindBlock("Target=", "/>", ref v, out v2, out target))
        {
          partPath = "\\xl\\" + target.Replace("\"", "").Replace("../", "");
        }
      }
      if (partPath == null)
      {
        return null;
      }
      // The property part is read with Encoding.Unicode (UTF-16), while the rels file is read with
      // Encoding.Default.
      return XmlFileGet(partPath, Encoding.Unicode);
    }

    /// <summary>
    /// Turns a cell formula starting with mdList or mdSheet into a table placed under the formula
    /// cell. It resolves the query, sizes the region, registers a table and a named range,
    /// optionally builds a Kendo filter script, maps columns to query outputs, clears template rows
    /// for recalculation, and adds a metadata comment to listCell. It returns the formula,
    /// rewritten for mdSheet. It returns "" when the mdSheet property is missing or cannot be read.
    /// </summary>
    public string SheetListAndSheetsSet(OfficeOpenXml.ExcelRange listCell, string cellFormula, int formulaRowIndex, int formulaColIndex)
    {
      try
      {
        string formulaKind = "";
        const string prefix = "Query_";
        // The table name is Query_ plus a three-digit number one past the current table count, so
        // with 2 tables it is Query_003.
        int count = _tables.items.Count + 1;
        string name = prefix + count.ToString("000");
        // item starts as a new query and is replaced only when a stored query or the mdSheet
        // property supplies one.
        galrarix.Query.Command.Item item = new galrarix.Query.Command.Item();
        string v;
        string quotedName;
        string xmlInnerText;
        ExcelKendoUiStorageItem excelKendoUiStorageItem;
        if (cellFormula.StartsWith("mdList", StringComparison.OrdinalIgnoreCase))
        {
          // Kendo notes:
          // Validation is not supported in display mode.
          // List control is editable, need to lock. Workbook.protection.lockedcells will not work.
          formulaKind = "mdList";
          // The query name is the text between the first pair of double quotes, so mdList("Sales")
          // gives Sales, which is looked up in storage under the Query category.
          if (Strings.FindBlock("\"", "\"", ref cellFormula, out v, out quotedName))
          {
            string queryName = quotedName.Trim();
            ExcelKendoUiStorageItem storedQuery = _storage.Find(queryName, nameof(Query));
            if (storedQuery != null)
            {
              item = storedQuery.tag as galrarix.Query.Command.Item;
              // Stored data with the _Base64Zip prefix is decoded before it is deserialised, and
              // other data is read as it is. The stored tag must be non-null, because
              // SerializeStringRead is called on it.
              item = ((!storedQuery.data.StartsWith("_Base64Zip")) ? item.SerializeStringRead(storedQuery.data) : item.SerializeStringRead(Strings.Base64ZipDecode(storedQuery.data)));
            }
          }
        }
        else if (cellFormula.StartsWith("mdSheet", StringComparison.OrdinalIgnoreCase))
        {
          // mdSheet takes its query from the sheet's "mdSheetQuery" custom property, not from the
          // formula, and stores it under the groomed new table name.
          formulaKind = "mdSheet";
          string code = Strings.CodeGroomForInvalidChars(name);
          xmlInnerText = this.SheetCustomPropertyGet("mdSheetQuery");
          if (string.IsNullOrEmpty(xmlInnerText))
          {
            this.ErrorAdd("PROPERTIES", this._ws.Name, "Can not find custom property value for mdSheet");
            return "";
          }
          try
          {
            item = item.SerializeStringRead(xmlInnerText);
            // The storage item keeps the query serialised and Base64-zipped, along with the object
            // itself. meta is built as a JavaScript object literal such as {
            // queryMode:"X",drill:null }.
            excelKendoUiStorageItem = new ExcelKendoUiStorageItem(code, nameof(Query), "}", Strings.Base64ZipEncode(item.SerializeStringWrite(), true), item);
            excelKendoUiStorageItem.meta = "{ queryMode:\"" + item.mode.ToString() + "\"";
            if (item.drill != null && item.drill.items.Count > 0)
            {
              excelKendoUiStorageItem.meta += ",drill:[ ";
              foreach (galrarix.Query.Command.DrillItem drillItem in item.drill.items)
              {
                if (item.drill.items.IndexOf(drillItem) > 0)
                {
                  excelKendoUiStorageItem.meta += ",";
                }
                excelKendoUiStorageItem.meta = excelKendoUiStorageItem.meta + "{code:\"" + Strings.JSONEncode(drillItem.code) + "\",title:\"" + Strings.JSONEncode(drillItem.title) + "\",contentType:\"" + Strings.JSONEncode(drillItem.contentType.ToString()) + "\"}";
              }
              excelKendoUiStorageItem.meta += "]";
            }
            else
            {
              excelKendoUiStorageItem.meta += ",drill:null";
            }
            excelKendoUiStorageItem.meta += " }";
            // Filter values like "=B2", at least three characters long, are cell references. Each
            // distinct one is appended to cellRefList with | between, so "=B2" and "=C3" give
            // "B2|C3". Wrapping both sides in pipes stops "B2" from matching inside "B22".
            foreach (galrarix.Query.Command.FilterItem filterItem in item.filter.items)
            {
              foreach (galrarix.Query.Command.FilterValue filterValue in filterItem.items)
              {
                if (!filterValue.value.StartsWith("=") || filterValue.value.Length < 3)
                {
                  continue;
                }
                string cellRef = filterValue.value.Replace("=", "").TrimEnd();
                if (!("|" + excelKendoUiStorageItem.cellRefList + "|").Contains("|" + cellRef + "|"))
                {
                  if (excelKendoUiStorageItem.cellRefList.Length > 0)
                  {
                    excelKendoUiStorageItem.cellRefList += "|";
                  }
                  excelKendoUiStorageItem.cellRefList += cellRef;
                }
              }
            }
            _storage.Add(excelKendoUiStorageItem);
          }
          catch
          {
            this.ErrorAdd("PROPERTIES", this._ws.Name, "Invalid or corrupt mdSheet custom property value: " + xmlInnerText);
            return "";
          }
          // A formula without parentheses is returned here unchanged, before any table is created,
          // although the storage item was already added.
          if (!cellFormula.Contains("(") || !cellFormula.Contains(")"))
          {
            return cellFormula;
          }
          int openParen = cellFormula.IndexOf("(");
          // The table code is inserted as the first argument, so mdSheet(A1) with code Query_003
          // becomes mdSheet("Query_003",A1).
          cellFormula = Strings.MidZ(cellFormula, 0, openParen) + "(\"" + code + "\"," + Strings.MidZ(cellFormula, (openParen + 1), cellFormula.Length);
        }
        // Layout: the formula sits on formulaRowIndex. The header row (headerRow) is below it, firstDataRow is
        // the first data row, and firstCol is the first column.
        int headerRow = (formulaRowIndex + 1);
        int firstDataRow = (headerRow + 1);
        int firstCol = formulaColIndex;
        // The row and column counts come first from the stored metadata for the formula cell. They
        // are derived by scanning only when that lookup reports failure.
        if (!SheetListAndSheetRowColCountGet(formulaRowIndex, formulaColIndex, out var rowCount, out var colCount))
        {
          // rowCount & colCount need to be calculated
          rowCount = 0;
          colCount = 0;
          // Start plus count is one past the used range, so both scans also check one row or
          // column beyond it.
          int endRow = (this._ws.Dimension.Start.Row + this._ws.Dimension.Rows);
          int endCol = (this._ws.Dimension.Start.Column + this._ws.Dimension.Columns);
          OfficeOpenXml.ExcelRange c;
          int scanCol;
          // Columns are counted to the right from firstCol until both the header cell and the
          // first data cell are blank. With headers in C through F and firstCol C, colCount is 4.
          for (scanCol = firstCol; scanCol <= endCol; scanCol++)
          {
            c = this._ws.Cells[headerRow, scanCol];
            if (c.Value == null || string.IsNullOrEmpty(Strings.FormatObject(c.Value)))
            {
              c = this._ws.Cells[firstDataRow, scanCol];
              if (c.Value == null || string.IsNullOrEmpty(Strings.FormatObject(c.Value)))
              {
                break;
              }
            }
            colCount++;
          }
          // Rows are scanned from the bottom up, and the first row with any non-blank cell sets
          // rowCount to scanRow - headerRow - 1. With header 4 and last filled row 10, that is 5.
          // A value of 0 means "not found", so a hit on the first data row leaves rowCount at 0.
          for (int scanRow = endRow; scanRow >= firstDataRow; scanRow--)
          {
            for (int rowCol = firstCol; rowCol <= endCol; rowCol++)
            {
              c = this._ws.Cells[scanRow, rowCol];
              if (c.Value != null && !string.IsNullOrEmpty(Strings.FormatObject(c.Value)))
              {
                rowCount = (scanRow - headerRow - 1);
                break;
              }
            }
            if (rowCount != 0)
            {
              break;
            }
          }
        }
        // Zero counts are raised to 1, so the table always spans at least one column and lastRow
        // is at least headerRow + 2.
        if (rowCount == 0)
        {
          rowCount = 1;
        }
        if (colCount == 0)
        {
          colCount = 1;
        }
        // lastRow is header plus rowCount plus one. With header 5 and rowCount 3, lastRow is 9.
        int lastRow = (headerRow + rowCount + 1);
        if (lastRow <= headerRow)
        {
          headerRow = firstDataRow;
        }
        int lastCol = (firstCol + colCount - 1);
        if (lastCol < firstCol)
        {
          lastCol = firstCol;
        }
        // lastRow is clamped to the end row of the dimension.
        if (lastRow > this._ws.Dimension.End.Row)
        {
          lastRow = this._ws.Dimension.End.Row;
        }
        // The table is registered before its columns exist. Columns are added to this same
        // tableItem object afterwards.
        ExcelKendoUiTableItem tableItem = new ExcelKendoUiTableItem(formulaKind, this._ws.Name, name, headerRow, firstCol, lastRow, lastCol, false);
        this._tables.Add(tableItem);
        string dataRange = Data.ExcelRange(headerRow, firstCol, lastRow, lastCol, isAbsolute: true);
        // The named range uses the absolute form of the header-to-last-cell range on this sheet
        // and is flagged as a table data area.
        this._namedRanges.Add(new ExcelKendoUiNamedRangeItem(name, this._ws.Name + "!" + dataRange, isTableDataArea: true));
        if (_options.listFilters)
        {
          string filterRange = Data.ExcelRange(headerRow, firstCol, lastRow, lastCol);
          tableItem.filterRange = filterRange;
          string filterCriteria = "";
          // Only bold cells in the first column with non-blank string values become criteria. Each
          // distinct value becomes an OR'd "contains" criterion, and duplicates are found by their
          // JSON-quoted form.
          for (int dataRow = firstDataRow; dataRow <= lastRow; dataRow++)
          {
            OfficeOpenXml.ExcelRange excelRange = this._ws.Cells[dataRow, firstCol];
            if (!excelRange.Style.Font.Bold)
            {
              continue;
            }
            object obj;
            if ((obj = excelRange.Value) != null && obj is string text7 && text7.Trim().Length != 0)
            {
              string quotedValue = "\"" + Strings.JSONEncode(Strings.FormatObject(obj)) + "\"";
              if (!filterCriteria.Contains(quotedValue))
              {
                if (filterCriteria.Length > 0)
                {
                  filterCriteria += ",";
                }
                filterCriteria = filterCriteria + "{ operator: \"contains\", value: " + quotedValue + "}\n";
              }
            }
          }
          if (filterCriteria.Length > 0)
          {
            // The generated script is wrapped in try/catch, so a failing filter writes to the
            // browser console instead of stopping the script that follows it.
            tableItem.filterIncludeScript = "try { let fRange = _sd.sheetByName(\"" + Strings.JSONEncode(this._ws.Name) + "\").range(\"" + tableItem.filterRange + "\");\nfRange.filter(true);\nfRange.filter([ { column: 0, filter: new kendo.spreadsheet.CustomFilter({ logic: \"or\", criteria:[" + filterCriteria + "]\n}) } ]);\n} catch(err) { console.error('ERROR table filter ' + err);}\n\n";
          }
        }
        // One column item is made per table column. Its number format and its left, right or
        // center alignment come from that column's cell in the first data row.
        for (int colIndex = firstCol; colIndex <= lastCol; colIndex++)
        {
          ExcelKendoUiTableItemColumnItem excelKendoUiTableItemColumnItem = new ExcelKendoUiTableItemColumnItem("", colIndex);
          tableItem.columns.Add(excelKendoUiTableItemColumnItem);
          int column = colIndex;
          OfficeOpenXml.ExcelRange dataCell = this._ws.Cells[firstDataRow, column];
          string dataCellRef = Data.ExcelCellRef(firstDataRow, column);
          // valueOnly is the header cell just above the first data row. Both refs are passed to
          // the mapper, whose returned validation error text names the output.
          string valueOnly = Data.ExcelCellRef((firstDataRow - 1), column);
          string columnMap = SheetValidationDataColumnMapToOutputName(valueOnly, dataCellRef);
          excelKendoUiTableItemColumnItem.dataFormat = _commonFormat.GroomFormat(dataCell.Style.Numberformat.Format);
          if (dataCell.Style.HorizontalAlignment == OfficeOpenXml.Style.ExcelHorizontalAlignment.Left || dataCell.Style.HorizontalAlignment == OfficeOpenXml.Style.ExcelHorizontalAlignment.Right || dataCell.Style.HorizontalAlignment == OfficeOpenXml.Style.ExcelHorizontalAlignment.Center)
          {
            excelKendoUiTableItemColumnItem.dataAlign = dataCell.Style.HorizontalAlignment.ToString().ToLower();
          }
          if (columnMap.Length <= 0)
          {
            continue;
          }
          // Anything from ":#" onward is dropped, so "Amount:#0.00" gives code and map "Amount".
          // The else branch stores the text unchanged.
          if (columnMap.Contains(":#"))
          {
            columnMap = Strings.MidZ(columnMap, 0, columnMap.IndexOf(":#"));
            excelKendoUiTableItemColumnItem.code = Strings.ExcelGroomNamedRange(columnMap, true);
            excelKendoUiTableItemColumnItem.map = columnMap;
          }
          else
          {
            excelKendoUiTableItemColumnItem.code = Strings.ExcelGroomNamedRange(columnMap, true);
            excelKendoUiTableItemColumnItem.map = columnMap;
          }
        }
        // When a query with a product code is known, columns without a map are matched to visible
        // outputs. Then every column that matches an output by name gets header colours,
        // alignment, width and a data format. Any exception in this block is swallowed, and the
        // table is kept.
        if (item != null && item.productCode.Length > 0)
        {
                    try
                    {
                        bool
                            anyUnmapped = false;
                        foreach (ExcelKendoUiTableItemColumnItem columnItem in tableItem.columns)
                        {
                            if (columnItem.map.Length == 0)
                            {
                                anyUnmapped = true;
                                break;
                            }
                        }
                        if (anyUnmapped)
                        {
                            // The query is cloned and validated with filter defaults, so the
                            // original item is not changed. The matching below still walks the
                            // original item's outputs.
                            galrarix.Query.Process process = new galrarix.Query.Process(_core);
                            process._suppressAllErrorLogic = true;
                            galrarix.Query.Command.Item queryClone = item.Clone();
                            galrarix.Schema.Product.Item ptSuperItem;
                            galrarix.Schema.Table.Item ptTableItem;
                            if (_core.product.FindCode(queryClone.productCode, out ptSuperItem) && ptSuperItem.table.FindCode(queryClone.tableCode, true, out ptTableItem))
                            {
                                Resolver parser = new Resolver(this._userSessionId, ptSuperItem, ptTableItem, queryClone);
                                foreach (galrarix.Query.Command.FilterItem filterItem in queryClone.filter.items)
                                {
                                    // Top-level filters whose first value is a cell formula are
                                    // replaced by the product's parsed default filter value. Any
                                    // value that still looks like a formula or placeholder becomes
                                    // <ALL> with Equal.
                                    if (!filterItem.codePath.Contains("/") && filterItem.items.Count >= 1 && (filterItem.items[0].value.StartsWith("=") || filterItem.items[0].value.StartsWith("{=")))
                                    {
                                        filterItem.items.Clear();
                                        string filter1 = ptSuperItem.superField.item.behaviour.filter.defaultValue1;
                                        parser.Parse(ref filter1);
                                        filterItem.items.Add(new galrarix.Query.Command.FilterValue(filter1));
                                    }
                                    foreach (galrarix.Query.Command.FilterValue filterValue in filterItem.items)
                                    {
                                        if (filterValue.value.StartsWith("=") || filterValue.value.Contains("{=") || filterValue.value.Contains(" {@") || (filterValue.value.Contains("{@") && filterValue.value.Contains("} ")))
                                        {
                                            filterValue.value = "<ALL>";
                                            filterItem.op = galrarix.Query.Command.FilterOperator.Equal;
                                        }
                                    }
                                }
                            }
                            galrarix.Query.ValidateOptions options = new galrarix.Query.ValidateOptions();
                            options.useFilterDefaultsIfInvalid = true;
                            options.details = galrarix.Query.ValidDetails.SetTypeDetails;
                            options.level = galrarix.Query.ValidLevel.Resolve;
                            process.Validate(this._userSessionId, queryClone, options);
                            // columnIndex counts table columns and outputIndex counts only visible
                            // outputs, so a column with no code takes the output at the same
                            // position. Otherwise a column matches when the groomed description
                            // equals its groomed code or header text, ignoring underscores,
                            // apostrophes and case.
                            int columnIndex = -1;
                            foreach (ExcelKendoUiTableItemColumnItem columnItem in tableItem.columns)
                            {
                                columnIndex++;
                                if (columnItem.map.Length <= 0)
                                {
                                    int outputIndex = -1;
                                    foreach (galrarix.Query.Command.OutputItem outputItem in item.output.items)
                                    {
                                        if (!outputItem.hidden)
                                        {
                                            outputIndex++;
                                            string description = galrarix.Query.Library.Output.GetDescription(item, outputItem);
                                            string groomedDescription = Strings.CodeGroomForInvalidChars(description, true, true).Replace("_", "").Replace("'", "");
                                            if ((columnItem.code.Length == 0 && outputIndex == columnIndex) || (groomedDescription.Length > 0 && (groomedDescription.Equals(columnItem.code.Replace("_", "").Replace("'", ""), StringComparison.OrdinalIgnoreCase) || groomedDescription.Equals(Strings.CodeGroomForInvalidChars(columnItem.headerText, true, true).Replace("_", "").Replace("'", ""), StringComparison.OrdinalIgnoreCase))))
                                            {
                                                if (columnItem.code.Length == 0)
                                                {
                                                    columnItem.code = Strings.ExcelGroomNamedRange(outputItem.name, true);
                                                    if (columnItem.code.Contains(":#"))
                                                    {
                                                        columnItem.code = Strings.MidZ(columnItem.code, 0, columnItem.code.IndexOf(":#"));
                                                    }
                                                }
                                                columnItem.map = outputItem.name;
                                                // An existing header text is kept. Only an empty
                                                // header gets the output description.
                                                if (columnItem.headerText.Length != 0)
                                                {
                                                    break;
                                                }
                                                columnItem.headerText = description;
                                                break;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        galrarix.Query.Data.FormatItem formatItem = new galrarix.Query.Data.FormatItem();
                        // Outputs and columns are paired by name, ignoring case and underscores,
                        // and apostrophes on the column side as well.
                        foreach (galrarix.Query.Command.OutputItem outputItem in item.output.items)
                        {
                            foreach (ExcelKendoUiTableItemColumnItem columnItem in tableItem.columns)
                            {
                                if (outputItem.name.Length == 0 || !outputItem.name.Replace("_", "").Equals(columnItem.code.Replace("_", "").Replace("'", ""), StringComparison.OrdinalIgnoreCase))
                                {
                                    continue;
                                }
                                galrarix.Schema.Field.CalDataType dataType = galrarix.Query.Library.Output.GetDataType(outputItem);
                                if (dataType == galrarix.Schema.Field.CalDataType.HTML || dataType == galrarix.Schema.Field.CalDataType.HTML)
                                {
                                    columnItem.dataIsHtml = true;
                                }
                                string formatBackColor = outputItem.attributes.GetFormatBackColor().ToLower();
                                if (formatBackColor.Length > 0)
                                {
                                    // Dark or black backgrounds get white header text, but an
                                    // explicit fore colour set below overrides it.
                                    if (formatBackColor.StartsWith("dark", StringComparison.OrdinalIgnoreCase) || formatBackColor.Equals("black"))
                                    {
                                        columnItem.headerFC = "#ffffff";
                                    }
                                    columnItem.headerBC = Data.ColorConvertDrawingToHtlm(formatItem.ConvertToDrawingColor(formatBackColor, true));
                                    if (columnItem.headerBC.Equals("#fffff"))
                                    {
                                        columnItem.headerFC = "#000000";
                                    }
                                }
                                // The formatBackColor variable is reused here for the fore colour
                                // and then for the header alignment.
                                formatBackColor = outputItem.attributes.GetFormatForeColor();
                                if (formatBackColor.Length > 0)
                                {
                                    columnItem.headerFC = Data.ColorConvertDrawingToHtlm(formatItem.ConvertToDrawingColor(formatBackColor, true));
                                }
                                formatBackColor = outputItem.attributes.GetFormatColumnHeaderAlign();
                                if (formatBackColor.Length > 0)
                                {
                                    columnItem.headerAlign = formatBackColor;
                                }
                                if (outputItem.attributes.GetFormatWidth() > 0)
                                {
                                    columnItem.headerWidth = outputItem.attributes.GetFormatWidth();
                                }
                                // A number format taken from the sheet cell wins. The output's
                                // number or date format is used only when the cell had none.
                                if (columnItem.dataFormat.Length != 0)
                                {
                                    continue;
                                }
                                galrarix.Query.Command.OutputFormat format = outputItem.attributes.GetFormat();
                                if (format.fNumber != null && format.fNumber.Active())
                                {
                                    columnItem.dataFormat = format.fNumber.GetFormatBuffer(addInsertStringParm: false, useExcelFormat: true);
                                }
                                else if (format.fDate != null && format.fDate.Active())
                                {
                                    columnItem.dataFormat = format.fDate.format;
                                }
                            }
                        }
                    }
                    catch
                    {
                    }
                }
        // With recalculation on load and at least two data rows, every row below the first data
        // row is cleared. The first data row is then blanked to "" for strings or 0 otherwise,
        // leaving one template row.
        if (this._options.recalcOnLoad && firstDataRow + 1 <= lastRow)
        {
          // clear the first data row, now that kendo forces them back in
          this._ws.Cells[(firstDataRow + 1), firstCol, lastRow, lastCol].Clear();
          for (int clearCol = firstCol; clearCol <= lastCol; clearCol++)
          {
            OfficeOpenXml.ExcelRange excelRange2 = this._ws.Cells[firstDataRow, clearCol];
            if (excelRange2.Value is string)
            {
              excelRange2.Value = "";
            }
            else
            {
              excelRange2.Value = 0;
            }
          }
        }
        // Without recalculation, header cells starting with "Group=" lose that prefix, and only
        // its first occurrence is removed.
        if (!this._options.recalcOnLoad)
        {
        for (int headerCol = firstCol; headerCol <= lastCol; headerCol++)
        {
            OfficeOpenXml.ExcelRange excelRange3 = this._ws.Cells[headerRow, headerCol];
          if (excelRange3.Value != null && Strings.FormatObject(excelRange3.Value).StartsWith("Group="))
          {
            excelRange3.Value = Strings.ReplaceFirst(Strings.FormatObject(excelRange3.Value), "Group=", "");
          }
        }
        }
        tableItem.formula = cellFormula;
        // mode is the lowercased kind with "galrarix" removed, so "mdList" becomes "mdlist". The
        // table list is re-sorted after each new table.
        tableItem.mode = formulaKind.Replace("galrarix", "").ToLower();
        string comment = tableItem.FormulaMetaGet(false);
        listCell.AddComment(comment, "Jalranex");
        _tables.Sort();
        return cellFormula;
      }
      catch (Exception ex)
      {
        // Any failure is recorded with the formula kinds and the formula, which is returned as it
        // stands at that point, possibly already rewritten.
        ErrorAdd("mdList,mdSheet", _ws.Name, ex.Message + " " + cellFormula);
        return cellFormula;
      }
    }

        /// <summary>
        /// Returns the error text of a data validation on the data cell, or "" when there is none.
        /// It tries an exact address match, then the header or data ref as the first or last of
        /// several areas, then the data ref starting a range after a space. If reading the EPPlus
        /// validations throws, the same patterns are searched in the sheet's raw dataValidations
        /// XML.
        /// </summary>
        public string SheetValidationDataColumnMapToOutputName(string cellRefHeader, string cellRefData)
        {
            // The space variants match a ref that is the first or last of several areas, so "B6
            // D6" starts with "B6 ".
            string ref1 = cellRefHeader + " ";
            string ref2 = " " + cellRefHeader;
            string ref3 = cellRefData + " ";
            string ref4 = " " + cellRefData;
            try
            {
                // The three passes set the priority: an exact match anywhere wins over a
                // validation that matches only as part of a list.
                foreach (OfficeOpenXml.DataValidation.Contracts.IExcelDataValidation item in _ws.DataValidations)
                {
                    if (item.Address != null && item.Address.Address.Equals(cellRefData, StringComparison.OrdinalIgnoreCase))
                    {
                        return item.Error;
                    }
                }
                foreach (OfficeOpenXml.DataValidation.Contracts.IExcelDataValidation item2 in _ws.DataValidations)
                {
                    if (item2.Address != null && (item2.Address.Address.StartsWith(ref1, StringComparison.OrdinalIgnoreCase) || item2.Address.Address.StartsWith(ref3, StringComparison.OrdinalIgnoreCase) || item2.Address.Address.EndsWith(ref2, StringComparison.OrdinalIgnoreCase) || item2.Address.Address.EndsWith(ref4, StringComparison.OrdinalIgnoreCase)))
                    {
                        return item2.Error;
                    }
                }
                foreach (OfficeOpenXml.DataValidation.Contracts.IExcelDataValidation item3 in _ws.DataValidations)
                {
                    // " B6:" matches a range starting at B6 that is not the first area in the
                    // list.
                    if (item3.Address != null && item3.Address.Address.Contains(ref4 + ":"))
                    {
                        return item3.Error;
                    }
                }
            }
            catch
            {
                // The raw XML is cached per sheet name and re-read only when the cache is empty or
                // belongs to another sheet.
                if (_wsDataValidationsXml.Length == 0 || !_wsDataValidationsXmlSheet.Equals(_ws.Name))
                {
                    _wsDataValidationsXmlSheet = _ws.Name;
                    string InnerXML = _ws.WorksheetXml.InnerXml;
                    string Out = default;
                    string XML = default;
                    if (Strings.FindBlockXml("<dataValidations", ref InnerXML, out Out, out XML))
                    {
                        _wsDataValidationsXml = XML;
                    }
                }
                // For each pattern, an error attribute is looked for within a 100-character window
                // that starts 60 characters before the match, and it must fall inside that window
                // to be found. Matches at position 60 or lower are not used.
                int num = _wsDataValidationsXml.IndexOf("sqref=\"" + cellRefData + "\"");
                if (num > 60)
                {
                    string buffer = Strings.MidZ(_wsDataValidationsXml, num - 60, 100);
                    if (Strings.FindBlock("error=\"", "\"", ref buffer, out string _, out string textFound))
                    {
                        // XmlDecode turns entities such as &amp; back into characters before the
                        // text is returned.
                        return Data.XmlDecode(textFound);
                    }
                }
                num = _wsDataValidationsXml.IndexOf("sqref=\"" + ref1);
                if (num > 60)
                {
                    string buffer2 = Strings.MidZ(_wsDataValidationsXml, num - 60, 100);
                    if (Strings.FindBlock("error=\"", "\"", ref buffer2, out string _, out string textFound2))
                    {
                        return Data.XmlDecode(textFound2);
                    }
                }
                num = _wsDataValidationsXml.IndexOf("sqref=\"" + ref3);
                if (num > 60)
                {
                    string buffer3 = Strings.MidZ(_wsDataValidationsXml, num - 60, 100);
                    if (Strings.FindBlock("error=\"", "\"", ref buffer3, out string _, out string textFound3))
                    {
                        return Data.XmlDecode(textFound3);
                    }
                }
                // The end-of-list patterns need the sqref's closing quote followed directly by an
                // xr:uid attribute, and otherwise they do not match.
                num = _wsDataValidationsXml.IndexOf(ref2 + "\" xr:uid=");
                if (num > 60)
                {
                    string buffer4 = Strings.MidZ(_wsDataValidationsXml, num - 60, 100);
                    if (Strings.FindBlock("error=\"", "\"", ref buffer4, out string _, out string textFound4))
                    {
                        return Data.XmlDecode(textFound4);
                    }
                }
                num = _wsDataValidationsXml.IndexOf(ref4 + "\" xr:uid=");
                if (num > 60)
                {
                    string buffer5 = Strings.MidZ(_wsDataValidationsXml, num - 60, 100);
                    if (Strings.FindBlock("error=\"", "\"", ref buffer5, out string _, out string textFound5))
                    {
                        return Data.XmlDecode(textFound5);
                    }
                }
                num = _wsDataValidationsXml.IndexOf(ref4 + ":");
                if (num > 60)
                {
                    string buffer6 = Strings.MidZ(_wsDataValidationsXml, num - 60, 100);
                    if (Strings.FindBlock("error=\"", "\"", ref buffer6, out string _, out string textFound6))
                    {
                        return Data.XmlDecode(textFound6);
                    }
                }
            }
            return "";
        }
    }
}
