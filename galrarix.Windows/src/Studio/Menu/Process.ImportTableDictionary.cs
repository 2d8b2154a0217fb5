/*
 * Two import commands on the partial Process class take pasted CSV or tab-separated text from an
 * EditText dialog and apply it to the tables of the current product item (_productItem).
 * ImportTableDictionary matches each row's table name against the product's tables and overwrites
 * that table's description. ImportJoins matches a From table and column and a To table and column,
 * then adds a LEFT OUTER JOIN field to the From table unless a matching join already exists. Each
 * method keeps its own buffer field across calls. After an import the buffer holds an echo of
 * every accepted row with any "**" status, so reopening the window shows what happened to each
 * row.
 */
namespace galrarix.Windows.Studio.Menu
{
	using galrarix.Library;
	using galrarix.Schema.Hierarchy;
	using galrarix.Windows.Misc;
	using System;
	using System.Reflection;
	using System.Text;
	using System.Windows.Forms;
	using Field = galrarix.Schema.Field;
	using Item = galrarix.Schema.Table.Item;

	public partial class Process
	{
		/// <summary>
		/// Sets table descriptions from two-column rows of table name and description, trying three
		/// ways of matching the name in turn; a row that matches nothing is kept in the report with
		/// a "Table not Found" note.
		/// </summary>
		public void ImportTableDictionary()
		{
			try
			{
				if (_productItem == null) { return; }

				// An empty buffer is seeded with a two-row sample that shows both an unqualified
				// and a schema-qualified table name.
				if (_tableImportDicBuffer.Length == 0)
				{
					_tableImportDicBuffer = "\"SqlTableName1\",\"Table Description 1\"\r\n\"Schema.SqlTableName2\",\"Table Description 2\"\r\n";
				}
				else
				{
					// Turns tabs into commas so that text already held in the buffer opens in
					// comma form.
					_tableImportDicBuffer = _tableImportDicBuffer.Replace("\t", ",");
				}

				EditText edit = new EditText("Import Table Dictionary in CSV Format", galrarix.Windows.Lookup.Reference.Category.None, _tableImportDicBuffer);

				if (edit.ShowDialog() != DialogResult.OK) { return; }

				if (_tableImportDicBuffer.Trim().Length == 0) { return; }

				_tableImportDicBuffer = edit.GetBuffer().Trim();
				// Normalises line endings to "\n". One pass of the "\n\n" replacement collapses
				// pairs only, so some blank rows can remain; they are dropped by the cell-count
				// check below.
				_tableImportDicBuffer = _tableImportDicBuffer.Replace("\r\n", "\n").Replace("\r", "\n").Replace("\n\n", "\n");

				// Comma text becomes tab text only at quote-comma-quote boundaries, so
				// "\"A\",\"B\"" becomes "\"A\"\t\"B\"". A comma row with unquoted values stays one
				// cell and is skipped.
				if (!_tableImportDicBuffer.Contains("\t"))
				{
					_tableImportDicBuffer = _tableImportDicBuffer.Replace("\",\"", "\"\t\"").Replace("\" , \"", "\"\t\"").Replace("\" ,\"", "\"\t\"").Replace("\", \"", "\"\t\"");
				}

				string[] rows = _tableImportDicBuffer.Split('\n');
				int l = 0;
				int recordCount = 0;

				StringBuilder errors = new StringBuilder(10000);

				foreach (string row in rows)
				{
					// A row needs at least a name cell and a description cell; any cells after the
					// second are ignored.
					string[] cells = row.Split('\t');

					if (cells.Length < 2) { continue; }

					string t = cells[0].Trim();

					// Removes one pair of surrounding quotes when both are present.
					if (t.StartsWith("\"") && t.EndsWith("\"")) { t = Strings.MidZ(t, 1, t.Length - 2).Trim(); }

					// tfind is the comparison key: groomed, lowercased, with spaces and quotes
					// removed. Every candidate table name below is normalised the same way before
					// it is compared.
					string tfind = Strings.CodeGroomForInvalidChars(t).ToLower().Replace(" ", "").Replace("\"", "");

					string d = cells[1].Trim();

					if (d.StartsWith("\"") && d.EndsWith("\"")) { d = Strings.MidZ(d, 1, d.Length - 2).Trim(); }

					// Rows with an empty name or description are neither counted nor echoed into
					// the report.
					if (t.Length == 0 || d.Length == 0) { continue; }

					// The report line starts with the cleaned pair. It is then closed with either
					// a not-found note or a bare newline.
					errors.Append("\"" + t + "\",\"" + d + "\"");

					recordCount++;

					Item table = null;

					// A name without a dot gets an extra first comparison that removes "[dbo]."
					// from the item's current SQL name. This lets an unqualified entry match a
					// dbo-prefixed table.
					bool tHasSchemaName = t.Contains(".");

					foreach (Item item in _productItem.table.items)
					{
						if (tHasSchemaName == false)
						{
							string itemName = Strings.CodeGroomForInvalidChars(item.sql.name.Trim().ToLower().Replace("[dbo].", "").Replace(" ", "").Replace("\"", ""));

							if (tfind.Equals(itemName))
							{
								table = item;
								break;
							}
						}

						// The item's full current SQL name is also compared, so a schema-qualified
						// entry can match on the exact qualified name.
						string name = Strings.CodeGroomForInvalidChars(item.sql.name.Trim().ToLower().Replace(" ", "").Replace("\"", ""));

						if (tfind.Equals(name))
						{
							table = item;
							break;
						}
					}

					// Second pass: original schema and original name are joined with no separator
					// between them.
					if (table == null)
					{
						foreach (Item item in _productItem.table.items)
						{
							string name = Strings.CodeGroomForInvalidChars(item.sql.orginal.schema.Trim().ToLower() + item.sql.orginal.name.Trim().ToLower()).Replace(" ", "").Replace("\"", "");

							if (tfind.Equals(name))
							{
								table = item;
								break;
							}
						}
					}

					// Third pass: the original name alone, ignoring schema.
					if (table == null)
					{
						foreach (Item item in _productItem.table.items)
						{
							string name = Strings.CodeGroomForInvalidChars(item.sql.orginal.name.Trim().ToLower()).Replace(" ", "").Replace("\"", "");

							if (tfind.Equals(name))
							{
								table = item;
								break;
							}
						}
					}

					if (table == null)
					{
						errors.Append(",\"**Table not Found\"\n");
						continue;
					}

					// The imported text replaces the description, and the dictionary id and
					// reference are cleared so the table no longer points at a dictionary entry.
					table.description.xntext = d;
					table.description.dictionaryID = Guid.Empty;
					table.description.dictionary = null;

					// l counts replaced tables, while recordCount also includes the rows that
					// found no table; the message reports both.
					l++;

					errors.Append("\n");
				}

				// The report replaces the input, so the next call opens with the per-row outcome.
				_tableImportDicBuffer = errors.ToString();

				MessageBox.Show("Replaced " + l.ToString() + " of " + recordCount.ToString() + " table descriptions\r\nIf you want to see want was replaced reopen this Window", "Import", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
			}
			catch (Exception catchError)
			{
				// Restores the default cursor before the error is shown. The error is logged under
				// the full type name plus the method name.
				Cursor.Current = Cursors.Default;
				Debug.Log.ShowError(GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, catchError.Message);
			}
		}

		/// <summary>
		/// Adds join fields from rows of at least four cells: From table, From column, To table, To
		/// column, with up to two optional extra column pairs. Whether a row is matched and added
		/// depends on the dialog answers for delimiter, match mode and writeback tables.
		/// </summary>
		public void ImportJoins()
		{
			string t = "";

			try
			{
				if (_productItem == null) { return; }

				// The seed row is a header; it is skipped later because its first cell equals
				// FromSqlTableName.
				if (_joinImportBuffer.Length == 0)
				{
					_joinImportBuffer = "\"FromSqlTableName\",\"FromSqlColumn1\",\"ToSqlTableName\",\"ToSqlColumn1\",\"FromSqlColumn2\",\"ToSqlColumn2\",\"FromSqlColumn3\",\"ToSqlColumn3\"\r\n";
				}
				else
				{
					_joinImportBuffer = _joinImportBuffer.Replace("\t", ",");
				}

				t = _joinImportBuffer;

				EditText edit = new EditText("Import Joins based on CSV Format", galrarix.Windows.Lookup.Reference.Category.None, t);

				if (edit.ShowDialog() != DialogResult.OK) { return; }

				if (t.Trim().Length == 0) { return; }

				t = edit.GetBuffer().Trim();

				t = t.Replace("\r\n", "\n").Replace("\r", "\n").Replace("\n\n", "\n");

				bool commaBased = true;
				bool strictMatch = true;
				bool includeWritebackTables = true;

				// The tab question is asked only when the text contains a tab. Answering No keeps
				// the comma conversion.
				if (t.Contains("\t") && MessageBox.Show("Is the format using tab delimiters?", "Format comma or tab", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
				{
					commaBased = false;
				}

				if (commaBased)
				{
					// Besides quoted values, bracketed identifiers separated by "],[" (with
					// optional spaces) are also turned into tab boundaries.
					t = t.Replace("\",\"", "\"\t\"").Replace("\" , \"", "\"\t\"").Replace("\" ,\"", "\"\t\"").Replace("\", \"", "\"\t\"").
						  Replace("],[", "]\t[").Replace("], [", "]\t[").Replace("] , [", "]\t[");
				}

				// Yes sets strictMatch, which turns on the extra passes over original table and
				// column names. No limits matching to the current SQL names.
				if (MessageBox.Show("Match the Tables with a fuzzy search based on the Table SQL Name or the orginal Sql Name?\r\n\r\nNo will do a strict match based on the Table SQL Name", "Strict or Fuzzy match", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
				{
					strictMatch = true;
				}
				else
				{
					strictMatch = false;
				}

				if (MessageBox.Show("Include writeback enabled Tables in the search?\r\n\r\nYou may want to exclude Writeback Tables as changing the field description in rare cases can break custom writeback entry forms", "Include Writeback Tables", MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
				{
					includeWritebackTables = false;
				}

				// When the product has a table with the code __sysSyncInstances, each generated
				// join also equates the [__sysInstance] columns of both sides.
				bool instances = _productItem.table.FindCode("__sysSyncInstances");

				string[] rows = t.Split('\n');
				int l = 0;
				int recordCount = 0;

				StringBuilder errors = new StringBuilder(10000);

				foreach (string row in rows)
				{
					string[] cells = row.Split('\t');

					// A row that has no tab is split on raw commas, so unquoted comma rows are
					// still accepted here.
					if (cells.Length == 1)
					{
						cells = row.Split(',');
					}

					if (cells.Length < 4) { continue; }

					// Removes the product-schema placeholder prefix in either bracket or quote
					// form, so "[{_Product.Schema}].Orders" is compared as "Orders".
					string tFromSQL = cells[0].Trim().Replace("[{_Product.Schema}].", "").Replace("\"{_Product.Schema}\".", "");

					if (tFromSQL.StartsWith("\"") && tFromSQL.EndsWith("\"")) { tFromSQL = Strings.MidZ(tFromSQL, 1, tFromSQL.Length - 2).Trim(); }

					string tFromSQLFind = Strings.CodeGroomForInvalidChars(tFromSQL).ToLower().Replace(" ", "").Replace("\"", "");

					if (tFromSQL.Equals("FromSqlTableName", StringComparison.OrdinalIgnoreCase)) { continue; }

					string cFromSQL = cells[1].Trim();

					if (cFromSQL.StartsWith("\"") && cFromSQL.EndsWith("\"")) { cFromSQL = Strings.MidZ(cFromSQL, 1, cFromSQL.Length - 2).Trim(); }

					string cFromSQLFind = Strings.CodeGroomForInvalidChars(cFromSQL).ToLower().Replace(" ", "").Replace("\"", "");

					string tToSQL = cells[2].Trim().Replace("[{_Product.Schema}].", "").Replace("\"{_Product.Schema}\".", "");

					if (tToSQL.StartsWith("\"") && tToSQL.EndsWith("\"")) { tToSQL = Strings.MidZ(tToSQL, 1, tToSQL.Length - 2).Trim(); }

					string tToSQLFind = Strings.CodeGroomForInvalidChars(tToSQL).ToLower().Replace(" ", "").Replace("\"", "");

					string cToSQL = cells[3].Trim();

					if (cToSQL.StartsWith("\"") && cToSQL.EndsWith("\"")) { cToSQL = Strings.MidZ(cToSQL, 1, cToSQL.Length - 2).Trim(); }

					string cToSQLFind = Strings.CodeGroomForInvalidChars(cToSQL).ToLower().Replace(" ", "").Replace("\"", "");

					// All four required parts must be non-empty; otherwise the row is neither
					// counted nor echoed.
					if (tFromSQL.Length == 0 || cFromSQL.Length == 0 || tToSQL.Length == 0 || cToSQL.Length == 0) { continue; }

					string cFromSQL1 = "";
					string cToSQL1 = "";
					string cFromSQL2 = "";
					string cToSQL2 = "";

					errors.Append("\"" + tFromSQL + "\",\"" + cFromSQL + "\",\"" + tToSQL + "\",\"" + cToSQL + "\"");

					// The optional pairs sit in cells 4-5 and 6-7. With only five cells, reading
					// cells[5] throws and the catch swallows it. The From part stays set but the
					// To part stays empty, so that pair is left out of the join.
					if (cells.Length >= 5)
					{
						try
						{
							cFromSQL1 = cells[4].Trim();

							if (cFromSQL1.StartsWith("\"") && cFromSQL1.EndsWith("\"")) { cFromSQL1 = Strings.MidZ(cFromSQL1, 1, cFromSQL1.Length - 2).Trim(); }

							string cFromSQL1Find = Strings.CodeGroomForInvalidChars(cFromSQL1).ToLower().Replace(" ", "").Replace("\"", "");

							cToSQL1 = cells[5].Trim();

							if (cToSQL1.StartsWith("\"") && cToSQL1.EndsWith("\"")) { cToSQL1 = Strings.MidZ(cToSQL1, 1, cToSQL1.Length - 2).Trim(); }

							string cToSQL1Find = Strings.CodeGroomForInvalidChars(cToSQL1).ToLower().Replace(" ", "").Replace("\"", "");

							errors.Append(",\"" + cFromSQL1 + "\",\"" + cToSQL1 + "\"");
						}
						catch { }
					}

					if (cells.Length >= 7)
					{
						try
						{

							cFromSQL2 = cells[6].Trim();

							if (cFromSQL2.StartsWith("\"") && cFromSQL2.EndsWith("\"")) { cFromSQL2 = Strings.MidZ(cFromSQL2, 1, cFromSQL2.Length - 2).Trim(); }

							string cFromSQL2Find = Strings.CodeGroomForInvalidChars(cFromSQL2).ToLower().Replace(" ", "").Replace("\"", "");

							cToSQL2 = cells[7].Trim();

							if (cToSQL2.StartsWith("\"") && cToSQL2.EndsWith("\"")) { cToSQL2 = Strings.MidZ(cToSQL2, 1, cToSQL2.Length - 2).Trim(); }

							string cToSQL2Find = Strings.CodeGroomForInvalidChars(cToSQL2).ToLower().Replace(" ", "").Replace("\"", "");

							errors.Append(",\"" + cFromSQL2 + "\",\"" + cToSQL2 + "\"");
						}
						catch { }
					}

					// recordCount counts every row that reaches matching, but the final message
					// shows only the number of added joins.
					recordCount++;

					Item tableFrom = null;
					Item tableTo = null;

					bool tFromSQLHasSchemaName = tFromSQL.Contains(".");

					foreach (Item item in _productItem.table.items)
					{
						// Writeback-enabled tables are skipped in every table pass when the user
						// chose to exclude them.
						if (includeWritebackTables == false && item.behaviour.allowWriteBack == true) { continue; }

						// Tables whose SQL name, ignoring the schema placeholder, is wrapped in
						// braces or parentheses, or contains "##IF", are left out of this first
						// pass only.
						if (Strings.GroomWhiteSpace(item.sql.name.Replace("{_Product.Schema}", "")).StartsWith("{") && Strings.GroomWhiteSpace(item.sql.name).EndsWith("}")) { continue; }
						if (Strings.GroomWhiteSpace(item.sql.name).StartsWith("(") && Strings.GroomWhiteSpace(item.sql.name).EndsWith(")")) { continue; }
						if (item.sql.name.Contains("##IF")) { continue; }

						string findname = item.sql.name.Trim().Replace("\r", "").Replace("\n", "").Replace("[{_Product.Schema}].", "").Replace("\"{_Product.Schema}\".", "");

						// Keeps only the text after the first "}" and drops one leading dot, so
						// "{X}.Orders" becomes "Orders".
						if (findname.Contains("}"))
						{
							findname = Strings.MidZ(findname, findname.IndexOf("}") + 1, 1000).Trim();

							if (findname.StartsWith("."))
							{
								findname = Strings.ReplaceFirst(findname, ".", "");
							}
						}

						if (tFromSQLHasSchemaName == false)
						{
							// For an unqualified From name, findname is reassigned here with
							// "[dbo]." removed. The comparison that follows then reuses this
							// already-normalised value.
							findname = Strings.CodeGroomForInvalidChars(findname.ToLower().Replace("[dbo].", "").Replace(" ", "").Replace("\"", ""));

							if (tFromSQLFind.Equals(findname))
							{
								tableFrom = item;
								break;
							}
						}

						string findname1 = Strings.CodeGroomForInvalidChars(findname.ToLower().Replace(" ", "").Replace("\"", ""));

						if (tFromSQLFind.Equals(findname1))
						{
							tableFrom = item;
							break;
						}
					}

					// The original-name passes run only when strictMatch is set. Unlike the first
					// pass, they do not skip brace, parenthesis or "##IF" names.
					if (tableFrom == null && strictMatch)
					{
						foreach (Item item in _productItem.table.items)
						{
							if (includeWritebackTables == false && item.behaviour.allowWriteBack == true) { continue; }

							if (tFromSQLHasSchemaName == false)
							{
								string itemName = Strings.CodeGroomForInvalidChars(item.sql.orginal.name.ToLower().Replace("[dbo].", "").Replace(" ", "").Replace("\"", ""));

								if (tFromSQLFind.Equals(itemName))
								{
									tableFrom = item;
									break;
								}
							}

							// Original schema and name are joined with no separator, as in the
							// table-dictionary import.
							string name = Strings.CodeGroomForInvalidChars(item.sql.orginal.schema.Trim().ToLower() + item.sql.orginal.name.Trim().ToLower()).Replace(" ", "").Replace("\"", "");

							if (tFromSQLFind.Equals(name))
							{
								tableFrom = item;
								break;
							}
						}
					}

					if (tableFrom == null && strictMatch)
					{
						foreach (Item item in _productItem.table.items)
						{
							if (includeWritebackTables == false && item.behaviour.allowWriteBack == true) { continue; }

							string name = Strings.CodeGroomForInvalidChars(item.sql.orginal.name.Trim().ToLower()).Replace(" ", "").Replace("\"", "");

							if (tFromSQLFind.Equals(name))
							{
								tableFrom = item;
								break;
							}
						}
					}

					// The row stays in the report with its status, and no join is added.
					if (tableFrom == null)
					{
						errors.Append(",\"**Table 1 not Found\"\n");
						continue;
					}

					// The To table is looked up with the same three passes and filters as the From
					// table.
					foreach (Item item in _productItem.table.items)
					{
						if (includeWritebackTables == false && item.behaviour.allowWriteBack == true) { continue; }

						if (Strings.GroomWhiteSpace(item.sql.name.Replace("{_Product.Schema}", "")).StartsWith("{") && Strings.GroomWhiteSpace(item.sql.name).EndsWith("}")) { continue; }
						if (Strings.GroomWhiteSpace(item.sql.name).StartsWith("(") && Strings.GroomWhiteSpace(item.sql.name).EndsWith(")")) { continue; }
						if (item.sql.name.Contains("##IF")) { continue; }

						string findname = item.sql.name.Trim().Replace("\r", "").Replace("\n", "").Replace("[{_Product.Schema}].", "").Replace("\"{_Product.Schema}\".", "");

						if (findname.Contains("}"))
						{
							findname = Strings.MidZ(findname, findname.IndexOf("}") + 1, 1000).Trim();

							if (findname.StartsWith("."))
							{
								findname = Strings.ReplaceFirst(findname, ".", "");
							}
						}

						if (tToSQL.Contains(".") == false)
						{
							findname = Strings.CodeGroomForInvalidChars(findname.ToLower().Replace("[dbo].", "").Replace(" ", "").Replace("\"", ""));

							if (tToSQLFind.Equals(findname))
							{
								tableTo = item;
								break;
							}
						}

						string name = Strings.CodeGroomForInvalidChars(findname.ToLower().Replace(" ", "").Replace("\"", ""));

						if (tToSQLFind.Equals(name))
						{
							tableTo = item;
							break;
						}
					}

					if (tableTo == null && strictMatch)
					{
						foreach (Item item in _productItem.table.items)
						{
							if (includeWritebackTables == false && item.behaviour.allowWriteBack == true) { continue; }

							if (tToSQL.Contains(".") == false)
							{
								string itemName = Strings.CodeGroomForInvalidChars(item.sql.orginal.name.ToLower().Replace("[dbo].", "").Replace(" ", "").Replace("\"", ""));

								if (tToSQLFind.Equals(itemName))
								{
									tableTo = item;
									break;
								}
							}

							string name = Strings.CodeGroomForInvalidChars(item.sql.orginal.schema.Trim().ToLower() + item.sql.orginal.name.Trim().ToLower()).Replace(" ", "").Replace("\"", "");

							if (tToSQLFind.Equals(name))
							{
								tableTo = item;
								break;
							}
						}
					}

					if (tableTo == null && strictMatch)
					{
						foreach (Item item in _productItem.table.items)
						{
							if (includeWritebackTables == false && item.behaviour.allowWriteBack == true) { continue; }

							string name = Strings.CodeGroomForInvalidChars(item.sql.orginal.name.Trim().ToLower()).Replace(" ", "").Replace("\"", "");

							if (tToSQLFind.Equals(name))
							{
								tableTo = item;
								break;
							}
						}
					}

					if (tableTo == null)
					{
						errors.Append(",\"**Table 2 not Found\"\n");
						continue;
					}

					Field.Item fieldFrom = null;

					// Only items of category Field whose SQL name has no "{" are candidates. The
					// current SQL name is compared first, then the original name when strictMatch
					// is set.
					foreach (Field.Item field in tableFrom.field.items)
					{
						if (field.category != Field.Category.Field) { continue; }

						if (field.sql.name.Contains("{")) { continue; }

						string name = Strings.CodeGroomForInvalidChars(field.sql.name.Trim().ToLower()).Replace(" ", "").Replace("\"", "");

						if (cFromSQLFind.Equals(name))
						{
							fieldFrom = field;
							break;
						}
					}

					if (fieldFrom == null && strictMatch)
					{
						foreach (Field.Item field in tableFrom.field.items)
						{
							if (field.category != Field.Category.Field) { continue; }

							if (field.sql.name.Contains("{")) { continue; }

							string name = Strings.CodeGroomForInvalidChars(field.sql.orginal.name.Trim().ToLower()).Replace(" ", "").Replace("\"", "");

							if (cFromSQLFind.Equals(name))
							{
								fieldFrom = field;
								break;
							}
						}
					}

					if (fieldFrom == null)
					{
						errors.Append(",\"**Field 1 not Found\"\n");
						continue;
					}

					Field.Item fieldTo = null;

					foreach (Field.Item field in tableTo.field.items)
					{
						if (field.category != Field.Category.Field) { continue; }

						if (field.sql.name.Contains("{")) { continue; }

						string name = Strings.CodeGroomForInvalidChars(field.sql.name.Trim().ToLower()).Replace(" ", "").Replace("\"", "");

						if (cToSQLFind.Equals(name))
						{
							fieldTo = field;
							break;
						}
					}

					if (fieldTo == null && strictMatch)
					{
						foreach (Field.Item field in tableTo.field.items)
						{
							if (field.category != Field.Category.Field) { continue; }

							if (field.sql.name.Contains("{")) { continue; }

							string name = Strings.CodeGroomForInvalidChars(field.sql.orginal.name.Trim().ToLower()).Replace(" ", "").Replace("\"", "");

							if (cToSQLFind.Equals(name))
							{
								fieldTo = field;
								break;
							}
						}
					}

					if (fieldTo == null)
					{
						errors.Append(",\"**Field 2 not Found\"\n");
						continue;
					}

					bool joinExists = false;
					int joinCount = 0;

					// Existing join fields on the From table that link to the To table are
					// counted. A join counts as a duplicate when its SQL text contains both column
					// names as case-insensitive substrings.
					foreach (Field.Item field in tableFrom.field.items)
					{
						if (field.category != Field.Category.Join) { continue; }
						if (field.sql.join.Length == 0) { continue; }
						if (field.linkID.Equals(tableTo.ID) == false) { continue; }

						joinCount++;

						if (field.sql.join.ToLower().Contains(fieldFrom.sql.name.ToLower().Trim()) && field.sql.join.ToLower().Contains(fieldTo.sql.name.ToLower().Trim()))
						{
							errors.Append(",\"**Join already exists\"\n");
							joinExists = true;
							break;
						}
					}

					if (joinExists) { continue; }

					Field.Item newField = new Field.Item();

					// A join added beside existing ones to the same table gets code joinCount + 1;
					// with two existing joins, the new one gets code "3".
					if (joinCount > 0)
					{
						newField.code = (joinCount + 1).ToString();
					}

					newField.category = Field.Category.Join;
					newField.linkID = tableTo.ID;
					newField.description.xntext = "{_Join.Table.Description}";

					if (instances)
					{
						// The main columns are used as given, without brackets. "CustomerID" to
						// "ID" yields "LEFT OUTER JOIN {_Join.Table.SQL.Name} {_Join.Alias} ON
						// {_Join.Alias}.[__sysInstance] = {_Table.Alias}.[__sysInstance] AND
						// {_Join.Alias}.ID = {_Table.Alias}.CustomerID".
						newField.sql.join = "LEFT OUTER JOIN {_Join.Table.SQL.Name} {_Join.Alias} ON {_Join.Alias}.[__sysInstance] = {_Table.Alias}.[__sysInstance] AND {_Join.Alias}." + fieldTo.sql.name.Trim() + " = {_Table.Alias}." + fieldFrom.sql.name.Trim();
					}
					else
					{
						newField.sql.join = "LEFT OUTER JOIN {_Join.Table.SQL.Name} {_Join.Alias} ON {_Join.Alias}." + fieldTo.sql.name.Trim() + " = {_Table.Alias}." + fieldFrom.sql.name.Trim();
					}

					// The extra pair is added only when both sides are set. Each side is wrapped
					// in brackets unless it already has a bracket or quote, so Region and Region
					// add " AND {_Join.Alias}.[Region] = {_Table.Alias}.[Region]".
					if (cFromSQL1.Length > 0 && cToSQL1.Length > 0)
					{
						if (cFromSQL1.Contains("[") == false && cFromSQL1.Contains("\"") == false)
						{
							cFromSQL1 = "[" + cFromSQL1.Trim() + "]";
						}

						if (cToSQL1.Contains("[") == false && cToSQL1.Contains("\"") == false)
						{
							cToSQL1 = "[" + cToSQL1.Trim() + "]";
						}

						newField.sql.join += " AND {_Join.Alias}." + cToSQL1 + " = {_Table.Alias}." + cFromSQL1;
					}

					if (cFromSQL2.Length > 0 && cToSQL2.Length > 0)
					{
						if (cFromSQL2.Contains("[") == false && cFromSQL2.Contains("\"") == false)
						{
							cFromSQL2 = "[" + cFromSQL2.Trim() + "]";
						}

						if (cToSQL2.Contains("[") == false && cToSQL2.Contains("\"") == false)
						{
							cToSQL2 = "[" + cToSQL2.Trim() + "]";
						}

						newField.sql.join += " AND {_Join.Alias}." + cToSQL2 + " = {_Table.Alias}." + cFromSQL2;
					}

					newField.sql.join += "\r\n";

					// The new field goes into the field collection and, separately, into the
					// display hierarchy.
					tableFrom.field.Add(newField);

					// When the From field's node is found, the join is inserted under that node's
					// parent so it sits near the field. Otherwise it is added to the hierarchy
					// directly.
					if (tableFrom.field.hierarchy.FindAnyObjectID(fieldFrom.ID, out Node parentNode, out Node childNode))
					{
						tableFrom.field.hierarchy.Insert(parentNode.ID, new Node(newField, tableFrom), true);
					}
					else
					{
						tableFrom.field.hierarchy.Add(new Node(newField, tableFrom));
					}

					l++;

					errors.Append("\n");
				}

				// As with the dictionary import, the report replaces the input for the next
				// opening of the window.
				_joinImportBuffer = errors.ToString();

				MessageBox.Show("Added  " + l.ToString() + " joins", "Import Joins", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
			}
			catch (Exception catchError)
			{
				Cursor.Current = Cursors.Default;
				Debug.Log.ShowError(GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, catchError.Message);
			}
		}
	}
}
