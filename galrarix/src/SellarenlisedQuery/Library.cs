/*
 * Builds, checks and fills the SQL tables of a query-result database on either SQL Server or
 * PostgreSQL, with every engine difference chosen by an IsPostgreSQL flag on the database item or
 * the connection. Name helpers produce quoted table names that the schema builder, index helpers
 * and loaders all reuse. SqlTableDataRefresh is the entry point for a refresh: it applies
 * clear-down, delta, filter-parameter, output-override and delete settings to a clone of the seed
 * query, then hands the clone to SqlTableDataRefreshBlockLoad or straight to
 * SqlTableDataRefreshExecute. That method repairs or creates the table, empties it or a _temp
 * copy, streams query rows in blocks, then rebuilds indexes and swaps the copy in. Scripts carry
 * GO separators and run through SqlScriptExecute.
 */
using System;
using System.Text;
using System.IO;
using System.Collections;
using System.Data;
using System.Diagnostics;

namespace galrarix.SellarenlisedQuery
{
    public class Library
    {
        /// <summary>
        /// Core handed to query processors, expression evaluators, the gateway and session closing.
        /// Only the two-argument constructor sets it here; after the parameterless constructor it
        /// stays null, and every method that reaches it then throws.
        /// </summary>
        internal Core _core = null;
        /// <summary>
        /// Target database item. It supplies the database name, the engine flag read through
        /// IsPostgreSQL(), the connection details (_conDetails, _dbName), the settings store and
        /// the refresh start and finish bookkeeping. Nearly every method dereferences it, so it
        /// must be set before any helper is called.
        /// </summary>
        private SellarenlisedQuery.Database.Item _mqDatabase = null;
        /// <summary>
        /// Leaves _core and _mqDatabase null. _mqDatabase is private and only the other constructor
        /// assigns it, so the SQL helpers throw on an instance built this way.
        /// </summary>
        public Library()
        {

        }
        /// <summary>
        /// Both arguments are stored as given, with no null checks. A null mqDatabase shows up
        /// later as a NullReferenceException in the first helper that needs the database name or
        /// the engine flag.
        /// </summary>
        public Library(Core core, SellarenlisedQuery.Database.Item mqDatabase)
        {
            _core = core;
            _mqDatabase = mqDatabase;
        }
        /// <summary>
        /// Returns the database item's name, optionally wrapped in SQL Server square brackets, e.g.
        /// Sales becomes [Sales]. PostgreSQL callers that need quoting either take the bare name or
        /// swap the brackets for double quotes themselves, as SqlDatabaseDrop does.
        /// </summary>
        public string SqlDatabaseNameGet(bool withBrackets)
        {
            if (withBrackets)
            {
                return "[" + _mqDatabase.DatabaseNameGet() + "]";
            }
            else
            {
                return _mqDatabase.DatabaseNameGet();
            }

        }
        /// <summary>
        /// Produces the quoted, schema-qualified name of the table behind mqItem. The raw name
        /// comes from the data model, optional placeholder resolution rewrites it, and then
        /// bracketing, a dbo schema prefix, engine conversion and an optional database prefix
        /// follow in that order. Trace on SQL Server with withSchema true: Orders becomes [Orders],
        /// then [dbo].[Orders], then [Sales].[dbo].[Orders]. On PostgreSQL the same input ends as
        /// "public"."Orders" and withSchema has no effect.
        /// </summary>
        public string SqlTableNameGet(SellarenlisedQuery.Table.Item mqItem, bool withSchema, bool suppressResolve, String mode)
        {
            String fullTableName = mqItem.dataModel.TableNameGet();

            // SqlTableCreateSchemaGet passes suppressResolve true, so placeholders stay in the
            // name while the CREATE script is built. That method resolves the whole finished
            // script with one Parse at the end instead.
            if (suppressResolve == false)
            {
                // Only names that contain a brace placeholder or a ## marker go through the
                // Resolver. Plain names skip it and keep their exact text.
                if (fullTableName.Contains("{") || fullTableName.Contains("##"))
                {

                    galrarix.Library.Resolver res = new galrarix.Library.Resolver();
                    res._tableItem = mqItem.dataModel.tableItem;
                    // A null mode leaves the Resolver's own default mode untouched, while an empty
                    // string selects the update mode. SqlTableNameFullGet and the index helpers
                    // pass an empty string, so they always resolve in update mode.
                    if (mode != null)
                    {
                        if (mode.Length > 0) { res._sellarenlisedQueryMode = mode; }
                        else { res._sellarenlisedQueryMode = "SellarenlisedQueryUpdate"; }
                    }
                    string s = fullTableName;
                    // Parse rewrites the local copy by reference, so the table item's stored name
                    // is not changed here.
                    res.Parse(ref s);
                    // Resolved text can contain doubled or stray spaces from substituted values.
                    // Whitespace is groomed and trimmed before the quoting checks below inspect
                    // the characters.
                    fullTableName = galrarix.Library.Strings.GroomWhiteSpace(s).Trim();
                }
            }


            // A name is bracketed only when it has no bracket, dot or double quote, i.e. when it
            // looks like a single unquoted identifier. Orders becomes [Orders], while [Orders] or
            // "Orders" stay as written.
            if(!fullTableName.Contains("[") && !fullTableName.Contains(".") && !fullTableName.Contains("\""))
            {
                fullTableName = "[" + fullTableName + "]";
            }

            // Any name that does not already carry the quoted PostgreSQL public schema gets the
            // SQL Server dbo schema in front. On PostgreSQL the next step converts that prefix to
            // "public", so both engines end with a schema-qualified name.
            if(!fullTableName.Contains("\"public\"."))
            {
                fullTableName = "[dbo]." + fullTableName;
            }

            if (_mqDatabase.IsPostgreSQL())
            {
                // Converts SQL Server quoting to PostgreSQL quoting. [dbo] and "dbo" become
                // "public", then every remaining bracket becomes a double quote. Example:
                // [dbo].[Order Lines] becomes "public"."Order Lines". No database prefix is added
                // on this engine, whatever withSchema says.
                fullTableName = fullTableName.Replace("[dbo]", "\"public\"").Replace("\"dbo\"", "\"public\"").Replace("[", "\"").Replace("]", "\"");
            }
            else
            {
                // Here withSchema means the database name, giving a three-part name such as
                // [Sales].[dbo].[Orders]. The bulk loader and the delete and MAX queries use this
                // full form.
                if (withSchema)
                    fullTableName = SqlDatabaseNameGet(true) + "."+fullTableName;
            }
            return fullTableName;

        }
        /// <summary>
        /// Shorthand for the three-part, resolved name in update mode; SqlTableNameGet turns the
        /// empty mode string into update mode. It is used as the bulk copy destination, as the
        /// sp_helpindex argument and in error messages.
        /// </summary>
        public string SqlTableNameFullGet(SellarenlisedQuery.Table.Item mqItem)
        {
            return SqlTableNameGet(mqItem, true, false,"");
        }
        public bool SqlDatabaseIsOldVersion(Connection.ItemInstance conn)
        {
            bool isOldVersion = false;
            IDataReader reader = null;

            try
            {
                // Returning from inside the try still runs the finally block. The reader is still
                // null there, so nothing is closed.
                if (conn.IsPostgreSQL)
                    return false;
                string sqlCmd = "SELECT @@VERSION";
                // The connection is only used here, never closed; whoever supplied conn keeps
                // ownership of it.
                reader = Access.DataReaderOpen(conn, sqlCmd);
                while (reader.Read())
                {
                    string s = galrarix.Library.Strings.FormatObject(reader.GetValue(0));
                    // A plain substring test on the returned text. Every row read is tested, and
                    // one hit is enough to set the flag.
                    if (s.Contains("2005") || s.Contains("2000"))
                    {
                        isOldVersion = true;
                    }

                }
            }
            catch
            {

            }
            finally
            {
                // Closing has its own try, so a failure while closing cannot replace the computed
                // answer with an exception.
                try { if (reader != null && !reader.IsClosed) { reader.Close(); } }
                catch { }
            }

            return isOldVersion;

        }
        /// <summary>
        /// Runs sqlCmd and returns the first column of the last row read, formatted by
        /// FormatObject. No rows, or any failure while opening or reading, leaves the empty string.
        /// A formatted value equal to &lt;null&gt; is returned as a real null.
        /// </summary>
        public string SqlDatabaseGetSelectStringResult(Connection.ItemInstance conn, string sqlCmd)
        {
            IDataReader reader = null;
            string result = "";

            try
            {

                reader = Access.DataReaderOpen(conn, sqlCmd);
                // Each row overwrites result, so with several rows the last one wins, not the
                // first.
                while (reader.Read())
                {
                    result = galrarix.Library.Strings.FormatObject(reader.GetValue(0));
                }
            }
            catch
            {

            }
            finally
            {
                // The reader is closed in its own guard; the connection stays open for the caller.
                try { if (reader != null && !reader.IsClosed) { reader.Close(); } }
                catch { }
            }
            // Empty string and null are therefore different answers. Empty means nothing was read
            // or an error occurred; null means a value was read and formatted as <null>.
            if (result.Equals("<null>"))
                return null;
            else
                return result;

        }

        /// <summary>
        /// Probes for the table by running a select that can never return rows; if the statement
        /// executes, the table is taken to exist. Any exception, not only a missing-table error,
        /// gives false and is optionally logged. SqlTableDataRefreshExecute reacts to false by
        /// generating and running the full create script.
        /// </summary>
        public bool SqlTableExistsCheck(Connection.ItemInstance conn, string tableCode, string sqlTableFullName, bool logErrorIfNotPresent)
        {
            bool exists = true;
            try
            {
                // The 1=2 predicate makes the server compile the statement against the table, so
                // an unknown name fails, while no data is read.
                string sql = "select * from " + sqlTableFullName + " where 1=2";
                Access.ExecuteCommand(conn, sql);
            }
            catch (Exception ex)//ignore
            {
                exists = false;
                if (logErrorIfNotPresent == true)
                {
                    galrarix.Debug.Log.Error("SellarenlizedQueries:SqlTableExistsCheck", "MQ Database Table was missing! Will try and auto repair this issue\r\n" + "Table Code:" + tableCode + " SQL Table:" + sqlTableFullName + "\r\n" + "This does mean the data will be reset and a complete refresh will occure.\r\n" + "Error:" + ex.Message);
                }
            }
            return exists;
        }

        /// <summary>
        /// Decides whether the table still has its key index. It lists the table's indexes through
        /// a catalog query on PostgreSQL or sp_helpindex on SQL Server. The check needs at least
        /// one non-empty index name and one name ending in _SLMQ_Id or _pkey, compared
        /// case-insensitively. A failed query also counts as missing, and its message is kept for
        /// the log entry. sqlDabaseSchema must be a database name usable after USE, e.g. the
        /// bracketed name.
        /// </summary>
        public bool SqlTablePrimeIndexExistsCheck(Connection.ItemInstance conn, SellarenlisedQuery.Table.Item mqTi, string sqlDabaseSchema, bool logErrorIfNotPresent)
        {


            bool exists = true;
            string errorMessage = "";
            string sql = "";

            IDataReader reader = null;
            int indexCount = 0;
            try
            {
                if (conn.IsPostgreSQL)
                {
                    // Returns one row per index with the same column positions as sp_helpindex:
                    // the index name, a null filler where sp_helpindex has its description, and
                    // the comma-separated quoted column list. Readers can therefore use positions
                    // 0 and 2 on both engines. relname holds the bare table name, so the schema
                    // prefix and quotes are stripped first: "public"."Orders" is matched as
                    // 'Orders' through SqlChar.
                    sql = "SELECT i.relname AS index_name,null as Dummy, array_to_string(array_agg(quote_ident(a.attname)), ', ') AS column_list\nFROM pg_index idx\nJOIN pg_class i ON i.oid = idx.indexrelid\nJOIN pg_class t ON t.oid = idx.indrelid\nJOIN pg_attribute a ON a.attrelid = t.oid AND a.attnum = ANY(idx.indkey)\nWHERE t.relname = " + galrarix.Library.Data.SqlChar(SqlTableNameFullGet(mqTi).Replace("\"public\".", "").Replace("\"", "")) + " AND t.relkind = 'r'\nGROUP BY i.relname\n";

                }
                else
                {
                    // USE and sp_helpindex are sent as one command text, so the procedure runs in
                    // the database named by sqlDabaseSchema. The table argument is the full
                    // three-part name from SqlTableNameFullGet.
                    sql = "USE " + sqlDabaseSchema + "\r\nEXEC sp_helpindex N'" + SqlTableNameFullGet(mqTi) + "'";
                }
                reader = Access.DataReaderOpen(conn, sql);
                bool foundPrimeIndex = false;
                while (reader.Read())
                {
                    String IndexName = galrarix.Library.Strings.FormatObject(reader.GetValue(0));
                    // _pkey is PostgreSQL's default name suffix for a primary key constraint,
                    // which a SERIAL PRIMARY KEY column from the create script produces. _SLMQ_Id
                    // is the suffix the SQL Server identity index gets when the identity column's
                    // original name is SLMQ_Id.
                    if (IndexName.EndsWith("_SLMQ_Id", StringComparison.OrdinalIgnoreCase)
                        || IndexName.EndsWith("_pkey", StringComparison.OrdinalIgnoreCase))
                    {
                        foundPrimeIndex = true;
                    }
                    // indexCount ignores rows whose name formats to empty, so a table with only
                    // unnamed entries still counts as having no index.
                    if (string.IsNullOrEmpty(IndexName) == false)
                    {
                        indexCount++;
                    }
                }

                // Either condition alone makes the index count as missing. A table with other
                // indexes but no key-named index still fails the check.
                if (indexCount == 0 || foundPrimeIndex == false)
                {
                    exists = false;
                }
            }
            catch (Exception ex)//ignore
            {
                errorMessage = ex.Message;
                exists = false;
            }
            finally
            {
                // The reader is closed through Access in finally, also when the open itself threw
                // and reader is still null.
                Access.DataReaderClose(conn, reader);
            }
            if (exists == false & logErrorIfNotPresent == true)
            {
                // Logged only when the caller asks for it. The same branch covers a missing key
                // index and a failed index query; the two differ in the log only by whether
                // errorMessage is empty.
                galrarix.Debug.Log.Error("SellarenlizedQueries:SqlTablePrimeIndexExistsCheck", "MQ Database Table was missing it's prime index! Will try and auto repair this issue\r\n" + "Table Code:" + mqTi.code + " SQL Table:" + SqlTableNameFullGet(mqTi) + "\r\nError:" + errorMessage);
            }

            return exists;
        }

