/*
 * Exposes writeback operations to JavaScript run by Jint, turning script values or JSON/XML text
 * into gateway writeback calls and returning the results as JSON or XML text. The metadata calls
 * query the DmWritebackMeta definitions for a product and table, check product access, the super
 * code and the table's existence, and return the visible fields and options as WritebackMetaData.
 * Execute and ExecuteBatch both pass each payload through DataListDetailsGet. That method resolves
 * the codes, fetches the writeback display list, checks the mode and maps the payload cells onto
 * display-list columns, building the DataList handed to the gateway. Every call reads the session
 * ID, service code and gateway from the AppContext given at construction. The DataContract classes
 * at the end hold payload cells, rows, column metadata and order-by entries.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

using galrarix.Library;

namespace galrarix.Gateway.JavaScript
{
    /// <summary>
    /// Stateless apart from the AppContext it holds, so a single instance can serve repeated script
    /// calls. Every public method reads the session ID and gateway from that context at call time.
    /// </summary>
    public class Writeback
    {
        #region PRIVATE CLASS PROPERTIES FOR INTERNAL USE ONLY

        /// <summary>Class property/variable for engine context and ui</summary> 
        private AppContext context;

        #endregion

        #region CONSTRUCTOR

        /// <summary>Class constructor to set up private variables</summary>
        /// <param name="context">AppContext object for engine context</param>
        public Writeback(AppContext context)
        {
            //Set all required private class properties            
            this.context = context;
        }

        #endregion

        #region JAVASCRIPT PUBLIC METHODS
        
        /// <summary>
        /// The MetaDataXmlGet overloads differ only in which codes they take; each passes true so
        /// the response is rendered as XML. Codes they don't take are passed as empty strings.
        /// </summary>
        public string MetaDataXmlGet(string productCode, string tableCode)
        {
            return _MetaDataGet(true, "", productCode, "", tableCode); //WritebackMetaData
        }

        public string MetaDataXmlGet(string productCode, string superCode, string tableCode)
        {
            return _MetaDataGet(true, "", productCode, superCode, tableCode); //WritebackMetaData
        }

        public string MetaDataXmlGet(string serviceCode, string productCode, string superCode, string tableCode)
        {
            return _MetaDataGet(true, serviceCode, productCode, superCode, tableCode); //WritebackMetaData
        }

        /// <summary>
        /// Same forwarding as the XML overloads, but with false, so the metadata comes back as
        /// JSON.
        /// </summary>
        public string MetaDataJsonGet(string productCode, string tableCode)
        {
            return _MetaDataGet(false, "", productCode, "", tableCode); //WritebackMetaData
        }

        public string MetaDataJsonGet(string productCode, string superCode, string tableCode)
        {
            return _MetaDataGet(false, "", productCode, superCode, tableCode); //WritebackMetaData
        }

        public string MetaDataJsonGet(string serviceCode, string productCode, string superCode, string tableCode)
        {
            return _MetaDataGet(false, serviceCode, productCode, superCode, tableCode); //WritebackMetaData
        }

        /// <summary>
        /// MetaDataGet is an alias for the JSON form; both of its overloads pass false.
        /// </summary>
        public string MetaDataGet(string productCode, string tableCode)
        {
            return _MetaDataGet(false, "", productCode, "", tableCode); //WritebackMetaData
        }

        public string MetaDataGet(string serviceCode, string productCode, string superCode, string tableCode)
        {
            return _MetaDataGet(false, serviceCode, productCode, superCode, tableCode); //WritebackMetaData
        }

        /// <summary>
        /// Builds the metadata response in three steps: query the visible field definitions,
        /// validate the product and table against the schema, then run a second query for option
        /// fields. Any failure returns a WritebackStatus carrying only an error message, in the
        /// same XML or JSON format as a successful response.
        /// </summary>
        public string _MetaDataGet(bool responseIsXML, string serviceCode, string productCode, string superCode, string tableCode)
        {
            // Reads from the System DmWritebackMeta entity rather than from the target table
            // itself. The product and table codes only appear as filter values.
            galrarix.Query.Command.Item queryCmd = new galrarix.Query.Command.Item(galrarix.Query.QueryMode.None, "System", "DmWritebackMeta");

            // An empty or null service code means the context's service code is used. The resolved
            // value is reused for the product and table lookups further down.
            if (serviceCode == null || serviceCode.Length == 0)
            {
                serviceCode = context.serviceCode; //note: Will have been set by context if valid
            }

            //Specify definitions to get
            queryCmd.serviceCode = serviceCode;
            // All four filters are equality tests. superCode is sent as given, so an empty super
            // code filters on an empty /SuperField value.
            queryCmd.filter.Add(new galrarix.Query.Command.FilterItem("/ProductCode",
                                                             galrarix.Query.Command.FilterOperator.Equal, productCode));

            queryCmd.filter.Add(new galrarix.Query.Command.FilterItem("/SuperField",
                                                             galrarix.Query.Command.FilterOperator.Equal, superCode));

            queryCmd.filter.Add(new galrarix.Query.Command.FilterItem("/TableCode",
                                                             galrarix.Query.Command.FilterOperator.Equal, tableCode));
            //Only get visible fields
            queryCmd.filter.Add(new galrarix.Query.Command.FilterItem("/IsVisible", 
                                                                galrarix.Query.Command.FilterOperator.Equal, "True"));


            // Output aliases become the column unique codes that the WritebackColumnItem
            // constructor matches on, case-insensitively.
            queryCmd.output.Add(new galrarix.Query.Command.OutputItem("/TableCode", galrarix.Query.Command.OutputFunction.None, 1, "tableCode"));
            queryCmd.output.Add(new galrarix.Query.Command.OutputItem("/FieldNo", galrarix.Query.Command.OutputFunction.None, 2, "fieldNo"));
            queryCmd.output.Add(new galrarix.Query.Command.OutputItem("/FieldCode", "fieldCode"));
            queryCmd.output.Add(new galrarix.Query.Command.OutputItem("/FieldDesc", "fieldDesc"));
            queryCmd.output.Add(new galrarix.Query.Command.OutputItem("/FieldDescExt", "fieldDescExt"));
            queryCmd.output.Add(new galrarix.Query.Command.OutputItem("/FieldGroup", "fieldGroup"));

            queryCmd.output.Add(new galrarix.Query.Command.OutputItem("/DataTypeBase", "dataTypeBase"));
            queryCmd.output.Add(new galrarix.Query.Command.OutputItem("/DataType", "dataType"));
            queryCmd.output.Add(new galrarix.Query.Command.OutputItem("/DataLength", "dataLength"));
            queryCmd.output.Add(new galrarix.Query.Command.OutputItem("/Default", "defaultValue"));

            queryCmd.output.Add(new galrarix.Query.Command.OutputItem("/IsVisible", "visible"));
            queryCmd.output.Add(new galrarix.Query.Command.OutputItem("/AllowWriteback", "allowWriteback"));
            queryCmd.output.Add(new galrarix.Query.Command.OutputItem("/IsNullable", "isNullable"));
            queryCmd.output.Add(new galrarix.Query.Command.OutputItem("/IsIdentity", "isIdentity"));
            queryCmd.output.Add(new galrarix.Query.Command.OutputItem("/IsUnique", "isUnique"));
            queryCmd.output.Add(new galrarix.Query.Command.OutputItem("/IsMandatory", "isMandatory"));
            queryCmd.output.Add(new galrarix.Query.Command.OutputItem("/IsMultiline", "isMultiline"));
            queryCmd.output.Add(new galrarix.Query.Command.OutputItem("/IsPassword", "isPassword"));
            queryCmd.output.Add(new galrarix.Query.Command.OutputItem("/IsReadOnly", "isReadOnly"));
            queryCmd.output.Add(new galrarix.Query.Command.OutputItem("/IsLookupDriver", "isLookupDriver"));
            queryCmd.output.Add(new galrarix.Query.Command.OutputItem("/IsLookupTarget", "isLookupTarget"));
            // Each output here becomes one column of the result set. The WritebackColumnItem
            // constructor later walks those columns by position, so every column has a matching
            // cell in each row.
            queryCmd.output.Add(new galrarix.Query.Command.OutputItem("/ValueList", "valueList_Array"));
            queryCmd.output.Add(new galrarix.Query.Command.OutputItem("/SQLAttr", "sqlAttr"));
            queryCmd.output.Add(new galrarix.Query.Command.OutputItem("/LookupURL", "lookupURL"));

            galrarix.Query.Data.Results dsTableMetaFields;

            // If the definitions query fails, nothing else is checked. The query's own status
            // message is returned as the error.
            if (!context.gateway.query.Execute(context.userSessionID, queryCmd, true, out dsTableMetaFields))
            {
                WritebackStatus metaStatus = new WritebackStatus();
                metaStatus.errorMessage = queryCmd.status.message;

                return metaStatus.ConvertResponse(responseIsXML);
            }

            // qEntityItem is used only for the table lookup below. It is built here so that the
            // product step can add the super-field filter to it first.
            galrarix.Query.Command.Item qEntityItem = new galrarix.Query.Command.Item(galrarix.Query.QueryMode.None, productCode, tableCode);
            Types.Product.Item product;
            string productDesc = "";
            Types.Table.Item table;
            string tableDesc = "";

            // A product that is not found is not treated as an error here. In that case
            // productDesc stays empty, access and super-code checks are skipped, and the table
            // lookup decides the outcome.
            if (context.gateway.schema.product.GetItem(context.userSessionID, serviceCode, productCode, out product))
            {
                productDesc = product.description;

                //Check the user has access
                if (!product.accessGranted)
                {
                    WritebackStatus queryStatus = new WritebackStatus();
                    queryStatus.errorMessage = "Access denied to product " + product.code + " - " + product.description + " in Site Setup";

                    return queryStatus.ConvertResponse(responseIsXML);
                }


                // Products with an active super field need a super code. The code is applied as an
                // equality filter on the super field's own field code when the table is looked up.
                if (product.superField.active == true)
                {
                    if (superCode == null || superCode.Length == 0)
                    {
                        WritebackStatus queryStatus = new WritebackStatus();
                        queryStatus.errorMessage = "Product "+product.code+" requires a superCode value to be set and it's currently blank";

                        return queryStatus.ConvertResponse(responseIsXML);
                    }
                    else
                    {
                        qEntityItem.filter.Add(new galrarix.Query.Command.FilterItem(product.superField.field.code, galrarix.Query.Command.FilterOperator.Equal, superCode));
                    }
                }
            }
            
            qEntityItem.serviceCode = serviceCode;
            // The table lookup runs after the product checks, so an access or super-code error is
            // reported ahead of a missing table.
            if (context.gateway.schema.table.GetItem(context.userSessionID, qEntityItem, out table))
            {
                tableDesc = table.description;
            }
            else
            {
                WritebackStatus queryStatus = new WritebackStatus();
                queryStatus.errorMessage = "Table " + tableCode + " not found in product " + productCode;

                return queryStatus.ConvertResponse(responseIsXML);
            }
            
            // The response defaults the mode to Update and sets breakOnFirstRowError to true. The
            // caller can send these values back in a writeback payload.
            WritebackMetaData jsonMeta = new WritebackMetaData();
            jsonMeta.productCode = productCode;
            jsonMeta.productDesc = productDesc;

            jsonMeta.superCode = superCode;

            jsonMeta.tableCode = tableCode;
            jsonMeta.tableDesc = tableDesc;

            jsonMeta.mode = "Update";

            jsonMeta.breakOnFirstRowError = true;

            jsonMeta.errorMessage = "";

            // One column entry per returned definition row, added in the order the query returned
            // them.
            foreach (galrarix.Query.Data.RowItem metaRow in dsTableMetaFields.row.items)
            {
                WritebackColumnItem jsonColumn = new WritebackColumnItem(dsTableMetaFields, metaRow);
                jsonMeta.columns.Add(jsonColumn);
            }

            //Options for this field only
            queryCmd.filter.Add(new galrarix.Query.Command.FilterItem("/Options",
                                                             galrarix.Query.Command.FilterOperator.Equal, "True"));
            // The same queryCmd is run again with /Options = True added to its four existing
            // filters, so options are also limited to visible fields for this product, super field
            // and table. If this query returns false, the error replaces the whole response and
            // the columns built above are discarded.
            try
            {

                // This Execute overwrites dsTableMetaFields, so the first result set is no longer
                // reachable after this line.
                if (!context.gateway.query.Execute(context.userSessionID, queryCmd, true, out dsTableMetaFields))
                {
                    WritebackStatus metaStatus = new WritebackStatus();
                    metaStatus.errorMessage = queryCmd.status.message;

                    return metaStatus.ConvertResponse(responseIsXML);
                }

                foreach (galrarix.Query.Data.RowItem metaRow in dsTableMetaFields.row.items)
                {
                    WritebackColumnItem jsonColumn = new WritebackColumnItem(dsTableMetaFields, metaRow);
                    jsonMeta.options.Add(jsonColumn);
                }
            }
            catch
            {

            }

            // Serialization happens once, after both result sets have been turned into objects.
            string responseW = jsonMeta.ConvertResponse(responseIsXML);
            
            if (responseIsXML == true)
            {
                // In XML output the ampersand is escaped, so the text is matched as
                // &amp;dfmt=jsonarray. Any embedded value using the jsonarray format parameter is
                // switched to xml to match the response format.
                responseW = responseW.Replace("&amp;dfmt=jsonarray", "&amp;dfmt=xml");
            }
            
            return responseW;

        }

        /// <summary>
        /// Forwards with empty service and super codes, so the four-argument overload falls back to
        /// the context's service code.
        /// </summary>
        public object MetadataDisplayListGet(string productCode, string tableCode)
        {
            return MetadataDisplayListGet("", productCode, "", tableCode);
        }

        public object MetadataDisplayListGet(string productCode, string superCode, string tableCode)
        {
            return MetadataDisplayListGet("", productCode, "", tableCode);
        }

        /// <summary>
        /// Returns the raw display list object to the script rather than serialized text. Returns
        /// null when the gateway cannot produce it.
        /// </summary>
        public object MetadataDisplayListGet(string serviceCode, string productCode, string superCode, string tableCode)
        {
            // The original serviceCode, which may be empty, goes into the constructor.
            // queryCmd.serviceCode is then overwritten below with the resolved value.
            galrarix.Query.Command.Item queryCmd = new galrarix.Query.Command.Item(galrarix.Query.QueryMode.Writeback, serviceCode, productCode, tableCode);

            // serviceCode is read through Length without a null test, so callers pass an empty
            // string rather than null.
            if (serviceCode.Length == 0)
            {
                serviceCode = context.serviceCode; //note: Will have been set by context if valid
            }
            queryCmd.serviceCode = serviceCode;

            Types.Writeback.DisplayList displayList;

            if (!context.gateway.writeback.GetDisplayList(context.userSessionID, queryCmd, out displayList))
            {
                return null;
            }

            return displayList;
        }

        /// <summary>
        /// The single-argument forms rely entirely on codes inside the payload. Empty product,
        /// super and table codes never override the payload's own codes (see DataListDetailsGet).
        /// </summary>
        public string Execute(Jint.Native.JsValue dataJs)
        {
            return Execute(dataJs, this.context.serviceCode, "", "", "");
        }

        public string Execute(string jsonOrXml)
        {
            return Execute(jsonOrXml, this.context.serviceCode, "", "", "");
        }

        public string Execute(Jint.Native.JsValue dataJs, string productCode, string tableCode)
        {
            return Execute(dataJs, this.context.serviceCode, productCode, "", tableCode);
        }

        public string Execute(string jsonOrXml, string productCode, string tableCode)
        {
            return Execute(jsonOrXml, this.context.serviceCode, productCode, "", tableCode);
        }

        public string Execute(Jint.Native.JsValue dataJs, string productCode, string superCode, string tableCode)
        {
            return Execute(dataJs, this.context.serviceCode, productCode, superCode, tableCode);
        }

        public string Execute(string jsonOrXml, string productCode, string superCode, string tableCode)
        {
            return Execute(jsonOrXml, this.context.serviceCode, productCode, superCode, tableCode);
        }

        /// <summary>
        /// Converts the script value to a .NET object and then to JSON text, so script callers and
        /// text callers share one path. A null or undefined value becomes an empty string.
        /// </summary>
        public string Execute(Jint.Native.JsValue dataJs, string serviceCode, string productCode, string superCode, string tableCode)
        {
            string jsonOrXml = "";

            if (dataJs != null && dataJs != Jint.Native.JsValue.Undefined)
            {
                jsonOrXml = Newtonsoft.Json.JsonConvert.SerializeObject(dataJs.ToObject());
            }

            return Execute(jsonOrXml, serviceCode, productCode, superCode, tableCode);
        }

        /// <summary>
        /// On either path the response format is chosen by ConvertResponse from the original
        /// request text, not from a flag.
        /// </summary>
        public string Execute(string jsonOrXml, string serviceCode, string productCode, string superCode, string tableCode)
        {
            Types.Writeback.DataList dataList;
            WritebackStatus statusJson;

            // Success leaves statusJson null and fills dataList. Failure does the reverse, with
            // statusJson holding the reason.
            if (!DataListDetailsGet(jsonOrXml, null, serviceCode, productCode, superCode, tableCode, out dataList, out statusJson))
            {
                //Here means status is already updated
                return statusJson.ConvertResponse(jsonOrXml);
            }

            Types.Writeback.StatusList statusList;

            // The gateway's return value is not checked. The outcome is read only from the
            // returned status list.
            context.gateway.writeback.Execute(
                    context.userSessionID,
                    dataList,
                    out statusList);


            statusJson = new WritebackStatus(statusList);

            return statusJson.ConvertResponse(jsonOrXml);
        }

        /// <summary>
        /// Batch calls take every product, super and table code from the individual batch items.
        /// Only the service code can be supplied from outside.
        /// </summary>
        public string ExecuteBatch(Jint.Native.JsValue dataJs)
        {
            return ExecuteBatch(dataJs, "");
        }

        public string ExecuteBatch(string jsonOrXml)
        {
            return ExecuteBatch(jsonOrXml, "");
        }

        public string ExecuteBatch(Jint.Native.JsValue dataJs, string serviceCode)
        {
            string jsonOrXml = "";

            if (dataJs != null && dataJs != Jint.Native.JsValue.Undefined)
            {
                jsonOrXml = Newtonsoft.Json.JsonConvert.SerializeObject(dataJs.ToObject());
            }

            return ExecuteBatch(jsonOrXml, serviceCode);
        }

        /// <summary>
        /// Parses the whole batch first, then builds and checks every item before anything is sent.
        /// A single bad item stops the batch with nothing written.
        /// </summary>
        public string ExecuteBatch(string jsonOrXml, string serviceCode)
        {
                       
            Types.Writeback.DataBatch dataBatch = new Types.Writeback.DataBatch();
            Types.Writeback.DataList dataList;
            WritebackStatus statusJson;

            WritebackBatch writebackBatch = new WritebackBatch();

            // ConvertToObject returns the parsed batch, which replaces the empty instance created
            // above.
            writebackBatch = writebackBatch.ConvertToObject(jsonOrXml);

            // Transaction settings apply to the batch as a whole and are copied before any items
            // are added.
            dataBatch.options.transactionActive = writebackBatch.transactionActive;
            dataBatch.options.transactionCustomID = writebackBatch.transactionCustomID;

            for (int i = 0; i < writebackBatch.items.Count; i++)
            {
                // Passes an empty string for the text and the already parsed item, so
                // DataListDetailsGet skips parsing. Its empty code arguments leave the item's own
                // codes in place.
                if (!DataListDetailsGet("", writebackBatch.items[i], serviceCode, "", "", "", out dataList, out statusJson))
                {
                    // Prefixes the zero-based index of the failing item. A bad mode in the third
                    // item gives "Batch: 2 Invalid mode …".
                    statusJson.errorMessage = "Batch: " + i.ToString() + " " + statusJson.errorMessage;
                    return statusJson.ConvertResponse(jsonOrXml);
                }
                else
                {
                    // Data lists are added in batch order, one per item.
                    dataBatch.Add(dataList);
                }
            }
                        
            Types.Writeback.StatusList statusList;
            
            // As in Execute, only the status list is used to build the response.
            context.gateway.writeback.ExecuteBatch(
                    context.userSessionID,
                    dataBatch,
                    out statusList);


            statusJson = new WritebackStatus(statusList);
            
            return statusJson.ConvertResponse(jsonOrXml);
        }

        /// <summary>
        /// Builds a gateway DataList from either raw JSON/XML text or a pre-parsed WritebackItem
        /// (passWbo takes precedence when not null). Argument codes are merged with payload codes,
        /// the display list is fetched, the mode is checked and mapped, each row's cells are placed
        /// in display-list order, and order-by and option values are applied. Returns false with
        /// statusJson set on failure.
        /// </summary>
        public bool DataListDetailsGet(string jsonOrXml, 
                                       WritebackItem passWbo, 
                                       string serviceCode, 
                                       string productCode, 
                                       string superCode, 
                                       string tableCode, 
                                       out Types.Writeback.DataList dataList, 
                                       out WritebackStatus statusJson)
        {
            // Whitespace-only service codes count as blank here. Null product, super and table
            // codes become empty strings so the Trim calls below are safe.
            if (serviceCode == null || serviceCode.Trim().Length == 0)
            {
                serviceCode = context.serviceCode;
            }

            if (productCode == null)
            {
                productCode = "";
            }

            if (superCode == null)
            {
                superCode = "";
            }

            if (tableCode == null)
            {
                tableCode = "";
            }
            
            // Both outputs are cleared so that every return path leaves them in a defined state.
            statusJson = null;

            dataList = null;

            WritebackItem jsonWriteback = new WritebackItem();

            // A passed item is used as is and changed in place, so a batch item's codes and mode
            // are updated on the caller's object too.
            if (passWbo != null)
            {
                jsonWriteback = passWbo;
            }
            else
            {
                jsonWriteback = jsonWriteback.ConvertToObject(jsonOrXml);
            }

            // A non-blank argument always wins; otherwise the payload's code is kept unless it is
            // blank. For example, payload "SALES" with argument "" keeps "SALES", while argument "
            // HR " replaces it with "HR". A kept payload code is not trimmed.
            if (jsonWriteback.productCode == null ||
                jsonWriteback.productCode.Trim().Length == 0 ||
                productCode.Trim().Length > 0)
            {
                jsonWriteback.productCode = productCode.Trim();
            }

            if (jsonWriteback.superCode == null ||
                jsonWriteback.superCode.Trim().Length == 0 ||
                superCode.Trim().Length > 0)
            {
                jsonWriteback.superCode = superCode.Trim();
            }

            if (jsonWriteback.tableCode == null ||
                jsonWriteback.tableCode.Trim().Length == 0 ||
                tableCode.Trim().Length > 0)
            {
                jsonWriteback.tableCode = tableCode.Trim();
            }

            // QueryMode.Writeback with the resolved product and table. This query exists only to
            // fetch the writeback display list, not to read data.
            galrarix.Query.Command.Item queryCmd = new galrarix.Query.Command.Item(galrarix.Query.QueryMode.Writeback, serviceCode, jsonWriteback.productCode, jsonWriteback.tableCode);

            if (serviceCode.Length == 0)
            {
                serviceCode = context.serviceCode; //note: Will have been set by context if valid
            }
            queryCmd.serviceCode = serviceCode;

            Types.Writeback.DisplayList displayList;

            // A failure here covers unknown product or table codes and anything else
            // GetDisplayList rejects. Its own status message is preferred over the generic one.
            if (!context.gateway.writeback.GetDisplayList(context.userSessionID, queryCmd, out displayList))
            {
                statusJson = new WritebackStatus();

                if (queryCmd.status != null)
                {
                    statusJson.errorMessage = queryCmd.status.message;
                }
                
                //Do not override status messages inside GetList
                if (statusJson.errorMessage == null || statusJson.errorMessage.Length == 0)
                { 
                    // The generic message quotes the method's arguments, not the codes resolved
                    // from the payload.
                    statusJson.errorMessage = "Invalid details in writeback JSON Product Code:" + productCode + " Table Code: " + tableCode + " Super Code: " + superCode;
                }

                return false;
            }

            // The DataList starts from the display list; the records and options are filled in
            // below.
            dataList = new Types.Writeback.DataList(displayList);

            bool supportedMode = false;

            // A missing or blank mode means Update.
            if (jsonWriteback.mode == null || jsonWriteback.mode.Trim().Length == 0)
            {
                jsonWriteback.mode = "Update";
            }

            //Mode support is case insensitive.
            //Validate: It tries to map the values the to given columns and makes sure the values are of the correct types. 
            //          Does not commit any data to the database.
            if (jsonWriteback.mode.Equals("Update", StringComparison.OrdinalIgnoreCase))
            {
                // Each mode test is case-insensitive. Update and Validate need an exact match,
                // while the Delete forms are prefix matches.
                supportedMode = true;
            }

            //Delete - Try to delete the data based on identity field, or if none unique indices

            if (jsonWriteback.mode.StartsWith("Delete", StringComparison.OrdinalIgnoreCase))
            {
                // Any mode beginning with Delete turns on delete mode. The two checks below can
                // add a narrower key rule on top of it.
                supportedMode = true;
                dataList.options.deleteMode = true;
            }

            //Delete-UniqueKeysOnly
            if (jsonWriteback.mode.StartsWith("Delete-UniqueKeysOnly", StringComparison.OrdinalIgnoreCase))
                {
                // Delete-UniqueKeysOnly and Delete-IdentityOnly exclude each other through the
                // else. Both have already set deleteMode above.
                supportedMode = true;
                dataList.options.deleteBasedUniqueKeysOnly = true;
            }

            //Delete-IdentityOnly
            else if (jsonWriteback.mode.StartsWith("Delete-IdentityOnly", StringComparison.OrdinalIgnoreCase))
            {
                supportedMode = true;
                dataList.options.deleteBasedIdentityOnly = true;
            }

            // Validate only sets validateOnly, so rows are still mapped and type-checked in full
            // without committing data.
            if (jsonWriteback.mode.Equals("Validate", StringComparison.OrdinalIgnoreCase))
            {
                supportedMode = true;
                dataList.options.validateOnly = true;
            }

            // If the query command carries a non-empty status message, that message is reported
            // instead of the invalid-mode text.
            if (supportedMode == false)
            {
                statusJson = new WritebackStatus();
                
                if (queryCmd.status != null)
                {
                    statusJson.errorMessage = queryCmd.status.message;
                }

                //Do not override status messages inside GetList
                if (statusJson.errorMessage == null || statusJson.errorMessage.Length == 0)
                {
                    statusJson.errorMessage = "Invalid mode " + jsonWriteback.mode + " in writeback JSON Product Code:" + productCode + " Table Code: " + tableCode + " Super Code: " + superCode;
                    statusJson.errorMessage += "\r\nValid values are Update, Validate, Delete, Delete-UniqueKeysOnly and Delete-IdentityOnly";
                }

                return false;
            }

            // The flag is copied from the payload member beakOnFirstError.
            dataList.options.breakOnFirstRowError = jsonWriteback.beakOnFirstError;

            Types.Writeback.DataRecordItem dataListRecord;
            // jsonColNo counts only visible display columns, starting at 0 on each row. It is the
            // number used in ipfN cell codes.
            int jsonColNo = 0;
            object valNull = null;
            bool colValSet = false;

            // Records are built in payload row order. Each gets one value per display-list item,
            // in display-list order, regardless of the order cells appear in.
            foreach (WritebackRowItem jsonRow in jsonWriteback.rows)
            {
                dataListRecord = new Types.Writeback.DataRecordItem();
                jsonColNo = -1;

                // Trace with items /Id (visible, numeric identity), /Name (visible), /Hidden (not
                // visible) and /Qty (visible), and cells Name and ipf2. /Id gets -1, /Name gets
                // the Name cell and /Hidden gets its fallback. /Qty is the third visible column,
                // numbered 2, so it gets the ipf2 cell.
                for (int i = 0; i < displayList.items.Count; i++)
                {
                    colValSet = false;

                    // Hidden columns are never matched against cells and always fall through to
                    // the defaults below.
                    if (displayList.items[i].visible == true)
                    {
                        jsonColNo = jsonColNo + 1; 
                        
                        // First pass: exact codePath match, or the cell code with a leading slash
                        // added, so "Name" matches "/Name". The first matching cell wins.
                        foreach (WritebackCelltem jsonCell in jsonRow.cells)
                        {
                            //Take field against codePath matching code for JSON payload.
                            if (displayList.items[i].codePath.Equals(jsonCell.code, StringComparison.OrdinalIgnoreCase) ||
                                displayList.items[i].codePath.Equals("/" + jsonCell.code, StringComparison.OrdinalIgnoreCase))
                            { 
                                colValSet = true;
                                dataListRecord.Add(jsonCell.value);
                                break;
                            }
                        }

                        //If not found by code, find matching ipf + column_position
                        if (colValSet == false)
                        {
                            // Second pass: positional code ipfN, where N is the zero-based index
                            // among visible columns only.
                            foreach (WritebackCelltem jsonCell in jsonRow.cells)
                            {
                                if (("ipf" + jsonColNo.ToString()).Equals(jsonCell.code, StringComparison.OrdinalIgnoreCase))
                                {
                                    colValSet = true;
                                    dataListRecord.Add(jsonCell.value);
                                    break;
                                }
                            }
                        }

                        //If not found by code, find matching codePath without forward slashes (required for ERP data columns)
                        if (colValSet == false)
                        {
                            // Third pass: codePath with every slash removed, so "/Order/Line"
                            // matches a cell coded "OrderLine".
                            foreach (WritebackCelltem jsonCell in jsonRow.cells)
                            {
                                if (displayList.items[i].codePath.Replace("/", "").Equals(jsonCell.code, StringComparison.OrdinalIgnoreCase))
                                {
                                    colValSet = true;
                                    dataListRecord.Add(jsonCell.value);
                                    break;
                                }
                            }
                        }

                    }

                    // Fallback order for an unmatched or hidden column: a non-empty default value,
                    // then null if nullable, then a value chosen by base type.
                    if (colValSet == false)
                    {
                        if (displayList.items[i].defaultValue.Length == 0)
                        {
                            if (displayList.items[i].isNullable == true)
                            {
                                dataListRecord.Add(valNull);
                            }
                            else if (displayList.items[i].dataTypeBase == galrarix.Schema.Field.CalDataTypeBase.Number)
                            {
                                // Non-nullable numeric columns without a default get -1 if they
                                // are identity columns and 0 otherwise.
                                if (displayList.items[i].isIdentity == true)
                                {
                                    dataListRecord.Add(-1);
                                }
                                else
                                {
                                    dataListRecord.Add(0);
                                }
                            }
                            else if (displayList.items[i].dataTypeBase == galrarix.Schema.Field.CalDataTypeBase.String)
                            {
                                // String and Date columns without a default and not nullable both
                                // receive an empty string.
                                dataListRecord.Add("");
                            }
                            else if (displayList.items[i].dataTypeBase == galrarix.Schema.Field.CalDataTypeBase.Date)
                            {
                                dataListRecord.Add("");
                            }
                        }
                        else
                        {
                            dataListRecord.Add(displayList.items[i].defaultValue);
                        }
                    }
                }

                // Each record is added even if no cell matched, in which case it holds only
                // fallback values.
                dataList.records.Add(dataListRecord);
            }

            // Sorting is applied only when the payload asks for it and at least one record exists.
            if (jsonWriteback.orderBy != null && jsonWriteback.orderBy.Count > 0 &&
                dataList.records.Count > 0)
            {
                // Holds 1-based visible column numbers, negated for descending. With visible
                // columns Id, Name, Qty, a descending Qty entry adds -3.
                List<int> orderByInts = new List<int>();

                foreach (WritebackOrderByItem jsonOb in jsonWriteback.orderBy)
                {
                    // At most three matched entries are kept. Entries that match no column are
                    // skipped and do not count toward the three.
                    if (orderByInts.Count >= 3)
                    {
                        break; //Only up to three order by columns permitted
                    }

                    // Unlike jsonColNo, this count is 1-based, so the first visible column is 1.
                    // That lets the sign carry the direction even for the first column.
                    int columnCount = 0;

                    for (int i = 0; i < displayList.items.Count; i++)
                    {
                        if (displayList.items[i].visible == true)
                        {
                            // Only visible columns are counted and matched, so hidden columns
                            // cannot be sorted on.
                            columnCount++;

                            //Ignore / characters on path so if prefixed with / like in JSON test file can be parsed ok
                            if (displayList.items[i].codePath.Equals(jsonOb.code, StringComparison.OrdinalIgnoreCase) ||
                                displayList.items[i].codePath.Equals("/" + jsonOb.code, StringComparison.OrdinalIgnoreCase) ||
                                displayList.items[i].codePath.Replace("/", "").Equals(jsonOb.code.Replace("/", ""), StringComparison.OrdinalIgnoreCase))
                            {
                                // Matching allows an exact codePath, a missing leading slash, or
                                // slashes ignored on both sides.
                                int columnNo = columnCount;

                                if (jsonOb.descending == true)
                                {
                                    columnNo = columnNo * -1;
                                }

                                orderByInts.Add(columnNo);
                                break;
                            }
                        }
                    }
                }

                // Sorting happens inside the DataList after all records have been added.
                dataList.OrderBy(orderByInts);
            }

            // Payload options are matched to display-list options by codePath, with or without a
            // leading slash. Payload options with no match are ignored.
            if (jsonWriteback.options != null && jsonWriteback.options.Count > 0)
            {
                foreach (WritebackColumnItem jsonOption in jsonWriteback.options)
                {
                    for (int i = 0; i < displayList.options.Count; i++)
                    {
                        colValSet = false;

                        if (displayList.options[i].codePath.Equals(jsonOption.code, StringComparison.OrdinalIgnoreCase) ||
                            displayList.options[i].codePath.Equals("/" + jsonOption.code, StringComparison.OrdinalIgnoreCase))
                        {
                            colValSet = true;
                            // The value is written onto the display list's option entry. When
                            // several payload options match the same entry, the last one wins.
                            displayList.options[i].value = jsonOption.value;
                            break;
                        }
                    }
                }
            }


            // Success leaves statusJson null.
            return true;
        }


        #endregion
    }

    /// <summary>
    /// One payload cell: a column code (codePath, slash-less codePath, or ipfN) and its raw value.
    /// Members are serialized code first, then value.
    /// </summary>
    [DataContract]
    public class WritebackCelltem
    {
        [DataMember(Order = 0)]
        public string code;

        [DataMember(Order = 1)]
        public object value;

        public WritebackCelltem(){}

        public WritebackCelltem(string code, object value)
        {
            this.code = code;
            this.value = value;
        }
    }

    [DataContract]
    public class WritebackRowItem
    {
        /// <summary>
        /// The cell list starts empty, so a row with no cells still maps, and every column falls
        /// back to its default.
        /// </summary>
        [DataMember]
        public List<WritebackCelltem> cells = new List<WritebackCelltem>();

        public WritebackRowItem() { }
    }

    /// <summary>
    /// Describes one field for metadata responses. The code and value members also carry payload
    /// options in DataListDetailsGet, where they are matched by code.
    /// </summary>
    [DataContract]
    public class WritebackColumnItem
    {
        [DataMember(Order = 0)]
        public string tableCode = "";

        [DataMember(Order = 1)]
        public int fieldNo = 0;

        [DataMember(Order = 2)]
        public string fieldCode = "";

        [DataMember(Order = 3)]
        public string fieldDesc = "";

        [DataMember(Order = 4)]
        public string fieldDescExt = "";

        [DataMember(Order = 5)]
        public string fieldGroup = "";

        [DataMember(Order = 6)]
        public string dataTypeBase = "";

        [DataMember(Order = 7)]
        public string dataType = "";

        [DataMember(Order = 8)]
        public int dataLength = 0;

        /// <summary>
        /// The @ only lets the keyword be used as an identifier, so the serialized member name is
        /// "default".
        /// </summary>
        [DataMember(Order = 9)]
        public string @default = "";

        [DataMember(Order = 10)]
        public bool isVisible = true;

        [DataMember(Order = 11)]
        public bool allowWriteback = true;

        [DataMember(Order = 12)]
        public bool isNullable = true;

        [DataMember(Order = 13)]
        public bool isIdentity = false;

        [DataMember(Order = 14)]
        public bool isUnique = false;

        [DataMember(Order = 15)]
        public bool isMandatory = false;

        [DataMember(Order = 16)]
        public bool isMultiline = false;

        [DataMember(Order = 17)]
        public bool isPassword = false;

        [DataMember(Order = 18)]
        public bool isReadOnly = false;

        [DataMember(Order = 19)]
        public bool isLookupDriver = false;

        [DataMember(Order = 20)]
        public bool isLookupTarget = false;

        [DataMember(Order = 21)]
        public string valueList = "";

        [DataMember(Order = 22)]
        public string sqlAttr = "";

        [DataMember(Order = 23)]
        public string lookupURL = "";

        /// <summary>
        /// Set from fieldCode by the row constructor, so metadata columns can be sent back as
        /// options matched by code.
        /// </summary>
        [DataMember(Order = 24)]
        public string code = "";

        /// <summary>
        /// Starts as the field's default value when one exists. Otherwise it stays null until a
        /// caller sets it.
        /// </summary>
        [DataMember(Order = 25)]
        public object value = null;

        public WritebackColumnItem()
        {

        }

        /// <summary>
        /// Fills the fields from one metadata result row. Cell j is paired with column j, and the
        /// column's unique code picks the field. Codes not listed here leave fields at their
        /// initial values.
        /// </summary>
        public WritebackColumnItem(galrarix.Query.Data.Results dsTableMetaFields, galrarix.Query.Data.RowItem row)
        {
            //Iterate through columns
            for (int j = 0; j < dsTableMetaFields.column.items.Count; j++)
            {
                galrarix.Query.Data.ColumnItem col = dsTableMetaFields.column.items[j];

                // Each column has its own try block. A null cell value (ToString on null throws)
                // or a missing cell leaves that single field unchanged, and the loop goes on to
                // the next column.
                try 
                {
                    object val = row.cell[j].value;

                    if (col.uniqueCode.Equals("TableCode", StringComparison.OrdinalIgnoreCase))
                    {
                        this.tableCode = val.ToString();
                    }
                    else if (col.uniqueCode.Equals("fieldNo", StringComparison.OrdinalIgnoreCase))
                    {
                        this.fieldNo = galrarix.Library.Data.ValInt(val);
                    }
                    else if (col.uniqueCode.Equals("fieldCode", StringComparison.OrdinalIgnoreCase))
                    {
                        // fieldCode sets both fieldCode and code.
                        this.fieldCode = val.ToString();
                        this.code = val.ToString();
                    }
                    else if (col.uniqueCode.Equals("fieldDesc", StringComparison.OrdinalIgnoreCase))
                    {
                        this.fieldDesc = val.ToString();
                    }
                    else if (col.uniqueCode.Equals("fieldDescExt", StringComparison.OrdinalIgnoreCase))
                    {
                        this.fieldDescExt = val.ToString();
                    }
                    else if (col.uniqueCode.Equals("fieldGroup", StringComparison.OrdinalIgnoreCase))
                    {
                        this.fieldGroup = val.ToString();
                    }
                    else if (col.uniqueCode.Equals("dataTypeBase", StringComparison.OrdinalIgnoreCase))
                    {
                        this.dataTypeBase = val.ToString();
                    }
                    else if (col.uniqueCode.Equals("dataType", StringComparison.OrdinalIgnoreCase))
                    {
                        this.dataType = val.ToString();
                    }
                    else if (col.uniqueCode.Equals("dataLength", StringComparison.OrdinalIgnoreCase))
                    {
                        this.dataLength = galrarix.Library.Data.ValInt(val);
                    }
                    else if (col.uniqueCode.Equals("defaultValue", StringComparison.OrdinalIgnoreCase))
                    {
                        // A non-empty default also becomes the initial value. An empty one leaves
                        // value null.
                        this.@default = val.ToString();

                        if (this.@default.Length > 0)
                        {
                            this.value = this.@default;
                        }
                    }
                    else if (col.uniqueCode.Equals("isVisible", StringComparison.OrdinalIgnoreCase))
                    {
                        // Flag columns go through Data.IsYes rather than a plain bool cast.
                        this.isVisible = galrarix.Library.Data.IsYes(val);
                    }
                    else if (col.uniqueCode.Equals("allowWriteback", StringComparison.OrdinalIgnoreCase))
                    {
                        this.allowWriteback = galrarix.Library.Data.IsYes(val);
                    }
                    else if (col.uniqueCode.Equals("isNullable", StringComparison.OrdinalIgnoreCase))
                    {
                        this.isNullable = galrarix.Library.Data.IsYes(val);
                    }
                    else if (col.uniqueCode.Equals("isIdentity", StringComparison.OrdinalIgnoreCase))
                    {
                        this.isIdentity = galrarix.Library.Data.IsYes(val);
                    }
                    else if (col.uniqueCode.Equals("isUnique", StringComparison.OrdinalIgnoreCase))
                    {
                        this.isUnique = galrarix.Library.Data.IsYes(val);
                    }
                    else if (col.uniqueCode.Equals("isMandatory", StringComparison.OrdinalIgnoreCase))
                    {
                        this.isMandatory = galrarix.Library.Data.IsYes(val);
                    }
                    else if (col.uniqueCode.Equals("isMultiline", StringComparison.OrdinalIgnoreCase))
                    {
                        this.isMultiline = galrarix.Library.Data.IsYes(val);
                    }
                    else if (col.uniqueCode.Equals("isPassword", StringComparison.OrdinalIgnoreCase))
                    {
                        this.isPassword = galrarix.Library.Data.IsYes(val);
                    }
                    else if (col.uniqueCode.Equals("isReadOnly", StringComparison.OrdinalIgnoreCase))
                    {
                        this.isReadOnly = galrarix.Library.Data.IsYes(val);
                    }
                    else if (col.uniqueCode.Equals("isLookupDriver", StringComparison.OrdinalIgnoreCase))
                    {
                        this.isLookupDriver = galrarix.Library.Data.IsYes(val);
                    }
                    else if (col.uniqueCode.Equals("isLookupTarget", StringComparison.OrdinalIgnoreCase))
                    {
                        this.isLookupTarget = galrarix.Library.Data.IsYes(val);
                    }
                    else if (col.uniqueCode.Equals("valueList", StringComparison.OrdinalIgnoreCase))
                    {
                        this.valueList = val.ToString();
                    }
                    else if (col.uniqueCode.Equals("sqlAttr", StringComparison.OrdinalIgnoreCase))
                    {
                        this.sqlAttr = val.ToString();
                    }
                    else if (col.uniqueCode.Equals("lookupURL", StringComparison.OrdinalIgnoreCase))
                    {
                        this.lookupURL = val.ToString();
                    }
                } 
                catch 
                { 

                }
            }
        }
    }

    /// <summary>
    /// One order-by request: a column code matched like cell codes, plus a descending flag.
    /// DataListDetailsGet turns each matched entry into a signed 1-based column number.
    /// </summary>
    [DataContract]
    public class WritebackOrderByItem
    {
        [DataMember(Order = 0)]
        public string code = "";

        /// <summary>
        /// False means ascending, which is also the order used when the flag is absent from the
        /// payload.
        /// </summary>
        [DataMember(Order = 1)]
        public bool descending = false;

        public WritebackOrderByItem()
        {

        }
    }
}
