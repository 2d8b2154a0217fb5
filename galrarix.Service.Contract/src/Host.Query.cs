/*
 * Carries the query side of the service. Each operation checks the caller's user session against
 * the core's session table and reads the client's query from a compressed XmlBinary stream. It
 * then runs the engine's Process, Lookup, Split or Evaluator classes, and writes the answer back
 * either as XmlBinary or through the fast binary array serializers. Long jobs go through _Async,
 * which registers a response item in the core's thread response list and runs the work on that
 * item's thread; the client polls it by the returned id, and Guid.Empty means the session was
 * unknown. Block execution works differently: the engine fills a query block page by page,
 * QueryExecuteBlockNextPage reads those pages, and QueryExecuteBlockClose ends the block. The SQL
 * calls share one connection helper that applies the product allow-list, and they always close the
 * connection.
 */
using System;
using System.Collections;
using System.ServiceModel;

namespace galrarix.Service.Contract
{
	/// <summary>
	/// The query operations a remote Gateway calls: validation, execution (by block, single row, batch; asynchronous
	/// forms polled through ResponsePole), row blocks, lookups, SQL on a product, splits, expressions and the table and
	/// solution trees. Each runs the engine the way the Gateway's local mode does and hands the result back in the
	/// serialized form the Gateway reads.
	/// </summary>
	public partial class Host : IDisposable
	{
		/// <summary>A job run on its own thread and polled by ResponsePole: its result and its answer, already serialized.</summary>
		private Guid _Async(galrarix.Schema.Response.Item.Category category, Func<galrarix.Schema.Response.Item, byte[]> job)
		{
			// The response gets a new random id and goes into the core's thread response list
			// before its thread starts and before the id is returned to the caller.
			galrarix.Schema.Response.Item response = new galrarix.Schema.Response.Item(Guid.NewGuid(), category);
			this._core._threadResponse.Add(response);
			response.ThreadStart(() =>
			{
				// The job sets response.result itself and returns the serialized answer, which
				// StateCompleted stores. An exception thrown by the job sets result to false and
				// records only its message through StateError, so it does not leave the thread.
				try
				{
					response.StateCompleted(job(response));
				}
				catch (Exception ex)
				{
					response.result = false;
					response.StateError(null, ex.Message);
				}
			});
			return response.id;
		}

		/// <summary>
		/// The same compressed XmlBinary read as _Read in the publish part, fixed to
		/// Query.Command.Item; every operation that takes a query reads it through here.
		/// </summary>
		private galrarix.Query.Command.Item _QueryRead(byte[] queryItemStream)
		{
			return (galrarix.Query.Command.Item)galrarix.Library.Serialize.XmlBinaryRead(queryItemStream, typeof(galrarix.Query.Command.Item), true);
		}

		/// <summary>
		/// Built fresh on each call, so each query that receives it gets its own status item.
		/// </summary>
		private static galrarix.Query.Status.Item _SessionEnded()
		{
			return new galrarix.Query.Status.Item(galrarix.Query.Status.Category.AccessDenied, "", "Server user session has been terminated. Try signing in again", "");
		}

		/// <summary>Validates with type details; the answer is the query with its details (Query.Editor.SerialWrapper).</summary>
		[OperationContract]
		public bool QueryValidate(out byte[] queryItemStreamValidated, Guid userSessionID, byte[] queryItemStream, galrarix.Query.ValidLevel validLevel, int upToIndexout, galrarix.Query.ValidDetails validDetails)
		{
			// The validation form with editQueryMode off.
			return QueryValidateEditMode(out queryItemStreamValidated, userSessionID, queryItemStream, validLevel, upToIndexout, validDetails, false);
		}

		[OperationContract]
		public bool QueryValidateEditMode(out byte[] queryItemStreamValidated, Guid userSessionID, byte[] queryItemStream, galrarix.Query.ValidLevel validLevel, int upToIndexout, galrarix.Query.ValidDetails validDetails, bool editQueryMode)
		{
			// The query is read before the session check, so an ended session can be reported on
			// the query itself: its status becomes AccessDenied and the wrapped query goes back
			// with false.
			galrarix.Query.Command.Item queryItem = _QueryRead(queryItemStream);
			bool ok = false;
			if (!this._core.server.userSession.FindID(userSessionID)) queryItem.status = _SessionEnded();
			else ok = new galrarix.Query.Process(this._core) { editQueryMode = editQueryMode }.Validate(userSessionID, queryItem, validLevel, upToIndexout, validDetails);
			// The wrapper is written in every case, so the out stream is never null, even when
			// validation fails.
			queryItemStreamValidated = galrarix.Library.Serialize.XmlBinaryWrite(new galrarix.Query.Editor.SerialWrapper(queryItem), true);
			return ok;
		}

