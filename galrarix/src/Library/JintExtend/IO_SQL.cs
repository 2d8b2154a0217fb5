/*
 * Gives scripts SQL access. ConnectionOpen picks a connection template from the standard list,
 * puts the caller's connection string on it and returns an ItemInstance. Every other method takes
 * that instance back as a plain object and casts it to ItemInstance before calling
 * galrarix.Access. Results are read either row by row through an IDataReader that the script
 * holds, or buffered all at once into arrays or a Results object. SqlBulkCopy works without an
 * instance: it builds an in-memory DataTable from column descriptors and pushes it to the server
 * by ordinal mapping. Blank commands return an empty result or 0 without reaching the database.
 */
using System;
using System.Collections;
using System.Data;
using System.Data.SqlClient;
using galrarix.Connection;
using galrarix.Query.Data;
using Jint.Native;

namespace galrarix.Library.JintExtend
{
	/// <summary>
	/// SQL Support for Javascript
	/// </summary>
	public class IO_SQL
	{
		private Sys_Context context;

		/// <summary>
		/// IO SQL Constructor
		/// </summary>
		/// <param name="context"></param>
		public IO_SQL(Sys_Context context)
		{
			this.context = context;
		}

		/// <summary>
		/// Open a SQL Connection
		/// </summary>
		/// <param name="platform">Connection Platform (Description or ODBC or OLEDB)</param>
		/// <param name="connectionString">Connection String</param>
		public object ConnectionOpen(string platform, string connectionString)
		{
			// A single context flag blocks every connection opened through this class.
			if (context.sqlAccessDenied)
			{
				throw new Exception("Access denied to SQL ConnectionOpen from JavaScript on the Server.  These settings are controlled by Site Setup \\ Product Settings \\ System \\ Allow Scheduler Server Side SQL");
			}

			galrarix.Connection.Template.Item templateItem = null;
			galrarix.Connection.Template.List templatelist = new Connection.Template.List();
			// The template list is rebuilt from the standard defaults on every call, so the lookup
			// always searches the same fixed set.
			templatelist.CreateStandardDefaults();
			bool found = false;

			//find first in order of
			//Description.StartsWith(platform)
			//Platform.ToString() Like platform

			platform = platform.Trim();
			// A blank platform skips the prefix pass, since every description would start with an
			// empty string.
			if (platform.Length > 0)
			{
				// Pass 1 takes the first template whose description starts with the platform, or
				// whose platform name equals it, ignoring case. MsSQL templates that use
				// Trusted_Connection are skipped in both name passes.
				foreach (galrarix.Connection.Template.Item item in templatelist.items)
				{
					if (item.platform == Platform.MsSQL && item.connectionStringTemplate.ToLower().Contains("Trusted_Connection=".ToLower()))
					{
						continue;
					}

					if (item.description.xntext.StartsWith(platform.ToLower(), StringComparison.OrdinalIgnoreCase) || platform.Equals(item.platform.ToString(), StringComparison.OrdinalIgnoreCase))
					{
						templateItem = item;
						found = true;
						break;
					}
				}
			}

			//first equals(Description, code or platform)
			if (!found)
			{
				// Pass 2 looks for an exact, case-insensitive match on description, template code
				// or platform name.
				foreach (galrarix.Connection.Template.Item item in templatelist.items)
				{
					if (item.platform == Platform.MsSQL && item.connectionStringTemplate.ToLower().Contains("Trusted_Connection=".ToLower()))
					{
						continue;
					}

					//Compare Description, code or platform
					if (platform.Equals(item.description.xntext,StringComparison.OrdinalIgnoreCase) ||
						platform.Equals(item.code, StringComparison.OrdinalIgnoreCase) ||
						platform.Equals(item.platform.ToString(),StringComparison.OrdinalIgnoreCase))
					{
						templateItem = item;
						found = true;
						break;
					}
				}
			}

			//found first Description.StartsWith("ODBC")
			if (!found)
			{
				// The last fallback is the first template whose description starts with ODBC; this
				// pass has no Trusted_Connection filter.
				foreach (galrarix.Connection.Template.Item item in templatelist.items)
				{
					if (item.description.xntext.StartsWith("ODBC", StringComparison.OrdinalIgnoreCase))
					{
						templateItem = item;
						found = true;
						break;
					}
				}
			}