        /// <summary>
        /// Resolves the table item's original schema text into the database name that the create
        /// script switches to with USE. It changes the passed resolver, pointing it at ti and
        /// create mode, so a caller that shares its resolver, like SqlTableCreateSchemaGet,
        /// continues with that state. A null resolver is replaced by a fresh one.
        /// </summary>
        public string SqlTableSchemaNameGet(Schema.Table.Item ti, galrarix.Library.Resolver resolver)
        {
            String sqlSchemaName = ti.sql.orginal.schema.Trim();

            if (resolver == null)
            {
                resolver = new galrarix.Library.Resolver();
            }
            resolver._tableItem = ti;
            resolver._sellarenlisedQueryMode = "SellarenlisedQueryCreate";

            // Parse works on the trimmed local copy by reference, so ti.sql.orginal.schema itself
            // is not altered.
            resolver.Parse(ref sqlSchemaName);
            sqlSchemaName = galrarix.Library.Strings.GroomWhiteSpace(sqlSchemaName);
            return sqlSchemaName;
        }
        /// <summary>
        /// Builds two scripts for the table behind mqItem. sqlCreateTable drops and recreates the
        /// table; sqlCreateIndex adds tag-driven, automatic and manager-defined indexes. Columns
        /// come from the table item's fields that pass four filters, each typed from its
        /// SqlDataType with engine-specific spellings. Statements are separated by GO lines for
        /// SqlScriptExecute. Returns false with both outputs empty when no field qualifies. Some
        /// field items are changed in place, so the data model can differ after a call.
        /// </summary>
        public bool SqlTableCreateSchemaGet(SellarenlisedQuery.Table.Item mqItem, bool isSqlServerOldVersion, bool isPostgreSQL, out String sqlCreateTable, out String sqlCreateIndex)
        {

            String sqlFields = "";
            String sqlCols = "";
            string pkUnique = "";
            string sqlCreateSchema = "";
            string sqlPrepIndex = "";
            string sqlCreateIndexExtra = "";
            sqlCreateTable = "";
            sqlCreateIndex = "";

            Schema.Table.Item tableItem = mqItem.dataModel.tableItem;
            // One resolver serves the whole build. The schema name, each column name and finally
            // both scripts are parsed with it in create mode, with _fieldItem switched per column.
            galrarix.Library.Resolver res = new galrarix.Library.Resolver();

            res._tableItem = tableItem;
            res._sellarenlisedQueryMode = "SellarenlisedQueryCreate";

            string sqlSchemaName = SqlTableSchemaNameGet(tableItem, res);

            // Two-part name with no database prefix and with placeholders left unresolved. The
            // final Parse of the whole script resolves them, so every statement below that embeds
            // tableName ends up with the same resolved text.
            string tableName = SqlTableNameGet(mqItem, false, true, "SellarenlisedQueryCreate");

            // Only SQL Server gets a USE header, since PostgreSQL selects the database through the
            // connection. The header is prepended near the end, so it comes before the DROP
            // statements.
            if (isPostgreSQL == false)
            {
                sqlCreateSchema = "USE [" + sqlSchemaName + "]\r\nGO\r\n";
            }

            //Build Create SQL Statement for Destination Table - As definded in the manager
            int fieldCount = 0;
            // Counts emitted columns. Zero means no CREATE statement is possible, and the method
            // returns false.
            int columnCount = 0;
            string ss = "";
            // Field order here is column order in the table. The loaders pair the n-th visible
            // result column with the n-th field, so adding or reordering fields changes what lands
            // in each column.
            foreach (Schema.Field.Item fi in tableItem.field.items)
            {
                // Four gates decide whether a field becomes a column: category Field, a code not
                // starting with slmqv_, write-back allowed, and output not suppressed. Failing any
                // one of them leaves the field out of the table entirely.
                if (fi.category == Schema.Field.Category.Field)
                {
                    if (fi.code.StartsWith("slmqv_") == false)
                    {
                        if (fi.behaviour.allowWriteBack == true)
                        {
                            if (fi.behaviour.output.restrict != Schema.Field.OutputRestrictions.Suppress)
                            {

                                if (sqlFields.Length > 0) { sqlFields += ","; }
                                fieldCount++;

                                // Single quotes and backticks are stripped from the source column
                                // name before placeholders are resolved against this field.
                                String colName = fi.sql.name.Trim().Replace("'", "").Replace("`", "");
                                res._fieldItem = fi;
                                res.Parse(ref colName);
                                colName = galrarix.Library.Strings.GroomWhiteSpace(colName).Trim();
                                // Unquoted names get double quotes, which both engines accept as
                                // identifier quoting (SQL Server under its default
                                // QUOTED_IDENTIFIER setting). Order No becomes "Order No", while
                                // [Order No] stays as it is.
                                if (!colName.Contains("[") && !colName.Contains("\""))
                                {
                                    colName = "\"" + colName + "\"";
                                }
                                sqlFields += colName;

                                //Infer schema data types from Manager Item
                                string fieldType = fi.sql.orginal.dataType;
                                switch (fi.sql.dataType)
                                {
                                    case Schema.Field.SqlDataType.Char:
                                        // Period values kept as characters get a fixed-width char
                                        // of the declared length. Every other Char field becomes
                                        // variable width, e.g. length 50 gives [nvarchar](50) or
                                        // varchar(50).
                                        if (fi.dataType == Schema.Field.CalDataType.Period)
                                        {
                                            if (isPostgreSQL)
                                            {
                                                fieldType = "char(" + fi.sql.length.ToString() + ")";
                                            }
                                            else
                                            {
                                                fieldType = "[char](" + fi.sql.length.ToString() + ")";
                                            }
                                        }
                                        else
                                        {
                                            if (isPostgreSQL)
                                            {
                                                fieldType = "varchar(" + fi.sql.length.ToString() + ")";
                                            }
                                            else
                                            {
                                                fieldType = "[nvarchar](" + fi.sql.length.ToString() + ")";
                                            }
                                            // A length of 0 or less, or above the 4000 nvarchar
                                            // limit, cannot be declared as a sized column, so it
                                            // falls back to an unbounded text type.
                                            if (fi.sql.length <= 0 || fi.sql.length > 4000)
                                            {
                                                {
                                                    if (isPostgreSQL)
                                                    {
                                                        fieldType = "text";
                                                    }
                                                    else
                                                    {
                                                        fieldType = "[nvarchar](max)";
                                                    }
                                                }
                                            }
                                        }
                                        break;
                                    // On PostgreSQL, text is the only choice, and a stored ntext
                                    // original type is rewritten to text on the field itself, so
                                    // later calls see text. SQL Server keeps the ntext and text
                                    // distinction from the original type.
                                    case Schema.Field.SqlDataType.Text:
                                        if (isPostgreSQL)
                                        {
                                            fieldType = "text";
                                            if (fi.sql.orginal.dataType.Equals("ntext", StringComparison.OrdinalIgnoreCase))
                                            {
                                                fi.sql.orginal.dataType = "text";
                                            }
                                        }
                                        else
                                        {
                                            fieldType = "[text]";
                                            if (fi.sql.orginal.dataType.Equals("ntext", StringComparison.OrdinalIgnoreCase))
                                            {
                                                fieldType = "[ntext]";
                                            }
                                        }

                                        break;
                                    // Booleans become small integers. The PostgreSQL loader writes
                                    // 1 or 0, and the SQL Server bulk copy sends bool values into
                                    // the tinyint column.
                                    case Schema.Field.SqlDataType.Boolean:
                                        if (isPostgreSQL)
                                        {
                                            fieldType = "smallint";
                                        }
                                        else
                                        {
                                            fieldType = "[tinyint]";
                                        }
                                        break;
                                    case Schema.Field.SqlDataType.Integer:
                                        if (isPostgreSQL)
                                        {
                                            // PostgreSQL has no tinyint, so it widens to smallint,
                                            // while bigint is kept. An identity field without any
                                            // <SQL.Index. tag in its comment becomes SERIAL
                                            // PRIMARY KEY, which replaces the whole type text and
                                            // gives the table the _pkey index that the prime index
                                            // check looks for.
                                            fieldType = "integer";
                                            if (fi.sql.orginal.dataType.Equals("tinyint", StringComparison.OrdinalIgnoreCase))
                                            {
                                                fieldType = "smallint";
                                            }
                                            if (fi.sql.orginal.dataType.Equals("bigint", StringComparison.OrdinalIgnoreCase))
                                            {
                                                fieldType = "bigint";
                                            }
                                            if (fi.sql.isIdentity == true && fi.comment.Contains("<SQL.Index.") == false)
                                            {
                                                fieldType = " SERIAL PRIMARY KEY ";
                                            }
                                        }
                                        else
                                        {
                                            // SQL Server keeps the original width name among int,
                                            // integer, tinyint, smallint and bigint, and falls
                                            // back to [int] for anything else.
                                            fieldType = "[int]";
                                            if (fi.sql.orginal.dataType.Equals("int", StringComparison.OrdinalIgnoreCase))
                                            {
                                                fieldType = "[int]";
                                            }
                                            if (fi.sql.orginal.dataType.Equals("integer", StringComparison.OrdinalIgnoreCase))
                                            {
                                                fieldType = "[int]";
                                            }
                                            if (fi.sql.orginal.dataType.Equals("tinyint", StringComparison.OrdinalIgnoreCase))
                                            {
                                                fieldType = "[tinyint]";
                                            }
                                            if (fi.sql.orginal.dataType.Equals("smallint", StringComparison.OrdinalIgnoreCase))
                                            {
                                                fieldType = "[smallint]";
                                            }
                                            if (fi.sql.orginal.dataType.Equals("bigint", StringComparison.OrdinalIgnoreCase))
                                            {
                                                fieldType = "[bigint]";
                                            }
                                            // An untagged identity on SQL Server is widened to
                                            // [bigint] IDENTITY(1,1). In-memory tables receive the
                                            // key inline as a nonclustered primary key. Disk
                                            // tables get a separate index statement, which is
                                            // appended after CREATE TABLE.
                                            if (fi.sql.isIdentity == true && fi.comment.Contains("<SQL.Index.") == false)
                                            {
                                                if (isPostgreSQL==false)
                                                {
                                                    fieldType = "[bigint]";
                                                }
                                                fieldType = fieldType + " IDENTITY(1,1) ";
                                                if (mqItem.refresh.useInMemory == true)
                                                {
                                                    fieldType = fieldType + "PRIMARY KEY NONCLUSTERED ";
                                                }
                                                else
                                                {
                                                    // The index name is IX_<table code>_<original field
                                                    // name>. With an original name of SLMQ_Id it ends in
                                                    // _SLMQ_Id, which SqlTablePrimeIndexExistsCheck
                                                    // treats as the key index. Only the last qualifying
                                                    // identity field's statement is kept.
                                                    sqlPrepIndex = "CREATE INDEX [IX_" + tableItem.code + "_" + fi.sql.orginal.name.Trim() + "] ON " + tableName + "(" + colName + ")";
                                                }
                                            }
                                        }

                                        break;
                                    case Schema.Field.SqlDataType.Currency:
                                        // Currency maps to money on SQL Server and to NUMERIC(19,
                                        // 4) on PostgreSQL.
                                        if (isPostgreSQL)
                                        {
                                            fieldType = "NUMERIC(19, 4)";
                                        }
                                        else
                                        {
                                            fieldType = "[money]";
                                        }
                                        break;
                                    case Schema.Field.SqlDataType.Date:
                                        if (isPostgreSQL)
                                        {
                                            fieldType = "date";
                                        }
                                        else
                                        {
                                            // On servers flagged old, the field's SQL type and
                                            // original type text are rewritten in place to the
                                            // datetime form. The change therefore also affects
                                            // later schema builds and loads of this field.
                                            if (isSqlServerOldVersion)
                                            {
                                                //Previous Version Issue in SQL2000 database error is - Arithmetic overflow error converting expression to data type datetime. - we don't need it anyway
                                                fi.sql.orginal.dataType = "datatime";
                                                fi.sql.dataType = Schema.Field.SqlDataType.DateTime;
                                                fieldType = "[datetime]";
                                            }
                                            else
                                            {
                                                fieldType = "[date]";
                                            }
                                        }


                                        break;

                                    case Schema.Field.SqlDataType.DateTime:
                                        if (isPostgreSQL)
                                        {
                                            // PostgreSQL uses the single timestamp type for both
                                            // DateTime and DateTimeSmall.
                                            fieldType = "timestamp";
                                        }
                                        else
                                        {
                                            fieldType = "[datetime]";
                                        }

                                        break;
                                    case Schema.Field.SqlDataType.DateTimeSmall:
                                        if (isPostgreSQL)
                                        {
                                            fieldType = "timestamp";
                                        }
                                        else
                                        {
                                            fieldType = "[smalldatetime]";
                                        }

                                        break;
                                    case Schema.Field.SqlDataType.Decimal:
                                        // Lengths of 60 and above get decimal(24,6). Lengths under
                                        // 10 are raised to 24, and a non-positive scale becomes 6
                                        // when the length is at most 24. Scale is capped at 7 for
                                        // lengths under 25 and at 12 for lengths 25 to 59.
                                        // Examples: length 18 scale 2 gives decimal(18,2); 5,0
                                        // gives decimal(24,6); 30,15 gives decimal(30,12); 30,0
                                        // gives decimal(30,0).
                                        fieldType = "[decimal](24,6)";

                                        if (fi.sql.length < 25)
                                        {
                                            int dlength = fi.sql.length;
                                            if (dlength < 10)
                                            {
                                                dlength = 24;
                                            }
                                            int dscale = fi.sql.scale;
                                            if (dlength <= 24 && dscale <= 0)
                                                dscale = 6;
                                            if (dscale > 7)
                                                dscale = 7;
                                            fieldType = "[decimal](" + dlength.ToString() + "," + dscale.ToString() + ")";
                                        }
                                        else if (fi.sql.length < 60)
                                        {
                                            int dlength = fi.sql.length;
                                            if (dlength < 10)
                                            {
                                                dlength = 24;
                                            }
                                            int dscale = fi.sql.scale;
                                            if (dlength <= 24 && dscale <= 0)
                                                dscale = 6;
                                            if (dscale > 12)
                                                dscale = 12;
                                            fieldType = "[decimal](" + dlength.ToString() + "," + dscale.ToString() + ")";
                                        }
                                        if (isPostgreSQL)
                                        {
                                            fieldType = fieldType.Replace("decimal", "numeric").Replace("[", "").Replace("]", "");
                                            if (fi.sql.orginal.dataType.Equals("float", StringComparison.OrdinalIgnoreCase))
                                            {
                                                fieldType = "DOUBLE PRECISION";
                                            }
                                            if (fi.sql.orginal.dataType.Equals("number", StringComparison.OrdinalIgnoreCase))
                                            {
                                                fieldType = "DOUBLE PRECISION";
                                            }
                                            if (fi.sql.orginal.dataType.Equals("real", StringComparison.OrdinalIgnoreCase))
                                            {
                                                fieldType = "DOUBLE PRECISION";
                                            }
                                        }
                                        else
                                        {
                                            // On SQL Server an original float or number becomes
                                            // [float] and real stays [real], replacing the decimal
                                            // spelling computed above.
                                            if (fi.sql.orginal.dataType.Equals("float", StringComparison.OrdinalIgnoreCase))
                                            {
                                                fieldType = "[float]";
                                            }
                                            if (fi.sql.orginal.dataType.Equals("number", StringComparison.OrdinalIgnoreCase))
                                            {
                                                fieldType = "[float]";
                                            }
                                            if (fi.sql.orginal.dataType.Equals("real", StringComparison.OrdinalIgnoreCase))
                                            {
                                                fieldType = "[real]";
                                            }
                                        }
                                        break;
                                    case Schema.Field.SqlDataType.GUID:
                                        // GUIDs map to UUID on PostgreSQL or [uniqueidentifier] on
                                        // SQL Server.
                                        if (isPostgreSQL)
                                        {
                                            fieldType = "UUID";
                                        }
                                        else
                                        {
                                            fieldType = "[uniqueidentifier]";
                                        }

                                        break;
                                    case Schema.Field.SqlDataType.Binary:
                                        // Binary defaults to unbounded [varbinary](max) on SQL
                                        // Server and BYTEA on PostgreSQL. An original varbinary
                                        // with a positive length keeps that length. SqlDataTypeSet
                                        // stores -1 for binaries, so they normally stay unbounded.
                                        if (isPostgreSQL)
                                        {
                                            fieldType = "BYTEA";
                                        }
                                        else
                                        {
                                            fieldType = "[varbinary](max)";
                                            if (fi.sql.orginal.dataType.Equals("varbinary", StringComparison.OrdinalIgnoreCase))
                                            {
                                                if (fi.sql.length <= 0)
                                                {
                                                    fieldType = "[varbinary](max)";
                                                }
                                                else
                                                {
                                                    fieldType = "[varbinary](" + fi.sql.length.ToString() + ")";
                                                }
                                            }
                                            if (fi.sql.orginal.dataType.Equals("binary", StringComparison.OrdinalIgnoreCase))
                                            {
                                                if (fi.sql.length <= 0)
                                                {
                                                    fieldType = "[binary](max)";
                                                }
                                                else
                                                {
                                                    fieldType = "[binary](" + fi.sql.length.ToString() + ")";
                                                }
                                            }
                                        }

                                        break;
                                    case Schema.Field.SqlDataType.Xml:
                                        if (isPostgreSQL)
                                        {
                                            fieldType = "XML";
                                        }
                                        else
                                        {
                                            fieldType = "[xml]";
                                        }

                                        break;
                                    // None leaves fieldType as the original type text from the
                                    // field.
                                    case Schema.Field.SqlDataType.None:
                                        break;
                                }
                                // not null is appended after whatever type text was chosen,
                                // identity fragments included, e.g. [bigint] IDENTITY(1,1)  not
                                // null.
                                if (fi.sql.isNullable == false)
                                {
                                    fieldType = fieldType + " not null";
                                }
                                if (fi.isUnique == true && fi.sql.isIdentity == false && fi.comment.Contains("<SQL.Index.") == false)
                                {
                                    if (pkUnique.Length > 0) { pkUnique += ","; }
                                    pkUnique += colName;
                                }

                                // Column lines read as four spaces then the first column, and
                                // three spaces plus a leading comma for the rest, e.g. '    "Id"
                                // [int]' followed by '   ,"Name" [nvarchar](50)'.
                                string result = colName + " " + fieldType + "\r\n";
                                columnCount++;
                                if (sqlCols.Length > 0)
                                {
                                    sqlCols = sqlCols + "   " + ",";
                                }
                                else
                                {
                                    sqlCols = sqlCols + "    ";
                                }
                                sqlCols = sqlCols + result;

                                // Comment tags request extra single-column indexes on this column,
                                // named IX_<table code>_<field code>. <SQL.Index.NotUnique> gives
                                // a plain index and <SQL.Index.Unique> a unique one. All such
                                // statements gather in sqlCreateIndexExtra, the second output.
                                if (fi.comment.Contains("<SQL.Index.NotUnique>"))
                                {
                                    sqlCreateIndexExtra = sqlCreateIndexExtra + "CREATE INDEX \"" + "IX_" + tableItem.code + "_" + fi.code + "\" ON " + tableName + "(" + colName + ")\r\nGO\r\n";
                                }
                                if (fi.comment.Contains("<SQL.Index.Unique>"))
                                {
                                    sqlCreateIndexExtra = sqlCreateIndexExtra + "CREATE UNIQUE INDEX \"" + "IX_" + tableItem.code + "_" + fi.code + "\"  ON " + tableName + "(" + colName + ")\r\nGO\r\n";
                                }
                                string data;
                                string data2;
                                // The bracketed form <SQL.Index.Unique[...]> names its own column
                                // list. FindBlock searches between the opening tag and ]>, and its
                                // last out value is used verbatim as the columns. It uses the same
                                // index name as the plain tag, so putting both on one field gives
                                // two statements with one name.
                                if (fi.comment.Contains("<SQL.Index.Unique["))
                                {
                                    if (galrarix.Library.Strings.FindBlock("<SQL.Index.Unique[", "]>", ref fi.comment, out data2, out data))
                                    {
                                        sqlCreateIndexExtra = sqlCreateIndexExtra + "CREATE UNIQUE INDEX \"" + "IX_" + tableItem.code + "_" + fi.code + "\"  ON " + tableName + "(" + data + ")\r\nGO\r\n";
                                    }
                                }

                                string data3;
                                string data4;
                                // The bracketed non-unique variant is handled the same way as the
                                // unique one above.
                                if (fi.comment.Contains("<SQL.Index.NotUnique["))
                                {
                                    if (galrarix.Library.Strings.FindBlock("<SQL.Index.NotUnique[", "]>", ref fi.comment, out data4, out data3))
                                    {
                                        sqlCreateIndexExtra = sqlCreateIndexExtra + "CREATE INDEX \"" + "IX_" + tableItem.code + "_" + fi.code + "\"  ON " + tableName + "(" + data3 + ")\r\nGO\r\n";
                                    }
                                }
                            }

                        }
                    }
                }
            }

            // Both outputs were set to empty at the start, so a false return hands back empty
            // scripts.
            if (columnCount == 0)
            {
                return false;
            }
            //Table Header
            ss = "/*" + tableItem.code + "," + tableItem.description.getText().Replace("\r", " ").Replace("\n", " ") + "*/\r\n";
            // Each create script starts by dropping the table, so running sqlCreateTable against
            // an existing table discards its rows. When the data model records an earlier table
            // name that differs, that table is dropped as well, so a renamed table does not leave
            // its old copy behind.
            if (isPostgreSQL)
            {
                ss = ss + "DROP TABLE IF EXISTS " + tableName + "\r\nGO\r\n";
                if (mqItem.dataModel.orginalTableName.Length > 0)
                {
                    String oldTableName = mqItem.dataModel.TableNameGet(mqItem.dataModel.orginalTableName).Replace("[", "\"").Replace("]", "\"");
                    if (!oldTableName.Equals(mqItem.dataModel.TableNameGet().Replace("[", "\"").Replace("]", "\"")))
                    {
                        ss = ss + "DROP TABLE IF EXISTS " + oldTableName + "\r\nGO\r\n";
                    }
                }
            }
            else
            {
                // The drop is guarded by an OBJECT_ID lookup restricted to user tables (type U),
                // so a missing table is not an error.
                ss = ss + "IF EXISTS (SELECT * FROM sys.objects WHERE object_id = OBJECT_ID(N'" + tableName + "') AND type in (N'U')) DROP TABLE " + tableName + "\r\nGO\r\n";
                if (mqItem.dataModel.orginalTableName.Length > 0)
                {
                    String oldTableName = mqItem.dataModel.TableNameGet(mqItem.dataModel.orginalTableName);
                    if (!oldTableName.Equals(mqItem.dataModel.TableNameGet()))
                    {
                        ss = ss + "IF EXISTS (SELECT * FROM sys.objects WHERE object_id = OBJECT_ID(N'" + oldTableName + "') AND type in (N'U')) DROP TABLE " + oldTableName + "\r\nGO\r\n";
                    }
                }

            }

            // CREATE TABLE wraps the accumulated column lines, and the header and drop statements
            // are placed before it.
            sqlCols = ss + "CREATE TABLE " + tableName + " (\r\n" + sqlCols + ")\r\n";
            // In-memory SQL Server tables get the memory-optimized WITH clause. The separate
            // identity index is discarded because the key was declared inline.
            if (isPostgreSQL== false && mqItem.refresh.useInMemory)
            {
                sqlCols = sqlCols + "/*NOTE: The SQL Database has to be configured to support In Memory Tables*/\r\nWITH (MEMORY_OPTIMIZED = ON, DURABILITY = SCHEMA_AND_DATA)\r\n";
                sqlPrepIndex = "";
            }


            // The identity index follows CREATE TABLE in its own batch.
            if (sqlPrepIndex.Length > 0)
            {
                sqlCols = sqlCols + "GO\r\n" + sqlPrepIndex + "\r\n";
            }

            // USE goes first, followed by an extra GO. The empty batch this creates is skipped by
            // SqlScriptExecute, which ignores blank statements.
            if (sqlCreateSchema.Length > 0)
            {
                sqlCols = sqlCreateSchema + "\r\nGO\r\n" + sqlCols + "\r\n";
            }
            // The table script always ends with a GO line, so callers can concatenate
            // sqlCreateIndex directly after it.
            if (!sqlCols.EndsWith("GO\r\n"))
            {
                sqlCols = sqlCols + "\r\nGO\r\n";
            }




            //AutoIndex
            string autoIndexFields = "";
            // Auto index columns come from the seed query's sort order: level 1 first, then 2, up
            // to 9. A visible output matches a level when its sort value equals the level or its
            // name begins with sort. Each match is mapped to table fields through the
            // <SeedOutputUniqueCode:code/> tag in the field comment. The loop stops at the first
            // level with no match.
            for (int sortLevel = 1; sortLevel < 10; sortLevel++)
            {
                bool foundSortField = false;
                foreach (Query.Command.OutputItem oi in mqItem.seed.queryItem.output.items)
                {
                    if (oi.hidden == false)
                    {
                        if (oi.sort == sortLevel || oi.name.ToLower().StartsWith("sort"))
                        {
                            foundSortField = true;
                            string code = Query.Library.Output.GetUniqueCode(oi, mqItem.seed.queryItem.output, true);

                            foreach (Schema.Field.Item fi in tableItem.field.items)
                            {
                                if (fi.comment.Contains("<SeedOutputUniqueCode:" + code + "/>") && !autoIndexFields.Contains(fi.sql.name))
                                {
                                    if (autoIndexFields.Length > 0)
                                    {
                                        autoIndexFields = autoIndexFields + ",";
                                    }
                                    autoIndexFields = autoIndexFields + fi.sql.name;
                                }
                            }
                        }
                    }
                }
                if (foundSortField == false)
                {
                    break;
                }
            }
            // When no sort-based columns are found, filter fields are used instead. A filter and
            // an output with the same codePath link the filter to the table field that carries
            // that output's unique-code tag.
            if (autoIndexFields.Length == 0)//if still no fields
            {
                int filtersIndexed = 0;
                //auto index based on the first 7 columns in the filter
                foreach (Query.Command.FilterItem fi in mqItem.seed.queryItem.filter.items)
                {
                    foreach (Query.Command.OutputItem oi in mqItem.seed.queryItem.output.items)
                    {
                        string code = Query.Library.Output.GetUniqueCode(oi, mqItem.seed.queryItem.output, true);

                        if (fi.codePath.Equals(oi.codePath))
                        {

                            foreach (Schema.Field.Item fiColumns in tableItem.field.items)
                            {
                                if (fiColumns.comment.Contains("<SeedOutputUniqueCode:" + code + "/>") && !autoIndexFields.Contains(fiColumns.sql.name))
                                {
                                    filtersIndexed++;
                                    if (autoIndexFields.Length > 0)
                                    {
                                        autoIndexFields = autoIndexFields + ",";
                                    }
                                    autoIndexFields = autoIndexFields + fiColumns.sql.name;
                                    if (filtersIndexed >= 7)
                                        break;
                                }
                            }
                        }

                    }
                }
            }

            // The auto index is named IX_<table ID without dashes>_AutoIndex. In-memory SQL Server
            // tables get it through ALTER TABLE ... ADD INDEX. Otherwise a clustered index is
            // created, and on PostgreSQL the word CLUSTERED is removed because that engine has no
            // such clause.
            if (autoIndexFields.Length > 0)
            {
                if (isPostgreSQL == false && mqItem.refresh.useInMemory)
                {
                    sqlCreateIndexExtra = sqlCreateIndexExtra + "ALTER TABLE " + SqlTableNameGet(mqItem, true,  false,"") + " ADD INDEX \"IX_" + mqItem.ID.ToString().Replace("-", "") + "_AutoIndex\" (" + autoIndexFields + ")\r\nGO\r\n";
                }
                else
                {
                    sqlCreateIndexExtra = sqlCreateIndexExtra + "CREATE CLUSTERED INDEX \"IX_" + mqItem.ID.ToString().Replace("-", "") + "_AutoIndex\" ON " + SqlTableNameGet(mqItem, true, false,"") + "(" + autoIndexFields + ")\r\nGO\r\n";
                    if (isPostgreSQL)
                        sqlCreateIndexExtra = sqlCreateIndexExtra.Replace("CLUSTERED INDEX", " INDEX");
                }
            }

            //apply any manager based indexes
            try
            {
                // Manager indexes need a non-empty name and a non-empty column list. done records
                // each column list as (cols), and a later entry with the same list, compared
                // case-insensitively, is skipped: a,b followed by A,B produces one index. Any
                // exception here is swallowed, so index definitions cannot stop the table script
                // from being returned.
                if (mqItem.dataModel.tableIndexes != null && mqItem.dataModel.tableIndexes.Count > 0)
                {
                    string done = "";
                    foreach (SellarenlisedQuery.Table.TableIndexItem ob in mqItem.dataModel.tableIndexes)
                    {
                        if (ob.name.Trim().Length > 0 && ob.columns.Trim().Length > 0)
                        {
                            if (done.ToLower().Contains("(" + ob.columns.Trim().ToLower() + ")") == false)
                            {
                                done = done + "(" + ob.columns.Trim() + ")";

                                if (isPostgreSQL == false && mqItem.refresh.useInMemory)
                                {
                                    sqlCreateIndexExtra = sqlCreateIndexExtra + "ALTER TABLE " + SqlTableNameGet(mqItem, true, false, "") + " ADD INDEX \"IX_" + mqItem.ID.ToString().Replace("-", "") + "_CI_" + ob.name.Trim() + "\" (" + ob.columns.Trim() + ")\r\nGO\r\n";
                                }
                                else
                                {
                                    // The index name is IX_<table ID without dashes>_CI_<name>;
                                    // PostgreSQL again drops the word NONCLUSTERED.
                                    sqlCreateIndexExtra = sqlCreateIndexExtra + "CREATE NONCLUSTERED INDEX \"IX_" + mqItem.ID.ToString().Replace("-", "") + "_CI_" + ob.name.Trim() + "\" ON " + SqlTableNameGet(mqItem, true, false, "") + "(" + ob.columns.Trim() + ")\r\nGO\r\n";
                                    if (isPostgreSQL)
                                        sqlCreateIndexExtra = sqlCreateIndexExtra.Replace("NONCLUSTERED INDEX", " INDEX");
                                }
                            }
                        }
                    }
                }
            }
            catch
            {

            }


            // Resolves every placeholder left in both scripts, including those kept in tableName
            // earlier. It uses the shared resolver, whose _fieldItem still points at the last
            // column handled.
            res.Parse(ref sqlCols);
            res.Parse(ref sqlCreateIndexExtra);

            sqlCreateTable = sqlCols;
            sqlCreateIndex = sqlCreateIndexExtra;
            return true;

        }
        /// <summary>
        /// Chooses a field's SQL type and original type text from its calculation data type. It
        /// starts from nvarchar, and a Boolean seed output turns the field into a Boolean and
        /// carries over a value-list filter. Data types that the switch does not handle keep the
        /// nvarchar default. The field is modified in place, and nothing is returned.
        /// </summary>
        public void SqlDataTypeSet(Schema.Field.Item fi, Schema.Field.Item seedOutputFieldItem)
        {
            fi.sql.dataType = galrarix.Schema.Field.SqlDataType.Char;
            fi.sql.orginal.dataType = "nvarchar";
            // seedOutputFieldItem may be null. Only this Boolean check and the Integer refinement
            // below read it, and both test for null first.
            if (seedOutputFieldItem != null &&
              seedOutputFieldItem.sql.dataType == galrarix.Schema.Field.SqlDataType.Boolean)
            {
                fi.sql.dataType = galrarix.Schema.Field.SqlDataType.Boolean;
                fi.dataType = galrarix.Schema.Field.CalDataType.Boolean;
                fi.behaviour.filter.restrict = galrarix.Schema.Field.FilterRestrictions.None;
                if (seedOutputFieldItem.behaviour.filter.validationMethod == galrarix.Schema.Field.FilterValidationMethod.ValueList)
                {
                    fi.behaviour.filter.validationMethod = galrarix.Schema.Field.FilterValidationMethod.ValueList;
                    // A usable default needs non-blank text without a brace placeholder; otherwise
                    // the filter default becomes <ALL>.
                    if (seedOutputFieldItem.behaviour.filter.defaultValue1.Trim().Length > 0 && !seedOutputFieldItem.behaviour.filter.defaultValue1.Contains("{"))
                    {
                        fi.behaviour.filter.defaultValue1 = seedOutputFieldItem.behaviour.filter.defaultValue1;
                    }
                    else
                    {
                        fi.behaviour.filter.defaultValue1 = "<ALL>";
                    }
                }

            }
            switch (fi.dataType)
            {
                case galrarix.Schema.Field.CalDataType.String:
                    fi.sql.dataType = galrarix.Schema.Field.SqlDataType.Char;
                    fi.sql.orginal.dataType = "nvarchar";
                    break;
                case galrarix.Schema.Field.CalDataType.BinaryPicture:
                // All binary kinds map to varbinary with length -1, which the create script turns
                // into an unbounded column. Filtering on them carries no restriction.
                case galrarix.Schema.Field.CalDataType.Binary:
                case galrarix.Schema.Field.CalDataType.BinaryDocument:
                case galrarix.Schema.Field.CalDataType.BinarySound:
                case galrarix.Schema.Field.CalDataType.BinaryVideo:
                    fi.sql.dataType = galrarix.Schema.Field.SqlDataType.Binary;
                    fi.sql.orginal.dataType = "varbinary";
                    fi.behaviour.filter.restrict = galrarix.Schema.Field.FilterRestrictions.None;
                    fi.sql.length = -1;
                    break;
                case galrarix.Schema.Field.CalDataType.Boolean:
                    fi.sql.dataType = galrarix.Schema.Field.SqlDataType.Boolean;
                    fi.sql.orginal.dataType = "tinyint";
                    break;
                case galrarix.Schema.Field.CalDataType.Currency:
                    fi.sql.dataType = galrarix.Schema.Field.SqlDataType.Currency;
                    fi.sql.orginal.dataType = "money";
                    break;
                case galrarix.Schema.Field.CalDataType.Date:
                    fi.sql.dataType = galrarix.Schema.Field.SqlDataType.Date;
                    fi.sql.orginal.dataType = "date";
                    break;

                case galrarix.Schema.Field.CalDataType.DateTime:
                    fi.sql.dataType = galrarix.Schema.Field.SqlDataType.DateTime;
                    fi.sql.orginal.dataType = "datetime";
                    break;

                case galrarix.Schema.Field.CalDataType.Decimal:
                    fi.sql.dataType = galrarix.Schema.Field.SqlDataType.Decimal;
                    fi.sql.orginal.dataType = "decimal";
                    break;

                case galrarix.Schema.Field.CalDataType.GUID:
                    fi.sql.dataType = galrarix.Schema.Field.SqlDataType.GUID;
                    fi.sql.orginal.dataType = "uniqueidentifier";
                    fi.sql.length = 0;
                    break;

                case galrarix.Schema.Field.CalDataType.Integer:
                    fi.sql.dataType = galrarix.Schema.Field.SqlDataType.Integer;
                    fi.sql.orginal.dataType = "int";
                    //use data passed in
                    if (seedOutputFieldItem != null && string.IsNullOrEmpty(seedOutputFieldItem.sql.orginal.dataType) == false)
                    {
                        // Integer width follows the seed field's original type when it is bigint,
                        // smallint or tinyint, compared case-insensitively. Anything else stays
                        // int.
                        if (seedOutputFieldItem.sql.orginal.dataType.Equals("bigint", StringComparison.OrdinalIgnoreCase))
                        {
                            fi.sql.orginal.dataType = "bigint";
                        }
                        if (seedOutputFieldItem.sql.orginal.dataType.Equals("smallint", StringComparison.OrdinalIgnoreCase))
                        {
                            fi.sql.orginal.dataType = "smallint";
                        }
                        if (seedOutputFieldItem.sql.orginal.dataType.Equals("tinyint", StringComparison.OrdinalIgnoreCase))
                        {
                            fi.sql.orginal.dataType = "tinyint";
                        }
                    }
                    break;
                case galrarix.Schema.Field.CalDataType.Percentage:
                    // Percentages are stored as Decimal with original type float, so the create
                    // script emits [float] or DOUBLE PRECISION instead of a fixed decimal.
                    fi.sql.dataType = galrarix.Schema.Field.SqlDataType.Decimal;
                    fi.sql.orginal.dataType = "float";
                    break;
                case galrarix.Schema.Field.CalDataType.Period:
                    // Periods are stored as integers with length 7 and scale 0. The SQL Server
                    // loader converts strings like 2021.006 to 2021006 before writing.
                    fi.sql.dataType = galrarix.Schema.Field.SqlDataType.Integer;
                    fi.sql.orginal.dataType = "int";
                    fi.sql.length = 7;
                    fi.sql.scale = 0;
                    break;

            }
            return;
        }

