/*
 * Serves the REST endpoints that save, delete and track writeback history for entry forms, and
 * returns each result as a JSON or HTML stream. The history endpoints start from a fixed JSON
 * template whose placeholder values (0, -1, null, "") are filled in place by
 * _EntryFormHistoryParam. _EntryFormResponse then finishes the template by putting in the error
 * message and adding any callback wrapper. Every endpoint first loads request details through
 * Library.EntryDetailsGet and stops with that error unless the status is Ok. The simple update and
 * delete-key endpoints run _EntryFormPost, then turn its JSON into a redirect or plain HTML text,
 * as chosen by query parameters.
 */
namespace galrarix.Service.Contract
{
	#region inclusions
	using System;
	using System.Data;
	using System.IO;
	using System.Xml;
	using galrarix.Connection;
	using galrarix.Engine;
	using galrarix.Library;
	using galrarix.Types;
	using galrarix.WriteBack;
	using static galrarix.Library.Data;
	using static galrarix.Library.Strings;
	//single line imports
	using Data = galrarix.Library.Data;
	using Misc = galrarix.Library.Misc;
	using Strings = galrarix.Library.Strings;
	#endregion

	public partial class HostRest
	{
		/// <summary>Completes a json response with the error message and the optional callback wrapper</summary>
		/// <param name="edt">an EntryDetails object</param>
		/// <param name="jsonResponse">The response to be transformed</param>
		/// <param name="errMessage">Any error message to be returned</param>
		/// <returns>The modified string.</returns>
		public string _EntryFormResponse(galrarix.Service.Contract.RestEntryDetails edt, string jsonResponse, string errMessage)
		{
			// A null details object is replaced by a fresh one, so the option checks below always
			// have an object to read.
			if (edt == null)
			{
				edt = new RestEntryDetails(_sessionList);
			}
			// The message is JSON-encoded because the placeholder sits inside a quoted string in
			// every template. For example, a message holding a double quote must not end that
			// string early.
			jsonResponse = jsonResponse.Replace("{_ERR_MESSAGE}", EncJSON(errMessage));
			// With no option and no callback name, the JSON is returned exactly as built.
			if (edt.statusOptions.Length == 0 && edt.statusCallback.Length == 0)
			{
				//no options needed
			}
			else
			{
				// JSONP always wraps the body, and "Callback" is used when no name was sent. For
				// example, statusCallback "cb" turns {...} into cb({...});.
				if (edt.statusOptions.Equals("JSONP", StringComparison.OrdinalIgnoreCase))
				{
					if (edt.statusCallback.Length == 0)
					{
						jsonResponse = "Callback(" + jsonResponse + ");";
					}
					else
					{
						jsonResponse = edt.statusCallback + "(" + jsonResponse + ");";
					}
				}
				else if (edt.statusOptions.Equals("JSON", StringComparison.OrdinalIgnoreCase)
					|| edt.statusCallback.Length > 0)
				{
					// For "JSON", or any other option, wrapping happens only when a callback name
					// is present. Options "XML" with callback "f" still give f({...}); an option
					// with no callback leaves the JSON plain.
					if (edt.statusCallback.Length > 0)
					{
						jsonResponse = edt.statusCallback + "(" + jsonResponse + ");";
					}
				}
			}
			return jsonResponse;
		}

		#region Write Back
		#region HISTORY

		/// <summary>Deletes a history item for Writeback</summary>
		/// <returns>A Stream.</returns>
		public System.IO.Stream EntryFormHistoryDelete2()
		{
			// Alias route that returns exactly what EntryFormHistoryDelete returns.
			return EntryFormHistoryDelete();
		}