			// The template supplies only the platform; its connection string is replaced wholesale
			// by the caller's.
			templateItem.connectionString = connectionString;

			if (templateItem.platform == Platform.MsSQL || templateItem.platform == Platform.MsSQLMDF)
			{
				// Enlist=False is appended unless ";Enlist=" is already present, adding a
				// semicolon if needed. For example "Server=x;Database=y" becomes
				// "Server=x;Database=y;Enlist=False;". The check is case-sensitive and needs the
				// leading semicolon.
				if (!templateItem.connectionString.Contains(";Enlist="))
				{
					if (!templateItem.connectionString.EndsWith(";"))
					{
						templateItem.connectionString += ";";
					}

					templateItem.connectionString += "Enlist=False;";
				}
			}

			// This check runs on the final string after the template is chosen and matches either
			// keyword in any case.
			if (templateItem.connectionString.ToLower().Contains("Integrated Security".ToLower()) || templateItem.connectionString.ToLower().Contains("Trusted_Connection".ToLower()))
			{
				throw new Exception("Access denied to SQL ConnectionOpen for security reasons because the Connection String is using Integrated Security or Trusted_Connection via JavaScript.\\r\\nTry switching to using Product code connections which is enabled in Site Setup \\ Product Settings \\ System \\ Allow Scheduler access to Products.\\r\\nThese types of connections reuse the existing Datamodel Product Connection details");
			}

			ItemDetails details = new ItemDetails(templateItem);
			ItemInstance instance = details.CreateInstance();
			// The new instance is passed to Access.Check, and ConnectionClose is called before the
			// instance is returned to the script.
			galrarix.Access.Check(instance);
			galrarix.Access.ConnectionClose(instance);
			return instance;
		}

		/// <summary>
		/// SQLCloseConnection
		/// </summary>
		/// <param name="connInstanceJs">Connection Instance</param>
		public void ConnectionClose(object connInstanceJs)
		{
			galrarix.Access.ConnectionClose(connInstanceJs as ItemInstance);
		}

		/// <summary>
		/// Execute SQL Async
		/// </summary>
		/// <param name="connInstanceJs">Connection Instance</param>
		/// <param name="sqlCmd">SQL Command</param>
		public void ExecuteSQLASync(object connInstanceJs, string sqlCmd)
		{
			// The value -1 is passed as the timeout override when the caller gives none.
			ExecuteSQLASync(connInstanceJs, sqlCmd, -1);
		}

		/// <summary>
		/// Execute SQL Async
		/// </summary>
		/// <param name="connInstanceJs">Connection Instance</param>
		/// <param name="sqlCmd">SQL Command</param>
		/// <param name="timeoutOverride">Timeout Override</param>
		/// <returns></returns>
		public void ExecuteSQLASync(object connInstanceJs, string sqlCmd, int timeoutOverride)
		{
			if (sqlCmd == null || sqlCmd.Trim().Length == 0)
			{
				return;
			}

			ItemInstance instance = connInstanceJs as ItemInstance;
			// A new AccessAsync is created for each call, and no result or row count comes back to
			// the caller.
			galrarix.AccessAsync async = new galrarix.AccessAsync();
			async.ExecuteCommandAsync(instance, sqlCmd, timeoutOverride);
		}

		/// <summary>
		/// Execute SQL
		/// </summary>
		/// <param name="connInstanceJs">Connection Instance</param>
		/// <param name="sqlCmd">SQL Command</param>
		/// <returns>Number of Rows Affected</returns>
		public int ExecuteSQL(object connInstanceJs, string sqlCmd)
		{
			if (sqlCmd == null || sqlCmd.Trim().Length == 0)
			{
				return 0;
			}

			return galrarix.Access.ExecuteCommand(connInstanceJs as ItemInstance, sqlCmd);
		}

