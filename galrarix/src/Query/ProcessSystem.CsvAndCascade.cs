/*
 * Turns external data into query results and SQL. One method stores a single deserialized JSON
 * value into a result cell, keeping each column's attr as the longest text length seen so far.
 * Another parses delimited text into columns and rows. The cascade method runs a parent query and
 * turns its results into a table-variable declaration plus insert statements, splicing both into
 * the caller's command at the [_sqlCreateBlock] and [_sqlInsertBlock] markers. It caches those two
 * parts in the shared _core._webPageTableCache, keyed by a hash of the parent query text and the
 * cache minutes. The Teams method runs a cloned query once per repeater value through
 * Process.Execute and gathers the rows.
 */
namespace galrarix.Query
{
	using System;
	using System.Collections.Generic;
	using System.Globalization;
	using System.Text;

	public partial class ProcessSystem
	{
		/// <summary>
		/// Stores one value into cell colIndex of rowItem and widens the column's attr, a running
		/// maximum length held as a string. Dictionaries and arrays are kept as their JSON text,
		/// and anything else as the raw object. If serializing throws, the catch falls through to
		/// the next type test, ending at the raw-object store.
		/// </summary>
		public void _SystemWebPageListExecuteJsonCellSetValue(KeyValuePair<string, object> cellTarget, int colIndex, galrarix.Query.Data.Results rs, galrarix.Query.Data.RowItem rowItem, System.Web.Script.Serialization.JavaScriptSerializer jsSerializer)
		{
			// cell list requires it to set all cells
			if (colIndex >= rowItem.cell.Count)
			{
				// Pads with null cells so colIndex becomes a valid index; with 2 cells and
				// colIndex 4, cells 2, 3 and 4 are added.
				for (int xCol = rowItem.cell.Count; xCol <= colIndex; xCol++)
				{
					rowItem.cell.Add(new galrarix.Query.Data.CellItem(null));
				}
			}

			if (cellTarget.Value != null)
			{
				if (cellTarget.Value is Dictionary<string, object>)
				{
					try
					{
						string strVal = jsSerializer.Serialize(cellTarget.Value);
						// A dictionary that serializes to exactly this nil marker is stored as
						// null and leaves the column width untouched.
						if (strVal.Equals(@"{""i:nil"":""true""}"))
						{
							rowItem.cell[colIndex].value = null;
						}
						else
						{
							rowItem.cell[colIndex].value = strVal;
							if (strVal.Length > 0)
							{
								// Widens only upward: attr "12" and a 20-character value give attr
								// "20", while a 5-character value leaves "12".
								if (strVal.Length > galrarix.Library.Data.ValInt(rs.column.items[colIndex].attr))
								{
									rs.column.items[colIndex].attr = strVal.Length.ToString();
								}
							}
						}
						// Returning here skips the final assignment, which would otherwise replace
						// the JSON string with the dictionary object.
						return;
					}
					catch
					{
					}
				}

				// Any array with more than one element is serialized here, object[] included;
				// shorter arrays drop to the next checks.
				if (cellTarget.Value is Array)
				{
					if (((Array)cellTarget.Value).Length > 1)
					{
						try
						{
							string strVal = jsSerializer.Serialize(cellTarget.Value);
							rowItem.cell[colIndex].value = strVal;
							if (strVal.Length > 0)
							{
								if (strVal.Length > galrarix.Library.Data.ValInt(rs.column.items[colIndex].attr))
								{
									rs.column.items[colIndex].attr = strVal.Length.ToString();
								}
							}
							return;
						}
						catch
						{
						}
					}
				}

				// An object[] with zero or one element lands here and is still stored as JSON,
				// such as [] or [5].
				if (cellTarget.Value is object[])
				{
					try
					{
						string strVal = jsSerializer.Serialize(cellTarget.Value);
						rowItem.cell[colIndex].value = strVal;
						if (strVal.Length > 0)
						{
							if (strVal.Length > galrarix.Library.Data.ValInt(rs.column.items[colIndex].attr))
							{
								rs.column.items[colIndex].attr = strVal.Length.ToString();
							}
						}
						return;
					}
					catch
					{
					}
				}

				if (cellTarget.Value.ToString().Length > 0)
				{
					// set the max size
					if (rs.column.items[colIndex].attr.Length == 0 || cellTarget.Value.ToString().Length > galrarix.Library.Data.ValInt(rs.column.items[colIndex].attr))
					{
						// Reached when attr is empty or shorter than the value's text; unlike the
						// JSON branches, an empty attr is replaced whatever ValInt returns for it.
						rs.column.items[colIndex].attr = cellTarget.Value.ToString().Length.ToString();
					}
				}
			}

			// default is just to push it in string form
			rowItem.cell[colIndex].value = cellTarget.Value;
		}

