using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Diagnostics;
using Newtonsoft.Json;

namespace galrarix.Query
{
	public partial class Process
	{
		private void _ReadRowsTransposeData(int colStart, Command.Item queryItem, Command.Objects.MainDetails queryMainDetails)
		{
			try
			{
				//check for valid column start for transpose to occur
				if (colStart <= 0) {return;}

				//check that what column we are processing is a mux and shift etc
				Data.Results dataResults = queryMainDetails.dataResults;
				// Any missing part of the result set ends the transpose silently with the data
				// unchanged, because the whole method runs inside a catch-all.
				if (dataResults == null || dataResults.row == null || dataResults.row.items == null || dataResults.column == null || dataResults.column.items == null) {return;}
	
				//check for valid column end for transpose to occur
				if (colStart >= dataResults.column.items.Count) {return;}

				//create a new row list to append all the rows when transposing
				Data.RowList newRowList = new Data.RowList();

				//create a new row item for each new tranposed row
				Data.RowItem newRowItem = null;

				// The sum is kept in decimal so that values of any numeric type can be added
				// together before being cast back to the type of the totals cell.
				decimal mainTotals = 0; 

				bool transposeAlready = false;
				for (int i = 0; i < dataResults.column.items.Count; i++)
				{
					// A column coded "_rowCat" marks data that has already been transposed.
					// Returning here leaves the rows unchanged, so a second call cannot split them
					// again.
					if (dataResults.column.items[i].uniqueCode.Equals("_rowCat"))
					{
						transposeAlready = true;
						break;
					}
				}
				if (transposeAlready)
				{
					return;
				}

				//loop all the current rows
				foreach (Data.RowItem currentRow in dataResults.row.items)
				{
					// Each source row becomes one new row per column from colStart on. With 2
					// rows, 5 cells each and colStart 2, this gives 2 × 3 = 6 new rows, each
					// holding cells 0..1, then the column caption, then that column's cell.
					for (int i = colStart; i < currentRow.cell.Count; i++)
					{
						//initialize a new row
						newRowItem = new Data.RowItem();

						//add the category to the new row if there is one
						newRowItem.cat = currentRow.cat;

                        //add the cell items up to the column start to the new row
                        for (int j = 0; j < colStart; j++)
                        {
                            // The leading cells are shared by reference with the source row, not
                            // copied, so every new row made from one source row points at the same
                            // cell objects for columns below colStart.
                            newRowItem.cell.Add(currentRow.cell[j]);
                        }

                        //add the total to the tran totals
                        mainTotals += galrarix.Library.Data.ValDecimal(currentRow.cell[i].value);

						//add the new transpose from index 
						newRowItem.cell.Add(new Data.CellItem(dataResults.column.items[i].caption));

						//add the cell items from column start
						newRowItem.cell.Add(currentRow.cell[i]);

						//add the new row to the row list
						newRowList.Add(newRowItem);
					}
				}

				//add the transposed column data to the data
                try
                {
                    //modify the header by splicing all the other columns and
                    //adding the row cat item into it if we haven't already transosed
                    //which means the _rowCat will have already been added
                    if (!transposeAlready)
                    {
                        // Removing from the end keeps the lower indexes valid, and the loop stops
                        // above colStart, so colStart itself is kept as the single value column
                        // before the category column is inserted at colStart. With 5 columns and
                        // colStart 2, indexes 4 and 3 go, leaving 0, 1 and 2, and "_rowCat" then
                        // sits at 2 with the old column 2 pushed to 3.
                        for (int i = dataResults.column.items.Count - 1; i > (colStart); i--)
                        {
                            dataResults.column.items.RemoveAt(i);
                        }
                        Data.ColumnItem _newColumn = new Data.ColumnItem("Row Category", "_rowCat");
                        dataResults.column.items.Insert(colStart, _newColumn);
                    }
                }
                catch {}

				//rows must have category caregory inserted in the first column
				bool handleTotals = false;
				try
				{
					//check properties are defined on this item
					//add output definition
					for (int i = 0; i < queryItem.output.items.Count; i++)
					{
						// An output already coded "_rowCat" means the output list was reshaped
						// earlier. In that case both the output list and the totals row are left
						// alone.
						if (queryItem.output.items[i].codePath.Equals("_rowCat"))
						{
							handleTotals = true;
							break;
						}
					}

					//do not have previous transpose operation so do it for section
					if (!handleTotals)
					{
						//when we have moved them all then add adjust to output 
						//removing items after colstart cap will be name of column and then results
						for (int i = queryItem.output.items.Count - 1; i > (colStart); i--)
						{
							// The output is marked hidden before it is removed, so anything else
							// still holding a reference to this output item sees it as hidden.
							queryItem.output.items[i].hidden = true;
							queryItem.output.items.RemoveAt(i);
						}

						//row category - output item 
						Command.OutputItem _newOutputItem = new Command.OutputItem("_rowCat", Command.OutputFunction.Expression, 0, "", "Row Category");
						_newOutputItem.name = "_rowCat";

						_newOutputItem.expression = new Command.Expression();
						// The buffer is a quoted string literal, so the evaluator yields the text
						// Row Category for this column.
						_newOutputItem.expression.buffer = "\"Row Category\"";
						// The new output is inserted at colStart, the same index as the new
						// "_rowCat" column, which keeps output index i aligned with data column i.
						queryItem.output.items.Insert(colStart, _newOutputItem);
					}
				}
				catch {}


				//reset the row lists for all the row data
				dataResults.row = newRowList;

                try
                {
                    //fix up row totals if they are present
                    Command.Objects.RowTotals myTotals = queryMainDetails.rowTotals;
                    if (myTotals != null && !handleTotals)
                    {
                        //removing columns for new row 
                        for (int i = myTotals.rowItem.cell.Count - 1; i > (colStart); i--)
                        {
                            // The totals row is trimmed the same way as the header: cells above
                            // colStart are removed and colStart is kept. An empty string cell is
                            // then inserted at colStart to line up with the category column.
                            myTotals.rowItem.cell.RemoveAt(i);
                        }
                        //fix up the total row for number to be a total of all
                        if (myTotals.rowItem.cell[colStart].value != null && galrarix.Library.Data.IsNumeric(myTotals.rowItem.cell[colStart].value))
                        {
                            if (myTotals.rowItem.cell[colStart].value is int)
                            {
                                // The existing cell type decides the conversion. Any numeric type
                                // other than int or double gets the decimal sum as it is.
                                myTotals.rowItem.cell[colStart].value = galrarix.Library.Data.ValInt(mainTotals);
                            }
                            else if (myTotals.rowItem.cell[colStart].value is double)
                            {
                                myTotals.rowItem.cell[colStart].value = galrarix.Library.Data.ValDouble(mainTotals);
                            }
                            else
                            {
                                myTotals.rowItem.cell[colStart].value = mainTotals;
                            }
                        }
                        //add new field 

                        myTotals.rowItem.cell.Insert(colStart, new Data.CellItem(""));
                    }
                }
                catch { }

			}
			catch {}
		}
		private void _ReadRowsDrillLink(Command.Item queryItem, Command.Objects.MainDetails queryMainDetails, Data.RowItem rowItem)
		{
			object linkHash = null;
			//check for a drill link output definition
			for (int i = 0; i < queryItem.output.items.Count; i++)
			{
				// The output index i is also used as the cell index, so outputs and cells are
				// expected to be aligned one to one.
				if (queryItem.output.items[i].function == Command.OutputFunction.DrillLink)
				{
					//get the definition for this row drill link now
					Command.OutputItem o = queryItem.output.items[i];
					// Drill details are built once per output and cached in o.details. Later rows
					// reuse them and only rebuild the row filters.
					Command.Objects.DrillLinkDetails dl = null;

					//get the dirll link object info
					if (o.details == null)
					{
						//create it if it does not exist
						dl = new Command.Objects.DrillLinkDetails(queryItem, true);

						//get user hash from the main details object since that was already calculated
						dl.userHash = Server.User.List.UserTokenCreate(queryMainDetails.userSession, "!!!", 4320);

						//set it for next time
						o.details = dl;
					}
					else
					{
						//we are here because the drill details object actually exists already
						dl = o.details as Command.Objects.DrillLinkDetails;
					}

					//create the row filters in the drill object
					dl.CreateRowFilters(rowItem);

					//get the json for this funciton - runtime calculation for evaluation needed at drill time based on user session
					//since things like some vars and such might need to be resolved
					linkHash = dl.ToString();

					//set it into the object value for returning as this row item cell
					rowItem.cell[i].value = linkHash;
				}
			}
		}
		/// <summary>
		/// Evaluates every output expression for one row and writes the typed results into
		/// rowItem.cell[i], so output index i must match cell index i. State shared across rows
		/// lives in _evalSharedObjects.
		/// </summary>
		public void _ReadRowsExpression(Command.Item queryItem, Command.Objects.MainDetails queryMainDetails, Data.RowItem rowItem, bool totalRowMode, bool subQueryFilterMode)
		{
			//expression support objects
			object value = null;

			// Per-row state is reset before any expression runs. _rowSkip is set true only later,
			// by a "_format:" text result containing rowvisible=false.
			_evalSharedObjects.CurrentRow = rowItem;
			_evalSharedObjects._rowSkip = false;
			_evalSharedObjects.core = _core;
			_evalSharedObjects._restUsid = _restUsid;
			
			// On the first row PreviousRow is filled with the null-default value of each column
			// type, so expressions that read the previous row get typed defaults instead of an
			// out-of-range index.
			if (_evalSharedObjects.StartOfReport)
			{
				//create the previous row for each column that we have
				_evalSharedObjects.PreviousRow = new Data.RowItem();
				foreach (Data.ColumnItem columnItem in queryMainDetails.dataResults.column.items)
				{
					_evalSharedObjects.PreviousRow.Add(galrarix.Library.Types.GetNullDefaultValue(columnItem.dataType));
				}
				
                // Email settings from the environment service take priority, and the product
                // metadata is the fallback.
                if (Client.Settings.EnvironmentService.serviceItem != null)
                {
                    _evalSharedObjects.emailSettings = Client.Settings.EnvironmentService.serviceItem.email;
                }
                else
                {
				_evalSharedObjects.emailSettings = _core.client.settings.metadata.product.email;
				}

				_evalSharedObjects.dataResults = queryMainDetails.dataResults;
				_evalSharedObjects.queryItem = queryItem;
			}

			//row logic and skipping support - reset for this row
			Command.Expression _evalExpression = null;
			_evalSharedObjects.reportRowsHideSection = true;
			bool _noExpression = false;
			bool _isNoExpression = false;
			if (_reportRows != null)
			{
				// On text logic lines no expression is evaluated; each cell that would have been
				// evaluated is set to null further down.
				if (_reportRows.logicLineType.Equals("text"))
				{
					_isNoExpression = true;
				}
			}

			//loop through each of the column items and resolve the expression if there is one
			for (int i = 0; i < queryItem.output.items.Count; i++)
			{ 
				//reset
				_noExpression = false;

				//check the row logic and other row handling options
				if (_reportRows != null)
				{
					if (queryItem.output.items[i].function == Command.OutputFunction.Expression)
					{
						if (subQueryFilterMode)
						{
							//this might have been excluded as a wasteful resource for this mode
							try
							{
								Command.Objects.OutputListDetails olDetails = (Command.Objects.OutputListDetails)queryItem.output.details;
								// Outputs listed as excluded for sub-query filter mode are skipped
								// entirely, and their cells keep their existing values. This check
								// is repeated in the branch below because that branch is reached
								// when _reportRows is null.
								if (olDetails.evelExpressionFeedsSubQueryExclude.Length > 0 && olDetails.evelExpressionFeedsSubQueryExclude.Contains("{%" + queryItem.output.items[i].name + "}"))
								{
									//skip this output in this mode
									continue;
								}
							}
							catch { }
						}
						//check for other processing requirements
						if (queryItem.output.items[i].expression.ContainsPhrase("usereportingrowstotals"))
						{
							//this is a row logic item expression record - do not execute this - just set the bool that it exists
							_noExpression = true;
						}
                        else if (queryItem.output.items[i].dataType == Schema.Field.CalDataType.Integer || queryItem.output.items[i].dataType == Schema.Field.CalDataType.Decimal || queryItem.output.items[i].dataType == Schema.Field.CalDataType.Decimal || queryItem.output.items[i].dataType == Schema.Field.CalDataType.Currency)
                        {
                            //when we have columns from the parent query itself we push into the sub query
                            try
                            {
                                // Only a bare reference with no comma or arithmetic operator
                                // qualifies. The scan result is cached in the output's tag: true
                                // means skip evaluation and false means already checked.
                                if  (queryItem.output.items[i].expression.ContainsPhrase(",") == false
                                     && queryItem.output.items[i].expression.ContainsPhrase("*") == false
                                     && queryItem.output.items[i].expression.ContainsPhrase("/") == false
                                     && queryItem.output.items[i].expression.ContainsPhrase("+") == false
                                     && queryItem.output.items[i].expression.ContainsPhrase("-") == false)
                                {
                                    if (queryItem.output.items[i].tag != null && queryItem.output.items[i].tag is bool)
                                    {
                                        if ((bool)(queryItem.output.items[i].tag) == true)
                                        {
                                            _noExpression = true;
                                        }
                                    }
                                    else
                                    {
                                       //resolve the name for this field as we have {OutpuName} inside the sub query we need to copy the main query value into the sub query for the "#" character row phrase
                                       string _compareResolve = queryItem.output.items[i].expression.buffer.Trim();
                                       queryItem.output.items[i].tag = false;
                                        // Only outputs that come before this one are searched. A
                                        // match with a non-text output marks this numeric output
                                        // as fed from an earlier column.
                                        for (int ii = 0; ii < i; ii++)
                                        {
                                            {
                                                if (_compareResolve.Contains("{%" + queryItem.output.items[ii].name + "}"))
                                                {
                                                    //we only handle numbers - no string concatination
                                                    if (Query.Library.Output.GetDataTypeBase(queryItem.output.items[ii]) != Schema.Field.CalDataTypeBase.String)
                                                    {
                                                        _noExpression = true;
                                                        queryItem.output.items[i].tag = true;
                                                        break;
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                            catch { }
                        }
                    }
				}

				//get expression if one exists for this query item 
                if (_reportRows != null && _reportRows.active && (_reportRows.isTotalRow || _reportRows.isHideRow || _reportRows.isHiddenRow) && _noExpression)
				{
					try
					{
						if (_reportRows.isTotalRow)
						{
							//we have request for totality of row - use mode 1 on the RowLogicTotalRange function
							_evalExpression = new Command.Expression();
							// The output index is passed so that the row-logic function works on
							// this column, for example RowLogicTotalRange( 3,"") for output 3.
							_evalExpression.buffer = "RowLogicTotalRange( " + i.ToString() + ",\"\")" ;
						}
						else if (_reportRows.isHideRow)
						{
							//we have request for this row to be hidden - use mode 1 on the RowLogicHideRange function
							_evalExpression = new Command.Expression();
							_evalExpression.buffer = "RowLogicHideRange( " + i.ToString() + ",\"\")" ;
						}
						else if (_reportRows.isHiddenRow)
						{
							//check for a row logic application based on this item
							if (_reportRows.logicCell.Contains("<LF:"))
							{
								//this signifies this is a row logic on which we determine 
								_evalExpression = new Command.Expression();
								_evalExpression.buffer = "RowLogicHiddenRange( " + i.ToString() + ",\"\")" ;
							}
							else
							{
								//just get the expression for an output item
								if (queryItem.output.items[i].function == Command.OutputFunction.Expression)
								{
									//get the expression into the evel execution pipeline
									_evalExpression = queryItem.output.items[i].expression;
								}
								else
								{
									//do no further evel processing - no reason for it as this item is not part of the row handling feature
									continue;
								}
							}
						}
					}
					catch { }
				}
                else if (queryItem.output.items[i].function == Command.OutputFunction.Expression)
                {
					if (subQueryFilterMode)
					{
						//this might have been excluded as a wasteful resource for this mode
						try
						{
							Command.Objects.OutputListDetails olDetails = (Command.Objects.OutputListDetails)queryItem.output.details;
							if (olDetails.evelExpressionFeedsSubQueryExclude.Length > 0 && olDetails.evelExpressionFeedsSubQueryExclude.Contains("{%" + queryItem.output.items[i].name + "}"))
							{
								//skip this output in this mode
								continue;
							}
						}
						catch { }
					}

                    //get the expression into the evel execution pipeline
                    _evalExpression = queryItem.output.items[i].expression;
                }
                else
                {
					//nothintg to do - no expression or function to handmedow the expression
					continue;
				}
                
				//check to see if this output item has expression that we should resolve in evel
				if (!_evalExpression.ContainsSqlOverride())
				{
					//when we are in total row mode we only process each output that has the phrase "includetotalrows"
					//because that is the mechanism you use to write a specific value to the total row when you have a custom calculation
					//to put in the total row and in no other situation - so we skip execution of evel in this "totalRowMode"
					//when the phrase is not present - but still map through each item in case we have to resolve the data type
					//as we go through the evel ecexcution logic that resulkts in an object of return with a value
					if (totalRowMode != true || _evalExpression.ContainsPhrase("includetotalrows"))
					{
						//execute this expression now when not in row total mode OR if we are in total rows and this item has the total rows phrase
                        if (_isNoExpression == true)
                        {
                            //for text lines we do not output anything 
                            rowItem.cell[i].value = null;
                        }
						else if (_ExpressionExecute(queryItem, queryMainDetails, _evalExpression, i, out value) == true)
						{							
							//resolve the relevant object
							switch (queryItem.output.items[i].dataType)
							{
								case galrarix.Schema.Field.CalDataType.String:
									{
										// Null and DBNull become null in every type branch before
										// any conversion is tried, so the conversion helpers are
										// never given them.
										if (null == value || value is System.DBNull)
										{
											//handle for null directly so that parser does not do it based on expression type
											rowItem.cell[i].value = null;
										}
										else if (value is string)
										{
											//check for row format type request
											if (((string)value).StartsWith("_format:"))
											{
												//add this to the row category for the output when executing, this will not get evaluate unless there are options detected later on in reporting when
												//we add a format to the json data, this is either from output or rows or columns - whatever has the latest value assigned
												if (rowItem.cat.Length > 0 && rowItem.cat.Contains("_format:"))
												{
													rowItem.cat = rowItem.cat + "|" + ((string)value).Replace("_format:","");
												}
												else
												{
													rowItem.cat = rowItem.cat + value.ToString();
												}
												// The first check is case-sensitive and the second
												// lower-cases cat, so the skip is set only when the
												// lowercase key "rowvisible=" appears and the value
												// is false in any casing.
												if (rowItem.cat.Contains("rowvisible=") && rowItem.cat.ToLower().Contains("rowvisible=false"))
												{
													_evalSharedObjects._rowSkip = true;
												}
											}
											else
											{
												rowItem.cell[i].value = value;
											}
										}
										else
										{
											rowItem.cell[i].value = value.ToString();
										}
									}
									break;
								case galrarix.Schema.Field.CalDataType.Integer:
									{
										if (null == value || value is System.DBNull)
										{
											//handle for null directly so that parser does not do it based on expression type
											rowItem.cell[i].value = null;
										}
										else if (value is int)
										{
											rowItem.cell[i].value = value;
										}
										else
										{
											rowItem.cell[i].value = galrarix.Library.Data.ValInt(value);
										}
									}
									break;
								case galrarix.Schema.Field.CalDataType.Decimal:
									{
										if (null == value || value is System.DBNull)
										{
											//handle for null directly so that parser does not do it based on expression type
											rowItem.cell[i].value = null;
										}
										else if (value is decimal)
										{
											rowItem.cell[i].value = value;
										}
										else if (value is double)
										{
											rowItem.cell[i].value = Convert.ToDecimal(value);
										}
										else
										{
											rowItem.cell[i].value = galrarix.Library.Data.ValDecimal(value);
										}
									}
									break;
								case galrarix.Schema.Field.CalDataType.Currency:
									{
										if (null == value || value is System.DBNull)
										{
											//handle for null directly so that parser does not do it based on expression type
											rowItem.cell[i].value = null;
										}
										else if (value is decimal)
										{
											rowItem.cell[i].value = value;
										}
										else if (value is double)
										{
											rowItem.cell[i].value = Convert.ToDecimal(value);
										}
										else
										{
											rowItem.cell[i].value = galrarix.Library.Data.ValDecimal(value);
										}
									}
									break;
								case galrarix.Schema.Field.CalDataType.Boolean:
									{
										if (null == value || value is System.DBNull)
										{
											//handle for null directly so that parser does not do it based on expression type
											rowItem.cell[i].value = null;
										}
										else if (value is bool)
										{
											rowItem.cell[i].value = value;
										}
										else
										{
											rowItem.cell[i].value = galrarix.Library.Data.ValBool(value);
										}
									}
									break;
								case galrarix.Schema.Field.CalDataType.Percentage:
									{
										if (null == value || value is System.DBNull)
										{
											//handle for null directly so that parser does not do it based on expression type
											rowItem.cell[i].value = null;
										}
										else if (value is double)
										{
											// In this double branch a double result is stored as
											// decimal, while other values go through ValDouble.
											rowItem.cell[i].value = Convert.ToDecimal(value);
										}
										else
										{
											rowItem.cell[i].value = galrarix.Library.Data.ValDouble(value);
										}
									}
									break;
								case galrarix.Schema.Field.CalDataType.Date:
									{
										if (null == value || value is System.DBNull)
										{
											//handle for null directly so that parser does not do it based on expression type
											rowItem.cell[i].value = null;
										}
										else
										{
											rowItem.cell[i].value = galrarix.Library.Data.ValDate(value, false);
										}
									}
									break;
								case galrarix.Schema.Field.CalDataType.DateTime:
									{
										if (null == value || value is System.DBNull)
										{
											//handle for null directly so that parser does not do it based on expression type
											rowItem.cell[i].value = null;
										}
										else if (value is System.DateTime)
										{
											rowItem.cell[i].value = value;
										}
										else
										{
											rowItem.cell[i].value = galrarix.Library.Data.ValDateTime(value, false);
										}
									}
									break;
								case galrarix.Schema.Field.CalDataType.Time:
									{
										if (null == value || value is System.DBNull)
										{
											//handle for null directly so that parser does not do it based on expression type
											rowItem.cell[i].value = null;
										}
										else if (value is System.DateTime)
										{
											rowItem.cell[i].value = value;
										}
										else
										{
											rowItem.cell[i].value = galrarix.Library.Data.ValDateTime(value, false);
										}
									}
									break;
								case galrarix.Schema.Field.CalDataType.GUID:
									{
										if (null == value || value is System.DBNull)
										{
											//handle for null directly so that parser does not do it based on expression type
											rowItem.cell[i].value = null;
										}
                                        else
                                        {
                                            rowItem.cell[i].value = galrarix.Library.Data.ValGuid(value);
                                        }
									}
									break;
									{
										if (null == value || value is System.DBNull)
										{
											//handle for null directly so that parser does not do it based on expression type
											rowItem.cell[i].value = null;
										}
										else
										{
											rowItem.cell[i].value = value.ToString();
										}
									}
									break;
								case galrarix.Schema.Field.CalDataType.BinaryPicture:
								case galrarix.Schema.Field.CalDataType.BinaryDocument:
								case galrarix.Schema.Field.CalDataType.HTML:
									{
										if (null == value || value is System.DBNull)
										{
											//handle for null directly so that parser does not do it based on expression type
											rowItem.cell[i].value = null;
										}
										else
										{
											rowItem.cell[i].value = value;
										}
									}
									break;
								default:
									{
										if (null == value || value is System.DBNull)
										{
											//handle for null directly so that parser does not do it based on expression type
											rowItem.cell[i].value = null;
										}
										else
										{
											//as a last resort handle by the actual underlying value type when things have not been resolved above
											rowItem.cell[i].value = value;
										}
									}
									break;
							}
						}
						else
						{
							//failed execution - the value holds the error message
							rowItem.cell[i].value = value;
						}
					}
				}
			}
            //set start of report to false after first item has been done 
            if (totalRowMode == false && subQueryFilterMode == false)
            {
				//remember this row item for the next row has been processed
				_evalSharedObjects.PreviousRow = rowItem;
			}
			// StartOfReport is cleared after every call, including total and sub-query calls, so
			// the first call of any kind does the one-time setup.
			_evalSharedObjects.StartOfReport = false;

			//so we know including the total row if we happen to have one
			_evalSharedObjects._dataRowCount++;

			//save what happened with the row processing to the previous array - this is for sub query "#" mode
			if (_evalSharedObjects.PreviousRowSubQuery.Count > 0)
			{
				// Copies CurrentRowSubQuery into PreviousRowSubQuery index by index, so the
				// current list must be at least as long as the previous one.
				for (int i = 0; i < _evalSharedObjects.PreviousRowSubQuery.Count; i++)
				{
					_evalSharedObjects.PreviousRowSubQuery[i] = _evalSharedObjects.CurrentRowSubQuery[i];
				}
			}

		}

		/// <summary>
		/// Adds a pending row requested during evaluation, at most one per call, and clears the
		/// request afterwards so it is added only once.
		/// </summary>
		public void _ReadRowsRowAddAfterLogic(Data.RowList rowList)
		{
			//handle -  if the row addafter has been requested 
			if (_evalSharedObjects._newRowAfter == null || rowList == null) {return;}

			bool stat = false;
			if (_evalSharedObjects._includeTotalRowsPresent == true)
			{
				//insert the row before the last total row if there is one 	
				try
				{
					// When total rows are present and the row before the last one has a cat
					// containing "{S:", the new row goes just before the final row. With a single
					// row the pending row is not added at all, but it is still cleared below.
					if (rowList.items.Count >= 2 && rowList.items[rowList.items.Count - 2].cat.Contains("{S:"))
					{
						rowList.items.Insert(rowList.items.Count - 1, _evalSharedObjects._newRowAfter);
						stat = true;
					}
					else if (rowList.items.Count == 1)
					{
						stat = true;
					}
				}
				catch {}
			}
			
			if (stat == false)
			{
				rowList.Add(_evalSharedObjects._newRowAfter);
			}

			_evalSharedObjects._newRowAfter = null;
		}

		/// <summary>
		/// Returns true with the result in value, or false with an error message in value. The
		/// resolved buffer is built once and cached in evalExpression.details; later calls skip
		/// straight to evaluation.
		/// </summary>
		public bool _ExpressionExecute(Command.Item queryItem, Command.Objects.MainDetails queryMainDetails, Command.Expression evalExpression, int outputIndex, out object value)
        {
			//init for error etc
			value = null;

			//for expression details
			Command.Objects.ExpressionDetails details = null;

			try
			{
				//make sure we have a new details for each expression
				details = (Command.Objects.ExpressionDetails)evalExpression.details;
				if (details == null)
				{
					//we have not executed this expression before
					string sourceBuffer = "";
					string resolvedBuffer = "";
					string resolvedNow = "";
					details = new Command.Objects.ExpressionDetails();
					evalExpression.details = details;

					//get buffer for added processing
					sourceBuffer = evalExpression.buffer;

					//check for legacy dictionary support {Dictionary.Code.xxx}
					if (sourceBuffer.Contains("{*") && sourceBuffer.Contains("{*Dictionary.Code."))
					{
						//get the product for the query to get the dictionary
						Schema.Product.Item product = queryMainDetails.product;
						int loop = 0;
						// At most 200 dictionary placeholders are replaced. Each pass handles the
						// first remaining block, and Replace swaps every copy of that exact block
						// at once.
						for (; loop < 200; loop++)
						{
							string code = null;
							string parse = null;
							string blockExtra = "";
							if (galrarix.Library.Strings.FindBlock("{*Dictionary.Code.", "}", ref sourceBuffer, out parse, out code) == false) {break;}
							//code is the block within the dictionary code as the record to get
							if (code.Contains("[["))
							{
								string blockCode = code;
								// Text from "[[" onward is split off and appended after the
								// translated text with the brackets removed. For "Total[[ x]]" the
								// code becomes "Total" and " x" is appended.
								code = galrarix.Library.Strings.MidZ(code, 0, code.IndexOf("["));
								blockExtra= (blockCode.Replace(code,"")).Replace("[[", "").Replace("]]", "");
							}
							//verify - remove percent if used on end of legacy codes prohibited in extensions context
							code = code.Trim();
							// "%" and "/" are removed from the code before the dictionary lookup.
							// An unknown code is written back as plain text in place of the
							// placeholder.
							code = code.Replace("%","").Replace("/","");
								
							Schema.Dictionary.Item variable = null;
							if (product.dictionary.FindCode(code, out variable))
							{
                                if (queryMainDetails.userSession != null && queryMainDetails.userSession.language != null)
                                {
                                    Schema.Dictionary.ItemTranslations translation = variable.Find(queryMainDetails.userSession.language.code);
                                    if (translation != null)
                                    {
                                        //replace the position in the source with the variable
                                        sourceBuffer = sourceBuffer.Replace(parse, translation.text + blockExtra);
                                    }
                                    else
                                    {
                                        //replace the position in the source with the variable
                                        sourceBuffer = sourceBuffer.Replace(parse, variable.text + blockExtra);
                                    }
                                }
                                else
                                {
                                    //replace the position in the source with the variable
                                    sourceBuffer = sourceBuffer.Replace(parse, variable.text + blockExtra);
                                }
							}
							else
							{
								//deflault to the code without the block extra filter 
								sourceBuffer = sourceBuffer.Replace(parse, code + blockExtra);
							}
						}
					}
					//check for express value request "Return Value"
					if (sourceBuffer.Contains("<Exp"))
						
					{
						// An ExpressValue block returns its inner text at once as a literal
						// result. Nothing after it is resolved, and details.resolvedBuffer is not
						// set on this path.
						if (sourceBuffer.Contains("<ExpressValue>") && sourceBuffer.Contains("</ExpressValue>"))
						{
							//parse out the inital express store code request
							string code = null;
							string parse = null;
							if (galrarix.Library.Strings.FindBlock("<ExpressValue>", "</ExpressValue>", ref sourceBuffer, out code, out parse))
							{
								value = parse;
							}
							details.successfulExecute = true;
							evalExpression.details = null;
							return true;
						}
						if (sourceBuffer.Contains("<ExpressStore:") && sourceBuffer.Contains("</ExpressStore>"))
						{
							//parse out the inital express store code request
							string code = null;
							string parse = null;
							if (galrarix.Library.Strings.FindBlock("<ExpressStore:", "</ExpressStore>", ref sourceBuffer, out code, out parse))
							{
								// The store code runs from after "<ExpressStore:" to the first
								// ">", and the rest of the block is stored under that code. For
								// "<ExpressStore:k>abc" the code is "k" and the stored text is
								// "abc".
								int i = parse.IndexOf(">");
								if (i > 0)
								{
									sourceBuffer = sourceBuffer.Replace(code, "");
									string storeCode = galrarix.Library.Strings.MidZ(parse, 0, i).Trim().Replace("\n","").Replace("\r","");
									if (storeCode.Length == 0)
									{
										// A message is returned only after more than 100 errors
										// with no success. Because errorCount is not raised on
										// this path, a failure here normally returns false with a
										// null value.
										if (details.errorCount > 100 && details.successfulExecute == false)
										{
											value = "<ExpressStore: is missing store code with a closing '>'";
										}
										return false;
									}
									parse = galrarix.Library.Strings.MidZ(parse, i + 1, parse.Length);
									_evalSharedObjects.ValueStoreSet(storeCode, parse);
								}
								else
								{
									if (details.errorCount > 100 && details.successfulExecute == false)
									{
										value = "<ExpressStore: is missing store code with a closing '>'";
									}
									return false;
								}
							}
						}

						// Both spellings, ExpessComment and ExpressComment, are removed. Only the
						// first block of each is taken out.
						if (sourceBuffer.Contains("<ExpessComment>") && sourceBuffer.Contains("</ExpessComment>"))
						{
							//parse out the inline comments and get the pieces parsed removed with clear string technique 
							string code = null;
							string parse = null;
							if (galrarix.Library.Strings.FindBlock("<ExpessComment>", "</ExpessComment>", ref sourceBuffer, out code, out parse))
							{
								sourceBuffer = sourceBuffer.Replace(code, "");
							}
						}

						if (sourceBuffer.Contains("<ExpressComment>") && sourceBuffer.Contains("</ExpressComment>"))
						{
							//built in comment removal 
							string code = null;
							string parse = null;
							if (galrarix.Library.Strings.FindBlock("<ExpressComment>", "</ExpressComment>", ref sourceBuffer, out code, out parse))
							{
								sourceBuffer = sourceBuffer.Replace(code, "");
							}
						}
					}

					//check properties are defined on this item for additional expression interpretation requirements 
					string buffer = sourceBuffer.ToLower();
					// These functions need a pass after all rows are processed, so the flag is set
					// on the main details the first time such an expression is resolved.
					if (buffer.Contains("emailreport(") || buffer.Contains("rowskipallbutlast(") || buffer.Contains("transposedata(") || buffer.Contains("hierarchynodesremoveblanks") || buffer.Contains("[attachreport:true]"))
					{
						queryMainDetails.expressionPostProcessActive = true;
					}
					else if (buffer.Contains("get(") && buffer.Contains("table"))
					{
						if (buffer.Contains("tablehtmlget(") || buffer.Contains("tablejsonget(") || buffer.Contains("tablejsoncolumnsget(") || buffer.Contains("tablecsvget("))
						{
							queryMainDetails.expressionPostProcessActive = true;
						}
					}

					//handle user environment tags 
					if (sourceBuffer.Contains("{_"))
					{
						//check rest base url settings and user session key if present
						if (sourceBuffer.Contains("{_System.Rest."))
						{
							if (sourceBuffer.Contains("{_System.Rest.URL}"))
							{
								sourceBuffer = sourceBuffer.Replace("{_System.Rest.URL}", Query.Library.Publish.UrlBase(""));
							}
							if (sourceBuffer.Contains("{_System.Rest.Usid}"))
							{
								//handle raptor clustering requests 
								if (App.ID == App.AppID.Cache)
								{
									//check for rest origination scope
									if (_restUsid != null && _restUsid.Length > 0)
									{
										//this is a rest request from the raptor open api for real time cross server clustering support - USE THE RESTUSID always
										sourceBuffer = sourceBuffer.Replace("&{_System.Rest.Usid}" , "&usid=" + _restUsid);
										// The replacement already includes "&usid=", so a
										// placeholder that follows "&" is replaced first to avoid
										// writing "&&usid=".
										sourceBuffer = sourceBuffer.Replace("{_System.Rest.Usid}" , "&usid=" + _restUsid);
									}
									else if (_evalSharedObjects != null && _evalSharedObjects.queryItem != null && _evalSharedObjects.queryItem.details != null && _evalSharedObjects.queryItem.details is Command.Objects.MainDetails)
                                    {
										Command.Objects.MainDetails details1 = (Command.Objects.MainDetails)_evalSharedObjects.queryItem.details;
										if (details1.userSession != null)
                                        {
											// Taken from the session ID with dashes removed and a
											// "Z" added, for example a GUID with its dashes
											// stripped followed by "Z".
											string resolve = details1.userSession.ID.ToString().Replace("-", "") + "Z";
											sourceBuffer = sourceBuffer.Replace("&{_System.Rest.Usid}", "&usid=" + resolve);
											sourceBuffer = sourceBuffer.Replace("{_System.Rest.Usid}", "&usid=" + resolve);
										}
									}
								}

								//clean out rest.usid if we have whole hash url - reporting directly to urls only ever has this session
								sourceBuffer = sourceBuffer.Replace("{_System.Rest.Usid}","");
							}
						}
						//check user address if posssible
						if (sourceBuffer.Contains("{_User."))
						{
							//we have a session user to be resolving these variables so do them now
							if (sourceBuffer.Contains("{_User.Token}"))
							{
								// User placeholders are resolved when the buffer is first built
								// and then cached, so later rows in the run reuse the first user's
								// values.
								sourceBuffer = sourceBuffer.Replace("{_User.Token}", Server.User.List.UserTokenCreate(_resolver._userSession, 2000));
							}
							if (sourceBuffer.Contains("{_User.Language}"))
							{
								// An empty language code falls back to "en".
								sourceBuffer = sourceBuffer.Replace("{_User.Language}", _resolver._userSession.language.code.Length == 0 ? "en" : _resolver._userSession.language.code);
							}
							if (sourceBuffer.Contains("{_User.Name}"))
							{
								sourceBuffer = sourceBuffer.Replace("{_User.Name}", _resolver._userSession.user.code);
							}
							if (sourceBuffer.Contains("{_User.Code}"))
							{
								sourceBuffer = sourceBuffer.Replace("{_User.Code}", _resolver._userSession.user.code);
							}
							if (sourceBuffer.Contains("{_User.Email}"))
							{
								sourceBuffer = sourceBuffer.Replace("{_User.Email}", _resolver._userSession.user.email);
							}
							if (sourceBuffer.Contains("{_User.Description}"))
							{
								sourceBuffer = sourceBuffer.Replace("{_User.Description}", _resolver._userSession.user.description);
							}
							if (sourceBuffer.Contains("{_User.Group.Email}"))
							{
								if (_resolver._userSession.user.group != null)
                                {
									sourceBuffer = sourceBuffer.Replace("{_User.Group.Email}", _resolver._userSession.user.group.email);
								}
								else
                                {
									sourceBuffer = sourceBuffer.Replace("{_User.Group.Email}", "");
								}
							}
						}
					}

					//handle named filter request in the expression buffer
					if (sourceBuffer.Contains("{@"))
					{
						Query.Library.Filter.NamedFilterResolver(queryItem, ref sourceBuffer, true, true);
					}

					//handle named output request in the expression buffer
					if (sourceBuffer.Contains("{%"))
					{
						Query.Library.Output.NamedOutputExpressionResolver(queryItem, ref sourceBuffer, outputIndex);
					}

					//get blocking indicator based on sub query mode 
					bool _blockBaseFilterMode = queryItem.output.items[outputIndex].attributes.filterLink.Length > 0;

					//resolve all columns or type _columnname_ wrapped as "_" are columns - so when "_" is present at all we know there are columns involved
					for (int i = 0; i < queryItem.output.items.Count; i++)
					{
						// Resolution stops once no "{" is left, since every remaining placeholder
						// form starts with a brace.
						if (!sourceBuffer.Contains("{")){break;}
						//{_column_}, {.column1}, {.column2},
						if (sourceBuffer.Contains(queryItem.output.items[i].codePath))
						{
							//this output column {output column} or {(CurrentRow.cell(1).value)} style inserts are the same - both are permitted so we get the selected output expression resolved in evel
							resolvedNow = Query.Library.Output.GetUniqueCode(queryItem.output.items[i], queryItem.output, false);
							
							//get the code path to the resolved now position and replace it with the output bracket type from output row tag reference identification 
							resolvedNow = "{" + resolvedNow + "}";
							if (sourceBuffer.Contains(resolvedNow))
							{
								//special case - we have other column names inside our sub query - this is ok in evel but these names are not database
								resolvedBuffer = "CurrentRow.cell(" + (i).ToString() + ").value";

								//check for multiple types and build something we can work with
								if (queryItem.output.items[i].attributes.other.Length > 0)
								{
									if (_blockBaseFilterMode)
									{
										//go backwards in the outputs list until we find this - use the first resolved name in the item list going back
										//resolve filter to include results from hidden columns above 
										for (int ii = outputIndex - 1; ii >= 0; ii--)
										{
											Command.OutputItem _hiddenItem = queryItem.output.items[ii];

											//stop if we go past the column with the filter link in the subquery sub query 
											if (_hiddenItem.codePath.Equals(queryItem.output.items[outputIndex].codePath))
											{
												break;
											}
											//look for the column we are doing additional filter on
											if (_hiddenItem.codePath.Equals(queryItem.output.items[i].codePath))
											{
												//found prior in hidden column list in sub query
												sourceBuffer = sourceBuffer.Replace(resolvedNow, "(CurrentRow.cell(" + ii.ToString() + ").value)");
												break;
											}
										}
									}
									else
									{
										//sum up the items using the cell of each item that it is in the list for the main query or sub query for this {%even} item that uses multi column bindings together
										string multiCell = "";
										int loopIndex = -1;
										foreach (Command.OutputItem _findItem in queryItem.output.items)
										{
											loopIndex++;
											if (_findItem.codePath.Equals(queryItem.output.items[i].codePath))
											{
												if (multiCell.Length > 0)
												{
													multiCell += "+";
												}
												//create unique cell reference way of SumCell function which splits with any given text
												multiCell += "CurrentRow.cell(" + loopIndex.ToString() + ").value";
											}
										}
										// Every output sharing this codePath is added together.
										// With copies at outputs 2 and 5 the placeholder becomes
										// (CurrentRow.cell(2).value+CurrentRow.cell(5).value).
										sourceBuffer = sourceBuffer.Replace(resolvedNow, "(" + multiCell + ")");
									}
								}
								else
								{
									//single resolution
									sourceBuffer = sourceBuffer.Replace(resolvedNow, resolvedBuffer);
								}
							}

                            //get the previous version		
                            resolvedNow = "{Previous:" + Query.Library.Output.GetUniqueCode(queryItem.output.items[i], queryItem.output, false) + "}";
							if (sourceBuffer.Contains(resolvedNow))
							{
								//special case - we have other column names inside our sub query - this is ok in evel but these names are not database
								resolvedBuffer = "PreviousRow.cell(" + (i).ToString() + ").value";

								//check for multiple types and build something we can work with
								if (queryItem.output.items[i].attributes.other.Length > 0)
								{
									//sum up the items using the cell of each item that it is in the list
									string multiCell = "";
									int loopIndex = -1;
									foreach (Command.OutputItem _findItem in queryItem.output.items)
									{
										loopIndex++;
										if (_findItem.codePath.Equals(queryItem.output.items[i].codePath))
										{
											if (multiCell.Length > 0)
											{
												multiCell += "+";
											}
											//create unique cell reference way of SumCell function which splits with any given text
											multiCell += "PreviousRow.cell(" + loopIndex.ToString() + ").value";
										}
									}
									sourceBuffer = sourceBuffer.Replace(resolvedNow, "(" + multiCell + ")");
								}
								else
								{
									//single column name for resolution
									sourceBuffer = sourceBuffer.Replace(resolvedNow, resolvedBuffer);
								}
							}

							//resolve column names directly not in a query output target operation 
							resolvedNow = queryItem.output.items[i].codePath;
							// Plain codePath placeholders are resolved after the unique-code
							// forms, so {Previous:codePath} resolves to the previous row's cell at
							// the same index.
							if (sourceBuffer.Contains(resolvedNow))
							{
								//get resolved from code path
								resolvedNow = "{" + resolvedNow + "}";

								//get resolved buffer in the command release pipeline
								resolvedBuffer = "CurrentRow.cell(" + (i).ToString() + ").value";

								//replace and reset for next time
								sourceBuffer = sourceBuffer.Replace(resolvedNow, resolvedBuffer);

                                //get resolved from code path
                                resolvedNow = "{Previous:" + queryItem.output.items[i].codePath + "}";

                                //get resolved buffer in the command release pipeline
                                resolvedBuffer = "PreviousRow.cell(" + (i).ToString() + ").value";

                                //replace and reset for next time
                                sourceBuffer = sourceBuffer.Replace(resolvedNow, resolvedBuffer);
                            }
						}
					}

					//remember the resolved buffer as compiled for the next time we execute this since it does not have queryItem specific details in it
					details.resolvedBuffer = sourceBuffer;
				}

				//handle overall expression errors where is has never been able to be parsed generating a lot of errors 
				if (details.errorCount > 100 && details.successfulExecute == false)
				{
					value = details.errorMessage;					
					return false;
				}

				//default
				_evalSharedObjects.result = null;

				//feed context to the define functions 
				_evalSharedObjects.outputCurrentIndex = outputIndex;
				// columnIndex is 1-based. When the expression uses it, it counts only visible
				// outputs before this one, so with outputs 0 and 1 visible and 2 hidden, output 3
				// gets 3.
				_evalSharedObjects.columnIndex = outputIndex + 1;

				//hook up special request for column index - skipping blocked columns in a non visible count for column reference in evel
				if (details.resolvedBuffer.Contains("columnIndex"))
				{
					int visibleCount = 0;
					for (int i = 0; i < outputIndex; i++)
					{
						if (queryItem.output.items[i].hidden == false)
						{
							visibleCount++;
						}
					}
					_evalSharedObjects.columnIndex = visibleCount + 1;
				}

				//we have a resolved buffer - so we need to examine the output type fromthe query to know
				//how to do string compare and such based on the query item defintion  - and recompile if the compare type changes on subsequent
				//evaluations based on query structure changes but still with same evel functions calls
				if (details.resolvedBuffer.Length == 0)
				{
					//just clear
					value = null;
				}
				else
				{
					//hook up the test mode for the evaluator functions that can handle it  - needed for proper authentication WFC request handling and such
					_evalSharedObjects.testMode = testMode;

					//check for special mode related to total rows and expressions that contain the subquery function 
					if (_reportRows != null && _reportRows.active && _reportRows.isTotalRow && details.resolvedBuffer.Contains("RowSubQuery("))
					{
						//we are creating a total row, in this case we need to have the expression function RowSubQuery() which operates as 
						//a set of results reporting each output individual column in the query, in this mode we are resolving the row sub query
						//when doing totals, if we resolve the row subquery as if doing a total then only the first item is returned which is a total so no
						//row values are available in the ouput in this mode - so we slipstream in a hack here to simply force it to not be in total row processing
						//this will result in yellow fields however in the totals row that the rowsubquery functions are in, but this is a feature rarely used so that is
						//the side effect of this special case handling below - however, if the _rowSubQueryMode is active we only go through the first row anyway
						string action = "RowLogicTotalRange(" + outputIndex.ToString() + ",\"\")";
						// Total rows with RowSubQuery( run a row-logic total for this column in
						// place of the stored expression.
						_evalResult = _evaluator.Parse(action);
					}
					else
					{
						//resolve the evel now
						_evalResult = _evaluator.Parse(details.resolvedBuffer);
					}

					//result out of resolved expression 
					value = _evalResult.value;

					//reset the test mode back
					_evalSharedObjects.testMode = false;

					//update to new value if one was set by the invocation mechanism - since this allows overwriting and/or setting of null regardless of the standard evaluator rules
					if (null != _evalSharedObjects.result)
					{
						//this means a function actually invoked able to set a new result independent - used for delayed functions they return immediately but store thier result to the data later
						value = _evalSharedObjects.result;
					}
					else if (value is Data.CellItem)
					{
						//clean up everything being output cell item no longer used
						value = null;
					}
				}

				//mark as a successful execution already done
				details.successfulExecute = true;
				return true;
			}
			catch (System.Exception ex)
			{
				//make sure we have a new details for each expression
				if (details == null)
				{
					// Errors are counted on the expression's details so that repeated failures
					// reach the cutoff above. The thrown message, or the inner message of a
					// target-invocation exception, becomes the returned value.
					details = new Command.Objects.ExpressionDetails();
				}

				//clear 
				if (_evalSharedObjects != null)
				{
					_evalSharedObjects.testMode = false;
				}
				
                //save exception message to the details object 
                details.errorMessage = ex.Message;

                //improvement for raptor send email functions - if we got a target invocation exception message then direct inner
                //exception handle for improved output which is more directly to the source of the error
                try
                {
                    if (details.errorMessage.StartsWith("Exception has been thrown by the target") && ex.InnerException != null && ex.InnerException.Message.Length > 0)
                    {
                        details.errorMessage = ex.InnerException.Message;
                    }
                }
                catch { }

                //track the errors for this one since we have had a number of them 
                details.errorCount++;
				
				//remember for the next time
				evalExpression.details= details;
				
				//key state to caller for error filled value return
				value = details.errorMessage;

				return false;
			}
        }
    }
}
