/*
 * Decides whether a writeback request may go ahead, and turns each submitted field value into SQL
 * literal text for the target platform. _SecurityCheck runs three stages in order. The first
 * checks the display-list permission flags. The second checks an admin-only marker in the table
 * comment. The third is a row-level check that matches record values against the user's
 * per-product state values. Every denial adds a localized Permissions error and returns false.
 * ValidateBasicPopulateSqlValues maps each record field to a display item, validates it,
 * normalizes it by logical type, then quotes or wraps it by SQL type, leaving the result in that
 * item's sqlValue. ValidationBasicError decides whether a validation failure is recorded or
 * suppressed.
 */
namespace galrarix.WriteBack
{
	using System;
	using System.Collections.Generic;
	using galrarix.Types.Writeback;
	using galrarix.Server.UserSession;
	using galrarix.Connection;
	using galrarix.Library;
	using galrarix.WriteBack;
	using galrarix.Types;
	using Strings = galrarix.Library.Strings;
	using galrarix.Query;
	using galrarix.Schema.Field;
	using System.Linq;
	using galrarix.Query.Command.Objects;
	using galrarix.Schema;
	using Item = galrarix.Server.UserSession.Item;
	using Product = galrarix.Schema.Product;

	/// <summary>
	/// Generic methods called by the Writeback function for Infobase,
	/// Data Update, and Data Delete.
	/// </summary>
	public partial class Generic
	{
		/// <summary>
		/// Licensing did not pass or a page level in-house security setting does not allow it.
		/// </summary>
		/// <param name="displayList">The display list.</param>
		private void _SecurityAccessDeniedSet(DisplayList displayList)
		{
			// All four flags are cleared together. accessGranted alone already stops
			// _SecurityCheck, and the allow flags are cleared too so that any separate check of
			// delete, insert or update also sees a denial.
			displayList.accessGranted = false;
			displayList.allowDelete = false;
			displayList.allowInsert = false;
			displayList.allowUpdate = false;
		}

		/// <summary>Gets the language text, used for multi-language wording of messages.</summary>
		/// <param name="userSessionItem">The user session item.</param>
		/// <param name="key">The key.</param>
		/// <param name="defaultText">The default text to return if no language is defined for us.</param>
		/// <returns></returns>
		private string _LanguageTextGet(Item userSessionItem, string key, string defaultText)
		{
			// The lookup is wrapped so that any exception, such as a null language code hitting
			// Length, falls through to the default fallback below instead of propagating.
			try
			{
				// With no session, no language or no localization service, no lookup is tried.
				// defaultText is returned unless it is empty, in which case the key itself is
				// returned.
				if (userSessionItem == null || userSessionItem.language == null || userSessionItem.language.code.Length == 0 || this._core.localization == null)
				{
					if (defaultText.Length == 0)
					{
						return key;
					}
					else
					{
						return defaultText;
					}
				}
				// A null result, or one starting with "!!", counts as no translation and falls
				// through to the fallback below. For example, a result of
				// "!!UserPermissionNoDelete" returns defaultText instead.
				string text = _core.localization.GetTextLang(key, userSessionItem.language.code);
				if (text != null && !text.StartsWith("!!"))
				{
					return text;
				}
			}
			catch
			{ }
			// Reached after a failed lookup or a swallowed exception; it uses the same fallback
			// rule as above.
			if (defaultText.Length == 0)
			{
				return key;
			}
			else
			{
				return defaultText;
			}
		}

