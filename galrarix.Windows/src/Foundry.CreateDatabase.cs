/*
 * Builds and applies a product's database objects and report packs through a shared connection
 * (_conn), settings object (_foundryItem), session id and gateway. ProductCreateDependencyOrder
 * fills _foundryItem.dependancyOrder, which the Excel export reads, so it must run first for the
 * export to see the current table list. ProductCreateDatabase creates the database and runs
 * pre-process custom SQL. It then drops constraints, tables and views under current and historical
 * names, and creates tables and foreign keys. Last, it runs post-process SQL and writes everything
 * it built to a .sql file. The foreign keys come from join pairs that
 * ProductCreateDatamodelJoinFields stores in each join's runtime lists. When _conn is null, SQL is
 * only written to the file and never executed, and the report-pack methods return true without
 * doing anything.
 */
using System;
using System.IO;
using System.Threading;
using System.Windows.Forms;

namespace galrarix.Windows;

public partial class Foundry 
{
	/// <summary>
	/// Returns true both on success and when skipped (no connection or workbook disabled), and
	/// false only when an exception is caught, so callers cannot tell a skip from a finished
	/// export.
	/// </summary>
	public bool ProductExcelWorkbookReportPack(string outFileName, string productCode)
	{
		try
		{
			if(_conn == null)
				return true;
						
			if(!_foundryItem.excelWorkbook)
				return true;

			DisplayLogAdd("Excel", "Start", outFileName, "Info");
			
			var l = new Eval.Library();
			var tables = "";
			var code = App.instance.code;

			// Joins enabled table codes in dependency order into a comma list, e.g. enabled A and
			// B give "A,B"; with none enabled the method stops before fetching a token.
			foreach(var fti in _foundryItem.dependancyOrder.tables)
			{
				if(!fti.enabled)
					continue;
				if(tables.Length > 0)
					tables += ",";

				tables += fti.code;
			}

			if(tables.Length == 0)
				return true;

			var ut = _gateway.server.user.GetCurrentUserToken(_userSessionID, 99999999);
			
			var msg = l.ExcelTableExport(outFileName, "", productCode, tables, ut, "", true, false, false, code);

			// A non-empty message from the export is logged as a warning only; the method still
			// logs completion and returns true.
			if(msg != null && msg.Length > 0)
				DisplayLogAdd("Excel", "Workbook", msg, "Warning");
			
			DisplayLogAdd("Excel", "Workbook", "Comlete: " + outFileName, "Info");

			return true;
		}
		catch(Exception ex)
		{
			galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
			DisplayLogAdd("Excel", "", "Runtime Error " + ex.Message, "Error");
		}

		return false;
	}

	/// <summary>
	/// Gated by the publisherImport flag and requires a connection; returns false only when an
	/// exception is caught.
	/// </summary>
	public bool ProductCreatePublishedReportPack(galrarix.Query.Publish.List pubList)
	{
		try
		{
			if(_conn == null)
				return true;

			if(!_foundryItem.publisherImport)
				return true;

			DisplayLogAdd("Publisher Import", "Start", "", "Info");

			foreach(var pi in pubList.items)
			{
				// A failed commit logs its reason and moves to the next item, so one bad item does
				// not stop the others.
				if(!_gateway.query.PublishCommit(_userSessionID, "", pi, out var failReason))
				{
					DisplayLogAdd("Publisher Import", pi.codeUnique, failReason, "Error");
					continue;
				}

				DisplayLogAdd("Publisher Import", pi.codeUnique, pi.title, "Info");
			}

			// The URL uses the last item in the list, whether or not its commit succeeded; with an
			// empty list this index is out of range, which the catch turns into a logged error and
			// a false return.
			var lpi = pubList.items[pubList.items.Count - 1];

			var animateURL = galrarix.Query.Library.Publish.UrlBase("") + "Report/?query=" + lpi.codeUnique;

			DisplayLogAdd("Publisher Import", "URL", animateURL, "Info");
			
			// Errors while stopping are swallowed so a start is still attempted; the URL is opened
			// only when the start call reports success.
			if(_foundryItem.restartService)
			{
				try
				{
					DisplayLogAdd("Service", "Stop", "Jalranex Windows Service", "Info");
					WindowsServiceStartStop(false, false);
				}
				catch{}
				
				// These fixed pauses block the calling thread for about sixteen seconds in total
				// when the start succeeds.
				Thread.Sleep(7000);

				DisplayLogAdd("Service", "Start", "Jalranex Windows Service", "Info");
				
				if(WindowsServiceStartStop(true, false))
				{
					Thread.Sleep(9000);

					DisplayLogAdd("Service", "Open", animateURL, "Info");
					
					galrarix.Library.Misc.Shell(animateURL, "", "", false, 0);
				}
			}
			
		return true;
		}
		catch(Exception ex)
		{
			galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
			DisplayLogAdd("Publisher Import", "", "Runtime Error " + ex.Message, "Error");
		}

		return false;
	}

