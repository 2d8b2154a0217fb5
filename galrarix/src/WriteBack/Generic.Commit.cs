/*
 * Commits a batch of records by building one SQL statement per record from the display list's
 * delete or row-commit template and running it. The method first picks a connection: the shared
 * batch connection when a custom batch transaction code is returned, otherwise a new instance. A
 * table pre-process event or a connection-switch marker in the table name may replace that
 * connection. On MsSQL it may open a named transaction; Oracle and Other are committed with
 * "commit work". Each record's fields are converted by calendar type, then formatted as SQL
 * literals by SQL type, substituted into tokens and resolved before execution; failures become
 * status entries, and the outer catch and finally blocks roll back, commit or close the connection
 * depending on the batch mode.
 */
using System;
using System.Collections;
using System.Data;
using System.Globalization;
using System.IO;
using System.Text.RegularExpressions;
using galrarix.Connection;
using galrarix.Library;
using galrarix.Query.Command;
using galrarix.Query.Command.Objects;
using galrarix.Query.Sql;
using galrarix.Schema;
using galrarix.Schema.Field;
using static galrarix.Schema.Process.Module;
using galrarix.Schema.Product;
using galrarix.Types.Writeback;


namespace galrarix.WriteBack
{
    public partial class Generic
    {
	    /// <summary>
	    /// Returns true when every record was processed, or when there are no records, and false
	    /// when a record error aborts the batch. idIgnore forces identity values to "-1".
	    /// ignoreRowsErrorsAndCommit lets a failing field or statement be skipped instead of
	    /// aborting. sqlTransCommitSuppress skips the begin statement and the final
	    /// BatchTransCommit. statusList collects the affected-row total, the last record id and the
	    /// errors.
	    /// </summary>
	    public bool Commit(Guid userSessionID, bool idIgnore, bool ignoreRowsErrorsAndCommit, bool sqlTransCommitSuppress, DataList dataList, Resolver resolver, ref StatusList statusList)
	    {
		    // Starts at -1 and is incremented at the top of every loop pass, including skipped
		    // records, so it always equals the record's position; the error text later shows it as
		    // index + 1.
		    int index = -1;
		    // Declared outside the try so the catch block can still inspect the last statement for
		    // markers and include it in the error message.
		    string text = "";
		    ItemInstance connt = null;
		    string transPrefix = "SL";
		    // Builds "SL" plus the first 8 characters of a new GUID with dashes removed,
		    // upper-cased, for example "SL3F2A9C1B"; in batch mode it is replaced by the forced
		    // code.
		    string transName = transPrefix + Guid.NewGuid().ToString().Replace("-", "").Substring(0, 8).ToUpper();
		    // True while this method owns an open transaction that the end of the method or the
		    // catch block must commit or roll back.
		    bool session = false;
		    bool transSuppressClose = false;
		    // When true, the transaction belongs to the caller's batch, statements run on
		    // _connCmd, and the finally block closes connt only if it is not the shared _conn.
		    bool batchTransMode = false;
		    bool transStartMode = false;
		    Platform platform = dataList.displayList.platform;
		    // Set when a handled server error reports that the transaction ended or the batch was
		    // aborted; it suppresses the final MsSQL commit.
		    bool transactionEnded = false;
		    string aliasBlock = null;
		    string aliasContent = null;
		    try
		    {
			    galrarix.Query.Command.Item queryItem = dataList.displayList.queryItem;
			    DisplayList displayList = dataList.displayList;
			    // An empty list returns true before any connection is opened; the finally block
			    // still runs, with connt still null.
			    if (dataList.records.Count == 0)
			    {
				    return true;
			    }
			    ResolverPeriods resolverPeriods = new ResolverPeriods();
			    ResolverDates resolverDates = new ResolverDates();
			    string value = "";
			    // The next line dereferences mainDetails, so details that are not a MainDetails
			    // throw here and are reported through the outer catch.
			    MainDetails mainDetails = queryItem.details as MainDetails;
			    // Stored on mainDetails so the pre-process event and the connection switch below
			    // can read or replace it.
			    mainDetails.connDetails = mainDetails.product.connection.GetPrimaryConnection(mainDetails.product.connectionTemplate);
			    // A non-empty code means the records join a batch transaction managed outside this
			    // call.
			    string forceTransactionCode = BatchCustomTransID(dataList, platform, mainDetails, connt, out transStartMode, out transSuppressClose);
			    if (forceTransactionCode.Length > 0)
			    {
				    transName = forceTransactionCode;
				    batchTransMode = true;
				    // Reuses the shared batch connection so statements join its transaction; if it
				    // is not open, a fresh instance is used, and the finally block closes that
				    // instance because it differs from _conn.
				    connt = _conn;
				    if (_conn.idbConnection.State != ConnectionState.Open)
				    {
					    connt = mainDetails.connDetails.CreateInstance();
				    }
			    }
			    else if (sqlTransCommitSuppress)
			    {
				    connt = mainDetails.connDetails.CreateInstance();
			    }
			    else
			    {
				    connt = mainDetails.connDetails.CreateInstance();
			    }
			    // The event receives a Statement holding the same template the loop will use and
			    // the current connection, and it runs with processTestMode set. Because
			    // sqlStatement.conn is read back afterwards, the event can redirect every later
			    // statement to another connection.
			    if (mainDetails.table.processEvents.onTablePreProcess.Active())
			    {
				    mainDetails.sqlStatement = new Statement();
				    if (dataList.options.deleteMode)
				    {
					    mainDetails.sqlStatement.command = displayList.sqlDelete;
				    }
				    else
				    {
					    mainDetails.sqlStatement.command = displayList.sqlRowCommit;
				    }
				    mainDetails.sqlStatement.conn = connt;
				    resolver.processTestMode = true;
				    mainDetails.product.ProcessEventExecute(ModCategory.Custom, mainDetails.table.processEvents.onTablePreProcess, queryItem, resolver, true, false);
				    connt = mainDetails.sqlStatement.conn;
			    }
			    // The marker in the table name names another product; when it resolves and the
			    // product is found, the current connection is closed and that product's primary
			    // connection and platform are used. Any failure is swallowed, so the commit
			    // continues on the original connection.
			    if (displayList.sqlTableName.Contains("/*ConnectionSwitch:"))
			    {
				    try
				    {
					    string tableName = displayList.sqlTableName;
					    if (galrarix.Query.Library.Product.ConnectionSwitch(_core, ref tableName, out string productCode) && mainDetails.product.core.product.FindCodeFuzzy(productCode, out var prd))
					    {
						    Access.ConnectionClose(connt);
						    mainDetails.connDetails = prd.connection.GetPrimaryConnection(prd.connectionTemplate);
						    connt = mainDetails.connDetails.CreateInstance();
						    platform = connt.platform;
					    }
				    }
				    catch
				    {
				    }
			    }
			    // On MsSQL, string literals get the N prefix, for example N'abc', so Unicode text
			    // survives; other platforms use plain quotes.
			    string unicodePrefix ="";
			    switch (platform)
			    {
			    case Platform.MsSQL:
				    // A named transaction is begun only when this call owns it, meaning it is
				    // neither suppressed nor part of a batch.
				    if (!sqlTransCommitSuppress && !batchTransMode)
				    {
					    session = true;
					    Access.ExecuteCommand(connt, "begin transaction " + transName);
				    }
				    unicodePrefix = "N";
				    break;
			    // No begin statement is sent, but session is set so the end of the method issues
			    // "commit work" or "rollback work"; any other platform runs without a transaction
			    // here.
			    case Platform.Oracle:
			    case Platform.Other:
				    session = true;
				    break;
			    }
			    foreach (DataRecordItem record in dataList.records)
			    {
				    index++;
				    // Records already flagged with an error are skipped but still advance index.
				    if (record.hasError)
				    {
					    continue;
				    }
				    // Each record starts from a fresh copy of the template, so substitutions never
				    // carry over between records.
				    if (dataList.options.deleteMode)
				    {
					    text = displayList.sqlDelete;
				    }
				    else
				    {
					    text = displayList.sqlRowCommit;
				    }
				    if (text.Contains("{_Writeback."))
				    {
					    WritebackOptionsResolve(dataList, dataList.displayList, ref text);
				    }
				    // An early parse happens only for plain "{=" expressions; templates with
				    // field, writeback or "{/" tokens are parsed later, after the field values are
				    // in place.
				    if (text.Contains("{=") && !text.Contains("{/") && !text.Contains("{_Writeback.") && !text.Contains("{_f"))
				    {
					    resolver.Parse(ref text);
				    }
				    // num maps field j to a display item index; it equals j except in the delete
				    // modes below.
				    for (int j = 0; j < record.fields.Count; j++)
				    {
					    DataFieldItem dataFieldItem = record.fields[j];
					    int num = j;
					    if (dataList.options.deleteMode)
					    {
						    // Single-key delete does all its work on the first field. Identity
						    // tokens become "-1", tokens of the one visible unique item are left
						    // for the general substitution below, and every other item's tokens
						    // become "NuLL". For example, items [Id identity, Code unique, Name]
						    // give {_f1} = -1, {_f3} = NuLL, and {_f2} is filled later with the
						    // key.
						    if (dataList.options.deleteBasedUniqueKeysOnly && dataList.options.deleteKeyOrId.Length > 0)
						    {
							    if (j > 0)
							    {
								    break;
							    }
							    num = -1;
							    int uniqueFieldCount = 0;
							    string keyValue = "";
							    for (int k = 0; k < displayList.items.Count; k++)
							    {
								    keyValue = "NuLL";
								    if (displayList.items[k].isIdentity)
								    {
									    keyValue = "-1";
								    }
								    else if (displayList.items[k].isUnique && displayList.items[k].visible && !displayList.items[k].isIdentity)
								    {
									    uniqueFieldCount++;
									    if (num == -1)
									    {
										    keyValue = dataList.options.deleteKeyOrId;
										    num = k;
										    continue;
									    }
								    }
								    if (text.Contains("{"))
								    {
									    if (text.Contains("{_f" + (k + 1) + "}"))
									    {
										    text = Strings.RegExReplaceText(text, "{_f" + (k + 1) + "}", keyValue);
									    }
									    if (displayList.items[k].realFieldItem != null && displayList.items[k].realFieldItem.codePath.Length > 0)
									    {
										    text = Strings.RegExReplaceText(text, "{" + displayList.items[k].realFieldItem.codePath + "}", keyValue);
									    }
									    else if (displayList.items[k].codePath.Length > 0)
									    {
										    text = Strings.RegExReplaceText(text, "{" + displayList.items[k].codePath + "}", keyValue);
									    }
								    }
							    }
							    // With no unique item, or more than one, the key cannot identify a
							    // single row, so an error is recorded and false is returned.
							    if (num == -1)
							    {
								    StatusErrorAdd(dataList, statusList, StatusItem.Category.InvalidValue, "Cannot delete based on unique key as there are none in the table " + displayList.tableCode, index, -1, record);
								    return false;
							    }
							    if (uniqueFieldCount > 1)
							    {
								    StatusErrorAdd(dataList, statusList, StatusItem.Category.InvalidValue, "Cannot delete based on unique key when there are multiple unique fields.  There are " + uniqueFieldCount + " unique fields in the table " + displayList.tableCode, index, -1, record);
								    return false;
							    }
							    // The key replaces the record value so the conversions below
							    // format it by the unique item's type.
							    dataFieldItem.value = dataList.options.deleteKeyOrId;
						    }
						    else if (dataList.options.deleteBasedUniqueKeysOnly && record.fields.Count != displayList.items.Count)
						    {
							    num = -1;
							    int uniqueIndex = -1;
							    for (int l = 0; l < displayList.items.Count; l++)
							    {
								    if (displayList.items[l].isUnique && displayList.items[l].visible)
								    {
									    uniqueIndex++;
									    if (uniqueIndex == j)
									    {
										    num = l;
										    break;
									    }
								    }
							    }
						    }
						    else if (dataList.options.deleteBasedIdentityOnly)
						    {
							    num = -1;
							    string idValue = "";
							    for (int m = 0; m < displayList.items.Count; m++)
							    {
								    idValue = "NuLL";
								    if (displayList.items[m].isIdentity)
								    {
									    num = m;
									    if (dataList.options.deleteKeyOrId.Length > 0)
									    {
										    idValue = dataList.options.deleteKeyOrId;
									    }
									    else
									    {
										    idValue = Strings.FormatObject(dataFieldItem.value);
									    }
									    // An integer check with the invariant culture: "12" is
									    // kept, while "" or "12a" becomes "-2".
									    if (idValue.Length == 0 || !long.TryParse(idValue, NumberStyles.Integer, CultureInfo.InvariantCulture, out _))
									    {
										    idValue = "-2";
									    }
								    }
								    if (text.Contains("{"))
								    {
									    if (text.Contains("{_f" + (m + 1) + "}"))
									    {
										    text = Strings.RegExReplaceText(text, "{_f" + (m + 1) + "}", idValue);
									    }
									    if (displayList.items[m].realFieldItem != null && displayList.items[m].realFieldItem.codePath.Length > 0)
									    {
										    text = Strings.RegExReplaceText(text, "{" + displayList.items[m].realFieldItem.codePath + "}", idValue);
									    }
									    else if (displayList.items[m].codePath.Length > 0)
									    {
										    text = Strings.RegExReplaceText(text, "{" + displayList.items[m].codePath + "}", idValue);
									    }
								    }
							    }
							    if (num != -1)
							    {
								    break;
							    }
							    // No identity column means the delete cannot be built, so the
							    // batch transaction is rolled back.
							    StatusErrorAdd(dataList, statusList, StatusItem.Category.InvalidValue, "Cannot delete based on Identity because there is no identity field in the table " + displayList.tableCode, index, -1, record);
							    BatchTransRollback(connt);
							    return false;
						    }
					    }
					    // In non-delete mode num equals j, so this only fires when a delete
					    // mapping failed (num = -1) or pointed behind the current field.
					    if (num < j)
					    {
						    StatusErrorAdd(dataList, statusList, StatusItem.Category.InvalidValue, "The record item field count for unique key deleting does not match the required field count " + displayList.uniqueKeyCount, index, -1, record);
						    BatchTransRollback(connt);
						    return false;
					    }
					    // sqlValue on the display item serves as scratch space for this record; it
					    // is overwritten step by step and finally substituted into the text.
					    DisplayItem displayItem = displayList.items[num];
					    displayItem.sqlValue = Strings.FormatObject(dataFieldItem.value);
					    // Items excluded from update, and values equal to "<!!>", skip all
					    // conversion and substitution, so their tokens are left in the text
					    // untouched.
					    if (!displayItem.isExcludeFromUpdate && !displayItem.sqlValue.Equals("<!!>"))
					    {
						    // A blank identity, or any identity when idIgnore is set, becomes
						    // "-1".
						    if (displayItem.isIdentity)
						    {
							    if (displayItem.sqlValue.Trim().Length == 0)
							    {
								    displayItem.sqlValue = "-1";
							    }
							    else if (idIgnore)
							    {
								    displayItem.sqlValue = "-1";
							    }
						    }
						    // Expression values are evaluated in place; on failure the field is
						    // skipped when errors are ignored, otherwise the batch is rolled back
						    // and false returned.
						    if (displayItem.sqlValue.StartsWith("_Expression("))
						    {
							    int outputId = 0;
							    if (!_ResolveExpression(ref displayItem.sqlValue, resolver, mainDetails.userSession, dataList, index, j, statusList, ref outputId))
							    {
								    if (ignoreRowsErrorsAndCommit)
								    {
									    continue;
								    }
								    BatchTransRollback(connt);
								    return false;
							    }
						    }
						    // Validation runs only for items whose method is not Auto. A nullable
						    // blank or "<null>" becomes "NuLL", and continue moves on to the next
						    // field before the type conversion and substitution below.
						    if (displayItem.validationMethod != FilterValidationMethod.Auto)
						    {
							    if (displayItem.isNullable && (displayItem.sqlValue == null || displayItem.sqlValue.Length == 0 || displayItem.sqlValue.Equals("<null>")))
							    {
								    displayItem.sqlValue = "NuLL";
								    continue;
							    }
							    if (displayItem.validationMethod == FilterValidationMethod.Auto)
							    {
								    if (!_ValidationMethod(ref displayItem.sqlValue, resolver, mainDetails.userSession, displayItem, dataList, index, j, statusList))
								    {
									    if (ignoreRowsErrorsAndCommit)
									    {
										    continue;
									    }
									    BatchTransRollback(connt);
									    return false;
								    }
							    }
							    else if (displayItem.validationBuffer.Length > 0)
							    {
								    if (displayItem.sqlValue.Contains(",") && displayItem.sqlFieldName.Contains("<WritebackMultiCheckbox>"))
								    {
									    string[] array = displayItem.sqlValue.Split(',');
									    for (int i = 0; i < array.Length; i++)
									    {
										    string checkValue = array[i].Trim();
										    if (!_ValidationMethod(ref checkValue, resolver, mainDetails.userSession, displayItem, dataList, index, j, statusList) && !ignoreRowsErrorsAndCommit)
										    {
											    BatchTransRollback(connt);
											    return false;
										    }
									    }
								    }
								    else if (!_ValidationMethod(ref displayItem.sqlValue, resolver, mainDetails.userSession, displayItem, dataList, index, j, statusList))
								    {
									    if (ignoreRowsErrorsAndCommit)
									    {
										    continue;
									    }
									    BatchTransRollback(connt);
									    return false;
								    }
							    }
							    if (displayItem.validationMethod == FilterValidationMethod.Auto && !displayItem.sqlFieldName.Contains("<WritebackMultiCheckbox>") && displayItem.sqlValue.Length >= 3 && displayItem.sqlValue.Contains(",") && !displayItem.sqlValue.StartsWith(","))
							    {
								    try
								    {
									    displayItem.sqlValue = Strings.MidZ(displayItem.sqlValue, 0, displayItem.sqlValue.IndexOf(",")).Trim();
								    }
								    catch
								    {
								    }
							    }
						    }
						    // The first switch normalises the value by calendar type; the second
						    // switch, further down, turns it into a SQL literal by column type.
						    // Dates therefore reach quoting already in canonical form.
						    switch (displayItem.dataType)
						    {
						    // Times are parsed in the user's culture, then reformatted through
						    // FormatObject.
						    case CalDataType.Time:
						    case CalDataType.TimeSec:
							    if (displayItem.sqlValue.Length == 0 && displayItem.isNullable)
							    {
								    displayItem.sqlValue = "NuLL";
							    }
							    else if (dataFieldItem.value != null)
							    {
								    DateTime timeValue = Data.ValDateTime(Data.ValTime(displayItem.sqlValue, true, mainDetails.userSession.cultureCode));
								    displayItem.sqlValue = Strings.FormatObject(timeValue);
							    }
							    break;
						    // A recognised period, or text starting with "PERIOD", is calculated
						    // with the product's overrides and zero-padded to 7 digits, for
						    // example 202403 becomes "0202403". The result is then written back
						    // through ValPeriodSQL by column type, with the scale passed as a
						    // single character. Any other text goes through the same ValPeriodSQL
						    // step directly. Conversion errors are swallowed, leaving the previous
						    // value.
						    case CalDataType.Period:
						    {
							    if (displayItem.sqlValue.Length == 0 && displayItem.isNullable)
							    {
								    displayItem.sqlValue = "NuLL";
								    break;
							    }
							    Data.IsPeriod(displayItem.sqlValue, out value);
							    if (dataFieldItem.value != null && (value.Length > 0 || displayItem.sqlValue.StartsWith("PERIOD", StringComparison.OrdinalIgnoreCase)))
							    {
								    resolverPeriods.ProductOverridesSet(queryItem, mainDetails.product, resolver, displayItem);
								    resolverPeriods.Calculate(displayItem.sqlValue, mainDetails.userSession.cultureCode);
								    displayItem.sqlValue = $"{resolverPeriods.result:0000000}";
								    try
								    {
									    string scaleParam = "";
									    if (displayItem.scale != 0)
									    {
										    try
										    {
											    scaleParam = ((char)displayItem.scale).ToString();
										    }
										    catch
										    {
										    }
									    }
									    switch (displayItem.sqlDataType)
									    {
									    case SqlDataType.Integer:
									    case SqlDataType.Decimal:
										    displayItem.sqlValue = Data.ValPeriodSQL(isChar: false, Data.ValPeriod(displayItem.sqlValue).ToString(), displayItem.length, scaleParam);
										    break;
									    default:
										    displayItem.sqlValue = Data.ValPeriodSQL(isChar: true, displayItem.sqlValue, displayItem.length, scaleParam).Replace("'", "");
										    break;
									    }
								    }
								    catch
								    {
								    }
								    break;
							    }
							    try
							    {
								    string scaleParam = "";
								    if (displayItem.scale != 0)
								    {
									    try
									    {
										    scaleParam = ((char)displayItem.scale).ToString();
									    }
									    catch
									    {
									    }
								    }
								    switch (displayItem.sqlDataType)
								    {
								    case SqlDataType.Integer:
								    case SqlDataType.Decimal:
									    displayItem.sqlValue = Data.ValPeriodSQL(isChar: false, Data.ValPeriod(displayItem.sqlValue).ToString(), displayItem.length, scaleParam);
									    break;
								    default:
									    displayItem.sqlValue = Data.ValPeriodSQL(isChar: true, displayItem.sqlValue, displayItem.length, scaleParam).Replace("'", "");
									    break;
								    }
							    }
							    catch
							    {
							    }
							    break;
						    }
						    // A null original gives "NuLL", a literal date is reformatted, and
						    // anything else is computed as a date expression. On MsSQL, dashes are
						    // then removed, so a value formatted as yyyy-MM-dd becomes yyyyMMdd.
						    case CalDataType.Date:
							    if (displayItem.sqlValue.Length == 0 && displayItem.isNullable)
							    {
								    displayItem.sqlValue = "NuLL";
								    break;
							    }
							    if (dataFieldItem.value == null)
							    {
								    displayItem.sqlValue = "NuLL";
							    }
							    else if (Data.IsDate(displayItem.sqlValue, false, mainDetails.userSession.cultureCode))
							    {
								    displayItem.sqlValue = Strings.FormatObject(Data.ValDateTime(displayItem.sqlValue, false, mainDetails.userSession.cultureCode));
							    }
							    else
							    {
								    resolverDates.Calculate(displayItem.sqlValue, false, mainDetails.userSession.cultureCode, false);
								    displayItem.sqlValue = Strings.FormatObject(resolverDates.result);
							    }
							    if (platform == Platform.MsSQL || platform == Platform.MsSQL)
							    {
								    displayItem.sqlValue = displayItem.sqlValue.Replace("-", "");
							    }
							    break;
						    // Non-date text is computed as a date expression, in UTC for
						    // DateTimeUtc. A literal is parsed and converted to UTC when the
						    // column is DateTimeUTC, unless the item is DateTimeUtc or the field
						    // is marked as the created or modified UTC stamp. On MsSQL a value
						    // with milliseconds uses an explicit .fff format so the milliseconds
						    // are kept.
						    case CalDataType.DateTime:
						    case CalDataType.DateTimeUtc:
							    if (displayItem.sqlValue.Length == 0 && displayItem.isNullable)
							    {
								    displayItem.sqlValue = "NuLL";
							    }
							    else if (dataFieldItem.value != null && !Data.IsDate(displayItem.sqlValue, false, mainDetails.userSession.cultureCode))
							    {
								    resolverDates.Calculate(displayItem.sqlValue, true, mainDetails.userSession.cultureCode, displayItem.dataType == CalDataType.DateTimeUtc);
								    displayItem.sqlValue = Strings.FormatObject(resolverDates.result);
							    }
							    else
							    {
								    DateTime dateValue = Data.ValDateTime(displayItem.sqlValue, false, mainDetails.userSession.cultureCode);
								    if (displayItem.sqlDataType == SqlDataType.DateTimeUTC)
								    {
									    if (displayItem.dataType == CalDataType.DateTime && !displayItem.sqlFieldName.Contains("<WritebackModifiedDateTimeUTC>") && !displayItem.sqlFieldName.Contains("<WritebackCreatedDateTimeUTC>"))
									    {
										    dateValue = dateValue.ToUniversalTime();
									    }
								    }
								    if (dateValue.Millisecond > 0 && (platform == Platform.MsSQL || platform == Platform.MsSQL))
								    {
									    displayItem.sqlValue = $"{dateValue:yyyy-MM-dd HH:mm:ss.fff}";
								    }
								    else
								    {
									    displayItem.sqlValue = Strings.FormatObject(dateValue);
								    }
							    }
							    if (platform == Platform.MsSQL || platform == Platform.MsSQL)
							    {
								    displayItem.sqlValue = displayItem.sqlValue.Replace("-", "");
							    }
							    break;
						    // Compares the trimmed, lower-cased text with a list of affirmative
						    // words and codes: a match gives "1", and anything else, including an
						    // unknown word, gives "0".
						    case CalDataType.Boolean:
							    if (displayItem.sqlValue.Length == 0 && displayItem.isNullable)
							    {
								    displayItem.sqlValue = "NuLL";
								    break;
							    }
							    string boolText = displayItem.sqlValue.ToLower().Trim();
							    switch (boolText)
							    {
							    case "yes":
							    case "si":
							    case "sí":
							    case "sim":
							    case "ja":
							    case "jå":
							    case "oui":
							    case "はい":
							    case "是":
							    case "y":
							    case "s":
							    case "j":
							    case "o":
							    case "true":
							    case "-1":
							    case "1":
							    case "t":
							    case "on":
							    case "enabled":
							    case "да":
							    case "kyllä":
							    case "active":
								    displayItem.sqlValue = "1";
								    break;
							    default:
								    displayItem.sqlValue = "0";
								    break;
							    }
							    break;
						    // A display item over a period field is converted with the underlying
						    // field's SQL type, length and scale.
						    default:
							    if (displayItem.realFieldItem != null && displayItem.realFieldItem.dataType == CalDataType.Period)
							    {
								    try
								    {
									    string scaleParam = "";
									    if (displayItem.realFieldItem.scale != 0)
									    {
										    try
										    {
											    scaleParam = ((char)displayItem.realFieldItem.scale).ToString();
										    }
										    catch
										    {
										    }
									    }
									    switch (displayItem.realFieldItem.sqlDataType)
									    {
									    case SqlDataType.Integer:
									    case SqlDataType.Decimal:
										    displayItem.sqlValue = Data.ValPeriodSQL(isChar: false, Data.ValPeriod(displayItem.sqlValue).ToString(), displayItem.realFieldItem.length, scaleParam);
										    break;
									    default:
										    displayItem.sqlValue = Data.ValPeriodSQL(isChar: true, displayItem.sqlValue, displayItem.realFieldItem.length, scaleParam).Replace("'", "");
										    break;
									    }
								    }
								    catch
								    {
								    }
							    }
							    break;
						    }
						    // Formats the normalised value as a literal for the column's SQL type;
						    // "NuLL" is the null marker used throughout.
						    switch (displayItem.sqlDataType)
						    {
						    case SqlDataType.VarChar:
						    {
							    // Non-empty values are stored as "__eb64:" plus EncryptBase64
							    // output; the prefix check keeps a stored value from being
							    // encrypted twice.
							    if (displayItem.sqlFieldName.Contains("<WritebackEncrypt>") && displayItem.sqlValue != null && !displayItem.sqlValue.Equals("<null>") && !displayItem.sqlValue.StartsWith("__eb64:") && displayItem.sqlValue.Length > 0)
							    {
								    displayItem.sqlValue = "__eb64:" + Data.EncryptBase64(displayItem.sqlValue);
							    }
							    // SHA-256 hashing applies only to values of at most 40 characters;
							    // an empty value is still hashed unless the field is marked
							    // Optional or NoCheck. The Encrypt variant follows the same
							    // empty-value rule and uses the "__eb64:" prefix.
							    if (displayItem.sqlFieldName.Contains("<WritebackPassword"))
							    {
								    if (displayItem.sqlFieldName.Contains("<WritebackPasswordSHA256"))
								    {
									    if (displayItem.sqlValue != null && !displayItem.sqlValue.Equals("<null>") && displayItem.sqlValue.Length <= 40 && (displayItem.sqlValue.Length != 0 || (!displayItem.sqlFieldName.Contains("<WritebackPasswordSHA256Optional>") && !displayItem.sqlFieldName.Contains("<WritebackPasswordSHA256NoCheck>"))))
									    {
										    displayItem.sqlValue = Data.HashSHA256(displayItem.sqlValue);
									    }
								    }
								    else if (displayItem.sqlFieldName.Contains("<WritebackPasswordEncrypt") && displayItem.sqlValue != null && !displayItem.sqlValue.Equals("<null>") && !displayItem.sqlValue.StartsWith("__eb64:") && (displayItem.sqlValue.Length != 0 || (!displayItem.sqlFieldName.Contains("<WritebackPasswordEncryptOptional>") && !displayItem.sqlFieldName.Contains("<WritebackPasswordEncryptNoCheck>"))))
									    {
										    displayItem.sqlValue = "__eb64:" + Data.EncryptBase64(displayItem.sqlValue);
									    }
							    }
							    // Braces in the data are disguised as "[^^" so later token
							    // replacement and parsing cannot treat the data as template
							    // syntax; they are restored after parsing.
							    if (displayItem.sqlValue.Contains("{") && displayItem.sqlValue.Contains("}"))
							    {
								    if (displayItem.sqlValue.Contains("{_"))
								    {
									    displayItem.sqlValue = displayItem.sqlValue.Replace("{_", "[^^_");
								    }
								    if (displayItem.sqlValue.Contains("{="))
								    {
									    displayItem.sqlValue = displayItem.sqlValue.Replace("{=", "[^^=");
								    }
							    }
							    // Directive keywords in the data are disguised the same way so the
							    // IF and SWITCH parsers skip them.
							    if (displayItem.sqlValue.Contains("##") && displayItem.sqlValue.Contains("("))
							    {
								    displayItem.sqlValue = displayItem.sqlValue.Replace("##IF", "[^#IF").Replace("##ELSE", "[^#ELSE")
									    .Replace("##END", "[^#END")
									    .Replace("##SWITCH", "[^#SWITCH")
									    .Replace("##DEFAULT", "[^#DEFAULT")
									    .Replace("##CASE", "[^#CASE");
							    }
							    // A raw varchar or char column gets no N prefix; every other
							    // VarChar column gets unicodePrefix before the quoted value.
							    if (displayItem.sqlDataTypeRaw != null && (displayItem.sqlDataTypeRaw.StartsWith("varchar", StringComparison.OrdinalIgnoreCase) || displayItem.sqlDataTypeRaw.StartsWith("char", StringComparison.OrdinalIgnoreCase)))
							    {
								    displayItem.sqlValue = Data.QuoteProtect(displayItem.sqlValue, "'");
							    }
							    else
							    {
								    displayItem.sqlValue = unicodePrefix + Data.QuoteProtect(displayItem.sqlValue, "'");
							    }
							    // Oracle treats '' as NULL, so on Oracle and Other an empty value
							    // for a non-nullable column is written as a single space.
							    if ((platform == Platform.Oracle || platform == Platform.Other) && displayItem.sqlValue.Equals("''") && !displayItem.isNullable)
							    {
								    displayItem.sqlValue = "' '";
							    }
							    break;
						    }
						    // For single-line Char columns, line breaks become spaces; "\r\n" is
						    // replaced first so a CRLF pair yields one space, not two.
						    case SqlDataType.Char:
						    case SqlDataType.Text:
							    if (displayItem.sqlValue.Length == 0 && displayItem.isNullable || displayItem.sqlValue.Equals("NuLL", StringComparison.InvariantCulture) || displayItem.sqlValue.Equals("<null>", StringComparison.InvariantCulture))
							    {
								    displayItem.sqlValue = "NuLL";
							    }
							    else
							    {
								    if (!displayItem.isMulipleLine && displayItem.sqlDataType == SqlDataType.Char && displayItem.sqlValue.Length > 0)
								    {
									    displayItem.sqlValue = displayItem.sqlValue.Replace("\r\n", " ");
									    displayItem.sqlValue = displayItem.sqlValue.Replace("\n\r", " ");
									    displayItem.sqlValue = displayItem.sqlValue.Replace("\n", " ");
									    displayItem.sqlValue = displayItem.sqlValue.Replace("\r", " ");
								    }
								    displayItem.sqlValue = unicodePrefix + Data.QuoteProtect(displayItem.sqlValue, "'");
								    if ((platform == Platform.Oracle || platform == Platform.Other) && displayItem.sqlValue.Equals("''") && !displayItem.isNullable)
								    {
									    displayItem.sqlValue = "' '";
								    }
							    }
							    break;
						    // Blank nullable values and null markers become "NuLL", and every
						    // value is then passed through SqlNumberGroom.
						    case SqlDataType.Integer:
						    case SqlDataType.Decimal:
							    if (displayItem.sqlValue.TrimEnd().Length == 0 && displayItem.isNullable || displayItem.sqlValue.Equals("NuLL", StringComparison.InvariantCulture) || displayItem.sqlValue.Equals("<null>", StringComparison.InvariantCulture))
							    {
								    displayItem.sqlValue = "NuLL";
							    }
							    displayItem.sqlValue = Strings.SqlNumberGroom(displayItem.sqlValue);
							    break;
						    // Values are quoted, then wrapped for the platform: on Oracle or
						    // Other, TO_DATE with a time format when the value contains a colon;
						    // on Db2, TIMESTAMP(DATE(), TIME()) or TO_DATE.
						    case SqlDataType.DateTime:
						    case SqlDataType.DateTimeUTC:
						    case SqlDataType.Date:
						    case SqlDataType.Time:
							    if (displayItem.sqlValue.Length == 0 && displayItem.isNullable || displayItem.sqlValue.Equals("NuLL", StringComparison.InvariantCulture) || displayItem.sqlValue.Equals("<null>", StringComparison.InvariantCulture))
							    {
								    displayItem.sqlValue = "NuLL";
							    }
							    else
							    {
								    displayItem.sqlValue = Data.QuoteProtect(displayItem.sqlValue, "'");
								    if (platform == Platform.Oracle || platform == Platform.Other)
								    {
									    if (displayItem.sqlValue.Contains(":"))
									    {
										    displayItem.sqlValue = "TO_DATE(" + displayItem.sqlValue + ", 'yyyy-mm-dd hh24:mi:ss')";
									    }
									    else
									    {
										    displayItem.sqlValue = "TO_DATE(" + displayItem.sqlValue + ", 'yyyy-mm-dd')";
									    }
								    }
								    else if (platform == Platform.Db2)
								    {
									    if (displayItem.sqlValue.Contains(":"))
									    {
										    displayItem.sqlValue = "TIMESTAMP(DATE(" + displayItem.sqlValue + "),TIME(" + displayItem.sqlValue + "))";
									    }
									    else
									    {
										    displayItem.sqlValue = "TO_DATE(" + displayItem.sqlValue + ")";
									    }
								    }
							    }
							    break;
						    case SqlDataType.Xml:
							    if (displayItem.sqlValue.Length == 0 && displayItem.isNullable || displayItem.sqlValue.Equals("NuLL", StringComparison.InvariantCulture) || displayItem.sqlValue.Equals("<null>", StringComparison.InvariantCulture))
							    {
								    displayItem.sqlValue = "NuLL";
							    }
							    else
							    {
								    displayItem.sqlValue = Data.QuoteProtect(displayItem.sqlValue, "'");
							    }
							    break;
						    // Binary values are written as 0x hex literals read from files, as
						    // spatial constructors, or as "NuLL".
						    case SqlDataType.Binary:
							    if (displayItem.sqlValue.Equals("NuLL", StringComparison.InvariantCulture) || displayItem.sqlValue.Equals("<null>", StringComparison.InvariantCulture))
							    {
								    displayItem.sqlValue = "NuLL";
							    }
							    else if (displayItem.sqlFieldName.Contains("<WritebackFileImage>"))
							    {
								    // An upload token names a "_fileUpload_<name>.dat" file in the
								    // publish directory, and Path.GetFileName drops any directory
								    // part of the token. The file is read into a hex literal and
								    // then deleted; a missing file, an empty file or a read error
								    // leaves "NuLL".
								    if (displayItem.sqlValue.StartsWith("_FUID_"))
								    {
									    string uploadFile = Core.environment.directory.serviceResourcesPublish + "\\_fileUpload_" + Path.GetFileName(displayItem.sqlValue) + ".dat";
									    displayItem.sqlValue = "NuLL";
									    try
									    {
										    if (File.Exists(uploadFile))
										    {
											    byte[] uploadBytes = File.ReadAllBytes(uploadFile);
											    if (uploadBytes.Length == 0)
											    {
												    displayItem.sqlValue = "NuLL";
											    }
											    else
											    {
												    displayItem.sqlValue = "0x" + Data.ArrayToHex(uploadBytes);
											    }
											    File.Delete(uploadFile);
										    }
										    else
										    {
											    displayItem.sqlValue = "NuLL";
										    }
									    }
									    catch
									    {
									    }
								    }
								    else if (!displayItem.sqlValue.StartsWith("0x") && displayItem.sqlValue.Contains("\\") && displayItem.sqlValue.Contains(".") && displayItem.sqlValue.Length < 300)
								    {
									    try
									    {
										    if (File.Exists(displayItem.sqlValue) && Path.GetFullPath(displayItem.sqlValue).StartsWith(Path.GetFullPath(Core.environment.directory.serviceResourcesPublish), StringComparison.OrdinalIgnoreCase))
										    {
											    string filePath = displayItem.sqlValue;
											    byte[] fileBytes = File.ReadAllBytes(filePath);
											    if (fileBytes.Length == 0)
											    {
												    displayItem.sqlValue = "NuLL";
											    }
											    else
											    {
												    displayItem.sqlValue = "0x" + Data.ArrayToHex(fileBytes);
												    int fileFieldIndex = j + 1;
												    for (int k = displayList.items.IndexOf(displayItem) + 1; k < displayList.items.Count; k++)
												    {
													    if (displayList.items[k].sqlFieldName.Contains("<WritebackFileImage>"))
													    {
														    break;
													    }
													    if (displayList.items[k].sqlFieldName.Contains("<WritebackFileName>"))
													    {
														    record.fields[fileFieldIndex].value = Path.GetFileName(filePath);
													    }
													    else if (displayList.items[k].sqlFieldName.Contains("<WritebackFileType>"))
													    {
														    record.fields[fileFieldIndex].value = Path.GetExtension(filePath);
													    }
													    else if (displayList.items[k].sqlFieldName.Contains("<WritebackFileSize>"))
													    {
														    if (fileBytes == null)
														    {
															    record.fields[k + fileFieldIndex].value = 0;
														    }
														    else
														    {
															    record.fields[fileFieldIndex].value = fileBytes.Length;
														    }
													    }
													    fileFieldIndex++;
												    }
											    }
										    }
									    }
									    catch
									    {
										    displayItem.sqlValue = "NuLL";
									    }
								    }
								    else
								    {
									    if (Strings.FindBlock(displayItem.sqlFieldName, "},", ref text, out var block, out var _))
									    {
										    text = Strings.RegExReplaceText(text, block, "/*Removed Image Field as Update*/");
									    }
									    displayItem.sqlValue = "NuLL";
								    }
							    }
							    else if (displayItem.sqlValue.Length == 0 && displayItem.isNullable)
							    {
								    displayItem.sqlValue = "NuLL";
							    }
							    else if (displayItem.sqlDataType == SqlDataType.Binary && displayItem.sqlDataTypeRaw.Equals("geography", StringComparison.OrdinalIgnoreCase))
							    {
								    if (displayItem.sqlValue.Length == 0)
								    {
									    displayItem.sqlValue = "POINT EMPTY";
								    }
								    displayItem.sqlValue = "geography::STGeomFromText(" + Data.QuoteProtect(Strings.FormatObject(displayItem.sqlValue), "'") + ",4326)";
							    }
							    else if (displayItem.sqlDataType == SqlDataType.Binary && displayItem.sqlDataTypeRaw.Equals("geometry", StringComparison.OrdinalIgnoreCase))
							    {
								    if (displayItem.sqlValue.Length == 0)
								    {
									    displayItem.sqlValue = "POINT EMPTY";
								    }
								    displayItem.sqlValue = "geometry::STGeomFromText(" + Data.QuoteProtect(Strings.FormatObject(displayItem.sqlValue), "'") + ",0)";
							    }
							    break;
						    case SqlDataType.GUID:
							    if (displayItem.sqlValue.Length == 0 && displayItem.isNullable || displayItem.sqlValue.Equals("NuLL", StringComparison.InvariantCulture) || displayItem.sqlValue.Equals("<null>", StringComparison.InvariantCulture))
							    {
								    displayItem.sqlValue = "NuLL";
							    }
							    else
							    {
								    displayItem.sqlValue = Data.QuoteProtect(displayItem.sqlValue, "'");
							    }
							    break;
						    // "True", "False", "B'1'" and "B'0'" are kept as-is on PostgreSQL and
						    // mapped to 1 or 0 elsewhere; any other value goes through ValBool.
						    case SqlDataType.Boolean:
							    if (displayItem.sqlValue.Trim().Length == 0 && displayItem.isNullable || displayItem.sqlValue.Equals("NuLL", StringComparison.InvariantCulture) || displayItem.sqlValue.Equals("<null>", StringComparison.InvariantCulture))
							    {
								    displayItem.sqlValue = "NuLL";
							    }
							    else if (displayItem.sqlValue.Equals("True") || displayItem.sqlValue.Equals("False") || displayItem.sqlValue.Equals("B'1'") || displayItem.sqlValue.Equals("B'0'"))
							    {
								    if (!IsPlatformCode(dataList.displayList, "PostgreSQL"))
								    {
									    displayItem.sqlValue = (Data.ValBool(displayItem.sqlValue) ? "1" : "0");
								    }
							    }
							    else
							    {
								    displayItem.sqlValue = (Data.ValBool(displayItem.sqlValue) ? "1" : "0");
							    }
							    break;
						    }
						    // A null original value overrides every conversion above and becomes
						    // "NuLL".
						    if (dataFieldItem.value == null || dataFieldItem.value.Equals("<null>"))
						    {
							    displayItem.sqlValue = "NuLL";
						    }
						    // Tokens are 1-based: item 0 fills {_f1}. A nullable NuLL used as " =
						    // {_f3}" becomes " IS NuLL " so WHERE comparisons can match null rows.
						    string fieldToken = "{_f" + (num + 1) + "}";
						    if (text.Contains(fieldToken))
						    {
							    if (displayItem.sqlValue.Equals("NuLL") && displayItem.isNullable && text.Contains(" = " + fieldToken))
							    {
								    text = Strings.RegExReplaceText(text, " = " + fieldToken, " IS NuLL ");
							    }
							    text = Strings.RegExReplaceText(text, fieldToken, displayItem.sqlValue);
						    }
						    if (displayItem.realFieldItem != null && displayItem.realFieldItem.codePath.Length > 0)
						    {
							    text = Strings.RegExReplaceText(text, "{" + displayItem.realFieldItem.codePath + "}", displayItem.sqlValue);
						    }
					    }
				    }
				    // Row tokens are 1-based, so the first of 5 records gives RowNumber 1 and
				    // RowCount 5.
				    if (text.Contains("{_Row"))
				    {
					    text = Strings.RegExReplaceText(text, "{_RowNumber}", (index + 1).ToString());
					    text = Strings.RegExReplaceText(text, "{_RowCount}", dataList.records.Count.ToString());
				    }
				    // A template-buffer failure rolls back the batch transaction and aborts.
				    if (!_ResolveTemplateBuffer(ref text, resolver, mainDetails.userSession, displayList, dataList, index, statusList))
				    {
					    BatchTransRollback(connt);
					    return false;
				    }
				    if (text.Contains(" = NuLL"))
				    {
					    Strings.RegExReplaceText(text, " = NuLL", " is null");
				    }
				    // An empty-string comparison tagged with this marker becomes an "is null"
				    // test.
				    if (text.Contains("/*_AllowIsNull*/"))
				    {
					    text = Strings.RegExReplaceText(text, " = '' /*_AllowIsNull*/", " is null");
				    }
				    if (text.Contains("{_"))
				    {
					    if (text.Contains("{_Table.Alias}"))
					    {
						    text = Strings.RegExReplaceText(text, "{_Table.Alias}", displayList.sqlTableName);
					    }
					    // Each writeback option token is replaced with the option's value, passed
					    // through QuoteProtect with a false third argument.
					    if (text.Contains("{_Writeback.Option."))
					    {
						    foreach (DisplayItem option in displayList.options)
						    {
							    text = Strings.RegExReplaceText(text, "{_Writeback.Option." + option.codePath + "}", Data.QuoteProtect(option.sqlValue, "'", false));
						    }
					    }
				    }
				    // A trailing semicolon is removed from single inserts on Oracle and Other.
				    if ((platform == Platform.Oracle || platform == Platform.Other) && text.Trim().StartsWith("insert into") && text.Trim().EndsWith(";"))
				    {
					    text = text.Trim();
					    text = Strings.MidZ(text, 0, text.Length - 1);
				    }
				    if (text.Contains("/*"))
				    {
					    if (text.Contains(" /*<"))
					    {
						    if (text.Contains("/*<TagMeta:"))
						    {
							    text = Regex.Replace(text, "[ ][/][*]<TagMeta.*?[/][>][*][/]", "");
						    }
						    text = Regex.Replace(text, "[ ][/][*]<Writeback.*?[>][*][/]", "");
						    if (text.Contains("/*<ReportFilter>*/"))
						    {
							    text = text.Replace(" /*<ReportFilter>*/", "");
						    }
						    if (text.Contains("/*<LookupWildCard>*/"))
						    {
							    text = text.Replace(" /*<LookupWildCard>*/", "");
						    }
					    }
					    if (text.Contains("/*MoveSQL"))
					    {
						    // Each pass moves one marked block; the 1000-pass cap bounds the loop.
						    // Top blocks are prepended and bottom blocks appended, each separated
						    // by CRLF.
						    if (text.Contains("/*MoveSQLBlockToTopBegin*/"))
						    {
							    for (int pass = 0; pass < 1000; pass++)
							    {
								    if (!Strings.FindBlock("/*MoveSQLBlockToTopBegin*/", "/*MoveSQLBlockToTopEnd*/", ref text, out var blockWithTags, out var blockContent))
								    {
									    break;
								    }
								    text = blockContent + "\r\n" + Strings.RegExReplaceText(text, blockWithTags, "");
							    }
						    }
						    if (text.Contains("/*MoveSQLBlockToBottomBegin*/"))
						    {
							    for (int pass = 0; pass < 1000; pass++)
							    {
								    if (!Strings.FindBlock("/*MoveSQLBlockToBottomBegin*/", "/*MoveSQLBlockToBottomEnd*/", ref text, out var blockWithTags, out var blockContent))
								    {
									    break;
								    }
								    text = Strings.RegExReplaceText(text, blockWithTags, "") + "\r\n" + blockContent;
							    }
						    }
						    // After-table-alias blocks are only removed from the statement here.
						    if (text.Contains("/*MoveSQLBlockAfterTableAliasBegin*/"))
						    {
							    for (int pass = 0; pass < 1000 && Strings.FindBlock(true, "/*MoveSQLBlockAfterTableAliasBegin*/", "/*MoveSQLBlockAfterTableAliasEnd*/", ref text, out aliasBlock, out aliasContent); pass++)
							    {
								    text = Strings.RegExReplaceText(text, aliasBlock, "");
							    }
						    }
						    // Execute blocks are cut out and run before the main statement.
						    // Duplicates are skipped using a bracketed, whitespace-normalised,
						    // lower-case key. Each block is parsed, split on GO, and every
						    // non-blank batch runs on _connCmd in batch mode and on connt
						    // otherwise.
						    if (text.Contains("/*MoveSQLBlockExecuteBegin*/"))
						    {
							    string executeBlock = "";
							    string executedBlocks = "";
							    for (int pass = 0; pass < 1000; pass++)
							    {
								    if (!Strings.FindBlock("/*MoveSQLBlockExecuteBegin*/", "/*MoveSQLBlockExecuteEnd*/", ref text, out var blockWithTags, out var blockContent))
								    {
									    break;
								    }
								    text = Strings.RegExReplaceText(text, blockWithTags, "");
								    string blockKey = "[" + Strings.GroomWhiteSpace(blockContent).ToLower() + "]";
								    if (executedBlocks.Contains(blockKey))
								    {
									    continue;
								    }
								    executedBlocks += blockKey;
								    executeBlock = blockContent;
								    resolver.Parse(ref executeBlock);
								    ArrayList arrayList = Strings.SqlSplit(executeBlock, "GO");
								    for (int batchIndex = 0; batchIndex < arrayList.Count; batchIndex++)
								    {
									    string batchStatement = arrayList[batchIndex].ToString().Trim();
									    if (Strings.GroomWhiteSpace(batchStatement).Length != 0)
									    {
										    if (batchTransMode)
										    {
											    Access.ExecuteCommand(_connCmd, batchStatement);
										    }
										    else
										    {
											    Access.ExecuteCommand(connt, batchStatement);
										    }
									    }
								    }
							    }
						    }
					    }
				    }
				    // The final parse runs only after all values are substituted, then IF and
				    // SWITCH blocks are evaluated; the disguised markers from the data are
				    // restored only afterwards, so they reach SQL literally.
				    resolver.Parse(ref text);
				    if (text.Contains("##"))
				    {
					    if (text.Contains("##IF"))
					    {
						    resolver.ParseIfBlock(ref text, true);
					    }
					    if (text.Contains("##SWITCH"))
					    {
						    resolver.ParseSwitchBlock(ref text, true);
					    }
				    }
				    if (text.Contains("[^"))
				    {
					    text = text.Replace("[^^", "{");
					    text = text.Replace("[^#", "##");
				    }
				    // Reset for each record so a stale id from an earlier record is never
				    // reported.
				    statusList.recordId = -1;
				    int rowsAffected = 0;
				    try
				    {
					    // Access inserts with an else branch are run by _CommitAccessExecute; when
					    // it returns true, continue skips the row count below.
					    if (platform == Platform.MsAccess && text.Contains("insert into") && text.Contains("else\n") && _CommitAccessExecute(ref text, ref rowsAffected, ref statusList, connt, batchTransMode))
					    {
						    continue;
					    }
					    if (batchTransMode)
					    {
						    rowsAffected = Access.ExecuteCommand(_connCmd, text);
					    }
					    else if (_useExecuteScalar)
					    {
						    object obj = Access.ExecuteScalar(connt, text);
						    if (obj != null)
						    {
							    string scalarText = obj.ToString();
							    if (scalarText.Contains("|"))
							    {
								    statusList.recordId = Data.ValInt(Strings.MidZ(scalarText, 0, scalarText.IndexOf("|")));
								    statusList.message = Strings.MidZ(scalarText, scalarText.IndexOf("|") + 1, 10000);
								    if (dataList.displayList.settings.formActive)
								    {
									    dataList.displayList.settings.formSubmissionID = statusList.recordId;
									    dataList.displayList.settings.formSubmissionCode = statusList.message;
									    if (dataList.displayList.settings.formSubmissionCode.Contains("|>"))
									    {
										    dataList.displayList.settings.formAction = Strings.MidZ(dataList.displayList.settings.formSubmissionCode, dataList.displayList.settings.formSubmissionCode.IndexOf("|>") + 2, 1000).Trim();
										    dataList.displayList.settings.formSubmissionCode = Strings.MidZ(dataList.displayList.settings.formSubmissionCode, 0, dataList.displayList.settings.formSubmissionCode.IndexOf("|>")).Trim();
									    }
									    else if (dataList.displayList.settings.formSubmissionCode.Contains("|<"))
									    {
										    dataList.displayList.settings.formStatus = Strings.MidZ(dataList.displayList.settings.formSubmissionCode, dataList.displayList.settings.formSubmissionCode.IndexOf("|<") + 2, 1000).Trim();
										    dataList.displayList.settings.formSubmissionCode = Strings.MidZ(dataList.displayList.settings.formSubmissionCode, 0, dataList.displayList.settings.formSubmissionCode.IndexOf("|<")).Trim();
									    }
									    statusList.message = "";
								    }
							    }
							    else
							    {
								    statusList.recordId = Data.ValInt(obj);
							    }
							    // The owned transaction is committed before the scheduler call, so
							    // the tasks run after the row is committed; recordsAffected is
							    // temporarily 1 and restored afterwards.
							    if (dataList.displayList.settings.formActive && dataList.displayList.settings.schedulerCodeList.Length > 0)
							    {
								    int recordsAffected = statusList.recordsAffected;
								    statusList.recordsAffected = 1;
								    if (session)
								    {
									    session = false;
									    try
									    {
										    Access.ExecuteCommand(connt, "commit transaction " + transName);
									    }
									    catch
									    {
									    }
								    }
								    SchedulerTaskCall(userSessionID, mainDetails.userSession, dataList, statusList);
								    statusList.recordsAffected = recordsAffected;
							    }
						    }
						    // The scalar path always counts one row.
						    rowsAffected = 1;
					    }
					    else if (ignoreRowsErrorsAndCommit)
					    {
						    try
						    {
							    rowsAffected = Access.ExecuteCommand(connt, text);
						    }
						    catch
						    {
							    // -77 marks a statement that failed while errors are ignored; it
							    // is reset to 0 so the failed row is not counted and gets no
							    // scheduler record.
							    rowsAffected = -77;
						    }
					    }
					    else
					    {
						    rowsAffected = Access.ExecuteCommand(connt, text);
					    }
					    if (rowsAffected == -77)
					    {
						    rowsAffected = 0;
					    }
					    else if (_scheduler != null && !dataList.displayList.settings.formActive)
					    {
						    SchedulerTaskDataRecord(dataList, false);
					    }
				    }
				    catch (Exception ex)
				    {
					    // When errors are ignored, exceptions are swallowed and the row counts 0.
					    // Otherwise, for custom-error statements that do not break on the first
					    // row error, messages starting with WARNING:, INFO: or "::" are recorded,
					    // and the loop continues.
					    if (!ignoreRowsErrorsAndCommit)
					    {
						    bool errorNotHandled = true;
						    if (text.ToUpper().Contains("RAISERROR(") || text.ToUpper().Contains("HINT_CUSTOMERROR"))
						    {
							    if (!dataList.options.breakOnFirstRowError)
							    {
								    string message = ex.Message;
								    if (message.ToUpper().StartsWith("WARNING:") || message.ToUpper().StartsWith("INFO:") || message.StartsWith("::"))
								    {
									    object ptrData = null;
									    try
									    {
										    ptrData = dataList.records[index];
									    }
									    catch
									    {
									    }
									    StatusErrorAdd(dataList, statusList, StatusItem.Category.InvalidValue, message, index, 0, ptrData);
									    errorNotHandled = false;
								    }
							    }
						    }
						    if (errorNotHandled)
						    {
							    string message = ex.Message;
							    // Tagged messages are cut to start at the tag, for example "x
							    // _ERROR: bad" becomes "_ERROR: bad"; an ended transaction or
							    // aborted batch sets transactionEnded so no commit is attempted.
							    if (message.Contains("_WARNING:") || message.Contains("_INFO:") || message.Contains("_ERROR:"))
							    {
								    if (message.ToLower().Contains("transaction ended") || message.ToLower().Contains("batch has been aborted"))
								    {
									    transactionEnded = true;
								    }
								    object ptrData = null;
								    try
								    {
									    ptrData = dataList.records[index];
								    }
								    catch
								    {
								    }
								    if (message.Contains("_WARNING:"))
								    {
									    message = Strings.MidZ(message, message.IndexOf("_WARNING:"), 10000);
								    }
								    else if (message.Contains("_INFO:"))
								    {
									    message = Strings.MidZ(message, message.IndexOf("_INFO:"), 10000);
								    }
								    else if (message.Contains("_ERROR:"))
								    {
									    message = Strings.MidZ(message, message.IndexOf("_ERROR:"), 10000);
								    }
								    StatusErrorAdd(dataList, statusList, StatusItem.Category.InvalidValue, message, index, -1, ptrData);
								    errorNotHandled = false;
							    }
							    else if (message.ToLower().Contains("Microsoft.SqlServer.Types.SqlGeography.GeographyFromText(".ToLower()))
							    {
								    object ptrData = null;
								    try
								    {
									    ptrData = dataList.records[index];
								    }
								    catch
								    {
								    }
								    StatusErrorAdd(dataList, statusList, StatusItem.Category.InvalidValue, "Invalid geography values", index, -1, ptrData);
							    }
							    else if (message.ToLower().Contains("Microsoft.SqlServer.Types.SqlGeometry.GeometryFromText(".ToLower()))
							    {
								    object ptrData = null;
								    try
								    {
									    ptrData = dataList.records[index];
								    }
								    catch
								    {
								    }
								    StatusErrorAdd(dataList, statusList, StatusItem.Category.InvalidValue, "Invalid geometry values", index, -1, ptrData);
							    }
							    else
							    {
								    throw new Exception(ex.Message);
							    }
						    }
					    }
				    }
				    // Negative counts are counted as one row.
				    if (rowsAffected < 0)
				    {
					    rowsAffected = 1;
				    }
				    statusList.recordsAffected += rowsAffected;
			    }
			    // MsSQL commits unless the close is suppressed or the server ended the
			    // transaction, then reads SCOPE_IDENTITY on the same connection into recordId;
			    // read failures are ignored.
			    if (session)
			    {
				    switch (platform)
				    {
				    case Platform.MsSQL:
					    if (!(transSuppressClose | transactionEnded))
					    {
						    Access.ExecuteCommand(connt, "commit transaction " + transName);
					    }
					    try
					    {
						    IDataReader iDataReader = Access.DataReaderOpen(connt, "SELECT SCOPE_IDENTITY()");
						    if (iDataReader.Read())
						    {
							    object identityValue = iDataReader.GetValue(0);
							    if (identityValue != null && Data.IsInteger(identityValue))
							    {
								    statusList.recordId = Data.ValInt(identityValue);
							    }
						    }
						    Access.DataReaderClose(connt, iDataReader);
						    break;
					    }
					    catch
					    {
						    break;
					    }
				    case Platform.Oracle:
				    case Platform.Other:
					    Access.ExecuteCommand(connt, "commit work");
					    break;
				    }
				    session = false;
			    }
			    return true;
		    }
		    catch (Exception ex)
		    {
			    // A statement carrying this suppress-errors marker returns true, skipping the
			    // rollback and status entry below.
			    if (text.Contains("/*JalraNex:SuppressErrors*/"))
			    {
				    return true;
			    }
			    string errorMessage = "";
			    // Custom errors show only the server message; other errors add the 1-based record
			    // index and the SQL text, unless the text contains HINT_HIDESQL.
			    if (text.ToUpper().Contains("RAISERROR(") || text.ToUpper().Contains("HINT_CUSTOMERROR"))
			    {
				    errorMessage = ex.Message;
			    }
			    else
			    {
				    errorMessage = ex.Message + "\r\nRecord Index " + (index + 1);
				    if (!text.ToUpper().Contains("HINT_HIDESQL"))
				    {
					    errorMessage = errorMessage + "\r\n\r\n" + text;
				    }
			    }
			    // Duplicate-key and reference-constraint errors from MsSQL and Oracle are replaced
			    // with localized texts.
			    if (errorMessage.StartsWith("Cannot insert duplicate key row in object", StringComparison.OrdinalIgnoreCase) || errorMessage.ToLower().Contains("ORA-00001: unique constraint"))
			    {
				    errorMessage = LanguageTextGet("DuplicateRecordCannotAdd");
			    }
			    else if (errorMessage.ToLower().Contains("violated integrity") || errorMessage.Contains("ORA-02290") || errorMessage.Contains("ORA-02291") || errorMessage.Contains("ORA-02292"))
			    {
				    errorMessage = LanguageTextGet("RecordCannotBeDeleteRefByOtherRecords");
			    }
			    else if (errorMessage.StartsWith("The DELETE statement conflicted with the REFERENCE constraint", StringComparison.OrdinalIgnoreCase))
			    {
				    errorMessage = LanguageTextGet("RecordCannotBeDeleteRefByOtherRecords");
			    }
			    // The owned transaction is rolled back by its name or with "rollback work";
			    // failures are ignored so the status error is still recorded.
			    try
			    {
				    if (session)
				    {
					    switch (platform)
					    {
					    case Platform.MsSQL:
						    Access.ExecuteCommand(connt, "rollback transaction " + transName);
						    break;
					    case Platform.Oracle:
					    case Platform.Other:
						    Access.ExecuteCommand(connt, "rollback work");
						    break;
					    }
				    }
			    }
			    catch
			    {
			    }
			    StatusErrorAdd(dataList, statusList, StatusItem.Category.InvalidValue, errorMessage);
			    BatchTransRollback(connt);
			    return false;
		    }
		    finally
		    {
			    // Outside batch mode, a suppressed commit just closes the connection, otherwise
			    // BatchTransCommit runs first. In batch mode, only a connection opened by this
			    // call is closed, so the shared _conn stays open for the caller.
			    if (!batchTransMode)
			    {
				    if (sqlTransCommitSuppress)
				    {
					    Access.ConnectionClose(connt);
				    }
				    else
				    {
					    BatchTransCommit(connt);
					    Access.ConnectionClose(connt);
				    }
			    }
			    else if (connt != _conn)
			    {
				    Access.ConnectionClose(connt);
			    }
		    }
	    }
    }
}