		/// <summary>
		/// Execute SQL
		/// </summary>
		/// <param name="connInstanceJs">Connection Instance</param>
		/// <param name="sqlCmd">SQL Command</param>
		/// <param name="sqlGoSep"></param>
		/// <returns>Number of Rows Affected</returns>
		public int ExecuteSQL(object connInstanceJs, string sqlCmd, string sqlGoSep)
		{
			// Unlike the other overloads, this one does not trim the command. A whitespace-only
			// command therefore still reaches Access.ExecuteCommand when no separator is given.
			if (sqlCmd == null || sqlCmd.Length == 0)
			{
				return 0;
			}

			ItemInstance instance = connInstanceJs as ItemInstance;
			int count;
			int rowCount;
			string result;
			int affected;

			// With a separator, the command is split by Strings.SqlSplit and each section runs in
			// order on the same instance; without one, the whole text runs in one call.
			if (sqlGoSep != null && sqlGoSep.Length > 0)
			{
				count = 0;
				rowCount = 0;

				try
				{
					ArrayList sections = Strings.SqlSplit(sqlCmd, sqlGoSep);

					result = "";

					//note:  GO is the default batch separator in the query's [Command] string between sql queries/commands
					//if there is no GO then the whole [Command] is a single batch

					foreach (object section in sections)
					{
						// count is the 1-based section number used in error messages. It is
						// incremented before the blank check, so skipped sections still count.
						count++;
						result = section.ToString();

						// A section is skipped only if it is under 10 characters and grooms to
						// nothing; any section of 10 or more characters is always executed.
						if (result.Length < 10 && Strings.GroomWhiteSpace(result).Length == 0)
						{
							continue;
						}

						affected = galrarix.Access.ExecuteCommand(instance, result);
						// Only positive counts are added, so a negative result does not lower the
						// total. For example, sections returning 3, -1 and 2 give 5.
						if (affected > 0)
						{
							rowCount = rowCount + affected;
						}
					}
					return rowCount;
				}
				catch (Exception e)
				{
					// The error message names the failing section. A count of 0 means the failure
					// came before any section started, for example inside SqlSplit.
					if (count > 0)
					{
						throw new Exception("ExecuteSQL Batch Section " + count.ToString() + " Error: " + e.Message);
					}
					else
					{
						throw new Exception("ExecuteSQL Error: " + e.Message);
					}
				}
			}

			return galrarix.Access.ExecuteCommand(instance, sqlCmd);
		}

		/// <summary>
		/// Open a DataReader
		/// </summary>
		/// <param name="connInstanceJs">Connection Instance</param>
		/// <param name="sqlCmd">SQL Command</param>
		/// <returns>Opened DataReader</returns>
		public IDataReader ExecuteSQLDataReader(object connInstanceJs, string sqlCmd)
		{
			if (sqlCmd == null || sqlCmd.Trim().Length == 0)
			{
				return null;
			}

			return galrarix.Access.DataReaderOpen(connInstanceJs as ItemInstance, sqlCmd);
		}

		/// <summary>
		/// Buffer one Row of Data from an active DataReader
		/// </summary>
		/// <param name="connInstanceJs">Connection Instance</param>
		/// <param name="drJs">Open DataReader Instance</param>
		/// <returns>Buffered Row of Data</returns>
		public object[] SQLDataReaderRowGet(object connInstanceJs, object drJs)
		{
			if (connInstanceJs == null || drJs == null)
			{
				return null;
			}

			// The reader comes back from the script as a plain object and is cast to IDataReader
			// again.
			IDataReader dr = drJs as IDataReader;
			if (dr.IsClosed)
			{
				return null;
			}

			// When rows run out, the reader is closed and null signals the end to the script;
			// later calls also return null through the IsClosed check.
			if (!dr.Read())
			{
				dr.Close();
				return null;
			}

			if (dr == null)
			{
				return null;
			}

			ArrayList alItem = new ArrayList();
			for (int i = 0; i < dr.FieldCount; i++)
			{
				// DBNull values become null so that scripts see a plain null.
				if (dr.GetValue(i) == null || dr.GetValue(i) == DBNull.Value)
				{
					alItem.Add(null);
				}
				else
				{
					alItem.Add(dr.GetValue(i));
				}
			}

			return alItem.ToArray();
		}

		/// <summary>
		/// Execute SQL Query and Buffer an Array of result, each an array of object
		/// </summary>
		/// <param name="connInstanceJs">Connection Instance</param>
		/// <param name="sqlCmd">SQL Command</param>
		/// <returns>Array of Array of object representing the resulting SQL rows</returns>
		public object[] ExecuteSQLToArray(object connInstanceJs, string sqlCmd)
		{
			ItemInstance instance = connInstanceJs as ItemInstance;
			ArrayList alResult = new ArrayList();
			ArrayList alItem;

