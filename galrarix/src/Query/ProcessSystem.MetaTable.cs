/*
 * Answers special system queries from product schema and scheduler data instead of running a
 * normal SQL query. The metatable handler turns each matching table of one product into a result
 * row. The lookup builder turns a writeback display item into a lookup query with driver filters
 * and packs it into a DataSource URL. The scheduler handler checks a task's permissions and
 * password, then runs it in process or launches it as a command. The writeback list builds one SQL
 * insert per visible writeback table. Each method reports through queryItem.status and its bool
 * result, and the last two splice their text into a SQL command that must already be set.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Security.Cryptography.X509Certificates;
using System.Reflection;
using System.Text;
using System.Web.UI.WebControls;
using System.Xml.Schema;
using System.Xml.Serialization;
using System.Runtime.Serialization.Json;

using Newtonsoft.Json;

using galrarix.Library;
using galrarix.Query.Status;
using galrarix.Types.Scheduler;
using galrarix.Query.Command;
using galrarix.Eval;
using galrarix.Query.Library;
using galrarix.Query.Command.Objects;
using galrarix.Query.Data;
using galrarix.Schema.Product;
using galrarix.Schema.Table;
using galrarix.Types;

using galrarix.WriteBack;

namespace galrarix.Query
{
    // process query SQL instructions

    public partial class ProcessSystem
    {
        // special handler for metatables
        public bool _MetaTableExecute(Guid userSessionID, galrarix.Query.Command.Item queryItem, MainDetails queryMainDetails)
        {
            // "<ALL>" means every table of the product. It stays so unless a /TableCode filter
            // gives a non-empty value, and it is appended to the error text in the catch below.
            string tableCode = "<ALL>";
            string superFieldValue = "<ALL>";
            // The default "SR" matches the QueryMode.None set two lines down, and is echoed back
            // as the /QueryMode column.
            string queryMode = "SR";
            // productQuery is a separate query built only from the filters. It is used for
            // validation and as the resolver's query item, while queryItem remains the metatable
            // request whose outputs shape the rows.
            galrarix.Query.Command.Item productQuery = new galrarix.Query.Command.Item();
            productQuery.mode = galrarix.Query.QueryMode.None;
            try
            {
                galrarix.Schema.Product.Item productItem = null;
                // Filters are handled in list order and only the first value of each is read. So
                // /ProductCode must come before /TableCode, which is enforced, and before
                // /SuperField, which otherwise is only echoed and never becomes a product filter.
                foreach (galrarix.Query.Command.FilterItem filterItem in queryItem.filter.items)
                {
                    // productCode
                    if (filterItem.codePath.Equals("/ProductCode"))
                    {
                        // FindCodeFuzzy resolves the supplied text to a product, and productQuery
                        // takes the product's own code rather than the text given. If several
                        // /ProductCode filters appear, the last one wins.
                        if (_core.product.FindCodeFuzzy(filterItem.items[0].value.Trim(), out productItem) == false)
                        {
                            // The trimmed value supplied by the caller is quoted in the message so
                            // the caller can see what failed to match.
                            queryItem.status = new Status.Item(Status.Category.InvalidFilterValue, "", "Invalid Product Code " + filterItem.items[0].value.Trim(), this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
                            return false;
                        }
                        productQuery.productCode = productItem.code;
                    }
                    // queryMode
                    else if (filterItem.codePath.Equals("/QueryMode"))
                    {
                        // The comparisons ignore case, and RF and LK both map to Lookup. An
                        // unrecognised string leaves the mode unchanged but is still echoed
                        // verbatim in the /QueryMode column.
                        queryMode = filterItem.items[0].value.Trim();
                        if (queryMode.Equals("SR", StringComparison.OrdinalIgnoreCase)) { productQuery.mode = galrarix.Query.QueryMode.None; }
                        else if (queryMode.Equals("DR", StringComparison.OrdinalIgnoreCase)) { productQuery.mode = galrarix.Query.QueryMode.Detail; }
                        else if (queryMode.Equals("AG", StringComparison.OrdinalIgnoreCase)) { productQuery.mode = galrarix.Query.QueryMode.Aggregation; }
                        else if (queryMode.Equals("RF", StringComparison.OrdinalIgnoreCase)) { productQuery.mode = galrarix.Query.QueryMode.Lookup; }
                        else if (queryMode.Equals("LK", StringComparison.OrdinalIgnoreCase)) { productQuery.mode = galrarix.Query.QueryMode.Lookup; }
                        else if (queryMode.Equals("WB", StringComparison.OrdinalIgnoreCase)) { productQuery.mode = galrarix.Query.QueryMode.Writeback; }
                    }
                    // superFieldValue
                    else if (filterItem.codePath.Equals("/SuperField"))
                    {
                        superFieldValue = filterItem.items[0].value.Trim();
                        // The super field becomes a real equality filter only when the product is
                        // known, the value is non-empty and not "<ALL>", and the product's
                        // superField exists and is active. Otherwise the value is only echoed in
                        // the output.
                        if ((productItem != null) && !superFieldValue.Length.Equals(0) && !superFieldValue.Equals("<ALL>"))
                        {
                            if ((productItem.superField != null) && productItem.superField.active)
                            {
                                productQuery.filter.Add(new FilterItem(productItem.superField.item.code, FilterOperator.Equal, superFieldValue));
                            }
                        }
                    }
                    // tableCode
                    else if (filterItem.codePath.Equals("/TableCode"))
                    {
                        // A table code is only meaningful within a product, so a /TableCode filter
                        // reached before /ProductCode ends the request here.
                        if (productItem == null)
                        {
                            queryItem.status = new Status.Item(Status.Category.InvalidFilterValue, "", "Need Product Code before Table Code ", this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
                            return false;
                        }

                        tableCode = filterItem.items[0].value.Trim();
                        // An empty table code falls back to all tables and leaves
                        // productQuery.tableCode unset, so validation below takes the filter-only
                        // branch.
                        if (tableCode.Length.Equals(0)) { tableCode = "<ALL>"; }
                        else { productQuery.tableCode = tableCode; }
                    }
                }
                // check 
                if (productItem == null)
                {
                    // This is also reached when the filter list is empty, because productItem is
                    // only set by a /ProductCode filter.
                    queryItem.status = new Status.Item(Status.Category.InvalidFilterValue, "", "Need Product Code filter", this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
                    return false;
                }

                // validate filter fields - if fields are invalid queries will throw errors
                if (!(productQuery.tableCode.Length.Equals(0) || productQuery.tableCode.Equals("<ALL>")))
                {
                    // The validating Process copies writebackMode from the current _process, so
                    // the table and filter checks run under the same writeback setting as this
                    // request.
                    Process productProcess = new Process(_core);
                    // copy
                    productProcess.writebackMode = _process.writebackMode;
                    // In this branch the return value of Validate is not inspected. Only the
                    // filter-only branch below turns a failed validation into a status.
                    productProcess.Validate(queryMainDetails.userSession.ID, productQuery, ValidLevel.FiltersManditory, ValidDetails.None);
                }
                else if (productQuery.filter.items.Count > 0)
                {
                    Process productProcess = new Process(_core);
                    // copy
                    productProcess.writebackMode = _process.writebackMode;
                    // The only filter productQuery can hold here is the super-field equality added
                    // above. That is why a failure at FiltersAll level is reported as an invalid
                    // super field value.
                    if (!productProcess.Validate(queryMainDetails.userSession.ID, productQuery, ValidLevel.FiltersAll, ValidDetails.None))
                    {
                        queryItem.status = new galrarix.Query.Status.Item(Status.Category.InvalidFilterValue, "", "Invalid Super Field Value '" + superFieldValue + "'", this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
                        return false;
                    }
                }

                // save product
                queryMainDetails.product = productItem;
                // data
                queryMainDetails.dataResults = new Data.Results();
                // Fresh results and an empty row list are created, so the rows appended in the
                // table loop are the only content returned.
                queryMainDetails.dataResults.row = new RowList();
                queryMainDetails.dataResults.debug = new Data.Debug();
                // The resolver is given the product and the internal query before the loop.
                // Description texts and suppress conditions are then evaluated against them;
                // _tableItem is set per table inside the loop.
                _resolver._productItem = productItem;
                _resolver._queryItem = productQuery;
                // get current user session product
                galrarix.Server.UserSession.Item userSession;
                // If the session is not found, _userSessionProductItem keeps whatever value it
                // already held.
                if (productItem.core.server.userSession.FindID(queryMainDetails.userSession.ID, out userSession))
                {
                    // The session's own product entry is matched by the product's mountID rather
                    // than its code.
                    userSession.product.FindMountID(productItem.mountID, out _resolver._userSessionProductItem);
                }

                // process tables
                bool needsReadColumns = false;
                // Each matching table yields exactly one row, in the order of the product's table
                // list.
                foreach (galrarix.Schema.Table.Item tableItem in productItem.table.items)
                {
                    // A table matches on "<ALL>", on its code ignoring case, or on its numeric ID
                    // as text. For example, a tableCode of "12" selects the table whose ID is 12.
                    if (tableCode.Equals("<ALL>") ||
                        tableItem.code.Equals(tableCode, StringComparison.OrdinalIgnoreCase) ||
                        tableItem.ID.ToString().Equals(tableCode, StringComparison.OrdinalIgnoreCase))
                    {
                        // save table
                        _resolver._tableItem = tableItem;

                        // load output fields
                        RowItem rowResult = new RowItem();
                        // Only the description branches below assign descriptionText, and it is
                        // reset for each table.
                        string descriptionText = "";
                        // Cells are added in output order, so column n of the row corresponds to
                        // the nth recognised output item of queryItem.output.
                        foreach (galrarix.Query.Command.OutputItem outputItem in queryItem.output.items)
                        {
                            // metatable / metacolumn
                            if (outputItem.codePath.Equals("/ProductCode"))
                            {
                                // productItem.code is the resolved code, which may differ from the
                                // text given in the filter.
                                rowResult.Add(productItem.code);
                            }
                            else if (outputItem.codePath.Equals("/QueryMode"))
                            {
                                // This returns the raw text of the filter, not the QueryMode enum
                                // it was mapped to.
                                rowResult.Add(queryMode);
                            }
                            else if (outputItem.codePath.Equals("/SuperField"))
                            {
                                // This is the value as given, so "<ALL>" or an empty string appear
                                // here unchanged.
                                rowResult.Add(superFieldValue);
                            }
                            else if (outputItem.codePath.Equals("/TableCode"))
                            {
                                rowResult.Add(tableItem.code);
                            }
                            else if (outputItem.codePath.Equals("/TableId"))
                            {
                                // The ID is rendered as text, the same form the table filter above
                                // accepts.
                                rowResult.Add(tableItem.ID.ToString());
                            }
                            else if (outputItem.codePath.Equals("/Description"))
                            {
                                // Description text is evaluated with the resolver, so expressions
                                // in it can refer to the current product and table.
                                try
                                {
                                    // If evaluation with the resolver throws, the catch falls back
                                    // to the plain getText() form. /DescriptionExt below follows
                                    // the same pattern.
                                    descriptionText = tableItem.description.getText(this._resolver);
                                    rowResult.Add(descriptionText);
                                }
                                catch
                                {
                                    // Any exception from the resolver path lands here. Only the
                                    // plain text is returned and the error is not reported.
                                    rowResult.Add(tableItem.description.getText());
                                }
                            }
                            else if (outputItem.codePath.Equals("/DescriptionExt"))
                            {
                                // return ext description if valid, normal otherwise
                                try { descriptionText = tableItem.descriptionExt.getText(this._resolver); rowResult.Add(descriptionText); }
                                catch { rowResult.Add(tableItem.descriptionExt.getText()); }
                            }
                            else if (outputItem.codePath.Equals("/Visible"))
                            {
                                // determine visible flag
                                bool metaTablevisible = tableItem.visible;
                                // check suppressCondition
                                if ((tableItem.behaviour != null) && (tableItem.behaviour.suppressCondition.Length > 0))
                                {
                                    // When the suppress condition parses to true, the table is
                                    // hidden. A condition that throws is ignored, leaving the
                                    // table's own visible flag in place.
                                    try { if (this._resolver.ParseCondition(tableItem.behaviour.suppressCondition)) { metaTablevisible = false; } }
                                    catch { }
                                }
                                // remove all non-writeback tables that do not have writeback visibility
                                if (productQuery.mode == galrarix.Query.QueryMode.Writeback)
                                {
                                    // A writeback query hides every table without allowWriteBack,
                                    // whatever its visible flag or suppress condition says.
                                    if (!tableItem.behaviour.allowWriteBack) { metaTablevisible = false; }
                                }
                                // return updated flag
                                rowResult.Add(metaTablevisible);
                            }
                            else if (outputItem.codePath.Equals("/AllowWriteBack"))
                            { rowResult.Add(tableItem.behaviour.allowWriteBack); }
                            else if (outputItem.codePath.Equals("/HideCondition"))
                            { rowResult.Add(tableItem.behaviour.suppressCondition); }
                            else if (outputItem.codePath.Equals("/Category"))
                            { rowResult.Add(tableItem.category.ToString()); }
                            else if (outputItem.codePath.Equals("/Comments"))
                            { rowResult.Add(tableItem.comment); }
                            else if (outputItem.codePath.Equals("/CodeDisplay"))
                            { rowResult.Add(tableItem.codeDisplay); }
                            else if (outputItem.codePath.Equals("/TableSqlName"))
                            { rowResult.Add(tableItem.sql.name); }
                            else if (outputItem.codePath.Equals("/TableOriginalSqlName"))
                            { rowResult.Add(tableItem.sql.orginal.name); }
                            else if (outputItem.codePath.Equals("/TableOriginalSchemaName"))
                            { rowResult.Add(tableItem.sql.orginal.schema); }
                            else if (outputItem.codePath.Equals("/WritebackMode"))
                            { rowResult.Add(tableItem.writeback.mode); }
                            else if (outputItem.codePath.Equals("/WritebackSqlRecord"))
                            { rowResult.Add(tableItem.writeback.sqlRecord); }
                            else if (outputItem.codePath.Equals("/WritebackSqlDelete"))
                            { rowResult.Add(tableItem.writeback.sqlDelete); }
                            else if (outputItem.function == OutputFunction.Expression)
                            { rowResult.Add(null); needsReadColumns = true; }
                        }
                        // output row filled with nulls - read expressions at once
                        if (needsReadColumns)
                        {
                            // A null cell is added for each Expression output, and
                            // _ReadRowsExpression then fills those cells for this row.
                            // needsReadColumns is declared outside the table loop and never reset,
                            // so once set it applies to every later table row too.
                            this._process._ReadRowsExpression(queryItem, queryMainDetails, rowResult, false, false);
                        }
                        // The row is appended after its expressions are filled, so each stored row
                        // is already complete.
                        queryMainDetails.dataResults.row.items.Add(rowResult);
                    }
                }

                // readcolumns output
                if (this._process.ReadColumns(queryItem) == false) { galrarix.Access.DataReaderClose(queryMainDetails.sqlStatement.conn, queryMainDetails.sqlStatement.dr); return false; }

                // processed all rows, cleanup 
                if (_evalSharedObjects.CurrentRowSubQuery.Count > 0)
                { _evalSharedObjects.CurrentRowSubQuery.Clear(); _evalSharedObjects.PreviousRowSubQuery.Clear(); }

                // clean up
                queryItem.status.category = Status.Category.OK;
                // Before this point, ReadColumns has built the column list and the per-row
                // subquery caches in _evalSharedObjects have been cleared.
                return true;
            }

            catch (Exception e)
            {
                // The table code in force is added to the exception message to show which table
                // selection was being processed.
                queryItem.status = new galrarix.Query.Status.Item(galrarix.Query.Status.Category.ErrorInternal, "", e.Message + "\r\n" + tableCode, this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
                return false;
            }
            finally
            {
                // The finally block closes the data reader on every exit, including the early
                // returns. Errors during the close are swallowed so they cannot replace the
                // method's result.
                try { galrarix.Access.DataReaderClose(queryMainDetails.sqlStatement.conn, queryMainDetails.sqlStatement.dr); }
                catch { }
            }
        }

        // special handler for fake lookups
        public void _QueryLookupUrlCreate(int index, galrarix.Schema.Product.Item productItem, galrarix.Query.Command.Item lookupQueryItem, galrarix.Types.Writeback.DisplayList displayList, galrarix.Types.Writeback.DisplayItem displayItem, string fieldTag, string languageCode,
            out string filterDriverParms, out string lookupBaseQueryUrl)
        {
            // base query
            string baseUrl = Library.Publish.UrlBase("") + "DataSource";
            // Both out values start empty and are filled only at the end, after the lookup query
            // has been rebuilt.
            filterDriverParms = "";
            lookupBaseQueryUrl = "";

            // need to set table code for looksupfields
            string[] codeParts = displayItem.codePath.Split('/');
            // The filter path starts as the display item's full code path. It loses its leading
            // table segment when the table is taken from the path.
            string lookUpFilterPath = displayItem.codePath;
            // /TestTables/TestLHColumnLU/LookupParams
            if (displayItem.codePath.StartsWith("/") && (codeParts.Length > 2) && !displayItem.codePath.StartsWith("/" + lookupQueryItem.tableCode + "/"))
            {
                // For example, "/TestTables/TestLHColumnLU/LookupParams" splits into "",
                // "TestTables" and so on. The path is not already under the lookup table, so
                // tableCode becomes "TestTables" and the filter path becomes
                // "/TestLHColumnLU/LookupParams".
                lookupQueryItem.tableCode = codeParts[1];
                // The segment is removed before any "*" suffix is trimmed. A segment such as
                // "TestSubsequent*1" is therefore stripped from the path in full, and only then is
                // the table code cut back to "TestSubsequent".
                lookUpFilterPath = lookUpFilterPath.Replace("/" + lookupQueryItem.tableCode + "/", "/");

                // could be TestSubsequent*1:TestLHColumnLU:OriginalCode:TestLHColumnLU:OriginalCode:/TestSubsequent/TestLHColumnLU/OriginalCode
                if (lookupQueryItem.tableCode.Contains("*"))
                { lookupQueryItem.tableCode = Strings.MidZ(lookupQueryItem.tableCode, 0, lookupQueryItem.tableCode.IndexOf("*")); }

                // set hints to handle any lookup parms
                if (displayItem.lookupParams != null && displayItem.lookupParams.Length > 0)
                {
                    // Options are created on demand. The hints are replaced, not appended to, with
                    // the display item's lookup parameters wrapped in a LookupParams element.
                    if (lookupQueryItem.options == null) { lookupQueryItem.options = new galrarix.Query.Command.Options(); }
                    lookupQueryItem.options.hints = "<LookupParams>" + displayItem.lookupParams + "</LookupParams>";
                }
            }

            // only set filter if writeback option enabled
            int inputIndex = -1;
            // writebackFilter first holds only the last path segment, which is used as a non-empty
            // test. It is then replaced by the full driver path.
            string writebackFilter = "";
            // Any exception during the scan stops it but keeps the filters already added, and the
            // URL is still built from them.
            try
            {
                // Only items marked as a writeback filter target collect driver filters from
                // earlier display items.
                if (displayItem.sqlFieldName.Contains("<WritebackFilterTarget>"))
                {
                    foreach (galrarix.Types.Writeback.DisplayItem scanDisplayItem in displayList.items)
                    {
                        // inputIndex is the zero-based position of the scanned item, so the scan
                        // only considers items before position index. The same number becomes the
                        // ipf suffix in the driver parameters.
                        inputIndex++;
                        if (inputIndex >= index) { break; }

                        // check for ancestors
                        if (scanDisplayItem.sqlFieldName.Contains("<WritebackFilterDriver>") && scanDisplayItem.codePath.Contains("/"))
                        {
                            // This takes the text from the last "/" onward. For example,
                            // "/TestTables/Code" gives "/Code".
                            writebackFilter = Strings.MidZ(scanDisplayItem.codePath, scanDisplayItem.codePath.LastIndexOf("/"), 1000);
                            Schema.Table.Item lookupTableItem;
                            // The first driver that fails this check, or the parent test below,
                            // ends the whole scan with break rather than moving on to the next
                            // item.
                            if (writebackFilter.Length == 0 || !productItem.table.FindCode(lookupQueryItem.tableCode, out lookupTableItem)) { break; }

                            // is parant a child table
                            bool foundParentTable = false;
                            // A driver counts as a parent when a Field-category column of the
                            // lookup table links, via linkID, to a table whose code starts the
                            // driver's path.
                            foreach (Schema.Field.Item fieldItem in lookupTableItem.field.items)
                            {
                                if (fieldItem.category == Schema.Field.Category.Field)
                                {
                                    galrarix.Schema.Table.Item fieldTable;
                                    if (productItem.table.FindID(fieldItem.linkID, out fieldTable) && scanDisplayItem.codePath.StartsWith("/" + fieldTable.code + "/"))
                                    { foundParentTable = true; break; }
                                }
                            }

                            // parent not found
                            if (!foundParentTable) { break; }

                            // filter can curently reference any writeback field in the sequenece that can be configured
                            // /*=ipf1
                            // /TestTables/*=ipf2
                            // /TestSuppliers/TestTables/*=ipf3

                            // use the complete path in output
                            writebackFilter = scanDisplayItem.codePath;

                            // filter
                            galrarix.Query.Command.FilterItem filterItem = new galrarix.Query.Command.FilterItem(writebackFilter, FilterOperator.Equal, "<ALL>");
                            // The filter is an equality on the driver's full path with the value
                            // "<ALL>" and no special behaviour. Its name is the path with invalid
                            // characters groomed out.
                            filterItem.op = galrarix.Query.Command.FilterOperator.Equal;
                            filterItem.attributes.behaviour = FilterBehaviour.None;
                            filterItem.name = Strings.CodeGroomForInvalidChars(writebackFilter);
                            lookupQueryItem.filter.Add(filterItem);

                            // driver url
                            if (filterDriverParms.Length > 0) { filterDriverParms = filterDriverParms + ","; }
                            // For example, a driver "/TestTables/Code" at position 2 adds
                            // "TestTablesCode=ipf2". Several drivers are joined with commas.
                            filterDriverParms = filterDriverParms + writebackFilter.Replace("/", "") + "=ipf" + inputIndex.ToString();

                        }
                    }
                }
            }
            catch
            { }

            // the return
            lookupQueryItem.filter.Add(new galrarix.Query.Command.FilterItem(lookUpFilterPath, FilterOperator.Equal, "<ALL>"));

            // clear all output
            lookupQueryItem.output.Clear();

            // <WritebackContext/>
            if (lookupQueryItem.options == null) { lookupQueryItem.options = new galrarix.Query.Command.Options(); }
            // The WritebackContext hint is appended only when absent, so calling this again on the
            // same query item does not duplicate it.
            if (!lookupQueryItem.options.hints.Contains("<WritebackContext/>")) { lookupQueryItem.options.hints += "<WritebackContext/>"; }

            // create one query modules to use
            string query = "_Q" + galrarix.Library.Data.EncryptTripleDES("<LOOKUP_QUERY_KEY>", lookupQueryItem.SerializeStringWrite(true, true));
            // url encode for & amp; 
            query = galrarix.Engine.Library.Url.EncodeURL(query);
            // create ipf filterdriver url
            lookupBaseQueryUrl = baseUrl + "?query=" + query;
            // lookupindex points at the last filter, which is the return filter added above. For
            // example, two driver filters plus the return filter give lookupindex=2.
            lookupBaseQueryUrl = lookupBaseQueryUrl + "&qmode=lookup&lookupcode=" + fieldTag + "&lookupindex=" + (lookupQueryItem.filter.items.Count - 1).ToString();
            // The lookup is requested in writeback mode, with a lookup limit of 0 and a jsonarray
            // data format.
            lookupBaseQueryUrl = lookupBaseQueryUrl + "&lookupMode=wb&lookuplimit=0&dfmt=jsonarray";
            // The language parameter is only added when a code is given, so an empty code leaves
            // the URL without it.
            if (languageCode.Length > 0) { lookupBaseQueryUrl = lookupBaseQueryUrl + "&language=" + languageCode; }
        }

        // special handler for scheduler tasks
        public bool _SystemScheduleExecuteTask(Guid userSessionID, galrarix.Query.Command.Item queryItem, bool validateMode, galrarix.Query.Command.Objects.MainDetails queryMainDetails, galrarix.Query.Data.Results dataResults)
        {
            // These values are declared outside the try, although only the try body reads them.
            // uniqueCode is reported in every permission message.
            string uniqueCode = ""; string passwordDESenc = ""; string executeMode = "";
            try
            {
                // locals
                string sqlFilter = "";

                // locate base task
                uniqueCode = queryItem.filter.FindCodePathValue("/UniqueCode", 0, 0, "").Trim();
                // The supplied password is passed through ProtectedContentDecode before it is
                // compared with the task's stored value.
                passwordDESenc = Misc.ProtectedContentDecode(queryItem.filter.FindCodePathValue("/PasswordDESenc", 0, 0, "")).Trim();
                // With no /ExecuteMode filter the mode is "A". Any value starting with "S",
                // ignoring case, runs the task in process; everything else launches an external
                // /task command.
                executeMode = queryItem.filter.FindCodePathValue("/ExecuteMode", 0, 0, "A").Trim();
                galrarix.Types.Scheduler.TaskItem taskItem = new TaskItem();
                string dummy = "";
                // The task is looked up by its unique code alone. An unknown code ends the request
                // with InvalidMode.
                if (!galrarix.Query.Library.Scheduler.Find(_core, uniqueCode, "", out taskItem, out dummy))
                {
                    queryItem.status = new galrarix.Query.Status.Item(galrarix.Query.Status.Category.InvalidMode, "", "Invalid Task Unique Code " + uniqueCode, "");
                    return false;
                }
                // Query execution must be enabled on the task itself, whatever password is
                // supplied.
                if (!taskItem.allowQueryExecute)
                {
                    queryItem.status = new galrarix.Query.Status.Item(galrarix.Query.Status.Category.InvalidMode, "", "Permissions - Task Allow Query Execute not enabled " + uniqueCode, "");
                    return false;
                }
                // check password
                if (taskItem.allowQueryPwd.Length > 0)
                {
                    // A task with a stored password requires that value to decode and then equal
                    // the supplied value exactly, with an ordinal, case-sensitive comparison. A
                    // stored value that fails to decode is reported as an invalid password.
                    string checkPasswordDESenc = "";
                    try
                    {
                        checkPasswordDESenc = galrarix.Library.Data.DecryptTripleDES("<TASK_PASSWORD_KEY>", taskItem.allowQueryPwd);
                    }
                    catch
                    {
                        queryItem.status = new galrarix.Query.Status.Item(galrarix.Query.Status.Category.InvalidMode, "", "Permissions - Invalid Task Execute password on " + uniqueCode, "");
                        return false;
                    }

                    if (!checkPasswordDESenc.Equals(passwordDESenc))
                    {
                        queryItem.status = new galrarix.Query.Status.Item(galrarix.Query.Status.Category.InvalidMode, "", "Permissions - Invalid Task Execute password on " + uniqueCode, "");
                        return false;
                    }
                }
                else if (passwordDESenc.Length > 0)
                {
                    // Supplying a password for a task that has none is also rejected, so a caller
                    // cannot assume a password is simply ignored.
                    queryItem.status = new galrarix.Query.Status.Item(galrarix.Query.Status.Category.InvalidMode, "", "Permissions - Invalid Task Execute password on " + uniqueCode, "");
                    return false;
                }

                // valueExecute stays empty unless the in-process branch actually runs. In that
                // case it becomes the elapsed seconds or "ERROR".
                string valueExecute = "";
                // load any parameters
                List<string> sourceParamList = new List<string>();
                // Each non-blank line of the task parameters fills one slot. "name=value" records
                // the name, while "_Expression(" lines and lines without "=" after position 0
                // record "!" as not settable. For example, "a=1", "_Expression(x)", "=3", "b=2"
                // give a, !, !, b.
                if (Strings.GroomWhiteSpace(taskItem.Parameters.Trim()).Length > 0)
                {
                    foreach (string srcParm in Strings.GroomCrLfForTextBox(taskItem.Parameters).Replace("\r\n", "\n").Split('\n'))
                    {
                        // Blank lines are skipped and not counted, so the /Pn numbering follows
                        // only the non-blank lines.
                        if (srcParm.Trim().Length == 0) { continue; }
                        if (srcParm.Trim().StartsWith("_Expression(")) { sourceParamList.Add("!"); continue; }
                        int parmIndex = srcParm.IndexOf("=");
                        if (parmIndex <= 0) { sourceParamList.Add("!"); }
                        else
                        {
                            string varCode = Strings.MidZ(srcParm, 0, parmIndex).Trim();
                            sourceParamList.Add(varCode);
                        }
                    }
                }

                // Both branches apply the same /P1 to /P20 parameter rules. They differ only in
                // how the collected arguments are run.
                if (executeMode.StartsWith("S", StringComparison.OrdinalIgnoreCase))
                {
                    // scheduler task command
                    string startCommand = "";
                    // insert any parameters
                    for (int pi = 1; pi <= 20; pi++)
                    {
                        // "<!!!>" is the default for an absent filter, so missing /Pn indices are
                        // skipped and gaps are allowed.
                        string paramValue = queryItem.filter.FindCodePathValue("/P" + pi.ToString(), 0, 0, "<!!!>");
                        if (paramValue.Equals("<!!!>")) { continue; }

                        // validate
                        if (pi > sourceParamList.Count) { queryItem.status = new Status.Item(Status.Category.InvalidMode, "", "Invalid Task filter parameter index " + pi.ToString() + " Task: " + uniqueCode + " only has " + sourceParamList.Count.ToString() + " parameters", ""); return false; }
                        // Setting a slot past the end of the list, or one marked "!", rejects the
                        // whole request before anything runs.
                        if (sourceParamList[pi - 1].Equals("!")) { queryItem.status = new Status.Item(Status.Category.InvalidMode, "", "Invalid Task filter parameter index " + pi.ToString() + " Task: " + uniqueCode + " does not have the syntax param=value in this position", ""); return false; }

                        // can't determine <!!!> from double <> escape char values
                        string parm = sourceParamList[pi - 1] + "=_UrlEnc:" + Strings.UrlEncode(paramValue);
                        // Each value is URL-encoded and tagged with "_UrlEnc:", then quoted as one
                        // argument. For example, /P4 set to "x y" on the list above becomes
                        // "b=_UrlEnc:" plus UrlEncode("x y").
                        startCommand = startCommand + "\"" + parm + "\" ";
                    }
                    // run scheduler task
                    if (!validateMode)
                    {
                        // These references are fetched only when not validating, so validate mode
                        // never touches the gateway.
                        object GatewayShareCoreGetRef = galrarix.Eval.Library.GatewayShareCoreGet(_core);
                        object mdLibDllAssemblyGetRef = galrarix.Eval.Library.mdWindowsLibAssemblyGet();

                        DateTime dtStart = DateTime.Now;
                        // The collected argument string is Base64 zip-encoded before it is handed
                        // to the gateway call.
                        string ParseSubParamsBase64Zip = Strings.Base64ZipEncode(startCommand, true);
                        if (galrarix.Eval.Library.GatewaySchedulerTaskExecute(GatewayShareCoreGetRef, mdLibDllAssemblyGetRef, "", userSessionID, queryMainDetails.userSession.user.code,
                             queryMainDetails.userSession.user.password, queryMainDetails.userSession.user.languageCode, taskItem, true, ParseSubParamsBase64Zip))
                        {
                            // The response is the wall-clock duration of the gateway call. For
                            // example, a run of two and a half seconds reports 2.5, formatted by
                            // FormatObject.
                            TimeSpan elapsed = DateTime.Now.Subtract(dtStart);
                            valueExecute = Strings.FormatObject(elapsed.TotalSeconds);
                        }
                        else { valueExecute = "ERROR"; }
                    }
                }
                else
                {
                    // execute scheduler task
                    string processCommand = "/task ";
                    // Double quotes are removed from the service and task codes so they cannot
                    // break out of the quoted command-line arguments.
                    if (queryItem.serviceCode.Length > 0)
                    { processCommand = processCommand + "\"service:" + queryItem.serviceCode.Replace("\"", "") + "\" "; }
                    processCommand = processCommand + "\"task:" + uniqueCode.Replace("\"", "") + "\" ";
                    // The run-as token is encrypted with a key that includes the task's unique
                    // code, then hex-encoded so it fits in a quoted argument.
                    processCommand = processCommand + "\"user:TUH=" + galrarix.Library.Data.StringToHex(galrarix.Library.Data.EncryptTripleDES("<RUN_AS_KEY_PREFIX>" + taskItem.codeUnique, taskItem.security.runAsToken)) + "\" ";
                    // from any public context
                    processCommand += "\"encode:url\" ";
                    // insert any parameters
                    string paramValue = "";
                    // This loop applies the same slot rules as the in-process branch and builds
                    // the same argument tokens.
                    for (int pi = 1; pi <= 20; pi++)
                    {
                        paramValue = queryItem.filter.FindCodePathValue("/P" + pi.ToString(), 0, 0, "<!!!>");
                        if (paramValue.Equals("<!!!>")) { continue; }

                        // validate
                        if (pi > sourceParamList.Count) { queryItem.status = new Status.Item(Status.Category.InvalidMode, "", "Invalid Task filter parameter index " + pi.ToString() + " Task: " + uniqueCode + " only has " + sourceParamList.Count.ToString() + " parameters", ""); return false; }
                        if (sourceParamList[pi - 1].Equals("!")) { queryItem.status = new Status.Item(Status.Category.InvalidMode, "", "Invalid Task filter parameter index " + pi.ToString() + " Task: " + uniqueCode + " does not have the syntax param=value in this position", ""); return false; }

                        // can't determine <!!!> from double <> escape char values
                        string parm = sourceParamList[pi - 1] + "=_UrlEnc:" + Strings.UrlEncode(paramValue);
                        processCommand = processCommand + "\"" + parm + "\" ";
                    }

                    // run process
                    if (!validateMode)
                    {
                        // The command is only launched when not validating. This branch leaves the
                        // response empty, because nothing reports back from the launched command.
                        Misc.ApplicationsLaunchWithArgs("", "", processCommand, false, 0, false);
                    }
                }
                // build output
                sqlFilter = "select " + galrarix.Library.Data.QuoteProtect(uniqueCode, "'", true) + " as \"UniqueCode\"," + galrarix.Library.Data.QuoteProtect(valueExecute, "'", true) + " as \"Response\" ";

                // The query resolves to a single row of UniqueCode and Response, with both values
                // quote-protected as literals and spliced in at the [_sqlBlock] marker.
                queryMainDetails.sqlStatement.command = queryMainDetails.sqlStatement.command.Replace("[_sqlBlock]", sqlFilter);

                // insert as readfields doesn't work
                if (queryItem.debug && dataResults != null && dataResults.debug != null)
                { dataResults.debug.sqlCommand = queryMainDetails.sqlStatement.command; }

                // In validate mode this reached OK without running anything, so OK here means the
                // task and its parameters passed the checks.
                queryItem.status.category = Status.Category.OK;
                return true;
            }

            catch (Exception e)
            {
                // This method has no finally, so the data reader is closed only here on the error
                // path.
                queryItem.status = new galrarix.Query.Status.Item(galrarix.Query.Status.Category.ErrorInternal, "", e.Message + "\r\nScheduler Execute", this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
                try { galrarix.Access.DataReaderClose(queryMainDetails.sqlStatement.conn, queryMainDetails.sqlStatement.dr); }
                catch { }
                return false;
            }
        }

        /// <summary>
        /// Builds one insert per visible, writeback-enabled table and per super field value, across
        /// all products or just the one named in /ProductCode. The inserts are spliced into the
        /// [_sqlInsertBlock] marker. queryMainDetails.product must be set, because its database
        /// kind selects the SQL dialect.
        /// </summary>
        public bool ExecuteWritebackTableList(Guid userSessionID, galrarix.Query.Command.Item queryItem, MainDetails queryMainDetails, Data.Results dataResults)
        {
            try
            {
                // All insert statements are collected in this builder and written to the command
                // in a single replacement at the end.
                System.Text.StringBuilder instertBuilder = new System.Text.StringBuilder(20000);

                // list all writeback
                Query.Command.Item emptyProductQuery = new galrarix.Query.Command.Item(QueryMode.Writeback, "System", "");
                // The resolver is built once around the initial "System" query. Only its product
                // and table fields are updated per table.
                galrarix.Library.Resolver resolver = new galrarix.Library.Resolver(emptyProductQuery);

                Process process = new Process(_core);

                // Writeback settings for every product and table are read once here and looked up
                // per table in the loop.
                WriteBack.Generic writebackAll = new WriteBack.Generic(_core);
                galrarix.Types.Writeback.SettingsList wbSettings = writebackAll.SettingsList(Guid.Empty, "");

                // check for product filter - or include all products
                string productFilter = queryItem.filter.FindCodePathValue("/ProductCode", 0, 0, "").Replace("<ALL>", "").Trim();

                // is postgre - no nvarchar literals
                bool isPostgre = queryMainDetails.product.IsPostgreSQL;

                // scan all products for lookup fields
                foreach (galrarix.Schema.Product.Item productItem in this._core.product.items)
                {
                    // check for specific product request
                    if (productFilter.Length <= 0 || productItem.code.Equals(productFilter, StringComparison.OrdinalIgnoreCase))
                    {
                        // validate superfield
                        galrarix.Query.Data.Results lookupDataResults = new Data.Results();
                        // The default is a single row with one empty cell. Products without an
                        // active super field therefore go through the table loop once, with an
                        // empty super field value.
                        lookupDataResults.row = new Data.RowList();
                        galrarix.Query.Data.RowItem rowItem = new Data.RowItem();
                        rowItem.Add("");
                        lookupDataResults.row.Add(rowItem);
                        // only get values for products that execute
                        try
                        {
                            bool superFieldOk = false;
                            // With an active super field, each row returned by the lookup becomes
                            // one super field value. A failed lookup, an empty result or any
                            // exception skips the product entirely.
                            if (productItem.superField.active)
                            {
                                // check for super field ok
                                emptyProductQuery = new galrarix.Query.Command.Item(QueryMode.Writeback, productItem.codeUnique, "");
                                // The super field filter uses FilterOperator.None with an empty
                                // value rather than restricting it to one value.
                                emptyProductQuery.filter.Add(new FilterItem(productItem.superField.item.code, FilterOperator.None, ""));
                                Lookup lookup = new Lookup(_core);
                                // The super-field-values flag is set on this Lookup instance just
                                // before Execute and cleared again afterwards.
                                lookup._lookupSuperFieldValuesGet = true;
                                galrarix.Query.Command.Item lookupProductQuery;
                                if (lookup.Execute(userSessionID, emptyProductQuery, 0, true, out lookupProductQuery))
                                {
                                    // The results come from the details of the query returned by
                                    // the lookup. A null at any level leaves superFieldOk false.
                                    galrarix.Query.Command.Objects.MainDetails ext_lookupDetails = lookupProductQuery.details as galrarix.Query.Command.Objects.MainDetails;
                                    if ((ext_lookupDetails != null) && (ext_lookupDetails.dataResults != null) && (ext_lookupDetails.dataResults.row != null) && (ext_lookupDetails.dataResults.row.items.Count > 0))
                                    {
                                        lookupDataResults = ext_lookupDetails.dataResults;
                                        superFieldOk = true;
                                    }
                                }
                                lookup._lookupSuperFieldValuesGet = false;
                                if (!superFieldOk) { continue; }
                            }
                        }
                        catch
                        {
                            // on super field error
                            continue;
                        }

                        // instert missing values
                        // clean data results
                        foreach (galrarix.Query.Data.RowItem lookupRowItem in lookupDataResults.row.items)
                        {
                            // Every table is visited once for each super field value, so a product
                            // with three values and two eligible tables yields six inserts.
                            foreach (galrarix.Schema.Table.Item sourceTable in productItem.table.items)
                            {
                                // must do each time as normalfilter com
                                emptyProductQuery.productCode = productItem.codeUnique;
                                // The product and table codes are rewritten on the shared query
                                // object and on the resolver for each table before its description
                                // is evaluated.
                                emptyProductQuery.tableCode = sourceTable.code;
                                resolver._productItem = productItem;
                                resolver._tableItem = sourceTable;

                                // find if writeback mode specified in table
                                if (!sourceTable.behaviour.allowWriteBack || !sourceTable.visible) { continue; }

                                // skip tables by request
                                galrarix.Types.Writeback.Settings wbSettingsItem = wbSettings.Find(productItem.codeUnique, sourceTable.code);
                                // Tables with no stored settings use a new Settings object, whose
                                // showInListings value then decides whether they are listed.
                                if (wbSettingsItem == null) { wbSettingsItem = new galrarix.Types.Writeback.Settings(); }

                                // create the specific table id
                                string superFieldValue = "";
                                if (lookupRowItem.cell != null && lookupRowItem.cell.Count >= 1)
                                {
                                    // Only the first cell of a lookup row is used, converted with
                                    // ToString. Rows without cells keep the empty value.
                                    superFieldValue = ((System.Object)lookupRowItem.cell[0].value).ToString();
                                }

                                string tableId = productItem.codeUnique;
                                // The ID uses the product's unique code. For example, "P1" with
                                // super field "EU" and table "Orders" gives "P1.EU.Orders";
                                // without a super field it gives "P1.Orders".
                                if (superFieldValue.Trim().Length > 0) { tableId = tableId + "." + superFieldValue + "." + sourceTable.code; }
                                else { tableId = tableId + "." + sourceTable.code; }

                                if (wbSettingsItem.security.showInListings)
                                {
                                    // see if table expression visible
                                    galrarix.Query.Data.RowItem rowItemStatus = new Data.RowItem();
                                    // PostgreSQL gets plain literals into table Twt, with each
                                    // statement ending in ";". Otherwise N-prefixed Unicode
                                    // literals go into the table variable @Twt. Both use the
                                    // column order: table ID, product code, product unique
                                    // description, super field value, table code, table
                                    // description.
                                    if (isPostgre)
                                    {
                                        // no nvarchar on postgre
                                        string sqlInsert = "insert into Twt values(" +
                                            galrarix.Library.Data.QuoteProtect(tableId, "'") + "," +
                                            galrarix.Library.Data.QuoteProtect(productItem.code, "'") + "," +
                                            galrarix.Library.Data.QuoteProtect(productItem.descriptionUnique, "'") + "," +
                                            galrarix.Library.Data.QuoteProtect(superFieldValue, "'") + "," +
                                            galrarix.Library.Data.QuoteProtect(sourceTable.code, "'") + "," +
                                            galrarix.Library.Data.QuoteProtect(sourceTable.description.getText(resolver), "'") + ");\r\n";
                                        instertBuilder.Append(sqlInsert);
                                    }
                                    else
                                    {
                                        // nvarchar table variable
                                        string sqlInsert = "insert into @Twt values(N" +
                                            galrarix.Library.Data.QuoteProtect(tableId, "'") + ",N" +
                                            galrarix.Library.Data.QuoteProtect(productItem.code, "'") + ",N" +
                                            galrarix.Library.Data.QuoteProtect(productItem.descriptionUnique, "'") + ",N" +
                                            galrarix.Library.Data.QuoteProtect(superFieldValue, "'") + ",N" +
                                            galrarix.Library.Data.QuoteProtect(sourceTable.code, "'") + ",N" +
                                            galrarix.Library.Data.QuoteProtect(sourceTable.description.getText(resolver), "'") + ")\r\n";
                                        instertBuilder.Append(sqlInsert);
                                    }
                                }
                            }
                        }
                    }
                }

                // When no table qualifies, the marker is replaced with an empty string.
                queryMainDetails.sqlStatement.command = queryMainDetails.sqlStatement.command.Replace("[_sqlInsertBlock]", instertBuilder.ToString());

                // insert as readfields doesn't work
                if (queryItem.debug && dataResults != null && dataResults.debug != null)
                { dataResults.debug.sqlCommand = queryMainDetails.sqlStatement.command; }

                queryItem.status.category = Status.Category.OK;
                return true;
            }

            catch (Exception e)
            {
                // The exception message is tagged with "WritebackList" so the failure can be told
                // apart from the other handlers.
                queryItem.status = new galrarix.Query.Status.Item(galrarix.Query.Status.Category.ErrorInternal, "", e.Message + "\r\nWritebackList", this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
                try { galrarix.Access.DataReaderClose(queryMainDetails.sqlStatement.conn, queryMainDetails.sqlStatement.dr); }
                catch { }
                return false;
            }
        }
    }
}
