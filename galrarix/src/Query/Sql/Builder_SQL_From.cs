/*
 * Builds the FROM clause of the generated SQL into _sql.from, starting from the query's main table
 * as the seed and adding a join for each table that the filters, outputs and security roles reach.
 * Joins are first collected into _sql.tableList through BuildSqlSectionFromJoinListCheck, with
 * tableCount passed by ref so each new table gets the next number. When the cache dataset mode is
 * off and a filter is a series filter, a lookup fetches that filter's values and turns them into a
 * "select … union select …" derived table aliased J00X. That derived table is left-outer-joined to
 * the seed, so every series value gets a row even where no data matches. Each table's join text is
 * then written once, with any apply-to-join-only filters merged into its ON condition. Any failure
 * sets _queryItem.status and makes the method return false.
 */
using System;

using galrarix.Library;
using galrarix.Schema;
using galrarix.Query.Command;
using galrarix.Query.Data;
using galrarix.Query.Command.Objects;
using galrarix.Query.Status;
using galrarix.Query.Library;
using Field = galrarix.Schema.Field;

namespace galrarix.Query.Sql
{
	public partial class Builder
	{
		// Line break between the parts of the FROM clause and of its status messages.
		const string _Lf = "\r\n";

        /// <summary>
        /// Returns true once _sql.from holds the full FROM clause. Returns false when a
        /// field-comparison filter names a code path that cannot be resolved, when the security
        /// step throws, or when any other exception escapes; in each case _queryItem.status
        /// describes the problem.
        /// </summary>
        public bool BuildSqlSectionFrom()
		{
			string blockBeginString = null;
			string blockFrom = null;
			string joinBlockBeginString = null;
			string joinBlockFrom = null;

			try
			{
				// Table numbers start at 1. The seed takes 1 through the post-increment, which
				// leaves 2 for the first table that the join checks add.
				int tableCount = 1;
				// Set when any filter is apply-to-join-only. It switches on the pass further down
				// that folds such filters into a join's ON text instead of leaving them for the
				// WHERE clause.
				bool tableJoinNone = false;

				//*** get seed table ----
				string sqlSeriesConnect = "";
				
				// The seed is read back as the first list entry, so it is the main table only when
				// the table list is empty at this point.
				_sql.tableList.Add(new TableItem(tableCount++, _queryMainDetails.table));
				TableItem tableItemSeed = _sql.tableList.items[0];

				// This stays String when no series filter is found, so the later type branches
				// fall through to their default handling.
				Field.CalDataType seriesFieldDataType = Field.CalDataType.String;
				// Set when the series field is calculated as a Date and also stored as an SQL
				// Date. The series join then wraps the root field in DatePart syntax before
				// comparing it to SC1.
				bool bitSeriesNumericDateTimeHack = false;
				// One pass serves two jobs: it detects series filters, and it makes sure each
				// non-series filter's table is joined.
				for (int filterIndex = 0; filterIndex < _queryItem.filter.items.Count; filterIndex++)
				{
					if (_localCacheDatasetMode == false)
					{

						// Field Series
						if(_queryItem.filter.items[filterIndex].IsSeries())
						{
							// Resets the series state before it is filled in below. An index of -1
							// means no output column has been matched yet, and a later series
							// filter overwrites an earlier one.
							_seriesMode = true;
							_seriesOutputUseWhere = false;
							_seriesOutputIndex = -1;
							_seriesOutput2Index = -1;
							_seriesOutput3Index = -1;
							_seriesFieldItemDetails = null;
							_seriesFieldItem = null;

							Lookup seriesLookup = new Lookup(_core);
							seriesLookup.filterOptionsEnforce = true;

							// The lookup runs on queryItemSeries. Its filter options have the
							// series marker stripped in the try block below, so the lookup sees
							// plain filters.
							Query.Command.Item queryItemSeries = _queryItem.Clone();
							Query.Command.Item queryItemSeriesDone;
							string tempInput = "";

							// tempInput is the tail added to every generated select row. Oracle
							// needs "from dual" and HANA needs "from dummy" for a select without a
							// table, while the other platforms only need a line break.
							switch(_platform)
							{
								case Connection.Platform.MsSQLMDF:
									tempInput = _Lf;
									break;
								case Connection.Platform.Oracle:
									tempInput = " from dual" + _Lf;
									break;
								case Connection.Platform.Other when IsPlatformCode("HANA"):
									if (IsPlatformCode("HANA"))
									{
										tempInput = " from dummy" + _Lf;
									}
									break;
								default:
									tempInput = _Lf;
									break;
							}

							try
							{
								for (int i = 0; i < queryItemSeries.filter.items.Count; i++)
								{
									if (queryItemSeries.filter.items[i].IsSeries())
									{
										// Removes the "[_Series:]" marker from every series
										// filter's options, not only from the one at filterIndex.
										queryItemSeries.filter.items[i].attributes.options = queryItemSeries.filter.items[i].attributes.options.Replace("[_Series:]", "");
									}
								}

								// On success the lookup's result rows become the series values.
								// Whether it succeeds or not, control reaches the continue below,
								// so a series filter never adds a join of its own.
								if (seriesLookup.Execute(_queryMainDetails.userSession.ID, queryItemSeries, filterIndex, out queryItemSeriesDone))
								{
									Results dataResults = ((MainDetails)queryItemSeriesDone.details).dataResults;
									// The capacity is only an estimate of about 200 characters per
									// result row.
									System.Text.StringBuilder sqlRows = new System.Text.StringBuilder((dataResults.row.items.Count * 200));
									string sqlRow1 = "";
                                    string sqlRowLine = "";

                                    //*** get data type *****

									seriesFieldDataType = Library.Filter.GetDataType(_queryItem.filter.items[filterIndex]);
									_seriesFieldItemDetails = _queryItem.filter.items[filterIndex].details as ItemDetails;
									_seriesFieldItem = _queryItem.filter.items[filterIndex];

									if (seriesFieldDataType == Field.CalDataType.Date && _seriesFieldItemDetails != null && _seriesFieldItemDetails.field.sql.dataType == Field.SqlDataType.Date)
									{
										bitSeriesNumericDateTimeHack = true;
									}

									//*** Add Extra Fields ****

									int columnCount;
									int rowCount;
									string tempValue;

									// For a Time or DateTime series with a single column, hourly
									// values get an EndTime column holding the next hour. For
									// example, "07:00" gives ValInt("07") + 1 = 8, which becomes
									// "08:00", and "23:00" becomes "24:00".
									if (seriesFieldDataType == Field.CalDataType.Time || seriesFieldDataType == Field.CalDataType.DateTime)
									{
										if (dataResults.column.items.Count == 1)
										{
											// An empty result throws on items[0]; the empty catch
											// then leaves the columns unchanged.
											try  //if the number of columns is less then the if fails.
											{
												tempValue = dataResults.row.items[0].cell[0].value.FormatObject();
												if (tempValue.EndsWith(":00"))
												{
													foreach (RowItem row in dataResults.row.items)
													{
														tempValue = row.cell[0].value.FormatObject();
														int endHour = galrarix.Library.Data.ValInt(tempValue.MidZ(0, 2)) + 1;
														tempValue =  endHour.ToString("00") + ":00";  //factor for midnight behind by an hour!!
														row.cell.Add(new CellItem(tempValue));
													}
													dataResults.column.Add(new ColumnItem("EndTime", "EndTime"));
												}
											}
											catch	{}
										}
									}
									else if (seriesFieldDataType == Field.CalDataType.Date || seriesFieldDataType == Field.CalDataType.Date)
									{
										// For a date-only series with a single column, each row
										// gets an EndTime equal to the next row's start date when
										// that date is not earlier. Otherwise it gets the start
										// date plus the last positive gap, so with rows a week
										// apart the last row ends seven days after its own start.
										if (dataResults.column.items.Count == 1)
										{
											try //if the number of columns is less then the if fails.
											{
												tempValue = dataResults.row.items[0].cell[0].value.FormatObject();
												if (tempValue.Contains(":") == false)
												{
													DateTime startDate;
													DateTime nextStartDate;

													int rowIndex = -1;
													// days starts at 1, so a single-row series spans one
													// day. It keeps the last positive gap for the rows
													// that follow.
													double days = 1;
													bool nextStartFound = false;

													foreach (RowItem row in dataResults.row.items)
													{
														rowIndex++;
														nextStartFound = false;

														startDate = row.cell[0].value.FormatObject().ValDate();

														try
														{
															if (rowIndex < (dataResults.row.items.Count - 1))
															{
																nextStartDate = dataResults.row.items[rowIndex + 1].cell[0].value.ValDate();
																if (nextStartDate.CompareTo(startDate) >= 0)
																{
																	TimeSpan gap = nextStartDate.Subtract(startDate);
																	if (gap.TotalDays > 0)
																	{
																		days = gap.TotalDays;
																	}
																	nextStartFound = true;
																	tempValue = nextStartDate.ToString("yyyy-MM-dd");  //factor for midnight behind by an hour!!
																	row.cell.Add(new CellItem(tempValue));
																}
															}
														}
														catch	{}
														// Reached for the last row, for a next date that is
														// earlier, or when reading the next date threw.
														if (nextStartFound == false)
														{
															DateTime endDate = startDate.AddDays(days);
															tempValue = endDate.ToString("yyyy-MM-dd");  //factor for midnight behind by an hour!!
															row.cell.Add(new CellItem(tempValue));
														}
													}
													dataResults.column.Add(new ColumnItem("EndTime", "EndTime"));
												}
											}
											catch	{}
										}
									}
									

									//*** Build Series Sql ******

									columnCount = dataResults.column.items.Count;
									// At most three columns are used, and they become SC1, SC2 and
									// SC3 in the derived table.
									if (columnCount > 3)
									{
										columnCount = 3;
									}
									rowCount = -1;
									foreach (RowItem row in dataResults.row.items)
									{
										sqlRow1 = "";
										rowCount++;
										for (int rowValuesIndex = 0; rowValuesIndex < columnCount; rowValuesIndex++)
										{
											sqlRowLine = row.cell[rowValuesIndex].value.FormatObject();

											// Checks only the first column. On the first row a
											// value of "<ALL>", "" or "<null>" is dropped, and on
											// any row a value shaped "#[…]" is dropped. Breaking
											// at index 0 leaves sqlRow1 empty, so the whole row is
											// skipped.
											if (rowValuesIndex == 0 && 
												(
												(rowCount == 0 && (
																			sqlRowLine.Equals("<ALL>") ||
																			sqlRowLine.Length == 0 ||
																			sqlRowLine.Equals("<null>")))
												 ||
												(sqlRowLine.StartsWith("#[") && sqlRowLine.EndsWith("]"))
												)
												)
											{
												break;
											}

											if (sqlRow1.Length > 0)
											{
												sqlRow1 += ",";
											}

											// Picks the literal form by series type. Date values
											// use SqlDate, Time and DateTime values (including the
											// "HH:00" EndTime strings) become char literals,
											// Period has its own rules, and anything else gets the
											// unicode prefix plus a char literal.
											if (seriesFieldDataType == Field.CalDataType.Date)
											{
												sqlRow1 += sqlRowLine.SqlDate();
											}
											else if (seriesFieldDataType == Field.CalDataType.Date)
											{
												sqlRow1 += sqlRowLine.SqlDateTime();
											}
											else if (seriesFieldDataType == Field.CalDataType.Date)
											{
												sqlRow1 += sqlRowLine.SqlDateTime();
											}
											else if (seriesFieldDataType == Field.CalDataType.Time || seriesFieldDataType == Field.CalDataType.DateTime)
											{
												sqlRow1 += sqlRowLine.SqlChar();
											}
											else if (seriesFieldDataType == Field.CalDataType.Period)
											{
												// A Period stored in an integer column of length 6
												// keeps characters 0–3 and 5–6 of the period text
												// and drops the character at index 4, so a
												// seven-character period becomes six unquoted
												// digits.
												if (_seriesFieldItemDetails.field.sql.dataType == Field.SqlDataType.Integer)
												{
                                                    if (_seriesFieldItemDetails.field.sql.length == 6)
                                                    {
                                                        sqlRowLine = sqlRowLine.ValPeriod().ToString();
                                                        sqlRow1 += sqlRowLine.MidZ(0, 4) + sqlRowLine.MidZ(5, 2);
                                                    }
                                                    else
                                                    {
                                                        sqlRow1 += sqlRowLine.ValPeriod(); //no quotes on integer!
                                                    }
												}
												else
                                                {
                                                    // A non-integer Period column gets the same
                                                    // six-character form when its length is 6, or the
                                                    // full period text otherwise; either way it is
                                                    // quoted.
                                                    if (_seriesFieldItemDetails.field.sql.length == 6)
                                                    {
                                                        sqlRowLine = sqlRowLine.ValPeriod().ToString();
                                                        sqlRow1 += (sqlRowLine.MidZ(0, 4) + sqlRowLine.MidZ(5, 2)).SqlChar();
                                                    }
                                                    else
                                                    {
                                                        sqlRow1 += (sqlRowLine.ValPeriod().ToString()).SqlChar();
                                                    }
												}
											}
											else
											{
												sqlRow1 += _sqlUnicodeN + sqlRowLine.SqlChar();
											}

											// Only the first select that is kept names its
											// columns, because a UNION takes its column names from
											// that first select. A skipped first row therefore
											// passes the aliases on to the next one.
											if (sqlRows.Length == 0)
											{
												sqlRow1 += " as SC" + (rowValuesIndex + 1).ToString();
											}
										}
										
										if (sqlRow1.Length > 0)
										{
											// The first kept row opens with "select" and each
											// later one with "union select". Every row ends with
											// the platform tail chosen above.
											if (sqlRows.Length > 0)
											{
												sqlRow1 = "union select " + sqlRow1 + tempInput;
											}
											else
											{
												sqlRow1 = "select " + sqlRow1 + tempInput;
											}
											// This is a substring test on the text built so far,
											// so a row whose text already appears in it is not
											// added again.
											if (sqlRows.ToString().Contains(sqlRow1) == false)
											{
												sqlRows.Append(sqlRow1);
											}
										}
									}

									// When no row produced a value, this stays empty and no series
									// join is built further down.
									sqlSeriesConnect = sqlRows.ToString();

									//***
									
									for (int outputIndex = 0; outputIndex < _queryItem.output.items.Count; outputIndex++)
									{
										// The output column with the same code path as the series
										// filter becomes the series output. Only the first match
										// is taken.
										if (_queryItem.output.items[outputIndex].codePath.Equals(_queryItem.filter.items[filterIndex].codePath) && _seriesOutputIndex == -1)
										{
											_seriesOutputIndex = outputIndex;
											break;
										}
									}

									string outputOrderField1 = queryItemSeriesDone.tableCode + queryItemSeriesDone.output.items[0].codePath;
									string outputFieldCodePath2 = "";
									string outputFieldCodePath3 = "";

									// The lookup's second and third outputs are written as "/" +
									// table code + code path so they can be compared with the
									// query's output code paths.
									if (queryItemSeriesDone.output.items.Count > 1)
									{
										outputFieldCodePath2 = "/" + queryItemSeriesDone.tableCode + queryItemSeriesDone.output.items[1].codePath;
										if (queryItemSeriesDone.output.items.Count > 2) //  Key and Order By
										{
											outputFieldCodePath3 = "/" + queryItemSeriesDone.tableCode + queryItemSeriesDone.output.items[2].codePath;
										}
									}

									// Second pass over the outputs. An output matching the second
									// lookup column can still become the series output. Numeric
									// outputs whose filter validation method is not Contains
									// become the second and third series outputs.
									for (int outputIndex = 0; outputIndex < _queryItem.output.items.Count; outputIndex++)
									{
										OutputItem outputItem = _queryItem.output.items[outputIndex];
										ItemDetails outputItemDetails = outputItem.details as ItemDetails;

										if (outputItem.codePath.Equals(outputFieldCodePath2) && _seriesOutputIndex == -1)
										{
											_seriesOutputIndex = outputIndex;
										}

										if (outputFieldCodePath2.Length > 0 && outputItem.codePath.Equals(outputFieldCodePath2) && _seriesOutput2Index == -1)
										{
											if (Library.Output.GetDataTypeBase(outputItem) == Field.CalDataTypeBase.Number) //must be numeric
											{
												if (outputItemDetails == null || outputItemDetails.field.behaviour.filter.validationMethod != Field.FilterValidationMethod.Contains)  // the must have Lookup  NOT live
												{
													_seriesOutput2Index = outputIndex;
												}
											}
										}

										if (outputFieldCodePath3.Length > 0 && outputItem.codePath.Equals(outputFieldCodePath3) && _seriesOutput3Index == -1)
										{
											if (Library.Output.GetDataTypeBase(outputItem) == Field.CalDataTypeBase.Number) //must be numeric
											{
												if (outputItemDetails == null || outputItemDetails.field.behaviour.filter.validationMethod != Field.FilterValidationMethod.Contains)  // the must have Lookup  NOT live
												{
													_seriesOutput3Index = outputIndex;
													break;
												}
											}
										}
									}

									// When the second column found no code-path match, outputs are
									// matched by SQL name instead. The alias placeholder is
									// removed and case is ignored, and only outputs that are
									// lookups into the series lookup table are considered.
									if (_seriesOutput2Index == -1 && outputFieldCodePath2.Length > 0)  //no match now look for a match
									{
										MainDetails mainDetails = queryItemSeriesDone.details as MainDetails;
										ItemDetails itemDetails2 = queryItemSeriesDone.output.items[1].details as ItemDetails;
										ItemDetails itemDetails3 = null;
										if (outputFieldCodePath3.Length > 0)
										{
											itemDetails3 = queryItemSeriesDone.output.items[2].details as ItemDetails;
										}

										for (int outputIndex = 0; outputIndex < _queryItem.output.items.Count; outputIndex++)
										{
											// Outputs already taken as the series output or the
											// second series output are passed over, so one column
											// never fills two roles.
											if (_seriesOutputIndex != outputIndex && _seriesOutput2Index != outputIndex)  //prvent duplication
											{
												OutputItem outputItem = _queryItem.output.items[outputIndex];
												ItemDetails outputItemDetails = outputItem.details as ItemDetails;

												if (outputItemDetails != null)
												{
													if (_seriesFieldItemDetails.field != null && outputItemDetails.field.lookup.category == Field.ItemLookupCategory.Lookup && outputItemDetails.field.lookup.linkID.Equals(mainDetails.table.ID))
													{
															if (_seriesOutput2Index == -1 && itemDetails2.field.sql.name.Replace("{_Table.Alias}", "").Equals(outputItemDetails.field.sql.name.Replace("{_Table.Alias}", ""), StringComparison.OrdinalIgnoreCase) && Library.Output.GetDataTypeBase(outputItem) == Field.CalDataTypeBase.Number) //must be numeric
															{
																if (outputItemDetails == null || outputItemDetails.field.behaviour.filter.validationMethod != Field.FilterValidationMethod.Contains)  // the must have Lookup  NOT live
																{
																	_seriesOutput2Index = outputIndex;
																}
															}

															if (_seriesOutput3Index == -1 && itemDetails3 != null && itemDetails3.field.sql.name.Replace("{_Table.Alias}", "").Equals(outputItemDetails.field.sql.name.Replace("{_Table.Alias}", ""), StringComparison.OrdinalIgnoreCase))
															{
																if (Library.Output.GetDataTypeBase(outputItem) == Field.CalDataTypeBase.Number && (outputItemDetails == null || outputItemDetails.field.behaviour.filter.validationMethod != Field.FilterValidationMethod.Contains))
																{ 
																		_seriesOutput3Index = outputIndex;
																}
																// The scan ends at the first output whose SQL name
																// matches the third column, whether or not that
																// output qualifies as numeric.
																break;
															}
													}
												}
											}
										}
									}
								}

								// The series filter is finished here. If an exception escapes the
								// block above, the empty catch lets control fall through to the
								// join handling below for this filter.
								continue;
							}
							catch	{}
						}
					}

					// Free filters and free-type filters add no joins, nor does a system filter that
					// validation leaves without details (/__sysFldRegQueryDatasetCode). Every other
					// filter makes sure its table is joined.
					if (_queryItem.filter.items[filterIndex].op != FilterOperator.None && _queryItem.filter.items[filterIndex].details != null)
					{
						// Only records the flag; the filter's table is still joined on the next
						// line.
						if (_queryItem.filter.items[filterIndex].IsApplyToJoinOnly())
						{
							tableJoinNone = true;
						}

						BuildSqlSectionFromJoinListCheck((ItemDetails)_queryItem.filter.items[filterIndex].details, tableItemSeed, ref tableCount);

						//Filter could be another field comparison
						if (_queryItem.filter.items[filterIndex].items.Count > 0)
						{
							// A first value containing "{Field." compares against another field,
							// so that field's table must be joined too. If its code path cannot be
							// found, the whole build fails with an InvalidMode status.
							if (_queryItem.filter.items[filterIndex].items[0].value != null && _queryItem.filter.items[filterIndex].items[0].value.Contains("{Field."))
							{
								if (Filter.IsFilterFieldComparison(_queryItem.filter.items[filterIndex].items[0].value))
								{
									if (_queryItem.filter.items[filterIndex].op != FilterOperator.None && _queryItem.filter.items[filterIndex].op != FilterOperator.None && _queryItem.filter.items[filterIndex].op != FilterOperator.None)
									{
										string codePath = Filter.FilterFieldComparisonGetCodePath(_queryItem.filter.items[filterIndex].items[0].value);

										if (_queryMainDetails.FindCodePath(codePath, out ItemDetails itemDetails, _queryItem, _queryMainDetails, _queryItem.status, _resolver))
										{
											BuildSqlSectionFromJoinListCheck(itemDetails, tableItemSeed, ref tableCount);
										}
										else
										{
											// The status is created on demand, and each new
											// message is separated from earlier ones by a line
											// break.
											if (_queryItem.status == null)
											{
												_queryItem.status = new galrarix.Query.Status.Item();
											}
											_queryItem.status.category = galrarix.Query.Status.Category.InvalidMode;

											if (_queryItem.status.message.Length > 0)
											{
												_queryItem.status.message += _Lf;
											}
											_queryItem.status.message += "Invalid Filter CodePath in Field Comparison " + _queryItem.filter.items[filterIndex].items[0].value;
											return false;
										}
									}
								}
								// Once the first value is a field reference, the second value is
								// not checked.
								continue;
							}

							//Filter could be another field comparison
							if (_queryItem.filter.items[filterIndex].items.Count > 1)
							{
								if (_queryItem.filter.items[filterIndex].items[1].value != null && _queryItem.filter.items[filterIndex].items[1].value.Contains("{Field."))
								{
									if (Filter.IsFilterFieldComparison(_queryItem.filter.items[filterIndex].items[1].value) && _queryItem.filter.items[filterIndex].op != FilterOperator.None && _queryItem.filter.items[filterIndex].op != FilterOperator.None && _queryItem.filter.items[filterIndex].op != FilterOperator.None)
									{
										string codePath = Filter.FilterFieldComparisonGetCodePath(_queryItem.filter.items[filterIndex].items[1].value);

										if (_queryMainDetails.FindCodePath(codePath, out ItemDetails itemDetails, _queryItem, _queryMainDetails, _queryItem.status, _resolver))
										{
											BuildSqlSectionFromJoinListCheck(itemDetails, tableItemSeed, ref tableCount);
										}
										else
										{
											if (_queryItem.status == null)
											{
												_queryItem.status = new galrarix.Query.Status.Item();
											}
											_queryItem.status.category = galrarix.Query.Status.Category.InvalidMode;

											if (_queryItem.status.message.Length > 0)
											{
												_queryItem.status.message += _Lf;
											}
											_queryItem.status.message += "Invalid Filter CodePath in Field Comparison " + _queryItem.filter.items[filterIndex].items[1].value;
											return false;
										}
									}
								}
							}
						}
					}
				}

				// Every remaining output joins its table, unless the query runs in local cache
				// dataset mode.
				if (_localCacheDatasetMode == false)
				{

					for (int outputIndex = 0; outputIndex < _queryItem.output.items.Count; outputIndex++)
					{
						OutputItem outputItem = _queryItem.output.items[outputIndex];

						Query.Command.OutputFunction outputFunction = outputItem.function;

						// Expression, drill-link and sub-query outputs are resolved outside this
						// SQL and need no table join.
						if (outputFunction == Query.Command.OutputFunction.Expression || outputFunction == Query.Command.OutputFunction.DrillLink || outputFunction == Query.Command.OutputFunction.SubQuery)
						{
							continue;
						}

						ItemDetails outputItemDetails = (ItemDetails)outputItem.details;

						BuildSqlSectionFromJoinListCheck(outputItemDetails, tableItemSeed, ref tableCount);
					}
				}


				//Security ---------------------------

				if (galrarix.Query.Library.SecurityRole._cache != null && galrarix.Query.Library.SecurityRole._cache.active == true)
				{
					try
					{
						galrarix.Query.Library.SecurityRole.LoadCheck(_core);

						if (galrarix.Query.Library.SecurityRole._cache.matchProductList.Contains("[" + _queryItem.productCode + "]") == true && galrarix.Query.Library.SecurityRole.UserSessionRequiresSecurity(_core, _queryMainDetails.userSession) == true)
						{
							bool bitApply = false;
							bool bitRandD = false;   //rollups and details

							// Security applies when any table already in the join list has its
							// code listed for this product.
							for (int tableIndex = 0; tableIndex < _sql.tableList.items.Count; tableIndex++)
							{
								if (_sql.tableList.items[tableIndex].tableItem != null && galrarix.Query.Library.SecurityRole._cache.matchCodePathList.Contains("[" + _queryItem.productCode + "," + _sql.tableList.items[tableIndex].tableItem.code + ",") == true)
								{
									bitApply = true;
									break;
								}
							}

							try
							{
								// bitRandD marks a query that has a nested-path filter (one with a
								// "/" after the first character) which is either free or set to
								// "<ALL>". Such queries join any secured tables those filters
								// reach.
								foreach (galrarix.Query.Command.FilterItem filter in _queryItem.filter.items)
								{
									if (filter.codePath.Length > 2 && filter.codePath.IndexOf("/", 1) > 0)
									{
										if (filter.op == galrarix.Query.Command.FilterOperator.None || filter.items[0].value.Equals("<ALL>"))
										{
											bitRandD = true;
											break;
										}
									}
								}
							}
							catch	{}

							if (bitRandD == true)
							{
								try
								{
									foreach (galrarix.Query.Command.FilterItem filter in _queryItem.filter.items)
									{
										if (filter.codePath.StartsWith("/") && filter.codePath.Length > 2 && filter.codePath.IndexOf("/", 1) > 0)
										{
											ItemDetails itemDetails = filter.details as ItemDetails;
											if (itemDetails != null && itemDetails.table != null)
											{
												bool bitTableInCodePath = false;
												foreach (TableItem table in _sql.tableList.items)
												{
													if (table.tableItem.ID.Equals(itemDetails.table.ID))
													{
														bitTableInCodePath = true;
														break;
													}
												}
												// Tables that are not yet joined but are listed for
												// security are joined here, so that their role
												// conditions have a table to act on.
												if (bitTableInCodePath == false && galrarix.Query.Library.SecurityRole._cache.matchCodePathList.Contains("[" + _queryItem.productCode + "," + itemDetails.table.code + ",") == true)
												{
													BuildSqlSectionFromJoinListCheck(itemDetails, tableItemSeed, ref tableCount);
													bitApply = true;
												}
											}
										}
									}
								}
								catch	{}
							}

							// A product on the super list gets security even when none of its
							// joined tables is listed.
							if (bitApply == false && galrarix.Query.Library.SecurityRole._cache.matchProductSuperList.Contains("[" + _queryItem.productCode + "]") == true)
							{
								bitApply = true;
							}

							if (bitApply == true)
							{
								bool bitFilter = false;
								// Role conditions are tried without defaults first. The default
								// roles are applied only when that produced no filter and the
								// cached list has defaults.
								BuildSqlSectionWhereSecurityRoles(false, tableItemSeed, ref tableCount, out bitFilter);
								if (bitFilter == false && galrarix.Query.Library.SecurityRole._cache.list != null && galrarix.Query.Library.SecurityRole._cache.list.hasDefaults == true)
								{
									BuildSqlSectionWhereSecurityRoles(true, tableItemSeed, ref tableCount, out bitFilter);
								}
							}
						}
					}
					catch (Exception errSecurity)
					{
						// Security errors are reported as their own status and stop the build.
						_queryItem.status = new Status.Item(galrarix.Query.Status.Category.ErrorInternal, "", errSecurity.Message, this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
						return false;
					}
				}


				// SQL buidling -------------------------------

				bool bitJoinBrackets = false;
				int joinBracketCount = 0;  //count is 2 or 3 more in most cases (dont count the master table first table)

				// On these platforms every join is wrapped in parentheses. The placeholder written
				// before the seed is later replaced by one "(" for each closed join; ACE.OLEDB is
				// the Access database engine provider, which needs nested joins written this way.
				if (_platform == Connection.Platform.MsSQLMDF)
				{
					bitJoinBrackets = true;
				}
				else if(_platform == Connection.Platform.Other && IsPlatformCode("Enigma2"))
                {
					if(_queryMainDetails != null && _queryMainDetails.connDetails != null && _queryMainDetails.connDetails.connectionString.Contains("ACE.OLEDB"))
                    {
						bitJoinBrackets = true;
					}
                }

				// The seed's SQL name has its alias placeholder filled in and is then followed by
				// the alias itself.
				string sqlSeriesSection1 = tableItemSeed.tableItem.sql.name.Replace("{_Table.Alias}", tableItemSeed.alais) + " " + tableItemSeed.alais + _Lf;

				if (sqlSeriesConnect.Length > 0 && _seriesFieldItemDetails != null)
				{
                    // This marker stands in the ON clause for the root series field; this method
                    // itself does not substitute it.
                    String sqlSeriesFirstJunk = "/*_RootSeriesField_*/";
                   
					// The series values become a derived table J00X that drives the query, with
					// the seed table left-outer-joined to it so that every series value survives.
					sqlSeriesSection1 = "(" + sqlSeriesConnect + ") J00X" + _Lf + "left outer join " + sqlSeriesSection1 + " /*_seriesSecStart*/ ";

					// A Date series matches exactly on SC1, and uses the DatePart form when the
					// field is stored as an SQL Date.
					if (seriesFieldDataType == Field.CalDataType.Date)
					{
						if (bitSeriesNumericDateTimeHack == true)
						{
							BuildSyntax(Syntax.DatePart, ref sqlSeriesFirstJunk, Field.SqlDataType.Date);
						}
						sqlSeriesSection1 += " on " + sqlSeriesFirstJunk + " = J00X.SC1";
					}
					else if (seriesFieldDataType == Field.CalDataType.Date || seriesFieldDataType == Field.CalDataType.Date)
					{
						if (sqlSeriesSection1.Contains("as SC2"))
						{
							sqlSeriesSection1 += " on " + sqlSeriesFirstJunk + " >= J00X.SC1 AND " + sqlSeriesFirstJunk + " < J00X.SC2 ";
						}
						else
						{
							BuildSyntax(Syntax.DatePart, ref sqlSeriesFirstJunk, Field.SqlDataType.Date);
							sqlSeriesSection1 += " on " + sqlSeriesFirstJunk + " = J00X.SC1";
						}
					}
					else if (seriesFieldDataType == Field.CalDataType.Time || seriesFieldDataType == Field.CalDataType.DateTime)
					{
						BuildSyntax(Syntax.TimePart, ref sqlSeriesFirstJunk, Field.SqlDataType.Date);
						if (sqlSeriesSection1.Contains("as SC2"))
						{
							sqlSeriesSection1 += " on " + sqlSeriesFirstJunk + " >= J00X.SC1 AND " + sqlSeriesFirstJunk + " < J00X.SC2 ";
						}
						else
						{
							sqlSeriesSection1 += " on " + sqlSeriesFirstJunk + " = J00X.SC1";
						}
					}
					else
					{
						// Any other series type joins on plain equality with SC1.
						sqlSeriesSection1 += " on " + sqlSeriesFirstJunk + " = J00X.SC1";
					}

					// The start and end markers enclose the series ON condition within the FROM
					// text.
					sqlSeriesSection1 += " /*_seriesSecEnd*/" + _Lf;
				}


				if (bitJoinBrackets == true)
				{
                    _sql.from = "FROM" + _Lf + "[_joinBrackets] " + sqlSeriesSection1;
                }
                else
                {
					_sql.from = "FROM" + _Lf + sqlSeriesSection1;
				}


				string frameworkPackagesFolder = "";
				if (_sql.from.Contains ("/*"))
				{
					if (_sql.from.Contains("/*ConnectionSwitch:"))
					{
						string sqlFromSwitch = _sql.from;
						if (galrarix.Query.Library.Product.ConnectionSwitch(_core, ref sqlFromSwitch, out frameworkPackagesFolder))
						{
							galrarix.Schema.Product.Item product;
							if (_core.product.FindCodeFuzzy (frameworkPackagesFolder, out product))
							{
								_queryMainDetails.connDetails = product.connection.GetPrimaryConnection (product.connectionTemplate);
								ConnectionDetailsSet();
							}
						}
					}

					// Each marked block is taken out and its text is appended after the FROM text.
					// The loop handles at most 100 blocks.
					if (_sql.from.Contains ("/*MoveSQLBlockAfterTableAliasBegin*/"))
					{
						for (int j = 0; j < 100; j++)
						{
							if (Strings.FindBlock(true, "/*MoveSQLBlockAfterTableAliasBegin*/", "/*MoveSQLBlockAfterTableAliasEnd*/", ref _sql.from, out blockBeginString, out blockFrom) == false)
							{
								break;
							}
							_sql.from = _sql.from.Replace(blockBeginString, "") + blockFrom + _Lf;
						}
					}
				}


				// Holds the normalised join texts already written, with whitespace groomed,
				// lower-cased and one per line. A join whose text appears in it again is not
				// written twice.
				string tableJoinProccessedList = "";

				string sqlJoin;

				string sqlJoinSimple;

				for (int tableIndex = 0; tableIndex < _sql.tableList.items.Count; tableIndex++)
				{
					var table = _sql.tableList.items[tableIndex];

					// A table is skipped when it has no join text or when its join text already
					// appears verbatim in the FROM clause.
					if (table.sqlJoin.Length > 0 && _sql.from.Contains(table.sqlJoin) == false)
					{
						sqlJoin = table.sqlJoin;
                        // Field placeholders are filled from the table's join field. Both
                        // spellings of "Original" are accepted.
                        if (table.fieldItem != null && sqlJoin.Contains ("{_Field."))
                        {
                            sqlJoin = sqlJoin.Replace("{_Field.SQL.Name}", table.fieldItem.sql.name);
                            sqlJoin = sqlJoin.Replace("{_Field.SQL.Orginal.Name}", table.fieldItem.sql.orginal.name);
                            sqlJoin = sqlJoin.Replace("{_Field.SQL.Original.Name}", table.fieldItem.sql.orginal.name);
                        }
                        sqlJoinSimple = sqlJoin.GroomWhiteSpace ().ToLower ();

						if (tableJoinProccessedList.Length == 0 || tableJoinProccessedList.Contains(sqlJoinSimple) == false)
						{
							tableJoinProccessedList += sqlJoinSimple + _Lf;

							// Apply-to-join-only filters for this table are collected into
							// sqlWhere and then appended to its ON condition.
							if (tableJoinNone == true)
							{
								//Quick and Dirty Join with Filter.ApplyToJoinOnly

								string sqlFilter = "";
								// These are declared outside the filter loop, so a linked join or
								// alias found for one filter carries over to the filters after it.
								string sqlWhere = "";
								string sqlWhereLinked = "";
								string sqlWhereLinkedAlias = "";

								for (int filterIndex = 0; filterIndex < _queryItem.filter.items.Count; filterIndex++)
								{
									try
									{
                                        FilterItem filter = _queryItem.filter.items[filterIndex];
                                       
										if (filter.op == FilterOperator.None) //If Boolean.Not yet wrapped
										{
											continue;
										}

										if (filter.IsApplyToJoinOnly() == false)
										{
											continue;
										}
                                       
										ItemDetails filterDetails = filter.details as ItemDetails;
                                        

										if (filterDetails == null)
										{
											continue;
										}
                       
										//Convert use of field code path (with the missing /Table)
										if (filterDetails.field.sql.join.Length > 0)
										{
                                            sqlWhereLinked = filterDetails.field.sql.join;
                                        }
										else if (filterDetails.field.linkID.Equals(Guid.Empty) == false)
										{
											//check that its a lookup and that its join it on its own, if not then skip it.
											Field.Item field2;
											bool joinMatchIndexIsIssue = false;
											if (filterDetails.table.field.FindID(filterDetails.field.linkID, out field2))
											{
													if (field2.sql.join.Length > 0)
												{
                                                    sqlWhereLinked = field2.sql.join;
                                                    for (int i = 0; i < _sql.tableList.items.Count; i++)
													{
														if (_sql.tableList.items[i].fieldItem != null && _sql.tableList.items[i].fieldItem.ID == filterDetails.field.linkID)
														{
															// The linked lookup field must belong to the very
															// table being written. If it belongs to another
															// table, this filter is skipped for this join.
															if (i != tableIndex)  //lookup can on lookup table.field must be on the lookup otherwise it something wrong (defintion or code issue)
															{
																joinMatchIndexIsIssue = true;
															}
                                                            else
                                                            {
                                                                // lookup is on  same field.
                                                                sqlWhereLinkedAlias = _sql.tableList.items[i].alais;
                                                            }
                                                            break;
                                                        }
													}
												}
											}
												if (joinMatchIndexIsIssue)
												{
													//Sometimes this is a mismatch based on input query and expect output from split schema removing fields from tables.
													continue;
												}
										}


										//*** check the the Query Filter Match the that Format -------

										sqlFilter = filterDetails.field.sql.name;

										// A filter belongs to this join when its code path
										// contains the join's unique code and its table code
										// matches. Otherwise it is kept only if it is a linked
										// field whose alias was found.
										if (filter.codePath.Contains(table.joinUniqueCode + "/") == false || filterDetails.table.code.Equals(table.tableItem.code) == false)
										{
											//The Filter/CodePath is not on the table.  it must be on a Linked Join off the table, then its OK.
											if (filterDetails.field.linkID.Equals(Guid.Empty) || sqlWhereLinkedAlias.Length == 0)
											{
												//abort -- this not the join needed.
												continue;
											}
										}

										if (sqlFilter.Contains("{?"))
										{
											//Dont want any output repacments to replace terms that are biult int later.
											if (sqlFilter.Contains("{?SQL."))
											{
												sqlFilter = sqlFilter.Replace("{?SQL.Section.Select}", "0");
												sqlFilter = sqlFilter.Replace("{?SQL.Section.Where}", "1");
												sqlFilter = sqlFilter.Replace("{?SQL.Section.Writeback}", "0");
												sqlFilter = sqlFilter.Replace("{?SQL.Section.GroupBy}", "0");

												if (testMode)
												{
													sqlFilter = sqlFilter.Replace("{?SQL.TestMode}", "1");
												}
												else
												{
													sqlFilter = sqlFilter.Replace("{?SQL.TestMode}", "0");
												}
											}
											if (sqlFilter.Contains("{?Output."))
											{
												sqlFilter = sqlFilter.Replace("{?Output.Mode}", "\"None\"");
											}
										}

										bool nestedFieldProccess = false;

										// Fields without "{?Filter." get their aliases before the
										// where text is built. The others get them afterwards,
										// further down.
										if (sqlFilter.Contains("{?Filter.") == false)
										{
											nestedFieldProccess = true;
											if (BuildSqlFieldAlais(ref sqlFilter, filterDetails) == false)
											{
												continue;
											}
										}

										// Constants such as "0…", "null" or quoted strings are
										// dropped unless they mention an alias J00 to J09 and
										// contain a dot. For example, "'x'" is skipped, while a
										// quoted expression that uses "J01.col" is kept.
										if (sqlFilter.StartsWith("0") || sqlFilter.Equals("null") || sqlFilter.StartsWith("'") || sqlFilter.StartsWith(_sqlUnicodeN + "'"))
                                        {
											if (sqlFilter.Contains("J00") == false &&
												sqlFilter.Contains("J01") == false &&
												sqlFilter.Contains("J02") == false &&
												sqlFilter.Contains("J03") == false &&
												sqlFilter.Contains("J04") == false &&
												sqlFilter.Contains("J05") == false &&
												sqlFilter.Contains("J06") == false &&
												sqlFilter.Contains("J07") == false &&
												sqlFilter.Contains("J08") == false &&
												sqlFilter.Contains("J09") == false)
											{ 
												//Constat Constat Numerics, Nulls and strings are No Value.
												continue;
											}
											if (sqlFilter.Contains(".") == false)
											{
												//Constat Constat Numerics, Nulls and strings are No Value.
												continue;
											}
										}

										if (BuildSqlFieldWhere(ref sqlFilter, filter, filterDetails, false) == false)
										{
											continue;
										}

										// The condition must mention this table's alias or the
										// linked alias; otherwise it belongs to another join.
										if (sqlFilter.Contains(table.alais) == false)
										{
											if (sqlWhereLinkedAlias.Length == 0 || sqlFilter.Contains(sqlWhereLinkedAlias) == false)
											{
												continue; //Not matching linked field
											}
										}
										//*** apply the parsed Field Where Clause ---------------

										if (nestedFieldProccess == false)
										{
											// Here an alias failure aborts the whole FROM build,
											// unlike the first alias pass, which only skips the
											// filter.
											if (BuildSqlFieldAlais(ref sqlFilter, filterDetails) == false)
											{
												return false;
											}

											//aborted as now blank
											if (sqlFilter.StartsWith("0") || sqlFilter.Equals("null") || sqlFilter.StartsWith("'") || sqlFilter.StartsWith(_sqlUnicodeN + "'"))
											{
												//Constat Constat Numerics, Nulls and strings are No Value.
												continue;
											}
										}

										// The filter's own bracket counts are kept, so grouped OR
										// conditions stay grouped inside the ON text.
										if (filter.attributes.bracketOpen > 0)
										{
											for (int bracketIndex = 1; bracketIndex <= filter.attributes.bracketOpen; bracketIndex++)
											{
												sqlFilter = "( " + sqlFilter;
											}
										}
										if(filter.attributes.bracketClose > 0)
										{
											for (int bracketIndex = 1; bracketIndex <= filter.attributes.bracketClose; bracketIndex++)
											{
												sqlFilter += " )";
											}
										}

										// The first condition stands alone. After that, Or logic
										// joins with OR and any other logic joins with AND.
										if (sqlWhere.Length == 0)
										{
											sqlWhere = sqlFilter;
										}
										else
										{
											if (filter.attributes.logic == Logic.Or)
											{
												sqlWhere += " OR " + sqlFilter;
											}
											else
											{
												sqlWhere += " AND " + sqlFilter;
											}
										}
									}
									catch	{}
								}

								if (sqlWhere.Length > 0)
								{
									bool sqlWhere2AvoidedADD = false;
									// When the linked join text resolves to the same SQL as
									// another table's join, that table's join text is not added
									// again. sqlJoin goes through BuildSqlSectionFromTableJoin and
									// then receives the condition, and the search stops at the
									// first such table.
									if (sqlWhereLinked.Length > 0)
									{
										//lookup.field
										try
										{
											for (int i = 0; i < _sql.tableList.items.Count; i++)
											{
												TableItem table2 = _sql.tableList.items[i];
												if (table2.sqlJoin.Length == 0)
												{
													continue; //that table Alais check that its set."
												}
												// The resolver is pointed at table2 so its
												// placeholders resolve against that table. It stays
												// pointed at the last table examined.
												_resolver._tableItem = table2.tableItem;

												//compare with different resolver _tableItem aliases that what in Where we use for SQL join
												string sqlWhereLinkedParsed = sqlWhereLinked;
												if (sqlWhereLinkedParsed.Contains("{"))
												{
													_resolver.Parse(ref sqlWhereLinkedParsed);
													if (sqlWhereLinkedParsed.Contains("{_"))
													{
														// {_Table.Alias} takes the table's second alias and
														// {_Join.Alias} takes its join alias. These are the
														// same substitutions made for table2's join text
														// below, so the two texts can be compared for
														// equality.
														sqlWhereLinkedParsed = sqlWhereLinkedParsed.Replace("{_Table.Alias}", table2.alais2).Replace("{_Join.Alias}", table2.alais);

														if (sqlWhereLinkedParsed.Contains("{_Join.Table.SQL.Name}"))
														{
															sqlWhereLinkedParsed = sqlWhereLinkedParsed.Replace("{_Join.Table.SQL.Name}", table2.tableItem.sql.name);
															_resolver.Parse(ref sqlWhereLinkedParsed);
														}
														if (table2.tableItem != null && sqlWhereLinkedParsed.Contains("{_Table."))
														{
															sqlWhereLinkedParsed = sqlWhereLinkedParsed.Replace("{_Table.SQL.Name}", table2.tableItem.sql.name);

															sqlWhereLinkedParsed = sqlWhereLinkedParsed.Replace("{_Table.SQL.Orginal.Name}", table2.tableItem.sql.orginal.name);
															sqlWhereLinkedParsed = sqlWhereLinkedParsed.Replace("{_Table.SQL.Original.Name}", table2.tableItem.sql.orginal.name);
															sqlWhereLinkedParsed = sqlWhereLinkedParsed.Replace("{_Table.SQL.Orginal.Schema}", table2.tableItem.sql.orginal.schema);
															sqlWhereLinkedParsed = sqlWhereLinkedParsed.Replace("{_Table.SQL.Original.Schema}", table2.tableItem.sql.orginal.schema);
														}
													}
												}

												string sqlJoin2 = table2.sqlJoin;
												if (sqlJoin2.Contains("{"))
												{
													_resolver.Parse(ref sqlJoin2);

													if (sqlJoin2.Contains("{_"))
													{ 
														sqlJoin2 = sqlJoin2.Replace("{_Table.Alias}", table2.alais2).Replace("{_Join.Alias}", table2.alais);
														if (sqlJoin2.Contains("{_Join.Table.SQL.Name}"))
														{
															sqlJoin2 = sqlJoin2.Replace("{_Join.Table.SQL.Name}", table2.tableItem.sql.name);
															_resolver.Parse(ref sqlJoin2);
														}
														if (table2.tableItem != null && sqlJoin2.Contains("{_Table."))
														{
															sqlJoin2 = sqlJoin2.Replace("{_Table.SQL.Name}", table2.tableItem.sql.name);

															sqlJoin2 = sqlJoin2.Replace("{_Table.SQL.Orginal.Name}", table2.tableItem.sql.orginal.name);
															sqlJoin2 = sqlJoin2.Replace("{_Table.SQL.Original.Name}", table2.tableItem.sql.orginal.name);
															sqlJoin2 = sqlJoin2.Replace("{_Table.SQL.Orginal.Schema}", table2.tableItem.sql.orginal.schema);
															sqlJoin2 = sqlJoin2.Replace("{_Table.SQL.Original.Schema}", table2.tableItem.sql.orginal.schema);
														}
													}
												}

												//remove the redundant SQL we have an alais for!!
												if (sqlJoin2.Equals(sqlWhereLinkedParsed))
												{
													sqlWhere2AvoidedADD = true;
													BuildSqlSectionFromTableJoin(table, ref sqlJoin, ref tableJoinProccessedList, ref joinBracketCount, bitJoinBrackets);
													sqlJoin = sqlJoin + " \r\nAND ( " + sqlWhere + " )\r\n";
													break; //rewriet the new replacement sql join above
												}
											}
										}
										catch	{}
									}

									
									// Otherwise the collected condition is added to this table's
									// own join as "AND ( … )".
									if (sqlWhere2AvoidedADD == false)
									{
										sqlJoin += " \r\nAND ( " + sqlWhere + " )\r\n";
									}
								}
							}
							
							

							// The join is collapsed onto a single line. Each marked block is then
							// moved to just before the first " ON " that follows the join's " J0"
							// alias, and the block is dropped when there is no such alias or no "
							// ON ".
							if (sqlJoin.Contains("/*MoveSQLBlockAfterTableAliasBegin*/"))
							{
								sqlJoin = sqlJoin.Replace("\t", " ").Replace("  ", " ").Replace("  ", " ").Replace("\r", "\n").Replace("\n\n", "\n").Replace("\n\n", "\n").Replace("\n", " ");

								for (int j = 0; j < 100; j++)
								{
									if (Strings.FindBlock(true, "/*MoveSQLBlockAfterTableAliasBegin*/", "/*MoveSQLBlockAfterTableAliasEnd*/", ref sqlJoin, out joinBlockBeginString, out joinBlockFrom) == false)
									{
										break;
									}
									int pos = sqlJoin.IndexOf (" J0");
									if (pos <= 0) 
									{
										sqlJoin = sqlJoin.Replace(joinBlockBeginString, "");
                                    }
                                    else
                                    {
										if(sqlJoin.IndexOf(" ON ") <= 0)
                                        {
											sqlJoin = sqlJoin.Replace(joinBlockBeginString, "");
										}
                                        else
                                        {
											string tableStringOnly = sqlJoin.MidZ(0, pos).Replace(joinBlockBeginString, "");  //just the table
											string tableString = sqlJoin.MidZ(pos, sqlJoin.Length);
											tableString =  tableString.ReplaceFirst (" ON ", joinBlockFrom + " ON ");
											sqlJoin = tableStringOnly + " " + tableString;  //table.alais very first use. (there is more as We replace ON with and more criteria comes later
										}
                                    }
								}
							}

							// Without brackets, the join is appended with exactly one trailing
							// line break. With brackets, each join closes with ")" and is counted,
							// so two joins turn the placeholder into "((".
							if (bitJoinBrackets == false)
							{
								if (sqlJoin.EndsWith("\r") || sqlJoin.EndsWith("\n"))
								{
									//New lines before and after could cause extra lines in SQL, We Manager only a single Carriage Return and every else added before and after.
									_sql.from += sqlJoin;
								}
								else
								{
									_sql.from += sqlJoin + _Lf; 
								}
							}
							else
							{
								joinBracketCount++;
								_sql.from += sqlJoin + ")" + _Lf;
							}
						}
					}
					// This is called for every table, including those whose join text was skipped
					// above, and it writes straight into _sql.from.
					BuildSqlSectionFromTableJoin(table, ref _sql.from, ref tableJoinProccessedList, ref joinBracketCount, bitJoinBrackets);
				}

				// The placeholder is replaced by one "(" for each join that was closed, which
				// balances the parentheses.
				if (bitJoinBrackets == true)
				{					
                    string bracketCount = "";
                    for (int i = 1; i <= joinBracketCount; i++)
                    {
                        bracketCount += "(";
                    }
				

					_sql.from = _sql.from.Replace("[_joinBrackets]", bracketCount);
                }

				//Testing
				if (_sql.from.Contains("{?SQL"))
				{
					if (testMode)
					{
						_sql.from = _sql.from.Replace("{?SQL.TestMode}", "1");
					}
					else
					{
						_sql.from = _sql.from.Replace("{?SQL.TestMode}", "0");
					}
				}
				
				return true;
			}
			catch (Exception err)
			{
				// Any unexpected error becomes an internal-error status naming this method, and
				// the FROM build reports failure.
				_queryItem.status = new Status.Item(galrarix.Query.Status.Category.ErrorInternal, "", err.Message, this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
				return false;
			}
		}

	}
}