			if (sqlCmd == null || sqlCmd.Trim().Length == 0)
			{
				return alResult.ToArray();
			}

			// The using block disposes the reader even if reading a row throws.
			using (IDataReader dr = galrarix.Access.DataReaderOpen(instance, sqlCmd))
			{
				while (dr.Read())
				{
					alItem = new ArrayList();
					for (int i = 0; i < dr.FieldCount; i++)
					{
						if (dr.GetValue(i) == null || dr.GetValue(i) == DBNull.Value)
						{
							alItem.Add(null);
						}
						else
						{
							alItem.Add(dr.GetValue(i));
						}
					}

					// Each row is stored as its own object[]. For example, two rows of three
					// columns give an object[2] whose items are each an object[3].
					alResult.Add(alItem.ToArray());
				}
			}

			return alResult.ToArray();
		}

		/// <summary>
		/// Execute SQL Query and Buffer an ADO JSON Dataset compatible with old code
		/// </summary>
		/// <param name="connInstanceJs">Connection Instance</param>
		/// <param name="sqlCmd">SQL Command</param>
		/// <returns>Old style XN.Datagrid Dataset</returns>
		public galrarix.Query.Data.Results ExecuteSQLToArrayJalranexDataset(object connInstanceJs, string sqlCmd)
		{
			galrarix.Query.Data.Results result = new galrarix.Query.Data.Results();
			result.row = new galrarix.Query.Data.RowList();
			galrarix.Query.Data.RowItem item;
			ItemInstance instance = connInstanceJs as ItemInstance;

			if (sqlCmd == null || sqlCmd.Trim().Length == 0)
			{
				return result;
			}

			using (IDataReader dr = galrarix.Access.DataReaderOpen(instance, sqlCmd))
			{
				while (dr.Read())
				{
					// The buffering matches ExecuteSQLToArray, but each row goes into a RowItem
					// inside result.row.
					item = new galrarix.Query.Data.RowItem();
					for (int i = 0; i < dr.FieldCount; i++)
					{
						if (dr.GetValue(i) == null || dr.GetValue(i) == DBNull.Value)
						{
							item.Add(null);
						}
						else
						{
							item.Add(dr.GetValue(i));
						}
					}

					result.row.Add(item);
				}
			}

			return result;
		}

		/// <summary>
		/// SqlBulkCopy available for .NET 4.8
		/// </summary>
		/// <param name="connectionString">Connection string for the Target Database</param>
		/// <param name="destinationTableName">Target Database Table Name</param>
		/// <param name="columnsJs">Column details for the output table (name, type)</param>
		/// <param name="dataSet">Array data rows</param>
		public void SqlBulkCopy(string connectionString, string destinationTableName, JsValue columnsJs, object[][] dataSet)
		{
			string[][] columns = null;
			if ((columnsJs != null) && (columnsJs != JsValue.Undefined))
			{
				// The script value is converted with ToObject and round-tripped through JSON into
				// string[][], for example [["Id","int"],["Name"]].
				columns = Newtonsoft.Json.JsonConvert.DeserializeObject<string[][]>(Newtonsoft.Json.JsonConvert.SerializeObject(columnsJs.ToObject()));
			}

			SqlBulkCopy(connectionString, destinationTableName, columns, dataSet);
		}