        /// <summary>
        /// Runs a script made of batches separated by go lines. SqlSplit does the splitting, and
        /// each non-blank batch runs in order on the same connection. With ignoreErrors, every
        /// batch is attempted and failures are dropped. Without it, the first failure propagates
        /// and the remaining batches are not run. An empty script returns at once.
        /// </summary>
        public void SqlScriptExecute(Connection.ItemInstance conn, string sqlCmdBatch, bool ignoreErrors = false)
        {
            if (sqlCmdBatch.Length == 0) { return; }

            ArrayList statements = galrarix.Library.Strings.SqlSplit(sqlCmdBatch, "go");
            string eachStatement = "";

            for (int j = 0; j < statements.Count; j++)
            {
                eachStatement = statements[j].ToString();
                if (eachStatement.Trim().Length > 0)
                {
                    if (ignoreErrors == true)
                    {
                        try
                        {
                            Access.ExecuteCommand(conn, eachStatement);
                        }
                        catch
                        {
                            //ignore
                        }
                    }
                    else
                    {
                        Access.ExecuteCommand(conn, eachStatement);
                    }

                }
            }
        }
        /// <summary>
        /// Returns the longest string length found in column colIndex of the rows currently in rs,
        /// ignoring nulls and non-string values, or 0 when there are none. Only the current block
        /// is seen, so later blocks can still hold longer text.
        /// </summary>
        public int SqlVarcharLengthFromDatasetGet(Query.Data.Results rs, int colIndex)
        {
            int max = 0;
            foreach (Query.Data.RowItem ri in rs.row.items)
            {
                if (!(ri.cell[colIndex].value == null))
                {
                    if (ri.cell[colIndex].value is string)
                    {
                        if (ri.cell[colIndex].value.ToString().Length > max)
                        {
                            max = ri.cell[colIndex].value.ToString().Length;
                        }
                    }
                }
            }
            return max;
        }
        /// <summary>
        /// Lists the table's indexes, drops them at once and returns a script that recreates them,
        /// for the caller to run after loading. Statement shapes differ for in-memory SQL Server,
        /// PostgreSQL and disk SQL Server. Errors while reading the list are swallowed, but any
        /// drop statements collected before the failure still run. An error while dropping
        /// propagates.
        /// </summary>
        public string SqlTableIndexesDrop(Table.Item mqTableItem, Connection.ItemInstance conn)
        {
            string sqlCmdRebuildIndexes = "";
            IDataReader indexListReader = null;
            string sql = "";
            if (conn.IsPostgreSQL)
            {
                sql = "SELECT i.relname AS index_name,null as Dummy, array_to_string(array_agg(quote_ident(a.attname)), ', ') AS column_list\nFROM pg_index idx\nJOIN pg_class i ON i.oid = idx.indexrelid\nJOIN pg_class t ON t.oid = idx.indrelid\nJOIN pg_attribute a ON a.attrelid = t.oid AND a.attnum = ANY(idx.indkey)\nWHERE t.relname = " + galrarix.Library.Data.SqlChar(SqlTableNameFullGet(mqTableItem).Replace("\"public\".", "").Replace("\"", "")) + " AND t.relkind = 'r'\nGROUP BY i.relname\n";
            }
            else
            {
                sql = "USE " + SqlDatabaseNameGet(true) + "\r\nEXEC sp_helpindex N'" + SqlTableNameFullGet(mqTableItem) + "'";
            }

            string sqlCmdDropIndexes = "";
            try
            {
                indexListReader = Access.DataReaderOpen(conn, sql);
                while (indexListReader.Read())
                {

                    String indexName = galrarix.Library.Strings.FormatObject(indexListReader.GetValue(0));
                    String indexFields = galrarix.Library.Strings.FormatObject(indexListReader.GetValue(2));

                    // PK_ indexes are left in place on in-memory tables. Every other index gets
                    // its own ALTER TABLE ... DROP INDEX batch.
                    if (!conn.IsPostgreSQL && mqTableItem.refresh.useInMemory)
                    {
                        if (!indexName.StartsWith("PK_", StringComparison.OrdinalIgnoreCase))
                        {
                            sqlCmdDropIndexes = sqlCmdDropIndexes + "ALTER TABLE " + SqlTableNameFullGet(mqTableItem) + " DROP INDEX \"" + indexName + "\"\r\nGO\r\n";
                        }
                    }
                    else if (conn.IsPostgreSQL)
                    {
                        // On PostgreSQL a _pkey index belongs to a constraint, so it is removed
                        // with DROP CONSTRAINT; plain indexes use DROP INDEX.
                        if (indexName.EndsWith("_pkey", StringComparison.OrdinalIgnoreCase))
                        {
                            sqlCmdDropIndexes = sqlCmdDropIndexes + "ALTER TABLE " + SqlTableNameFullGet(mqTableItem) + " DROP CONSTRAINT  \"" + indexName + "\"\r\nGO\r\n";
                        }
                        else
                        {
                            sqlCmdDropIndexes = sqlCmdDropIndexes + "DROP INDEX \"" + indexName + "\"\r\nGO\r\n";
                        };
                    }
                    else
                    {
                        // Disk SQL Server indexes are gathered into one DROP INDEX statement with
                        // comma-separated entries, e.g. DROP INDEX "IX_a" ON t ,"IX_b" ON t, which
                        // runs as a single batch.
                        if (sqlCmdDropIndexes.Length == 0)
                        {
                            sqlCmdDropIndexes = "DROP INDEX \r\n";
                        }
                        else
                        {
                            sqlCmdDropIndexes = sqlCmdDropIndexes + ",";
                        }
                        sqlCmdDropIndexes = sqlCmdDropIndexes + "\"" + indexName + "\" ON " + SqlTableNameFullGet(mqTableItem) + "\r\n";
                    }

                    // sp_helpindex returns the key columns as one comma-separated string. Each
                    // part is trimmed and bracketed, e.g. OrderNo, CustomerId becomes
                    // [OrderNo],[CustomerId]. PostgreSQL's list is already quoted by quote_ident
                    // and is used as it is.
                    string[] arr = indexFields.Split(new char[] { ',' });
                    string fieldsDropSquare = "";
                    if (conn.IsPostgreSQL)
                    {
                        fieldsDropSquare = indexFields;
                    }
                    else
                    {
                        foreach (string s in arr)
                        {
                            if (s.Trim().Length > 0)
                            {
                                if (fieldsDropSquare.Length > 0)
                                {
                                    fieldsDropSquare = fieldsDropSquare + ",";
                                }
                                fieldsDropSquare = fieldsDropSquare + "[" + s.Trim() + "]";
                            }
                        }
                        // If every part was blank, the raw text is kept instead of producing an
                        // empty column list.
                        if (fieldsDropSquare.Length == 0)
                        {
                            fieldsDropSquare = indexFields;
                        }
                    }
                    if (!conn.IsPostgreSQL && mqTableItem.refresh.useInMemory)
                    {
                        // In-memory rebuilds skip PK_ and _SLMQ_Id indexes, which the create
                        // script already declares inline. The rest are added back as nonclustered
                        // indexes.
                        if (!indexName.StartsWith("PK_", StringComparison.OrdinalIgnoreCase) && !indexName.EndsWith("_SLMQ_Id", StringComparison.OrdinalIgnoreCase))
                        {
                            sqlCmdRebuildIndexes = sqlCmdRebuildIndexes + "ALTER TABLE " + SqlTableNameFullGet(mqTableItem) + " ADD INDEX [" + indexName + "] NONCLUSTERED (" + fieldsDropSquare + ")\r\nGO\r\n";
                        }
                    }
                    else if (conn.IsPostgreSQL)
                    {

                        if (indexName.EndsWith("_pkey", StringComparison.OrdinalIgnoreCase))
                        {
                            // A dropped PostgreSQL primary key constraint comes back as a UNIQUE
                            // constraint under the same name.
                            sqlCmdRebuildIndexes = sqlCmdRebuildIndexes + "ALTER TABLE " + SqlTableNameFullGet(mqTableItem) + " ADD CONSTRAINT  \"" + indexName + "\" UNIQUE (" + fieldsDropSquare + ")\r\nGO\r\n";
                        }
                        else
                        {
                            sqlCmdRebuildIndexes = sqlCmdRebuildIndexes + "CREATE INDEX \"" + indexName + "\" ON " + SqlTableNameFullGet(mqTableItem) + "(" + fieldsDropSquare + ")\r\nGO\r\n";
                        };
                    }
                    else
                    {
                        sqlCmdRebuildIndexes = sqlCmdRebuildIndexes + "CREATE INDEX \"" + indexName + "\" ON " + SqlTableNameFullGet(mqTableItem) + "(" + fieldsDropSquare + ")\r\nGO\r\n";
                    }

                }
            }
            catch
            {

            }
            finally
            {
                Access.DataReaderClose(conn, indexListReader);
            }

            if (sqlCmdDropIndexes.Length > 0)
            {
                // The drops run here, before returning, without ignoring errors. The rebuild
                // script stays as text until the caller executes it.
                SqlScriptExecute(conn, sqlCmdDropIndexes);
            }
            return sqlCmdRebuildIndexes;
        }

        /// <summary>
        /// Widens string columns whose current rows hold longer text than the declared length.
        /// Visible result columns are paired by position with the table's fields. A column is
        /// widened only while its declared length is at most 4000. The margin is +20 from 100
        /// characters, +10 from 40 and +5 below that, so a longest value of 57 over length 50 gives
        /// 67. Each change runs at once, and the table metadata is saved under its Meta key. Always
        /// returns true.
        /// </summary>
        public bool SqlTableAlterColumnWidths(Table.Item mqTableItem, Query.Data.Results rs, Connection.ItemInstance conn, bool createMode)
        {
            string sqlCmdAlterColumn = "";

            int insertColumnIndex = 0;
            for (int colIndex = 0; colIndex < rs.column.items.Count; colIndex++)
            {
                if (rs.column.items[colIndex].hidden == false)
                {
                    // insertColumnIndex advances only for visible columns, which gives the field
                    // position that matches the table's column order.
                    Schema.Field.Item fi = mqTableItem.dataModel.tableItem.field[insertColumnIndex];
                    if (fi.dataType == Schema.Field.CalDataType.String || fi.dataType == Schema.Field.CalDataType.String)
                    {
                        int larger = SqlVarcharLengthFromDatasetGet(rs, colIndex);
                        if (larger > fi.sql.length)
                        {
                            if (fi.sql.length <= 4000)//prevent error on max
                            {
                                if (larger >= 100)
                                {
                                    fi.sql.length = larger + 20;
                                }
                                else if (larger >= 40)
                                {
                                    fi.sql.length = larger + 10;
                                }
                                else
                                {
                                    fi.sql.length = larger + 5;
                                }
                                String len = fi.sql.length.ToString();
                                // A new length above 4000 is declared as MAX. For example, a
                                // longest value of 4100 over length 3000 gives 4120 and therefore
                                // MAX.
                                if (fi.sql.length > 4000) { len = "MAX"; }
                                // The ALTER uses the field's stored SQL name and original type
                                // text, e.g. ALTER COLUMN [Name] nvarchar(67).
                                sqlCmdAlterColumn = "ALTER TABLE " + SqlTableNameGet(mqTableItem, true, false,"") + "\r\nALTER COLUMN " + fi.sql.name + " " + fi.sql.orginal.dataType + "(" + len + ") \r\n";
                                // During a refresh into a temp table the new rows go to the _temp
                                // copy, so that copy is altered instead of the live table.
                                if (createMode == false && mqTableItem.refresh.useTempTable == true)
                                {
                                    //Then alter temp table as well - loose the brackets first
                                    String tempTableName = SqlTableNameGet(mqTableItem, true, false,"");
                                    if (tempTableName.Contains("]"))
                                    {
                                        // ReplaceLast puts _temp before the last closing bracket,
                                        // so [Sales].[dbo].[Orders] becomes
                                        // [Sales].[dbo].[Orders_temp]. Quoted names work the same
                                        // way with the last double quote.
                                        sqlCmdAlterColumn = sqlCmdAlterColumn.Replace(tempTableName, galrarix.Library.Strings.ReplaceLast(tempTableName, "]", "_temp]"));
                                    }
                                    else if (tempTableName.Contains("\""))
                                    {
                                        sqlCmdAlterColumn = sqlCmdAlterColumn.Replace(tempTableName, galrarix.Library.Strings.ReplaceLast(tempTableName, "\"", "_temp\""));
                                    } else
                                    {
                                        sqlCmdAlterColumn = sqlCmdAlterColumn.Replace(tempTableName, tempTableName+"_temp");
                                    }
                                }
                                Access.ExecuteCommand(conn, sqlCmdAlterColumn);
                                // Saving at once keeps the stored metadata in step with the
                                // altered column, so later loads compare against the new length.
                                _mqDatabase.settings.Update(_mqDatabase.settings.TableKey(mqTableItem, "Meta"), mqTableItem.ToString());
                            }
                        }
                    }
                    insertColumnIndex++;
                }

            }
            return true;
        }

