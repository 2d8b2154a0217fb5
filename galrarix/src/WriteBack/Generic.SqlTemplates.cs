/*
 * Builds the SQL a display list uses to write a grid row back to its table: a row commit that
 * updates a matching row or inserts a new one, a matching-row check and a delete. One pass over
 * the display items gathers insert columns and values, update assignments, variable declarations
 * for lookup fields and the row-matching where clause. These are then joined into
 * platform-specific text, with row values left as {_fN} placeholders. Custom table SQL can wrap or
 * replace the result, and the resolved text decides whether insert, update and delete stay
 * allowed.
 */
using System;
using System.Linq;
using galrarix.Query;
using galrarix.Schema.Table;
using galrarix.Types.Writeback;

namespace galrarix.WriteBack
{
    public partial class Generic
    {

        /// <summary>
        /// Writes displayList.sqlRowCommit, sqlRowUniqueCheck and sqlDelete and may clear
        /// allowInsert, allowUpdate and allowDelete. It can also change displayList.platform and
        /// the query's connection details. With isExcludeUpdateMode the insert fallback is left
        /// out, so a matching row is updated and a row with no match is not written.
        /// </summary>
        public void _BuildSqlTemplates(galrarix.Library.Resolver resolver, galrarix.Types.Writeback.DisplayList displayList, galrarix.Schema.Table.Item tableItem, bool isExcludeUpdateMode)
        {

            // When neither custom statement contains a {_Table.Writeback. token and both are
            // non-blank, they are used as they stand and nothing is generated. The allow flags are
            // not re-evaluated on this path.
            if (!tableItem.writeback.sqlRecord.Contains("{_Table.Writeback.") && !tableItem.writeback.sqlDelete.Contains("{_Table.Writeback."))
            {
                if (galrarix.Library.Strings.GroomWhiteSpace(tableItem.writeback.sqlRecord).Length > 0 && galrarix.Library.Strings.GroomWhiteSpace(tableItem.writeback.sqlDelete).Length > 0)
                {
                    displayList.sqlRowCommit = tableItem.writeback.sqlRecord;
                    displayList.sqlRowUniqueCheck = "";
                    displayList.sqlDelete = "";

                    // A custom delete of "!" means no delete statement.
                    if (!tableItem.writeback.sqlDelete.Trim().Equals("!"))
                    {
                        displayList.sqlDelete = tableItem.writeback.sqlDelete;
                    }
                    return;
                }

            }



            // FabricWarehouse is an MsSQL platform code with its own types and identity handling
            // below.
            bool _isFabricWarehouse = displayList.platform == galrarix.Connection.Platform.MsSQL && IsPlatformCode(displayList, "FabricWarehouse");

            string sqlRowCommit = "";

            // Insert and update skeletons; the column lists and where clause are appended after
            // the loop.
            string commit = "insert into " + displayList.sqlTableName + "\n ( ";
            string sqlCommitOLD = "update " + displayList.sqlTableName + " set\n  ";



            // fields and values feed the insert and fieldV2 the update set list. variablesD,
            // variablesP and variablesP2 hold declarations and lookup assignments, and where holds
            // the row match. The whereIdentity trio keeps an identity match apart until after the
            // loop.
            string fields = "";
            string values = "";
            string fieldV2 = "";
            string variablesP = "";
            string variablesP2 = "";
            string variablesD = "";
            string where = "";
            string whereIdentity = "";
            string whereIdentityField = "";
            string whereIdentityValue = "";

            string dqlCheck = "";
            string sqlUniqueCheck = "";
            string sqlDelete = "";





            try
            {
                string tableName = displayList.sqlTableName;
                // If the table name names a product switch, the product's primary connection and
                // its platform are used before any platform-specific SQL is built; any failure
                // keeps the current platform.
                if (galrarix.Query.Library.Product.ConnectionSwitch(_core, ref tableName, out string productCode))
                {
                    if (((galrarix.Query.Command.Objects.MainDetails)displayList.queryItem.details).product.core.product.FindCodeFuzzy(productCode, out Schema.Product.Item product))
                    {
                        ((galrarix.Query.Command.Objects.MainDetails)displayList.queryItem.details).connDetails = product.connection.GetPrimaryConnection(product.connectionTemplate);
                        displayList.platform = ((galrarix.Query.Command.Objects.MainDetails)displayList.queryItem.details).connDetails.platform;
                    }
                }
            }
            catch
            {

            }





            // Match on a lookup-mapped identity field, used only when no other where clause is
            // built.
            string whereIdentityNoUni = "";

            // Index i gives two names: fieldNo is 1-based and fieldV 0-based, so the first item
            // with a code path grooming to Code gets {_f1} and, on MsSQL, @Code0. Excluded items
            // add nothing. So do items that are neither writeback fields nor joined to a real
            // field without the <WritebackSkipFieldJoin> marker.
            for (int i = 0; i < displayList.items.Count; i++)
            {
                galrarix.Types.Writeback.DisplayItem di = displayList.items[i];
                if (!di.isExcludeFromUpdate)
                {
                    if (di.isWritebackField || (di.realFieldItem != null && !di.sqlFieldName.Contains("<WritebackSkipFieldJoin>")))
                    {

                        string fieldNo = "{_f" + (i + 1).ToString() + "}";

                        // Type used for declared variables; a data type not matched below keeps
                        // int.
                        string dataType = "int";

                        galrarix.Schema.Field.SqlDataType sqldatatype = di.sqlDataType;
                        int length = di.length;
                        string sqlDataTypeRaw = di.sqlDataTypeRaw;

                        // A joined real field's type, length and raw type override the display
                        // item's.
                        if (di.realFieldItem != null)
                        {
                            sqldatatype = di.realFieldItem.sqlDataType;
                            length = di.realFieldItem.length;
                            sqlDataTypeRaw = di.realFieldItem.sqlDataTypeRaw;
                        }

                        // A raw type of String is written as varchar.
                        if (sqlDataTypeRaw.Equals("String"))
                        {
                            sqlDataTypeRaw = "varchar";
                        }

                        switch (sqldatatype)
                        {

                            case galrarix.Schema.Field.SqlDataType.Char:
                            case galrarix.Schema.Field.SqlDataType.VarChar:
                            case galrarix.Schema.Field.SqlDataType.Text:

                                // Character types are sized by length when it is 1 to 199 and
                                // capped at 200 otherwise. Length 50 gives varchar(50), and length
                                // 0 or 500 gives varchar(200). A raw type keeps its name with the
                                // size appended, so nvarchar(50) becomes varchar(50) on
                                // FabricWarehouse.
                                if (length > 0 && length < 200)
                                {
                                    if (sqlDataTypeRaw.Length > 0)
                                    {
                                        dataType = sqlDataTypeRaw + "(" + length.ToString() + ")";
                                    }
                                    else
                                    {
                                        dataType = "varchar(" + length.ToString() + ")";
                                    }
                                }
                                else
                                {
                                    if (sqlDataTypeRaw.Length > 0)
                                    {
                                        dataType = sqlDataTypeRaw + "(200)";
                                    }
                                    else
                                    {
                                        dataType = "varchar(200)";
                                    }
                                }
                                if (_isFabricWarehouse)
                                {
                                    dataType = dataType.Replace("nvarchar", "varchar");
                                }

                                break;
                                if (length <= 0)
                                {
                                    if (sqlDataTypeRaw.Length > 0)
                                    {
                                        dataType = sqlDataTypeRaw;
                                    }
                                    else
                                    {
                                        dataType = "varchar(200)";
                                    }
                                }
                                else
                                {
                                    if (sqlDataTypeRaw.Length > 0)
                                    {
                                        dataType = sqlDataTypeRaw + "(" + length.ToString() + ")";
                                    }
                                    else
                                    {
                                        dataType = "varchar(" + length.ToString() + ")";
                                    }
                                }
                                if (_isFabricWarehouse)
                                {
                                    dataType = dataType.Replace("nvarchar", "varchar");
                                }
                                break;
                            // Integer, boolean and GUID keep a raw type if one is given, else int,
                            // bit or uniqueidentifier.
                            case galrarix.Schema.Field.SqlDataType.Integer:
                                if (sqlDataTypeRaw.Length > 0)
                                {
                                    dataType = sqlDataTypeRaw;
                                }
                                else
                                {
                                    dataType = "int";
                                }
                                break;

                            // FabricWarehouse always uses float here, even over a raw type.
                            case galrarix.Schema.Field.SqlDataType.Decimal:
                                if (sqlDataTypeRaw.Length > 0)
                                {
                                    dataType = sqlDataTypeRaw;
                                }
                                else
                                {
                                    dataType = "decimal";
                                }
                                if (_isFabricWarehouse)
                                {
                                    dataType = "float";
                                }
                                break;

                            case galrarix.Schema.Field.SqlDataType.Boolean:
                                if (sqlDataTypeRaw.Length > 0)
                                {
                                    dataType = sqlDataTypeRaw;
                                }
                                else
                                {
                                    dataType = "bit";
                                }
                                break;
                            // FabricWarehouse always uses datetime2(3) for date types, even over a
                            // raw type.
                            case galrarix.Schema.Field.SqlDataType.Date:
                            case galrarix.Schema.Field.SqlDataType.DateTime:
                            case galrarix.Schema.Field.SqlDataType.DateTimeUTC:
                            case galrarix.Schema.Field.SqlDataType.DateTimeSmall:
                                if (sqlDataTypeRaw.Length > 0)
                                {
                                    dataType = sqlDataTypeRaw;
                                }
                                else
                                {
                                    dataType = "datetime";
                                }
                                if (_isFabricWarehouse)
                                {
                                    dataType = "datetime2(3)";
                                }

                                break;

                            case galrarix.Schema.Field.SqlDataType.GUID:

                                if (sqlDataTypeRaw.Length > 0)
                                {
                                    dataType = sqlDataTypeRaw;
                                }
                                else
                                {
                                    dataType = "uniqueidentifier";
                                }
                                break;

                        }



                        // The index suffix keeps names distinct even when two items share a code
                        // path. Only MsSQL adds the @ prefix; every other platform uses the bare
                        // name.
                        string fieldV = galrarix.Library.Strings.CodeGroomForInvalidChars(di.codePath) + i.ToString();


                        switch (displayList.platform)
                        {
                            case galrarix.Connection.Platform.MsSQL:
                                fieldV = "@" + fieldV;
                                break;
                            case galrarix.Connection.Platform.Oracle:
                                break;
                        }


                        // The separator goes in before knowing whether this item adds a column;
                        // the trim at the end of the iteration removes an unused one.
                        if (fields.Length > 0) { fields += ","; }
                        if (values.Length > 0) { values += ","; }


                        // A joined real field's identity and visible flags replace the display
                        // item's.
                        bool identity = di.isIdentity;
                        bool visible = di.visible;
                        if (di.realFieldItem != null)
                        {
                            visible = di.realFieldItem.visible;
                            if (di.realFieldItem.isIdentity)
                            {
                                identity = true;
                            }
                            else
                            {
                                identity = false;
                            }
                        }



                        // Lookup-mapped field: its stored value comes from sqlValidValueCheck with
                        // {_fieldValue} set to the row placeholder. For example, "select id from L
                        // where name = {_fieldValue}" becomes "... = {_f3}", and the result goes
                        // into the fieldV variable.
                        if (di.sqlValidValueCheck.Length > 0 && di.realFieldItem != null)
                        {
                            // In _deleteUniqueKeysOnlyMode only unique or identity items get a
                            // variable.
                            if (!_deleteUniqueKeysOnlyMode || di.isUnique || di.isIdentity)
                            {
                                //Declare
                                switch (displayList.platform)
                                {
                                    case galrarix.Connection.Platform.MsSQL:
                                        // E.g. declare @Code0 varchar(50) set @Code0=(select id
                                        // from L where name = {_f1}).
                                        variablesD += "declare " + fieldV + " " + dataType + " set " + fieldV + "=(" + di.sqlValidValueCheck.Replace("{_fieldValue}", fieldNo) + ")\n";
                                        break;
                                    case galrarix.Connection.Platform.Other:
                                        // The generic platform carries the lookup only as a SQL
                                        // comment, so no variable exists there.
                                        variablesD += "/*declare " + fieldV + "=(" + di.sqlValidValueCheck.Replace("{_fieldValue}", fieldNo) + ")*/\n";
                                        break;
                                    case galrarix.Connection.Platform.Oracle:
                                        // Oracle declares the variable in the declare section and
                                        // fills it in its own begin block by turning " from " into
                                        // " into <var> from ". A lookup that finds no row sets it
                                        // to NULL instead of raising NO_DATA_FOUND.
                                        variablesD += fieldV + " " + dataType + ";\n";

                                        string oracle = di.sqlValidValueCheck.Replace("{_fieldValue}", fieldNo).Replace(" from ", " into " + fieldV + " from ") + ";\n";

                                        oracle = " begin \n   " + oracle + "     exception when NO_DATA_FOUND then select NULL into " + fieldV + " from dual;\n end;\n";

                                        variablesP2 += oracle;

                                        break;
                                    case galrarix.Connection.Platform.MySQL:
                                        variablesD += "declare " + fieldV + " " + dataType + "; set " + fieldV + "=(" + di.sqlValidValueCheck.Replace("{_fieldValue}", fieldNo) + ");\n";
                                        break;
                                    default:
                                        {
                                            // PostgreSQL splits the work: the declaration goes to
                                            // variablesD and the select ... into to variablesP,
                                            // which is later placed inside the DO block.
                                            if (IsPlatformCode(displayList, "PostgreSQL"))
                                            {
                                                variablesD += "declare " + fieldV + " " + dataType + ";\n";
                                                variablesP += "   " + di.sqlValidValueCheck.Replace("{_fieldValue}", fieldNo) + " into " + fieldV + ";\n";
                                            }
                                            else
                                            {
                                                variablesD += "declare " + fieldV + " " + dataType + " set " + fieldV + "=(" + di.sqlValidValueCheck.Replace("{_fieldValue}", fieldNo) + ")\n";
                                            }
                                        }
                                        break;
                                }


                            }

                            // A joined identity becomes the fallback match and is inserted only
                            // when a sequence expression is given; otherwise the column is left
                            // out of the insert.
                            if (identity)
                            {
                                whereIdentityNoUni = di.realFieldItem.sqlFieldName + " = " + fieldV + " and " + fieldV + " is not null ";
                                if (di.sequence.Length > 0)
                                {
                                    fields += di.realFieldItem.sqlFieldName;
                                    values += di.sequence;

                                }
                            }
                            else
                            {
                                // A joined non-identity field inserts the looked-up variable
                                // rather than the raw row value.
                                fields += di.realFieldItem.sqlFieldName;
                                values += fieldV;
                            }
                        }
                        else
                        {
                            // A direct identity inserts its sequence expression if it has one. On
                            // FabricWarehouse without one it inserts the table's max plus one,
                            // which gives 1 on an empty table; elsewhere the column is omitted.
                            if (identity)
                            {
                                if (di.sequence.Length > 0)
                                {
                                    fields += di.sqlFieldName;
                                    values += di.sequence;
                                }
                                else
                                {
                                    if (_isFabricWarehouse)
                                    {
                                        fields += di.sqlFieldName;
                                        string sequence = "(select isnull(max( " + di.sqlFieldName + " ),0)+1 from " + displayList.sqlTableName + ")";
                                        values += sequence;
                                    }

                                }
                            }
                            else
                            {
                                fields += di.sqlFieldName;
                                values += fieldNo;
                            }
                        }

                        // Identity columns are never in the update set list.
                        if (!identity)
                        {
                            bool skipTimeStampUpdate = false;
                            // Created-timestamp fields, marked <WritebackCreatedDateTime> or
                            // <WritebackCreatedDateTimeUTC> in the field name, are inserted but
                            // left out of updates, so the creation stamp is kept.
                            if (di.dataTypeBase == galrarix.Schema.Field.CalDataTypeBase.Date)
                            {
                                if (di.dataType == galrarix.Schema.Field.CalDataType.DateTime || di.dataType == galrarix.Schema.Field.CalDataType.DateTime)
                                {
                                    if (di.sqlFieldName.Contains("<WritebackCreated"))
                                    {
                                        if (di.sqlFieldName.Contains("<WritebackCreatedDateTimeUTC>") || di.sqlFieldName.Contains("<WritebackCreatedDateTime>"))
                                        {
                                            skipTimeStampUpdate = true;
                                        }
                                    }
                                }
                            }

                            if (skipTimeStampUpdate == false)
                            {
                                if (fieldV2.Length > 0)
                                {
                                    fieldV2 += ",";
                                }

                                // Update assignments mirror the insert: lookup fields set the real
                                // column from the variable, other fields from the placeholder.
                                if (di.sqlValidValueCheck.Length > 0 && di.realFieldItem != null)
                                {
                                    fieldV2 += di.realFieldItem.sqlFieldName + "=" + fieldV;
                                }
                                else
                                {
                                    fieldV2 += di.sqlFieldName + "=" + fieldNo;
                                }
                            }
                        }


                        // A visible direct identity becomes the primary match; if several qualify,
                        // the last one wins.
                        if (identity && visible && di.realFieldItem == null)
                        {
                            whereIdentity = di.sqlFieldName + " = " + fieldNo;
                            whereIdentityField = di.sqlFieldName;
                            whereIdentityValue = fieldNo;
                        }
                        else
                        {
                            // Direct unique fields, except hidden identities, are joined into
                            // where with and. A nullable string key also matches a stored NULL
                            // when the row value is empty: (code = {_f2} or ( code is null and
                            // {_f2}='' )).
                            if (!di.isIdentity || di.visible)
                            {
                                if (di.isUnique && di.realFieldItem == null)
                                {
                                    if (where.Length > 0)
                                    {
                                        where += " and ";
                                    }

                                    string isUnique = di.sqlFieldName + " = " + fieldNo;

                                    if (di.isNullable && di.dataType == galrarix.Schema.Field.CalDataType.String)
                                    {
                                        isUnique = "(" + isUnique + " or ( " + di.sqlFieldName + " is null and " + fieldNo + "='' ))";
                                    }
                                    where += isUnique;
                                }
                            }


                            // Joined unique non-identity fields match on the looked-up variable;
                            // when nullable, two NULLs count as a match.
                            if (di.realFieldItem != null && di.realFieldItem.isUnique && di.realFieldItem.isIdentity == false)
                            {
                                if (where.Length > 0)
                                {
                                    where += " and ";
                                }

                                string isUnique = di.realFieldItem.sqlFieldName + " = " + fieldV;



                                if (di.isNullable)
                                {
                                    isUnique = "(" + isUnique + " or ( " + di.realFieldItem.sqlFieldName + " is null and " + fieldV + " is null ))";
                                }
                                where += isUnique;

                            }

                        }



                        // Drops a separator left behind by an item that added no column.
                        if (values.EndsWith(","))
                        {
                            values = galrarix.Library.Strings.MidZ(values, 0, values.Length - 1);
                        }

                        if (fields.EndsWith(","))
                        {
                            fields = galrarix.Library.Strings.MidZ(fields, 0, fields.Length - 1);
                        }

                        if (fieldV2.EndsWith(","))
                        {
                            fieldV2 = galrarix.Library.Strings.MidZ(fieldV2, 0, fieldV2.Length - 1);
                        }

                    }
                }
            }





            // With an identity match and unique keys, where becomes id = {_f1} or (code = {_f2}
            // and {_f1} = -1). Unique keys are then consulted only for a row whose identity
            // placeholder is -1. With no unique keys the identity match stands alone.
            if (whereIdentity.Length > 0)
            {
                if (where.Length == 0)
                {
                    where = whereIdentity;
                }
                else
                {


                    if (whereIdentityField.Length > 0)
                    {
                        where = where + " and " + whereIdentityValue + " = -1";
                    }


                    where = whereIdentity + " or (" + where + ")";
                }
            }


            // The lookup identity match is used only when nothing else was built.
            if (whereIdentityNoUni.Length > 0 && where.Length == 0)
            {
                where = whereIdentityNoUni;
            }


            // E.g. insert into T ( id,code ) values ( {_f1},{_f2}); MySQL and Oracle end
            // statements with a semicolon.
            commit = commit + fields + " )\n values ( " + values + ")";

            switch (displayList.platform)
            {

                case galrarix.Connection.Platform.MySQL:
                    commit += ";\n";
                    break;
                case galrarix.Connection.Platform.Oracle:
                    commit += ";\n";
                    break;
                default:
                    {
                        commit += "\n";
                    }
                    break;
            }




            // Only used when where is non-empty; without a match condition the row commit falls
            // back to the insert below.
            sqlCommitOLD = sqlCommitOLD + fieldV2 + "\n where " + where;

            switch (displayList.platform)
            {

                case galrarix.Connection.Platform.MySQL:
                    sqlCommitOLD += ";\n";
                    break;
                case galrarix.Connection.Platform.Oracle:
                    sqlCommitOLD += ";\n";
                    break;
                default:
                    {
                        sqlCommitOLD += "\n";
                    }
                    break;
            }


            dqlCheck = "";
            sqlUniqueCheck = "";


            // A match condition turns the row commit into "if a matching row exists, update". Each
            // platform's check text also opens the block that later lines close.
            if (where.Length > 0)
            {

                if (displayList.platform == Connection.Platform.MsSQL)
                {

                    sqlUniqueCheck = "select 1 from " + displayList.sqlTableName + " where " + where;
                    dqlCheck = "if exists ( " + sqlUniqueCheck + ")\n";
                }
                else if (displayList.platform == Connection.Platform.Oracle)
                {
                    // Oracle counts matches into v_keyExists and leaves sqlRowUniqueCheck empty.
                    dqlCheck = "select Count(*) into v_keyExists from " + displayList.sqlTableName + " where " + where + ";\n";
                    dqlCheck += "if v_keyExists>0 then\n";

                }
                else if (displayList.platform == Connection.Platform.Other && IsPlatformCode(displayList, "PostgreSQL"))
                {
                    sqlUniqueCheck = "select 1 from " + displayList.sqlTableName + " where " + where;
                    // PostgreSQL runs in an anonymous DO block; the two comment markers are slots
                    // for declarations and lookup assignments filled in below.
                    dqlCheck = "DO $$\r\n/*_declareP1_*/\nbegin\r\n/*_declareP2_*/\nif exists ( " + sqlUniqueCheck + ") then\n";
                }
                else if (displayList.platform == Connection.Platform.Other && IsPlatformCode(displayList, "Snowflake"))
                {
                    sqlUniqueCheck = "select 1 from " + displayList.sqlTableName + " where " + where;
                    // Snowflake opens a BEGIN block that the endings below close with END.
                    dqlCheck = "BEGIN\nif( exists ( " + sqlUniqueCheck + ") ) then\n";
                }
                else if (displayList.platform == Connection.Platform.MySQL)
                {
                    sqlUniqueCheck = "select 1 from " + displayList.sqlTableName + " where " + where;
                    dqlCheck = "if( exists ( " + sqlUniqueCheck + ") ) then\n";
                }
                else
                {
                    sqlUniqueCheck = "select 1 from " + displayList.sqlTableName + " where " + where;
                    dqlCheck = "if exists ( " + sqlUniqueCheck + ")\n";
                }

                sqlRowCommit = dqlCheck + "  " + sqlCommitOLD;


                // With insert and update both allowed, an else branch inserts when no row matches.
                // With only insert allowed, a plain insert replaces the conditional update. With
                // insert not allowed, the conditional update stands.
                if (displayList.allowInsert)
                {
                    if (displayList.allowUpdate)
                    {

                        // E.g. if exists ( select 1 from T where ... ) update ... else insert ....
                        if (displayList.platform == galrarix.Connection.Platform.MsSQL)
                        {
                            if (!isExcludeUpdateMode)
                            {
                                sqlRowCommit += "else\n  " + commit;
                            }
                        }
                        else if (displayList.platform == Connection.Platform.Other && IsPlatformCode(displayList, "PostgreSQL"))
                        {
                            // PostgreSQL closes the if and the DO block in both modes; only the
                            // else insert depends on isExcludeUpdateMode.
                            if (isExcludeUpdateMode)
                            {
                                sqlRowCommit += ";\r\nend if;\r\nEND $$;";
                            }
                            else
                            {
                                sqlRowCommit += ";\r\nelse\n  " + commit + ";\r\nend if;\r\nEND $$;";

                            }
                        }
                        else if (displayList.platform == Connection.Platform.Other && IsPlatformCode(displayList, "Snowflake"))
                        {
                            if (isExcludeUpdateMode)
                            {
                                sqlRowCommit += ";\r\nend if;\r\nEND;";
                            }
                            else
                            {
                                sqlRowCommit += ";\r\nelse\n  " + commit + ";\r\nend if;\r\nEND;";
                            }
                        }
                        else if (displayList.platform == Connection.Platform.MySQL)
                        {
                            if (isExcludeUpdateMode)
                            {
                                sqlRowCommit += "end if;\r\nend;\n";
                            }
                            else
                            {
                                sqlRowCommit += "\r\nelse\n  " + commit + "\r\nend if;\r\nend;\n";
                            }
                        }
                        else
                        {
                            if (!isExcludeUpdateMode)
                            {
                                sqlRowCommit += "else\n  " + commit;
                            }
                        }
                    }
                    else
                    {
                        // Statement terminators differ per platform; the generic and MsSQL inserts
                        // get none.
                        if (displayList.platform == Connection.Platform.Other && IsPlatformCode(displayList, "PostgreSQL"))
                        {
                            sqlRowCommit = commit + ";";
                        }
                        else if (displayList.platform == Connection.Platform.Other && IsPlatformCode(displayList, "Snowflake"))
                        {
                            sqlRowCommit = commit + ";";
                        }
                        else if (displayList.platform == Connection.Platform.MySQL)
                        {
                            sqlRowCommit = commit + ";";
                        }
                        else
                        {
                            sqlRowCommit = commit;
                        }
                    }
                }

            }
            else
            {

                // Without a match condition every save is an insert.
                sqlRowCommit = commit;
            }

            // Oracle wraps everything in an anonymous declare/begin block, declaring v_keyExists
            // whenever a match check was generated.
            if (variablesD.Length > 0 || where.Length > 0)
            {
                if (displayList.platform == galrarix.Connection.Platform.Oracle || displayList.platform == galrarix.Connection.Platform.Oracle)
                {
                    if (where.Length > 0)
                    {
                        variablesD = "v_keyExists numeric;\n" + variablesD;
                    }

                    variablesD = "declare\n" + variablesD + "begin\n";
                }
            }



            // The delete carries the same declarations and lookup blocks, so joined key variables
            // are set before its where clause runs.
            sqlDelete = variablesD + variablesP2 + "\ndelete from " + displayList.sqlTableName
                    + " where " + where;

            // variablesP is filled only in the PostgreSQL branch. There the declarations and
            // lookups go into the DO block slots, and the delete gets its own DO block.
            if (variablesP.Length > 0)
            {
                sqlRowCommit = galrarix.Library.Strings.RegExReplaceText(sqlRowCommit, "/*_declareP1_*/", variablesD + variablesP2);
                sqlRowCommit = galrarix.Library.Strings.RegExReplaceText(sqlRowCommit, "/*_declareP2_*/", variablesP);
                if (!sqlRowCommit.StartsWith("DO $$"))
                {
                    sqlRowCommit = variablesD + variablesP2 + sqlRowCommit;
                }

                sqlDelete = "DO $$\n"
                    + variablesD + variablesP2
                    + "\nbegin\r\n"
                    + variablesP
                    + "\ndelete from " + displayList.sqlTableName
                    + " where " + where + ";\nEND $$;\r\n";
            }
            else
            {
                // Elsewhere the declarations and Oracle lookup blocks are put in front of the row
                // commit.
                sqlRowCommit = variablesD + variablesP2 + sqlRowCommit;
            }




            if (variablesD.Length > 0)
            {
                // Oracle blocks are closed: End if; only when the existence check was emitted,
                // then End;.
                if (displayList.platform == galrarix.Connection.Platform.Oracle || displayList.platform == galrarix.Connection.Platform.Oracle)
                {
                    sqlRowCommit += (sqlRowCommit.Contains("if v_keyExists>0 then") ? "End if;\n" : "") + "End;\n";
                    sqlDelete += ";\nEnd;\n";
                }
            }


            // MySQL accepts IF only inside stored programs, so the statement is wrapped in a
            // procedure named _slsp_ plus the table code that is created, called and dropped;
            // table code Orders gives _slsp_Orders.
            if (displayList.platform == galrarix.Connection.Platform.MySQL)
            {
                string procName = "_slsp_" + displayList.tableCode;
                sqlRowCommit = "DROP PROCEDURE IF EXISTS `" + procName + "`;\nCREATE PROCEDURE " + procName + "()\nbegin\n" + sqlRowCommit + "\n\ncall " + procName + "();\nDROP PROCEDURE IF EXISTS `" + procName + "`;\n ";
            }

            displayList.sqlRowCommit = sqlRowCommit;
            displayList.sqlRowUniqueCheck = sqlUniqueCheck;






            // Custom record SQL containing {_Table.Writeback.SQL.Record} has the generated
            // statement put in place of that token; other custom text replaces it outright. The
            // unique check is then cleared.
            if (galrarix.Library.Strings.GroomWhiteSpace(tableItem.writeback.sqlRecord).Length > 0)
            {



                if (tableItem.writeback.sqlRecord.Contains("{_Table.Writeback.SQL.Record}"))
                {
                    string old = tableItem.writeback.sqlRecord.Replace("{_Table.Writeback.SQL.Record}", displayList.sqlRowCommit);
                    displayList.sqlRowCommit = old;
                }
                else
                {
                    displayList.sqlRowCommit = tableItem.writeback.sqlRecord;
                }

                displayList.sqlRowUniqueCheck = "";

                // The test runs on a copy: field placeholders become [_f, then writeback options
                // and resolver tokens are resolved. If only "!" or whitespace remains, insert and
                // update are both switched off. The stored SQL keeps its placeholders.
                string tmpSQL = displayList.sqlRowCommit.Trim();

                if (tmpSQL.Contains("{_f"))
                {
                    tmpSQL = tmpSQL.Replace("{_f", "[_f");
                }

                if (tmpSQL.Contains("{_Writeback."))
                {
                    WritebackOptionsResolve(null, displayList, ref tmpSQL);
                }


                resolver.Parse(ref tmpSQL);
                tmpSQL = galrarix.Library.Strings.GroomWhiteSpace(tmpSQL).Trim();
                if (tmpSQL.Equals("!") || tmpSQL.Length == 0)
                {
                    displayList.allowUpdate = false;
                    displayList.allowInsert = false;
                }
            }

            // Custom delete SQL works the same way with {_Table.Writeback.SQL.Delete}; a bare "!"
            // leaves no delete statement.
            if (galrarix.Library.Strings.GroomWhiteSpace(tableItem.writeback.sqlDelete).Length > 0)
            {
                if (tableItem.writeback.sqlDelete.Contains("{_Table.Writeback.SQL.Delete}"))
                {
                    string old = tableItem.writeback.sqlDelete.Replace("{_Table.Writeback.SQL.Delete}", displayList.sqlDelete);
                    displayList.sqlDelete = old;
                }
                else
                {
                    displayList.sqlDelete = "";
                    if (!tableItem.writeback.sqlDelete.Trim().Equals("!"))
                    {
                        displayList.sqlDelete = tableItem.writeback.sqlDelete;
                    }
                }
            }

            else if (where.Trim().Length > 0)
            {
                displayList.sqlDelete = sqlDelete;
            }
            else
            {
                displayList.sqlDelete = sqlDelete;
            }


            // Mirrors the record test and also rewrites {/ to [/. Delete is switched off when the
            // resolved text is empty or "!", or when the display list's showDelete setting is off.
            string tmpDelete = displayList.sqlDelete.Trim().Replace("{_f", "[_f").Replace("{/", "[/");

            if (tmpDelete.Contains("{_Writeback."))
            {
                WritebackOptionsResolve(null, displayList, ref tmpDelete);
            }

            resolver.Parse(ref tmpDelete);
            tmpDelete = galrarix.Library.Strings.GroomWhiteSpace(tmpDelete).Trim();
            if (tmpDelete.Trim().Equals("!") || tmpDelete.Length == 0 || !displayList.settings.showDelete)
            {
                displayList.allowDelete = false;
            }

        }
    }

}
