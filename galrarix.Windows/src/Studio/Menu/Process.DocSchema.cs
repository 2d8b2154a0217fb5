/*
 * Builds a folder of HTML documentation for a SQL Server database's tables and views, optionally
 * enriched with the loaded data model, and also offers menu actions to choose a connection and
 * open a search window. DocSchemaDatabaseSchema asks for an output folder, opens one SqlConnection
 * and builds index.html in a StringBuilder. It then calls DocSchemaTablesAndViews once for user
 * tables ("U") and once for views ("V"); each call queries sys.objects through
 * DocSchemaSchemaQueryGet, appends list entries, records every object in a shared list and passes
 * it on to DocSchemaColumns. The shared fields _productItem and _connDetails decide what runs:
 * without a connection nothing is produced, and without a data model the model steps are skipped.
 * The diagram page is written last, from a template filled with the serialized dbJson object that
 * both passes received.
 */
using galrarix.Connection;
using galrarix.Debug;
using galrarix.Library;
using galrarix.Schema;
using galrarix.Schema.DatabaseSql;
using galrarix.Schema.Field;
using galrarix.Schema.GeneralList;
using galrarix.Schema.Product;
using galrarix.Schema.Table;
using System.Data.SqlClient;
using System;
using System.IO;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using System.Xml.Serialization;