		[OperationContract]
		public bool QueryValidateByStreamWithStatus(out galrarix.Query.Status.Item queryStatus, Guid userSessionID, byte[] queryItemStream, galrarix.Query.ValidLevel validLevel, int upToIndexout, galrarix.Query.ValidDetails validDetails)
		{
			// Only the status travels back, not the validated query, so details that Validate
			// attached stay on the server.
			galrarix.Query.Command.Item queryItem = _QueryRead(queryItemStream);
			if (!this._core.server.userSession.FindID(userSessionID))
			{
				queryStatus = _SessionEnded();
				return false;
			}
			bool ok = new galrarix.Query.Process(this._core).Validate(userSessionID, queryItem, validLevel, upToIndexout, validDetails);
			queryStatus = queryItem.status;
			return ok;
		}

		/// <summary>
		/// Starts a query (a Query.Command.Packet) on the engine's asynchronous runner: the first row block comes back
		/// through ResponsePole, the rest through QueryExecuteBlockNextPage. Guid.Empty when the session has ended.
		/// </summary>
		[OperationContract]
		public Guid QueryExecuteByBlockAsync(byte[] queryPacketStream)
		{
			// Unlike the other calls, the packet carries its own session ID, so the packet must be
			// deserialized before the session can be checked.
			galrarix.Query.Command.Packet request = (galrarix.Query.Command.Packet)galrarix.Library.Serialize.XmlBinaryRead(queryPacketStream, typeof(galrarix.Query.Command.Packet), true);
			if (!this._core.server.userSession.FindID(request.userSessionID)) return Guid.Empty;
			// The two false flags go to ProcessAsync as they stand, and only its id goes back to
			// the client.
			return new galrarix.Query.ProcessAsync(request.userSessionID, new galrarix.Query.Process(this._core), request.queryItem, false, false).id;
		}

		/// <summary>A row block the engine's transfer thread has written: null while it is not written yet, false once the block is gone or ended before it.</summary>
		[OperationContract]
		public bool QueryExecuteBlockNextPage(out byte[] rowListStream, Guid blockID, int pageNo)
		{
			rowListStream = null;
			galrarix.Query.Block.Item block;
			// An unknown or already freed block returns false with a null stream.
			if (!this._core.server.queryBlock.FindID(blockID, out block)) return false;
			lock (block)
			{
				// Under the block's lock, a page beyond block.pageNo gives true with a null stream
				// while eof is unset, and false once it is set. Example: with block.pageNo 3 and
				// eof false, a request for page 5 returns true and null, so the client polls
				// again; with eof true it returns false.
				if (pageNo > block.pageNo) return !block.eof;
			}
			// lastAccessed is stamped only on reads that return a page, and both the stamp and the
			// read happen outside the lock.
			block.lastAccessed = DateTime.Now;
			rowListStream = block.SerializeReadAsByteArray(pageNo, true);
			return true;
		}

		/// <summary>Stops the block's transfer (the engine closes the query) or frees a finished block.</summary>
		[OperationContract]
		public void QueryExecuteBlockClose(Guid blockID)
		{
			galrarix.Query.Block.Item block;
			if (!this._core.server.queryBlock.FindID(blockID, out block)) return;
			lock (block)
			{
				// A finished block is closed at once. A running block only gets abort set, and its
				// transfer thread is left to stop. Closing an unknown block does nothing.
				if (block.eof) block.Close();
				else block.abort = true;
			}
		}

		/// <summary>The error that ended a block's transfer.</summary>
		[OperationContract]
		public bool QueryExecuteBlockGetError(out string errorMessage, Guid blockID)
		{
			errorMessage = "";
			galrarix.Query.Block.Item block;
			// False both for an unknown block and for one whose message is empty, so true always
			// comes with a non-empty message.
			if (!this._core.server.queryBlock.FindID(blockID, out block) || string.IsNullOrEmpty(block.errMessage)) return false;
			errorMessage = block.errMessage;
			return true;
		}