		/// <summary>
		/// SqlBulkCopy available for .NET 4.8
		/// </summary>
		/// <param name="connectionString">Connection string for the Target Database</param>
		/// <param name="destinationTableName">Target Database Table Name</param>
		/// <param name="columns">Column details for the output table (name, type)</param>
		/// <param name="dataSet">Array data rows</param>
		public void SqlBulkCopy(string connectionString, string destinationTableName, string[][] columns, object[][] dataSet)
		{
			// Nothing is written when the connection string is blank or dataSet is null.
			if (connectionString == null || connectionString.Trim().Length == 0)
			{
				return;
			}

			if (dataSet == null)
			{
				return;
			}

			DataTable table = new DataTable();
			bool hasGuid = false;

			table.Rows.Clear();
			string columnName;
			string columnType;

			for (int i = 0; i < columns.Length; i++)
			{
				// Each descriptor is [name, type]. A missing type keeps "string" because the index
				// exception is swallowed. A blank name becomes "C" plus the index, for example
				// "C2".
				columnName = columns[i][0];
				columnType = "string";
				try
				{
					columnType = columns[i][1];
				}
				catch
				{
				}

				if (columnName.Length == 0)
				{
					columnName = "C" + i.ToString();
				}

				// Type names are looked up in fixed lists via Strings.MatchFoundInList, and any
				// type not listed becomes a string column.
				if (Strings.MatchFoundInList(columnType, false, "string", "text", "char", "nchar", "varchar", "nvarchar"))
				{
					table.Columns.Add(columnName, typeof(string));
				}
				else if (Strings.MatchFoundInList(columnType, false, "date", "datetime"))
				{
					table.Columns.Add(columnName, typeof(DateTime));
				}
				else if (Strings.MatchFoundInList(columnType, false, "int", "integer", "tinyint", "smallint"))
				{
					table.Columns.Add(columnName, typeof(int));
				}
				else if (Strings.MatchFoundInList(columnType, false, "long", "bigint", "timestamp", "rowversion"))
				{
					table.Columns.Add(columnName, typeof(long));
				}
				else if (Strings.MatchFoundInList(columnType, false, "num", "number", "decimal", "float", "double", "numeric", "currency", "real", "single"))
				{
					table.Columns.Add(columnName, typeof(decimal));
				}
				else if (Strings.MatchFoundInList(columnType, false, "bool", "boolean"))
				{
					table.Columns.Add(columnName, typeof(bool));
				}
				else if (Strings.MatchFoundInList(columnType, false, "byte"))
				{
					table.Columns.Add(columnName, typeof(byte));
				}
				else if (Strings.MatchFoundInList(columnType, false, "guid", "uniqueidentifier"))
				{
					// hasGuid lets the per-cell Guid conversion below be checked only when a Guid
					// column exists.
					hasGuid = true;
					table.Columns.Add(columnName, typeof(Guid));
				}
				else
				{
					table.Columns.Add(columnName, typeof(string));
				}
			}

			// One buffer is reused for every row and reset to nulls each time. Short input rows
			// leave their trailing columns null, and values beyond the column count are dropped.
			object[] row = new object[table.Columns.Count];
			int rowId = 0;
			for (int rowIdx = 0; rowIdx < dataSet.Length; rowIdx++)
			{
				object[] drJs = dataSet[rowIdx];
				rowId++;

				for (int colIdx = 0; colIdx < table.Columns.Count; colIdx++)
				{
					row.SetValue(null, colIdx);
				}
				for (int colIdx = 0; colIdx < drJs.Length; colIdx++)
				{
					if (colIdx >= table.Columns.Count)
					{
						break;
					}

					row.SetValue(drJs[colIdx], colIdx);

					//no implicit conversion from string to Guid
					if (hasGuid && drJs[colIdx] != null && table.Columns[colIdx].DataType.Name.Equals("Guid"))
					{
						row.SetValue(Data.ValGuid(drJs[colIdx]), colIdx);
					}
				}
				DataRow dataRow = table.NewRow();
				// The ItemArray setter stores the values in the row, so later changes to the
				// shared buffer do not alter rows already added.
				dataRow.ItemArray = row;
				table.Rows.Add(dataRow);
			}

			SqlBulkCopyOptions options = SqlBulkCopyOptions.Default;
            using (SqlBulkCopy bulkCopy = new SqlBulkCopy(connectionString, options))
			{
                // BulkCopyTimeout is measured in seconds.
                bulkCopy.BulkCopyTimeout = 9000;    //10 minutes * 15 = 150minutes == 9000 seconds
                // Columns are mapped by ordinal, so the destination table's column order must
                // match the order of the descriptors.
                for (int colIdx = 0; colIdx < (table.Columns.Count); colIdx++)
                {
					bulkCopy.ColumnMappings.Add(colIdx, colIdx);
                }

                bulkCopy.DestinationTableName = destinationTableName;
                bulkCopy.WriteToServer(table);
			}

		}
	}
}
