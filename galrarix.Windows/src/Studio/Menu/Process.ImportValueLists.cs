/*
 * Menu actions that bring schema details into the open product and write mapping text out of it.
 * The three importers (field removal, value lists, table API details) follow one pattern. A
 * persisted text buffer seeds an editor, and the edited text is turned into tab-separated rows.
 * Each row's table is resolved against the product's tables by three successive name comparisons,
 * then the change is applied. The buffer is then replaced by an annotated echo of every row, so
 * reopening the editor shows which rows failed. TableImport runs the import dialog and then
 * resynchronises the tables and tree, while TableCodeMappingExport writes table and field codes as
 * CSV to an editor and as tab-separated text to the clipboard.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Diagnostics;
using System.Data.SqlClient;
using System.Reflection;
using galrarix;
using galrarix.Library;
using galrarix.DataProvider;
using galrarix.Schema;
using galrarix.Debug;

namespace galrarix.Windows.Studio.Menu
{
	public partial class Process
	{
		/// <summary>
		/// Reads the MS_Description extended property attached to the named object itself (minor_id
		/// 0, so not one of its columns), resolving the name through OBJECT_ID. The connection must
		/// already be open for ExecuteScalar to run. When no property row exists, ExecuteScalar
		/// returns null and the fallback text is returned.
		/// </summary>
		private string DocSchemaDescriptionGet(SqlConnection connection, string name, string objectType)
		{
			using (SqlCommand cmd = new SqlCommand(@"
            SELECT CAST(value AS NVARCHAR(MAX)) 
            FROM sys.extended_properties 
            WHERE major_id = OBJECT_ID(@ObjectName) 
            AND minor_id = 0 
            AND name = 'MS_Description'", connection))
			{
				cmd.Parameters.AddWithValue("@ObjectName", name);
				object result = cmd.ExecuteScalar();
				return result != null ? result.ToString() : "No description available";
			}
		}

		/// <summary>
		/// Returns false when the user declines to create a product or choose a connection, or when
		/// anything throws. Otherwise it returns true once the dialog has closed and the model has
		/// been resynchronised. The sync steps run however the dialog is closed.
		/// </summary>
		public bool TableImport()
		{
			try
			{
				if (_productItem == null) if (ProductNew() == false) return false;
				if (_connDetails == null) if (ProductConnection() == false) return false;
				// The primary connection is re-read from the product's connection template on
				// every call, replacing whatever ProductConnection or an earlier call left in
				// _connDetails.
				_connDetails = _productItem.connection.GetPrimaryConnection(_productItem.connectionTemplate);
				TableImport tableImport = new TableImport(_core, _productItem, _connDetails);
				tableImport.ShowDialog();
				Cursor.Current = Cursors.WaitCursor;
				// DoEvents lets the form repaint under the wait cursor after the modal dialog
				// closes and before the sync work starts.
				Application.DoEvents();
				_productItem.table.Sync(_productItem, true);
				SyncObjects();
				// The tree is rebuilt only after the table list has been synced, so it shows the
				// tables the dialog added.
				_mainWin._studioMainTree.TableDisplayNodes();
				Cursor.Current = Cursors.Default;
				return true;
			}
			catch (Exception E)
			{
				Cursor.Current = Cursors.Default;
				galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, E.Message);
				return false;
			}
			finally
			{
				// Runs on every exit, including the early false returns and the error path, so
				// after a successful import SyncObjects has run twice.
				SyncObjects();
			}
		}
		/// <summary>
		/// Removes the fields named in an edited list of table/column rows from the product's
		/// tables. Each processed row is rewritten into the buffer with a status marker, and a
		/// count of removed fields is shown.
		/// </summary>
		public void ImportFieldRemoveList()
		{
			try
			{
				if (_productItem == null) return;
				// An empty buffer gets a header row and two sample rows. A non-empty buffer can
				// still hold tabs if the previous run was cancelled at the confirmation prompt
				// after its separators were converted, so the tabs go back to commas for editing.
				if (_tableImportFieldRemoveLists.Length == 0) _tableImportFieldRemoveLists = "\"SqlTableNameOrCode\",\"ColumnNameOrCode\"\r\n\"account\",\"system_date\"\r\n\"account\",\"guid_id\"\r\n";
				else _tableImportFieldRemoveLists = _tableImportFieldRemoveLists.Replace("\t", ",");
				galrarix.Windows.Misc.EditText editText = new galrarix.Windows.Misc.EditText("Import Field Removal Lists", galrarix.Windows.Lookup.Reference.Category.None, _tableImportFieldRemoveLists);
				if (editText.ShowDialog() != DialogResult.OK) return;
				if (_tableImportFieldRemoveLists.Trim().Length == 0) return;
				// Line endings become bare \n, and each \n\n pair collapses into one. Any empty
				// lines that remain split into fewer than two fields and are skipped in the loop.
				_tableImportFieldRemoveLists = editText.GetBuffer().Trim().Replace("\r\n", "\n").Replace("\r", "\n").Replace("\n\n", "\n");
				// Only commas between two quoted values become tabs, with or without spaces around
				// the comma. For example, "account", "guid_id" becomes "account"<tab>"guid_id". An
				// unquoted row such as account,guid_id stays a single field and is skipped.
				if (_tableImportFieldRemoveLists.Contains("\t") == false) _tableImportFieldRemoveLists = _tableImportFieldRemoveLists.Replace("\",\"", "\"\t\"").Replace("\" , \"", "\"\t\"").Replace("\" ,\"", "\"\t\"").Replace("\", \"", "\"\t\"");
				DialogResult dialogResult = MessageBox.Show("Remove all fields in this list?", "Removel all Fields", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
				// Only Yes goes on to remove the fields; No and Cancel stop here.
				if (dialogResult != DialogResult.Yes) return;
				string[] lines = _tableImportFieldRemoveLists.Split('\n');
				int count = 0;
				int attempts = 0;
				StringBuilder buf = new StringBuilder(10000);
				// The header row is not special-cased and goes through the same matching as data
				// rows.
				foreach (string line in lines)
				{
                    string[] words = line.Split('\t');
					if (words.Length < 2) continue;
					string tableCodeOrigonal = words[0].Trim();
					// A value wrapped in double quotes has the enclosing pair removed and is
					// trimmed again.
					if ((tableCodeOrigonal.StartsWith("\"") && tableCodeOrigonal.EndsWith("\""))) tableCodeOrigonal = galrarix.Library.Strings.MidZ(tableCodeOrigonal, 1, tableCodeOrigonal.Length - 2).Trim();
					// tableCode is the comparison key: groomed, lower-cased, with spaces and
					// quotes removed. tableCodeOrigonal keeps the user's spelling for the report.
					string tableCode = galrarix.Library.Strings.CodeGroomForInvalidChars(tableCodeOrigonal).ToLower().Replace(" ", "").Replace("\"", "");
					string fieldCodeOrigonal = "";
					fieldCodeOrigonal = words[1].Trim();
					if ((fieldCodeOrigonal.StartsWith("\"") && fieldCodeOrigonal.EndsWith("\""))) fieldCodeOrigonal = galrarix.Library.Strings.MidZ(fieldCodeOrigonal, 1, fieldCodeOrigonal.Length - 2).Trim(); ;
					// The row is echoed before its outcome is known. Each branch below then ends
					// the line with a marker, or with a bare newline on success.
					buf.Append("\"" + tableCodeOrigonal + "\"" + ",\"" + fieldCodeOrigonal + "\"");
					if (tableCodeOrigonal.Length == 0)
					{
						buf.Append(",\"**Table is blank!\"\n");
						continue;
					}
					attempts++;
					Schema.Table.Item tableItem = null;
					// First pass over all tables, where the first match wins. When the input has
					// no dot, the table's SQL name is compared with "[dbo]." removed, so "account"
					// can match "[dbo].account". The full SQL name is always tried too, which lets
					// schema-qualified input match.
					bool validationContainsDot = tableCodeOrigonal.Contains(".");
					foreach (Schema.Table.Item t in _productItem.table.items)
					{
						if (validationContainsDot == false)
						{
							string tableMatchTest = galrarix.Library.Strings.CodeGroomForInvalidChars(t.sql.name.Trim().ToLower().Replace("[dbo].", "").Replace(" ", "").Replace("\"", ""));
							if (tableCode.Equals(tableMatchTest))
							{
								tableItem = t;
								break;
							}
						}
						string tableMatchTest2 = galrarix.Library.Strings.CodeGroomForInvalidChars(t.sql.name.Trim().ToLower().Replace(" ", "").Replace("\"", ""));
						if (tableCode.Equals(tableMatchTest2))
						{
							tableItem = t;
							break;
						}
					}
					// Second pass compares against the original schema and name joined with no
					// separator between them.
					if (tableItem == null)
					{
						foreach (Schema.Table.Item t in _productItem.table.items)
						{
							string tableMatchTest = galrarix.Library.Strings.CodeGroomForInvalidChars(t.sql.orginal.schema.Trim().ToLower() + t.sql.orginal.name.Trim().ToLower()).Replace(" ", "").Replace("\"", "");
							if (tableCode.Equals(tableMatchTest))
							{
								tableItem = t;
								break;
							}
						}
					}
					// Last pass compares against the original table name alone, ignoring its
					// schema.
					if (tableItem == null)
					{
						foreach (Schema.Table.Item t in _productItem.table.items)
						{
							string tableMatchTest = galrarix.Library.Strings.CodeGroomForInvalidChars(t.sql.orginal.name.Trim().ToLower()).Replace(" ", "").Replace("\"", "");
							if (tableCode.Equals(tableMatchTest))
							{
								tableItem = t;
								break;
							}
						}
					}
					if (tableItem == null)
					{
						buf.Append(",\"**Table not Found\"\n");
						continue;
					}
					Schema.Field.Item fieldItem = null;
					if (fieldCodeOrigonal.Length == 0)
					{
						buf.Append(",\"**Column is blank!\"\n");
						continue;
					}
					else
					{
						// The field is looked up by SQL name, then code, then original SQL name,
						// stopping at the first success. Only if all three fail are Join fields
						// matched by code, ignoring case.
						if ((tableItem.field.FindSqlName(fieldCodeOrigonal, out fieldItem) == false) && (tableItem.field.FindCode(fieldCodeOrigonal, out fieldItem) == false) && (tableItem.field.FindSqlNameOrginal(fieldCodeOrigonal, out fieldItem) == false))
						{
							foreach (Schema.Field.Item f in tableItem.field.items)
							{
								if (f.category == Schema.Field.Category.Join && f.code.Equals(fieldCodeOrigonal, StringComparison.OrdinalIgnoreCase))
								{
									fieldItem = f;
									break;
								}
							}
						}

						if (fieldItem == null)
						{
							buf.Append(",\"**Column not Found\"\n");
							continue;
						}
						// The removal takes effect on the in-memory table immediately. Removals
						// from earlier rows stay in place even if a later row fails.
						tableItem.field.Remove(fieldItem);
						count++;
						buf.Append("\n");
					}
				}
				// The buffer becomes the annotated report, so reopening this editor shows each row
				// with its "**" marker or without one when it succeeded.
				_tableImportFieldRemoveLists = buf.ToString();
				MessageBox.Show("Removed " + count.ToString() + " fields\r\nIf you want to see want was replaced reopen this Window", "Remove Fields", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
			}
			catch (Exception E)
			{
				Cursor.Current = Cursors.Default;
				galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, E.Message);
			}
		}
		/// <summary>
		/// Builds filter value lists for fields from rows of table, column, SQL value, code and
		/// optional description. Consecutive rows for the same table and field are gathered into
		/// one item buffer, which is written to that field's filter when the next group starts and
		/// once more after the loop.
		/// </summary>
		public void ImportValueLists()
		{
			try
			{
				if (_productItem == null) return;
				if (_tableImportValueLists.Length == 0) _tableImportValueLists = "\"SqlTableNameOrCode\",\"ColumnNameOrCode\",\"SqlValue\",\"Code\",\"Description\"\r\n\"account\",\"category\",\"1\",\"\",\"Creditor\"\r\n\"account\",\"category\",\"2\",\"\",\"Debtor\"\r\n\"account\",\"category\",\"3\",\"\",\"Memo\"\r\n\"invoice\",\"status\",\"O\",\"OP\",\"Open\"\r\n\"invoice\",\"status\",\"C\",\"CL\",\"Closed\"\r\n\"invoice\",\"status\",\"X\",\"CN\",\"Cancelled\"\r\n";
				else _tableImportValueLists = _tableImportValueLists.Replace("\t", ",");
				galrarix.Windows.Misc.EditText editText = new galrarix.Windows.Misc.EditText("Import Value Lists", galrarix.Windows.Lookup.Reference.Category.None, _tableImportValueLists);
				if (editText.ShowDialog() != DialogResult.OK) return;
				if (_tableImportValueLists.Trim().Length == 0) return;
				_tableImportValueLists = editText.GetBuffer().Trim().Replace("\r\n", "\n").Replace("\r", "\n").Replace("\n\n", "\n");
				if (_tableImportValueLists.Contains("\t") == false) _tableImportValueLists = _tableImportValueLists.Replace("\",\"", "\"\t\"").Replace("\" , \"", "\"\t\"").Replace("\" ,\"", "\"\t\"").Replace("\", \"", "\"\t\"");
				// Yes generates missing codes from descriptions, No leaves them blank so they
				// later default to the value, and Cancel stops before anything changes.
				DialogResult dialogResult = MessageBox.Show("Auto generate codes based on the description when the code is left blank?", "Import Value Lists", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
				if (dialogResult == DialogResult.Cancel) return;
				bool generateCode = dialogResult == DialogResult.Yes;
				string[] lines = _tableImportValueLists.Split('\n');
				int count = 0;
				int attempts = 0;
				StringBuilder buf = new StringBuilder(10000);
				// tableLast and fieldLast identify the group being accumulated in
				// validationBuffer. They change only on rows that resolve to a table, a field and
				// a non-blank value.
				Schema.Table.Item tableLast = null;
				Schema.Field.Item fieldLast = null;
				string validationBuffer = "";
				foreach (string line in lines)
				{
					// <item>
					//  <code>1</code>
					//  <description>Credit</description>
					// </item>
					// <item>
					//  <code>2</code>
					//  <description>Debit</description>
					// </item>
					string[] words = line.Split('\t');
					// The code column must be present, even if empty. The description is optional.
					if (words.Length < 4) continue;
					string tableCodeOrigonal = words[0].Trim();
					if ((tableCodeOrigonal.StartsWith("\"") && tableCodeOrigonal.EndsWith("\""))) tableCodeOrigonal = galrarix.Library.Strings.MidZ(tableCodeOrigonal, 1, tableCodeOrigonal.Length - 2).Trim();
					string tableCode = galrarix.Library.Strings.CodeGroomForInvalidChars(tableCodeOrigonal).ToLower().Replace(" ", "").Replace("\"", "");
					// A blank table is reported without echoing the row first, so its report line
					// holds only the marker.
					if (tableCodeOrigonal.Length == 0)
					{
						buf.Append(",\"**Table is blank!\"\n");
						continue;
					}
					string fieldCodeOrigonal = "";
					string validValue = "";
					string validCode = "";
					string validDescription = "";
					fieldCodeOrigonal = words[1].Trim();
					if ((fieldCodeOrigonal.StartsWith("\"") && fieldCodeOrigonal.EndsWith("\""))) fieldCodeOrigonal = galrarix.Library.Strings.MidZ(fieldCodeOrigonal, 1, fieldCodeOrigonal.Length - 2).Trim(); ;
					validValue = words[2].Trim();
					if ((validValue.StartsWith("\"") && validValue.EndsWith("\""))) validValue = galrarix.Library.Strings.MidZ(validValue, 1, validValue.Length - 2).Trim();
					validCode = words[3].Trim();
					if ((validCode.StartsWith("\"") && validCode.EndsWith("\""))) validCode = galrarix.Library.Strings.MidZ(validCode, 1, validCode.Length - 2).Trim();
					if (words.Length >= 5)
					{
						validDescription = words[4].Trim();
						if ((validDescription.StartsWith("\"") && validDescription.EndsWith("\""))) validDescription = galrarix.Library.Strings.MidZ(validDescription, 1, validDescription.Length - 2).Trim();
					}
					// Collisions are found by searching validationBuffer for "<code>X<", which
					// matches only an exact whole code. This runs before the group switch below
					// clears the buffer, so the first row for a new field is checked against the
					// previous field's items.
					if (generateCode == true && validCode.Length == 0)
					{
						if (validDescription.Length == 0)
						{
							validCode = validValue.ToUpper();
						}
						else
						{
							validCode = galrarix.Library.Strings.CodeGroomForInvalidChars(galrarix.Library.Strings.MidZ(validDescription, 0, 2).ToUpper().Trim());
							// The two-letter default is overridden for three fixed descriptions.
							// For example, "Credit" gives CR. A later "Creditor" then finds CR
							// taken, first+last letter gives CR again, and it ends with CRE.
							if (validDescription.Equals("Credit")) validCode = "CR";
							else if (validDescription.Equals("Debit")) validCode = "DR";
							else if (validDescription.Equals("Debtor")) validCode = "DB";
							else if (validDescription.Contains(" "))
							{
								// For multi-word descriptions the code is the first letter plus
								// the first letter after the last space, so "Net Amount" gives NA.
								// The fallbacks are the first two letters (NE), then the
								// upper-cased value.
								validCode = galrarix.Library.Strings.CodeGroomForInvalidChars(galrarix.Library.Strings.MidZ(validDescription, 0, 1).ToUpper() + galrarix.Library.Strings.MidZ(validDescription, validDescription.LastIndexOf(" ") + 1, 1)).ToUpper().Trim();
								if (validationBuffer.Contains("<code>" + validCode + "<"))
								{
									validCode = galrarix.Library.Strings.CodeGroomForInvalidChars(galrarix.Library.Strings.MidZ(validDescription, 0, 2).ToUpper().Trim());
									if (validationBuffer.Contains("<code>" + validCode + "<"))
									{
										validCode = validValue.ToUpper();
									}
								}
							}
							else if (validationBuffer.Contains("<code>" + validCode + "<"))
							{
								// For single words whose two-letter code is taken, first+last
								// letter is tried, then the first three letters.
								validCode = galrarix.Library.Strings.CodeGroomForInvalidChars(galrarix.Library.Strings.MidZ(validDescription, 0, 1).ToUpper().Trim() + galrarix.Library.Strings.CodeGroomForInvalidChars(galrarix.Library.Strings.MidZ(validDescription, validDescription.Length - 1, 1))).ToUpper().Trim();
								if (validationBuffer.Contains("<code>" + validCode + "<"))
								{
									validCode = galrarix.Library.Strings.CodeGroomForInvalidChars(galrarix.Library.Strings.MidZ(validDescription, 0, 3).ToUpper().Trim());
								}
							}
						}
						// Last fallback for every branch: the first two letters ungroomed, then
						// the upper-cased value, then the first four letters. The final choice is
						// not checked again.
						if (validationBuffer.Contains("<code>" + validCode + "<"))
						{
							validCode = galrarix.Library.Strings.MidZ(validDescription, 0, 2).ToUpper().Trim();
							if (validationBuffer.Contains("<code>" + validCode + "<"))
							{
								validCode = validValue.ToUpper();
								if (validationBuffer.Contains("<code>" + validCode + "<"))
								{
									validCode = galrarix.Library.Strings.MidZ(validDescription, 0, 4).ToUpper().Trim();
								}
							}
						}
					}
					// The echo carries the generated code, so the reopened editor shows what was
					// assigned.
					buf.Append("\"" + tableCodeOrigonal + "\"" + ",\"" + fieldCodeOrigonal + "\"" + ",\"" + validValue + "\"" + ",\"" + validCode + "\"" + ",\"" + validDescription + "\"");
					attempts++;
					Schema.Table.Item tableItem = null;
					bool validationContainsDot = tableCodeOrigonal.Contains(".");
					foreach (Schema.Table.Item t in _productItem.table.items)
					{
						if (validationContainsDot == false)
						{
							string tableMatchTest = galrarix.Library.Strings.CodeGroomForInvalidChars(t.sql.name.Trim().ToLower().Replace("[dbo].", "").Replace(" ", "").Replace("\"", ""));
							if (tableCode.Equals(tableMatchTest))
							{
								tableItem = t;
								break;
							}
						}
						string tableMatchTest2 = galrarix.Library.Strings.CodeGroomForInvalidChars(t.sql.name.Trim().ToLower().Replace(" ", "").Replace("\"", ""));
						if (tableCode.Equals(tableMatchTest2))
						{
							tableItem = t;
							break;
						}
					}
					if (tableItem == null)
					{
						foreach (Schema.Table.Item t in _productItem.table.items)
						{
							string tableMatchTest = galrarix.Library.Strings.CodeGroomForInvalidChars(t.sql.orginal.schema.Trim().ToLower() + t.sql.orginal.name.Trim().ToLower()).Replace(" ", "").Replace("\"", "");
							if (tableCode.Equals(tableMatchTest))
							{
								tableItem = t;
								break;
							}
						}
					}
					if (tableItem == null)
					{
						foreach (Schema.Table.Item t in _productItem.table.items)
						{
							string tableMatchTest = galrarix.Library.Strings.CodeGroomForInvalidChars(t.sql.orginal.name.Trim().ToLower()).Replace(" ", "").Replace("\"", "");
							if (tableCode.Equals(tableMatchTest))
							{
								tableItem = t;
								break;
							}
						}
					}
					if (tableItem == null)
					{
						buf.Append(",\"**Table not Found\"\n");
						continue;
					}
					Schema.Field.Item fieldItem = null;
					if (fieldCodeOrigonal.Length == 0)
					{
						buf.Append(",\"**Column is blank!\"\n");
						continue;
					}
					else
					{
						if ((tableItem.field.FindSqlName(fieldCodeOrigonal, out fieldItem) == false) && (tableItem.field.FindCode(fieldCodeOrigonal, out fieldItem) == false) && (tableItem.field.FindSqlNameOrginal(fieldCodeOrigonal, out fieldItem) == false))
						{
							foreach (Schema.Field.Item f in tableItem.field.items)
							{
								// Unlike the field-removal import, this fallback accepts a code
								// match on a field of any category.
								if (f.code.Equals(fieldCodeOrigonal, StringComparison.OrdinalIgnoreCase))
								{
									fieldItem = f;
									break;
								}
							}
						}
						if (fieldItem == null)
						{
							buf.Append(",\"**Column not Found\"\n");
							continue;
						}
						if (validValue.Length == 0)
						{
							buf.Append(",\"**Value is blank!\"\n");
							continue;
						}
						else
						{
							// With no code the value is used, and with no description the code is
							// used. So a row with only a value, such as "O", yields code O and
							// description O.
							if (validCode.Length == 0) validCode = validValue;
							if (validDescription.Length == 0) validDescription = validCode;
							// A row for a different table or field closes the previous group. Rows
							// for one field must therefore be consecutive, since a later separate
							// run for the same field replaces the earlier list.
							if (tableLast != null && fieldLast != null)
							{
								if (!tableItem.ID.Equals(tableLast.ID) || !fieldItem.ID.Equals(fieldLast.ID))
								{
									if (validationBuffer.Length > 0)
									{
										// An ALL item is put first and made the default. The field
										// is switched to Contains validation with a String data
										// type, and count counts fields set, not rows.
										validationBuffer = "<item>\n   <code><ALL></code>\n   <description>All</description>\n</item>\n" + validationBuffer;
										count++;
										fieldLast.behaviour.filter.validationMethod = Schema.Field.FilterValidationMethod.Contains;
										fieldLast.behaviour.filter.validationBuffer = validationBuffer;
										fieldLast.behaviour.filter.defaultValue1 = "<ALL>";
										fieldLast.dataType = Schema.Field.CalDataType.String;
									}
									validationBuffer = "";
								}
							}
							tableLast = tableItem;
							fieldLast = fieldItem;
							string tempValue = validValue;
							// For Char columns the value passes through SqlChar before going into
							// the where clause. Other types are inserted exactly as typed. The
							// <value> element always keeps the raw text.
							if (fieldItem.sql.dataType == galrarix.Schema.Field.SqlDataType.Char) tempValue = galrarix.Library.Data.SqlChar(validValue);
							validationBuffer += "<item>\n   <code>" + validCode + "</code>\n" + "   <description>" + validDescription + "</description>\n" + "   <where>" + "{_Field.SQL.Name}=" + tempValue + "</where>\n" + "   <value>" + validValue + "</value>\n" + "</item>\n"; ;
							buf.Append("\n");
						}
					}
				}
				// The last group has no following row to close it, so it is written here using the
				// same steps.
				if (fieldLast != null && tableLast != null && validationBuffer.Length > 0)
				{
					validationBuffer = "<item>\n   <code><ALL></code>\n   <description>All</description>\n</item>\n" + validationBuffer;
					count++;
					fieldLast.behaviour.filter.validationMethod = Schema.Field.FilterValidationMethod.Contains;
					fieldLast.behaviour.filter.validationBuffer = validationBuffer;
					fieldLast.behaviour.filter.defaultValue1 = "<ALL>";
					fieldLast.dataType = Schema.Field.CalDataType.String;
				}
				_tableImportValueLists = buf.ToString();
				MessageBox.Show("Set " + count.ToString() + " table field value lists\r\nIf you want to see want was replaced reopen this Window", "Import", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
			}
			catch (Exception E)
			{
				Cursor.Current = Cursors.Default;
				galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, E.Message);
			}
		}
		/// <summary>
		/// Stores API URL, method, sync mode and sync filters as tags on the tables named in an
		/// edited list, using the same parsing, table matching and report buffer as the other
		/// importers. There is no confirmation prompt after the editor.
		/// </summary>
		public void ImportTableApiUrl()
		{
			try
			{
				if (_productItem == null) return;
				// Only the outer quote pair is stripped from each field, so the sample filter
				// keeps its inner quotes as { "businessId": null }.
				if (_tableImportApiUrlBuffer.Length == 0) _tableImportApiUrlBuffer = "\"SqlTableNameOrCode\",\"ApiUrl\",\"ApiMethod(Optional)\",\"ApiSyncMode(Optional)\",\"ApiSyncFilters(Optional)\"\r\n\"Accounts\",\"/api/v2/accounts\",\"get\",\"FULL\",\"{ \"businessId\": null }\"\r\n";
				else _tableImportApiUrlBuffer = _tableImportApiUrlBuffer.Replace("\t", ",");
				galrarix.Windows.Misc.EditText editText = new galrarix.Windows.Misc.EditText("Import Table API URL", galrarix.Windows.Lookup.Reference.Category.None, _tableImportApiUrlBuffer);
				if (editText.ShowDialog() != DialogResult.OK) return;
				if (_tableImportApiUrlBuffer.Trim().Length == 0) return;
				_tableImportApiUrlBuffer = editText.GetBuffer().Trim().Replace("\r\n", "\n").Replace("\r", "\n").Replace("\n\n", "\n");
				if (_tableImportApiUrlBuffer.Contains("\t") == false) _tableImportApiUrlBuffer = _tableImportApiUrlBuffer.Replace("\",\"", "\"\t\"").Replace("\" , \"", "\"\t\"").Replace("\" ,\"", "\"\t\"").Replace("\", \"", "\"\t\"");
				string[] lines = _tableImportApiUrlBuffer.Split('\n');
				int count = 0;
				int attempts = 0;
				StringBuilder buf = new StringBuilder(10000);
				foreach (string line in lines)
				{
					string[] words = line.Split('\t');
					// The URL column is required. The other three are read only when the row has
					// enough fields.
					if (words.Length < 2) continue;
					string tableCodeOrigonal = words[0].Trim();
					if ((tableCodeOrigonal.StartsWith("\"") && tableCodeOrigonal.EndsWith("\""))) tableCodeOrigonal = galrarix.Library.Strings.MidZ(tableCodeOrigonal, 1, tableCodeOrigonal.Length - 2).Trim();
					string tableCode = galrarix.Library.Strings.CodeGroomForInvalidChars(tableCodeOrigonal).ToLower().Replace(" ", "").Replace("\"", "");
					string validApiUrl = words[1].Trim();
					if ((validApiUrl.StartsWith("\"") && validApiUrl.EndsWith("\""))) validApiUrl = galrarix.Library.Strings.MidZ(validApiUrl, 1, validApiUrl.Length - 2).Trim();
					string validApiMethod = "";
					string validApiSyncMode = "";
					string validApiSyncFilters = "";
					if (words.Length >= 3)
					{
						validApiMethod = words[2].Trim();
						if ((validApiMethod.StartsWith("\"") && validApiMethod.EndsWith("\""))) validApiMethod = galrarix.Library.Strings.MidZ(validApiMethod, 1, validApiMethod.Length - 2).Trim();
					}
					if (words.Length >= 4)
					{
						validApiSyncMode = words[3].Trim();
						if ((validApiSyncMode.StartsWith("\"") && validApiSyncMode.EndsWith("\""))) validApiSyncMode = galrarix.Library.Strings.MidZ(validApiSyncMode, 1, validApiSyncMode.Length - 2).Trim();
					}
					if (words.Length >= 5)
					{
						validApiSyncFilters = words[4].Trim();
						if ((validApiSyncFilters.StartsWith("\"") && validApiSyncFilters.EndsWith("\""))) validApiSyncFilters = galrarix.Library.Strings.MidZ(validApiSyncFilters, 1, validApiSyncFilters.Length - 2).Trim();
					}
					buf.Append("\"" + tableCodeOrigonal + "\"" + ",\"" + validApiUrl + "\"" + ",\"" + validApiMethod + "\"" + ",\"" + validApiSyncMode + "\"" + ",\"" + validApiSyncFilters + "\"");
					attempts++;
					Schema.Table.Item tableItem = null;
					bool validationContainsDot = tableCodeOrigonal.Contains(".");
					foreach (Schema.Table.Item t in _productItem.table.items)
					{
						if (validationContainsDot == false)
						{
							string tableMatchTest = galrarix.Library.Strings.CodeGroomForInvalidChars(t.sql.name.Trim().ToLower().Replace("[dbo].", "").Replace(" ", "").Replace("\"", ""));
							if (tableCode.Equals(tableMatchTest))
							{
								tableItem = t;
								break;
							}
						}
						string tableMatchTest2 = galrarix.Library.Strings.CodeGroomForInvalidChars(t.sql.name.Trim().ToLower().Replace(" ", "").Replace("\"", ""));
						if (tableCode.Equals(tableMatchTest2))
						{
							tableItem = t;
							break;
						}
					}
					if (tableItem == null)
					{
						foreach (Schema.Table.Item t in _productItem.table.items)
						{
							string tableMatchTest = galrarix.Library.Strings.CodeGroomForInvalidChars(t.sql.orginal.schema.Trim().ToLower() + t.sql.orginal.name.Trim().ToLower()).Replace(" ", "").Replace("\"", "");
							if (tableCode.Equals(tableMatchTest))
							{
								tableItem = t;
								break;
							}
						}
					}
					if (tableItem == null)
					{
						foreach (Schema.Table.Item t in _productItem.table.items)
						{
							string tableMatchTest = galrarix.Library.Strings.CodeGroomForInvalidChars(t.sql.orginal.name.Trim().ToLower()).Replace(" ", "").Replace("\"", "");
							if (tableCode.Equals(tableMatchTest))
							{
								tableItem = t;
								break;
							}
						}
					}
					if (tableItem == null)
					{
						buf.Append(",\"**Table not Found\"\n");
						continue;
					}
					else
					{
						// Each tag is set only when its field is non-empty, so a blank optional
						// column leaves any existing tag on the table. For example, the sample row
						// sets <ApiUrl[/api/v2/accounts]>.
						if (validApiUrl.Length > 0) tableItem.TagSet("<ApiUrl[", validApiUrl, "]>");
						if (validApiSyncMode.Length > 0) tableItem.TagSet("<ApiSyncMode[", validApiSyncMode, "]>");
						if (validApiSyncFilters.Length > 0) tableItem.TagSet("<ApiSyncFilters[", validApiSyncFilters, "]>");
						if (validApiMethod.Length > 0) tableItem.TagSet("<ApiMethod[", validApiMethod, "]>");
						count++;
						buf.Append("\n");
					}
				}
				_tableImportApiUrlBuffer = buf.ToString();
				// attempts counts every row with at least two fields, including the header row.
				// count counts rows whose table was found.
				MessageBox.Show("Replaced " + count.ToString() + " of " + attempts.ToString() + " table API details\r\nIf you want to see want was replaced reopen this Window", "Import", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
			}
			catch (Exception E)
			{
				Cursor.Current = Cursors.Default;
				galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, E.Message);
			}
		}
		/// <summary>
		/// Ends one export line in the caller's builder. When hiddenAttr is set, a hidden column is
		/// added first: a non-empty suppress condition is written through QuoteProtect, otherwise a
		/// hidden folder gets `True` and a visible one gets empty backticks. The CRLF is always
		/// appended.
		/// </summary>
		public void TableFolderExportHiddenColAdd(bool hiddenAttr, galrarix.Schema.Folder.Item folder, ref System.Text.StringBuilder buf)
		{
			if (hiddenAttr)
			{
				if (String.IsNullOrEmpty(folder.suppressCondition))
				{
					if (folder.visible == false) buf.Append(" ,`True`"); else buf.Append(" ,``");
				}
				else
				{
					buf.Append(" ," + galrarix.Library.Data.QuoteProtect(folder.suppressCondition, "\""));
				}
			}
			buf.Append("\r\n");
		}
		/// <summary>
		/// Same rule as the folder overload, but the suppress condition comes from the table's
		/// behaviour and visibility from the table.
		/// </summary>
		public void TableFolderExportHiddenColAdd(bool hiddenAttr, galrarix.Schema.Table.Item ti, ref System.Text.StringBuilder buf)
		{
			if (hiddenAttr)
			{
				if (String.IsNullOrEmpty(ti.behaviour.suppressCondition))
				{
					if (ti.visible == false) buf.Append(" ,`True`"); else buf.Append(" ,``");
				}
				else
				{
					buf.Append(" ," + galrarix.Library.Data.QuoteProtect(ti.behaviour.suppressCondition, "\""));
				}
			}
			buf.Append("\r\n");
		}
		/// <summary>
		/// Lists every coded table's coded non-Join fields as table code, empty map code, field
		/// code, empty map-to and description, ready to be filled in for remapping. The list is put
		/// on the clipboard and shown in an editor.
		/// </summary>
		public void TableCodeMappingExport()
		{
			try
			{
				if (_productItem == null) return;
				if (System.Windows.Forms.MessageBox.Show("This will export the Table and Field codes ready for remapping and re-import.\r\nYou can then save the contents to a CSV file and edit in Excel or simply copy and paste the contents into Table Code Mapping Import to rebuild the Table Folder structure in the Datamodel.\r\nThis mapping of Table and Field codes is useful when you have existing reports and you have a new Datamodel that you want to make code paths compatible so the reports can be redirected and run without errors.", "Export Table Code Mapping", MessageBoxButtons.OKCancel, MessageBoxIcon.Question) == DialogResult.Cancel) return;
				StringBuilder buf = new StringBuilder(100000);
				// FindUnusedTables runs on the main window's product before the tables are walked.
				_mainWin._productItem.table.FindUnusedTables();
				buf.Append("\"Table Code\", \"Table Map Code\", \"Field Code\", \"Field Map To\", \"Field Description\"\r\n");
				foreach (Schema.Table.Item t in _productItem.table.items)
				{
					// Tables and fields without a code are left out, since they cannot be mapped.
					if (t.code.Length == 0) continue;

					string lineLeadCol = "\"" + t.code + "\", \"\", ";
					foreach (Schema.Field.Item c in t.field.items)
					{
						if (c.code.Length == 0) continue;
						if (c.category == galrarix.Schema.Field.Category.Join) continue;
						string code = c.code;
						// Quotes, tabs and line breaks are removed from the description so each
						// row stays on one line. Removing quotes also means the clipboard
						// conversion below only ever touches delimiters.
						string desc = c.description.getTextGroomed().Replace("\"", "").Replace("\t", " ").Replace("\n", " ").Replace("\r", " ").Trim().Replace("  ", " ");
						if (c.category == galrarix.Schema.Field.Category.Join)
						{
							code = "JOIN_" + code;
							galrarix.Schema.Table.Item ti;
							if (_mainWin._productItem.table.FindID(c.linkID, out ti) == true)
							{
								desc = "JOIN==>" + desc.Replace("{_Join.Table.Description}", ti.description.getTextGroomed().Replace("\"", "").Replace("\t", " ").Replace("\n", " ").Replace("\r", " ").Trim().Replace("  ", " "));
							}
						}
						buf.Append(lineLeadCol + "\"" + code + "\"" + ", \"" + "" + "\", \"" + desc + "\"\r\n");
					}
				}
				string bufferFinal = buf.ToString();
				// The clipboard copy turns each ", \"" into a tab and drops every quote. For
				// example, "account", "", "category", "", "Type" becomes
				// account<tab><tab>category<tab><tab>Type for pasting into Excel.
				galrarix.Library.Misc.ClipBoard(bufferFinal.Replace(", \"", "\t\"").Replace("\"", ""));
				// The editor shows the comma-separated, quoted form of the same text.
				galrarix.Windows.Misc.EditText editText = new galrarix.Windows.Misc.EditText("Export Table Code Mapping as CSV Format / (Data is on Clipboard ready to paste into Excel)", galrarix.Windows.Lookup.Reference.Category.None, bufferFinal);
				editText.ShowDialog();
				Cursor.Current = Cursors.Default;
			}
			catch (Exception E)
			{
				Cursor.Current = Cursors.Default;
				galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, E.Message);
			}
		}
	}
}
