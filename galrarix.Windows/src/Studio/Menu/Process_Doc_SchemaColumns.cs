/*
 * Builds one HTML documentation page for a single database table or view and, in the same pass,
 * records that table, its columns and its joins in the JSON database description passed in as
 * dbJson. The method first tries to match the object to a table in the loaded datamodel. It then
 * writes the heading and table badges, reads the columns from the SQL Server catalog views and
 * renders them, adding datamodel details wherever a field matches. The Joins and Calculations
 * sections are produced only when a datamodel table was matched. After that the file is written to
 * the output folder. Exceptions are caught and shown through the error log, tagged with the table
 * name and the last column handled.
 */
using System;
using System.Data.SqlClient;
using System.IO;
using System.Reflection;
using System.Text;

namespace galrarix.Windows.Studio.Menu
{
  public partial class Process
  {
    /// <summary>
    /// The connection must already be open, because ExecuteReader runs on it directly. The output
    /// file is named after schemaAndTable inside outputPath. listTables supplies the list of
    /// documented objects that join links are resolved against, and dbJson collects the table, its
    /// columns and its joins. A tableType of "U" produces a table page, and every other value
    /// produces a view page.
    /// </summary>
    private void DocSchemaColumns(SqlConnection connection, String outputPath, String subFolder, String schemaAndTable, String tableName, String tableCode,
                                  String tableDesc, string tableType, Boolean compareToDatamodel, galrarix.Schema.GeneralList.List listTables, galrarix.Schema.DatabaseSql.Db dbJson)
    {
      // Holds the name of the column or calculated field currently being processed, so that both
      // error handlers can report where the failure happened. It keeps its last assigned value
      // when an exception occurs.
      String column = "";
      try
      {
        // Generate HTML documentation for the table
        StringBuilder html = new StringBuilder();
        // The page title is the schema-qualified object name. It is inserted without HTML
        // encoding.
        html.AppendLine("<!DOCTYPE html>\n<html>\n<head>\n<title>" + schemaAndTable + "</title>\n<meta name=\"author\" content=\"Ralvorio\">\n</head>\n");
        html.AppendLine(DocSchemaCssDefault());
        html.AppendLine("<body>");
        // "U" is the SQL Server object type code for a user table. Any other value, including an
        // empty string, labels the page as a View.
        string tableTypeDesc = tableType == "U" ? "Table" : "View";
        // Stays null unless a datamodel table matches. Every datamodel-specific block below tests
        // it before doing anything.
        galrarix.Schema.Table.Item table = null;
        // Set per column row to the matching datamodel field, or null when there is none.
        galrarix.Schema.Field.Item tableField = null;
        // look for datamodel table name
        if (compareToDatamodel && _productItem != null && _productItem.table != null)
        {
          // Both the qualified name and the bare name go through the same CodeGroomForInvalidChars
          // as each datamodel name, so both sides are compared in the same form.
          string schemaAndTableName = galrarix.Library.Strings.CodeGroomForInvalidChars(schemaAndTable);
          string tableNameOnly = galrarix.Library.Strings.CodeGroomForInvalidChars(tableName);
          // The loop stops at the first match, so when names are duplicated the order of
          // _productItem.table.items decides which table is used.
          foreach (galrarix.Schema.Table.Item tableDatamodel in _productItem.table.items)
          {
            // The first test strips a literal "[dbo]." from the datamodel SQL name and compares
            // the rest to the qualified name, ignoring case. For example, "[dbo].Orders" becomes
            // "Orders".
            if (galrarix.Library.Strings.CodeGroomForInvalidChars(tableDatamodel.sql.name.Replace("[dbo].", "")).Equals(schemaAndTableName, StringComparison.OrdinalIgnoreCase))
            {
              table = tableDatamodel;
              break;
            }
            // The second test compares the datamodel original name to either the qualified name or
            // the bare table name. This lets an entry stored without a schema still match a table
            // in another schema.
            if (galrarix.Library.Strings.CodeGroomForInvalidChars(tableDatamodel.sql.orginal.name).Equals(schemaAndTableName, StringComparison.OrdinalIgnoreCase)
             || galrarix.Library.Strings.CodeGroomForInvalidChars(tableDatamodel.sql.orginal.name).Equals(tableNameOnly, StringComparison.OrdinalIgnoreCase))
            {
              table = tableDatamodel;
              break;
            }
          }
        }
        String datamodelModule = ""; String datamodelModuleHtml = "";
        if (table != null)
        {
          // The module name comes from a SQL.Sync.Module tag on the datamodel table when that tag
          // is present.
          datamodelModule = table.TagGet("<SQL.Sync.Module[", "]>", true);
          if (datamodelModule.Length == 0)
          {
            galrarix.Schema.Hierarchy.Node node;
            galrarix.Schema.Hierarchy.Node parentNode;
            // As a fallback, the module is the description of the hierarchy node that directly
            // contains the table. It is used only when that parent node exists and is a Folder
            // node with a folder attached.
            var results = _productItem.table.hierarchy.FindAnyObjectID(table.ID, out node, out parentNode);
            if (results && parentNode != null && parentNode.category == galrarix.Schema.Hierarchy.Category.Folder && parentNode.folder != null)
            {
              datamodelModule = parentNode.folder.description.getTextGroomed();
            }
          }
        }
        // An empty module adds nothing to the heading. Otherwise it is appended as " / Module".
        if (datamodelModule.Length > 0)
        {
          datamodelModuleHtml = " / " + datamodelModule;
        }
        // For example, this produces "Table: dbo.Orders - Order header / Sales". The description
        // and module are inserted as they are, without encoding.
        html.AppendLine(string.Format("<h1>{0}: {1} - {2}{3}</h1>", tableTypeDesc, schemaAndTable, tableDesc, datamodelModuleHtml));
        // This link points one folder up to the index page, at the anchor named after
        // schemaAndTable.
        html.AppendLine("<a href='..\\index.html#" + schemaAndTable + "' style='position: absolute;left: 5px;top: 5px;'><span class='sl-attr1'><b>▲</b></span></a>");

        // The query returns one row per column of the object named by @ObjectName, ordered by
        // column_id, and leaves out sysname columns. For character types, the size is max_length,
        // halved for n-types because max_length counts bytes: nvarchar(50) has max_length 100 and
        // gives "(50)". A max_length of 0 or less gives "(max)". Decimal and numeric types give
        // "(precision,scale)", for example "(18,2)". MS_Description supplies the description, and
        // a column that appears in the primary-key index is marked "Yes".
        string query = @"
            SELECT c.name AS ColumnName, 
                   t.name AS ColumnType, 
                   CASE 
                       WHEN t.name IN ('nvarchar', 'varchar', 'char', 'nchar') THEN '(' + CASE WHEN c.max_length<=0 THEN 'max' ELSE CAST(c.max_length / CASE WHEN t.name LIKE 'n%' THEN 2 ELSE 1 END AS NVARCHAR(10) ) END + ')'
                       WHEN t.name IN ('decimal', 'numeric') THEN '(' + CAST(c.precision AS NVARCHAR(10)) + ',' + CAST(c.scale AS NVARCHAR(10)) + ')'
                       ELSE ''
                   END AS ColumnSize,
                   CAST(ep.value AS NVARCHAR(MAX)) AS ColumnDescription,
                   CASE WHEN c.is_nullable = 1 THEN 'Yes' ELSE 'No' END AS IsNullable,
                   CASE WHEN pk.column_id IS NOT NULL THEN 'Yes' ELSE 'No' END AS IsPrimaryKey,
                   CASE WHEN c.is_identity = 1 THEN 'Yes' ELSE 'No' END AS IsIdentity
            FROM sys.columns c
            INNER JOIN sys.types t ON c.system_type_id = t.system_type_id
                                      AND t.user_type_id = CASE WHEN t.is_assembly_type = 1 THEN c.user_type_id ELSE t.system_type_id END
            LEFT JOIN sys.extended_properties ep ON c.object_id = ep.major_id AND c.column_id = ep.minor_id 
                                                    AND ep.name = 'MS_Description'
            LEFT JOIN (
                SELECT i.object_id, ic.column_id
                FROM sys.indexes i
                INNER JOIN sys.index_columns ic ON i.object_id = ic.object_id AND i.index_id = ic.index_id
                WHERE i.is_primary_key = 1
            ) pk ON c.object_id = pk.object_id AND c.column_id = pk.column_id
            WHERE c.object_id = OBJECT_ID(@ObjectName) and  t.name <>'sysname' ORDER BY c.column_id";


        // Views keep the label "View". Tables are sorted into an area by name, and the order of
        // the tests matters.
        string tableAreaName = tableTypeDesc;

        switch (tableAreaName)
        {
          case "Table":
            // The tests are case-sensitive and applied in order. "Orders_Audit" gives Audit, and
            // "User_Permissions_Audit" also gives Audit because the suffix test runs first.
            // "__sysLog" gives System, "FactSales" gives Fact, and anything else gives Dimension.
            if (tableName.EndsWith("_Audit"))
              tableAreaName = "Audit";
            else if (tableName.Contains("_Permissions"))
              tableAreaName = "Permissions";
            else if (tableName.StartsWith("__sys"))
              tableAreaName = "System";
            else if (tableName.StartsWith("Fact"))
              tableAreaName = "Fact";
            else
              tableAreaName = "Dimension";
            break;
        }
        // A caller-supplied code is kept. When the code is empty, non-table types get their type
        // prefix: type "V" with name "Orders" gives "V_Orders". Type "U" or an empty type gives
        // just "Orders".
        if (tableCode.Length == 0)
        {
          if (tableType.Length > 0 && tableType != "U")
            tableCode = tableType + "_" + tableName;
          else
            tableCode = tableName;
        }
        // The table is added to dbJson before any columns are read. Columns are appended later to
        // tableJson.columns, and this happens even if the column query fails partway through.
        galrarix.Schema.DatabaseSql.Table tableJson = new galrarix.Schema.DatabaseSql.Table(tableCode, tableName, tableDesc, tableAreaName, datamodelModule);
        dbJson.TableAdd(tableJson);
        // ------------  Attributes
        if (table != null)
        {
          // The tooltip lists the datamodel code, ID, descriptions and module, separated by CRLF.
          // It is HTML-encoded before being placed in the title attribute.
          string attrDataMod = "Code: " + table.code + "\r\n" +
                               "ID: " + table.ID.ToString() + "\r\n" +
                               "Description: " + table.description.getTextGroomed() + "\r\n" +
                               "Description Ext: " + table.descriptionExt.getTextGroomed() + "\r\n" +
                               "Module: " + datamodelModule + "\r\n";
          html.AppendLine(" <span title='" + galrarix.Library.Strings.HtmlEncode(attrDataMod, false) + "' class='sl-attr1'>Datamodel</span>");
          // The SQL-Name badge appears only when the datamodel SQL name contains "{" or "##".
          if (table.sql.name.Contains("{") || table.sql.name.Contains("##"))
            html.AppendLine(" <span title='" + galrarix.Library.Data.HtmlEncode(table.sql.name, false) + "' class='sl-attr1'>SQL-Name</span>");
          if (!table.visible)
            html.AppendLine(" <span style='background-color:#C0C080' class='sl-attr1'>Hidden</span>");
          if (table.descriptionExt.getText().Length > 0)
            html.AppendLine(string.Format(" <span title='{0}' class='sl-attr1'>Description-Ext</span>", galrarix.Library.Strings.HtmlEncode(table.descriptionExt.getText(), false)));
          if (table.sql.whereGlobal.Length > 0)
            html.AppendLine(string.Format(" <span title='{0}' class='sl-attr1'>Where-Global</span>", galrarix.Library.Strings.HtmlEncode(table.sql.whereGlobal, false)));
          if (table.sql.where.Length > 0)
            html.AppendLine(string.Format(" <span title='{0}' class='sl-attr1'>Where</span>", galrarix.Library.Strings.HtmlEncode(table.sql.where, false)));
          if (table.sql.join.Length > 0)
            html.AppendLine(string.Format(" <span title='{0}' class='sl-attr1'>Join</span>", galrarix.Library.Strings.HtmlEncode(table.sql.join, false)));
          if (table.behaviour.suppressCondition.Length > 0)
            html.AppendLine(string.Format(" <span title='{0}' class='sl-attr1'>Hide-Condition</span>", galrarix.Library.Strings.HtmlEncode(table.behaviour.suppressCondition, false)));
          // When writeback is allowed, specific badges appear for whichever record or delete SQL
          // is set. Only when both are empty does a generic WB badge appear instead.
          if (table.behaviour.allowWriteBack)
          {
            if (table.writeback.sqlRecord.Length > 0 || table.writeback.sqlDelete.Length > 0)
            {
              if (table.writeback.sqlRecord.Length > 0)
                html.AppendLine(string.Format(" <span title='{0}' class='sl-attr1'>WB-Sql</span>", galrarix.Library.Strings.HtmlEncode(table.writeback.sqlRecord, false)));
              if (table.writeback.sqlDelete.Length > 0)
                html.AppendLine(string.Format(" <span title='{0}' class='sl-attr1'>WB-Delete-Sql</span>", galrarix.Library.Strings.HtmlEncode(table.writeback.sqlDelete, false)));
            }
            else
              html.AppendLine(" <span title='Writeback enabled' class='sl-attr1'>WB</span>");

            // Show writeback attributes
            if (table.comment.Contains("<Writeback"))
            {
              // Each TagGet returns the text between the tag opening and "/>". An empty result
              // means the tag is absent, and that badge is skipped.
              string value = table.TagGet("<WritebackRecLock:", "/>", true);
              if (value.Length > 0) { html.AppendLine(string.Format(" <span title='{0}' class='sl-attr1'>WB-Rec-Lock</span>", galrarix.Library.Strings.HtmlEncode(value, false))); }
              value = table.TagGet("<WritebackJsLibrary:", "/>", true);
              if (value.Length > 0) { html.AppendLine(string.Format(" <span title='{0}' class='sl-attr1'>WB-JS-Library</span>", galrarix.Library.Strings.HtmlEncode(value, false))); }
              value = table.TagGet("<WritebackJsSetup:", "/>", true);
              if (value.Length > 0) { html.AppendLine(string.Format(" <span title='{0}' class='sl-attr1'>WB-JS-Setup</span>", galrarix.Library.Strings.HtmlEncode(value, false))); }
              value = table.TagGet("<WritebackJsSubmit:", "/>", true);
              if (value.Length > 0) { html.AppendLine(string.Format(" <span title='{0}' class='sl-attr1'>WB-JS-Validate</span>", galrarix.Library.Strings.HtmlEncode(value, false))); }
              value = table.TagGet("<WritebackJsSubmitComplete:", "/>", true);
              if (value.Length > 0) { html.AppendLine(string.Format(" <span title='{0}' class='sl-attr1'>WB-JS-Submit</span>", galrarix.Library.Strings.HtmlEncode(value, false))); }
              value = table.TagGet("<WritebackFormColumns:", "/>", true);
              // Column count and form width are shown in the badge text itself, not in a tooltip.
              if (value.Length > 0) { html.AppendLine(string.Format(" <span class='sl-attr1'>WB-Columns {0}</span>", galrarix.Library.Strings.HtmlEncode(value, false))); }
              value = table.TagGet("<WritebackFormWidth:", "/>", true);
              if (value.Length > 0) { html.AppendLine(string.Format(" <span class='sl-attr1'>WB-Width {0}</span>", galrarix.Library.Strings.HtmlEncode(value, false))); }
            }
          }
        }
        html.AppendLine("<h2>Columns</h2>");
        html.AppendLine("<ul>");

        // The object name is passed as a parameter to OBJECT_ID. An unknown name makes OBJECT_ID
        // return NULL, which yields zero rows and an empty Columns list.
        using (SqlCommand command = new SqlCommand(query, connection))
        {
          command.Parameters.AddWithValue("@ObjectName", schemaAndTable);
          // These variables are declared once and reset at the start of every row. This stops a
          // row whose read fails partway from inheriting values from the previous row.
          String colName = "";
          String colType = "";
          String colSize = "";
          String colDesc = "";
          String colNull = "";
          String colKey = "";
          String colAuto = "";

          using (SqlDataReader reader = command.ExecuteReader())
          {
            while (reader.Read())
            {
              colName = ""; colType = ""; colSize = ""; colDesc = ""; colNull = ""; colKey = ""; colAuto = "";
              Boolean mandatoryCol = false;
              // If a read throws, the fields not yet read stay as empty strings. A row whose name
              // could not be read is skipped entirely by the check below.
              try
              {
                colName = reader["ColumnName"].ToString();
                colType = reader["ColumnType"].ToString();
                colSize = reader["ColumnSize"].ToString();
                // A NULL MS_Description arrives as DBNull, and its ToString gives an empty string.
                colDesc = reader["ColumnDescription"] != null ? reader["ColumnDescription"].ToString() : "--";
                colNull = reader["IsNullable"].ToString();
                colKey = reader["IsPrimaryKey"].ToString();
                colAuto = reader["IsIdentity"].ToString();
              }
              catch
              {
              }
              if (!string.IsNullOrEmpty(colName))
              {
                // Recorded so that an error raised while this row is handled names this column.
                column = colName;
                if (colDesc == null) { colDesc = ""; }
                if (colSize == null) { colSize = ""; }
                if (colNull == null) { colNull = ""; }
                if (colKey == null) { colKey = ""; }
                if (colAuto == null) { colAuto = ""; }
                // The size is appended to the type. For example, "nvarchar" plus "(50)" gives
                // "nvarchar(50)", while "int" with an empty size stays "int".
                if (colSize.Length > 0) { colType = colType + colSize; }
                // Unique or primary key
                Boolean fieldUnique = galrarix.Library.Data.IsYes(colKey) || galrarix.Library.Data.IsYes(colAuto);
                String fieldType = "";
                // Only primary-key columns get the "PK" field type. Identity columns count as
                // unique but keep an empty type.
                if (galrarix.Library.Data.IsYes(colKey)) { fieldType = "PK"; }

                // Cleared for every row so that a match from the previous column cannot carry
                // over.
                tableField = null;
                if (table != null)
                {
                  // Only Field-category items are considered. Each is compared on its SQL name and
                  // then on its original name, both groomed and case-insensitive, and the first
                  // match wins. A match replaces the database description with the datamodel
                  // description, even when the datamodel description is empty.
                  String colNameGroomed = galrarix.Library.Strings.CodeGroomForInvalidChars(colName);
                  foreach (galrarix.Schema.Field.Item tableFieldDatamodel in table.field.items)
                  {
                    if (tableFieldDatamodel.category == galrarix.Schema.Field.Category.Field)
                    {
                      if (galrarix.Library.Strings.CodeGroomForInvalidChars(tableFieldDatamodel.sql.name).Equals(colNameGroomed, StringComparison.OrdinalIgnoreCase))
                      {
                        colDesc = tableFieldDatamodel.description.getTextGroomed();
                        tableField = tableFieldDatamodel;
                        break;
                      }
                      if (galrarix.Library.Strings.CodeGroomForInvalidChars(tableFieldDatamodel.sql.orginal.name).Equals(colNameGroomed, StringComparison.OrdinalIgnoreCase))
                      {
                        colDesc = tableFieldDatamodel.description.getTextGroomed();
                        tableField = tableFieldDatamodel;
                        break;
                      }
                    }
                  }
                }

                // This removes the writeback-mode condition wrapper, but only in this exact
                // spacing. For example, "##IF( {?Filter.Mode}<>\"Writeback\" )Customer##ENDIF"
                // becomes "Customer".
                if (colDesc.Contains("##"))
                {
                  colDesc = colDesc.Replace("##IF( {?Filter.Mode}<>\"Writeback\" )", "");
                  colDesc = colDesc.Replace("##ENDIF", "").Trim();
                }
                // Add column
                String attrFieldDm = "";
                // The JSON column gets one of three descriptions. Without a datamodel table, it
                // uses the database description. With a matched field, it uses the datamodel
                // description and ORs uniqueness with the field's isUnique. With a table but no
                // matched field, it uses whatever colDesc holds.
                if (table == null)
                {
                  // Not in datamodel -- without datatype
                  galrarix.Schema.DatabaseSql.Column columnJson = new galrarix.Schema.DatabaseSql.Column(colName, colDesc, colType, fieldUnique, galrarix.Library.Data.IsYes(colNull),
                                                                                                galrarix.Library.Data.IsYes(colAuto), fieldType);
                  tableJson.columns.Add(columnJson);
                }
                else
                {
                  // Must have field -- can we link to it?
                  if (tableField != null)
                  {
                    fieldUnique = fieldUnique || tableField.isUnique;
                    attrFieldDm = "Code: " + tableField.code + "\r\n" +
                                           "ID: " + tableField.ID.ToString() + "\r\n" +
                                           "Description: " + tableField.description.getTextGroomed() + "\r\n" +
                                           "Description Ext: " + tableField.descriptionExt.getTextGroomed() + "\r\n";
                    // The column is marked Mandatory only when the field comment carries the
                    // WritebackValueRequired tag.
                    mandatoryCol = tableField.comment.Contains("<WritebackValueRequired>");
                    galrarix.Schema.DatabaseSql.Column columnJson = new galrarix.Schema.DatabaseSql.Column(colName, tableField.description.getTextGroomed(), colType, fieldUnique,
                                                                                                galrarix.Library.Data.IsYes(colNull), galrarix.Library.Data.IsYes(colAuto), fieldType);
                    tableJson.columns.Add(columnJson);
                  }
                  else
                  { // No joining datamodel field
                    galrarix.Schema.DatabaseSql.Column columnJson = new galrarix.Schema.DatabaseSql.Column(colName, colDesc, colType, fieldUnique, galrarix.Library.Data.IsYes(colNull),
                                                                                                galrarix.Library.Data.IsYes(colAuto), fieldType);
                    tableJson.columns.Add(columnJson);
                  }
                }

                // Only columns with a matched datamodel field get a tooltip with the field's code,
                // ID and descriptions.
                String colTooltip = attrFieldDm.Length > 0 ? " title='" + galrarix.Library.Data.HtmlEncode(attrFieldDm, false) + "' " : "";
                // The column name and type are inserted without encoding. The description follows
                // on its own line.
                html.AppendLine(string.Format("<li><b>{0}</b><span {2}> <i>{1}</i></span>", colName, colType, colTooltip));
                html.AppendLine(" - " + colDesc);
                // Write attributes
                String attr = ""; String hideAttribute;
                // The Unique badge reflects only the datamodel isUnique flag. Primary-key and
                // identity status get their own badges.
                if (table != null && tableField != null && tableField.isUnique)
                  attr += " <span style='background-color:#b5e3e3' class='sl-attr1'>Unique</span>";
                if (galrarix.Library.Data.IsYes(colNull)) { attr += " <span class='sl-attr1'>Nullable</span>"; }
                if (galrarix.Library.Data.IsYes(colKey)) { attr += " <span class='sl-attr1'>Primary</span>"; }
                if (galrarix.Library.Data.IsYes(colAuto)) { attr += " <span class='sl-attr1'>Identity</span>"; }
                if (mandatoryCol) { attr += " <span class='sl-attr1'>Mandatory</span>"; }

                if (tableField != null)
                {
                  if (!tableField.visible) { attr += " <span style='background-color:#C0C080' class='sl-attr1'>Hidden</span>"; }
                  // For value-list validation, the tooltip shows the validation buffer. If the
                  // buffer starts with "{=", the text with every "{=" and "}" removed is looked up
                  // as a function code in the startup module. When that function is found, its
                  // script is shown instead. For example, "{=GetRegions}" looks up "GetRegions".
                  if (tableField.behaviour.filter.validationMethod == galrarix.Schema.Field.FilterValidationMethod.ValueList)
                  {
                    hideAttribute = tableField.behaviour.filter.validationBuffer;
                    galrarix.Schema.Process.Item functionItem;
                    if (hideAttribute.StartsWith("{=") && _productItem.processEvents.onStartUp.module.FindCode(hideAttribute.Replace("{=", "").Replace("}", ""), out functionItem))
                      hideAttribute = functionItem.script;
                    hideAttribute = " title='" + galrarix.Library.Strings.HtmlEncode(hideAttribute, false) + "' ";
                    attr = attr + " <span " + hideAttribute + " class='sl-attr1'>Value-List</span>";
                  }
                  if (tableField.behaviour.filter.defaultValue1.Length > 0)
                  {
                    // A range default joins both values around "to". For example, "10" and "20"
                    // give "10\r\n\r\nto\r\n\r\n20".
                    String value = tableField.behaviour.filter.defaultValue1;
                    if (tableField.behaviour.filter.defaultValue2.Length > 0)
                      value = value + "\r\n\r\nto\r\n\r\n" + tableField.behaviour.filter.defaultValue2;
                    if (value.Contains("##"))
                    {
                      // A default that only means "all values outside writeback mode" is removed.
                      // When nothing else remains, no Default badge is shown.
                      value = value.Replace("##IF({?Filter.Mode}<>\"Writeback\")<ALL>##ENDIF", "").Trim();
                    }
                    if (value.Length > 0)
                    {
                      if (value.Contains("Writeback"))
                      {
                        // A writeback if/else default is unwrapped to its writeback branch. For
                        // example, "##IF({?Filter.Mode}=\"Writeback\")5##ELSE##ENDIF" becomes "5".
                        if (value.Contains(")##ELSE") || value.Contains("##ELSE##ENDIF"))
                          value = value.Replace("##IF({?Filter.Mode}=\"Writeback\")", "").Replace("##IF( {?Filter.Mode}=\"Writeback\" )", "").Replace("##ELSE", "").Replace("##ENDIF", "").Trim();
                      }
                      // Anything still containing "##" or "{" is shown only as a generic Defaults
                      // badge. A literal value appears in the badge text as "Default: value". In
                      // both cases the tooltip shows the raw first default value.
                      if (value.Contains("##") || value.Contains("{"))
                        attr = attr + " <span title='" + galrarix.Library.Strings.HtmlEncode(tableField.behaviour.filter.defaultValue1, false) + "' class='sl-attr1'>Defaults</span>";
                      else
                        attr = attr + " <span title='" + galrarix.Library.Strings.HtmlEncode(tableField.behaviour.filter.defaultValue1, false) + "'class='sl-attr1'>Default: "
                                                                                 + value + "</span>";
                    }
                  }
                  if (tableField.behaviour.filter.validationMethod == galrarix.Schema.Field.FilterValidationMethod.Expression)
                  {
                    attr = attr + " <span title='" + galrarix.Library.Strings.HtmlEncode(tableField.behaviour.filter.validationBuffer, false) + "' class='sl-attr1'>Exp-Validate</span>";
                  }
                  if (tableField.sql.join.Length > 0)
                    attr = attr + " <span title='" + galrarix.Library.Strings.HtmlEncode(tableField.sql.join, false) + "' class='sl-attr1'>SQL-Join</span>";
                  // Spaces are removed before the comparison. A suppress condition that is only
                  // the writeback-mode test, in either direction, produces no badge.
                  if (tableField.behaviour.suppressCondition.Length > 0 && tableField.behaviour.suppressCondition.Replace(" ", "").Equals("{?Filter.Mode}<>\"Writeback\"") == false
                                                                        && tableField.behaviour.suppressCondition.Replace(" ", "").Equals("{?Filter.Mode}=\"Writeback\"") == false)
                    attr = attr + " <span title='" + galrarix.Library.Strings.HtmlEncode(tableField.behaviour.suppressCondition, false) + "' class='sl-attr1'>Hide-Contition</span>";

                  // Tags are searched only when the comment contains "<". The mid output of
                  // FindBlock is not used. Each found value becomes a badge, with its content in
                  // the tooltip.
                  if (tableField.comment.Contains("<"))
                  {
                    string mid;
                    if (galrarix.Library.Strings.FindBlock("<WritebackDisplayFormat:", "/>", ref tableField.comment, out mid, out String valueDisplayType))
                      attr = attr + " <span class='sl-attr1'>Format:" + galrarix.Library.Strings.HtmlEncode(valueDisplayType, false) + "</span>";
                    // Field validation is delimited by "[<" and ">]", unlike the other tags, which
                    // end with "/>".
                    if (galrarix.Library.Strings.FindBlock("[<WritebackFieldValidate:", ">]", ref tableField.comment, out mid, out String valueSqlValidate))
                    {
                      // A "_base64:" prefix marks an encoded value. Only the first occurrence of
                      // the prefix is removed before decoding. If decoding throws, the prefixed
                      // text is shown unchanged.
                      if (valueSqlValidate.StartsWith("_base64:"))
                      {
                        try
                        {
                          valueSqlValidate = galrarix.Library.Data.DecryptBase64(galrarix.Library.Strings.ReplaceFirst(valueSqlValidate, "_base64:", ""));
                        }
                        catch { }
                      }
                      attr += string.Format(" <span title='{0}' class='sl-attr1'>SQL-Validate</span>", galrarix.Library.Strings.HtmlEncode(valueSqlValidate, false));
                    }
                    // A conditional read-only tag takes precedence. The plain WritebackReadOnly
                    // tag is checked only when no condition is found.
                    if (galrarix.Library.Strings.FindBlock("<WritebackReadOnlyCond:", "/>", ref tableField.comment, out mid, out String valueCondReadOnly))
                    {
                      if (valueCondReadOnly.StartsWith("_base64:"))
                      {
                        try
                        {
                          valueCondReadOnly = galrarix.Library.Data.DecryptBase64(galrarix.Library.Strings.ReplaceFirst(valueCondReadOnly, "_base64:", ""));
                        }
                        catch { }
                      }
                      attr += string.Format(" <span title='{0}' style='background-color: #5d5891;color: white;' class='sl-attr1'>Read-Only</span>", galrarix.Library.Strings.HtmlEncode(valueCondReadOnly, false));
                    }
                    else if (tableField.comment.Contains("<WritebackReadOnly>"))
                    {
                      attr += string.Format(" <span title='true' style='background-color: #5d5891;color: white;' class='sl-attr1'>Read-Only</span>");
                    }
                    // The System-Set badge appears once if the comment contains any of the three
                    // tags for user, modified time or created time.
                    if (tableField.comment.Contains("<WritebackUserModified>") ||
                        tableField.comment.Contains("<WritebackModifiedDateTime") ||
                        tableField.comment.Contains("<WritebackCreatedDateTime"))
                    {
                      attr += string.Format(" <span style='background-color: #808080;color: white;' class='sl-attr1'>System-Set</span>");
                    }
                    if (tableField.comment.Contains("<WritebackColorHtml"))
                    {
                      attr += string.Format(" <span class='sl-attr1'>Color-HTML</span>");
                    }
                    if (tableField.comment.Contains("<WritebackPasswordSHA256"))
                    {
                      attr += string.Format(" <span style='background-color: #915871;color: white;' class='sl-attr1'>Hash-SHA256</span>");
                    }
                    if (galrarix.Library.Strings.FindBlock("<WritebackJsOnchange:", "/>", ref tableField.comment, out mid, out String valueJsOnChange))
                    {
                      if (valueJsOnChange.StartsWith("_base64:"))
                      {
                        try
                        {
                          valueJsOnChange = galrarix.Library.Data.DecryptBase64(galrarix.Library.Strings.ReplaceFirst(valueJsOnChange, "_base64:", ""));
                        }
                        catch { }
                      }
                      attr += string.Format(" <span title='{0}' class='sl-attr1'>JS-OnChange</span>", galrarix.Library.Strings.HtmlEncode(valueJsOnChange, false));
                    }
                    if (galrarix.Library.Strings.FindBlock("<WritebackCalcCustom:", "/>", ref tableField.comment, out mid, out String valueJsCalc))
                    {
                      if (valueJsCalc.StartsWith("_base64:"))
                      {
                        try
                        {
                          valueJsCalc = galrarix.Library.Data.DecryptBase64(galrarix.Library.Strings.ReplaceFirst(valueJsCalc, "_base64:", ""));
                        }
                        catch { }
                      }
                      attr += string.Format(" <span title='{0}' class='sl-attr1'>JS-Calculate</span>", galrarix.Library.Strings.HtmlEncode(valueJsCalc, false));
                    }
                  }
                }
                // All of the column's badges are written as one line, and only when at least one
                // exists.
                if (attr.Length > 0) { html.AppendLine(attr); }
                html.AppendLine("</li>");
              }
            }
          }
        }
        html.AppendLine("</ul>");
        // ------------ Joins
        if (table != null)
        {
          // Each Join-category field is resolved to a datamodel table through its linkID. A field
          // whose target table is not found produces no entry at all.
          html.AppendLine("<h2>Joins</h2>");
          html.AppendLine("<ul>");
          foreach (galrarix.Schema.Field.Item field in table.field.items)
          {
            if (field.category == galrarix.Schema.Field.Category.Join)
            {
              galrarix.Schema.Table.Item tableJoin = null;
              foreach (galrarix.Schema.Table.Item tableDatamodel in _productItem.table.items)
              {
                if (tableDatamodel.ID.Equals(field.linkID))
                {
                  tableJoin = tableDatamodel;
                  break;
                }
              }
              if (tableJoin != null)
              {
                // The name used to find the target page is the original name, prefixed with its
                // schema unless that schema is blank or "dbo". For example, "Sales" and "Orders"
                // give "Sales.Orders". When the original name is empty, the table code is used
                // instead.
                String joinTableName = tableJoin.sql.orginal.name;
                if (tableJoin.sql.orginal.schema.Trim().Length > 0 && tableJoin.sql.orginal.schema.Equals("dbo", StringComparison.OrdinalIgnoreCase) == false)
                  joinTableName = tableJoin.sql.orginal.schema + "." + joinTableName;
                if (tableJoin.sql.orginal.name.Length == 0)
                    joinTableName = tableJoin.code;

                // Up to three passes over listTables look for the documented page. The first pass
                // requires an exact code match. The later passes also try the list item's other
                // name, the join table code and its description, and on success they replace
                // joinTableName with the item's code.
                Boolean joinFound = false;
                foreach (galrarix.Schema.GeneralList.Item tableItem in listTables.items)
                {
                  if (tableItem.code.Equals(joinTableName, StringComparison.OrdinalIgnoreCase))
                  {
                    joinFound = true;
                    break;
                  }
                }
                if (joinFound == false)
                {
                  // Let's try to join by other column name
                  foreach (galrarix.Schema.GeneralList.Item tableItem in listTables.items)
                  {
                    // Some of these conditions compare a groomed list value with the ungroomed
                    // join table code, so those conditions match only when grooming leaves the
                    // code as it is.
                    if (galrarix.Library.Strings.CodeGroomForInvalidChars(tableItem.code).Equals(galrarix.Library.Strings.CodeGroomForInvalidChars(joinTableName), StringComparison.OrdinalIgnoreCase)
                      || galrarix.Library.Strings.CodeGroomForInvalidChars(tableItem.other).Equals(galrarix.Library.Strings.CodeGroomForInvalidChars(tableJoin.sql.orginal.name), StringComparison.OrdinalIgnoreCase)
                      || galrarix.Library.Strings.CodeGroomForInvalidChars(tableItem.other).Equals(tableJoin.code, StringComparison.OrdinalIgnoreCase)
                      || galrarix.Library.Strings.CodeGroomForInvalidChars(tableItem.code).Equals(tableJoin.code, StringComparison.OrdinalIgnoreCase))
                    {
                      joinTableName = tableItem.code;
                      joinFound = true;
                      break;
                    }
                  }
                }
                if (joinFound == false)
                {
                  // Let's try to join by multiple candidates
                  foreach (galrarix.Schema.GeneralList.Item tableItem in listTables.items)
                  {
                    if (galrarix.Library.Strings.CodeGroomForInvalidChars(tableItem.other).Equals(tableJoin.code, StringComparison.OrdinalIgnoreCase)
                      || galrarix.Library.Strings.CodeGroomForInvalidChars(tableItem.other).Equals(galrarix.Library.Strings.CodeGroomForInvalidChars(tableJoin.description.getTextGroomed()), StringComparison.OrdinalIgnoreCase)
                      || galrarix.Library.Strings.CodeGroomForInvalidChars(tableItem.code).Equals(galrarix.Library.Strings.CodeGroomForInvalidChars(tableJoin.sql.orginal.name)))
                    {
                      joinTableName = tableItem.code;
                      joinFound = true;
                      break;
                    }
                  }
                }

                // The resolved name is saved here before the folder prefix is added, because the
                // JSON join needs the plain name.
                String sourTableName = joinTableName;
                String tempTable = tableName;
                // The link goes to the sibling Views or Tables folder, chosen by the datamodel
                // category. For example, a table named Customer links to
                // "..\\Tables\\Customer.html".
                if (tableJoin.category == galrarix.Schema.Table.Category.View)
                  joinTableName = "..\\Views\\" + joinTableName;
                else
                  joinTableName = "..\\Tables\\" + joinTableName;
                // In the join SQL, the current table's alias becomes J1, the joined table's alias
                // becomes J2, and the joined table's SQL name is substituted in.
                String joinSql = field.sql.join.Replace("{_Table.Alias}", "J1").Replace("{_Join.Alias}", "J2").Replace("{_Join.Table.SQL.Name}", tableJoin.sql.name);
                String joinDescription = tableJoin.code;
                // The label combines the join table code and the field code, for example
                // "Customer*CustomerID".
                if (field.code.Length > 0) { joinDescription = joinDescription + "*" + field.code; }
                if (joinFound) { html.AppendLine(string.Format("<li><a href='{2}.html'><b>{1}</b> - {0}", joinDescription, tableJoin.description.getTextGroomed(), joinTableName)); }
                else { html.AppendLine(string.Format("<li><b>{1}</b> - {0}", joinDescription, tableJoin.description.getTextGroomed())); }
                // Join SQL longer than 500 characters is shown as a MidZ excerpt followed by "
                // ..", with the full encoded SQL in the tooltip. Shorter SQL is shown inline and
                // unencoded.
                if (joinSql.Length > 500)
                  html.AppendLine(string.Format(" <span title='{0}' class='sl-attr1'>{1}</span>", galrarix.Library.Strings.HtmlEncode(joinSql, false), galrarix.Library.Strings.MidZ(joinSql, 0, 10) + " .."));
                else
                  html.AppendLine(string.Format(" <span class='sl-attr1'>{0}</span>", joinSql));
                if (!field.visible) { html.AppendLine(" <span style='background-color:#C0C080' class='sl-attr1'>Hidden</span>"); }
                // Link-Broken marks a join whose target could not be found in listTables. In that
                // case the entry has no link.
                if (!joinFound) { html.AppendLine(" <span style='background-color:#dba69f' class='sl-attr1'>Link-Broken</span>"); }
                // The JSON copy is shortened above 200 characters, while the HTML above keeps the
                // full text. For example, a 250-character join appears in full inline on the page
                // but as an excerpt in the JSON.
                if (joinSql.Length > 200) { joinSql = galrarix.Library.Strings.MidZ(joinSql, 0, 10) + " .."; }
                // The relation is always recorded as "1-M" from the current table to the resolved
                // table name. It is recorded even when the link is broken.
                galrarix.Schema.DatabaseSql.Join join = new galrarix.Schema.DatabaseSql.Join(tempTable, sourTableName, "1-M", joinSql);
                dbJson.joins.Add(join);
                html.AppendLine("</a></li>");
              }
            }
          }
          html.AppendLine("</ul>");
        }
        // ------------ Calculations
        if (table != null)
        {
          // Calculated fields are Field-category items whose SQL name contains "{", "+", "(" or
          // ".". For example, "{_Table.Alias}.Qty" is listed, while "Qty" is not.
          html.AppendLine("<h2>Calculations</h2>");
          html.AppendLine("<ul>");
          // A failure in this section is reported with a ":Calculations" suffix. Execution then
          // continues, so the list is closed and the page is still written.
          try
          {
            foreach (galrarix.Schema.Field.Item field in table.field.items)
            {
              if (field.category == galrarix.Schema.Field.Category.Field)
              {
                if (field.sql.name.Contains("{") || field.sql.name.Contains("+") || field.sql.name.Contains("(") || field.sql.name.Contains("."))
                {
                  column = field.code;
                  String fieldSql = field.sql.name;
                  galrarix.Schema.Table.Item tableJoin = null;
                  // The field's linkID refers to a join field in the same table, and that join
                  // field's linkID refers to the datamodel table it joins. The nested loops follow
                  // both links.
                  if (field.linkID.Equals(Guid.Empty) == false)
                  {
                    foreach (galrarix.Schema.Field.Item joinField in table.field.items)
                    {
                      if (joinField.ID.Equals(field.linkID))
                      {
                        foreach (galrarix.Schema.Table.Item tableDatamodel in _productItem.table.items)
                        {
                          if (tableDatamodel.ID.Equals(joinField.linkID))
                          {
                            tableJoin = tableDatamodel;
                            break;
                          }
                        }
                      }
                    }
                  }
                  // The order of substitution matters. With a resolved join, {_Join.Alias} first
                  // becomes that table's SQL name, and any remaining occurrences become "J2". For
                  // example, "{_Table.Alias}.Qty*{_Join.Alias}.Price" becomes
                  // "[dbo].Orders.Qty*[dbo].Products.Price".
                  if (tableJoin != null)
                    fieldSql = fieldSql.Replace("{_Join.Alias}", tableJoin.sql.name);
                  fieldSql = fieldSql.Replace("{_Table.Alias}", table.sql.name).Replace("{_Join.Alias}", "J2");
                  html.AppendLine(string.Format("<li><b>{0}</b>", field.description.getTextGroomed()));

                  // The substituted SQL is inserted into the page without encoding.
                  html.AppendLine(string.Format(" <span class='sl-attr1'>{0}</span>", fieldSql));
                  if (!field.visible) { html.AppendLine(" <span style='background-color:#C0C080' class='sl-attr1'>Hidden</span>"); }

                  if (field.comment.Contains("<"))
                  {
                    string mid;
                    // These are the same tag badges as in the column list, but without the
                    // read-only, system-set, color and hash checks.
                    if (galrarix.Library.Strings.FindBlock("<WritebackDisplayFormat:", "/>", ref field.comment, out mid, out String valueDisplayType))
                      html.AppendLine(" <span class='sl-attr1'>Format:" + galrarix.Library.Strings.HtmlEncode(valueDisplayType, false) + "</span>");
                    if (galrarix.Library.Strings.FindBlock("[<WritebackFieldValidate:", ">]", ref field.comment, out mid, out String valueSqlValidate))
                    {
                      if (valueSqlValidate.StartsWith("_base64:"))
                      {
                        try
                        {
                          valueSqlValidate = galrarix.Library.Data.DecryptBase64(galrarix.Library.Strings.ReplaceFirst(valueSqlValidate, "_base64:", ""));
                        }
                        catch { }
                      }
                      html.AppendLine(string.Format(" <span title='{0}' class='sl-attr1'>SQL-Validate</span>", galrarix.Library.Strings.HtmlEncode(valueSqlValidate, false)));
                    }
                    if (galrarix.Library.Strings.FindBlock("<WritebackJsOnchange:", "/>", ref field.comment, out mid, out String valueJsOnChange))
                    {
                      if (valueJsOnChange.StartsWith("_base64:"))
                      {
                        try
                        {
                          valueJsOnChange = galrarix.Library.Data.DecryptBase64(galrarix.Library.Strings.ReplaceFirst(valueJsOnChange, "_base64:", ""));
                        }
                        catch { }
                      }
                      html.AppendLine(string.Format(" <span title='{0}' class='sl-attr1'>JS-OnChange</span>", galrarix.Library.Strings.HtmlEncode(valueJsOnChange, false)));
                    }
                    if (galrarix.Library.Strings.FindBlock("<WritebackCalcCustom:", "/>", ref field.comment, out mid, out String valueJsCalc))
                    {
                      if (valueJsCalc.StartsWith("_base64:"))
                      {
                        try
                        {
                          valueJsCalc = galrarix.Library.Data.DecryptBase64(galrarix.Library.Strings.ReplaceFirst(valueJsCalc, "_base64:", ""));
                        }
                        catch { }
                      }
                      html.AppendLine(string.Format(" <span title='{0}' class='sl-attr1'>JS-Calculate</span>", galrarix.Library.Strings.HtmlEncode(valueJsCalc, false)));
                    }
                  }
                  html.AppendLine("</li>");
                }
              }
            }
          }
          catch (Exception ex)
          {
            // The wait cursor is reset before the error dialog so the user is not left with a busy
            // pointer.
            System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
            galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, schemaAndTable + ":" + column + ":Calculations\r\n" + ex.Message);
          }
          html.AppendLine("</ul>");
        }
        html.AppendLine("</body></html>");
        // The page is written, replacing any earlier file of the same name. This is reached only
        // when no exception escaped to the outer handler, although by then dbJson may already hold
        // the table and some of its columns.
        File.WriteAllText(Path.Combine(outputPath, string.Format("{0}.html", schemaAndTable)), html.ToString());
      }
      catch (Exception ex)
      {
        // An outer failure writes no page but still reports the table and the last column handled.
        System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
        galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, schemaAndTable + ":" + column + "\r\n" + ex.Message);
      }
    }
  }
}