		/// <summary>
		/// Shared by the synchronous and asynchronous single-row calls. Only the first row is kept,
		/// and a run that returns zero rows gives false with dataRow null, even though Execute
		/// succeeded.
		/// </summary>
		private bool _ExecuteSingleRow(Guid userSessionID, galrarix.Query.Command.Item queryItem, out galrarix.Query.Data.RowItem dataRow)
		{
			dataRow = null;
			if (!this._core.server.userSession.FindID(userSessionID))
			{
				queryItem.status = _SessionEnded();
				return false;
			}
			galrarix.Query.Data.Results results;
			if (!new galrarix.Query.Process(this._core).Execute(userSessionID, queryItem, true, out results) || results.row.items.Count < 1) return false;
			dataRow = results.row.items[0];
			return true;
		}

		[OperationContract]
		public bool QueryExecuteSingleRowByStream(out byte[] dataRowStream, out galrarix.Query.Status.Item queryStatus, Guid userSessionID, byte[] queryItemStream)
		{
			galrarix.Query.Command.Item queryItem = _QueryRead(queryItemStream);
			galrarix.Query.Data.RowItem dataRow;
			bool ok = _ExecuteSingleRow(userSessionID, queryItem, out dataRow);
			// The row goes out through the fast binary array serializer rather than XmlBinary, and
			// only when one was found. queryStatus is read back from the query, where the session
			// check or the engine put it.
			dataRowStream = dataRow == null ? null : galrarix.Library.Serialize.BinaryArrayWrite(new galrarix.Query.Library.SerializeFastDataRowItem(dataRow), true);
			queryStatus = queryItem.status;
			return ok;
		}

		/// <summary>The single row polled through ResponsePole (Query.Data.PacketSingleRow); the out stream stays null.</summary>
		[OperationContract]
		public Guid QueryExecuteSingleRowByStreamAsync(out byte[] dataPacketSingleRowStream, Guid userSessionID, byte[] queryItemStream)
		{
			dataPacketSingleRowStream = null;
			// The session is checked before the query is read, so an unknown session returns
			// Guid.Empty without touching the stream.
			if (!this._core.server.userSession.FindID(userSessionID)) return Guid.Empty;
			galrarix.Query.Command.Item queryItem = _QueryRead(queryItemStream);
			return _Async(galrarix.Schema.Response.Item.Category.QueryTable, response =>
			{
				galrarix.Query.Data.PacketSingleRow packet = new galrarix.Query.Data.PacketSingleRow();
				response.result = _ExecuteSingleRow(userSessionID, queryItem, out packet.rowResults);
				// Taken after the run, so the packet's status holds either the AccessDenied status
				// or the engine's status.
				packet.queryStatus = queryItem.status;
				return galrarix.Library.Serialize.BinaryArrayWrite(new galrarix.Query.Library.SerializeFastDataPacketSingleRow(packet), true);
			});
		}

		private byte[] _ExecuteBatch(Guid userSessionID, byte[] queryListStream)
		{
			// Each query runs in turn with its own Process, and every input entry yields exactly
			// one batch item, so the answer lines up index by index with the request.
			galrarix.Query.Command.List queryList = (galrarix.Query.Command.List)galrarix.Library.Serialize.XmlBinaryRead(queryListStream, typeof(galrarix.Query.Command.List), true);
			galrarix.Query.Data.BatchList batchList = new galrarix.Query.Data.BatchList();
			foreach (galrarix.Query.Command.Item queryItem in queryList.items)
			{
				galrarix.Query.Data.Results dataResults = null;
				if (queryItem == null)
				{
					// A null entry gets an empty result and an Error status instead of stopping
					// the batch.
					batchList.items.Add(new galrarix.Query.Data.BatchItem(new galrarix.Query.Data.Results(), new galrarix.Query.Status.Item(galrarix.Query.Status.Category.Error, "", "Query is null", "")));
					continue;
				}
				// A failed run that left no status gets an "Unknown" error status, and null
				// results become an empty Results, so every batch item has both parts.
				if (!new galrarix.Query.Process(this._core).Execute(userSessionID, queryItem, true, out dataResults) && queryItem.status == null)
					queryItem.status = new galrarix.Query.Status.Item(galrarix.Query.Status.Category.Error, "", "Unknown", "");
				batchList.items.Add(new galrarix.Query.Data.BatchItem(dataResults ?? new galrarix.Query.Data.Results(), queryItem.status));
			}
			return galrarix.Library.Serialize.BinaryArrayWrite(new galrarix.Query.Library.SerializeFastDataBatchList(batchList), true, true);
		}

