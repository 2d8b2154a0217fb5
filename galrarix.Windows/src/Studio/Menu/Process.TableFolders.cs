/*
 * Offers three clipboard-based operations on the loaded data model's tables: renaming table and
 * field codes from a mapping, exporting the table folder hierarchy as CSV text, and rebuilding
 * that hierarchy from edited CSV text. Both imports use the same input path. They read clipboard
 * text, fall back to a header-only template, let the user edit it in an EditText dialog, normalize
 * line endings, turn quoted comma separators into tabs, and parse each row into a GeneralList item
 * whose code, other, other2, other3, other4, description and tag fields hold the columns. Each
 * operation does nothing unless _productItem is set. After an import changes the model, the main
 * tree is redrawn when it is showing tables. Any exception is reported through the debug log under
 * the class and method name.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using galrarix.Gateway;
using galrarix.Library;
using galrarix.Schema;
using galrarix.Windows.Misc;
using galrarix.Windows.Lookup;
using galrarix.Windows.Studio.MainTree;


namespace galrarix.Windows.Studio.Menu
{
    public partial class Process
    {
	/// <summary>
	/// Applies a five-column mapping: table code, new table code, field code, new field code,
	/// description. Rows that fail are marked in other4 with T (table not found), J (join field not
	/// found) or F (field not found) and counted in count3. Those rows are then listed in a second
	/// editor using the same CSV layout, so they can be fixed and pasted back into this import.
	/// </summary>
	public void TableCodeMappingImport()
	{
		try
		{
			if (_productItem == null)
				return;
			if (System.Windows.Forms.MessageBox.Show("Import the Table Code Mapping in the CSV format.\r\nUse Table Code Mapping Export to export the existing code paths, edit in Excel then load into the edit window.\r\nIf the CSV data is correct it will replace the existing Table and Fields codes when a mapping value exists.\r\nThis mapping of Table and Field codes is useful when you have existing reports and you have a new Datamodel that you want to make code paths compatible so the reports can be redirected and run without errors.", "Import Table Code Mapping", MessageBoxButtons.OKCancel, MessageBoxIcon.Asterisk) != DialogResult.OK)
				return;
			//
			string buffer;
			// Tries the default text read, then UnicodeText, then Text, and keeps the first result
			// that contains the "Table Code" header. If none has it, the editor is seeded with the
			// header row alone.
			buffer = Clipboard.GetText();
			if (!buffer.Contains("Table Code"))
				buffer = Clipboard.GetText(TextDataFormat.UnicodeText);
			if (!buffer.Contains("Table Code"))
				buffer = Clipboard.GetText(TextDataFormat.Text);
			if (!buffer.Contains("Table Code"))
			{
				buffer = "\"Table Code\", \"Table Map Code\", \"Field Code\", \"Field Map To\", \"Field Description\"\r\n";
			}
			//
			EditText form = new EditText("Import Table Code Mapping", Reference.Category.None, buffer);
			if (form.ShowDialog() != System.Windows.Forms.DialogResult.OK)
				return;
			//
			buffer = form.GetBuffer().Trim().Replace("\r\n", "\n").Replace("\r", "\n").Replace("\n\n", "\n");
			//
			string useBuffer = buffer;
			// The buffer now has only \n line endings. When it holds no tab anywhere, the four
			// spacing variants of a quoted comma separator become tabs, so text pasted from Excel
			// and text copied from the export split the same way. For example, "A", "B" becomes
			// "A"<tab>"B".
			if (!useBuffer.Contains("\t"))
				useBuffer = useBuffer.Replace("\",\"", "\"\t\"").Replace("\" , \"", "\"\t\"").Replace("\" ,\"", "\"\t\"").Replace("\", \"", "\"\t\"");
			string[] lines = useBuffer.Split('\n');
			//
			galrarix.Schema.GeneralList.List list = new galrarix.Schema.GeneralList.List();
			foreach (string line in lines)
			{
				if (line.Trim().Length == 0)
					continue;
				//
				string[] items = line.Split('\t');
				if (items.Length == 0)
					continue;
				//
				galrarix.Schema.GeneralList.Item i = new galrarix.Schema.GeneralList.Item();
				//
				string code = items[0].Replace("\"", "").Trim();
				// Header rows, in either the "Table Code" or the "TableCode" spelling, are
				// dropped, and so are rows with an empty first column. The three code columns are
				// passed through CodeGroomForInvalidChars, while the description is only unquoted
				// and trimmed.
				if (!code.Equals("Table Code", StringComparison.OrdinalIgnoreCase) && !code.Equals("TableCode", StringComparison.OrdinalIgnoreCase) && code.Length != 0)
				{
					i.code = code;
					if (items.Length >= 2)
						i.other = Strings.CodeGroomForInvalidChars(items[1].Replace("\"", "")).Trim();
					if (items.Length >= 3)
						i.other2 = Strings.CodeGroomForInvalidChars(items[2].Replace("\"", "")).Trim();
					if (items.Length >= 4)
						i.other3 = Strings.CodeGroomForInvalidChars(items[3].Replace("\"", "")).Trim();
					if (items.Length >= 5)
						i.description = items[4].Replace("\"", "").Trim();
					list.Add(i);
				}
			}
			//
			galrarix.Schema.Table.Item table;
			galrarix.Schema.Field.Item field;

			int count1 = 0;
			int count2 = 0;
			int count3 = 0;

			// bypass collects "[oldcode]" keys for tables already renamed, and renamedTables maps
			// the same key to that table. After a rename, the old code can no longer be found, so
			// later rows for the same old code must be redirected. Example: rows "CUST, CLIENT,
			// NAME, CLIENT_NAME" and "CUST, CLIENT, ADDR, CLIENT_ADDR". The first row renames CUST
			// to CLIENT and records [CUST]. The second row then looks up CLIENT instead of CUST.
			string bypass = "";
			Dictionary<string, galrarix.Schema.Table.Item> renamedTables = new Dictionary<string, galrarix.Schema.Table.Item>(StringComparer.Ordinal);
			foreach (galrarix.Schema.GeneralList.Item i in list.items)
			{
				// A row with neither a new table code nor a new field code has nothing to apply,
				// so it is skipped without counting as an error.
				if ((i.other.Length == 0) && (i.other3.Length == 0))
					continue;
				//
				string key = "[" + i.code + "]";
				//
				if (bypass.Contains(key))
				{
					// For a table already renamed, the lookup uses the row's new table code when
					// one is given. When that column is blank, it takes the table stored under the
					// old-code key.
					if (!(i.other.Length > 0 ? _productItem.table.FindCode(i.other, out table) : renamedTables.TryGetValue(key, out table)))
					{
						i.other4 = "T";
						count3++;
						continue;
					}
				}
				else
				{
					// On the first row for a table code, the table is looked up by its current
					// code.
					if (!_productItem.table.FindCode(i.code, out table))
					{
						i.other4 = "T";
						count3++;
						continue;
					}

					// Only rows with a new table code rename the table and register it in bypass.
					// A row that carries only a field mapping leaves the table code as it is, so
					// later rows still find that table by its original code.
					if (i.other.Length > 0)
					{
						table.code = i.other;
						key = "[" + i.code + "]";
						bypass += key;
						renamedTables[key] = table;
						count1++;
					}
				}

				// A field rename needs both the old and the new field code. If only one of them is
				// given, the row changes the table at most.
				if ((i.other2.Length > 0) && (i.other3.Length > 0))
				{
					field = null;
					// A JOIN_ prefix selects a field whose category is Join. The prefix is
					// stripped and the name is matched case-insensitively over the table's fields.
					// JOIN_ is also stripped from the new code, so "JOIN_ORDERS" to "JOIN_ORDERS2"
					// renames the join field ORDERS to ORDERS2.
					if (i.other2.StartsWith("JOIN_"))
					{
						string other2 = Strings.ReplaceFirst(i.other2, "JOIN_", "");
						bool found0 = false;
						foreach (galrarix.Schema.Field.Item f in table.field.items)
						{
							if ((f.category == galrarix.Schema.Field.Category.Join) && (f.code.Equals(other2, StringComparison.OrdinalIgnoreCase)))
							{
								found0 = true;
								//
								if (i.other3.StartsWith("JOIN_"))
									i.other3 = Strings.ReplaceFirst(i.other3, "JOIN_", "");
								//
								field = f;
								break;
							}
						}
						//
						if (found0 == false)
						{
							i.other4 = "J";
							count3++;
							continue;
						}
					}
					else if (!table.field.FindCode(i.other2, out field))
					{
						// A plain field code is looked up with FindCode on the table's field list.
						i.other4 = "F";
						count3++;
						continue;
					}

					// count2 counts each applied field rename, including several renames that land
					// on the same field.
					if (field != null)
					{
						field.code = i.other3;

						count2++;
					}
				}
			}
			//
			//
			if (_mainWin._studioMainTree._category == galrarix.Windows.Studio.MainTree.Category.Table)
			{
				// Closes the find bar and redraws the tree so the renamed codes are visible.
				_mainWin.tsFindClose_Click(null, null);
				_mainWin._studioMainTree.DisplayGeneric();
			}
			//
			MessageBox.Show("Updated the codes of " + count1.ToString() + " Tables and " + count2.ToString() + " Fields.\r\n\r\nThere were " + count3.ToString() + " errors detected in the code path mapping.\r\n", "Import Table Code Mapping", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);

			//
			//
			if (count3 <= 0)
				return;
			//
			//
			buffer = "\"Table Code\", \"Table Map Code\", \"Field Code\", \"Field Map To\", \"Field Description\"\r\n";
			// Only rows marked in other4 are written out, using the same quoted comma layout as
			// the header. The error letter itself is not included in the output.
			foreach (galrarix.Schema.GeneralList.Item i in list.items)
			{
				if (i.other4.Length == 0)
					continue;
				buffer += "\"" + i.code + "\", \"" + i.other + "\", \"" + i.other2 + "\", \"" + i.other3 + "\", \"" + i.description + "\"\n";
			}
			//
			form = new EditText("Import Table Code Mapping Errors", Reference.Category.None, buffer);
			form.ShowDialog();
		}

		catch (Exception ex)
		{
			// Restores the default cursor before the error is shown.
			Cursor.Current = Cursors.Default;
			galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
		}
	}
	/// <summary>
	/// Produces one row for each folder and each table. Four folder columns hold the full path,
	/// followed by the table code, the description and an optional Hidden column. A folder label is
	/// written as "code::description" when the folder has a code, and TableFolderImport splits it
	/// back at "::". Rows are built with backticks as quote marks, which are turned into double
	/// quotes at the end.
	/// </summary>
	public void TableFolderExport()
	{
		try
		{
			if (_productItem == null)
				return;
			//
			DialogResult choice = MessageBox.Show("This will export the Table Folder structure to CSV format.\r\nYou can then save the contents to a CSV file and edit in Excel or simply copy and paste the contents into Table Folders Import to rebuild the Table Folder structure in the Datamodel.\r\n\r\nDo you want to include Folder & Table Hidden Properties?",
					"Export Table Folders",
					MessageBoxButtons.YesNoCancel,
					MessageBoxIcon.Question);
			// Choosing No exports without the Hidden column, and choosing Yes adds it through
			// TableFolderExportHiddenColAdd.
			if (choice == DialogResult.Cancel)
				return;
			//
			bool getHidden = (choice == DialogResult.Yes);
			//
			//
			StringBuilder sb = new StringBuilder(100000);
			//
			_mainWin._productItem.table.FindUnusedTables();
			//
			sb.Append("`Folder 1` ,`Folder 2` ,`Folder 3` ,`Folder 4` ,`Table Code` ,`Description`");
			if (getHidden)
				sb.Append(" ,`Hidden`");
			sb.Append("\r\n");
			// f1 to f4 hold the labels of the current folder path. Starting a folder at one level
			// clears the deeper labels, so a table row carries only its own ancestors.
			string f1 = "";
			string f2 = "";
			string f3 = "";
			string f4 = "";
			//
			foreach (galrarix.Schema.Hierarchy.Node n1 in _productItem.table.hierarchy.nodes)
			{
				if ((n1.category == galrarix.Schema.Hierarchy.Category.Folder) && (n1.folder != null))
				{
					f1 = Strings.GroomWhiteSpace(n1.folder.description.getText(), true);
					if (n1.folder.code.Length > 0) f1 = n1.folder.code + "::" + f1;
					f2 = "";
					f3 = "";
					f4 = "";
					// A folder row leaves the table code and description empty. The import relies
					// on this, counting rows without a table code as folders.
					sb.Append(Data.QuoteProtect(f1, "\"") + " ,`` ,`` ,`` ,`` ,``");
					TableFolderExportHiddenColAdd(getHidden, n1.folder, ref sb);
					//
					foreach (galrarix.Schema.Hierarchy.Node n2 in n1.nodes)
					{
						if ((n2.category == galrarix.Schema.Hierarchy.Category.Folder) && (n2.folder != null))
						{
							f2 = Strings.GroomWhiteSpace(n2.folder.description.getText(), true);
							if (n2.folder.code.Length > 0) f2 = n2.folder.code + "::" + f2;
							f3 = "";
							f4 = "";
							sb.Append(Data.QuoteProtect(f1, "\"") + " ," + Data.QuoteProtect(f2, "\"") + " ,`` ,`` ,`` ,``");
							TableFolderExportHiddenColAdd(getHidden, n2.folder, ref sb);
							//
							foreach (galrarix.Schema.Hierarchy.Node n3 in n2.nodes)
							{
								if ((n3.category == galrarix.Schema.Hierarchy.Category.Folder) && (n3.folder != null))
								{
									f3 = Strings.GroomWhiteSpace(n3.folder.description.getText(), true);
									if (n3.folder.code.Length > 0) f3 = n3.folder.code + "::" + f3;
									f4 = "";
									sb.Append(Data.QuoteProtect(f1, "\"") + " ," + Data.QuoteProtect(f2, "\"") + " ," + Data.QuoteProtect(f3, "\"") + " ,`` ,`` ,``");
									TableFolderExportHiddenColAdd(getHidden, n3.folder, ref sb);
									//
									foreach (galrarix.Schema.Hierarchy.Node n4 in n3.nodes)
									{
										if ((n4.category == galrarix.Schema.Hierarchy.Category.Folder) && (n4.folder != null))
										{
											f4 = Strings.GroomWhiteSpace(n4.folder.description.getText(), true);
											if (n4.folder.code.Length > 0) f4 = n4.folder.code + "::" + f4;
											sb.Append(Data.QuoteProtect(f1, "\"") + " ," + Data.QuoteProtect(f2, "\"") + " ," + Data.QuoteProtect(f3, "\"") + " ," + Data.QuoteProtect(f4, "\"") + " ,`` ,``");
											TableFolderExportHiddenColAdd(getHidden, n4.folder, ref sb);
											//
											foreach (galrarix.Schema.Hierarchy.Node n5 in n4.nodes)
											{
												// Only tables are taken from the fifth level, under
												// a level-four folder.
												if ((n5.category == galrarix.Schema.Hierarchy.Category.Table) && (n5.table != null))
												{
													sb.Append(Data.QuoteProtect(f1, "\"") + " ," + Data.QuoteProtect(f2, "\"") + " ," + Data.QuoteProtect(f3, "\"") + " ," + Data.QuoteProtect(f4, "\"") + " ," + Data.QuoteProtect(n5.table.item.code, "\"") + " ," + Data.QuoteProtect(Strings.GroomWhiteSpace(n5.table.item.description.getText(), true), "\""));
													TableFolderExportHiddenColAdd(getHidden, n5.table.item, ref sb);
												}
											}
										}
										else if ((n4.category == galrarix.Schema.Hierarchy.Category.Table) && (n4.table != null))
										{
											sb.Append(Data.QuoteProtect(f1, "\"") + " ," + Data.QuoteProtect(f2, "\"") + " ," + Data.QuoteProtect(f3, "\"") + " ,`` ," + Data.QuoteProtect(n4.table.item.code, "\"") + " ," + Data.QuoteProtect(Strings.GroomWhiteSpace(n4.table.item.description.getText(), true), "\""));
											TableFolderExportHiddenColAdd(getHidden, n4.table.item, ref sb);
										}
									}
								}
								else if ((n3.category == galrarix.Schema.Hierarchy.Category.Table) && (n3.table != null))
								{
									sb.Append(Data.QuoteProtect(f1, "\"") + " ," + Data.QuoteProtect(f2, "\"") + " ,`` ,`` ," + Data.QuoteProtect(n3.table.item.code, "\"") + " ," + Data.QuoteProtect(Strings.GroomWhiteSpace(n3.table.item.description.getText(), true), "\""));
									TableFolderExportHiddenColAdd(getHidden, n3.table.item, ref sb);
								}
							}
						}
						else if ((n2.category == galrarix.Schema.Hierarchy.Category.Table) && (n2.table != null))
						{
							sb.Append(Data.QuoteProtect(f1, "\"") + " ,`` ,`` ,`` ," + Data.QuoteProtect(n2.table.item.code, "\"") + " ," + Data.QuoteProtect(Strings.GroomWhiteSpace(n2.table.item.description.getText(), true), "\""));
							TableFolderExportHiddenColAdd(getHidden, n2.table.item, ref sb);
						}
					}
				}
				else if ((n1.category == galrarix.Schema.Hierarchy.Category.Table) && (n1.table != null))
				{
					// A table at the root gets four empty folder columns, and the import puts such
					// rows back at the root.
					sb.Append("`` ,`` ,`` ,`` ," + Data.QuoteProtect(n1.table.item.code, "\"") + " ," + Data.QuoteProtect(Strings.GroomWhiteSpace(n1.table.item.description.getText(), true), "\""));
					TableFolderExportHiddenColAdd(getHidden, n1.table.item, ref sb);
				}
			}
			//
			//
			_mainWin._productItem.table.FindUnusedTables();
			//
			//Add Unused Table List then list
			//
			bool isUnusedHeaderProcessed = false;
			// Tables that FindUnusedTables marked Unused are appended under a "Tables-Unused"
			// pseudo-folder. Its row comes from a temporary hidden folder item and is written
			// once, only when at least one such table exists. The import skips every row whose
			// first column names this pseudo-folder or "Tables-NotDisplayed", so these tables drop
			// out of a rebuilt structure unless the user moves them into a real folder.
			foreach (galrarix.Schema.Table.Item dbfTableItem in _productItem.table.items)
			{
				if (dbfTableItem.processStatus == ProcessStatus.Unused)
				{
					if (!isUnusedHeaderProcessed)
					{
						galrarix.Schema.Folder.Item xfolder0 = new galrarix.Schema.Folder.Item(_productItem, "", "Tables-Unused");
						xfolder0.visible = false;
						sb.Append("`Tables-Unused` ,`` ,`` ,`` ,`` ,``");
						TableFolderExportHiddenColAdd(getHidden, xfolder0, ref sb);
						isUnusedHeaderProcessed = true;
					}
					sb.Append("`Tables-Unused` ,`` ,`` ,`` ," + Data.QuoteProtect(dbfTableItem.code, "\"") + " ," + Data.QuoteProtect(Strings.GroomWhiteSpace(dbfTableItem.description.getText(), true), "\""));
					TableFolderExportHiddenColAdd(getHidden, dbfTableItem, ref sb);
				}
			}
			//
			//
			//Add Not Displayed Table List then list
			//
			bool isNotDisplayedHeaderProcessed = false;
			// Same listing as above, for tables whose processStatus is NotDisplayed.
			foreach (galrarix.Schema.Table.Item dbfTableItem in _productItem.table.items)
			{
				if (dbfTableItem.processStatus == ProcessStatus.NotDisplayed)
				{
					if (!isNotDisplayedHeaderProcessed)
					{
						galrarix.Schema.Folder.Item xfolder0 = new galrarix.Schema.Folder.Item(_productItem, "", "Tables-NotDisplayed");
						xfolder0.visible = false;
						sb.Append("`Tables-NotDisplayed` ,`` ,`` ,`` ,`` ,``");
						TableFolderExportHiddenColAdd(getHidden, xfolder0, ref sb);
						isNotDisplayedHeaderProcessed = true;
					}
					sb.Append("`Tables-NotDisplayed` ,`` ,`` ,`` ," + Data.QuoteProtect(dbfTableItem.code, "\"") + " ," + Data.QuoteProtect(Strings.GroomWhiteSpace(dbfTableItem.description.getText(), true), "\""));
					TableFolderExportHiddenColAdd(getHidden, dbfTableItem, ref sb);
				}
			}
			//
			//
			string xbuffer = sb.ToString().Replace("`", "\"");
			//
			galrarix.Library.Misc.ClipBoard(xbuffer.Replace(" ,\"", "\t\""));
			EditText form = new EditText("Export Table Folders as CSV Format / (Data is on Clipboard ready to paste into Excel)", Reference.Category.None, xbuffer);
			form.ShowDialog();
			// Restores the default cursor after the editor closes.
			Cursor.Current = Cursors.Default;
		}

		catch (Exception ex)
		{
			Cursor.Current = Cursors.Default;
			galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
		}
	}
	/// <summary>
	/// Columns are Folder 1 to Folder 4, Table Code, Description and Hidden. Every table code is
	/// checked before anything changes, and the editor reopens with the user's last text until the
	/// input is valid and confirmed, or the user cancels. After confirmation, the root hierarchy is
	/// cleared and rebuilt row by row in list order.
	/// </summary>
	public void TableFolderImport()
	{
		try
		{
			if (_productItem == null)
				return;
			//
			if (System.Windows.Forms.MessageBox.Show("Import the Table Folder structure defined in the CSV format.\r\nUse Table Folder Export to export the existing structure, edit in Excel then load into the edit window.\r\nIf the CSV data is correct it will replace the existing Table Folder structure with the new one in the DataModel.", "Import Table Folders", MessageBoxButtons.OKCancel, MessageBoxIcon.Asterisk) != DialogResult.OK)
				return;
			//
			string buffer;
			// The clipboard text is accepted if it contains "Folder". Otherwise the editor is
			// seeded with the header template, with its backticks turned into double quotes.
			buffer = System.Windows.Forms.Clipboard.GetText();
			if (!buffer.Contains("Folder"))
				buffer = System.Windows.Forms.Clipboard.GetText(TextDataFormat.UnicodeText);
			if (!buffer.Contains("Folder"))
				buffer = System.Windows.Forms.Clipboard.GetText(TextDataFormat.Text);
			if (!buffer.Contains("Folder"))
			{
				buffer = "`Folder 1` ,`Folder 2` ,`Folder 3` ,`Folder 4` ,`Table Code` ,`Description`, `Hidden`\r\n";
				buffer = buffer.Replace("`", "\"");
			}
			EditText form;
			galrarix.Schema.Table.Item tableItem;
			galrarix.Schema.GeneralList.List list;
			//
			string badBuffer;
			int count1;
			int count2;
			int count3;
			int count4;
			//
			while (true)
			{
				// Each pass reopens the editor with the previously edited buffer so bad codes can
				// be fixed. Cancelling leaves the existing hierarchy untouched.
				form = new EditText("Import Table Folder Structure", Reference.Category.None, buffer);
				if (form.ShowDialog() != System.Windows.Forms.DialogResult.OK)
					return;
				//
				buffer = form.GetBuffer().Trim().Replace("\r\n", "\n").Replace("\r", "\n").Replace("\n\n", "\n");
				//
				string useBuffer = buffer;
				if (!useBuffer.Contains("\t"))
					useBuffer = useBuffer.Replace("\",\"", "\"\t\"").Replace("\" , \"", "\"\t\"").Replace("\" ,\"", "\"\t\"").Replace("\", \"", "\"\t\"");
				string[] lines = useBuffer.Split('\n');
				//
				list = new galrarix.Schema.GeneralList.List();
				// These are reset on every pass. count1 counts rows with a valid table code,
				// count2 counts folder rows, count4 counts rows whose description differs from the
				// table's groomed description, and count3 is used later for descriptions actually
				// written.
				badBuffer = "";
				count1 = 0;
				count2 = 0;
				count3 = 0;
				count4 = 0;
				foreach (string line in lines)
				{
					if (line.Trim().Length == 0)
						continue;
					//
					string[] items = line.Split('\t');
					if (items.Length == 0)
						continue;
					//
					galrarix.Schema.GeneralList.Item i = new galrarix.Schema.GeneralList.Item();
					//
					string code = "";
					string othercode = items[0].Replace("\"", "").Trim();
					// Drops the header row and every row under the export's two pseudo-folders,
					// including the tables listed there.
					if (!othercode.Equals("Folder 1", StringComparison.OrdinalIgnoreCase) && !othercode.Equals("Tables-Unused", StringComparison.OrdinalIgnoreCase) && (!othercode.Equals("Tables-NotDisplayed", StringComparison.OrdinalIgnoreCase)))
					{
						// Column 1 goes to other, 2 to other2, 3 to other3, 4 to other4, 6 to
						// description and 7 to tag. An empty first column leaves other unset,
						// which marks the row as a root-level table.
						if (othercode.Length >= 1)
							i.other = othercode;
						if (items.Length >= 2)
							i.other2 = items[1].Replace("\"", "").Trim();
						if (items.Length >= 3)
							i.other3 = items[2].Replace("\"", "").Trim();
						if (items.Length >= 4)
							i.other4 = items[3].Replace("\"", "").Trim();
						if (items.Length >= 6)
							i.description = items[5].Replace("\"", "").Trim();
						//
						if (items.Length >= 5)
						{
							code = items[4].Replace("\"", "").Trim();
							if (code.Length > 0)
							{
								// Catches a header row whose first column did not read "Folder 1".
								if ((code.Equals("Table Code", StringComparison.OrdinalIgnoreCase)) || (code.Equals("TableCode", StringComparison.OrdinalIgnoreCase)))
								{
									continue;
								}
								else if (!_productItem.table.FindCode(code, out tableItem))
								{
									// Unknown codes are gathered into a comma-separated list, and
									// their rows are left out of the list.
									if (badBuffer.Length > 0) badBuffer += ", ";
									badBuffer += code;
									continue;
								}
								else
								{
									count1++;
									i.code = code;
									// Only counts the difference here; the description itself is
									// changed during the rebuild.
									if ((i.description.Length > 0) && (!tableItem.description.getTextGroomed().Equals(i.description, StringComparison.OrdinalIgnoreCase)))
									{
										count4++;
									}
								}
							}
						}
						if (items.Length >= 7)
						{
							// Strips just one leading and one trailing quote, so quotes inside a
							// condition survive. For example, "Region = "North"" becomes Region =
							// "North".
							string hideCond = items[6].Trim();
							if (hideCond.StartsWith("\"") && hideCond.EndsWith("\""))
							{
								hideCond = Strings.ReplaceFirst(hideCond, "\"", "");
								hideCond = Strings.ReplaceLast(hideCond, "\"", "");
							}
							i.tag = hideCond;
						}
						//
						if (i.code.Length == 0)
							count2++;
						// Rows without a table code have already been counted in count2 as folder
						// rows.
						list.Add(i);
					}
				}
				// Any unknown code blocks the import. The list shown is cut to its first 1000
				// characters followed by "....".
				if (badBuffer.Length > 0)
				{
					if (badBuffer.Length > 1000)
						badBuffer = Strings.MidZ(badBuffer, 0, 1000) + "....";
					MessageBox.Show("There are invalid Table Codes in the CSV list.  These will need to be corrected before the import can proceed.\r\n\r\n" + badBuffer, "Import Table Folders", MessageBoxButtons.OK, MessageBoxIcon.Error);
				}
				else if ((count2 == 0) && (count1 == 0))
				{
					// badBuffer is empty in this branch, so only the message text is shown.
					MessageBox.Show("There are no rows to define any Folders or Tables!" + badBuffer, "Import Table Folders", MessageBoxButtons.OK, MessageBoxIcon.Error);
				}
				else if (MessageBox.Show("Found " + count2.ToString() + " Folders and " + count1.ToString() + " Tables and " + count4.ToString() + " Table description changes detected.\r\n\r\nDo you want to continue and replace the current Table Folder Datamodel structure?", "Import Table Folders", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
				{
					// Only Yes leaves the loop; No reopens the editor.
					break;
				}
			}

			//
			// Regenerate the Table Folder Datamodel Structure from the CSV import
			_productItem.table.hierarchy.nodes.Clear();

			// code1 to code4 remember the label of the current folder at each level. A new folder
			// node is made only when a row's label differs, case-insensitively, from the previous
			// row's label at that level. Rows must therefore be grouped: Sales/Orders,
			// Stock/Items, Sales/Returns produces two sibling "Sales" folders.
			string code1 = "";
			string code2 = "";
			string code3 = "";
			string code4 = "";
			galrarix.Schema.Hierarchy.Node node = null;
			galrarix.Schema.Hierarchy.Node node2 = null;
			galrarix.Schema.Hierarchy.Node node3 = null;
			galrarix.Schema.Hierarchy.Node node4 = null;
			foreach (galrarix.Schema.GeneralList.Item i in list.items)
			{
				//
				// Single Table
				if ((i.other.Length == 0) && (i.code.Length > 0))
				{
					// A row with an empty first folder column and a table code goes straight to
					// the root, whatever its other folder columns hold.
					if (_productItem.table.FindCode(i.code, out tableItem))
						_productItem.table.hierarchy.nodes.Add(new galrarix.Schema.Hierarchy.Node(tableItem));
					continue;
				}
				//
				if ((i.other.Length > 0) && (!code1.Equals(i.other, StringComparison.OrdinalIgnoreCase)))
				{
					code1 = i.other;
					code2 = "";
					code3 = "";
					code4 = "";
					// A "code::description" label is split at the first "::". The code is the part
					// before it, and up to 1000 characters after it become the description text.
					node = new galrarix.Schema.Hierarchy.Node(new galrarix.Schema.Folder.Item(_productItem, "", i.other));
					if (i.other.Contains("::"))
					{
						node.folder.code = Strings.MidZ(i.other, 0, i.other.IndexOf("::"));
						node.folder.description.xntext = Strings.MidZ(i.other, i.other.IndexOf("::") + 2, 1000);
					}
					//
					if ((i.tag != null) && (i.code.Length == 0))
					{
						// The Hidden value is applied to a folder only when the creating row has
						// no table code. TRUE, YES or Y hides the folder, FALSE, NO or N shows it,
						// and any other text is stored as its suppress condition.
						string tag = i.tag.ToString();
						if (tag.Length > 0)
						{
							if ((tag.Equals("TRUE", StringComparison.OrdinalIgnoreCase)) || (tag.Equals("YES", StringComparison.OrdinalIgnoreCase)) || (tag.Equals("Y", StringComparison.OrdinalIgnoreCase)))
							{
								node.folder.visible = false;
							}
							else if ((tag.Equals("FALSE", StringComparison.OrdinalIgnoreCase)) || (tag.Equals("NO", StringComparison.OrdinalIgnoreCase)) || (tag.Equals("N", StringComparison.OrdinalIgnoreCase)))
							{
								node.folder.visible = true;
							}
							else
							{
								node.folder.suppressCondition = tag;
							}
						}
					}
					// Reset the other folder sources
					node2 = null;
					// Clearing the deeper nodes stops rows for the new top-level folder from
					// landing in subfolders of the previous one.
					node3 = null;
					node4 = null;


					_productItem.table.hierarchy.nodes.Add(node);
				}
				// Requires a level-1 folder. Because code2 was cleared when the level-1 folder
				// changed, the same level-2 name under a new parent still creates a new node.
				if ((node != null) && (i.other2.Length > 0) && (!code2.Equals(i.other2, StringComparison.OrdinalIgnoreCase)))
				{
					code2 = i.other2;
					code3 = "";
					code4 = "";
					node2 = new galrarix.Schema.Hierarchy.Node(new galrarix.Schema.Folder.Item(_productItem, "", i.other2));
					if (i.other2.Contains("::"))
					{
						node2.folder.code = Strings.MidZ(i.other2, 0, i.other2.IndexOf("::"));
						node2.folder.description.xntext = Strings.MidZ(i.other2, i.other2.IndexOf("::") + 2, 1000);
					}
					if ((i.tag != null) && (i.code.Length == 0))
					{
						string tag = i.tag.ToString();
						if (tag.Length > 0)
						{
							if ((tag.Equals("TRUE", StringComparison.OrdinalIgnoreCase)) || (tag.Equals("YES", StringComparison.OrdinalIgnoreCase)) || (tag.Equals("Y", StringComparison.OrdinalIgnoreCase)))
							{
								node2.folder.visible = false;
							}
							else if ((tag.Equals("FALSE", StringComparison.OrdinalIgnoreCase)) || (tag.Equals("NO", StringComparison.OrdinalIgnoreCase)) || (tag.Equals("N", StringComparison.OrdinalIgnoreCase)))
							{
								node2.folder.visible = true;
							}
							else
							{
								node2.folder.suppressCondition = tag;
							}
						}
					}
					// Reset the other folder sources
					node3 = null;
					node4 = null;
					node.nodes.Add(node2);
				}
				// Same rule as the level above, one level deeper, and it requires node2.
				if ((node2 != null) && (i.other3.Length > 0) && (!code3.Equals(i.other3, StringComparison.OrdinalIgnoreCase)))
				{
					code3 = i.other3;
					code4 = "";
					node3 = new galrarix.Schema.Hierarchy.Node(new galrarix.Schema.Folder.Item(_productItem, "", i.other3));
					if (i.other3.Contains("::"))
					{
						node3.folder.code = Strings.MidZ(i.other3, 0, i.other3.IndexOf("::"));
						node3.folder.description.xntext = Strings.MidZ(i.other3, i.other3.IndexOf("::") + 2, 1000);
					}
					if ((i.tag != null) && (i.code.Length == 0))
					{
						string tag = i.tag.ToString();
						if (tag.Length > 0)
						{
							if ((tag.Equals("TRUE", StringComparison.OrdinalIgnoreCase)) || (tag.Equals("YES", StringComparison.OrdinalIgnoreCase)) || (tag.Equals("Y", StringComparison.OrdinalIgnoreCase)))
							{
								node3.folder.visible = false;
							}
							else if ((tag.Equals("FALSE", StringComparison.OrdinalIgnoreCase)) || (tag.Equals("NO", StringComparison.OrdinalIgnoreCase)) || (tag.Equals("N", StringComparison.OrdinalIgnoreCase)))
							{
								node3.folder.visible = true;
							}
							else
							{
								node3.folder.suppressCondition = tag;
							}
						}
					}
					node4 = null;// Reset the other folder sources
					node2.nodes.Add(node3);
				}
				// Same rule for level four, which requires node3.
				if ((node3 != null) && (i.other4.Length > 0) && (!code4.Equals(i.other4, StringComparison.OrdinalIgnoreCase)))
				{
					code4 = i.other4;
					node4 = new galrarix.Schema.Hierarchy.Node(new galrarix.Schema.Folder.Item(_productItem, "", i.other4));
					if (i.other4.Contains("::"))
					{
						node4.folder.code = Strings.MidZ(i.other4, 0, i.other4.IndexOf("::"));
						node4.folder.description.xntext = Strings.MidZ(i.other4, i.other4.IndexOf("::") + 2, 1000);
					}
					if ((i.tag != null) && (i.code.Length == 0))
					{
						string tag = i.tag.ToString();
						if (tag.Length > 0)
						{
							if ((tag.Equals("TRUE", StringComparison.OrdinalIgnoreCase)) || (tag.Equals("YES", StringComparison.OrdinalIgnoreCase)) || (tag.Equals("Y", StringComparison.OrdinalIgnoreCase)))
							{
								node4.folder.visible = false;
							}
							else if ((tag.Equals("FALSE", StringComparison.OrdinalIgnoreCase)) || (tag.Equals("NO", StringComparison.OrdinalIgnoreCase)) || (tag.Equals("N", StringComparison.OrdinalIgnoreCase)))
							{
								node4.folder.visible = true;
							}
							else
							{
								node4.folder.suppressCondition = tag;
							}
						}
					}
					node3.nodes.Add(node4);
				}
				//
				// Single Table
				galrarix.Schema.Hierarchy.Node tableNode = null;
				// A table goes under the deepest folder named by the current row's folder columns.
				if (i.code.Length > 0)
				{
					// Picks the deepest folder whose column is filled on this row and whose node
					// exists. For example, the row "Sales, Orders, , , ORD" places ORD under
					// node2.
					if ((i.other4.Length > 0) && (node4 != null))
						tableNode = node4;
					else if ((i.other3.Length > 0) && (node3 != null))
						tableNode = node3;
					else if ((i.other2.Length > 0) && (node2 != null))
						tableNode = node2;
					else if (node != null)
						tableNode = node;

					if (tableNode != null)
					{
						if (_productItem.table.FindCode(i.code, out tableItem))
							tableNode.nodes.Add(new galrarix.Schema.Hierarchy.Node(tableItem));

						// For a table row, the Hidden value sets the table's visible flag in the
						// same way, and any other text goes to behaviour.suppressCondition.
						if (i.tag != null)
						{
							string tag = i.tag.ToString();
							if (tag.Length > 0)
							{
								if ((tag.Equals("TRUE", StringComparison.OrdinalIgnoreCase)) || (tag.Equals("YES", StringComparison.OrdinalIgnoreCase)) || (tag.Equals("Y", StringComparison.OrdinalIgnoreCase)))
								{
									tableItem.visible = false;
								}
								else if ((tag.Equals("FALSE", StringComparison.OrdinalIgnoreCase)) || (tag.Equals("NO", StringComparison.OrdinalIgnoreCase)) || (tag.Equals("N", StringComparison.OrdinalIgnoreCase)))
								{
									tableItem.visible = true;
								}
								else
								{
									tableItem.behaviour.suppressCondition = tag;
								}
							}
						}

						// The description is written only when it is non-empty, does not start
						// with ">>", the table's description has an empty dictionaryID, and the
						// text differs case-sensitively. count4 used a case-insensitive comparison
						// against groomed text, so the two counts can differ.
						if ((i.description.Length > 0) && (!i.description.StartsWith(">>")) && (tableItem.description.dictionaryID.Equals(System.Guid.Empty)) && (!tableItem.description.xntext.Equals(i.description)))
						{
							tableItem.description.xntext = i.description;
							count3++;
						}
					}
				}
			}
			//
			//
			if (_mainWin._studioMainTree._category == galrarix.Windows.Studio.MainTree.Category.Table)
			{
				// Closes the find bar and redraws the tree so the rebuilt folders appear.
				_mainWin.tsFindClose_Click(null, null);
				_mainWin._studioMainTree.DisplayGeneric();
			}
			//
			MessageBox.Show("Updated the Table Folders structure.\r\n\r\nThere were " + count3.ToString() + " Table descriptions changed.\r\n", "Import Table Folders", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
		}

		catch (Exception ex)
		{
			// Restores the default cursor before the error is shown.
			Cursor.Current = Cursors.Default;
			galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
		}
	}

    }
}