        /// <summary>
        /// Dispatches one block-wise load to the engine-specific loader. PostgreSQL ignores the
        /// caller's page size and reads later blocks 200 rows at a time, each block being sent as
        /// one multi-row INSERT.
        /// </summary>
        public bool SqlTableLoadDataBlock(Table.Item mqTableItem, Query.Process proc, Query.Command.Item qi, Query.Data.Results rs, int pageSize, bool lastBlock, Connection.ItemInstance conn, bool createMode)
        {
            if (_mqDatabase.IsPostgreSQL())
            {
                pageSize = 200;
                return _SqlTableLoadDataBlockPostgreSQL(mqTableItem, proc, qi, rs, pageSize, lastBlock, conn, createMode);
            }
            else
            {
                return _SqlTableLoadDataBlockMicrosoft(mqTableItem, proc, qi, rs, pageSize, lastBlock, conn, createMode);
            }
        }
        /// <summary>
        /// Writes rs and all following blocks into the table with one INSERT ... VALUES statement
        /// per block. The column list comes from the table fields. Outside create mode with temp
        /// tables, the target is the _temp copy. Loading stops after the block flagged as last.
        /// Values are written for every visible result column in order, so the field list and the
        /// visible columns must agree in count and order.
        /// </summary>
        public bool _SqlTableLoadDataBlockPostgreSQL(Table.Item mqTableItem, Query.Process proc, Query.Command.Item qi, Query.Data.Results rs, int pageSize, bool lastBlock, Connection.ItemInstance conn, bool createMode)
        {

            StringBuilder mySqlBatch = new StringBuilder(5000);
            StringBuilder mySqlBatchRowBlock = new StringBuilder(50000);

            string sqlCmdInsertPrefix = "";

            foreach (Schema.Field.Item fi in mqTableItem.dataModel.tableItem.field.items)
            {
                // Fields whose code starts with slmq are not inserted. Unquoted names that look
                // like expressions, containing (, +, ., ' or {, are skipped. Quoted names always
                // pass and are converted to double-quote form, e.g. [Order No] becomes "Order No".
                if (fi.category == Schema.Field.Category.Field && !fi.code.StartsWith("slmq"))
                {
                    String s = galrarix.Library.Strings.GroomWhiteSpace(fi.sql.name);
                    if (s.StartsWith("[") || s.StartsWith("\"") || (!s.Contains("(") && !s.Contains("+") && !s.Contains(".") && !s.Contains("'") && !s.Contains("{")))
                    {
                        if (sqlCmdInsertPrefix.Length > 0) sqlCmdInsertPrefix += ",";
                        sqlCmdInsertPrefix += fi.sql.name.Replace("[", "\"").Replace("]", "\"");
                    }
                }
            }
            // The table item's own SQL name is rewritten to double quotes and stays that way on
            // the shared item for later calls.
            if (mqTableItem.dataModel.tableItem.sql.name.StartsWith("["))
            {
                mqTableItem.dataModel.tableItem.sql.name = mqTableItem.dataModel.tableItem.sql.name.Replace("[", "\"").Replace("]", "\"");
            }
            string tableName = mqTableItem.dataModel.tableItem.sql.name;
            if (!createMode && mqTableItem.refresh.useTempTable == true)
            {
                // Temp target: "public"."Orders" becomes "public"."Orders_temp" by inserting _temp
                // before the last quote. An unquoted name just gets the suffix.
                if (tableName.Contains("\""))
                {
                    tableName = galrarix.Library.Strings.ReplaceLast(tableName, "\"", "_temp\"");
                }
                else
                {
                    tableName = tableName + "_temp";
                }
            }
            
            sqlCmdInsertPrefix = "INSERT INTO " + tableName + " (" + sqlCmdInsertPrefix + ") VALUES \r\n";

            //Convert Custom Table Columns back to boolean
            foreach (Query.Data.ColumnItem ci in rs.column.items)
            {
                Schema.Field.Item customField = null;
                // Result columns that arrive as strings but map to Boolean table fields are
                // relabelled Boolean, so their values are written as 1 or 0. The change is made on
                // rs's column metadata and lasts for every block.
                if (ci.dataType == Schema.Field.CalDataType.String
                    && mqTableItem.dataModel.tableItem.field.FindCode(ci.uniqueCode, out customField)
                    && customField.dataType == Schema.Field.CalDataType.Boolean)
                {
                    ci.dataType = Schema.Field.CalDataType.Boolean;
                }
            }

            int column;

            do
            {
                foreach (Query.Data.RowItem ri in rs.row.items)
                {
                    // column counts visible columns only and is also used as the index into the
                    // row's cells.
                    column = -1;
                    mySqlBatch.Clear();
                    foreach (Query.Data.ColumnItem rsc in rs.column.items)
                    {
                        if (rsc.hidden == false)
                        {
                            column++;
                            if (column > 0)
                            {
                                mySqlBatch.Append(",");
                            }
                            // Both null and DBNull become the SQL NULL literal before any type
                            // conversion.
                            if (ri.cell[column].value == null || ri.cell[column].value == System.DBNull.Value)
                            {
                                mySqlBatch.Append("NULL");
                            }
                            else
                            {

                                // Each value is rendered as a SQL literal by the Library.Data
                                // helpers. Strings, GUIDs, times, binaries and unknown types
                                // become quoted character literals. Booleans become 1 or 0 through
                                // IsYes, and periods go through ValPeriod and then SqlNum.
                                switch (rsc.dataType)
                                {
                                    case Schema.Field.CalDataType.String:
                                        mySqlBatch.Append(galrarix.Library.Data.SqlChar(ri.cell[column].value));
                                        break;
                                    case Schema.Field.CalDataType.Boolean:
                                        mySqlBatch.Append(galrarix.Library.Data.IsYes(ri.cell[column].value) ? "1" : "0");
                                        break;
                                    case Schema.Field.CalDataType.Date:
                                        mySqlBatch.Append(galrarix.Library.Data.SqlDate(ri.cell[column].value));
                                        break;
                                    case Schema.Field.CalDataType.DateTime:
                                        mySqlBatch.Append(galrarix.Library.Data.SqlDateTime(ri.cell[column].value));
                                        break;
                                    case Schema.Field.CalDataType.Integer:
                                        mySqlBatch.Append(galrarix.Library.Data.SqlInt(ri.cell[column].value));
                                        break;
                                    case Schema.Field.CalDataType.Decimal:
                                    case Schema.Field.CalDataType.Currency:
                                        mySqlBatch.Append(galrarix.Library.Data.SqlNum(ri.cell[column].value));
                                        break;
                                    case Schema.Field.CalDataType.Period:
                                        mySqlBatch.Append(galrarix.Library.Data.SqlNum(galrarix.Library.Data.ValPeriod(ri.cell[column].value.ToString())));
                                        break;
                                    case Schema.Field.CalDataType.GUID:
                                        mySqlBatch.Append(galrarix.Library.Data.SqlChar(ri.cell[column].value));
                                        break;
                                    case Schema.Field.CalDataType.Time:
                                    case Schema.Field.CalDataType.TimeSec:
                                        mySqlBatch.Append(galrarix.Library.Data.SqlChar(ri.cell[column].value));
                                        break;
                                    case Schema.Field.CalDataType.Binary:
                                    case Schema.Field.CalDataType.BinaryPicture:
                                    case Schema.Field.CalDataType.BinaryDocument:
                                        mySqlBatch.Append(galrarix.Library.Data.SqlChar(ri.cell[column].value));
                                        break;

                                    default:
                                        mySqlBatch.Append(galrarix.Library.Data.SqlChar(ri.cell[column].value));
                                        break;
                                }
                            }
                        }
                    }
                    // Rows are joined with a leading comma on each later line, giving INSERT INTO
                    // t (a,b) VALUES, then (1,'x'), then ,(2,'y').
                    if (mySqlBatchRowBlock.Length > 0)
                    {
                        mySqlBatchRowBlock.Append(",");
                    }
                    mySqlBatchRowBlock.AppendLine("(" + mySqlBatch.ToString() + ")");
                }

                String sqlCmdInsert = sqlCmdInsertPrefix + mySqlBatchRowBlock.ToString();

                // The row buffer is cleared before executing, so the next block starts empty while
                // the command string already holds this block.
                mySqlBatchRowBlock.Clear();
                Access.ExecuteCommand(conn, sqlCmdInsert);
                // For the first block, lastBlock comes from the caller. After that,
                // ReadRowsBlockGet sets it while refilling rs.row in place.
                if (lastBlock == true) { break; }
                //Read Next Block of Data
                proc.ReadRowsBlockGet(qi, pageSize, true, out lastBlock, ref rs.row);

            } while (true);
            return true;
        }
        /// <summary>
        /// SQL Server loader. It copies each block of rows into a DataTable and pushes it with
        /// SqlBulkCopy, fetching further blocks until one is flagged as last. The DataTable's
        /// columns are defined once, on the first row, and reused for every block. Returns false
        /// when the query status is not OK after loading.
        /// </summary>
        public bool _SqlTableLoadDataBlockMicrosoft(Table.Item mqTableItem, Query.Process proc, Query.Command.Item qi, Query.Data.Results rs, int pageSize, bool lastBlock, Connection.ItemInstance conn, bool createMode)
        {
            DataRow dataRow;
            int column = 0;

            DataTable dataTable = new DataTable();
            dataTable.MinimumCapacity = 1000;

            System.Data.SqlClient.SqlBulkCopyOptions sqlBulkCopyMethod = System.Data.SqlClient.SqlBulkCopyOptions.Default;
            if (mqTableItem.dataModel.IdentityPresent())
            {
                sqlBulkCopyMethod = System.Data.SqlClient.SqlBulkCopyOptions.Default;
            }

            // ColCount is the number of visible columns. objArray of that size is reused for every
            // row, which works because assigning DataRow.ItemArray copies the values into the row.
            int ColCount = 0;
            foreach (Query.Data.ColumnItem ci in rs.column.items)
            {
                if (ci.hidden == false)
                {
                    ColCount++;
                }
            }
            var objArray = new object[ColCount];
            do
            {
                // Rows are cleared for each block while the column definitions stay, since columns
                // are only created while the table has none.
                dataTable.Rows.Clear();

                foreach (Query.Data.RowItem ri in rs.row.items)
                {
                    // Column types follow each visible column's data type. Strings and unknown
                    // types get auto-named columns; this does no harm because the bulk copy maps
                    // columns by position, not by name.
                    if (dataTable.Columns.Count == 0)
                    {
                        column = -1;
                        foreach (Query.Data.ColumnItem rsc in rs.column.items)
                        {
                            if (rsc.hidden == false)
                            {
                                column++;
                                var dt = rsc.dataType;
                                switch (dt)
                                {
                                    case Schema.Field.CalDataType.Boolean:
                                        dataTable.Columns.Add(rsc.uniqueCode, typeof(System.Boolean));
                                        break;
                                    case Schema.Field.CalDataType.Date:
                                        dataTable.Columns.Add(rsc.uniqueCode, typeof(System.DateTime));
                                        break;
                                    case Schema.Field.CalDataType.DateTime:
                                        dataTable.Columns.Add(rsc.uniqueCode, typeof(System.DateTime));
                                        break;
                                    case Schema.Field.CalDataType.Decimal:
                                        dataTable.Columns.Add(rsc.uniqueCode, typeof(decimal));
                                        break;
                                    case Schema.Field.CalDataType.Currency:
                                        dataTable.Columns.Add(rsc.uniqueCode, typeof(decimal));
                                        break;
                                    case Schema.Field.CalDataType.GUID:
                                        dataTable.Columns.Add(rsc.uniqueCode, (new Guid()).GetType());
                                        break;
                                    case Schema.Field.CalDataType.Integer:
                                        bool bigInt = false;
                                        // An integer column becomes long when the query output
                                        // with the same name is backed by a field whose original
                                        // type is bigint; any error during the lookup keeps int.
                                        // showNulls is reused to remember that choice for the
                                        // value conversion below.
                                        try
                                        {
                                            foreach (Query.Command.OutputItem oi in qi.output.items)
                                            {
                                                if (oi.name.Equals(rsc.uniqueCode) && oi.details is Query.Command.Objects.ItemDetails)
                                                {
                                                    Query.Command.Objects.ItemDetails oiDetails = oi.details as Query.Command.Objects.ItemDetails;
                                                    if (oiDetails != null && oiDetails.field != null && (oiDetails.field.sql.orginal.dataType.Equals("bigint", StringComparison.OrdinalIgnoreCase)))
                                                    {
                                                        bigInt = true;
                                                    }
                                                    break;
                                                }
                                            }
                                        }
                                        catch
                                        {
                                            //fallthru - treat as a standard integer
                                        }
                                        rsc.showNulls = bigInt;
                                        dataTable.Columns.Add(rsc.uniqueCode, (bigInt) ? typeof(long) : (typeof(int)));
                                        break;
                                    case Schema.Field.CalDataType.Period:
                                        dataTable.Columns.Add(rsc.uniqueCode, typeof(System.Int32));
                                        break;

                                    case Schema.Field.CalDataType.Time:
                                    case Schema.Field.CalDataType.TimeSec:
                                        dataTable.Columns.Add(rsc.uniqueCode, typeof(System.DateTime));
                                        break;

                                    case Schema.Field.CalDataType.Binary:
                                    case Schema.Field.CalDataType.BinaryPicture:
                                    case Schema.Field.CalDataType.BinaryDocument:
                                        dataTable.Columns.Add(rsc.uniqueCode, typeof(Byte[]));
                                        break;

                                    case Schema.Field.CalDataType.String:
                                    default:
                                        dataTable.Columns.Add();
                                        break;

                                }
                            }
                        }
                    }
                    dataRow = dataTable.NewRow();
                    column = -1;
                    // a walks all cells while column counts only visible ones, so hidden cells are
                    // skipped and the array stays aligned with the DataTable columns.
                    for (int a = 0; a < ri.cell.Count; a++)
                    {
                        if (rs.column.items[a].hidden == false)
                        {
                            column++;

                            if (ri.cell[a].value == null)
                            {
                                objArray.SetValue(null, column);
                            }
                            else
                            {
                                var dt = rs.column.items[a].dataType;

                                switch (dt)
                                {
                                    case Schema.Field.CalDataType.String:
                                        // A string value headed for a Boolean table field is
                                        // converted to 1 or 0. The table field is found by visible
                                        // position, the same pairing the create script set up.
                                        if (mqTableItem.dataModel.tableItem.field[column].sql.dataType == Schema.Field.SqlDataType.Boolean)
                                        {
                                            //convert back go a number (prev iteration of code will have detected a text field)
                                            objArray.SetValue((galrarix.Library.Data.IsYes(ri.cell[a].value)) ? 1 : 0, column);
                                        }
                                        else
                                        {
                                            // Text longer than the declared length widens the
                                            // table before the block is written. The widening
                                            // scans the whole current block, so one call can fix
                                            // several columns, and later rows usually pass this
                                            // test.
                                            if (ri.cell[a].value.ToString().Length > mqTableItem.dataModel.tableItem.field[column].sql.length)
                                            {
                                                SqlTableAlterColumnWidths(mqTableItem, rs, conn, createMode);
                                            }
                                            objArray.SetValue(ri.cell[a].value, column);
                                        }
                                        break;

                                    case Schema.Field.CalDataType.Boolean:
                                        objArray.SetValue(galrarix.Library.Data.IsYes(ri.cell[a].value), column);
                                        break;
                                    case Schema.Field.CalDataType.Integer:
                                        // showNulls was set when the column was typed as long, so
                                        // ValLong is used exactly for those columns and ValInt for
                                        // the int columns.
                                        if (rs.column.items[a].showNulls)
                                        {
                                            objArray.SetValue(galrarix.Library.Data.ValLong(ri.cell[a].value), column);
                                        }
                                        else
                                        {
                                            objArray.SetValue(galrarix.Library.Data.ValInt(ri.cell[a].value), column);
                                        }
                                        break;
                                    case Schema.Field.CalDataType.Decimal:
                                    case Schema.Field.CalDataType.Currency:
                                        objArray.SetValue(galrarix.Library.Data.ValDecimal(ri.cell[a].value), column);
                                        break;

                                    case Schema.Field.CalDataType.Binary:
                                    case Schema.Field.CalDataType.BinaryPicture:
                                    case Schema.Field.CalDataType.BinaryDocument:
                                        objArray.SetValue(ri.cell[a].value, column);
                                        // A string where binary data is expected is replaced by
                                        // null, so the byte[] column never receives text.
                                        if (ri.cell[a].value is string)
                                        {
                                            objArray.SetValue(null, column);
                                        }
                                        break;
                                    case Schema.Field.CalDataType.Period:
                                        //Handle 6-2021 and 6.2021
                                        if (ri.cell[a].value is string && ri.cell[a].value.ToString().Length == 8)
                                        {
                                            // An eight-character string keeps characters 0 to 3
                                            // and 5 to 7 and drops position 4: 2021.006 and
                                            // 2021-006 both become 2021006.
                                            string val = ri.cell[a].value.ToString().Substring(0, 4) + ri.cell[a].value.ToString().Substring(5, 3);
                                            objArray.SetValue(galrarix.Library.Data.ValInt(val), column);
                                        }
                                        else if (ri.cell[a].value is string && ri.cell[a].value.ToString().Length == 0)
                                        {
                                            objArray.SetValue(null, column);
                                        }
                                        else
                                        {
                                            objArray.SetValue(galrarix.Library.Data.ValPeriod(ri.cell[a].value.ToString()), column);

                                        }
                                        break;
                                    case Schema.Field.CalDataType.Time:
                                    case Schema.Field.CalDataType.TimeSec:
                                        // Empty time strings become null; every other value goes
                                        // through ValDateTime.
                                        if (ri.cell[a].value is string && ri.cell[a].value.ToString().Length == 0)
                                            objArray.SetValue(null, column);
                                        else
                                            objArray.SetValue(galrarix.Library.Data.ValDateTime(ri.cell[a].value), column);
                                        break;

                                    case Schema.Field.CalDataType.Date:
                                    case Schema.Field.CalDataType.DateTime:
                                        // Values that are already DateTime are passed through
                                        // untouched; others are parsed by ValDateTime.
                                        if (ri.cell[a].value is System.DateTime)
                                        {
                                            objArray.SetValue(ri.cell[a].value, column);
                                        }
                                        else
                                        {
                                            objArray.SetValue(galrarix.Library.Data.ValDateTime(ri.cell[a].value), column);
                                        }
                                        break;

                                    default:
                                        objArray.SetValue(ri.cell[a].value, column);
                                        break;
                                }
                            }
                        }
                    }
                    dataRow.ItemArray = objArray;
                    dataTable.Rows.Add(dataRow);

                }

                // Each block opens its own bulk copy from the connection string, so the rows are
                // written on a separate connection, not on conn. BulkCopyTimeout is in seconds,
                // here 9000.
                using (System.Data.SqlClient.SqlBulkCopy bulkCopy = new System.Data.SqlClient.SqlBulkCopy(conn.connectionString, sqlBulkCopyMethod))
                {
                    bulkCopy.BulkCopyTimeout = 9000;
                    int columnIndex = 0;
                    for (int resultsIndex = 0; resultsIndex < rs.column.items.Count; resultsIndex++)
                    {
                        if (rs.column.items[resultsIndex].hidden == false)
                        {
                            // Columns are mapped by ordinal, i to i, for each visible column.
                            // Destination columns must therefore be in the same order as the
                            // visible result columns.
                            bulkCopy.ColumnMappings.Add(columnIndex, columnIndex);
                            columnIndex++;
                        }
                    }
                    // The destination is the three-part name. Outside create mode with temp tables
                    // it becomes the _temp copy, e.g. [Sales].[dbo].[Orders_temp].
                    bulkCopy.DestinationTableName = SqlTableNameFullGet(mqTableItem);
                    if (!createMode && mqTableItem.refresh.useTempTable == true)
                    {
                        //in this case need to have _temp replaced with max length
                        if (bulkCopy.DestinationTableName.Contains("]"))
                        {
                            bulkCopy.DestinationTableName = galrarix.Library.Strings.ReplaceLast(bulkCopy.DestinationTableName, "]", "_temp]");
                        }
                        else if (bulkCopy.DestinationTableName.Contains("\""))
                        {
                            bulkCopy.DestinationTableName = galrarix.Library.Strings.ReplaceLast(bulkCopy.DestinationTableName, "\"", "_temp\"");
                        } else
                        {
                            bulkCopy.DestinationTableName= bulkCopy.DestinationTableName + "_temp";
                        }
                    }

                    bulkCopy.WriteToServer(dataTable);
                    // Leaving the loop from inside using still disposes the bulk copy. Otherwise
                    // the next block is read into rs.row and the loop repeats.
                    if (lastBlock == true) { break; }
                }
                //Read Next Block of Data
                proc.ReadRowsBlockGet(qi, pageSize, true, out lastBlock, ref rs.row);
            } while (true);
            if (qi.status.category != Query.Status.Category.OK)
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// Runs one refresh of an MQ table. It finds the session to query as, marks the refresh as
        /// started and clones the seed query. It then applies, in order, an optional one-time
        /// clear-down hint, delta limits, filter parameters, output overrides and delete criteria.
        /// The prepared clone goes to block loading or to a single execute. Failures return false
        /// with errorMessage and mostly record the error through TableDetailsRefreshFinished.
        /// finally releases the reader, the connection and any separate run-as session.
        /// </summary>
        public bool SqlTableDataRefresh(Guid userSessionID, Table.Item mqTableItem, out string errorMessage)
        {

            //Data Load
            Connection.ItemInstance conn = null;

            IDataReader columnListReader = null;
            string sql = "";

            // Starts true, meaning the load empties the table first. Delta loads on a non-empty
            // table and filter-parameter loads turn it off.
            bool DoFullClearDown = true;

            Guid runAsUserSessionId = Guid.Empty;


            errorMessage = "";
            try
            {
                mqTableItem.refresh.timeStarted = DateTime.UtcNow;
                Query.Process proc = new galrarix.Query.Process(_core);
                proc._sellarenlisedQueryUpdateMode = true;

                // The lookup may return a different session to run the query under; that session
                // is closed in finally when it differs from userSessionID.
                if (_mqDatabase.TableUserSessionIdGetForDataRefresh(userSessionID, mqTableItem, out runAsUserSessionId, out errorMessage) == false)
                {
                    return false;
                }
                String tableCode = mqTableItem.ID.ToString().Replace("-", "");
                _mqDatabase.TableDetailsRefreshStarted(mqTableItem);

                // Delta and parameter filters are added to this clone, so the stored seed query
                // keeps its original filters.
                galrarix.Query.Command.Item qi = mqTableItem.seed.queryItem.Clone();

                galrarix.Library.Resolver res = new galrarix.Library.Resolver();
                res._tableItem = mqTableItem.dataModel.tableItem;
                res._sellarenlisedQueryMode = "SellarenlisedQueryUpdate";
                string sqlTableName = SqlTableNameGet(mqTableItem, true, false,"SellarenlisedQueryUpdate");


                bool blockLoadMode = false;
                if (mqTableItem.seed != null)
                {
                    if (mqTableItem.seed.queryItem != null)
                    {
                        if (mqTableItem.seed.queryItem.OptionsActive())
                        {
                            if (mqTableItem.seed.queryItem.options.hints != null)
                            {
                                // The <MQcleardown> hint is removed from the stored seed query,
                                // not the clone, so it acts on one refresh only. The table is
                                // emptied at once, with delete for in-memory tables and truncate
                                // otherwise, and the row count is set to -1. Unless the mode is
                                // [DeleteAll], block loading is switched on when a block filter
                                // name and block query are configured.
                                if (mqTableItem.seed.queryItem.options.hints.Contains("<MQcleardown>"))
                                {
                                    mqTableItem.seed.queryItem.options.hints = mqTableItem.seed.queryItem.options.hints.Replace("<MQcleardown>", "");
                                    conn = _mqDatabase._conDetails.CreateInstance();
                                    conn.DatabaseSet(_mqDatabase._dbName);
                                    Access.Open(conn);
                                    if (!conn.IsPostgreSQL && mqTableItem.refresh.useInMemory)
                                    {
                                        sql = "delete from " + sqlTableName;
                                    }
                                    else
                                    {
                                        sql = "truncate table " + sqlTableName;
                                    }
                                    Access.ExecuteCommand(conn, sql);
                                    mqTableItem.refresh.rowCount = -1;

                                    if (mqTableItem.dataModel.updateMode.Contains("[DeleteAll]") == false)
                                    {
                                        if (mqTableItem.refresh.blockFiltertName.Length > 0 && mqTableItem.refresh.blockQuery != null)
                                        {
                                            blockLoadMode = true;
                                        }
                                    }
                                }



                            }
                        }
                    }
                }

                // Delta handling is skipped in block-load mode.
                if (blockLoadMode == false)
                {
                    //Delete / Delta Management ID: 55704546-6E21-41F8-B481-8977B75F9444
                    if (mqTableItem.dataModel.updateMode.Contains("[DeltaReplace]") || mqTableItem.dataModel.updateMode.Contains("[DeltaAdd]"))
                    {

                        //Find report field that matches the tables ID Field so we can get the field code from this report
                        string sqlRead = "";
                        string outputCodePath = "";
                        Schema.Field.Item fi = null;
                        // Finds the table field whose original SQL name equals updateOutputName,
                        // case-insensitively. Its name is bracketed for the MAX query, with the
                        // table alias placeholder replaced by J001. Its code becomes the path
                        // /code used by the delete query.
                        foreach (Schema.Field.Item customField in mqTableItem.dataModel.tableItem.field.items)
                        {
                            if (customField.category == Schema.Field.Category.Field)
                            {
                                if (customField.sql.orginal.name.Equals(mqTableItem.dataModel.updateOutputName, StringComparison.OrdinalIgnoreCase))
                                {
                                    fi = customField;
                                    sqlRead = "[" + galrarix.Library.Strings.GroomWhiteSpace(customField.sql.orginal.name) + "]";
                                    sqlRead = sqlRead.Replace("{_Table.Alias}", "J001");
                                    outputCodePath = "/" + customField.code;
                                    break;
                                }
                            }
                        }

                        res.Parse(ref sqlRead);

                        //get the max/last insert value in the table
                        bool firstQueryHasValue = true;
                        bool deltaTableEmpty = false;
                        object firstQueryValue = null;
                        bool foundRow = false;

                        // When filter parameters hold an assignment, no MAX bound is taken and no
                        // delta filter is added. deltaTableEmpty stays false, so the load also
                        // skips the full clear-down. Example: filterParams Region=North loads only
                        // the parameter-filtered rows on top of the existing data.
                        if (mqTableItem.dataModel.filterParams.Contains("="))
                        {
                            firstQueryHasValue = false;
                        }
                        else
                        {
                            // Reads the current maximum of the delta column on a fresh connection
                            // kept in conn, e.g. SELECT MAX([OrderDate] ) FROM
                            // [Sales].[dbo].[Orders] J001.
                            sql = "SELECT MAX(" + sqlRead + " ) FROM  " + sqlTableName + " J001";
                            conn = _mqDatabase._conDetails.CreateInstance();
                            conn.DatabaseSet(_mqDatabase._dbName);
                            columnListReader = Access.DataReaderOpen(conn, sql);
                            while (columnListReader.Read())
                            {
                                firstQueryValue = columnListReader.GetValue(0);
                                foundRow = true;
                            }
                            Access.DataReaderClose(conn, columnListReader);

                            // No row, null or DBNull means the table has no usable maximum. The
                            // connection is closed, and deltaTableEmpty keeps DoFullClearDown
                            // true, so the whole table is rebuilt.
                            if (foundRow == false || firstQueryValue == null || firstQueryValue is DBNull)
                            {
                                //table is empty so the whole table is refreshed
                                Access.ConnectionClose(conn);
                                firstQueryHasValue = false;
                                deltaTableEmpty = true;
                            }
                        }

                        if (firstQueryHasValue == true)
                        {

                            String firstQueryValueString = galrarix.Library.Strings.FormatObject(firstQueryValue);
                            // updateOffset shapes the filter value from the maximum. {*Value} is
                            // replaced with the maximum quoted by QuoteProtect. Text starting with
                            // _Expression( is used whole as the filter value, and text starting
                            // with = is a fixed value. Anything else is added to the maximum
                            // according to the field's type.
                            String deltaValue = mqTableItem.dataModel.updateOffset.Trim();
                            if (deltaValue.Contains("{*Value}"))
                            {
                                deltaValue = deltaValue.Replace("{*Value}", galrarix.Library.Data.QuoteProtect(firstQueryValueString, "\""));
                            }

                            if (deltaValue.StartsWith("_Expression("))
                            {
                                //passed expression to evaluate
                                firstQueryValueString = deltaValue;
                            }
                            else if (deltaValue.StartsWith("="))
                            {
                                // Only the first = is removed, so ==5 leaves =5. Values starting
                                // with << are passed through unchanged; others are normalised for
                                // periods, dates and numbers when they parse.
                                deltaValue = galrarix.Library.Strings.ReplaceFirst(deltaValue, "=", "");
                                firstQueryValueString = deltaValue;
                                if (!firstQueryValueString.StartsWith("<<"))
                                {
                                    //its a fixed value passed ignore update field 
                                    //NOTE: TEXT fields shoudl be passed like this ="'Text'"
                                    if (fi.dataType == Schema.Field.CalDataType.Period)
                                    {
                                        if (galrarix.Library.Data.IsPeriod(deltaValue))
                                        {
                                            // A valid period is replaced by its integer form from
                                            // ValPeriod; an invalid one is kept as typed.
                                            int period = galrarix.Library.Data.ValPeriod(deltaValue);
                                            firstQueryValueString = period.ToString();
                                        }
                                    }
                                    else if (fi.dataTypeBase == Schema.Field.CalDataTypeBase.Date)
                                    {
                                        if (galrarix.Library.Data.IsDate(deltaValue))
                                        {
                                            firstQueryValueString = galrarix.Library.Strings.FormatObject(galrarix.Library.Data.ValDateTime(deltaValue));
                                        }
                                    }
                                    else if (fi.dataTypeBase == Schema.Field.CalDataTypeBase.Number)
                                    {
                                        //format cultural numeric data format
                                        if (galrarix.Library.Data.IsNumeric(deltaValue))
                                        {
                                            firstQueryValueString = galrarix.Library.Strings.FormatObject(galrarix.Library.Data.ValDecimal(deltaValue));
                                        }

                                    }

                                    //ignore updateOffset field
                                }
                            }
                            else
                            {

                                // For periods and dates, the offset is appended after a space to
                                // the text of the maximum.
                                if (fi.dataType == Schema.Field.CalDataType.Period)
                                {
                                    if (deltaValue.Length > 0)
                                    {
                                        firstQueryValueString = firstQueryValueString + " " + deltaValue;
                                    }
                                }
                                else if (fi.dataTypeBase == Schema.Field.CalDataTypeBase.Date)
                                {
                                    if (deltaValue.Length > 0)
                                    {
                                        firstQueryValueString = firstQueryValueString + " " + deltaValue;
                                    }
                                }
                                else if (fi.dataTypeBase == Schema.Field.CalDataTypeBase.Number)
                                {
                                    if (deltaValue.Length > 0)
                                    {
                                        // Numeric offsets without a leading +, /, * or - get "+ "
                                        // prepended, and the sum becomes an expression. A maximum
                                        // of 100 with offset 5 gives _Expression(100+ 5); offset
                                        // -5 gives _Expression(100-5).
                                        if (!galrarix.Library.Strings.MatchFoundInList(galrarix.Library.Strings.MidZ(deltaValue, 0, 1), true, "+", "/", "*", "-"))
                                        {
                                            deltaValue = "+ " + deltaValue;
                                        }
                                        firstQueryValueString = "_Expression(" + firstQueryValueString + deltaValue + ")";
                                    }
                                }
                            }

                            //Delete First ??? (refresh filter)                        
                            if (mqTableItem.dataModel.updateMode.Contains("[DeltaReplace]"))
                            {
                                // For [DeltaReplace], a detail query against the MQ table itself
                                // selects rows at or above the bound, or equal to it for <<
                                // values. It runs in test mode, and only its generated SQL is
                                // used. The FROM and WHERE text become a DELETE with the J001
                                // alias removed, so the overlap is removed before it is loaded
                                // again.
                                galrarix.Query.Command.Item qic = new galrarix.Query.Command.Item(galrarix.Query.QueryMode.Detail, "MQ" + _mqDatabase.code, mqTableItem.code);
                                if (firstQueryValueString.StartsWith("<<"))
                                {
                                    qic.filter.Add(new galrarix.Query.Command.FilterItem(outputCodePath, galrarix.Query.Command.FilterOperator.Equal, firstQueryValueString));
                                }
                                else
                                {
                                    qic.filter.Add(new galrarix.Query.Command.FilterItem(outputCodePath, galrarix.Query.Command.FilterOperator.GreaterEqual, firstQueryValueString));
                                }
                                qic.output.Add(new galrarix.Query.Command.OutputItem(outputCodePath, galrarix.Query.Command.OutputFunction.None));
                                qic.debug = true;
                                proc.testMode = true;
                                if (proc.Execute(runAsUserSessionId, qic, out Query.Data.Results rs) == false)
                                {
                                    if (qic.status != null)
                                    {
                                        errorMessage = "Sellarenlised Query:" + mqTableItem.code + " Delta Error: " + qic.status.message + "\r\nCheck the Delta Offset is valid and filters";
                                    }
                                    else
                                    {
                                        errorMessage = "Sellarenlised Query:" + mqTableItem.code + " Delta Error: Invalid Delta Offset";
                                    }
                                    errorMessage = errorMessage + "\r\nFilter Value: " + firstQueryValueString;
                                    try
                                    {
                                        _mqDatabase.TableDetailsRefreshFinished(mqTableItem, errorMessage);
                                    }
                                    catch
                                    {

                                    }
                                    return false;
                                }

                                Query.Command.Objects.MainDetails mdm = qic.details as Query.Command.Objects.MainDetails;
                                // The literal line AND 1=4 is removed from the generated WHERE
                                // text before it becomes the DELETE condition.
                                sql = "DELETE " + mdm.sqlStatement.from + " " + mdm.sqlStatement.where.Replace("\r\nAND 1=4\r\n", "");
                                sql = sql.Replace("J001.", "").Replace("J001", "");
                                res.Parse(ref sql);
                                // Executed on conn, the connection that the MAX query opened.
                                Access.ExecuteCommand(conn, sql);
                            }

                            //Delta Only Filter
                            Query.Command.FilterItem deltaOnlyFilter = null;

                            foreach (Query.Command.OutputItem oi in qi.output.items)
                            {
                                // The delta filter targets the seed output whose name equals
                                // updateOutputName. [DeltaReplace] keeps rows >= the bound, which
                                // matches the rows just deleted. [DeltaAdd] keeps only rows > the
                                // bound, since nothing was deleted. The filter joins with AND.
                                if (oi.name.Equals(mqTableItem.dataModel.updateOutputName, StringComparison.OrdinalIgnoreCase))
                                {
                                    deltaOnlyFilter = new Query.Command.FilterItem(oi.codePath, galrarix.Query.Command.FilterOperator.GreaterEqual, firstQueryValueString);
                                    if (mqTableItem.dataModel.updateMode.Contains("[DeltaAdd]"))
                                    {
                                        deltaOnlyFilter.op = galrarix.Query.Command.FilterOperator.Greater;
                                    }

                                    deltaOnlyFilter.attributes.logic = galrarix.Query.Command.Logic.And;


                                    if (oi.attributes != null)
                                    {
                                        // The output's calculation function is copied to the
                                        // filter so both compare the same derived value; for
                                        // example, a DateYear output is filtered on its year.
                                        if (oi.attributes.GetCalFunction() != galrarix.Query.Command.OutputCalcFunc.None)
                                        {

                                            switch (oi.attributes.GetCalFunction())
                                            {
                                                case galrarix.Query.Command.OutputCalcFunc.SubString:
                                                    int first;
                                                    int length;
                                                    oi.attributes.GetCalFuncSubStringParms(out first, out length);
                                                    deltaOnlyFilter.attributes.SetCalFunction(galrarix.Query.Command.FilterCalcFunc.SubString, first, length);
                                                    break;
                                                case galrarix.Query.Command.OutputCalcFunc.DateYear:
                                                    deltaOnlyFilter.attributes.SetCalFunction(galrarix.Query.Command.FilterCalcFunc.DateYear);
                                                    break;
                                                case galrarix.Query.Command.OutputCalcFunc.DateMonth:
                                                    deltaOnlyFilter.attributes.SetCalFunction(galrarix.Query.Command.FilterCalcFunc.DateMonth);
                                                    break;
                                                case galrarix.Query.Command.OutputCalcFunc.DateDay:
                                                    deltaOnlyFilter.attributes.SetCalFunction(galrarix.Query.Command.FilterCalcFunc.DateDay);
                                                    break;
                                                case galrarix.Query.Command.OutputCalcFunc.DateWeekDay:
                                                    deltaOnlyFilter.attributes.SetCalFunction(galrarix.Query.Command.FilterCalcFunc.DateWeekDay);
                                                    break;
                                                case galrarix.Query.Command.OutputCalcFunc.HourPart:
                                                    deltaOnlyFilter.attributes.SetCalFunction(galrarix.Query.Command.FilterCalcFunc.HourPart);
                                                    break;
                                                case galrarix.Query.Command.OutputCalcFunc.TimePart:
                                                    deltaOnlyFilter.attributes.SetCalFunction(galrarix.Query.Command.FilterCalcFunc.TimePart);
                                                    break;
                                                case galrarix.Query.Command.OutputCalcFunc.None:
                                                    deltaOnlyFilter.attributes.SetCalFunction(galrarix.Query.Command.FilterCalcFunc.None);
                                                    break;
                                                case galrarix.Query.Command.OutputCalcFunc.DateYearMonth:
                                                    deltaOnlyFilter.attributes.SetCalFunction(galrarix.Query.Command.FilterCalcFunc.DateYearMonth);
                                                    break;
                                            }
                                        }


                                    }
                                    break;
                                }
                            }




                            if (deltaOnlyFilter != null)
                            {
                                qi.filter.Add(deltaOnlyFilter);

                                //Also apply to all unions
                                if (qi.union != null && qi.union.Active())
                                {
                                    // Each enabled child union receives the bound too. A union
                                    // over the same product and table shares the filter object. A
                                    // union over another source needs a filter named like
                                    // updateOutputName, whose operator and values are overwritten,
                                    // and the refresh fails when there is no such filter.
                                    foreach (Query.Command.UnionItem ui in qi.union.items)
                                    {
                                        if (ui.enabled == true && ui.IsParent() == false)
                                        {
                                            if (ui.queryItem.productCode.Equals(qi.productCode) && ui.queryItem.tableCode.Equals(qi.tableCode))
                                            {
                                                ui.queryItem.filter.Add(deltaOnlyFilter);//same table so use the same filter
                                            }
                                            else
                                            {
                                                if (mqTableItem.dataModel.updateOutputName.Length == 0)
                                                {
                                                    ui.queryItem.filter.Add(deltaOnlyFilter);//same table so use the same filter
                                                }
                                                else
                                                {
                                                    bool foundFilterName = false;
                                                    for (int x = 0; x < ui.queryItem.filter.items.Count; x++)
                                                    {
                                                        if (ui.queryItem.filter.items[x].name.Equals(mqTableItem.dataModel.updateOutputName, StringComparison.OrdinalIgnoreCase))
                                                        {
                                                            foundFilterName = true;
                                                            ui.queryItem.filter.items[x].op = deltaOnlyFilter.op;
                                                            ui.queryItem.filter.items[x].items.Clear();
                                                            foreach (Query.Command.FilterValue fv in deltaOnlyFilter.items)
                                                            {
                                                                // Values are copied as new FilterValue objects, so
                                                                // the union's filter does not share them with the
                                                                // delta filter.
                                                                ui.queryItem.filter.items[x].items.Add(new galrarix.Query.Command.FilterValue(fv.value, fv.unresolvedValue));
                                                            }
                                                            break;
                                                        }
                                                    }
                                                    if (foundFilterName == false)
                                                    {
                                                        errorMessage = "Sellarenlised Query:" + mqTableItem.code + " Error: Query Union filter name '" + mqTableItem.dataModel.updateOutputName + "' not found.  DELTA updates will be possible only after a filter with this name is added in Union '" + ui.code + "'  This is because the union has a different product or table to the parent query.";
                                                        try
                                                        {
                                                            _mqDatabase.TableDetailsRefreshFinished(mqTableItem, errorMessage);
                                                        }
                                                        catch
                                                        {

                                                        }
                                                        return false;
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }

                            }


                        }

                        // A delta load on a table that has data keeps the existing rows, so there
                        // is no clear-down. The MAX connection is closed but the instance stays in
                        // conn, and later code reopens it when needed.
                        if (deltaTableEmpty == false)
                        {
                            DoFullClearDown = false;
                            Access.ConnectionClose(conn);
                        }

                    }
                }



                //(optional) Filter parameter refresh ID: 624DF6E7-5950-4B3A-A10E-E1DF4E5E58E7
                //any parameter based qurying - as in fp/ad


                {

                    string sqlCheckFilterParam = mqTableItem.dataModel.filterParams;
                    string delCriteria = mqTableItem.dataModel.deleteParams;
                    string overideCriteria = mqTableItem.dataModel.outputOverride;

                    // The one-shot parameter fields are emptied and the metadata saved before the
                    // parameters are applied, so a failure below still does not repeat them on the
                    // next refresh.
                    if (sqlCheckFilterParam.Length > 0 || delCriteria.Length > 0 || overideCriteria.Length > 0)
                    {

                        //this is to prevent processing the same value twice accidentally
                        mqTableItem.dataModel.filterParams = "";
                        mqTableItem.dataModel.deleteParams = "";
                        mqTableItem.dataModel.outputOverride = "";


                        _mqDatabase.settings.Update(_mqDatabase.settings.TableKey(mqTableItem, "Meta"), mqTableItem.ToString());
                    }

                    if (sqlCheckFilterParam.Contains("="))
                    {


                        //param values=multiple lines supported
                        foreach (string sqlCheckFilterParamEach in (sqlCheckFilterParam.Replace("\r", "\n").Replace("\n\n", "\n").Replace("\t", "") + "\n").Split(new char[] { '\n' }))
                        {
                            // Parameters are one name=value per line. CR becomes LF, doubled
                            // breaks collapse and tabs are removed, and a final LF makes sure the
                            // last line is split off.
                            string sqlCheckFilterParamTrim = sqlCheckFilterParamEach.Trim();
                            if (sqlCheckFilterParamTrim.Length > 0)
                            {
                                if (sqlCheckFilterParamTrim.Contains("=") == false)
                                {
                                    errorMessage = "Sellarenlised Query:" + mqTableItem.code + " Error: Filter parameter missing '=' after filter name near '" + sqlCheckFilterParamTrim + "' requires filterName=value format.";
                                    try
                                    {
                                        _mqDatabase.TableDetailsRefreshFinished(mqTableItem, errorMessage);
                                    }
                                    catch
                                    {

                                    }
                                    return false;
                                }
                                // The split is at the first =, so Code=A=B gives name Code and
                                // value A=B. <blank> in the value stands for a single space.
                                string paramValue = galrarix.Library.Strings.MidZ(sqlCheckFilterParamTrim, sqlCheckFilterParamTrim.IndexOf("=") + 1, sqlCheckFilterParamTrim.Length).Trim().Replace("<blank>", " ");
                                sqlCheckFilterParamTrim = galrarix.Library.Strings.MidZ(sqlCheckFilterParamTrim, 0, sqlCheckFilterParamTrim.IndexOf("=")).Trim();

                                if (sqlCheckFilterParamTrim.Length == 0)
                                {
                                    errorMessage = "Sellarenlised Query:" + mqTableItem.code + " Error: Filter parameter missing name before '='.  requires filterName=value format.";
                                    try
                                    {
                                        _mqDatabase.TableDetailsRefreshFinished(mqTableItem, errorMessage);
                                    }
                                    catch
                                    {

                                    }
                                    return false;
                                }

                                Query.Command.FilterItem fi = null;

                                bool appendValue = false;
                                // A name ending in _2 addresses the second value of the filter
                                // without that suffix, e.g. Period_2=2024012 sets the upper end of
                                // Period.
                                if (sqlCheckFilterParamTrim.EndsWith("_2"))
                                {
                                    fi = qi.filter.FindName(galrarix.Library.Strings.ReplaceLast(sqlCheckFilterParamTrim, "_2", ""));
                                    appendValue = true;
                                }
                                else
                                {
                                    fi = qi.filter.FindName(sqlCheckFilterParamTrim);
                                }
                                if (fi == null)
                                {
                                    errorMessage = "Sellarenlised Query:" + mqTableItem.code + " Error: Filter parameter '" + sqlCheckFilterParamEach.Trim() + " not found.  Check the filter name is correct and matches the names set in the MQ seed query";
                                    try
                                    {
                                        _mqDatabase.TableDetailsRefreshFinished(mqTableItem, errorMessage);
                                    }
                                    catch
                                    {

                                    }
                                    return false;
                                }

                                if (appendValue == false)
                                {
                                    //Standard Criteria detected ready to be used
                                    if (paramValue.Equals("<ALL>"))//do no filtering on this param
                                    {
                                        // <ALL> switches the filter off: operator None with the
                                        // single value <ALL>.
                                        fi.items.Clear();
                                        fi.op = galrarix.Query.Command.FilterOperator.None;
                                        fi.items.Add(new Query.Command.FilterValue(paramValue));
                                    }
                                    else
                                    {
                                        // Empty filters and filters that accept only single values
                                        // get Equal with the new value. A multi-value filter keeps
                                        // its operator, and only its first value changes. A like
                                        // filter with several values is reset to a single Equal,
                                        // and continue moves on to the next line.
                                        if (fi.items.Count == 0 || galrarix.Query.Library.Filter.SingleValuesOnly(fi, qi.mode))
                                        {
                                            fi.items.Clear();
                                            fi.op = galrarix.Query.Command.FilterOperator.Equal;
                                            fi.items.Add(new Query.Command.FilterValue(paramValue));
                                        }
                                        else if (fi.items.Count >= 1)
                                        {
                                            if ((fi.op == galrarix.Query.Command.FilterOperator.IsLike) || (fi.op == galrarix.Query.Command.FilterOperator.IsLike))//case for starts with and need to overide 'and'  this is not detected in single Values Only because its an OPTION
                                            {
                                                if (fi.items.Count > 1)
                                                {
                                                    fi.items.Clear();
                                                    fi.op = galrarix.Query.Command.FilterOperator.Equal;
                                                    fi.items.Add(new Query.Command.FilterValue(paramValue));
                                                    continue;
                                                }
                                            }
                                            fi.items[0].unresolvedValue = paramValue;
                                            fi.items[0].value = paramValue;
                                        }
                                    }
                                }
                                else
                                {
                                    //process the _2 for the other side of between criteria
                                    if (fi.items.Count >= 2)//we have a between criteria
                                    {
                                        // With more than two values, the filter is cut down to the
                                        // first value and the new one, with operator None. With
                                        // exactly two, the second value is replaced.
                                        if (fi.items.Count > 2)
                                        {
                                            string f1 = fi.items[0].value;
                                            fi.op = galrarix.Query.Command.FilterOperator.None;
                                            fi.items.Clear();
                                            fi.items.Add(new galrarix.Query.Command.FilterValue(f1));
                                            fi.items.Add(new galrarix.Query.Command.FilterValue(paramValue));
                                        }
                                        else
                                        {
                                            fi.items[1].unresolvedValue = paramValue;
                                            fi.items[1].value = paramValue;
                                        }

                                    }
                                    else
                                    {
                                        // With fewer than two values, the parameter fills the
                                        // missing ones. Two equal values give Equal and different
                                        // ones give Between: one value A plus X_2=B gives A..B as
                                        // Between.
                                        if (fi.items.Count < 1)
                                        {
                                            fi.op = galrarix.Query.Command.FilterOperator.Equal;
                                            fi.items.Add(new Query.Command.FilterValue(paramValue));
                                        }
                                        fi.items.Add(new galrarix.Query.Command.FilterValue(paramValue));
                                        if (fi.items.Count == 2)
                                        {
                                            if (fi.items[0].value.Equals(fi.items[1].value))
                                            {
                                                fi.op = galrarix.Query.Command.FilterOperator.Equal;
                                            }
                                            else
                                            {
                                                fi.op = galrarix.Query.Command.FilterOperator.Between;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        // Parameter-driven loads add to the existing rows instead of emptying the
                        // table. Rows already in the table stay unless delete criteria remove
                        // them.
                        DoFullClearDown = false;

                    }

                    // A connection instance is created if none exists yet, but it is not opened
                    // here; the execute step opens it when it finds it closed.
                    if (conn == null)
                    {
                        conn = _mqDatabase._conDetails.CreateInstance();
                        conn.DatabaseSet(_mqDatabase._dbName);
                    }

                    // Output overrides are outputName=value lines, parsed like filter parameters.
                    // The output is found by name ignoring case, then by its groomed description.
                    // An unknown name fails, and the message lists the valid names.
                    if (overideCriteria.Contains("="))
                    {
                        //param values=multiple lines supported
                        foreach (string overviewCriteriaEach in (overideCriteria.Replace("\r", "\n").Replace("\n\n", "\n").Replace("\t", "") + "\n").Split(new char[] { '\n' }))
                        {
                            string overrideCriteriaTrim = overviewCriteriaEach.Trim();
                            if (overrideCriteriaTrim.Length > 0)
                            {
                                if (overrideCriteriaTrim.Contains("=") == false)
                                {
                                    errorMessage = "Sellarenlised Query:" + mqTableItem.code + " Error: Output Override parameter is missing '=' after output name near '" + overrideCriteriaTrim + "' requires outputName=value format.";
                                    try
                                    {
                                        _mqDatabase.TableDetailsRefreshFinished(mqTableItem, errorMessage);
                                    }
                                    catch
                                    {

                                    }
                                    return false;
                                }
                                string outputValue = galrarix.Library.Strings.MidZ(overrideCriteriaTrim, overrideCriteriaTrim.IndexOf("=") + 1, overrideCriteriaTrim.Length).Trim();
                                overrideCriteriaTrim = galrarix.Library.Strings.MidZ(overrideCriteriaTrim, 0, overrideCriteriaTrim.IndexOf("=")).Trim();

                                if (overrideCriteriaTrim.Length == 0)
                                {
                                    errorMessage = "Sellarenlised Query:" + mqTableItem.code + " Error: Output Override parameter is missing name before '='.  requires outputName=value format.";
                                    try
                                    {
                                        _mqDatabase.TableDetailsRefreshFinished(mqTableItem, errorMessage);
                                    }
                                    catch
                                    {

                                    }
                                    return false;
                                }

                                Query.Command.OutputItem oi = qi.output.FindNameIgnoreCase(overrideCriteriaTrim);
                                if (oi == null)
                                {
                                    foreach (Query.Command.OutputItem oix in qi.output.items)
                                    {
                                        if (galrarix.Library.Strings.CodeGroomForInvalidChars(galrarix.Query.Library.Output.GetDescriptionGroomed(qi, oix, false)).Equals(galrarix.Library.Strings.CodeGroomForInvalidChars(overrideCriteriaTrim), StringComparison.OrdinalIgnoreCase))
                                        {
                                            oi = oix;
                                            break;
                                        }
                                    }

                                }
                                if (oi == null)
                                {
                                    string outputNames = "";
                                    foreach (Query.Command.OutputItem oix in qi.output.items)
                                    {
                                        if (oix.name.Length > 0)
                                        {
                                            if (outputNames.Length > 0)
                                            {
                                                outputNames = outputNames + ", ";
                                            }
                                            outputNames = outputNames + oix.name;

                                        }
                                    }

                                    errorMessage = "Sellarenlised Query:" + mqTableItem.code + " Error: Output Override parameter '" + overrideCriteriaTrim + "' not found in seed Query Outputs. Valid Output names are " + outputNames;
                                    try
                                    {
                                        _mqDatabase.TableDetailsRefreshFinished(mqTableItem, errorMessage);
                                    }
                                    catch
                                    {

                                    }
                                    return false;
                                }

                                if (outputValue.StartsWith("_Expression("))
                                {
                                    //decode cal 
                                    string cal = galrarix.Library.Strings.ReplaceLast(galrarix.Library.Strings.ReplaceFirst(outputValue, "_Expression(", ""), ")", "");
                                    // The value inside _Expression( ... ) is evaluated now, with
                                    // the core's and the shared objects' functions available.
                                    // ReplaceFirst drops the prefix and ReplaceLast the final
                                    // parenthesis, so _Expression(Today()) evaluates Today().
                                    try
                                    {
                                        Eval.Evaluator oEval = new galrarix.Eval.Evaluator(Eval.eParserSyntax.osmmsEval, false);
                                        galrarix.Query.ProcessEvalSharedObjects s = new galrarix.Query.ProcessEvalSharedObjects();
                                        oEval.AddEnvironmentFunctions(_core);
                                        oEval.AddEnvironmentFunctions(s);
                                        outputValue = galrarix.Library.Strings.FormatObject(oEval.Parse(cal).value);
                                    }
                                    catch (Exception e)
                                    {
                                        errorMessage = "Invalid Output Override '" + overrideCriteriaTrim + "' expression " + cal + " " + e.Message;
                                        try
                                        {
                                            _mqDatabase.TableDetailsRefreshFinished(mqTableItem, errorMessage);
                                        }
                                        catch
                                        {

                                        }
                                        return false;
                                    }
                                }



                                // Aggregation overrides are recognised after removing spaces,
                                // case-insensitively, so sum ( ) equals SUM(). They require a
                                // Summary-mode seed query and set the output's function.
                                string outputValueCompact = outputValue.Replace(" ", "");
                                if (outputValueCompact.Equals("MAX()", StringComparison.OrdinalIgnoreCase) ||
                                   outputValueCompact.Equals("MIN()", StringComparison.OrdinalIgnoreCase) ||
                                   outputValueCompact.Equals("SUM()", StringComparison.OrdinalIgnoreCase) ||
                                   outputValueCompact.Equals("SUMDISTINCT()", StringComparison.OrdinalIgnoreCase) ||
                                   outputValueCompact.Equals("COUNT()", StringComparison.OrdinalIgnoreCase) ||
                                   outputValueCompact.Equals("COUNTDISTINCT()", StringComparison.OrdinalIgnoreCase) ||
                                   outputValueCompact.Equals("AVG()", StringComparison.OrdinalIgnoreCase) ||
                                   outputValueCompact.Equals("AVGDISTINCT()", StringComparison.OrdinalIgnoreCase))
                                {
                                    if (qi.mode != Query.QueryMode.Summary)
                                    {
                                        errorMessage = "Sellarenlised Query:" + mqTableItem.code + " Error: Output Override parameter " + overrideCriteriaTrim + " apply aggregation " + outputValue + " requires the seed Query mode to be 'Summary' but it is currently '" + qi.mode.ToString() + "'";
                                        try
                                        {
                                            _mqDatabase.TableDetailsRefreshFinished(mqTableItem, errorMessage);
                                        }
                                        catch
                                        {

                                        }
                                        return false;
                                    }
                                    if (outputValueCompact.Equals("MAX()", StringComparison.OrdinalIgnoreCase))
                                    {
                                        oi.function = galrarix.Query.Command.OutputFunction.Maximum;
                                    }
                                    else if (outputValueCompact.Equals("MIN()", StringComparison.OrdinalIgnoreCase))
                                    {
                                        oi.function = galrarix.Query.Command.OutputFunction.Minimum;
                                    }
                                    else if (outputValueCompact.Equals("SUM()", StringComparison.OrdinalIgnoreCase))
                                    {
                                        oi.function = galrarix.Query.Command.OutputFunction.Sum;
                                    }
                                    else if (outputValueCompact.Equals("SUMDISTINCT()", StringComparison.OrdinalIgnoreCase))
                                    {
                                        oi.function = galrarix.Query.Command.OutputFunction.SumDistinct;
                                    }

                                    else if (outputValueCompact.Equals("COUNT()", StringComparison.OrdinalIgnoreCase))
                                    {
                                        oi.function = galrarix.Query.Command.OutputFunction.Count;
                                    }
                                    else if (outputValueCompact.Equals("COUNTDISTINCT()", StringComparison.OrdinalIgnoreCase))
                                    {
                                        oi.function = galrarix.Query.Command.OutputFunction.CountDistinct;
                                    }

                                    else if (outputValueCompact.Equals("AVGDISTINCT()", StringComparison.OrdinalIgnoreCase))
                                    {
                                        oi.function = galrarix.Query.Command.OutputFunction.AverageDistinct;
                                    }
                                    else if (outputValueCompact.Equals("AVG()", StringComparison.OrdinalIgnoreCase))
                                    {
                                        oi.function = galrarix.Query.Command.OutputFunction.Average;
                                    }
                                }
                                else
                                {

                                    Schema.Field.CalDataTypeBase dt = galrarix.Library.Types.GetDataTypeBase(oi.dataType);
                                    // Any other value turns the output into an expression. null or
                                    // <null> becomes Null(). For dates, an empty value is Null(),
                                    // a Date is wrapped as DateRelative and a DateTime as
                                    // DateTimeRelative around the quoted text. Empty numbers
                                    // become Null(), and strings are quoted. Clearing codePath
                                    // detaches the output from its source column, so only the
                                    // expression is evaluated.
                                    oi.function = galrarix.Query.Command.OutputFunction.Expression;
                                    oi.expression = new galrarix.Query.Command.Expression();
                                    if (outputValue.Equals("null", StringComparison.OrdinalIgnoreCase) || outputValue.Equals("<null>", StringComparison.OrdinalIgnoreCase))
                                    {
                                        outputValue = "Null()";
                                    } else if (dt == Schema.Field.CalDataTypeBase.Date)
                                    {
                                        if (outputValue.Length == 0)
                                        {
                                            outputValue = "Null()";
                                        }
                                        else if ( oi.dataType== Schema.Field.CalDataType.Date)
                                        {
                                            if (!outputValue.StartsWith("\"") || !outputValue.EndsWith("\"")) { outputValue = galrarix.Library.Data.QuoteProtect(outputValue,"\""); }
                                            outputValue = "DateRelative("+ outputValue + ")";
                                        } else
                                        {
                                            if (!outputValue.StartsWith("\"") || !outputValue.EndsWith("\"")) { outputValue = galrarix.Library.Data.QuoteProtect(outputValue, "\""); }
                                            outputValue = "DateTimeRelative(" + outputValue + ")";
                                        }
                                    }
                                    else if (dt == Schema.Field.CalDataTypeBase.Number)
                                    {
                                        if (outputValue.Length == 0)
                                        {
                                            outputValue = "Null()";
                                        }
                                    }
                                    else if (dt == Schema.Field.CalDataTypeBase.String)
                                    {
                                        if (!outputValue.StartsWith("\"") || !outputValue.EndsWith("\"")) { outputValue = galrarix.Library.Data.QuoteProtect(outputValue, "\""); }
                                    }
                                    //fallthru - it must be a valid expression then!  Outputvalue is what we pass from the passed clause
                                    oi.expression.buffer = outputValue;
                                    oi.codePath = "";
                                }



                            }
                        }
                    }

                    // Delete criteria are field-operator-value lines, combined with AND into one
                    // DELETE on the MQ table. The operator is the first run of =, < and >
                    // characters and must be one of =, <>, >, >=, < or <=; =A..B means between.
                    // Example: Period>=2024001 deletes rows whose period column is at least
                    // 2024001.
                    if(delCriteria.Contains("=") || delCriteria.Contains(">") || delCriteria.Contains("<"))
                    {
                        string[] lines=delCriteria.Replace("\r\n", "\n").Replace("\r", "\n").Replace("\n", "\n").Replace("\t","").Split(new char[] { '\n' });
                        string sqlDelete = "";
                        galrarix.Library.ResolverDates resDates = new galrarix.Library.ResolverDates();
                        galrarix.Library.ResolverPeriods resPeriod = new galrarix.Library.ResolverPeriods();
                        Eval.Evaluator oEval = new galrarix.Eval.Evaluator(Eval.eParserSyntax.osmmsEval, false);
                        // Evaluator functions are registered only when some line uses
                        // _Expression(, since plain values never reach the evaluator.
                        if (delCriteria.Contains("_Expression("))
                        {
                            galrarix.Query.ProcessEvalSharedObjects s = new galrarix.Query.ProcessEvalSharedObjects();
                            oEval.AddEnvironmentFunctions(_core);
                            oEval.AddEnvironmentFunctions(s);
                        }

                        foreach(string eachLine in lines)
                        {
                            // TrimEnd with an empty array trims whitespace, so whitespace-only
                            // lines are skipped.
                            if(eachLine.TrimEnd(new char[] { }).Length>0)
                            {
                                string op = "";

                                // The scan collects operator characters until the first other
                                // character after the run has started. Qty<>0 gives <>, while
                                // Qty=>5 gives =>, which is then rejected.
                                for(int ai=0;ai<eachLine.Length;ai++)
                                {
                                    string chr = eachLine.Substring(ai, 1);
                                    if(chr.Equals("=")||chr.Equals("<")|| chr.Equals(">"))
                                    {
                                        op = op + chr;
                                    } else if(op.Length>0)
                                    {
                                        break;
                                    }
                                }
                                if(op.Length==0 || !(op.Equals("=")|| op.Equals("<>")|| op.Equals(">") || op.Equals(">=") || op.Equals("<")||op.Equals("<=")))
                                {
                                    String opError = "invalid";
                                    if (op.Length == 0)
                                        opError = "missing";
                                    errorMessage = "Error in Deletion Criteria "+ opError +" operator '"+op+"' in Sellarenlised Query Table '" + mqTableItem.code + "'\nValidate ops are =, >, >=, <, <=, <> and =A..B for between)\n\n"+delCriteria;
                                    try
                                    {
                                        _mqDatabase.TableDetailsRefreshFinished(mqTableItem, errorMessage);
                                    }
                                    catch
                                    {

                                    }
                                    return false;
                                }

                                // IndexOf finds the first occurrence of the operator, and the text
                                // before it is the field name. A line that starts with the
                                // operator has an empty name and is ignored.
                                int opIndex = eachLine.IndexOf(op);
                                string field = galrarix.Library.Strings.MidZ(eachLine, 0, opIndex).Trim();
                                if(field.Length>0)
                                {
                                    string fieldGrommed = galrarix.Library.Strings.CodeGroomForInvalidChars(field);
                                    bool foundField = false;
                                    string error1 = "Error in Deletion Criteria field '" + field + "' in Sellarenlised Query Table '" + mqTableItem.code + "' ";

                                    string resultValue = "";
                                    // Up to 10000 characters after the operator form the value,
                                    // with trailing whitespace removed.
                                    string execValue =galrarix.Library.Strings.MidZ(eachLine, opIndex+op.Length, 10000).TrimEnd(new char[] { });
                                    string execValueFrom = "";
                                    string execValueTo = "";

                                    // A leading << marker on the value is removed.
                                    if (execValue.StartsWith("<<"))
                                    {
                                        execValue = galrarix.Library.Strings.ReplaceFirst(execValue, "<<", "");
                                    }
                                    //workout if between has been passed
                                    if (op.Equals("=") && execValue.Contains(".."))
                                    {
                                        // Only = combined with .. forms a range, split at the
                                        // first ..: Period=2024001..2024006 gives from 2024001 and
                                        // to 2024006. Each side may itself be an _Expression(...).
                                        execValueFrom = galrarix.Library.Strings.MidZ(execValue, 0, execValue.IndexOf("..")).TrimEnd(new char[] { });
                                        if (execValueFrom.StartsWith("_Expression("))
                                        {
                                            string cal = galrarix.Library.Strings.ReplaceLast(galrarix.Library.Strings.ReplaceFirst(execValueFrom, "_Expression(", ""), ")", "");
                                            try
                                            {
                                                execValueFrom = galrarix.Library.Strings.FormatObject(oEval.Parse(cal).value);
                                            }
                                            catch (Exception e)
                                            {
                                                errorMessage = errorMessage + error1 + " invalid Expression for from value  " + execValueFrom + " "+ e.Message;
                                                try
                                                {
                                                    _mqDatabase.TableDetailsRefreshFinished(mqTableItem, errorMessage);
                                                }
                                                catch
                                                {

                                                }
                                                return false;
                                            }
                                        }

                                        execValueTo = galrarix.Library.Strings.MidZ(execValue, execValue.IndexOf("..")+2, 10000).TrimEnd(new char[] { });
                                        if (execValueTo.StartsWith("_Expression("))
                                        {
                                            string cal = galrarix.Library.Strings.ReplaceLast(galrarix.Library.Strings.ReplaceFirst(execValueTo, "_Expression(", ""), ")", "");
                                            try
                                            {
                                                execValueTo = galrarix.Library.Strings.FormatObject(oEval.Parse(cal).value);
                                            }
                                            catch (Exception e)
                                            {
                                                errorMessage = errorMessage + error1 + " invalid Expression for to value  " + execValueTo +" "+ e.Message;
                                                try
                                                {
                                                    _mqDatabase.TableDetailsRefreshFinished(mqTableItem, errorMessage);
                                                }
                                                catch
                                                {

                                                }
                                                return false;
                                            }
                                        }
                                    } else if(execValue.StartsWith("_Expression("))
                                    {
                                        //its an expression we need to deparse
                                        string cal = galrarix.Library.Strings.ReplaceLast(galrarix.Library.Strings.ReplaceFirst(execValue, "_Expression(", ""), ")", "");
                                        try
                                        {
                                            execValue = galrarix.Library.Strings.FormatObject(oEval.Parse(cal).value);
                                        }
                                        catch (Exception e)
                                        {
                                            errorMessage = errorMessage + error1 + " invalid Expression  " + execValue + " "+e.Message;
                                            try
                                            {
                                                _mqDatabase.TableDetailsRefreshFinished(mqTableItem, errorMessage);
                                            }
                                            catch
                                            {

                                            }
                                            return false;
                                        }
                                    }

                                    // The criterion matches a table field by code, groomed code or
                                    // groomed description, case-insensitively, and the first match
                                    // is used.
                                    foreach (Schema.Field.Item fi in mqTableItem.dataModel.tableItem.field.items)
                                    {
                                        if (fi.category == Schema.Field.Category.Field)
                                        {
                                            if (fi.code.Equals(field, StringComparison.OrdinalIgnoreCase) || fi.code.Equals(fieldGrommed, StringComparison.OrdinalIgnoreCase) || galrarix.Library.Strings.CodeGroomForInvalidChars(fi.description.getText()).Equals(fieldGrommed, StringComparison.OrdinalIgnoreCase))
                                            {
                                                foundField = true;
                                                if (sqlDelete.Length > 0)
                                                {
                                                    sqlDelete = sqlDelete + " AND ";
                                                }
                                                sqlDelete = sqlDelete + fi.sql.name;

                                                // <null> always becomes IS NULL, whatever the
                                                // operator.
                                                if (execValue.Equals("<null>"))
                                                {
                                                    sqlDelete = sqlDelete + " IS NULL ";
                                                } else {
                                                    switch (fi.dataType)
                                                    {
                                                        case Schema.Field.CalDataType.String:
                                                            // String ranges use BETWEEN with quoted literals. =
                                                            // with % on a character column becomes LIKE;
                                                            // otherwise the operator is used with a quoted
                                                            // value.
                                                            if(execValueFrom.Length>0 || execValueTo.Length > 0)
                                                            {
                                                                sqlDelete = sqlDelete + " BETWEEN " + galrarix.Library.Data.SqlChar(execValueFrom) + " AND " + galrarix.Library.Data.SqlChar(execValueTo); break;
                                                            } else if(op.Equals("=") && execValue.Contains("%") && fi.sql.dataType== Schema.Field.SqlDataType.Char)
                                                            {
                                                                sqlDelete = sqlDelete + " LIKE " + galrarix.Library.Data.SqlChar(execValue); break;
                                                            }
                                                            sqlDelete = sqlDelete +" " + op+" " + galrarix.Library.Data.SqlChar(execValue); break;

                                                        case Schema.Field.CalDataType.Period:
                                                            // Period values go through the period resolver.
                                                            // DeparseSyntax checks the syntax, and Calculate
                                                            // yields the actual period, which must then pass
                                                            // IsPeriod before ValPeriod writes it as a number.
                                                            // Ranges apply this to both ends.
                                                            if (execValueFrom.Length > 0 || execValueTo.Length > 0)
                                                            {
                                                                //decode ym and 12m with argument
                                                                if (resPeriod.DeparseSyntax(execValueFrom, out resultValue) == false)
                                                                {
                                                                    errorMessage = errorMessage + error1 + " invalid period value " + execValueFrom+ " to " + execValueTo + " "+ resultValue;
                                                                    try
                                                                    {
                                                                        _mqDatabase.TableDetailsRefreshFinished(mqTableItem, errorMessage);
                                                                    }
                                                                    catch
                                                                    {

                                                                    }
                                                                    return false;
                                                                }
                                                                else
                                                                {
                                                                    resPeriod.Calculate(execValueFrom, "");
                                                                    execValueFrom = resPeriod.result.ToString();
                                                                }

                                                                if (resPeriod.DeparseSyntax(execValueTo, out resultValue) == false)
                                                                {
                                                                    errorMessage = errorMessage + error1 + " invalid period value " + execValueFrom + " to " + execValueTo + " " + resultValue;
                                                                    try
                                                                    {
                                                                        _mqDatabase.TableDetailsRefreshFinished(mqTableItem, errorMessage);
                                                                    }
                                                                    catch
                                                                    {

                                                                    }
                                                                    return false;
                                                                }
                                                                else
                                                                {
                                                                    resPeriod.Calculate(execValueTo, "");
                                                                    execValueTo = resPeriod.result.ToString();
                                                                }

                                                                if (galrarix.Library.Data.IsPeriod(execValueFrom)==false || galrarix.Library.Data.IsPeriod(execValueTo)==false)
                                                                {
                                                                    errorMessage = errorMessage + error1 + " invalid period value " + execValueFrom + " to " + execValueTo;
                                                                    try
                                                                    {
                                                                        _mqDatabase.TableDetailsRefreshFinished(mqTableItem, errorMessage);
                                                                    }
                                                                    catch
                                                                    {

                                                                    }
                                                                    return false;
                                                                }


                                                                sqlDelete = sqlDelete + " BETWEEN " + galrarix.Library.Data.ValPeriod(execValueFrom).ToString() +" AND "+ galrarix.Library.Data.ValPeriod(execValueTo).ToString(); break;
                                                            }
                                                            if (resPeriod.DeparseSyntax(execValue, out resultValue) == false)
                                                            {
                                                                errorMessage = errorMessage + error1 + " invalid period value " +execValue+" "+ resultValue;
                                                                try
                                                                {
                                                                    _mqDatabase.TableDetailsRefreshFinished(mqTableItem, errorMessage);
                                                                }
                                                                catch
                                                                {

                                                                }
                                                                return false;
                                                            } else
                                                            {
                                                                resPeriod.Calculate(execValue, "");
                                                                execValue = resPeriod.result.ToString();
                                                            }

                                                            if (galrarix.Library.Data.IsPeriod(execValue) == false)
                                                            {
                                                                errorMessage = errorMessage + error1 + " invalid period value " + execValue;
                                                                try
                                                                {
                                                                    _mqDatabase.TableDetailsRefreshFinished(mqTableItem, errorMessage);
                                                                }
                                                                catch
                                                                {

                                                                }
                                                                return false;
                                                            }
                                                            sqlDelete = sqlDelete + " " + op + " " + galrarix.Library.Data.ValPeriod(execValue).ToString(); break;

                                                        case Schema.Field.CalDataType.Integer:
                                                            // Integers must pass IsNumeric and are written
                                                            // through ValLong; ranges check and write both ends.
                                                            if (execValueFrom.Length > 0 || execValueTo.Length > 0)
                                                            {
                                                                if(galrarix.Library.Data.IsNumeric(execValueFrom) == false || galrarix.Library.Data.IsNumeric(execValueTo) == false)
                                                                {
                                                                    errorMessage = errorMessage + error1 + " invalid integer value " + execValueFrom + " to " + execValueTo;
                                                                    try
                                                                    {
                                                                        _mqDatabase.TableDetailsRefreshFinished(mqTableItem, errorMessage);
                                                                    }
                                                                    catch
                                                                    {

                                                                    }
                                                                    return false;
                                                                }
                                                                sqlDelete = sqlDelete + " BETWEEN " + galrarix.Library.Data.ValLong(execValueFrom).ToString() + " AND " + galrarix.Library.Data.ValLong(execValueTo).ToString(); break;
                                                            }
                                                            if (galrarix.Library.Data.IsNumeric(execValue) == false)
                                                            {
                                                                errorMessage = errorMessage + error1 + " invalid integer value " + execValue;
                                                                try
                                                                {
                                                                    _mqDatabase.TableDetailsRefreshFinished(mqTableItem, errorMessage);
                                                                }
                                                                catch
                                                                {

                                                                }
                                                                return false;
                                                            }
                                                            sqlDelete = sqlDelete + " " + op + " " + galrarix.Library.Data.ValLong(execValue).ToString(); break;

                                                        case Schema.Field.CalDataType.Decimal:
                                                        case Schema.Field.CalDataType.Currency:
                                                            // Decimals and currency must pass IsNumeric and are
                                                            // written through SqlNum.
                                                            if (execValueFrom.Length > 0 || execValueTo.Length > 0)
                                                            {
                                                                if (galrarix.Library.Data.IsNumeric(execValueFrom) == false || galrarix.Library.Data.IsNumeric(execValueTo) == false)
                                                                {
                                                                    errorMessage = errorMessage + error1 + " invalid number value " + execValueFrom + " to " + execValueTo;
                                                                    try
                                                                    {
                                                                        _mqDatabase.TableDetailsRefreshFinished(mqTableItem, errorMessage);
                                                                    }
                                                                    catch
                                                                    {

                                                                    }
                                                                    return false;
                                                                }
                                                                sqlDelete = sqlDelete + " BETWEEN " + galrarix.Library.Data.SqlNum(execValueFrom).ToString() + " AND " + galrarix.Library.Data.SqlNum(execValueTo).ToString(); break;
                                                            }
                                                            if (galrarix.Library.Data.IsNumeric(execValue) == false)
                                                            {
                                                                errorMessage = errorMessage + error1 + " invalid number value " + execValue;
                                                                try
                                                                {
                                                                    _mqDatabase.TableDetailsRefreshFinished(mqTableItem, errorMessage);
                                                                }
                                                                catch
                                                                {

                                                                }
                                                                return false;
                                                            }
                                                            sqlDelete = sqlDelete + " " + op + " " + galrarix.Library.Data.SqlNum(execValue).ToString();break;

                                                        case Schema.Field.CalDataType.Date:
                                                            // Dates are resolved with the date resolver against
                                                            // the current local time, checked with IsDate and
                                                            // written through SqlDate.
                                                            if (execValueFrom.Length > 0 || execValueTo.Length > 0)
                                                            {
                                                                //decode ym and 12m with argument
                                                                if (resDates.DeparseSyntax(execValueFrom, out resultValue) == false)
                                                                {
                                                                    errorMessage = errorMessage + error1 + " invalid date value " + execValueFrom + " to " + execValueTo + " " + resultValue;
                                                                    try
                                                                    {
                                                                        _mqDatabase.TableDetailsRefreshFinished(mqTableItem, errorMessage);
                                                                    }
                                                                    catch
                                                                    {

                                                                    }
                                                                    return false;
                                                                }
                                                                else
                                                                {
                                                                    resDates.Calculate(System.DateTime.Now, execValueFrom, false, "");
                                                                    execValueFrom = galrarix.Library.Strings.FormatObject(resDates.result);
                                                                }

                                                                if (resDates.DeparseSyntax(execValueTo, out resultValue) == false)
                                                                {
                                                                    errorMessage = errorMessage + error1 + " invalid date value " + execValueFrom + " to " + execValueTo + " " + resultValue;
                                                                    try
                                                                    {
                                                                        _mqDatabase.TableDetailsRefreshFinished(mqTableItem, errorMessage);
                                                                    }
                                                                    catch
                                                                    {

                                                                    }
                                                                    return false;
                                                                }
                                                                else
                                                                {
                                                                    resDates.Calculate(System.DateTime.Now, execValueTo, false, "");
                                                                    execValueTo = galrarix.Library.Strings.FormatObject(resDates.result);
                                                                }

                                                                if (galrarix.Library.Data.IsDate(execValueFrom) == false || galrarix.Library.Data.IsDate(execValueTo) == false)
                                                                {
                                                                    errorMessage = errorMessage + error1 + " invalid date value " + execValueFrom + " to " + execValueTo;
                                                                    try
                                                                    {
                                                                        _mqDatabase.TableDetailsRefreshFinished(mqTableItem, errorMessage);
                                                                    }
                                                                    catch
                                                                    {

                                                                    }
                                                                    return false;
                                                                }


                                                                sqlDelete = sqlDelete + " BETWEEN " + galrarix.Library.Data.SqlDate(execValueFrom).ToString() + " AND " + galrarix.Library.Data.SqlDate(execValueTo).ToString(); break;
                                                            }
                                                            if (resDates.DeparseSyntax(execValue, out resultValue) == false)
                                                            {
                                                                errorMessage = errorMessage + error1 + " invalid date value " + execValue + " " + resultValue;
                                                                try
                                                                {
                                                                    _mqDatabase.TableDetailsRefreshFinished(mqTableItem, errorMessage);
                                                                }
                                                                catch
                                                                {

                                                                }
                                                                return false;
                                                            }
                                                            else
                                                            {
                                                                resDates.Calculate(System.DateTime.Now, execValue, false, "");
                                                                execValue = galrarix.Library.Strings.FormatObject(resDates.result);
                                                            }

                                                            if (galrarix.Library.Data.IsDate(execValue) == false)
                                                            {
                                                                errorMessage = errorMessage + error1 + " invalid date value " + execValue;
                                                                try
                                                                {
                                                                    _mqDatabase.TableDetailsRefreshFinished(mqTableItem, errorMessage);
                                                                }
                                                                catch
                                                                {

                                                                }
                                                                return false;
                                                            }
                                                            sqlDelete = sqlDelete + " " + op + " " + galrarix.Library.Data.SqlDate(execValue).ToString(); break;

                                                        case Schema.Field.CalDataType.DateTime:
                                                            // A plain date on a DateTime field, with no time
                                                            // part and no range, becomes a whole-day range:
                                                            // 2024-03-05 gives 2024-03-05 00:00:00 to 2024-03-05
                                                            // 23:59:59.998. .998 is the last value SQL Server's
                                                            // datetime keeps within the day, because .999 rounds
                                                            // up to the next day.
                                                            if (execValue.Contains(":") == false && execValueFrom.Length==0 && galrarix.Library.Data.IsDate(execValue))//its a date without time get full day
                                                            {
                                                                //full day
                                                                DateTime d = galrarix.Library.Data.ValDate(execValue);
                                                                execValueFrom = d.ToString("yyyy-MM-dd") + " 00:00:00";
                                                                execValueTo = d.ToString("yyyy-MM-dd") + " 23:59:59.998";
                                                            }


                                                            if (execValueFrom.Length > 0 || execValueTo.Length > 0)
                                                            {
                                                                //decode ym and 12m with argument
                                                                if (resDates.DeparseSyntax(execValueFrom, out resultValue) == false)
                                                                {
                                                                    errorMessage = errorMessage + error1 + " invalid date time value " + execValueFrom + " to " + execValueTo + " " + resultValue;
                                                                    try
                                                                    {
                                                                        _mqDatabase.TableDetailsRefreshFinished(mqTableItem, errorMessage);
                                                                    }
                                                                    catch
                                                                    {

                                                                    }
                                                                    return false;
                                                                }
                                                                else
                                                                {
                                                                    resDates.Calculate(System.DateTime.Now, execValueFrom, true, "");
                                                                    execValueFrom = galrarix.Library.Strings.FormatObject(resDates.result);
                                                                }

                                                                if (resDates.DeparseSyntax(execValueTo, out resultValue) == false)
                                                                {
                                                                    errorMessage = errorMessage + error1 + " invalid date time value " + execValueFrom + " to " + execValueTo + " " + resultValue;
                                                                    try
                                                                    {
                                                                        _mqDatabase.TableDetailsRefreshFinished(mqTableItem, errorMessage);
                                                                    }
                                                                    catch
                                                                    {

                                                                    }
                                                                    return false;
                                                                }
                                                                else
                                                                {
                                                                    resDates.Calculate(System.DateTime.Now, execValueTo, true, "");
                                                                    execValueTo = galrarix.Library.Strings.FormatObject(resDates.result);

                                                                    // A resolved end without a time gets 23:59:59.998
                                                                    // appended, and one ending in 59:59 gets .998, so
                                                                    // the range covers the whole final second.
                                                                    // SqlDateTimeMillisec keeps those milliseconds.
                                                                    if (execValueTo.Contains(":") == false)
                                                                    {
                                                                        execValueTo = execValueTo + "  23:59:59.998";
                                                                    } else if (execValueTo.EndsWith("59:59"))
                                                                    {
                                                                        execValueTo = execValueTo + ".998";
                                                                    }
                                                                }

                                                                if (galrarix.Library.Data.IsDate(execValueFrom) == false || galrarix.Library.Data.IsDate(execValueTo) == false)
                                                                {
                                                                    errorMessage = errorMessage + error1 + " invalid date time value " + execValueFrom + " to " + execValueTo;
                                                                    try
                                                                    {
                                                                        _mqDatabase.TableDetailsRefreshFinished(mqTableItem, errorMessage);
                                                                    }
                                                                    catch
                                                                    {

                                                                    }
                                                                    return false;
                                                                }


                                                                sqlDelete = sqlDelete + " BETWEEN " + galrarix.Library.Data.SqlDateTime(execValueFrom).ToString() + " AND " + galrarix.Library.Data.SqlDateTimeMillisec(execValueTo).ToString(); break;
                                                            }
                                                            if (resDates.DeparseSyntax(execValue, out resultValue) == false)
                                                            {
                                                                errorMessage = errorMessage + error1 + " invalid date time value " + execValue + " " + resultValue;
                                                                return false;
                                                            }
                                                            else
                                                            {
                                                                resDates.Calculate(System.DateTime.Now, execValue, true, "");
                                                                execValue = galrarix.Library.Strings.FormatObject(resDates.result);
                                                            }

                                                            if (galrarix.Library.Data.IsDate(execValue) == false)
                                                            {
                                                                errorMessage = errorMessage + error1 + " invalid date time value " + execValue;
                                                                try
                                                                {
                                                                    _mqDatabase.TableDetailsRefreshFinished(mqTableItem, errorMessage);
                                                                }
                                                                catch
                                                                {

                                                                }
                                                                return false;
                                                            }
                                                            sqlDelete = sqlDelete + " " + op + " " + galrarix.Library.Data.SqlDateTime(execValue).ToString(); break;
                                                        case Schema.Field.CalDataType.Boolean:
                                                        case Schema.Field.CalDataType.None:
                                                        default:
                                                            // Booleans, None and other types use quoted
                                                            // literals. A % in the value on a character column
                                                            // turns the comparison into LIKE, whatever the
                                                            // operator.
                                                            if (execValueFrom.Length > 0 || execValueTo.Length > 0)
                                                            {
                                                                sqlDelete = sqlDelete + " BETWEEN " + galrarix.Library.Data.SqlChar(execValueFrom) + " AND " + galrarix.Library.Data.SqlChar(execValueTo); break;
                                                            }
                                                            else if (execValue.Contains("%") && fi.sql.dataType == Schema.Field.SqlDataType.Char)
                                                            {
                                                                sqlDelete = sqlDelete + " LIKE " + galrarix.Library.Data.SqlChar(execValue); break;
                                                            }
                                                            sqlDelete = sqlDelete + " " + op + " " + galrarix.Library.Data.SqlChar(execValue); break;
                                                    }
                                                    break;
                                                }
                                            }
                                        }
                                    }
                                    if (foundField == false)
                                    {
                                        errorMessage = errorMessage + error1 + " not found";
                                        return false;
                                    }
                                }
                            }
                        }

                        // A fresh connection instance is created for the delete and replaces
                        // whatever conn held. On failure it is closed, and the statement is
                        // included in the error.
                        if(sqlDelete.Length>0)
                        {
                            conn = _mqDatabase._conDetails.CreateInstance();
                            conn.DatabaseSet(_mqDatabase._dbName);

                            sqlDelete = "DELETE FROM " + sqlTableName+"\nWHERE "+sqlDelete;
                            try
                            {
                                Access.ExecuteCommand(conn, sqlDelete);
                            }
                            catch(Exception e)
                            {
                                Access.ConnectionClose(conn);
                                errorMessage = "Error executing deletion criteria for Sellarenlised Query Table '" + SqlTableNameFullGet(mqTableItem) + "'.\r\n" + e.Message +"\r\n" + sqlDelete;
                                try
                                {
                                    _mqDatabase.TableDetailsRefreshFinished(mqTableItem, errorMessage);
                                }
                                catch
                                {

                                }
                                return false;
                            }
                        }
                    }
                }

                // Block loading is used when the clear-down hint switched it on, or when
                // [DeleteAll] is combined with a block filter name and block query. Otherwise one
                // execute handles the whole load and finishes the table.
                if (blockLoadMode || (mqTableItem.dataModel.updateMode.Contains("[DeleteAll]") && mqTableItem.refresh.blockFiltertName.Length > 0 && mqTableItem.refresh.blockQuery != null))
                {
                    return SqlTableDataRefreshBlockLoad(mqTableItem, qi, proc, conn, sqlTableName, DoFullClearDown, userSessionID, runAsUserSessionId, out errorMessage);
                }
                return SqlTableDataRefreshExecute(mqTableItem, qi, proc, conn, sqlTableName, DoFullClearDown, true, userSessionID, runAsUserSessionId, out errorMessage);

            }
            catch (Exception e)
            {
                // The last SQL text built is added to the message, which shows which step was
                // running.
                errorMessage = "Could not refresh Sellarenlised Query Table '" + SqlTableNameFullGet(mqTableItem) + "'.\r\n" + e.Message + "\r\n" + sql;
                try
                {
                    _mqDatabase.TableDetailsRefreshFinished(mqTableItem, errorMessage);
                }
                catch
                {

                }
                return false;
            }
            finally
            {
                try
                {
                    // The reader may already have been closed by DataReaderClose earlier, so a
                    // second close attempt is guarded.
                    if (columnListReader != null)
                    {
                        Access.DataReaderClose(conn, columnListReader);
                    }
                }
                catch
                {

                }
                Access.ConnectionClose(conn);

                try
                {
                    // A run-as session that differs from the caller's is closed here; errors are
                    // ignored.
                    if (userSessionID.Equals(runAsUserSessionId) == false)
                    {
                        _core.server.user.SessionClose(runAsUserSessionId);
                    }
                }
                catch { }
            }


        }
        /// <summary>
        /// Loads the table in slices. A block query returns one row per slice, and each row's first
        /// visible value narrows the seed's block filter before SqlTableDataRefreshExecute loads
        /// that slice. Only the first slice clears the table, and only the last is flagged as the
        /// final block, which triggers the index rebuild, table swap and finish. Optionally, a
        /// slice for null values is loaded before the others.
        /// </summary>
        public bool SqlTableDataRefreshBlockLoad(Table.Item mqTableItem, Query.Command.Item qiSeed, Query.Process proc, Connection.ItemInstance conn, String sqlTableName, bool DoFullClearDown, Guid userSessionID, Guid runAsUserSessionId, out string errorMessage)
        {

            Query.Command.FilterItem filterItem = null;
            Query.Data.Results rs = null;
            errorMessage = "";
            galrarix.Query.Command.Item qi = qiSeed.Clone();

            //Seed queries with a custom SQL join throws an error for some reason - because the sql statment of the main seed is cloned instead of the sql of the block query!  - this is a random clone issue
            //Have to validate anyway otherwise the static models are no populated and an error is thrown
            proc.Validate(userSessionID, qi, Query.ValidLevel.SuperFields);


            foreach (Query.Command.FilterItem fi in qi.filter.items)
            {
                // The block filter is found by name, ignoring case. Without it the load cannot be
                // sliced, and it fails.
                if (fi.name.Equals(mqTableItem.refresh.blockFiltertName, StringComparison.OrdinalIgnoreCase))
                {
                    filterItem = fi;
                    break;
                }
            }

            if (filterItem == null)
            {
                errorMessage = "Invalid Block Load Filter Name:" + mqTableItem.refresh.blockFiltertName;
                return false;
            }

            // The block query runs as userSessionID, not as the run-as session used for the data
            // query.
            Query.Command.Item qi1 = mqTableItem.refresh.blockQuery.Clone();

            if (proc.Execute(userSessionID, qi1, true, out rs) == false)
            {
                if (qi1.status != null)
                {
                    errorMessage = qi1.status.message;
                }
                else
                {
                    errorMessage = "Block Load Query failed please check it is valid";
                }

                return false;
            }
            if (rs.row.items.Count == 0)
            {
                errorMessage = "Block Load Query did not return any rows!!";
                return false;
            }

            // The filter's data type, type base and single-value flag decide below how each row's
            // value becomes a filter condition.
            Schema.Field.CalDataType dataType = galrarix.Query.Library.Filter.GetDataType(filterItem);
            Schema.Field.CalDataTypeBase dataTypeBase = galrarix.Query.Library.Filter.GetDataTypeBase(filterItem);
            bool isSingle = galrarix.Query.Library.Filter.SingleValuesOnly(filterItem, qi.mode);


            object objValue1 = null;
            object objValue2 = null;
            string value = "";

            // With blockIncludeNulls on a column path (one containing /), rows with a null key are
            // loaded first: <null> for both ends of a Between filter, Equal <null> otherwise. This
            // pass takes the clear-down if one is due, and it is never the final block, since the
            // block query returned rows.
            if (mqTableItem.refresh.blockIncludeNulls && filterItem.codePath.Contains("/"))
            {
                filterItem.items.Clear();
                if (filterItem.op == Query.Command.FilterOperator.Between)
                {
                    filterItem.items.Add(new galrarix.Query.Command.FilterValue("<null>"));
                    filterItem.items.Add(new galrarix.Query.Command.FilterValue("<null>"));

                }
                else
                {
                    filterItem.op = galrarix.Query.Command.FilterOperator.Equal;
                    filterItem.items.Add(new galrarix.Query.Command.FilterValue("<null>"));
                }

                //Execute for nulls first
                bool allDataWasBlank = (rs.row.items.Count == 0) ? true : false;

                if (conn == null)
                {
                    conn = _mqDatabase._conDetails.CreateInstance();
                    conn.DatabaseSet(_mqDatabase._dbName);
                    Access.Open(conn);
                }

                bool result = SqlTableDataRefreshExecute(mqTableItem, qi, proc, conn, sqlTableName, DoFullClearDown, allDataWasBlank, userSessionID, runAsUserSessionId, out errorMessage);

                // The connection is closed after each slice, and SqlTableDataRefreshExecute
                // reopens it when it finds it closed.
                if (conn != null)
                {
                    Access.ConnectionClose(conn);
                }

                if (DoFullClearDown)
                {
                    DoFullClearDown = false;
                }

                if (result == false)
                {
                    return false;
                }

            }

            for (int i = 0; i < rs.row.items.Count; i++)
            {
                objValue1 = null;
                objValue2 = null;
                value = "";
                // Only the first visible column of the block query matters. Its values in row i
                // and row i+1 are taken, and on the last row both are the same object. Read errors
                // leave the previous values in place.
                for (int col = 0; col < rs.column.items.Count; col++)
                {
                    if (rs.column.items[col].hidden == false)
                    {
                        try
                        {
                            objValue1 = rs.row.items[i].cell[col].value;
                            value = galrarix.Library.Strings.FormatObject(objValue1);
                            if (i < rs.row.items.Count - 1)
                            {
                                objValue2 = rs.row.items[i + 1].cell[col].value;
                                String value2 = galrarix.Library.Strings.FormatObject(objValue2);
                            }
                            else
                            {
                                objValue2 = objValue1;
                            }
                        }
                        catch
                        {

                        }
                        break;
                    }
                }
                // A filter on a non-column path, with no / in codePath, simply gets Equal with the
                // row's value.
                if (filterItem.codePath.Contains("/") == false)
                {
                    filterItem.items.Clear();
                    filterItem.op = galrarix.Query.Command.FilterOperator.Equal;
                    filterItem.items.Add(new galrarix.Query.Command.FilterValue(value));
                }
                else if (dataType == Schema.Field.CalDataType.Period)
                {
                    filterItem.items.Clear();
                    // Empty, <null>, null and <blank> keys select the null slice. Between filters
                    // get the value as both ends; other period filters get Equal.
                    if (value.Length == 0 || value.Equals("<null>", StringComparison.OrdinalIgnoreCase) || value.Equals("null", StringComparison.OrdinalIgnoreCase) || value.Equals("<blank>", StringComparison.OrdinalIgnoreCase))
                    {
                        filterItem.op = galrarix.Query.Command.FilterOperator.Equal;
                        filterItem.items.Add(new galrarix.Query.Command.FilterValue("<null>"));
                    }
                    else if (filterItem.op == Query.Command.FilterOperator.Between)
                    {
                        filterItem.items.Add(new galrarix.Query.Command.FilterValue(value));
                        filterItem.items.Add(new galrarix.Query.Command.FilterValue(value));

                    }
                    else
                    {
                        filterItem.op = galrarix.Query.Command.FilterOperator.Equal;
                        filterItem.items.Add(new galrarix.Query.Command.FilterValue(value));
                    }
                }
                else if (dataTypeBase == Schema.Field.CalDataTypeBase.Date)
                {
                    if (value.Length == 0 || value.Equals("<null>", StringComparison.OrdinalIgnoreCase) || value.Equals("null", StringComparison.OrdinalIgnoreCase) || value.Equals("<blank>", StringComparison.OrdinalIgnoreCase))
                    {
                        filterItem.items.Clear();
                        filterItem.op = galrarix.Query.Command.FilterOperator.Equal;
                        filterItem.items.Add(new galrarix.Query.Command.FilterValue("<null>"));
                    }
                    else if (isSingle)
                    {
                        filterItem.items.Clear();
                        filterItem.op = galrarix.Query.Command.FilterOperator.Equal;
                        filterItem.items.Add(new galrarix.Query.Command.FilterValue(value));
                    }
                    else
                    {
                        // == compares the boxed objects by reference, so it is true on the last
                        // row, where objValue2 is objValue1, and the last slice is open-ended with
                        // >=. Otherwise the slice is Between this value and one second before the
                        // next: 2024-01-01 followed by 2024-02-01 gives 2024-01-01 to 2024-01-31
                        // 23:59:59.
                        if (objValue1 == objValue2)
                        {
                            filterItem.items.Clear();
                            filterItem.op = galrarix.Query.Command.FilterOperator.GreaterEqual;
                            filterItem.items.Add(new galrarix.Query.Command.FilterValue(value));
                        }
                        else
                        {
                            filterItem.items.Clear();
                            filterItem.op = galrarix.Query.Command.FilterOperator.Between;
                            filterItem.items.Add(new galrarix.Query.Command.FilterValue(value));
                            string value2 = galrarix.Library.Strings.FormatObject(galrarix.Library.Data.ValDateTime(objValue2).AddSeconds(-1));
                            filterItem.items.Add(new galrarix.Query.Command.FilterValue(value2));
                        }
                    }
                }
                else if (dataTypeBase == Schema.Field.CalDataTypeBase.Number)
                {
                    if (value.Length == 0 || value.Equals("<null>", StringComparison.OrdinalIgnoreCase) || value.Equals("null", StringComparison.OrdinalIgnoreCase) || value.Equals("<blank>", StringComparison.OrdinalIgnoreCase))
                    {
                        filterItem.op = galrarix.Query.Command.FilterOperator.Equal;
                        filterItem.items.Add(new galrarix.Query.Command.FilterValue("<null>"));
                    }
                    else if (isSingle)
                    {
                        filterItem.items.Clear();
                        filterItem.op = galrarix.Query.Command.FilterOperator.Equal;
                        filterItem.items.Add(new galrarix.Query.Command.FilterValue(value));
                    }
                    else
                    {
                        // Number slices follow the same pattern with a step of 1. Values 100 and
                        // 200 give Between 100 and 199, and the last value, 200, gives >= 200.
                        if (objValue1 == objValue2)
                        {
                            filterItem.items.Clear();
                            filterItem.op = galrarix.Query.Command.FilterOperator.GreaterEqual;
                            filterItem.items.Add(new galrarix.Query.Command.FilterValue(value));
                        }
                        else
                        {
                            filterItem.items.Clear();
                            filterItem.op = galrarix.Query.Command.FilterOperator.Between;
                            filterItem.items.Add(new galrarix.Query.Command.FilterValue(value));
                            string value2 = galrarix.Library.Strings.FormatObject(galrarix.Library.Data.ValDecimal(objValue2) - 1);
                            filterItem.items.Add(new galrarix.Query.Command.FilterValue(value2));
                        }
                    }
                }
                else
                {
                    filterItem.items.Clear();
                    // For other types, an empty value selects <null_or_blank> and null tokens
                    // select <null>; other values become Equal or a one-value Between.
                    if (value.Length == 0)
                    {
                        filterItem.op = galrarix.Query.Command.FilterOperator.Equal;
                        filterItem.items.Add(new galrarix.Query.Command.FilterValue("<null_or_blank>"));
                    }
                    else if (value.Equals("<null>", StringComparison.OrdinalIgnoreCase) || value.Equals("null", StringComparison.OrdinalIgnoreCase))
                    {
                        filterItem.op = galrarix.Query.Command.FilterOperator.Equal;
                        filterItem.items.Add(new galrarix.Query.Command.FilterValue("<null>"));
                    }
                    else if (filterItem.op == Query.Command.FilterOperator.Between)
                    {
                        filterItem.items.Add(new galrarix.Query.Command.FilterValue(value));
                        filterItem.items.Add(new galrarix.Query.Command.FilterValue(value));

                    }
                    else
                    {
                        filterItem.op = galrarix.Query.Command.FilterOperator.Equal;
                        filterItem.items.Add(new galrarix.Query.Command.FilterValue(value));
                    }
                }

                // Only the last row's slice is the final block, so the finish work runs once.
                bool lastBlock = (i == rs.row.items.Count - 1) ? true : false;

                if (conn == null)
                {
                    conn = _mqDatabase._conDetails.CreateInstance();
                    conn.DatabaseSet(_mqDatabase._dbName);
                    Access.Open(conn);
                }

                bool result = SqlTableDataRefreshExecute(mqTableItem, qi, proc, conn, sqlTableName, DoFullClearDown, lastBlock, userSessionID, runAsUserSessionId, out errorMessage);

                if (conn != null)
                {
                    Access.ConnectionClose(conn);
                }

                // Once the first slice has cleared the table, later slices load on top of it.
                if (DoFullClearDown)
                {
                    DoFullClearDown = false;
                }

                if (result == false)
                {
                    return false;
                }


            }
            return true;
        }

        /// <summary>
        /// Loads one query result into the MQ table. It runs the query locally or through a gateway
        /// and makes sure the table and its key index exist. When DoFullClearDown is set, it
        /// empties the table or prepares a _temp copy, then streams the rows in. With lastBlockLoad
        /// it also rebuilds indexes, swaps a temp copy into place and records the refresh as
        /// finished. Returns false when the query fails or ends with a non-OK status.
        /// </summary>
        public bool SqlTableDataRefreshExecute(Table.Item mqTableItem, Query.Command.Item qi, Query.Process proc, Connection.ItemInstance conn, String sqlTableName, bool DoFullClearDown, bool lastBlockLoad, Guid userSessionID, Guid runAsUserSessionId, out string errorMessage)
        {
            // Rows per read block; the PostgreSQL loader replaces this with 200.
            int pageSize = 5000;
            string sqlCmdTableSchema = "";
            string sqlCmdRebuildIndexes = "";

            Query.Data.Results rs = null;
            errorMessage = "";

            proc.testMode = false;
            qi.debug = true;

            bool lastBlock = false;

            // The parameter fields are cleared on the item in memory; SqlTableDataRefresh has
            // already saved the cleared state.
            mqTableItem.dataModel.filterParams = "";
            mqTableItem.dataModel.deleteParams = "";
            mqTableItem.dataModel.outputOverride = "";

            //experamental support for gateway gateway query service remote
            //Ensure this feature is enabled on this service
            if (_core._gateway == null && mqTableItem.seed.queryItem.serviceCode.Length > 0) { Eval.Library oLib = new Eval.Library(); _core._gateway = Eval.Library.GatewayShareCoreGet(_core); oLib.GatewayAsServiceStartUp(_core._gateway); }
            // A query goes to a remote service when a gateway exists, the comma-wrapped code list
            // contains ,serviceCode, and the code is not this service's own. The caller's session
            // is looked up, and its user's credentials set up a remote session, which can replace
            // userSessionID. The remote call returns the whole result at once, so lastBlock is
            // true.
            if (_core._gateway != null && _core._gatewayCodeList != null && _core._gatewayCodeList.Length > 0 && _core._gatewayCodeList.Contains("," + mqTableItem.seed.queryItem.serviceCode + ",") && (_core._gatewayCodeIsSelf.Equals(mqTableItem.seed.queryItem.serviceCode, StringComparison.OrdinalIgnoreCase)==false))
            {
                //get query from remote service
                Eval.Library oLib = new Eval.Library();
                Object objX = qi;
                Object objT = new galrarix.Query.Data.Results();

                galrarix.Server.UserSession.Item session = null;
                _core.server.userSession.FindID(userSessionID, out session);

                userSessionID = oLib.GatewayAsServiceUserSessionCheck(_core._gateway, session.user.code, session.user.password, session.user.languageCode, session.user.description, userSessionID);

                if (oLib.GatewayQueryExecute(_core._gateway, userSessionID, ref objX, true, ref objT) == false)
                {
                    string sqlResult1 = "Unknown";
                    if (qi.status != null) { sqlResult1 = qi.status.message; }
                    errorMessage = "Failed to refresh Sellarenlised Query Table: " + mqTableItem.code + " Service: " + qi.serviceCode
                        + "\r\nPossible causes are as follows:\r\n\r\n1) The Seed Query Service '" + qi.serviceCode
                        + "' may be invalid or disabled\r\n2) The User Account '" + session.user.code + "' does not exist or is invalid on the target Service (Check Site Setup on target Service)"
                        + "\r\n3) The Remote Connection for this Service is not active so the Query was redirected to another Service where the filter criteria is not valid"
                        + "\r\n\r\nError Details:" + sqlResult1 + "\r\n";
                    return false;
                }
                rs = objT as galrarix.Query.Data.Results;
                lastBlock = true;
            }
            else
            {
                // Locally the query runs as the run-as session. If Execute already filled rows,
                // they are the whole result; otherwise the first block of pageSize rows is read.
                if (proc.Execute(runAsUserSessionId, qi, out rs) == false)
                {
                    if (qi.status != null)
                    {
                        errorMessage = "Sellarenlised Query:" + mqTableItem.code + " Error: " + qi.status.message;
                    }
                    else
                    {
                        errorMessage = "Sellarenlised Query:" + mqTableItem.code + " Error: Unknown";
                    }
                    return false;
                }
                if (rs.row != null && rs.row.items.Count > 0)
                {
                    lastBlock = true;
                }
                else
                {
                    proc.ReadRowsBlockGet(qi, pageSize, true, out lastBlock, ref rs.row);
                }
            }



            String tempTableName = "";
            if (sqlTableName.Contains("]"))
            {
                // The temp name inserts _temp before the closing bracket or quote, so
                // [Sales].[dbo].[Orders] becomes [Sales].[dbo].[Orders_temp].
                tempTableName = galrarix.Library.Strings.ReplaceLast(sqlTableName, "]", "") + "_temp]";
            }
            else if (sqlTableName.Contains("\""))
            {
                tempTableName = galrarix.Library.Strings.ReplaceLast(sqlTableName, "\"", "") + "_temp\"";
            } else
            {
                tempTableName = tempTableName + "_temp";
            }


            try
            {
                // Delta modes write into the live table, so temp-table use is switched off on the
                // item for them.
                if (mqTableItem.dataModel.updateMode.Contains("[DeltaReplace]") || mqTableItem.dataModel.updateMode.Contains("[DeltaAdd]"))
                {
                    mqTableItem.refresh.useTempTable = false;
                }
            }
            catch
            {

            }
            if (conn == null)
            {
                conn = _mqDatabase._conDetails.CreateInstance();
                conn.DatabaseSet(_mqDatabase._dbName);
            }
            // The connection is opened when it has no underlying connection yet or is not open,
            // which covers instances that earlier steps closed.
            if (conn.idbConnection == null || conn.idbConnection.State != System.Data.ConnectionState.Open)
            {
                Access.Open(conn);
            }

            // A missing table is created from the full create script plus its indexes, wrapped in
            // a named transaction except for in-memory tables.
            if (_mqDatabase.library.SqlTableExistsCheck(conn, mqTableItem.code, sqlTableName, true) == false)
            {
                String sqlCreateTable;
                String SqlCreateIndex;
                _mqDatabase.library.SqlTableCreateSchemaGet(mqTableItem, _mqDatabase.library.SqlDatabaseIsOldVersion(conn), _mqDatabase.IsPostgreSQL(), out sqlCreateTable, out SqlCreateIndex);
                if (mqTableItem.refresh.useInMemory)
                {
                    sqlCmdTableSchema = sqlCreateTable + SqlCreateIndex;
                }
                else
                {
                    sqlCmdTableSchema = "begin transaction CT_REPAIR\r\nGO\r\n" + sqlCreateTable + SqlCreateIndex + "\r\nGO\r\ncommit transaction CT_REPAIR\r\nGO\r\n";
                }
                _mqDatabase.library.SqlScriptExecute(conn, sqlCmdTableSchema);
            }
            else if (_mqDatabase.library.SqlTablePrimeIndexExistsCheck(conn, mqTableItem, SqlDatabaseNameGet(true), true) == false)
            {
                string sqlCreateTable;
                string SqlCreateIndex;
                // A table that exists but lacks its key index gets only the index part of the
                // create script, so its rows are kept.
                _mqDatabase.library.SqlTableCreateSchemaGet(mqTableItem, _mqDatabase.library.SqlDatabaseIsOldVersion(conn), _mqDatabase.IsPostgreSQL(), out sqlCreateTable, out SqlCreateIndex);
                //Find the Code Block for create Index and execute this code only

                try {
                    string data;
                    string data2;
                    //find the block after the GO statement and check if its and index create if not then, re-run from the entire create statement
                    if (galrarix.Library.Strings.FindBlock("IF EXISTS", "CREATE INDEX", ref sqlCreateTable, out data2, out data))
                    {
                        // The FindBlock result between the IF EXISTS drop and the first CREATE
                        // INDEX is replaced by CREATE INDEX, which removes the drop and create
                        // statements. The rest, plus the extra index script, runs with errors
                        // ignored. If the table script has no CREATE INDEX, nothing runs.
                        sqlCmdTableSchema = sqlCreateTable.Replace(data2, "CREATE INDEX") + "\r\nGO\r\n" + SqlCreateIndex;
                        _mqDatabase.library.SqlScriptExecute(conn, sqlCmdTableSchema, true);
                    }
                }catch
                {

                }
            }

            //Re-create columns
            if (DoFullClearDown)
            {
                //Do Table TRUNCATE (Attempt to reset seed query)
                if (mqTableItem.refresh.useTempTable == true)
                {
                    //Create Temp Table if tempTable is needed
                    try
                    {
                        // Builds an empty _temp copy to load into while the live table stays
                        // readable; any failure is logged and the load goes on.
                        try
                        {
                            // Any leftover temp copy is dropped first; an error because it does
                            // not exist is ignored.
                            Access.ExecuteCommand(conn, "drop table " + tempTableName);
                        }
                        catch
                        {
                            //ignore
                        }
                        if (!conn.IsPostgreSQL && mqTableItem.refresh.useInMemory == true)
                        {
                            //For in memory we have to use the create schema, becuause Select * Into statement does not work
                            string sqlCreateTable;
                            String SqlCreateIndex;
                            _mqDatabase.library.SqlTableCreateSchemaGet(mqTableItem, _mqDatabase.library.SqlDatabaseIsOldVersion(conn), _mqDatabase.IsPostgreSQL(), out sqlCreateTable, out SqlCreateIndex);

                            string tableNameOrginal = "";
                            //We need just the table name without the schema
                            if (sqlTableName.Contains("[dbo]."))
                            {
                                // tableNameOrginal is the name from the last schema prefix onward:
                                // [Sales].[dbo].[Orders] gives [dbo].[Orders], the form the create
                                // script uses. tempTableNameNew is the full temp name
                                // [Sales].[dbo].[Orders_temp], which replaces it throughout the
                                // script.
                                tableNameOrginal = galrarix.Library.Strings.MidZ(sqlTableName, sqlTableName.LastIndexOf("[dbo]."), 1000);
                            }
                            else if (sqlTableName.Contains("\"dbo\"."))
                            {
                                tableNameOrginal = galrarix.Library.Strings.MidZ(sqlTableName, sqlTableName.LastIndexOf("\"dbo\"."), 1000);
                            } else if (sqlTableName.Contains("\"public\"."))
                            {
                                tableNameOrginal = galrarix.Library.Strings.MidZ(sqlTableName, sqlTableName.LastIndexOf("\"public\"."), 1000);
                            }

                            string tempTableNameNew = "";
                            if (tableNameOrginal.Contains("]"))
                            {
                                tempTableNameNew = galrarix.Library.Strings.ReplaceLast(sqlTableName, "]", "") + "_temp]";
                            }
                            else if (tableNameOrginal.Contains("\""))
                            {
                                tempTableNameNew = galrarix.Library.Strings.ReplaceLast(sqlTableName, "\"", "") + "_temp\"";
                            }
                            else
                            {
                                tempTableNameNew =tempTableNameNew+ "_temp";
                            }

                            sqlCmdTableSchema = sqlCreateTable.Replace(tableNameOrginal, tempTableNameNew);
                            _mqDatabase.library.SqlScriptExecute(conn, sqlCmdTableSchema);
                        }
                        else
                        {
                            // SELECT INTO with 1=2 copies the column layout of the live table into
                            // an empty temp table.
                            sqlCmdTableSchema = "select * into " + tempTableName + " from " + sqlTableName + " where 1=2";
                            Access.ExecuteCommand(conn, sqlCmdTableSchema);
                        }


                    }
                    catch (Exception e)
                    {
                        // Failures here are only logged; the load continues and writes to the temp
                        // name.
                        galrarix.Debug.Log.Error("SqlTableDataRefreshExecute", "MQ Database temp table Table failed " + tempTableName + "\r\nTry turning OFF Temp Table in MQ settings.\r\nError:" + e.Message + "\r\n\r\n" + sqlCmdTableSchema);
                    }

                }
                else
                {
                    //Straight replacement
                    if (!conn.IsPostgreSQL && mqTableItem.refresh.useInMemory)
                    {
                        // Without a temp table, the live table is emptied and its indexes are
                        // dropped, keeping the rebuild script for after the load.
                        sqlCmdTableSchema = "delete from " + sqlTableName;
                    }
                    else
                    {
                        sqlCmdTableSchema = "truncate table " + sqlTableName;
                    }
                    Access.ExecuteCommand(conn, sqlCmdTableSchema);
                    sqlCmdRebuildIndexes = SqlTableIndexesDrop(mqTableItem, conn);
                }
            }


            // createMode false sends rows to the _temp copy when temp tables are used. The return
            // value is not used; the query status is checked at the end.
            SqlTableLoadDataBlock(mqTableItem, proc, qi, rs, pageSize, lastBlock, conn, false);
            if (lastBlockLoad)
            {

                //Drop All Indexes and Replace with New Index


                if (mqTableItem.refresh.useTempTable == true)
                {
                    // Bare table name for the rename target, e.g. [dbo].[Orders] becomes Orders;
                    // sp_rename and RENAME TO take the new name without a schema.
                    String originalTableName = SqlTableNameGet(mqTableItem, false, false, "SellarenlisedQueryUpdate").Replace("[dbo].", "").Replace("\"dbo\".", "").Replace("\"public\".", "").Replace("public.", "").Replace("[", "").Replace("]", "");
                    // Index definitions are read from the live table and dropped there. The
                    // rebuild script is then pointed at the temp copy, so the swapped-in table
                    // gets the same index definitions.
                    sqlCmdRebuildIndexes = SqlTableIndexesDrop(mqTableItem, conn);
                    String tableNameX = "";
                    //NOTE: TempTable a sqlTableName passed from above already has database name included.

                    if (sqlTableName.Contains("]"))
                    {
                        tableNameX = galrarix.Library.Strings.ReplaceLast(sqlTableName, "]", "_temp]");
                    }
                    else if (sqlTableName.Contains("\""))
                    {
                        tableNameX = galrarix.Library.Strings.ReplaceLast(sqlTableName, "\"", "_temp\"");
                    }
                    else
                    {
                        tableNameX = sqlTableName+"_temp";
                    }

                    // In-memory tables get their indexes rebuilt on the copy; then the live table
                    // is dropped and the copy renamed, without a surrounding transaction.
                    if (!conn.IsPostgreSQL && mqTableItem.refresh.useInMemory == true)
                    {
                        //in case of memory need to ensure the alter name refers to memory copy
                        sqlCmdRebuildIndexes = sqlCmdRebuildIndexes.Replace(sqlTableName, tableNameX);
                        SqlScriptExecute(conn, sqlCmdRebuildIndexes);
                        //** NOTE : Always ensure temportay table does NOT end with _ because this will screw up this logic when it renames it to havea _ at the end!

                        sqlCmdTableSchema = "use " + SqlDatabaseNameGet(true) + "\r\n"
                        + "drop table " + sqlTableName + " \r\n"
                        + "EXEC sp_rename N'" + tempTableName + "', N'" + originalTableName + "'\r\n";
                        Access.ExecuteCommand(conn, sqlCmdTableSchema);
                    }
                    else
                    {
                        sqlCmdRebuildIndexes = sqlCmdRebuildIndexes.Replace(sqlTableName, tableNameX);
                        SqlScriptExecute(conn, sqlCmdRebuildIndexes);

                        if (conn.IsPostgreSQL)
                        {
                            // PostgreSQL drops and renames in one transaction.
                            sqlCmdTableSchema = "BEGIN;\r\nDROP TABLE IF EXISTS "+ sqlTableName +";\r\nALTER TABLE "+ tempTableName +" RENAME TO  "+ originalTableName+";\r\nCOMMIT;\r\n";
                        }
                        else
                        {
                            // SQL Server drops and renames inside the named transaction MQSW.
                            sqlCmdTableSchema = "begin tran MQSW\r\n"
                            + "use " + SqlDatabaseNameGet(true) + "\r\n"
                            + "drop table " + sqlTableName + " \r\n"
                            + "EXEC sp_rename N'" + tempTableName + "', N'" + originalTableName + "'\r\n"
                            + "commit tran MQSW\r\n";
                        }

                        Access.ExecuteCommand(conn, sqlCmdTableSchema);
                    }
                }
                else if (DoFullClearDown)
                {
                    // Without a temp table, the indexes dropped before loading are recreated on
                    // the live table.
                    SqlScriptExecute(conn, sqlCmdRebuildIndexes);
                }

                // An empty message records the refresh as finished without error.
                _mqDatabase.TableDetailsRefreshFinished(mqTableItem, "");
            }
            // Even after a successful load, the status category decides the result, and a non-OK
            // status becomes the error.
            if (qi.status.category != Query.Status.Category.OK)
            {
                errorMessage = "Could not refresh Sellarenlised Query Table '" + SqlTableNameFullGet(mqTableItem) + "'.\r\n" + qi.status.category.ToString() + "\r\n" + qi.status.message;
                return false;
            }
            return true;
        }
        /// <summary>
        /// Writes the database's identity and version properties into its settings store. Created
        /// is written only when doCreated is true. LastModified is always the current UTC time,
        /// VersionSchema is the fixed text 1.0.0, and Meta holds the database item's ToString text.
        /// </summary>
        public void SqlDatabaseUpdateDetails(bool doCreated)
        {
            if (doCreated == true)
            {
                _mqDatabase.settings.Update(_mqDatabase.settings.DatabaseKey("Created"), DateTime.UtcNow);
            }
            _mqDatabase.settings.Update(_mqDatabase.settings.DatabaseKey("Code"), _mqDatabase.code);
            _mqDatabase.settings.Update(_mqDatabase.settings.DatabaseKey("Title"), _mqDatabase.title);
            _mqDatabase.settings.Update(_mqDatabase.settings.DatabaseKey("Description"), _mqDatabase.description);
            _mqDatabase.settings.Update(_mqDatabase.settings.DatabaseKey("ID"), _mqDatabase.ID);

            _mqDatabase.settings.Update(_mqDatabase.settings.DatabaseKey("Version"), _mqDatabase.version.ToString(true));
            _mqDatabase.settings.Update(_mqDatabase.settings.DatabaseKey("VersionSchema"), "1.0.0"); //this database schema
            _mqDatabase.settings.Update(_mqDatabase.settings.DatabaseKey("LastModified"), DateTime.UtcNow);

            _mqDatabase.settings.Update(_mqDatabase.settings.DatabaseKey("Meta"), _mqDatabase.ToString());
            return;
        }

        /// <summary>
        /// Creates the MQ database from scratch. Any existing database is dropped first with errors
        /// ignored. Then the database and its mdProperties table (a Code key plus typed value
        /// columns) are created, and the details are written. Returns false with an explanatory
        /// message on failure, and the connection is closed in every case.
        /// </summary>
        public bool SqlDatabaseCreate(out string errorMessage)
        {
            Connection.ItemInstance conn = null;

            errorMessage = "";
            string sqlCmdCreateDatabase = "";
            string cmdSep = "\r\nGO\r\n";
            try
            {
                conn = _mqDatabase._conDetails.CreateInstance();
                // PostgreSQL has no server default database: the system database's own is kept.
                if (!conn.IsPostgreSQL) conn.DatabaseSet(_mqDatabase._dbName);
                try
                {
                    SqlDatabaseDrop(out errorMessage);
                }
                catch
                {

                }
                // Any message from the drop is discarded, so a failed drop, e.g. because the
                // database did not exist, does not stop creation.
                errorMessage = "";
                Access.Open(conn);

                if (conn.IsPostgreSQL)
                {
                    string dnName = SqlDatabaseNameGet(false);
                    // CREATE DATABASE runs alone in its batch on the connection to the default
                    // database.
                    sqlCmdCreateDatabase = "CREATE DATABASE \"" + dnName + "\";" + cmdSep;
                    SqlScriptExecute(conn, sqlCmdCreateDatabase, false);
                    // The connection is closed and reopened against the new database, so the
                    // properties table is created inside it.
                    Access.ConnectionClose(conn);
                    conn.DatabaseSet(dnName);
                    Access.Open(conn);
                    // A DO block creates mdProperties only when pg_tables has no such table in the
                    // public schema.
                    sqlCmdCreateDatabase = "DO $$\r\nBEGIN\r\nIF NOT EXISTS (SELECT 1 FROM pg_tables WHERE schemaname = 'public' AND tablename = 'mdProperties') THEN\r\n CREATE TABLE \"public\".\"mdProperties\"( \r\n \"Code\" varchar(60) NOT NULL, \r\n \"DataTypeIs\" varchar(50) NOT NULL, \r\n \"DataEncrypt\" smallint NOT NULL, \r\n \"ValueDateTime\" timestamp NOT NULL, \r\n \"ValueNumeric\" numeric(18, 5) NOT NULL, \r\n \"ValueString\" text NOT NULL, \r\n CONSTRAINT \"PK_mdProperties\" PRIMARY KEY (\"Code\") \r\n );\r\nEND IF;\r\nEND $$;\r\n";
                    SqlScriptExecute(conn, sqlCmdCreateDatabase, false);
                }
                else
                {
                    // SQL Server creates the database, switches to it with USE on the same
                    // connection and creates mdProperties only if OBJECT_ID finds no such user
                    // table, each step in its own batch.
                    sqlCmdCreateDatabase = "CREATE DATABASE " + SqlDatabaseNameGet(true) + cmdSep + "USE " + SqlDatabaseNameGet(true) + cmdSep + "IF  NOT EXISTS (SELECT * FROM sys.objects WHERE object_id = OBJECT_ID(N'[dbo].[mdProperties]') AND type in (N'U')) \r\n CREATE TABLE [dbo].[mdProperties]( \r\n [Code] [nvarchar](60) NOT NULL, \r\n [DataTypeIs] [varchar](50) NOT NULL, \r\n [DataEncrypt] [tinyint] NOT NULL, \r\n [ValueDateTime] [datetime] NOT NULL, \r\n [ValueNumeric] [decimal](18, 5) NOT NULL, \r\n [ValueString] [nvarchar](max) NOT NULL, \r\n CONSTRAINT [PK_mdProperties] PRIMARY KEY CLUSTERED ( \r\n [Code] ASC \r\n )WITH (PAD_INDEX  = OFF, STATISTICS_NORECOMPUTE  = OFF, IGNORE_DUP_KEY = OFF, ALLOW_ROW_LOCKS  = ON, ALLOW_PAGE_LOCKS  = ON) \r\n  ON [PRIMARY] \r\n ) ON [PRIMARY]  "  + cmdSep;
                    SqlScriptExecute(conn, sqlCmdCreateDatabase, false);
                }

                //Execute  DDL - should not error
                SqlDatabaseUpdateDetails(true);

                return true;
            }
            catch (Exception e)
            {
                errorMessage = "Cannot create Sellarenlised Query Database '" + SqlDatabaseNameGet(true) + "'\r\n" + e.Message + "\r\nPlease check that the connection account details to the System have Database creation permissons.\r\nThen after getting permissions try this again.\r\n\r\n";
                return false;
            }
            finally
            {
                Access.ConnectionClose(conn);
            }
        }

        /// <summary>
        /// Drops the MQ database over a connection opened on the connection details' own database,
        /// not on the one being dropped. On PostgreSQL the provider's pooled connections to the
        /// target are cleared first. On SQL Server the script switches to master and forces
        /// single-user mode with ROLLBACK IMMEDIATE, which disconnects other sessions. If that
        /// script fails, a plain drop is tried once more; a second failure returns false with a
        /// message.
        /// </summary>
        public bool SqlDatabaseDrop(out string errorMessage)
        {
            Connection.ItemInstance conn = null;

            errorMessage = "";
            string cmdSep = "\r\nGO\r\n";
            try
            {
                conn = _mqDatabase._conDetails.CreateInstance();
                Access.Open(conn);

                string sqlCmdDropDatabase = "";
                try
                {
                    if (conn.IsPostgreSQL)
                    {
                        // The engine's pooled connections to the database are closed first (the provider's ClearPool on one to it).
                        Connection.ItemInstance pooled = _mqDatabase._conDetails.CreateInstance();
                        pooled.DatabaseSet(SqlDatabaseNameGet(false));
                        // A new connection object of the same provider class carries the target's
                        // connection string. ClearPool is looked up by reflection as a public
                        // static method taking one connection, so a provider class without it
                        // makes the Invoke call fail on a null method.
                        IDbConnection poolKey = (IDbConnection)Activator.CreateInstance(conn.idbConnection.GetType());
                        poolKey.ConnectionString = pooled.connectionString;
                        poolKey.GetType().GetMethod("ClearPool").Invoke(null, new object[] { poolKey });
                        // The bracketed name is converted to double-quote quoting for PostgreSQL.
                        sqlCmdDropDatabase = "DROP DATABASE " + SqlDatabaseNameGet(true).Replace("[", "\"").Replace("]", "\"");
                    }
                    else
                    {
                        sqlCmdDropDatabase = "USE master" + cmdSep + "USE master; ALTER DATABASE " + SqlDatabaseNameGet(true) + " SET SINGLE_USER WITH ROLLBACK IMMEDIATE" + cmdSep + "USE master;\r\nDROP DATABASE " + SqlDatabaseNameGet(true) + cmdSep + "USE master" + cmdSep;
                    }
                    SqlScriptExecute(conn, sqlCmdDropDatabase);
                }
                catch
                {
                    if (!conn.IsPostgreSQL)
                    {
                        // The fallback skips the single-user step and just drops; on PostgreSQL
                        // the same statement is retried unchanged.
                        sqlCmdDropDatabase = "USE master" + cmdSep + "USE master;\r\nDROP DATABASE " + SqlDatabaseNameGet(true) + cmdSep + "USE master" + cmdSep;
                    }
                    SqlScriptExecute(conn, sqlCmdDropDatabase);
                }
                return true;
            }
            catch (Exception e)
            {
                errorMessage = "Cannot drop Sellarenlised Query Database '" + SqlDatabaseNameGet(true) + "'.\r\nYou can drop this database manually in Microsoft SQL Server Management Studio\r\n\r\n" + e.Message;
                return false;
            }
            finally
            {
                // The connection is closed in every case, including after the fallback drop.
                Access.ConnectionClose(conn);
            }
        }

      


    }


}