		/// <summary>Deletes a history item for Writeback</summary>
		/// <returns>A Stream.</returns>
		public System.IO.Stream EntryFormHistoryDelete()
		{
			galrarix.Service.Contract.RestEntryDetails edt = null;
			galrarix.Connection.ItemInstance connX = null;
			// historyId -1 and status "" are the placeholders that _EntryFormHistoryParam searches
			// for; {_ERR_MESSAGE} is filled last by _EntryFormResponse.
			string jsonResponse = "{\r\n"
				+ "\"errorMessage\":\"{_ERR_MESSAGE}\"\r\n"
				+ ",\"historyId\":-1\r\n"
				+ ",\"status\":\"\"\r\n"
				+ "}";

			System.ServiceModel.Web.WebOperationContext.Current.OutgoingResponse.ContentType = "application/json";
			edt = new RestEntryDetails(_sessionList);

			try
			{
				// Only an Ok status goes on. Any other status returns the template with the error
				// text that EntryDetailsGet stored on edt.
				switch (Library.EntryDetailsGet(_core, edt, false, false, false, true))
				{
					case Library.QueryDetailsStatus.Ok:
						break;
					default:
						return Strings.ConvertToStream(_EntryFormResponse(edt, jsonResponse, edt.errorMessage));
				}
				// A missing historyId parameter falls back to "-1", and ValInt turns the text into
				// an integer before it is used in the SQL.
				Int32 historyId = Data.ValInt(Library.UrlParamValueGet("historyId", edt.postCollection, "-1", true));
				connX = new ItemDetails(_core.product.GetSystem().connectionTemplate.GetPrimaryConnection()).CreateInstance();
				// PostgreSQL gets the "public" schema prefix. The WHERE clause limits the delete
				// to rows of Category 93001 that have the requested ID.
				string sqlDeleteHistoryRows = "DELETE FROM " + (connX.IsPostgreSQL ? "\"public\"" : "") + ".\"mdReportRows\" WHERE \"ID\" =" + historyId.ToString() + " AND \"Category\" = 93001";
				Access.Open(connX);
				Access.ExecuteCommand(connX, sqlDeleteHistoryRows);
				// The connection is closed before the response is built. The catch block also
				// closes it, so a failure during open or execute does not leave it open.
				Access.ConnectionClose(connX);
				// The requested id is echoed back without checking whether any row was deleted. A
				// request for an id that does not exist still returns that id and an empty error.
				_EntryFormHistoryParam(ref jsonResponse, "historyId", historyId.ToString());
				return Strings.ConvertToStream(_EntryFormResponse(edt, jsonResponse, ""));
			}
			catch (Exception ex)
			{
				Access.ConnectionClose(connX);
				// The exception text becomes errorMessage. historyId stays -1 unless the failure
				// happened after the id was already written in.
				return Strings.ConvertToStream(_EntryFormResponse(edt, jsonResponse, ex.Message));
			}
		}

		/// <summary>Gets details of a history item for Writeback</summary>
		/// <returns>A Stream.</returns>
		public System.IO.Stream EntryFormHistory2()
		{
			return EntryFormHistory();
		}