		/// <summary>Runs each query of a list (Query.Command.List) with all rows; the answers as a compressed batch list.</summary>
		[OperationContract]
		public bool QueryExecuteBatch(out byte[] batchListStream, Guid userSessionID, byte[] queryListStream)
		{
			batchListStream = null;
			// _ExecuteBatch does no session check of its own, so both batch entry points check
			// first.
			if (!this._core.server.userSession.FindID(userSessionID)) return false;
			batchListStream = _ExecuteBatch(userSessionID, queryListStream);
			return true;
		}

		[OperationContract]
		public Guid QueryExecuteBatchAsync(Guid userSessionID, byte[] queryListStream)
		{
			if (!this._core.server.userSession.FindID(userSessionID)) return Guid.Empty;
			return _Async(galrarix.Schema.Response.Item.Category.QueryBatch, response =>
			{
				// result is true for any batch that completes, because per-query failures show
				// only in each batch item's status. An exception from the batch still sets result
				// to false through _Async.
				response.result = true;
				return _ExecuteBatch(userSessionID, queryListStream);
			});
		}

		[OperationContract]
		public bool QueryLookupValidate(out galrarix.Query.Status.Item queryStatus, Guid userSessionID, byte[] queryItemStream, int filterIndex)
		{
			// The query is read before the session check, but only its status is returned.
			galrarix.Query.Command.Item queryItem = _QueryRead(queryItemStream);
			if (!this._core.server.userSession.FindID(userSessionID))
			{
				queryStatus = _SessionEnded();
				return false;
			}
			galrarix.Query.Command.FilterItem filterItem;
			bool ok = new galrarix.Query.Lookup(this._core).Validate(userSessionID, queryItem, filterIndex, out filterItem);
			queryStatus = queryItem.status;
			return ok;
		}

		/// <summary>The lookup of a filter as the Gateway's local mode runs it: the seed validated up to the filter before it, then the lookup query.</summary>
		private bool _LookupExecute(Guid userSessionID, galrarix.Query.Command.Item seedQueryItem, int filterIndex, bool userRefreshMode, out galrarix.Query.Data.PacketLookup packet)
		{
			// The packet always exists, so callers can read its status even when the lookup never
			// runs.
			packet = new galrarix.Query.Data.PacketLookup();
			bool ok = false;
			galrarix.Query.Lookup lookup = new galrarix.Query.Lookup(this._core);
			galrarix.Query.Command.FilterItem filterItem;
			if (!this._core.server.userSession.FindID(userSessionID)) seedQueryItem.status = _SessionEnded();
			else if (lookup.Validate(userSessionID, seedQueryItem, filterIndex - 1, out filterItem))
			{
				// ok comes only from Execute, so when validation fails the call returns false and
				// the packet carries the seed's validation status.
				ok = lookup.Execute(userSessionID, seedQueryItem, filterIndex, userRefreshMode, out packet.lookupQueryItem);
				if (packet.lookupQueryItem != null && packet.lookupQueryItem.details != null)
					packet.dataResults = ((galrarix.Query.Command.Objects.MainDetails)packet.lookupQueryItem.details).dataResults;
				// The lookup query's status replaces the seed's, so packet.queryStatus reports the
				// outcome of the lookup.
				if (packet.lookupQueryItem != null) seedQueryItem.status = packet.lookupQueryItem.status;
			}
			packet.queryStatus = seedQueryItem.status;
			return ok;
		}

		[OperationContract]
		public bool QueryLookupExecute(out bool compressedData, out bool encryptedData, out byte[] lookupQueryItemStream, out byte[] dataResultsStream, out galrarix.Query.Status.Item queryStatus, Guid userSessionID, byte[] seedQueryItemStream, int filterIndex, bool userRefreshMode)
		{
			// These flags are fixed and describe how the streams below are written: compressed,
			// not encrypted.
			compressedData = true;
			encryptedData = false;
			lookupQueryItemStream = null;
			dataResultsStream = null;
			galrarix.Query.Data.PacketLookup packet;
			bool ok = _LookupExecute(userSessionID, _QueryRead(seedQueryItemStream), filterIndex, userRefreshMode, out packet);
			queryStatus = packet.queryStatus;
			// Each stream is written only when its part exists: the lookup query as XmlBinary, and
			// the rows through the fast binary serializer.
			if (packet.lookupQueryItem != null) lookupQueryItemStream = galrarix.Library.Serialize.XmlBinaryWrite(packet.lookupQueryItem, true);
			if (packet.dataResults != null) dataResultsStream = galrarix.Library.Serialize.BinaryArrayWrite(new galrarix.Query.Library.SerializeFastDataResult(packet.dataResults), true, true);
			return ok;
		}

