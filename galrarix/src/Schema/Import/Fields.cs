/*
 * Builds a galrarix.Schema.Field.List that describes the columns of one table, or of every table
 * when no name is given, by reading database metadata. Read is the entry point: it runs a
 * caller-supplied or resource-based column query and turns each result row into a Field.Item with
 * SQL name, code, description, types, length, scale and flags. It also expands period-typed
 * columns into extra derived fields. When no query text can be loaded, it hands off by provider
 * name to one of three private readers that read ADO.NET columns schema tables instead. Each
 * reader passes every column item it builds from a metadata row through _PostProcessAttributes
 * before adding it, and its catch blocks log through galrarix.Debug.Log.ShowError and return the
 * list built so far.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace galrarix.Schema.Import
{
    /// <summary>
    /// Has no fields; each call opens and closes its own reader or connection.
    /// </summary>
    public class Fields
    {
        /// <summary>
        /// importSqlcmd is the column query, and when it is blank after trimming the platform's
        /// embedded query is used. baseCodeOnSql picks how codes are settled at the end. Every
        /// return path hands back the list object created below, so callers get a list, possibly
        /// empty, when an error is caught.
        /// </summary>
        public galrarix.Schema.Field.List Read(galrarix.Connection.ItemDetails connDetails, string importSqlcmd, string tableSchema, string tableName, bool baseCodeOnSql)
        {
            // Trimmed once here; the emptiness test below then chooses between the caller's text
            // and the resource text.
            string sqlText = importSqlcmd.Trim();
            System.Data.IDataReader reader = null;

            galrarix.Connection.ItemInstance instance = null;
            // Created before any work so the catch blocks and early returns all have a list to
            // return.
            galrarix.Schema.Field.List list = new galrarix.Schema.Field.List(null);

            try
            {
                try
                {
                    #region ... Build SQL String ...
                    // A blank command loads the resource named SchemaImportFields- plus the
                    // platform text plus .sql, so each platform needs its own embedded query that
                    // returns the column layout read below.
                    if (sqlText.Trim().Length == 0)
                    {
                        sqlText = galrarix.Library.Resources.GetText("SchemaImportFields-" + connDetails.platformToString() + ".sql");
                    }
                    #endregion

                } catch
                {
                    // Only an exception while loading the resource leads here. The provider name
                    // then selects a GetSchema-based reader, and any other provider gets the empty
                    // list. The finally below still runs on these returns, calling DataReaderClose
                    // while instance and reader are still null.
                    switch (connDetails.providerName)
                    {
                        case "System.Data.OleDb":
                            return _ReadUsingOleDbGetSchema(connDetails, tableSchema, tableName);

                        case "System.Data.Odbc":
                            return _ReadUsingODBCGetSchema(connDetails, tableSchema, tableName);
                        
                        case "System.Data.CData.OData":
                            return _ReadUsingCDataODataGetSchema(connDetails, tableSchema, tableName);

                        default:
                            return list;
                    }

                }

                #region ... Variables ...
                // Fetched once and reused for every generated description in both loops.
                string[] abbs = galrarix.Library.Strings.AbbrevationsGet();
                instance = connDetails.CreateInstance();
                // Single quotes are doubled, so a name such as O'Hara is inserted as O''Hara,
                // which reads back as O'Hara inside a single-quoted SQL literal. A null schema or
                // name inserts an empty string.
                sqlText = sqlText.Replace("{TableSchema}", (tableSchema ?? "").Replace("'", "''"));
                sqlText = sqlText.Replace("{TableName}", (tableName ?? "").Replace("'", "''"));

                // Counts rows read, giving 1 to the first row; each field stores its value as the
                // original ordinal.
                short ordinal = 0;

                // This path has its own result layout: index 1 is the name, 2 the declared type, 3
                // a not-null flag and 5 a unique flag.
                if (connDetails.code.Equals("SQLite"))                                      //  No support for native reading of Data Schema
                {
                    reader = galrarix.Access.DataReaderOpen(instance, sqlText);

                    while (reader.Read())
                    {
                        #region ... Create .. ... ... ... ... ... ... ...
                        ordinal++;

                        galrarix.Schema.Field.Item r2 = new galrarix.Schema.Field.Item();
                        // Each item gets a fresh Guid, so importing the same table twice yields
                        // different IDs.
                        r2.ID = Guid.NewGuid();
                        r2.category = galrarix.Schema.Field.Category.Field;
                        r2.sql.orginal.name = galrarix.Library.Data.Format(reader.GetValue(1)).Trim();
                        r2.sql.name = galrarix.Library.Data.Format(reader.GetValue(1)).Trim();
                        if (r2.sql.name.Length == 0)
                        {
                            r2.sql.name = r2.sql.orginal.name;
                        }
                        // The code is built from the name with invalid characters groomed and
                        // backticks removed.
                        r2.code = galrarix.Library.Strings.CodeGroomForInvalidChars(r2.sql.name);
                        r2.code = r2.code.Replace("`", "");
                        r2.description.xntext = galrarix.Library.Strings.TranformObjectNameIntoDescription(r2.sql.name, abbs);
                        r2.sql.orginal.dataType = galrarix.Library.Data.Format(reader.GetValue(2)).Trim();
                        r2.sql.orginal.ordinal = ordinal;

                        string s2 = galrarix.Library.Data.Format(reader.GetValue(2)).Trim();
                        // Declared types such as varchar(50) are reduced to 50 by removing the
                        // parentheses and the type words before ValInt runs; length becomes -1
                        // only if ValInt throws.
                        s2 = s2.Replace("(", "").Replace(")", "").Replace("numeric", "").Replace("varchar", "").Replace("char", "");

                        try
                        {
                            r2.sql.length = galrarix.Library.Data.ValInt(s2);
                        }
                        catch
                        {
                            r2.sql.length = -1;
                        }
                        r2.sql.scale = Math.Abs(galrarix.Library.Data.ValInt(0));
                        // Index 3 marks a not-null column, so its yes value is inverted to get
                        // isNullable.
                        r2.sql.isNullable = !galrarix.Library.Data.IsYes(galrarix.Library.Data.Format(reader.GetValue(3)));
                        r2.isUnique = galrarix.Library.Data.IsYes(galrarix.Library.Data.Format(reader.GetValue(5)));
                        r2.sql.dataType = r2.sql.GetDataTypeBasedOnSqlDataType(r2.sql.orginal.dataType);
                        // The SQL enum is derived from the raw type text first and then passed by
                        // ref, so the calc-type mapping can adjust it as well as return the calc
                        // type.
                        r2.dataType = r2.GetDataTypeBasedOnSqlEnumDataType(ref r2.sql.dataType, r2.sql.orginal.dataType, r2.description.xntext);

                        _PostProcessAttributes(r2);
                        list.Add(r2);
                        #endregion
                    }

                }
                else
                {
                    // Every platform other than SQLite opens the query here and is mapped by the
                    // general loop below.
                    reader = galrarix.Access.DataReaderOpen(instance, sqlText);
                }
                #endregion

                #region ... Process .. ... ... ... ... ... ... ...
                // Holds the SQL name of the row being processed, so the per-row error message can
                // say which column it was near.
                string currentField = "";

                // Each row is read by position: 0 original name, 1 SQL name, 2 code source, 3
                // description, 4 feature text, 5 type text, 6 length, 7 scale, 8 nullable, 9
                // unique and 10 identity.
                while (reader.Read())
                {
                    // Incremented before the try, so a row that fails still uses up its number and
                    // later rows keep their row positions as ordinals.
                    ordinal++;

                    // A failure within one row is logged and the loop goes on to the next row. If
                    // the failure comes after list.Add, the main field stays in the list without
                    // some or all of its period companions.
                    try
                    {
                        galrarix.Schema.Field.Item f = new galrarix.Schema.Field.Item();
                        f.ID = Guid.NewGuid();
                        f.category = galrarix.Schema.Field.Category.Field;
                        f.sql.orginal.name = galrarix.Library.Data.Format(reader.GetValue(0)).Trim();
                        // Index 1 is the name used in SQL; when it is blank, the original name
                        // from index 0 stands in.
                        f.sql.name = galrarix.Library.Data.Format(reader.GetValue(1)).Trim();
                        if (f.sql.name.Length == 0)
                        {
                            f.sql.name = f.sql.orginal.name;
                        }

                        currentField = f.sql.name;
                        // The code comes from its own result column rather than from the name; an
                        // empty code is dealt with by the final code step after the loop.
                        f.code = galrarix.Library.Strings.CodeGroomForInvalidChars(galrarix.Library.Data.Format(reader.GetValue(2)).Trim());
                        f.code = f.code.Replace("`", "");
                        
                        #region ... Description Additional ...
                        // A blank description is generated from the SQL name using abbs; otherwise
                        // the query's text is kept unchanged.
                        string s = galrarix.Library.Data.Format(reader.GetValue(3)).Trim();
                        if (s.Length == 0)
                        {
                            s = f.sql.name;
                            f.description.xntext = galrarix.Library.Strings.TranformObjectNameIntoDescription(s, abbs);
                        }
                        else
                        {
                            f.description.xntext = s;
                        }
                        #endregion

                        #region ... Features ...
                        string s2 = galrarix.Library.Data.Format(reader.GetValue(4)).Trim();
                        // Text that starts with << becomes the extended description with every <<
                        // occurrence removed, so <<Long note gives Long note. Any other text,
                        // including empty text, becomes the comment.
                        if (s2.StartsWith("<<"))
                        {
                            f.descriptionExt.xntext = s2.Replace("<<", "");
                        }
                        else
                        {
                            f.comment = s2;
                        }
                        #endregion

                        f.sql.orginal.dataType = galrarix.Library.Data.Format(reader.GetValue(5)).Trim();
                        f.sql.orginal.ordinal = ordinal;

                        #region ... Length ...
                        // If ValInt throws, length becomes -1, which is distinct from any length
                        // the column can report.
                        try
                        {
                            f.sql.length = galrarix.Library.Data.ValInt(galrarix.Library.Data.Format(reader.GetValue(6)));
                        }
                        catch
                        {
                            f.sql.length = -1;
                        }
                        #endregion


                        #region ... Scale ...
                        // A negative scale is made positive by Math.Abs, and a failure gives 0.
                        try
                        {
                            f.sql.scale = Math.Abs(galrarix.Library.Data.ValInt(galrarix.Library.Data.Format(reader.GetValue(7))));
                        }
                        catch
                        {
                            f.sql.scale = 0;
                        }
                        #endregion

                        f.sql.isNullable = galrarix.Library.Data.IsYes(galrarix.Library.Data.Format(reader.GetValue(8)));
                        f.isUnique = galrarix.Library.Data.IsYes(galrarix.Library.Data.Format(reader.GetValue(9)));
                        f.sql.isIdentity = galrarix.Library.Data.IsYes(galrarix.Library.Data.Format(reader.GetValue(10)));
                        f.sql.dataType = f.sql.GetDataTypeBasedOnSqlDataType(f.sql.orginal.dataType);

                        #region ... Special Cases ..
                        // On Db2 the raw types LONG and DATE, compared ignoring case, are forced
                        // to DateTimeUTC and Date before the calc type is mapped, so the mapping
                        // sees the forced enum.
                        if ((connDetails.platform == galrarix.Connection.Platform.Db2) || (connDetails.platform == galrarix.Connection.Platform.Db2))
                        {
                            if (f.sql.orginal.dataType.Equals("LONG", StringComparison.OrdinalIgnoreCase))
                            {
                                f.sql.dataType = galrarix.Schema.Field.SqlDataType.DateTimeUTC;
                            }
                            if (f.sql.orginal.dataType.Equals("DATE", StringComparison.OrdinalIgnoreCase))
                            {
                                f.sql.dataType = galrarix.Schema.Field.SqlDataType.Date;
                            }
                        }
                        #endregion

                        // The calc type is mapped from the settled SQL enum; the special cases
                        // below run afterwards and can override it.
                        f.dataType = f.GetDataTypeBasedOnSqlEnumDataType(ref f.sql.dataType, f.sql.orginal.dataType, f.description.xntext);

                        #region ... Special Cases ..
                        // A period( type whose SQL enum came out as Date or DateTime is treated as
                        // a DateTime calc type, overriding the mapping just done.
                        if ((f.sql.dataType == galrarix.Schema.Field.SqlDataType.Date) || (f.sql.dataType == galrarix.Schema.Field.SqlDataType.DateTime))
                        {
                            if (f.sql.orginal.dataType.StartsWith("period(", StringComparison.OrdinalIgnoreCase))
                            {
                                f.dataType = galrarix.Schema.Field.CalDataType.DateTime;
                            }
                        }

                        // These two comparisons are case-sensitive, unlike the geography and
                        // geometry ones, so only lower-case timestamp and rowversion match. Such
                        // columns are made non-writable and get a suppress condition for writeback
                        // filter mode.
                        if (f.sql.orginal.dataType.Equals("timestamp") || f.sql.orginal.dataType.Equals("rowversion"))
                        {
                            f.behaviour.allowWriteBack = false; // Called rowversion in SQL Srv and Timestamp in MySQL as\Postgres
                            f.behaviour.suppressCondition = "{?Filter.Mode}=\"Writeback\"";
                        }
                        else
                        {
                            if (f.sql.orginal.dataType.Equals("datetimeoffset"))
                            {
                                f.dataType = galrarix.Schema.Field.CalDataType.DateTime;
                            }
                            else
                            {
                                // Spatial types are treated as strings whose output totals show a
                                // count instead of a sum.
                                if (f.sql.orginal.dataType.Equals("geography", StringComparison.OrdinalIgnoreCase))
                                {
                                    f.dataType = galrarix.Schema.Field.CalDataType.String;
                                    f.behaviour.output.showTotals = galrarix.Schema.Field.OutputShowTotal.Count;
                                }
                                else
                                {
                                    if (f.sql.orginal.dataType.Equals("geometry", StringComparison.OrdinalIgnoreCase))
                                    {
                                        f.dataType = galrarix.Schema.Field.CalDataType.String;
                                        f.behaviour.output.showTotals = galrarix.Schema.Field.OutputShowTotal.Count;
                                    }
                                }
                            }
                        }
                        #endregion

                        // Post-processing runs before the period clones are made, so the clones
                        // inherit its adjustments.
                        _PostProcessAttributes(f);
                        list.Add(f);

                        #region ... Special Case .. Period ... ... ... ... ...
                        // A period column keeps its own field and gains derived fields: From and
                        // To halves when a branch below matches, and always a text Period field.
                        // Each half's SQL name becomes an expression that casts the column to
                        // varchar, takes a fixed substring and casts it back, with {_Table.Alias}
                        // left as a placeholder. For column p of type period(date), f1's SQL name
                        // becomes cast(substr(cast({_Table.Alias}.p as varchar(28)),03,10) as
                        // date).
                        if (f.sql.orginal.dataType.StartsWith("period(", StringComparison.OrdinalIgnoreCase))
                        {
                            // Deep clones taken from the finished, post-processed field; only
                            // descriptions, SQL names and types are changed on them.
                            galrarix.Schema.Field.Item f1 = f.Clone(true);
                            f1.description.xntext += " (From)";
                            galrarix.Schema.Field.Item f2 = f.Clone(true);
                            f2.description.xntext += " (To)";

                            // PostgreSQL  Timestamp(3) WITH TIME ZONE
                            if (f.sql.orginal.dataType.ToLower().Contains("timestamp") && f.sql.orginal.dataType.ToLower().Contains("zone"))
                            {
                                // The checks run from most to least specific: timestamp with zone,
                                // timestamp, time with zone, time, date. Because timestamp
                                // contains time, moving a time check earlier would catch timestamp
                                // periods. A type matching none of them adds only the Period
                                // field.
                                f1.sql.name = "cast(substr(cast({_Table.Alias}." + f1.sql.name + " as varchar(72)),03,32) as timestamp)";
                                f1.sql.orginal.dataType = "timestamp";
                                f1.sql.dataType = galrarix.Schema.Field.SqlDataType.DateTime;
                                list.Add(f1);

                                f2.sql.name = "cast(substr(cast({_Table.Alias}." + f2.sql.name + " as varchar(72)),39,32) as timestamp)";
                                f2.sql.orginal.dataType = "timestamp";
                                f2.sql.dataType = galrarix.Schema.Field.SqlDataType.DateTime;
                                list.Add(f2);

                            }
                            else if (f.sql.orginal.dataType.ToLower().Contains("timestamp"))
                            {
                                f1.sql.name = "cast(substr(cast({_Table.Alias}." + f1.sql.name + " as varchar(60)),03,26) as timestamp)";
                                f1.sql.orginal.dataType = "timestamp";
                                list.Add(f1);

                                f2.sql.name = "cast(substr(cast({_Table.Alias}." + f2.sql.name + " as varchar(60)),33,26) as timestamp)";
                                f2.sql.orginal.dataType = "timestamp";
                                list.Add(f2);

                            }
                            // PostgreSQL  TIME[3] WITH TIME ZONE
                            else if (f.sql.orginal.dataType.ToLower().Contains("time") && f.sql.orginal.dataType.ToLower().Contains("zone"))
                            {
                                // f1 and f2 were cloned before this line, so each sets Time on
                                // itself below rather than inheriting it from f.
                                f.dataType = galrarix.Schema.Field.CalDataType.Time;
                                f1.sql.name = "cast(substr(cast({_Table.Alias}." + f1.sql.name + " as varchar(48)),03,21) as time)";
                                f1.sql.orginal.dataType = "time";
                                f1.sql.dataType = galrarix.Schema.Field.SqlDataType.DateTime;
                                f1.dataType = galrarix.Schema.Field.CalDataType.Time;
                                list.Add(f1);

                                f2.sql.name = "cast(substr(cast({_Table.Alias}." + f2.sql.name + " as varchar(48)),28,21) as time)";
                                f2.sql.orginal.dataType = "time";
                                f2.sql.dataType = galrarix.Schema.Field.SqlDataType.DateTime;
                                f2.dataType = galrarix.Schema.Field.CalDataType.Time;
                                list.Add(f2);

                            }
                            else if (f.sql.orginal.dataType.ToLower().Contains("time"))
                            {
                                // Same as the zoned time case, except the SQL enum of the halves
                                // is left as cloned from f.
                                f.dataType = galrarix.Schema.Field.CalDataType.Time;
                                f1.sql.name = "cast(substr(cast({_Table.Alias}." + f1.sql.name + " as varchar(38)),03,15) as time)";
                                f1.sql.orginal.dataType = "time";
                                f1.dataType = galrarix.Schema.Field.CalDataType.Time;
                                list.Add(f1);

                                f2.sql.name = "cast(substr(cast({_Table.Alias}." + f2.sql.name + " as varchar(38)),22,15) as time)";
                                f2.dataType = galrarix.Schema.Field.CalDataType.Time;
                                f2.sql.orginal.dataType = "time";
                                list.Add(f2);

                            }
                            else if (f.sql.orginal.dataType.ToLower().Contains("date"))
                            {
                                f1.sql.name = "cast(substr(cast({_Table.Alias}." + f1.sql.name + " as varchar(28)),03,10) as date)";
                                f1.sql.orginal.dataType = "date";
                                list.Add(f1);

                                f2.sql.name = "cast(substr(cast({_Table.Alias}." + f2.sql.name + " as varchar(28)),17,10) as date)";
                                f2.sql.orginal.dataType = "date";
                                list.Add(f2);

                            }

                            // Cloned after the branches, then reset to a String calc type, Text
                            // SQL type, varchar raw type and length 75, while keeping the plain
                            // column name as its SQL name.
                            galrarix.Schema.Field.Item f3 = f.Clone(true);
                            f3.description.xntext += " (Period)";
                            f3.dataType = galrarix.Schema.Field.CalDataType.String;
                            f3.sql.dataType = galrarix.Schema.Field.SqlDataType.Text;
                            f3.sql.length = 75;
                            f3.sql.orginal.dataType = "varchar";
                            list.Add(f3);

                        }
                        #endregion

                    }
                    catch (Exception e)
                    {
                        // The message names the table, the nearest column, the error and the full
                        // query text, which helps tie a failure to a query row.
                        galrarix.Debug.Log.ShowError(GetType().FullName + "." + System.Reflection.MethodInfo.GetCurrentMethod().Name, "Table:" + tableName + " Near Column: " + currentField + "\r\n" + e.Message + "\r\n\r\n" + sqlText);
                    }
                }
                #endregion

                #region ... BaseCode on SQL Name ...
                // With baseCodeOnSql, only items whose code is still empty get one built from the
                // SQL name with double quotes removed, and existing codes are kept. Otherwise
                // CodesCreateUniqueList runs over the whole list.
                if (baseCodeOnSql)
                {
                    foreach (galrarix.Schema.Field.Item ff in list.items)
                    {
                        if (ff.code.Length == 0)
                        {
                            ff.code = galrarix.Library.Strings.CodeGroomForInvalidCharsBasedOnColumn(ff.sql.name).Replace("\"", "");
                        }
                    }
                }
                else
                {
                    list.CodesCreateUniqueList("");
                }
                #endregion

                return list;

            }
            catch (Exception e)
            {
                // Catches failures outside the per-row try, such as the query failing to open, and
                // returns the fields gathered so far.
                galrarix.Debug.Log.ShowError(GetType().FullName + "." + System.Reflection.MethodInfo.GetCurrentMethod().Name, "Table:" + tableName + "\r\n" + e.Message + "\r\n\r\n" + sqlText);
                return list;

            }
            finally
            {
                // Runs on every exit, including the provider fallbacks, where instance and reader
                // are still null.
                galrarix.Access.DataReaderClose(instance, reader);
            }
        }

        /// <summary>
        /// Reads the OLE DB columns schema collection on a connection of its own and keeps rows
        /// that pass the tableName filter.
        /// </summary>
        private galrarix.Schema.Field.List _ReadUsingOleDbGetSchema(galrarix.Connection.ItemDetails connDetails, string tableSchema, string tableName)
        {
            System.Data.OleDb.OleDbConnection conn = null;
            galrarix.Schema.Field.List list = new galrarix.Schema.Field.List(null);

            try
            {
                // Only the connection string comes from a new instance; the OleDbConnection itself
                // is opened here and closed in finally.
                conn = new System.Data.OleDb.OleDbConnection(connDetails.CreateInstance().connectionString);
                conn.Open();

                System.Data.DataTable ss = null;

                // An empty tableName fetches every column the provider reports. Otherwise the
                // restriction array puts tableName third, the table-name slot in the catalog,
                // schema, table, column order. A null tableName throws here and the catch below
                // returns an empty list.
                if (tableName.Length == 0)
                {
                    ss = conn.GetSchema("columns");
                }
                else
                {
                    string[] restrictions = new string[] { null, null, tableName, null };
                    ss = conn.GetSchema("columns", restrictions);
                }

                string[] abbs = galrarix.Library.Strings.AbbrevationsGet();

                foreach (System.Data.DataRow r in ss.Rows)
                {
                    galrarix.Schema.Field.Item f = new galrarix.Schema.Field.Item();

                    // Row values are taken by position: tabSchema holds index 2 and colName index
                    // 3.
                    string tabCatalog = r.ItemArray[1].ToString();
                    string tabSchema =  r.ItemArray[2].ToString();
                    string colName =    r.ItemArray[3].ToString();
                    int    colLength =  galrarix.Library.Data.ValInt(r.ItemArray[6]);

                    // The index 6 length is replaced by the index 13 value whenever ValInt on it
                    // succeeds; if it throws, the index 6 value stays.
                    try { colLength = galrarix.Library.Data.ValInt(r.ItemArray[13]); } catch { }

                    try { f.sql.orginal.ordinal = (short)galrarix.Library.Data.ValInt(r.ItemArray[6]); } catch { }

                    string colDescription = "";
                    try
                    {
                        // A description from index 27 is used when present, and text equal to
                        // <null> counts as none. The try also absorbs an index past the row's
                        // width.
                        if (r.ItemArray[27] != null)
                        {
                            colDescription = galrarix.Library.Strings.FormatObject(r.ItemArray[27]).Trim();
                            if (colDescription.Equals("<null>"))
                            {
                                colDescription = "";
                            }
                        }
                    }
                    catch { }

                    try { if (r.ItemArray[10] != null) { f.sql.isNullable = galrarix.Library.Data.IsYes(r.ItemArray[10]); } } catch { }

                    // Index 11 is unboxed straight to OleDbType, and the enum member name, such as
                    // Integer or VarWChar, is stored as the raw type. This line has no guard of
                    // its own, so a value of another type ends the whole read through the outer
                    // catch.
                    System.Data.OleDb.OleDbType columnSqlType = (System.Data.OleDb.OleDbType)r.ItemArray[11];

                    // A tableName of length 0 or 1 lets every row through; a longer name must
                    // equal the index 2 value, ignoring case.
                    if ((tableName.Length <= 1) || (tableName.ToUpper().Equals(tabSchema.ToUpper())))
                    {
                        f.category = galrarix.Schema.Field.Category.Field;
                        f.sql.orginal.name = colName;
                        f.sql.name = colName;
                        f.sql.length = colLength;

                        // Excel and CSV sources, and ExcelXLSX only when the platform is Other,
                        // always wrap the name in the configured prefix and suffix.
                        if ((connDetails.platform == galrarix.Connection.Platform.Other && connDetails.code.Equals("ExcelXLSX", StringComparison.OrdinalIgnoreCase)) || 
                            connDetails.code.Equals("Excel", StringComparison.OrdinalIgnoreCase) ||
                            connDetails.code.Equals("CSV", StringComparison.OrdinalIgnoreCase))
                        {
                            f.sql.name = connDetails.sqlAttributes.namePrefix + colName + connDetails.sqlAttributes.nameSuffix;
                        }
                        else
                        {
                            // MsSQLMDF wraps the name only when a prefix is configured; every
                            // other source keeps the bare name.
                            if (connDetails.platform == galrarix.Connection.Platform.MsSQLMDF)
                            {
                                if (connDetails.sqlAttributes.namePrefix.Length > 0)
                                {
                                    f.sql.name = connDetails.sqlAttributes.namePrefix + colName + connDetails.sqlAttributes.nameSuffix;
                                }
                            }
                        }

                        // The code is built from the bare column name, not from the wrapped SQL
                        // name.
                        f.code = galrarix.Library.Strings.CodeGroomForInvalidChars(f.sql.orginal.name);

                        if (colDescription.Length > 0)
                        {
                            f.description.xntext = colDescription;
                        }
                        else
                        {
                            f.description.xntext = galrarix.Library.Strings.TranformObjectNameIntoDescription(f.sql.orginal.name, abbs);
                        }
                        f.sql.orginal.dataType = columnSqlType.ToString();
                        f.sql.dataType = f.sql.GetDataTypeBasedOnSqlDataType(f.sql.orginal.dataType.ToString());
                        f.dataType = f.GetDataTypeBasedOnSqlEnumDataType(ref f.sql.dataType, f.sql.orginal.dataType, f.description.xntext);

                        // Autoset identity, assume.
                        if (f.sql.dataType==galrarix.Schema.Field.SqlDataType.Integer)
                        {
                            // Identity is guessed here: an Integer column whose code is ID, in any
                            // case, is marked as identity, since no identity flag is read on this
                            // path.
                            if (f.code.Equals("ID", StringComparison.OrdinalIgnoreCase))
                            {
                                f.sql.isIdentity = true;
                            }
                        }

                        _PostProcessAttributes(f);
                        list.Add(f);

                    }
                }

                return list;
            }
            catch (Exception ee)
            {
                // Logs only the message; the list returned may be partly filled.
                galrarix.Debug.Log.ShowError(GetType().FullName + "." + System.Reflection.MethodInfo.GetCurrentMethod().Name, ee.Message);
                return list;
            }
            finally
            {
                if (conn != null)
                {
                    conn.Close();
                }
            }
        }
        /// <summary>
        /// Reads the ODBC columns schema collection, with a second route through a catalog query
        /// when GetSchema itself throws.
        /// </summary>
        private galrarix.Schema.Field.List _ReadUsingODBCGetSchema(galrarix.Connection.ItemDetails connDetails, string tableSchema, string tableName)
        {
            galrarix.Connection.ItemInstance instance = null;
            System.Data.Odbc.OdbcConnection conn = null;
            galrarix.Schema.Field.List list = new galrarix.Schema.Field.List(null);

            try
            {
                // The instance is kept because the catalog query below runs through
                // galrarix.Access on it.
                instance = connDetails.CreateInstance();

                conn = new System.Data.Odbc.OdbcConnection(instance.connectionString);
                conn.Open();

                System.Data.DataTable ss = null;
                string[] abbs = galrarix.Library.Strings.AbbrevationsGet();

                try
                {
                    // Same restriction scheme as the OLE DB reader: empty tableName for all
                    // columns, otherwise tableName in the third slot.
                    if (tableName.Length == 0)
                    {
                        ss = conn.GetSchema("columns");
                    }
                    else
                    {
                        string[] restrictions = new string[] { null, null, tableName, null };
                        ss = conn.GetSchema("columns", restrictions);
                    }
                }
                catch
                {
                    // When GetSchema throws and the driver name starts with fmodbc, columns come
                    // from the catalog table named in c2, with tableName quoted by QuoteProtect.
                    // With any other driver ss stays null, ss.Rows throws below, and the outer
                    // catch returns an empty list.
                    if (conn.Driver.StartsWith("fmodbc", StringComparison.OrdinalIgnoreCase))
                    {
                        #region ... Get Config from FM Database .. ... ... ... 
                        // https://help.claris.com/en/pro-help/content/odbc-jdbc-schema-table-views.html
                        string c2 = "select * from FileMaker_Fields where TableName=" + galrarix.Library.Data.QuoteProtect(tableName, "'");

                        System.Data.IDataReader reader = galrarix.Access.DataReaderOpen(instance, c2);

                        #region ... Variables ...
                        short ordinal = 0;
                        #endregion

                        #region ... Process .. ... ... ... ... ... ... ...
                        while (reader.Read())
                        {
                            ordinal++;

                            galrarix.Schema.Field.Item f2 = new galrarix.Schema.Field.Item();
                            f2.ID = Guid.NewGuid();
                            f2.category = galrarix.Schema.Field.Category.Field;
                            // Index 1 is the field name and index 2 its type. The SQL name is that
                            // name in double quotes, so Order Date becomes "Order Date".
                            f2.sql.orginal.name = reader.GetValue(1).ToString().Trim();
                            f2.sql.name = "\"" + f2.sql.orginal.name + "\"";

                            string s2 = reader.GetValue(2).ToString().Trim();
                            f2.code = galrarix.Library.Strings.CodeGroomForInvalidChars(f2.sql.orginal.name);
                            f2.description.xntext = galrarix.Library.Strings.TranformObjectNameIntoDescription(f2.sql.orginal.name, abbs);
                            f2.sql.orginal.dataType = s2;
                            f2.sql.dataType = f2.sql.GetDataTypeBasedOnSqlDataType(f2.sql.orginal.dataType.ToString());
                            f2.dataType = f2.GetDataTypeBasedOnSqlEnumDataType(ref f2.sql.dataType, f2.sql.orginal.dataType, f2.description.xntext);
                            f2.sql.orginal.ordinal = ordinal;

                            _PostProcessAttributes(f2);
                            list.Add(f2);

                        }
                        #endregion

                        // Returns directly, skipping the schema-row processing below, so these
                        // items carry no nullable, length or identity values.
                        return list;
                        #endregion
                    }
                }

                #region ... Set Type ...
                // Used when a row gives no type text: varchar for PostgreSQL or the Snowflake
                // code, nvarchar otherwise.
                string defaultType = "nvarchar";
                if (instance.IsPostgreSQL || instance.code.Equals("Snowflake"))
                {
                    defaultType = "varchar";
                }
                #endregion

                #region ... Process ...
                foreach (System.Data.DataRow r in ss.Rows)
                {
                    galrarix.Schema.Field.Item f = new galrarix.Schema.Field.Item();

                    string tabCatalog = r.ItemArray[1].ToString();
                    string tabSchema =  r.ItemArray[2].ToString();
                    string colName =    r.ItemArray[3].ToString();
                    int    colLength =  galrarix.Library.Data.ValInt(r.ItemArray[6]);
                    // Nullable and ordinal come from indexes 17 and 16. These and the values above
                    // are read for every row, before the table filter.
                    bool   isNullable = galrarix.Library.Data.IsYes(r.ItemArray[17]);
                    int    colOrdinal = galrarix.Library.Data.ValInt(r.ItemArray[16]);
                    string dataKind =   defaultType;

                    // The type text comes from index 5 and falls back to defaultType when it is
                    // missing or blank.
                    try { dataKind = r.ItemArray[5].ToString().Trim(); } catch { }
                    if (dataKind.Length==0)
                    {
                        dataKind = defaultType;
                    }
                
                    // A type such as INT IDENTITY marks the field as identity and is reduced to
                    // int; only in this case is the type text lower-cased.
                    if (dataKind.ToLower().Contains("identity"))
                    {
                        dataKind = dataKind.ToLower().Replace("identity","").Trim();
                        f.sql.isIdentity = true;

                    }

                    // Percent signs are stripped from tableName before comparing, so Orders%
                    // matches a row whose index 2 value is ORDERS. The GetSchema restriction above
                    // still receives the name with the percent sign.
                    if ((tableName.Length <= 1) || (tabSchema.ToUpper().Equals(tableName.Replace("%","").ToUpper())))
                    {
                        f.sql.orginal.ordinal = (short)colOrdinal;
                        f.sql.isNullable = isNullable;
                        f.category = galrarix.Schema.Field.Category.Field;
                        f.sql.orginal.name = colName;
                        f.sql.name = colName;
                        f.sql.length = colLength;

                        // Same naming rule as the OLE DB reader: wrap for Excel and CSV sources,
                        // and for MsSQLMDF only when a prefix is set.
                        if ((connDetails.platform == galrarix.Connection.Platform.Other && connDetails.code.Equals("ExcelXLSX", StringComparison.OrdinalIgnoreCase)) || 
                            connDetails.code.Equals("Excel", StringComparison.OrdinalIgnoreCase) ||
                            connDetails.code.Equals("CSV", StringComparison.OrdinalIgnoreCase))
                        {
                            f.sql.name = connDetails.sqlAttributes.namePrefix + colName + connDetails.sqlAttributes.nameSuffix;
                        }
                        else
                        {
                            if (connDetails.platform == galrarix.Connection.Platform.MsSQLMDF)
                            {
                                if (connDetails.sqlAttributes.namePrefix.Length > 0)
                                {
                                    f.sql.name = connDetails.sqlAttributes.namePrefix + colName + connDetails.sqlAttributes.nameSuffix;
                                }
                            }
                        }

                        f.code = galrarix.Library.Strings.CodeGroomForInvalidChars(f.sql.orginal.name);
                        f.description.xntext = galrarix.Library.Strings.TranformObjectNameIntoDescription(f.sql.orginal.name, abbs);
                        f.sql.orginal.dataType = dataKind;
                        f.sql.dataType = f.sql.GetDataTypeBasedOnSqlDataType(f.sql.orginal.dataType.ToString());
                        f.dataType = f.GetDataTypeBasedOnSqlEnumDataType(ref f.sql.dataType, f.sql.orginal.dataType, f.description.xntext);

                        _PostProcessAttributes(f);
                        list.Add(f);
                    }
                }
                #endregion

                // Rows that fail the table filter add nothing, so a mismatched name yields an
                // empty list without an error.
                return list;
            }
            catch (Exception ee)
            {
                // Also reached when ss is null after a failed GetSchema on a driver that has no
                // fallback.
                galrarix.Debug.Log.ShowError(GetType().FullName + "." + System.Reflection.MethodInfo.GetCurrentMethod().Name, ee.Message);
                return list;
            }
            finally
            {
                if (conn!=null)
                {
                    conn.Close();
                }
            }
        }
        /// <summary>
        /// Reads columns through galrarix.Access and the Eval library's AdoNetConnectionGetSchema
        /// instead of a provider connection object.
        /// </summary>
        private galrarix.Schema.Field.List _ReadUsingCDataODataGetSchema(galrarix.Connection.ItemDetails connDetails, string tableSchema, string tableName)
        {
            // This is an ODATA View and not an ODATA Table - hence can't use standard GetSchema('columns') as it is not supported and will crash SQL driver for open


            galrarix.Connection.ItemInstance instance = null;
            galrarix.Schema.Field.List list = new galrarix.Schema.Field.List(null);

            try
            {
                instance = connDetails.CreateInstance();
                // The connection is opened and checked before the schema request, and it is
                // released by ConnectionClose in finally.
                galrarix.Access.Open(instance);
                galrarix.Access.Check(instance);

                galrarix.Eval.Library evalLibrary = new galrarix.Eval.Library();

                System.Data.DataTable ss = null;

                // With no table name, the result is taken with as, so a non-DataTable result
                // becomes null and fails at ss.Rows. With a name, the direct cast throws instead.
                // Either way the outer catch returns an empty list.
                if (tableName.Length == 0)
                {
                    ss = evalLibrary.AdoNetConnectionGetSchema(instance, "COLUMNS", null) as System.Data.DataTable;
                }
                else
                {
                    string[] restrictions = new string[] { null, null, tableName, null };
                    ss = (System.Data.DataTable)evalLibrary.AdoNetConnectionGetSchema(instance, "COLUMNS", restrictions);
                }


                string[] abbs = galrarix.Library.Strings.AbbrevationsGet();

                foreach (System.Data.DataRow r in ss.Rows)
                {
                    galrarix.Schema.Field.Item f = new galrarix.Schema.Field.Item();
                    // Positions read: 2 tabSchema, 3 name, 6 nullable, 7 type, 8 length, 22
                    // auto-increment and 24 primary key.
                    string tabElement = r.ItemArray[1].ToString();
                    string tabSchema =  r.ItemArray[2].ToString();
                    string colName =    r.ItemArray[3].ToString();
                    int    colLength =  galrarix.Library.Data.ValInt(r.ItemArray[8]);

                    string    dataKind =   galrarix.Library.Strings.FormatObject(r.ItemArray[7]);
                    bool isNullable = galrarix.Library.Data.IsYes(r.ItemArray[6]);

                    bool isPrimaryKey = galrarix.Library.Data.IsYes(r.ItemArray[24]);
                    bool isAutoIncrement = galrarix.Library.Data.IsYes(r.ItemArray[22]);

                    if ((tableName.Length <=1) || (tableName.ToUpper().Equals(tabSchema.ToUpper())))
                    {
                        f.category = galrarix.Schema.Field.Category.Field;
                        f.sql.orginal.name = colName;
                        f.sql.name = colName;
                        f.sql.length = colLength;

                        // Unlike the other readers, the prefix and suffix are always applied here,
                        // replacing the bare name set two lines above; with both empty, the name
                        // is unchanged.
                        f.sql.name = connDetails.sqlAttributes.namePrefix + colName + connDetails.sqlAttributes.nameSuffix;
                        f.sql.isNullable = isNullable;
                        // The primary-key flag is stored as sql.isUnique.
                        f.sql.isUnique = isPrimaryKey;

                        f.code = galrarix.Library.Strings.CodeGroomForInvalidChars(f.sql.orginal.name);
                        f.description.xntext = galrarix.Library.Strings.TranformObjectNameIntoDescription(f.sql.orginal.name, abbs);
                        f.sql.orginal.dataType = dataKind.ToString();
                        f.sql.dataType = f.sql.GetDataTypeBasedOnSqlDataType(f.sql.orginal.dataType.ToString());
                        f.dataType = f.GetDataTypeBasedOnSqlEnumDataType(ref f.sql.dataType, f.sql.orginal.dataType, f.description.xntext);

                        // Identity is set only for auto-increment Integer columns, and then it
                        // takes the primary-key flag, so an auto-increment integer that is not a
                        // key stays non-identity.
                        if (isAutoIncrement && (f.sql.dataType == galrarix.Schema.Field.SqlDataType.Integer))
                        {
                            f.sql.isIdentity = isPrimaryKey;
                        }

                        _PostProcessAttributes(f);
                        list.Add(f);
                    }
                }
                return list;
            }
            catch (Exception ee)
            {
                galrarix.Debug.Log.ShowError(GetType().FullName + "." + System.Reflection.MethodInfo.GetCurrentMethod().Name, ee.Message);
                return list;
            }
            finally
            {
                // The instance passed here is null if CreateInstance threw.
                galrarix.Access.ConnectionClose(instance);
            }
        }

        /// <summary>
        /// Sets output, filter and visibility defaults from the mapped calc type; calc types
        /// without a case here are left untouched. Every reader calls it before adding a column
        /// item.
        /// </summary>
        private void _PostProcessAttributes(galrarix.Schema.Field.Item i)
        {
            switch (i.dataType)
            {
                case galrarix.Schema.Field.CalDataType.Decimal:
                    // Decimal fields total by sum in output.
                    i.behaviour.output.showTotals = galrarix.Schema.Field.OutputShowTotal.Sum;
                    break;
                
                case galrarix.Schema.Field.CalDataType.Boolean:
                    // Boolean fields get an unrestricted filter with automatic validation and an
                    // empty buffer, then become String fields, so no item leaves this method with
                    // the Boolean calc type.
                    i.behaviour.filter.restrict = galrarix.Schema.Field.FilterRestrictions.None;
                    i.behaviour.filter.validationMethod = galrarix.Schema.Field.FilterValidationMethod.Auto;
                    i.behaviour.filter.validationBuffer = "";
                    i.dataType = galrarix.Schema.Field.CalDataType.String;
                    break;
                case galrarix.Schema.Field.CalDataType.Binary:
                    // The lower-cased original name is tested against the picture, sound and video
                    // keyword lists in that order. Each match overwrites the one before, so a name
                    // matching both the picture and video lists ends as BinaryVideo.
                    if (galrarix.Library.Strings.MatchFoundInList(i.sql.orginal.name.ToLower(), true, new string[] { "pic", "photo", "image", "jpeg", "jpg", "gif", "tiff" }, true))
                    {
                        i.dataType = galrarix.Schema.Field.CalDataType.BinaryPicture;
                    }
                    if (galrarix.Library.Strings.MatchFoundInList(i.sql.orginal.name.ToLower(), true, new string[] { "sound", "mp3" }, true))
                    {
                        i.dataType = galrarix.Schema.Field.CalDataType.BinarySound;
                    }
                    if (galrarix.Library.Strings.MatchFoundInList(i.sql.orginal.name.ToLower(), true, new string[] { "video", "mp4", "avi", "movie" }, true))
                    {
                        i.dataType = galrarix.Schema.Field.CalDataType.BinaryVideo;
                    }
                    // Whatever the refinement, binary fields are hidden and suppressed from
                    // filtering.
                    i.behaviour.filter.restrict = galrarix.Schema.Field.FilterRestrictions.Suppress;
                    i.visible = false;
                    break;


                case galrarix.Schema.Field.CalDataType.BinaryPicture:
                    // Items the mapper already typed BinaryPicture get the same hiding.
                    // BinarySound and BinaryVideo coming straight from the mapper have no case and
                    // keep their defaults.
                    i.behaviour.filter.restrict = galrarix.Schema.Field.FilterRestrictions.Suppress;
                    i.visible = false;
                    break;
            }
        }
    }
}