		/// <summary>
		/// Parses the text in htmlPageBuf into rs: the first non-empty line becomes the column list
		/// and each later line a row of trimmed strings. startPart and endPart are inspected only
		/// to reject an HTML page and to detect the exchange price format, which gets a fixed
		/// header and has its first column turned into DateTime values. On any exception, columns
		/// and rows are cleared and false is returned.
		/// </summary>
		public bool _SystemWebPageListExecuteCSV(string htmlPageBuf, string startPart, string endPart, galrarix.Query.Data.Results rs)
		{
			bool yFinance = false;
			char rowDelimiter = '\n';
			char colDelimiter = ',';
			// Default spacing in seconds between rows without an absolute time, one day; replaced
			// by a positive INTERVAL= value.
			double interval = 86400;

			if (startPart.ToLower().StartsWith("<!DOCTYPE html".ToLower()))
			{
				// can't be HTML!
				if (endPart.ToLower().Contains("</html>"))
				{
					return false;
				}
			}

			try
			{
				// All three markers must appear in startPart before the buffer is treated as
				// exchange data.
				if (startPart.Contains("EXCHANGE"))
				{
					if (startPart.Contains("INTERVAL="))
					{
						if (startPart.Contains("COLUMNS="))
						{
							yFinance = true;
							// read the interval
							int pos = htmlPageBuf.IndexOf("INTERVAL=");
							// Because the test is pos > 0, a marker at the very start of the
							// buffer is ignored and the one-day default stays.
							if (pos > 0)
							{
								// Takes up to 100 characters from the marker and cuts them at the
								// first newline, so the line INTERVAL=60 yields 60.
								string sInterval = galrarix.Library.Strings.MidZ(htmlPageBuf, pos, 100);
								sInterval = galrarix.Library.Strings.MidZ(sInterval, 0, sInterval.IndexOf("\n")).Replace("INTERVAL=", "");
								if (galrarix.Library.Data.ValDouble(sInterval) > 0)
								{
									interval = galrarix.Library.Data.ValDouble(sInterval);
								}
							}

							// Data starts after the TIMEZONE_OFFSET= line, or after the DATA= line
							// when there is no offset line; with neither, the text is rejected.
							pos = htmlPageBuf.IndexOf("TIMEZONE_OFFSET=");
							if (pos < 0)
							{
								pos = htmlPageBuf.IndexOf("DATA=");
							}
							if (pos < 0)
							{
								return false;
							}
							int posEndOfLine = htmlPageBuf.IndexOf("\n", pos);
							// Everything up to and including that line is replaced by a fixed
							// header, so the first parsed line yields these six columns.
							htmlPageBuf = "DATE,CLOSE,HIGH,LOW,OPEN,VOLUME\n" + galrarix.Library.Strings.MidZ(htmlPageBuf, posEndOfLine + 1, htmlPageBuf.Length);
						}
					}
				}

				// Only '\n' splits rows; a trailing '\r' is removed when each field is trimmed,
				// and a line of just '\r' counts as empty.
				string[] lines = htmlPageBuf.Split(rowDelimiter);
				int lineNumber = 0;
				string[] mLine = { "", "" };

				for (int i = 0; i < lines.Length; i++)
				{
					if (lines[i].Trim().Length == 0)
					{
						// ignore empty lines
						continue;
					}

					lineNumber++;
					// The delimiter is chosen from the first non-empty line only: tab when it has
					// a tab but no comma, otherwise comma.
					if (lineNumber == 1)
					{
						if (!lines[i].Contains(@","))
						{
							if (lines[i].Contains("\t"))
							{
								colDelimiter = '\t';
							}
						}
					}

					// Once rs holds more than one column, lines without the delimiter are skipped;
					// the count includes columns rs held before this call, so it can skip the
					// header line too.
					if ((rs.column.items.Count > 1) && (!lines[i].Contains(colDelimiter.ToString())))
					{
						continue;
					}

					galrarix.Query.Data.RowItem rowItem = new galrarix.Query.Data.RowItem();

					mLine = galrarix.Library.Strings.DelimitedCSVList(lines[i], colDelimiter);

					// cell list
					for (int ii = 0; ii < mLine.Length; ii++)
					{
						rowItem.Add(mLine[ii].Trim());
					}

					// column labels?
					if (lineNumber == 1)
					{
						// The header replaces any existing columns. Each column is built from its
						// label, or T plus its 1-based position when blank, together with T plus
						// that position, so the header ",Price" gives (T1, T1) and (Price, T2).
						rs.column.items.Clear();
						int xCol = 0;
						foreach (galrarix.Query.Data.CellItem cell in rowItem.cell)
						{
							xCol++;
							if (cell.value.ToString().Trim().Length == 0)
							{
								// null
								rs.column.items.Add(new galrarix.Query.Data.ColumnItem("T" + xCol.ToString(), "T" + xCol.ToString()));
							}
							else
							{
								rs.column.items.Add(new galrarix.Query.Data.ColumnItem(cell.value.ToString().Trim(), "T" + xCol.ToString()));
							}
						}
					}
					else
					{
						// add to data
						rs.row.items.Add(rowItem);
					}
				}

				// date filling
				if (yFinance)
				{
					// Rebuilds the first cell of each row as a DateTime. A value starting with "a"
					// is a count of seconds after dtNull once the "a" is removed; any other value
					// is ignored, and the previous row's time plus interval is used. With interval
					// 86400, "a1000" then "1" give dtNull plus 1000 seconds, then one day later. A
					// first row without "a" counts on from the starting value set here.
					DateTime dtNow = galrarix.Library.Data.ValDate(DateTime.UtcNow);
					DateTime dtNull = new DateTime(1970, 1, 1);
					for (int r = 0; r < rs.row.items.Count; r++)
					{
						string data = rs.row.items[r].cell[0].value.ToString();
						if (data.StartsWith("a"))
						{
							double sec = galrarix.Library.Data.ValDouble(data.Replace("a", ""));
							// A count that ValDouble does not read as positive resets the time to
							// dtNull itself.
							if (sec > 0)
							{
								dtNow = dtNull.AddSeconds(sec);
							}
							else
							{
								dtNow = dtNull;
							}
						}
						else
						{
							dtNow = dtNow.AddSeconds(interval);
						}
						rs.row.items[r].cell[0].value = dtNow;
					}
				}
			}
			catch
			{
				// A failure leaves rs empty rather than half filled.
				rs.column.items.Clear();
				rs.row.items.Clear();
				return false;
			}
			return true;
		}

