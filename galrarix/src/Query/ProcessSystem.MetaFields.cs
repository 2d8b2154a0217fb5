/*
 * Answers metadata queries from the schema already loaded for a product. _MetaFieldExecute lists
 * the fields of one table, or of every table in the product, and _MetaDictionaryExecute lists the
 * product's dictionary entries. Both read their selection from the query's filter items by code
 * path, require a /ProductCode filter, build new result rows in queryMainDetails.dataResults and
 * then call _process.ReadColumns. Each result row holds values for the requested output items in
 * output order; for fields these values come from _MetaFieldTransfer. The shared _resolver is
 * pointed at the current product, table and field before rows are built, and the data reader is
 * closed in finally.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using galrarix.Query.Command;
using galrarix.Query.Data;
using galrarix.Library;
using galrarix.Query.Command.Objects;
using galrarix.Eval;
using galrarix.Schema.Product;
using galrarix.Schema.Table;
using galrarix.Schema.Field;
using galrarix.Server;
using galrarix.Query.Status;

namespace galrarix.Query
{
    public partial class ProcessSystem
    {

        #region "---[META]---"

        /// <summary>
        /// Returns true with rows in queryMainDetails.dataResults, or false with queryItem.status
        /// set to an error. Filter items are read in the order given, so /ProductCode has to come
        /// before /TableCode, which fails otherwise, and before /SuperField, which is then not
        /// applied. The userSessionID parameter is not read; the session is looked up through
        /// queryMainDetails.userSession.ID.
        /// </summary>
        public bool _MetaFieldExecute(System.Guid userSessionID, galrarix.Query.Command.Item queryItem, galrarix.Query.Command.Objects.MainDetails queryMainDetails)
        {
            //################################################################################
            string tableCode = "<ALL>";
            // "<ALL>" stands for no restriction on each of these selectors; blank filter values
            // for field code, description and SQL name are turned back into it.
            string targetSuperField = "<ALL>";
            string fieldCode = "<ALL>";
            string fieldDescription = "<ALL>";
            string fieldSqlName = "<ALL>";
            // Kept as the raw trimmed text of the /QueryMode filter and echoed unchanged into
            // /QueryMode output cells, while seedQueryItem.mode holds the mapped enum value.
            string targetQueryMode = "SR";

            // Scratch query item used to validate the chosen product and table and to carry the
            // product, table, mode and super-field filter into the resolver context.
            galrarix.Query.Command.Item seedQueryItem = new galrarix.Query.Command.Item();
            seedQueryItem.mode = galrarix.Query.QueryMode.Reference;
            try
            {
                galrarix.Schema.Product.Item targetProductItem = null;
                galrarix.Schema.Table.Item targetTableItem = null;

                //=== LOOP THROUGH FILTER ====
                foreach (galrarix.Query.Command.FilterItem filterItem in queryItem.filter.items)
                {
                    // Only the first value of each filter item is read. A product that cannot be
                    // found stops the method at once with an error naming the trimmed value.
                    if ((filterItem.codePath.Equals("/ProductCode")))
                    {
                        if (_core.product.FindCodeFuzzy(filterItem.items[0].value.Trim(), out targetProductItem) == false)
                        {
                            queryItem.status = new galrarix.Query.Status.Item(galrarix.Query.Status.Category.Error, "", "Invalid Product Code " + filterItem.items[0].value.Trim(), this.GetType().FullName + "." + System.Reflection.MethodInfo.GetCurrentMethod().Name);
                            return false;
                        }
                    }
                    else if ((filterItem.codePath.Equals("/QueryMode")))
                    {
                        // SR and RF both map to Reference. Any other code leaves the seed mode as
                        // it was, Reference unless an earlier /QueryMode set it, while the text is
                        // still echoed. Example: "dr" matches DR case-insensitively and selects
                        // Detail.
                        targetQueryMode = filterItem.items[0].value.Trim();
                        if (targetQueryMode.Equals("SR", StringComparison.OrdinalIgnoreCase)) { seedQueryItem.mode = galrarix.Query.QueryMode.Reference; }
                        else if (targetQueryMode.Equals("DR", StringComparison.OrdinalIgnoreCase)) { seedQueryItem.mode = galrarix.Query.QueryMode.Detail; }
                        else if (targetQueryMode.Equals("AG", StringComparison.OrdinalIgnoreCase)) { seedQueryItem.mode = galrarix.Query.QueryMode.Aggregation; }
                        else if (targetQueryMode.Equals("RF", StringComparison.OrdinalIgnoreCase)) { seedQueryItem.mode = galrarix.Query.QueryMode.Reference; }
                        else if (targetQueryMode.Equals("LK", StringComparison.OrdinalIgnoreCase)) { seedQueryItem.mode = galrarix.Query.QueryMode.Lookup; }
                        else if (targetQueryMode.Equals("WB", StringComparison.OrdinalIgnoreCase)) { seedQueryItem.mode = galrarix.Query.QueryMode.Writeback; }
                    }
                    else if ((filterItem.codePath.Equals("/SuperField")))
                    {
                        targetSuperField = filterItem.items[0].value.Trim();
                        // Added as an equality filter on the product's super field only when the
                        // product is already known, the value is neither empty nor "<ALL>", and
                        // the product has an active super field; otherwise the value is only
                        // echoed in output.
                        if (targetProductItem != null && targetSuperField.Length > 0 && targetSuperField.Equals("<ALL>") == false && targetProductItem.superField != null && targetProductItem.superField.active)
                        {
                            seedQueryItem.filter.Add(new galrarix.Query.Command.FilterItem(targetProductItem.superField.item.code, galrarix.Query.Command.FilterOperator.Equal, targetSuperField));
                        }
                    }
                    else if ((filterItem.codePath.Equals("/TableCode")))
                    {
                        // Table codes are looked up among the product's tables, so the product
                        // must already be resolved when this filter item is reached.
                        if (targetProductItem == null)
                        {
                            queryItem.status = new galrarix.Query.Status.Item(galrarix.Query.Status.Category.Error, "", "Need Product Code before Table Code ", this.GetType().FullName + "." + System.Reflection.MethodInfo.GetCurrentMethod().Name);
                            return false;
                        }
                        tableCode = filterItem.items[0].value.Trim();
                        if (tableCode.Equals("<ALL>") == false)
                        {

                            // The table code is tried first; a value that parses as a GUID is then
                            // tried as a table ID. A GUID that is not a code but matches a table's
                            // ID still selects that table; anything else is an error.
                            if (targetProductItem.table.FindCode(tableCode, out targetTableItem) == false)
                            {

                                //Check if string is guid
                                if (galrarix.Library.Data.IsGuid(tableCode))
                                {
                                    if (targetProductItem.table.FindID(galrarix.Library.Data.ValGuid(tableCode), out targetTableItem) == false)
                                    {
                                        queryItem.status = new galrarix.Query.Status.Item(galrarix.Query.Status.Category.Error, "", "Invalid Table Code " + tableCode, this.GetType().FullName + "." + System.Reflection.MethodInfo.GetCurrentMethod().Name);
                                        return false;
                                    }
                                }
                                else
                                {
                                    queryItem.status = new galrarix.Query.Status.Item(galrarix.Query.Status.Category.Error, "", "Invalid Table Code " + tableCode, this.GetType().FullName + "." + System.Reflection.MethodInfo.GetCurrentMethod().Name);
                                    return false;
                                }

                            }
                            // Reached only after targetTableItem was found, so a tableCode other
                            // than "<ALL>" always comes with a non-null targetTableItem, which the
                            // single-table branch below relies on.
                            seedQueryItem.tableCode = targetTableItem.code;
                        }
                    }
                    else if ((filterItem.codePath.Equals("/FieldCode")))
                    {
                        // Blank means no restriction. The value is later compared with both the
                        // field code and the field ID text.
                        fieldCode = filterItem.items[0].value.Trim();
                        if (fieldCode.Length == 0) { fieldCode = "<ALL>"; }
                    }
                    else if ((filterItem.codePath.Equals("/Description")))
                    {
                        fieldDescription = filterItem.items[0].value.Trim();
                        if (fieldDescription.Length == 0) { fieldDescription = "<ALL>"; }
                    }
                    else if ((filterItem.codePath.Equals("/SqlColumnName")))
                    {
                        // Brackets are stripped from both sides when matching, so "[Amount]" and
                        // "Amount" select the same column.
                        fieldSqlName = filterItem.items[0].value.Trim();
                        if (fieldSqlName.Length == 0) { fieldSqlName = "<ALL>"; }
                    }
                }

                // A query with no /ProductCode filter at all is rejected here, after the loop.
                if (targetProductItem == null)
                {
                    queryItem.status = new galrarix.Query.Status.Item(galrarix.Query.Status.Category.Error, "", "Need Product Code filter", this.GetType().FullName + "." + System.Reflection.MethodInfo.GetCurrentMethod().Name);
                    return false;
                }

                // Results are rebuilt from scratch, so no rows from an earlier use of
                // queryMainDetails are kept.
                queryMainDetails.product = targetProductItem;
                queryMainDetails.dataResults = new galrarix.Query.Data.Results();
                queryMainDetails.dataResults.row = new galrarix.Query.Data.RowList();
                queryMainDetails.dataResults.debug = new galrarix.Query.Data.Debug();


                // _MetaFieldTransfer and the hierarchy pass resolve descriptions and conditions
                // through _resolver, so it has to point at this product, table and seed query
                // before any row is built.
                _resolver._productItem = targetProductItem;
                _resolver._tableItem = targetTableItem;
                _resolver._queryItem = seedQueryItem;

                galrarix.Server.UserSession.Item userSessionItem;
                // If the session is not found, _userSessionProductItem is not assigned here and
                // keeps whatever it held before.
                if (targetProductItem.core.server.userSession.FindID(queryMainDetails.userSession.ID, out userSessionItem))
                {
                    userSessionItem.product.FindMountID(targetProductItem.mountID, out _resolver._userSessionProductItem);
                }

                seedQueryItem.productCode = targetProductItem.code;
                // With a specific table the seed item is validated at table level and the result
                // ignored. With no table but a super-field filter it is validated at product
                // level, and a failure there is reported as an invalid super-field value. Each
                // validation uses a new Process that copies this process's writeback mode.
                if (seedQueryItem.tableCode.Length > 0 && seedQueryItem.tableCode.Equals("<ALL>") == false)
                {
                    Process validQueryProcess = new Query.Process(_core);
                    validQueryProcess.writebackMode = _process.writebackMode;
                    validQueryProcess.Validate(queryMainDetails.userSession.ID, seedQueryItem, galrarix.Query.ValidLevel.Table, galrarix.Query.ValidDetails.None);
                }
                else if (seedQueryItem.filter.items.Count > 0)
                {
                    Process validQueryProcess2 = new Query.Process(_core);
                    validQueryProcess2.writebackMode = _process.writebackMode;
                    if (validQueryProcess2.Validate(queryMainDetails.userSession.ID, seedQueryItem, galrarix.Query.ValidLevel.Product, galrarix.Query.ValidDetails.None) == false)
                    {
                        queryItem.status = new galrarix.Query.Status.Item(galrarix.Query.Status.Category.Error, "", "Invalid Super Field Value '" + targetSuperField + "'", this.GetType().FullName + "." + System.Reflection.MethodInfo.GetCurrentMethod().Name);
                        return false;
                    }
                }

                //=========================================
                string debugFieldList = "";
                // debugFieldIndex numbers hierarchy rows for /DisplayOrder, and debugFieldList
                // records each field emitted by the hierarchy pass as "[id]" so the second
                // single-table pass can skip it.
                int debugFieldIndex = 0;
                // The "<ALL>" path walks every table in the order of table.items and ignores the
                // field hierarchy, so its rows get display order -1, level -1 and no folder name.
                if (tableCode.Equals("<ALL>"))
                {
                    foreach (galrarix.Schema.Table.Item ti in targetProductItem.table.items)
                    {
                        // The seed item is retargeted to each table and validated; any exception
                        // is swallowed so one failing table does not stop the listing.
                        try
                        {
                            seedQueryItem.productCode = targetProductItem.code;
                            seedQueryItem.tableCode = ti.code;
                            Process validQueryProcess = new Query.Process(_core);
                            validQueryProcess.writebackMode = _process.writebackMode;
                            validQueryProcess.Validate(queryMainDetails.userSession.ID, seedQueryItem, galrarix.Query.ValidLevel.Table, galrarix.Query.ValidDetails.None);
                        }
                        catch { }

                        foreach (galrarix.Schema.Field.Item fi in ti.field.items)
                        {
                            // With all three selectors at "<ALL>" every field matches; otherwise a
                            // field matches if any one selector matches, each compared
                            // case-insensitively. Example: FieldCode "Qty" with the other
                            // selectors open lists the field coded "qty".
                            if ((fieldCode.Equals("<ALL>") && fieldDescription.Equals("<ALL>") && fieldSqlName.Equals("<ALL>")) ||
                                (fi.code.Equals(fieldCode, StringComparison.OrdinalIgnoreCase) || fi.ID.ToString().Equals(fieldCode, StringComparison.OrdinalIgnoreCase) ||
                                    fi.description.getText().Equals(fieldDescription, StringComparison.OrdinalIgnoreCase) ||
                                    fi.sql.name.Replace("[", "").Replace("]", "").Equals(fieldSqlName.Replace("[", "").Replace("]", ""), StringComparison.OrdinalIgnoreCase)))
                            {
                                if (debugFieldList.Contains("[" + fi.ID.ToString() + "]") == false)
                                {
                                    galrarix.Query.Data.RowItem ri = new galrarix.Query.Data.RowItem();
                                    // The resolver's table and field are switched before the
                                    // transfer so resolved text and conditions refer to the row
                                    // being built.
                                    _resolver._tableItem = ti; _resolver._fieldItem = fi;
                                    _MetaFieldTransfer(queryItem, seedQueryItem, targetProductItem, ti, ri, fi, targetQueryMode, targetSuperField, -1, -1, "");
                                    queryMainDetails.dataResults.row.items.Add(ri);
                                }
                            }
                        }
                    }
                }
                else
                {

                    string currentFolderName = "";
                    int currentFolderLevel = 0;
                    // First pass: the table's field hierarchy, flattened, so rows come out in
                    // display order with their folder and depth.
                    foreach (galrarix.Schema.Hierarchy.Node hn in targetTableItem.field.hierarchy.GetFlatList())
                    {
                        // Moving back to a shallower level clears the folder name, and each folder
                        // node replaces it. Example: folder "Sales" at level 0, then a field at
                        // level 1 gets folder "Sales"; a later node at level 0 clears it.
                        if (hn.level < currentFolderLevel) { currentFolderName = ""; }
                        currentFolderLevel = hn.level;

                        if (hn.category == galrarix.Schema.Hierarchy.Category.Folder)
                        {
                            currentFolderName = "";
                            if (hn.folder != null)
                            {
                                // The folder description is resolved through the resolver where
                                // possible, falling back to the unresolved text if resolution
                                // throws.
                                try { currentFolderName = hn.folder.description.getText(_resolver); }
                                catch { currentFolderName = hn.folder.description.getText(); }
                            }
                        }
                        else if (hn.category == galrarix.Schema.Hierarchy.Category.Field)
                        {
                            // Field nodes without a field or field item produce no row.
                            if (hn.field != null)
                            {
                                if (hn.field.item != null)
                                {
                                    if ((fieldCode.Equals("<ALL>") && fieldDescription.Equals("<ALL>") && fieldSqlName.Equals("<ALL>")) ||
                                        (hn.field.item.code.Equals(fieldCode, StringComparison.OrdinalIgnoreCase) || hn.field.item.ID.ToString().Equals(fieldCode, StringComparison.OrdinalIgnoreCase) ||
                                            hn.field.item.description.getText().Equals(fieldDescription, StringComparison.OrdinalIgnoreCase) ||
                                            hn.field.item.sql.name.Replace("[", "").Replace("]", "").Equals(fieldSqlName.Replace("[", "").Replace("]", ""), StringComparison.OrdinalIgnoreCase)))
                                    {
                                        _resolver._fieldItem = hn.field.item;
                                        galrarix.Query.Data.RowItem ri = new galrarix.Query.Data.RowItem();

                                        // Display order starts at 1 and only increases for matched
                                        // fields, so it counts rows, not hierarchy nodes.
                                        debugFieldIndex++;
                                        debugFieldList = debugFieldList + "[" + hn.field.item.ID.ToString() + "]";
                                        _MetaFieldTransfer(queryItem, seedQueryItem, targetProductItem, targetTableItem, ri, hn.field.item, targetQueryMode, targetSuperField, debugFieldIndex, hn.level, currentFolderName);
                                        // In this pass _ReadRowsExpression is run on each row
                                        // after _MetaFieldTransfer has put null placeholders in
                                        // its Expression output cells.
                                        _process._ReadRowsExpression(queryItem, queryMainDetails, ri, false, false);
                                        queryMainDetails.dataResults.row.items.Add(ri);
                                    }
                                }
                            }
                        }
                    }



                    //Now for the rest of the fields that are not inside folders.

                    foreach (galrarix.Schema.Field.Item fi in targetTableItem.field.items)
                    {
                        // Second pass over the table's plain field list catches matched fields not
                        // reached through the hierarchy. Fields already emitted are skipped by
                        // their bracketed ID, and the rest get display order and level -1 and no
                        // folder.
                        if ((fieldCode.Equals("<ALL>") && fieldDescription.Equals("<ALL>") && fieldSqlName.Equals("<ALL>")) ||
                            (fi.code.Equals(fieldCode, StringComparison.OrdinalIgnoreCase) || fi.ID.ToString().Equals(fieldCode, StringComparison.OrdinalIgnoreCase) ||
                                fi.description.getText().Equals(fieldDescription, StringComparison.OrdinalIgnoreCase) ||
                                fi.sql.name.Replace("[", "").Replace("]", "").Equals(fieldSqlName.Replace("[", "").Replace("]", ""), StringComparison.OrdinalIgnoreCase)))
                        {
                            if (debugFieldList.Contains("[" + fi.ID.ToString() + "]") == false)
                            {
                                galrarix.Query.Data.RowItem ri = new galrarix.Query.Data.RowItem();
                                _resolver._fieldItem = fi;
                                _MetaFieldTransfer(queryItem, seedQueryItem, targetProductItem, targetTableItem, ri, fi, targetQueryMode, targetSuperField, -1, -1, "");
                                queryMainDetails.dataResults.row.items.Add(ri);
                            }
                        }
                    }


                }

                //=========================================


                if (_process.ReadColumns(queryItem) == false)
                {
                    // On column setup failure the reader is closed and false returned;
                    // queryItem.status is not set here, and the finally block closes the reader
                    // again inside a try.
                    galrarix.Access.DataReaderClose(queryMainDetails.sqlStatement.conn, queryMainDetails.sqlStatement.dr);
                    return false;
                }



                // Both shared sub-query lists are cleared together, only when the current list
                // holds entries.
                if (_evalSharedObjects.CurrentRowSubQuery.Count > 0)
                {
                    _evalSharedObjects.CurrentRowSubQuery.Clear();
                    _evalSharedObjects.PreviousRowSubQuery.Clear();
                }

                // Only the category is set to OK; the rest of the status object is kept as it was.
                queryItem.status.category = Query.Status.Category.OK;

                return true;

            }
            catch (Exception ex)
            {
                // Any exception becomes an error status whose message ends with the last table
                // code read from the filter.
                queryItem.status = new Query.Status.Item(Query.Status.Category.Error, "", ex.Message + "\r\n" + tableCode, this.GetType().FullName + "." + System.Reflection.MethodInfo.GetCurrentMethod().Name);
                return false;
            }
            finally
            {
                // Runs on every exit, including the early returns, and ignores errors from
                // closing.
                try { galrarix.Access.DataReaderClose(queryMainDetails.sqlStatement.conn, queryMainDetails.sqlStatement.dr); }
                catch { }
            }

        }
        /// <summary>
        /// Builds one row for one field: each output item of queryItem adds at most one value, in
        /// output order, chosen by its code path. Unrecognised code paths whose function is not
        /// Expression add nothing. displayIndex, displayLevel and folderName are passed through as
        /// given, with -1, -1 and "" for fields listed outside the hierarchy pass. seedQueryItem is
        /// not read here.
        /// </summary>
        public void _MetaFieldTransfer(galrarix.Query.Command.Item queryItem, galrarix.Query.Command.Item seedQueryItem, galrarix.Schema.Product.Item productItem, galrarix.Schema.Table.Item tableItem, galrarix.Query.Data.RowItem row, galrarix.Schema.Field.Item fi, string targetQueryMode, string targetSuperField, int displayIndex, int displayLevel, string folderName)
        {
            string v = "";
            foreach (galrarix.Query.Command.OutputItem oi in queryItem.output.items)
            {
                if (oi.codePath.Equals("/ProductCode"))
                {
                    row.Add(productItem.code);
                }
                else if (oi.codePath.Equals("/QueryMode"))
                {
                    row.Add(targetQueryMode);
                }
                else if (oi.codePath.Equals("/SuperField"))
                {
                    row.Add(targetSuperField);
                }
                else if (oi.codePath.Equals("/TableCode"))
                {
                    row.Add(tableItem.code);
                }
                else if (oi.codePath.Equals("/FieldCode"))
                {
                    row.Add(fi.code);
                }
                else if (oi.codePath.Equals("/FieldId"))
                {
                    row.Add(fi.ID.ToString());
                }
                else if (oi.codePath.Equals("/Description"))
                {
                    // Resolver-based text comes first; if resolution throws, the raw description
                    // text is added instead, so a resolution failure still yields a cell.
                    try { v = fi.description.getText(_resolver); row.Add(v); }
                    catch { row.Add(fi.description.getText()); }
                }
                else if (oi.codePath.Equals("/DescriptionExt"))
                {
                    try { v = fi.descriptionExt.getText(_resolver); row.Add(v); }
                    catch { row.Add(fi.descriptionExt.getText()); }
                }
                else if (oi.codePath.Equals("/Comments"))
                {
                    row.Add(fi.comment);
                }
                else if (oi.codePath.Equals("/Visible"))
                {
                    // Starts from the stored visibility; a non-empty suppress condition that the
                    // resolver evaluates to true forces false. An exception while evaluating
                    // leaves the stored value. Example: visible true with a condition evaluating
                    // true gives false.
                    bool vVal = fi.visible;
                    if (fi.behaviour != null && fi.behaviour.suppressCondition.Length > 0)
                    {
                        try
                        {
                            if (_resolver.ParseCondition(fi.behaviour.suppressCondition))
                            {
                                vVal = false;
                            }
                        }
                        catch { }
                    }
                    row.Add(vVal);
                }
                else if (oi.codePath.Equals("/LinkId"))
                {
                    row.Add(fi.linkID.ToString());
                }
                else if (oi.codePath.Equals("/AllowWriteBack"))
                {
                    row.Add(fi.behaviour.allowWriteBack);
                }
                else if (oi.codePath.Equals("/Category"))
                {
                    row.Add(fi.category.ToString());
                }
                else if (oi.codePath.Equals("/Folder"))
                {
                    // Empty text unless the row came from the hierarchy pass and sits under a
                    // folder.
                    row.Add(folderName);
                }
                else if (oi.codePath.Equals("/DisplayOrder"))
                {
                    // -1 for rows listed outside the hierarchy pass, otherwise the 1-based
                    // position among hierarchy rows.
                    row.Add(displayIndex);
                }
                else if (oi.codePath.Equals("/DisplayLevel"))
                {
                    row.Add(displayLevel);
                }
                else if (oi.codePath.Equals("/DataType"))
                {
                    row.Add(fi.dataType.ToString());
                }
                else if (oi.codePath.Equals("/DataTypeBase"))
                {
                    row.Add(fi.dataTypeBase.ToString());
                }
                else if (oi.codePath.Equals("/DataLength"))
                {
                    row.Add(fi.sql.length.ToString());
                }
                else if (oi.codePath.Equals("/DataScale"))
                {
                    row.Add(fi.sql.scale.ToString());
                }
                else if (oi.codePath.Equals("/SqlDataType"))
                {
                    row.Add(fi.sql.dataType);
                }
                else if (oi.codePath.Equals("/SqlColumnName"))
                {
                    row.Add(fi.sql.name);
                }
                else if (oi.codePath.Equals("/SqlColumnNameOriginal"))
                {
                    row.Add(fi.sql.orginal.name);
                }
                else if (oi.codePath.Equals("/SQLJoin"))
                {
                    row.Add(fi.sql.join);
                }
                else if (oi.codePath.Equals("/SQLOrdinal"))
                {
                    row.Add(fi.sql.orginal.ordinal.ToString());
                }
                else if (oi.codePath.Equals("/HideCondition"))
                {
                    row.Add(fi.behaviour.suppressCondition);
                }
                else if (oi.codePath.Equals("/FilterDefault1"))
                {
                    // An empty default gives an empty cell. Otherwise the text is first run
                    // through the resolver, which rewrites s in place, and text that is only
                    // whitespace afterwards also gives an empty cell.
                    if (fi.behaviour.filter.defaultValue1.Length == 0) { row.Add(""); }
                    else
                    {
                        string s = fi.behaviour.filter.defaultValue1;

                        // If any step throws, s is added as it stood at that moment, which may be
                        // partly resolved.
                        try
                        {
                            _resolver.Parse(ref s); // get current result
                            if (galrarix.Library.Strings.GroomWhiteSpace(s, false).Length == 0) { row.Add(""); }
                            else
                            {
                                // A value wrapped as _Expression(...) is unwrapped and evaluated:
                                // the prefix is cut off, trailing space trimmed and the last
                                // character dropped, so "_Expression(1+2)" becomes "1+2". The
                                // result is formatted to text and passed through the resolver's
                                // eval-function step.
                                if (s.Trim().StartsWith("_Expression("))
                                {
                                    string s2 = galrarix.Library.Strings.MidZ(s.Trim(), "_Expression(".Length, s.Length).TrimEnd();
                                    s2 = galrarix.Library.Strings.MidZ(s2, 0, s2.Length - 1);
                                    // The shared evaluator result is reset before each evaluation.
                                    _evalSharedObjects.result = null;
                                    _evalResult = _evaluator.Parse(s2);
                                    s = galrarix.Library.Strings.FormatObject(_evalResult.value);
                                    _resolver.ParseEvalFunctions(ref s);
                                }

                                row.Add(s);

                            }
                        }
                        catch { row.Add(s); }
                    }
                }
                else if (oi.codePath.Equals("/FilterDefault2"))
                {
                    // Same steps as /FilterDefault1, applied to the second default value.
                    if (fi.behaviour.filter.defaultValue2.Length == 0) { row.Add(""); }
                    else
                    {
                        string s = fi.behaviour.filter.defaultValue2;

                        try
                        {
                            _resolver.Parse(ref s); // get current result
                            if (galrarix.Library.Strings.GroomWhiteSpace(s, false).Length == 0) { row.Add(""); }
                            else
                            {
                                if (s.Trim().StartsWith("_Expression("))
                                {
                                    string s2 = galrarix.Library.Strings.MidZ(s.Trim(), "_Expression(".Length, s.Length).TrimEnd();
                                    s2 = galrarix.Library.Strings.MidZ(s2, 0, s2.Length - 1);
                                    _evalSharedObjects.result = null;
                                    _evalResult = _evaluator.Parse(s2);
                                    s = galrarix.Library.Strings.FormatObject(_evalResult.value);
                                    _resolver.ParseEvalFunctions(ref s);
                                }

                                row.Add(s);

                            }
                        }
                        catch { row.Add(s); }
                    }
                }
                else if (oi.codePath.Equals("/FilterMandatory"))
                {
                    row.Add(fi.behaviour.filter.mandatory.ToString());
                }
                else if (oi.codePath.Equals("/FilterRestict"))
                {
                    row.Add(fi.behaviour.filter.restrict.ToString());
                }
                else if (oi.codePath.Equals("/FilterValidationMode"))
                {
                    row.Add(fi.behaviour.filter.validationMethod);
                }
                else if (oi.codePath.Equals("/FilterValidationDetails"))
                {
                    row.Add(fi.behaviour.filter.validationBuffer);
                }
                else if (oi.codePath.Equals("/OutputRestrict"))
                {
                    row.Add(fi.behaviour.output.restrict.ToString());
                }
                else if (oi.codePath.Equals("/OutputDefaultMode"))
                {
                    row.Add(fi.behaviour.output.mode.ToString());
                }
                else if (oi.codePath.Equals("/OutputShowTotals"))
                {
                    row.Add(fi.behaviour.output.showTotals.ToString());
                }
                else if (oi.codePath.Equals("/IsNullable"))
                {
                    row.Add(fi.sql.isNullable);
                }
                else if (oi.codePath.Equals("/IsUnique"))
                {
                    row.Add(fi.isUnique);
                }
                else if (oi.codePath.Equals("/IsIdentity"))
                {
                    row.Add(fi.sql.isIdentity);
                }
                else if (oi.codePath.Equals("/IsMeasure"))
                {
                    row.Add(fi.attributes.isMeasure);
                }
                else if (oi.codePath.Equals("/FilterLookupCat"))
                {
                    row.Add(fi.lookup.category.ToString());
                }
                else if (oi.codePath.Equals("/FilterLookupMode"))
                {
                    row.Add(fi.lookup.mode);
                }
                else if (oi.codePath.Equals("/FilterLookupLinkId"))
                {
                    row.Add(fi.lookup.linkID);
                }
                else if (oi.codePath.Equals("/FilterLookupLinkId2"))
                {
                    row.Add(fi.lookup.link2ID);
                }
                else if (oi.codePath.Equals("/FilterLookupParams"))
                {
                    row.Add(fi.lookup.parmList);
                }
                else if (oi.codePath.Equals("/FilterLookupTop"))
                {
                    row.Add(fi.lookup.top);
                }
                else if (oi.function == galrarix.Query.Command.OutputFunction.Expression)
                {
                    // Expression outputs get a null placeholder in this position; whether it is
                    // evaluated is up to the caller.
                    row.Add(null);
                }
            }
        }
        /// <summary>
        /// Lists dictionary entries of one product with the same shape as _MetaFieldExecute: true
        /// with one row per matching entry, or false with an error status. Filters are read in
        /// order, so /DictionaryCode must follow /ProductCode. The userSessionID parameter is not
        /// read.
        /// </summary>
        public bool _MetaDictionaryExecute(System.Guid userSessionID, galrarix.Query.Command.Item queryItem, galrarix.Query.Command.Objects.MainDetails queryMainDetails)
        {
            //################################################################################
            string dictionaryCode = "<ALL>";
            string dictionaryLanguage = "<ALL>";
            try
            {
                //=== LOOP THROUGH FILTER ====
                galrarix.Schema.Product.Item seedProductItem = null;
                foreach (galrarix.Query.Command.FilterItem filterItem in queryItem.filter.items)
                {
                    if ((filterItem.codePath.Equals("/ProductCode")))
                    {
                        // A product that cannot be found stops the method with an error naming the
                        // trimmed value.
                        if (_core.product.FindCodeFuzzy(filterItem.items[0].value.Trim(), out seedProductItem) == false)
                        {
                            queryItem.status = new galrarix.Query.Status.Item(galrarix.Query.Status.Category.Error, "", "Invalid Product Code " + filterItem.items[0].value.Trim(), this.GetType().FullName + "." + System.Reflection.MethodInfo.GetCurrentMethod().Name);
                            return false;
                        }
                    }
                    else if ((filterItem.codePath.Equals("/DictionaryCode")))
                    {
                        if (seedProductItem == null)
                        {
                            queryItem.status = new galrarix.Query.Status.Item(galrarix.Query.Status.Category.Error, "", "Need Product Code before Dictionary Code ", this.GetType().FullName + "." + System.Reflection.MethodInfo.GetCurrentMethod().Name);
                            return false;
                        }
                        // Blank means no restriction; the value is later compared with both the
                        // entry code and the entry ID text.
                        dictionaryCode = filterItem.items[0].value.Trim();
                        if (dictionaryCode.Length == 0) { dictionaryCode = "<ALL>"; }
                    }
                    else if ((filterItem.codePath.Equals("/LangangeCode")))
                    {
                        // The language filter may come before or after the product filter; blank
                        // means no language, and the value is also echoed into /LangangeCode
                        // output.
                        dictionaryLanguage = filterItem.items[0].value.Trim();
                        if (dictionaryLanguage.Length == 0) { dictionaryLanguage = "<ALL>"; }
                    }
                }
                if (seedProductItem == null)
                {
                    queryItem.status = new galrarix.Query.Status.Item(galrarix.Query.Status.Category.Error, "", "Need Product Code filter", this.GetType().FullName + "." + System.Reflection.MethodInfo.GetCurrentMethod().Name);
                    return false;
                }

                // Results are rebuilt from scratch for each call.
                queryMainDetails.dataResults = new galrarix.Query.Data.Results();
                queryMainDetails.dataResults.row = new galrarix.Query.Data.RowList();
                queryMainDetails.dataResults.debug = new galrarix.Query.Data.Debug();


                // Only the product is set on the resolver here; its table and field context keep
                // whatever values they held.
                _resolver._productItem = seedProductItem;


                // Once any output item is an Expression this stays true for every later entry;
                // since the output list is the same for each entry, it is set on the first
                // matching entry.
                bool evalExpressions = false;
                foreach (galrarix.Schema.Dictionary.Item di in seedProductItem.dictionary.items)
                {
                    // "<ALL>" lists every entry; otherwise an entry matches by code or by ID text,
                    // case-insensitively.
                    if (dictionaryCode.Equals("<ALL>") || di.code.Equals(dictionaryCode, StringComparison.OrdinalIgnoreCase) || di.ID.ToString().Equals(dictionaryCode, StringComparison.OrdinalIgnoreCase))
                    {
                        galrarix.Query.Data.RowItem ri = new galrarix.Query.Data.RowItem();
                        foreach (galrarix.Query.Command.OutputItem oi in queryItem.output.items)
                        {
                            if (oi.codePath.Equals("/ProductCode"))
                            {
                                ri.Add(seedProductItem.code);
                            }
                            else if (oi.codePath.Equals("/DictionaryCode"))
                            {
                                ri.Add(di.code);
                            }
                            else if (oi.codePath.Equals("/DictionaryId"))
                            {
                                ri.Add(di.ID.ToString());
                            }
                            else if (oi.codePath.Equals("/LangangeCode"))
                            {
                                // Echoes the language filter text, or "<ALL>" when none was given.
                                ri.Add(dictionaryLanguage);
                            }
                            else if (oi.codePath.Equals("/Default"))
                            {
                                ri.Add(di.text);
                            }
                            else if (oi.codePath.Equals("/Text"))
                            {
                                // With a language chosen, the first translation for that language
                                // with non-empty text is used, else the default text. Example:
                                // language "fr" with an empty French translation falls back to
                                // di.text.
                                if (dictionaryLanguage.Equals("<ALL>") == false)
                                {
                                    bool foundText = false;
                                    if (di.translations != null) { foreach (galrarix.Schema.Dictionary.ItemTranslations tt in di.translations) { if (tt.languageCode.Equals(dictionaryLanguage, StringComparison.OrdinalIgnoreCase) && tt.text.Length > 0) { foundText = true; ri.Add(tt.text); break; } } }
                                    if (foundText == false) { ri.Add(di.text); }
                                }
                                else
                                {
                                    ri.Add(di.text);
                                }
                            }
                            else if (oi.function == galrarix.Query.Command.OutputFunction.Expression)
                            {
                                // Null placeholder; _ReadRowsExpression is called for this row
                                // once all its output items are added.
                                ri.Add(null);
                                evalExpressions = true;
                            }
                        }
                        if (evalExpressions) { _process._ReadRowsExpression(queryItem, queryMainDetails, ri, false, false); }
                        queryMainDetails.dataResults.row.items.Add(ri);
                    }
                }

                //=========================================


                if (_process.ReadColumns(queryItem) == false)
                {
                    // Same failure handling as the field listing: reader closed, false returned,
                    // status not set here.
                    galrarix.Access.DataReaderClose(queryMainDetails.sqlStatement.conn, queryMainDetails.sqlStatement.dr);
                    return false;
                }

                // Both shared sub-query lists are cleared together, only when the current list
                // holds entries.
                if (_evalSharedObjects.CurrentRowSubQuery.Count > 0)
                {
                    _evalSharedObjects.CurrentRowSubQuery.Clear();
                    _evalSharedObjects.PreviousRowSubQuery.Clear();
                }

                queryItem.status.category = Query.Status.Category.OK;

                return true;

            }
            catch (Exception ex)
            {
                // The error message ends with the last dictionary code read from the filter.
                queryItem.status = new Query.Status.Item(Query.Status.Category.Error, "", ex.Message + "\r\n" + dictionaryCode, this.GetType().FullName + "." + System.Reflection.MethodInfo.GetCurrentMethod().Name);
                return false;
            }
            finally
            {
                // Runs on every exit, including the early returns, and ignores errors from
                // closing.
                try { galrarix.Access.DataReaderClose(queryMainDetails.sqlStatement.conn, queryMainDetails.sqlStatement.dr); }
                catch { }
            }

        }
        #endregion
    }
}