		[OperationContract]
		public Guid QueryLookupExecuteAsync(Guid userSessionID, byte[] seedQueryItemStream, int filterIndex, bool userRefreshMode)
		{
			// The session is checked before the seed stream is read, and the whole packet is later
			// serialized on the job thread.
			if (!this._core.server.userSession.FindID(userSessionID)) return Guid.Empty;
			galrarix.Query.Command.Item seedQueryItem = _QueryRead(seedQueryItemStream);
			return _Async(galrarix.Schema.Response.Item.Category.QueryTable, response =>
			{
				galrarix.Query.Data.PacketLookup packet;
				response.result = _LookupExecute(userSessionID, seedQueryItem, filterIndex, userRefreshMode, out packet);
				return galrarix.Library.Serialize.BinaryArrayWrite(new galrarix.Query.Library.SerializeFastDataPacketLookup(packet), true);
			});
		}

		/// <summary>The primary connection of a product that SQL may be run on (the products Site Setup allows).</summary>
		private galrarix.Connection.ItemInstance _ProductSqlConnection(Guid userSessionID, string productCode, string sqlCmd, out string errorMessage)
		{
			errorMessage = "";
			galrarix.Schema.Product.Item productItem;
			if (!this._core.server.userSession.FindID(userSessionID))
			{
				errorMessage = "Invalid user session";
				return null;
			}
			if (!this._core.product.FindCode(productCode, out productItem))
			{
				errorMessage = "Invalid Product Code " + productCode;
				return null;
			}
			// The allow-list applies only when it is non-empty. Both the list and the code are
			// lower-cased and wrapped in commas, so a match must be a whole entry. Example:
			// "Sales,HR" becomes ",sales,hr,", so code "hr" matches as ",hr," but "sal" does not.
			// A command that contains the marker comment skips the check.
			if (galrarix.App.allowSqlAccessToProducts.Length > 0 && !sqlCmd.Contains("/*_Jalranex_Process_*/") && !("," + galrarix.App.allowSqlAccessToProducts.ToLower() + ",").Contains("," + productCode.ToLower() + ","))
			{
				errorMessage = "SQL access denied to Product " + productCode + ". Permissions to Products are set in Site Setup / Product settings / System / Allow Scheduler Access to Products";
				return null;
			}
			// A new instance made from the product's primary connection. Callers own it and close
			// it in their finally blocks.
			return new galrarix.Connection.ItemDetails(productItem.connectionTemplate.GetPrimaryConnection()).CreateInstance();
		}

		/// <summary>Runs SQL on a product's database, in sections split on sqlGoSep when given.</summary>
		private bool _SqlExecute(Guid userSessionID, string productCode, string sqlCmd, string sqlGoSep, int timeoutOverride, out string errorMessage)
		{
			galrarix.Connection.ItemInstance connectionInstance = _ProductSqlConnection(userSessionID, productCode, sqlCmd, out errorMessage);
			if (connectionInstance == null) return false;
			// The counter moves only when there is more than one section. With a single section it
			// stays 0 and the message starts "SQL Error: ".
			int batchSectionNo = 0;
			try
			{
				// With no separator the whole command is one section; otherwise Strings.SqlSplit
				// breaks it on the separator and the resulting list becomes a string array.
				string[] sections = string.IsNullOrEmpty(sqlGoSep) ? new[] { sqlCmd } : (string[])galrarix.Library.Strings.SqlSplit(sqlCmd, sqlGoSep).ToArray(typeof(string));
				foreach (string section in sections)
				{
					if (sections.Length > 1) batchSectionNo += 1;
					// Sections that are only white space are skipped, but they have already been
					// counted, so an error's section number matches the section's position in the
					// text.
					if (galrarix.Library.Strings.GroomWhiteSpace(section).Length == 0) continue;
					// A timeoutOverride of -1 runs the command through Access.ExecuteCommand. Any
					// other value runs it through AccessAsync with that timeout and blocks on
					// Wait, so the next section starts only after this one ends.
					if (timeoutOverride == -1) galrarix.Access.ExecuteCommand(connectionInstance, section);
					else new galrarix.AccessAsync().ExecuteCommandAsync(connectionInstance, section, timeoutOverride).Wait();
				}
				return true;
			}
			catch (Exception ex)
			{
				// Task.Wait wraps failures in an AggregateException, so the inner exception's
				// message is the one reported.
				Exception inner = ex is AggregateException ? ex.InnerException : ex;
				errorMessage = (batchSectionNo > 0 ? "SQL Batch Section " + batchSectionNo + " Error: " : "SQL Error: ") + inner.Message;
				return false;
			}
			finally
			{
				// Closed on every path, including after an exception in any section.
				galrarix.Access.ConnectionClose(connectionInstance);
			}
		}