	/// <summary>
	/// Uses the same publisherImport flag as the published-query import, so both imports run or
	/// skip together; unlike that method, it builds no URL and restarts nothing.
	/// </summary>
	public bool ProductCreateDashPageReportPack(galrarix.Schema.Dash.PageList pubList)
	{
		try
		{
			if(_conn == null)
				return true;

			if(!_foundryItem.publisherImport)
				return true;

			DisplayLogAdd("DashPage Import", "Start", "", "Info");

			foreach(var pi in pubList.items)
			{
				if(!_gateway.query.DashPageCommit(_userSessionID, "", pi, out var failReason))
				{
					DisplayLogAdd("DashPage Import", pi.codeUnique, failReason, "Error");
					continue;
				}

				DisplayLogAdd("DashPage Import", pi.codeUnique, pi.title, "Info");
			}
			
		return true;
		}
		catch(Exception ex)
		{
			galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
			DisplayLogAdd("DashPage Import", "", "Runtime Error " + ex.Message, "Error");
		}

		return false;
	}
	
	
	/// <summary>
	/// Rebuilds dependancyOrder.tables from enabled tables that have fields, then reorders them in
	/// two passes: joins first, then explicit order keys. Returns false only when an exception is
	/// caught.
	/// </summary>
	public bool ProductCreateDependencyOrder()
	{
		try
		{
			int orderChanges = 0;
			var dependencyOrder = _foundryItem.dependancyOrder;
			dependencyOrder.tables.Clear();
			
			foreach(var fti in _foundryItem.tables)
			{
				if(!fti.enabled)
					continue;

				if(fti.fields.Count == 0)
					continue;

				dependencyOrder.tables.Add(fti);
			}

			// Each sweep looks for a table whose join target sits later in the list, and stops
			// when a sweep moves nothing or after 49000 sweeps. Example: [Order, Customer], where
			// Order joins Customer and Customer has no join back, gives [Customer, Order]. The
			// next sweep finds nothing to move.
			for(int kount = 1; kount < 49000; kount++)
			{
				bool changeMade = false;

				for(int i = 0; i < dependencyOrder.tables.Count; i++)
				{
					galrarix.Schema.Foundry.Table mti = dependencyOrder.tables[i];

					for(int fi = 0; fi < mti.fields.Count; fi++)
					{
						if(!mti.fields[fi].join.TableID.Equals(Guid.Empty))
						{
							for(int ii = i + 1; ii < dependencyOrder.tables.Count; ii++)
							{
								if(mti.fields[fi].join.TableID.Equals(dependencyOrder.tables[ii].ID))
								{
									var iti = dependencyOrder.tables[ii];
									
									// Check if table could be irrelevant
									
									bool inArray = false;

									// A join back from the target to mti makes the pair mutual,
									// and then category rank decides instead of the join
									// direction.
									foreach(var aFi in iti.fields)
									{
										if(aFi.join.TableID.Equals(mti.ID))
										{
											inArray = true;
											break;
										}
									}

									bool ok = false;

									// For mutual joins, mti may stay ahead when it is Login and
									// the target is not Login. It may also stay ahead when it is
									// Group and the target is neither Group nor Login, or when it
									// is Person and the target is none of Person, Group or Login.
									// Two Exception tables also keep their order. Otherwise the
									// lower displayOrder stays first, except when mti is Person
									// and the target is Group.
									if(inArray)
									{
										if(mti.category == galrarix.Schema.Foundry.TableCategory.Login && iti.category != galrarix.Schema.Foundry.TableCategory.Login)
											ok = true;
										else if(mti.category == galrarix.Schema.Foundry.TableCategory.Group && iti.category != galrarix.Schema.Foundry.TableCategory.Group && iti.category != galrarix.Schema.Foundry.TableCategory.Login)
											ok = true;
										else if(mti.category == galrarix.Schema.Foundry.TableCategory.Person && iti.category != galrarix.Schema.Foundry.TableCategory.Person && iti.category != galrarix.Schema.Foundry.TableCategory.Group && iti.category != galrarix.Schema.Foundry.TableCategory.Login)
											ok = true;
										else if(mti.category == galrarix.Schema.Foundry.TableCategory.Exception && iti.category == galrarix.Schema.Foundry.TableCategory.Exception)
											ok = true;
										else if(mti.category != galrarix.Schema.Foundry.TableCategory.Person || iti.category != galrarix.Schema.Foundry.TableCategory.Group)
										{
											if(mti.displayOrder < iti.displayOrder)
												ok = true;
										}
									}

									if(!ok)
									{
										// Moves the target into mti's slot so it comes first; mti
										// shifts one place later within the same sweep.
										dependencyOrder.tables.RemoveAt(ii);
										dependencyOrder.tables.Insert(i, iti);

										changeMade = true;
										orderChanges++;
									}
								}
							}
						}
					}
				}

				if(!changeMade)
					break;
			}
			
			// Second pass: among tables with a non-empty order string, an earlier table whose
			// order compares greater than a later one's is moved just after that table. The sweep
			// restarts after each move, up to 10000 times. Example: orders "B","A" become "A","B".
			// Order keys can therefore override the join ordering above.
			for(int kount = 0; kount < 10000; kount++)
			{
				bool changeMade = false;

				for(int i = 0; i < dependencyOrder.tables.Count; i++)
				{
					var mti = dependencyOrder.tables[i];
					
					if(mti.order.Length == 0)
						continue;

					for(int ii = i + 1; ii < dependencyOrder.tables.Count; ii++)
					{
						var iti = dependencyOrder.tables[ii];

						if(iti.order.Length == 0)
							continue;

						// string.CompareTo is a culture-sensitive comparison, so the resulting
						// order follows the current culture's rules, not ordinal ones.
						if(mti.order.CompareTo(iti.order) > 0)
						{
							dependencyOrder.tables.RemoveAt(i);
							dependencyOrder.tables.Insert(ii, mti);
							
							changeMade = true;
							break;
						}
					}
					
					if(changeMade)
						break;
				}

				if(!changeMade)
					break;
			}			

			return true;
		}
		catch(Exception ex)
		{
			galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
		}
		
		return false;
	}
	