		public bool _SystemQueryCascade(System.Guid userSessionID, galrarix.Query.Command.Item queryItem, galrarix.Query.Command.Objects.MainDetails queryMainDetails)
		{
			try
			{
				string cacheCode = "";
				// default 3 minutes = 180
				string minutes = "3";
				// =================
				// BUILD CACHE CODE 
				// =================
				galrarix.Query.Command.Item cascadeQueryItem = queryItem.OptionsQueryCascadeGet();
				if (cascadeQueryItem == null)
				{
					queryItem.status.category = galrarix.Query.Status.Category.Error;
					queryItem.status.message = "Query Cascade parent query not set!";
					return false;
				}

				galrarix.Query.Process process = new galrarix.Query.Process(_core);
				// Totals are on when the serialized query mentions the RowTotalLevel code path;
				// the flag is copied onto the parent query and adds a leading RowTotalLevel column
				// to the table.
				bool calcTotals = ((queryItem.ToString().Contains("\"/RowTotalLevel\"")));

				// always show
				if (cascadeQueryItem.options == null)
				{
					cascadeQueryItem.options = new galrarix.Query.Command.Options();
				}
				cascadeQueryItem.options.calcTotals = calcTotals;

				galrarix.Query.Command.FilterItem lookupCacheMin;
				if (queryItem.filter.FindCodePath("/CacheQueryMin", out lookupCacheMin))
				{
					// A blank value or <ALL> keeps the three-minute default; any other text,
					// numeric or not, goes into the cache key as written.
					if ((lookupCacheMin.items[0].value.ToString().Trim().Length > 0) && (!lookupCacheMin.items[0].value.ToString().Trim().Equals("<ALL>")))
					{
						minutes = lookupCacheMin.items[0].value.ToString();
					}
				}

				cascadeQueryItem.cascade = null;	// cascade the children could create weird cache purges?
				// Because the key hashes the parent text together with the minutes, the same
				// parent cached for different minutes gets separate entries.
				cacheCode = "QueryCascade_" + galrarix.Library.Data.HashSHA1(galrarix.Library.Data.HashMD5(cascadeQueryItem.ToString() + "_" + minutes));

				// is it in cache?
				try
				{
					// A hit needs the same code, deadWood false and an expiresAt not yet past. An
					// exception while scanning is swallowed, and the query then runs as on a miss.
					foreach (galrarix.Schema.Cache.Item cachedQuery in _core._webPageTableCache.items)
					{
						if (cachedQuery.code.Equals(cacheCode))
						{
							if (!cachedQuery.deadWood)
							{
								if (cachedQuery.expiresAt.CompareTo(DateTime.Now) >= 0)
								{
									lock (cachedQuery)
									{
										// CACHE HIT
										cachedQuery.code = cacheCode;
										// The cached create block is spliced first and copied to
										// the debug text; the insert block follows and reaches the
										// debug text only when it is under 10000 characters.
										queryMainDetails.sqlStatement.command = queryMainDetails.sqlStatement.command.Replace("[_sqlCreateBlock]", cachedQuery.buffer);
										if (queryItem.debug)
										{
											if (queryMainDetails.dataResults.debug == null)
											{
												queryMainDetails.dataResults.debug = new galrarix.Query.Data.Debug();
											}
											queryMainDetails.dataResults.debug.sqlCommand = queryMainDetails.sqlStatement.command;	// for the debug stats
										}

										queryMainDetails.sqlStatement.command = queryMainDetails.sqlStatement.command.Replace("[_sqlInsertBlock]", cachedQuery.buffer2);
										if (queryItem.debug)
										{
											if (cachedQuery.buffer2.Length < 10000)
											{
												queryMainDetails.dataResults.debug.sqlCommand = queryMainDetails.sqlStatement.command;	// for the debug stats
											}
										}
										queryItem.status.category = galrarix.Query.Status.Category.OK;
										return true;
									}
								}
							}
						}
					}
				}
				catch
				{
				}

				// ====================
				// NOT IN CACHE - VALID
				// ====================

				// Run the cascade query
				galrarix.Query.Data.Results rs;
				// On failure, the parent's status replaces queryItem's and no cache entry is
				// written.
				if (!process.Execute(userSessionID, cascadeQueryItem, true, out rs))
				{
					queryItem.status = cascadeQueryItem.status;
					return false;
				}

				// completed fine BUILD SQL MEMORY TABLE
				string sqlField = "";
				// RowTotalLevel comes first when totals are on, matching the order in which each
				// row's values are written below.
				if (calcTotals)
				{
					sqlField += "[RowTotalLevel] tinyint";
				}

				foreach (galrarix.Query.Data.ColumnItem column in rs.column.items)
				{
					if (sqlField.Length > 0)
					{
						sqlField += ",\n";
					}

					// columns that had /:#GrpTotals removed to accommodate the client?
					if (column.uniqueCode.Contains(":#"))
					{
						// The column name is the unique code cut before its first ':#', so
						// Sales:#GrpTotals becomes [Sales]; a ']' inside a name is doubled so it
						// stays within the brackets.
						string tmp1 = galrarix.Library.Strings.MidZ(column.uniqueCode, 0, column.uniqueCode.IndexOf(":#"));
						sqlField += @"[" + tmp1.Replace("]", "]]") + "] ";
					}
					else
					{
						sqlField += @"[" + column.uniqueCode.Replace("]", "]]") + "] ";
					}
					// Date-typed strings become int, other strings nvarchar(max), Time becomes
					// datetime, Boolean tinyint, Integer bigint, Currency money, other numbers
					// float, and anything else nvarchar(max). The continue only leaves the switch
					// and moves on to the next column.
					switch (column.dataTypeBase)
					{
						case galrarix.Schema.Field.CalDataTypeBase.String:
							if (column.dataType == galrarix.Schema.Field.CalDataType.Date)
							{
								sqlField += "int ";
							}
							else
							{
								sqlField += "nvarchar(max) ";
							}
							continue;
						case galrarix.Schema.Field.CalDataTypeBase.Time:
							sqlField += "datetime ";
							continue;
						case galrarix.Schema.Field.CalDataTypeBase.Number:
							if (column.dataType == galrarix.Schema.Field.CalDataType.Boolean)
							{
								sqlField += "tinyint ";
							}
							else if (column.dataType == galrarix.Schema.Field.CalDataType.Integer)
							{
								sqlField += "bigint ";
							}
							else if (column.dataType == galrarix.Schema.Field.CalDataType.Currency)
							{
								sqlField += "money ";
							}
							else
							{
								sqlField += "float ";
							}
							continue;
						default:
							sqlField += "nvarchar(max) ";
							continue;
					}
				}

				string memorySql = "DECLARE @twt TABLE (\r\n" + sqlField + ")\r\n";
				// Capacity allows ten characters per cell, kept between 10000 and 150000; 50 rows
				// by 5 columns gives 2500 and so starts at 10000.
				int RowItemLength = rs.row.items.Count * 10 * rs.column.items.Count;	// generous initialization
				if (RowItemLength < 10000)
				{
					RowItemLength = 10000;
				}
				else if (RowItemLength > 150000)
				{
					RowItemLength = 150000;
				}
				StringBuilder insertSql = new StringBuilder(RowItemLength);
				insertSql.Append("insert into @twt values");
				int xInsert = 0;
				string lcalNum = "";
				int rowCategoryLevel = 0;
				foreach (galrarix.Query.Data.RowItem rowItem in rs.row.items)
				{
					// A new insert statement starts after every 901 rows, keeping each VALUES list
					// below SQL Server's limit of 1000 row constructors; each row already ends in
					// a newline, so no separator is needed.
					if (xInsert > 900)
					{
						insertSql.Append("insert into @twt values");
						xInsert = 0;
					}
					if (xInsert >= 1)
					{
						insertSql.Append(",");
					}
					xInsert++;

					insertSql.Append("(");

					// calc the cat level for calcTotals?
					rowCategoryLevel = 0;
					// The level is 0 for a row with no cat, 1 when cat holds a {T: marker, and
					// otherwise one more than GetCategoryLevel.
					if (rowItem.cat.Length > 0)
					{
						if (rowItem.cat.Contains("{T:"))
						{
							rowCategoryLevel = 1;
						}
						else
						{
							rowCategoryLevel = rowItem.GetCategoryLevel() + 1;
						}
					}

					if (calcTotals)
					{
						if (rowCategoryLevel == 0)
						{
							insertSql.Append("0");
						}
						else
						{
							insertSql.Append(rowCategoryLevel);
						}
					}

					for (int ti = 0; ti < rs.column.items.Count; ti++)
					{
						// A comma goes before the first cell only when the RowTotalLevel value has
						// already been written.
						if (calcTotals || ti > 0)
						{
							insertSql.Append(",");
						}
						if (rowItem.cell[ti].value == null)
						{
							insertSql.Append("null");
						}
						else
						{
							switch (rs.column.items[ti].dataTypeBase)
							{
								case galrarix.Schema.Field.CalDataTypeBase.String:
									if (rs.column.items[ti].dataType == galrarix.Schema.Field.CalDataType.Date)
									{
										// remove slash
										lcalNum = rowItem.cell[ti].value.ToString().Replace("/", "");
										// On total or category rows, a value that is empty or
										// does not start with a digit, such as a label, is stored
										// as null so it cannot break the typed column. The Time
										// and Number checks below do the same, a number after its
										// minus sign.
										if (rowCategoryLevel > 0)
										{
											if (lcalNum.Length == 0 || (lcalNum.ToString().Substring(0, 1).CompareTo("0") < 0) || (lcalNum.Substring(0, 1).CompareTo("9") > 0))
											{
												insertSql.Append("null");
												continue;
											}
										}
										// On ordinary rows, a value that is empty after its
										// slashes are removed becomes 0, and one that is not a
										// whole number becomes null; 1/2/3 becomes 123.
										if (lcalNum.Length == 0)
										{
											insertSql.Append("0");
										}
										else
										{
											long dayNum;
											if (long.TryParse(lcalNum.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out dayNum))
											{
												insertSql.Append(dayNum.ToString(CultureInfo.InvariantCulture));
											}
											else
											{
												insertSql.Append("null");
											}
										}
									}
									else
									{
										// An empty string is written as the literal ''; other
										// strings go through SqlNChar.
										if (rowItem.cell[ti].value.ToString().Length == 0)
										{
											insertSql.Append("''");
										}
										else
										{
											insertSql.Append(galrarix.Library.Data.SqlNChar(rowItem.cell[ti].value));
										}
									}
									continue;
								case galrarix.Schema.Field.CalDataTypeBase.Time:
									if (rowCategoryLevel > 0)
									{
										if (rowItem.cell[ti].value.ToString().Length == 0 || (rowItem.cell[ti].value.ToString().Substring(0, 1).CompareTo("0") < 0) || (rowItem.cell[ti].value.ToString().Substring(0, 1).CompareTo("9") > 0))
										{
											insertSql.Append("null");
											continue;
										}
									}
									lcalNum = galrarix.Library.Data.SqlDateTime(rowItem.cell[ti].value);
									// A midnight time is written as a date alone and keeps its
									// closing quote, because " 00:00:00" is removed only when it
									// ends the text.
									if (lcalNum.EndsWith(" 00:00:00'"))
									{
										lcalNum = lcalNum.Replace(" 00:00:00", "");
									}
									insertSql.Append(lcalNum);
									continue;
								case galrarix.Schema.Field.CalDataTypeBase.Number:
									if (rowCategoryLevel > 0)
									{
										if (rowItem.cell[ti].value.ToString().TrimStart('-').Length == 0 || (rowItem.cell[ti].value.ToString().TrimStart('-').Substring(0, 1).CompareTo("0") < 0) || (rowItem.cell[ti].value.ToString().TrimStart('-').Substring(0, 1).CompareTo("9") > 0))
										{
											insertSql.Append("null");
											continue;
										}
									}
									if (rs.column.items[ti].dataType == galrarix.Schema.Field.CalDataType.Boolean)
									{
										if (galrarix.Library.Data.IsYes(rowItem.cell[ti].value))
										{
											insertSql.Append("1");
										}
										else
										{
											insertSql.Append("0");
										}
									}
									else
									{
										lcalNum = galrarix.Library.Data.SqlNum(rowItem.cell[ti].value);
										// Trims zero padding from SqlNum's text: "7.000000"
										// becomes "7", and "12.500000" loses four zeros to become
										// "12.50".
										if (lcalNum.EndsWith(".000000"))
										{
											lcalNum = lcalNum.Substring(0, lcalNum.IndexOf("."));
										}
										else if (lcalNum.EndsWith("0000") && lcalNum.Contains("."))
										{
											lcalNum = lcalNum.Substring(0, lcalNum.Length - 4);
										}
										insertSql.Append(lcalNum);
									}
									continue;
								default:
									insertSql.Append(galrarix.Library.Data.QuoteProtect(rowItem.cell[ti].value.ToString(), "'"));
									continue;
							}
						}
					}
					insertSql.Append(")\n");
				}
				// With no rows, the lone insert header is dropped, so the insert marker is
				// replaced by nothing.
				if (rs.row.items.Count == 0)
				{
					insertSql.Clear();
				}
				queryMainDetails.sqlStatement.command = queryMainDetails.sqlStatement.command.Replace("[_sqlCreateBlock]", memorySql);	// for the debug stats
				// On a miss, a new Debug object replaces any earlier one. It first holds the
				// command with only the create block spliced, then the full command when the
				// insert text is under 5000 characters.
				queryMainDetails.dataResults.debug = new galrarix.Query.Data.Debug();
				queryMainDetails.dataResults.debug.sqlCommand = queryMainDetails.sqlStatement.command;	// for the debug stats
				queryMainDetails.sqlStatement.command = queryMainDetails.sqlStatement.command.Replace("[_sqlInsertBlock]", insertSql.ToString());
				
				if (insertSql.Length < 5000)
				{
					queryMainDetails.dataResults.debug.sqlCommand = queryMainDetails.sqlStatement.command;	// for the debug stats
				}

				bool updatedCacheItem = false;
				// The cache lifetime in seconds is the minutes times 60 when that is positive,
				// otherwise 180; "10" gives 600, while "0" falls back to 180.
				double minutesDouble = 3 * 60;
				if ((minutes.Length > 0) && (galrarix.Library.Data.ValDouble(minutes) > 0))
				{
					minutesDouble = galrarix.Library.Data.ValDouble(minutes) * 60;
				}

				_core._webPageTableCache.CleanExpired(false);

				// Lifetimes under one second, such as 0.01 minutes giving 0.6 seconds, are not
				// cached. An entry with the same code, even one that is expired or dead, is
				// refreshed in place under its lock; otherwise a new one is added, which also
				// happens if the scan throws.
				if (minutesDouble >= 1)
				{
					try
					{
						foreach (galrarix.Schema.Cache.Item cachedQuery in _core._webPageTableCache.items)
						{
							if (cachedQuery.code.Equals(cacheCode))
							{
								lock (cachedQuery)
								{
									cachedQuery.code = cacheCode;
									cachedQuery.buffer = memorySql;	// create table memory table part 1
									cachedQuery.buffer2 = insertSql.ToString();	// part 2
									cachedQuery.expiresAt = DateTime.Now.AddSeconds(minutesDouble);
									cachedQuery.created = DateTime.Now;

									cachedQuery.deadWood = false;	// not yet being used or invalidated
								}
								updatedCacheItem = true;
								break;
							}
						}
					}
					catch
					{
					}

					if (!updatedCacheItem)
					{
						galrarix.Schema.Cache.Item newOffer = new galrarix.Schema.Cache.Item(cacheCode, memorySql, insertSql.ToString(), "", minutesDouble);
						_core._webPageTableCache.CleanExpired(false);
						_core._webPageTableCache.Add(newOffer);
					}
				}
				return true;
			}
			catch (Exception ex)
			{
				// The message carries the full serialized query after the exception text.
				queryItem.status.category = galrarix.Query.Status.Category.Error;
				queryItem.status.message = "Query Cascade error " + ex.Message + "\r\n\r\n" + queryItem.ToString();
				return false;
			}
		}