		[OperationContract]
		public bool QuerySqlExecute(out string errorMessage, Guid userSessionID, string productCode, string sqlCmd, string sqlGoSep)
		{
			// Runs on the synchronous path, with no timeout override.
			return _SqlExecute(userSessionID, productCode, sqlCmd, sqlGoSep, -1, out errorMessage);
		}

		[OperationContract]
		public bool QuerySqlExecuteAsync(out string errorMessage, Guid userSessionID, string productCode, string sqlCmd, string sqlGoSep, int timeoutOverride)
		{
			// Also blocks until every section finishes; only the timeout handling differs from
			// QuerySqlExecute.
			return _SqlExecute(userSessionID, productCode, sqlCmd, sqlGoSep, timeoutOverride, out errorMessage);
		}

		/// <summary>The rows of a SQL query on a product's database, each an array of its values (null for NULL).</summary>
		[OperationContract]
		[ServiceKnownType(typeof(object[]))]
		public bool QuerySqlQueryToArray(out string errorMessage, out object[] ds, Guid userSessionID, string serviceCode, string productCode, string sqlCmd)
		{
			ds = null;
			galrarix.Connection.ItemInstance connectionInstance = _ProductSqlConnection(userSessionID, productCode, sqlCmd, out errorMessage);
			if (connectionInstance == null) return false;
			try
			{
				ArrayList rows = new ArrayList();
				using (var reader = galrarix.Access.DataReaderOpen(connectionInstance, sqlCmd))
				{
					while (reader.Read())
					{
						object[] row = new object[reader.FieldCount];
						// DBNull becomes null, so each row is an array of plain values as wide as
						// the reader's field count.
						for (int fld = 0; fld < reader.FieldCount; fld++) row[fld] = reader.GetValue(fld) == DBNull.Value ? null : reader.GetValue(fld);
						rows.Add(row);
					}
				}
				// A query with no rows gives an empty array, not null; ds stays null only when the
				// call fails.
				ds = rows.ToArray();
				return true;
			}
			catch (Exception ex)
			{
				// A failure while opening or reading comes back as the exception's message, and
				// the connection is still closed in finally.
				errorMessage = ex.Message;
				return false;
			}
			finally
			{
				galrarix.Access.ConnectionClose(connectionInstance);
			}
		}

		[OperationContract]
		public bool QuerySplitListGet(out byte[] splitListStream, Guid userSessionID, byte[] queryItemStream, byte[] drillItemStream, string resolvedTitle, string options)
		{
			splitListStream = null;
			if (!this._core.server.userSession.FindID(userSessionID)) return false;
			// The drill item is read with its own XmlBinary type. After a passed session check the
			// split list is always written, and the call returns true.
			galrarix.Query.Command.DrillItem drillItem = (galrarix.Query.Command.DrillItem)galrarix.Library.Serialize.XmlBinaryRead(drillItemStream, typeof(galrarix.Query.Command.DrillItem), true);
			galrarix.Query.Split.List splitList = galrarix.Query.Split.Process.GetList(this._core, userSessionID, _QueryRead(queryItemStream), drillItem, resolvedTitle, options);
			splitListStream = galrarix.Library.Serialize.XmlBinaryWrite(splitList, true);
			return true;
		}

