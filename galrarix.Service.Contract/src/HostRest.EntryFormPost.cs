/*
 * Handles an entry-form write-back request and manages a list of temporary files that expire. The
 * posted body, or the query string when no body is given, is parsed into request details. The post
 * mode and the writebackOptions list set the delete, validate and error-break options, and the
 * rows go to the writeback engine. A batch of lists runs in one Execute call when every list
 * shares product code, table code and transaction id; otherwise it runs list by list, normally
 * validating first and committing only if validation reported no status items. The reply is built
 * as JSON text on success, on a failed details lookup and on an exception, then optionally wrapped
 * in a callback. TempFileList holds TempFileItem entries, issues six-digit sequence numbers and in
 * CleanUp drops expired entries from the list before deleting them from disk.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text.RegularExpressions;
using System.ServiceModel;
using System.ServiceModel.Activation;
using System.ServiceModel.Channels;
using System.ServiceModel.Syndication;
using System.ServiceModel.Web;
using System.Web;
using System.Web.Configuration;
using System.Web.Script.Serialization;
using System.Web.UI;
using galrarix.Engine;
using galrarix.Types;
using galrarix.Library;
using galrarix.Connection;
using galrarix.Eval;
using galrarix.Cube;


namespace galrarix.Service.Contract
{
    public partial class HostRest : IDisposable
    {

        private enum ResourceCategory
        {
            ResourceCode = 0,
            ResouceFile = 1,
            ProductBrowserContentFile = 2,
            ProductBrowserContentFileRaw = 3,
            StaticFile = 4,
        }

        /// <summary>
        /// Selects how _EntryFormPost sets the delete options before any writebackOptions are
        /// applied; the values are 0, 1 and 2 in order.
        /// </summary>
        private enum EntryFormPostMode
        {
            Post = 0,
            Delete,
            DeleteKey,
        }

        private static bool _webPageCompressDone = false;
        private static bool _webPageCompress = true;

        /// <summary>
        /// Matches one identifier or a dotted path of identifiers, such as "app.handlers.done";
        /// letters, digits, '_' and '$' are allowed, and no part may start with a digit.
        /// </summary>
        private static readonly Regex _jsonpCallbackPattern = new Regex(
            @"^[A-Za-z_$][0-9A-Za-z_$]*(\.[A-Za-z_$][0-9A-Za-z_$]*)*$",
            RegexOptions.CultureInvariant);

        // Returns the callback name when it is a plain script identifier path, otherwise an empty string
        private static string JsonpCallbackName(string name)
        {
            // A name that is empty, longer than 256 characters or not a dotted identifier path
            // maps to "", so only text matching the pattern is ever written in front of the
            // opening parenthesis. Callers treat "" as "no usable callback".
            if (string.IsNullOrEmpty(name) || name.Length > 256 || !_jsonpCallbackPattern.IsMatch(name))
            {
                return "";
            }
            return name;
        }


        

        // -----------------------------------------------------------------------------------------------
        // EntryForm
        private Stream _EntryFormPost(Stream postData, EntryFormPostMode postMode)
        {

            // Starts as HTML; it switches to application/json only when the caller asked for JSON
            // or JSONP output through statusOptions or statusCallback.
            WebOperationContext.Current.OutgoingResponse.ContentType = "text/html";

            // Created outside the try blocks so the exception handler at the end can still read
            // statusOptions and statusCallback when building its reply.
            RestEntryDetails xoptions = new RestEntryDetails(_sessionList);

            try
            {
                // With no request body, the query string is used as the post data, so the same
                // parsing in EntryDetailsGet handles both GET-style and POST-style calls.
                if (postData == null)
                {
                    // Can use simple string on the parameter list, ensuring it is last on
                    // the list and it has no '?' value
                    postData = Strings.ConvertToStream(
                        WebOperationContext.Current.IncomingRequest.UriTemplateMatch.QueryParameters.ToString()
                        );
                }

                // A failure to read the stream is swallowed, and EntryDetailsGet then runs on
                // whatever postData holds, so a bad body shows up as a status from that call
                // rather than an exception here.
                xoptions.postData = CopyStream(postData);
            }
            catch
            {
                // We will continue even without good form request information
            }

            string x = "";
            Types.Writeback.StatusList status = null;
            bool batchValidateFirstDefault;
            Library.QueryDetailsStatus qrStatus;
            try
            {
                // Fills xoptions from the request (session, security, dataList, dataBatch,
                // writeback, status options); any result other than Ok ends the request at once
                // with an error reply.
                qrStatus = Library.EntryDetailsGet(_core, xoptions, false);
                switch (qrStatus)
                {
                    case Library.QueryDetailsStatus.Ok:
                        break;
                    case Library.QueryDetailsStatus.SignInRequired:
                    case Library.QueryDetailsStatus.AccessCodeRequired:
                    case Library.QueryDetailsStatus.TwoFactorCodeRequired:
                    case Library.QueryDetailsStatus.InvalidQuery:
                    case Library.QueryDetailsStatus.Error:
                    default:
                        // The error reply holds only errorMessage and a statusCount of 0, so a
                        // client can take the same statusCount check for both failures and
                        // successes.
                        x =
                              "{\r\n" +
                              "\"errorMessage\":\"" + EncJSON(xoptions.errorMessage) + "\"\r\n" +
                              ",\"statusCount\":" + 0 +
                              "}\r\n";
                        // Wrapping applies only when the caller set statusOptions or a callback;
                        // otherwise the JSON text is sent with the text/html content type set
                        // above.
                        if (xoptions.statusOptions.Length > 0 || xoptions.statusCallback.Length > 0)
                        {
                            // The callback name is checked against the identifier pattern; an
                            // invalid name behaves as if no callback were given.
                            string xcallbackName = JsonpCallbackName(xoptions.statusCallback);
                            // JSONP always wraps the reply, falling back to the name Callback when
                            // the given name is empty or invalid, e.g. "Callback({...});".
                            if (xoptions.statusOptions.Equals("JSONP", StringComparison.OrdinalIgnoreCase))
                            {
                                WebOperationContext.Current.OutgoingResponse.ContentType = "application/json";
                                if (xcallbackName.Length == 0)
                                {
                                    x = "Callback(" + x + ");";
                                }
                                else
                                {
                                    x = xcallbackName + "(" + x + ");";
                                }
                            }
                            else if (xoptions.statusOptions.Equals("JSON", StringComparison.OrdinalIgnoreCase) || xoptions.statusCallback.Length > 0)
                            {
                                // Plain JSON, or any valid callback given without JSONP, switches
                                // the content type; the reply is wrapped only when the callback
                                // name survived the check.
                                WebOperationContext.Current.OutgoingResponse.ContentType = "application/json";
                                if (xcallbackName.Length > 0)
                                {
                                    x = xcallbackName + "(" + x + ");";
                                }
                            }
                        }

                        // Passed by reference, so the reply text may be rewritten before it is
                        // streamed back.
                        Library.ResourceRedirect(ref x);

                        return Strings.ConvertToStream(x);


                }

                // By default a batch whose lists can't run as one call is validated in full before
                // any list is committed; writebackOptions may turn this off below.
                batchValidateFirstDefault = true;

                // Sets the delete options from the endpoint's mode first; a matching
                // writebackOptions token below can override them.
                switch (postMode)
                {
                    case EntryFormPostMode.Post:
                        xoptions.dataList.options.deleteMode = false;
                        break;
                    case EntryFormPostMode.Delete:
                        xoptions.dataList.options.deleteMode = true;
                        break;
                    // Delete by key: the "editkey" URL parameter is used first; only when it is
                    // empty does a non-empty "editid" switch the delete to identity-only matching
                    // with that id.
                    case EntryFormPostMode.DeleteKey:
                        xoptions.dataList.options.deleteMode = true;
                        xoptions.dataList.options.deleteBasedUniqueKeysOnly = true;
                        xoptions.dataList.options.deleteBasedIdentityOnly = false;
                        xoptions.dataList.options.deleteKeyOrId = Library.UrlParamValueGet("editkey");
                        if (xoptions.dataList.options.deleteKeyOrId.Length == 0)
                        {
                            string xid = Library.UrlParamValueGet("editid");
                            if (xid.Length > 0)
                            {
                                xoptions.dataList.options.deleteBasedUniqueKeysOnly = false;
                                xoptions.dataList.options.deleteBasedIdentityOnly = true;
                                xoptions.dataList.options.deleteKeyOrId = xid;
                            }
                        }
                        break;
                }

                // writebackOptions is applied after postMode, so a token here wins over the mode
                // of the endpoint that received the request.
                if (xoptions.writebackOptions.Length > 0)
                {
                    // Lowercased, stripped of spaces and wrapped in commas so tokens match whole,
                    // e.g. "Delete, BreakOnFirstRowError" becomes ",delete,breakonfirstrowerror,"
                    // and ",delete," can't match inside ",deletekey,".
                    xoptions.writebackOptions = "," + xoptions.writebackOptions.ToLower().Replace(" ", "") + ",";

                    // Only the first matching token of delete, deletekey/deletekeys, validate and
                    // update takes effect, in that order of priority.
                    if (xoptions.writebackOptions.Contains(",delete,"))
                    {
                        xoptions.dataList.options.deleteMode = true;
                    }
                    else if (
                            xoptions.writebackOptions.Contains(",deletekey,") ||
                            xoptions.writebackOptions.Contains(",deletekeys,")
                            )
                    {
                        xoptions.dataList.options.deleteMode = true;
                        xoptions.dataList.options.deleteBasedUniqueKeysOnly = true;
                        xoptions.dataList.options.deleteBasedIdentityOnly = false;
                        xoptions.dataList.options.deleteKeyOrId = Library.UrlParamValueGet("editkey");
                        if (xoptions.dataList.options.deleteKeyOrId.Length == 0)
                        {
                            string xid = Library.UrlParamValueGet("editid");
                            if (xid.Length > 0)
                            {
                                xoptions.dataList.options.deleteBasedUniqueKeysOnly = false;
                                xoptions.dataList.options.deleteBasedIdentityOnly = true;
                                xoptions.dataList.options.deleteKeyOrId = xid;
                            }
                        }
                    }
                    else if (xoptions.writebackOptions.Contains(",validate,"))
                    {
                        xoptions.dataList.options.validateOnly = true;
                    }
                    else if (xoptions.writebackOptions.Contains(",update,"))
                    {
                        xoptions.dataList.options.deleteMode = false;
                    }

                    // The token literals are lowercased to match the normalized list;
                    // NoBreakOnRowError is checked after BreakOnFirstRowError, so it wins when
                    // both are present.
                    if (xoptions.writebackOptions.Contains((",BreakOnFirstRowError,").ToLower()))
                    {
                        xoptions.dataList.options.breakOnFirstRowError = true;
                    }

                    if (xoptions.writebackOptions.Contains((",NoBreakOnRowError,").ToLower()))
                    {
                        xoptions.dataList.options.breakOnFirstRowError = false;
                    }

                    // Likewise BatchValidateDuringCommit is checked last and wins over
                    // BatchValidateBeforeCommit when both are given.
                    if (xoptions.writebackOptions.Contains((",BatchValidateBeforeCommit,").ToLower()))
                    {
                        batchValidateFirstDefault = true;
                    }

                    if (xoptions.writebackOptions.Contains((",BatchValidateDuringCommit,").ToLower()))
                    {
                        batchValidateFirstDefault = false;
                    }


                }


                // Restore history identifier, if present
                if (xoptions.baseURL.Contains("&historyId="))
                {
                    // A trailing '&' is added so the value is closed even when historyId is the
                    // last parameter, e.g. "...&historyId=42" yields the block "42" and a history
                    // id of 42.
                    string xbaseURL = xoptions.baseURL + "&";
                    if (galrarix.Library.Strings.FindBlock("historyId=", "&", ref xbaseURL, out string xblockPrefix, out string xblock))
                    {
                        xoptions.writeback._historyUseId = galrarix.Library.Data.ValInt(xblock);
                    }
                }


                // A batch with at least one extra list takes the batch path; otherwise the single
                // dataList is executed directly in the else branch.
                if (xoptions.dataBatch != null && xoptions.dataBatch.items.Count >= 1)
                {

                    int totalRecordsAffected = 0;

                    xoptions.dataList.displayList.descriptionExt = "";
                    // Tags the main list with the posted transaction id in the same "_TRANSID_"
                    // form that the batch lists carry, so the transaction scan below treats all
                    // lists alike.
                    if (xoptions.postBufferTransPresent && xoptions.postBufferTransID.Length > 0)
                    {
                        xoptions.dataList.displayList.descriptionExt = "_TRANSID_" + xoptions.postBufferTransID;
                    }




                    // The three flags decide whether the whole batch can be merged into the main
                    // list and run as a single Execute call.
                    bool allProductCodesMatch = true;
                    bool allTableCodesMatch = true;
                    bool allTransIdMatch = true;
                    bool batchTran;

                    for (int ix = 0; ix < xoptions.dataBatch.items.Count; ix++)
                    {
                        // Each batch list is compared against the main displayList; a different
                        // table code alone still lets the scan go on to check product codes.
                        if (!xoptions.dataBatch[ix].displayList.tableCode.Equals(xoptions.displayList.tableCode))
                        {
                            allTableCodesMatch = false;
                        }

                        // A different product code also clears the table-code flag and stops the
                        // scan, since either flag is enough to rule out a merged run.
                        if (!xoptions.dataBatch[ix].displayList.queryItem.productCode.Equals(xoptions.displayList.queryItem.productCode))
                        {
                            allProductCodesMatch = false;
                            allTableCodesMatch = false;
                            break;
                        }
                    }

                    // The batch counts as transactional when the post carried a transaction id or
                    // when any list's descriptionExt starts with "_TRANSID_".
                    batchTran = xoptions.postBufferTransPresent;

                    if (!batchTran)
                    {
                        for (int ix = 0; ix < xoptions.dataBatch.items.Count; ix++)
                        {
                            if (xoptions.dataBatch.items[ix].displayList.descriptionExt.Length > 0 &&
                                    xoptions.dataBatch.items[ix].displayList.descriptionExt.StartsWith("_TRANSID_")
                                    )
                            {
                                batchTran = true;
                                break;
                            }
                        }
                    }

                    // Marks each list with start, middle or end of its transaction run by
                    // comparing its id with the previous and next list. Example with no posted id
                    // and lists A, A, B: the first A differs from "" and the next is A, so it gets
                    // "start"; the second A matches the previous but not the next, so it gets
                    // "end"; B has no match either side and gets no marker.
                    if (batchTran)
                    {
                        string thisTransId = "";
                        // The scan begins from the posted transaction id, so a first list carrying
                        // that id counts as continuing the posted transaction rather than starting
                        // a new one.
                        string previousTransId = xoptions.postBufferTransID;
                        string nextTransId = "";

                        // Take note if all postbacks are part of a consistent transaction context
                        for (int ix = 0; ix < xoptions.dataBatch.items.Count; ix++)
                        {

                            Types.Writeback.DisplayList recDisplayList = xoptions.dataBatch.items[ix].displayList;

                            if (recDisplayList.descriptionExt.Length > 0 &&
                                recDisplayList.descriptionExt.StartsWith("_TRANSID_")
                                )
                            {
                                // Takes up to 100 characters after the "_TRANSID_" prefix as the
                                // transaction id of this list.
                                thisTransId = Strings.MidZ(recDisplayList.descriptionExt, ("_TRANSID_").Length, 100);
                            }
                            else
                            {
                                thisTransId = "";
                                // Lists without a transaction prefix have descriptionExt cleared,
                                // so later code sees them as outside any transaction.
                                recDisplayList.descriptionExt = "";
                            }

                            // The last list has no successor, so its next id is "" and a run that
                            // reaches the end is marked "end".
                            if (ix + 1 < xoptions.dataBatch.items.Count)
                            {
                                Types.Writeback.DisplayList recDisplayListNext = xoptions.dataBatch.items[ix + 1].displayList;

                                if (recDisplayListNext.descriptionExt.Length > 0 &&
                                    recDisplayListNext.descriptionExt.StartsWith("_TRANSID_")
                                    )
                                {
                                    nextTransId = Strings.MidZ(recDisplayListNext.descriptionExt, ("_TRANSID_").Length, 100);
                                }
                                else
                                {
                                    nextTransId = "";
                                }

                            }
                            else
                            {
                                nextTransId = "";
                            }


                            if (ix == 0 && xoptions.postBufferTransID.Length > 0 && xoptions.postBufferTransID.Equals(thisTransId))
                            {
                                // Special case where first posted data row picks up '_tranId' first record of returning batch data
                                xoptions.displayList.BatchTransOptionsAdd("start", xoptions.postBufferTransID);
                            }

                            // Lists with no transaction id get no marker and leave previousTransId
                            // unchanged, so a run of the same id on both sides of them still
                            // counts as continuing.
                            if (thisTransId.Length != 0)
                            {
                                if (!thisTransId.Equals(previousTransId))
                                {
                                    // Flag that trans id is different on this row, so do not do batch at a single run

                                    allTransIdMatch = false;
                                    // A new id starts a run only when the following list shares
                                    // it; a list whose id appears once gets no marker.
                                    if (nextTransId.Equals(thisTransId))
                                    {
                                        recDisplayList.BatchTransOptionsAdd("start", thisTransId);
                                    }
                                }
                                else if (thisTransId.Equals(nextTransId))
                                {
                                    recDisplayList.BatchTransOptionsAdd("middle", thisTransId);
                                }
                                else
                                {
                                    recDisplayList.BatchTransOptionsAdd("end", thisTransId);
                                }
                                previousTransId = thisTransId;


                            }

                        }

                    }



                    // Merged path: every list's records are appended to the main dataList and
                    // written in one Execute call, followed by a single rollback or commit of the
                    // batch transaction.
                    if (allProductCodesMatch && allTableCodesMatch && allTransIdMatch)
                    {
                        for (int ix = 0; ix < xoptions.dataBatch.items.Count; ix++)
                        {
                            for (int ik = 0; ik < xoptions.dataBatch[ix].records.Count; ik++)
                            {
                                xoptions.dataList.records.Add(xoptions.dataBatch[ix].records[ik]);
                            }
                        }

                        // The per-list start, middle and end markers are cleared, since the merged
                        // records run as one list rather than as separate transaction parts.
                        xoptions.dataList.displayList.options.Clear();

                        // Execute's return value decides between rollback and commit; its
                        // StatusList goes unchanged into the reply.
                        if (!xoptions.writeback.Execute(xoptions.security.userDetails.userSessionID, xoptions.dataList, out status))
                        {
                            xoptions.writeback.BatchTransRollback(null);
                        }
                        else
                        {
                            xoptions.writeback.BatchTransCommit(null);
                        }

                    }
                    else
                    {

                        // Validation pass: runs unless disabled by BatchValidateDuringCommit or
                        // unless the caller asked only to validate, in which case the commit loop
                        // below performs that validation itself.
                        if (batchValidateFirstDefault && !xoptions.dataList.options.validateOnly)
                        {
                            xoptions.dataList.options.validateOnly = true;

                            // Set for the validation pass and turned off again before HistoryEnd
                            // when errors were found.
                            xoptions.writeback._batchValidateMode = true;
                            Types.Writeback.DataList xrec = null;
                            // Index -1 stands for the main dataList (batch number 1); list ix of
                            // dataBatch gets batch number ix + 2, e.g. the first extra list is
                            // batch 2.
                            for (int ix = -1; ix < xoptions.dataBatch.items.Count; ix++)
                            {
                                if (ix == -1)
                                {
                                    // Default list
                                    xrec = xoptions.dataList;
                                    xoptions.writeback._batchNo = 1;
                                }
                                else
                                {
                                    // Additional batch lists
                                    xrec = xoptions.dataBatch.items[ix];
                                    // Each extra list takes the main list's validate and
                                    // break-on-error options, since only the main list received
                                    // them from the request.
                                    xrec.options.validateOnly = xoptions.dataList.options.validateOnly;
                                    xrec.options.breakOnFirstRowError = xoptions.dataList.options.breakOnFirstRowError;
                                    xoptions.writeback._batchNo = ix + 1 + 1;
                                }

                                Types.Writeback.StatusList rstatus;
                                bool rollback = false;

                                xrec.options.validateOnly = true;
                                if (!xoptions.writeback.Execute(xoptions.security.userDetails.userSessionID, xrec, out rstatus))
                                {
                                    rollback = true;
                                }

                                // The merged status is created on the first list so later lists
                                // can add to it; only the first non-empty general error and
                                // message are kept, trimmed.
                                if (status == null)
                                {
                                    status = new galrarix.Types.Writeback.StatusList();
                                }

                                if (rstatus != null)
                                {
                                    totalRecordsAffected += rstatus.recordsAffected;
                                    if (status.errorMessageGeneral.Length == 0 && rstatus.errorMessageGeneral.Length > 0)
                                    {
                                        status.errorMessageGeneral = rstatus.errorMessageGeneral.Trim();
                                    }
                                    if (status.message.Length == 0 && rstatus.message.Length > 0)
                                    {
                                        status.message = rstatus.message.Trim();
                                    }
                                    if (rstatus.items.Count > 0)
                                    {
                                        // Records the index of the first list that reported status
                                        // items: 0 for the main list, ix + 1 for batch list ix.
                                        if (status.batchIndex == -1)
                                        {
                                            status.batchIndex = ix + 1;
                                        }
                                        status.recordsAffected = totalRecordsAffected;
                                        foreach (Types.Writeback.StatusItem rstatusItem in rstatus.items)
                                        {

                                            status.items.Add(rstatusItem);
                                        }

                                    }
                                }

                                if (rollback)
                                {
                                    xoptions.writeback.BatchTransRollback(null);
                                }

                                // With break-on-first-error, validation stops at the first list
                                // that reported items or failed Execute; otherwise validateOnly is
                                // reset so that list can be written in the commit pass.
                                if (xoptions.dataList.options.breakOnFirstRowError && (status.items.Count > 0 || rollback))
                                {
                                    break;
                                }
                                else
                                {
                                    xrec.options.validateOnly = false; // clear just in case originally requested
                                }
                            }

                            // Resetting the main list here lets the commit loop copy validateOnly
                            // = false to every extra list it writes.
                            xoptions.dataList.options.validateOnly = false; // clear just in case originally requested

                            status.historyId = xoptions.writeback._historyUseId;

                            // A clean validation reports no affected records, since nothing was
                            // written; with errors, history is closed using the last list
                            // processed and the commit loop below is skipped.
                            if (status.items.Count == 0)
                            {
                                totalRecordsAffected = 0;
                                status.recordsAffected = 0;
                            }
                            else
                            {
                                xoptions.writeback._batchValidateMode = false;
                                xoptions.writeback.HistoryEnd(xrec, status);
                            }
                        }

                        // Reached with status still null when the validation pass was skipped, so
                        // the commit loop below always has a status to add to.
                        if (status == null)
                        {
                            status = new galrarix.Types.Writeback.StatusList();
                            status.historyId = xoptions.writeback._historyUseId;
                        }

                        // The commit loop runs only when no status items exist yet, that is after
                        // a clean validation pass or when validation was skipped.
                        if (status.items.Count == 0)
                        {
                            status.recordsAffected = 0;
                            xoptions.writeback._batchNo = 1;
                            xoptions.writeback._batchValidateMode = false;
                            status.historyId = xoptions.writeback._historyUseId;

                            Types.Writeback.DataList xrec = null;
                            // Uses the same list numbering as the validation pass, so batch
                            // numbers in the reply match across both passes.
                            for (int ix = -1; ix < xoptions.dataBatch.items.Count; ix++)
                            {
                                if (ix == -1)
                                {
                                    // Default list
                                    xrec = xoptions.dataList;
                                    xoptions.writeback._batchNo = 1;
                                }
                                else
                                {
                                    // Additional batch lists
                                    xrec = xoptions.dataBatch.items[ix];
                                    // Besides validate and break options, the delete mode,
                                    // key/identity choice and key value of the main list are
                                    // copied, so every list in the batch is written or deleted the
                                    // same way.
                                    xrec.options.validateOnly = xoptions.dataList.options.validateOnly;
                                    xrec.options.breakOnFirstRowError = xoptions.dataList.options.breakOnFirstRowError;
                                    xrec.options.deleteBasedUniqueKeysOnly = xoptions.dataList.options.deleteBasedUniqueKeysOnly;
                                    xrec.options.deleteBasedIdentityOnly = xoptions.dataList.options.deleteBasedIdentityOnly;
                                    xrec.options.deleteKeyOrId = xoptions.dataList.options.deleteKeyOrId;
                                    xrec.options.deleteMode = xoptions.dataList.options.deleteMode;

                                    xoptions.writeback._batchNo = ix + 1 + 1;
                                }


                                Types.Writeback.StatusList rstatus;
                                bool rollback = false;

                                // A false result rolls back the batch transaction; with
                                // break-on-first-error or a transactional batch, no further lists
                                // are executed after that.
                                if (!xoptions.writeback.Execute(xoptions.security.userDetails.userSessionID, xrec, out rstatus))
                                {
                                    rollback = true;
                                }

                                if (status == null)
                                {
                                    status = new galrarix.Types.Writeback.StatusList();
                                }

                                if (rstatus != null)
                                {
                                    totalRecordsAffected += rstatus.recordsAffected;
                                    if (status.errorMessageGeneral.Length == 0 && rstatus.errorMessageGeneral.Length > 0)
                                    {
                                        status.errorMessageGeneral = rstatus.errorMessageGeneral.Trim();
                                    }
                                    if (status.message.Length == 0 && rstatus.message.Length > 0)
                                    {
                                        status.message = rstatus.message.Trim();
                                    }
                                    if (rstatus.items.Count > 0)
                                    {
                                        foreach (Types.Writeback.StatusItem rstatusItem in rstatus.items)
                                        {
                                            status.items.Add(rstatusItem);
                                        }

                                    }
                                }

                                if (rollback)
                                {
                                    xoptions.writeback.BatchTransRollback(null);
                                    // In a transactional batch, one failed list stops the rest
                                    // even without break-on-first-error, because later lists
                                    // belong to the transaction that was just rolled back.
                                    if (xoptions.dataList.options.breakOnFirstRowError || batchTran)
                                    {
                                        break;
                                    }
                                }

                                // With break-on-first-error, status items from this or an earlier
                                // list also stop the loop, after rolling back the batch
                                // transaction.
                                if (xoptions.dataList.options.breakOnFirstRowError && (status.items.Count > 0 || rollback))
                                {
                                    xoptions.writeback.BatchTransRollback(null);
                                    break;
                                }
                            }

                            // Commit is issued once after the loop, whichever way the loop ended.
                            xoptions.writeback.BatchTransCommit(null);

                            if (status == null)
                            {
                                status = new galrarix.Types.Writeback.StatusList();
                                status.historyId = xoptions.writeback._historyUseId;
                            }
                            // Reports the sum of recordsAffected over every list that returned a
                            // status.
                            status.recordsAffected = totalRecordsAffected;
                        }
                    }

                }
                else
                {
                    // A single-list post carrying "&idIgnore=1" marks the list through its tag
                    // before it is written.
                    if (xoptions.postBuffer.Contains("&idIgnore=1"))
                    {
                        xoptions.dataList.tag = "<_IdIgnore=1>";
                    }

                    // Non-batch posts are written in one call; the returned status is used as is
                    // and no batch commit or rollback is issued here.
                    xoptions.writeback.Execute(xoptions.security.userDetails.userSessionID, xoptions.dataList, out status);
                }

                // Execute may leave status null, so an empty StatusList stands in to keep the
                // reply building uniform.
                if (status == null)
                {
                    status = new galrarix.Types.Writeback.StatusList();
                }


                // Numbers go into the JSON unquoted, while text passes through EncJSON;
                // statusCount always equals the length of the status array written below, except
                // that an empty result still gets one placeholder entry.
                x =
                    "{\r\n" +
                    "\"message\":\"" + EncJSON(status.message) + "\"\r\n" +
                    ",\"recordsAffected\":" + status.recordsAffected + "\r\n" +
                    ",\"recordId\":" + status.recordId + "\r\n" +
                    ",\"historyId\":" + status.historyId + "\r\n" +
                    ",\"statusCount\":" + status.items.Count + "\r\n";
                // With status items, errorMessage is the engine's general message with CRLF turned
                // into "<br />", or else the localized "WritebackCorrectErrorsAndResubmit" text in
                // the request's language.
                if (status.items.Count > 0)
                {
                    if (status.errorMessageGeneral.Length > 0)
                    {
                        x += ",\"errorMessage\":\"" + EncJSON(status.errorMessageGeneral.Replace("\r\n", "<br />")) + "\"\r\n";
                    }
                    else
                    {
                        x += ",\"errorMessage\":\"" + EncJSON(_core.localization.GetTextLang("WritebackCorrectErrorsAndResubmit", xoptions.languageCode)) + "\"\r\n";
                    }
                    x += ",\"status\": [\r\n";
                    string xr = "";
                    foreach (Types.Writeback.StatusItem statusItem in status.items)
                    {
                        if (xr.Length > 0)
                        {
                            xr += ",";
                        }

                        // Field ids follow the form's input naming: colIndex 3 gives "ipf3", and
                        // any negative colIndex gives "_" for an error not tied to one field.
                        string xcol = "ipf" + statusItem.colIndex;
                        if (statusItem.colIndex < 0)
                        {
                            xcol = "_";
                        }

                        string xfieldCode = EncJSON(statusItem.fieldCode);
                        string xtableCode = EncJSON(statusItem.tableCode);
                        // The description is cut to its first 2000 characters before whitespace
                        // grooming and JSON encoding, which limits the size of each message in the
                        // reply.
                        string xmess = "\"" + EncJSON(galrarix.Library.Strings.GroomWhiteSpace(galrarix.Library.Strings.MidZ(statusItem.description, 0, 2000), true)) + "\"";

                        xr +=
                            "{ " +
                            "\"field\":\"" + xcol + "\"" +
                            ",\"fieldCode\":\"" + xfieldCode + "\"" +
                            ",\"tableCode\":\"" + xtableCode + "\"" +
                            ",\"recordIndex\":" + statusItem.rowIndex + "" +
                            ",\"batchNo\":" + statusItem.batchNo + "" +
                            ",\"category\":\"" + statusItem.category + "\"" +
                            ",\"message\":" + xmess +
                            " }\r\n";
                    }
                    x += xr + "]\r\n";
                }
                else
                {
                    // Provde empty meta for validation tooling
                    x += ",\"errorMessage\":\"\"\r\n";
                    // The placeholder entry has every key a real status entry has, with empty
                    // strings and zeros as values.
                    x += ",\"status\": [ { \"field\":\"\",\"fieldCode\":\"\",\"tableCode\":\"\",\"recordIndex\":0,\"batchNo\":0,\"category\":\"\",\"message\":\"\"} ]\r\n";
                }

                x += "}";


                // Convert out any double escaped single quotes as those were done by JSON serialization
                x = x.Replace("\\'", "'");

                // Same wrapping rules as the early error reply: JSONP always wraps (defaulting to
                // Callback), JSON or a valid callback wraps only with a checked name.
                if (xoptions.statusOptions.Length > 0 || xoptions.statusCallback.Length > 0)
                {
                    string xstatusCallbackName = JsonpCallbackName(xoptions.statusCallback);
                    if (xoptions.statusOptions.Equals("JSONP", StringComparison.OrdinalIgnoreCase))
                    {
                        WebOperationContext.Current.OutgoingResponse.ContentType = "application/json";
                        if (xstatusCallbackName.Length > 0)
                        {
                            x = xstatusCallbackName + "(" + x + ");";
                        }
                        else
                        {
                            x = "Callback(" + x + ");";
                        }
                    }
                    else if (xoptions.statusOptions.Equals("JSON", StringComparison.OrdinalIgnoreCase) || xoptions.statusCallback.Length > 0)
                    {
                        WebOperationContext.Current.OutgoingResponse.ContentType = "application/json";
                        if (xstatusCallbackName.Length > 0)
                        {
                            x = xstatusCallbackName + "(" + x + ");";
                        }
                    }
                }

                // Unlike the early error path, the final reply goes through WebPageConvertToStream
                // instead of Strings.ConvertToStream.
                Library.ResourceRedirect(ref x);

                return WebPageConvertToStream(x);
            }
            catch (Exception ex)
            {
                // Line breaks in the exception message become spaces so the message stays on a
                // single line inside the JSON text.
                x =
                    "{\r\n" +
                    "\"errorMessage\":\"" + EncJSON("Internal error " + ex.Message.Replace("\r", " ").Replace("\n", " ")) + "\"\r\n" +
                    ",\"statusCount\":" + 0 +
                    "}\r\n";
                // The exception reply honours the same statusOptions and callback rules, so a
                // client expecting JSONP still receives a callable script.
                if (xoptions.statusOptions.Length > 0 || xoptions.statusCallback.Length > 0)
                {
                    string xerrorCallbackName = JsonpCallbackName(xoptions.statusCallback);
                    if (xoptions.statusOptions.Equals("JSONP", StringComparison.OrdinalIgnoreCase))
                    {
                        WebOperationContext.Current.OutgoingResponse.ContentType = "application/json";
                        if (xerrorCallbackName.Length > 0)
                        {
                            x = xerrorCallbackName + "(" + x + ");";
                        }
                        else
                        {
                            x = "Callback(" + x + ");";
                        }
                    }
                    else if (xoptions.statusOptions.Equals("JSON", StringComparison.OrdinalIgnoreCase) || xoptions.statusCallback.Length > 0)
                    {
                        WebOperationContext.Current.OutgoingResponse.ContentType = "application/json";
                        if (xerrorCallbackName.Length > 0)
                        {
                            x = xerrorCallbackName + "(" + x + ");";
                        }
                    }
                }

                Library.ResourceRedirect(ref x);

                return WebPageConvertToStream(x);
            }

        }


    }


    //----------------------------------------------------------------------------------------
    // TempFile
    // A cache config of temporary files to auto remove after expiry
    public class TempFileItem
    {
        /// <summary>
        /// Tells CleanUp whether to delete the path as a single file or as a folder.
        /// </summary>
        public enum Category { File = 0, Folder };

        /// <summary>
        /// The lookup key used by TempFileList.Find, compared by exact ordinal string equality.
        /// </summary>
        public string code = "";
        public Category category;
        public string path = "";
        public DateTime created;
        /// <summary>
        /// CleanUp removes the entry once this time is at or before the current time.
        /// </summary>
        public DateTime expires;
        /// <summary>
        /// Guid.Empty means not yet picked for deletion; CleanUp stamps picked entries with its own
        /// run id and later removes exactly those entries.
        /// </summary>
        public Guid id = Guid.Empty;
        public int sequenceNo;

        public TempFileItem()
        {
        }

        public TempFileItem(Category category, string code, string path, int sequenceNo, DateTime created, DateTime expires)
        {
            this.category = category;
            this.code = code;
            this.path = path;
            this.created = created;
            this.expires = expires;
            this.sequenceNo = sequenceNo;
        }
    }

    /// <summary>
    /// Shared registry of temporary files and folders; entries are added and removed under a lock
    /// on the items list, and CleanUp deletes expired ones from disk.
    /// </summary>
    public class TempFileList
    {
        public List<TempFileItem> items = new List<TempFileItem>();
        public int sequenceNo;
        /// <summary>
        /// Serializes SequenceNextGet so concurrent callers never receive the same number in one
        /// cycle.
        /// </summary>
        public object sequenceLock = "";

        /// <summary>
        /// Starts at construction time, so the first cleanup can happen at the earliest five
        /// seconds (forced) or one minute (unforced) after the list is created.
        /// </summary>
        private DateTime _lastCleanUp = DateTime.Now;

        public TempFileList()
        {
        }

        /// <summary>
        /// Reads and writes the underlying list directly, without taking the items lock.
        /// </summary>
        public TempFileItem this[int index]
        {
            get
            {
                return items[index];
            }
            set
            {
                items[index] = value;
            }
        }

        /// <summary>
        /// Numbers run 1 to 999999 and then wrap: after 999999 the next call returns 1.
        /// </summary>
        public int SequenceNextGet()
        {
            lock (sequenceLock)
            {
                sequenceNo++;
                if (sequenceNo > 999999)
                {
                    sequenceNo = 1;
                }

                return sequenceNo;
            }
        }
        /// <summary>
        /// Pads to six digits, e.g. 42 gives "000042"; the 999999 wrap in SequenceNextGet keeps
        /// numbers from that method at six digits.
        /// </summary>
        public string SequenceCode(int seqNo)
        {
            return seqNo.ToString("000000");
        }


        /// <summary>
        /// Returns the first entry whose code matches exactly; when none matches, or any error
        /// occurs during the scan, it returns false with tempFileItem left null.
        /// </summary>
        public bool Find(string code, out TempFileItem tempFileItem)
        {
            tempFileItem = null;
            try
            {
                for (int ix = 0; ix <= items.Count; ix++)
                {
                    if (items[ix].code.Equals(code))
                    {
                        tempFileItem = items[ix];
                        return true;
                    }
                }
                return false;
            }
            catch
            {
                return false;
            }

        }


        /// <summary>
        /// Returns false when throttled or when nothing was picked for deletion, and true once
        /// picked entries were removed from the list and deletion from disk was attempted.
        /// </summary>
        public bool CleanUp(bool cleanAll, bool forceCheckNow)
        {
            try
            {
                // A forced check may run five seconds after the previous run, an unforced one only
                // after a minute; cleanAll is still subject to the same throttle.
                if (forceCheckNow)
                {
                    if (_lastCleanUp.AddSeconds(5) > DateTime.Now)
                    {
                        return false;
                    }
                }
                else
                {
                    // Master check
                    if (_lastCleanUp.AddMinutes(1) > DateTime.Now)
                    {
                        return false;
                    }
                }
                // The timestamp is updated before any work, so a run that later fails still counts
                // for throttling.
                _lastCleanUp = DateTime.Now;




                List<string> deleteFilesList = new List<string>();
                DateTime now = DateTime.Now;
                // A fresh id per run tags the entries picked in this run, so the removal step
                // deletes only those and not entries picked by another run.
                Guid selectId = Guid.NewGuid();

                // Pickup items that are expired
                try
                {
                    // pick up items for deletion
                    for (int ix = 0; ix < items.Count; ix++)
                    {
                        // Because && binds tighter than ||, this reads cleanAll || (not yet picked
                        // && expired); with cleanAll, entries are picked even if another run
                        // already stamped them.
                        if (cleanAll || items[ix].id.Equals(Guid.Empty) && items[ix].expires.CompareTo(now) <= 0)
                        {
                            lock (items[ix])
                            {
                                items[ix].id = selectId;
                                if (items[ix].category == TempFileItem.Category.Folder)
                                {
                                    // Folders are marked with a "<<<" prefix in the pending list
                                    // so the delete step can tell them from plain files without
                                    // keeping the items.
                                    deleteFilesList.Add("<<<" + items[ix].path);
                                }
                                else
                                {
                                    deleteFilesList.Add(items[ix].path);
                                }
                            }
                        }
                    }
                }
                catch
                {
                }

                // Nothing expired: the list is left untouched and the run reports false.
                if (deleteFilesList.Count == 0)
                {
                    return false;
                }

                try
                {
                    // Delete from list
                    lock (items)
                    {
                        // cleanAll empties the whole list; otherwise only entries carrying this
                        // run's id are removed, walking backwards so RemoveAt doesn't shift
                        // entries not yet checked.
                        if (cleanAll)
                        {
                            items.Clear();
                        }
                        else
                        {
                            for (int ix = items.Count - 1; ix >= 0; ix--)
                            {
                                if (items[ix].id.Equals(selectId))
                                {
                                    items.RemoveAt(ix);
                                }
                            }
                        }
                    }
                }
                catch
                {
                }

                // Delete files from list that have been removed
                try
                {
                    foreach (string fileName in deleteFilesList)
                    {
                        try
                        {
                            // The "<<<" marker is stripped before the folder path is passed to
                            // Files.FolderDelete.
                            if (fileName.StartsWith("<<<"))
                            {
                                // folder
                                Files.FolderDelete(fileName.Replace("<<<", ""), true);
                            }
                            else
                            {
                                File.Delete(fileName);
                            }
                        }
                        catch
                        {
                            // Will try again later
                        }
                    }
                }
                catch
                {
                }

                // Entries are already gone from the list at this point, whether or not each file
                // or folder could be deleted.
                return true;
            }
            catch
            {
                return false;
            }
        }


        /// <summary>
        /// Adds under a lock on the items list, the same lock CleanUp and Remove take when changing
        /// the list.
        /// </summary>
        public void Add(TempFileItem xitem)
        {
            lock (items)
            {
                items.Add(xitem);
            }
        }

        public void Remove(TempFileItem xitem)
        {
            lock (items)
            {
                items.Remove(xitem);
            }
        }
    }
}