		/// <summary>Gets details of a history item for Writeback</summary>
		/// <returns>A Stream.</returns>
		public System.IO.Stream EntryFormHistory()
		{
			galrarix.Service.Contract.RestEntryDetails edt = null;
			galrarix.Connection.ItemInstance connX = null;
			System.Data.IDataReader rsRow = null;
			bool rowFound;
			string sqlRow = "";
			// The form of each placeholder sets how its value is written: 0, -1 and null are
			// replaced with unquoted text, while "" is replaced with a JSON-encoded quoted string.
			string jsonResponse = "{\r\n"
				+ "\"errorMessage\":\"{_ERR_MESSAGE}\"\r\n"
				+ ",\"historyId\":-1\r\n"
				+ ",\"status\":\"\"\r\n"
				+ ",\"mode\":\"\"\r\n"
				+ ",\"batchId\":\"\"\r\n"
				+ ",\"startDateTimeUtc\":null\r\n"
				+ ",\"finishDateTimeUtc\":null\r\n"
				+ ",\"seconds\":0\r\n"
				+ ",\"recordCount\":0\r\n"
				+ ",\"recordsAffected\":0\r\n"
				+ ",\"productCode\":\"\"\r\n"
				+ ",\"superField\":\"\"\r\n"
				+ ",\"tableCode\":\"\"\r\n"
				+ ",\"userName\":\"\"\r\n"
				+ ",\"uniqueId\":\"\"\r\n"
				+ ",\"response\":null\r\n"
				+ "}";

			System.ServiceModel.Web.WebOperationContext.Current.OutgoingResponse.ContentType = "application/json";
			edt = new RestEntryDetails(_sessionList);

			try
			{
				switch (Library.EntryDetailsGet(_core, edt, false, false, false, true))
				{
					case Library.QueryDetailsStatus.Ok:
						break;
					default:
						return Strings.ConvertToStream(_EntryFormResponse(edt, jsonResponse, edt.errorMessage));
				}
				Int32 historyId = Data.ValInt(Library.UrlParamValueGet("historyId", edt.postCollection, "-1", true));
				sqlRow = "";
				connX = new ItemDetails(_core.product.GetSystem().connectionTemplate.GetPrimaryConnection()).CreateInstance();
				// Two SQL dialects return the same columns in the same order. The reader below
				// reads them by position, so both SELECT lists and the sequence of reads must
				// change together.
				if (connX.IsPostgreSQL)
				{
					// ReverseSign maps 0, 1 and 9 to RUN, OK and ERROR; any other value is
					// returned as its own text, so 5 gives "5". A null FutureDate2 gives -1
					// seconds.
					sqlRow = "SELECT ^ID^ AS ^RowID^\r\n"
						+ ",case ^ReverseSign^  when 0 then 'RUN' when 1 then 'OK' when 9 then 'ERROR' else cast(^ReverseSign^ as varchar) end AS ^Status^ \r\n"
						+ ",^FilterCriteriaA^ AS ^Mode^\r\n"
						+ ",^LineCategory^ AS ^ProductCode^\r\n"
						+ ",^LineName^ AS ^TableCode^\r\n"
						+ ",^FilterCriteriaC^ AS ^SuperField^\r\n"
						+ ",^LineFormula^ AS ^BatchId^\r\n"
						+ ",^FutureDate1^ AS ^StartDateTime^\r\n"
						+ ",^FutureDate2^ AS ^EndDateTime^\r\n"
						+ ",case when ^FutureDate2^ is null then -1 else EXTRACT(EPOCH FROM ( ^FutureDate1^ - ^FutureDate2^)) end AS ^Seconds^\r\n"
						+ ",^FutureNum1^ AS ^RowCount^\r\n"
						+ ",^FutureNum2^ AS ^RowsAffected^\r\n"
						+ ",^FutureChar2^ AS ^UniqueId^\r\n"
						+ ",^Description^ AS ^UserName^\r\n"
						+ ",^FilterCriteriaB^ AS ^Response^\r\n"
						+ "FROM ^public^.^mdReportRows^ WHERE ^ID^ =" + historyId.ToString() + " AND ^Category^ = 93001";
					// The query is written with ^ instead of double quotes to avoid escaping.
					// Every ^ becomes a double quote here, so this query cannot contain a literal
					// ^.
					sqlRow = sqlRow.Replace("^", "\"");
				}
				else
				{
					// The SQL Server form uses bracket identifiers, the dbo schema and N''
					// literals, but the same 15 columns in the same order.
					sqlRow = "SELECT [ID] AS [RowID]\r\n"
						+ ",case [ReverseSign]  when 0 then N'RUN' when 1 then N'OK' when 9 then N'ERROR' else cast([ReverseSign] as varchar) end AS [Status] \r\n"
						+ ",[FilterCriteriaA] AS [Mode]\r\n"
						+ ",[LineCategory] AS [ProductCode]\r\n"
						+ ",[LineName] AS [TableCode]\r\n"
						+ ",[FilterCriteriaC] AS [SuperField]\r\n"
						+ ",[LineFormula] AS [BatchId]\r\n"
						+ ",[FutureDate1] AS [StartDateTime]\r\n"
						+ ",[FutureDate2] AS [EndDateTime]\r\n"
						+ ",case when [FutureDate2] is null then -1 else Datediff(s, [FutureDate1], [FutureDate2]) end AS [Seconds]\r\n"
						+ ",[FutureNum1] AS [RowCount]\r\n"
						+ ",[FutureNum2] AS [RowsAffected]\r\n"
						+ ",[FutureChar2] AS [UniqueId]\r\n"
						+ ",[Description] AS [UserName]\r\n"
						+ ",[FilterCriteriaB] AS [Response]\r\n"
						+ "FROM [dbo].[mdReportRows] WHERE [ID] =" + historyId.ToString() + " AND [Category] = 93001";
				}
				
				// rowFound starts false, so if the ID matches no row the method returns the NOT
				// FOUND message instead of an empty template.
				Access.Open(connX); rowFound = false;
				using (rsRow = Access.DataReaderOpen(connX, sqlRow))
				{ 
					// Only the first row is read; the ID filter is expected to match at most one
					// row.
					if (rsRow.Read())
					{
						// _i moves through the columns in SELECT order, incrementing after each
						// read. Inserting or removing a read shifts every later field onto the
						// wrong column.
						int _i = 0; rowFound = true;
						_EntryFormHistoryParam(ref jsonResponse, "historyId", Data.ValInt(rsRow.GetValue(_i++)).ToString());
						// status, mode and the other text fields fill "" placeholders, so their
						// values are JSON-encoded and quoted.
						_EntryFormHistoryParam(ref jsonResponse, "status", FormatObject(rsRow.GetValue(_i++)));
						_EntryFormHistoryParam(ref jsonResponse, "mode", FormatObject(rsRow.GetValue(_i++)));
						_EntryFormHistoryParam(ref jsonResponse, "productCode", FormatObject(rsRow.GetValue(_i++)));
						_EntryFormHistoryParam(ref jsonResponse, "tableCode", FormatObject(rsRow.GetValue(_i++)));
						_EntryFormHistoryParam(ref jsonResponse, "superField", FormatObject(rsRow.GetValue(_i++)));
						_EntryFormHistoryParam(ref jsonResponse, "batchId", FormatObject(rsRow.GetValue(_i++)));
						// Single quotes in the formatted date are turned into double quotes so the
						// value can stand as JSON text in place of the null placeholder.
						_EntryFormHistoryParam(ref jsonResponse, "startDateTimeUtc", SqlDateTimeUtc(rsRow.GetValue(_i++), true).Replace("'", "\""));
						_EntryFormHistoryParam(ref jsonResponse, "finishDateTimeUtc", SqlDateTimeUtc(rsRow.GetValue(_i++), true).Replace("'", "\""));
						// seconds, recordCount and recordsAffected replace 0 placeholders and are
						// written as bare integers. A null end date gives -1 here.
						_EntryFormHistoryParam(ref jsonResponse, "seconds", Data.ValInt(rsRow.GetValue(_i++)).ToString());
						_EntryFormHistoryParam(ref jsonResponse, "recordCount", Data.ValInt(rsRow.GetValue(_i++)).ToString());
						_EntryFormHistoryParam(ref jsonResponse, "recordsAffected", Data.ValInt(rsRow.GetValue(_i++)).ToString());
						_EntryFormHistoryParam(ref jsonResponse, "uniqueId", FormatObject(rsRow.GetValue(_i++)));
						_EntryFormHistoryParam(ref jsonResponse, "userName", FormatObject(rsRow.GetValue(_i++)));
						// The Response column replaces a null placeholder and is written without
						// encoding, so the stored text goes into the JSON as it is. A blank value
						// becomes the literal null so the document stays valid.
						string tempVal = FormatObject(rsRow.GetValue(_i++));
						if (tempVal.Trim().Length == 0)
						{
							tempVal = "null";
						}
						_EntryFormHistoryParam(ref jsonResponse, "response", tempVal);
					}
					rsRow.Close();
				}
				Access.ConnectionClose(connX);
				if (!rowFound)
				{
					// On NOT FOUND the template keeps its placeholder values and only the error
					// message is added.
					return Strings.ConvertToStream(_EntryFormResponse(edt, jsonResponse, "ERROR: NOT FOUND\r\nInvalid Writeback history id:" + historyId.ToString() + " This can happen if the record was auto deleted based on clear down up settings"));
				}

				_EntryFormHistoryParam(ref jsonResponse, "historyId", historyId.ToString());
				return Strings.ConvertToStream(_EntryFormResponse(edt, jsonResponse, ""));
			}
			catch (Exception ex)
			{
				Access.ConnectionClose(connX);
				return Strings.ConvertToStream(_EntryFormResponse(edt, jsonResponse, ex.Message));
			}
		}