		/// <summary>Evaluates an expression with the query's and the engine's functions, as the Gateway's local mode does.</summary>
		[OperationContract]
		[ServiceKnownType(typeof(object[]))]
		public object ExpressionExecute(Guid userSessionID, string buffer, byte[] queryItemStream, string options)
		{
			if (!this._core.server.userSession.FindID(userSessionID)) return null;
			// A new evaluator is made for each call with the _QUERY syntax. The core's functions
			// are registered, and so are those of a shared object that carries the deserialized
			// query and the core.
			galrarix.Eval.Evaluator eval = new galrarix.Eval.Evaluator(galrarix.Eval.eParserSyntax._QUERY, false);
			galrarix.Query.ProcessEvalSharedObjects shared = new galrarix.Query.ProcessEvalSharedObjects();
			shared.queryItem = _QueryRead(queryItemStream);
			shared.core = this._core;
			eval.AddEnvironmentFunctions(this._core);
			eval.AddEnvironmentFunctions(shared);
			return eval.Parse(buffer).value;
		}

		/// <summary>Whether a file exists on the server; with the location check, none in a user's own folders.</summary>
		[OperationContract]
		public bool ValidateFilePath(out string errorMessage, Guid userSessionID, string path, bool applyFolderLocationCheck)
		{
			errorMessage = "";
			if (!this._core.server.userSession.FindID(userSessionID))
			{
				errorMessage = "Invalid user session";
				return false;
			}
			// A null or empty path gives false with no error message.
			if (string.IsNullOrEmpty(path)) return false;
			if (applyFolderLocationCheck)
			{
				// With the check on, a path under the server process's desktop, documents,
				// pictures, videos, local application data or profile folder is refused before the
				// file is looked for. The match is a case-insensitive prefix, and folders the
				// system reports as empty are skipped.
				foreach (Environment.SpecialFolder folder in new[] { Environment.SpecialFolder.Desktop, Environment.SpecialFolder.Personal, Environment.SpecialFolder.MyPictures, Environment.SpecialFolder.MyVideos, Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolder.UserProfile })
				{
					string folderPath = Environment.GetFolderPath(folder);
					if (folderPath.Length > 0 && path.StartsWith(folderPath, StringComparison.OrdinalIgnoreCase)) return false;
				}
			}
			// File.Exists is also false for a directory or for a path the process cannot reach.
			return System.IO.File.Exists(path);
		}

		private bool _ProductFind(Guid userSessionID, string productCode, out galrarix.Schema.Product.Item productItem)
		{
			productItem = null;
			// Unlike the FindCode used elsewhere in this class, this helper uses FindCodeUnique;
			// productItem stays null when the session is unknown.
			return this._core.server.userSession.FindID(userSessionID) && this._core.product.FindCodeUnique(productCode, out productItem);
		}

		/// <summary>The query's table as the client's table types describe it.</summary>
		[OperationContract]
		public bool TableItemGet(out byte[] tableItemStream, Guid userSessionID, byte[] queryItemStream)
		{
			tableItemStream = null;
			galrarix.Query.Command.Item queryItem = _QueryRead(queryItemStream);
			galrarix.Schema.Product.Item productItem;
			galrarix.Types.Table.Item tableItem;
			// The product's table Transfer turns the query's table into the client's table type.
			if (!_ProductFind(userSessionID, queryItem.productCode, out productItem) || !productItem.table.Transfer(userSessionID, queryItem, out tableItem)) return false;
			tableItemStream = galrarix.Library.Serialize.XmlBinaryWrite(tableItem, true);
			return true;
		}

		/// <summary>The query's table with its schema details: from the validated query, else by the table code.</summary>
		[OperationContract]
		public bool TableItemDetailedGet(out byte[] tableItemStream, Guid userSessionID, byte[] queryItemStream)
		{
			tableItemStream = null;
			galrarix.Query.Command.Item queryItem = _QueryRead(queryItemStream);
			galrarix.Schema.Product.Item productItem;
			galrarix.Schema.Table.Item tableItem = null;
			if (!_ProductFind(userSessionID, queryItem.productCode, out productItem)) return false;
			// Validation is tried first at Resolve level with no details. If it passes but the
			// details are not MainDetails, the call fails instead of falling back. If validation
			// fails, the table is found by its code with FindCode's flag set to false.
			if (new galrarix.Query.Process(this._core).Validate(userSessionID, queryItem, galrarix.Query.ValidLevel.Resolve, galrarix.Query.ValidDetails.None))
			{
				galrarix.Query.Command.Objects.MainDetails cache = queryItem.details as galrarix.Query.Command.Objects.MainDetails;
				if (cache == null) return false;
				tableItem = cache.table;
			}
			else if (!productItem.table.FindCode(queryItem.tableCode, false, out tableItem)) return false;
			tableItemStream = galrarix.Library.Serialize.XmlBinaryWrite(tableItem, true);
			return true;
		}