		/// <summary>
		/// Same as the four-argument overload, discarding whether the repeater path was taken.
		/// </summary>
		public bool _SystemMsTeamsExecute(System.Guid userSessionID, galrarix.Query.Command.Item queryItem, galrarix.Query.Command.Objects.MainDetails queryMainDetails)
		{
			bool rtn;
			return this._SystemMsTeamsExecute(userSessionID, queryItem, queryMainDetails, out rtn);
		}

		/// <summary>
		/// Requires a /UrlLinkTeams filter. When /Repeater has an active sub query, a clone runs
		/// once per repeater value with that value placed in its link and repeater filter, the rows
		/// are gathered, and repeatSoDataSetDone is set. Otherwise the work passes to
		/// _SystemMsTeamsExecute2.
		/// </summary>
		public bool _SystemMsTeamsExecute(System.Guid userSessionID, galrarix.Query.Command.Item queryItem, galrarix.Query.Command.Objects.MainDetails queryMainDetails, out bool repeatSoDataSetDone)
		{
			repeatSoDataSetDone = false;
			galrarix.Query.Command.FilterItem lookup;
			galrarix.Query.Command.FilterItem lookupLink;
			if (!queryItem.filter.FindCodePath("/UrlLinkTeams", out lookupLink))
			{
				queryItem.status = new galrarix.Query.Status.Item(galrarix.Query.Status.Category.Error
						, ""
						, queryMainDetails.LanguageTextGet("Required") + ": "
						+ queryMainDetails.LanguageTextGet("ChannelLink")
						, "");
				return false;
			}
			
			if (queryItem.filter.FindCodePath("/Repeater", out lookup))
			{
				if (lookup.attributes.SubQueryActive())
				{
					// repeater active
					repeatSoDataSetDone = true;

					galrarix.Query.Command.Item repeaterItem = queryItem.Clone(false);

					repeaterItem.filter.FindCodePath("/UrlLinkTeams", out lookupLink);

					string unencodedUrl = lookupLink.items[0].value.ToString();
					string codePath = lookup.items[0].value.ToString();
					string suggestedInLink = "{@" + lookup.name + "}";

					// URL convert
					if (!unencodedUrl.Contains(suggestedInLink))
					{
						// When the link lacks the {@name} placeholder, a <in> marker becomes the
						// placeholder, and so does the repeater's code path text when it is longer
						// than two characters; with repeater name Item, ".../<in>" becomes
						// ".../{@Item}".
						if (unencodedUrl.Contains("<in>"))
						{
							unencodedUrl = unencodedUrl.Replace("<in>", suggestedInLink);
						}

						// must find code path and replace with sub query "in"
						if (codePath.Length > 2)
						{
							if (unencodedUrl.Contains(codePath))
							{
								unencodedUrl = unencodedUrl.Replace(codePath, suggestedInLink);
							}
						}
					}

					galrarix.Query.Command.FilterItem repeaterLookup;
					repeaterItem.filter.FindCodePath("/Repeater", out repeaterLookup);	// it will NOT find codePath eg /ITEM
					// The clone's repeater becomes a plain filter with one value, which the loop
					// overwrites with each repeater value under the Equal operator.
					repeaterLookup.attributes.subQuery = null;
					repeaterLookup.items.Clear();
					repeaterLookup.items.Add(new galrarix.Query.Command.FilterValue(""));

					galrarix.Query.Process process = new galrarix.Query.Process(_core);
					galrarix.Query.Data.Results rsAccumulator = null;
					foreach (galrarix.Query.Command.FilterValue fv in lookup.items)
					{
						string url = unencodedUrl;
						// The URL-encoded value replaces the placeholder; without a placeholder,
						// it is appended to the end of the link.
						if (url.Contains(suggestedInLink))
						{
							url = unencodedUrl.Replace(suggestedInLink, galrarix.Library.Strings.UrlEncode(fv.value.ToString()));
						}
						else
						{
							url += galrarix.Library.Strings.UrlEncode(fv.value.ToString());
						}
						// lookupLink was re-pointed at the clone's /UrlLinkTeams, so this sets the URL
						// the clone runs with.
						lookupLink.items[0].value = url;
						galrarix.Query.Data.Results rs = null;

						// substitute repeaterLookup
						repeaterLookup.items[0].value = fv.value;
						repeaterLookup.op = galrarix.Query.Command.FilterOperator.Equal;

						if (!process.Execute(userSessionID, repeaterItem, true, out rs))
						{
							// The first failing run's status is passed to the caller.
							queryItem.status = repeaterItem.status;
							return false;
						}

						// Until some run returns rows, each result is only a candidate first
						// result, and later runs append their rows to it. With the
						// <ValidationRequiresExecute> hint, the method returns true right after
						// the first run, without setting dataResults.
						if (rsAccumulator == null)
						{
							if (rs != null && rs.row != null && rs.row.items.Count > 0)
							{
								rsAccumulator = rs;
							}

							// Special Query/AttributeOption - execute only once - for NON repeater/subquery command usage too
							if (queryItem.options == null || !queryItem.options.hints.Contains("<ValidationRequiresExecute>"))
							{
								continue;
							}
							return true;
						}
						else
						{
							if (rs != null && rs.row != null && rs.row.items.Count > 0)
							{
								foreach (galrarix.Query.Data.RowItem row in rs.row.items)
								{
									rsAccumulator.row.Add(row);	// add rows called
								}
							}
						}
					}

					// dataResults keeps its earlier value when no run returned rows.
					if (rsAccumulator != null)
					{
						queryMainDetails.dataResults = rsAccumulator;
					}
					return true;
				}
			}

			return this._SystemMsTeamsExecute2(userSessionID, queryItem, queryMainDetails);
		}
	}
}