		/// <summary>Sets a value in the Writeback history JSON template</summary>
		/// <param name="response">The JSON template to by replaced.</param>
		/// <param name="name">The attribute name to be replaced.</param>
		/// <param name="value">The value for the replacement.</param>
		public void _EntryFormHistoryParam(ref string response, string name, string value)
		{
			// Each of the four calls targets one placeholder form, and only the form present in
			// the template matches. For example, name "seconds" with value "12" turns "seconds":0
			// into "seconds":12. Name "mode" with value "AB" turns "mode":"" into "mode":"AB".
			// Placeholder matches are prefix text, so the template's field names must stay unique.
			string replaceString = "\"" + name + "\":";
			response = ReplaceFirst(response, replaceString + "0", replaceString + value);
			response = ReplaceFirst(response, replaceString + "-1", replaceString + value);
			response = ReplaceFirst(response, replaceString + "null", replaceString + value);
			// Only this quoted-string form is passed through EncJSON; the three bare forms above
			// insert the value unchanged.
			response = ReplaceFirst(response, replaceString + "\"\"", replaceString + "\"" + EncJSON(value) + "\"");
		}

		/// <summary>Entry form post for when performing a Writeback.</summary>
		/// <param name="postData">The data.</param>
		/// <returns>The response json</returns>
		///.......................................................
		public System.IO.Stream EntryFormHistoryPost2(System.IO.Stream postData)
		{
			// Alias route that passes the posted stream to EntryFormHistoryPost unchanged.
			return EntryFormHistoryPost(postData);
		}
		/// <summary>Entry form post for when performing a Writeback.</summary>
		/// <param name="postData">The data.</param>
		/// <returns>The response json</returns>
		///.......................................................
		public System.IO.Stream EntryFormHistoryPost(System.IO.Stream postData)
		{
			galrarix.Service.Contract.RestEntryDetails edt = null;
			string redirectUrl;
			// The -1 is replaced later by the new history row id through a plain text replace of
			// ":-1".
			string jsonResponse = "{\r\n"
				+ "\"errorMessage\":\"{_ERR_MESSAGE}\"\r\n"
				+ ",\"historyId\":-1\r\n"
				+ "}";
			System.ServiceModel.Web.WebOperationContext.Current.OutgoingResponse.ContentType = "application/json";
			edt = new RestEntryDetails(_sessionList);
			try
			{
				switch (Library.EntryDetailsGet(_core, edt, false, false, false, true))
				{
					case Library.QueryDetailsStatus.Ok:
						break;
					default:
						return Strings.ConvertToStream(_EntryFormResponse(edt,jsonResponse, edt.errorMessage));
				}

				byte[] data;
				// The whole posted body is copied into memory in 4048-byte chunks so it can be
				// sent again after the incoming stream has been read.
				using (MemoryStream ms = new MemoryStream())
				{
					byte[] buffer = new byte[4048];  
					int count;
					while ((count = postData.Read(buffer, 0, buffer.Length)) > 0)
					{
						ms.Write(buffer, 0, count);
					}
					data = ms.ToArray();
				}
				galrarix.Types.Writeback.HistoryItem h = new galrarix.Types.Writeback.HistoryItem();
				// The history item and the history configuration both use the ASYNC_WAIT code. The
				// rowID read after HistoryStart is what the caller gets back.
				h.productCode = "ASYNC_WAIT";
				if (edt.security != null && edt.security.userDetails != null)
				{
					h.userName = edt.security.userDetails.userCode;
				}
				galrarix.WriteBack.Generic wb = new galrarix.WriteBack.Generic(_core);
				wb.HistoryConfigGet("ASYNC_WAIT");
				wb.HistoryStart(h);
				// The forward target is made by swapping the route segment in this request's base
				// URL. The process id and the new history id are added as extra parameters.
				redirectUrl = edt.baseURL.Replace("/EntryFormHistoryPost", "/EntryFormPost");
				redirectUrl = redirectUrl + "&serviceAsync=" + galrarix.App.processID.ToString(); //cheeky self auth
				redirectUrl = redirectUrl + "&historyId=" + h.rowID.ToString();
				jsonResponse = jsonResponse.Replace(":-1", ":" + h.rowID.ToString());
				try
				{
					// Any failure of the forwarded post is swallowed and its reply is ignored. The
					// caller still receives the history id with an empty error message.
					Misc.WebPagePost(redirectUrl, "", "application/x-www-form-urlencoded", "", "", data, false, null, null, -1);
					//we do not need the response
				}
				catch
				{ }
				// The JSON content type is set again just before returning the stream.
				System.ServiceModel.Web.WebOperationContext.Current.OutgoingResponse.ContentType = "application/json";
				return Strings.ConvertToStream(_EntryFormResponse(edt, jsonResponse, ""));
			}
			catch (Exception e)
			{
				return Strings.ConvertToStream(_EntryFormResponse(edt, jsonResponse, e.Message));
			}
		}
		#endregion

