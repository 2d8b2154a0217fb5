/*
 * Produces the data behind REST query requests and a few related page pieces. QueryDataGet sends
 * list modes to their dataset builders and makes sure a user session exists. It answers property
 * and lookup requests, and otherwise runs the published query, optionally reading or refreshing a
 * binary cache file whose last-write time serves as its expiry. Lookup requests are turned into
 * edits on the published query's filter list (cascaded filters, wildcard LIKE values) before
 * Lookup.Execute runs, and an "<ALL>" row is then prepended. QueryLookupUrlCreate builds the
 * encrypted lookup URL that later comes back into that lookup path, while the other methods
 * validate a query, brand the logon page and fill annotation script values. Failures are reported
 * through qdt.errorMessage and a false return.
 */
using System;
using galrarix.Query.Command.Objects;
using System.IO;
using System.Web.Script.Serialization;

namespace galrarix.Service.Contract
{
	public partial class Library
	{
		/// <summary>
		/// Runs a clone of the published query item, either through a Lookup in lookup mode or
		/// through queryProcess with testMode forced on, and returns the resulting item and results
		/// through the out parameters. Both outs are assigned before the try block, so every return
		/// leaves them set. The caller's testMode is saved first and restored on every exit path,
		/// the catch included, so the shared Process object goes back to the mode it arrived in.
		/// </summary>
		public static bool QueryPropsPrepareValidateGet(Core core, galrarix.Query.Process queryProcess, RestQueryDetails qdt, out galrarix.Query.Command.Item queryItem, out galrarix.Query.Data.Results rsQuery) {
			bool testModeNow = queryProcess.testMode;
			rsQuery = new galrarix.Query.Data.Results();
			queryItem = qdt.publishItem.queryItem.Clone();
			try {
				if (qdt.qmode==RestQueryDetails.QMode.Lookup) {
					galrarix.Query.Lookup lk = new galrarix.Query.Lookup(core, true);
					galrarix.Query.Command.Item queryItemLookup;
					// A lookup refresh counts only when the lookuprefresh parameter reads as yes;
					// it defaults to "0".
					bool clearLookupNow = galrarix.Library.Data.IsYes(UrlParamValueGet("lookuprefresh","0"));
					string lookupValue = UrlParamValueGet("lookupvalue","");
                    // Clear mode needs both a refresh request and an empty value: lookuprefresh=1
                    // with no lookupvalue gives true, while lookuprefresh=1 with lookupvalue=AB
                    // gives false.
                    lk._lookupClearMode = (clearLookupNow && lookupValue.Length == 0);
                    if (!lk.Execute(qdt.security.userDetails.userSessionID, queryItem, qdt.lookupFilterIndex, clearLookupNow, out queryItemLookup))  {
						// Invalid filter values pass their status message through unchanged; any
						// other failure is prefixed with the query code.
						if (queryItem.status!=null && queryItem.status.category == galrarix.Query.Status.Category.InvalidFilterValue)  {
							qdt.errorMessage = queryItem.status.message;
						} else {
							qdt.errorMessage = "Query '"+qdt.queryCode + "' Lookup Error: " + queryItem.status.message;
						}
						return false;
					}
					// On success the item returned by the lookup replaces the clone, and its
					// results are read from its MainDetails.
					queryItem = queryItemLookup;
					rsQuery = ((MainDetails)queryItemLookup.details).dataResults;
				} else {
					// Non-lookup requests are validated by running the query in test mode.
					queryProcess.testMode = true;
					if (!queryProcess.Execute(qdt.security.userDetails.userSessionID, queryItem, out rsQuery)) {
						queryProcess.testMode = testModeNow;
						// The failure message here comes from the published item's status, not
						// from the clone that was executed.
						if (qdt.publishItem.queryItem.status!=null && qdt.publishItem.queryItem.status.category == galrarix.Query.Status.Category.InvalidFilterValue)  {
							qdt.errorMessage = qdt.publishItem.queryItem.status.message;
						} else {
							qdt.errorMessage = core.localization.GetTextLang("Query", qdt.languageCode) + ": " + qdt.queryCode + " " + core.localization.GetTextLang("Error", qdt.languageCode) + ": " + (qdt.publishItem.queryItem.status.message);
						}
						return false;
					}
				}
				queryProcess.testMode = testModeNow;
				return true;
			} catch {
				queryProcess.testMode = testModeNow;
				return false;
			}
		}

		/// <summary>
		/// Convenience overload that keeps total calculation and execution both enabled.
		/// </summary>
		public static bool QueryDataGet(Core core, RestQueryDetails qdt)
		{
			return QueryDataGet(core, qdt, false, false);
		}