		/// <summary>The product's tables in the order their data loads.</summary>
		[OperationContract]
		public string TableLoadDataOrderGet(Guid userSessionID, string productCode, string tableCommaList, bool showWritebackAttr)
		{
			galrarix.Schema.Product.Item productItem;
			// An unknown session or product gives an empty string.
			if (!_ProductFind(userSessionID, productCode, out productItem)) return "";
			return productItem.table.LoadDataTableOrder(tableCommaList, showWritebackAttr);
		}

		[OperationContract]
		public bool TableHierarchyGet(out byte[] tableHierarchyStream, Guid userSessionID, byte[] queryItemStream, bool showHiddenTables)
		{
			tableHierarchyStream = null;
			galrarix.Query.Command.Item queryItem = _QueryRead(queryItemStream);
			galrarix.Schema.Product.Item productItem;
			galrarix.Types.Table.Hierarchy tableHierarchy;
			if (!_ProductFind(userSessionID, queryItem.productCode, out productItem) || !productItem.table.Transfer(userSessionID, queryItem, out tableHierarchy, showHiddenTables)) return false;
			tableHierarchyStream = galrarix.Library.Serialize.XmlBinaryWrite(tableHierarchy, true);
			return true;
		}

		/// <summary>The product's solution tree for the module asked for (the first module, or a product-level one when it has none).</summary>
		[OperationContract]
		public bool SolutionHierarchyGet(out byte[] solutionHierarchyStream, Guid userSessionID, string productCode, string ModuleCode, bool showHiddenSolutions, galrarix.Schema.Solution.HostEnvironment hostEnvironment)
		{
			solutionHierarchyStream = null;
			galrarix.Schema.Product.Item productItem;
			if (!_ProductFind(userSessionID, productCode, out productItem)) return false;
			// ModuleCode is matched without regard to case, and an empty code matches nothing.
			// When the product has no modules, the made-up SystemReporting module is given the
			// product's solution as its parent before Transfer uses it.
			galrarix.Schema.Solution.Module module = productItem.solution.modules.Find(m => !string.IsNullOrEmpty(ModuleCode) && m.code.Equals(ModuleCode, StringComparison.OrdinalIgnoreCase));
			if (module == null && productItem.solution.modules.Count > 0) module = productItem.solution.modules[0];
			if (module == null)
			{
				module = new galrarix.Schema.Solution.Module(galrarix.Schema.Solution.Module.ModCategory.SystemReporting, "", "");
				module.parent = productItem.solution;
			}
			galrarix.Types.Solution.Hierarchy solutionHierarchy;
			if (!productItem.solution.Transfer(userSessionID, module, out solutionHierarchy, showHiddenSolutions, hostEnvironment)) return false;
			solutionHierarchyStream = galrarix.Library.Serialize.XmlBinaryWrite(solutionHierarchy, true);
			return true;
		}

		/// <summary>The service's products as the client's product types describe them (compressed); false when a product's connection failed its check.</summary>
		[OperationContract]
		public bool ProductListGet(out byte[] productTypeListStream, Guid userSessionID, bool connectedOnly)
		{
			productTypeListStream = null;
			if (!this._core.server.userSession.FindID(userSessionID)) return false;
			galrarix.Types.Product.List productList;
			// Transfer's return value is the result of the alive scan. The list is serialized and
			// sent even when that result is false.
			bool aliveScan = this._core.product.Transfer(userSessionID, out productList, connectedOnly);
			productTypeListStream = galrarix.Library.Serialize.XmlBinaryWrite(productList, true);
			return aliveScan;
		}

		[OperationContract]
		public Guid ProductListGetAsync(Guid userSessionID, bool connectedOnly)
		{
			if (!this._core.server.userSession.FindID(userSessionID)) return Guid.Empty;
			return _Async(galrarix.Schema.Response.Item.Category.ProductList, response =>
			{
				byte[] productTypeListStream;
				// Runs the synchronous form on the job thread, which checks the session a second
				// time. result takes that form's alive-scan flag.
				response.result = ProductListGet(out productTypeListStream, userSessionID, connectedOnly);
				return productTypeListStream;
			});
		}
	}
}
