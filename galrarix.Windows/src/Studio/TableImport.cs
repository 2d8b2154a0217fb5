/*
 * Reads an XSD file named on the form and turns its top-level element and complexType definitions
 * into table items. Each child element of a table's sequence becomes a typed field, and the result
 * is shown as a checkable tree for the user to confirm. ImportXSD drives this path: it loads the
 * XML and resolves a root node through an XPath typed on the form. It maps each field's XML type
 * to SQL and application data types, following named simple or complex types when the type is not
 * recognised directly. It then links join fields, compares the list with the product's existing
 * tables and fills tvImportObjects from the form's _tableList, which it recreates before parsing.
 * ImportTableFieldsIndexAutoSet works on one table item, tagging a few likely filter columns for
 * non-unique indexes and marking key-like columns unique.
 */
using galrarix.Library;
using galrarix.Schema;
using galrarix.Schema.Field;
using galrarix.Schema.Import;
using galrarix.Schema.Table;
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using System.Xml;

namespace galrarix.Windows.Studio
{
  /// <exclude/> 
  public partial class TableImport : Form
  {
    /// <exclude/> 
    public void ImportXSD()
    {
      // Any exception escaping the steps below is reported through Debug.Log.ShowError. The
      // finally block restores the cursor and clears _displayMode on success, on failure and on
      // the early returns alike.
      try
      {
        // The file path is read from txFilterShemaOwner and the root XPath from cbFilterClassName.
        // Both are trimmed, so surrounding spaces typed on the form are ignored.
        string sFileName = txFilterShemaOwner.Text.Trim();
        string sSchemaXmlPath = cbFilterClassName.Text.Trim();
        string sDefaultSqlSchemaName = this.txDefaultSqlSchemaName.Text.Trim();

        // Pumping pending window messages lets the form repaint before the long parse blocks the
        // UI thread.
        Application.DoEvents();
        this.Cursor = Cursors.WaitCursor;

        // The old tree is cleared and OK disabled so a failed or partial run never leaves a
        // previous result confirmable.
        tvImportObjects.Nodes.Clear();
        btOK.Enabled = false;
        Application.DoEvents();

        this.Cursor = Cursors.WaitCursor;

        // This helper is only used at the end, to compare the parsed tables against the product's
        // existing ones.
        Schema.Import.Tables clsSchemaImportTables = new Schema.Import.Tables();
        // The codes already reserved by the product's tables are handed to the fresh list before
        // any item is added to it.
        string reservedList = _productItem.table.CodesGetReservedList();
        _tableList = new Schema.Table.List();
        _tableList.CodesCreateUniqueList(reservedList);

        // The icons are loaded before the tree is built, because NodeIconSet refers to them by
        // name ("FolderClosed", "View", "Table").
        galrarix.Windows.Library.ImageList.Load(imageList1);

        // Tracks the schema owner of the previous tree item, so that consecutive tables with the
        // same owner share one folder node.
        String SLastSchemaOwner = "";
        TreeNode TLastSchemaOwner = null;
        TreeNode TreeNode = null;

        // The return exits inside the try, so the finally block still resets the cursor.
        if (!File.Exists(sFileName))
        {
          MessageBox.Show("File not found\r\n" + sFileName);
          return;
        }
        XmlDocument XDoc = new XmlDocument();
        // With no resolver, XmlDocument does not fetch external DTDs or other referenced resources
        // while loading.
        XDoc.XmlResolver = null;
        XDoc.Load(sFileName);
        //get the xmlns of that document
        XmlNamespaceManager oNSM = new XmlNamespaceManager(XDoc.NameTable);
        // The root element's prefix is registered with its namespace URI so that XPath expressions
        // using that prefix resolve against this document.
        string NSX = XDoc.DocumentElement.Prefix;
        string weborms = XDoc.DocumentElement.Name;
        string namespace_url = XDoc.DocumentElement.NamespaceURI;
        oNSM.AddNamespace(NSX, namespace_url);


        string rootPath = sSchemaXmlPath.Trim();
        if (rootPath.Length == 0)
        {
          // An empty root path falls back to the schema element itself, so top-level element and
          // complexType definitions are read.
          rootPath = "/xsd:schema";
        }

        // The prefix is the text before the first colon with slashes stripped. For "/xsd:schema"
        // the colon is at index 4, MidZ takes "/xsd", and removing "/" leaves "xsd". Every later
        // element-name test and XPath query is built from this value.
        string xPathPrefix = Strings.MidZ(rootPath, 0, rootPath.IndexOf(":")).Replace("/", "");

        XmlNode xeRootPath = null;
        XmlNode xeRootPath_ComplexType = null;
        try
        {
          // A malformed XPath throws here. The exception is swallowed, leaving the node null, so
          // it is reported by the same message as a path that matches nothing.
          xeRootPath = XDoc.DocumentElement.SelectSingleNode(rootPath, oNSM);
        }
        catch (Exception ex)
        {
        }
        if (xeRootPath == null)
        {
          MessageBox.Show("The schema xml path is invalid!  Try fixing the xml path to find parent node of the Tables\r\n" + rootPath, "Error", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
          return;
        }
        // The flag is on when the root path selects the element named Payload or the file name
        // contains "ssc" in any case. It adds a blank entry to enumeration value lists and sets
        // field lookups further down.
        bool DBSyncDriverPayloadSpecialAttributes = rootPath.Contains("[@name='Payload']") || sFileName.ToLower().Contains("ssc");

        // The abbreviation list is fetched once here and reused for every field name turned into a
        // description.
        string[] sAbbrs = Strings.AbbrevationsGet();

        foreach (System.Xml.XmlNode XNode in xeRootPath.ChildNodes)
        {
          // Only direct children named prefix:element or prefix:complexType become tables;
          // annotations, imports and simpleTypes at this level are skipped.
          if (XNode.Name.Equals(xPathPrefix + ":" + "element") || XNode.Name.Equals(xPathPrefix + ":" + "complexType"))
          {
            Schema.Table.Item tItem = new Schema.Table.Item();
            tItem.category = Schema.Table.Category.Table;

            if (XNode.Attributes.GetNamedItem("name") != null)
            {
              string SData = XNode.Attributes.GetNamedItem("name").Value;

              // The code is the module prefix plus the XSD name with invalid characters groomed
              // out, while the raw name is kept as the description and original SQL name.
              tItem.code = this.txModulePrefix.Text.Trim() + Strings.CodeGroomForInvalidChars(SData);
              tItem.description.xntext = SData;

              // SQL
              tItem.sql.name = "[" + SData + "]";
              tItem.sql.orginal.name = SData;
              tItem.sql.orginal.schema = sDefaultSqlSchemaName;
              // With a default schema, for example "dbo" and table "Order" with no module prefix,
              // the SQL name becomes "[{_Product.Schema}].[Order]" and the code becomes
              // "dbo_Order". The original schema is still stored as typed, and the tree later
              // groups the table under that owner.
              if (sDefaultSqlSchemaName.Length > 0)
              {
                tItem.sql.name = "[{_Product.Schema}]." + tItem.sql.name;
                tItem.code = Strings.CodeGroomForInvalidChars(sDefaultSqlSchemaName) + "_" + tItem.code;
              }

              try
              {
                if (XNode.ChildNodes.Count > 0)
                {
                  try
                  {
                    // The first annotation/documentation descendant replaces the description. When
                    // there is none, the null node throws, the exception is caught, and the name
                    // stays as the description.
                    XmlNode xeTableDescription = XNode.SelectSingleNode("descendant::" + xPathPrefix + ":" + "annotation/" + xPathPrefix + ":documentation", oNSM);
                    if (xeTableDescription.InnerText.Trim().Length > 0)
                    {
                      // Line breaks become spaces and each pair of spaces is collapsed once, so
                      // "Order\r\nHeader" becomes "Order Header".
                      tItem.description.xntext = xeTableDescription.InnerText.Trim().Replace("\r", " ").Replace("\n", " ").Replace("  ", " ");
                    }
                  }
                  catch (Exception ex)
                  {
                  }
                }
              }
              catch (Exception ex)
              {
              }

              //import the fields
              if (XNode.Attributes.Count > 0)
              {
                XmlNode xeXsdSequence = null;
                // The sequence path comes from txFilterRootClassName and defaults to the first
                // sequence descendant.
                string sPath = this.txFilterRootClassName.Text.Trim();
                try
                {
                  if (sPath.Length == 0)
                  {
                    sPath = "descendant::" + xPathPrefix + ":" + "sequence";
                  }
                  xeXsdSequence = XNode.SelectSingleNode(sPath, oNSM);
                }
                catch (Exception ex)
                {
                  // An invalid sequence XPath skips this table entirely. A valid path that finds
                  // nothing also leaves the table out, because the Add below sits inside the null
                  // check.
                  continue;
                }
                if (xeXsdSequence != null)
                {
                  // The ordinal is zero-based and counts only the named elements that become
                  // fields, in document order.
                  short iFieldOrdinal = 0;
                  foreach (XmlNode xeField in xeXsdSequence.ChildNodes)
                  {
                    if ((xeField.Name == xPathPrefix + ":" + "element") && (xeField.Attributes.GetNamedItem("name") != null))
                    {
                      string ts_Name = xeField.Attributes.GetNamedItem("name").Value;
                      string ts_ObjectType = "";
                      if (xeField.Attributes.GetNamedItem("type") != null)
                      {
                        ts_ObjectType = xeField.Attributes.GetNamedItem("type").Value;
                      }
                      // Nullable defaults to "Y", so fields without a nullable attribute end up
                      // nullable when Data.IsYes reads it below.
                      string ts_Nullable = "Y";
                      if (xeField.Attributes.GetNamedItem("nullable") != null)
                      {
                        ts_Nullable = xeField.Attributes.GetNamedItem("nullable").Value;
                      }
                      // The default description is derived from the field name using the
                      // abbreviation list. A documentation annotation inside the element overrides
                      // it with the same whitespace cleanup as the table description.
                      string ts_description = Strings.TranformObjectNameIntoDescription(ts_Name, sAbbrs);
                      if (xeField.ChildNodes.Count > 0)
                      {
                        try
                        {
                          XmlNode xeFieldDescription = xeField.SelectSingleNode("descendant::" + xPathPrefix + ":" + "annotation/" + xPathPrefix + ":documentation", oNSM);
                          if (xeFieldDescription.InnerText.Trim().Length > 0)
                          {
                            ts_description = xeFieldDescription.InnerText.Trim().Replace("\r", " ").Replace("\n", " ").Replace("  ", " ");
                          }
                        }
                        catch (Exception ex)
                        {
                        }
                      }
                      // Every field starts as a string/VarChar field with SQL name "[name]"; the
                      // branches below overwrite type, length and scale once the XML type is
                      // known.
                      Schema.Field.Item tsiAsset = new Schema.Field.Item(Schema.Field.Category.Field, ts_Name, ts_description, "[" + ts_Name + "]", CalDataType.String, SqlDataType.VarChar, 0);
                      // The raw element name and XSD type are recorded as tags in the comment, so
                      // they stay available after the types are rewritten.
                      tsiAsset.comment += "<LinkClassName[" + ts_Name + "]>\r\n<ObjectType[" + ts_ObjectType + "]>\r\n";

                      // SQL
                      tsiAsset.sql.orginal.name = ts_Name;
                      tsiAsset.sql.orginal.ordinal = iFieldOrdinal;
                      iFieldOrdinal = (short)(iFieldOrdinal + (short)1);


                      if (ts_ObjectType.Length == 0)
                      {
                        tsiAsset.visible = false;
                        tsiAsset.sql.length = 0; // this tells the import module to not create this field in SQL
                        tsiAsset.sql.orginal.dataType = "nvarchar";
                        tsiAsset.sql.dataType = SqlDataType.VarChar;
                        tsiAsset.dataType = CalDataType.String;
                        tItem.field.Add(tsiAsset);
                      }
                      else
                      {
                        // Typed fields are marked writable and first mapped straight from the type
                        // name. Only when that yields a known SqlDataType are the application
                        // type, original SQL type name and length/scale filled in; VarChar is
                        // stored as "nvarchar".
                        tsiAsset.behaviour.allowWriteBack = true;
                        tsiAsset.sql.dataType = tsiAsset.sql.GetDataTypeBasedOnSqlDataType(ts_ObjectType);
                        if (tsiAsset.sql.dataType != SqlDataType.None)
                        {
                          tsiAsset.dataType = tsiAsset.GetDataTypeBasedOnSqlEnumDataType(ref tsiAsset.sql.dataType, tsiAsset.sql.orginal.dataType, "");
                          tsiAsset.sql.orginal.dataType = tsiAsset.sql.dataType.ToString();
                          if (tsiAsset.sql.dataType == SqlDataType.VarChar)
                          {
                            tsiAsset.sql.orginal.dataType = "nvarchar";
                          }
                          tsiAsset.sql.ConvertDotNetTypeToSqlDataType(ts_ObjectType, ref tsiAsset.sql.orginal.dataType, ref tsiAsset.sql.length, ref tsiAsset.sql.scale);
                        }
                        try
                        {
                          // A type the direct mapping does not recognise is looked up as a named
                          // type at the schema root. The order is complexType then simpleType,
                          // each tried first with the full name and then without its prefix; for
                          // "tns:StatusCode" the second try uses "StatusCode".
                          if ((ts_ObjectType.Length > 0) && tsiAsset.sql.dataType == SqlDataType.None)
                          {
                            string sSearch = ts_ObjectType;
                            if (sSearch.Contains(":"))
                            {
                              sSearch = Strings.MidZ(ts_ObjectType, ts_ObjectType.IndexOf(":") + 1, 1000);
                            }
                            // These lookups always start at /prefix:schema, regardless of the root
                            // path entered on the form.
                            xeRootPath_ComplexType = XDoc.DocumentElement.SelectSingleNode("/" + xPathPrefix + ":" + "schema" + "/" + xPathPrefix + ":" + "complexType[@name='" + ts_ObjectType + "']", oNSM);

                            if (xeRootPath_ComplexType == null)
                            {
                              xeRootPath_ComplexType = XDoc.DocumentElement.SelectSingleNode("/" + xPathPrefix + ":" + "schema" + "/" + xPathPrefix + ":" + "complexType[@name='" + sSearch + "']", oNSM);
                            }

                            if (xeRootPath_ComplexType == null)
                            {
                              xeRootPath_ComplexType = XDoc.DocumentElement.SelectSingleNode("/" + xPathPrefix + ":" + "schema" + "/" + xPathPrefix + ":" + "simpleType[@name='" + ts_ObjectType + "']", oNSM);
                            }

                            if (xeRootPath_ComplexType == null)
                            {
                              xeRootPath_ComplexType = XDoc.DocumentElement.SelectSingleNode("/" + xPathPrefix + ":" + "schema" + "/" + xPathPrefix + ":" + "simpleType[@name='" + sSearch + "']", oNSM);
                            }

                            // With no named type found, the .NET-style conversion is tried once
                            // more on the raw type string.
                            if (xeRootPath_ComplexType == null)
                            {
                              tsiAsset.sql.ConvertDotNetTypeToSqlDataType(ts_ObjectType, ref tsiAsset.sql.orginal.dataType, ref tsiAsset.sql.length, ref tsiAsset.sql.scale);
                            }
                            else
                            {
                              // The named type's inner XML is searched as text, and only the first
                              // matching rule applies. The rules are maxLength, then enumeration,
                              // totalDigits, a nested simpleType, a string base, a decimal base
                              // and finally the type-name suffixes.
                              String EO_XML = xeRootPath_ComplexType.InnerXml;
                              string cResult;
                              string cBlock;
                              if (Strings.FindBlock(":maxLength value=\"", "\"", ref EO_XML, out cBlock, out cResult))
                              {
                                // A maxLength restriction sets an nvarchar column of exactly that
                                // length, for example value="40" gives nvarchar length 40.
                                tsiAsset.sql.length = Data.ValInt(cResult);
                                tsiAsset.sql.orginal.dataType = "nvarchar";
                                tsiAsset.sql.dataType = SqlDataType.VarChar;
                                tsiAsset.dataType = CalDataType.String;
                              }
                              else if (EO_XML.Contains("<" + xPathPrefix + ":" + "enumeration "))
                              {
                                // An enumeration becomes a value-list filter. The column length
                                // grows to the longest enumeration value, so "A", "OPEN", "CLOSED"
                                // gives length 6, and a type whose values are all empty keeps
                                // length 1.
                                tsiAsset.sql.length = 1; // defaults to 1
                                tsiAsset.sql.orginal.dataType = "nvarchar";
                                tsiAsset.sql.dataType = SqlDataType.VarChar;
                                tsiAsset.dataType = CalDataType.String;
                                string sWriteBackUseCode = "";
                                // At most 99 enumerations are read. Each found block is removed
                                // from the XML text so the next search finds the following
                                // enumeration, and the loop stops as soon as none is left.
                                for (int rt = 1; rt < 100; rt++)
                                {
                                  if (!Strings.FindBlock("<" + xPathPrefix + ":" + "enumeration", "</" + xPathPrefix + ":" + "enumeration>", ref EO_XML, out cBlock, out cResult))
                                  {
                                    break;
                                  }
                                  string cItem = cResult;
                                  EO_XML = EO_XML.Replace(cBlock, "");
                                  if (Strings.FindBlock("value=\"", "\"", ref cItem, out cBlock, out cResult))
                                  {
                                    if (cResult.Length > tsiAsset.sql.length)
                                    {
                                      tsiAsset.sql.length = cResult.Length;
                                    }
                                    string SyncDriverEnumValue = cResult;
                                    string SyncDriverEnumCode = SyncDriverEnumValue.Trim();

                                    // An empty or all-space value gets the code BLANK, while the
                                    // where clause and value still carry the original text.
                                    if (SyncDriverEnumCode.Trim().Length == 0)
                                    {
                                      SyncDriverEnumCode = "BLANK";
                                    }
                                    sWriteBackUseCode += "<item>\r\n" +
                                                         "  <code>" + SyncDriverEnumCode + "</code>\r\n";

                                    if (Strings.FindBlock("<" + xPathPrefix + ":" + "documentation>", "</" + xPathPrefix + ":" + "documentation>", ref cItem, out cBlock, out cResult))
                                    {
                                      sWriteBackUseCode += "  <description>" + cResult.Trim() + "</description>\r\n";
                                    }
                                    else
                                    {
                                      sWriteBackUseCode += "  <description>" + SyncDriverEnumCode + "</description>\r\n";
                                    }
                                    // Single quotes in the value are doubled inside the where
                                    // clause so the generated SQL literal stays well formed, for
                                    // example O'Brien becomes 'O''Brien'.
                                    sWriteBackUseCode += "  <where>{_Field.SQL.Name} = '" + SyncDriverEnumValue.Replace("'", "''") + "'</where>\r\n" +
                                                         "  <value>" + SyncDriverEnumValue + "</value>\r\n";
                                    sWriteBackUseCode += "</item>\r\n";
                                  }
                                }
                                if (sWriteBackUseCode.Length > 0)
                                {
                                  // Both variants start the list with an <ALL> item. The flagged
                                  // variant also adds a <blank> item with empty description and
                                  // where clause before the enumeration items.
                                  if (DBSyncDriverPayloadSpecialAttributes)
                                  {
                                    sWriteBackUseCode = "<writebackUseCode>\r\n" +
                                                        "<item>\r\n" +
                                                        "  <code><ALL></code>\r\n" +
                                                        "  <description>All</description>\r\n" +
                                                        "</item>\r\n" +
                                                        "<item>\r\n" +
                                                        "  <code><blank></code>\r\n" +
                                                        "  <description></description>\r\n" +
                                                        "  <where></where>\r\n" +
                                                        "  <value><blank></value>\r\n" +
                                                        "</item>\r\n" +
                                                        sWriteBackUseCode;
                                  }
                                  else
                                  {
                                    sWriteBackUseCode = "<writebackUseCode>\r\n" +
                                                        "<item>\r\n" +
                                                        "  <code><ALL></code>\r\n" +
                                                        "  <description>All</description>\r\n" +
                                                        "</item>\r\n" +
                                                        sWriteBackUseCode;
                                  }
                                  // The field's filter then validates against this list, defaults
                                  // to <ALL> and carries no restriction.
                                  tsiAsset.behaviour.filter.validationMethod = FilterValidationMethod.ValueList;
                                  tsiAsset.behaviour.filter.validationBuffer = sWriteBackUseCode;
                                  tsiAsset.behaviour.filter.defaultValue1 = "<ALL>";
                                  tsiAsset.behaviour.filter.restrict = FilterRestrictions.None;
                                }
                              }
                              else if (Strings.FindBlock("<" + xPathPrefix + ":" + "totalDigits value=\"", "\"", ref EO_XML, out cBlock, out cResult))
                              {
                                // A totalDigits restriction makes the field decimal, stored as
                                // "float", with length taken from totalDigits and scale from
                                // fractionDigits when present.
                                tsiAsset.dataType = CalDataType.Decimal;
                                tsiAsset.sql.dataType = SqlDataType.Decimal;
                                tsiAsset.sql.orginal.dataType = "float";
                                tsiAsset.sql.length = Data.ValInt(cResult);
                                if (Strings.FindBlock("fractionDigits value=\"", "\"", ref EO_XML, out cBlock, out cResult))
                                {
                                  tsiAsset.sql.scale = Data.ValInt(cResult);
                                }
                                // A length above 50 is cut to 30, and a scale above 10 is cut to
                                // 10. For example totalDigits 60 with fractionDigits 12 gives
                                // length 30 and scale 10.
                                if (tsiAsset.sql.length > 50)
                                {
                                  tsiAsset.sql.length = 30;
                                }
                                if (tsiAsset.sql.scale > 10)
                                {
                                  tsiAsset.sql.scale = 10;
                                }
                                // A whole number with at most 5 digits, such as totalDigits 4 and
                                // fractionDigits 0, is turned into an int column instead.
                                if (tsiAsset.sql.scale == 0 && tsiAsset.sql.length <= 5)
                                {
                                  tsiAsset.dataType = CalDataType.Integer;
                                  tsiAsset.sql.dataType = SqlDataType.Integer;
                                  tsiAsset.sql.orginal.dataType = "int";
                                }
                              }
                              else if (EO_XML.Contains(xPathPrefix + ":simpleType"))
                              {
                                // A nested simpleType with none of the restrictions above falls
                                // back to nvarchar of length 1, and the recorded type name becomes
                                // "String".
                                tsiAsset.sql.length = 1; // defaults to 1
                                ts_ObjectType = "String";
                                tsiAsset.sql.dataType = SqlDataType.VarChar;
                                tsiAsset.dataType = CalDataType.String;
                                tsiAsset.sql.orginal.dataType = "nvarchar";
                              }
                              else if (EO_XML.Contains("\"" + xPathPrefix + ":string\""))
                              {
                                // A type whose inner XML references the prefix's string type
                                // becomes nvarchar(256).
                                tsiAsset.sql.length = 256;
                                ts_ObjectType = "String";
                                tsiAsset.sql.dataType = SqlDataType.VarChar;
                                tsiAsset.dataType = CalDataType.String;
                                tsiAsset.sql.orginal.dataType = "nvarchar";
                              }
                              else if (EO_XML.Contains("\"" + xPathPrefix + ":decimal\""))
                              {
                                // A reference to the prefix's decimal type gives a fixed decimal
                                // of length 18 and scale 5, stored as "float".
                                tsiAsset.dataType = CalDataType.Decimal;
                                tsiAsset.sql.dataType = SqlDataType.Decimal;
                                tsiAsset.sql.orginal.dataType = "float";
                                tsiAsset.sql.length = 18;
                                tsiAsset.sql.scale = 5;
                              }
                              else if (ts_ObjectType.EndsWith("Date", StringComparison.OrdinalIgnoreCase))
                              {
                                // The remaining rules go by the type name's ending, ignoring case:
                                // Date, DateTimeUTC and DateTime map to datetime2, and Period maps
                                // to a char(7) column typed as Period.
                                tsiAsset.sql.dataType = SqlDataType.Date;
                                tsiAsset.dataType = CalDataType.Date;
                                tsiAsset.sql.orginal.dataType = "datetime2";
                              }
                              else if (ts_ObjectType.EndsWith("DateTimeUTC", StringComparison.OrdinalIgnoreCase))
                              {
                                tsiAsset.sql.dataType = SqlDataType.DateTimeUTC;
                                tsiAsset.dataType = CalDataType.DateTimeUtc;
                                tsiAsset.sql.orginal.dataType = "datetime2";
                              }
                              else if (ts_ObjectType.EndsWith("DateTime", StringComparison.OrdinalIgnoreCase))
                              {
                                tsiAsset.sql.dataType = SqlDataType.DateTime;
                                tsiAsset.dataType = CalDataType.DateTime;
                                tsiAsset.sql.orginal.dataType = "datetime2";
                              }
                              else if (ts_ObjectType.EndsWith("Period", StringComparison.OrdinalIgnoreCase))
                              {
                                tsiAsset.sql.dataType = SqlDataType.VarChar;
                                tsiAsset.dataType = CalDataType.Period;
                                tsiAsset.sql.orginal.dataType = "char";
                                tsiAsset.sql.length = 7;
                              }
                            }
                          }
                        }
                        catch (Exception ex)
                        {
                        }

                        // Nullability is applied to every typed field, whichever mapping branch
                        // above ran or whether one threw.
                        tsiAsset.sql.isNullable = Data.IsYes(ts_Nullable);
                        // A DateTime field whose description mentions "utc" in any case becomes
                        // DateTimeUTC in SQL. Only the exact text "Utc" is removed from the
                        // description, so "Created Utc" becomes "Created" but "Created UTC" is
                        // left unchanged.
                        if (tsiAsset.sql.dataType == SqlDataType.DateTime)
                        {
                          if (tsiAsset.description.xntext.ToLower().Contains("utc"))
                          {
                            tsiAsset.sql.dataType = SqlDataType.DateTimeUTC;
                            tsiAsset.dataType = CalDataType.DateTime;
                            tsiAsset.description.xntext = tsiAsset.description.xntext.Replace("Utc", "").Trim();
                          }
                        }
                        // When the Payload/ssc flag is on, every field that is not date-based, not
                        // a Period and not a value list gets a FieldList lookup.
                        if (DBSyncDriverPayloadSpecialAttributes && tsiAsset.dataTypeBase != CalDataTypeBase.Date && tsiAsset.dataType != CalDataType.Period && tsiAsset.behaviour.filter.validationMethod != FilterValidationMethod.ValueList)
                        {
                          tsiAsset.lookup.category = ItemLookupCategory.FieldList;
                        }

                        tItem.field.Add(tsiAsset);
                      }
                    }
                  }
                  _tableList.Add(tItem);
                }
              }
            }
          }
        }

        // Each Join field is resolved by reading its FromType and ToType tags from its comment. It
        // is linked to the first table whose comment carries a matching ClassName tag.
        foreach (Schema.Table.Item ti in _tableList.items)
        {
          foreach (Schema.Field.Item fi in ti.field.items)
          {
            if (fi.category == Schema.Field.Category.Join)
            {
              string fromType = "";
              string toType = "";
              string cBlock;
              Strings.FindBlock("<FromType[", "]>", ref fi.comment, out cBlock, out fromType);
              Strings.FindBlock("<ToType[", "]>", ref fi.comment, out cBlock, out toType);
              Schema.Table.Item tiLinkFrom = null;
              Schema.Field.Item fiLinkFrom = null;
              Schema.Field.Item fiLinkTo = null;
              foreach (Schema.Table.Item ti_scan in _tableList.items)
              {
                if (ti_scan.comment.Contains("<" + "ClassName[" + toType + "]" + ">"))
                {
                  tiLinkFrom = ti_scan;
                  break;
                }
              }
              if (tiLinkFrom != null)
              {
                // The join condition pairs the first unique plain field of the linked table with
                // the first unique plain field of the current table. When either is missing, only
                // linkID is set and no join SQL is written.
                foreach (Schema.Field.Item fi_scan in tiLinkFrom.field.items)
                {
                  if (fi_scan.category == Schema.Field.Category.Field && fi_scan.isUnique)
                  {
                    fiLinkFrom = fi_scan;
                    break;
                  }
                }
                foreach (Schema.Field.Item fi_scan in ti.field.items)
                {
                  if (fi_scan.category == Schema.Field.Category.Field && fi_scan.isUnique)
                  {
                    fiLinkTo = fi_scan;
                    break;
                  }
                }
                fi.linkID = tiLinkFrom.ID;
                if (fiLinkTo != null && fiLinkFrom != null)
                {
                  // For linked key [Id] and local key [CustomerId] this yields "LEFT OUTER JOIN
                  // {_Join.Table.SQL.Name} {_Join.Alias} ON {_Join.Alias}.[Id] =
                  // {_Table.Alias}.[CustomerId]", with the braces left as placeholders.
                  fi.sql.join = "LEFT OUTER JOIN {_Join.Table.SQL.Name} {_Join.Alias} ON {_Join.Alias}." + fiLinkFrom.sql.name + " = {_Table.Alias}." + fiLinkTo.sql.name;
                }
              }
            }
          }
        }

        // Merging is requested only when the checkbox is both checked and enabled. The parsed
        // tables are compared with the product's existing tables before sorting and display.
        bool bMerge = (ckMerge.Checked == true) && ckMerge.Enabled;
        clsSchemaImportTables.CompareForDuplicates(_productItem.table, _tableList, bMerge);
        _tableList.items.Sort();

        // BeginUpdate suspends tree repainting until EndUpdate, either below or in the catch
        // block.
        tvImportObjects.BeginUpdate();
        foreach (Schema.Table.Item tItem in _tableList.items)
        {
          string SchemaOwner = tItem.sql.orginal.schema;
          // Tables without an original schema are grouped under an "Import" folder.
          if (SchemaOwner.Trim().Length == 0)
          {
            SchemaOwner = "Import";
          }
          // A folder node is added whenever the owner differs from the previous item's.
          // Consecutive tables with the same owner share one folder, and an owner that reappears
          // later gets a second folder.
          if (SLastSchemaOwner.Length == 0 || (!SchemaOwner.Equals(SLastSchemaOwner)))
          {
            TLastSchemaOwner = tvImportObjects.Nodes.Add(SchemaOwner);
            galrarix.Windows.Library.TreeView.NodeIconSet(TLastSchemaOwner, "FolderClosed");
            TLastSchemaOwner.Checked = true;
          }

          // Each node reads "SQL name / code / description [field count]", for example
          // "[{_Product.Schema}].[Order]  /  dbo_Order  /  Order [12]".
          string sNodeDisplayText = tItem.sql.name + "  /  " + tItem.code + "  /  " + tItem.description.xntext + " [" + tItem.field.items.Count.ToString() + "]";
          if (TLastSchemaOwner == null)
          {
            TreeNode = tvImportObjects.Nodes.Add(sNodeDisplayText);
          }
          else
          {
            TreeNode = TLastSchemaOwner.Nodes.Add(sNodeDisplayText);
          }

          if (tItem.category == Schema.Table.Category.View)
          {
            galrarix.Windows.Library.TreeView.NodeIconSet(TreeNode, "View");
          }
          else
          {
            galrarix.Windows.Library.TreeView.NodeIconSet(TreeNode, "Table");
          }
          // Items whose process status is None are shown unchecked in red; all others start
          // checked.
          if (tItem.processStatus == ProcessStatus.None)
          {
            TreeNode.Checked = false;
            TreeNode.ForeColor = Color.Red;
          }
          else
          {
            TreeNode.Checked = true;
          }
          // The table item is stored in the node's Tag, and its fields are added as child nodes
          // according to _includeJoins.
          TreeNode.Tag = tItem;
          SchemaFieldsDisplay(TreeNode, tItem, _includeJoins);
          SLastSchemaOwner = SchemaOwner;
        }
        lbStatus.Visible = false;
        tvImportObjects.EndUpdate();
        // OK is enabled only when at least one node was added, so an XSD yielding no tables cannot
        // be confirmed.
        this.btOK.Enabled = tvImportObjects.Nodes.Count > 0;
        tvImportObjects.Visible = true;
        Application.DoEvents();
        this.Cursor = Cursors.Default;
      }
      catch (Exception ex)
      {
        lbStatus.Visible = false;
        tvImportObjects.EndUpdate();
        this.Cursor = Cursors.Default;
        // The error is reported with the full class and method name, for example
        // "galrarix.Windows.Studio.TableImport.ImportXSD", followed by the exception message.
        Debug.Log.ShowError(GetType().FullName + "." + System.Reflection.MethodInfo.GetCurrentMethod().Name, ex.Message);
      }
      finally
      {
        this.Cursor = Cursors.Default; ;
        _displayMode = false;
      }
    }

    /// <exclude/> 
    public void ImportTableFieldsIndexAutoSet(Schema.Table.Item ti)
    {
      // set the indexes
      int i_Count = 0;
      // i_Count counts fields that qualify for indexing, and i_IndexUseCount counts those actually
      // chosen for an index. The two counters limit how many optional indexes a table gets.
      int i_IndexUseCount = 0;

      if (ti.code.StartsWith("__sys"))
      {
        // do not add indexes for system tables
        return;
      }

      // Fields whose filter is always mandatory are skipped in both passes.
      foreach (Schema.Field.Item fi in ti.field.items)
      {
        if (fi.behaviour.filter.mandatory == Schema.Field.FilterMandatory.Always)
        {
          continue;
        }

        // A VarChar field of length 0 has no SQL column to index. Only Id, Code, No and Number get
        // a length of 100 here so they can be indexed; all other such fields are skipped.
        if (fi.sql.length == 0 && fi.sql.dataType == SqlDataType.VarChar)
        {
          if (fi.sql.name.Equals("[Id]", StringComparison.OrdinalIgnoreCase) ||
              fi.sql.name.Equals("[Code]", StringComparison.OrdinalIgnoreCase) ||
              fi.sql.name.Equals("[No]", StringComparison.OrdinalIgnoreCase) ||
              fi.sql.name.Equals("[Number]", StringComparison.OrdinalIgnoreCase))
          {
            fi.sql.length = 100;
          }
          else
          {
            continue;
          }
        }

        bool bCreateIndex = false;
        bool bMustHaveIndex = false;
        // Eligible fields must be visible and have an indexable SQL type. They must not be
        // body/path/header/query fields, currency or decimal, or named like quantities or amounts.
        // They also must not use Auto validation, be called Response or already carry an SQL.Index
        // tag.
        if (fi.visible && fi.sql.dataType != SqlDataType.None && fi.sql.dataType != SqlDataType.Binary && fi.sql.dataType != SqlDataType.Text && fi.sql.dataType != SqlDataType.Text &&
            !fi.code.StartsWith("__body_") && !fi.code.StartsWith("__path_") && !fi.code.StartsWith("__header_") && !fi.code.StartsWith("__query_") &&
            fi.dataType != CalDataType.Currency && fi.dataType != CalDataType.Decimal && !fi.code.ToLower().Contains("quantity") && !fi.code.ToLower().Contains("qty") && !fi.code.ToLower().Contains("amount") &&
            fi.behaviour.filter.validationMethod != FilterValidationMethod.Auto && !fi.code.Equals("Response", StringComparison.OrdinalIgnoreCase) && !fi.comment.Contains("<SQL.Index."))
        {
          i_Count++;
          // The key names Id, Code, No and Number always get an index. Other eligible fields
          // qualify only while they are among the first four eligible ones.
          if (fi.sql.name.Equals("[Id]", StringComparison.OrdinalIgnoreCase))
          {
            bCreateIndex = true;
            bMustHaveIndex = true;
          }
          else if (fi.sql.name.Equals("[Code]", StringComparison.OrdinalIgnoreCase))
          {
            bCreateIndex = true;
            bMustHaveIndex = true;
          }
          else if (fi.sql.name.Equals("[No]", StringComparison.OrdinalIgnoreCase))
          {
            bCreateIndex = true;
            bMustHaveIndex = true;
          }
          else if (fi.sql.name.Equals("[Number]", StringComparison.OrdinalIgnoreCase))
          {
            bCreateIndex = true;
            bMustHaveIndex = true;
          }
          else if (i_Count < 5)
          {
            bCreateIndex = true;
          }
          if (bCreateIndex)
          {
            i_IndexUseCount++;
            // Optional indexes stop after three. For example, eligible fields A, B, C, D and then
            // Id give A, B and C an index, skip D as the fourth, and still index Id because it is
            // mandatory.
            if (i_IndexUseCount <= 3 || bMustHaveIndex)
            {
              fi.comment += "<SQL.Index.NotUnique" + ">";
            }
          }
        }
      }

      foreach (Schema.Field.Item fi in ti.field.items)
      {
        if (fi.behaviour.filter.mandatory == Schema.Field.FilterMandatory.Always)
        {
          continue;
        }

        // The second pass skips system fields except __sysInstance, which is treated as a key
        // below.
        if (fi.code.StartsWith("__sys") && !fi.code.StartsWith("__sysInstance"))
        {
          continue;
        }

        // Fields whose code starts with __primary or __sysInstance, or equals id or no in any
        // case, are marked unique. Their non-unique index tag is removed so one column does not
        // carry both.
        if (fi.code.StartsWith("__primary") ||
            fi.code.StartsWith("__sysInstance") ||
            fi.code.Equals("id", StringComparison.OrdinalIgnoreCase) ||
            fi.code.Equals("no", StringComparison.OrdinalIgnoreCase))
        {
          fi.isUnique = true;
          fi.comment = fi.comment.Replace("<" + "SQL.Index.NotUnique" + ">", "");
          // A tag with extra text between "<SQL.Index.NotUnique" and ">" is found separately, and
          // the text of its first match is removed from the comment.
          if (Strings.FindBlock("<" + "SQL.Index.NotUnique", ">", ref fi.comment, out string cBlock, out string result))
          {
            fi.comment = fi.comment.Replace(cBlock, "");
          }
        }
      }
    }
    /// <exclude/> 
    public void ImportTableFieldSyncDriverAutoSet(Schema.Table.Item ti)
    {
      if (ti.code.StartsWith("__sys"))
      {
        // do not create for system tables
        return;
      }

      foreach (Schema.Field.Item fi in ti.field.items)
      {
        if (fi.behaviour.filter.mandatory == Schema.Field.FilterMandatory.Always)
        {
        }
      }
    }
  }
}
