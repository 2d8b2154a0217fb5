/*
 * Runs an entry-details request, then runs each further batched request carried in the buffer left
 * over by the first call. The results are collected into the first request's DataBatch. The first
 * call uses batch index 0. Later batches each run on a fresh RestEntryDetails that shares the
 * session list and consumes the buffer left by the previous batch. A transaction ID found in a
 * batch's buffer is appended to that batch's display description, and a failing batch ends the run
 * with its status.
 */
using System;
using System.Runtime;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;

using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Web;
using System.Security.Cryptography;

using System.Xml.Serialization;
using System.Data.SqlClient;
using System.Web;

using Newtonsoft.Json;

using galrarix.Engine;
using galrarix.Library;
using galrarix.Types.Writeback;


namespace galrarix.Service.Contract
{
	public partial class Library
	{
        /// <summary>
        /// Returns the first call's status when every batch succeeds, or the first failing batch's
        /// status otherwise.
        /// </summary>
        public static QueryDetailsStatus EntryDetailsGet(galrarix.Core core, RestEntryDetails edt, Boolean closeSession, Boolean isProcess, Boolean isDataGrid, Boolean isSecurityOnly)
        {
            QueryDetailsStatus returnCode = _EntryDetailsGet(core, edt, closeSession, isProcess, isDataGrid, isSecurityOnly, 0, false);
            if (returnCode == QueryDetailsStatus.Ok)
            {
                if (edt.postBufferBatchOther.Length > 0)
                { // there are more batch entries to be serviced, process them. postBufferBatchOther

                    edt.dataBatch = new DataBatch();
                    if (edt.dataList.displayList.options == null) edt.dataList.displayList.options = new List<DisplayItem>(); // need an activity container

                    String postBuffer = edt.postBufferBatchOther;

                    // Batches are numbered from 2. The loop stops at the first index N for which
                    // "wbBatchMode=N&" is missing from the first call's leftover buffer. For
                    // example, if that buffer holds markers 2 and 3, indexes 2 and 3 run and the
                    // loop stops at 4.
                    for (Int32 batchIndex = 2; batchIndex < 1000000; batchIndex++)
                    {
                        if (!(edt.postBufferBatchOther.Contains("wbBatchMode=" + batchIndex + "&"))) break;

                        RestEntryDetails edt_batch = new RestEntryDetails(edt.sessionList);
                        edt_batch.postBatchIndex = batchIndex;
                        edt_batch.postBuffer = postBuffer;
                        // A buffer without a usid parameter gets one resolved from the parent
                        // request's security.
                        if (!edt_batch.postBuffer.Contains("&usid=")) edt_batch.postBuffer= ResolveSystemRestUsid(edt_batch.postBuffer, edt.security);
                        edt_batch.postBufferTransPresent = false;
                        edt_batch.postBufferTransID = "";

                        Int32 transPos = edt_batch.postBuffer.IndexOf("&wbBatchTrans=");
                        if (transPos > 0)
                        {
                            // The end of the transaction block is sought from offset 12, falling
                            // back to "&ipf" and then "&tablecode". The ID is read only when that
                            // end lies after the "&wbBatchTrans=" marker.
                            Int32 transBlockEnd = edt_batch.postBuffer.IndexOf("&wbBatchMode=", 12);
                            if (transBlockEnd <= 0) transBlockEnd = edt_batch.postBuffer.IndexOf("&ipf", 12);
                            if (transBlockEnd <= 0) transBlockEnd = edt_batch.postBuffer.IndexOf("&tablecode", 12);
                            if (transBlockEnd > transPos)
                            {
                                string remainder, value;
                                if (galrarix.Library.Strings.FindBlock("&wbBatchTrans=", "&", ref edt_batch.postBuffer, out remainder, out value))
                                {
                                    edt_batch.postBufferTransID = value.Trim();
                                    // An ID that is blank after trimming leaves the transaction
                                    // marked absent.
                                    edt_batch.postBufferTransPresent = (edt_batch.postBufferTransID.Length > 0);
                                }
                            }
                        }

                        QueryDetailsStatus returnCode2 = _EntryDetailsGet(core, edt_batch, closeSession, isProcess, isDataGrid, isSecurityOnly, batchIndex, false);
                        if (returnCode2 != QueryDetailsStatus.Ok)
                        {
                            // Data lists from earlier batches stay in edt.dataBatch.items when
                            // this return is taken.
                            return returnCode2;
                        }

                        // The next batch starts from whatever this batch left unprocessed.
                        postBuffer = edt_batch.postBufferBatchOther;

                        // Cleared first so a batch without a transaction ID gets an empty suffix.
                        edt_batch.dataList.displayList.descriptionExt = "";
                        if ((edt_batch.postBufferTransPresent) && (edt_batch.postBufferTransID.Length > 0)) edt_batch.dataList.displayList.descriptionExt= "_TRANSID_" + edt_batch.postBufferTransID;

                        edt.dataBatch.items.Add(edt_batch.dataList);
                    }
                }
            }
            return returnCode;
        }
    }
}