		#region mdData UPDATE and DELETE
		/// <summary>Entry form post for when performing a database insert or update.</summary>
		/// <param name="postData">The data.</param>
		/// <returns>The response html</returns>
		///.............................................................
		public System.IO.Stream EntryFormPost2(System.IO.Stream postData)
		{
			// This route and EntryFormPost both run _EntryFormPost in Post mode.
			return this._EntryFormPost(postData, EntryFormPostMode.Post);
		}

		/// <summary>EntryFormPost.</summary>
		public System.IO.Stream EntryFormPost(System.IO.Stream postData)
		{
			return this._EntryFormPost(postData, EntryFormPostMode.Post);
		}

		/// <summary>EntryFormSimpleUpdate.</summary>
		public System.IO.Stream EntryFormSimpleUpdate2()
		{
			// Alias route that returns exactly what EntryFormSimpleUpdate returns.
			return this.EntryFormSimpleUpdate();
		}

		/// <summary>EntryFormSimpleUpdate.</summary>
		public System.IO.Stream EntryFormSimpleUpdate()
		{
			System.IO.Stream rawResponse = null;
			string redirectUrl;
			string redirectErrorUrl;
			string rawContents;
			string response;
			string statusOK;
			string statusError;
			string statusCallback;
			string tagName;
			string tagValue;
			string errorMessage = "";
			string recordsAffected = "";

			System.ServiceModel.Web.WebOperationContext.Current.OutgoingResponse.ContentType = "text/html";

			// The save runs first with no posted stream. Its JSON output is then either returned
			// as is or turned into HTML below.
			rawResponse = this._EntryFormPost(null, EntryFormPostMode.Post);

			// The "status" parameter wins, and "response" is used only when status is empty. A
			// value starting with "json", or any callback name, returns the raw output.
			response = Library.UrlParamValueGet("status", "");
			if (response.Length == 0)
			{
				response = Library.UrlParamValueGet("response", "");
			}
			statusCallback = Library.UrlParamValueGet("callback", "");
			if (response.StartsWith("json") || statusCallback.Length > 0)
			{
				return rawResponse;
			}

			statusOK = Library.UrlParamValueGet("statusOK", "");
			statusError = Library.UrlParamValueGet("statusError", "");
			using (StreamReader sr = new StreamReader(rawResponse))
			{ rawContents = sr.ReadToEnd(); }

			redirectUrl = this.RedirectUrlGet();
			redirectErrorUrl = this.RedirectUrlGet("redirectError");
			//look for error messages
			errorMessage = "";
			// The quoted key is rewritten to a bare key so FindBlock can find errorMessage:" and
			// read up to the next double quote. A message containing a double quote is cut at that
			// quote.
			rawContents = rawContents.Replace("\"errorMessage\":", "errorMessage:");
			if (Strings.FindBlock("errorMessage:\"", "\"", ref rawContents, out tagName, out tagValue))
			{
				// Error handling is checked in this order: a redirectError URL gives a 302,
				// statusError "none" gives no body, an empty statusError gives "Error: " plus the
				// message, and otherwise the statusError template is used. For example, "Failed:
				// {errorMessage}" with message x<y gives "Failed: x&lt;y".
				errorMessage = tagValue.Trim();
				if (errorMessage.Length > 0)
				{
					//error found
					if (redirectErrorUrl.Length > 0)
					{
						System.ServiceModel.Web.WebOperationContext.Current.OutgoingResponse.StatusCode = System.Net.HttpStatusCode.Found;
						System.ServiceModel.Web.WebOperationContext.Current.OutgoingResponse.Location = redirectErrorUrl;
						return null;
					}
					else if (statusError.Equals("none", StringComparison.OrdinalIgnoreCase))
					{
						return null;
					}
					else if (statusError.Length == 0)
					{
						return Strings.ConvertToStream("Error: " + System.Net.WebUtility.HtmlEncode(errorMessage));
					}
					// The substitution happens before HTML encoding, so the caller's template text
					// is encoded together with the message.
					return Strings.ConvertToStream(System.Net.WebUtility.HtmlEncode(statusError.Replace("{errorMessage}", errorMessage)));
				}
			}
			//no errors

			recordsAffected = "";
			rawContents = rawContents.Replace("\"recordsAffected\":", "recordsAffected:");
			// recordsAffected takes the text after the bare key up to the next CRLF. If the key is
			// not found, the value is left to whatever FindBlock outputs.
			Strings.FindBlock("recordsAffected:", "\r\n", ref rawContents, out tagName, out recordsAffected);
			
			// Success handling is checked in this order: a redirect URL gives a 302, statusOK
			// "none" gives an empty body, an empty statusOK gives no body, and otherwise
			// {recordsAffected} is filled in and the whole text is HTML-encoded.
			if (redirectUrl.Length > 0)
			{
				System.ServiceModel.Web.WebOperationContext.Current.OutgoingResponse.StatusCode = System.Net.HttpStatusCode.Found;
				System.ServiceModel.Web.WebOperationContext.Current.OutgoingResponse.Location = redirectUrl;
				return null;
			}
			else if (statusOK.Equals("none", StringComparison.OrdinalIgnoreCase))
			{
				return Strings.ConvertToStream("");
			}
			else if (statusOK.Length == 0)
			{
				return null;
			}
			else
			{
				return Strings.ConvertToStream(System.Net.WebUtility.HtmlEncode(statusOK.Replace("{recordsAffected}", recordsAffected)));
			}
		}
		#endregion