		/// <summary>
		/// Clears errorMessage and dataResults first, so results left on qdt by an earlier call are
		/// never returned as this call's results. The order of steps is: list modes, session,
		/// property requests, lookup, cache check, execution, cache write. Any uncaught exception
		/// becomes an "Internal Error" message and closes the current session.
		/// </summary>
		public static bool QueryDataGet(Core core, RestQueryDetails qdt, bool suppressCalcTotals, bool suppressExecute = false)
		{
			qdt.errorMessage = "";
			qdt.dataResults = null;
			string resultFile = "";
            try {
                // List modes return here, before any Process or session is created.
                switch(qdt.qmode) {
                    case RestQueryDetails.QMode.GetPublishList: return PublishDataSet(core, qdt);
					case RestQueryDetails.QMode.GetDashList: return DashPageDataSet(core, qdt);
                    case RestQueryDetails.QMode.GetDashPageList: return DashPageDataSet(core, qdt);
                    case RestQueryDetails.QMode.GetEntryFormList: return EntryFormDataSet(core, qdt);
                }

                galrarix.Query.Process queryProcess = new galrarix.Query.Process(core);

                // Without user details, a public-access session is opened under the publisher's
                // userToken, and the new details are written back into qdt.security.
                if (qdt.security.userDetails == null)
                {
                    if (!core.server.user.SessionCreate(qdt.publishItem.security.userToken, "", qdt.languageCode, qdt.security.cultureCode, _sessionTimeOutMinutes.publicAccess, App.AppID.WebApp, "", qdt.security.addressIP, qdt.security.userSessionId, out qdt.security.userDetails))
                    {
                        qdt.errorMessage = "The User Name that published '" + qdt.queryCode + "' is now invalid or disabled. Please edit and save in Publisher so an valid user is reassigned";
                        return false;
                    }
                }

                #region Review Properties Requests 
                // Each of the four property categories returns its getter's result directly; any
                // other defined category falls through to the lookup and query paths.
                if (qdt.dataCategory != RestQueryDetails.DataCategory.Undefined) {
					if (qdt.dataCategory==RestQueryDetails.DataCategory.QueryFilters)			return QueryPropFilterDetailsGet(core, queryProcess, qdt, out qdt.dataResults);
					else if (qdt.dataCategory==RestQueryDetails.DataCategory.PublishProperties) return PublishPropertiesGet(core, queryProcess, qdt, out qdt.dataResults);
					else if (qdt.dataCategory==RestQueryDetails.DataCategory.QueryDrillThrough) return QueryPropDrillThroughsGet(core, queryProcess, qdt, out qdt.dataResults);
					else if (qdt.dataCategory==RestQueryDetails.DataCategory.QueryOutputs)		return QueryPropOutputsGet(core, queryProcess, qdt, out qdt.dataResults);
				}
				#endregion

				#region Lookup Request
				if (qdt.qmode==RestQueryDetails.QMode.Lookup) {
					galrarix.Query.Lookup lk = new galrarix.Query.Lookup(core);
					bool clearLookupNow = galrarix.Library.Data.IsYes(UrlParamValueGet("lookuprefresh","0"));
					// The typed value comes from lookupvalue; if that is empty, the first filter
					// value in the post collection is used, as sent by cascading lookups.
					string lookupValue = UrlParamValueGet("lookupvalue","", true);
                    if (lookupValue.Length == 0) {	
						lookupValue = UrlParamValueGet("filter[filters][0][value]", qdt.postCollection, "", true); //used for cascading lookups
						// Cascading applies only when the base URL carries a CascadeSec marker and
						// the posted CascadeSec parameter is non-empty; every error in this block
						// is swallowed and the lookup carries on without cascaded filters.
						if (qdt.baseURL.Contains("&CascadeSec=") && UrlParamValueGet("CascadeSec", qdt.postCollection, "", true).Length > 0) {
							try {
								galrarix.Schema.Product.Item product;
								string urlBase = qdt.baseURL;
								string sections, urlParms, section;
                                const string delim="&CascadeSec=1";
                                // FindBlock pulls the text between the "&CascadeSec=1" marker and
                                // "&callback=" into sections, and the published query's product
                                // must also be found.
                                if (galrarix.Library.Strings.FindBlock(delim, "&callback=", ref urlBase, out section, out sections) && 
									core.product.FindCode(qdt.publishItem.queryItem.productCode, out product) 
								) {
									galrarix.Schema.Table.Item tbl;
									if (product.table.FindCode(qdt.publishItem.queryItem.tableCode, out tbl)) {
										foreach(galrarix.Schema.Field.Item fld in tbl.field.items) {
											// Fields that suppress their where clause, anything
											// other than plain fields, and fields whose comment
											// carries FilterCascadeSuppress are never cascaded.
											if (fld.behaviour.filter.suppressWhereClause || fld.category!=galrarix.Schema.Field.Category.Field || fld.comment.Contains("<FilterCascadeSuppress>")) continue;
											// A field can be addressed two ways: "flt" plus its
											// code, or "flt" plus a unique code of up to 10
											// characters built from its description.
											string tagFlt = "flt" + fld.code;
											string tagFltDescr = "flt" + galrarix.Library.Strings.CodeCreateUnique("", fld.description.getText(), 10);
											// Only fields whose tag appears as a parameter inside
											// the cascaded block are used.
											if (sections.Contains("&"+tagFlt+"="))
												urlParms=sections;
											else if (sections.Contains("&"+tagFltDescr+"=") && tagFltDescr.Length > 0)
												urlParms=sections;
											else
												continue;
											// The value is looked up by the code tag first, then
											// by the description tag; blank values are skipped.
											string fltVal=UrlParamValueGet(tagFlt, qdt.postCollection, "", true);
											if (fltVal.Length == 0) fltVal=UrlParamValueGet(tagFltDescr, qdt.postCollection, "", true);
											if (fltVal.Trim().Length == 0) continue;
											// Numeric and binary fields never receive a cascaded
											// filter.
											if (fld.dataTypeBase==galrarix.Schema.Field.CalDataTypeBase.Number || fld.dataType==galrarix.Schema.Field.CalDataType.Decimal || fld.dataType==galrarix.Schema.Field.CalDataType.Decimal || fld.dataType==galrarix.Schema.Field.CalDataType.Integer || fld.dataType==galrarix.Schema.Field.CalDataType.Binary || fld.dataType==galrarix.Schema.Field.CalDataType.Binary) continue;
											// Periods must parse as a period or start with
											// "PERIOD", times must parse as a time, and dates must
											// parse or start with "DATE"; values that fail are
											// skipped.
											if (fld.dataType==galrarix.Schema.Field.CalDataType.Period) {
												bool isPeriod=galrarix.Library.Data.IsPeriod(fltVal) || fltVal.StartsWith("PERIOD");
												if (!isPeriod) continue;
											} else if (fld.dataType==galrarix.Schema.Field.CalDataType.Time || fld.dataType==galrarix.Schema.Field.CalDataType.Time) {
												bool isTime=galrarix.Library.Data.IsTime(fltVal);
												if (!isTime) continue;
											}else if (fld.dataTypeBase==galrarix.Schema.Field.CalDataTypeBase.Date) {
												if (!(galrarix.Library.Data.IsDate(fltVal, false)) && !fltVal.StartsWith("DATE")) continue;
											} else if (fld.dataTypeBase==galrarix.Schema.Field.CalDataTypeBase.Number) {
												if (fld.dataType != galrarix.Schema.Field.CalDataType.Integer || !(galrarix.Library.Data.IsNumeric(fltVal))) continue;
											}
											// Each accepted value becomes an Equal filter on
											// "/"+code, inserted at lookupFilterIndex, and the
											// index is then moved on so it still points at the
											// lookup's own filter. For example, with an index of
											// 2, two inserted filters take positions 2 and 3, and
											// the index becomes 4.
											galrarix.Query.Command.FilterItem newFilter=new galrarix.Query.Command.FilterItem("/" + fld.code, galrarix.Query.Command.FilterOperator.Equal);
											newFilter.items.Add(new galrarix.Query.Command.FilterValue(fltVal));
											qdt.publishItem.queryItem.filter.items.Insert(qdt.lookupFilterIndex, newFilter);
											qdt.lookupFilterIndex++;
										}
									}
								}
							} catch {}
						}
					}
                    //lets look for the column ID to search on in the URL
					if (lookupValue.Length > 0 && UrlParamValueGet("lookupDef", "", true).Length > 0) {
						// Puts the typed value on the filter at lookupFilterIndex after clearing
						// its old values; an out-of-range index or any other error is swallowed
						// and leaves that filter as it was.
						try {
							galrarix.Query.Command.FilterItem lookupFilter=qdt.publishItem.queryItem.filter.items[qdt.lookupFilterIndex];
							lookupFilter.items.Clear();
							// A lookupDef of "descr" searches descriptions by exact match and
							// always forces a fresh lookup.
							if (UrlParamValueGet("lookupDef", "", true).Equals("descr", StringComparison.OrdinalIgnoreCase)) {
								lookupFilter.op = galrarix.Query.Command.FilterOperator.Equal;
								clearLookupNow=true; //always a fresh start if filtering descriptions
							} else {
								lookupFilter.op = galrarix.Query.Command.FilterOperator.IsLike;
								// Wildcard mode applies when the value starts with "%" or "**",
								// when the filter allows wildcards by default, or when lookupWild
								// is yes. Examples: "**abc" becomes "%abc%", "%abc" becomes
								// "%abc%", and "abc%" becomes "%abc%".
								if (lookupValue.StartsWith("%") || lookupValue.StartsWith("**") || galrarix.Query.Library.Filter.LookupAllowWildCardSearchByDefault(lookupFilter) || galrarix.Library.Data.IsYes(UrlParamValueGet("lookupWild", "N", true))) {
									lookupFilter.op = galrarix.Query.Command.FilterOperator.IsLike;
									if (qdt.publishItem.queryItem.options==null) qdt.publishItem.queryItem.options=new galrarix.Query.Command.Options();
									// Removing the hint before appending it keeps exactly one
									// LikeLookupMode tag in the hints.
									qdt.publishItem.queryItem.options.hints=qdt.publishItem.queryItem.options.hints.Replace("<LikeLookupMode/>", "") + "<LikeLookupMode/>";
									if (lookupValue.StartsWith("**")) lookupValue=galrarix.Library.Strings.ReplaceFirst(lookupValue, "**", "");
									if (!(lookupValue.StartsWith("%"))) lookupValue = "%" + lookupValue;
									if (!(lookupValue.EndsWith("%"))) lookupValue += "%";
								}
							}
                            try //cheating - lets remove trailing descriptions - js is already controlling this
                            {
                                // For example, "AB12 - Widget" is cut to "AB12" when the URL
                                // carries ignoreCase and the filter is a string.
                                if (lookupValue.Contains(" - ") && qdt.baseURL.Contains("ignoreCase") && lookupFilter._dataType == galrarix.Schema.Field.CalDataType.String)
                                    lookupValue = galrarix.Library.Strings.MidZ(lookupValue, 0, lookupValue.IndexOf(" - "));
                            }
                            catch { }
							lookupFilter.items.Add(new galrarix.Query.Command.FilterValue(lookupValue));
							// Lookup matching is always case-insensitive once a value has been
							// applied.
							lookupFilter.attributes.ignorCase = true;
						} catch {
						}
					}
					// Clear mode is worked out only after the value may have been filled from the
					// post collection, so a cascaded value also prevents clearing.
					lk._lookupClearMode = (clearLookupNow && lookupValue.Length == 0);
					string lookupMode = UrlParamValueGet("lookupMode","", true);
					string lookupLimit = UrlParamValueGet("lookupLimit","", true);
					// A positive lookupLimit caps the rows through filterUseTop; a zero or
					// non-numeric limit is ignored.
					if (lookupLimit.Length > 0 && galrarix.Library.Data.ValInt(lookupLimit) > 0) {
						lk.filterUseTop=galrarix.Library.Data.ValInt(lookupLimit);
						lk.filterUseTopAsDefined=true;	
					}
					//make sure to send the baseURL down to the Lookup processor engine - required when a lookup points
					//at an external source, where the source may carry all the properties instead of only the standard ones
					lk._lookupUrl=qdt.baseURL;
					// Messages are chosen in this order: an invalid filter value on the published
					// item, then a non-OK status on the returned lookup item, then a generic error
					// with the query code.
					if (!lk.Execute(qdt.security.userDetails.userSessionID, qdt.publishItem.queryItem, qdt.lookupFilterIndex, clearLookupNow, out galrarix.Query.Command.Item queryItemLookup)) {
						if (qdt.publishItem.queryItem.status!=null && qdt.publishItem.queryItem.status.category == galrarix.Query.Status.Category.InvalidFilterValue) {
							qdt.errorMessage = qdt.publishItem.queryItem.status.message;
						} else if (queryItemLookup!=null && queryItemLookup.status != null && queryItemLookup.status.category != galrarix.Query.Status.Category.OK) {
							qdt.errorMessage = queryItemLookup.status.message;
						} else {
							qdt.errorMessage = "Query '" + qdt.queryCode + "' Lookup Error: " + qdt.publishItem.queryItem.status.message;
						}
						return false;
					}
					qdt.dataResults = ((MainDetails) queryItemLookup.details).dataResults;
					try {
						string firstField="";
						// A blank first cell in a string column is replaced with "<blank>", so the
						// first row always shows a value.
						if (qdt.dataResults.row.items.Count>=1) {
							firstField = galrarix.Library.Strings.FormatObject(qdt.dataResults.row.items[0].cell[0].value);
							if (firstField.Length == 0 && qdt.dataResults.column.items[0].dataTypeBase==galrarix.Schema.Field.CalDataTypeBase.String)
								qdt.dataResults.row.items[0].cell[0].value="<blank>"; //have to have something other wise tabulator shoots flames through the keyboard...
						}
						// An "<ALL>" row is prepended unless the first value is already "<ALL>",
						// the lookup is a super-field, fixed or field-list lookup, the filter
						// takes single values only, lookupMode is "wb", or the target filter
						// removes all values.
						if (!firstField.Equals("<ALL>") && !lk._isSuperFieldLookup && !lk.filterWasFixedLookup && lk.lookupCategoryWas!=galrarix.Schema.Field.ItemLookupCategory.FieldList) {
                            //1st value block if possible
							bool singleValOnly=false;
							try {
								// If either call throws, singleValOnly stays false and the "<ALL>"
								// row can still be added.
								singleValOnly=galrarix.Query.Library.Filter.SingleValuesOnly(lk._lookupTargetFilterItem, qdt.publishItem.queryItem.mode);
								lk._lookupTargetFilterItem.attributes.SubQueryActive();
							} catch {}
							if (!singleValOnly && !lookupMode.Equals("wb") && !lk._lookupTargetFilterItem.IsRemoveAll()) {
								// Column 0 holds "<ALL>", column 1 holds the localized
								// FilterValuesAll text when it is a string column, later string
								// columns hold "", and non-string columns hold null. For string,
								// string and number columns, the row is "<ALL>", the localized
								// text and null.
								galrarix.Query.Data.RowItem newRow=new galrarix.Query.Data.RowItem();
                                newRow.Add("<ALL>");
								if (qdt.dataResults.column.items.Count>1) {
									for(int colIx=1; colIx<qdt.dataResults.column.items.Count; colIx++) {
										if (qdt.dataResults.column.items[colIx].dataTypeBase==galrarix.Schema.Field.CalDataTypeBase.String) {
											if (colIx==1)
												newRow.Add(core.localization.GetTextLang("FilterValuesAll",qdt.languageCode)); //sets to (All) i.e. no filter
											else
												newRow.Add("");
										} else {
											newRow.Add(null);
										}
									}
								}
								qdt.dataResults.row.items.Insert(0,newRow);
							}
							
						}
					} catch {}
					return true; //lookup always returns MD-Results (i.e. query data) for proper formatting and display 
				}
				#endregion

				// The cache file's last-write time is set in the future as its expiry, so a file
				// whose time is at or after now is still fresh and is read instead of running the
				// query. The file name is hashed from the group, the code, the source given by the
				// security mode, and the query item, so each security source gets its own file.
				bool MustCreateCacheFileNow = true;
				if (qdt.publishItem.cache.enabled && qdt.publishItem.cache.RefreshActive()) {
					string fileCacheSource = galrarix.Query.Library.Publish.CacheSecurityMode(qdt.publishItem.cache.securityMode, qdt.security.userDetails.userCode, qdt.security.userDetails.groupID.ToString());
					resultFile = galrarix.Query.Library.Publish.CacheFileNameBinHash(qdt.group, qdt.code, fileCacheSource, qdt.publishItem.queryItem);
					if (File.Exists(resultFile) && File.GetLastWriteTime(resultFile) >= DateTime.Now) {
						//notes - this can be dangerous in a multi-threaded environment where we are writing at the same file at the same time ... if one beats the update then data is bad
						//probably not detectable through code?
						MustCreateCacheFileNow = false;
					} else {
						MustCreateCacheFileNow=true; //Lets create it - and don't ask for existing
					}
				}
				// A request in Cache data format always reruns the query and rewrites the file,
				// even when the file is fresh.
				if (!MustCreateCacheFileNow && qdt.dataFormat == RestQueryDetails.DataFormat.Cache) {
					//Were in the middle of an update, but need data, 
					//lets run the query and return an older cache file/or future updated file if exists 
					MustCreateCacheFileNow = true;
				}

				bool isCorupttedCacheData=false;
				// A missing, unreadable or wrongly typed file throws here; it is then marked
				// corrupted, so the query runs and the file is rewritten.
				if (!MustCreateCacheFileNow) {
					try {
						galrarix.Query.Library.SerializeFastDataResult fastFileDataResult = galrarix.Library.Serialize.BinaryFileRead(resultFile, true) as galrarix.Query.Library.SerializeFastDataResult;
						qdt.dataResults = fastFileDataResult.results;
					} catch {
						isCorupttedCacheData=true;
					}
				}
				// Runs when there is no cached data: debug is turned off, the REST session id is
				// passed on, and a UniqueCode hint is appended once, taken from codeUnique or else
				// from qdt.code.
				if (qdt.dataResults == null || isCorupttedCacheData) { 
					qdt.publishItem.queryItem.debug = false;
					queryProcess._restUsid=qdt.security.userSessionId;
                    if (qdt.publishItem.queryItem.options == null) qdt.publishItem.queryItem.options = new galrarix.Query.Command.Options();
                    if (!qdt.publishItem.queryItem.options.hints.Contains("<UniqueCode>"))
                        if (string.IsNullOrEmpty(qdt.publishItem.codeUnique))
                            qdt.publishItem.queryItem.options.hints += "<UniqueCode>" + qdt.code + "</UniqueCode>";
                        else
                            qdt.publishItem.queryItem.options.hints += "<UniqueCode>" + qdt.publishItem.codeUnique + "</UniqueCode>";
                    if (suppressCalcTotals) {
                        if (qdt.publishItem.queryItem.options == null) qdt.publishItem.queryItem.options = new galrarix.Query.Command.Options();
						qdt.publishItem.queryItem.options.calcTotals = false;
					}

                    // Annotations stored on the publish item are moved onto the query item before
                    // execution.
                    if (qdt.publishItem.annotations != null && qdt.publishItem.annotations.Length > 0 && qdt.publishItem.queryItem != null)
                        qdt.publishItem.queryItem.AnnotationTransferFromOldPublisherVersion(qdt.publishItem.annotations);

					// With suppressExecute set, the query is not run; dataResults stays null
					// unless cache data was read, nothing is written to the cache, and the method
					// still returns true.
					if (!suppressExecute && !queryProcess.Execute(qdt.security.userDetails.userSessionID, qdt.publishItem.queryItem, true, out qdt.dataResults)) {
						if (qdt.publishItem.queryItem.status != null && qdt.publishItem.queryItem.status.category == galrarix.Query.Status.Category.InvalidFilterValue) {
							qdt.errorMessage = qdt.publishItem.queryItem.status.message;
						} else {
							qdt.errorMessage = core.localization.GetTextLang("Query", qdt.languageCode) + ": " + qdt.queryCode + " " + core.localization.GetTextLang("Error", qdt.languageCode) + ": " + (qdt.publishItem.queryItem.status.message);
						}
						return false;
					}
					// This ensures that a corrupted file which was read is overwritten with the
					// fresh results.
					if (isCorupttedCacheData)
						MustCreateCacheFileNow = true;
				}
				// The new file's expiry is now plus the configured days, hours, minutes and
				// seconds. For example, a write at 10:00 with 1 hour and 30 minutes is stamped
				// 11:30, and reads before then use the file. Write errors are ignored, so the
				// results are still returned.
				if (qdt.publishItem.cache.enabled && qdt.publishItem.cache.RefreshActive() && MustCreateCacheFileNow && qdt.dataResults!=null) {
					try {
						byte[] bytes = galrarix.Library.Serialize.BinaryArrayWrite(new galrarix.Query.Library.SerializeFastDataResult(qdt.dataResults), true);
						File.WriteAllBytes(resultFile, bytes);
						DateTime fileStamp=DateTime.Now.AddDays(qdt.publishItem.cache.refreshDays);
						fileStamp= fileStamp.AddHours(qdt.publishItem.cache.refreshHours);
						fileStamp= fileStamp.AddMinutes(qdt.publishItem.cache.refreshMinutes);
						fileStamp= fileStamp.AddSeconds(qdt.publishItem.cache.refreshSeconds);
						File.SetLastWriteTime(resultFile, fileStamp);
					} catch { //unable to write
					}
				}
				return true;
			} catch (Exception exError) {
				qdt.errorMessage = "Internal Error: " + exError.Message + " Query Code=" + qdt.queryCode;
				// On an internal error the session is closed whenever user details exist,
				// including a session supplied by the caller.
				if (qdt.security.userDetails!=null)
					core.server.user.SessionClose(qdt.security.userDetails.userSessionID);
				return false;
			}
		}
		/// <summary>
		/// Fills the logon page markers: the CSS marker gets the output of CustomCssIncludeCheck,
		/// and the header and body markers get UserLogonHeader.html and UserLogonBody.html from the
		/// metaData Custom folder. Each step fails on its own without notice, and a missing file
		/// leaves its marker in place.
		/// </summary>
		public static void LogonCustomBranding(ref string buffer)
		{
			try {
				buffer = buffer.Replace("/*_customCSS*/", CustomCssIncludeCheck(Library.CustomCssCategory.Logon));
				string fp = Core.environment.directory.metaData + "\\Custom\\";
										
				if (galrarix.Library.Files.FolderExists(fp)) {
					try {
						if (File.Exists(fp + "UserLogonHeader.html")) {
							string customUserLogonHeader = File.ReadAllText(fp + "UserLogonHeader.html");
							buffer = buffer.Replace("<!--_customHEADER-->", customUserLogonHeader);
						}
					} catch { }
					try {
						if (File.Exists(fp + "UserLogonBody.html")) {
							string customUserLogonBody = File.ReadAllText(fp + "UserLogonBody.html");
							buffer = buffer.Replace("<!--_customBODY-->", customUserLogonBody);
						}
					} catch { }
				}
			} catch { }
		}
		