		/// <summary>Determines whether the current user has read/write permissions.</summary>
		/// <param name="dataList">The data list.</param>
		/// <param name="statusList">The status list.</param>
		/// <param name="userSessionItem">The user session item.</param>
		/// <returns></returns>
		private bool _SecurityCheck(DataList dataList, StatusList statusList, Item userSessionItem)
		{
			// These are the English defaults. text is first looked up under its own key, and the
			// result becomes the default for "UserPermissionChangeInSiteSetup", so the second
			// message line can come from either key.
			string text = "Your User permissions can only be changed in Site Setup by an Admin user.";
			string no_permission = "This User does not have permissions to Update or Insert data.";
			// Stage one checks page-level access. Each denial branch builds a two-line message,
			// adds it as a Permissions error, calls _GeneralErrorMessageCheck with true, and
			// returns at once, so only the first failing rule is reported.
			if (!dataList.displayList.accessGranted)
			{
				string local_change = this._LanguageTextGet(userSessionItem, "SecurityPermissionsUserCannotAccessProd", text) + "\r\n";
				this.StatusErrorAdd(dataList, statusList, StatusItem.Category.Permissions, this._LanguageTextGet(userSessionItem, "UserPermissionNoWritebackFunc", "This User does not have permissions to Writeback functionality.") + "\r\n" + this._LanguageTextGet(userSessionItem, "UserPermissionChangeInSiteSetup", local_change));
				this._GeneralErrorMessageCheck(dataList.displayList, statusList, true);
				return false;
			}
			// In delete mode only allowDelete counts. Otherwise the request passes if either
			// update or insert is allowed, because the kind of each row is not told apart here.
			if (dataList.options.deleteMode)
			{
				if (!dataList.displayList.allowDelete)
				{
					string local_change = this._LanguageTextGet(userSessionItem, "SecurityPermissionsUserCannotAccessProd", text) + "\r\n";
					this.StatusErrorAdd(dataList, statusList, StatusItem.Category.Permissions, this._LanguageTextGet(userSessionItem, "UserPermissionNoDelete", "This User does not have delete permissions.") + "\r\n" + this._LanguageTextGet(userSessionItem, "UserPermissionChangeInSiteSetup", local_change));
					this._GeneralErrorMessageCheck(dataList.displayList, statusList, true);
					return false;
				}
			}
			else if (!dataList.displayList.allowUpdate && !dataList.displayList.allowInsert)
			{
				string local_change = this._LanguageTextGet(userSessionItem, "SecurityPermissionsUserCannotAccessProd", text) + "\r\n";
				this.StatusErrorAdd(dataList, statusList, StatusItem.Category.Permissions, this._LanguageTextGet(userSessionItem, "UserPermissionNoUpdateOrInsert", no_permission) + "\r\n" + this._LanguageTextGet(userSessionItem, "UserPermissionChangeInSiteSetup", local_change));
				this._GeneralErrorMessageCheck(dataList.displayList, statusList, true);
				return false;
			}
			// Stage two applies only to a signed-in user without admin rights. For such a user, a
			// table whose comment contains "<WritebackAdminOnly>" denies all writeback. An
			// exception here, such as a null comment, is swallowed and the check moves on to stage
			// three.
			if (userSessionItem != null && userSessionItem.user != null && !userSessionItem.user.adminRights)
			{
				try
				{
					// Only MainDetails queries carry a table; any other details type skips the
					// marker test.
					galrarix.Query.Command.Objects.MainDetails mainDetails = dataList.displayList.queryItem.details as galrarix.Query.Command.Objects.MainDetails;
					if (mainDetails != null && mainDetails.table != null && mainDetails.table.comment.Contains("<WritebackAdminOnly>"))
					{
						if (dataList.options.deleteMode)
						{
							string local_change = this._LanguageTextGet(userSessionItem, "SecurityPermissionsUserCannotAccessProd", text) + "\r\n";
							this.StatusErrorAdd(dataList, statusList, StatusItem.Category.Permissions, this._LanguageTextGet(userSessionItem, "UserPermissionNoDelete", "This User does not have delete permissions.") + "\r\n" + this._LanguageTextGet(userSessionItem, "UserPermissionChangeInSiteSetup", local_change));
							this._GeneralErrorMessageCheck(dataList.displayList, statusList, true);
							return false;
						}
						else
						{
							string local_change = this._LanguageTextGet(userSessionItem, "SecurityPermissionsUserCannotAccessProd", text) + "\r\n";
							this.StatusErrorAdd(dataList, statusList, StatusItem.Category.Permissions, this._LanguageTextGet(userSessionItem, "UserPermissionNoUpdateOrInsert", no_permission) + "\r\n" + this._LanguageTextGet(userSessionItem, "UserPermissionChangeInSiteSetup", local_change));
							this._GeneralErrorMessageCheck(dataList.displayList, statusList, true);
							return false;
						}
					}
				}
				catch
				{ }
			}
			// Stage three is the row-level check. Unlike stage two, any exception here, such as a
			// null productItem or productUserSessionItem, is turned into a denial by the catch at
			// the end.
			try
			{
				// RLS Check
				if (userSessionItem != null)
				{
					Product.Item productItem;
					// The lookup chain runs from product code to product, then mount ID, then the
					// user's per-product session item, whose stateValues hold the permission
					// entries used below.
					_core.product.FindCode(dataList.displayList.queryItem.productCode, out productItem);
					Server.UserSession.ProductItem productUserSessionItem;
					userSessionItem.product.FindMountID(productItem.mountID, out productUserSessionItem);
					// With no display items there is no column to key on, so the row-level check
					// passes.
					if (dataList.displayList.items.Count == 0)
					{
						return true;
					}
					// If the user has no state value starting with "Wb-Perm-Table:<tableCode>>",
					// the table has no row rules for this user and the check passes.
					string RLSkeyLevel2 = "Wb-Perm-Table:" + dataList.displayList.tableCode + ">";
					if (productUserSessionItem.stateValues.FindIsPresentStartsWith(RLSkeyLevel2, null))
					{
						var states = new List<galrarix.Schema.State.Item>();
						string RLSkeyLevel = "";
						int startIndex = 0;
						int endIndex = 0;

						// find the WBsecurity
						for (int fieldItemCountCounter = 0; fieldItemCountCounter < 15; fieldItemCountCounter++)
						{
							// Each pass of the outer loop (levels 0 to 14) rebuilds the key from
							// scratch. At level n, the inner loop appends the codePaths of items 0
							// to n-1 joined by ":", and at item n-1 tries the composite key, then
							// the single-item key. For table T with paths A, B, C, level 2 tries
							// "Wb-Perm-Table:T>A:B" and then "Wb-Perm-Table:T>B". Level 0 never
							// matches, and items past the fourteenth are never keyed. Every level
							// that matches must pass, because a failure at any level returns
							// false.
							RLSkeyLevel = RLSkeyLevel2;
							// states is reset to null and startIndex to -1, so a level with no
							// matching key skips the record comparison below.
							states = null; // not found
							startIndex = -1;
							endIndex = 0;
							int codeLevel = 0;
							bool first = true;
							string SecurityKeyFound = "";
							for (int fieldCounter = 0; fieldCounter < dataList.displayList.items.Count; fieldCounter++)
							{
								if (first)
								{
									first = false;
									codeLevel++;
									RLSkeyLevel = RLSkeyLevel + dataList.displayList.items[fieldCounter].codePath;
								}
								else
								{
									codeLevel++;
									RLSkeyLevel = RLSkeyLevel + ":" + dataList.displayList.items[fieldCounter].codePath;
								}
								if (fieldItemCountCounter == codeLevel)
								{
									// alway go to most detailed level, working our way up if there is no RLS settings found
									if (productUserSessionItem.stateValues.FindCode(RLSkeyLevel, out SecurityKeyFound))
									{
										// anything at this level?
										states = productUserSessionItem.stateValues.FindCodeCollection(RLSkeyLevel);
										// A composite key matched, so the values of columns 0
										// through fieldCounter will be joined and compared.
										endIndex = 0;
										startIndex = fieldCounter;
										break;
									}
									else if (productUserSessionItem.stateValues.FindCode("Wb-Perm-Table:" + dataList.displayList.tableCode + ">" + dataList.displayList.items[fieldCounter].codePath, out SecurityKeyFound))
									{
										states = productUserSessionItem.stateValues.FindCodeCollection("Wb-Perm-Table:" + dataList.displayList.tableCode + ">" + dataList.displayList.items[fieldCounter].codePath);
										// A single-item key matched, so only the value at column
										// fieldCounter is compared.
										endIndex = fieldCounter;
										startIndex = fieldCounter;
										break;  // from fieldCounter
									}
								}
							}
							if (startIndex >= 0 && states != null && states.Count > 0)
							{
								// compare the security permissions with the valuye being inserted or updated or deleted
								string checkList = "";
								// checkList gathers each bracketed value string once it has been
								// approved, so a value repeated across rows is checked only once.
								// For example, two rows both giving "10:East" leave checkList as
								// "[10:East]" after the first.
								string fieldValueStr = "";
								for (int rowCounter = 0; rowCounter < dataList.records.Count; rowCounter++)
								{
									var recordRow = dataList.records[rowCounter];
									// Record fields are indexed by display item position. A
									// missing record, or one too short to reach the matched
									// column, cannot be checked and is denied.
									if (recordRow == null || recordRow.fields == null || recordRow.fields.Count <= startIndex)
									{
										if (dataList.options.deleteMode)
										{
											this.StatusErrorAdd(dataList, statusList, StatusItem.Category.Permissions, this._LanguageTextGet(userSessionItem, "UserPermissionNoDeleteRecord", "This User does not have permissions to delete the record. "));
											this._GeneralErrorMessageCheck(dataList.displayList, statusList, true);
											return false;
										}
										this.StatusErrorAdd(dataList, statusList, StatusItem.Category.Permissions, this._LanguageTextGet(userSessionItem, "UserPermissionNoUpdateRecord", "This User does not have permissions to update records related to this data."));
										this._GeneralErrorMessageCheck(dataList.displayList, statusList, true);
										return false;
									}
									// The column values from endIndex to startIndex are joined
									// with ":". With endIndex 0, startIndex 1, and values 10 and
									// "East", fieldValueStr becomes "10:East".
									for (int colCounter = endIndex; colCounter <= startIndex; colCounter++)
									{
										if (colCounter == endIndex)
										{
											fieldValueStr = Strings.FormatObject(dataList.records[rowCounter].fields[colCounter].value);
										}
										else
										{
											fieldValueStr = fieldValueStr + ":" + Strings.FormatObject(dataList.records[rowCounter].fields[colCounter].value);
										}
									}
									if (checkList.Length == 0 || !checkList.Contains("[" + fieldValueStr + "]"))
									{
										checkList = checkList + "[" + fieldValueStr + "]";
										string dbValueStr = "";
										bool securityMatchFound = false;
										foreach (var securityState in states)
										{
											// A usable state needs at least two columns. Column 1
											// holds the permitted value string and column 0 the
											// action text; states with fewer columns are ignored.
											if (securityState.itemColumn.Count < 2)
											{
												continue;
											}
											dbValueStr = Strings.FormatObject(securityState.itemColumn[1].value);
											if (securityState.itemColumn.Count >= 2 && dbValueStr.Equals(fieldValueStr))
											{
												// Action matching is a lowercased substring test. A
												// delete needs "delete" in the text, and any other
												// write needs "insert" or "update", so "Insert,
												// Update" allows both.
												var securityAction = Strings.FormatObject(securityState.itemColumn[0].value).ToLower().Trim();
												if (dataList.options.deleteMode)
												{
													if (!securityAction.Contains("delete"))
													{
														continue;   // this state does not have the action.
													}
													else
													{
														securityMatchFound = true;
														break;
													}
												}
												else
												{
													if (securityAction.Contains("insert") || securityAction.Contains("update"))
													{
														securityMatchFound = true;
														break;
													}
												}
											}
										}
										// No state had an equal value with a fitting action, so
										// the write is denied and the offending value is appended
										// to the message.
										if (!securityMatchFound)
										{
											if (dataList.options.deleteMode)
											{
												this.StatusErrorAdd(dataList, statusList, StatusItem.Category.Permissions, this._LanguageTextGet(userSessionItem, "UserPermissionNoDeleteRecord", "This User does not have permissions to delete the record. ") + "  " + fieldValueStr);
												this._GeneralErrorMessageCheck(dataList.displayList, statusList, true);
												return false;
											}
											this.StatusErrorAdd(dataList, statusList, StatusItem.Category.Permissions, this._LanguageTextGet(userSessionItem, "UserPermissionNoUpdateRecord", "This User does not have permissions to update records related to this data.") + "  " + fieldValueStr);
											this._GeneralErrorMessageCheck(dataList.displayList, statusList, true);
											return false;
										}
									}
								}   // foreach record
							}   // if new state level has been found
						}   // loop from LEVEL 1 - LEVEL 15  of RLS check
					}
				}
			}
			catch
			{
				// Any exception in stage three becomes a record-level denial worded for the
				// current mode.
				this.StatusErrorAdd(dataList, statusList, StatusItem.Category.Permissions, dataList.options.deleteMode ? this._LanguageTextGet(userSessionItem, "UserPermissionNoDeleteRecord", "This User does not have permissions to delete the record. ") : this._LanguageTextGet(userSessionItem, "UserPermissionNoUpdateRecord", "This User does not have permissions to update records related to this data."));
				this._GeneralErrorMessageCheck(dataList.displayList, statusList, true);
				return false;
			}
			// Reached only when all three stages passed, or when stage three found no rules to
			// apply.
			return true;
		}