	/// <summary>
	/// Uses the trimmed sqlDatabaseName when it is not blank (e.g. " Sales " gives "Sales");
	/// otherwise uses the foundry code.
	/// </summary>
	public string ProductCreateDatabaseNameGet()
	{
		string dbn = _foundryItem.code;

		if(_foundryItem.sqlDatabaseName.Trim().Length > 0)
			dbn = _foundryItem.sqlDatabaseName.Trim();

		return dbn;
	}
			
	/// <summary>
	/// Returns false when the user answers anything but Yes to an error prompt, or when the outer
	/// catch fires. Any other path returns true, even if some SQL steps failed and were only
	/// logged.
	/// </summary>
	public bool ProductCreateDatabase(galrarix.Schema.Product.Item pi)
	{
		string sql = "", database = "", useSql = "", prefix = "";

		try
		{
			database = ProductCreateDatabaseNameGet();
			// Doubling "]" keeps a name such as a]b a valid bracketed identifier ([a]]b]). This
			// prefix is prepended to most executed batches so they run in the target database.
			useSql = "USE [" + database.Replace("]", "]]") + "]\r\n";
			
			DisplayLogAdd("Database", database, "Start", "Info");
			
			if(_foundryItem.prefixTablesWithProductCode)
				prefix = _foundryItem.code + "_";

			if(_conn != null)
			{
				// Create database

				try
				{
					// Single quotes are doubled for the N'' literal and "]" is doubled for the
					// identifier, so the same name is safe in both positions.
					sql = "IF NOT EXISTS (SELECT name FROM master.dbo.sysdatabases WHERE name = N'" + database.Replace("'", "''") + "')\r\nCREATE DATABASE [" + database.Replace("]", "]]") + "]";

					Access.ExecuteCommand(_conn, sql);
				}
				catch(Exception ex)
				{
					// An "already exists" error is only logged. Any other error prompts the user,
					// and both No and Cancel abort.
					if(!ex.Message.ToLower().Contains("already exists"))
					{
						DisplayLogAdd("Database", database, "Creating Database " + ex.Message, "Error");
						
						if(MessageBox.Show("Had trouble creating Database '" + database + "'. This maybe because of permissions\r\nDo you want to continue?\r\n\r\n" + ex.Message, "SQL Error", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Hand) != DialogResult.Yes)
							return false;
					}
					else
					{
						DisplayLogAdd("Database", database, "Database already exists", "Info");
					}
				}
			}

			// Need schema

			var ds = new DatabaseSchema();            

			// Prepare view to new sql file

			var fileSql = useSql;
			
			// In Fabric mode the file starts with a header comment instead of the USE line.
			// Executed batches still carry useSql, but table and constraint SQL is not executed in
			// this mode.
			if(_foundryItem.fabricWarehouseSql)
				fileSql = "/* Jalranex Foundary " + _foundryItem.code + " - Microsoft Fabric Warehouse SQL (Execute manually to create objects) */\r\n\r\n";
			
			if(_foundryItem.customSQLBefore.Trim().Length > 0)
			{
				fileSql += "\r\n\r\n/************* CUSTOM SQL PRE-PROCESS *************************************/\r\n\r\n" + _foundryItem.customSQLBefore + "\r\n";
		
				// The pre-process text goes into the file whole, and is then split on GO so each
				// batch can be executed separately.
				var bits = galrarix.Library.Strings.SqlSplit(_foundryItem.customSQLBefore + "\r\n", "GO");
			
				for(int bi = 0; bi < bits.Count; bi++)
				{
					string batch = "";
					
					try
					{
						batch = bits[bi].ToString();
						
						if(batch.Trim().Length == 0)
							continue;
						
						if(batch.ToUpper().Contains("/*ON"))
							if(batch.ToUpper().Contains("/*ONSTARTUP*/") || batch.ToUpper().Contains("/*ONSTARTUP=") || batch.ToUpper().Contains("/*ONSHUTDOWN*/") || batch.ToUpper().Contains("/*ONREFRESH*/")
							|| batch.ToUpper().Contains("/*ONSUPERFIELD*/") || batch.ToUpper().Contains("/*ONUSERLOGON*/") || batch.ToUpper().Contains("/*ONUSERLOGOFF*/"))
								continue;

						if(_conn != null)
							Access.ExecuteCommand(_conn, useSql + batch);
					}
					catch(Exception ex)
					{
						try
						{
							// SQL Server rejects statements that must start a batch when USE comes
							// first, so on that error the batch is retried without the prefix.
							if(ex.Message.Contains("must be the first statement in a query batch"))
								Access.ExecuteCommand(_conn, batch);
							else
								throw;
						}
						catch
						{
							// Failures of DROP batches only warn, since the object may not exist
							// yet; any other failure prompts, and an answer other than Yes aborts.
							if(batch.ToUpper().Contains("DROP FUNCTION") || batch.ToUpper().Contains("DROP TRIGGER") || batch.ToUpper().Contains("DROP CONSTRAINT")
								|| batch.ToUpper().Contains("DROP PROCEDURE") || batch.ToUpper().Contains("DROP TABLE") || batch.ToUpper().Contains("DROP VIEW") || batch.ToUpper().Contains("DROP INDEX"))
							{
								this.DisplayLogAdd("Database", "CustomSQL", "SQL DROP Error " + ex.Message, "Warning");
							}
							else
							{
								DisplayLogAdd("Database", "CustomSQL", "SQl Error " + ex.Message, "Error");

								if(MessageBox.Show("SQL error in database custom SQL preprocess\r\n" + ex.Message + "\r\n\r\n" + LanguageTextGet("ConfirmContinue") + "\r\n\r\n" + batch, LanguageTextGet("SQlCustom"), MessageBoxButtons.YesNoCancel, MessageBoxIcon.Hand) != DialogResult.Yes)
									return false;					
							}							
						}
					}
				}
			}
			
			// Create Item List of tables to sql
			
			var lig = new galrarix.Schema.GeneralList.List();
			
			// Collects the names of the tables to clear: each schema table that is not skipped and
			// not of category Table.
			foreach(var ti in pi.table.items)
			{
				if(ds.CreateSchemaTableSkip(ti))
					continue;
					
				if(ti.category == galrarix.Schema.Table.Category.Table)
					continue;

				lig.Add(new galrarix.Schema.GeneralList.Item("", ti.sql.orginal.name, null));
			}
			
			// Add to list tables from product data models that are not in the current schema as we need to DROP legacy tables (names in sqlTableNameHistory)

			foreach(var fti in _foundryItem.tables)
			{
				if(!fti.enabled)
					continue;

				if(fti.fields.Count == 0)
					continue;

				if(fti.sqlTableNameHistory.Length == 0)
					continue;
					
				// A table with a sqlTableName that is virtual is skipped; without a sqlTableName
				// the virtual test is not made.
				if(fti.sqlTableName.Length > 0) // Some tables are combined to custom sql tables, so we skip them. (we do still DROP legacy tables as we might never have dropped them)
					if(fti.IsVirtualTable())
						continue;

				if(fti.category == galrarix.Schema.Foundry.TableCategory.Exception)
					continue;
					
				// Normalises the history into tab-separated bracketed names and writes it back
				// into the model. Example: "[OldA] [OldB]" becomes "[OldA][OldB]", then
				// "[OldA]\t[OldB]", which splits into two names.
				fti.sqlTableNameHistory = fti.sqlTableNameHistory.Replace("   ", " ").Replace("   ", " ").Replace("  ", " ").Replace(" ", " ").Replace("] [", "][").Replace("\t [", "\t[");
				fti.sqlTableNameHistory = fti.sqlTableNameHistory.Replace("] [", "]\t[").Replace("][", "]\t[");
				
				foreach(var sqlTableName in fti.sqlTableNameHistory.Split('\t'))
				{
					if(sqlTableName == null)
						continue;
						
					if(sqlTableName.Trim().Length == 0)
						continue;

					bool found = false;

					foreach(var li in lig.items)
					{
						var s = sqlTableName.Replace("[", "").Replace("]", "");
						
						// Brackets are stripped and names compared case-insensitively, so a
						// historical name already in the list is not added twice.
						if(li.description.Equals(s, StringComparison.OrdinalIgnoreCase))
						{
							found = true;
							break;
						}
					}

					if(found)
						continue;

					lig.Add(new galrarix.Schema.GeneralList.Item("", sqlTableName.Replace("[", "").Replace("]", ""), null));
				}
			}

			// Get DROP CONSTRAINT sql

			foreach(var li in lig.items)
			{
				// Each item gets a loop that drops the table's constraints one at a time until
				// INFORMATION_SCHEMA shows none left in this catalog.
				sql = "/*DROP CONSTRAINTS @table */\r\nDECLARE @sql nvarchar(max)\r\nWHILE EXISTS(select * from INFORMATION_SCHEMA.TABLE_CONSTRAINTS where constraint_catalog='@database' and table_name='@table')\r\nBEGIN\r\n  select   @sql = 'ALTER TABLE [@table] DROP CONSTRAINT '+ CONSTRAINT_NAME \r\n"
					+ "   from    INFORMATION_SCHEMA.TABLE_CONSTRAINTS \r\n"
					+ "   where   constraint_catalog='@database' and table_name='@table' exec sp_executesql @sql\r\n"
					+ "END\r\n";

				sql = sql.Replace("@table", li.description).Replace("@database", database.Replace("'", "''"));
				
				li.code = sql;
			}
			
			// Get DROP TABLE sql

			var lip = new galrarix.Schema.GeneralList.List();
			
			// Each name gets both a table drop and a view drop, each guarded by an existence check
			// on object type U or V. Both drops are queued after all constraint-drop items in lig.
			foreach(var li in lig.items)
			{
				// Drop table sql
				
				sql = "IF EXISTS (SELECT * FROM sys.objects WHERE object_id = OBJECT_ID(N'[dbo].[@table]') AND type in (N'U'))\r\nDROP TABLE [dbo].[@table]";
				
				sql = sql.Replace("@table", li.description);
				
				lip.Add(new galrarix.Schema.GeneralList.Item(sql, li.description, null));

				// Drop view sql

				sql = "IF EXISTS (SELECT * FROM sys.objects WHERE object_id = OBJECT_ID(N'[dbo].[@view]') AND type in (N'V'))\r\nDROP VIEW [dbo].[@view]";
				
				sql = sql.Replace("@view", li.description);
				
				lip.Add(new galrarix.Schema.GeneralList.Item(sql, li.description, null));
			}
			
			// Add drop statements in lip collection to the list

			foreach(var lp in lip.items)
				lig.Add(lp);
			
			bool aError = false;

			// We need to run the tables in the item collection over and over, due to table joins - we check if its done by having aError remaining false
			
			for(int kount = 0; kount < 100; kount++)
			{
				aError = false;

				for(int i = 0; i < lig.items.Count; i++)
				{
					try
					{
						sql = lig[i].code;
						
						if(_conn != null)
							Access.ExecuteCommand(_conn, useSql + sql);
					}
					catch(Exception ex)
					{
						// In Fabric mode failures never set aError, so only one forward pass runs.
						if(!_foundryItem.fabricWarehouseSql)
							aError = true;
					}
				}

				if(aError)
				{
					// Reset here so only the backward pass's result decides whether the loop ends;
					// a clean backward pass ends it even after forward errors.
					aError = false;

					// backwards
					for(int i = lig.items.Count - 1; i >= 0; i--)
					{
						try
						{
							sql = lig[i].code;
							
							if(_conn != null)
								Access.ExecuteCommand(_conn, useSql + sql);
						}
						catch(Exception ex)
						{
							if(!_foundryItem.fabricWarehouseSql)
								aError = true;
						}
					}
				}
				
				if(!aError)
					break;
			}
			
			// If they still cannot drop then report issue
			
			if(aError)
				this.DisplayLogAdd("Database", "Constraints", "Could not drop all table Constraints - try manually doing it\r\nThis is mostly "
				+ "caused by two tables having constraints on each other in their joins.  Check for this and if found and removed one of the tables constraints in Foundry", "Warning");

			// NOW CREATE TABLES

			foreach(var ti in pi.table.items)
			{	
				if(ds.CreateSchemaTableSkip(ti))
					continue;
				
				if(ti.category == galrarix.Schema.Table.Category.Table)
					continue;

				try
				{
					// Table SQL and its constraint SQL come back separately; an empty table SQL
					// skips the table without a log line.
					ds.CreateSchemaTableSqlGet(ti, prefix, _connPlateform, out var sqlTable, out var sqlConstraints);
					
					if(sqlTable.Length == 0)
						continue;

					DisplayLogAdd("Database", ti.code, "Creating SQL Table " + ti.description, "Info", ti);
					
					if(_foundryItem.fabricWarehouseSql)
					{
						// Rewrites types for Fabric: nvarchar becomes varchar, money becomes
						// float, and IDENTITY is commented out. (max) becomes (8000), and time and
						// datetime types get precision 3. The first ALTER TABLE block up to ")" is
						// commented out.
						sqlTable = sqlTable.Replace("[nvarchar", "[varchar").Replace("[money", "[float").Replace("[int] IDENTITY", "[int] /*IDENTITY*/");
						sqlTable = sqlTable.Replace("(max)", "(8000)").Replace("[time](7)", "[time](3)").Replace("[datetime2]", "[datetime2](3)").Replace("[datetime]", "[datetime2](3)");
						
						if(sqlTable.Contains("ALTER TABLE") && galrarix.Library.Strings.FindBlock("ALTER TABLE", ")", ref sqlTable, out var block, out var _))
							sqlTable = sqlTable.Replace(block, "/* " + block + "  */");
						
						// GO separators are flattened to spaces so the commented constraint text
						// carries no batch breaks.
						sqlConstraints = "/* " + sqlConstraints.Replace("\r\nGO\r\n", " ") + " */\r\n";
					}
					
					fileSql += sqlTable + "\r\nGO\r\n";

					if(sqlConstraints.Length > 0)
					{
						fileSql += sqlConstraints + "\r\nGO\r\n";
					}
					
					if(_conn != null)
					{
						if(!_foundryItem.fabricWarehouseSql)
						{
							// Table and constraint SQL are split into batches and executed only
							// with a connection and outside Fabric mode; the file gets the same
							// text either way.
							var bits = galrarix.Library.Strings.SqlSplit(sqlTable, "go");
						
							for(int bi = 0; bi < bits.Count; bi++)
							{
								sql = bits[bi].ToString();
							
								if(sql.Trim().Length == 0)
									continue;

								Access.ExecuteCommand(_conn, useSql + sql);
								
							}
						
							if(sqlConstraints.Length > 0)
							{
								bits = galrarix.Library.Strings.SqlSplit(sqlConstraints, "go");
						
								for(int bi = 0; bi < bits.Count; bi++)
								{
									sql = bits[bi].ToString();
						
									if(sql.Trim().Length == 0)
										continue;

									Access.ExecuteCommand(_conn, useSql + sql);
								}
							}
						}

					}
				}
				catch(Exception ex)
				{
					DisplayLogAdd("Database", ti.code, "Error on SQL Table " + ex.Message, "Error", ti);
					
					// On a missing-database error, a Yes answer closes the connection and nulls
					// _conn. The rest of this run then only builds the file, and later calls on
					// this instance see no connection.
					if(ex.Message.ToLower().Contains("database") && ex.Message.ToLower().Contains("does not exist"))
					{
						if(MessageBox.Show("Looks like the Database '" + database + "' does not exist\r\nor the connection does not have permissions\r\n\r\nDo you want to continue without creating the Database?\r\n\r\n", "SQL Error", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Hand) != DialogResult.Yes)
							return false;
						
						Access.ConnectionClose(_conn);
						
						_conn = null;
					}
					else
					{
						if(MessageBox.Show("Had trouble creating SQL Table '" + ti.code + "' in Database '" + database + "'\r\nYou can fix this by manually dropping this table using SQL\r\n\r\nDo you want to continue?\r\n\r\n" + ex.Message, "SQL Error", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Hand) != DialogResult.Yes)
							return false;
					}
				}
			}
			
			// Add constraints
			
			var action = "";
			
			try
			{
				// Foreign keys come from join pairs in fi.join.runtime.fieldIds, which
				// ProductCreateDatamodelJoinFields adds. Joins lacking a target table or field,
				// joins without the sqlConstraints flag, and calculated fields are skipped.
				if(_foundryItem.sqlConstraints)
				{
					var consAll = "";

					var kount = 0;

					foreach(var ti in pi.table.items)
					{
						if(ds.CreateSchemaTableSkip(ti))
							continue;
						
						if(ti.category == galrarix.Schema.Table.Category.Table)
							continue;

						action = ti.code;
						
						var fti = _foundryItem.TableFindId(ti.ID);

						if(fti == null)
							continue;
						
						foreach(var fi in fti.fields)
						{
							if(fi.join.TableID.Equals(Guid.Empty))
								continue;
								
							if(fi.join.FieldID.Equals(Guid.Empty))
								continue;

							if(!fi.join.sqlConstraints)
								continue;
								
							if(fi.isCalculated)
								continue;

							if(!pi.table.FindID(fi.join.TableID, out var tiTarget))
								continue;

							if(tiTarget == null)
								continue;
								
							var ft = ti.sql.orginal.name;
							var tt = tiTarget.sql.orginal.name;
							
							if(fi.join.runtime != null)
							{
								foreach(var af in fi.join.runtime.fieldIds)
								{
									var fc = af.fromColumn.Replace("[", "").Replace("]", "");
									var tc = af.toColumn.Replace("[", "").Replace("]", "");
								
									// The name joins table and column names, e.g. Order.CustomerID
									// referencing Customer.ID gives FK_Order_Customer_ID.
									var cons = "ALTER TABLE [dbo].[" + ft + "]  WITH CHECK ADD CONSTRAINT [FK_" + ft + "_" + tt + "_" + tc + "]\r\n"
												+ "  FOREIGN KEY([" + fc + "])\r\n"
												+ "  REFERENCES [dbo].[" + tt + "] ([" + tc + "])";
												
									if(_foundryItem.fabricWarehouseSql)
									{
										cons = cons.Replace(" WITH CHECK", "");
										cons = "/* " + cons + " */\r\n";
									}
										
									// consAll deduplicates identical statements. Only statements
									// that executed without error, or that were not executed
									// because there is no connection, reach consAll and the file;
									// failures are only counted in kount.
									if(!consAll.Contains(cons))
									{
										try
										{
											if(_conn != null)
												Access.ExecuteCommand(_conn, useSql + cons);
															
											consAll += cons + "\r\nGO\r\n";
										}
										catch
										{
											kount++;
										}
									}
								}

								consAll += "\r\n";
							}
						}
					}
					
					fileSql += consAll; 
				}
			}
			catch(Exception ex)
			{
				// action holds the code of the table being processed, so the log names it; errors
				// here do not abort the method.
				galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, action + "\r\n" + ex.Message);
				DisplayLogAdd("Database", database, "Constraints Runtime error:" + action + " " + ex.Message, "Error");
			}

			// Process custom SQL

			if(_foundryItem.customSQL.Trim().Length > 0 || _foundryItem.customGeneratedSQL.Length > 0)
			{
				// The post-process header and customSQL are written whenever either source has
				// text; generated SQL gets its own section.
				fileSql += "\r\n\r\n/************* CUSTOM SQL POST-PROCESS ***************************************/\r\n\r\n" + _foundryItem.customSQL + "\r\n";
				
				if(_foundryItem.customGeneratedSQL.Length > 0)
					fileSql += "\r\n\r\n/************* GENERATED SQL ***************************************/\r\n\r\n" + _foundryItem.customGeneratedSQL + "\r\n";
	
				var bits = galrarix.Library.Strings.SqlSplit(_foundryItem.customSQL + "\r\n" + _foundryItem.customGeneratedSQL, "GO");
			
				for(int bi = 0; bi < bits.Count; bi++)
				{
					string batch = "";
					
					try
					{
						batch = bits[bi].ToString();
						
						if(batch.Trim().Length == 0)
							continue;
						
						if(batch.ToUpper().Contains("/*ON"))
							if(batch.ToUpper().Contains("/*ONSTARTUP*/") || batch.ToUpper().Contains("/*ONSTARTUP=") || batch.ToUpper().Contains("/*ONSHUTDOWN*/") || batch.ToUpper().Contains("/*ONREFRESH*/")
							|| batch.ToUpper().Contains("/*ONSUPERFIELD*/") || batch.ToUpper().Contains("/*ONUSERLOGON*/") || batch.ToUpper().Contains("/*ONUSERLOGOFF*/"))
								continue;

						// Unlike the pre-process, these batches run as written, without the USE
						// prefix, and a failure gets no retry.
						if(_conn != null)
							Access.ExecuteCommand(_conn, batch);
					}
					catch(Exception ex)
					{
						if(batch.ToUpper().Contains("DROP FUNCTION") || batch.ToUpper().Contains("DROP TRIGGER") || batch.ToUpper().Contains("DROP CONSTRAINT")
							|| batch.ToUpper().Contains("DROP PROCEDURE") || batch.ToUpper().Contains("DROP TABLE") || batch.ToUpper().Contains("DROP VIEW") || batch.ToUpper().Contains("DROP INDEX"))
						{
							this.DisplayLogAdd("Database", "CustomSQL", "SQL DROP Error " + ex.Message, "Warning");
						}
						else
						{
							DisplayLogAdd("Database", "CustomSQL", "SQl Error " + ex.Message, "Error");

							if(MessageBox.Show("SQL error in database custom SQL post process\r\n" + ex.Message + "\r\n\r\n" + LanguageTextGet("ConfirmContinue") + "\r\n\r\n" + batch, LanguageTextGet("SQlCustom"), MessageBoxButtons.YesNoCancel, MessageBoxIcon.Hand) != DialogResult.Yes)
								return false;
						}
					}
				}
			}

			// Write sql file

			var fileSqlPath = ProductFilePath(true) + pi.code + ".sql";
			
			try
			{
				// Write failures are swallowed; completion is still logged and the method returns
				// true.
				using(var sw = new StreamWriter(fileSqlPath))
					sw.Write(fileSql);
			}
			catch{}
			
			this.DisplayLogAdd("Database", database, "Complete: " + fileSqlPath, "Info");
		}
		catch(Exception ex)
		{
			galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
			DisplayLogAdd("Database", database, "Runtime error" + ex.Message, "Error");

			return false;
		}

