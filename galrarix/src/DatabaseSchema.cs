/*
 * Builds SQL Server–style DDL text from an in-memory table model: a CREATE TABLE script, its index
 * statements, and sp_addextendedproperty calls that carry table, column and API-sync metadata.
 * CreateSchemaTableSqlGet does the work. It reads tags embedded in the table and field comment
 * strings, builds property batches through ExtendedPropertySql and ExtendedPropertyDropSql, and
 * shortens index names through SqlObjectNameLengthAdjust. The two short overloads run the same
 * generation and keep either the table and index output or only the property output. Other
 * platforms get a reduced script with brackets stripped and, for SQLite, remapped types.
 * CreateSchemaTableSkip is a separate predicate that reports whether a table should not be
 * generated at all.
 */
using System;
using System.Text;

namespace galrarix {
	/// <summary>
	/// Database schema object
	/// </summary>
public class DatabaseSchema {
	/// <summary>
	/// For SQL Server, adjust down if object name is longer than 127 by subsstringing and adding hash of original to make name unique
	/// </summary>
public string SqlObjectNameLengthAdjust(string name) {
	// Names of 127 characters or fewer come back unchanged. A longer name keeps its first 80
	// characters, then "_" and a hash of the whole original name, so two long names that share an
	// 80-character prefix still give different results. Example: a 150-character index name
	// becomes its first 80 characters + "_" + hash.
	if (name.Length > 127) {
		// Characters that are invalid in an identifier are groomed out of the hash text and "=" is
		// removed before it is appended inside the bracketed name.
		string hash = Library.Strings.CodeGroomForInvalidChars(Library.Data.HashSHA1(name)).Replace("=", ""); //calculate 28 character long hash; as 28 + 80 + 1 = 109 (ok small margin)
		name = Library.Strings.MidZ(name, 0, 80) + "_" + hash;
		return name;
		}
	return name;
	}
/// <summary>
/// Table-level shortcut: delegates with a null column, so the drop targets the table itself.
/// </summary>
public string ExtendedPropertyDropSql(bool addGo, string schema, string table, string code) {
	return ExtendedPropertyDropSql(addGo, schema, table, null, code);
	}
/// <summary>
/// The drop runs inside TRY/CATCH with an empty handler, so dropping a property that does not exist
/// raises no error and the script carries on. Callers can therefore emit a drop whenever a property
/// should be absent, without checking first. Every name passes through QuoteProtect with a single
/// quote and an N prefix.
/// </summary>
public string ExtendedPropertyDropSql(bool addGo, string schema, string table, string column, string code) {
	string sql = "begin try exec sp_dropextendedproperty N" + Library.Data.QuoteProtect(code, "'") + ",'Schema',N" + Library.Data.QuoteProtect(schema, "'") + ",'Table',N" + Library.Data.QuoteProtect(table, "'");
	// A null or empty column keeps the property at table level; otherwise a third 'Column' level
	// is added.
	if ((column != null) && (column.Length > 0)) {sql += ",'Column',N" + Library.Data.QuoteProtect(column, "'");}
	sql += " end try begin catch end catch\r\n";
	// With addGo each property call ends its own batch.
	if (addGo) {sql += "GO\r\n";}
	return sql;
	}
/// <summary>
/// Table-level shortcut that passes a null column.
/// </summary>
public string ExtendedPropertySql(bool addOrUpdateMode, bool addGo, string schema, string table, string code, string value) {
	return ExtendedPropertySql(addOrUpdateMode, addGo, schema, table, null, code, value);
	}
public string ExtendedPropertySql(bool addOrUpdateMode, bool addGo, string schema, string table, string column, string code, string value) {
	// The bare add call is built first; the same text is reused below to derive the update call.
	string sql = "exec sp_addextendedproperty N" + Library.Data.QuoteProtect(code, "'") + ",N" + Library.Data.QuoteProtect(value, "'") + ",'Schema',N" + Library.Data.QuoteProtect(schema, "'") + ",'Table',N" + Library.Data.QuoteProtect(table, "'");
	if ((column != null) && (column.Length > 0)) {sql += ",'Column',N" + Library.Data.QuoteProtect(column, "'");}
	// Without addOrUpdateMode the plain add is returned, and it fails when the property already
	// exists. With it, the add is tried inside TRY and the CATCH decides what happens to an
	// existing value.
	if (addOrUpdateMode) {
		if (code.Equals("TableSyncActive") || code.Equals("ApiSyncMode")) {
			//preserve existing as we do not want to overwrite Active/Inactive state, Manual/automatic settings
			sql = "begin try " + sql + "end try\r\nbegin catch /*ignore as we need to preserve existing values*/ end catch\r\n";
			}
		else {
			// For all other codes, a failed add falls back to sp_updateextendedproperty with the
			// same arguments. That call is made by renaming the procedure inside the call already
			// built, so existing values get overwritten.
			sql = "begin try " + sql + "end try\r\nbegin catch " + sql.Replace("sp_addextendedproperty", "sp_updateextendedproperty") + "end catch\r\n";
			}
		}
	// The blank line keeps consecutive property statements apart when many are concatenated.
	sql += "\r\n";
	if (addGo) {sql += "GO\r\n";}
	return sql;
	}
/// <summary>
/// Runs the full generator with extPropsAddUpdate set, so property statements use add-or-update,
/// and keeps only the property text; table and index SQL are discarded. An empty platform code is
/// passed, so no SQLite-specific branch is taken.
/// </summary>
public bool CreateSchemaTableExtPropertiesGet(Schema.Table.Item ti, string indexPrefix, Connection.Platform plateform, out string sqlExtProps) {
	return CreateSchemaTableSqlGet(ti, indexPrefix, plateform, "", true, out _,out _ ,out sqlExtProps);
	}
/// <summary>
/// Runs the same generator with plain adds and discards the property output. It returns false in
/// the same cases as the full overload, such as when no table name or no column can be derived.
/// </summary>
public bool CreateSchemaTableSqlGet(Schema.Table.Item ti, string indexPrefix, Connection.Platform plateform, out string sqlCreateTable, out string sqlCreateIndex) {
	return CreateSchemaTableSqlGet(ti, indexPrefix, plateform, "", false, out sqlCreateTable, out sqlCreateIndex, out _);
	}
/// <summary>
/// Forming the SQL CREATE for a schema table
/// </summary>
public bool CreateSchemaTableSqlGet(Schema.Table.Item ti, string indexPrefix, Connection.Platform plateform, string plateformCode, bool extPropsAddUpdate, out string sqlCreateTable, out string sqlCreateIndex, out string sqlExtProps) {
	// Accumulators are filled while the fields are walked and joined at the end. cactual holds the
	// column lines, key_unique the columns of the automatic unique index, and createIndexSql the
	// tag-driven index batches. Each remaining string holds one candidate statement (primary key,
	// __sysRowHash index, __sysRowID compound index, sync-date index, fallback GUID index, CREATE
	// SCHEMA), and a later field overwrites an earlier one.
	string sql = "";
	string cactual = "";
	string key_unique = "";
	string createIndexSql = "";
	string createIndexUniqueSql_EnableIndex = "";
	string tablewriteBackPK = "";
	string createUniqueIndexSql = "";
	string createCompoundIndexSql = "";
	string createSyncDateIndexSql = "";
	string schemaStatement = "";
	// schemaString starts as "dbo" and is replaced by the SchemaDefault attribute of the table's
	// grandparent when both parents exist. Any exception while reading it is swallowed and leaves
	// the current value. It is also the value that replaces {_Product.Schema} placeholders
	// throughout.
	string schemaString = "dbo";
	try {
		if (ti.parent != null) {
			if (ti.parent.parent != null) {
				schemaString = ti.parent.parent.AttributeGet("SchemaDefault", "dbo");
				}
			}
		}
	catch { }
	// All outputs start empty, so every early return leaves them defined.
	sqlCreateTable = "";
	sqlCreateIndex = "";
	sqlExtProps = "";

	// If any ordinary field has a custom <SQL.Index.Unique[...]> column list, fields are no longer
	// collected into the automatic unique index for the whole table. The loop stops at the first
	// such field.
	bool fieldNameUniqueIndexSuppress = false; //no unique so support semantic that every unique field can be just created with unique
	foreach (Schema.Field.Item fi in ti.field.items) {
		if (fi.category == Schema.Field.Category.Field) {
			if (fi.comment.Contains("<SQL.Index.Unique[")) {
				fieldNameUniqueIndexSuppress = true;
				break;
				}
			}
		}

	//might be renamed
	string tableName = ti.sql.orginal.name.Replace("{_Product.Schema}", schemaString);
	// A <SqlTableName[...]> tag in the table comment overrides the name outright. Otherwise, when
	// the stored original is a full CREATE TABLE statement rather than a name, the name is cut
	// from ti.sql.name after its last dot; for example "[dbo].[Orders]" gives "[Orders]".
	if (ti.comment.Contains("<SqlTableName[")) {
		if (Library.Strings.FindBlock("<SqlTableName[", "]>", ref ti.comment, out _, out string schema)) {
			tableName = schema.Trim();
			}
		}
	else if (tableName.ToLower().Contains("create table")) {
		tableName = ti.sql.name;
		if (tableName.Contains(".")) {
			tableName = Library.Strings.MidZ(tableName, tableName.LastIndexOf(".") + 1, 1000);
			}
		}

	// With no usable name nothing can be generated, so the method reports failure.
	if (tableName.Length == 0) {
		return false;
		}

	// Unbracketed names are bracketed here; the platform step below may strip the brackets again.
	if (!tableName.Contains("[")) {
		tableName = "[" + tableName + "]";
		}

	// On other platforms the schema prefix is cleared and only the first "[" and the last "]" are
	// removed, so "[Orders]" becomes "Orders". Platform value 999 with code "SQLite" keeps the
	// brackets.
	if (plateform != Connection.Platform.MsSQL) {
		schemaString = "";
		if ((int)plateform == 999 && plateformCode.Equals("SQLite")) {
			//SQLite accepts bracketed names
			}
		else {
			//all other platforms use plain names
			tableName = Library.Strings.ReplaceLast(Library.Strings.ReplaceFirst(tableName, "[", ""), "]", "").Trim();
			}
		}

	//check for alternate schema name otherwise dbo
	if (ti.sql.orginal.schema.Length > 0) {
		// Only SQL Server gets a schema-qualified table name, and only when the model has an
		// original schema; otherwise the name stays unqualified.
		if (plateform == Connection.Platform.MsSQL) {
			string schemaActual = ti.sql.orginal.schema.Trim().Replace("{_Product.Schema}", schemaString);
			if (schemaActual.Length == 0) {
				schemaActual = "dbo";
				}
			// A schema other than dbo also gets an existence-guarded CREATE SCHEMA. It is wrapped
			// in EXEC because CREATE SCHEMA must open its own batch and cannot sit directly inside
			// IF … BEGIN.
			if ((schemaActual.Equals("dbo", StringComparison.OrdinalIgnoreCase) == false) && (plateform == Connection.Platform.MsSQL)) {
				schemaStatement = "IF NOT EXISTS (SELECT * FROM sys.schemas WHERE name = '" + schemaActual.Replace("[", "").Replace("]", "") + "') BEGIN EXEC('CREATE SCHEMA [" + schemaActual + "]') END\r\n";
				}
			// Brackets and the trailing dot are added when missing. Example: schema "sales" and
			// table "[Orders]" give "[sales].[Orders]".
			if (schemaActual.Contains("[") == false) {
				schemaActual = "[" + schemaActual + "].";
				}
			if (schemaActual.EndsWith(".") == false) {
				schemaActual = schemaActual + ".";
				}
			tableName = schemaActual + tableName;
			}
		}

	// cact counts emitted columns and cent counts emitted index statements. A cact of zero makes
	// the method fail, and a cent of zero lets the fallback GUID index in.
	int cact = 0;
	int cent = 0;

	StringBuilder extPropsSql = new StringBuilder(10000);

	//create ext-props to be applied after table was created
	bool extPropsEnabled = ti.comment.Contains("<SQL.Sync.ExtProp>");

	// <SQL.Sync.ExtProp> turns on table- and column-level properties. <SQL.Sync.Schema> makes the
	// table's stored SQL text be emitted as the script instead of one generated from fields.
	// Either tag turns on the table-level sync properties.
	bool extSchemaMerge = ti.comment.Contains("<SQL.Sync.Schema>"); //only merge Schema
	// schemaFirst is the plain schema used in property calls; it falls back to schemaString, which
	// is empty on platforms other than SQL Server.
	string schemaFirst = ti.sql.orginal.schema.Replace("{_Product.Schema}", schemaString);
	if (schemaFirst.Length == 0) { schemaFirst = schemaString; }
	
	// table_origOriginal is the unbracketed object name used as the level-1 name in every property
	// call. When the original is empty, or holds a CREATE TABLE or CREATE VIEW statement (checked
	// on the groomed, upper-cased text), the name is cut from ti.sql.name after ".[" or ".\"",
	// with closing marks removed; for example "[dbo].[Orders]" gives "Orders".
	string table_origOriginal = ti.sql.orginal.name;
	if ((table_origOriginal.Length == 0) || Library.Strings.GroomWhiteSpace(table_origOriginal).ToUpper().Contains("CREATETABLE") || Library.Strings.GroomWhiteSpace(table_origOriginal).ToUpper().Contains("CREATEVIEW")) {
		table_origOriginal = Library.Strings.GroomWhiteSpace(ti.sql.name);
		if (table_origOriginal.Contains(".[")) {
			table_origOriginal = Library.Strings.MidZ(table_origOriginal, table_origOriginal.IndexOf(".[") + 2, 1000).Replace("]", "");
			}
		else if (table_origOriginal.Contains(".\"")) {
			table_origOriginal = Library.Strings.MidZ(table_origOriginal, table_origOriginal.IndexOf(".\"") + 2, 1000).Replace("\"", "");
			}
		}

	// A lower-cased copy of the original, used to recognise queries and CREATE statements.
	string table_origTest = Library.Strings.GroomWhiteSpace(ti.sql.orginal.name).ToLower();
	if (extSchemaMerge) {
		// Schema-merge path. It applies to tables, and to views whose original text is a
		// SELECT…FROM query or a CREATE TABLE, CREATE VIEW or CREATE OR ALTER statement. The
		// original text becomes the script itself, followed by GO.
		if ((ti.category == Schema.Table.Category.Table) || ((ti.category == Schema.Table.Category.View) && ((table_origTest.Contains("select") && table_origTest.Contains("from")) || (table_origTest.Contains("create table") || table_origTest.Contains("create view") || table_origTest.Contains("create or alter")) ))) {
			sqlCreateTable = (ti.sql.orginal.name) + "\r\nGO\r\n";
			// A resource marker in the script is expanded through a Resolver built with the table
			// and its grandparent, before any placeholder is substituted.
			if (sqlCreateTable.Contains("/*JalraNex:Resource")) {
				Library.Resolver resolve = new Library.Resolver(System.Guid.Empty, ti.parent.parent, ti, null);
				sqlCreateTable = resolve.ResourceImport(null, sqlCreateTable);
				}
			// A view stored as a bare query, with no "create " in its text, also gets a CREATE OR
			// ALTER VIEW statement under ti.sql.name. That statement is placed after the bare
			// text.
			if ((ti.category == Schema.Table.Category.View) && (!ti.sql.orginal.name.Replace("\n", " ").Replace("\r", " ").ToLower().Contains("create "))) {
				sqlCreateTable = sqlCreateTable + "\r\nGO\r\nCREATE OR ALTER VIEW " + ti.sql.name + " AS\r\n" + (ti.sql.orginal.name) + "\r\nGO\r\n";
				}

			// For this path the property name is recomputed from ti.sql.name, keeping the part
			// after ".[" when there is one.
			table_origOriginal = ti.sql.name.Replace("{_Product.Schema}", schemaString);
			if (table_origOriginal.Contains(".[")) {
				table_origOriginal = Library.Strings.MidZ(table_origOriginal, table_origOriginal.IndexOf(".[") + 2, 1000).Replace("]", "");
				}

			// {Schema}, {TableName} and {_Product.Schema} in the script are filled in from the
			// resolved values.
			sqlCreateTable = sqlCreateTable.Replace("{Schema}", schemaFirst).Replace("{TableName}", table_origOriginal).Replace("{_Product.Schema}", schemaString);
			if (extPropsEnabled) {
				// Properties are attached here for views, and for Table-category scripts that
				// contain no trigger. A Table-category script containing "trigger" skips this step
				// and falls to the checks below.
				if ((ti.category != Schema.Table.Category.Table) || (sqlCreateTable.ToLower().Contains("trigger") == false)) {
					//add some ext - props only on views or procedure
					extPropsSql.Clear();
					extPropsSql.Append(ExtendedPropertySql(extPropsAddUpdate, true, schemaFirst, table_origOriginal, "TableCode", ti.code) +
						ExtendedPropertySql(extPropsAddUpdate, true, schemaFirst, table_origOriginal, "TableModule", ti.SqlSchemaTableModuleGet()) +
						ExtendedPropertySql(extPropsAddUpdate, true, schemaFirst, table_origOriginal, "TableID", ti.ID.ToString()) +
						ExtendedPropertySql(extPropsAddUpdate, true, schemaFirst, table_origOriginal, "TableDescr", ti.description.getText().ToString()) +
						ExtendedPropertySql(extPropsAddUpdate, true, schemaFirst, table_origOriginal, "TableHashSchema", ti.SqlSchemaTableChangeHash()) +
						ExtendedPropertySql(extPropsAddUpdate, true, schemaFirst, table_origOriginal, "TableHashProperties", ti.SqlSchemaTableExtendedPropChangeHash()) +
						ExtendedPropertySql(extPropsAddUpdate, true, schemaFirst, table_origOriginal, "TableSyncOrder", ti.SqlSchemaTableExtendedPropSyncOrder()) +
						ExtendedPropertySql(extPropsAddUpdate, true, schemaFirst, table_origOriginal, "TableMeta", ti.TagMetaGet()));
					if (ti.parent != null) { if (ti.parent.parent != null) {
						extPropsSql.Append(ExtendedPropertySql(extPropsAddUpdate, true, schemaFirst, table_origOriginal, "TableVersion", ti.parent.parent.version.ToString(true)));
						}}
					// sp_addextendedproperty needs the right level-1 type, so the 'Table' literal
					// in every generated call is rewritten. Views get 'View'. Table-category
					// scripts get 'FUNCTION' if the script mentions function, otherwise
					// 'PROCEDURE'.
					if (ti.category == Schema.Table.Category.View) {
						extPropsSql = extPropsSql.Replace(",'Table',", ",'View',");
						}
					else if (ti.category == Schema.Table.Category.Table) {
						if (sqlCreateTable.ToLower().Contains("function")) {
							extPropsSql = extPropsSql.Replace(",'Table',", ",'FUNCTION',");
							}
						else {
							extPropsSql = extPropsSql.Replace(",'Table',", ",'PROCEDURE',");
							}
						}
					sqlExtProps = extPropsSql.ToString();
					// This path returns with sqlCreateTable set, no index SQL, and the properties
					// only in sqlExtProps.
					return true;
					}
				}
			// A merged CREATE TABLE script without properties is returned as is. Any other merged
			// script falls through to field-based generation, whose result replaces sqlCreateTable
			// at the end. If that produces no columns, the method returns false with the merged
			// text still in sqlCreateTable.
			if (sqlCreateTable.ToLower().Contains("create table")) {
				return true;
				}
			}
		}
	// systemInstance is set only inside the property block below. So __sysInstance is added to
	// indexes only for tables that carry one of the two sync tags.
	bool systemInstance = false;
	// Table-level sync properties: the same base set as the merge path except TableSyncOrder, then
	// the API settings read from tags in the table comment. Each call ends with GO and, with
	// extPropsAddUpdate, uses add-or-update.
	if (extPropsEnabled || extSchemaMerge) {
		//create basic ext-props, mainly for syncing, but any merge activities
		extPropsSql.Clear();
		extPropsSql.Append(ExtendedPropertySql(extPropsAddUpdate, true, schemaFirst, table_origOriginal, "TableCode", ti.code) +
			ExtendedPropertySql(extPropsAddUpdate, true, schemaFirst, table_origOriginal, "TableModule", ti.SqlSchemaTableModuleGet()) +
			ExtendedPropertySql(extPropsAddUpdate, true, schemaFirst, table_origOriginal, "TableID", ti.ID.ToString()) +
			ExtendedPropertySql(extPropsAddUpdate, true, schemaFirst, table_origOriginal, "TableDescr", ti.description.getText().ToString()) +
			ExtendedPropertySql(extPropsAddUpdate, true, schemaFirst, table_origOriginal, "TableHashSchema", ti.SqlSchemaTableChangeHash()) +
			ExtendedPropertySql(extPropsAddUpdate, true, schemaFirst, table_origOriginal, "TableHashProperties", ti.SqlSchemaTableExtendedPropChangeHash()) +
			ExtendedPropertySql(extPropsAddUpdate, true, schemaFirst, table_origOriginal, "TableMeta", ti.TagMetaGet()));
		if (ti.parent != null) { if (ti.parent.parent != null) {
			extPropsSql.Append(ExtendedPropertySql(extPropsAddUpdate, true, schemaFirst, table_origOriginal, "TableVersion", ti.parent.parent.version.ToString(true)));
			}}

		//Sync
		if (Library.Strings.FindBlock("<ApiUrl[", "]>", ref ti.comment, out _, out string url)) {
			extPropsSql.Append(ExtendedPropertySql(extPropsAddUpdate, true, schemaFirst, table_origOriginal, "ApiUrl", url));
			}
		// Without an explicit <ApiSyncActive[...]> tag the flag defaults to "1", unless the name
		// starts with __sys. In add-or-update mode this property never replaces a value already
		// stored (see ExtendedPropertySql).
		if (Library.Strings.FindBlock("<ApiSyncActive[", "]>", ref ti.comment, out _, out string sync_active)) {
			extPropsSql.Append(ExtendedPropertySql(extPropsAddUpdate, true, schemaFirst, table_origOriginal, "TableSyncActive", sync_active));
		} else {
			if (table_origOriginal.StartsWith("__sys") == false) { //do not sync system tables
				extPropsSql.Append(ExtendedPropertySql(extPropsAddUpdate, true, schemaFirst, table_origOriginal, "TableSyncActive", "1")); //by default sync is ready for syncing
			}}
		// ApiPaging is written for every table on this path.
		extPropsSql.Append(ExtendedPropertySql(extPropsAddUpdate, true, schemaFirst, table_origOriginal, "ApiPaging", ti.ApiPagingGet().ToString()));
		if (Library.Strings.FindBlock("<ApiRootID[", "]>", ref ti.comment, out _, out string rootID)) {
			extPropsSql.Append(ExtendedPropertySql(extPropsAddUpdate, true, schemaFirst, table_origOriginal, "TableRootID", rootID));
			}
		if (Library.Strings.FindBlock("<ApiParentID[", "]>", ref ti.comment, out _, out string prevID)) {
			extPropsSql.Append(ExtendedPropertySql(extPropsAddUpdate, true, schemaFirst, table_origOriginal, "TableParentID", prevID));
			}
		if (Library.Strings.FindBlock("<ApiTableLevel[", "]>", ref ti.comment, out _, out string level)) {
			extPropsSql.Append(ExtendedPropertySql(extPropsAddUpdate, true, schemaFirst, table_origOriginal, "TableLevel", level));
			}

		if (Library.Strings.FindBlock("<ApiPathLevel[", "]>", ref ti.comment, out _, out string path_level)) {
			extPropsSql.Append(ExtendedPropertySql(extPropsAddUpdate, true, schemaFirst, table_origOriginal, "ApiPathLevel", path_level));
			}
		// ApiMethod is always written: the tagged value, or "get_array" when only <ApiArray[ is
		// present, or an empty string.
		if (Library.Strings.FindBlock("<ApiMethod[", "]>", ref ti.comment, out _, out string apiMethod)) {
			extPropsSql.Append(ExtendedPropertySql(extPropsAddUpdate, true, schemaFirst, table_origOriginal, "ApiMethod", apiMethod));
			}
		else {
			apiMethod = "";
			if (ti.comment.Contains("<ApiArray[")) {
				apiMethod = "get_array";
				}
			extPropsSql.Append(ExtendedPropertySql(extPropsAddUpdate, true, schemaFirst, table_origOriginal, "ApiMethod", apiMethod));
			}
		if (Library.Strings.FindBlock("<ApiJsonPath[", "]>", ref ti.comment, out _, out string apijsonpath)) {
			extPropsSql.Append(ExtendedPropertySql(extPropsAddUpdate, true, schemaFirst, table_origOriginal, "ApiJsonPath", apijsonpath));
			}
		if (Library.Strings.FindBlock("<ApiSyncMode[", "]>", ref ti.comment, out _, out string sync_mode)) {
			extPropsSql.Append(ExtendedPropertySql(extPropsAddUpdate, true, schemaFirst, table_origOriginal, "ApiSyncMode", sync_mode));
			}
		if (Library.Strings.FindBlock("<ApiSyncFilters[", "]>", ref ti.comment, out _, out string sync_filters)) {
			extPropsSql.Append(ExtendedPropertySql(extPropsAddUpdate, true, schemaFirst, table_origOriginal, "ApiSyncFilters", sync_filters));
			}

		string delta_offset = "";
		// The table-level delta offset; it is written further down even when empty.
		if (Library.Strings.FindBlock("<ApiSyncDeltaOffset[", "]>", ref ti.comment, out _, out string sync_deltaOffset)) {
			delta_offset = sync_deltaOffset; //Global default, if field is driver and no entry then assume this setting instead from table
			}

		//Scan all fields for properties to be set (API)
		string keys_unique = "";
		string syncDeltaArray = "";
		// The scan skips every __sys field but records whether __sysInstance exists. The delta
		// driver is the first field tagged <ApiSyncDeltaDriver>. Unique fields are comma-joined;
		// for example, unique fields with original names Code and Region give "[Code],[Region]".
		// Fields without an original name add ti.sql.name as stored.
		foreach (Schema.Field.Item fi in ti.field.items) {
			if (fi.code.StartsWith("__sys")) {
				if (fi.code.Equals("__sysInstance")) { 
					systemInstance = true; 
					}
				continue;
				}

			//potentially Delta driver field
			if (syncDeltaArray.Length == 0) {
				if (fi.comment.Contains("<ApiSyncDeltaDriver>")) {
					if (fi.sql.orginal.name.Length > 0) {
						syncDeltaArray += "[" + fi.sql.orginal.name + "]";
						}
					else {
						syncDeltaArray += fi.sql.name;
						}
					}
				}
			if (fi.isUnique) {
				if (keys_unique.Length > 0) { keys_unique += ","; }
				if (fi.sql.orginal.name.Length > 0) {
					keys_unique += "[" + fi.sql.orginal.name + "]";
					}
				else {
					keys_unique += fi.sql.name;
					}
				}
			}
		// When no field is unique the property is dropped, so a value left from an earlier run
		// disappears.
		if (keys_unique.Length > 0) {
			extPropsSql.Append(ExtendedPropertySql(extPropsAddUpdate, true, schemaFirst, table_origOriginal, "ApiUniqueFields", keys_unique));
			}
		else {
			extPropsSql.Append(ExtendedPropertyDropSql(true, schemaFirst, table_origOriginal, "ApiUniqueFields"));
			}

		//Sync
		extPropsSql.Append(ExtendedPropertySql(extPropsAddUpdate, true, schemaFirst, table_origOriginal, "ApiSyncDeltaField", syncDeltaArray));
		// The delta field, delta offset and both preserve properties are written on every run,
		// even as empty strings.
		extPropsSql.Append(ExtendedPropertySql(extPropsAddUpdate, true, schemaFirst, table_origOriginal, "ApiSyncDeltaOffset", delta_offset));
		extPropsSql.Append(ExtendedPropertySql(extPropsAddUpdate, true, schemaFirst, table_origOriginal, "ApiSyncPreserveField", ""));
		extPropsSql.Append(ExtendedPropertySql(extPropsAddUpdate, true, schemaFirst, table_origOriginal, "ApiSyncPreserveData", ""));
		}

	// Sparse mode counts only the fields SqlSchemaFieldSkip accepts, which are the fields the
	// column loop emits. Example: 1100 such fields turn sparse mode on; 1024 leave it off.
	bool sparseAllowed = false; //IN SQL SERVER only up to 1024 columns on creates, add sparse
	int fieldAllowedMaxCount = 0;
	foreach (Schema.Field.Item fi in ti.field.items) {
		if (ti.SqlSchemaFieldSkip(fi) == false) {
			fieldAllowedMaxCount++;
			}
		}
	sparseAllowed = fieldAllowedMaxCount > 1024;

	//Iterate all fields for the table
	foreach (Schema.Field.Item fi in ti.field.items) {
		//check to skip
		if (ti.SqlSchemaFieldSkip(fi)) {
			continue;
			}

		//auto bracketize names
		string field_origOriginal = fi.sql.orginal.name.Trim().Replace("'", "").Replace("`", "").Trim();
		// The column name is the original name with quotes and backticks removed, always
		// bracketed. A different ti.sql.name is used instead only when it is itself a single
		// bracketed name with no "." or "+".
		if (field_origOriginal.Contains("[") == false) {
			field_origOriginal = "[" + field_origOriginal + "]"; //always brackets
			}
		if (fi.sql.name.Equals(field_origOriginal, StringComparison.OrdinalIgnoreCase) == false) {
			if (fi.sql.name.TrimStart().StartsWith("[")) {
				if (fi.sql.name.TrimEnd().EndsWith("]")) {
					if ((fi.sql.name.Contains(".") == false) && (fi.sql.name.Contains("+") == false)) { //not computed
						//use the bracketed sql name as it stands
						field_origOriginal = fi.sql.name.Trim();
						}
					}
				}
			}

		// For platform value 999 with a code other than SQLite, brackets become double quotes; for
		// example "[Order Date]" becomes "\"Order Date\"".
		if ((plateform == (Connection.Platform)999) && plateformCode.Equals("SQLite") == false) {
			//none-SQLite removes brackets and ensures double quotes are used
			field_origOriginal = field_origOriginal.Replace("[", "").Replace("]", "");
			if (field_origOriginal.StartsWith("\"") == false) {
				field_origOriginal = "\"" + field_origOriginal + "\"";
				}
			}

		string sqlType;
		// Column-level properties are keyed by the original name, or by the cleaned sql name when
		// that is empty. Meta is only ever added. JsonPath and IsUnique are dropped when their tag
		// or flag is missing, so old values are cleared.
		if (extPropsEnabled) {
			//ext-props to be applied after table was created

			string description = fi.sql.orginal.name;
			if (description.Length == 0) { description = Library.Strings.GroomWhiteSpace(fi.sql.name.Replace("[", "").Replace("]", "").Replace("\"", "")); }

			//TagMeta
			if (Library.Strings.FindBlock("<TagMeta:", "_/>", ref fi.comment, out _, out string tag_meta)) {
				extPropsSql.Append(ExtendedPropertySql(extPropsAddUpdate, true, schemaFirst, table_origOriginal, description, "Meta", tag_meta));
				}

			//JSON path
			if (Library.Strings.FindBlock("<ApiJsonPath[", "]>", ref fi.comment, out _, out string json_path)) {
				extPropsSql.Append(ExtendedPropertySql(extPropsAddUpdate, true, schemaFirst, table_origOriginal, description, "JsonPath", json_path));
			} else {
				extPropsSql.Append(ExtendedPropertyDropSql(true, schemaFirst, table_origOriginal, description, "JsonPath"));
				}

			//Is Unique key
			if (fi.isUnique) {
				extPropsSql.Append(ExtendedPropertySql(extPropsAddUpdate, true, schemaFirst, table_origOriginal, description, "IsUnique", "1"));
			} else {
				extPropsSql.Append(ExtendedPropertyDropSql(true, schemaFirst, table_origOriginal, description, "IsUnique"));
				}
			}

		sqlType = fi.sql.orginal.dataType; //in case type conflicts
		switch (fi.sql.dataType) {
			case Schema.Field.SqlDataType.Char:
			// Char and VarChar: a length of 0 or less, or above 4000, gives nvarchar(max).
			// Otherwise the original type picks the family: length 50 with "varchar" gives
			// [varchar](50), with "varchar2" gives [nvarchar](50), and an unrecognised original
			// gives [nvarchar](50).
			case Schema.Field.SqlDataType.VarChar:
				sqlType = "[nvarchar](" + fi.sql.length.ToString() + ")";
				if ((fi.sql.length <= 0) || (fi.sql.length > 4000)) {
					sqlType = "[nvarchar](max)";
					}
				else if (fi.sql.orginal.dataType.StartsWith("char", StringComparison.OrdinalIgnoreCase)) {
					sqlType = "[char](" + fi.sql.length.ToString() + ")";
					}
				else if (fi.sql.orginal.dataType.StartsWith("varchar", StringComparison.OrdinalIgnoreCase) && !fi.sql.orginal.dataType.Equals("varchar2", StringComparison.OrdinalIgnoreCase)) {
					sqlType = "[varchar](" + fi.sql.length.ToString() + ")";
					}
				else if (fi.sql.orginal.dataType.StartsWith("nchar", StringComparison.OrdinalIgnoreCase)) {
					sqlType = "[nchar](" + fi.sql.length.ToString() + ")";
					}
				else if (fi.sql.orginal.dataType.StartsWith("nvarchar", StringComparison.OrdinalIgnoreCase)) {
					sqlType = "[nvarchar](" + fi.sql.length.ToString() + ")";
					}
				else if (fi.sql.orginal.dataType.Equals("varchar2", StringComparison.OrdinalIgnoreCase)) {
					sqlType = "[nvarchar](" + fi.sql.length.ToString() + ")";
					}
				break;
			case Schema.Field.SqlDataType.Text:
				sqlType = "[text]";
				// An ntext source stays ntext; anything else becomes text.
				if (fi.sql.orginal.dataType.Equals("ntext", StringComparison.OrdinalIgnoreCase)) {
					sqlType = "[ntext]";
					}
				break;
			case Schema.Field.SqlDataType.Boolean:
				sqlType = "[bit]";
				break;
			case Schema.Field.SqlDataType.Integer:
				sqlType = "[int]";
				if (fi.sql.orginal.dataType.Equals("int", StringComparison.OrdinalIgnoreCase)) {
					sqlType = "[int]";
					}
				else if (fi.sql.orginal.dataType.Equals("integer", StringComparison.OrdinalIgnoreCase)) {
					sqlType = "[int]";
					}
				else if (fi.sql.orginal.dataType.Equals("tinyint", StringComparison.OrdinalIgnoreCase)) {
					sqlType = "[tinyint]";
					}
				else if (fi.sql.orginal.dataType.Equals("smallint", StringComparison.OrdinalIgnoreCase)) {
					sqlType = "[smallint]";
					}
				else if (fi.sql.orginal.dataType.Equals("bigint", StringComparison.OrdinalIgnoreCase)) {
					sqlType = "[bigint]";
					}
				// An identity column on SQL Server gets IDENTITY plus a separate ALTER TABLE
				// primary key, emitted after the CREATE. Example: schema "dbo", table code
				// "Orders" and original field "ID" give [PK_dbo_Orders_ID]. If several fields are
				// identities, only the last one's constraint is kept.
				if (fi.sql.isIdentity && (plateform == Connection.Platform.MsSQL)) {
					sqlType = sqlType + " IDENTITY ";
					if (schemaString.Length > 0) {
						tablewriteBackPK = "ALTER TABLE " + tableName + " ADD CONSTRAINT [PK_" + schemaString + "_" + ti.code + "_" + fi.sql.orginal.name + "] PRIMARY KEY ([" + fi.sql.orginal.name + "])";
						}
					else {
						tablewriteBackPK = "ALTER TABLE " + tableName + " ADD CONSTRAINT [PK_" + ti.code + "_" + fi.sql.orginal.name + "] PRIMARY KEY ([" + fi.sql.orginal.name + "])";
						}
					}
				break;
			case Schema.Field.SqlDataType.Currency:
				sqlType = "[money]";
				break;
			case Schema.Field.SqlDataType.Date:
				sqlType = "[date]";
				break;
			case Schema.Field.SqlDataType.DateTime:
			case Schema.Field.SqlDataType.DateTimeUTC:
				// Explicit datetime2, smalldatetime and datetimeoffset sources are kept. Otherwise
				// non-__sys fields of tables tagged <ApiUrl[ or <ApiMethod[ get datetime2, and all
				// others get datetime.
				if (fi.sql.orginal.dataType.Equals("datetime2", StringComparison.OrdinalIgnoreCase)) {
					sqlType = "[datetime2]";
					}
				else if (fi.sql.orginal.dataType.Equals("smalldatetime", StringComparison.OrdinalIgnoreCase)) {
					sqlType = "[smalldatetime]";
					}
				else if (fi.sql.orginal.dataType.Equals("datetimeoffset", StringComparison.OrdinalIgnoreCase)) {
					sqlType = "[datetimeoffset]";
					}
				else {
					if (fi.code.StartsWith("__sys") == false) {
						if ((ti.comment.Contains("<ApiUrl[")) || (ti.comment.Contains("<ApiMethod["))) {
							sqlType = "[datetime2]";//web api sql date resolution to 100ms
							}
						else {
							sqlType = "[datetime]";
							}
		  			}
					else {
						sqlType = "[datetime]";
						}
					}
				// On non-__sys tables, __sysRowSyncDate gets its own index. Its NotUnique tag is
				// removed from the field comment, which changes the model itself, so the
				// tag-driven block below does not create a second index on it. When __sysInstance
				// exists it goes first in the key.
				if (fi.code.Equals("__sysRowSyncDate") && (ti.code.StartsWith("__sys") == false)) {
					//index by rowSyncDate
					fi.comment = fi.comment.Replace("<SQL.Index.NotUnique>", "");//remove it
					string idx_expr = field_origOriginal; //because we need the __sysInstance included in the unique key set
					if (systemInstance) {
						if (idx_expr.Contains("[__sysInstance]") == false) {
							idx_expr = "[__sysInstance]," + idx_expr;
							}
						}
					string IndexName = SqlObjectNameLengthAdjust("IX_" + indexPrefix + ti.code + "_" + fi.sql.orginal.name.Trim());
					createSyncDateIndexSql = "CREATE INDEX [" + IndexName + "] ON " + tableName + "(" + idx_expr + ")";
					}
				break;
			case Schema.Field.SqlDataType.DateTimeSmall:
			case Schema.Field.SqlDataType.DateTimeSmallUTC:
				sqlType = "[smalldatetime]";
				break;
			case Schema.Field.SqlDataType.Decimal:
				// A Decimal with no original type on an API table becomes float. Otherwise no
				// original type with length 0 gives float, lengths of 25 or more keep
				// [decimal](24,9), and shorter ones are normalised.
				if ((fi.sql.orginal.dataType.Length == 0) && ((ti.comment.Contains("<ApiUrl[")) || (ti.comment.Contains("<ApiMethod[")))) {
					sqlType = "float"; //WebApi sends 15 d.p. 
					}
				else {
					sqlType = "[decimal](24,9)";

					if ((fi.sql.orginal.dataType.Length == 0) && (fi.sql.length == 0)) {
						sqlType = "float";
						}
					else {
						// Precision 0 or less becomes 24, and below 10 becomes 10. Scale 0 or less
						// becomes 4 when precision is under 18. After that, a scale of 0 or less,
						// or above 7, becomes 7. Examples: (12,0) gives (12,4), (5,2) gives
						// (10,2), (20,0) gives (20,7).
						if (fi.sql.length < 25) {
							int lengthActual = fi.sql.length;
							if (lengthActual <= 0) { lengthActual = 24; }
							else if (lengthActual < 10) { lengthActual = 10; }
							int scaleActual = fi.sql.scale;
							if ((lengthActual < 18) && (scaleActual <= 0)) { scaleActual = 4; }
							if ((scaleActual <= 0) || (scaleActual > 7)) { scaleActual = 7; }
							sqlType = "[decimal](" + lengthActual.ToString() + "," + scaleActual.ToString() + ")";
							}
						}
					}
				// Explicit float, number and real sources override whatever was computed above.
				if (fi.sql.orginal.dataType.Equals("float", StringComparison.OrdinalIgnoreCase)) {
					sqlType = "[float]";
					}
				else if (fi.sql.orginal.dataType.Equals("number", StringComparison.OrdinalIgnoreCase)) { //Oracle floating point number
					sqlType = "[float]";
					}
				else if (fi.sql.orginal.dataType.Equals("real", StringComparison.OrdinalIgnoreCase)) {
					sqlType = "[real]";
					}
				break;
			case Schema.Field.SqlDataType.GUID:
				sqlType = "[uniqueidentifier]";

				// On non-__sys tables, __sysRowHash gets a plain index, and its NotUnique tag is
				// stripped as for the sync date.
				if (fi.code.Equals("__sysRowHash") && (ti.code.StartsWith("__sys") == false)) {
					//index for fast query by sysRowHash
					fi.comment = fi.comment.Replace("<SQL.Index.NotUnique>", "");//remove it
					string idx_expr = field_origOriginal; //because we need the __sysInstance included in the unique key set
					if (systemInstance) {
						if (idx_expr.Contains("[__sysInstance]") == false) {
							idx_expr = "[__sysInstance]," + idx_expr;
							}
						}
					string IndexName = SqlObjectNameLengthAdjust("IX_" + indexPrefix + ti.code + "_" + fi.sql.orginal.name.Trim());
					createUniqueIndexSql = "CREATE INDEX [" + IndexName + "] ON " + tableName + "(" + idx_expr + ")";
					}
				else if (fi.code.StartsWith("__sysRowID") && (!fi.code.StartsWith("__sysRowID_0")) && (ti.code.StartsWith("__sys") == false)) { //but not __sysRowID_0 first primary key
					//index for fast query by sysRowID_x
					fi.comment = fi.comment.Replace("<SQL.Index.NotUnique>", "");//remove it
					// Only the last character of the field code is read as the final key number.
					// Example: __sysRowID_2 indexes [__sysRowID_0],[__sysRowID_1],[__sysRowID_2].
					int columns = Library.Data.ValInt(Library.Strings.Right(fi.code, 1));
					string idx_expr = "";
					for (int ic = 0; ic <= columns; ic++) {
						if (idx_expr.Length > 0) {
							idx_expr += ",";
							}
						idx_expr += "[__sysRowID_" + ic.ToString() + "]";
						}
					if (systemInstance) {
						if (idx_expr.Contains("[__sysInstance]") == false) {
							idx_expr = "[__sysInstance]," + idx_expr;
							}
						}
					string IndexName = SqlObjectNameLengthAdjust("IX_" + indexPrefix + ti.code + "_" + fi.sql.orginal.name.Trim());
					createCompoundIndexSql = "CREATE INDEX [" + IndexName + "] ON " + tableName + "(" + idx_expr + ")";
					}
				else if ((createIndexUniqueSql_EnableIndex.Length == 0) && (fi.isUnique == false) && (ti.code.StartsWith("__sys") == false) && (fi.code.StartsWith("__sys") == false) && (fi.code.StartsWith("__primary") == false) && (fi.code.StartsWith("__path") == false) && (fi.comment.Contains("<SQL.Index") == false)) {
					//automatically create index for efficient updates and creates in DB if GUID and not handled elsewhere
					string idx_expr = field_origOriginal;
					// The first ordinary, non-unique GUID column without index tags is kept as a
					// fallback index. It is emitted only if no other index statement is counted
					// (see the end of the method).
					if (systemInstance) {
						if (idx_expr.Contains("[__sysInstance]") == false) {
							idx_expr = "[__sysInstance]," + idx_expr;
							}
						}
					string IndexName = SqlObjectNameLengthAdjust("IX_" + indexPrefix + ti.code + "_" + fi.sql.orginal.name.Trim());
					createIndexUniqueSql_EnableIndex = "CREATE INDEX [" + IndexName + "] ON " + tableName + "(" + idx_expr + ")";
					}
				break;
			case Schema.Field.SqlDataType.Binary:
				// Binary maps to varbinary with the source length when positive, otherwise max;
				// geography and geometry are kept as they are.
				sqlType = "[varbinary](max)";
				if (fi.sql.orginal.dataType.Equals("varbinary", StringComparison.OrdinalIgnoreCase)) {
					sqlType = "[varbinary](max)";
					if (fi.sql.length > 0) {sqlType = "[varbinary](" + fi.sql.length.ToString() + ")";}
					}
				else if (fi.sql.orginal.dataType.Equals("binary", StringComparison.OrdinalIgnoreCase)) {
					if (fi.sql.length<=0) {sqlType = "[varbinary](max)";} else {sqlType = "[varbinary](" + fi.sql.length.ToString() + ")";}
					}
				else if (fi.sql.orginal.dataType.Equals("geography", StringComparison.OrdinalIgnoreCase)) {
					sqlType = "[geography]";
					}
				else if (fi.sql.orginal.dataType.Equals("geometry", StringComparison.OrdinalIgnoreCase)) {
					sqlType = "[geometry]";
					}
				else if (fi.sql.length <= 0) {
					sqlType = "[varbinary](max)";
					}
				else {
					sqlType = "[varbinary](" + fi.sql.length.ToString() + ")";
					}
				break;
			case Schema.Field.SqlDataType.None:
				sqlType = "[nvarchar](max)  /*DataType unknown*/";
				break;
			case Schema.Field.SqlDataType.Time:
				sqlType = "[time](7)";
				break;
			case Schema.Field.SqlDataType.Xml:
				sqlType = "[xml]";
				break;
			default:
				sqlType = "[nvarchar](max)  /*DataType unknown*/";
				break;
			}

		// Platforms other than SQL Server lose the brackets in the type. For SQLite the checks run
		// in order and the first match wins, so "datetime" is tested before "date" and "time". For
		// example, smalldatetime and datetimeoffset both become DATETIME, and time(7) becomes
		// TEXT(8). A type that matches nothing, such as varbinary(max), stays as it is.
		if (plateform != Connection.Platform.MsSQL) {
			//none-SQLServer replace brackets [] with nothing just use name
			sqlType = sqlType.Replace("[", "").Replace("]", "");

			//some replacements to try and standardise
			if (plateformCode.Equals("SQLite")) {
				// Any char type, nvarchar(max) included, becomes TEXT or TEXT(n), using the same
				// 4000 limit as above.
				if (sqlType.Contains("char")) {
					if ((fi.sql.length <= 0) || (fi.sql.length > 4000)) {
						sqlType = "TEXT";
						}
					else {
						sqlType = "TEXT(" + fi.sql.length.ToString() + ")";
						}
					}
				else if (sqlType.Contains("text")) {
					sqlType = "TEXT";
					}
				else if (sqlType.Contains("uniqueidentifier")) {
					sqlType = "TEXT";
					}
				else if (sqlType.Contains("xml")) {
					sqlType = "TEXT";
					}
				else if (sqlType.Contains("money")) {
					sqlType = "REAL";
					}
				else if (sqlType.Contains("decimal")) {
					sqlType = "REAL";
					}
				else if (sqlType.Contains("float")) {
					sqlType = "REAL";
					}
				else if (sqlType.Contains("num")) {
					sqlType = "REAL";
					}
				else if (sqlType.Contains("datetime")) {
					sqlType = "DATETIME";
					}
				else if (sqlType.Contains("date")) {
					sqlType = "DATE";
					}
				else if (sqlType.Contains("time")) {
					sqlType = "TEXT(8)";
					}
				else if (sqlType.Contains("int")) {
					sqlType = "INTEGER";
					}
				else if (sqlType.Contains("bit")) {
					sqlType = "INTEGER";
					}
				}
			}

		// In sparse mode a column is marked SPARSE only if it is nullable, not unique, not
		// identity, not indexed by tag, not uniqueidentifier, and not a __sys, __prime or __path
		// column. The prefix checks use the bracketed sql name.
		if (sparseAllowed && fi.sql.isNullable && (fi.isUnique==false) && (!fi.sql.isIdentity) && (!fi.comment.Contains("<SQL.Index")) && (!fi.sql.name.StartsWith("[__sys")) && (!fi.sql.name.StartsWith("[__prime")) && (!fi.sql.name.StartsWith("[__path")) && (!sqlType.ToLower().Contains("uniqueidentifier"))) {
			sqlType += " SPARSE ";
			}
		if (fi.sql.isNullable == false) {
			sqlType += " not null";
			}

		//key_unique excludes __sysInstance as auto-created below
		if (fi.isUnique && !fi.sql.isIdentity && !fi.comment.Contains("<SQL.Index.Ignore>")) {
			// A unique, non-identity field joins the automatic unique index unless it has one of
			// these: <SQL.Index.Ignore>; any other <SQL.Index. tag except NotUnique; a table-wide
			// custom unique list; the Text type with a length of 0 or less; or the Binary type.
			// __sysInstance always goes first; Code followed by __sysInstance gives
			// "[__sysInstance],[Code]".
			if ((fi.comment.Contains("<SQL.Index.") == false) || (fi.comment.Contains("<SQL.Index.NotUnique>"))) {
				if ((fieldNameUniqueIndexSuppress == false)) {
					if ((fi.sql.dataType != Schema.Field.SqlDataType.Text) || (fi.sql.length > 0)) { //do not include LongTexts
						if ((fi.sql.dataType != Schema.Field.SqlDataType.Binary)) { //do not include Binary ever
							if (field_origOriginal.Equals("[__sysInstance]")) { //put alone here

								if (key_unique.Length > 0) {
									key_unique = field_origOriginal + "," + key_unique; //before
									}
								else {
									key_unique = field_origOriginal;
									}
								}
							else {
								if (key_unique.Length > 0) {
									key_unique += ","; //after
									}
								key_unique += field_origOriginal;
								}
							}
						}
					}
				}
			}

		string sqlDescr;
		sqlDescr = fi.description.getText().Replace("\r", " ").Replace("\n", " ").Replace("##IF( {?Filter.Mode}<>\"Writeback\" ) ", "").Replace("##ENDIF", "").Replace("/", "_");
		string sqlColumn;
		sqlColumn = field_origOriginal + " " + sqlType;
		// The comment holds just the code when it equals the description, otherwise
		// "code,description".
		if (fi.code.Equals(sqlDescr)) {
			sqlColumn = sqlColumn + "\t\t/*" + fi.code + "*/" + "\r\n";
		} 
		else {
			sqlColumn = sqlColumn + "\t\t/*" + fi.code + "," + sqlDescr + "*/" + "\r\n";
			}

		cact++;
		// Columns are joined with leading commas; the first is indented to match.
		if (cactual.Length > 0) { cactual += "   ,"; }
		else { cactual += "    "; }
		cactual += sqlColumn;

		//Some extra indexes
		if (fi.comment.Length > 0) {
			// Tag-driven indexes. Text columns of length 0 or above 4000, and binary columns,
			// cannot be index keys, so a commented-out ERR line is emitted instead of a statement
			// that would fail.
			if (fi.comment.Contains("<SQL.") && fi.comment.Contains("<SQL.Index.")) {
				if ((((fi.sql.length == 0) || (fi.sql.length > 4000)) && (fi.sql.dataType == Schema.Field.SqlDataType.Text)) || (fi.sql.dataType == Schema.Field.SqlDataType.Binary)) {
					createIndexSql += "/*ERR: CANNOT CREATE INDEX AS CHAR LENGTH IS " + fi.sql.length.ToString() + " [IX_" + indexPrefix + ti.code + "_" + fi.code.Replace("»", "_") + "] ON " + tableName + "(" + field_origOriginal + ") */" + "\r\nGO\r\n";
					}
				else {

					// The index name gets the table's schema plus "_" unless the table code
					// already starts with that prefix or indexPrefix equals it, which avoids
					// doubling it. Example: schema "sales", code "Orders", empty prefix and field
					// "Code" give IX_sales_Orders_Code; "»" in field codes becomes "_".
					string tblSchemaPrefix = ti.sql.orginal.schema.Trim();
					if (tblSchemaPrefix.Length > 0) {
						if (ti.parent != null) {
							if (ti.parent.parent != null) {
								tblSchemaPrefix = tblSchemaPrefix.Replace("{_Product.Schema}", ti.parent.parent.AttributeGet("SchemaDefault", ""));
								}
							}
						tblSchemaPrefix += "_";
						if ((ti.code.StartsWith(tblSchemaPrefix)) || (indexPrefix.Equals(tblSchemaPrefix, StringComparison.OrdinalIgnoreCase))) {
							tblSchemaPrefix = "";
							}
						}
					string IndexName = SqlObjectNameLengthAdjust("IX_" + indexPrefix + tblSchemaPrefix + ti.code + "_" + fi.code.Replace("»", "_"));

					// A NotUnique tag gives a plain index, with __sysInstance appended after the
					// field. Because field_origOriginal itself is changed, a Unique index on the
					// same field later in this pass includes it too.
					if (fi.comment.Contains("<SQL.Index.NotUnique>")) {
						if (!((fi.code.Equals("___sysRowHash")) && (createUniqueIndexSql.Length > 0))) {
							cent++;
							if (systemInstance) {
								if (field_origOriginal.Contains("[__sysInstance]") == false) {
									field_origOriginal += ",[__sysInstance]";
									}
								}
							createIndexSql += "CREATE INDEX [" + IndexName + "] ON " + tableName + "(" + field_origOriginal + ")" + "\r\nGO\r\n";
							}
						}
					if (fi.comment.Contains("<SQL.Index.Unique>")) {
						cent++;
						if (systemInstance) {
							if (field_origOriginal.Contains("[__sysInstance]") == false) {
								field_origOriginal += ",[__sysInstance]";
								}
							}
						createIndexSql += "CREATE UNIQUE INDEX [" + IndexName + "]  ON " + tableName + "(" + field_origOriginal + ")" + "\r\nGO\r\n";
						}

					// Up to 9 custom column lists are read from a copy of the comment. Each block
					// found is removed from the copy so the next search finds the following one.
					// Indexes after the first get the suffixes _1 to _8, and __sysInstance goes
					// first in each list.
					if (fi.comment.Contains("<SQL.Index.Unique[")) {
						string fvs = fi.comment;
						for (int ir = 0; ir < 9; ir++) {//up to 9 custom sets of columns uique indexes
							if (Library.Strings.FindBlock("<SQL.Index.Unique[", "]>", ref fvs, out string seg, out string fields1) == false) {
								break;
								}
							cent++;
							string idxExt = "";
							if (ir>0) {
								idxExt = "_" + ir.ToString();
								}
							if (systemInstance) {
								if (fields1.Contains("[__sysInstance]") == false) {
									fields1 = "[__sysInstance]," + fields1;
									}
								}
							createIndexSql += "CREATE UNIQUE INDEX [" + IndexName + idxExt + "]  ON " + tableName + "(" + fields1 + ")" + "\r\nGO\r\n";
							fvs = fvs.Replace(seg, "");//remove so go and look for more
							}
						}
					// A single custom non-unique column list, using the field's index name.
					if (fi.comment.Contains("<SQL.Index.NotUnique[")) {
						if (Library.Strings.FindBlock("<SQL.Index.NotUnique[", "]>", ref fi.comment, out _, out string fields2)) {
							cent++;
							createIndexSql += "CREATE INDEX [" + IndexName + "]  ON " + tableName + "(" + fields2 + ")" + "\r\nGO\r\n";
							}
						}
					}
				}
			}
		}

	// A table with no emitted columns produces nothing.
	if (cact == 0) {
		return false;
		}

	//Some tables will be VERY wide and exceed column counts thus mark all as spare to bypass limits
	if (sparseAllowed == true) {
		// Sparse mode adds the XML column set that SQL Server needs to group all sparse columns.
		cactual = cactual + "\n,   [SpecialPurposeColumns] XML COLUMN_SET FOR ALL_SPARSE_COLUMNS\n";
		}
	// Header text for the banner comment above the CREATE. The API lines are added only when the
	// comment mentions "<Api", and METHOD and PATH_LEVEL only when a URL exists.
	string descr= "\r\nCODE: " + ti.code + "\r\nDESCRIPTION: " + ti.description.getText().Replace("\r", " ").Replace("\n", " ") + "\r\nGUID: " + ti.ID.ToString() + "\r\n";
	if (ti.comment.Contains("<Api")) {
		if (Library.Strings.FindBlock("<ApiUrl[", "]>", ref ti.comment, out _, out string url)) {
			descr += "URL: " + url + "\r\n";
			if (Library.Strings.FindBlock("<ApiMethod[", "]>", ref ti.comment, out _, out string method)) {
				descr += "METHOD: " + method.ToUpper() + "\r\n";
				}
			if (Library.Strings.FindBlock("<ApiPathLevel[", "]>", ref ti.comment, out _, out string path_level)) {
				descr += "PATH_LEVEL: " + path_level + "\r\n";
				}
			}
		if (Library.Strings.FindBlock("<ApiTableLevel[", "]>", ref ti.comment, out _, out string table_level)) {
			descr += "TABLE_LEVEL: " + table_level + "\r\n";
			}
		if (Library.Strings.FindBlock("<ApiArray[", "]>", ref ti.comment, out _, out string array)) {
			descr += "ARRAY: " + array + "\r\n";
			}
		if (Library.Strings.FindBlock("<ApiRootID[", "]>", ref ti.comment, out _, out string root_id)) {
			descr += "ROOT_ID: " + root_id + "\r\n";
			}
		if (Library.Strings.FindBlock("<ApiParentID[", "]>", ref ti.comment, out _, out string parent_id)) {
			descr += "PARENT_ID: " + parent_id + "\r\n";
			}
		if (Library.Strings.FindBlock("<ApiJsonPath[", "]>", ref ti.comment, out _, out string json_path)) {
			descr += "JSON_PATH: " + json_path + "\r\n";
			}
		}

	//Forming CREATE TABLE
	if (plateform == Connection.Platform.MsSQL) {
		//only for the SQLServer case, prefix with DROP TABLE IF TABLE EXISTS
		sql = "/*********************************************************************************" + descr + "*********************************************************************************/\r\n" +
		"IF EXISTS (SELECT * FROM sys.objects WHERE object_id = OBJECT_ID(N'" + tableName + "') AND type in (N'U')) DROP TABLE " + tableName + "\r\nGO\r\n" +
		"CREATE TABLE " + tableName + " (\r\n" + cactual + ")\r\n";
		// On SQL Server the script runs in this order: optional CREATE SCHEMA, banner,
		// drop-if-exists, CREATE TABLE, primary key, then property calls, each part separated by
		// GO. The property text is also returned on its own in sqlExtProps.
		if (tablewriteBackPK.Length > 0) {
			sql = sql + "GO\r\n" + tablewriteBackPK + "\r\n";
			}
		if (extPropsSql.Length > 0) {
			sqlExtProps = extPropsSql.ToString();
			sql = sql + "GO\r\n" + extPropsSql;
			}
		if (schemaStatement.Length > 0) {
			sql = schemaStatement + "\r\nGO\r\n" + sql + "\r\n";
			}
		// The table script always ends with a GO batch separator.
		if (sql.EndsWith("GO\r\n") == false) {
			sql = sql + "\r\nGO\r\n";
			}
		}
	else {
		// Other platforms get only the banner and the CREATE TABLE, with no drop, key or
		// properties, and sqlExtProps stays empty.
		sql = "/*********************************************************************************" + descr + "*********************************************************************************/\r\n" +
		"CREATE TABLE " + tableName + " (\r\n" + cactual + ")\r\n";
		}

	// A literal <SQL.Gen.Other> block replaces the automatic unique index; its content is appended
	// as is as an index batch.
	if (ti.comment.Contains("<SQL.Gen.Other>")) {
		//get <SQL.Gen.Other> block of literal SQL code
		if (Library.Strings.FindBlock("<SQL.Gen.Other>", "</SQL.Gen.Other>", ref ti.comment, out _,out string otherIndexCode)) {
			cent++;
			if (createIndexSql.Length > 0) {
				createIndexSql = createIndexSql + "\r\n";
				}
			createIndexSql = createIndexSql + otherIndexCode + "\r\nGO\r\n";
			}
		}
	else {
		//add any unique for all fields
		if ((key_unique.Length > 0) && (!key_unique.Equals("[__sysInstance]"))) {
			cent++;
			key_unique = "CREATE UNIQUE INDEX [" + SqlObjectNameLengthAdjust("IX_" + indexPrefix + ti.code + "_AutoUnique") + "] ON " + tableName + "(" + key_unique + ")";
			if (createIndexSql.Length > 0) {
				createIndexSql = createIndexSql + "\r\n";
				}
			createIndexSql = createIndexSql + key_unique + "\r\nGO\r\n";
			}
		}

	// The fallback GUID index appears only when no other index statement was counted. The
	// __sysRowHash, __sysRowID and sync-date indexes added below do not raise cent.
	if ((cent == 0) && (createIndexUniqueSql_EnableIndex.Length > 0)) {//if no-unique then include the createIndexUniqueSql_EnableIndex
		createIndexSql = createIndexSql + createIndexUniqueSql_EnableIndex + "\r\nGO\r\n";
		}

	if (createUniqueIndexSql.Length > 0) {
		// The __sysRowHash index is left out when the tag-driven SQL already names that column.
		if (createIndexSql.Contains("[__sysRowHash]") == false) {
			createIndexSql = createIndexSql + createUniqueIndexSql + "\r\nGO\r\n";
			}
		}

	if (createCompoundIndexSql.Length > 0) {
		createIndexSql = createIndexSql + createCompoundIndexSql + "\r\nGO\r\n";
		}

	if (createSyncDateIndexSql.Length > 0) {
		createIndexSql = createIndexSql + createSyncDateIndexSql + "\r\nGO\r\n";
		}

	// The index batches are returned apart from the table script.
	sqlCreateTable = sql;
	sqlCreateIndex = createIndexSql;

	return true;
	}

/// <summary>
/// Returns true when the table should not be generated. That is the case with an ignore tag
/// (Contains also matches longer tags that begin with the same text), no fields, no code, a sql
/// name that starts with "(" after grooming and comment removal (unless schema merge is on), or an
/// empty sql or original name. Any other table returns false.
/// </summary>
public bool CreateSchemaTableSkip(Schema.Table.Item ti) {
	//check to skip
	if (ti.comment.Contains("<Snap:Ignor>") || (ti.comment.Contains("<SQL.Ignor>"))) { 
		return true; 
		}
	if (ti.field.items.Count <= 0) {
		return true;
		}
	if (ti.code.Length==0) {
		return true;
		}
	string t = Library.Strings.RemoveComments(Library.Strings.GroomWhiteSpace(ti.sql.name, false)).Trim();
	if ((t.Trim().StartsWith("(")) && (ti.comment.Contains("<SQL.Sync.Schema>") == false)) {
		return true;
		}
	if ((t.Length == 0) || (ti.sql.orginal.name.Trim().Length == 0)) {
		return true; //nothing to merge
		}
	return false;
	}
}
}