		/// <summary>Validations the basic populate SQL values.</summary>
		/// <param name="userSessionID">The user session identifier.</param>
		/// <param name="rowIndex">Index of the row.</param>
		/// <param name="queryMainDetails">The query main details.</param>
		/// <param name="recordItem">The record item.</param>
		/// <param name="dataList">The data list.</param>
		/// <param name="resolver">The resolver.</param>
		/// <param name="statusList">The status list.</param>
		/// <returns></returns>
		public bool ValidateBasicPopulateSqlValues(Guid userSessionID, int rowIndex, MainDetails queryMainDetails, DataRecordItem recordItem, DataList dataList, Library.Resolver resolver, ref StatusList statusList)
		{
			// An exception anywhere aborts with false and adds no status. A failed per-field
			// validation instead skips that field with continue, and the method still returns
			// true, so callers must inspect statusList as well.
			try
			{
				var display_list = dataList.displayList;
				var platform = dataList.displayList.platform;
				// The period and date resolvers are built once per record from the query's
				// localization and language, then reused for every field.
				var resolver_periods = new Library.ResolverPeriods(queryMainDetails.LocalizationGet(), queryMainDetails.LanguageCode());
				var resolver_dates = new Library.ResolverDates(queryMainDetails.LocalizationGet(), queryMainDetails.LanguageCode());
				var core = new Generic(queryMainDetails.product.core);
				string period = "";
				int itemIndex = 0;
				DataFieldItem fieldItem = null;

				// LOOP THROUGH EACH FIELD IN THE RECORD
				for (int fieldCounter = 0; fieldCounter < recordItem.fields.Count; fieldCounter++)
				{
					// KEEP REFERENCE TO THE FIELD
					fieldItem = recordItem.fields[fieldCounter];
					// Outside the delete sub-modes below, the i-th record field maps to the i-th
					// display item.
					itemIndex = fieldCounter;    // if not delete mode - all items are considered
												 // initalize for loop to go through only the delete options
					if (dataList.options.deleteMode)
					{
						// When the field count differs from the display item count, the i-th field
						// maps to the i-th display item that is both unique and visible. For items
						// [Id, Code(unique, visible), Name, Region(unique, visible)] and two
						// fields, field 0 maps to item 1 and field 1 to item 3.
						if (dataList.options.deleteBasedUniqueKeysOnly && recordItem.fields.Count != display_list.items.Count)
						{
							// Is this field part of the unique keys and marked as visible?
							// Only go through the unique keys identified and marked as visible to delete
							// because since this function refers to the recordItem.fields.count, and display_list contained
							// the unique fields as well along with other hidden fields.
							itemIndex = -1;
							int uniqueKeyIndex = -1;
							for (int innerCounter = 0; innerCounter < display_list.items.Count; innerCounter++)
							{
								var check_item = display_list.items[innerCounter];
								if (check_item.isUnique && check_item.visible)
								{
									uniqueKeyIndex++;
									if (uniqueKeyIndex == fieldCounter)
									{
										itemIndex = innerCounter;
										break; // required for fieldCounter based on unique keys found, not all fields nested in the datarecords
									}
								}
							}
						}
						else if (dataList.options.deleteBasedIdentityOnly)
						{

							// find the identity marked item
							itemIndex = -1;
							// Identity mode maps every field to the first identity item found,
							// with no regard to fieldCounter.
							for (int innerCounter = 0; innerCounter < display_list.items.Count; innerCounter++)
							{
								var check_item = display_list.items[innerCounter];
								if (check_item.isIdentity)
								{
									itemIndex = innerCounter;
									break;
								}
							}
							if (itemIndex == -1)
							{
								StatusErrorAdd(dataList, statusList, StatusItem.Category.InvalidValue, "Cannot delete based on Identity because there is no identity field in the table " + display_list.tableCode, rowIndex, -1, recordItem);
								return false;
							}
						}
					}
					// This catches itemIndex -1, meaning there are more fields than unique visible
					// keys. It also catches an identity item placed before the current field, so
					// in identity mode a second field fails whenever the identity is item 0.
					if (itemIndex < fieldCounter)
					{
						StatusErrorAdd(dataList, statusList, StatusItem.Category.InvalidValue, "The record item field count for unique key deleting does not match the required field count " + display_list.uniqueKeyCount.ToString(), rowIndex, -1, recordItem);
						return false;
					}

					var item = display_list.items[itemIndex];
					// The field value is formatted to text, and an empty identity value becomes
					// "-1".
					item.sqlValue = Strings.FormatObject(fieldItem.value);
					if (item.isIdentity && item.sqlValue.Trim().Length == 0)
					{
						item.sqlValue = "-1";
					}
					// The marker "<!!>" skips the field entirely. Its sqlValue stays "<!!>" and
					// none of the conversions or the final null override below run.
					if (item.sqlValue == null || !item.sqlValue.Equals("<!!>"))
					{
						// Custom validation runs only for a non-Auto method that has a validation
						// buffer.
						if (item.validationMethod != FilterValidationMethod.Auto && item.validationBuffer.Length > 0)
						{
							// Multi-Checkbox support
							if (item.sqlValue.Contains(",") && item.sqlFieldName.Contains("/*<WritebackMultiCheckbox>*/"))
							{
								// A comma list in a field whose sqlFieldName carries the
								// multi-checkbox marker is validated entry by entry, and the first
								// failing entry skips the field. The list stored afterwards is
								// rebuilt from the original text, not from the validated entries.
								string multiList = item.sqlValue;
								string[] split = multiList.Split(',');
								bool hasError = false;
								foreach (var splitItem in split)
								{
									string multiItem = splitItem.Trim();
									if (!_ValidationMethod(ref multiItem, resolver, queryMainDetails.userSession, item, dataList, rowIndex, fieldCounter, statusList))
									{
										hasError = true;
										break;
									}
								}
								// validate each item in list
								if (hasError)
								{
									continue;
								}
								// reconstruct list removing the spaces around the entries
								if (multiList.Contains(" "))
								{
									// Spaces around commas are removed, so " a , b ,c " becomes
									// "a,b,c".
									multiList = multiList.Replace(" , ", ",").Replace(", ",",").Replace(", ", ",").Replace(" ,",",").Replace(" ,", ",").Trim();
								}
								// The StartsWith and EndsWith guards strip a comma left at either
								// end by an empty first or last entry.
								if (multiList.StartsWith(","))
								{
									multiList = multiList.ReplaceFirst(",", "");
								}
								if (multiList.EndsWith(","))
								{
									multiList = multiList.ReplaceLast(",", "");
								}
								item.sqlValue = multiList;
							}
							else
							{ 
								// The single value is passed by reference, so _ValidationMethod
								// may rewrite item.sqlValue in place.
								if (!_ValidationMethod(ref item.sqlValue, resolver, queryMainDetails.userSession, item, dataList, rowIndex, fieldCounter, statusList))
								{
									continue;
								}
							}
						}
					}
					else
					{
						continue;
					}

					// ADJUST THE FIELD ACCORDINGLY BASED ON DATATYPE
					switch (item.dataType)
					{
						// The first pass normalizes by logical type, and "NuLL" is the null marker
						// the later checks recognize. Time and String share this branch, so any
						// non-empty value with a non-null source is parsed as a time and
						// reformatted.
						case CalDataType.Time:
						case CalDataType.String:
							{
								if (string.IsNullOrEmpty(item.sqlValue) && item.isNullable)
								{
									item.sqlValue = "NuLL";
								}
								else if (fieldItem.value != null)
								{
									DateTime local_time = galrarix.Library.Data.ValDateTime(galrarix.Library.Data.ValTime(item.sqlValue, true, queryMainDetails.userSession.cultureCode));
									item.sqlValue = Strings.FormatObject(local_time);
								}
								break;
							}
						case CalDataType.Period:
							{
								if (string.IsNullOrEmpty(item.sqlValue) && item.isNullable)
								{
									item.sqlValue = "NuLL";
								}
								else
								{
									// IsPeriod fills period. A non-empty result means the text is
									// a period expression that must be resolved against the
									// product's overrides.
									galrarix.Library.Data.IsPeriod(item.sqlValue, out period);
									if (fieldItem.value != null && period.Length > 0)
									{
										resolver_periods.ProductOverridesSet(dataList.displayList.queryItem, queryMainDetails.product, resolver, item);
										resolver_periods.Calculate(item.sqlValue, queryMainDetails.userSession.cultureCode);
										// The resolved result is zero-padded to at least seven
										// digits, so 202401 becomes "0202401".
										item.sqlValue = $"{resolver_periods.result:0000000}";

										try
										{
											var scale = "";
											// A nonzero scale is cast to a char and passed to
											// ValPeriodSQL as a one-character string. A failed
											// cast leaves scale empty.
											if (item.scale != 0)
											{
												try
												{
													scale = ((char)item.scale).ToString();
												}
												catch
												{ }
											}
											switch (item.sqlDataType)
											{
												// Integer and Decimal columns get the numeric
												// period. Other columns get the text form with
												// apostrophes stripped, and quoting happens in the
												// SQL-type pass below.
												case SqlDataType.Integer:
												case SqlDataType.Decimal:
													item.sqlValue = galrarix.Library.Data.ValPeriodSQL(false, galrarix.Library.Data.ValPeriod(item.sqlValue).ToString(), item.length, scale);
													break;
												default:
													item.sqlValue = galrarix.Library.Data.ValPeriodSQL(true, item.sqlValue, item.length, scale).Replace("'", "");
													break;
											}
										}
										catch
										{ }
										break;
									}
									else
									{
										// pure numbers, no conversion from natural to period, so no period needed.
										try
										{
											var scale = "";
											if (item.scale != 0)
											{
												try
												{ 
													scale = ((char)item.scale).ToString();
												}
												catch
												{ }
											}
											switch (item.sqlDataType)
											{  
												case SqlDataType.Integer:
												case SqlDataType.Decimal:
													item.sqlValue = galrarix.Library.Data.ValPeriodSQL(false, galrarix.Library.Data.ValPeriod(item.sqlValue).ToString(), item.length, scale);
													break;
												default:
													item.sqlValue = galrarix.Library.Data.ValPeriodSQL(true, item.sqlValue, item.length, scale).Replace("'", "");
													break;
											}
										}
										catch
										{ }
									}
								}
								break;
							}
						case CalDataType.Date:
						case CalDataType.DateTime:
							{
								// Text that is not a recognized date, such as a relative
								// expression, is resolved by resolver_dates. Recognized dates are
								// parsed and reformatted instead.
								if (string.IsNullOrEmpty(item.sqlValue) && item.isNullable)
								{
									item.sqlValue = "NuLL";
								}
								else if (fieldItem.value != null && item.sqlValue.IsDate(false, queryMainDetails.userSession.cultureCode) == false)
								{
									// all data must be stored in UTC, not local time
									resolver_dates.Calculate(item.sqlValue, true, queryMainDetails.userSession.cultureCode, item.dataType == CalDataType.DateTime);
									item.sqlValue = Strings.FormatObject(resolver_dates.result);
								}
								else if (item.sqlValue.IsDate(false, queryMainDetails.userSession.cultureCode))
								{
									DateTime local_time = galrarix.Library.Data.ValDateTime(item.sqlValue, false, queryMainDetails.userSession.cultureCode);
									if (local_time.Millisecond > 0)
									{
										if (platform == galrarix.Connection.Platform.MySQL || platform == Platform.MySQL)
										{ 
											item.sqlValue = string.Format("{0:yyyy-MM-dd HH:mm:ss.fff}", local_time);
										}
									} 
									item.sqlValue = Strings.FormatObject(local_time);
								}
								// On MySQL every hyphen is removed, so a yyyy-MM-dd form becomes
								// yyyyMMdd.
								if (platform == galrarix.Connection.Platform.MySQL || platform == Platform.MySQL)
								{ 
									item.sqlValue = item.sqlValue.Replace("-", "");
								}
								break;
							}
						case CalDataType.Boolean:
							{
								if (string.IsNullOrEmpty(item.sqlValue) && item.isNullable)
								{
									item.sqlValue = "NuLL";
								}
								else
								{
									// The lowercased, trimmed value is matched against affirmative
									// words in several languages, and a match maps to "1".
									// Anything else, including empty text in a non-nullable
									// column, maps to "0".
									var sqlValueLower = item.sqlValue.ToLower().Trim();
									switch (sqlValueLower)
									{
										case "active":
										case "enabled":
										case "on":
										case "yes":
										case "true":
										case "t":
										case "1":
										case "-1":
										case "y":
										case "jå":
										case "j":
										case "oui":
										case "si":
										case "sí":
										case "sim":
										case "ja":
										case "是":
										case "s":
										case "はい":
										case "да":
										case "kyllä":
										case "o":
											item.sqlValue = "1";
											break;
										default:
											// take an "empty" item.sqlValue to be a false, as opposed to null value.
											item.sqlValue = "0";
											break;
									}
								}
								break;
							}
						case CalDataType.Integer:
						default:
							{
								break;
							}
					}
					// The second pass works by SQL column type. It applies quoting,
					// platform-specific wrapping and the null marker to the value left by the
					// first pass.
					switch (item.sqlDataType)
					{
						case SqlDataType.VarChar:
							{
								if (item.sqlValue == null)
								{
									item.sqlValue = "";
								}
								// For VarChar, "NuLL" is not special-cased and is quoted like any
								// other text. Only the final override at the end of the loop
								// restores the marker, and only when the source value was null.
								item.sqlValue = item.sqlValue.QuoteProtect("'");
								if (platform == galrarix.Connection.Platform.Oracle || platform == galrarix.Connection.Platform.Other)
								{
									// On Oracle and Other platforms, a quoted empty string in a
									// non-nullable column becomes a one-space literal, since
									// Oracle treats an empty string as NULL.
									if (item.sqlValue.Equals("''") && !item.isNullable)
									{
										item.sqlValue = "\' \'";
									}
								}
								break;
							}
						case SqlDataType.Text:
							{
								// An empty nullable value, or the text "NuLL" or "<null>", becomes
								// the null marker. The same rule is repeated for the date, binary,
								// char and boolean types below.
								if ((string.IsNullOrEmpty(item.sqlValue) && item.isNullable) || (item.sqlValue.Equals("NuLL", StringComparison.InvariantCulture) || item.sqlValue.Equals("<null>", StringComparison.InvariantCulture)))
								{
									item.sqlValue = "NuLL";
								}
								else
								{
									//Removes the /r and /n characters which can break the SQL
									if (item.sqlValue.Length > 0)
									{
										// CRLF and LFCR pairs are replaced before single
										// characters, so "a\r\nb" becomes "a b" with one space,
										// not two.
										item.sqlValue = item.sqlValue.Replace("\r\n", " ");
										item.sqlValue = item.sqlValue.Replace("\n\r", " ");
										item.sqlValue = item.sqlValue.Replace("\n", " ");
										item.sqlValue = item.sqlValue.Replace("\r", " ");
									}
									item.sqlValue = item.sqlValue.QuoteProtect("'");
									if (platform == galrarix.Connection.Platform.Oracle || platform == galrarix.Connection.Platform.Other)      
									{
										if (item.sqlValue.Equals("''") && !item.isNullable)
										{
											item.sqlValue = "\' \'";
										}
									}
								}
								break;
							}
						case SqlDataType.Integer:
						case SqlDataType.Decimal:
							{
								// For numbers, a null sqlValue also becomes the marker, and
								// SqlNumberGroom then runs on every value, the marker included.
								if (item.sqlValue == null || ((item.sqlValue.TrimEnd().Length == 0 && item.isNullable) || (item.sqlValue.Equals("NuLL", StringComparison.InvariantCulture) || item.sqlValue.Equals("<null>", StringComparison.InvariantCulture))))
								{
									item.sqlValue = "NuLL";
								}
								// Removes commas and spaces from SQL
								item.sqlValue = item.sqlValue.SqlNumberGroom();
								break;
							}
						case SqlDataType.DateTime:
						case SqlDataType.DateTimeUTC:
						case SqlDataType.Date:
						case SqlDataType.Time:
							{
								if ((string.IsNullOrEmpty(item.sqlValue) && item.isNullable) || (item.sqlValue.Equals("NuLL", StringComparison.InvariantCulture) || item.sqlValue.Equals("<null>", StringComparison.InvariantCulture)))
								{
									item.sqlValue = "NuLL";
								}
								else
								{
									item.sqlValue = item.sqlValue.QuoteProtect("'");
									if (platform == galrarix.Connection.Platform.Oracle || platform == galrarix.Connection.Platform.Other)
									{
										// A colon signals a time part. Oracle uses TO_DATE with a
										// date-and-time mask or a date-only mask. Db2 builds a
										// TIMESTAMP from the DATE and TIME of the same literal, or
										// a TO_DATE for a date alone.
										if (item.sqlValue.Contains(":"))
										{
											item.sqlValue = "TO_DATE(" + item.sqlValue + ", 'yyyy-mm-dd hh24:mi:ss')";
										}
										else
										{
											item.sqlValue = "TO_DATE(" + item.sqlValue + ", 'yyyy-mm-dd')";
										}
									}
									// DB2's convert function is different then SQL Server. Here we must convert data types to DATE and TIMESTAMP respectively for Save
									else if (platform == galrarix.Connection.Platform.Db2)
									{
										if (item.sqlValue.Contains(":"))
										{
											item.sqlValue = "TIMESTAMP(DATE(" + item.sqlValue + "),TIME(" + item.sqlValue + "))";
										}
										else
										{
											item.sqlValue = "TO_DATE(" + item.sqlValue + ")";
										}
									}
								}
								break;
							}
						case SqlDataType.Binary:
							{
								if ((string.IsNullOrEmpty(item.sqlValue) && item.isNullable) || (item.sqlValue.Equals("NuLL", StringComparison.InvariantCulture) || item.sqlValue.Equals("<null>", StringComparison.InvariantCulture)))
								{
									item.sqlValue = "NuLL";
								}
								else
								{
									item.sqlValue = item.sqlValue.QuoteProtect("'");
								}
								break;
							}
						// Char values are not quoted here; only the null marker is applied.
						case SqlDataType.Char:
							{
								if ((string.IsNullOrEmpty(item.sqlValue) && item.isNullable) || (item.sqlValue.Equals("NuLL", StringComparison.InvariantCulture) || item.sqlValue.Equals("<null>", StringComparison.InvariantCulture)))
								{
									item.sqlValue = "NuLL";
								}
								break;
							}
						case SqlDataType.Boolean:
							{
								if ((string.IsNullOrEmpty(item.sqlValue) && item.isNullable) || (item.sqlValue.Equals("NuLL", StringComparison.InvariantCulture) || item.sqlValue.Equals("<null>", StringComparison.InvariantCulture)))
								{
									item.sqlValue = "NuLL";
								}
								else
								{
									// ValBool decides the result, so text that the first pass did
									// not turn into "1" or "0" is still reduced to one of them.
									item.sqlValue = (galrarix.Library.Data.ValBool(item.sqlValue) ? "1" : "0");
								}
								break;
							}
						case SqlDataType.None:
						default:
							break;
					}
					// This final override turns a null source value, or the literal "<null>", into
					// "NuLL" for every type, whatever the passes above produced and even for
					// non-nullable items.
					if (fieldItem.value == null || fieldItem.value.Equals("<null>"))
					{
						item.sqlValue = "NuLL";
					}
				}
				// Returned even when some fields were skipped by failed validation; those failures
				// are only visible in statusList.
				return true;
			}
			catch
			{
				return false;
			}
		}