		return true;
	}
	
	/// <summary>
	/// Uses the Personal folder unless outputFolder is set, and always returns the path with a
	/// trailing backslash. With checkPath set, the folder is also created if missing.
	/// </summary>
	public string ProductFilePath(bool checkPath)
	{
		string filePath = System.Environment.GetFolderPath(Environment.SpecialFolder.Personal);

		if(_foundryItem.outputFolder.Length > 0)
			filePath = _foundryItem.outputFolder;
 
		if(!filePath.EndsWith(@"\"))
			filePath += @"\";

		if(checkPath)
			galrarix.Library.Files.FolderEnsureExists(filePath);

		return filePath;
	}
	
	
	/// <summary>
	/// For MsAccess, text that starts with "(" after whitespace grooming is returned as is, as is
	/// text containing + / or *. Other text is bracketed, e.g. "[Name]" stays "[Name]". On other
	/// platforms, parenthesised text loses its brackets and other text is double-quoted: "[Name]"
	/// and "Qty*Price" become "\"Name\"" and "\"Qty*Price\"".
	/// </summary>
	public string ProductCreateSQLGroom(string sql)
	{
		if(sql.Trim().Length == 0)
			return "";

		if(_connPlateform == galrarix.Connection.Platform.MsAccess)
		{
			if(sql.Contains("(") && sql.Contains(")") && galrarix.Library.Strings.GroomWhiteSpace(sql).StartsWith("("))
				return sql;

			if(sql.Contains("+") || sql.Contains("/") || sql.Contains("*"))
				return sql;

			return "[" + sql.Replace("[", "").Replace("]", "").Replace("\"", "") + "]";
		}
		else
		{
			if(sql.Contains("(") && sql.Contains(")") && galrarix.Library.Strings.GroomWhiteSpace(sql).StartsWith("("))
				return sql.Replace("[", "").Replace("]", "");
		
			return "\"" + sql.Replace("[", "").Replace("]", "").Replace("\"", "") + "\"";
		}
	}

	/// <summary>
	/// Builds a Guid from the id's text with its last five characters replaced by a fixed digit
	/// run, so ids that differ only there give the same result.
	/// </summary>
	public Guid ProductFieldIdBuddyId(Guid id)
	{
		var st = id.ToString();
		
		return galrarix.Library.Data.ValGuid(galrarix.Library.Strings.MidZ(st, 0, st.Length - 5) + "99999");
	}
	
	/// <summary>
	/// Same derivation as ProductFieldIdBuddyId but with a different fixed run, so an id's two
	/// derived values never collide with each other.
	/// </summary>
	public Guid ProductFieldIdBuddyJoin(Guid id)
	{
		var st = id.ToString();
		
		return galrarix.Library.Data.ValGuid(galrarix.Library.Strings.MidZ(st, 0, st.Length - 5) + "77777");
	}
	
	public galrarix.Schema.Field.Item ProductFieldFindIdsSeed(galrarix.Schema.Table.Item ti, galrarix.Schema.Field.Item fi)
	{
		// Returns null unless the comment holds a "<[DriverField:" marker; the code between the
		// marker and "]>" is then looked up among the same table's fields.
		if(fi.comment.Length == 0 || !fi.comment.Contains("<[DriverField:"))
			return null;
		
		galrarix.Schema.Field.Item aFi = null;
		
		if(galrarix.Library.Strings.FindBlock("<[DriverField:", "]>", ref fi.comment, out var block, out var code))
			ti.field.FindCode(code, out aFi);
			
		return aFi;
	}
	
	
	public bool ProductCreateDatamodelJoinFields(galrarix.Schema.Product.Item pi, int index, galrarix.Schema.Foundry.Table fdti, galrarix.Schema.Table.Item ti, galrarix.Schema.Table.Item targetTi, galrarix.Schema.Foundry.Field fdfi, galrarix.Schema.Foundry.FieldJoin fiJoin, Guid fromFieldID, Guid toFieldID, string compareOp)
	{
		// An empty id on either side means there is nothing to pair, so it counts as success;
		// fiJoin.runtime must already exist before this is called.
		if(fromFieldID.Equals(Guid.Empty) || toFieldID.Equals(Guid.Empty))
			return true;

		galrarix.Schema.Field.Item to = null;

		foreach(var targetFi in targetTi.field.items)
		{
			if(targetFi.ID.Equals(toFieldID))
			{
				to = targetFi;
				break;
			}
		}

		if(to == null)
		{
			// index only labels which pair failed in the log; a missing field on either side
			// returns false without adding anything.
			DisplayLogAdd("Join", fdti.code + "." + fdfi.code, "To Field " + index.ToString() + " not found!!", "Error", fdfi);
			return false;
		}
		
		galrarix.Schema.Field.Item from = null;

		foreach(var fromi in ti.field.items)
		{
			if(fromi.ID.Equals(fromFieldID))
			{
				from = fromi;
				break;
			}
		}

		if(from == null)
		{
			DisplayLogAdd("Join", fdti.code + "." + fdfi.code, "From Field " + index.ToString() + " not found!!", "Error", fdfi);
			return false;
		}
			
		// The same pair goes into both runtime lists; fieldIds is what ProductCreateDatabase reads
		// when writing foreign keys.
		fiJoin.runtime.fieldIds.Add(new galrarix.Schema.Foundry.FieldJoinMatching(from, from.sql.name, to, to.sql.name, compareOp));
		fiJoin.runtime.fieldCds.Add(new galrarix.Schema.Foundry.FieldJoinMatching(from, from.sql.name, to, to.sql.name, compareOp));

		return true;
	}

	
}
