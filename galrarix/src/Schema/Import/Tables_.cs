/*
 * Imports table definitions from a database connection and merges them into a product model. Read
 * runs a platform SQL query and builds a Table.List with codes, SQL names and descriptions; when
 * loading the query resource throws, it falls back to the provider's GetSchema for OleDb, ODBC or
 * CData OData. CompareForDuplicates marks import tables that already exist in another list.
 * MergeIntoProduct then adds new tables or appends fields to matched ones, builds join fields from
 * resolved foreign keys, and, for a model that held only system tables, groups tables into
 * hierarchy folders. TableFolderSort supplies those folders from the first word of each table's
 * description.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Reflection;
using System.Windows.Forms;

using galrarix.Library;
using galrarix.Schema;

namespace galrarix.Schema.Import
{
  /// <summary>
  /// Holds no fields: every method works only on its arguments and logs and swallows its errors
  /// instead of throwing.
  /// </summary>
  public class Tables
  {
    /// <summary>
    /// Used to identify Duplicates based on Fully Qualified Table Name
    /// </summary>
    /// <param name="existingTableList"></param>
    /// <param name="importTableList"></param>
    public void CompareForDuplicates(Table.List existingTableList, Table.List importTableList, bool mergeMode)
    {
      try
      {
        // Every import table starts selected; a match below sets it to None, so only tables not
        // yet in the existing list stay selected.
        importTableList.ProcessStatusSetAll(ProcessStatus.Selected);
        Schema.Table.Item importTableItem= new Table.Item();

        for (int ix0 = 0; ix0 < importTableList.items.Count; ix0++)
        {
          foreach (Table.Item existingTableItem in existingTableList.items)
          {
            // A match needs a non-empty existing name plus equal schema and name, ignoring case;
            // existing DBO.Orders matches imported dbo.orders.
            if (existingTableItem.sql.orginal.name.Length != 0
            &&  existingTableItem.sql.orginal.schema.Equals(importTableList[ix0].sql.orginal.schema,StringComparison.OrdinalIgnoreCase)
            &&  existingTableItem.sql.orginal.name.Equals(importTableList[ix0].sql.orginal.name, StringComparison.OrdinalIgnoreCase))
            {
              importTableList.items[ix0].processStatus = Schema.ProcessStatus.None;

              // In merge mode the imported table takes the existing table's code. With several
              // matches, the last match's code is kept.
              if (mergeMode)
                importTableList.items[ix0].code = existingTableItem.code;
            }
          }
        }
      }
      catch(Exception e)
      {
        galrarix.Debug.Log.ShowError(GetType().FullName +"." +MethodInfo.GetCurrentMethod().Name,e.Message);
      }
    }
    /// <summary>
    /// Returns a Table.List of tables and views. tableSchema and tableName are LIKE-style filters
    /// substituted into the query text. On a query failure the error is logged and an empty list is
    /// returned.
    /// </summary>
    public Table.List Read(Connection.ItemDetails connDetails, string importSqlcmd, string tableSchema, string tableName, bool baseCodeOnSql)
    {
      string sql = importSqlcmd.Trim();
      IDataReader reader = null;
      Connection.ItemInstance connInstance = null;

      try
      {
        // The resource is loaded only when no query text was passed in; a custom query is used as
        // given.
        if (sql.Trim().Length == 0)
          sql = Resources.GetText("SchemaImportTables-" + connDetails.platformToString() + ".sql");
      }
      catch
      {
        // Reached only when the resource lookup throws. The provider name picks a GetSchema-based
        // reader, which receives the filters without the '%' handling below; other providers get
        // an empty list.
        switch (connDetails.providerName)
        {
          case "System.Data.OleDb":
            return _ReadUsingOleDbGetSchema(connDetails, tableSchema, tableName);

          case "System.Data.Odbc":
            return _ReadUsingODBCGetSchema(connDetails, tableSchema, tableName);

          case "System.Data.CData.OData":
            return _ReadUsingCDataODataGetSchema(connDetails, tableSchema, tableName);

          default:
            return new Schema.Table.List(null);
        }
      }

      try
      {
        // A filter without a wildcard gets a trailing '%': 'dbo' becomes 'dbo%' and an empty
        // filter becomes '%'. A filter such as 'sa%es' is left as is.
        if (tableSchema.Contains("%") == false || tableSchema.Length == 0)
          tableSchema += "%";

        if (tableName.Contains("%") == false || tableName.Length == 0)
          tableName += "%";


        connInstance = connDetails.CreateInstance();
        // Single quotes are doubled so the filter stays inside a quoted SQL literal; O'Neil
        // becomes O''Neil.
        sql = sql.Replace("{TableSchema}",tableSchema.Replace("'","''"));
        sql = sql.Replace("{TableName}",tableName.Replace("'","''"));
        string[] abbrevations = galrarix.Library.Strings.AbbrevationsGet();

        reader = Access.DataReaderOpen(connInstance,sql);
        Table.List newList = new Table.List(null);

        //Return data to newList
        while(reader.Read())
        {
          // Each row maps by position: 0 type text, 1 schema, 2 original name, 3 SQL name, 4 code,
          // 5 description, 6 comment.
          Schema.Table.Item newItem = new Schema.Table.Item();
          newItem.ID = System.Guid.NewGuid();
          newItem.category =Schema.Table.Category.Table;

          string valueString  = Library.Data.Format(reader.GetValue(0));
          // Any type text containing VIEW, in any case, marks the row as a view; every other row
          // stays a table.
          if (valueString.ToUpper().Contains("VIEW")) newItem.category =Schema.Table.Category.View;

          newItem.sql.orginal.schema = Library.Data.Format(reader.GetValue(1)).Trim();
          newItem.sql.orginal.name   = Library.Data.Format(reader.GetValue(2)).Trim();
          newItem.sql.name           = Library.Data.Format(reader.GetValue(3)).Trim();
          // An empty SQL name falls back to the original name.
          if (newItem.sql.name.Length ==0 && newItem.sql.orginal.name.Length >0)
            newItem.sql.name = newItem.sql.orginal.name;

          newItem.behaviour.allowWriteBack = false;
          // The code is groomed of characters not allowed in codes, then stripped of backticks.
          newItem.code               = Library.Strings.CodeGroomForInvalidChars(Library.Data.Format(reader.GetValue(4)));
          newItem.code = newItem.code.Replace("`","");

          string valueDesc = Library.Data.Format(reader.GetValue(5)).Trim();
          // With no description in the data, one is derived from the SQL name using the
          // abbreviation list.
          if (valueDesc.Length==0)
          {
            valueDesc = newItem.sql.name;
            newItem.description.xntext = Library.Strings.TranformObjectNameIntoDescription(valueDesc,abbrevations);
          }
          else
          {
            if (valueDesc.Contains("\n") || valueDesc.Contains("\r") || valueDesc.Contains("\t"))
            {
              // Line breaks and tabs become spaces, and double spaces are collapsed twice, so a
              // run of up to four spaces ends as one. The assignment after this block stores the
              // result.
              valueDesc = valueDesc.Replace("\n"," ").Replace("\r"," ").Replace("\t"," ").Replace("  "," ").Replace("  "," ").Trim();
              if (valueDesc.Length==0)
              {
                valueDesc = newItem.sql.name;
                newItem.description.xntext = Library.Strings.TranformObjectNameIntoDescription(valueDesc,abbrevations);
              }
            }
            newItem.description.xntext = valueDesc.Trim();
          }

          switch( newItem.category)
          {
            case Schema.Table.Category.Table:
              // A trailing ' table' or ' view' that matches the category is cut off, ignoring
              // case. MidZ gets the text length minus the suffix length: 'Customer Table' (14
              // chars) keeps 8, which is 'Customer'.
              if (newItem.description.xntext.ToLower().EndsWith(" table"))
                newItem.description.xntext = Strings.MidZ(newItem.description.xntext,0,newItem.description.xntext.Length - " table".Length);
              break;

            case Schema.Table.Category.View:
              if (newItem.description.xntext.ToLower().EndsWith(" view"))
                newItem.description.xntext = Strings.MidZ(newItem.description.xntext,0,newItem.description.xntext.Length - " view".Length);
              break;
          }

          string comment  = Library.Data.Format(reader.GetValue(6)).Trim();
          // A comment starting with '<<' is stored as the extended description, with every '<<'
          // removed; any other comment goes to comment.
          if (comment.StartsWith("<<"))
            newItem.descriptionExt.xntext = comment.Replace("<<","");
          else
            newItem.comment = comment;

          newList.Add(newItem);
        }

        // After all rows are read, tables still without a code get one from the SQL name, with
        // '[dbo].' and double quotes removed.
        if (baseCodeOnSql)
        {
          foreach (Schema.Table.Item tableItem in newList.items)
          {
            if (tableItem.code.Length == 0)
              tableItem.code = Strings.CodeGroomForInvalidCharsBasedOnColumn(tableItem.sql.name.Replace("[dbo].","")).Replace("\"","");
          }
        }
        return newList;
      }
      catch(Exception e)
      {
        // The logged SQL already has the filters substituted.
        Debug.Log.ShowError(GetType().FullName +"." +MethodInfo.GetCurrentMethod().Name,e.Message +"\r\n\r\n" +sql);
        return new Schema.Table.List(null);
      }
      finally
      {
        // Releases the reader and connection also when the query fails.
        Access.DataReaderClose(connInstance,reader);
      }
    }
    /// <summary>
    /// Fallback reader over the ODBC driver's 'tables' schema collection, filtering rows by
    /// tableName only. The connection string comes from a new connection instance, and the opened
    /// connection is closed on every exit. On error, the tables collected so far are returned.
    /// </summary>
    private Table.List _ReadUsingODBCGetSchema(Connection.ItemDetails connDetails, string tableSchema, string tableName)
    {
      System.Data.Odbc.OdbcConnection odbcConn=null;
      Table.List newList = new Table.List(null);

      try
      {
        odbcConn = new System.Data.Odbc.OdbcConnection(connDetails.CreateInstance().connectionString);
        odbcConn.Open();

        DataTable tableSchemaData = odbcConn.GetSchema("tables");
        string[] abbrevations = galrarix.Library.Strings.AbbrevationsGet();

        foreach (DataRow row in tableSchemaData.Rows)
        {
          Schema.Table.Item newItem = new Table.Item("","",Table.Category.Table,newList);
          // Schema collection columns are read by position: 1 schema, 2 table name, 3 table type.
          string id     = row.ItemArray[1].ToString();
          string name   = row.ItemArray[2].ToString();
          string type   = row.ItemArray[3].ToString().ToUpper();
          // A filter of one character or less, such as '%' or '', keeps every row. Otherwise the
          // name must contain the filter with '%' removed, ignoring case, so 'ord%' keeps
          // 'SalesOrders'.
          if (tableName.Length >1 && name.ToUpper().Contains(tableName.Replace("%", "").ToUpper()) == false)
            continue;

          if (type.Equals("VIEW"))
            newItem.category = Table.Category.View;

          newItem.sql.orginal.schema = id;
          newItem.sql.orginal.name   = name;
          newItem.sql.name  = name;

          // With a schema, the SQL name wraps both parts in the connection's name prefix and
          // suffix; '[' and ']' give '[dbo].[Orders]'. Without a schema, only Access, Excel, CSV
          // or a Platform.None connection with a prefix get the name wrapped, and the rest use it
          // bare.
          if (id.Length>0)
          {
            newItem.sql.name = connDetails.sqlAttributes.namePrefix + id + connDetails.sqlAttributes.nameSuffix
                             + "."
                             + connDetails.sqlAttributes.namePrefix + name + connDetails.sqlAttributes.nameSuffix;
          }
          else if (connDetails.platform == Connection.Platform.MsAccess ||
             connDetails.code.Equals("Excel",StringComparison.OrdinalIgnoreCase) ||
             connDetails.code.Equals("CSV",StringComparison.OrdinalIgnoreCase))
          {
            newItem.sql.name = connDetails.sqlAttributes.namePrefix + name + connDetails.sqlAttributes.nameSuffix;
          }
          else if (connDetails.platform == Connection.Platform.None && connDetails.sqlAttributes.namePrefix.Length>0)
          {
            newItem.sql.name = connDetails.sqlAttributes.namePrefix + name + connDetails.sqlAttributes.nameSuffix;
          }

          // The code comes from the original name, with the prefix and suffix characters removed
          // wherever they occur.
          newItem.code = Library.Strings.CodeGroomForInvalidChars(newItem.sql.orginal.name);
          if (connDetails.sqlAttributes.namePrefix.Length > 0)
            newItem.code = newItem.code.Replace(connDetails.sqlAttributes.namePrefix, "");

          if (connDetails.sqlAttributes.nameSuffix.Length > 0)
            newItem.code = newItem.code.Replace(connDetails.sqlAttributes.nameSuffix, "");
          // Snowflake codes carry the groomed schema and an underscore in front, so tables with
          // the same name in different schemas get different codes.
          if (connDetails.code.Equals("Snowflake") && newItem.sql.orginal.schema.Length > 0)
            newItem.code = Strings.CodeGroomForInvalidChars(newItem.sql.orginal.schema) + "_" + newItem.code;

          newItem.code = newItem.code.Replace("`", "");
          newItem.description.xntext = Library.Strings.TranformObjectNameIntoDescription(newItem.sql.orginal.name,abbrevations);

          newList.Add(newItem);
        }
        return newList;
      }
      catch (Exception e)
      {
          Debug.Log.ShowError(GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name, e.Message);
          // Returns the partial list rather than an empty one.
          return newList;
      }
      finally
      {
        if (odbcConn != null)
          odbcConn.Close();
      }
   }

    /// <summary>
    /// Fallback reader over the OLE DB 'tables' schema collection. Unlike the ODBC reader, it sets
    /// no schema and filters by exact name.
    /// </summary>
    private Table.List _ReadUsingOleDbGetSchema(Connection.ItemDetails connDetails,string tableSchema, string tableName)
    {
      System.Data.OleDb.OleDbConnection olDbConn =null;
      Table.List newList = new Table.List(null);

      try
      {
        olDbConn = new System.Data.OleDb.OleDbConnection(connDetails.CreateInstance().connectionString);
        olDbConn.Open();

        DataTable tableSchemaData = olDbConn.GetSchema("tables");
        string[] abbrevations = galrarix.Library.Strings.AbbrevationsGet();

        foreach (DataRow row in tableSchemaData.Rows)
        {
          Schema.Table.Item newItem = new Table.Item("","",Table.Category.Table,newList);
          string catalog= row.ItemArray[1].ToString();
          string name   = row.ItemArray[2].ToString();
          string type   = row.ItemArray[3].ToString().ToUpper();

          // Access system tables, whose names start with MSys, are skipped.
          if (connDetails.platform == Connection.Platform.MsAccess && name.StartsWith("MSys"))
            continue;

          // A filter longer than one character must equal the table name, ignoring case; a '%' in
          // it is not treated as a wildcard here.
          if (tableName.Length >1 && tableName.ToUpper().Equals(name.ToUpper()) == false)
            continue;

          if (type.Equals("VIEW"))
            newItem.category = Table.Category.View;

          newItem.sql.orginal.name = name;
          newItem.sql.name  = name;

          // Only Access, Excel, CSV, or a Platform.None connection with a prefix get the name
          // wrapped in prefix and suffix.
          if (connDetails.platform == Connection.Platform.MsAccess ||
              connDetails.code.Equals("Excel",StringComparison.OrdinalIgnoreCase) ||
              connDetails.code.Equals("CSV",StringComparison.OrdinalIgnoreCase))
          {
            newItem.sql.name = connDetails.sqlAttributes.namePrefix + name + connDetails.sqlAttributes.nameSuffix;
          }
          else if (connDetails.platform == Connection.Platform.None && connDetails.sqlAttributes.namePrefix.Length>0)
          {
            newItem.sql.name = connDetails.sqlAttributes.namePrefix + name + connDetails.sqlAttributes.nameSuffix;
          }

          newItem.code = Library.Strings.CodeGroomForInvalidChars(newItem.sql.orginal.name);
          if (connDetails.sqlAttributes.namePrefix.Length > 0)
            newItem.code = newItem.code.Replace(connDetails.sqlAttributes.namePrefix, "");

          if (connDetails.sqlAttributes.nameSuffix.Length > 0)
            newItem.code = newItem.code.Replace(connDetails.sqlAttributes.nameSuffix, "");

          newItem.code = newItem.code.Replace("`", "");
          newItem.description.xntext = Library.Strings.TranformObjectNameIntoDescription(newItem.sql.orginal.name,abbrevations);

          newList.Add(newItem);
        }

        return newList;
      }
      catch (Exception e)
      {
        Debug.Log.ShowError(GetType().FullName +"." +MethodInfo.GetCurrentMethod().Name,e.Message);
        return newList;
      }
      finally
      {
        if (olDbConn != null)
          olDbConn.Close();
      }
    }

    /// <summary>
    /// Fallback reader for the CData OData provider. It opens and checks the connection through
    /// Access, reads the TABLES schema collection through Eval.Library, and closes the connection
    /// in finally.
    /// </summary>
    private Table.List _ReadUsingCDataODataGetSchema(Connection.ItemDetails connDetails,string tableSchema, string tableName)
    {
      Connection.ItemInstance connInstance = null;
      Table.List newList = new Table.List(null);

      try
      {
        connInstance = connDetails.CreateInstance();
        Access.Open(connInstance);
        Access.Check(connInstance);

        // The 'as' cast gives null if the call returns something other than a DataTable; the loop
        // then throws and the catch returns the empty list.
        System.Data.DataTable tableSchemaData = new galrarix.Eval.Library().AdoNetConnectionGetSchema((object)connInstance,"TABLES",null) as System.Data.DataTable;
        string[] abbrevations = galrarix.Library.Strings.AbbrevationsGet();

        foreach (DataRow row in tableSchemaData.Rows)
        {
          Schema.Table.Item newItem = new Table.Item("","",Table.Category.Table,newList);
          string catalog= row.ItemArray[1].ToString();
          string name   = row.ItemArray[2].ToString();
          string type   = row.ItemArray[3].ToString().ToUpper();

          // Same exact-name filter as the OLE DB reader.
          if (tableName.Length > 1 && tableName.ToUpper().Equals(name.ToUpper()) == false)
            continue;

          if (type.Equals("VIEW"))
            newItem.category = Table.Category.View;

          newItem.sql.orginal.name = name;
          newItem.sql.name  = name;

          // The SQL name is always wrapped in the connection's prefix and suffix, replacing the
          // plain name just set.
          newItem.sql.name = connDetails.sqlAttributes.namePrefix + name + connDetails.sqlAttributes.nameSuffix;

          newItem.code = Library.Strings.CodeGroomForInvalidChars(newItem.sql.orginal.name);
          if (connDetails.sqlAttributes.namePrefix.Length > 0)
            newItem.code = newItem.code.Replace(connDetails.sqlAttributes.namePrefix, "");

          if (connDetails.sqlAttributes.nameSuffix.Length > 0)
            newItem.code = newItem.code.Replace(connDetails.sqlAttributes.nameSuffix, "");

          newItem.code = newItem.code.Replace("`", "");
          newItem.description.xntext = Library.Strings.TranformObjectNameIntoDescription(newItem.sql.orginal.name,abbrevations);

          newList.Add(newItem);
        }

        return newList;
      }
      catch (Exception e)
      {
        Debug.Log.ShowError(GetType().FullName +"." +MethodInfo.GetCurrentMethod().Name,e.Message);
        return newList;
      }
      finally
      {
        Access.ConnectionClose(connInstance);
      }
    }


    /// <summary>
    /// Adds imported tables to productItem; in merge mode it instead appends their fields to
    /// existing tables with the same schema and name. It then creates join fields from resolved
    /// foreign keys and, for a model that held only system tables, builds the table folder
    /// hierarchy. It ends with a message box reporting counts, and errors are logged.
    /// </summary>
    public void MergeIntoProduct(Schema.Product.Item productItem,string defaultJoinSQL, Table.List newTableList, ForeignKey.List foreignKeyList, bool mergeMode, string tableHideCondition, string fieldHideCondition, string newFieldsIntoFolder)
    {
      try
      {
        bool isExtension = productItem.IsExtension();

        // An empty import returns at once, with no changes and no message.
        if (newTableList.items.Count==0)
          return;

        // Empty join text defaults to LEFT OUTER JOIN.
        if (defaultJoinSQL.Length == 0)
          defaultJoinSQL = "LEFT OUTER JOIN";


        int newTableCounter=0;
        int existingTables =0;

        #region isEmptyModel add tables, no matching required as none exist
        // The model counts as empty when it has no tables or every existing table is a system
        // table. Only then is the folder hierarchy built at the end.
        bool isEmptyModel = true;
        for (int ix0 = 0; ix0 < productItem.table.items.Count; ix0++)
        {
          if (productItem.table.items[ix0].IsSystemTable() == false)
          {
            isEmptyModel = false;
            break;
          }
        }
        #endregion
    
        #region Process Import Tables
        // Import codes are made unique against the codes already reserved in the product, before
        // any table is added.
        string reservedList = productItem.table.CodesGetReservedList();
        newTableList.CodesCreateUniqueList(reservedList);

        for (int ix1 = 0; ix1 < newTableList.items.Count; ix1++)
        {
          Schema.Table.Item newTableItem = newTableList.items[ix1];          
          Schema.Table.Item matchTableItem = null; 
          // Tables without fields are skipped entirely: neither merged nor added.
          if (newTableItem == null || newTableItem.field.items == null || newTableItem.field.items.Count == 0) continue;

          #region registered vs unregistered
          // Merge mode matches on original schema and name, ignoring case, and uses the first
          // match. Outside merge mode every table is added as new.
          if (mergeMode)
          {
            foreach (Table.Item existingTableItem in productItem.table.items)
            {
                if (existingTableItem.sql.orginal.name.Length != 0
                &&  existingTableItem.sql.orginal.schema.Equals(newTableItem.sql.orginal.schema,StringComparison.OrdinalIgnoreCase)
                &&  existingTableItem.sql.orginal.name.Equals(newTableItem.sql.orginal.name, StringComparison.OrdinalIgnoreCase))
                {
                  matchTableItem = existingTableItem;
                  break;
                }

            }
          }          
          #endregion

          if (matchTableItem != null)
          {
            Schema.Field.Item newFieldItem = null;
            Hierarchy.Node folderItem = null;

            for (int ix5 = 0; ix5 < newTableItem.field.items.Count; ix5++)
            {
              newFieldItem = newTableItem.field.items[ix5];
              // Fields merged into an existing table always get fieldHideCondition, replacing any
              // condition they had, unlike fields of new tables below.
              newFieldItem.behaviour.suppressCondition = fieldHideCondition;
              newFieldItem.isExtension = isExtension;
              matchTableItem.field.Add(newFieldItem);

              if (newFieldsIntoFolder.Length >0)
              {
                try
                {
                  // The target folder is looked up, or created, on the first field of this table
                  // and reused for the rest.
                  if (folderItem ==null)
                  {
                    matchTableItem.field.hierarchy.FindDescription(newFieldsIntoFolder,out folderItem);
                    if (folderItem == null)
                    {
                      folderItem = new Hierarchy.Node(new Schema.Folder.Item(productItem,"",newFieldsIntoFolder));
                      folderItem.isExtension = isExtension;
                      matchTableItem.field.hierarchy.Add(folderItem);
                    }
                  }
                  folderItem.Add(new Hierarchy.Node(newFieldItem,matchTableItem));
                }
                catch
                {
                  // If placing the field in the folder throws, the field is added at the hierarchy
                  // root instead.
                  matchTableItem.field.hierarchy.Add(newFieldItem,matchTableItem);
                }
              }
              else
                matchTableItem.field.hierarchy.Add(newFieldItem,matchTableItem);
            }

            existingTables++;
          }
          else
          {
            //addFolder for non matched system fields
            if (newTableItem.behaviour.suppressCondition.Length ==0)
              newTableItem.behaviour.suppressCondition = tableHideCondition;

            // Fields whose code starts with '__' are gathered in a System folder, which is added
            // only if it ends up non-empty.
            Hierarchy.Node systemFolder = new Hierarchy.Node(new Schema.Folder.Item(productItem,"__system","System"));
            // When the imported table already has hierarchy nodes, fields already placed there are
            // left where they are.
            bool newTableSystemFoldersExist = (newTableItem.field.hierarchy.nodes.Count > 0);

            for (int ix7 = 0; ix7 < newTableItem.field.items.Count; ix7++)
            {
              Schema.Field.Item newField = newTableItem.field.items[ix7];

              if (newTableSystemFoldersExist && newTableItem.field.hierarchy.FindAnyObjectID(newField.ID))
                continue;

              // For new tables, only empty field suppress conditions are filled in, so conditions
              // set earlier are kept.
              if (newField.behaviour.suppressCondition.Length == 0)
                newField.behaviour.suppressCondition = fieldHideCondition;

              newField.isExtension = isExtension;

              //always hide prefixed system fields
              if (newField.code.StartsWith("__"))
                systemFolder.Add(new Hierarchy.Node(newField,newTableItem));
              else
                newTableItem.field.hierarchy.Add(newField,newTableItem);
            }
            if (systemFolder.nodes.Count>0)
              newTableItem.field.hierarchy.Add(systemFolder);

            newTableCounter++;
            newTableItem.isExtension = isExtension;
            productItem.table.Add(newTableItem);
          }
        }
        #endregion

        #region Process ForeignKey Import
        // Process status is reset on all tables before the keys are linked to tables and columns.
        productItem.table.ProcessStatusSetAll(ProcessStatus.None);
        foreignKeyList.LinkTablesAndColumnsBasedOnConstriants(productItem.table, foreignKeyList);

        foreach (ForeignKey.Item foreignKeyItem in foreignKeyList.items)
        {
          // Keys that linking left unresolved are skipped.
          if (foreignKeyItem.resolved == false)
            continue;

          Table.Item importTable      = null;
          Table.Item associatedTable  = null;

          //In some cases associated table will not exist (i.e. not in Presentation Layer) skip Join creation if Table1 does not exist
          if (productItem.table.FindID(foreignKeyItem.table1.ID, out importTable) == false)
            continue;

          if (productItem.table.FindID(foreignKeyItem.table2.ID, out associatedTable) == false)
            continue;

          // Joins are added only to tables of this import list, not to tables that were in the
          // product before.
          if (newTableList.FindID(importTable.ID) == false)
            continue;


          bool skipJoinCreation = false;
          // A join field whose original name equals the constraint name already exists, so the key
          // is not joined twice.
          for (int ix11 = 0; ix11 < importTable.field.items.Count; ix11++)
          {
            if (importTable.field.items[ix11].category == Schema.Field.Category.Join
            &&  foreignKeyItem.table1.constriantName.Equals(importTable.field.items[ix11].sql.orginal.name))
            {
              skipJoinCreation = true;
              break;
            }
          }

          if (skipJoinCreation == false)
          {
            Schema.Field.Item joinField   = new Schema.Field.Item();
            joinField.category = Schema.Field.Category.Join;
            joinField.linkID = associatedTable.ID;

            joinField.code        = "";
            // The join code is the count of existing links to the same table plus one. No earlier
            // link gives '', and two earlier links to the same table give '3'.
            int joinCount = 1;
            for (int ix12 = 0; ix12 < importTable.field.items.Count; ix12++)
            {
              if (importTable.field.items[ix12].linkID.Equals(joinField.linkID))
                joinCount++;
            }
            if (joinCount > 1)
              joinField.code   = joinCount.ToString();
            else
              joinField.code  = "";

            joinField.description.xntext = "{_Join.Table.Description}";
            joinField.sql.orginal.name = foreignKeyItem.table1.constriantName;

            // Builds text like 'LEFT OUTER JOIN {_Join.Table.SQL.Name} {_Join.Alias} ON
            // {_Join.Alias}.ID = {_Table.Alias}.CustID', pairing columns by index with AND. This
            // means table2 needs at least as many columns as table1.
            joinField.sql.join = defaultJoinSQL + " {_Join.Table.SQL.Name} {_Join.Alias} ON ";
            for (int ix13 = 0; ix13 < foreignKeyItem.table1.items.Count; ix13++)
            {
              if (ix13 != 0) joinField.sql.join += " AND ";
              joinField.sql.join += "{_Join.Alias}." +foreignKeyItem.table2.items[ix13].nameProtected +" = {_Table.Alias}." +foreignKeyItem.table1.items[ix13].nameProtected;
            }
            joinField.sql.join += "\r\n";            

            // An empty positionJoinOnFieldID appends the join; otherwise it is inserted relative
            // to that field.
            if (foreignKeyItem.table1.positionJoinOnFieldID.Equals(Guid.Empty))
              importTable.field.Add(joinField);
            else
              importTable.field.Insert(foreignKeyItem.table1.positionJoinOnFieldID,joinField, true);

            // The hierarchy node is positioned using the node ID found for that same field.
            Guid positionInHierarchy =importTable.field.hierarchy.FindFirstNodeIDWith(foreignKeyItem.table1.positionJoinOnFieldID);
            importTable.field.hierarchy.Add(joinField, importTable,positionInHierarchy);
          }
        }
        #endregion

        #region Add Tables to Product Hierarchy
        if (isEmptyModel)
        {
          Schema.Hierarchy.List productTableHierarchy = productItem.table.hierarchy;
          productTableHierarchy.code = "root";

          Hierarchy.Node folderItem = null;
          string[] abbrevations = galrarix.Library.Strings.AbbrevationsGet();

          string schemaReferenced = "";
          bool   schemaMixed = false;
          // Schemas of non-system tables that have a schema are compared case-sensitively; two
          // different values make the model mixed.
          foreach (Table.Item table in productItem.table.items)
          {
            if (table.IsSystemTable()) continue;
            if (table.sql.orginal.schema.Length == 0) continue;

            if (schemaReferenced.Length==0)
              schemaReferenced = table.sql.orginal.schema;
            else if (schemaReferenced.Equals(table.sql.orginal.schema) == false)
              schemaMixed = true;
          }

          // With one schema or none, tables are grouped by the first word of their descriptions;
          // with mixed schemas there is one folder per schema.
          if (schemaMixed == false)
          {
            // Sorting by description first means folders are created in the order their first
            // table appears alphabetically.
            TableFolderSort tableSorter = new TableFolderSort();

            foreach (Table.Item table in productItem.table.items)
            {
              if (table.IsSystemTable()) continue;
              tableSorter.items.Add(new TableFolderSortItem(table));
            }
            tableSorter.items.Sort();
            tableSorter.ProcessFolders();

            foreach (TableFolderSortItem tableFolderSortItem in tableSorter.items)
            {
              Table.Item table= tableFolderSortItem.table;
              if (table.IsSystemTable()) continue;

              // The folder code is the code of the table that creates the folder; later tables
              // only join it by description.
              string schemaID = table.code;
              string schemaDescription = tableFolderSortItem.folder;
              // An empty folder name, from an empty description, falls back to 'Tables'.
              if (schemaDescription.Length ==0) schemaDescription = "Tables";

              if (productTableHierarchy.FindDescription(schemaDescription, out folderItem) == false)
              {
                folderItem = new Hierarchy.Node(new Schema.Folder.Item(productItem,schemaID,schemaDescription));
                productTableHierarchy.Add(folderItem);
              }

              Hierarchy.Node table2 = new Hierarchy.Node(table);
              // The node code reads 'code / description', such as 'ORD / Orders'.
              table2.code = table.code + " / " + table.description.xntext;
              folderItem.Add(table2);
            }                        
          } 
          else
          {
            // Each folder description is derived from the schema name; an empty result falls back
            // to 'Tables'.
            foreach (galrarix.Schema.Table.Item table in productItem.table.items)
            {
              if (table.IsSystemTable()) continue;

              string schemaID   = table.sql.orginal.schema;
              string schemaDescription = galrarix.Library.Strings.TranformObjectNameIntoDescription(table.sql.orginal.schema,abbrevations);
              if (schemaDescription.Length ==0) schemaDescription = "Tables";

              if (productTableHierarchy.FindDescription(schemaDescription, out folderItem) == false)
              {
                folderItem = new Hierarchy.Node(new Schema.Folder.Item(productItem,schemaID,schemaDescription));
                productTableHierarchy.Add(folderItem);
              }

              Hierarchy.Node table2 = new Hierarchy.Node(table);
              table2.code = table.code + " / " + table.description.xntext;
              folderItem.Add(table2);
            }  
          }
          
        }
        #endregion

        // Reports merged tables, created tables, or both. A run in which every table was skipped
        // still reports 'Created 0 new Tables'.
        if (existingTables > 0)
        {
          if (newTableCounter == 0)
            MessageBox.Show("Merged Fields into " + existingTables.ToString() + " existing Tables",
              "Table Import", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
          else
            MessageBox.Show("Merged Fields into " + existingTables.ToString() + " existing Tables and created " + newTableCounter.ToString() + " new Tables",
              "Table Import", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
        }
        else
          MessageBox.Show("Created " + newTableCounter.ToString() + " new Tables",
            "Table Import", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);

      }
      catch (Exception e)
      {
          Debug.Log.ShowError(GetType().FullName +"." +MethodInfo.GetCurrentMethod().Name,e.Message);
      }
    }
  }
  /// <summary>
  /// Sort entry pairing a table with the folder name that ProcessFolders assigns; isGroup marks a
  /// first word shared with another table.
  /// </summary>
  internal class TableFolderSortItem : System.IComparable<TableFolderSortItem>
  {
    public galrarix.Schema.Table.Item table;
    public bool isGroup;
    public string folder = "";
    public TableFolderSortItem(galrarix.Schema.Table.Item table)
    {
      this.table = table;
    }

    /// <summary>
    /// Orders by description text, ignoring case through upper-casing.
    /// </summary>
    public int CompareTo(TableFolderSortItem other)
    {
        return this.table.description.getText().ToUpper().CompareTo(other.table.description.getText().ToUpper());
    }
  }

  /// <summary>
  /// Groups tables by the first word of their descriptions. The caller sorts items before calling
  /// ProcessFolders.
  /// </summary>
  internal class TableFolderSort
  {
    public List<TableFolderSortItem> items = new List<TableFolderSortItem>();
  public void ProcessFolders()
        {
            try
            {
                for (int ix = 0; ix < this.items.Count; ix++)
                {
                    // The folder is the description text up to the first space, or the whole text
                    // if it has no space or starts with one; 'Sales Order' gives 'Sales'.
                    this.items[ix].folder = this.items[ix].table.description.getText();
                    int pos = this.items[ix].folder.IndexOf(' ');
                    if (pos > 0)
                        this.items[ix].folder = galrarix.Library.Strings.MidZ(this.items[ix].folder, 0, pos).Trim();
                }
                // Each item is compared with all others, so the work grows with the square of the
                // count. A folder shared, case-sensitively, with at least one other item is kept.
                for (int ix = 0; ix < this.items.Count; ix++)
                {
                    for (int iy = 0; iy < this.items.Count; iy++)
                    {
                        if (ix == iy) continue; //skip same

                        if (this.items[ix].folder.Equals(this.items[iy].folder))
                        {
                            this.items[ix].isGroup = true;
                            break;
                        }
                    }
                    // A first word used by no other table sends the table to 'Other'. 'Sales
                    // Order', 'Sales Invoice' and 'Customer' give Sales, Sales and Other.
                    if (this.items[ix].isGroup == false)
                        this.items[ix].folder = "Other";
                }
            }
            catch (Exception e)
            {
                // Errors are logged; items processed before the failure keep their folders.
                galrarix.Debug.Log.ShowError(GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name, e.Message);
            }
        }

    }

    }