		/// <summary>Validations the error.  Stores an error message in the status list based on required field
		/// processing and the eltOptions in the DataList.</summary>
		/// <param name="dataList">The data list.</param>
		/// <param name="displayItem">The display item.</param>
		/// <param name="statusList">The status list.</param>
		/// <param name="message">The message.</param>
		/// <param name="rowIndex">Index of the row.</param>
		/// <param name="colIndex">Index of the col.</param>
		/// <param name="tag">The tag.</param>
		/// <returns></returns>
		public bool ValidationBasicError(DataList dataList, DisplayItem displayItem, StatusList statusList, string message, int rowIndex, int colIndex = -1, object tag = null)
		{
			// if it is a web service or another in the pipeline processing and this field is a hidden field,
			// do not report any error as if this field was not visible.
			if (displayItem != null && !displayItem.visible && dataList.displayList.processMode == DisplayList.ProcessMode.Auto)
			{
				// For a hidden field in Auto process mode, the error is suppressed and success is
				// reported.
				return true;
			}
			// Required Field exceptions for Unique and Identity
			if (dataList.options.deleteMode || dataList.options.deleteBasedUniqueKeysOnly)
			{
				// In either delete mode, identity items always record their error. A null item or
				// an ordinary item is suppressed. A unique item is suppressed only when the row
				// has an identity item with an integer value, since that identity can still
				// identify the row.
				if (displayItem == null || (!displayItem.isIdentity))
				{
					if (displayItem != null && displayItem.isUnique)
					{
						bool validIdentityExists = false;
						try
						{
							// Record fields are indexed by display item position. An out-of-range
							// index is swallowed, leaving validIdentityExists false, so the unique
							// item's error is recorded.
							var rowItem = dataList.records[rowIndex];
							for (int itemCounter = 0; itemCounter < dataList.displayList.items.Count; itemCounter++)
							{
								if (dataList.displayList.items[itemCounter].isIdentity == true && rowItem.fields[itemCounter].value != null && galrarix.Library.Data.IsInteger(rowItem.fields[itemCounter].value))
								{
									validIdentityExists = true;
									break;
								}
							}
						}
						catch
						{ }
						if (validIdentityExists)
						{
							return true;
						}
					}
					else
					{
						return true;  // All fields are not required / only get fields marked as required when processing a delete
					}
				}
			}
			// if displayItem is null and modeInPipeline it was an unknown error, such as colindex bad
			this.StatusErrorAdd(dataList, statusList, StatusItem.Category.InvalidValue, message, rowIndex, colIndex, tag);
			// Returned after the error is recorded, so a caller can stop processing the field.
			return false;
		}
	}
}