namespace galrarix.Windows.Studio.Menu
{
	using DatabaseSql = galrarix.Schema.DatabaseSql;
	using GeneralList = galrarix.Schema.GeneralList;
	using Field = galrarix.Schema.Field;
	using Table = galrarix.Schema.Table;
	public partial class Process
	{
		/// <summary>
		/// Returns false only when no data model is loaded or an exception is logged; a cancelled
		/// dialog still returns true and leaves _connDetails unchanged.
		/// </summary>
		public bool ProductConnection()
		{
			try
			{
				if (_productItem == null)
				{
					return false;
				}
				ClientSetup dlgConnect = new ClientSetup(_core, true);
				if (dlgConnect.ShowDialog() == DialogResult.OK)
				{
					// Every template item's connectionString is blanked before
					// GetPrimaryConnection runs, so the call receives the template with no stored
					// strings.
					foreach (Connection.Template.Item item in _productItem.connectionTemplate.items)
					{
						item.connectionString = "";
					}
					_connDetails = _productItem.connection.GetPrimaryConnection(_productItem.connectionTemplate);
				}
				return true;
			}
			catch (Exception ex)
			{
				Log.ShowError(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
				return false;
			}
			finally
			{
				// Runs on every exit path, including the early return false, so dependent UI state
				// is refreshed even when nothing changed.
				SyncObjects();
			}
		}
		/// <summary>
		/// Opens the search window modelessly with Show, so this returns true as soon as the window
		/// appears, not when it closes.
		/// </summary>
		public bool ProductSearch()
		{
			try
			{
				if (_productItem == null)
				{
					return false;
				}
				StudioSearch studioLog = new StudioSearch(_productItem, _mainWin);
				studioLog.Show();
				return true;
			}
			catch (Exception ex)
			{
				Log.ShowError(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
				return false;
			}
			finally
			{
				SyncObjects();
			}
		}
		public void DocSchemaDatabaseSchema()
		{
			try
			{
				// Without a connection the method returns silently, with no message and no files
				// written.
				if (_connDetails == null)
				{
					return;
				}
				string connectionString = _connDetails.connectionString;
				DatabaseSql.Db dbJson = new DatabaseSql.Db();

				string outputDirectory = "";
				// Only a starting value; when a model is loaded, the Yes/No/Cancel answer below
				// overwrites it before any use.
				bool compareToDatamodel = _productItem != null;
				_mainWin.folderBrowserDialog.Description = "Select the Folder to save the Database documentation to";
				_mainWin.folderBrowserDialog.RootFolder = Environment.SpecialFolder.MyComputer;
				_mainWin.folderBrowserDialog.ShowNewFolderButton = true;

				if (_mainWin.folderBrowserDialog.ShowDialog() != DialogResult.OK)
				{
					return;
				}
				outputDirectory = _mainWin.folderBrowserDialog.SelectedPath;

				GeneralList.List listTablesAndViews = new GeneralList.List();

				using (SqlConnection connection = new SqlConnection(connectionString))
				{
					connection.Open();
					// When no data model is loaded, no prompt is shown, compareToDatamodel stays
					// false and the title stays empty. The model-dependent steps further down are
					// then skipped.
					string dbDescription = "";
					if (_productItem != null)
					{
						dbDescription = _productItem.code + " - " + _productItem.description.xntext;
						// Yes keeps the model title and model attributes; No switches the title to
						// the database name and drops the model steps; Cancel closes the
						// connection and leaves before any folder or file is created.
						var dlgYN = MessageBox.Show("Add the Datamodel attributes to the Database " + connection.Database + " where found?\r\n",
							 "Document Schema", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Asterisk);

						if (dlgYN == DialogResult.Cancel)
						{
							connection.Close();
							return;
						}
						compareToDatamodel = (dlgYN == DialogResult.Yes);
						if (!compareToDatamodel)
						{
							dbDescription = connection.Database;
						}
					}
					Cursor.Current = Cursors.WaitCursor;

					// Both subfolders are created up front because the link targets written later
					// point into Tables\ and Views\.
					global::galrarix.Library.Files.FolderEnsureExists(outputDirectory + "\\Tables");
					global::galrarix.Library.Files.FolderEnsureExists(outputDirectory + "\\Views");

					StringBuilder html = new StringBuilder();

					html.AppendLine($"<!DOCTYPE html>\n<html>\n<head>\n<title>Jalranex - {Strings.HtmlEncode(connection.Database, false)}</title>\n<meta name=\"author\" content=\"Sharperight\">\n</head>\n");
					// The style block sits between head and body, and its sl-attr1 class styles
					// every badge span appended below.
					html.AppendLine(DocSchemaCssDefault());
					html.AppendLine("<body>");
					html.AppendLine($"<h1>Jalranex {Strings.HtmlEncode(dbDescription, false)}</h1>");
					html.AppendLine("<a class='sl-attr1' style='background-color:#c8eded;font-weight:bold;font-size:14px;' href='diagram.html' target='_blank'>Show Diagram</a>");
					// Each badge below carries its details in the title attribute, so the text
					// appears as a hover tooltip; each text is HTML-encoded so quotes and angle
					// brackets cannot break the attribute.
					if (compareToDatamodel)
					{
						html.AppendLine(string.Format($"<h4>{"Version: " + _productItem.version.ToString(true)}</h4>"));
						string strMetaData = "" +
									"Code: " + _productItem.code + "\r\n" +
									"Description: " + _productItem.description.getTextGroomed() + "\r\n" +
									"ID: " + _productItem.ID.ToString() + "\r\n" +
									"Author: " + _productItem.details.author + "\r\n" +
									"Company: " + _productItem.details.company + "\r\n" +
									"Copyright: " + _productItem.details.copyright + "\r\n" +
									"Version: " + _productItem.version.ToString(true) + "\r\n" +
									"Version-Min-App: " + _productItem.versionMimiumApp.ToString() + "\r\n";


						html.AppendLine(" <span title='" + Strings.HtmlEncode(strMetaData, false) + @"' class='sl-attr1'>Datamodel</span>");
						if (_productItem.history.Length > 0)
						{
							html.AppendLine(" <span title='" + Strings.HtmlEncode(_productItem.history, false) + @"' class='sl-attr1'>History</span>");
						}
						// Every item whose category is not View counts as a table; joins are
						// fields with category Join across all items, views included. For example,
						// two tables with 3 and 4 fields plus one view with 2 fields give Tables
						// 2, Views 1, Columns 9.
						int tableCount = 0;
						int columnCount = 0;
						int viewCount = 0;
						int joinCount = 0;
						foreach (Schema.Table.Item item in _productItem.table.items)
						{
							// Count the tables or Views
							if (item.category == Table.Category.View)
							{
								viewCount++;
							}
							else
							{
								tableCount++;
							}

							// Count the table columns
							columnCount += item.field.items.Count;
							foreach (Field.Item subItem in item.field.items)
							{
								// Count the tables joins
								if (subItem.category == Field.Category.Join)
								{
									joinCount++;
								}
							}
						}
						string nameVals = "Datamodel\r\n" +
									"Tables: " + tableCount.ToString() + "\r\n" +
									"Views: " + viewCount.ToString() + "\r\n" +
									"Columns: " + columnCount.ToString() + "\r\n" +
									"Joins: " + joinCount.ToString() + "\r\n";

						html.AppendLine(" <span title='" + Strings.HtmlEncode(nameVals, false) + @"' class='sl-attr1'>Stats</span>");
						// Builds one line per property as "code(dataType) - description"; the
						// badge is added only when at least one property exists, and the same
						// variable is then reused for user properties and the license.
						string tips = "";
						foreach (galrarix.Schema.Property.Item p in _productItem.properties.global.items)
						{
							tips += p.code + "(" + p.dataType.ToString() + ") - " + p.description.getTextGroomed() + "\r\n";
						}
						if (tips.Length > 0)
						{
							html.AppendLine(" <span title='" + Strings.HtmlEncode(tips, false) + @"' class='sl-attr1'>Global-Properties</span>");
						}

						tips = "";
						foreach (galrarix.Schema.Property.Item p in _productItem.properties.user.items)
						{
							tips += p.code + "(" + p.dataType.ToString() + ") - " + p.description.getTextGroomed() + "\r\n";
						}
						if (tips.Length > 0)
						{
							html.AppendLine(" <span title='" + Strings.HtmlEncode(tips, false) + @"' class='sl-attr1'>User-Properties</span>");
						}

						tips = "License Type: " + _productItem.licenceType.ToString() + "\r\n";
						html.AppendLine(" <span title='" + Strings.HtmlEncode(tips, false) + @"' class='sl-attr1'>License</span>");
					}
					// Tables are processed before views, so the index lists them in that order,
					// and both passes add to the same list and the same dbJson object.
					DocSchemaTablesAndViews(connection, html, "U", outputDirectory, compareToDatamodel, listTablesAndViews, dbJson);
					DocSchemaTablesAndViews(connection, html, "V", outputDirectory, compareToDatamodel, listTablesAndViews, dbJson);

					html.AppendLine("</body></html>");
					// index.html is written before the diagram step, so it stays on disk even if
					// the diagram step fails.
					File.WriteAllText(Path.Combine(outputDirectory, "index.html"), html.ToString());
					// Called after both passes and before serialization, so the diagram receives
					// the object as it stands after CleanUp.
					dbJson.CleanUp();
					// Any exception while reading the templates or writing the diagram files is
					// discarded, so the completion prompt still appears.
					try
					{
						string html1 = File.ReadAllText(Core.environment.directory.resources + @"\templates\studio\document\schema_diagram.html");
						string htmlVisJS = File.ReadAllText(Core.environment.directory.resources + @"\templates\studio\document\library\vis-network.min.js");
						// ReplaceFirst swaps only the first occurrence of each placeholder comment
						// in the template.
						html1 = Strings.ReplaceFirst(html1, @"/*_jsonData*/", dbJson.SerializeStringWriteJson(false));
						html1 = Strings.ReplaceFirst(html1, @"/*_DatabaseTitle*/", dbDescription);

						global::galrarix.Library.Files.FolderEnsureExists(outputDirectory + @"\Library");
						// The script is copied into Library so the diagram page finds it relative
						// to the output folder.
						File.WriteAllText(outputDirectory + @"\Library\vis-network.min.js", htmlVisJS);
						File.WriteAllText(outputDirectory + @"\diagram.html", html1);
					}
					catch { }
				}
				Cursor.Current = Cursors.Default;
				if (MessageBox.Show("Documentation completed.\r\nDo you want to open it?", "Complete",
									MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
				{
					global::galrarix.Library.Misc.Shell("explorer.exe", "", outputDirectory + @"\index.html", false, 0);
				}
			}
			catch (Exception ex)
			{
				Cursor.Current = Cursors.Default;
				// Any exception in this method, including a failed Open, ends up here, so the
				// message adds a hint about checking the connection settings.
				Log.ShowError(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message + "\r\nNOTE: Check the Tools / Studio Connection menu to see if the connection details are correct.");
			}
		}

		/// <summary>
		/// Returns a fixed style block; the text does not depend on the database or the model.
		/// </summary>
		private string DocSchemaCssDefault()
		{
			string css =
			"<style>\r\n" +
			"        /* Reset & General Styles */\r\n" +
			"        * {\r\n" +
			"            margin: 0;\r\n" +
			"            padding: 0;\r\n" +
			"            box-sizing: border-box;\r\n" +
			"            font-family: 'Segoe UI', sans-serif;\r\n" +
			"        }\r\n" +
			"        body {\r\n" +
			"            background: #f5f6fa;\r\n" +
			"            color: #34495e;\r\n" +
			"            line-height: 1.6;\r\n" +
			"            padding: 2rem;\r\n" +
			"        }\r\n" +
			"        a {\r\n" +
			"            text-decoration: none;\r\n" +
			"            color: #2980b9;\r\n" +
			"        }\r\n" +
			"        a:hover {\r\n" +
			"            color: #3498db;\r\n" +
			"        }\r\n" +
			"\r\n" +
			"        /* Layout */\r\n" +
			"        .container {\r\n" +
			"            max-width: 1200px;\r\n" +
			"            margin: 0 auto;\r\n" +
			"            padding: 0 1rem;\r\n" +
			"        }\r\n" +
			"        header, main, footer {\r\n" +
			"            background: white;\r\n" +
			"            border-radius: 1rem;\r\n" +
			"            padding: 2rem;\r\n" +
			"            box-shadow: 0 6px 20px rgba(0,0,0,0.07);\r\n" +
			"            margin: 1.5rem 0;\r\n" +
			"        }\r\n" +
			"\r\n" +
			"        /* Headers */\r\n" +
			"        h2 {\r\n" +
			"            color: #2c3e50;\r\n" +
			"            font-size: 1.5rem;\r\n" +
			"            margin-bottom: 2rem;\r\n" +
			"            border-bottom: 3px solid #3498db;\r\n" +
			"            padding-bottom: 0.5rem;\r\n" +
			"        }\r\n" +
			"        h4 {\r\n" +
			"            color: #808080;\r\n" +
			"        }\r\n" +
			"        /* Lists */\r\n" +
			"        ul {\r\n" +
			"            list-style: none;\r\n" +
			"            padding-left: 1.5rem;\r\n" +
			"        }\r\n" +
			"        li {\r\n" +
			"            position: relative;\r\n" +
			"            padding-left: 1.0rem;\r\n" +
			"            margin: 0;\r\n" +
			"            cursor: pointer;\r\n" +
			"            transition: all 0.3s ease;\r\n" +
			"        }\r\n" +
			"        li::before {\r\n" +
			"            content: '';\r\n" +
			"            position: absolute;\r\n" +
			"            left: 0;\r\n" +
			"            top: 0.15rem;\r\n" +
			"            width: 0.3rem;\r\n" +
			"            height: 0.3rem;\r\n" +
			"            background: #2980b9;\r\n" +
			"            border-radius: 50%;\r\n" +
			"            transition: all 0.3s ease;\r\n" +
			"        }\r\n" +
			"        li:hover {\r\n" +
			"            color: #3498db;\r\n" +
			"            transform: translateX(0.3rem);\r\n" +
			"        }\r\n" +
			"        li:hover::before {\r\n" +
			"            width: 0.4rem;\r\n" +
			"            height: 0.4rem;\r\n" +
			"            background: #3498db;\r\n" +
			"            box-shadow: 0 0 10px rgba(0,0,0,0.1);\r\n" +
			"        }\r\n" +
			".sl-attr1 {\r\n" +
			"    background-color: #e0e0e0;\r\n" +
			"    border-style: solid;\r\n" +
			"    border-width: 1px;\r\n" +
			"    border-radius: 3px;\r\n" +
			"    padding: 1px;\r\n" +
			"    padding-right: 3px;\r\n" +
			"    padding-left: 3px;\r\n" +
			"    border-color: #c0c0c0;\r\n" +
			"    font-size: 0.75em;\r\n" +
			"    color:#404040;\r\n" +
			"    cursor:pointer;\r\n" +
			"}\r\n" +
			"        /* Media Queries */\r\n" +
			"        @media (max-width: 768px) {\r\n" +
			"            .container {\r\n" +
			"                padding: 0 0.5rem;\r\n" +
			"            }\r\n" +
			"            h2 {\r\n" +
			"                font-size: 1.5rem;\r\n" +
			"            }\r\n" +
			"        }\r\n" +
			"    </style>";
			return css;
		}

		/// <summary>
		/// Creates the html for the Tables and Views in a SQL Database.
		/// </summary>
		private void DocSchemaTablesAndViews(SqlConnection connection, StringBuilder html, string objectType,
										string outputDirectory, bool compareToDatamodel, GeneralList.List listTables,
										DatabaseSql.Db dbJson)
		{
			try
			{
				string folder = "";
				// Any objectType other than "V" is treated as a table and goes to the Tables
				// folder.
				if (objectType.Equals("V"))
				{
					folder = "Views\\";
				}
				else
				{
					folder = "Tables\\";
				}
				// The type filter reaches the query only through the @ObjectType parameter bound
				// on the next statement.
				using (var command = new SqlCommand(DocSchemaSchemaQueryGet(objectType), connection))
				{
					command.Parameters.AddWithValue("@ObjectType", objectType);
					// The heading is the folder name with its trailing backslash removed, giving
					// "Tables" or "Views".
					html.AppendLine(string.Format($"<h2>" + folder.Replace(@"\", "") + "</h2>"));
					html.AppendLine("<ul>");
					using (var reader = command.ExecuteReader())
					{
						string objectSchema = "";
						string objectName = "";
						string objectDescription = "";

						while (reader.Read())
						{
							// Schema and name are reset on every row, so a failed read leaves them
							// empty instead of holding the previous row's values.
							objectSchema = "";
							objectName = "";
							try
							{
								objectSchema = reader["ObjectSchema"].ToString();
							}
							catch { }
							try
							{
								objectName = reader["ObjectName"].ToString();
							}
							catch { }
							// Rows with an empty name are skipped, and so is sysdiagrams in any
							// letter case.
							if (!String.IsNullOrEmpty(objectName))
							{
								string schemaObjectName = objectName;
								if (!objectName.Equals("sysdiagrams", StringComparison.OrdinalIgnoreCase))
								{
									// Only schemas other than dbo are prefixed; for example,
									// schema "sales" with name "Orders" gives "sales.Orders",
									// while dbo with "Orders" stays "Orders".
									if (objectSchema.Length > 0 && !objectSchema.Equals("dbo", StringComparison.OrdinalIgnoreCase))
									{
										schemaObjectName = objectSchema + "." + objectName;
									}
									// The LEFT JOIN gives NULL when no description property
									// exists, and ToString on DBNull yields an empty string.
									objectDescription = reader["ObjectDescription"].ToString();
									bool hidden = false;
									galrarix.Schema.Table.Item table = null;
									if (compareToDatamodel && _productItem != null && _productItem.table != null)
									{
										string objName1 = Strings.CodeGroomForInvalidChars(objectName);
										string objNameSchema = Strings.CodeGroomForInvalidChars(schemaObjectName);
										// The first model table matches if its SQL name, without a
										// "[dbo]." prefix, equals the bare object name, or if its
										// original name equals either the bare or the
										// schema-qualified name, compared after
										// CodeGroomForInvalidChars and ignoring case. The loop
										// stops at the first match.
										foreach (galrarix.Schema.Table.Item tableItem in _productItem.table.items)
										{
											if (Strings.CodeGroomForInvalidChars(tableItem.sql.name.Replace("[dbo].", "")).Equals(objName1, StringComparison.OrdinalIgnoreCase))
											{
												table = tableItem;
												break;
											}
											else if (Strings.CodeGroomForInvalidChars(tableItem.sql.orginal.name).Equals(objName1, StringComparison.OrdinalIgnoreCase) ||
												Strings.CodeGroomForInvalidChars(tableItem.sql.orginal.name).Equals(objNameSchema, StringComparison.OrdinalIgnoreCase))
											{
												table = tableItem;
												break;
											}
										}
										if (table != null)
										{
											// A matched model table replaces the database
											// description and sets the Hidden badge from its
											// visible flag.
											objectDescription = table.description.getTextGroomed();
											hidden = !table.visible;
										}
									}
									string encodedObjectName = Strings.HtmlEncode(schemaObjectName, false);
									// The link target uses the folder with its backslash, for
									// example Tables\Orders.html, the file name being the encoded
									// schema-qualified name.
									html.AppendLine($@"<li id='{encodedObjectName}'><a href='{folder}{encodedObjectName}.html'><b>{encodedObjectName}</b> - {Strings.HtmlEncode(objectDescription, false)}</a>");
									if (hidden)
									{
										html.AppendLine(@" <span style='background-color:#C0C080' class='sl-attr1'>Hidden</span>");
									}
									html.AppendLine("</li>");
									// The list item stores the qualified name, description, bare
									// name, model table code (empty if unmatched) and objectType,
									// and the column pass below reads each of these back.
									listTables.Add(new GeneralList.Item(schemaObjectName, objectDescription, objectName,
										table == null ? "" : table.code, objectType));
								}
							}
						}
					}
					// Column pages are generated only after the reader is disposed, because
					// DocSchemaColumns uses the same connection, and a SqlConnection without
					// multiple active result sets cannot run another command while a reader is
					// open. Filtering on other3 keeps the view pass from re-documenting the tables
					// the list already holds.
					foreach (GeneralList.Item item in listTables.items)
					{
						if (objectType.Equals(item.other3))
						{
							string pathHtmlDir = outputDirectory + @"\";
							pathHtmlDir += folder;
							DocSchemaColumns(connection, pathHtmlDir, folder, item.code, item.other, item.other2, item.description, objectType,
												compareToDatamodel, listTables, dbJson);
						}
					}
				}
				html.AppendLine("</ul>");
			}
			catch (Exception ex)
			{
				// An exception is logged and this pass ends, but the caller still goes on to the
				// next object type and writes index.html.
				Cursor.Current = Cursors.Default;
				Log.ShowError(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
			}
		}
		/// <summary>
		/// Defines the SQL to get tables and views.
		/// </summary>
		private string DocSchemaSchemaQueryGet(string objectType)
		{
			// Only object-level descriptions are joined (minor_id = 0), under either property
			// name; an object carrying both properties yields one row per property. Rows are
			// sorted by schema, then by name.
			return "SELECT  s.name as ObjectSchema, o.name AS ObjectName,  CAST(ep.value AS NVARCHAR(MAX)) AS ObjectDescription\r\n" +
				"                FROM sys.objects o\r\n" +
				"                JOIN sys.schemas s ON o.schema_id = s.schema_id\r\n" +
				"                LEFT JOIN sys.extended_properties ep ON o.object_id = ep.major_id \r\n" +
				"                    AND ep.minor_id = 0 \r\n" +
				"                    AND ( ep.name = 'MS_Description' or ep.name = 'Description')\r\n" +
				"                WHERE  o.type = @ObjectType ORDER by 1,2\r\n" +
				"                ";
		}
	}
}