		#region entryFormDelete
		/// <summary>Entry form post for when performing a database delete of a single record.</summary>
		/// <param name="postData">The data.</param>
		/// <returns>The response html</returns>
		///.........................................................
		public System.IO.Stream EntryFormDelete2(System.IO.Stream postData)
		{
			// All four delete routes run _EntryFormPost in Delete mode with the posted stream.
			return this._EntryFormPost(postData, EntryFormPostMode.Delete);
		}
		/// <summary>Entry form post for when performing a database delete of a single record.</summary>
		/// <param name="postData">The data.</param>
		/// <returns>The response html</returns>
		///.........................................................
		public System.IO.Stream EntryFormDeletePost2(System.IO.Stream postData)
		{
			return this._EntryFormPost(postData, EntryFormPostMode.Delete);
		}
		/// <summary>Entry form post for when performing a database delete of a single record.</summary>
		/// <param name="postData">The data.</param>
		/// <returns>The response html</returns>
		///.........................................................
		public System.IO.Stream EntryFormDeletePost(System.IO.Stream postData)
		{
			return this._EntryFormPost(postData, EntryFormPostMode.Delete);
		}
		/// <summary>Entry form post for when performing a database delete of a single record.</summary>
		/// <param name="postData">The data.</param>
		/// <returns>The response html</returns>
		///........................................................
		public System.IO.Stream EntryFormDelete(System.IO.Stream postData)
		{
			return this._EntryFormPost(postData, EntryFormPostMode.Delete);
		}
		#endregion

