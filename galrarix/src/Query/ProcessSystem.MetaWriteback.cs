/*
 * Turns the writeback field layout of one product table into SQL insert rows for a system query.
 * It first reads the /ProductCode, /SuperField, /TableCode and /Options filters into a local
 * Reference-mode query. It then checks any super field filter through a separate Process, fetches
 * the display list through WriteBack.Generic and writes one `insert into @twt` statement per
 * display item. The joined statements replace the [_sqlInsertBlock] placeholder in
 * queryMainDetails.sqlStatement.command. Every failure sets queryItem.status and returns false; an
 * exception is also counted in the query stats.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using System.Reflection;
using System.Security.Cryptography;
using Newtonsoft.Json;


namespace galrarix.Query
{
    // *************************************************************************************
    //
    // Process System
    //
    // 1.0 - Simple return of the system field cached stats and other like values
    //
    // *************************************************************************************
    public partial class ProcessSystem
    {
        // ---------------------------------------------------------------------------------
        //
        // 1.2 - Meata Data
        //
        // ---------------------------------------------------------------------------------
        public bool _MetaWritebackExecute(Guid userSessionID, Query.Command.Item queryItem, Query.Command.Objects.MainDetails queryMainDetails)
        {
            // Both start as "<ALL>". The super field has "<ALL>" removed when written, so with no
            // /SuperField filter each row gets an empty super field. tableCode is also reported in
            // the exception message.
            string tableCode = "<ALL>";
            string superField = "<ALL>";

            // The local query collects the resolved product, table and super field filter. The
            // caller's queryItem is only written to through its status.
            Query.Command.Item queryItemLocal = new Query.Command.Item();
            queryItemLocal.mode = Query.QueryMode.Reference;
            // When set, rows are built from the display list's options instead of its items.
            bool options = false;

            try
            {
                Schema.Product.Item productItem = null;

                // Filters are handled in list order, and productItem is only set by /ProductCode.
                // A /SuperField that comes before it is stored but adds no filter, and a
                // /TableCode before it fails. Each filter uses only its first value.
                foreach (Query.Command.FilterItem filterItem in queryItem.filter.items)
                {
                    if (filterItem.codePath.Equals("/ProductCode"))
                    {
                        if (!_core.product.FindCodeFuzzy(filterItem.items[0].value.Trim(), out productItem))
                        {
                            queryItem.status = new Status.Item(Status.Category.Error, "", "Invalid Product Code " + filterItem.items[0].value.Trim(), this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
                            return (false);
                        }
                        // The local query takes the code of the matched product, not the raw
                        // filter text.
                        queryItemLocal.productCode = productItem.code;
                    }
                    else if (filterItem.codePath.Equals("/SuperField"))
                    {
                        superField = filterItem.items[0].value.Trim();
                        // A filter is added only for a real value and only when the product has an
                        // active super field. Otherwise the value is kept just for the output
                        // rows.
                        if (productItem != null && superField.Length > 0 && !superField.Equals("<ALL>"))
                        {
                            if (productItem.superField != null && productItem.superField.active)
                            {
                                queryItemLocal.filter.Add(new Query.Command.FilterItem(productItem.superField.item.code, Query.Command.FilterOperator.IsLike, superField));
                            }
                        }
                    }
                    else if (filterItem.codePath.Equals("/TableCode"))
                    {
                        if (productItem == null)
                        {
                            queryItem.status = new Status.Item(Status.Category.Error, "", "Need Product Code before Table Code ", this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
                            return (false);
                        }
                        // "<ALL>" is stripped, so " <ALL> " becomes empty. An empty result records
                        // an error status but doesn't return, and the local query's tableCode
                        // stays unset.
                        tableCode = filterItem.items[0].value.Replace("<ALL>", "").Trim();
                        if (tableCode.Length == 0)
                        {
                            queryItem.status = new Status.Item(Status.Category.Error, "", "Set the Table Table Filter", this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
                        }
                        else queryItemLocal.tableCode = tableCode;
                    }
                    else if (filterItem.codePath.Equals("/Options"))
                    {
                        // The value is read with Library.Data.IsYes.
                        options = galrarix.Library.Data.IsYes(filterItem.items[0].value);
                    }
                }

                // A product is required even when no /ProductCode filter was present at all.
                if (productItem == null)
                {
                    queryItem.status = new Status.Item(Status.Category.Error, "", "Need Product Code filter", this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
                    return (false);
                }

                //  2.3
                if (queryItemLocal.filter.items.Count > 0)
                {
                    // The super field filter is the only filter the local query can hold, so a
                    // validation failure is reported as a bad super field value. The new Process
                    // copies this process's writebackMode.
                    Process processExploration = new Process(_core);
                    processExploration.writebackMode = _process.writebackMode;
                    if (!processExploration.Validate(queryMainDetails.userSession.ID, queryItemLocal, ValidLevel.All, ValidDetails.None))
                    {
                        queryItem.status = new Status.Item(Status.Category.Error, "", "Invalid Super Field Value '" + superField + "'", this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
                        return (false);
                    }
                }

                WriteBack.Generic writeBackGeneric = new WriteBack.Generic(_core);
                // This instance is replaced by the out argument of GetDisplayList.
                Types.Writeback.DisplayList writebackList = new Types.Writeback.DisplayList(queryItemLocal);

                if (!writeBackGeneric.GetDisplayList(userSessionID, queryItemLocal, out writebackList))
                {
                    // The local query's own status is preferred when the failing call set one;
                    // otherwise a generic message is used.
                    if (queryItemLocal.status.category != Status.Category.OK) queryItem.status = queryItemLocal.status;
                    else queryItem.status = new Status.Item(Status.Category.Error, "", "Invalid Super Field, Table code or other details", this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
                    return (false);
                }

                // The result container is rebuilt from scratch; the rows come from the SQL
                // command, not from this method.
                queryMainDetails.product = productItem;
                queryMainDetails.dataResults = new Data.Results();
                queryMainDetails.dataResults.row = new Query.Data.RowList();
                queryMainDetails.dataResults.debug = new Query.Data.Debug();

                // 2.5
                string tableDescription = tableCode;
                // The description is taken from the table held in the local query's details. If it
                // contains "{", it is passed through a Resolver and Table.Transfer. Any exception
                // is swallowed and leaves the raw table code, which may still be "<ALL>", as the
                // description.
                try
                {
                    Schema.Table.Item tableItem = ((Command.Objects.MainDetails)queryItemLocal.details).table;
                    tableDescription = tableItem.description.getText();
                    if (tableDescription.Contains("{"))
                    {
                        galrarix.Library.Resolver resolver = new galrarix.Library.Resolver(userSessionID, productItem, tableItem, queryItemLocal);

                        Types.Table.Item tableDescriptionTransform;
                        if (tableItem.Transfer(resolver, out tableDescriptionTransform))
                        {
                            tableDescription = tableDescriptionTransform.description;
                        }
                    }
                }
                catch { }

                // 2.6
                StringBuilder fieldsList = new StringBuilder(5000);
                // Starts at -1 because it is incremented before use, so the first row gets order
                // 0.
                int order = -1;

                if (options)
                {
                    // With options requested but none returned, the list is empty. No inserts are
                    // built and the placeholder is replaced by an empty string.
                    if (writebackList.options == null)
                    {
                        writebackList.items = new List<Types.Writeback.DisplayItem>();
                    }
                    else
                    {
                        writebackList.items = writebackList.options;
                    }
                }

                foreach (Types.Writeback.DisplayItem item in writebackList.items)
                {

                    order++;
                    // Each item becomes one insert whose values are positional. Their order here
                    // must match the columns of the @twt table declared in the command text.
                    fieldsList.Append("insert into @twt values(");

                    // 2.7
                    fieldsList.Append("N" + galrarix.Library.Data.QuoteProtect(productItem.code, "\'") + ",");
                    fieldsList.Append("N" + galrarix.Library.Data.QuoteProtect(productItem.description.getText(), "\'") + ",");
                    fieldsList.Append("N" + galrarix.Library.Data.QuoteProtect(superField.Replace("<ALL>", ""), "\'") + ",");
                    fieldsList.Append("N" + galrarix.Library.Data.QuoteProtect(writebackList.tableCode, "\'") + ",");
                    fieldsList.Append("N" + galrarix.Library.Data.QuoteProtect(tableDescription, "\'") + ",");
                    // The order number is written unquoted as a numeric column.
                    fieldsList.Append(order.ToString() + ",");
                    fieldsList.Append("N" + galrarix.Library.Data.QuoteProtect(item.codePath, "\'") + ",");
                    fieldsList.Append("N" + galrarix.Library.Data.QuoteProtect(item.description, "\'") + ",");
                    fieldsList.Append("N" + galrarix.Library.Data.QuoteProtect(item.descriptionExt, "\'") + ",");
                    fieldsList.Append("N" + galrarix.Library.Data.QuoteProtect(item.groupDescription, "\'") + ",");
                    fieldsList.Append("N" + galrarix.Library.Data.QuoteProtect(item.dataTypeBase.ToString(), "\'") + ",");
                    fieldsList.Append("N" + galrarix.Library.Data.QuoteProtect(item.dataType.ToString(), "\'") + ",");

                    // 2.8
                    if (item.scale == 0)
                    {
                        // With no scale, only the length is written, for example 50.
                        fieldsList.Append(item.length.ToString() + ",");
                    }
                    else
                    {
                        // Length and scale are joined as one decimal-looking value with the sign
                        // of the scale dropped. For example, length 18 and scale -2 give "18.2".
                        fieldsList.Append(item.length.ToString() + "." + (Math.Abs(item.scale)).ToString().Trim() + ",");
                    }

                    // 2.9
                    if (item.defaultValue.Trim().Equals("<ALL>"))
                    {
                        // A "<ALL>" default is written as an empty string rather than the marker
                        // itself.
                        fieldsList.Append("N" + galrarix.Library.Data.QuoteProtect("", "\'") + ",");
                    }
                    else
                    {
                        fieldsList.Append("N" + galrarix.Library.Data.QuoteProtect(item.defaultValue, "\'") + ",");
                    }

                    // 2.10
                    if (item.visible)
                    {
                        bool showField = true;
                        if (item.sqlFieldName.Contains("/*<"))
                        {
                            if (item.sqlFieldName.Contains("<WritebackModifiedDateTimeUTC>") || item.sqlFieldName.Contains("<WritebackModifiedDateTime>") || item.sqlFieldName.Contains("<WritebackUserModified>")) showField = false;
                            if (item.sqlFieldName.Contains("<WritebackCreatedDateTimeUTC>") || item.sqlFieldName.Contains("<WritebackCreatedDateTime>")) showField = false;
                            if (item.sqlFieldName.Contains("<WritebackUserModified>") || item.sqlFieldName.Contains("<WritebackCreatedDateTime>")) showField = false;
                        }
                        if (showField) fieldsList.Append("1,");
                        else fieldsList.Append("0,");
                    }
                    else { fieldsList.Append("0,"); }

                    // These flags are written as 1 or 0 in a fixed column order.
                    if (item.isWritebackField) { fieldsList.Append("1,"); } else { fieldsList.Append("0,"); }
                    if (item.isNullable) { fieldsList.Append("1,"); } else { fieldsList.Append("0,"); }
                    if (item.isIdentity) { fieldsList.Append("1,"); } else { fieldsList.Append("0,"); }
                    if (item.isUnique) { fieldsList.Append("1,"); } else { fieldsList.Append("0,"); }
                    // The mandatory column is 1 when either isMandatory or isValueRequired is set.
                    if (item.isMandatory || item.isValueRequired) { fieldsList.Append("1,"); } else { fieldsList.Append("0,"); }
                    // A multi-line field counts as such only when it has no lookup values.
                    if (item.isMulipleLine && item.lookupValueList.items.Count == 0) { fieldsList.Append("1,"); } else { fieldsList.Append("0,"); }

                    // A field is treated as a password when its SQL name carries the password tag,
                    // its code path starts with /Pwd or /Password, or its description starts or
                    // ends with "password" in any case. The flag also suppresses the lookup URL
                    // below.
                    bool lookupShowEnabled = false;
                    if (item.sqlFieldName.Contains("<WritebackPassword") 
                        || item.codePath.StartsWith("/Pwd", StringComparison.OrdinalIgnoreCase)|| item.codePath.StartsWith("/Password", StringComparison.OrdinalIgnoreCase)
                        || item.description.ToLower().StartsWith("password") || item.description.ToLower().EndsWith("password"))
                    {
                        lookupShowEnabled = true;
                        fieldsList.Append("1,");
                    }
                    else
                    { fieldsList.Append("0,"); }

                    // 2.11
                    if (item.isReadyOnly) { fieldsList.Append("1,"); } else { fieldsList.Append("0,"); }

                    if (item.sqlFieldName.Contains("<WritebackFilterDriver>"))
                    {
                        // The filter-driver column is 1 only when the driver tag is present and
                        // the ignore tag is absent.
                        if (!item.sqlFieldName.Contains("<WritebackFilterDriverIgnore>")) {  fieldsList.Append("1,"); }  else { fieldsList.Append("0,"); }
                    }
                    else { fieldsList.Append("0,");  }
                    
                    if (item.sqlFieldName.Contains("<WritebackFilterTarget>")) {  fieldsList.Append("1,"); } else { fieldsList.Append("0,"); }

                    string lookupValues = "";
                    // Lookup values become a JSON array with "<ALL>" codes skipped. For example,
                    // A/Alpha and B/Beta give
                    // [{"code":"A","description":"Alpha"},{"code":"B","description":"Beta"}]. An
                    // empty list gives an empty string, while a list of only "<ALL>" gives "[]".
                    if (item.lookupValueList != null && item.lookupValueList.items.Count > 0)
                    {

                        lookupValues = "";
                        foreach (Types.Writeback.LookupValueItem lookupValueItem in item.lookupValueList.items)
                        {
                            if (!lookupValueItem.code.Equals("<ALL>"))
                            {
                                if (lookupValues.Length > 0) lookupValues = lookupValues + ",";
                                lookupValues = lookupValues + "{\"code\":\"" + galrarix.Library.Strings.JSONEncode(lookupValueItem.code) + "\",\"description\":\"" + galrarix.Library.Strings.JSONEncode(lookupValueItem.description) + "\"}";
                            }
                        }
                        lookupValues = "[" + lookupValues + "]";
                    }


                    // 2.12
                    fieldsList.Append("N" + galrarix.Library.Data.QuoteProtect(lookupValues, "\'") + ",");

                    string lookupUrl = "";

                    if (item.hasLookup && !lookupShowEnabled)
                    {
                        // Each lookup gets its own clone of the local query, not the shared
                        // instance. The lookupId output is not used here.
                        Query.Command.Item queryItemLocalCloned = queryItemLocal.Clone();

                        string lookupId = "";

                        string lookupMatchCodePath = item.codePath;
                        // The field's own code path is passed as the match path, along with the
                        // row order.
                        _QueryLookupUrlCreate(order, productItem, queryItemLocalCloned, writebackList, item, lookupMatchCodePath, "", out lookupId, out lookupUrl);

                    }
                    // 2.13
                    fieldsList.Append("N" + galrarix.Library.Data.QuoteProtect(lookupUrl, "\'") + ",");
                    // The SQL field name is the last column, so no comma follows it; each
                    // statement ends with CRLF.
                    fieldsList.Append("N" + galrarix.Library.Data.QuoteProtect(item.sqlFieldName, "\'"));
                    fieldsList.Append(")\r\n");
                }

                // 2.14
                queryMainDetails.sqlStatement.command = queryMainDetails.sqlStatement.command.Replace("[_sqlInsertBlock]", fieldsList.ToString());

                // 2.15
                if (queryItem.debug)
                {
                    // The debug copy holds the command after the insert block was substituted.
                    if (queryMainDetails.dataResults.debug == null) { queryMainDetails.dataResults.debug = new Query.Data.Debug(); }
                    queryMainDetails.dataResults.debug.sqlCommand = queryMainDetails.sqlStatement.command;
                }
                // Success means the command text is ready; the rows themselves are not loaded
                // here.
                return true;
            }
            catch (Exception ex)
            {
                // An exception is recorded in the core query stats before the status is set.
                _core.stats.QueryStatsSet(true, 0, 0, 1);

                _SystemFieldDescriptionStateSet("DataSet", userSessionID, queryItem, queryMainDetails, "");
                // The table code is added to the exception text to show which table failed; it is
                // still "<ALL>" if no /TableCode filter was read.
                queryItem.status = new Status.Item(Status.Category.Error, "", ex.Message + "\r\nTable Code:" + tableCode, this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
                return (false);
            }
        }

    }
}
