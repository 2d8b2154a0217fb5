using galrarix.DataProvider;
using galrarix.Engine;
using galrarix.Schema;
using galrarix.Schema.Hierarchy;
using galrarix.Schema.Process;
using galrarix.Schema.Property;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace galrarix.Windows.Studio
{
    using Field = galrarix.Schema.Field;
    // ReSharper disable once InconsistentNaming
    public partial class TableImport : Form
    {

        /// <summary>
        /// Adds the API sync system tables, startup and logon scripts, instance properties and the
        /// connection test to the product. Each table or script is added only when its code is not
        /// already present, so running this again adds only what is missing. Templates are read
        /// from the engine templates folder; a missing template shows an error and skips just that
        /// item.
        /// </summary>
        public void ImportSwaggerOpenApiSystemTablesCreate(string schemaDefault)
        {
            // Every template path below is this folder plus a bare file name, so the resources
            // directory is expected to end with a path separator; without one the file name would
            // be joined onto the last folder name and each File.Exists check below would fail.
            var assetFolder = Core.environment.directory.resources + "templates\\engine\\";
            // An empty schema falls back to dbo, so every later "schemaDefault.Length > 0" check
            // is true and every table name gets a schema prefix, e.g. [dbo].[__sysSyncInstances].
            if (schemaDefault.Length == 0)
            {
                schemaDefault = "dbo";
            }


            // -------------------------------------------------------------------------
            // TABLES
            // -------------------------------------------------------------------------


            // **********************************************
            // __sysSyncInstances
            // **********************************************
            Schema.Field.Item tempField = null;
            // Declared outside the if so it survives the block; the table metadata, table settings
            // and sync batch sections read it later and set their InstanceID join links only when
            // it is not null.
            Schema.Table.Item tempTable3 = null;

            // strText holds the current section's table code and feeds both the FindCode lookup
            // and the new table's constructor and SQL names, so one assignment keeps the lookup
            // and the created table in step; every later section reassigns it first.
            string strText = "__sysSyncInstances";
            // When the table already exists, FindCode returns it in tempTable3, so later joins to
            // the instances table link to the existing table as well as to a new one.
            if (!_productItem.table.FindCode(strText, out tempTable3))
            {
                // Force custom installation of all connectors
                foreach (var tempItem1 in _productItem.connectionTemplate.items)
                {
                    // Adding the instances table flags every connection template for custom
                    // install. An existing product that already has the table keeps its current
                    // flags.
                    tempItem1.showCustomInstall = true;
                }

                // ------------------

                short interID = 0;

                // The parent passed is the product's table collection, the same collection
                // FindCode searched; the finished table is handed on by adding it to _tableList at
                // the end of this block.
                Schema.Table.Item table1 = new Schema.Table.Item(strText, "System - Sync Instances", Schema.Table.Category.Table, _productItem.table);
                // tempTable3 is pointed at the new table before any field is added, so once this
                // block completes the later sections link to the fully built table.
                tempTable3 = table1;
                // The tags are appended with +=, so any comment the constructor set is kept; every
                // table in this method carries these two tags except the settings table and the
                // instance lookup.
                table1.comment += "<SQL.Sync.Schema><SQL.Sync.ExtProp>";
                // Only three tables in this method turn writeback on: this one, the table settings
                // table and the properties table.
                table1.behaviour.allowWriteBack = true;
                // sql.name is the bracketed name used in queries and orginal.name the bare code,
                // here [__sysSyncInstances] and __sysSyncInstances; the schema step below changes
                // only sql.name and orginal.schema.
                table1.sql.name = "[" + strText + "]";
                table1.sql.orginal.name = strText;
                if (schemaDefault.Length > 0)
                {
                    // The schema goes in front of the already bracketed name, so schema sales
                    // gives [sales].[__sysSyncInstances], while orginal.schema keeps the bare
                    // schema beside the bare name.
                    table1.sql.name = "[" + schemaDefault + "]." + table1.sql.name;
                    table1.sql.orginal.schema = schemaDefault;
                }


                interID++;
                // interID is the field ordinal. It starts at 1 for each table and rises by one for
                // each field added, so the order of the Add calls sets the column order.
                tempField = new Schema.Field.Item(Field.Category.Field, "Row_ID", "ID", "[Row_ID]", Field.CalDataType.Integer, Field.SqlDataType.Integer, interID);
                // Row_ID is the identity, unique integer key; the batch and table metadata rows
                // refer to an instance by storing this value in their InstanceID column and
                // joining on it.
                tempField.sql.isIdentity = true;
                tempField.sql.isUnique = true;
                tempField.sql.orginal.name = "Row_ID";
                // orginal.dataType holds the SQL type name as text beside the SqlDataType enum,
                // here Integer with int; the shorter constructor used for Active and Sync takes
                // that type name as its third argument instead.
                tempField.sql.orginal.dataType = "int";
                // tempField is reused for every field, so each field must be created with new
                // before its properties are set, otherwise the assignments would change the field
                // added just before.
                table1.field.Add(tempField);

                interID++;
                // This constructor takes category, code, description, SQL expression, calc type,
                // SQL type and ordinal; length and nullability are set afterwards on sql.
                tempField = new Schema.Field.Item(Field.Category.Field, "Code", "Code", "[Code]", Field.CalDataType.String, Field.SqlDataType.Text, interID);
                // In writeback the code accepts only the <CODE> character set, and it must be
                // unique and not null, so each instance row has one stable code.
                tempField.comment = "<WritebackAllowChars:<CODE>/>";
                // In writeback a new row's code defaults to the current time as HHmmss, e.g.
                // 142530 at 14:25:30. Outside writeback the filter defaults to all.
                tempField.behaviour.filter.defaultValue1 = "##IF({?Filter.Mode}='Writeback')_Expression(Format('HHmmss', Now())) ##ELSE<ALL>##ENDIF";
                // Code is unique here, which lets the instance lookup and the InstanceValidList
                // startup script treat each code as exactly one instance.
                tempField.sql.isUnique = true;
                tempField.sql.length = 50;
                // Code and Description are the only non-nullable text columns of this table;
                // Status, the URL columns and every credential column accept null.
                tempField.sql.isNullable = false;
                tempField.sql.orginal.name = "Code";
                tempField.sql.orginal.dataType = "nvarchar";
                table1.field.Add(tempField);

                interID++;
                tempField = new Schema.Field.Item(Field.Category.Field, "Description", "Description", "[Description]", Field.CalDataType.String, Field.SqlDataType.Text, interID);
                // Most text columns of this table carry <WritebackSingleLine>; Code and the hidden
                // Other and Meta columns do not.
                tempField.comment = "<WritebackSingleLine>";
                // Description allows 300 characters here, while the instance lookup declares its
                // Description column with 1000.
                tempField.sql.length = 300;
                tempField.sql.isNullable = false;
                tempField.sql.orginal.name = "Description";
                tempField.sql.orginal.dataType = "nvarchar";
                table1.field.Add(tempField);

                interID++;
                // Active, Sync and Async are tinyint flags shown as JSON booleans. Active and Sync
                // default to Y for a new writeback row.
                tempField = new Schema.Field.Item("Active", "Active", "tinyint", Field.CalDataType.String, Field.SqlDataType.Integer, 0, interID);
                // Outside writeback this expression yields <ALL>, so filtering on Active defaults
                // to no restriction instead of active rows only.
                tempField.behaviour.filter.defaultValue1 = "##IF({?Filter.Mode}='Writeback')Y##ELSE<ALL>##ENDIF";
                // Yes/no validation goes with the Y default above even though the column stores a
                // tinyint.
                tempField.behaviour.filter.validationMethod = Field.FilterValidationMethod.BooleanYesNo;
                table1.field.Add(tempField);

                interID++;
                // Sync is set up exactly like Active: tinyint, Y for a new writeback row, <ALL>
                // otherwise, and yes/no validation.
                tempField = new Schema.Field.Item("Sync", "Synchronize", "tinyint", Field.CalDataType.String, Field.SqlDataType.Integer, 0, interID);
                tempField.behaviour.filter.defaultValue1 = "##IF({?Filter.Mode}='Writeback')Y##ELSE<ALL>##ENDIF";
                tempField.behaviour.filter.validationMethod = Field.FilterValidationMethod.BooleanYesNo;
                table1.field.Add(tempField);

                interID++;
                tempField = new Schema.Field.Item(Field.Category.Field, "Status", "Status", "[Status]", Field.CalDataType.String, Field.SqlDataType.Text, interID);
                tempField.comment = "<WritebackSingleLine>";
                // Status is hidden and nullable, so an instance row can be saved without one.
                tempField.visible = false;
                tempField.sql.length = 300;
                tempField.sql.isNullable = true;
                tempField.sql.orginal.name = "Status";
                tempField.sql.orginal.dataType = "nvarchar";
                table1.field.Add(tempField);

                interID++;
                // DataUrl and AppUrl take 4000 characters, the longest fixed nvarchar length SQL
                // Server allows; ClientSecret, Other and Meta pass length 0 instead.
                tempField = new Schema.Field.Item(Field.Category.Field, "DataUrl", "Data URL", "[DataUrl]", Field.CalDataType.String, Field.SqlDataType.Text, interID);
                tempField.comment = "<WritebackSingleLine>";
                tempField.sql.length = 4000;
                tempField.sql.isNullable = true;
                tempField.sql.orginal.name = "DataUrl";
                tempField.sql.orginal.dataType = "nvarchar";
                table1.field.Add(tempField);

                interID++;
                tempField = new Schema.Field.Item(Field.Category.Field, "AppUrl", "App URL", "[AppUrl]", Field.CalDataType.String, Field.SqlDataType.Text, interID);
                tempField.comment = "<WritebackSingleLine>";
                tempField.sql.length = 4000;
                tempField.sql.isNullable = true;
                tempField.sql.orginal.name = "AppUrl";
                tempField.sql.orginal.dataType = "nvarchar";
                table1.field.Add(tempField);

                interID++;
                // TenantID, ClientID and UserName share a 500-character limit.
                tempField = new Schema.Field.Item(Field.Category.Field, "TenantID", "Tenant ID", "[TenantID]", Field.CalDataType.String, Field.SqlDataType.Text, interID);
                tempField.comment = "<WritebackSingleLine>";
                tempField.sql.length = 500;
                tempField.sql.isNullable = true;
                tempField.sql.orginal.name = "TenantID";
                tempField.sql.orginal.dataType = "nvarchar";
                table1.field.Add(tempField);

                interID++;
                tempField = new Schema.Field.Item(Field.Category.Field, "ClientID", "Client ID", "[ClientID]", Field.CalDataType.String, Field.SqlDataType.Text, interID);
                tempField.comment = "<WritebackSingleLine>";
                tempField.sql.isNullable = true;
                tempField.sql.length = 500;
                tempField.sql.orginal.name = "ClientID";
                tempField.sql.orginal.dataType = "nvarchar";
                table1.field.Add(tempField);

                interID++;
                // ClientSecret stays visible while UserPassword below is hidden; both carry the
                // password and hide-lookup writeback tags.
                tempField = new Schema.Field.Item(Field.Category.Field, "ClientSecret", "Client Secret", "[ClientSecret]", Field.CalDataType.String, Field.SqlDataType.Text, interID);
                // The secret is hidden from lookups and entered as a password field.
                tempField.comment = "<WritebackHideLookup><WritebackPassword><WritebackSingleLine>";
                tempField.sql.isNullable = true;
                // Length 0 is used here, as for Other and Meta, while UserPassword keeps a
                // 500-character limit.
                tempField.sql.length = 0;
                tempField.sql.orginal.name = "ClientSecret";
                tempField.sql.orginal.dataType = "nvarchar";
                table1.field.Add(tempField);

                interID++;
                // UserName is hidden, like UserPassword, Status, Other and Meta.
                tempField = new Schema.Field.Item(Field.Category.Field, "UserName", "User Name", "[UserName]", Field.CalDataType.String, Field.SqlDataType.Text, interID);
                tempField.comment = "<WritebackSingleLine>";
                tempField.visible = false;
                tempField.sql.isNullable = true;
                tempField.sql.length = 500;
                tempField.sql.orginal.name = "UserName";
                tempField.sql.orginal.dataType = "nvarchar";
                table1.field.Add(tempField);

                interID++;
                tempField = new Schema.Field.Item(Field.Category.Field, "UserPassword", "User Password", "[UserPassword]", Field.CalDataType.String, Field.SqlDataType.Text, interID);
                tempField.visible = false;
                // UserPassword carries the same writeback tags as ClientSecret and is the only
                // credential field that also sets its lookup mode.
                tempField.comment = "<WritebackHideLookup><WritebackPassword><WritebackSingleLine>";
                tempField.sql.isNullable = true;
                // The password field overrides the lookup category so its values are not offered
                // as a lookup list.
                tempField.lookup.mode = Field.ItemLookupMode.None;
                tempField.sql.length = 500;
                tempField.sql.orginal.name = "UserPassword";
                tempField.sql.orginal.dataType = "nvarchar";
                table1.field.Add(tempField);

                interID++;
                // Async uses the short constructor with the type name tinyint and length 0,
                // matching Active and Sync.
                tempField = new Schema.Field.Item("Async", "Async", "tinyint", Field.CalDataType.String, Field.SqlDataType.Integer, 0, interID);
                // The default is a plain N with no writeback test, so unlike Active and Sync the
                // filter default is N in every mode, not <ALL> outside writeback.
                tempField.behaviour.filter.defaultValue1 = "N";
                tempField.behaviour.filter.validationMethod = Field.FilterValidationMethod.BooleanYesNo;
                table1.field.Add(tempField);

                interID++;
                tempField = new Schema.Field.Item(Field.Category.Field, "Other", "Other", "[Other]", Field.CalDataType.String, Field.SqlDataType.Text, interID);
                // Other and Meta are hidden, nullable text columns with length 0; nothing in this
                // method reads or writes them.
                tempField.visible = false;
                tempField.sql.isNullable = true;
                tempField.sql.length = 0;
                tempField.sql.orginal.name = "Other";
                tempField.sql.orginal.dataType = "nvarchar";
                table1.field.Add(tempField);

                interID++;
                tempField = new Schema.Field.Item(Field.Category.Field, "Meta", "Meta", "[Meta]", Field.CalDataType.String, Field.SqlDataType.Text, interID);
                tempField.visible = false;
                tempField.sql.isNullable = true;
                tempField.sql.length = 0;
                tempField.sql.orginal.name = "Meta";
                tempField.sql.orginal.dataType = "nvarchar";
                table1.field.Add(tempField);


                // Only a new table is queued; when the table already exists none of this block
                // runs, including the connection template flags above.
                _tableList.Add(table1);
            }

            // **********************************************
            // __sysMetaColumns
            // **********************************************
            strText = "__sysMetaColumns";
            // tempTable stays null if a template file is missing. The settings table below then
            // skips the delta and preserve lookups and joins that need this table.
            Schema.Table.Item tempTable = null;
            // When the table exists, FindCode's out value is what sets tempTable; when it does
            // not, tempTable is set only after both templates have been found.
            if (!_productItem.table.FindCode(strText, out tempTable))
            {
                short interID = 0;


                // Two templates are needed: the column script and the table metadata script, which
                // the table metadata section below also reads, with a different {TableName}.
                string fileScriptInsert = assetFolder + "__sysMetaColumns.sql";
                string fileSqlInsert = assetFolder + "__sysMetaTables.sql";
                // Only the first missing file is reported; if both are missing the second message
                // never appears, and in either case the column table is not created.
                if (System.IO.File.Exists(fileScriptInsert) == false)
                {
                    // MessageBox.Show blocks until the user closes it, after which the method
                    // carries on with the table metadata section.
                    MessageBox.Show("Missing file " + fileScriptInsert, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                else if (System.IO.File.Exists(fileSqlInsert) == false)
                {
                    MessageBox.Show("Missing file " + fileSqlInsert, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                else
                {
                    // This is a joinSql table. Its orginal.name holds the SQL that builds it
                    // rather than a plain table name.
                    Schema.Table.Item table3 = new Schema.Table.Item(strText, "System - Column Metadata", Schema.Table.Category.Table, _productItem.table);
                    // tempTable is set before any field is added; the table metadata join and the
                    // settings lookups and joins below depend on it.
                    tempTable = table3;
                    table3.sql.name = "[" + strText + "]";
                    // Only the two metadata tables carry an order tag: this one gets 000120 and
                    // the table metadata entry gets 000110.
                    table3.comment += "<SQL.Sync.Schema><SQL.Sync.ExtProp><SQL.Sync.Order[000120]>";

                    if (schemaDefault.Length > 0)
                    {
                        table3.sql.name = "[" + schemaDefault + "]." + table3.sql.name;
                        table3.sql.orginal.schema = schemaDefault;
                    }


                    // The build script is the table metadata script, then a GO batch separator,
                    // then the column script. Both have {TableName} and {Schema} filled in, e.g.
                    // {Schema} becomes dbo. The table metadata script comes first because the
                    // column script follows it in the same build.
                    table3.sql.orginal.name = System.IO.File.ReadAllText(fileSqlInsert);
                    // {TableName} takes the column table's own code here, even though the first
                    // script is the table metadata template.
                    table3.sql.orginal.name = table3.sql.orginal.name.Replace("{TableName}", strText).Replace("{Schema}", schemaDefault);
                    // GO stands on its own line between blank lines even when the first template
                    // does not end in a line break, so a template ending in a closing bracket is
                    // still followed by two line breaks, GO and two more line breaks before the
                    // column script.
                    table3.sql.orginal.name += "\r\n\r\n";
                    table3.sql.orginal.name += "GO";
                    table3.sql.orginal.name += "\r\n\r\n";
                    // Replace runs {TableName} first and then {Schema}, so a template line
                    // [{Schema}].[{TableName}] becomes [dbo].[__sysMetaColumns]; a placeholder
                    // missing from the template leaves the text unchanged.
                    table3.sql.orginal.name += System.IO.File.ReadAllText(fileScriptInsert).Replace("{TableName}", strText).Replace("{Schema}", schemaDefault);

                    interID++;
                    // The short constructor takes code, description, SQL type name, calc type, SQL
                    // type, length and ordinal, here nvarchar with length 100.
                    tempField = new Schema.Field.Item("SqlSchema", "SQL Schema", "nvarchar", Field.CalDataType.String, Field.SqlDataType.Text, 100, interID);
                    table3.field.Add(tempField);

                    interID++;
                    // SqlTableName is 150 characters here and in the table metadata and settings
                    // tables, the columns the joins between them compare.
                    tempField = new Schema.Field.Item("SqlTableName", "SQL Table Name", "nvarchar", Field.CalDataType.String, Field.SqlDataType.Text, 150, interID);
                    // The table name field's ID is kept so the column name lookup below can link
                    // to it.
                    Guid idSqlTableName = tempField.ID;
                    table3.field.Add(tempField);

                    interID++;
                    // SqlColumnName is created after SqlTableName, so idSqlTableName is already
                    // known when the link list below is built.
                    tempField = new Schema.Field.Item("SqlColumnName", "SQL Column Name", "nvarchar", Field.CalDataType.String, Field.SqlDataType.Text, 150, interID);
                    tempField.lookup.category = Field.ItemLookupCategory.Lookup;
                    tempField.lookup.mode = Field.ItemLookupMode.None;
                    // The column name lookup is a join keyed on the column name plus the table
                    // name, so a column is looked up within its own table.
                    tempField.lookup.linkList = new Schema.Field.ItemLookupLinkList();
                    // The first link item is the field's own ID and the second the table name
                    // field's; the settings table's delta and preserve lookups use a two-item list
                    // too, but with an empty first item.
                    tempField.lookup.linkList.Add(new Schema.Field.ItemLookupLinkItem(tempField.ID));
                    tempField.lookup.linkList.Add(new Schema.Field.ItemLookupLinkItem(idSqlTableName));
                    table3.field.Add(tempField);

                    interID++;
                    // SqlColumnOrdinal is a tinyint, so in SQL Server it holds 0 to 255.
                    tempField = new Schema.Field.Item("SqlColumnOrdinal", "SQL Column Ordinal", "tinyint", Field.CalDataType.Integer, Field.SqlDataType.Integer, 0, interID);
                    table3.field.Add(tempField);

                    interID++;
                    tempField = new Schema.Field.Item("SqlDataType", "SQL Data Type", "nvarchar", Field.CalDataType.String, Field.SqlDataType.Text, 50, interID);
                    table3.field.Add(tempField);

                    interID++;
                    tempField = new Schema.Field.Item("TableApiJsonPath", "Table JSON Path", "nvarchar", Field.CalDataType.String, Field.SqlDataType.Text, 500, interID);
                    table3.field.Add(tempField);

                    interID++;
                    tempField = new Schema.Field.Item("ColumnApiJsonPath", "Column JSON Path", "nvarchar", Field.CalDataType.String, Field.SqlDataType.Text, 500, interID);
                    table3.field.Add(tempField);

                    interID++;
                    // ColumnIsUnique is a tinyint with yes/no validation, like the flags in the
                    // instances table.
                    tempField = new Schema.Field.Item("ColumnIsUnique", "Column Is Unique", "tinyint", Field.CalDataType.String, Field.SqlDataType.Integer, 0, interID);
                    tempField.behaviour.filter.validationMethod = Field.FilterValidationMethod.BooleanYesNo;
                    table3.field.Add(tempField);

                    interID++;
                    // Length 0 is passed for ColumnMeta, as for other free-form text such as
                    // TableMeta.
                    tempField = new Schema.Field.Item("ColumnMeta", "Column Meta", "nvarchar", Field.CalDataType.String, Field.SqlDataType.Text, 0, interID);
                    table3.field.Add(tempField);


                    // The table is queued only inside the else branch, so a missing template
                    // leaves nothing half-built in _tableList.
                    _tableList.Add(table3);


                }
            }


            // **********************************************
            // __sysMetaTables
            // **********************************************
            strText = "__sysMetaTables";
            // tempTable2 is read by the JSON and log sections to link their TableSqlName joins;
            // the settings section does not use it.
            Schema.Table.Item tempTable2 = null;
            if (!_productItem.table.FindCode(strText, out tempTable2))
            {
                short interID = 0;

                // The table metadata entry is built from two scripts: the base script, then the
                // instance script after GO.
                string fileScriptInsert = assetFolder + "__sysMetaTables.sql";
                // The instance template is the second script of the build; its path uses the same
                // folder and naming as the base script.
                string fileScriptInstanceInsert = assetFolder + "__sysMetaTablesInstances.sql";

                // As with the column table, only the first missing file is reported and the table
                // is skipped.
                if (System.IO.File.Exists(fileScriptInsert) == false)
                {
                    MessageBox.Show("Missing file " + fileScriptInsert, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                else if (System.IO.File.Exists(fileScriptInstanceInsert) == false)
                {
                    MessageBox.Show("Missing file " + fileScriptInstanceInsert, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                else
                {
                    Schema.Table.Item table2 = new Schema.Table.Item(strText, "System - Table Metadata", Schema.Table.Category.Table, _productItem.table);
                    // tempTable2 is set before the fields are added, so the JSON and log sections
                    // can link to it whether it was found or created.
                    tempTable2 = table2;

                    table2.comment += "<SQL.Sync.Schema><SQL.Sync.ExtProp><SQL.Sync.Order[000110]>";

                    // The table metadata entry reads from [__sysMetaTablesInstances], not from a
                    // table named after its own code.
                    table2.sql.name = "[__sysMetaTablesInstances]";
                    if (schemaDefault.Length > 0)
                    {
                        table2.sql.name = "[" + schemaDefault + "]." + table2.sql.name;
                        table2.sql.orginal.schema = schemaDefault;
                    }

                    // This is the same two-script build as the column table: the base script, GO,
                    // then the instance script, with {TableName} set to __sysMetaTables in both.
                    table2.sql.orginal.name = System.IO.File.ReadAllText(fileScriptInsert);
                    table2.sql.orginal.name = table2.sql.orginal.name.Replace("{TableName}", strText).Replace("{Schema}", schemaDefault);
                    table2.sql.orginal.name += "\r\n\r\n";
                    table2.sql.orginal.name += "GO";
                    table2.sql.orginal.name += "\r\n\r\n";
                    table2.sql.orginal.name += System.IO.File.ReadAllText(fileScriptInstanceInsert).Replace("{TableName}", strText).Replace("{Schema}", schemaDefault);

                    interID++;
                    // SqlSchema and SqlTableName use the same lengths as in the column table,
                    // because the join added below matches rows on both.
                    tempField = new Schema.Field.Item("SqlSchema", "SQL Schema", "nvarchar", Field.CalDataType.String, Field.SqlDataType.Text, 100, interID);
                    table2.field.Add(tempField);

                    interID++;
                    tempField = new Schema.Field.Item("SqlTableName", "SQL Table Name", "nvarchar", Field.CalDataType.String, Field.SqlDataType.Text, 150, interID);
                    table2.field.Add(tempField);

                    interID++;
                    // TableCode is 100 characters here while the settings table declares it as
                    // 200.
                    tempField = new Schema.Field.Item("TableCode", "Code", "nvarchar", Field.CalDataType.String, Field.SqlDataType.Text, 100, interID);
                    table2.field.Add(tempField);

                    interID++;
                    tempField = new Schema.Field.Item("TableDescr", "Description", "nvarchar", Field.CalDataType.String, Field.SqlDataType.Text, 200, interID);
                    table2.field.Add(tempField);

                    interID++;
                    tempField = new Schema.Field.Item("TableModule", "Module", "nvarchar", Field.CalDataType.String, Field.SqlDataType.Text, 200, interID);
                    table2.field.Add(tempField);

                    interID++;
                    tempField = new Schema.Field.Item("TableVersion", "Version", "nvarchar", Field.CalDataType.String, Field.SqlDataType.Text, 50, interID);
                    table2.field.Add(tempField);

                    interID++;
                    // TableID, TableRootID and TableParentID are GUID columns and TableLevel is a
                    // tinyint; this code only declares them and builds no join between them.
                    tempField = new Schema.Field.Item("TableID", "ID", "uniqueidentifier", Field.CalDataType.GUID, Field.SqlDataType.GUID, 0, interID);
                    table2.field.Add(tempField);

                    interID++;
                    tempField = new Schema.Field.Item("TableRootID", "Root ID", "uniqueidentifier", Field.CalDataType.GUID, Field.SqlDataType.GUID, 0, interID);
                    table2.field.Add(tempField);

                    interID++;
                    tempField = new Schema.Field.Item("TableParentID", "Parent ID", "uniqueidentifier", Field.CalDataType.GUID, Field.SqlDataType.GUID, 0, interID);
                    table2.field.Add(tempField);

                    interID++;
                    tempField = new Schema.Field.Item("TableLevel", "Level", "tinyint", Field.CalDataType.Integer, Field.SqlDataType.Integer, 0, interID);
                    table2.field.Add(tempField);

                    interID++;
                    // This join field links each table row to its column metadata rows on schema
                    // and table name. It is not writable.
                    tempField = new Schema.Field.Item();
                    // A field built with the empty constructor gets no code or type from it, so
                    // the ordinal is set by hand to keep the field in sequence.
                    tempField.sql.orginal.ordinal = interID;
                    tempField.category = Field.Category.Field;
                    // This column join is read-only, unlike the instance join below.
                    tempField.behaviour.allowWriteBack = false;
                    // The description is the joined table's description placeholder rather than
                    // fixed text.
                    tempField.description.xntext = "{_Join.Table.Description}";

                    // With aliases t for this table and j for the column table, the clause would
                    // read LEFT OUTER JOIN [dbo].[__sysMetaColumns] j ON j.[SqlSchema] =
                    // t.[SqlSchema] AND j.[SqlTableName] = t.[SqlTableName]; the outer join keeps
                    // tables that have no column rows.
                    var tempString234 = "LEFT OUTER JOIN {_Join.Table.SQL.Name} {_Join.Alias} ON {_Join.Alias}.[SqlSchema] = {_Table.Alias}.[SqlSchema] AND {_Join.Alias}.[SqlTableName] = {_Table.Alias}.[SqlTableName]" + "\r\n";
                    tempField.sql.join = tempString234;
                    // The link is set only when the column table exists or was just created.
                    // Without it the join field has no target.
                    if (tempTable != null)
                    {
                        tempField.linkID = tempTable.ID;
                    }
                    table2.field.Add(tempField);

                    interID++;
                    // InstanceID is an int, so it matches the instances table's Row_ID in the join
                    // that follows.
                    tempField = new Schema.Field.Item("InstanceID", "Instance ID", "int", Field.CalDataType.Integer, Field.SqlDataType.Integer, 0, interID);
                    table2.field.Add(tempField);

                    interID++;
                    // This join links to the instance row through Row_ID = InstanceID. Unlike the
                    // column join it allows writeback.
                    tempField = new Schema.Field.Item();
                    tempField.sql.orginal.ordinal = interID;
                    tempField.category = Field.Category.Field;
                    tempField.behaviour.allowWriteBack = true;
                    tempField.description.xntext = "{_Join.Table.Description}";
                    // The settings and batch tables use this same join text for their InstanceID
                    // links.
                    tempString234 = "LEFT OUTER JOIN {_Join.Table.SQL.Name} {_Join.Alias} ON {_Join.Alias}.[Row_ID] = {_Table.Alias}.[InstanceID]" + "\r\n";
                    tempField.sql.join = tempString234;
                    // tempTable3 was set in the instances section to the existing or the new
                    // instances table, and the link is set only when it is not null.
                    if (tempTable3 != null)
                    {
                        tempField.linkID = tempTable3.ID;
                    }
                    table2.field.Add(tempField);

                    interID++;
                    // TableSyncActive is a tinyint with yes/no validation; the settings table
                    // exposes the same column for editing.
                    tempField = new Schema.Field.Item("TableSyncActive", "Sync Active", "tinyint", Field.CalDataType.String, Field.SqlDataType.Integer, 0, interID);
                    tempField.behaviour.filter.validationMethod = Field.FilterValidationMethod.BooleanYesNo;
                    table2.field.Add(tempField);

                    interID++;
                    tempField = new Schema.Field.Item("TableMeta", "Meta", "nvarchar", Field.CalDataType.String, Field.SqlDataType.Text, 0, interID);
                    table2.field.Add(tempField);

                    interID++;
                    // ApiUrl takes 4000 characters and ApiJsonPath 2000.
                    tempField = new Schema.Field.Item("ApiUrl", "API URL", "nvarchar", Field.CalDataType.String, Field.SqlDataType.Text, 4000, interID);
                    table2.field.Add(tempField);

                    interID++;
                    tempField = new Schema.Field.Item("ApiPaging", "API Page Size", "int", Field.CalDataType.Integer, Field.SqlDataType.Integer, 0, interID);
                    table2.field.Add(tempField);

                    interID++;
                    // Length 0 is passed here as for TableMeta and ApiSyncPreserveData.
                    tempField = new Schema.Field.Item("ApiSyncFilters", "API Sync Filters", "nvarchar", Field.CalDataType.String, Field.SqlDataType.Text, 0, interID);
                    table2.field.Add(tempField);

                    interID++;
                    tempField = new Schema.Field.Item("ApiPathLevel", "API Path Level", "tinyint", Field.CalDataType.Integer, Field.SqlDataType.Integer, 0, interID);
                    table2.field.Add(tempField);

                    interID++;
                    tempField = new Schema.Field.Item("ApiMethod", "API Method", "nvarchar", Field.CalDataType.String, Field.SqlDataType.Text, 50, interID);
                    table2.field.Add(tempField);

                    interID++;
                    tempField = new Schema.Field.Item("ApiJsonPath", "API JSON Path", "nvarchar", Field.CalDataType.String, Field.SqlDataType.Text, 2000, interID);
                    table2.field.Add(tempField);

                    interID++;
                    tempField = new Schema.Field.Item("ApiUniqueFields", "API Unique Fields", "nvarchar", Field.CalDataType.String, Field.SqlDataType.Text, 200, interID);
                    table2.field.Add(tempField);

                    interID++;
                    tempField = new Schema.Field.Item("ApiSyncMode", "API Sync Mode", "nvarchar", Field.CalDataType.String, Field.SqlDataType.Text, 50, interID);
                    table2.field.Add(tempField);

                    interID++;
                    tempField = new Schema.Field.Item("ApiSyncDeltaField", "API Sync Delta Field", "nvarchar", Field.CalDataType.String, Field.SqlDataType.Text, 200, interID);
                    table2.field.Add(tempField);

                    interID++;
                    tempField = new Schema.Field.Item("ApiSyncDeltaOffset", "API Sync Delta Offset", "nvarchar", Field.CalDataType.String, Field.SqlDataType.Text, 200, interID);
                    table2.field.Add(tempField);

                    interID++;
                    // The code says Preserve while the description says Disable; the settings
                    // table's lookup and join refer to this column by its code,
                    // ApiSyncPreserveField.
                    tempField = new Schema.Field.Item("ApiSyncPreserveField", "API Sync Disable Field", "nvarchar", Field.CalDataType.String, Field.SqlDataType.Text, 200, interID);
                    table2.field.Add(tempField);

                    interID++;
                    tempField = new Schema.Field.Item("ApiSyncPreserveData", "API Sync Disable Data", "nvarchar", Field.CalDataType.String, Field.SqlDataType.Text, 0, interID);
                    table2.field.Add(tempField);


                    // The table is queued only when both templates were found.
                    _tableList.Add(table2);
                }


            }

            // **********************************************
            // __sysMetaTableSettings
            // **********************************************
            strText = "__sysMetaTableSettings";
            // This FindCode overload only tests for presence, because no later step needs the
            // table.
            if (!_productItem.table.FindCode(strText))
            {
                short interID = 0;

                // table4 is not kept in any wider variable; no later section links to it.
                Schema.Table.Item table4 = new Schema.Table.Item(strText, "System - Table Settings", Schema.Table.Category.Table, _productItem.table);

                // Writeback is on for the table as a whole; the identifying fields below carry
                // <WritebackReadOnly> and the sync settings fields do not.
                table4.behaviour.allowWriteBack = true;
                // The suppress condition is true in writeback mode; the TableCode field below
                // carries the same condition.
                table4.behaviour.suppressCondition = "{?Filter.Mode}=\"Writeback\"";

                // The settings table is a second view over [__sysMetaTablesInstances]. A distinct
                // orginal.name keeps it apart from the metadata table.
                table4.sql.name = "[__sysMetaTablesInstances]";
                // orginal.name is the settings code while sql.name is the shared metadata name,
                // which the schema step turns into [dbo].[__sysMetaTablesInstances].
                table4.sql.orginal.name = "__sysMetaTableSettings";
                // comment is made non-null before anything can append to it.
                table4.comment = table4.comment ?? "";
                // Rows whose code starts with "__sys" (the first 5 characters) and rows with
                // ApiMethod 'get_array' are hidden, so only syncable user tables can be edited.
                table4.sql.where = "substring({_Table.Alias}.[TableCode],1,5) <> '__sys' and {_Table.Alias}.[ApiMethod]<>'get_array' ";

                // The delete script is set to the literal "!", while the record script below comes
                // from the writeback template.
                table4.writeback.sqlDelete = "!";

                if (schemaDefault.Length > 0)
                {
                    table4.sql.name = "[" + schemaDefault + "]." + table4.sql.name;
                    table4.sql.orginal.schema = schemaDefault;
                }


                // ** Writeback script **
                string filePath = assetFolder + "__sysMetaTablesInstancesWriteback.sql";
                // When the writeback template is missing, the table is still added but has no
                // record script.
                if (System.IO.File.Exists(filePath) == false)
                {
                    MessageBox.Show("Missing file " + filePath, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                else
                {
                    // The writeback template is stored as read, with no {TableName} or {Schema}
                    // replacement, unlike the metadata and properties templates.
                    table4.writeback.sqlRecord = System.IO.File.ReadAllText(filePath);
                }

                interID++;
                // TableModule, SqlTableName, TableCode, TableDescr and TableLevel form the
                // read-only block of filter prompts ahead of InstanceID.
                tempField = new Schema.Field.Item("TableModule", "Module", "nvarchar", Field.CalDataType.String, Field.SqlDataType.Text, 200, interID);
                // The identifying columns are read-only in writeback and serve only as filter
                // prompts and dropdowns.
                tempField.comment += "<WritebackReadOnly><WritebackFilterPrompt><WritebackFilterDropdown>";
                table4.field.Add(tempField);

                interID++;
                tempField = new Schema.Field.Item("SqlTableName", "SQL Table Name", "nvarchar", Field.CalDataType.String, Field.SqlDataType.Text, 150, interID);
                // <WritebackColWidth:350/> widens the table name column; DataTypeIs in the
                // properties table uses 70.
                tempField.comment += "<WritebackReadOnly><WritebackFilterPrompt><WritebackFilterDropdown><WritebackColWidth:350/>";
                table4.field.Add(tempField);

                interID++;
                // TableCode is 200 characters here but 100 in the table metadata table over the
                // same data.
                tempField = new Schema.Field.Item("TableCode", "Code", "nvarchar", Field.CalDataType.String, Field.SqlDataType.Text, 200, interID);
                // TableCode is suppressed in writeback, the same condition the table itself uses.
                tempField.behaviour.suppressCondition = "{?Filter.Mode}=\"Writeback\"";
                tempField.comment += "<WritebackReadOnly><WritebackFilterPrompt><WritebackFilterDropdown>";
                table4.field.Add(tempField);

                interID++;
                tempField = new Schema.Field.Item("TableDescr", "Description", "nvarchar", Field.CalDataType.String, Field.SqlDataType.Text, 200, interID);
                tempField.comment += "<WritebackReadOnly><WritebackFilterPrompt><WritebackFilterDropdown>";
                table4.field.Add(tempField);

                interID++;
                // TableLevel is read-only and offered as a filter prompt and dropdown, like the
                // text fields above it.
                tempField = new Schema.Field.Item("TableLevel", "Level", "tinyint", Field.CalDataType.Integer, Field.SqlDataType.Integer, 0, interID);
                tempField.comment += "<WritebackReadOnly><WritebackFilterPrompt><WritebackFilterDropdown>";
                table4.field.Add(tempField);


                interID++;
                // The label is "Instance" in writeback and "Instance ID" otherwise, because the
                // ##IF adds " ID" only outside writeback.
                tempField = new Schema.Field.Item("InstanceID", "Instance" + "##IF( {?Filter.Mode}<>\"Writeback\" ) ID##ENDIF", "int", Field.CalDataType.Integer, Field.SqlDataType.Integer, 0, interID);
                // The raw InstanceID is suppressed outside writeback mode.
                tempField.behaviour.suppressCondition = "{?Filter.Mode}<>\"Writeback\"";
                // Besides InstanceID, only the delta and preserve fields below carry
                // <WritebackUseThisDescription>.
                tempField.comment += "<WritebackReadOnly><WritebackFilterPrompt><WritebackFilterDropdown><WritebackUseThisDescription>";
                table4.field.Add(tempField);


                // The instance join is writable here, as in the table metadata table, and links
                // Row_ID to InstanceID.
                interID++;
                tempField = new Schema.Field.Item();
                tempField.sql.orginal.ordinal = interID;
                tempField.category = Field.Category.Field;
                tempField.behaviour.allowWriteBack = true;
                tempField.description.xntext = "{_Join.Table.Description}";
                tempField.sql.join = "LEFT OUTER JOIN {_Join.Table.SQL.Name} {_Join.Alias} ON {_Join.Alias}.[Row_ID] = {_Table.Alias}.[InstanceID]" + "\r\n";
                // This is the same null guard on tempTable3 as in the table metadata section.
                if (tempTable3 != null)
                {
                    tempField.linkID = tempTable3.ID;
                }
                table4.field.Add(tempField);




                interID++;
                // TableSyncActive has no read-only tag, so it is one of the settings columns
                // writeback can change.
                tempField = new Schema.Field.Item("TableSyncActive", "Sync Active", "tinyint", Field.CalDataType.String, Field.SqlDataType.Integer, 0, interID);
                tempField.behaviour.filter.validationMethod = Field.FilterValidationMethod.BooleanYesNo;
                tempField.comment += "<WritebackFilterPrompt><WritebackFilterDropdown>";
                table4.field.Add(tempField);


                interID++;
                // ApiSyncMode is 100 characters here but 50 in the table metadata table.
                tempField = new Schema.Field.Item("ApiSyncMode", "Sync Mode", "nvarchar", Field.CalDataType.String, Field.SqlDataType.Text, 100, interID);
                tempField.comment += "<WritebackFilterPrompt><WritebackFilterDropdown>";
                // In writeback the default is FULL; the expression has no ##ELSE branch, so
                // outside writeback it supplies no FULL default.
                tempField.behaviour.filter.defaultValue1 = "##IF({?Filter.Mode}=\"Writeback\")FULL##ENDIF";
                // ValueList validation limits entries to the items in the validation buffer below.
                tempField.behaviour.filter.validationMethod = Field.FilterValidationMethod.ValueList;
                // The sync mode list offers FULL and DELTA. An <ALL> entry appears only outside
                // writeback, so a written row always gets a concrete mode, FULL by default.
                tempField.behaviour.filter.validationBuffer = "\r\n##IF({?Filter.Mode}<>'Writeback')\r\n<item>\r\n  <code><ALL></code>\r\n  <description>All</description>\r\n</item>\r\n##ENDIF\r\n<item>\r\n  <code>FULL</code>\r\n  <description>Full</description>\r\n  <where>{_Field.SQL.Name}='FULL'</where>\r\n  <value>FULL</value>\r\n</item>\r\n<item>\r\n  <code>DELTA</code>\r\n  <description>Delta</description>\r\n  <where>{_Field.SQL.Name}='DELTA'</where>\r\n  <value>DELTA</value>\r\n</item>\r\n";
                // Each list item carries a where clause on {_Field.SQL.Name}, so choosing DELTA as
                // a filter keeps only rows whose ApiSyncMode is DELTA.
                table4.field.Add(tempField);


                interID++;
                tempField = new Schema.Field.Item("ApiSyncDeltaField", "Sync Delta Field", "nvarchar", Field.CalDataType.String, Field.SqlDataType.Text, 200, interID);
                tempField.comment = "<FilterAllowBlank><WritebackUseThisDescription>";
                // Blank is allowed here because a full sync needs no delta field.
                tempField.sql.isNullable = true;
                // Both start as null and only the FindCode calls in the condition below set them;
                // && short-circuits, so when tempTable is null neither call runs and both stay
                // null.
                Schema.Field.Item tempField22 = null;
                Schema.Field.Item tempField222 = null;
                // The lookup is set only when the column table exists and has both SqlColumnName
                // and SqlTableName. The two fields found here are reused for the preserve field
                // below.
                if ((tempTable != null && tempTable.field.FindCode("SqlColumnName", out tempField22)) && (tempTable.field.FindCode("SqlTableName", out tempField222)))
                {
                    tempField.lookup.linkID = tempTable.ID;
                    // Values are looked up on the column table's SqlColumnName.
                    tempField.lookup.link2ID = tempField22.ID;
                    tempField.lookup.category = Field.ItemLookupCategory.Lookup;
                    // A new link list is created here, so the two items added below are its only
                    // entries.
                    tempField.lookup.linkList = new Schema.Field.ItemLookupLinkList();
                    // The first link item is empty. The second ties the lookup to SqlTableName, so
                    // candidate columns come only from the row's own table.
                    tempField.lookup.linkList.Add(new Schema.Field.ItemLookupLinkItem());
                    tempField.lookup.linkList.Add(new Schema.Field.ItemLookupLinkItem(tempField222.ID));
                }
                // The field is added whether or not its lookup was set, so the delta field exists
                // even without the column table.
                table4.field.Add(tempField);


                // The Delta join is added only with the column table. interID rises only then, so
                // the ordinals of later fields depend on this branch.
                if (tempTable != null)
                {
                    // The Delta and Preserve joins are the only join fields in this method given a
                    // code.
                    interID++;
                    tempField = new Schema.Field.Item();
                    tempField.code = "Delta";
                    tempField.sql.orginal.ordinal = interID;
                    tempField.category = Field.Category.Field;
                    tempField.behaviour.allowWriteBack = true;
                    tempField.description.xntext = "{_Join.Table.Description}";
                    // The join matches on table name and on the column named in ApiSyncDeltaField,
                    // giving the metadata of the chosen delta column.
                    tempField.sql.join = "LEFT OUTER JOIN {_Join.Table.SQL.Name} {_Join.Alias} ON {_Join.Alias}.[SqlTableName] = {_Table.Alias}.[SqlTableName] AND {_Join.Alias}.[SqlColumnName] = {_Table.Alias}.[ApiSyncDeltaField]" + "\r\n";
                    // A row whose ApiSyncDeltaField is null matches no column row, and the left
                    // outer join still returns it with null joined columns.
                    tempField.linkID = tempTable.ID;
                    table4.field.Add(tempField);
                }

                interID++;
                // ApiSyncDeltaOffset is 100 characters here but 200 in the table metadata table,
                // and its ordinal follows the Delta join when that join exists.
                tempField = new Schema.Field.Item("ApiSyncDeltaOffset", "Sync Delta Offset", "nvarchar", Field.CalDataType.String, Field.SqlDataType.Text, 100, interID);
                table4.field.Add(tempField);





                interID++;
                tempField = new Schema.Field.Item("ApiSyncPreserveField", "Sync Disable Field", "nvarchar", Field.CalDataType.String, Field.SqlDataType.Text, 200, interID);
                tempField.comment = "<FilterAllowBlank><WritebackUseThisDescription>";
                tempField.sql.isNullable = true;
                // This needs the same conditions as the delta lookup. tempField22 and tempField222
                // are non-null only when both FindCode calls above succeeded.
                if ((tempTable != null && tempField22 != null) && (tempField222 != null))
                {
                    tempField.lookup.linkID = tempTable.ID;
                    tempField.lookup.link2ID = tempField22.ID;
                    tempField.lookup.category = Field.ItemLookupCategory.Lookup;
                    tempField.lookup.linkList = new Schema.Field.ItemLookupLinkList();
                    tempField.lookup.linkList.Add(new Schema.Field.ItemLookupLinkItem());
                    tempField.lookup.linkList.Add(new Schema.Field.ItemLookupLinkItem(tempField222.ID));
                }
                // As with the delta field, the preserve field is added even when its lookup could
                // not be set.
                table4.field.Add(tempField);


                // This is the same guard as for the Delta join, so either both joins are added or
                // neither is.
                if (tempTable != null)
                {
                    interID++;
                    tempField = new Schema.Field.Item();

                    tempField.code = "Preserve";
                    tempField.sql.orginal.ordinal = interID;
                    tempField.category = Field.Category.Field;
                    tempField.behaviour.allowWriteBack = true;
                    tempField.description.xntext = "{_Join.Table.Description}";
                    // This joins the column metadata of the column named in ApiSyncPreserveField,
                    // within the same table.
                    tempField.sql.join = "LEFT OUTER JOIN {_Join.Table.SQL.Name} {_Join.Alias} ON {_Join.Alias}.[SqlTableName] = {_Table.Alias}.[SqlTableName] AND {_Join.Alias}.[SqlColumnName] = {_Table.Alias}.[ApiSyncPreserveField]" + "\r\n";
                    tempField.linkID = tempTable.ID;
                    table4.field.Add(tempField);
                }
                // With the column table present, ApiSyncPreserveData gets ordinal 15 (Delta join
                // at 11, Preserve join at 14); without it both joins are skipped and it gets 13.
                interID++;
                tempField = new Schema.Field.Item("ApiSyncPreserveData", "Sync Disable Data", "nvarchar", Field.CalDataType.String, Field.SqlDataType.Text, 4000, interID);
                // ApiSyncPreserveData is 4000 characters here while the table metadata table
                // declares it with length 0.
                tempField.comment += "<WritebackSingleLine>";
                table4.field.Add(tempField);


                // The settings table is queued even when its writeback template was missing.
                _tableList.Add(table4);
            }



            // **********************************************
            // __sysSyncInstancesLookup
            // **********************************************
            strText = "__sysSyncInstancesLookup";
            Schema.Table.Item tempTable5 = null;
            // tempTable5 is read only inside this block, so the global Instance filter is set up
            // only when the lookup table is created here; an existing lookup table leaves the
            // global table untouched.
            if (!_productItem.table.FindCode(strText, out tempTable5))
            {
                short interID = 0;

                Schema.Table.Item table5 = new Schema.Table.Item(strText, "System - Sync Instances Lookup", Schema.Table.Category.Table, _productItem.table);
                // tempTable5 is set at once so the global filter field below can link its lookup
                // to this table.
                tempTable5 = table5;

                // The lookup is a derived SQL table: a <DEFAULT> row, then every active instance.
                // A blank description falls back to the code, e.g. code PRIME with no description
                // lists as PRIME/PRIME. "union" also removes duplicate rows.
                table5.sql.name = "(\r\nselect '<DEFAULT>' as Code "
                    + ", "
                    + "{='Instance-<DEFAULT>::Description'} as Description"
                    + "\r\nunion\r\nselect [Code]"
                    + ",case when isnull([Description] ,'')='' then [Code] else [Description] end"
                    + "\r\nfrom [{_Product.Schema}].[__sysSyncInstances]"
                    + "\r\nwhere [Active]<>0\r\n##IF( {=InstanceRestrict}<>\"\" )"
                    + "\r\nAND [Row_ID] IN ({=InstanceRestrict} ) /*User Instance Security*/\r\n##ENDIF"
                    + "\r\n)"
                    + "\r\n";
                // No schema prefix is added to sql.name here, because the derived SQL already
                // names [{_Product.Schema}].
                table5.sql.orginal.name = strText;
                // orginal.schema still records the schema even though sql.name carries none.
                if (schemaDefault.Length > 0)
                {
                    table5.sql.orginal.schema = schemaDefault;
                }

                interID++;
                // tempField3 is a separate variable because its lookup is set up after tempField
                // has been reused for Description.
                Schema.Field.Item tempField3 = new Schema.Field.Item(Field.Category.Field, "Code", "Code", "[Code]", Field.CalDataType.String, Field.SqlDataType.Text, interID);
                // The lookup code is 20 characters long while the instances table allows 50.
                tempField3.sql.length = 20;
                tempField3.sql.isNullable = false;
                tempField3.sql.orginal.name = "Code";
                tempField3.sql.orginal.dataType = "nvarchar";
                table5.field.Add(tempField3);

                interID++;
                tempField = new Schema.Field.Item(Field.Category.Field, "Description", "Description", "[Description]", Field.CalDataType.String, Field.SqlDataType.Text, interID);
                // The Description column allows 1000 characters, more than the 300 of the
                // instances table, so a code shown in place of a blank description also fits.
                tempField.sql.length = 1000;
                tempField.sql.isNullable = false;
                tempField.sql.orginal.name = "Description";
                tempField.sql.orginal.dataType = "nvarchar";
                table5.field.Add(tempField);

                // The lookup is set after both fields are added so it can reference the
                // Description field's ID. The join is keyed on Code and Description.
                tempField3.lookup.category = Field.ItemLookupCategory.Lookup;
                tempField3.lookup.linkList = new Schema.Field.ItemLookupLinkList();
                // The link list pairs Code with Description, with the field's own ID first, the
                // same order as SqlColumnName's lookup in the column table.
                tempField3.lookup.linkList.Add(new Schema.Field.ItemLookupLinkItem(tempField3.ID));
                tempField3.lookup.linkList.Add(new Schema.Field.ItemLookupLinkItem(tempField.ID));
                // The lookup table is queued before the global filter setup, so it stays queued
                // even if that setup throws.
                _tableList.Add(table5);




                // Any exception while setting up the global filter is swallowed, so table creation
                // still goes on. Part of the setup may already have been applied by then.
                try
                {
                    // The global table is rebuilt only when it has no fields or its first field is
                    // hidden. A visible first field is kept as it is.
                    if (_productItem.table.globalTable.field.items.Count == 0 || (_productItem.table.globalTable.field.items[0].visible == false))
                    {
                        // The global Instance field gets ordinal 0; interID is not used for it.
                        tempField = new Schema.Field.Item(Field.Category.Field, "Instance", "Instance", "[Instance]", Field.CalDataType.String, Field.SqlDataType.Text, 0);
                        // The field has an empty SQL name, so it is a filter value only, not a
                        // column.
                        tempField.sql.name = "";
                        // No filter restriction is set, and values are checked against a value
                        // list instead.
                        tempField.behaviour.filter.restrict = Field.FilterRestrictions.None;
                        tempField.behaviour.filter.validationMethod = Field.FilterValidationMethod.ValueList;
                        // Valid values come from the InstanceValidList startup variable. The
                        // default is <DEFAULT>, which the logon InstanceDefault script maps to an
                        // instance.
                        tempField.behaviour.filter.validationBuffer = "{=InstanceValidList}";
                        // The default <DEFAULT> matches the first entry of InstanceValidList and
                        // the first row of the lookup SQL above.
                        tempField.behaviour.filter.defaultValue1 = "<DEFAULT>";



                        tempField.lookup.category = Field.ItemLookupCategory.Lookup;
                        // Lookup values come from the lookup table created in this block, so
                        // tempTable5 is never null here.
                        tempField.lookup.linkID = tempTable5.ID;
                        // FindItemByCode("Code") finds the Code field added above, so ID is
                        // available.
                        tempField.lookup.link2ID = tempTable5.field.FindItemByCode("Code").ID;

                        // The Instance field becomes the product's active super field, which makes
                        // it the filter that InstanceWhere reads as {?Filter[1].Instance}.
                        _productItem.superField.item = tempField;
                        // The super field is switched on once its item is assigned.
                        _productItem.superField.active = true;

                        // The global table is made visible before its field list is replaced.
                        _productItem.table.globalTable.visible = true;
                        // Any existing global fields and their hierarchy nodes are replaced by
                        // this single field, and the hierarchy is then re-synced with the product.
                        _productItem.table.globalTable.field.items.Clear();
                        _productItem.table.globalTable.field.items.Add(tempField);
                        _productItem.table.globalTable.field.hierarchy.nodes.Clear();
                        // The node wraps the same tempField and names the global table as its
                        // owner, so the field list and the hierarchy both hold the single Instance
                        // field.
                        _productItem.table.globalTable.field.hierarchy.nodes.Add(new Node(tempField, _productItem.table.globalTable));
                        _productItem.table.globalTable.field.hierarchy.Sync(_productItem);
                    }
                }
                catch
                {
                }
            }
















            // **********************************************
            // __sysSyncLoadBatch
            // **********************************************
            strText = "__sysSyncLoadBatch";
            Schema.Table.Item tempTable6 = null;
            // tempTable6 links the BatchID joins of the JSON and log tables to this batch table,
            // whether found or created.
            if (!_productItem.table.FindCode(strText, out tempTable6))
            {
                short interID = 0;

                Schema.Table.Item table6 = new Schema.Table.Item(strText, "System - Sync Batch", Schema.Table.Category.Table, _productItem.table);
                tempTable6 = table6;

                table6.comment += "<SQL.Sync.Schema><SQL.Sync.ExtProp>";

                table6.sql.name = "[" + strText + "]";
                table6.sql.orginal.name = strText;
                if (schemaDefault.Length > 0)
                {
                    table6.sql.name = "[" + schemaDefault + "]." + table6.sql.name;
                    table6.sql.orginal.schema = schemaDefault;
                }

                interID++;
                // Row_ID is the identity key, as in the instances table; BatchID below is the GUID
                // the other tables join on.
                tempField = new Schema.Field.Item(Field.Category.Field, "Row_ID", "ID", "[Row_ID]", Field.CalDataType.Integer, Field.SqlDataType.Integer, interID);
                tempField.sql.isIdentity = true;
                tempField.sql.isUnique = true;
                tempField.sql.orginal.name = "Row_ID";
                tempField.sql.orginal.dataType = "int";
                table6.field.Add(tempField);

                interID++;
                tempField = new Schema.Field.Item(Field.Category.Field, "BatchID", "Batch ID", "[BatchID]", Field.CalDataType.GUID, Field.SqlDataType.GUID, interID);
                // BatchID is unique per batch row. The JSON and log tables join back to it.
                tempField.sql.isUnique = true;
                tempField.sql.orginal.name = "BatchID";
                tempField.sql.orginal.dataType = "uniqueidentifier";
                table6.field.Add(tempField);

                interID++;
                // InstanceID is an int so it can join to the instances table's Row_ID.
                tempField = new Schema.Field.Item(Field.Category.Field, "InstanceID", "Instance ID", "[InstanceID]", Field.CalDataType.Integer, Field.SqlDataType.Integer, interID);
                tempField.sql.orginal.name = "InstanceID";
                tempField.sql.orginal.dataType = "int";
                table6.field.Add(tempField);

                interID++;
                tempField = new Schema.Field.Item();
                tempField.sql.orginal.ordinal = interID;
                tempField.category = Field.Category.Field;
                // The instance join is read-only here, while the table metadata and settings
                // tables make theirs writable.
                tempField.behaviour.allowWriteBack = false;
                tempField.description.xntext = "{_Join.Table.Description}";
                tempField.sql.join = "LEFT OUTER JOIN {_Join.Table.SQL.Name} {_Join.Alias} ON {_Join.Alias}.[Row_ID] = {_Table.Alias}.[InstanceID]" + "\r\n";
                if (tempTable3 != null)
                {
                    tempField.linkID = tempTable3.ID;
                }
                table6.field.Add(tempField);

                interID++;
                // StartDateTime, ActiveDateTime and EndDateTime are nullable datetimes, so a batch
                // row can be saved before its times are known.
                tempField = new Schema.Field.Item(Field.Category.Field, "StartDateTime", "Start Time", "[StartDateTime]", Field.CalDataType.DateTime, Field.SqlDataType.DateTime, interID);
                tempField.sql.isNullable = true;
                tempField.sql.orginal.name = "StartDateTime";
                tempField.sql.orginal.dataType = "datetime";
                table6.field.Add(tempField);

                interID++;
                tempField = new Schema.Field.Item(Field.Category.Field, "ActiveDateTime", "Last Active", "[ActiveDateTime]", Field.CalDataType.DateTime, Field.SqlDataType.DateTime, interID);
                tempField.sql.isNullable = true;
                tempField.sql.orginal.name = "ActiveDateTime";
                tempField.sql.orginal.dataType = "datetime";
                table6.field.Add(tempField);

                interID++;
                tempField = new Schema.Field.Item(Field.Category.Field, "EndDateTime", "End Time", "[EndDateTime]", Field.CalDataType.DateTime, Field.SqlDataType.DateTime, interID);
                tempField.sql.isNullable = true;
                tempField.sql.orginal.name = "EndDateTime";
                tempField.sql.orginal.dataType = "datetime";
                table6.field.Add(tempField);

                interID++;
                // TimeTakenSec is an int, so this table keeps whole seconds, while the log table's
                // StatsSeconds is a float.
                tempField = new Schema.Field.Item(Field.Category.Field, "TimeTakenSec", "Time Taken Sec", "[TimeTakenSec]", Field.CalDataType.Integer, Field.SqlDataType.Integer, interID);
                tempField.sql.isNullable = true;
                tempField.sql.orginal.name = "TimeTakenSec";
                tempField.sql.orginal.dataType = "int";
                table6.field.Add(tempField);

                interID++;
                tempField = new Schema.Field.Item(Field.Category.Field, "Status", "Status", "[Status]", Field.CalDataType.String, Field.SqlDataType.Text, interID);
                // Status is 20 characters here, in the JSON table and in the log table, against
                // 300 in the instances table.
                tempField.sql.length = 20;
                tempField.sql.isNullable = true;
                tempField.sql.orginal.name = "Status";
                tempField.sql.orginal.dataType = "nvarchar";
                table6.field.Add(tempField);

                interID++;
                tempField = new Schema.Field.Item(Field.Category.Field, "ItemCount", "Item Count", "[ItemCount]", Field.CalDataType.Integer, Field.SqlDataType.Integer, interID);
                tempField.sql.isNullable = true;
                tempField.sql.orginal.name = "ItemCount";
                tempField.sql.orginal.dataType = "int";
                table6.field.Add(tempField);

                interID++;
                tempField = new Schema.Field.Item(Field.Category.Field, "ErrorCount", "Error Count", "[ErrorCount]", Field.CalDataType.Integer, Field.SqlDataType.Integer, interID);
                tempField.sql.isNullable = true;
                tempField.sql.orginal.name = "ErrorCount";
                tempField.sql.orginal.dataType = "int";
                table6.field.Add(tempField);

                interID++;
                // Abort uses the short constructor with the type name tinyint, like the instance
                // flags.
                tempField = new Schema.Field.Item("Abort", "Abort", "tinyint", Field.CalDataType.String, Field.SqlDataType.Integer, 0, interID);
                tempField.sql.isNullable = true;
                // Abort defaults to Y when filtered through writeback prompts.
                tempField.behaviour.filter.defaultValue1 = "Y";
                tempField.behaviour.filter.validationMethod = Field.FilterValidationMethod.BooleanYesNo;
                // Abort is offered as a filter prompt with a dropdown, matching its yes/no
                // validation.
                tempField.comment += "<WritebackFilterPrompt><WritebackFilterDropdown>";
                table6.field.Add(tempField);

                interID++;
                tempField = new Schema.Field.Item(Field.Category.Field, "Other", "Other", "[Other]", Field.CalDataType.String, Field.SqlDataType.Text, interID);
                tempField.visible = false;
                tempField.sql.isNullable = true;
                tempField.sql.length = 0;
                tempField.sql.orginal.name = "Other";
                tempField.sql.orginal.dataType = "nvarchar";
                table6.field.Add(tempField);

                interID++;
                tempField = new Schema.Field.Item(Field.Category.Field, "Meta", "Meta", "[Meta]", Field.CalDataType.String, Field.SqlDataType.Text, interID);
                tempField.visible = false;
                tempField.sql.isNullable = true;
                tempField.sql.length = 0;
                tempField.sql.orginal.name = "Meta";
                tempField.sql.orginal.dataType = "nvarchar";
                table6.field.Add(tempField);


                _tableList.Add(table6);
            }


            // **********************************************
            // __sysSyncLoadJson
            // **********************************************
            strText = "__sysSyncLoadJson";
            // This FindCode overload only tests for presence, because no later section needs the
            // JSON table.
            if (!_productItem.table.FindCode(strText))
            {
                short interID = 0;
                Schema.Table.Item table7 = new Schema.Table.Item(strText, "System - Sync Load JSON", Schema.Table.Category.Table, _productItem.table);

                table7.comment += "<SQL.Sync.Schema><SQL.Sync.ExtProp>";

                table7.sql.name = "[" + strText + "]";
                table7.sql.orginal.name = strText;
                if (schemaDefault.Length > 0)
                {
                    table7.sql.name = "[" + schemaDefault + "]." + table7.sql.name;
                    table7.sql.orginal.schema = schemaDefault;
                }

                interID++;
                tempField = new Schema.Field.Item(Field.Category.Field, "Row_ID", "ID", "[Row_ID]", Field.CalDataType.Integer, Field.SqlDataType.Integer, interID);
                tempField.sql.isIdentity = true;
                tempField.sql.isUnique = true;
                tempField.sql.orginal.name = "Row_ID";
                tempField.sql.orginal.dataType = "int";
                table7.field.Add(tempField);

                interID++;
                tempField = new Schema.Field.Item(Field.Category.Field, "BatchID", "Batch ID", "[BatchID]", Field.CalDataType.GUID, Field.SqlDataType.GUID, interID);
                tempField.sql.orginal.name = "BatchID";
                tempField.sql.orginal.dataType = "uniqueidentifier";
                // The tag adds a non-unique index over BatchID, Category and TableSqlName, the
                // columns the staged rows are looked up by.
                tempField.comment = tempField.comment + "<SQL.Index.NotUnique[[BatchID],[Category],[TableSqlName]]>";
                table7.field.Add(tempField);

                interID++;
                tempField = new Schema.Field.Item();
                tempField.sql.orginal.ordinal = interID;
                tempField.category = Field.Category.Field;
                tempField.behaviour.allowWriteBack = false;
                tempField.description.xntext = "{_Join.Table.Description}";
                // This joins the batch table on BatchID; the left outer join keeps staged rows
                // whose batch row is missing.
                tempField.sql.join = "LEFT OUTER JOIN {_Join.Table.SQL.Name} {_Join.Alias} ON {_Join.Alias}.[BatchID] = {_Table.Alias}.[BatchID]" + "\r\n";
                // The batch join is linked only when the batch table is known, either existing or
                // just created.
                if (tempTable6 != null)
                {
                    tempField.linkID = tempTable6.ID;
                }
                table7.field.Add(tempField);

                interID++;
                tempField = new Schema.Field.Item(Field.Category.Field, "DateTime", "Date Time", "[DateTime]", Field.CalDataType.DateTime, Field.SqlDataType.DateTime, interID);
                tempField.sql.orginal.name = "DateTime";
                tempField.sql.orginal.dataType = "datetime";
                table7.field.Add(tempField);

                interID++;
                // TableSqlName is 130 characters here and in the log table, while the metadata
                // tables declare SqlTableName with 150.
                tempField = new Schema.Field.Item(Field.Category.Field, "TableSqlName", "Table SQL Name", "[TableSqlName]", Field.CalDataType.String, Field.SqlDataType.Text, interID);
                tempField.sql.length = 130;
                tempField.sql.orginal.name = "TableSqlName";
                tempField.sql.orginal.dataType = "nvarchar";
                table7.field.Add(tempField);

                interID++;
                tempField = new Schema.Field.Item();
                tempField.sql.orginal.ordinal = interID;
                tempField.category = Field.Category.Field;
                tempField.behaviour.allowWriteBack = false;
                tempField.description.xntext = "{_Join.Table.Description}";
                // The join matches on table name alone; the schema is not compared.
                tempField.sql.join = "LEFT OUTER JOIN {_Join.Table.SQL.Name} {_Join.Alias} ON {_Join.Alias}.[SqlTableName] = {_Table.Alias}.[TableSqlName]" + "\r\n";
                // This links to the table metadata on its SqlTableName.
                if (tempTable2 != null)
                {
                    tempField.linkID = tempTable2.ID;
                }
                table7.field.Add(tempField);

                interID++;
                tempField = new Schema.Field.Item(Field.Category.Field, "URL", "URL", "[URL]", Field.CalDataType.String, Field.SqlDataType.Text, interID);
                tempField.sql.length = 4000;
                tempField.sql.isNullable = true;
                tempField.sql.orginal.name = "URL";
                tempField.sql.orginal.dataType = "nvarchar";
                table7.field.Add(tempField);

                interID++;
                tempField = new Schema.Field.Item(Field.Category.Field, "Category", "Category", "[Category]", Field.CalDataType.String, Field.SqlDataType.Text, interID);
                // Category is 20 characters here but 50 in the log table.
                tempField.sql.length = 20;
                tempField.sql.isNullable = true;
                tempField.sql.orginal.name = "Category";
                tempField.sql.orginal.dataType = "nvarchar";
                table7.field.Add(tempField);

                interID++;
                tempField = new Schema.Field.Item(Field.Category.Field, "SyncMode", "Sync Mode", "[SyncMode]", Field.CalDataType.String, Field.SqlDataType.Text, interID);
                tempField.sql.length = 30;
                tempField.sql.isNullable = true;
                tempField.sql.orginal.name = "SyncMode";
                tempField.sql.orginal.dataType = "nvarchar";
                table7.field.Add(tempField);

                interID++;
                tempField = new Schema.Field.Item(Field.Category.Field, "Status", "Status", "[Status]", Field.CalDataType.String, Field.SqlDataType.Text, interID);
                tempField.sql.length = 20;
                tempField.sql.isNullable = true;
                tempField.sql.orginal.name = "Status";
                tempField.sql.orginal.dataType = "nvarchar";
                table7.field.Add(tempField);

                interID++;
                tempField = new Schema.Field.Item(Field.Category.Field, "Response", "Response", "[Response]", Field.CalDataType.String, Field.SqlDataType.Text, interID);
                tempField.sql.length = 0;
                tempField.sql.isNullable = true;
                tempField.sql.orginal.name = "Response";
                tempField.sql.orginal.dataType = "nvarchar";
                table7.field.Add(tempField);

                interID++;
                tempField = new Schema.Field.Item(Field.Category.Field, "Process", "Process", "[Process]", Field.CalDataType.String, Field.SqlDataType.Text, interID);
                tempField.sql.length = 30;
                tempField.sql.isNullable = true;
                tempField.sql.orginal.name = "Process";
                tempField.sql.orginal.dataType = "nvarchar";
                table7.field.Add(tempField);

                interID++;
                tempField = new Schema.Field.Item(Field.Category.Field, "SyncFilters", "Sync Filters", "[SyncFilters]", Field.CalDataType.String, Field.SqlDataType.Text, interID);
                tempField.sql.length = 0;
                tempField.sql.isNullable = true;
                tempField.sql.orginal.name = "SyncFilters";
                tempField.sql.orginal.dataType = "nvarchar";
                table7.field.Add(tempField);

                interID++;
                // The field code is SyncSql while the SQL name is [SyncSQL]; orginal.name keeps
                // the code's spelling.
                tempField = new Schema.Field.Item(Field.Category.Field, "SyncSql", "Sync SQL", "[SyncSQL]", Field.CalDataType.String, Field.SqlDataType.Text, interID);
                tempField.sql.length = 0;
                tempField.sql.isNullable = true;
                tempField.sql.orginal.name = "SyncSql";
                tempField.sql.orginal.dataType = "nvarchar";
                table7.field.Add(tempField);

                interID++;
                tempField = new Schema.Field.Item(Field.Category.Field, "SyncMeta", "Sync Meta", "[SyncMeta]", Field.CalDataType.String, Field.SqlDataType.Text, interID);
                tempField.sql.length = 0;
                tempField.sql.isNullable = true;
                tempField.sql.orginal.name = "SyncMeta";
                tempField.sql.orginal.dataType = "nvarchar";
                table7.field.Add(tempField);


                // The row hash is a uniqueidentifier column like the row ID columns below.
                string strTextRowHashName = "sysRowHash";
                string strTextRowHashDescription = "System Row Hash";
                interID++;
                // sysRowHash gets ordinal 16, after Row_ID, BatchID, the two joins and the eleven
                // other columns before it.
                tempField = new Schema.Field.Item(Field.Category.Field, strTextRowHashName, strTextRowHashDescription, "[" + strTextRowHashName + "]", Field.CalDataType.GUID, Field.SqlDataType.GUID, interID);
                tempField.sql.isNullable = true;
                tempField.sql.orginal.name = strTextRowHashName;
                tempField.sql.orginal.dataType = "uniqueidentifier";
                table7.field.Add(tempField);

                // The loop runs from 0 to 5 inclusive, adding six columns, sysRowID_0 to
                // sysRowID_5, with ordinals following the row hash.
                for (var i = 0; i <= 5; i++)
                {
                    var tempRowIDname = "sysRowID_" + i.ToString();
                    var tempRowIDdescription = "System Row ID " + i.ToString();
                    interID++;
                    // Ordinals carry on from interID, so with sysRowHash at 16 the loop assigns 17
                    // to 22 to sysRowID_0 through sysRowID_5.
                    tempField = new Schema.Field.Item(Field.Category.Field, tempRowIDname, tempRowIDdescription, "[" + tempRowIDname + "]", Field.CalDataType.GUID, Field.SqlDataType.GUID, interID);
                    tempField.sql.isNullable = true;
                    tempField.sql.orginal.name = tempRowIDname;
                    tempField.sql.orginal.dataType = "uniqueidentifier";
                    table7.field.Add(tempField);
                }



                // Data Key then gets ordinal 23 and Data 24.
                interID++;
                // The field code "Data Key" contains a space, while its SQL name is [DataKey].
                tempField = new Schema.Field.Item(Field.Category.Field, "Data Key", "Data Key", "[DataKey]", Field.CalDataType.String, Field.SqlDataType.Text, interID);
                tempField.sql.length = 0;
                tempField.sql.isNullable = true;
                tempField.sql.orginal.name = "DataKey";
                tempField.sql.orginal.dataType = "nvarchar";
                table7.field.Add(tempField);

                interID++;
                tempField = new Schema.Field.Item(Field.Category.Field, "Data", "Data", "[Data]", Field.CalDataType.String, Field.SqlDataType.Text, interID);
                // Data uses length 0, like Response, SyncFilters, SyncSql, SyncMeta and Data Key.
                tempField.sql.length = 0;
                tempField.sql.isNullable = true;
                tempField.sql.orginal.name = "Data";
                tempField.sql.orginal.dataType = "nvarchar";
                table7.field.Add(tempField);



                // The JSON table is queued only when it did not already exist.
                _tableList.Add(table7);
            }



            // **********************************************
            // __sysSyncLoadLog
            // **********************************************
            strText = "__sysSyncLoadLog";
            if (!_productItem.table.FindCode(strText))
            {
                short interID = 0;

                Schema.Table.Item table8 = new Schema.Table.Item(strText, "System - Sync Load Log", Schema.Table.Category.Table, _productItem.table);

                table8.comment += "<SQL.Sync.Schema><SQL.Sync.ExtProp>";

                table8.sql.name = "[" + strText + "]";
                table8.sql.orginal.name = strText;
                if (schemaDefault.Length > 0)
                {
                    table8.sql.name = "[" + schemaDefault + "]." + table8.sql.name;
                    table8.sql.orginal.schema = schemaDefault;
                }

                interID++;
                tempField = new Schema.Field.Item(Field.Category.Field, "Row_ID", "ID", "[Row_ID]", Field.CalDataType.Integer, Field.SqlDataType.Integer, interID);
                tempField.sql.isIdentity = true;
                tempField.sql.isUnique = true;
                tempField.sql.orginal.name = "Row_ID";
                tempField.sql.orginal.dataType = "int";
                table8.field.Add(tempField);

                interID++;
                tempField = new Schema.Field.Item(Field.Category.Field, "BatchID", "Batch ID", "[BatchID]", Field.CalDataType.GUID, Field.SqlDataType.GUID, interID);
                // BatchID, TableSqlName and Category are each flagged unique.
                tempField.sql.isUnique = true;
                tempField.sql.orginal.name = "BatchID";
                tempField.sql.orginal.dataType = "uniqueidentifier";
                table8.field.Add(tempField);

                interID++;
                tempField = new Schema.Field.Item();
                tempField.sql.orginal.ordinal = interID;
                tempField.category = Field.Category.Field;
                tempField.behaviour.allowWriteBack = false;
                tempField.description.xntext = "{_Join.Table.Description}";
                // This joins the batch table on BatchID, as in the JSON table, linked only when
                // tempTable6 is set.
                tempField.sql.join = "LEFT OUTER JOIN {_Join.Table.SQL.Name} {_Join.Alias} ON {_Join.Alias}.[BatchID] = {_Table.Alias}.[BatchID]" + "\r\n";
                if (tempTable6 != null)
                {
                    tempField.linkID = tempTable6.ID;
                }
                table8.field.Add(tempField);

                interID++;
                tempField = new Schema.Field.Item(Field.Category.Field, "TableSqlName", "Table SQL Name", "[TableSqlName]", Field.CalDataType.String, Field.SqlDataType.Text, interID);
                tempField.sql.isUnique = true;
                tempField.sql.length = 130;
                tempField.sql.orginal.name = "TableSqlName";
                tempField.sql.orginal.dataType = "nvarchar";
                table8.field.Add(tempField);

                interID++;
                tempField = new Schema.Field.Item();
                tempField.sql.orginal.ordinal = interID;
                tempField.category = Field.Category.Field;
                tempField.behaviour.allowWriteBack = false;
                tempField.description.xntext = "{_Join.Table.Description}";
                // This is the same metadata join as in the JSON table, linked through tempTable2.
                tempField.sql.join = "LEFT OUTER JOIN {_Join.Table.SQL.Name} {_Join.Alias} ON {_Join.Alias}.[SqlTableName] = {_Table.Alias}.[TableSqlName]" + "\r\n";
                if (tempTable2 != null)
                {
                    tempField.linkID = tempTable2.ID;
                }
                table8.field.Add(tempField);

                interID++;
                tempField = new Schema.Field.Item(Field.Category.Field, "Category", "Category", "[Category]", Field.CalDataType.String, Field.SqlDataType.Text, interID);
                tempField.sql.isUnique = true;
                tempField.sql.length = 50;
                tempField.sql.orginal.name = "Category";
                tempField.sql.orginal.dataType = "nvarchar";
                table8.field.Add(tempField);

                interID++;
                // LoadTimeStart and LoadTimeEnd are nullable datetimes, so a log row can be saved
                // before loading ends.
                tempField = new Schema.Field.Item(Field.Category.Field, "LoadTimeStart", "Load Time Start", "[LoadTimeStart]", Field.CalDataType.DateTime, Field.SqlDataType.DateTime, interID);
                tempField.sql.isNullable = true;
                tempField.sql.orginal.name = "LoadTimeStart";
                tempField.sql.orginal.dataType = "datetime";
                table8.field.Add(tempField);

                interID++;
                tempField = new Schema.Field.Item(Field.Category.Field, "LoadTimeEnd", "Load Time End", "[LoadTimeEnd]", Field.CalDataType.DateTime, Field.SqlDataType.DateTime, interID);
                tempField.sql.isNullable = true;
                tempField.sql.orginal.name = "LoadTimeEnd";
                tempField.sql.orginal.dataType = "datetime";
                table8.field.Add(tempField);

                interID++;
                tempField = new Schema.Field.Item(Field.Category.Field, "URL", "URL", "[URL]", Field.CalDataType.String, Field.SqlDataType.Text, interID);
                tempField.sql.length = 4000;
                tempField.sql.isNullable = true;
                tempField.sql.orginal.name = "URL";
                tempField.sql.orginal.dataType = "nvarchar";
                table8.field.Add(tempField);

                interID++;
                tempField = new Schema.Field.Item(Field.Category.Field, "SyncMode", "Sync Mode", "[SyncMode]", Field.CalDataType.String, Field.SqlDataType.Text, interID);
                tempField.sql.length = 30;
                tempField.sql.isNullable = true;
                tempField.sql.orginal.name = "SyncMode";
                tempField.sql.orginal.dataType = "nvarchar";
                table8.field.Add(tempField);

                interID++;
                tempField = new Schema.Field.Item(Field.Category.Field, "SyncDeltaField", "Sync Delta Field", "[SyncDeltaField]", Field.CalDataType.String, Field.SqlDataType.Text, interID);
                // SyncDeltaField is 150 characters, the same length as SqlColumnName in the column
                // table.
                tempField.sql.length = 150;
                tempField.sql.isNullable = true;
                tempField.sql.orginal.name = "SyncDeltaField";
                tempField.sql.orginal.dataType = "nvarchar";
                table8.field.Add(tempField);

                interID++;
                tempField = new Schema.Field.Item(Field.Category.Field, "SyncDeltaOffset", "Sync Delta Offset", "[SyncDeltaOffset]", Field.CalDataType.String, Field.SqlDataType.Text, interID);
                tempField.sql.length = 100;
                tempField.sql.isNullable = true;
                tempField.sql.orginal.name = "SyncDeltaOffset";
                tempField.sql.orginal.dataType = "nvarchar";
                // The ordinal is set again to the same value the constructor received.
                tempField.sql.orginal.ordinal = interID;
                table8.field.Add(tempField);

                interID++;
                tempField = new Schema.Field.Item(Field.Category.Field, "SyncScopeSql", "Sync Scope SQL", "[SyncScopeSql]", Field.CalDataType.String, Field.SqlDataType.Text, interID);
                tempField.sql.length = 0;
                tempField.sql.isNullable = true;
                tempField.sql.orginal.name = "SyncScopeSql";
                tempField.sql.orginal.dataType = "nvarchar";
                tempField.sql.orginal.ordinal = interID;
                table8.field.Add(tempField);

                interID++;
                tempField = new Schema.Field.Item(Field.Category.Field, "Status", "Status", "[Status]", Field.CalDataType.String, Field.SqlDataType.Text, interID);
                tempField.sql.length = 20;
                tempField.sql.isNullable = true;
                tempField.sql.orginal.name = "Status";
                tempField.sql.orginal.dataType = "nvarchar";
                table8.field.Add(tempField);

                interID++;
                tempField = new Schema.Field.Item(Field.Category.Field, "Response", "Response", "[Response]", Field.CalDataType.String, Field.SqlDataType.Text, interID);
                tempField.sql.length = 0;
                tempField.sql.isNullable = true;
                tempField.sql.orginal.name = "Response";
                tempField.sql.orginal.dataType = "nvarchar";
                table8.field.Add(tempField);

                interID++;
                // StatsStaged and StatsTarget are nullable ints; StatsFinal below combines
                // StatsTarget with StatsInserted and StatsDeleted.
                tempField = new Schema.Field.Item(Field.Category.Field, "StatsStaged", "Stats Staged", "[StatsStaged]", Field.CalDataType.Integer, Field.SqlDataType.Integer, interID);
                tempField.sql.isNullable = true;
                tempField.sql.orginal.name = "StatsStaged";
                tempField.sql.orginal.dataType = "int";
                table8.field.Add(tempField);

                interID++;
                tempField = new Schema.Field.Item(Field.Category.Field, "StatsTarget", "Stats Target", "[StatsTarget]", Field.CalDataType.Integer, Field.SqlDataType.Integer, interID);
                tempField.sql.isNullable = true;
                tempField.sql.orginal.name = "StatsTarget";
                tempField.sql.orginal.dataType = "int";
                table8.field.Add(tempField);

                interID++;
                // StatsFinal is computed as target + inserted - deleted with nulls read as 0, e.g.
                // 100 + 5 - 2 = 103. Its empty orginal.name means it has no stored column.
                tempField = new Schema.Field.Item(Field.Category.Field, "StatsFinal", "Stats Final", "(isnull({_Table.Alias}.[StatsTarget],0) + isnull({_Table.Alias}.[StatsInserted],0) - isnull({_Table.Alias}.[StatsDeleted],0))", Field.CalDataType.Integer, Field.SqlDataType.Integer, interID);
                tempField.sql.isNullable = true;
                tempField.sql.orginal.name = "";
                // Although computed, StatsFinal still gets an int data type and its own ordinal
                // between StatsTarget and StatsUpdated.
                tempField.sql.orginal.dataType = "int";
                table8.field.Add(tempField);

                interID++;
                tempField = new Schema.Field.Item(Field.Category.Field, "StatsUpdated", "Stats Updated", "[StatsUpdated]", Field.CalDataType.Integer, Field.SqlDataType.Integer, interID);
                tempField.sql.isNullable = true;
                tempField.sql.orginal.name = "StatsUpdated";
                tempField.sql.orginal.dataType = "int";
                table8.field.Add(tempField);

                interID++;
                tempField = new Schema.Field.Item(Field.Category.Field, "StatsInserted", "Stats Inserted", "[StatsInserted]", Field.CalDataType.Integer, Field.SqlDataType.Integer, interID);
                tempField.sql.isNullable = true;
                tempField.sql.orginal.name = "StatsInserted";
                tempField.sql.orginal.dataType = "int";
                table8.field.Add(tempField);

                interID++;
                tempField = new Schema.Field.Item(Field.Category.Field, "StatsDeleted", "Stats Deleted", "[StatsDeleted]", Field.CalDataType.Integer, Field.SqlDataType.Integer, interID);
                tempField.sql.isNullable = true;
                tempField.sql.orginal.name = "StatsDeleted";
                tempField.sql.orginal.dataType = "int";
                table8.field.Add(tempField);

                interID++;
                // Seconds are stored as float, so fractional durations are kept.
                tempField = new Schema.Field.Item(Field.Category.Field, "StatsSeconds", "Stats Seconds", "[StatsSeconds]", Field.CalDataType.Decimal, Field.SqlDataType.Decimal, interID);
                tempField.sql.isNullable = true;
                tempField.sql.orginal.name = "StatsSeconds";
                tempField.sql.orginal.dataType = "float";
                table8.field.Add(tempField);

                // The log table is queued only when it did not already exist.
                _tableList.Add(table8);
            }
            // **********************************************
            // __sysSyncProperties
            // **********************************************
            strText = "__sysSyncProperties";
            // This is a presence-only check, because no later section links to the properties
            // table.
            if (!_productItem.table.FindCode(strText))
            {

                // Unlike the metadata tables, the properties table needs a single template.
                string fileScriptSyncProperties = assetFolder + "__sysSyncProperties.sql";

                if (System.IO.File.Exists(fileScriptSyncProperties) == false)
                {
                    // When the template is missing, the properties table is skipped entirely, as
                    // with the metadata tables.
                    MessageBox.Show("Missing file " + fileScriptSyncProperties, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                else
                {
                    short interID = 0;
                    Schema.Table.Item table9 = new Schema.Table.Item(strText, "System - Sync Properties", Schema.Table.Category.Table, _productItem.table);
                    // The properties table is built from its own template with {TableName} and
                    // {Schema} filled in.
                    table9.sql.orginal.name = System.IO.File.ReadAllText(fileScriptSyncProperties);
                    // With the default schema, {TableName} becomes __sysSyncProperties and
                    // {Schema} becomes dbo.
                    table9.sql.orginal.name = table9.sql.orginal.name.Replace("{TableName}", strText).Replace("{Schema}", schemaDefault);

                    table9.behaviour.allowWriteBack = true;
                    table9.behaviour.suppressCondition = "{?Filter.Mode}<>\"Writeback\"";
                    // The second assignment replaces the first, so the suppress condition in force
                    // is {_User.IsAdmin}==0.
                    table9.behaviour.suppressCondition = "{_User.IsAdmin}==0";

                    table9.comment += "<SQL.Sync.Schema><SQL.Sync.ExtProp>";
                    // sql.name names the table directly, so the prefix makes it
                    // [dbo].[__sysSyncProperties].
                    table9.sql.name = "[__sysSyncProperties]";
                    if (schemaDefault.Length > 0)
                    {
                        table9.sql.name = "[" + schemaDefault + "]." + table9.sql.name;
                        table9.sql.orginal.schema = schemaDefault;
                    }



                    interID++;
                    tempField = new Schema.Field.Item("Code", "Code", "nvarchar", Field.CalDataType.String, Field.SqlDataType.Text, 100, interID);
                    // The user is prompted to select a code. Codes must be unique and non-empty,
                    // with only <CODE_MINUS_UNDER> characters in writeback.
                    tempField.behaviour.filter.mandatory = Field.FilterMandatory.Always;
                    // Code defaults to <ALL> in every mode, and the filter is always mandatory.
                    tempField.behaviour.filter.defaultValue1 = "<ALL>";
                    tempField.sql.isUnique = true;
                    tempField.comment += "<WritebackValueRequired><WritebackAllowChars:<CODE_MINUS_UNDER>/>";
                    table9.field.Add(tempField);

                    interID++;
                    // Description allows 1000 characters, entered on a single line in writeback.
                    tempField = new Schema.Field.Item("Description", "Description", "nvarchar", Field.CalDataType.String, Field.SqlDataType.Text, 1000, interID);
                    tempField.comment += "<WritebackSingleLine>";

                    table9.field.Add(tempField);


                    interID++;
                    tempField = new Schema.Field.Item("DataTypeIs", "Data Type", "nvarchar", Field.CalDataType.String, Field.SqlDataType.Text, 50, interID);
                    // A new writeback row defaults to Text, which the value list stores as string.
                    tempField.behaviour.filter.defaultValue1 = "##IF({?Filter.Mode}=\"Writeback\")Text##ENDIF";
                    tempField.behaviour.filter.validationMethod = Field.FilterValidationMethod.ValueList;
                    // Each list entry maps a display code to a stored value, e.g. Integer is
                    // stored as 'int' and Text as 'string'. DataTypeIs is read-only in writeback.
                    tempField.behaviour.filter.validationBuffer = "<item>\r\n  <code>Text</code>\r\n  <description>Text</description>\r\n  <where>{_Table.Alias}.[DataTypeIs]='string'</where>\r\n  <value>string</value>\r\n</item>\r\n<item>\r\n  <code>Integer</code>\r\n  <description>Integer</description>\r\n  <where>{_Table.Alias}.[DataTypeIs]='int'</where>\r\n  <value>int</value>\r\n</item>\r\n<item>\r\n  <code>Decimal</code>\r\n  <description>Decimal</description>\r\n  <where>{_Table.Alias}.[DataTypeIs]='decimal'</where>\r\n  <value>decimal</value>\r\n</item>\r\n<item>\r\n  <code>DateTime</code>\r\n  <description>Date Time</description>\r\n  <where>{_Table.Alias}.[DataTypeIs]='DateTime'</where>\r\n  <value>DateTime</value>\r\n</item>\r\n<item>\r\n  <code>GUID</code>\r\n  <description>Guid</description>\r\n  <where>{_Table.Alias}.[DataTypeIs]='Guid'</where>\r\n  <value>Guid</value>\r\n</item>\r\n<item>\r\n  <code>Encrypt</code>\r\n  <description>Encrypt</description>\r\n  <where>{_Table.Alias}.[DataTypeIs]='Encrypt'</where>\r\n  <value>Encrypt</value>\r\n</item>\r\n";

                    // The 70 width fits the short type codes in the value list.
                    tempField.comment += "<WritebackColWidth:70/><WritebackReadOnly>";
                    table9.field.Add(tempField);

                    interID++;
                    // Value is not stored. Its SQL picks the typed column that matches DataTypeIs,
                    // and writeback on it is off.
                    tempField = new Schema.Field.Item("Value", "Value", "nvarchar", Field.CalDataType.String, Field.SqlDataType.Text, -1, interID);
                    // Writeback is off for Value itself; the three hidden columns below compute
                    // their defaults from {/Value} and {/DataTypeIs}.
                    tempField.behaviour.allowWriteBack = false;
                    // Each stored type reads its own column: int rounds ValueNumeric, so 12.6
                    // shows as 13; DateTime uses convert style 20, yyyy-mm-dd hh:mi:ss; Encrypt
                    // shows a masked string in writeback and the stored text otherwise. The case
                    // also handles double, which the value list does not offer, and any other type
                    // yields null.
                    tempField.sql.name = "case {_Table.Alias}.[DataTypeIs] \r\nwhen 'string' then {_Table.Alias}.[ValueString]" +
                                         "\r\nwhen 'Encrypt' then ##IF( {?Filter.Mode}='Writeback')'******************' ##ELSE {_Table.Alias}.[ValueString] ##ENDIF" +
                                         "\r\nwhen 'DateTime' then convert(varchar,{_Table.Alias}.[ValueDateTime],20)" +
                                         "\r\nwhen 'Guid' then {_Table.Alias}.[ValueString]" +
                                         "\r\nwhen 'int' then convert(varchar,convert(int,round({_Table.Alias}.[ValueNumeric],0)))" +
                                         "\r\nwhen 'decimal' then convert(varchar,{_Table.Alias}.[ValueNumeric])" +
                                         "\r\nwhen 'double' then  convert(varchar,{_Table.Alias}.[ValueNumeric])" +
                                         "\r\nend";
                    tempField.comment = tempField.comment + "<WritebackSingleLine>";
                    table9.field.Add(tempField);

                    interID++;
                    // ValueDateTime is hidden and nullable.
                    tempField = new Schema.Field.Item("ValueDateTime", "Date Time", "datetime", Field.CalDataType.DateTime, Field.SqlDataType.DateTime, 0, interID);
                    tempField.visible = false;
                    tempField.sql.isNullable = true;
                    // ValueDateTime parses Value when the type starts with "date"; otherwise it
                    // defaults to the current time.
                    tempField.behaviour.filter.defaultValue1 = "_Expression( IIF( Left(Lower(\"{/DataTypeIs}\"),4)=\"date\" , DateTime(\"{/Value}\"), Format( \"yyyy-MM-dd hh:mm:ss\",Now) ) )";
                    table9.field.Add(tempField);

                    interID++;
                    // decimal(18,5) holds the numeric value, e.g. 12.34567.
                    tempField = new Schema.Field.Item("ValueNumeric", "Value Numeric", "decimal", Field.CalDataType.Decimal, Field.SqlDataType.Decimal, 18, interID);
                    // A scale of 5 with precision 18 leaves 13 digits before the decimal point.
                    tempField.sql.scale = 5;
                    tempField.sql.isNullable = true;
                    // Types starting with dec, dou or int store Value as a number. Any other type
                    // stores 0.
                    tempField.behaviour.filter.defaultValue1 = "_Expression( IIF( left(Lower(\"{/DataTypeIs}\"),3)=\"dec\" or left(Lower(\"{/DataTypeIs}\"),3)=\"dou\" or left(Lower(\"{/DataTypeIs}\"),3)=\"int\" ,Dec(\"{/Value}\"),0 ))";
                    // ValueNumeric is hidden like the other stored value columns.
                    tempField.visible = false;
                    table9.field.Add(tempField);

                    interID++;
                    // ValueString uses length -1, as the Value field does.
                    tempField = new Schema.Field.Item("ValueString", "Value String", "nvarchar", Field.CalDataType.String, Field.SqlDataType.Text, -1, interID);
                    // Text stores Value as entered. Encrypt stores Value encrypted with a key made
                    // of the fixed prefix plus the row's Code, so changing a Code leaves that
                    // row's stored value under its old key. Any other type stores an empty string.
                    tempField.behaviour.filter.defaultValue1 = "_Expression( IIF( Lower(\"{/DataTypeIs}\")=\"text\" ,\"{/Value}\", IIF( Lower(\"{/DataTypeIs}\")=\"encrypt\", EncryptTripleDES(\"ENCRYPTION_KEY_PLACEHOLDER\"+\"{/Code}\",\"{/Value}\"),\"\" ) ) )";
                    tempField.sql.isNullable = true;
                    tempField.visible = false;
                    table9.field.Add(tempField);


                    // The properties table is queued only when its template was found.
                    _tableList.Add(table9);
                }
            }


            // -------------------------------------------------------------------------
            // PROCESS LOGIC
            // -------------------------------------------------------------------------

            Schema.Process.Event eventStartup = _productItem.processEvents.onStartUp;
            Schema.Process.Event eventLogon = _productItem.processEvents.onUserLogon;
            // The three events are fetched before the module check, so the binding loop below can
            // set their IDs directly.
            Schema.Process.Event eventTestConnection = _productItem.processEvents.onTestConnection;

            // If any event has no module, every event is bound to the server-side module of its
            // category and then synced. Later code then uses the modules without a null check.
            if (eventStartup.module == null || eventLogon.module == null || eventTestConnection.module == null)
            {
                // Each server-side module is tested against all three categories, so if two
                // modules share a category, the later one in the list wins.
                foreach (Schema.Process.Module tempModule2 in _productItem.processServerSide.modules)
                {
                    if (tempModule2.category == Schema.Process.Module.ModCategory.SystemOnStartup)
                    {
                        eventStartup.ID = tempModule2.ID;
                    }
                    if (tempModule2.category == Schema.Process.Module.ModCategory.SystemOnUserLogon)
                    {
                        eventLogon.ID = tempModule2.ID;
                    }
                    if (tempModule2.category == Schema.Process.Module.ModCategory.SystemOnTestConnection)
                    {
                        eventTestConnection.ID = tempModule2.ID;
                    }
                }
                // Sync runs once after the loop, whichever events were rebound.
                _productItem.processServerSide.Sync(_productItem);
            }
            Schema.Process.Item tempProcItem = null;

            // Each startup item follows the same pattern: look the code up in the module, and only
            // when it is absent create it, add it to the hierarchy and sync the hierarchy.
            if (!eventStartup.module.FindCode("SysApiWithNoLockGlobal", out tempProcItem))
            {
                // Every startup and logon item here uses the StateValue category except the
                // library update, which is CSharp.
                tempProcItem = new Schema.Process.Item(Schema.Process.Item.Category.StateValue, "SysApiWithNoLockGlobal", "Prevent SQL locks slowing down reporting", eventStartup.module);
                // The variable sets &WithNoLock to 1 at startup.
                tempProcItem.script = "select '&WithNoLock',1";
                eventStartup.module.hierarchy.Add(tempProcItem);
                eventStartup.module.hierarchy.Sync(_productItem);
            }
            if (!eventStartup.module.FindCode("SysApiVersionExisting", out tempProcItem))
            {
                // The existing version is a state value whose script is a literal, not a query.
                tempProcItem = new Schema.Process.Item(Schema.Process.Item.Category.StateValue, "SysApiVersionExisting", "", eventStartup.module);
                // The existing version starts as "0000", so it compares lower than any current
                // version until the read below replaces it.
                tempProcItem.script = "0000";
                eventStartup.module.hierarchy.Add(tempProcItem);
                eventStartup.module.hierarchy.Sync(_productItem);
            }
            if (!eventStartup.module.FindCode("SysApiVersionCurrent", out tempProcItem))
            {
                tempProcItem = new Schema.Process.Item(Schema.Process.Item.Category.StateValue, "SysApiVersionCurrent", "", eventStartup.module);
                // The current version is loaded from the __sysVersion.txt resource named in the
                // marker comment.
                tempProcItem.script = "/*JalraNex:ResourceApp=__sysVersion.txt*/";
                eventStartup.module.hierarchy.Add(tempProcItem);
                eventStartup.module.hierarchy.Sync(_productItem);
            }
            if (!eventStartup.module.FindCode("SysApiVersionExistingGet", out tempProcItem))
            {
                // The select returns the variable name paired with the result of the schema's
                // __sysVersion function, the same name-value shape as the InstanceValidList
                // script.
                tempProcItem = new Schema.Process.Item(Schema.Process.Item.Category.StateValue, "SysApiVersionExistingGet", "", eventStartup.module);
                // Errors are suppressed, so when the __sysVersion function is not there yet the
                // existing version stays 0000 and the upgrade below runs.
                tempProcItem.script = "/*JalraNex:SuppressErrors*/\r\nselect '!SysApiVersionExisting', [{_Product.Schema}].[__sysVersion]()\r\n";
                eventStartup.module.hierarchy.Add(tempProcItem);
                eventStartup.module.hierarchy.Sync(_productItem);
            }

            if (!eventStartup.module.FindCode("SysApiLibraryUpdate", out tempProcItem))
            {
                // This item is added after the three version items it compares. With current 0105
                // and existing 0000, val gives 105 > 0 and the package resource runs with the GO
                // and drop-error markers; equal versions skip it.
                tempProcItem = new Schema.Process.Item(Schema.Process.Item.Category.CSharp, "SysApiLibraryUpdate", "", eventStartup.module);

                // Note script will only be executed for upgrade
                tempProcItem.script = "##IF( val({=SysApiVersionCurrent}) > val({=SysApiVersionExisting}) )\r\n/*JalraNex:UseGO*/\r\n/*JalraNex:IgnoreDropErrors*/\r\n/*JalraNex:ResourceApp=__sysPackage.sql*/\r\n##ENDIF\r\n";

                eventStartup.module.hierarchy.Add(tempProcItem);
                eventStartup.module.hierarchy.Sync(_productItem);
            }
            // Startup variables are added in this order, and the restriction script depends on the
            // Instance and InstanceRestrict variables.
            if (!eventStartup.module.FindCode("Instance", out tempProcItem))
            {
                // The Instance script comes entirely from the template, so a missing file leaves
                // no Instance item while InstanceWhere below is still added.
                string fileSqlSpInstance = assetFolder + "__sysStartUpInstance.sql";
                if (System.IO.File.Exists(fileSqlSpInstance) == false)
                {
                    MessageBox.Show("Missing file " + fileSqlSpInstance, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                else
                {
                    tempProcItem = new Schema.Process.Item(Schema.Process.Item.Category.StateValue, "Instance", "", eventStartup.module);

                    tempProcItem.script = System.IO.File.ReadAllText(fileSqlSpInstance);
                    eventStartup.module.hierarchy.Add(tempProcItem);
                    eventStartup.module.hierarchy.Sync(_productItem);
                }
            }

            if (!eventStartup.module.FindCode("InstanceValidList", out tempProcItem))
            {
                tempProcItem = new Schema.Process.Item(Schema.Process.Item.Category.StateValue, "InstanceValidList", "Valid comma delimited list of instances", eventStartup.module);

                // The list always starts with <DEFAULT> followed by active codes, e.g.
                // "<DEFAULT>,PRIME,HRTEST".
                tempProcItem.script = "select 'InstanceValidList','<DEFAULT>,'+string_agg( [Code],',')\r\nfrom {_Product.Schema}.[__sysSyncInstances]\r\nwhere [Active] = 1\r\n";
                // The list is built only from rows whose Active is 1.
                eventStartup.module.hierarchy.Add(tempProcItem);
                eventStartup.module.hierarchy.Sync(_productItem);
            }
            if (!eventStartup.module.FindCode("InstanceWhere", out tempProcItem))
            {
                // As the template reads, the filtered instance code resolves to its Row_ID: with
                // filter PRIME and Row_ID 3, rows whose __sysInstance is 3 pass, as well as rows
                // where it is null.
                tempProcItem = new Schema.Process.Item(Schema.Process.Item.Category.StateValue, "InstanceWhere", "Instance User Security", eventStartup.module);
                // Rows with a null __sysInstance always pass. Other rows must match the Row_ID of
                // the filtered instance, and also the user's restriction list when one is set.
                tempProcItem.script = "1=1 AND ({_Table.Alias}.[__sysInstance] IS NULL OR (  {_Table.Alias}.[__sysInstance] = {=Instance-{?Filter[1].Instance}::Row_ID}\r\n##IF( {=InstanceRestrict}<>\"\" )\r\nAND {_Table.Alias}.[__sysInstance] IN ({=InstanceRestrict} ) /*User Instance Security*/\r\n##ENDIF ))";
                eventStartup.module.hierarchy.Add(tempProcItem);
                eventStartup.module.hierarchy.Sync(_productItem);
            }



            if (!eventStartup.module.FindCode("InstanceRestrict", out tempProcItem))
            {
                tempProcItem = new Schema.Process.Item(Schema.Process.Item.Category.StateValue, "InstanceRestrict", "Instance User restriction list in Site Setup", eventStartup.module);
                // At startup the restriction defaults to an empty string, meaning no restriction.
                // The logon script can then set a per-user value.
                tempProcItem.script = "select 'InstanceRestrict',''\r\n";

                // This startup value is added after InstanceWhere, which refers to it by name.
                eventStartup.module.hierarchy.Add(tempProcItem);
                eventStartup.module.hierarchy.Sync(_productItem);
            }

            // Logon items are looked up in the logon module, so InstanceRestrict there is separate
            // from the startup item with the same code.
            if (!eventLogon.module.FindCode("InstanceDefault", out tempProcItem))
            {
                // The logon module is enabled even when the template is missing.
                eventLogon.module.enabled = true;
                // The InstanceDefault script comes entirely from its template file.
                string fileSqlSpInstanceDefault = assetFolder + "__sysOnUserLogonInstanceDefault.sql";
                if (System.IO.File.Exists(fileSqlSpInstanceDefault) == false)
                {
                    MessageBox.Show("Missing file " + fileSqlSpInstanceDefault, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                else
                {
                    tempProcItem = new Schema.Process.Item(Schema.Process.Item.Category.StateValue, "InstanceDefault", "Default instance for the user as defined in Site Setup", eventLogon.module);

                    tempProcItem.script = System.IO.File.ReadAllText(fileSqlSpInstanceDefault);
                    eventLogon.module.hierarchy.Add(tempProcItem);
                    eventLogon.module.hierarchy.Sync(_productItem);
                }
            }
            if (!eventLogon.module.FindCode("InstanceRestrict", out tempProcItem))
            {
                // The logon module is enabled again here, so either missing logon item switches it
                // on.
                eventLogon.module.enabled = true;
                string fileSqlSpInstanceRestrict = assetFolder + "__sysOnUserLogonInstanceRestrict.sql";
                if (System.IO.File.Exists(fileSqlSpInstanceRestrict) == false)
                {
                    MessageBox.Show("Missing file " + fileSqlSpInstanceRestrict, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                else
                {
                    // The InstanceRestrict logon script also comes entirely from its template
                    // file.
                    tempProcItem = new Schema.Process.Item(Schema.Process.Item.Category.StateValue, "InstanceRestrict", "what instances is the user restricted to in Site Setup", eventLogon.module);

                    tempProcItem.script = System.IO.File.ReadAllText(fileSqlSpInstanceRestrict);
                    eventLogon.module.hierarchy.Add(tempProcItem);
                    eventLogon.module.hierarchy.Sync(_productItem);
                }
            }

            // Properties are added only when absent: a global and a user default instance, and a
            // user restriction list. A blank value means the first active instance, or no
            // restriction.
            if (!_productItem.properties.global.FindCode("InstanceDefault"))
            {
                // Each property is added with an empty value, so the fallback described in its
                // help text applies until a value is set.
                _productItem.properties.global.Add(new Schema.Property.Item("InstanceDefault", "Default Instance", "", "Define the Instance which will be mapped to <DEFAULT>  e.g. PRIME  " + "Will select the first active Instance when left blank."));
            }
            if (!_productItem.properties.user.FindCode("InstanceDefault"))
            {
                // The user-level default uses the same code as the global one but lives in the
                // user property list.
                _productItem.properties.user.Add(new Schema.Property.Item("InstanceDefault", "Default Instance", "", "Define the Instance which will be mapped to <DEFAULT> at the user level  e.g. PRIME  " + "Will select the first active Instance when left blank."));
            }
            if (!_productItem.properties.user.FindCode("InstanceRestrict"))
            {
                // An empty restriction matches the empty InstanceRestrict startup default, which
                // leaves InstanceWhere unrestricted.
                _productItem.properties.user.Add(new Schema.Property.Item("InstanceRestrict", "Restrict access to Instances at the user level", "", "Restrict access to the list of Instances or single Instance e.g. PRIME, HRTEST " + "Leave blank to give access to all active Instances"));
            }




            if (!eventTestConnection.module.FindCode("ApiConnectionTest", out tempProcItem))
            {
                // The test item is built first but is added only when its script file exists.
                tempProcItem = new Schema.Process.Item(Schema.Process.Item.Category.None, "ApiConnectionTest", "<JavaScript/>", eventTestConnection.module);
                // The description is assigned after construction, over whatever the constructor's
                // third argument set.
                tempProcItem.description = "API connection test";
                string jsCodeApiConnectionTest = assetFolder + "__sysApiConnectionTest.js";
                if (System.IO.File.Exists(jsCodeApiConnectionTest) == false)
                {
                    MessageBox.Show("Missing file " + jsCodeApiConnectionTest, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                else
                {
                    tempProcItem.script = System.IO.File.ReadAllText(jsCodeApiConnectionTest);
                    // Only the test item is enabled explicitly; the startup and logon items keep
                    // whatever the constructor set.
                    tempProcItem.enabled = true;
                    eventTestConnection.module.hierarchy.Add(tempProcItem);
                    // The test module's hierarchy is synced right after the add, as for the
                    // startup and logon items.
                    eventTestConnection.module.hierarchy.Sync(_productItem);
                }
            }


            // **********************************************
            // Tidy up
            // **********************************************

            _tableList.Sync(_productItem, false);
        }

    }
}