		#region entryFormDeleteKey
		/// <summary>Entry form post for when performing a database delete of a single record by key (only).</summary>
		/// <param name="postData">The data.</param>
		/// <returns>The response html</returns>
		///.............................................................
		public System.IO.Stream EntryFormDeleteKey2(System.IO.Stream postData)
		{
			// All four delete-key routes run _EntryFormPost in DeleteKey mode with the posted
			// stream.
			return this._EntryFormPost(postData, EntryFormPostMode.DeleteKey);
		}
		/// <summary>Entry form post for when performing a database delete of a single record by key (only).</summary>
		/// <param name="postData">The data.</param>
		/// <returns>The response html</returns>
		///.............................................................
		public System.IO.Stream EntryFormDeleteKeyPost2(System.IO.Stream postData)
		{
			return this._EntryFormPost(postData, EntryFormPostMode.DeleteKey);
		}
		/// <summary>Entry form post for when performing a database delete of a single record by key (only).</summary>
		/// <param name="postData">The data.</param>
		/// <returns>The response html</returns>
		///.............................................................
		public System.IO.Stream EntryFormDeleteKeyPost(System.IO.Stream postData)
		{
			return this._EntryFormPost(postData, EntryFormPostMode.DeleteKey);
		}
		/// <summary>Entry form post for when performing a database delete of a single record by key (only).</summary>
		/// <param name="postData">The data.</param>
		/// <returns>The response html</returns>
		///.............................................................
		public System.IO.Stream EntryFormDeleteKey(System.IO.Stream postData)
		{
			return this._EntryFormPost(postData, EntryFormPostMode.DeleteKey);
		}