		/// <summary>
		/// Turns lookupQueryItem, which it changes in place, into a lookup query for one writeback
		/// display item. It sets the table from the item's path, adds filters for earlier driver
		/// fields, adds a final "&lt;ALL&gt;" filter on the field itself, clears the outputs and
		/// adds a WritebackContext hint. The item is then serialized and encrypted into the query
		/// parameter of the returned URL, and filterDriverParms lists path=ipfN pairs that tie
		/// filters to earlier display items.
		/// </summary>
		public static void QueryLookupUrlCreate(string baseURL
						, int index
						, galrarix.Schema.Product.Item productItem
						, galrarix.Query.Command.Item lookupQueryItem
						, galrarix.Types.Writeback.DisplayList displayList
						, galrarix.Types.Writeback.DisplayItem displayItem
						, RestSecurityDetails security
						, string fieldTag
						, string languageCode
						, out string filterDriverParms
						, out string lookupBaseQueryUrl)
        {
			//***** build out a fake query for the lookup object
			filterDriverParms="";
			lookupBaseQueryUrl="";

            // For "/ORD/CUST" with lookup table "SAL", the table becomes "ORD" and the filter path
            // becomes "/CUST". For "/ORD*X/CUST", the whole segment is removed from the path and
            // the table code is cut back to "ORD".
            string[] aryPath=displayItem.codePath.Split(new char[] {'/'});
			string filterPath=displayItem.codePath;
            if (displayItem.codePath.StartsWith("/") && aryPath.Length > 2 && !displayItem.codePath.StartsWith("/" + lookupQueryItem.tableCode + "/"))
            {
                lookupQueryItem.tableCode = aryPath[1];
                filterPath=filterPath.Replace("/" + lookupQueryItem.tableCode + "/", "/");
                if (lookupQueryItem.tableCode.Contains("*"))
                {
                    lookupQueryItem.tableCode = galrarix.Library.Strings.MidZ(lookupQueryItem.tableCode, 0, lookupQueryItem.tableCode.IndexOf("*"));
                }
                // Lookup parameters replace any existing hints entirely, rather than being
                // appended to them.
                if (displayItem.lookupParams != null && displayItem.lookupParams.Length > 0)
                {
                    if (lookupQueryItem.options == null) lookupQueryItem.options = new galrarix.Query.Command.Options();
                    lookupQueryItem.options.hints = "<LookupParams>" + displayItem.lookupParams + "</LookupParams>";
                }
            }

            // filterDriverIx counts display items from 0, and only items before index are checked
            // as drivers.
            int filterDriverIx=-1;
			string filterDriverPath="";
			try {
                if (displayItem.sqlFieldName.Contains("<WritebackFilterTarget>"))
				{
					foreach(galrarix.Types.Writeback.DisplayItem sqlFieldFilter in displayList.items) {
						filterDriverIx++;
						if (filterDriverIx >= index) break;
						// A driver is a display item marked WritebackFilterDriver with a path. Its
						// default filter path is the last segment including the slash, so
						// "/ORD/CUSTNO" gives "/CUSTNO". The scan stops if that segment is empty
						// or the lookup table cannot be found.
						if (sqlFieldFilter.sqlFieldName.Contains("<WritebackFilterDriver>") && sqlFieldFilter.codePath.Contains("/")) {
							filterDriverPath = galrarix.Library.Strings.MidZ(sqlFieldFilter.codePath, sqlFieldFilter.codePath.LastIndexOf("/"), 1000);
							if (filterDriverPath.Length==0 || !productItem.table.FindCode(lookupQueryItem.tableCode, out galrarix.Schema.Table.Item tableFilter)) break;
							bool filterDriverAtSameLevel=false;
							// The driver counts as being at the same level when one of the lookup
							// table's join fields links to the table that begins the driver's
							// path.
							foreach(galrarix.Schema.Field.Item field in tableFilter.field.items) {
								if (field.category!=galrarix.Schema.Field.Category.Join) continue;
                                if (productItem.table.FindID(field.linkID, out galrarix.Schema.Table.Item fieldTable))
                                {
                                    if (sqlFieldFilter.codePath.StartsWith("/" + fieldTable.code + "/")) {
										filterDriverAtSameLevel=true;
										break;
									}
								}
							}
							// Same level uses the full path, and FM tables of the System product
							// keep the last segment. Otherwise the scan stops when lookupParams
							// has no "{/", skips drivers that lookupParams does not reference, and
							// for referenced drivers records only a parameter mapping, with no
							// filter.
							if (filterDriverAtSameLevel) {
								filterDriverPath = sqlFieldFilter.codePath;
							} else if (displayList.tableCode.StartsWith("FM") && displayList.queryItem != null && displayList.queryItem.productCode.Equals("System", StringComparison.OrdinalIgnoreCase)) {
								//let's assume all has been setup in formula/task/etc. and WB SQL should handle all of this
							} else if (!displayItem.lookupParams.Contains("{/")) {
								break;  //no useable parms return non
							} else if (!displayItem.lookupParams.Contains("{"+sqlFieldFilter.codePath+"}") && !displayItem.lookupParams.Contains("{"+sqlFieldFilter.codePath+"+")) {
								continue; //just try the next one
							} else {
								//no test queries, but must pass query to filter
								if (filterDriverParms.Length > 0) filterDriverParms += ",";
								filterDriverParms += galrarix.Library.Strings.CodeGroomForInvalidChars(sqlFieldFilter.codePath) + "=" + "ipf" + filterDriverIx.ToString();
								continue;
							}
							//necessary to disable query filter warning of a missing value
							galrarix.Query.Command.FilterItem newFilter=new galrarix.Query.Command.FilterItem(filterDriverPath, galrarix.Query.Command.FilterOperator.Equal, "<ALL>");
							newFilter.op = galrarix.Query.Command.FilterOperator.Equal;
							newFilter.attributes.behaviour = galrarix.Query.Command.FilterBehaviour.None;
							newFilter.name = galrarix.Library.Strings.CodeGroomForInvalidChars(filterDriverPath);
							lookupQueryItem.filter.Add(newFilter);
							if (filterDriverParms.Length > 0) filterDriverParms += ",";
							// The parameter name is the path with its slashes removed, so
							// "/CUSTNO" at index 1 adds "CUSTNO=ipf1".
							filterDriverParms += filterDriverPath.Replace("/","") + "=" + "ipf" + filterDriverIx.ToString();
							///=== detect flipping later
							if (galrarix.Library.Strings.ReplaceFirst(filterDriverPath, "/", "").Contains("/")) {
								try {
									string multiLevelTable = galrarix.Library.Strings.ReplaceFirst(filterDriverPath, "/", "");
                                    multiLevelTable = galrarix.Library.Strings.MidZ(multiLevelTable, 0, multiLevelTable.IndexOf("/"));
                                    if (productItem.table.FindCode(multiLevelTable, out galrarix.Schema.Table.Item tableMultiPath)) {
										int count=0;
										galrarix.Schema.Field.Item firstMultiMatch=null;
										foreach(galrarix.Schema.Field.Item field in tableFilter.field.items) {
											if (field.category!=galrarix.Schema.Field.Category.Join || !field.linkID.Equals(tableMultiPath.ID)) continue;
											count++;
											if (firstMultiMatch==null) firstMultiMatch=field;
										}
										if (count > 1 && firstMultiMatch != null && firstMultiMatch.code.Length > 0) {
											string newPath=galrarix.Library.Strings.ReplaceFirst(filterDriverPath, multiLevelTable+"/", multiLevelTable+"*" + firstMultiMatch.code + "/");
											newFilter.codePath = newPath;
										}
									}
								} catch {}
							}
						}
					}
				}
			} catch {}
            // The field's own filter is added last, which is why lookupindex below is Count-1.
            lookupQueryItem.filter.Add(new galrarix.Query.Command.FilterItem(filterPath, galrarix.Query.Command.FilterOperator.Equal, "<ALL>"));
            lookupQueryItem.output.Clear();
            if (lookupQueryItem.options == null) lookupQueryItem.options = new galrarix.Query.Command.Options();
             if (!lookupQueryItem.options.hints.Contains("<WritebackContext/>")) lookupQueryItem.options.hints = lookupQueryItem.options.hints + "<WritebackContext/>";
			// The serialized query is encrypted with EncryptTripleDES, prefixed with "_Q" and
			// URL-encoded before it goes into the URL.
			string urlEncd = "_Q" + galrarix.Library.Data.EncryptTripleDES("ENCRYPTION_KEY_PLACEHOLDER", lookupQueryItem.SerializeStringWrite(true, true));
			urlEncd=galrarix.Engine.Library.Url.EncodeURL(urlEncd);

			lookupBaseQueryUrl = RedirectBaseURL(baseURL, "Table", "query=" + urlEncd, true); //retain data repository
			lookupBaseQueryUrl = RedirectBaseURL(lookupBaseQueryUrl, "", "query=" + urlEncd + "&qmode=lookup", true);
			// The lookupMode value "wb" stops QueryDataGet from adding the "<ALL>" row to
			// writeback lookups.
			lookupBaseQueryUrl += "&lookupcode=" + fieldTag + "&lookupindex=" + (lookupQueryItem.filter.items.Count-1).ToString();
			lookupBaseQueryUrl += "&lookupMode=" + "wb";
			try {
				// lookupWild=1 makes QueryDataGet wrap the typed value in "%" wildcards.
				if (displayItem.SqlAttributeHas("<LookupWildCard>", true)) 
					lookupBaseQueryUrl += "&lookupWild=" + "1";
			} catch {}
			if (languageCode.Length > 0)
				lookupBaseQueryUrl += "&language=" + languageCode;
			// A session id is added only when the URL does not already carry usid.
			if (!lookupBaseQueryUrl.Contains("&usid="))
				lookupBaseQueryUrl = ResolveSystemRestUsid(lookupBaseQueryUrl, security);
        }
        /// <summary>
        /// When annotations are active, writes into the template script the first four entries of
        /// the initialized criteria list, the annotation code, and any task parameters, all
        /// JavaScript-encoded. Both placeholder spellings, with and without spaces, are handled.
        /// The method returns true only if every step succeeds; on an exception it returns false
        /// and may leave the template partly changed.
        /// </summary>
        public static bool AnnotationsSetup(RestQueryDetails qdt, ref string tableHtmlTemplate)
        {
			if (qdt.publishItem.queryItem.AnnotationsActive())
			{
				try {
					galrarix.Query.Command.Annotation annotation = qdt.publishItem.queryItem.AnnotationsGet();
					string[] annFilterList = galrarix.Query.Library.Filter.AnnotationsListInitialize(qdt.publishItem.queryItem, annotation.listParsed, false);
					string annCriteriaListString="annCriteriaList = ['" + galrarix.Library.Strings.JavaScriptEncode(annFilterList[0],true) + "','" + galrarix.Library.Strings.JavaScriptEncode(annFilterList[1],true) + "','" + galrarix.Library.Strings.JavaScriptEncode(annFilterList[2], true) + "','" + galrarix.Library.Strings.JavaScriptEncode(annFilterList[3],true) + "'];";
					if (tableHtmlTemplate.Contains("annCriteriaList=null")) {
						tableHtmlTemplate = tableHtmlTemplate.Replace("annCriteriaList=null;", annCriteriaListString); //newer(2022) faster version
					} else {
						tableHtmlTemplate = tableHtmlTemplate.Replace("annCriteriaList = null;", annCriteriaListString);
					}
					// An empty annotation code falls back to the publish item's unique code.
					if (annotation.code.Length==0) annotation.code=qdt.publishItem.codeUnique;
					if (tableHtmlTemplate.Contains("annCode=null;")) {
						tableHtmlTemplate = tableHtmlTemplate.Replace("annCode=null;", "annCode='" + galrarix.Library.Strings.JavaScriptEncode(annotation.code, true) + "';");
					} else {
						tableHtmlTemplate = tableHtmlTemplate.Replace("annCode = null;", "annCode='" + galrarix.Library.Strings.JavaScriptEncode(annotation.code, true) + "';");
					}
					// Task URL parameters are written only when a task list exists, with both
					// values URL-encoded through EncUrl.
					if (annotation.taskList.Length > 0) {
						string annTaskUrlParams="&fltTaskList=" + EncUrl(annotation.taskList) + "&fltTaskOptions=" + EncUrl(annotation.taskOptions);
						tableHtmlTemplate = tableHtmlTemplate.Replace("var annTaskUrlParams=\"\"", "var annTaskUrlParams=\"" + annTaskUrlParams + "\"");
					}
					return true;
				} catch {}
			}
			return false;
		}
	}
}