		/// <summary>EntryFormSimpleDeleteKey.</summary>
		public System.IO.Stream EntryFormSimpleDeleteKey2()
		{
			// Alias route that returns exactly what EntryFormSimpleDeleteKey returns.
			return this.EntryFormSimpleDeleteKey();
		}

		/// <summary>EntryFormSimpleDeleteKey.</summary>
		public System.IO.Stream EntryFormSimpleDeleteKey()
		{
			System.IO.Stream rawResponse = null;
			string redirectUrl;
			string redirectErrorUrl;
			string rawContents;
			string response;
			string statusOK;
			string statusError;
			string statusCallback;
			string tagName;
			string tagValue;
			string errorMessage = "";
			string recordsAffected = "";

			System.ServiceModel.Web.WebOperationContext.Current.OutgoingResponse.ContentType = "text/html";
			// Same flow as EntryFormSimpleUpdate, but in DeleteKey mode; the same query parameters
			// choose between raw JSON, a redirect or HTML text.
			rawResponse = this._EntryFormPost(null, EntryFormPostMode.DeleteKey);
			response = Library.UrlParamValueGet("status", "");
			if (response.Length == 0)
			{
				response = Library.UrlParamValueGet("response", "");
			}
			statusCallback = Library.UrlParamValueGet("callback", "");
			if (response.StartsWith("json") || statusCallback.Length > 0)
			{
				return rawResponse;
			}

			statusOK = Library.UrlParamValueGet("statusOK", "");
			statusError = Library.UrlParamValueGet("statusError", "");
			using (StreamReader sr = new StreamReader(rawResponse))
			{ rawContents = sr.ReadToEnd(); }
			redirectUrl = this.RedirectUrlGet();
			redirectErrorUrl = this.RedirectUrlGet("redirectError");
			//look for error messages
			errorMessage = "";
			// This rewrite includes the opening quote of the value, so only a string-valued
			// errorMessage becomes the bare key that FindBlock searches for.
			rawContents = rawContents.Replace("\"errorMessage\":\"", "errorMessage:\"");
			if (Strings.FindBlock("errorMessage:\"", "\"", ref rawContents, out tagName, out tagValue))
			{
				errorMessage = tagValue.Trim();
				if (errorMessage.Length > 0)
				{
					//error found
					if (redirectErrorUrl.Length > 0)
					{
						System.ServiceModel.Web.WebOperationContext.Current.OutgoingResponse.StatusCode = System.Net.HttpStatusCode.Found;
						System.ServiceModel.Web.WebOperationContext.Current.OutgoingResponse.Location = redirectErrorUrl;
						return null;
					}
					else if (statusError.Equals("none", StringComparison.OrdinalIgnoreCase))
					{
						return null;
					}
					else if (statusError.Length == 0)
					{
						return Strings.ConvertToStream("Error: " + System.Net.WebUtility.HtmlEncode(errorMessage));
					}
					return Strings.ConvertToStream(System.Net.WebUtility.HtmlEncode(statusError.Replace("{errorMessage}", errorMessage)));
				}
			}
			//no errors
			recordsAffected = "";
			// Only a recordsAffected value that starts with a quote has its key rewritten. The
			// search below looks for the bare key, so an unquoted number is not found.
			rawContents = rawContents.Replace("\"recordsAffected\":\"", "recordsAffected:\"");
			Strings.FindBlock("recordsAffected:", "\r\n", ref rawContents, out tagName, out recordsAffected);

			// The success branches are chosen in the same order as in EntryFormSimpleUpdate:
			// redirect URL, then statusOK "none", then empty statusOK, then the filled-in
			// template.
			if (redirectUrl.Length > 0)
			{
				System.ServiceModel.Web.WebOperationContext.Current.OutgoingResponse.StatusCode = System.Net.HttpStatusCode.Found;
				System.ServiceModel.Web.WebOperationContext.Current.OutgoingResponse.Location = redirectUrl;
				return null;
			}
			else if (statusOK.Equals("none", StringComparison.OrdinalIgnoreCase))
			{
				return Strings.ConvertToStream("");
			}
			else if (statusOK.Length == 0)
			{
				return null;
			}
			else
			{
				return Strings.ConvertToStream(System.Net.WebUtility.HtmlEncode(statusOK.Replace("{recordsAffected}", recordsAffected)));
			}
		}
		#endregion

		#endregion
	}
}
